/*
 * Manages the signed-in user's session. It signs users in against the remote service when the
 * network and server are reachable, and otherwise against the local database. It can also restore
 * a session saved in settings and sign the user out again. Each successful login builds a User: a
 * protected copy is serialized into the settings manager, the readable object becomes the
 * authentication provider's CurrentUser, and a per-user measurements folder is created under
 * Documents and recorded. Google and Apple sign-in build their own token and login requests, then
 * finish through the same OnlineLoginAsync path as email sign-in. Countries, the country model and
 * the last logged-in user are cached in instance fields; Logout clears the user and the country
 * model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Catel;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.Utils;
using ZenmeRex.Services.Utils.Interfaces;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using Newtonsoft.Json.Linq;
using System.Configuration;

namespace ZenmeRex.Services.Membership.Default
{
    /// <summary>
    /// Class MembershipService.
    /// Implements the <see cref="IMembershipService" />
    /// </summary>
    /// <seealso cref="IMembershipService" />
    public class MembershipService : IMembershipService
    {
        #region private fields

        /// <summary>
        /// Settings store for the session: the serialized protected user, the token, the password
        /// and the measurements folder. IsUserLoggedIn restores from here and Logout empties it.
        /// </summary>
        private readonly ISettingsManager _settingsManager;

        /// <summary>
        /// Remote API client used for login, the server status check, countries, subscriptions,
        /// profile edits, password changes and registration.
        /// </summary>
        private readonly IZenmeRexClient _zenmeRexClient;

        /// <summary>
        /// Client for Google token exchange and user info; the constructor stores it without a null
        /// check.
        /// </summary>
        private readonly IGoogleClient _googleClient;

        /// <summary>
        /// Client for the Apple token exchange; the constructor stores it without a null check.
        /// </summary>
        private readonly IAppleClient _appleClient;

        /// <summary>
        /// Holds CurrentUser. Every successful login path and IsUserLoggedIn set it, and Logout
        /// sets it to null. Most public methods read it and need it to be non-null.
        /// </summary>
        private readonly IApplicationAuthenticationProvider _authenticationProvider;

        /// <summary>
        /// Local database layer. It is not injected; the constructor resolves it from the service
        /// locator through IDatabaseAccessFactory.
        /// </summary>
        private readonly IDataAccessLayer _dataAccessLayer;

        /// <summary>
        /// Maps product ids to license names; GetAssetLicenseDetailsFromSubscription uses it to
        /// choose a trial or paid label.
        /// </summary>
        private readonly IEnumMappingService _enumMappingService;

        /// <summary>
        /// Name of the folder under the user's Documents folder. Each account's measurements folder
        /// is created inside it, for example Documents\ZenmeRex\&lt;email with invalid characters
        /// stripped&gt;.
        /// </summary>
        private const string ZENMEREX_FOLDER_NAME = "ZenmeRex";

        /// <summary>
        /// The asset health.
        /// </summary>
        private const string ASSET_HEALTH = "asset health";

        /// <summary>
        /// Resolved from the same factory as _dataAccessLayer; records one folder entry per user id
        /// in AddNewUserToUserFolder.
        /// </summary>
        private readonly IFileManagementDataAccessLayer _fileManagementDataAccessLayer;

        /// <summary>
        /// Singleton that reports whether a network adapter is active. Login paths check it before
        /// the server status result.
        /// </summary>
        private readonly INetworkUtilsInstance _networkUtilsInstance;

        /// <summary>
        /// Singleton that performs Google and Apple refresh-token logins for VerifyActualUserLogin.
        /// </summary>
        private readonly ISocialLoginUtils _socialLoginUtils;

        /// <summary>
        /// Cached country list, filled by LoadCountriesOnce or GetCountriesAsyncFromService.
        /// CountryModel searches it for the user's country, and it stays null until one of those
        /// succeeds.
        /// </summary>
        private IEnumerable<ICountry> _countries;

        /// <summary>
        /// Number of hours after TokenTime at which IsTokenExpired treats a social-login token as
        /// expired.
        /// </summary>
        private const int TWNETY_HOURS = 20;

        /// <summary>
        /// Lazy backing field for CountryModel. Each login and Logout set it back to null, so the
        /// getter looks up the new user's country on its next read.
        /// </summary>
        private ICountry _countrymodel;

        /// <summary>
        /// User built by the last OnlineLoginAsync; Logout sets it back to null.
        /// </summary>
        private User _user;
        #endregion

        #region private methods

        /// <summary>
        /// Method to verify the token validity
        /// </summary>
        /// <param name="tokenTime">Token genration time</param>
        /// <returns>True (if token expired) or False (if token valid)</returns>
        private bool IsTokenExpired(DateTime tokenTime)
        {
            // The result starts as not expired; only an age of 20 hours or more, or a missing
            // time, changes it.
            var tokenExpired = false;

            // DateTime.MinValue means no token time was ever recorded, so that case counts as
            // expired.
            if (tokenTime != DateTime.MinValue)
            {
                var currentTime = DateTime.UtcNow;
                // The age is measured against UtcNow, which matches the UTC TokenTime that
                // OnlineLoginAsync stores.
                var timeSpan = currentTime.Subtract(tokenTime);

                // The comparison is >=. For example, a token issued at 08:00 UTC is still valid at
                // 03:59 the next day, but expires at exactly 04:00 (a 20-hour span).
                if (timeSpan >= TimeSpan.FromHours(TWNETY_HOURS))
                {
                    tokenExpired = true;
                }
            }
            else
            {
                tokenExpired = true;
            }

            return tokenExpired;
        }
        #region Authentication

        /// <summary>
        /// Gets the password of the logged in user from DB
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>System.String.</returns>
        private string GetLoggedInUserPassword(string userId)
        {
            // Returns the password kept in the local database for this user. VerifyActualUserLogin
            // uses it to repeat an email sign-in.
            return _dataAccessLayer.GetCurrentLoggedUserPassword(userId);
        }

        /// <summary>
        /// Method to get refresh token of the user
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <returns>Token</returns>
        private string GetLoggedInRefreshToken(string userId)
        {
            // Returns the refresh token that OnlineLoginAsync stored for Google or Apple users.
            // VerifyActualUserLogin passes it to the social refresh calls.
            return _dataAccessLayer.GetCurrentLoggedRefreshToken(userId);
        }

        #endregion

        #region Countries

        /// <summary>
        /// Loads the countries once.
        /// </summary>
        private async Task LoadCountriesOnce()
        {
            try
            {
                // Fetches only when nothing is cached, so repeated calls from IsUserLoggedIn don't
                // query the service again.
                if (_countries == null)
                {
                    _countries = await GetCountriesAsync();
                }

                // GetCountriesAsync returns null when the service gives no countries. The built-in
                // CountryUtil list then takes its place, so _countries is set after this unless an
                // exception occurred.
                if (_countries == null)
                {
                    var countryUtil = new Services.Utils.CountryUtil();
                    _countries = countryUtil.Countries;
                }
            }
            catch
            {
                // Failures are logged and swallowed, so _countries may still be null. In that case
                // CountryModel just returns its backing field.
                ZenmeRexLogger.Logger.LogDebug("Countires couldn't be Loaded");
            }
        }

        #endregion

        #region Asset Trail and Subscription Details

        /// <summary>
        /// Gets the trial license exipiry date.
        /// </summary>
        /// <param name="subscriptionDTOs">The subscription dt os.</param>
        /// <returns>System.DateTime.</returns>
        private async Task<DateTime> GetAssetTrialLicenseExipiryDate(IList<DeviceSubscriptionDTO> subscriptionDTOs)
        {
            // Picks the first subscription with this fixed product id. string.Equals is ordinal
            // here, so an id in different letter case won't match.
            var assetSubscription = subscriptionDTOs.FirstOrDefault(x => x.productId.Equals("04A8D2E4-48A5-48B4-9213-4B48BF185179"));
            if (assetSubscription == null)
            {
                // DateTime.MinValue tells the caller that no expiry date is known.
                return DateTime.MinValue;
            }

            ZenmeRexLogger.Logger.LogDebug("[AppLaunch]Get Asset Expiration date from web service");
            var subscriptionDto = await _zenmeRexClient.GetExpirationDateAsync(assetSubscription.subscriptionId);
            ZenmeRexLogger.Logger.LogDebug("[AppLaunch]Asset Expiration date from web service is completed");

            // A missing response or missing subscription also yields MinValue instead of throwing.
            if (subscriptionDto == null || subscriptionDto.Subscription == null)
            {
                return DateTime.MinValue;
            }

            // The raw expirationDate is converted to a long and read as Unix time by
            // ApplicationUtils.ConvertFromUnixTime. A non-numeric value makes Convert.ToInt64
            // throw, and the exception reaches the caller.
            var convertedexpirationDate = Convert.ToInt64(subscriptionDto.Subscription.expirationDate);
            var expirationDate = ApplicationUtils.ConvertFromUnixTime(convertedexpirationDate);
            return expirationDate;
        }

        /// <summary>
        /// Gets the user asset license details.
        /// </summary>
        /// <param name="deviceSubscriptions">The device subscriptions.</param>
        /// <returns>Tuple&lt;SubscriptionComment, DateTime&gt;.</returns>
        private async Task<Tuple<SubscriptionComment, DateTime>> GetAssetLicenseSubscriptionDetails(IList<DeviceSubscriptionDTO> deviceSubscriptions, string userId)
        {
            // Default result (None, MinValue). It is returned when the notification check skips
            // the lookup or when no subscription carries the trial-expansion comment.
            var assetLicenseData = new Tuple<SubscriptionComment, DateTime>(SubscriptionComment.None, DateTime.MinValue);

            // Any nonzero asset-license notification count for the user skips every service call
            // below.
            if (_dataAccessLayer.GetAssetsLicenseNotificationCount(userId) != 0)
            {
                return assetLicenseData;
            }

            ZenmeRexLogger.Logger.LogDebug("[AppLaunch]Get Asset Expiration date from web service for all the device subscription");
            // Sends one expiration request per subscription, in list order, and stops at the first
            // match. For example, with comments "PAID" then "free_trial_expansion", the second one
            // is used, because ToUpper makes the match case-insensitive.
            foreach (var deviceSubscription in deviceSubscriptions)
            {
                var subscriptionDto = await _zenmeRexClient.GetExpirationDateAsync(deviceSubscription.subscriptionId);
                // The null-conditional chain gives a null comment when the response or its
                // subscription is missing, and the loop then moves on.
                var comment = subscriptionDto?.Subscription?.comment;

                if (!string.IsNullOrEmpty(comment) && comment.ToUpper().Equals("FREE_TRIAL_EXPANSION"))
                {
                    assetLicenseData = GetAssetLicenseDetailsFromSubscription(subscriptionDto, deviceSubscription.productId);
                    break;
                }
            }
            ZenmeRexLogger.Logger.LogDebug("[AppLaunch]Fecthing Asset Expiration date from web service for all the device subscription is completed");
            return assetLicenseData;
        }

        /// <summary>
        /// Gets the asset license details from subscription.
        /// </summary>
        /// <param name="subscriptionDto">The subscription dto.</param>
        /// <param name="productId">The product identifier.</param>
        private Tuple<SubscriptionComment, DateTime> GetAssetLicenseDetailsFromSubscription(SubscriptionResponseDto subscriptionDto, string productId)
        {
            // Callers must pass a response whose Subscription is non-null;
            // GetAssetLicenseSubscriptionDetails only calls this after reading a non-empty comment
            // from it.
            var expirationDateMilliSeconds = Convert.ToInt64(subscriptionDto.Subscription.expirationDate);
            var expirationDate = ApplicationUtils.ConvertFromUnixTime(expirationDateMilliSeconds);
            SubscriptionComment subsctiptionSource;
            // Only an exact match on the license name "FC Assets - Trial" gives
            // AssetsFreeTrialExtended. Any other name, including null or empty, is classed as
            // AssetsPaidLicenseExtended.
            var productLicenseName = _enumMappingService.GetProductLicense(productId);

            if (!string.IsNullOrEmpty(productLicenseName) && productLicenseName.Equals("FC Assets - Trial"))
            {
                subsctiptionSource = SubscriptionComment.AssetsFreeTrialExtended;
            }
            else
            {
                subsctiptionSource = SubscriptionComment.AssetsPaidLicenseExtended;
            }

            var assetLicenseData = new Tuple<SubscriptionComment, DateTime>(subsctiptionSource, expirationDate);
            return assetLicenseData;
        }
        #endregion

        #region Application Status

        /// <summary>
        /// Sets the user idle status.
        /// </summary>
        /// <param name="isAppIdle">if set to <c>true</c> [is application idle].</param>
        public void UpdateApplicationIdleStatus(bool isAppIdle)
        {
            // Reads the user from the serialized settings, not from CurrentUser. UserId is not
            // protected by ProtectUserPersonalInformation, so it can be used without unprotecting.
            // Nothing is written when no user can be deserialized.
            var userObj = SerializationUtils.Deserialize<User>(_settingsManager.LoggedUser);
            if (userObj != null)
            {
                _dataAccessLayer.UpdateApplicationIdleStatus(userObj.UserId, isAppIdle);
            }
        }
        #endregion

         /// <summary>
        /// Setting the measurements folder
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        private void SetSettingsMeasurementsFolder(string userId)
        {
            try
            {
                ZenmeRexLogger.Logger.LogDebug("Start SetSettingsMeasurementsFolder");
                var folderPath = string.Empty;
                // The setting changes only when the database reports a folder for the user;
                // otherwise the earlier value stays.
                if (_dataAccessLayer.GetUserMeasurementsFolder(userId, out folderPath))
                {
                    _settingsManager.MeasurementsFolder = folderPath;
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so the login or restore that called this
                // continues.
                ZenmeRexLogger.Logger.LogException("SetSettingsMeasurementsFolder", e);
            }
        }

        /// <summary>
        /// Checks for internet connection.
        /// </summary>
        private async Task<bool> CheckForInternetConnection()
        {
            // The status call is awaited outside the try, so an exception it throws surfaces
            // wherever the returned task is awaited.
            var statusDto = await _zenmeRexClient.CheckServerStatusAsync();
            try
            {
                // Only HTTP 200 counts as online; a null response or any other status is treated
                // as offline.
                if (statusDto != null && statusDto.httpStatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("CheckForInternetConnection", ex);
                return false;
            }
        }

        /// <summary>
        /// Gets the user deployment
        /// </summary>
        /// <returns>User's deployment</returns>
        private UserDeployment GetCurrentDeployment()
        {
            // Maps the BUILD app setting to a deployment: DEBUG gives Develop, PRODUCTION gives
            // Production and RELEASE gives PreProduction. The comparison is case-sensitive, and a
            // missing key returns null and so gives UnKnown.
            var build = ConfigurationManager.AppSettings["BUILD"];
            if (build == "DEBUG")
            {
                return UserDeployment.Develop;
            }
            else if (build == "PRODUCTION")
            {
                return UserDeployment.Production;
            }
            else if (build == "RELEASE")
            {
                return UserDeployment.PreProduction;
            }
            else
            {
                return UserDeployment.UnKnown;
            }
        }

        /// <summary>
        /// Checks for user folder in table
        /// </summary>
        /// <param name="user">loggedin user</param>
        /// <returns>If folder details available returns else table created return</returns>
        private void AddNewUserToUserFolder(IUser user)
        {
            // Adds a folder row only when the user id has none, storing the email as the folder
            // name. An existing row is left as it is, even if the email has changed.
            if (!_fileManagementDataAccessLayer.IsUsersFolderAvailable(user.UserId))
            {
                IUserFolder newUser = new UserFolder() { UserId = user.UserId, MailIdFolder = user.Email };

                _fileManagementDataAccessLayer.AddUsersFolder(newUser);
            }
        }

        #endregion

        #region Constructor/destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MembershipService" /> class.
        /// </summary>
        /// <param name="settingsManager">The settings manager.</param>
        /// <param name="zenmeRexClient">The zenmerex client.</param>
        /// <param name="authenticationProvider">The authentication provider.</param>
        public MembershipService(ISettingsManager settingsManager, IZenmeRexClient zenmeRexClient, IApplicationAuthenticationProvider authenticationProvider, IGoogleClient googleClient, IAppleClient appleClient)
        {
            // Only these three arguments are checked; Catel's Argument.IsNotNull throws when one
            // of them is null.
            Argument.IsNotNull(() => settingsManager);
            Argument.IsNotNull(() => zenmeRexClient);
            Argument.IsNotNull(() => authenticationProvider);
            _settingsManager = settingsManager;
            _zenmeRexClient = zenmeRexClient;
            _authenticationProvider = authenticationProvider;
            _googleClient = googleClient;
            _appleClient = appleClient;

            // The factory and IEnumMappingService must be registered in the Catel service locator
            // before this service is constructed, or resolution fails.
            var dataManager = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();

            _dataAccessLayer = dataManager.GetDataAccessLayer<IDataAccessLayer>();
            _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
            _fileManagementDataAccessLayer = dataManager.GetDataAccessLayer<IFileManagementDataAccessLayer>();
            // Both utilities are shared singleton instances, not per-service objects.
            _networkUtilsInstance = NetworkUtilsInstance.Instance;
            _socialLoginUtils = SocialLoginUtils.Instance;
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when a user has logged in.
        /// </summary>
        public event EventHandler NotifyUserLogin;

        /// <summary>
        /// Occurs when an existing account message should be shown.
        /// </summary>
        public event EventHandler ExistingFCAccountMessage;

        /// <summary>
        /// Occurs when the country selection should be opened.
        /// </summary>
        public event EventHandler OpenCountryBox;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the current deployment.
        /// </summary>
        public UserDeployment CurrentDeployment
        {
            get
            {
                // Reads the configuration on every get, without caching.
                return GetCurrentDeployment();
            }
        }

        /// <summary>
        /// Gets the identifier of the registered user.
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// Gets or sets the country of the current user.
        /// </summary>
        public ICountry CountryModel
        {
            get
            {
                // Lazy lookup: the first read after a reset finds the country whose CountryId
                // equals the current user's. CurrentUser must be non-null once countries are
                // loaded. When nothing matches, the field stays null and the search repeats on the
                // next read.
                if (_countrymodel == null && _countries != null)
                {
                    _countrymodel = _countries.FirstOrDefault(item => item.CountryId.Equals(_authenticationProvider.CurrentUser.CountryId));
                    return _countrymodel;
                }

                return _countrymodel;
            }
            set
            {
                // Setting null makes the next get search again, which is how the login paths and
                // Logout reset it.
                _countrymodel = value;
            }
        }

        /// <summary>
        /// Gets the user asset license data.
        /// </summary>
        public Tuple<SubscriptionComment, DateTime> UserAssetLicenseData { get; private set; }

        #endregion

        #region Logged In Status

        /// <summary>
        /// Determines whether a user is already logged in and restores the user.
        /// </summary>
        /// <returns><c>true</c> if a user is logged in; otherwise, <c>false</c>.</returns>
        public async Task<bool> IsUserLoggedIn()
        {
            ZenmeRexLogger.Logger.LogDebug("Start IsUserLoggedIn");
            // Countries are loaded before the user is restored, so CountryModel can resolve the
            // restored user's country afterwards.
            await LoadCountriesOnce();
            try
            {
                // An empty LoggedUser setting means no saved session; Logout leaves it in this
                // state.
                if (string.IsNullOrEmpty(_settingsManager.LoggedUser))
                {
                    return false;
                }

                var loggedUser = SerializationUtils.Deserialize<User>(_settingsManager.LoggedUser);
                if (loggedUser == null)
                {
                    return false;
                }

                // Runs before the fields are unprotected, because it needs only UserId, which is
                // stored readable.
                SetSettingsMeasurementsFolder(loggedUser.UserId);
                // Each field protected by ProtectUserPersonalInformation is unprotected here. The
                // two field lists must stay in step, or the restored user will hold protected
                // text.
                loggedUser.Email = SecurityUtils.Instance.Unprotect(loggedUser.Email, string.Empty, false);
                loggedUser.FullName = SecurityUtils.Instance.Unprotect(loggedUser.FullName, string.Empty, false);
                loggedUser.PhoneNumber = SecurityUtils.Instance.Unprotect(loggedUser.PhoneNumber, string.Empty, false);
                loggedUser.CountryId = SecurityUtils.Instance.Unprotect(loggedUser.CountryId, string.Empty, false);
                loggedUser.Password = SecurityUtils.Instance.Unprotect(loggedUser.Password, string.Empty, false);
                loggedUser.FirstName = SecurityUtils.Instance.Unprotect(loggedUser.FirstName, string.Empty, false);
                loggedUser.LastName = SecurityUtils.Instance.Unprotect(loggedUser.LastName, string.Empty, false);
                // CurrentUser is set before the database reads below. If one of those reads
                // throws, the method returns false but CurrentUser stays populated.
                _authenticationProvider.CurrentUser = loggedUser;
                // License status, language and free-trial expiry are not part of the saved
                // setting, so they are read again from the local database each time a session is
                // restored.
                _authenticationProvider.CurrentUser.AssetLicensed = (AssetLicense)_dataAccessLayer.GetAssetLicenseStatus(_authenticationProvider.CurrentUser.UserId);
                _authenticationProvider.CurrentUser.LanguageId = _dataAccessLayer.GetUserLanguageId(_authenticationProvider.CurrentUser.UserId);
                _authenticationProvider.CurrentUser.AssetFreeTrailExp = _dataAccessLayer.GetUserDetailsByUserId(_authenticationProvider.CurrentUser.UserId).AssetFreeTrailExp;
                ZenmeRexLogger.Logger.LogDebug("IsUserLoggedIn Complete");
                return true;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("IsUserLoggedIn", e);
                return false;
            }
        }

        #endregion

        #region Logout

        /// <summary>
        /// Logouts this instance.
        /// </summary>
        public void Logout()
        {
            // Emptying these settings makes the next IsUserLoggedIn return false.
            _settingsManager.LoggedUser = string.Empty;
            _settingsManager.Token = string.Empty;
            _settingsManager.Password = string.Empty;
            UserAssetLicenseData = null;
            _authenticationProvider.CurrentUser = null;
            // Clears the cached country so the next user's country is looked up again; the cached
            // country list itself is kept.
            CountryModel = null;
            _user = null;
        }

        #endregion

        #region Login

        /// <summary>
        /// Performs login
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="password">The password.</param>
        /// <returns>SignInResult</returns>
        public async Task<SignInResult> LoginAsync(string email, string password)
        {
            try
            {
                ////Fetching the internet connectivity
                ZenmeRexLogger.Logger.LogDebug("Checking InternetConnection Availability in LoginAsync method, in MembershipService.cs");
                // The server status check starts here and is awaited only if the adapter check
                // passes. When the adapter is inactive, && short-circuits and the status result is
                // not used.
                Task<bool> internetConnectivityTask = CheckForInternetConnection();

                ////Retreive deployment
                var deployment = GetCurrentDeployment();

                // A cheap local check of the network adapter, done before waiting on the server.
                bool connectionStatus = _networkUtilsInstance.IsAvailableNetworkActive();
                // Online only when an adapter is active and the server answers 200. Otherwise the
                // offline branch checks credentials against the local database.
                if (connectionStatus && await internetConnectivityTask)
                {
                    ////Online:
                    try
                    {
                        //// If NetworkAvailable.IsAvailableNetworkActive or checkformobile connectivity
                        ////Call ZenmeRexClient.LoginAsync
                        ZenmeRexLogger.Logger.LogDebug("Call ZenmeRex LoginAsync method from LoginAsync, in MembershipService.cs");
                        ZenmeRexLogger.Logger.LogDebug("[AppLaunch]Fetching country,job,role...");

                        ZenmeRexLogger.Logger.LogDebug("[AppLaunch]Performing login of a client");

                        // The response goes to OnlineLoginAsync together with the password, which
                        // it saves to settings and to the local user row for later offline
                        // sign-in.
                        var loginResponse = await _zenmeRexClient.LoginAsync(new LoginDto { email = email, password = password });
                        return await OnlineLoginAsync(loginResponse, deployment, SocialProviderOptions.ZENMEREX_SIGN_IN, password);
                    }
                    catch (Exception e)
                    {
                        // An exception on the online path gives Unsuccessful, with no fallback to
                        // the offline branch.
                        ZenmeRexLogger.Logger.LogException("LoginAsync_1 ", e);
                        return SignInResult.Unsuccessful;
                    }
                }
                else
                {
                    ////Offline:
                    ////Call DataManager GetUserDetailsByEmail()
                    ////If result is not null/empty
                    ////launch the application
                    try
                    {
                        ZenmeRexLogger.Logger.LogDebug("Call GetUserDetailsByEmail method in LoginAsync when FC not connected to network,in MembershipService");
                        // Checks email and password against users stored locally for the current
                        // deployment, such as rows that OnlineLoginAsync wrote during an earlier
                        // online sign-in.
                        var userInfo = _dataAccessLayer.GetUserDetailsByEmail(email, password, deployment);
                        // A null result or a user without an email is treated as wrong
                        // credentials.
                        if (userInfo == null || string.IsNullOrEmpty(userInfo.Email))
                        {
                            return SignInResult.Unsuccessful;
                        }
                        else
                        {
                            // Resets the cached country so CountryModel resolves the newly
                            // signed-in user's country.
                            if (_countrymodel != null)
                            {
                                CountryModel = null;
                            }
                            // Clears cached per-user settings before the new session is written.
                            _settingsManager.ClearUserCache();
                            ZenmeRexLogger.Logger.LogDebug("Save LogIn user details in LoginAsync method,in MembershipService");

                            // The database result must be a User for this cast; an invalid cast is
                            // caught below and gives Unsuccessful.
                            var user = ProtectUserPersonalInformation((User)userInfo);

                            _settingsManager.LoggedUser = SerializationUtils.SaveModel(user);
                            // The password is stored as passed, separately from the protected
                            // serialized user.
                            _settingsManager.Password = password;

                            var personalFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                            // The folder name comes from the email with invalid path characters
                            // removed, so each account gets its own folder under
                            // Documents\ZenmeRex.
                            var userFolderName = FileUtils.StripInvalidFolderCharacters(userInfo.Email);
                            var userMeasurementsFolder = Path.Combine(personalFolderPath, ZENMEREX_FOLDER_NAME, userFolderName);
                            // Directory.CreateDirectory does nothing when the folder already
                            // exists, so repeated logins are harmless.
                            Directory.CreateDirectory(userMeasurementsFolder);

                            ZenmeRexLogger.Logger.LogDebug("Call SetSettingsMeasurementsFolder method in LoginAsync,in MembershipService");
                            // A folder path stored in the database for this user then replaces the
                            // measurements folder setting; otherwise the setting keeps its earlier
                            // value.
                            SetSettingsMeasurementsFolder(userInfo.UserId);

                            // CurrentUser gets the readable user, not the protected copy. The
                            // event is raised after it is set, so handlers can read it.
                            _authenticationProvider.CurrentUser = userInfo;
                            NotifyUserLogin?.Invoke(this, null);

                            // Returns the offline result if login successful
                            return SignInResult.OfflineLoginSuccess;
                        }
                    }
                    catch (Exception e)
                    {
                        ZenmeRexLogger.Logger.LogException("LoginAsync_2", e);
                        return SignInResult.Unsuccessful;
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the inner branches, such as an exception from the
                // awaited server status check.
                ZenmeRexLogger.Logger.LogException("LoginAsync", e);
                return SignInResult.Unsuccessful;
            }
        }

        /// <summary>
        /// Logins the Google or Apple asynchronous.
        /// </summary>
        /// <param name="loginResponse">The login response.</param>
        /// <param name="socialProviderOptions">The social provider options.</param>
        /// <param name="refreshToken">The refresh token.</param>
        /// <returns>Task&lt;SignInResult&gt;.</returns>
        public async Task<SignInResult> GoogleAppleLoginAsync(LoginResponseDto loginResponse, SocialProviderOptions socialProviderOptions, string refreshToken = null)
        {
            try
            {
                ////Fetching the internet connectivity
                ZenmeRexLogger.Logger.LogDebug("Checking InternetConnection Availability in GoogleAppleLoginAsync method, in MembershipService.cs");
                // Social sign-in goes straight to OnlineLoginAsync, because the login response was
                // already obtained by the caller.
                Task<bool> internetConnectivityTask = CheckForInternetConnection();

                ////Retreive deployment
                var deployment = GetCurrentDeployment();

                ZenmeRexLogger.Logger.LogDebug("Call OnlineLoginAync method from GoogleAppleLoginAsync, in MembershipService.cs");

                ZenmeRexLogger.Logger.LogDebug("[AppLaunch]Performing login of a client");

                // No password is passed, so the password setting and the password on the local
                // user are left unchanged. The refresh token is stored only when it is non-null.
                return await OnlineLoginAsync(loginResponse, deployment, socialProviderOptions, refreshtoken: refreshToken);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GoogleAppleLoginAsync", e);
                return SignInResult.Unsuccessful;
            }
        }

        /// <summary>
        /// Login Online Process
        /// </summary>
        /// <param name="loginResponse">Login response</param>
        /// <param name="deployment">User Deployment</param>
        /// <param name="socialProvider">Social provider options</param>
        /// <param name="password">Password</param>
        /// <param name="refreshtoken">Refresh Token</param>
        /// <returns>isLogedIn</returns>
        public async Task<SignInResult> OnlineLoginAsync(LoginResponseDto loginResponse, UserDeployment deployment, SocialProviderOptions socialProvider, string password = null, string refreshtoken = null)
        {
            try
            {
                //// Login unsuccesful
                if (loginResponse == null
                    || loginResponse.user == null
                    || !loginResponse.user.Any())
                {
                    ZenmeRexLogger.Logger.LogDebug("[AppLaunch]Login is Unsuccessful");
                    return SignInResult.Unsuccessful;
                }

                //// Login succesful
                ZenmeRexLogger.Logger.LogDebug("[AppLaunch]Login procedure is Successfully Completed");
                // Only the first user entry in the response is used.
                var user = loginResponse.user.First();
                // TokenTime is set to the current UTC time, which IsTokenExpired later measures
                // the token's age from. IsEmailVerified and IsAuthorized are set to true.
                _user = new User
                {
                    UserId = user.userAccountId,
                    OrganizationId = user.organizationId,
                    Email = user.emailAddr,
                    PhoneNumber = user.phoneNum,
                    RoleId = user.roleId,
                    JobRoleId = user.jobRoleId,
                    CountryId = user.countryId,
                    Deployment = deployment,
                    Token = loginResponse.token,
                    TokenTime = DateTime.UtcNow,
                    IsEmailVerified = true,
                    SubscriptionId = user.subscriptionId,
                    ProductId = user.productId,
                    IsAuthorized = true,
                    FirstName = user.firstName,
                    LastName = user.lastName
                };

                _user.UserType = socialProvider;
                // FullName joins the two names with one space; for example "Ann" and "Lee" give
                // "Ann Lee", and a null last name gives "Ann ".
                _user.FullName = _user.FirstName + " " + _user.LastName;

                ZenmeRexLogger.Logger.LogDebug("[AppLaunch]Completed Fetching Country,job,role...");
                // Resets the cached country so the getter finds the new user's country.
                if (_countrymodel != null)
                {
                    CountryModel = null;
                }

                _settingsManager.ClearUserCache();

                ZenmeRexLogger.Logger.LogDebug("Save LogIn user details in OnlineLoginAsync method,in MembershipService");

                if (!_user.IsEmailVerified)
                {
                    return SignInResult.EmailNotVerified;
                }

                // Settings receive a protected copy, while _user keeps readable values for
                // CurrentUser and the database calls below.
                var protectedUser = ProtectUserPersonalInformation(_user);

                _settingsManager.LoggedUser = SerializationUtils.SaveModel(protectedUser);

                // The token is always saved; the password is saved only for email sign-in, where
                // one is passed.
                _settingsManager.Token = loginResponse.token;
                if (password != null)
                {
                    _settingsManager.Password = password;
                }

                var personalFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                var userFolderName = FileUtils.StripInvalidFolderCharacters(_user.Email);
                var userMeasurementsFolder = Path.Combine(personalFolderPath, ZENMEREX_FOLDER_NAME, userFolderName);
                // The folder is created before the database write, so the path recorded for the
                // user exists.
                Directory.CreateDirectory(userMeasurementsFolder);

                ZenmeRexLogger.Logger.LogDebug("Call DataManager CreateUserIfNotExist method in LoginAsync,in MembershipService");
                if (password != null)
                {
                    // The local row gets the password only for email sign-in.
                    // GetLoggedInUserPassword reads this row later when VerifyActualUserLogin
                    // repeats the sign-in.
                    _user.Password = password;
                }
                _user.MeasurementsFolder = userMeasurementsFolder;
                // A new user id is inserted; an existing one is updated and its folder path
                // rewritten. In both cases IsNew takes the result of the call that ran.
                if (!_dataAccessLayer.CheckIfUserExists(_user.UserId))
                {
                    _user.IsNew = _dataAccessLayer.CreateUserIfNotExist(_user);
                }
                else
                {
                    _user.IsNew = _dataAccessLayer.UpdateUserTable(_user);
                    _dataAccessLayer.UpdateUserMeasurementsFolder(_user.UserId, userMeasurementsFolder);
                }
                // Refresh tokens are kept only for Google or Apple sign-in and only when one is
                // supplied. A null token leaves any stored token in place for
                // VerifyActualUserLogin.
                if (socialProvider == SocialProviderOptions.GOOGLE_SIGN_IN || socialProvider == SocialProviderOptions.APPLE_SIGN_IN)
                {
                    if (refreshtoken != null)
                    {
                        if (!_dataAccessLayer.CheckIfUserExistsinRefreshTokenTable(_user.UserId))
                        {
                            _dataAccessLayer.CreateRefreshTokenIfNotExist(_user.UserId, refreshtoken);
                        }
                        else
                        {
                            _dataAccessLayer.UpdateRefreshTokenTable(_user.UserId, refreshtoken);
                        }
                    }
                }
                AddNewUserToUserFolder(_user);

                // An existing user's folder comes from the database, which was set to this path at
                // 724. A new user's folder is set directly.
                if (!_user.IsNew)
                {
                    ZenmeRexLogger.Logger.LogDebug("Call SetSettingsMeasurementsFolder method in LoginAsync,in MembershipService");
                    SetSettingsMeasurementsFolder(_user.UserId);
                }
                else
                {
                    _settingsManager.MeasurementsFolder = userMeasurementsFolder;
                }

                // Language comes from the local database. CurrentUser is set and the event raised
                // last, so handlers see the completed user.
                _user.LanguageId = _dataAccessLayer.GetUserLanguageId(_user.UserId);
                _authenticationProvider.CurrentUser = _user;
                NotifyUserLogin?.Invoke(this, null);

                //// Returns true if login successful
                return SignInResult.Success;
            }
            catch (Exception e)
            {
                // Any exception during the save steps gives Unsuccessful, but settings already
                // written before the failure stay as they are.
                ZenmeRexLogger.Logger.LogException("OnlineLoginAync ", e);
                return SignInResult.Unsuccessful;
            }
        }
        #endregion

        #region Login to FC through Google API
        /// <summary>
        /// This method is used to retrieve Google access and Id tokens
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="codeVerifier">The code verifier.</param>
        /// <param name="redirectUrl">The redirect URL.</param>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="clientSecret">The client secret.</param>
        /// <returns>Task&lt;GoogleTokenDto&gt;.</returns>
        public async Task<GoogleTokenDto> GetGoogleToken(string code, string codeVerifier, string redirectUrl, string clientId, string clientSecret)
        {
            // Builds an OAuth authorization-code token request that includes the PKCE
            // code_verifier. grant_type is fixed to authorization_code, and all other values pass
            // through unchanged.
            JObject paramsBody = new JObject();
            paramsBody.Add("code", code);
            paramsBody.Add("redirect_uri", redirectUrl);
            paramsBody.Add("client_id", clientId);
            paramsBody.Add("code_verifier", codeVerifier);
            paramsBody.Add("client_secret", clientSecret);
            paramsBody.Add("grant_type", "authorization_code");

            GoogleTokenDto googleTokenDto = await _googleClient.GetGoogleTokenAsync(paramsBody);

            return googleTokenDto;
        }

        /// <summary>
        /// This method is used to retrieve the users info
        /// </summary>
        /// <param name="googleToken">The google token.</param>
        /// <returns>Task&lt;GoogleUserInfoDTO&gt;.</returns>
        public async Task<GoogleUserInfoDTO> GetGoogleUserInfo(GoogleTokenDto googleToken)
        {
            // googleToken must be non-null; only its access_token is sent to fetch the profile.
            GoogleUserInfoDTO googleUserInfoDTO = await _googleClient.GetGoogleUserInfoDTO(googleToken.access_token);

            return googleUserInfoDTO;
        }
        #endregion

        #region Login to FC through Apple API
        /// <summary>
        /// This method is used to retrieve Apple access and Id tokens
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="clientSecret">The client secret.</param>
        /// <returns>Task&lt;GoogleTokenDto&gt;.</returns>
        public async Task<GoogleTokenDto> GetAppleToken(string code, string clientSecret)
        {
            // Apple's token request has no redirect URI or verifier. The client id is read from
            // the default value of the appleClientId settings property, and the response comes
            // back as a GoogleTokenDto.
            JObject paramsBody = new JObject();
            paramsBody.Add("code", code);
            paramsBody.Add("client_id", Properties.Settings.Default.Properties["appleClientId"].DefaultValue as string);
            paramsBody.Add("client_secret", clientSecret);
            paramsBody.Add("grant_type", "authorization_code");
            GoogleTokenDto googleTokenDto = await _appleClient.GetAppleTokenAsync(paramsBody);
            return googleTokenDto;
        }
        #endregion
        #region Social Login
        /// <summary>
        /// This method is used to get response from service during client initial login
        /// </summary>
        /// <param name="googleToken">The google token.</param>
        /// <param name="userInfo">The user information.</param>
        /// <returns>Task&lt;LoginResponseDto&gt;.</returns>
        public async Task<LoginResponseDto> GetInitialFCLoginResponseGoogle(GoogleTokenDto googleToken, GoogleUserInfoDTO userInfo)
        {
            // First Google login: sends the id token and profile names with provider GOOGLE and no
            // country. The response goes to GoogleAppleLoginAsync.
            LoginResponseDto loginResponseDto = await _zenmeRexClient.LoginGoogleAsync(
                new GoogleAppleSelmetraRequestDto
                {
                    authUser = new OAuthDto
                    {
                        tokenId = googleToken.id_token,
                        provider = "GOOGLE",
                        emailId = userInfo.email,
                        familyName = userInfo.family_name,
                        givenName = userInfo.given_name
                    }
                });

            return loginResponseDto;
        }

        /// <summary>
        /// This method is used to update response from service during client initial login
        /// </summary>
        /// <param name="googleToken">The google token.</param>
        /// <param name="userInfo">The user information.</param>
        /// <param name="selectedCountry">The selected country.</param>
        /// <returns>Task&lt;LoginResponseDto&gt;.</returns>
        public async Task<LoginResponseDto> UpdateFCLoginServicesGoogle(GoogleTokenDto googleToken, GoogleUserInfoDTO userInfo, ICountry selectedCountry)
        {
            // Same Google request as the initial login, with the chosen country id added;
            // selectedCountry must be non-null.
            LoginResponseDto loginResponseDto = await _zenmeRexClient.LoginGoogleAsync(
                new GoogleAppleSelmetraRequestDto
                {
                    authUser = new OAuthDto
                    {
                        tokenId = googleToken.id_token,
                        provider = "GOOGLE",
                        emailId = userInfo.email,
                        familyName = userInfo.family_name,
                        givenName = userInfo.given_name,
                        country = selectedCountry.CountryId
                    }
                });

            return loginResponseDto;
        }

        /// <summary>
        /// This method is used to get response from service during client initial login
        /// </summary>
        /// <param name="appleUserInfoDto">The apple user information dto.</param>
        /// <returns>Task&lt;LoginResponseDto&gt;.</returns>
        public async Task<LoginResponseDto> GetInitialFCLoginResponseApple(AppleUserInfoDTO appleUserInfoDto)
        {
            // Apple sign-in uses the same LoginGoogleAsync call as Google, told apart only by
            // provider APPLE.
            LoginResponseDto loginResponseDto = await _zenmeRexClient.LoginGoogleAsync(
                new GoogleAppleSelmetraRequestDto
                {
                    authUser = new OAuthDto
                    {
                        tokenId = appleUserInfoDto.id_token,
                        provider = "APPLE",
                        emailId = appleUserInfoDto.email,
                        familyName = appleUserInfoDto.family_name,
                        givenName = appleUserInfoDto.given_name
                    }
                });

            return loginResponseDto;
        }

        /// <summary>
        /// This method is used to update response from service during client initial login
        /// </summary>
        /// <param name="appleUserInfoDto">The apple user information dto.</param>
        /// <returns>Task&lt;LoginResponseDto&gt;.</returns>
        public async Task<LoginResponseDto> UpdateFCLoginServicesApple(AppleUserInfoDTO appleUserInfoDto)
        {
            // Adds the country chosen in the Apple DTO; selected_country must be non-null.
            LoginResponseDto loginResponseDto = await _zenmeRexClient.LoginGoogleAsync(
                new GoogleAppleSelmetraRequestDto
                {
                    authUser = new OAuthDto
                    {
                        tokenId = appleUserInfoDto.id_token,
                        provider = "APPLE",
                        emailId = appleUserInfoDto.email,
                        familyName = appleUserInfoDto.family_name,
                        givenName = appleUserInfoDto.given_name,
                        country = appleUserInfoDto.selected_country.CountryId
                    }
                });

            return loginResponseDto;
        }
        #endregion
        #region SubscriptionDetails

        /// <summary>
        /// Gets the subscription details asynchronous.
        /// </summary>
        /// <param name="subscriptionId">The subscription identifier.</param>
        /// <param name="productId">The product identifier.</param>
        /// <returns>Task&lt;ISubscriptionDetails&gt;.</returns>
        public async Task<ISubscriptionDetails> GetSubscriptionDetailsAsync(string subscriptionId, string productId)
        {
            var productLevelDescription = string.Empty;
            // Returns null when there is no subscription. Product-level failures don't stop the
            // method and only leave the description empty.
            var subscriptionDto = await _zenmeRexClient.GetExpirationDateAsync(subscriptionId);
            if (subscriptionDto == null || subscriptionDto.Subscription == null)
            {
                return null;
            }

            //// Fetch product level
            var productDto = await _zenmeRexClient.GetProductLevelIdAsync(productId);

            if (productDto != null && productDto.product != null)
            {
                // The product's level id is looked up in the full list of product levels to get
                // its admin description.
                var productLevelsDto = await _zenmeRexClient.GetProductLevelsAsync();
                if (productLevelsDto != null && productLevelsDto.productlevellist != null)
                {
                    var productLevelId = productLevelsDto.productlevellist.FirstOrDefault(x => x.productLevelId == productDto.product.productLevelId);
                    // When no level matches, the null-conditional makes the description null
                    // instead of empty. For example, a level id with no entry in the list gives
                    // null.
                    productLevelDescription = productLevelId?.adminDesc;
                }
            }

            // The expiration value is converted from Unix time the same way as in
            // GetAssetTrialLicenseExipiryDate.
            var convertedexpirationDate = Convert.ToInt64(subscriptionDto.Subscription.expirationDate);
            var expirationDate = ApplicationUtils.ConvertFromUnixTime(convertedexpirationDate);
            return new SubscriptionDetails(expirationDate, productLevelDescription);
        }
        #endregion

        #region Country information

        /// <summary>
        /// Gets the countries asynchronous from service.
        /// </summary>
        /// <returns>IEnumerable&lt;ICountry&gt;.</returns>
        public async Task<IEnumerable<ICountry>> GetCountriesAsyncFromService()
        {
            ZenmeRexLogger.Logger.LogDebug("MembershipService: GetCountriesAsyncFromService");
            Country[] countries = null;
            var countriesResponse = await _zenmeRexClient.GetCountriesAsyncFromService();
            if (countriesResponse != null)
            {
                // Maps each entry to a Country and sorts by Name. A response whose country list is
                // null makes Select throw, and the exception reaches the caller.
                countries = countriesResponse.country.Select(x => new Country(x.countryId, x.adminDesc, x.countryCode, x.continentCode)).OrderBy(x => x.Name).ToArray();
            }

            // The client's cache refresh runs whether or not countries came back.
            await _zenmeRexClient.UpdateUserCacheData();

            // The cache is replaced only after a successful fetch, so a failed fetch keeps the
            // previous list.
            if (countries!=null)
            { 
                ZenmeRexLogger.Logger.LogDebug($"GetCountriesAsyncFromService: Countries count is {countries.Count().ToString()}");
                _countries = countries;
            }
            return countries;
        }

        /// <summary>
        /// Gets the countries asynchronous.
        /// </summary>
        /// <returns>IEnumerable&lt;ICountry&gt;.</returns>
        public async Task<IEnumerable<ICountry>> GetCountriesAsync()
        {
            ZenmeRexLogger.Logger.LogDebug("MembershipService: GetCountriesAsync");
            var countriesDto = await _zenmeRexClient.GetCountriesAsync();
            // Returns null for a missing or empty list; LoadCountriesOnce then uses the built-in
            // list.
            if (countriesDto?.country == null || !countriesDto.country.Any())
            {
                return null;
            }

            // If any country lacks a continent code, the client cache is refreshed and the list
            // fetched once more. A second list with gaps is accepted as it is.
            if (countriesDto.country.Exists(x => x.continentCode == null))
            {
                await _zenmeRexClient.UpdateUserCacheData();
                countriesDto = await _zenmeRexClient.GetCountriesAsync();

                if (countriesDto?.country == null || !countriesDto.country.Any())
                {
                    return null;
                }
            }

            // Maps and sorts by Name like GetCountriesAsyncFromService, but doesn't write
            // _countries; LoadCountriesOnce stores the result.
            var countries = countriesDto == null ? null : countriesDto.country.Select(x => new Country(x.countryId, x.adminDesc, x.countryCode, x.continentCode)).OrderBy(x => x.Name).ToArray();
            ZenmeRexLogger.Logger.LogDebug($"GetCountriesAsync: Countries count is {countries?.Count().ToString()}");
            return countries;
        }
        #endregion

        #region Password Change

        /// <summary>
        /// Changes the password asynchronous.
        /// </summary>
        /// <param name="oldPassword">The old password.</param>
        /// <param name="newPassword">The new password.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        public async Task<bool> ChangePasswordAsync(string oldPassword, string newPassword)
        {
            var passwordRequest = new SetPasswordDto
            {
                newPword = newPassword,
                oldPword = oldPassword
            };

            // Requires a non-null CurrentUser; the service decides whether the old password is
            // correct.
            var changePasswordResult = await _zenmeRexClient.SetPasswordAsync(_authenticationProvider.CurrentUser.UserId, passwordRequest);
            if (changePasswordResult == null || changePasswordResult.httpStatusCode != HttpStatusCode.OK)
            {
                return false;
            }
            else
            {
                // Only the settings password is updated after a 200 response. The password in the
                // local database, which VerifyActualUserLogin reads, is not changed here.
                _settingsManager.Password = newPassword;
            }

            return true;
        }
        #endregion

        #region Edit Profile
        /// <summary>
        /// Edits the profile asynchronous.
        /// </summary>
        /// <param name="firstName">First name.</param>
        /// <param name="lastName">Last name.</param>
        /// <param name="phoneNumber">Phone number.</param>
        /// <param name="country">The country.</param>
        /// <param name="languageId">The language Id.</param>
        /// <returns><c>true</c> if the profile was updated, <c>false</c> otherwise.</returns>
        public async Task<bool> EditProfileAsync(string firstName, string lastName, string phoneNumber, ICountry country, string languageId)
        {
            // The email is not sent. A null country sends an empty country id, and the role and
            // organization come from the current user.
            var userAccountDto = new UserAccountDto
            {
                userAccountId = _authenticationProvider.CurrentUser.UserId,
                organizationId = _authenticationProvider.CurrentUser.OrganizationId,
                firstName = firstName,
                lastName = lastName,
                fullName = firstName + " " + lastName,
                phoneNum = phoneNumber,
                countryId = country != null ? country.CountryId : string.Empty,
                roleId = _authenticationProvider.CurrentUser.RoleId
            };

            var editProfileDto = await _zenmeRexClient.EditProfileAsync(userAccountDto);
            // On failure nothing local is changed.
            if (editProfileDto == null || editProfileDto.user == null)
            {
                return false;
            }
            else
            {
                // Updates happen in order: the provider's user, then the protected copy in
                // settings, then the database. CurrentUser must be a User, since the cast result
                // is used without a null check.
                _authenticationProvider.UpdateUser(firstName, lastName, phoneNumber, country, languageId);
                var userModel = _authenticationProvider.CurrentUser as User;
                var user = ProtectUserPersonalInformation(userModel);
                _settingsManager.LoggedUser = SerializationUtils.SaveModel(user);
                var editStatus = _dataAccessLayer.UpdateUser(userModel.UserId, userModel.Email, userModel.RoleId, userModel.FirstName, userModel.LastName, userModel.PhoneNumber, userModel.CountryId, languageId);

                // The database result is returned. A failed database write reports false even
                // though the service and settings were already updated.
                return editStatus;
            }
        }
        #endregion
        #region Register

        /// <summary>
        /// Registers the asynchronous.
        /// </summary>
        /// <param name="email">Email Id.</param>
        /// <param name="password">Password.</param>
        /// <param name="firstName">First name.</param>
        /// <param name="lastName">Last name.</param>
        /// <param name="country">The country.</param>
        /// <param name="subscribe">It gives information about is he need to have a promotional mails.</param>
        /// <returns>List with result status and auth token.</returns>
        public async Task<RegistrationResult> RegisterAsync(string email, string password, string firstName, string lastName, ICountry country, bool subscribe)
        {
            // One new organization id is shared by the user and the organization objects, which
            // links them in the request. The user id is a separate new GUID.
            var orgId = Guid.NewGuid().ToString();

            var userDto = new IndividualUserDto
            {
                user = new UserAccountDto
                {
                    userAccountId = Guid.NewGuid().ToString(),
                    organizationId = orgId,
                    emailAddr = email,
                    pword = password,
                    firstName = firstName,
                    lastName = lastName,
                    countryId = country != null ? country.CountryId : string.Empty,
                    emailOk = subscribe.ToString().ToLower()
                },
                organization = new OrganizationDto
                {
                    organizationId = orgId,
                    name = string.Format("{0} {1}", firstName, lastName)
                }
            };

            var userResponse = await _zenmeRexClient.RegisterAsync(userDto);
            // A missing user is checked before ObjectExists, so a response saying the account
            // exists but carrying no user reports Error.
            if (userResponse == null || userResponse.user == null)
            {
                return RegistrationResult.Error;
            }
            else if (userResponse.status == ModelEntities.StatusCode.ObjectExists)
            {
                return RegistrationResult.AccountExists;
            }


            if (userResponse != null)
            {
                // Keeps the new id and chosen country for later screens; registering does not sign
                // the user in.
                UserId = userResponse.user?.userAccountId;
                CountryModel = country;
            }
            return RegistrationResult.Ok;
        }
        #endregion

        #region Resend Verification Mail

        /// <summary>
        /// Resends the verification email asynchronous.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        public async Task<bool> ResendVerificationEmailAsync(string email)
        {
            // An empty or null email returns false without calling the service.
            if (!string.IsNullOrEmpty(email))
            {
                try
                {
                    var response = await _zenmeRexClient.ResendVerificationEmail(new ResendEmailDto { email = email });
                    // Only the exact status "OK" counts as sent. A null response throws, and the
                    // exception is caught below as false.
                    return response.status == "OK";
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("ResendVerificationEmailAsync", e);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region Language
        /// <summary>
        /// Get Supported Languages
        /// </summary>
        /// <returns>List of supported languages</returns>
        public IEnumerable<ILanguage> GetLanguages()
        {
            // Languages come from the local database only.
            var languages = _dataAccessLayer.GetLanguages();
            return languages;
        }

        #endregion

        #region Coach Mark Count
        /// <summary>
        /// Update user Coach Mark Count
        /// </summary>
        /// <param name="userId">User ID</param>
        /// <returns>operation status</returns>
        public bool UpdateUserCoachMarkCount(string userId)
        {
            // Passes straight to the local database and returns its result.
            return _dataAccessLayer.UpdateUserCoachMarkCount(userId);
        }
        #endregion

        /// <summary>
        /// Verify the actual user Login using password or token, if token is expired try login using password or refrsh token
        /// </summary>
        /// <returns>Result as boolean</returns>
        public async Task<bool> VerifyActualUserLogin()
        {
            ZenmeRexLogger.Logger.LogDebug("Checking Internet connection");
            // Starts the server check early and awaits it only after the adapter check;
            // CurrentUser must be non-null.
            Task<bool> internetConnectivityTask = CheckForInternetConnection();
            var userId = _authenticationProvider.CurrentUser.UserId;
            // The stored password is read even for social users, who don't use it.
            var password = GetLoggedInUserPassword(userId);
            bool connectionStatus = _networkUtilsInstance.IsAvailableNetworkActive();
            // When offline the method skips to the final true, keeping the current session without
            // checking it.
            if (connectionStatus && await internetConnectivityTask)
            {
                ZenmeRexLogger.Logger.LogDebug("Network is available. Going to Login");

                // Email users sign in again with the stored password. That rebuilds the session
                // through LoginAsync, and OfflineLoginSuccess or Success both count as valid.
                if (_authenticationProvider.CurrentUser.UserType == SocialProviderOptions.ZENMEREX_SIGN_IN)
                {
                    var result = await LoginAsync(_authenticationProvider?.CurrentUser?.Email, password);
                    if (result == SignInResult.Unsuccessful || result == SignInResult.EmailNotVerified)
                    {
                        return false;
                    }
                }
                else
                {
                    var tokenTime = _authenticationProvider.CurrentUser.TokenTime;

                    // A social token younger than 20 hours is kept without a refresh, but only if
                    // the user's deployment matches the current build. For example, a 5-hour-old
                    // Production token under a PRODUCTION build gives true; the same token under
                    // DEBUG gives false.
                    if (!IsTokenExpired(tokenTime) && !string.IsNullOrEmpty(_authenticationProvider.CurrentUser.Token))
                    {
                        if (_authenticationProvider.CurrentUser.Deployment == GetCurrentDeployment())
                        {
                            return true;
                        }

                        return false;
                    }

                    // A token stored more than 20 hours ago, or a missing one, needs a refresh
                    // with the stored refresh token.
                    var refreshToken = GetLoggedInRefreshToken(userId);
                    LoginResponseDto loginResponseDto = null;

                    if (_authenticationProvider.CurrentUser.UserType == SocialProviderOptions.GOOGLE_SIGN_IN)
                    {
                        ////Google Login
                        loginResponseDto = await _socialLoginUtils.GoogleLoginRefresh(refreshToken);
                    }
                    else if (_authenticationProvider.CurrentUser.UserType == SocialProviderOptions.APPLE_SIGN_IN)
                    {
                        ////Apple Login
                        loginResponseDto = await _socialLoginUtils.AppleLoginRefresh(refreshToken);
                    }

                    // Null when the refresh fails or the user type is neither Google nor Apple.
                    if (loginResponseDto == null)
                    {
                        return false;
                    }

                    // The user's provider type is kept. No refresh token is passed, so the stored
                    // one stays in the database.
                    var socialLoginResult = await GoogleAppleLoginAsync(loginResponseDto, _authenticationProvider.CurrentUser.UserType);
                    if (socialLoginResult == SignInResult.Unsuccessful || socialLoginResult == SignInResult.EmailNotVerified)
                    {
                        return false;
                    }
                }
            }

            // Reached when offline or after a successful re-login.
            return true;
        }

        /// <summary>
        /// Creates a copy of the user with the personal information protected
        /// </summary>
        /// <param name="user">user info</param>
        /// <returns>protected copy of the user</returns>
        public User ProtectUserPersonalInformation(User user)
        {
            // The copy constructor leaves the caller's User readable. Email, names, phone, country
            // and password are protected on the copy only, with the same arguments each time.
            var userCopy = new User(user);

            userCopy.Email = SecurityUtils.Instance.Protect(user.Email, string.Empty, true);
            userCopy.FullName = SecurityUtils.Instance.Protect(user.FullName, string.Empty, true);
            userCopy.PhoneNumber = SecurityUtils.Instance.Protect(user.PhoneNumber, string.Empty, true);
            userCopy.CountryId = SecurityUtils.Instance.Protect(user.CountryId, string.Empty, true);
            userCopy.Password = SecurityUtils.Instance.Protect(user.Password, string.Empty, true);
            // First and last names are protected as well; IsUserLoggedIn unprotects them with the
            // others.
            userCopy.FirstName = SecurityUtils.Instance.Protect(user.FirstName, string.Empty, true);
            userCopy.LastName = SecurityUtils.Instance.Protect(user.LastName, string.Empty, true);
            return userCopy;
        }

        /// <summary>
        /// Creates the tool authentication data.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="token">The token.</param>
        /// <param name="tokenValidity">The token validity.</param>
        /// <param name="pin">The pin.</param>
        /// <param name="userAccountId">The user identifier.</param>
        /// <returns><c>true</c> if [is tool auth data created] [the specified serial number]; otherwise, <c>false</c>.</returns>
        public bool CreateToolAuthenticationData(string serialNumber,string token, long tokenValidity, string pin,string userAccountId)
        {
            // Passes the values straight to the local database and returns its success flag.
            return _dataAccessLayer.CreateToolAuthenticationData( serialNumber, token, tokenValidity,pin, userAccountId);
        }

        /// <summary>
        /// Gets the tool authentication data.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="userAccountId">The user identifier.</param>
        /// <returns>System.Collections.Generic.IList&lt;TransferObjects.IToolAuthentication&gt;.</returns>
        public IList<IToolAuthentication> GetToolAuthenticationData(string serialNumber, string userAccountId)
        {
            // Reads the entries for this serial number and user from the local database.
            return _dataAccessLayer.GetToolAuthenticationData(serialNumber, userAccountId);
        }
    }
}
