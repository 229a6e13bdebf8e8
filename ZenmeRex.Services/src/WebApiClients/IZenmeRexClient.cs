using ZenmeRex.ModelEntities.Membership;
using System.Threading.Tasks;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Defines a service client that works against the ZenmeRex services.
    /// </summary>
    public interface IZenmeRexClient
    {
        /// <summary>
        /// Fetches the service version.
        /// </summary>
        Task<VersionResponseDto> VersionAsync();

        /// <summary>
        /// Signs in with the given login data.
        /// </summary>
        Task<LoginResponseDto> LoginAsync(LoginDto loginDto);

        /// <summary>
        /// Performs a Google login using only token for normal user and token+code for Selmetra user 
        /// </summary>
        /// <param name="loginDto"></param>
        /// <returns> Web request result </returns>
        Task<LoginResponseDto> LoginGoogleAsync(GoogleAppleSelmetraRequestDto loginDto);

        /// <summary>
        /// Registers an individual user.
        /// </summary>
        Task<UserResponseDto> RegisterAsync(IndividualUserDto registerDto);

        /// <summary>
        /// Two country calls: one names the service directly, the other's source depends on the
        /// implementation.
        /// </summary>
        Task<CountriesResponseDto> GetCountriesAsyncFromService();

        /// <summary>
        /// Country list; see GetCountriesAsyncFromService for the call that names the service.
        /// </summary>
        Task<CountriesResponseDto> GetCountriesAsync();


        /// <summary>
        /// Fetches the job roles.
        /// </summary>
        Task<JobRolesResponseDto> GetJobRolesAsync();

        /// <summary>
        /// Fetches the user roles.
        /// </summary>
        Task<RolesResponseDto> GetRolesAsync();

        /// <summary>
        /// Sets the password for the given user id.
        /// </summary>
        Task<SetPasswordResponseDto> SetPasswordAsync(string userId, SetPasswordDto setPasswordDto);

        /// <summary>
        /// Saves profile edits.
        /// </summary>
        Task<UserResponseDto> EditProfileAsync(UserAccountDto editProfileDto);

        /// <summary>
        /// Async and sync forms of the same lookup.
        /// </summary>
        Task<MeasurementTypeResponseDto> GetMeasurementTypesAsync();

        /// <summary>
        /// Synchronous form of GetMeasurementTypesAsync, which blocks the calling thread.
        /// </summary>
        MeasurementTypeResponseDto GetMeasurementTypes();

        /// <summary>
        /// Fetches the measurement categories.
        /// </summary>
        Task<MeasurementCategoriesResponseDto> GetMeasurementCategoriesAsync();

        /// <summary>
        /// Fetches the measurement magnitudes.
        /// </summary>
        Task<MeasurementMagnitudesResponseDto> GetMeasurementMagnitudesAsync();
        /// <summary>
        /// Fetches the object statuses.
        /// </summary>
        Task<ObjectStatusResponseDto> GetObjectStatusesAsync();
        /// <summary>
        /// Probes whether the server is available.
        /// </summary>
        Task<ServerStatusDto> CheckServerStatusAsync();

        /// <summary>
        /// Synchronous fetch of feature toggles.
        /// </summary>
        FeatureToggleResponseDto GetFeatureToggle();

        /// <summary>
        /// The cache refresh calls return true on success; the Db variants are separate operations.
        /// </summary>
        Task<bool> UpdateUserCacheData();
        /// <summary>
        /// Refreshes the measurement cache.
        /// </summary>
        Task<bool> UpdateMeasurementCacheData();
        /// <summary>
        /// Database variant of the measurement cache refresh.
        /// </summary>
        Task<bool> UpdateMeasurementCacheDataDb();
        /// <summary>
        /// Database variant of the user cache refresh.
        /// </summary>
        Task<bool> UpdateUserCacheDataDb();
        /// <summary>
        /// Refreshes the cached feedback issue types.
        /// </summary>
        Task<bool> UpdateFeedbackIssuesCacheData();

        /// <summary>
        /// Resends the account verification email.
        /// </summary>
        Task<ResendMailResponseDto> ResendVerificationEmail(ResendEmailDto resendEmailDto);

        /// <summary>
        /// Get Product Details based on product details
        /// </summary>
        /// <param name="productId">productId</param>
        /// <returns></returns>
        Task<ProductResponseDto> GetProductLevelIdAsync(string productId);

        /// <summary>
        /// Fetches all product levels.
        /// </summary>
        Task<ProductLevelResponseDto> GetProductLevelsAsync();

        /// <summary>
        /// Get Product Expiration Details based on SubscriptionId
        /// </summary>
        /// <param name="subscriptionId">subscriptionId</param>
        /// <returns></returns>
        Task<SubscriptionResponseDto> GetExpirationDateAsync(string subscriptionId);

        /// <summary>
        /// Get IssueTypes from the WebService
        /// </summary>
        /// <returns></returns>
        Task<IssueTypeResponseDto> GetIssueTypesAsync();

        /// <summary>
        /// Send feedback email details
        /// </summary>
        /// <param name="feedbackDetails">List of feedbacks detailss</param>
        /// <returns></returns>
        Task<FeedbackDetailsResponseDTO> SendFeedbackEmailAsync(FeedbackDetailsDTO feedbackDetails);

        /// <summary>
        /// Send error report email details
        /// </summary>
        /// <param name="errorReportDetails">error report details</param>
        /// <returns></returns>
        Task<ErrorReportDetailsResponseDTO> SendErrorReportEmailAsync(ErrorReportDetailsDTO errorReportDetails);

        /// <summary>
        /// Get Active Radio details based on the property passed
        /// </summary>
        /// <param name="countryCode">CountryCode</param>
        /// <param name="modelName">modelName</param>
        /// <returns></returns>
        Task<ActiveRadioDto> GetActiveRadioDetails(string countryCode, string modelName);
    }
}
