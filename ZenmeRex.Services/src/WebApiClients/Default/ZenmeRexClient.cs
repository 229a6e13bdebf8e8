/*
 * Wraps a REST web API for the desktop client: each request carries an XT-UserAgent header built
 * from the app version, and authenticated calls add the token stored in the settings manager,
 * retrying once after a fresh login on a 401. Reference lists such as countries, roles and
 * measurement types go through a local cache in the data access layer. Cached copies are read when
 * fresh and refetched from the service when stale or not stored as HTTP 200. The Update* methods
 * run EnsureValidToken before refreshing cache entries, so a static refresh flag and attempt
 * counter decide whether a new login is tried. Feature toggles take a separate synchronous path
 * that asks the server first and falls back to cached copies stored under the build type.
 */
namespace ZenmeRex.Services.WebApiClients.Default
{
    using RestSharp;
    using System;
    using System.Configuration;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading.Tasks;
    using ModelEntities;
    using ModelEntities.Membership;
    using Services.Settings;
    using DAL.Interface;
    using ZenmeRex.Utils;
    using Logger;
    using Catel.IoC;
    using DAL.Factory;
    using System.Linq;

    public class ZenmeRexClient : IZenmeRexClient
    {
        /// <summary>
        /// Built in the constructor from the app version and sent as the XT-UserAgent header on
        /// every request.
        /// </summary>
        private readonly string XtUserAgent; 
        /// <summary>
        /// Negative day offset: DateTime.Today.AddDays(-6) is midnight six days ago, so a cache row
        /// updated five days ago counts as fresh and one updated seven days ago is refetched.
        /// </summary>
        private const int DB_UPDATE_PERIOD = -6;
        private readonly IWebApiClient _webApiClient;
        /// <summary>
        /// Static lock object shared by all instances, so only one login refresh can run inside the
        /// lock in EnsureValidToken at a time.
        /// </summary>
        private static readonly Object TokenRefresh = new Object();

        /// <summary>
        /// Static flag set while a token refresh is under way; calls that find it set skip the
        /// login and count toward MAX_FAILED_REFRESH_ATTEMPTS instead.
        /// </summary>
        private static Boolean _refreshTokenInProgress = false;
        /// <summary>
        /// Counts calls that wanted a new token while a refresh was flagged; reset to zero on a
        /// successful login or when it reaches the maximum.
        /// </summary>
        private static Int32 _failedAttemptsToRefreshToken = 0;
        /// <summary>
        /// Read from app settings when the instance is built; the measurement service URL is used
        /// only when a caller passes isMicroService.
        /// </summary>
        private readonly String ZenmeRexBaseUrl = ConfigurationManager.AppSettings["ZenmeRexBaseUrl"];
        private readonly String ZenmeRexMeasurementServiceBaseUrl = ConfigurationManager.AppSettings["ZenmeRexMeasurementServiceBaseUrl"];
        /// <summary>
        /// A token older than this many hours, measured from TokenTime in UTC, is treated as
        /// expired.
        /// </summary>
        private const Int32 TOKEN_EXPIRY_HOURS = 20;
        private const Int32 MAX_FAILED_REFRESH_ATTEMPTS = 3;
        private readonly IDataAccessLayer _dataAccessLayer;
        private readonly ISettingsManager _settingsManager;
        private readonly IApplicationAuthenticationProvider _authenticationProvider;


        /// <summary>
        /// Fetches through the given delegate and stores the serialized response under key. The
        /// &amp;&amp; chain short-circuits, so CacheSet runs only when the response is non-null,
        /// its status is Ok and its HTTP code is 200; the result is true only when the write also
        /// succeeded.
        /// </summary>
        private async Task<Boolean> UpdateCacheData<TResponseData>(string key, Func<Task<TResponseData>> get)
            where TResponseData : ResponseDto
        {
            var result = await get();
            if (result != null && result.status == StatusCode.Ok && HttpStatusCode.OK == result.httpStatusCode
                && _dataAccessLayer.CacheSet(key, SerializationUtils.Serialize(result)))
            {
                return true;
            } 
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Same checks as UpdateCacheData, but the cache write passes an extra third string
        /// argument to CacheSet; used only for the measurementtype key.
        /// </summary>
        private async Task<Boolean> UpdateMeasurementTypeCacheData<TResponseData>(string key, Func<Task<TResponseData>> get)
           where TResponseData : ResponseDto
        {
            var result = await get();
            if (result != null && result.status == StatusCode.Ok && HttpStatusCode.OK == result.httpStatusCode
                && _dataAccessLayer.CacheSet(key, SerializationUtils.Serialize(result), "ALLDEPLOPYMENT"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Makes sure the current user has a usable token before authenticated calls, logging in
        /// again with the stored password when the token is empty or expired. The new token goes
        /// both to the user and to the settings manager, which is where SendAuthRequestAsync reads
        /// it. Any exception is logged and swallowed, so callers go on with whatever token is
        /// stored.
        /// </summary>
        private void EnsureValidToken()
        {
            try
            {
                var user = this._authenticationProvider?.CurrentUser;
                if (user == null)
                    return;

                // A user marked unauthorized loses any token, and no login is attempted.
                if (!user.IsAuthorized)
                {
                    user.Token = null;
                    this._settingsManager.Token = null;
                    return;
                }

                var tokenNull = (user.TokenTime == DateTime.MinValue);
                // Example: a TokenTime 21 hours before now exceeds the 20-hour limit and triggers
                // a refresh; an unset TokenTime (MinValue) always counts as expired.
                var tokenExpired = tokenNull ? true : (DateTime.UtcNow.Subtract(user.TokenTime) >= TimeSpan.FromHours(TOKEN_EXPIRY_HOURS));
                var tokenInvalid = String.IsNullOrEmpty(user.Token);


                // The flag is set before the lock is taken, so calls arriving meanwhile take the
                // else branch and only bump the attempt counter.
                if ((tokenInvalid || tokenExpired) && !_refreshTokenInProgress) //Request new token
                {
                    _refreshTokenInProgress = true;
                    LoginResponseDto response = null;
                    lock (TokenRefresh)
                    {
                        try
                        {
                            var loginDto = new LoginDto()
                            {
                                email = user.Email,
                                password = this._settingsManager.Password
                            };
                            // Only users of this sign-in type get a login request; for other user
                            // types response stays null and the token is cleared below.
                            if (user.UserType == SocialProviderOptions.ZENMEREX_SIGN_IN)
                            {
                                var requestHeaders = new Dictionary<string, string>() { { "XT-UserAgent", XtUserAgent } };
                                response = this._webApiClient.SendRequest<LoginResponseDto>(this.ZenmeRexBaseUrl, "login", Method.POST, requestHeaders, loginDto, true);
                            }

                            if (response != null && response.status == StatusCode.Ok)
                            {
                                _refreshTokenInProgress = false;
                                _failedAttemptsToRefreshToken = 0;
                            }
                        }
                        catch (HttpResponseFailedException ex)
                        {
                            // A 401 from login marks the user unauthorized both in the database
                            // and in memory, so later calls return early at the IsAuthorized
                            // check. Other HTTP failures leave the flag as it is.
                            if (ex.HttpStatusCode == HttpStatusCode.Unauthorized)
                            {
                                this._dataAccessLayer.UpdateUserAuthorizationStatus(user.UserId, false);
                                user.IsAuthorized = false;
                            }
                        }
                    }

                    // A failed, rejected or tokenless login clears the token in both places and
                    // releases the refresh flag, so the next call can try again.
                    if (response == null || response.status != StatusCode.Ok || String.IsNullOrEmpty(response.token))
                    {
                        user.Token = null;
                        this._settingsManager.Token = null;
                        _refreshTokenInProgress = false;
                        return;
                    }

                    // TokenTime is set to now in UTC, which restarts the 20-hour window.
                    user.Token = response.token;
                    user.TokenTime = DateTime.UtcNow;
                    this._settingsManager.Token = user.Token;

                }
                else if ((tokenInvalid || tokenExpired) && _refreshTokenInProgress)
                {
                    // Example: with a refresh flagged, the third such call reaches the maximum of
                    // 3, clears the flag and counter, and the call after it may start a new login.
                    _failedAttemptsToRefreshToken++;
                    if (_failedAttemptsToRefreshToken >= MAX_FAILED_REFRESH_ATTEMPTS)
                    {
                        _refreshTokenInProgress = false;
                        _failedAttemptsToRefreshToken = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("EnsureValidToken Failed", ex);
            }
            
        }
        /// <summary>
        /// Refreshes the cache entries for the given keys concurrently. EnsureValidToken runs
        /// first, so that the requests, which read the token from the settings manager, use a fresh
        /// one.
        /// </summary>
        private async Task<Boolean> TryUpdateCacheData(String[] keys)
        {
            this.EnsureValidToken();
            IList<Task<Boolean>> tasks = new List<Task<Boolean>>();
            try
            {
                foreach (var keyWord in keys)
                {
                    Task<Boolean> task = null;

                    // Calling an async method starts its request at once, so each matched key runs
                    // in parallel and all are awaited together below. Keys with no case, such as
                    // role and jobrole, add no task.
                    switch (keyWord)
                    {
                        case "country":
                            task = UpdateCacheData(keyWord, () => { return this.SendAuthRequestAsync<CountriesResponseDto>(keyWord, Method.GET); });
                            break;

                        case "measurementtype":
                            task = UpdateMeasurementTypeCacheData(keyWord, () => { return this.SendAuthRequestAsync<MeasurementTypeResponseDto>(keyWord, Method.GET); });
                            break;

                        case "measurementcategory":
                            task = UpdateCacheData(keyWord, () => { return this.SendAuthRequestAsync<MeasurementCategoriesResponseDto>(keyWord, Method.GET); });
                            break;

                        case "objectstatus":
                            task = this.UpdateCacheData(keyWord, () => { return this.SendAuthRequestAsync<ObjectStatusResponseDto>(keyWord, Method.GET); });
                            break;

                        case "measurementmagnitude":
                            task = this.UpdateCacheData(keyWord, () => { return this.SendAuthRequestAsync<MeasurementMagnitudesResponseDto>(keyWord, Method.GET); });
                            break;
                        case "feedback/issues":
                            task = this.UpdateCacheData(keyWord, () => { return this.SendAuthRequestAsync<IssueTypeResponseDto>(keyWord, Method.GET); });
                            break;
                    }
                    if (task != null)
                    {
                        tasks.Add(task);
                    }
                }

                


                if (tasks.Count > 0)
                {
                    // The continuation logs the exception when a task faulted; the method then
                    // returns false, and true when all updates completed.
                    return await Task.WhenAll(tasks).ContinueWith(task => { if (task.IsFaulted) { ZenmeRexLogger.Logger.LogException("In ContinueWith", task.Exception); return false; } return true; });
                }
                // No key matched a case, so nothing was refreshed.
                return false;
            }
            catch(Exception e)
            {
                ZenmeRexLogger.Logger.LogException("TryUpdateCacheData Failed", e);
                return false;
            }
        }
        /// <summary>
        /// Starts a cache refresh for a single key after checking the token; any key without a
        /// case, including feedback/issues, role and jobrole, yields a null task.
        /// </summary>
        private Task<Boolean> UpdateCacheData(String keyWord)
        {
            this.EnsureValidToken();
            Task<Boolean> task = null;

            switch (keyWord)
            {
                case "country":
                    task = UpdateCacheData(keyWord, () => { return this.SendAuthRequestAsync<CountriesResponseDto>(keyWord, Method.GET); });
                    break;

                case "measurementtype":
                    task = UpdateMeasurementTypeCacheData(keyWord, () => { return this.SendAuthRequestAsync<MeasurementTypeResponseDto>(keyWord, Method.GET); });
                    break;

                case "measurementcategory":
                    task = UpdateCacheData(keyWord, () => { return this.SendAuthRequestAsync<MeasurementCategoriesResponseDto>(keyWord, Method.GET); });
                    break;

                case "objectstatus":
                    task = this.UpdateCacheData(keyWord, () => { return this.SendAuthRequestAsync<ObjectStatusResponseDto>(keyWord, Method.GET); });
                    break;

                case "measurementmagnitude":
                    task = this.UpdateCacheData(keyWord, () => { return this.SendAuthRequestAsync<MeasurementMagnitudesResponseDto>(keyWord, Method.GET); });
                    break;
            }
            return task;
        }

        /// <summary>
        /// Reads a cached response with no freshness check; returns null when the key has no cached
        /// value.
        /// </summary>
        private TResponseData GetFromCache<TResponseData>(string key)
            where TResponseData : ResponseDto
        {
            TResponseData result = default(TResponseData);

            if (this._dataAccessLayer.CacheGet(key, out string value))
            {
                result = SerializationUtils.Deserialize<TResponseData>(value);
            }

            return result;
        }

        /// <summary>
        /// Cache-first read: a cached copy is used only when it was updated within the last six
        /// days and was stored with HTTP 200. Otherwise the delegate fetches from the server, and
        /// only a 200 response is written back. If the fetch returns null, null is returned.
        /// </summary>
        private async Task<TResponseData> TryGetFromCache<TResponseData>(string key, Func<Task<TResponseData>> get)
            where TResponseData : ResponseDto
        {
            TResponseData result = default(TResponseData);
            if (_dataAccessLayer.CacheGet(key, out String cacheValue, out DateTime updateDate))
            {               
                if (updateDate > DateTime.Today.AddDays(DB_UPDATE_PERIOD))
                {
                    result = SerializationUtils.Deserialize<TResponseData>(cacheValue);
                }
            }

            if (result == null || !result.httpStatusCode.Equals(HttpStatusCode.OK))
            {

                result = await get();
                if (result != null && result.httpStatusCode.Equals(HttpStatusCode.OK))
                {
                    this._dataAccessLayer.CacheSet(key, SerializationUtils.Serialize(result));
                }
            }            

            return result;
        }

        // Return null if not online or cache not available
        private TResponseData TryGetFromCache<TResponseData>(string key, Func<TResponseData> get)
            where TResponseData : ResponseDto
        {


            // Server-first read, the reverse of the async overload: the delegate is always called,
            // and a non-null result is cached under key with the BUILD app setting passed to
            // CacheSet.
            TResponseData result = default(TResponseData);          

            result = get();
            string buildType = System.Configuration.ConfigurationManager.AppSettings["BUILD"];

            if (result != null)
            {
                string responseData = SerializationUtils.Serialize(result);
                this._dataAccessLayer.CacheSet(key, responseData, buildType);                
                // save the default Feature Toggles for both Version to the Same Key.
                if (!string.IsNullOrEmpty(responseData) && buildType.Equals("PRODUCTION"))
                {
                    // In PRODUCTION builds the same data is copied to the defaultFeatureToggles
                    // key, which the fallback below reads when key itself has no cached value.
                    _dataAccessLayer.CacheSet("defaultFeatureToggles", responseData, buildType);
                }
            }
            else
            {
                // fallback cached value.
                var randomizeMobile = this._dataAccessLayer.CacheGet(key, buildType);
                // Fallback order: the entry under key first, then defaultFeatureToggles; if both
                // are empty the result stays null.
                if (string.IsNullOrEmpty(randomizeMobile))
                {
                    randomizeMobile = this._dataAccessLayer.CacheGet("defaultFeatureToggles", buildType);
                    if (!string.IsNullOrEmpty(randomizeMobile))
                    {
                        result = SerializationUtils.Deserialize<TResponseData>(randomizeMobile);
                    }
                }
                else
                {
                    result = SerializationUtils.Deserialize<TResponseData>(randomizeMobile);
                }
                
            }

            return result;
        }

        /// <summary>
        /// Unauthenticated request: only the user agent header is sent, and the response is
        /// returned as the web client gives it.
        /// </summary>
        private Task<TResponseData> SendRequestAsync<TResponseData>(string resource, Method method, Object data = null)
            where TResponseData : ResponseDto, new()
        {
            var requestHeaders = new Dictionary<string, string>() { { "XT-UserAgent", XtUserAgent } };
            return this._webApiClient.SendRequestAsync<TResponseData>(this.ZenmeRexBaseUrl, resource, method, requestHeaders, data);
        }

        /// <summary>
        /// Synchronous form of SendRequestAsync, used by the feature toggle path.
        /// </summary>
        private TResponseData SendRequest<TResponseData>(string resource, Method method, Object data = null)
          where TResponseData : ResponseDto, new()
        {
            var requestHeaders = new Dictionary<string, string>() { { "XT-UserAgent", XtUserAgent } };
            return this._webApiClient.SendRequest<TResponseData>(this.ZenmeRexBaseUrl, resource, method, requestHeaders, data, false);
        }

        /// <summary>
        /// Sends with the stored token in the Authenticate header, to the measurement service base
        /// URL when isMicroService is set. A null response gives null. On a 401 it logs in once
        /// with the current user's email and the stored password, saves the new token and repeats
        /// the request, returning the second response whatever its status.
        /// </summary>
        private async Task<TResponseData> SendAuthRequestAsync<TResponseData>(string resource, Method method, Object data = null, Boolean isMicroService = false)
            where TResponseData : ResponseDto, new()
        {
            var requestHeaders = new Dictionary<string, string>() { { "XT-UserAgent", XtUserAgent }, { "Authenticate", _settingsManager.Token } };
            var apiBaseUrl = isMicroService ? this.ZenmeRexMeasurementServiceBaseUrl : this.ZenmeRexBaseUrl;
            var response = await _webApiClient.SendRequestAsync<TResponseData>(apiBaseUrl, resource, method, requestHeaders, data);
            if(response == null)
            {
                return default(TResponseData);
            }
            
            if (response.httpStatusCode == HttpStatusCode.Unauthorized)
            {
                //Try get new access token and try again
                var result = await this.LoginAsync(new LoginDto() { email = this._authenticationProvider?.CurrentUser?.Email, password = this._settingsManager.Password });

                // The new token also replaces the stored one for all later calls.
                this._settingsManager.Token = result.token;
                requestHeaders = new Dictionary<string, string>() { { "XT-UserAgent", XtUserAgent }, { "Authenticate", _settingsManager.Token } };
                // The retry always goes to ZenmeRexBaseUrl, even when the first request went to
                // the measurement service.
                response = await _webApiClient.SendRequestAsync<TResponseData>(this.ZenmeRexBaseUrl, resource, method, requestHeaders, data);
            }

            return response;
        }
        // FOR Calling Admin APIs from WEB
        private async Task<TResponseData> SendAuthRequestAsyncFromAdmin<TResponseData>(string resource, Method method, Object data = null, Boolean isMicroService = false)
            where TResponseData : ResponseDto, new()
        {
            // Admin variant: "/admin" is appended to the chosen base URL, and unlike
            // SendAuthRequestAsync there is no login retry on 401.
            var requestHeaders = new Dictionary<string, string>() { { "XT-UserAgent", XtUserAgent }, { "Authenticate", _settingsManager.Token } };
            var apiBaseUrl = (isMicroService ? this.ZenmeRexMeasurementServiceBaseUrl : this.ZenmeRexBaseUrl) + "/admin";
            var response = await _webApiClient.SendRequestAsync<TResponseData>(apiBaseUrl, resource, method, requestHeaders, data);
            if (response == null)
            {
                return default(TResponseData);
            }
            return response;
        }
        /// <summary>
        /// Resolves the database access factory through the Catel service locator to get the data
        /// access layer, then builds the user agent from the version and creates a default web
        /// client.
        /// </summary>
        public ZenmeRexClient(ISettingsManager settingsManager, IApplicationAuthenticationProvider authenticationProvider)
        {
            var dataAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = dataAccessFactory.GetDataAccessLayer<IDataAccessLayer>();
            _settingsManager = settingsManager;
            _authenticationProvider = authenticationProvider;
            IVersionProvider versionProvider = VersionProvider.Instance;
            // The version has its dots removed for the user agent, e.g. "2.1.3" becomes
            // "zenmerex-win/213".
            this.XtUserAgent = "zenmerex-win/" + versionProvider.RetrieveVersionInfo().Replace(".", "");
            _webApiClient = new WebApiClient();
        }

        /// <summary>
        /// Runs the public constructor first, then replaces its user agent and web client with ones
        /// built from the supplied version provider and web client.
        /// </summary>
        internal ZenmeRexClient(ISettingsManager settingsManager, IApplicationAuthenticationProvider authenticationProvider, IVersionProvider versionProvider, IWebApiClient webApiClient) : this(settingsManager, authenticationProvider)
        {
            this.XtUserAgent = "zenmerex-win/" + versionProvider.RetrieveVersionInfo().Replace(".", "");
            _webApiClient = webApiClient;
        }

        public Task<VersionResponseDto> VersionAsync()
        {
            return SendRequestAsync<VersionResponseDto>("version", Method.GET);
        }


        public Task<LoginResponseDto> LoginAsync(LoginDto loginDto)
        {
            return this.SendRequestAsync<LoginResponseDto>("login", Method.POST, loginDto);
        }

        public Task<LoginResponseDto> LoginGoogleAsync(GoogleAppleSelmetraRequestDto loginDto)
        {
            return this.SendRequestAsync<LoginResponseDto>("login", Method.POST, loginDto);
        }


        public Task<UserResponseDto> RegisterAsync(IndividualUserDto registerDto)
        {
            return this.SendRequestAsync<UserResponseDto>("user/individual", Method.PUT, registerDto);
        }

        /// <summary>
        /// subscriptionId is placed in the path as given, with activeOnly=true added as a query
        /// string.
        /// </summary>
        public Task<SubscriptionResponseDto> GetExpirationDateAsync(String subscriptionId)
        {
            string getExpirationDateResource = string.Format("subscription/{0}?activeOnly=true", subscriptionId);
            return this.SendAuthRequestAsync<SubscriptionResponseDto>(getExpirationDateResource, Method.GET);
        }

        public Task<ProductResponseDto> GetProductLevelIdAsync(String productId)
        {
            string getProductIdResource = string.Format("product/{0}?activeOnly=true", productId);
            return this.SendAuthRequestAsync<ProductResponseDto>(getProductIdResource, Method.GET);
        }

        public Task<ProductLevelResponseDto> GetProductLevelsAsync()
        {
            string getProductLevelResource = string.Format("productlevel");
            return this.SendAuthRequestAsync<ProductLevelResponseDto>(getProductLevelResource, Method.GET);
        }

        /// <summary>
        /// Cache-first through TryGetFromCache, keyed by the same resource path that the request
        /// uses.
        /// </summary>
        public Task<IssueTypeResponseDto> GetIssueTypesAsync()
        {
            string url= string.Format("feedback/issues");
            return this.TryGetFromCache<IssueTypeResponseDto>(url, () => this.SendAuthRequestAsync<IssueTypeResponseDto>(url, Method.GET));
        }

        public Task<FeedbackDetailsResponseDTO> SendFeedbackEmailAsync(FeedbackDetailsDTO feedbackDetails)
        {
            String url = string.Format("email/feedback");
            var result = this.SendAuthRequestAsync<FeedbackDetailsResponseDTO>(url, Method.POST, feedbackDetails);
            return result;
        }

        /// <summary>
        /// Posts to the same email/feedback resource as SendFeedbackEmailAsync, differing only in
        /// the payload and response types.
        /// </summary>
        public Task<ErrorReportDetailsResponseDTO> SendErrorReportEmailAsync(ErrorReportDetailsDTO errorReportDetails)
        {
            String url = string.Format("email/feedback");
            var result = this.SendAuthRequestAsync<ErrorReportDetailsResponseDTO>(url, Method.POST, errorReportDetails);
            return result;
        }

        /// <summary>
        /// Goes straight to the server, unlike GetCountriesAsync below.
        /// </summary>
        public Task<CountriesResponseDto> GetCountriesAsyncFromService()
        {
            return this.SendRequestAsync<CountriesResponseDto>("country", Method.GET);
        }
        /// <summary>
        /// Countries and job roles are fetched without a token, roles with one; all three go
        /// through the six-day cache.
        /// </summary>
        public Task<CountriesResponseDto> GetCountriesAsync()
        {
            return TryGetFromCache<CountriesResponseDto>("country", () => this.SendRequestAsync<CountriesResponseDto>("country", Method.GET));
        }

        public Task<JobRolesResponseDto> GetJobRolesAsync()
        {            
            return TryGetFromCache<JobRolesResponseDto>("jobrole", () => this.SendRequestAsync<JobRolesResponseDto>("jobrole", Method.GET));
        }

        public Task<RolesResponseDto> GetRolesAsync()
        {
            return TryGetFromCache<RolesResponseDto>("role", () => this.SendAuthRequestAsync<RolesResponseDto>("role", Method.GET));
        }

        /// <summary>
        /// Goes through TryUpdateCacheData, whose switch has a case only for country among these
        /// keys, so the result reflects the country refresh alone.
        /// </summary>
        public async Task<Boolean> UpdateUserCacheData()
        {
            var list = new String[] { "role", "jobrole", "country" };
            return await TryUpdateCacheData(list);
        }


        public async Task<Boolean> UpdateMeasurementCacheData()
        {
            var list = new String[] { "measurementtype", "measurementcategory", "objectstatus", "measurementmagnitude" };
            return await TryUpdateCacheData(list);
        }

        public async Task<Boolean> UpdateFeedbackIssuesCacheData()
        {
            var list = new String[] { "feedback/issues" };
            return await TryUpdateCacheData(list);
        }

        /// <summary>
        /// Refreshes each measurement key whose cache row is missing or older than six days, one
        /// after another. A failure on one key is logged and the loop continues; the method returns
        /// true regardless.
        /// </summary>
        public async Task<Boolean> UpdateMeasurementCacheDataDb()
        {
            var keys = new String[] { "measurementtype", "measurementcategory", "objectstatus", "measurementmagnitude" };
            IList<KeyValuePair<String, DateTime>> result = this._dataAccessLayer.GetCacheUpdatedDate(keys);
            foreach (var key in keys)
            {
                try
                {
                    // KeyValuePair is a struct, so a key with no row yields a default pair with a
                    // null Key, which IsNullOrEmpty treats as never cached.
                    var pair = result.FirstOrDefault(x => x.Key == key);
                    if (String.IsNullOrEmpty(pair.Key) || pair.Value < DateTime.Today.AddDays(DB_UPDATE_PERIOD))
                    {
                        await this.UpdateCacheData(key);
                    }
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException(String.Format("Failed UpdateMeasurementCacheDataDb Key {0}", key), e);
                }
            }
            return true;
        }

        /// <summary>
        /// Same staleness check and per-key error handling as UpdateMeasurementCacheDataDb, applied
        /// to the user reference keys.
        /// </summary>
        public async Task<Boolean> UpdateUserCacheDataDb()
        {
            //Check if roles, jobroles or country in db needs updating
            var keys = new String[] { "role", "jobrole", "country" };
            IList<KeyValuePair<String, DateTime>> result = this._dataAccessLayer.GetCacheUpdatedDate(keys);
            foreach (var key in keys)
            {
                try
                {
                    var pair = result.FirstOrDefault(x => x.Key == key);
                    if (String.IsNullOrEmpty(pair.Key) || pair.Value < DateTime.Today.AddDays(DB_UPDATE_PERIOD))
                    {
                        await this.UpdateCacheData(key);
                    }
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException(String.Format("Failed UpdateMeasurementCacheDataDb Key {0}", key), e);
                }
            }
            return true;
        }

        /// <summary>
        /// Sent without a token; userId goes into the path as given.
        /// </summary>
        public Task<SetPasswordResponseDto> SetPasswordAsync(String userId, SetPasswordDto setPasswordDto)
        {
            string setPasswordResource = string.Format("user/{0}/setpassword", userId);
            return this.SendRequestAsync<SetPasswordResponseDto>(setPasswordResource, Method.POST, setPasswordDto);
        }

        public Task<UserResponseDto> EditProfileAsync(UserAccountDto editProfileDto)
        {
            return this.SendAuthRequestAsync<UserResponseDto>("user", Method.POST, editProfileDto);
        }

        /// <summary>
        /// Synchronous cache read with no network fallback; returns null when measurementtype has
        /// not been cached.
        /// </summary>
        public MeasurementTypeResponseDto GetMeasurementTypes()
        {
            return this.GetFromCache<MeasurementTypeResponseDto>("measurementtype");
        }

        public Task<MeasurementTypeResponseDto> GetMeasurementTypesAsync()
        {
            return TryGetFromCache<MeasurementTypeResponseDto>("measurementtype", () => this.SendAuthRequestAsync<MeasurementTypeResponseDto>("measurementtype", Method.GET));
        }

        public Task<MeasurementCategoriesResponseDto> GetMeasurementCategoriesAsync()
        {
            return TryGetFromCache<MeasurementCategoriesResponseDto>("measurementcategory", () => this.SendAuthRequestAsync<MeasurementCategoriesResponseDto>("measurementcategory", Method.GET));
        }

        public Task<MeasurementMagnitudesResponseDto> GetMeasurementMagnitudesAsync()
        {
            return TryGetFromCache<MeasurementMagnitudesResponseDto>("measurementmagnitude", () => this.SendAuthRequestAsync<MeasurementMagnitudesResponseDto>("measurementmagnitude", Method.GET));
        }

        public Task<ObjectStatusResponseDto> GetObjectStatusesAsync()
        {
            return TryGetFromCache<ObjectStatusResponseDto>("objectstatus", () => this.SendAuthRequestAsync<ObjectStatusResponseDto>("objectstatus", Method.GET));
        }

        public Task<ServerStatusDto> CheckServerStatusAsync()
        {
            return this.SendRequestAsync<ServerStatusDto>("status", Method.GET);
        }

        /// <summary>
        /// Synchronous and server-first, with the fallback chain of the Func overload of
        /// TryGetFromCache.
        /// </summary>
        public FeatureToggleResponseDto GetFeatureToggle()
        {
            return TryGetFromCache<FeatureToggleResponseDto>("featuretoggles", () => this.SendRequest<FeatureToggleResponseDto>("featuretoggles", Method.GET));
        }

        /// <summary>
        /// The email is put into the resource path as given and sent as an authenticated GET.
        /// </summary>
        public Task<ResendMailResponseDto> ResendVerificationEmail(ResendEmailDto resendEmailDto)
        {
            string resendEmailResource = string.Format("useremailverification/{0}/resend", resendEmailDto.email);
            return this.SendAuthRequestAsync<ResendMailResponseDto>(resendEmailResource, Method.GET);
        }

        public Task<ActiveRadioDto> GetActiveRadioDetails(string countryCode, string modelName)
        {
            ZenmeRexLogger.Logger.LogDebug("ZenmeRexClient: GetActiveRadioDetails");
            // A literal plus in a query string is decoded as a space, so it is sent as %2B; other
            // characters pass through unchanged.
            if (modelName.Contains('+'))
                modelName = modelName.Replace("+", "%2B");
            string resource = $"ti/models?countryCode={countryCode}&modelName={modelName}";

            // Goes to the admin endpoints, which get no login retry on 401.
            return this.SendAuthRequestAsyncFromAdmin<ActiveRadioDto>(resource, Method.GET);
        }
    }
}
