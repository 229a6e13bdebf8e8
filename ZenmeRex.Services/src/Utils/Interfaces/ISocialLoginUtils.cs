using ZenmeRex.Services.WebApiClients;
using System.Threading.Tasks;

namespace ZenmeRex.Services.Utils.Interfaces
{
    /// <summary>
    /// Helpers for Apple and Google sign-in: decoding responses, building the client secret and
    /// refreshing tokens.
    /// </summary>
    public interface ISocialLoginUtils
    {
        /// <summary>
        /// It will decode response from Apple Login and return decoded data 
        /// </summary>
        /// <param name="data"></param>
        /// <returns>Returns AppleUserInfoDTO model or null if exception occurs</returns>
        AppleUserInfoDTO AppleInfoDecoder(string data);

        /// <summary>
        /// Generate Client secret using Apple KeyFile, and AppleUtils Model(contain Team ID, Client ID..)
        /// </summary>
        /// <returns>Client secret</returns>
        string GenerateAppleClientSecret();
       
        /// <summary>
        /// Get Authorization Code encapsulated in the given string
        /// This code need to be exchange with Identity Token
        /// </summary>
        /// <param name="data"></param>
        /// <returns> </returns>
        string GetAuthCode(string data);

        /// <summary>
        /// Get new Google Access Token for the given Refresh Token
        /// </summary>
        /// <param name="refreshToken"></param>
        /// <returns>LoginResponseDto</returns>
        Task<LoginResponseDto> GoogleLoginRefresh(string refreshToken);

        /// <summary>
        /// Get new Apple Access Token for the given Refresh Token
        /// </summary>
        /// <param name="refreshToken"></param>
        /// <returns></returns>
        Task<LoginResponseDto> AppleLoginRefresh(string refreshToken);
    }
}
