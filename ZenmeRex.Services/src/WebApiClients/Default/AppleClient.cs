namespace ZenmeRex.Services.WebApiClients.Default
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Newtonsoft.Json.Linq;
    using RestSharp;

    /// <summary>
    /// Apple client to access web apis
    /// </summary>
    public class AppleClient : IAppleClient
    {
        private readonly IWebApiClient _webApiClient;
        internal static readonly string AppleApiBaseUrl = System.Configuration.ConfigurationManager.AppSettings["AppleApiBaseUrl"] ?? "https://appleid.apple.com/";

        /// <summary>
        /// Initializes a new instance of the <see cref="AppleClient" /> class.
        /// </summary>
        public AppleClient()
        {
            this._webApiClient = new WebApiClient();
        }

        /// <summary>
        /// This constructor lets tests or internal callers supply their own client. The public
        /// constructor always creates a new WebApiClient.
        /// </summary>
        internal AppleClient(IWebApiClient webApiClient)
        {
            this._webApiClient = webApiClient;
        }

        /// <summary>
        /// Sends the authentication request.
        /// </summary>
        /// <typeparam name="TResponseData">Type of object to be returned</typeparam>
        /// <param name="resource">The resource/url for the api e.g asset</param>
        /// <param name="method">http method to use GET,POST,PUT,DELETE etc</param>
        /// <param name="data">Data for the put and post methods</param>
        /// <returns>Response object of specified type</returns>
        private async Task<TResponseData> SendAuthRequestAsync<TResponseData>(string resource, Method method, object data = null) where TResponseData : ResponseDto, new()
        {
            var headers = new System.Collections.Generic.Dictionary<string, string>()
            {
                { "Content-Type", "application/x-www-form-urlencoded" },
            };

            // The form-urlencoded Content-Type header tells the Apple token endpoint how the body
            // is encoded. The JObject is passed to the shared client as the request body.
            var responseData = await _webApiClient.SendRequestAsync<TResponseData>(AppleApiBaseUrl, resource, method, headers, data);
            return responseData;
        }

        /// <summary>
        /// Gets the apple token
        /// </summary>
        /// <param name="loginDto">Token request</param>
        /// <returns>Response data</returns>
        public Task<GoogleTokenDto> GetAppleTokenAsync(JObject loginDto)
        {
            // Both token calls post to the same auth/token path and differ only in the body and
            // response type. The Google DTO types are reused for Apple responses.
            return this.SendAuthRequestAsync<GoogleTokenDto>("auth/token", Method.POST, loginDto);
        }

        /// <summary>
        /// Gets the apple refresh token information
        /// </summary>
        /// <param name="requestDto">Refresh token request</param>
        /// <returns>Response data</returns>
        public Task<GoogleRefreshResponseDTO> GetAppleRefreshInfoAsync(JObject requestDto)
        {
            return this.SendAuthRequestAsync<GoogleRefreshResponseDTO>("auth/token", Method.POST, requestDto);
        }
    }
}
