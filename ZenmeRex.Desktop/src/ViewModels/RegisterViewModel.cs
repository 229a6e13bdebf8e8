/*
 * Backs a sign-up form by holding name, email, password, country and opt-in values, checking them
 * in the ValidateFields override, and registering the account through the membership service.
 * Per-field flags decide which fields are checked, so a field shows errors only after the user
 * types in it, leaves it, or submits. Picking a country sets the opt-in default and the license
 * footer flag. A successful registration sends an analytics track event, clears the form and
 * raises RaiseCreateAccountCompleted. The EULA, privacy policy and service agreement links are
 * opened by filling configured URLs with a language code taken from the machine's region.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Catel.Collections;
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Services.UserValidation;
using ZenmeRex.Services.Utils;
using ZenmeRex.Utils;

// ReSharper disable once CheckNamespace

namespace ZenmeRex.Desktop.ViewModels
{
    using GalaSoft.MvvmLight.Messaging;

    public class RegisterViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// Language code used when the region part of the machine culture has no entry in
        /// AvailableEulas.
        /// </summary>
        public readonly string DefaultEula = "en";

        /// <summary>
        /// Maps the region part of the machine culture (the text after the first hyphen, e.g. "US"
        /// from "en-US") to the language code put into the document URLs. Several regions share a
        /// code: US and GB both give "en", EE and LV both give "ru". Keys are matched
        /// case-sensitively.
        /// </summary>
        public readonly Dictionary<string, string> AvailableEulas = new Dictionary<string, string>
        {
            {"CZ", "cs"},
            {"DK", "da"},
            {"DE", "de"},
            {"US", "en"},
            {"GB","en"},
            {"MX", "es-419" },
            {"ES", "es"},
            {"FI", "fi"},
            {"FR", "fr"},
            {"IT", "it"},
            {"NL", "nl"},
            {"PL", "pl"},
            {"PT", "pt"},
            {"RO", "ro"},
            {"EE", "ru"},
            {"LV", "ru"}
        };

        /// <summary>
        /// Set on the first read of Countries so the service fetch is started only once. _countries
        /// holds either the fallback list or the fetched one.
        /// </summary>
        private Task _countriesTask;
        private IEnumerable<ICountry> _countries;
        private readonly IMembershipService _membershipService;
        private readonly IMixPanelAnalytics _analyticsService;
        private readonly ISoftwareUpdateManager _softwareUpdateManager;
        private readonly IApplicationMessageService _messageService;
        private readonly IUserValidationService _userValidationService;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        private readonly IFeatureToggleService _featureToggleService;
        /// <summary>
        /// Compared against upper-cased country codes, so an entry matches only if it is stored in
        /// upper case.
        /// </summary>
        private readonly IList<string> _licenseAvailableCountries;
        /// <summary>
        /// Event name of the analytics track sent after a successful registration.
        /// </summary>
        private const string REGISTER = "Register";
        private const string SIGN_UP_PAGE = "Sign Up Page";
        /// <summary>
        /// Relative to the application base directory. Opened only on an en-US machine in region US
        /// while the EULA toggle is on.
        /// </summary>
        private const string EULA_US_FILE_PATH = "Resource/FC_EULA_US.pdf";
        /// <summary>
        /// Items are code, display name and license type. GetLicenseType matches on the display
        /// name (Item2), not the code.
        /// </summary>
        private readonly IList<Tuple<string, string, string>> _trailCountriesList = new List<Tuple<string, string, string>>()
        {
            new Tuple<string, string, string>("CA", "Canada", "FC Assets - Trial"),
            new Tuple<string, string, string>("DE", "Germany", "FC Assets - Trial"),
            new Tuple<string, string, string>("GB", "United Kingdom", "FC Assets - Trial"),
            new Tuple<string, string, string>("US", "United States", "FC Assets - Trial"),
        };

        private ICountry _selectedCountry;

        private string _firstName;

        private string _lastName;

        private string _email;

        private string _password;

        private bool _subscribe;

        private bool _isLoading;

        /// <summary>
        /// While true, ValidateFields reports nothing. Any field setter, lost-focus command or
        /// submit clears it, and nothing sets it back.
        /// </summary>
        private bool _firstLoad;

        /// <summary>
        /// Each flag turns on its field's check in ValidateFields. Setters and lost-focus set them,
        /// got-focus clears them, and ClearForm clears all of them.
        /// </summary>
        private bool _validateFirstName;

        private bool _validateEmail;

        private bool _validatePassword;

        private bool _canRegister;

        private bool _isCountryEligibleForAssetsLicense;
        /// <summary>
        /// True when the feature toggle service says "EULA" is not to be toggled. Chooses between
        /// the bundled PDF and the online EULA.
        /// </summary>
        private bool _iseulaToggleEnabled;

        /// <summary>
        /// Resolves its services from the ServiceLocator, two of them through the services factory.
        /// Starts with opt-in on and the form in first-load state, so nothing is flagged before the
        /// user acts.
        /// </summary>
        public RegisterViewModel()
            : base(null)
        {
            var services = ServiceLocator.ResolveType<IFcServicesFactory>();

            _userValidationService = services.GetFcService<IUserValidationService>();
            _membershipService = ServiceLocator.ResolveType<IMembershipService>();
            _analyticsService = ServiceLocator.ResolveType<IMixPanelAnalytics>();
            _featureToggleService = ServiceLocator.ResolveType<IFeatureToggleService>();
            _softwareUpdateManager = ServiceLocator.ResolveType<ISoftwareUpdateManager>();
            _mixPanelService = services.GetFcService<IMixPanelAnalyticsService>();
            _licenseAvailableCountries = ServiceLocator.ResolveType<IEnumMappingService>().GetLicenseAvailableCountries();
            _firstLoad = true;
            _subscribe = true;
            // Negated because IsFeatureToBeToggled returning true means the EULA feature is off.
            _iseulaToggleEnabled = !_featureToggleService.IsFeatureToBeToggled("EULA");

            CreateAccount = new RelayCommand(param => OnCreateAccountExecute());
            OpenEula = new RelayCommand(param => OnOpenEulaExecute());
            CancelCommand = new RelayCommand(param => OnCancelExecute());
            FirstNameLostFocus = new RelayCommand(param => OnFirstNameLostFocusExecute());
            FirstNameGotFocus = new RelayCommand(param => OnFirstNameGotFocusExecute());
            EmailLostFocus = new RelayCommand(param => OnEmailLostFocusExecute());
            EmailGotFocus = new RelayCommand(param => OnEmailGotFocusExecute());
            PasswordLostFocus = new RelayCommand(param => OnPasswordLostFocusExecute());
            PasswordGotFocus = new RelayCommand(param => OnPasswordGotFocusExecute());
            OpenPrivacyPolicy = new RelayCommand(param => OnOpenPrivacyPolicyExecute());
            OpenServiceAgreement = new RelayCommand(param => OnOpenServiceAgreementExecute());
            // Only ValidateFields updates this later, so the button stays disabled until
            // validation first runs.
            CanRegister = false;
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
        }

        /// <summary>
        /// Raised with null sender and null args, and only after a registration returns Ok.
        /// </summary>
        public event EventHandler RaiseCreateAccountCompleted;

        public bool CanRegister
        {
            get
            {
                return _canRegister;
            }
            set
            {
                _canRegister = value;
                RaisePropertyChanged("CanRegister");
            }
        }

        /// <summary>
        /// The first read starts a worker task that blocks on the service call. Until that call
        /// returns a non-null list, reads return the local CountryUtil list. When the fetched list
        /// arrives it replaces _countries and raises a change notification.
        /// </summary>
        public IEnumerable<ICountry> Countries
        {
            get
            {
                if (_countries == null && _countriesTask == null)
                {
                    ZenmeRexLogger.Logger.LogDebug("RegiserViewModel: Get Countries");
                    _countriesTask = Task.Factory.StartNew(
                        () =>
                        {
                            _countries = _membershipService.GetCountriesAsyncFromService().Result;
                            if (_countries != null)
                            {
                                ZenmeRexLogger.Logger.LogDebug("RegiserViewModel: Countries filled");
                                RaisePropertyChanged("Countries");
                            }
                        });
                }
                // If the fetch has not finished or returned null, reads fall back to the built-in
                // list.
                if (_countries == null)
                {
                    var countryUtil = new CountryUtil();
                    _countries = countryUtil.Countries;
                }

                return _countries;

            }
        }

        /// <summary>
        /// Besides storing the value, updates the license footer flag and resets Subscribe. A
        /// country whose ContinentCode is "EU" unticks the opt-in and any other country ticks it,
        /// overriding the user's earlier choice.
        /// </summary>
        public ICountry SelectedCountry
        {
            get
            {
                return _selectedCountry;
            }

            set
            {
                _selectedCountry = value;
                UpdateLicenseFooterVisibility(_selectedCountry);
                if (_selectedCountry.ContinentCode == "EU")
                {
                    Subscribe = false;
                }
                else
                {
                    Subscribe = true;
                }

                RaisePropertyChanged("SelectedCountry");
            }
        }

        private void UpdateLicenseFooterVisibility(ICountry country)
        {
            // Upper-cased so a code such as "us" still matches a stored "US".
            if (_licenseAvailableCountries.Contains(country.Code.ToUpper()))
            {
                IsCountryEligibleForAssetsLicense = true;
            }
            else
            {
                IsCountryEligibleForAssetsLicense = false;
            }
        }
        /// <summary>
        /// Reads the "Asset Pricing 12 Months" toggle on every get and raises no change
        /// notification.
        /// </summary>
        public bool IsAssetPricingFeatureEnabled
        {
            get
            {
                return !_featureToggleService.IsFeatureToBeToggled("Asset Pricing 12 Months") ;
            }          
        }
        public bool IsCountryEligibleForAssetsLicense  {
            get 
            {  return _isCountryEligibleForAssetsLicense; }
            set 
            {
                _isCountryEligibleForAssetsLicense = value;
                RaisePropertyChanged("IsCountryEligibleForAssetsLicense"); }
        }

        /// <summary>
        /// Setting the value, even from ClearForm, ends first-load mode and turns on the first-name
        /// check.
        /// </summary>
        public string FirstName
        {
            get
            {
                return _firstName;
            }

            set
            {
                _firstLoad = false;
                _validateFirstName = true;
                _firstName = value;
                RaisePropertyChanged("FirstName");
            }
        }

        /// <summary>
        /// LastName has no validation flag, and ValidateFields never checks it.
        /// </summary>
        public string LastName
        {
            get
            {
                return _lastName;
            }

            set
            {
                _firstLoad = false;
                _lastName = value;
                RaisePropertyChanged("LastName");
            }
        }

        public string Email
        {
            get
            {
                return _email;
            }

            set
            {
                _firstLoad = false;
                _validateEmail = true;
                _email = value;
                RaisePropertyChanged("Email");
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                _firstLoad = false;
                _validatePassword = true;
                _password = value;
                RaisePropertyChanged("Password");
            }
        }

        public bool Subscribe
        {
            get
            {
                return _subscribe;
            }

            set
            {
                _subscribe = value;
                RaisePropertyChanged("Subscribe");
            }
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }

            set
            {
                _isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }

        public ICommand CreateAccount { get; private set; }

        public ICommand OpenEula { get; set; }

        // OnTheWebCommands
        public ICommand OpenPrivacyPolicy { get; set; }

        public ICommand OpenServiceAgreement { get; set; }

        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// async void, so the catch below is the only place its failures are handled. Turns every
        /// check on before validating, so untouched fields are reported too. Registration runs only
        /// if validation leaves no errors.
        /// </summary>
        private async void OnCreateAccountExecute()
        {
            _firstLoad = false;
            _validateFirstName = true;
            _validateEmail = true;
            _validatePassword = true;

            try
            {
                this.ValidateViewModel(true, true);
                if (!HasErrors)
                {
                    IsLoading = true;

                    // IsLoading shows progress while the call is awaited. CanRegister reads it
                    // only when validation runs again.
                    var registrationResult = await _membershipService.RegisterAsync(
                        Email,
                        Password,
                        FirstName,
                        LastName,
                        SelectedCountry,
                        Subscribe);

                    IsLoading = false;

                    switch (registrationResult)
                    {
                        // Track logging is not awaited. The form is cleared before listeners of
                        // RaiseCreateAccountCompleted run.
                        case RegistrationResult.Ok:
                            {
                                var track = GetLogTrack();
                                _analyticsService.LogAsync(LogTypes.Track, track);
                                ClearForm();
                                RaiseCreateAccountCompleted?.Invoke(null, null);
                            }
                            break;
                        // AccountExists and Error keep the entered values and show a localized
                        // message. Any other result does nothing.
                        case RegistrationResult.AccountExists:
                            HasError = true;
                            ErrorMessage = Language.LanguageLookup.GetString("A_USER_WITH_THIS_EMAIL_ALREADY_EXISTS");
                            break;
                        case RegistrationResult.Error:
                            HasError = true;
                            ErrorMessage = Language.LanguageLookup.GetString("ERROR_REGISTRATION_NOT_SUCCESSFUL");
                            break;

                    }
                }
            }
            catch (Exception e)
            {
                // Reset here because an exception from RegisterAsync skips the reset after the
                // await.
                IsLoading = false;
                _messageService?.Show(Language.LanguageLookup.GetString("ERROR_REGISTRATION_NOT_SUCCESSFUL"), Language.LanguageLookup.GetString("STR_ERROR"), MessageButton.OKCancel, MessageImage.None);
                ZenmeRexLogger.Logger.LogException("OnCreateAccountExecute:", e);
            }
        }

        /// <summary>
        /// Starts from the analytics super-set properties. The "$email", name and id keys are set
        /// by indexer, so they replace any values already there. The keys added after them use Add,
        /// which throws if the key already exists.
        /// </summary>
        private LogTrack GetLogTrack()
        {
            var logTrack = new LogTrack { Event = REGISTER };
            var propertyBag = new Dictionary<string, object>();

            propertyBag.AddRange(_mixPanelService.GetSuperSetInformation(false),true);
            propertyBag["$email"] = Email;
            propertyBag["$first_name"] = FirstName;
            propertyBag["$last_name"] = LastName;
            propertyBag["distinct_id"] = _membershipService.UserId;
            propertyBag["User ID"] = _membershipService.UserId;
            propertyBag.Add("IP Address", "NA");
            propertyBag.Add("Session ID", "NA");
            propertyBag.Add("Page Name", SIGN_UP_PAGE);
            // "d" is the short date pattern of the current culture, so the text differs between
            // machines.
            propertyBag.Add("Sign Up Date", DateTime.Now.ToString("d"));
            propertyBag.Add("Product Updates Opt-In", Subscribe);
            propertyBag.Add("# of Support Emails Sent", 1);
            propertyBag.Add("Subscription Type", "Free");
            propertyBag.Add("License Type", GetLicenseType());

            logTrack.Properties = propertyBag;
            return logTrack;
        }

        /// <summary>
        /// Matches the selected country's Name against the trial list. For example "Germany" gives
        /// "FC Assets - Trial", while a name not in the list, such as "France", gives "FC Assets -
        /// Original User".
        /// </summary>
        private string GetLicenseType()
        {
            var licenseType = _trailCountriesList.FirstOrDefault(x => x.Item2 == SelectedCountry.Name)?.Item3;
            return licenseType ?? "FC Assets - Original User";
        }

        /// <summary>
        /// Opens the bundled PDF only when the EULA toggle is on, the region is "US" and the
        /// language is exactly "en-US". Otherwise it fills the EulaURL setting's placeholder with a
        /// language code, e.g. a "de-DE" machine gives region "DE" and code "de".
        /// </summary>
        private void OnOpenEulaExecute()
        {
            string machineLanguage = RegionAndLanguageHelper.GetMachineLanguage();
            string DefaultCulture = RegionAndLanguageHelper.GetMachineCurrentRegion();
            // Takes the text after the first hyphen, the region, as the lookup key.
            var language = machineLanguage.ToString().Split(new char[] { '-' })[1];
            string eulaLanguageUrl = AvailableEulas.ContainsKey(language) ? AvailableEulas[language] : DefaultEula;
            if (_iseulaToggleEnabled && DefaultCulture == "US" && machineLanguage == "en-US")
            {
                Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, EULA_US_FILE_PATH)));
            }
            else
            {
                Process.Start(new ProcessStartInfo(string.Format(ConfigurationManager.AppSettings["EulaURL"], eulaLanguageUrl)));
            }

        }

        /// <summary>
        /// Uses the same region-to-code table and default as the EULA, filled into the
        /// PrivacyPolicyURL setting.
        /// </summary>
        private void OnOpenPrivacyPolicyExecute()
        {
            string selectedLanguage = RegionAndLanguageHelper.GetMachineLanguage().Split(new char[] { '-' })[1];
            string privacyPolicyLanguageUrl = AvailableEulas.ContainsKey(selectedLanguage) ? AvailableEulas[selectedLanguage] : DefaultEula;
            Process.Start(new ProcessStartInfo(string.Format(ConfigurationManager.AppSettings["PrivacyPolicyURL"], privacyPolicyLanguageUrl)));
        }

        /// <summary>
        /// Same lookup again, filled into the ServiceURL setting.
        /// </summary>
        private void OnOpenServiceAgreementExecute()
        {
            string selectedLanguage = RegionAndLanguageHelper.GetMachineLanguage().Split(new char[] { '-' })[1];
            string serviceLanguageUrl = AvailableEulas.ContainsKey(selectedLanguage) ? AvailableEulas[selectedLanguage] : DefaultEula;
            Process.Start(new ProcessStartInfo(string.Format(ConfigurationManager.AppSettings["ServiceURL"], serviceLanguageUrl)));
        }

        /// <summary>
        /// The setters turn validation flags on and end first-load mode, so the flags are cleared
        /// afterwards. The final validation then removes shown errors and recomputes CanRegister
        /// for the empty form.
        /// </summary>
        private void ClearForm()
        {
            FirstName = string.Empty;
            Email = string.Empty;
            Password = string.Empty;
            LastName = string.Empty;
            Subscribe = true;

            HasError = false;
            ErrorMessage = string.Empty;

            _validateFirstName = false;
            _validateEmail = false;
            _validatePassword = false;

            this.ValidateViewModel(true, true);
        }

        /// <summary>
        /// Only clears the form and raises no event.
        /// </summary>
        private void OnCancelExecute()
        {
            ClearForm();
        }

        public ICommand FirstNameLostFocus { get; set; }

        /// <summary>
        /// Leaving the field turns its check on, so an empty or invalid value is reported as soon
        /// as focus moves away.
        /// </summary>
        private void OnFirstNameLostFocusExecute()
        {
            _firstLoad = false;
            _validateFirstName = true;

            this.ValidateViewModel(true, true);
        }

        public ICommand FirstNameGotFocus { get; set; }

        /// <summary>
        /// Entering the field hides the server error and suppresses this field's error while it is
        /// being edited.
        /// </summary>
        private void OnFirstNameGotFocusExecute()
        {
            HasError = false;
            ErrorMessage = string.Empty;

            _validateFirstName = false;

            this.ValidateViewModel(true, true);
        }

        public ICommand EmailLostFocus { get; set; }

        /// <summary>
        /// Same pattern as first name, for the email check.
        /// </summary>
        private void OnEmailLostFocusExecute()
        {
            _firstLoad = false;
            _validateEmail = true;

            this.ValidateViewModel(true, true);
        }

        public ICommand EmailGotFocus { get; set; }

        /// <summary>
        /// Clears the server error and suppresses the email error while editing.
        /// </summary>
        private void OnEmailGotFocusExecute()
        {
            HasError = false;
            ErrorMessage = string.Empty;

            _validateEmail = false;

            this.ValidateViewModel(true, true);
        }

        public ICommand PasswordLostFocus { get; set; }

        /// <summary>
        /// Turns the password rule check on when the field loses focus.
        /// </summary>
        private void OnPasswordLostFocusExecute()
        {
            _firstLoad = false;
            _validatePassword = true;

            this.ValidateViewModel(true, true);
        }

        public ICommand PasswordGotFocus { get; set; }

        /// <summary>
        /// Clears the server error and suppresses the password error while editing.
        /// </summary>
        private void OnPasswordGotFocusExecute()
        {
            HasError = false;
            ErrorMessage = string.Empty;

            _validatePassword = false;
            this.ValidateViewModel(true, true);
        }

        /// <summary>
        /// Catel registration whose change callback selects the first country. That runs the
        /// SelectedCountry setter, which sets the opt-in default and the license footer flag.
        /// </summary>
        public static readonly PropertyData CountriesProperty = RegisterProperty("Countries", typeof(IEnumerable<ICountry>), null, (sender, args) =>
        {
            var registerViewModel = (RegisterViewModel)sender;
            if (registerViewModel.Countries != null)
            {
                registerViewModel.SelectedCountry = registerViewModel.Countries.FirstOrDefault();
            }
        },true,true,true);

        /// <summary>
        /// Collects the validation results tagged "CreateAccountValidation", the tag every error in
        /// ValidateFields carries.
        /// </summary>
        [ValidationToViewModel(Tag = "CreateAccountValidation")]
        public IValidationSummary CreateAccountValidationSummary { get; set; }

        /// <summary>
        /// Reports nothing during first load, and then CanRegister keeps its last value. Each
        /// flagged field gets at most one error, from the first rule it fails: for email, an empty
        /// value gives only "required", an over-long one only "too long", and only then is the
        /// format checked.
        /// </summary>
        protected override void ValidateFields(List<IFieldValidationResult> validationResults)
        {
            // Load form, only request for validation if we do something
            if (_firstLoad)
            {
                return;
            }

            if (_validateFirstName)
            {
                if (string.IsNullOrWhiteSpace(FirstName))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag("FirstName", Language.LanguageLookup.GetString("ERROR_FULL_NAME_REQUIRED_FIELD"), "CreateAccountValidation"));
                }
                else if (!ValidationUtils.CheckFullNameMaxLength(FirstName))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag("FirstName", Language.LanguageLookup.GetString("ERROR_TOO_LONG"), "CreateAccountValidation"));
                }
            }

            if (_validateEmail)
            {
                if (string.IsNullOrWhiteSpace(Email))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag("Email", Language.LanguageLookup.GetString("ERROR_EMAIL_REQUIRED_FIELD"), "CreateAccountValidation"));
                }
                else if (!ValidationUtils.CheckEmailMaxLength(Email))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag("Email", Language.LanguageLookup.GetString("ERROR_TOO_LONG"), "CreateAccountValidation"));
                }
                else if (!ValidationUtils.IsValidEmail(Email))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag("Email", Language.LanguageLookup.GetString("ERROR_INVALID_EMAIL"), "CreateAccountValidation"));
                }
            }

            if (_validatePassword)
            {
                // Password rules come from the user validation service. A null or empty message
                // means the password passes.
                var passwordMessage = _userValidationService.GetPasswordValidationMessage(Password);
                if (!string.IsNullOrEmpty(passwordMessage))
                {
                    validationResults.Add(FieldValidationResult.CreateErrorWithTag("Password", passwordMessage, "CreateAccountValidation"));
                }

            }

            // Recomputed after every validation pass that gets past first load, so a pending
            // registration also disables the button.
            CanRegister = !HasErrors && !IsLoading;
        }
    }
}
