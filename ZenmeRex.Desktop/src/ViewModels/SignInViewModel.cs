/*
 * View model for a sign-in window that supports email and password login, Google login and Apple
 * login, and raises RaiseSignInEvent once a login attempt completes. Email and password login
 * validates the fields, calls the membership service and branches on the returned SignInResult.
 * Both social logins follow the same sequence: a modal provider dialog, a token request, and an
 * initial login response that may ask the user to pick a country, or also a name for Apple. Each
 * then hands that response to GoogleAppleFCLogin for the final sign-in. Three flags (_firstLoad,
 * _validateEmail, _validatePassword) are set by the property setters and focus commands and read
 * by ValidateFields to decide which field errors to report.
 */
namespace  ZenmeRex.Desktop.ViewModels 
{
    using System;
    using System.Windows.Input;
    using Base.Default;
    using Catel.Collections;
    using Catel.Data;
    using Catel.IoC;
    using Catel.MVVM;
    using Catel.Services;
    using System.Threading.Tasks;
    using ModelEntities;
    using ModelEntities.Membership;
    using ZenmeRex.Services.Membership;
    using Utils;
    using ModelEntities.Analytics.Default;
    using Map = Catel.Collections.DictionaryExtensions;
    using System.Diagnostics;
    using Logger;
    using ZenmeRex.Services.SoftwareUpdate;
    using Language;
    using ZenmeRex.Services.MixPanelAnalytics;
    using System.Collections.Generic;
    using ZenmeRex.Utils.Interface;
    using ZenmeRex.Services.FeatureToggle;
    using Utils;
    using System.Net;
    using ZenmeRex.Services.WebApiClients;
    using ZenmeRex.Services.Analytics;
    using ZenmeRex.Services.Factory.Interface;
    using ZenmeRex.Services.Messages;
    using ZenmeRex.Services.Utils;
    using ZenmeRex.Services.Utils.Interfaces;
    using System.Configuration;

    public class SignInViewModel : ZenmeRexCatelViewModelBase
    {
        #region Private Variables
        /// <summary>
        /// Event name written into the analytics record built by GetLogTrack.
        /// </summary>
        private const string SIGN_IN = "Sign In";
        private readonly IApplicationAuthenticationProvider _autherAuthenticationProvider;
        private readonly IMembershipService _membershipService;
        private readonly ISoftwareUpdateManager _softwareUpdateManager;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        private readonly IFeatureToggleService _featureToggleService;
        private readonly INetworkUtilsInstance _networkUtilsInstance;
        private readonly IUIVisualizerService _uIVisualizerService;
        private readonly ISocialLoginUtils _socialLoginUtils;
        /// <summary>
        /// Value of the Apple dialog's Data when the user cancels; it is treated the same as no
        /// data.
        /// </summary>
        private const string _appleCancelAuth = "error=user_cancelled_authorize";
        private IMixPanelAnalytics _analyticsService;
        /// <summary>
        /// While true, ValidateFields reports nothing. It is cleared by any edit, by leaving a
        /// field, or by submitting.
        /// </summary>
        private bool _firstLoad;
        /// <summary>
        /// Selects whether ValidateFields checks Email and Password respectively; focus handlers
        /// switch these on and off independently.
        /// </summary>
        private bool _validateEmail;
        private bool _validatePassword;
        private string _email;
        private string _password;
        private bool _isLoading;
        private IApplicationMessageService _applicationMessageService;
        private bool _isFeatureToggleEnabled;
        private int _windowWidth;
        private bool _passwordVisibility;
        #endregion

        #region Events
        public event EventHandler RaiseSignInEvent;
        #endregion

        #region Properties
        /// <summary>
        /// Email
        /// </summary>
        public string Email
        {
            get { return _email; }
            set
            {
                // Any assignment, including the empty string set by OnClearSignInControlsExecute,
                // ends first-load suppression and turns email validation on.
                _firstLoad = false;
                _validateEmail = true;
                _email = value;
                RaisePropertyChanged("Email");
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                // Mirrors Email: any assignment enables password validation and ends first-load
                // suppression.
                _firstLoad = false;
                _validatePassword = true;
                _password = value;
                RaisePropertyChanged("Password");
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }

        public bool IsFeatureToggleEnabled 
        {
            get { return _isFeatureToggleEnabled; }
            set
            {
                _isFeatureToggleEnabled = value;
                RaisePropertyChanged("IsFeatureToggleEnabled");
                
            }
        }

        /// <summary>
        /// Derived on every read: 845 when social sign-in is enabled, otherwise 400. The field is
        /// overwritten each time, so it holds no state of its own.
        /// </summary>
        public int WindowWidth
        {
            get
            {
                if (_isFeatureToggleEnabled)
                {
                    _windowWidth = 845;
                }
                else
                {
                    _windowWidth = 400;
                }

                return _windowWidth;
            }
          
                
        }

        /// <summary>
        /// Bound flag switched by the ShowPassword and HidePassword commands.
        /// </summary>
        public bool PasswordVisibility
        {
            get { return _passwordVisibility; }
            set
            {
                _passwordVisibility = value;
                RaisePropertyChanged("PasswordVisibility");
            }
        }
        #endregion

        #region Commands

        public ICommand SignIn { get; private set; }

        public ICommand GoogleSignIn { get; private set; }

        public ICommand ClearSignInControls { get; set; }

        public ICommand AppleSignIn { get; set; }

        public ICommand HidePassword { get; set; }

        public ICommand ShowPassword { get; set; }

        #endregion 

        #region Constructors

        public SignInViewModel()
            : base()
        {
            ZenmeRexLogger.Logger.LogDebug("Start SignInViewModel");
            // Each dependency is resolved once from the service locator. The analytics service
            // used to build event properties comes from the services factory rather than the
            // locator.
            _membershipService = this.ServiceLocator.ResolveType<IMembershipService>();
            _analyticsService = this.ServiceLocator.ResolveType<IMixPanelAnalytics>();
            _softwareUpdateManager = this.ServiceLocator.ResolveType<ISoftwareUpdateManager>();
            _autherAuthenticationProvider = this.ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            var _servicesFactory = this.ServiceLocator.ResolveType<IFcServicesFactory>();
            _mixPanelService = _servicesFactory.GetFcService<IMixPanelAnalyticsService>();
            _featureToggleService = this.ServiceLocator.ResolveType<IFeatureToggleService>();
            _uIVisualizerService = this.ServiceLocator.ResolveType<IUIVisualizerService>();

            // Suppresses validation so the empty form shows no errors when it first opens.
            _firstLoad = true;
            _applicationMessageService = this.ServiceLocator.ResolveType<IApplicationMessageService>();
            // Each command ignores its parameter and forwards to a handler method in this class.
            SignIn = new RelayCommand((param) =>
            {
                this.OnSignInExecute();
            });
            GoogleSignIn = new RelayCommand((param) =>
            {

                this.OnGoogleSignInExecute();
            });
            OpenForgotPassword = new RelayCommand(param =>
            {
                this.OnOpenForgotPasswordExecute();
            });
            ClearSignInControls = new RelayCommand(param =>
            {
                this.OnClearSignInControlsExecute();
            });
            EmailLostFocus = new RelayCommand((param) =>
            {
                this.OnEmailLostFocusExecute();
            });
            EmailGotFocus = new RelayCommand((param) =>
            {
                this.OnEmailGotFocusExecute();
            });
            PasswordLostFocus = new RelayCommand((param) =>
            {
                this.OnPasswordLostFocusExecute();
            });
            PasswordGotFocus = new RelayCommand((param) =>
            {
                this.OnPasswordGotFocusExecute();
            });
            AppleSignIn = new RelayCommand((param) =>
            {
                this.OnAppleSignInExecute();
            });
            HidePassword = new RelayCommand((param) =>
            {
                this.OnHidePasswordExecute();
            });
            ShowPassword = new RelayCommand((param) =>
            {
                this.OnShowPasswordExecute();
            });
            // Both utilities are process-wide instances. The internal constructor can replace the
            // network one after this constructor runs.
            _networkUtilsInstance = NetworkUtilsInstance.Instance;
            _socialLoginUtils = SocialLoginUtils.Instance;
            // The property is true when the feature service does not report "Social SignIn" as
            // toggled. The field is written directly, so no change notification is raised during
            // construction.
            _isFeatureToggleEnabled = !_featureToggleService.IsFeatureToBeToggled("Social SignIn");

            ZenmeRexLogger.Logger.LogDebug("SignInViewModel Complete");
        }
        /// <summary>
        /// Calls the default constructor first, then replaces the network utility, so the internet
        /// check in the social logins uses the supplied instance instead.
        /// </summary>
        internal SignInViewModel(INetworkUtilsInstance networkUtilsInstance)
            :this()
        {
            _networkUtilsInstance = networkUtilsInstance;
        }
        #endregion

        public void OnHidePasswordExecute()
        {
            PasswordVisibility = false;
        }

        public void OnShowPasswordExecute()
        {
            PasswordVisibility = true;
        }

        /// <summary>
        /// Runs as async void from the SignIn command, so exceptions are handled by its own catch
        /// block rather than by the caller.
        /// </summary>
        public async void OnSignInExecute()
        {
            try
            {
                // Forces both fields to be validated even if the user never touched them. For
                // example, submitting a blank form yields both the email-required and
                // password-required errors.
                _firstLoad = false;
                _validateEmail = true;
                _validatePassword = true;

                this.ValidateViewModel(true, true);

                // Returns before the please-wait helper appears, so a form with validation errors
                // never contacts the service.
                if (HasErrors)
                {
                    return;
                }

                string message = LanguageLookup.GetString("SIGNING_IN");
                IsLoading = true;
                _applicationMessageService.ShowPleaseWaitHelper(message);
                ZenmeRexLogger.Logger.LogDebug("Calling LoginAsync method from OnSignInExecute method,in SignInVieModel.");

                var result = await _membershipService.LoginAsync(Email, Password);
                IsLoading = false;
                // Unsuccessful shows the generic login error. EmailNotVerified opens the
                // verification dialog for the typed email. Both return without raising
                // RaiseSignInEvent.
                if (result == SignInResult.Unsuccessful)
                {
                    //Login Failed                  
                    this.HasError = true;
                    this.ErrorMessage = LanguageLookup.GetString("ERROR_LOGIN_NOT_SUCCESSFUL");
                    _applicationMessageService.HidePleaseWaitHelper();
                    return;
                }
                else if (result == SignInResult.EmailNotVerified)
                {
                    var verifyEmail = new VerifyEmailViewModel(Email);
                    _uIVisualizerService.ShowDialog(verifyEmail);
                    _applicationMessageService.HidePleaseWaitHelper();
                    return;
                }
                else if (result == SignInResult.Success)
                {
                    LogTrack logTrack = GetLogTrack();
                    
                    // The analytics call is not awaited, so sign-in continues without waiting for
                    // logging to finish.
                    _analyticsService.LogAsync(LogTypes.IdentifyUser, logTrack);
                }
                // Copies the delegate to a local before the null check, so a handler removed in
                // between cannot cause a null invocation. Handlers receive a null sender and null
                // arguments.
                EventHandler @event = RaiseSignInEvent;
                if (@event != null)
                    @event(null, null);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("OnSignInExecute", ex);
                // Any failure, whether from validation, the service or the dialog, leaves the
                // screen in the same state as an unsuccessful login.
                IsLoading = false;
                this.HasError = true;
                this.ErrorMessage = LanguageLookup.GetString("ERROR_LOGIN_NOT_SUCCESSFUL");
                _applicationMessageService.HidePleaseWaitHelper();

            }
        }

        /// <summary>
        /// Does nothing beyond showing a message when there is no network. Otherwise it runs the
        /// whole Google flow inside one try block, so any failed step only logs and clears
        /// IsLoading.
        /// </summary>
        public async void OnGoogleSignInExecute()
        {
            if (InternetConnectionAvailability())
            {
                try
                {
                    IsLoading = true;
                    ZenmeRexLogger.Logger.LogDebug("Calling OnGoogleSignInExecute method,in SignInVieModel.");
                    var googleAuthenticationViewModel = new GoogleAuthenticationViewModel();
                    ShowGoogleWait(googleAuthenticationViewModel);
                    // A null AuthenticationCode after the modal dialog closes means no code was
                    // obtained, and the method just clears IsLoading.
                    if (googleAuthenticationViewModel.AuthenticationCode != null)
                    {
                        // The token, the user info and the initial login response are fetched in
                        // order, each step using the results of the previous ones.
                        GoogleTokenDto googleTokenResponse = await _membershipService.GetGoogleToken(googleAuthenticationViewModel.AuthenticationCode, googleAuthenticationViewModel.CodeVerifier, googleAuthenticationViewModel.RedirectURL, googleAuthenticationViewModel.ClientID, googleAuthenticationViewModel.ClientSecret);
                        GoogleUserInfoDTO googleUserInfo = await _membershipService.GetGoogleUserInfo(googleTokenResponse);
                        LoginResponseDto fcLoginResponse = await _membershipService.GetInitialFCLoginResponseGoogle(googleTokenResponse, googleUserInfo);
                        // Only this exact message combined with BadRequest triggers the country
                        // prompt. Choosing no country abandons the login.
                        if (fcLoginResponse.message == "Country value is required" && fcLoginResponse.httpStatusCode == HttpStatusCode.BadRequest)
                        {
                            var countryCode = CountryDialogBoxShow();
                            if (countryCode != null)
                            {
                                fcLoginResponse = await _membershipService.UpdateFCLoginServicesGoogle(googleTokenResponse, googleUserInfo, countryCode);
                            }
                            else
                            {
                                IsLoading = false;
                                return;
                            }
                        }
                        else if (fcLoginResponse.httpStatusCode == HttpStatusCode.Conflict)
                        {
                            ShowZenmeRexAccountExistingMessage();
                            IsLoading = false;
                            return;
                        }
                        // The Google refresh token is passed through so the membership service
                        // receives it with the login.
                        await GoogleAppleFCLogin(fcLoginResponse, SocialProviderOptions.GOOGLE_SIGN_IN, googleTokenResponse.refresh_token);
                    }
                    IsLoading = false;
                }
                catch (Exception ex)
                {
                    IsLoading = false;
                    ZenmeRexLogger.Logger.LogException("OnGoogleSignInExecute", ex);

                }
            }
        }
        /// <summary>
        /// Same shape as the Google flow, but the Apple dialog returns a raw Data string that is
        /// parsed locally for both the auth code and the user info.
        /// </summary>
        public async void OnAppleSignInExecute()
        {
            if (InternetConnectionAvailability())
            {
                try
                {
                    IsLoading = true;
                    string message = LanguageLookup.GetString("SIGNING_IN");
                    ZenmeRexLogger.Logger.LogDebug("Calling OnAppleSignInExecute method,in SignInVieModel.");
                    var appleAuthenticationViewModel = new AppleAuthenticationViewModel();
                    _uIVisualizerService.ShowDialog(appleAuthenticationViewModel);
                    // Null or the cancel value both skip the whole flow, leaving only IsLoading to
                    // be cleared.
                    if (appleAuthenticationViewModel.Data != null && appleAuthenticationViewModel.Data != _appleCancelAuth)
                    {
                        string authCode = _socialLoginUtils.GetAuthCode(appleAuthenticationViewModel.Data);
                        // A client secret is generated locally and sent with the auth code to
                        // obtain the Apple token.
                        string clientSecretWithJwt = _socialLoginUtils.GenerateAppleClientSecret();
                        GoogleTokenDto appleToken = await _membershipService.GetAppleToken(authCode, clientSecretWithJwt);
                        AppleUserInfoDTO appleInfo = _socialLoginUtils.AppleInfoDecoder(appleAuthenticationViewModel.Data);
                        LoginResponseDto fcLoginResponse = await _membershipService.GetInitialFCLoginResponseApple(appleInfo);
                        if (fcLoginResponse.message == "Country value is required" && fcLoginResponse.httpStatusCode == HttpStatusCode.BadRequest)
                        {
                            // With a given name already known, only a country is asked for.
                            // Without one, the combined name-and-country dialog is shown instead.
                            if (appleInfo.given_name != null)
                            {
                                appleInfo.selected_country = CountryDialogBoxShow();
                                // The wait helper is shown after the modal dialog closes and is
                                // hidden again on every abort path below.
                                _applicationMessageService.ShowPleaseWaitHelper(message);
                                if (appleInfo.selected_country != null)
                                {
                                    fcLoginResponse = await _membershipService.UpdateFCLoginServicesApple(appleInfo);
                                }
                                else
                                {
                                    _applicationMessageService.HidePleaseWaitHelper();
                                    IsLoading = false;
                                    return;
                                }
                            }
                            else
                            {
                                appleInfo = NameCountryDialogBoxShow(appleInfo);
                                _applicationMessageService.ShowPleaseWaitHelper(message);
                                // NameCountryDialogBoxShow leaves the DTO unchanged unless both a
                                // first name and a country were entered. In that case given_name
                                // is still null here and the login is abandoned.
                                if (appleInfo.selected_country != null && !string.IsNullOrEmpty(appleInfo.given_name))
                                {
                                    fcLoginResponse = await _membershipService.UpdateFCLoginServicesApple(appleInfo);
                                }
                                else
                                {
                                    _applicationMessageService.HidePleaseWaitHelper();
                                    IsLoading = false;
                                    return;
                                }
                            }
                        }
                        else if (fcLoginResponse.httpStatusCode == HttpStatusCode.Conflict)
                        {
                            ShowZenmeRexAccountExistingMessage();
                            IsLoading = false;
                            return;
                        }
                        // The Apple token is only needed here, for its refresh token.
                        await GoogleAppleFCLogin(fcLoginResponse, SocialProviderOptions.APPLE_SIGN_IN, appleToken.refresh_token);
                    }
                    IsLoading = false;
                }
                catch (Exception ex)
                {
                    IsLoading = false;
                    ZenmeRexLogger.Logger.LogException("OnAppleSignInExecute", ex);
                    _applicationMessageService.HidePleaseWaitHelper();
                }
            }
        }

        /// <summary>
        /// Shared final step for both social logins. It applies the same result handling as
        /// OnSignInExecute and catches its own exceptions, so the callers' catch blocks never see a
        /// failure from this call.
        /// </summary>
        private async Task GoogleAppleFCLogin(LoginResponseDto fcLoginResponse, SocialProviderOptions socialProviderOptions, string refreshtoken = null)
        {
            try
            {
                SignInResult result = await _membershipService.GoogleAppleLoginAsync(fcLoginResponse, socialProviderOptions, refreshtoken);
                if (result == SignInResult.Unsuccessful)
                {
                    //Login Failed                  
                    this.HasError = true;
                    this.ErrorMessage = LanguageLookup.GetString("ERROR_LOGIN_NOT_SUCCESSFUL");
                    _applicationMessageService.HidePleaseWaitHelper();
                    return;
                }
                else if (result == SignInResult.EmailNotVerified)
                {
                    // Uses the Email property, which is whatever the email box holds, since social
                    // logins never set it.
                    var verifyEmail = new VerifyEmailViewModel(Email);
                    // Resolves the visualizer service again from the locator instead of using the
                    // stored field.
                    this.ServiceLocator.ResolveType<IUIVisualizerService>().ShowDialog(verifyEmail);
                    _applicationMessageService.HidePleaseWaitHelper();
                    return;
                }
                else if (result == SignInResult.Success)
                {
                    LogTrack logTrack = GetLogTrack();
                    
                    _analyticsService.LogAsync(LogTypes.IdentifyUser, logTrack);
                }
                EventHandler @event = RaiseSignInEvent;
                if (@event != null)
                    @event(null, null);
            }
            catch (Exception ex)
            {
                IsLoading = false;
                ZenmeRexLogger.Logger.LogException("GoogleAppleFCLogin", ex);
                _applicationMessageService.HidePleaseWaitHelper();
            }
        }

        /// <summary>
        /// Builds the "Sign In" analytics record. Super-set information is added first, then three
        /// fixed "UnKnown" entries, then product information.
        /// </summary>
        private LogTrack GetLogTrack()
        {
            LogTrack logTrack = new LogTrack() { Event = SIGN_IN };
            var superSetValues = new Dictionary<string, object>();
            superSetValues.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            // Dictionary.Add throws if the super-set information already contains this key, so
            // these three keys must not come from that source.
            superSetValues.Add("# of Sign Ins", "UnKnown");
            superSetValues.Add("First Sign In", "UnKnown");
            superSetValues.Add("Last Sign In", "UnKnown");
            superSetValues.AddRange(_mixPanelService.GetProductInformation(), true);
            logTrack.Properties = superSetValues;
            return logTrack;
        }

        public ICommand OpenForgotPassword { get; set; }

        /// <summary>
        /// Hands the ForgotPasswordURL application setting to Process.Start, so it opens outside
        /// this window.
        /// </summary>
        private void OnOpenForgotPasswordExecute()
        {
            
            Process.Start(new ProcessStartInfo(ConfigurationManager.AppSettings["ForgotPasswordURL"]));
        }

        /// <summary>
        /// The Email and Password setters switch validation on, so both flags are reset afterwards.
        /// The final validation then runs with no checks and clears any field errors shown.
        /// </summary>
        private void OnClearSignInControlsExecute()
        {
            Email = string.Empty;
            Password = string.Empty;

            HasError = false;
            ErrorMessage = string.Empty;

            _validateEmail = false;
            _validatePassword = false;
            this.ValidateViewModel(true, true);
        }
        public ICommand EmailLostFocus { get; set; }
        /// <summary>
        /// Leaving the email box turns its check on and revalidates, so an invalid address is
        /// flagged as soon as focus moves away.
        /// </summary>
        private void OnEmailLostFocusExecute()
        {
            _firstLoad = false;
            _validateEmail = true;

            base.ValidateViewModel(true, true);
        }

        public ICommand EmailGotFocus { get; set; }
        /// <summary>
        /// Entering the box clears the general login error and hides the email error while editing.
        /// Any later Email assignment turns the check back on.
        /// </summary>
        private void OnEmailGotFocusExecute()
        {
            HasError = false;
            ErrorMessage = string.Empty;

            _validateEmail = false;
            base.ValidateViewModel(true, true);
        }

        public ICommand PasswordLostFocus { get; set; }
        /// <summary>
        /// Same as the email handler, for the password field.
        /// </summary>
        private void OnPasswordLostFocusExecute()
        {
            _firstLoad = false;
            _validatePassword = true;
            base.ValidateViewModel(true, true);
        }
        public ICommand PasswordGotFocus { get; set; }
        /// <summary>
        /// Same as the email handler, for the password field.
        /// </summary>
        private void OnPasswordGotFocusExecute()
        {
            HasError = false;
            ErrorMessage = string.Empty;

            _validatePassword = false;
            base.ValidateViewModel(true, true);
        }

        /// <summary>
        /// On no network it shows a localized message with OK and Cancel buttons and returns false
        /// whichever button is chosen. Callers then do nothing more.
        /// </summary>
        private bool InternetConnectionAvailability()
        {
            bool connectionAvailability = _networkUtilsInstance.IsAvailableNetworkActive();
            if (!connectionAvailability)
            {
                _applicationMessageService.Show(LanguageLookup.GetString("NO_INTERNET_AVAILABLE"), LanguageLookup.GetString("SIGN_IN_FAILED"), MessageButton.OKCancel, MessageImage.Exclamation);

                return false;
            }
            else
            {
                return true;
            }

        }
       

        /// <summary>
        /// Blocks until the Google dialog closes; its view model then carries the authentication
        /// code or null.
        /// </summary>
        private void ShowGoogleWait(GoogleAuthenticationViewModel google)
        {
            _uIVisualizerService.ShowDialog(google);
        }
        private void ShowZenmeRexAccountExistingMessage()
        {
            _applicationMessageService.ShowWarning(LanguageLookup.GetString("EMAIL_ID_ALREADY_EXISTS_TRY_LOGGING_IN_WITH_ZENMEREX_CREDENTIALS"), LanguageLookup.GetString("LOGIN_ERROR"));
        }
        /// <summary>
        /// Shows the country list modally and returns its selection. Callers treat null as a
        /// cancelled login.
        /// </summary>
        private ICountry CountryDialogBoxShow()
        {

            var selectCountryListviewmodel = new CountryListViewModel();
            _uIVisualizerService.ShowDialog(selectCountryListviewmodel);
            return selectCountryListviewmodel.SelectedCountry;

        }

        /// <summary>
        /// Copies the entered names and country into the DTO only when a first name and a country
        /// are both present. The last name is copied only if one was entered. The same DTO is
        /// returned in every case.
        /// </summary>
        private AppleUserInfoDTO NameCountryDialogBoxShow(AppleUserInfoDTO appleUserInfoDTO)
        {

            var nameCountryListViewModel = new NameCountryListViewModel();
            _uIVisualizerService.ShowDialog(nameCountryListViewModel);
            if (!String.IsNullOrEmpty(nameCountryListViewModel.FirstName) && nameCountryListViewModel.SelectedCountry != null)
            {
                appleUserInfoDTO.given_name = nameCountryListViewModel.FirstName;
                if (!String.IsNullOrEmpty(nameCountryListViewModel.LastName))
                {
                    appleUserInfoDTO.family_name = nameCountryListViewModel.LastName;
                }
                appleUserInfoDTO.selected_country = nameCountryListViewModel.SelectedCountry;
            }
            return appleUserInfoDTO;
        }

        /// <summary>
        /// Collects validation results carrying the "UserValidation" tag, the tag ValidateFields
        /// attaches to every error it adds.
        /// </summary>
        [ValidationToViewModel(Tag = "UserValidation")]
        public IValidationSummary UserValidationSummary { get; set; }

        /// <summary>
        /// Called by ValidateViewModel. It adds errors only for the fields whose flag is on.
        /// </summary>
        protected override void ValidateFields(List<IFieldValidationResult> validationResults)
        {
            // if this view is fresh/first load, do not validate any field(s)
            if (_firstLoad)
                return;

            // The email checks run in order (empty, too long, bad format), and only the first
            // failing check is reported. For example, a blank email reports only the
            // required-field error.
            if (_validateEmail)
            {
                // check email
                if (string.IsNullOrWhiteSpace(Email))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag("Email", LanguageLookup.GetString("ERROR_EMAIL_REQUIRED_FIELD"), "UserValidation"));
                }
                else if (!ValidationUtils.CheckEmailMaxLength(Email))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag("Email", LanguageLookup.GetString("ERROR_TOO_LONG"), "UserValidation"));
                }
                else if (!ValidationUtils.IsValidEmail(Email))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag("Email", LanguageLookup.GetString("ERROR_INVALID_EMAIL"), "UserValidation"));
                }
               
            }

            // The password is only checked for being non-blank; its length and format are not
            // checked here.
            if (_validatePassword)
            {
                // check password
                if (string.IsNullOrWhiteSpace(Password))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag("Password", LanguageLookup.GetString("ERROR_PASSWORD_REQUIRED_FIELD"), "UserValidation"));
                }
            }
        }
    }
}
