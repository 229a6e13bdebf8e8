using ZenmeRex.ModelEntities;
using RestSharp;
using System.Collections.Generic;
using System.Configuration;
using ZenmeRex.Logger;

namespace ZenmeRex.Services.WebApiClients.Default
{
    /// <summary>
    /// Provides interface for various operations to perform on Client side at Service level.
    /// </summary>
    public class ExistingMeasurementSyncZenmeRexServiceClient : BaseZenmeRexServiceClient, IExistingMeasurementSyncZenmeRexServiceClient
    {
        private readonly IWebApiClient _webApiClient;
        private readonly string ZenmeRexMeasurementServiceBaseUrl = ConfigurationManager.AppSettings["ZenmeRexMeasurementServiceBaseUrl"];

        public ExistingMeasurementSyncZenmeRexServiceClient(IWebApiClient webApiClient)
            : base(webApiClient)
        {
            _webApiClient = webApiClient;
        }

        /// <summary>
        /// measHedaerIdListString is placed into the query as given; the caller must supply it
        /// already in the list format the service expects, URL-encoded where needed.
        /// </summary>
        public AssetMeasurementHeaderAPIResponse GetMappedAssetDetail(string organizationId, string measHedaerIdListString)
        {
            if (_loginData.IsLoggedIn)
            {
                // The resource is "assets", plural, unlike "asset" in the asset client, and it is
                // served by the measurement service.
                string resource = string.Format("assets/{0}/measurement?activeOnly=true&mhIds={1}", organizationId, measHedaerIdListString);
                var asset = SendAuthRequest<AssetMeasurementHeaderAPIResponse>(resource, Method.GET, null, isMicroService:true);
                return asset;
            }

            ZenmeRexLogger.Logger.LogWarning("ExistingMeasurementSyncZenmeRexServiceClient GetMappedAssetDetail  User Not Logged in");
            return null;
        }
        /// <summary>
        /// Takes the login auth token into the headers section and performs the request on behalf of the user.
        /// </summary>
        /// <typeparam name="TResponseData">The type of response data expected to be converted to from JSON.</typeparam>
        /// <param name="resource">The resource to make the request for.</param>
        /// <param name="method">The type of request action to make for the resource.</param>
        /// <param name="data">The request data to send as part of the request.</param>
        /// <returns>
        /// The web request and response manager with the requested data from the server encapsulated.
        /// </returns>
        private TResponseData SendAuthRequest<TResponseData>(string resource, Method method, object data, bool isMicroService)
           where TResponseData : ResponseDto, new()
        {
            // Every parameter is required here, and callers must pass isMicroService explicitly.
            if (!_loginData.IsLoggedIn)
            {
                return null;
            }

            var response = _webApiClient.SendRequest<TResponseData>(isMicroService ? ZenmeRexMeasurementServiceBaseUrl : ZenmeRexBaseUrl, resource, method, new Dictionary<string, string> { { "XT-UserAgent", XtUserAgent }, { "Authenticate", _loginData.Token } }, data);

            return response;
        }
    }
}
