/*
 * Sends OAuth requests to Google through an IWebApiClient and returns the typed responses. The
 * token exchange and the user-info lookup go to the googleapis base URL through
 * SendAuthRequestAsync. The refresh call goes to a separate refresh base URL through
 * SendRefreshRequestAsync. Each base URL comes from an app setting, with a built-in default used
 * when the key is missing.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace ZenmeRex.Services.WebApiClients.Default
{
    public class GoogleClient : IGoogleClient
    {
        private readonly IWebApiClient _webApiClient;

        /// <summary>
        /// Without an argument the client builds its own WebApiClient, so every request goes
        /// through that default implementation.
        /// </summary>
        public GoogleClient()
        {
            _webApiClient = new WebApiClient();
        }

        /// <summary>
        /// Lets a caller inside the assembly supply a different IWebApiClient instead of the
        /// default one.
        /// </summary>
        internal GoogleClient(IWebApiClient webApiClient)
        {
            _webApiClient = webApiClient;
        }

        private async Task<TResponseData> SendAuthRequestAsync<TResponseData>(string resource, Method method, object data = null) where TResponseData : ResponseDto, new()
        {
            var headers = new Dictionary<string, string>
            {
                { "ContentType", "application/x-www-form-urlencoded" },
                { "Accept", "Accept=text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8" }
            };
            // For GET, data is taken to be an access token: data "abc" becomes the header
            // "Authorization: Bearer abc", and no body is sent. A null token gives "Bearer "
            // because string concatenation treats null as empty.
            if (method == Method.GET)
            {
                headers.Add("Authorization", "Bearer " + data);
                data = null;
            }

            return await _webApiClient.SendRequestAsync<TResponseData>(
                GoogleApiBaseUrl,
                resource,
                method,
                headers,
                data);
        }
        /// <summary>
        /// Refresh requests carry only the ContentType header and pass data through unchanged as
        /// the request payload.
        /// </summary>
        private async Task<TResponseData> SendRefreshRequestAsync<TResponseData>(string resource, Method method, object data = null) where TResponseData : ResponseDto, new()
        {
            var headers = new Dictionary<string, string>
            {
                { "ContentType", "application/x-www-form-urlencoded" }
            };
            
            return await _webApiClient.SendRequestAsync<TResponseData>(
                GooglRefreshAPIBaseUrl,
                resource,
                method,
                headers,
                data);
        }

        /// <summary>
        /// These field initializers run before any constructor body, so both URLs are set whichever
        /// constructor is used; ?? applies the default only when the setting is absent.
        /// </summary>
        private readonly string GoogleApiBaseUrl = System.Configuration.ConfigurationManager.AppSettings["GoogleApiBaseUrl"] ?? "https://www.googleapis.com/";
        private readonly string GooglRefreshAPIBaseUrl = System.Configuration.ConfigurationManager.AppSettings["GoogleRefreshApiBaseUrl"] ?? "https://oauth2.googleapis.com/";

        public Task<GoogleTokenDto> GetGoogleTokenAsync(JObject loginDto)
        {
            return SendAuthRequestAsync<GoogleTokenDto>("oauth2/v4/token", Method.POST, loginDto);
        }
        /// <summary>
        /// The string argument is the bearer token sent in the Authorization header, not a request
        /// body.
        /// </summary>
        public Task<GoogleUserInfoDTO> GetGoogleUserInfoDTO(string loginDto)
        {
            return SendAuthRequestAsync<GoogleUserInfoDTO>("oauth2/v3/userinfo", Method.GET, loginDto);
        }
        public Task<GoogleRefreshResponseDTO> GetGoogleRefreshInfoAsync(JObject requestDto)
        {
            return SendRefreshRequestAsync<GoogleRefreshResponseDTO>("token", Method.POST, requestDto);
        }
    }
}
