using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using Catel.IoC;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using RestSharp;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Utils;
using ZenmeRex.Services.Utils.Interfaces;
using ZenmeRex.Utils;

namespace ZenmeRex.Services.WebApiClients.Default
{
    /// <summary>
    /// Provides interface for various operations to perform on Client side at Service level.
    /// </summary>
    public class BaseZenmeRexServiceClient
    {

        #region Fields
        /// <summary>
        /// A token counts as expired 20 hours after TokenTime; see IsTokenExpired.
        /// </summary>
        private const int TWNETY_HOURS = 20;
        protected readonly string XtUserAgent;
        private readonly IWebApiClient _webApiClient;
        private readonly IFeatureToggleService _featureToggleService;
        private bool _isFeatureToggleEnabled;
        private readonly ISocialLoginUtils _socialLoginUtils;
        protected LoginData _loginData;

        #endregion

        #region Constructor
        protected BaseZenmeRexServiceClient(IWebApiClient webApiClient)
        {
            IVersionProvider versionProvider = VersionProvider.Instance;
            // The dots are removed from the version, so version 1.2.3 gives "zenmerex-win/123".
            XtUserAgent = "zenmerex-win/" + versionProvider.RetrieveVersionInfo().Replace(".", "");
            _webApiClient = webApiClient;
            // Resolved from the Catel service locator when the object is built, so
            // IFeatureToggleService must be registered before any client is created.
            _featureToggleService = ServiceLocator.Default.ResolveType<IFeatureToggleService>();
            _socialLoginUtils = SocialLoginUtils.Instance;
            // The flag is read only once, in the constructor. When the "Social SignIn" feature is
            // toggled, Google and Apple token refresh stays off for the lifetime of this instance.
            _isFeatureToggleEnabled = !_featureToggleService.IsFeatureToBeToggled("Social SignIn");
        }
        #endregion

        #region Properties

        /// <summary>
        ///    Retrieves the identifier for the currently logged in user.
        /// </summary>
        /// <returns>The user identifier text.</returns>
        public string CurrentUserId
        {
            get
            {
                // _loginData is a struct that holds no user before Login_SC has been called, so
                // this and the user name, email and organization properties return string.Empty.
                if (!_loginData.IsLoggedIn)
                {
                    return string.Empty;
                }

                return _loginData.User.UserId;
            }

        }

        /// <summary>
        ///    Retrieves the login state of the client (i.e. the user is logged in
        ///    to the client or not).
        /// </summary>
        /// <returns>
        /// <c>True</c> if the user is logged in or <c>False</c> if
        /// the user is not logged in.
        /// </returns>
        public bool IsLoggedIn
        {
            get { return _loginData.IsLoggedIn; }
        }

        /// <summary>
        ///    Retrieves the name of the currently logged in user.
        /// </summary>
        /// <returns>The user's name text.</returns>
        /// <exception cref="System.NullReferenceException">
        /// Thrown if no user is logged or if the login data is corrupted.
        /// </exception>
        public string CurrentUserName
        {
            get
            {
                if (!_loginData.IsLoggedIn)
                {
                    return string.Empty;
                }
                return _loginData.User.FullName;
            }
        }

        /// <summary>
        ///    Retrieves the email of the currently logged in user.
        /// </summary>
        /// <returns>The user's email text.</returns>
        public string CurrentUserEmail
        {
            get
            {
                if (!_loginData.IsLoggedIn)
                {
                    return string.Empty;
                }

                return _loginData.User.Email;
            }
        }

        /// <summary>
        ///   Retrieves the user's current organization identifier.
        /// </summary>
        /// <returns>
        ///   The user's organization identifier.
        /// </returns>
        public string CurrentUserOrganizationId
        {
            get
            {
                if (!_loginData.IsLoggedIn)
                {
                    return string.Empty;
                }

                return _loginData.User.OrganizationId;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Logs in the client (the server) to make requests.
        /// </summary>
        /// <param name="user">User of type <see cref="ZenmeRex.ModelEntities.Membership.IUser"/>  </param>  
        public void Login_SC(IUser user)
        {
            // Each login replaces the whole login state; the clients share none of it, so Login_SC
            // has to be called on each client instance.
            _loginData = new LoginData(user);
        }

        /// <summary>
        /// Verifies if User is having access to host deployment or not
        /// </summary>
        /// <param name="deployment"> Deployment type of User</param>  
        /// <returns>Result as True/False</returns>
        public bool IsUserBelongsToHostDeployment(UserDeployment deployment)
        {
            // The match is an exact string compare with the BUILD app setting. A null setting
            // matches none of the cases, so Dev, Beta and Prod users are refused, while any other
            // deployment value is always accepted.
            switch (deployment)
            {
                case UserDeployment.Develop:
                    if (BuildEnvironment == "DEBUG")
                        return true;
                    return false;
                case UserDeployment.PreProduction:
                    if (BuildEnvironment == "RELEASE")
                        return true;
                    return false;
                case UserDeployment.Production:
                    if (BuildEnvironment == "PRODUCTION")
                        return true;
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Checks for whether user has token or not, if not try to call login service and update details in the User table
        /// </summary>        
        /// <returns>Result as True/False</returns> 
        public bool IsTokenUpdateRequired(LoginDto loginDto, IUser user)
        {
            // An unauthorized user has its token cleared and no refresh is tried, so requests go
            // out without a token until the user is authorized again.
            if (!user.IsAuthorized)
            {
                user.Token = null;
                return false;
            }
            LoginResponseDto loginRes = null;
            var isTokenExpired = IsTokenExpired(user.TokenTime);
            // A refresh runs when there is no token, or when the token has expired and no other
            // refresh is flagged as running. A missing token forces a refresh even while another
            // is flagged as running.
            if (string.IsNullOrEmpty(user.Token) || (isTokenExpired && !_refreshTokenInProgress))
            {
                // The flag is static and set before the lock is taken, so it is shared by all
                // client instances. It is cleared only after a successful refresh or after 100
                // skipped calls.
                _refreshTokenInProgress = true;
                lock (TokenRefresh)
                {
                    try
                    {
                        ZenmeRexLogger.Logger.LogDebug("In TokenUpdateRequired to refresh token");
                        if (user.UserType == SocialProviderOptions.ZENMEREX_SIGN_IN)
                        {
                            // The last argument differs from SendAuthRequest; the login request
                            // sends no Authenticate header, only the user agent.
                            loginRes = _webApiClient.SendRequest<LoginResponseDto>(ZenmeRexBaseUrl, "login", Method.POST,
                                                              new Dictionary<string, string> { { "XT-UserAgent", XtUserAgent } }, loginDto, true);
                        }
                        else if (user.UserType == SocialProviderOptions.GOOGLE_SIGN_IN && _isFeatureToggleEnabled)
                        {
                            var refreshToken = GetLoggedInRefreshToken(user.UserId);
                            // GetAwaiter().GetResult() blocks until the refresh task finishes; if it
                            // faults, the original exception is rethrown to the handler below.
                            loginRes = _socialLoginUtils.GoogleLoginRefresh(refreshToken).GetAwaiter().GetResult();
                        }
                        else if (user.UserType == SocialProviderOptions.APPLE_SIGN_IN && _isFeatureToggleEnabled)
                        {
                            var refreshToken = GetLoggedInRefreshToken(user.UserId);
                            loginRes = _socialLoginUtils.AppleLoginRefresh(refreshToken).GetAwaiter().GetResult();
                        }
                        if (loginRes != null && loginRes.status == StatusCode.Ok)
                        {
                            _refreshTokenInProgress = false;
                            _failedAttemptsToRefreshToken = 0;
                        }
                    }
                    catch (HttpResponseFailedException exception)
                    {
                        // Only a 401 marks the user as unauthorized, both in the database and on
                        // the instance; other HTTP failures leave loginRes null, and the token is
                        // cleared below.
                        if (exception.HttpStatusCode == HttpStatusCode.Unauthorized)
                        {
                            DataAccessLayer.UpdateUserAuthorizationStatus(user.UserId, false);
                            user.IsAuthorized = false;
                        }
                    }
                }

                // loginRes is also null for a social user when the feature is toggled off, or for
                // an unknown user type, so the token is cleared in those cases too.
                if (loginRes == null)
                {
                    user.Token = null;
                    return false;
                }

                // Updating user instance token and modifieddate
                user.Token = loginRes.token;
                // TokenTime is stored in UTC to match the DateTime.UtcNow comparison in
                // IsTokenExpired.
                user.TokenTime = DateTime.UtcNow;

                //Data service than return any user information, basically retrieve the value exists in the database, 
                //otherwise we have update with new values
                if (loginRes.user == null || !loginRes.user.Any())
                {
                    // The token is updated either way; false here means the caller gets no new
                    // user details to store.
                    return false;
                }
                return true;
            }
            // A caller that finds an expired token while a refresh is flagged as running skips the
            // refresh and counts the skip. After 100 skips the flag is reset, so a refresh that
            // failed cannot block later ones for good.
            if (isTokenExpired && _refreshTokenInProgress)
            {
                _failedAttemptsToRefreshToken++;
                ZenmeRexLogger.Logger.LogDebug("FailedAttemptsToRefreshToken: " + _failedAttemptsToRefreshToken);
                if (_failedAttemptsToRefreshToken >= 100)
                {
                    _refreshTokenInProgress = false;
                    _failedAttemptsToRefreshToken = 0;
                    ZenmeRexLogger.Logger.LogDebug("Reset refresh token in progress flag, after certain attempts.");
                }
            }
            return false;
        }

        /// <summary>
        /// Compares intervals of token generation and current token using token time to verify change of token
        /// </summary>
        /// <param name="tokenTime">Datetime - Token generation token</param>        
        /// <returns>Result as True/False</returns>  
        private bool IsTokenExpired(DateTime tokenTime)
        {
            var isTokenExpired = false;
            // DateTime.MinValue marks a token time that was never set, and counts as expired so
            // that a fresh login is started.
            if (tokenTime != DateTime.MinValue)
            {
                // For example, a token stamped at 08:00 UTC expires from 04:00 UTC the next day.
                if (DateTime.UtcNow.Subtract(tokenTime) >= TimeSpan.FromHours(TWNETY_HOURS))
                    isTokenExpired = true;
            }
            else
            {
                isTokenExpired = true; // set to true if required to initiate a new login.
            }
            return isTokenExpired;
        }

        #endregion

        #region Private Methods

        private string GetLoggedInRefreshToken(string userId)
        {
            return DataAccessLayer.GetCurrentLoggedRefreshToken(userId);
        }

        #endregion

        #region Data Access Layer

        private IDataAccessLayer _dataAccessLayer;

        private IDataAccessLayer DataAccessLayer
        {
            get
            {
                // The data access layer is resolved lazily on first use, not in the constructor,
                // and cached after that; this is not synchronized across threads.
                if (_dataAccessLayer != null)
                {
                    return _dataAccessLayer;
                }

                var dataBaseFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
                _dataAccessLayer = dataBaseFactory.GetDataAccessLayer<IDataAccessLayer>();
                return _dataAccessLayer;
            }
        }

        #endregion

        #region Dynamic URLs
        /// <summary>
        /// To store the Base Url from web.config based on whether it is debug or release 
        /// </summary>
        protected readonly string ZenmeRexBaseUrl = ConfigurationManager.AppSettings["ZenmeRexBaseUrl"];

        /// <summary>
        /// Lock object guarding the token refresh.
        /// </summary>
        private static readonly object TokenRefresh = new object();

        /// <summary>
        /// Tells whether a token refresh is in progress.
        /// </summary>
        private static bool _refreshTokenInProgress = false;

        /// <summary>
        /// To store the Build Environment from web.config 
        /// </summary>
        protected readonly string BuildEnvironment = ConfigurationManager.AppSettings["BUILD"];

        /// <summary>
        /// Static and not synchronized; it is changed outside the lock by any client instance.
        /// </summary>
        private static int _failedAttemptsToRefreshToken = 0;
        #endregion
    }
}
