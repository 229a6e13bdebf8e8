/*
 * Declares two asynchronous calls that take JSON objects; one returns a token and the other
 * returns refresh information.
 */
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace ZenmeRex.Services.WebApiClients
{
    public interface IAppleClient
    {
        Task<GoogleTokenDto> GetAppleTokenAsync(JObject loginDto);

        Task<GoogleRefreshResponseDTO> GetAppleRefreshInfoAsync(JObject requestDto);
    }
}
