using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Utils;
using ZenmeRex.Services.WebApiClients;

namespace ZenmeRex.Services.Membership
{
    /// <summary>
    /// Covers sign-in with email, Google or Apple, as well as registration, profile details and
    /// tool authentication data.
    /// </summary>
    public interface IMembershipService
    {
        /// <summary>
        /// Raised when a user logs in.
        /// </summary>
        event EventHandler NotifyUserLogin;

        /// <summary>
        /// Check whether User is logged In or Not
        /// </summary>
        /// <returns></returns>
        Task<Boolean> IsUserLoggedIn();

        /// <summary>
        /// This is used to login the application using the username and password.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        Task<SignInResult> LoginAsync(string email, string password);

        /// <summary>
        /// Logs in using a Google or Apple login response.
        /// </summary>
        /// <returns></returns>
        Task<SignInResult> GoogleAppleLoginAsync(LoginResponseDto loginResponse, SocialProviderOptions socialProviderOptions, string refreshToken);

        /// <summary>
        /// This method is used to fetch the country list
        /// </summary>
        /// <returns>Country list</returns>
        Task<IEnumerable<ICountry>> GetCountriesAsync();

        /// <summary>
        /// Fetches the countries from the service itself, whereas GetCountriesAsync may use data
        /// already held.
        /// </summary>
        Task<IEnumerable<ICountry>> GetCountriesAsyncFromService();

        /// <summary>
        /// This method is used to change the password
        /// </summary>
        /// <param name="oldPassword">The user's current password</param>
        /// <param name="newPassword">The user's new password.</param>
        /// <returns>Success Status true -success and false -failure</returns>
        [Obsolete("RegisterAsync is updated with addition on new parameter last name.")]
        Task<bool> ChangePasswordAsync(string oldPassword, string newPassword);

        /// <summary>
        /// Returns true when the profile update succeeds.
        /// </summary>
        Task<bool> EditProfileAsync(string firstName, string lastName, string phoneNumber, ICountry country,string languageId);

        /// <summary>
        /// registers the user.
        /// </summary>
        Task<RegistrationResult> RegisterAsync(string email, string password, string firstName, string lastName, ICountry country,bool subscribe);

        /// <summary>
        /// Logouts this instance.
        /// </summary>
        void Logout();

        /// <summary>
        /// returns the logged user id
        /// </summary>
        String UserId { get; }

        /// <summary>
        /// Gets the country model.
        /// </summary>
        /// <value>
        /// The country model.
        /// </value>
        ICountry CountryModel { get; set; }

        /// <summary>
        /// Gets the user asset license data.
        /// </summary>
        /// <value>
        /// The user asset license data.
        /// </value>
        Tuple<SubscriptionComment, DateTime> UserAssetLicenseData { get; }

        /// <summary>
        /// Resend Verification required Email Address
        /// </summary>
        /// <param name="email">User Email to whom Verification Email is sent</param>
        /// <returns>returns true when verification is resended false when failure status</returns>
        Task<bool> ResendVerificationEmailAsync(string email);

        /// <summary>
        /// Gets the current deployment.
        /// </summary>
        /// <value>
        /// The current deployment.
        /// </value>
        UserDeployment CurrentDeployment { get; }

        /// <summary>
        /// Looks up subscription details by subscription id together with product id.
        /// </summary>
        Task<ISubscriptionDetails> GetSubscriptionDetailsAsync(string subscriptionId, string productId);
        IEnumerable<ILanguage> GetLanguages();
        bool UpdateUserCoachMarkCount(string userId);
        /// <summary>
        /// Checks, asynchronously, that the current login belongs to an actual user session.
        /// </summary>
        Task<bool> VerifyActualUserLogin();

        /// <summary>
        /// Authenicates platform and returns Token
        /// </summary>
        /// <param name="code"></param>
        /// <param name="codeVerifier"></param>
        /// <param name="redirectUrl"></param>
        /// <param name="clientId"></param>
        /// <param name="clientSecret"></param>
        /// <returns></returns>
        Task<GoogleTokenDto> GetGoogleToken(string code, string codeVerifier, string redirectUrl, string clientId, string clientSecret);

        /// <summary>
        /// Get User Informations
        /// </summary>
        /// <param name="googletoken"></param>
        /// <returns></returns>
        Task<GoogleUserInfoDTO> GetGoogleUserInfo(GoogleTokenDto googletoken);

        /// <summary>
        /// Exchanges an Apple authorization code for a token, returned in the same type used for
        /// Google tokens.
        /// </summary>
        Task<GoogleTokenDto> GetAppleToken(string code, string clientSecret);

        /// <summary>
        /// The first login call for a Google user; UpdateFCLoginServicesGoogle then follows up with
        /// the chosen country.
        /// </summary>
        Task<LoginResponseDto> GetInitialFCLoginResponseGoogle(GoogleTokenDto googleToken, GoogleUserInfoDTO userInfo);

        Task<LoginResponseDto> UpdateFCLoginServicesGoogle(GoogleTokenDto googleToken, GoogleUserInfoDTO userInfo,
            ICountry selectedCountry);

        /// <summary>
        /// The first login call for an Apple user, the counterpart of the Google flow.
        /// </summary>
        Task<LoginResponseDto> GetInitialFCLoginResponseApple(AppleUserInfoDTO appleUserInfoDto);

        Task<LoginResponseDto> UpdateFCLoginServicesApple(AppleUserInfoDTO appleUserInfoDto);
        /// <summary>
        /// Informs the service when the application becomes idle or active again.
        /// </summary>
        void UpdateApplicationIdleStatus(bool isAppIdle);

        /// <summary>
        /// Stores a tool token for the user, along with its validity period and pin, keyed by the
        /// tool's serial number.
        /// </summary>
        bool CreateToolAuthenticationData(string serialNumber, string token, long tokenValidity, string pin, string userAccountId);

        /// <summary>
        /// Returns every stored authentication entry for the given tool and user.
        /// </summary>
        IList<IToolAuthentication> GetToolAuthenticationData(string serialNumber, string userAccountId);
    }
}
