using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Definec Google Client interface
    /// </summary>
    public interface IGoogleClient
    {
        /// <summary>
        /// Requests a Google token using the given login data.
        /// </summary>
        Task<GoogleTokenDto> GetGoogleTokenAsync(JObject loginDto);

        /// <summary>
        /// Get token information from Google Client
        /// </summary>
        /// <param name="loginDto"></param>
        /// <returns></returns>
        Task<GoogleUserInfoDTO> GetGoogleUserInfoDTO(string loginDto);

        /// <summary>
        /// Exchanges a refresh request for new token information.
        /// </summary>
        Task<GoogleRefreshResponseDTO> GetGoogleRefreshInfoAsync(JObject requestDto);
    }
}
