/*
 * Looks up an asset's id and admin description by serial number through an asset web-service
 * client, and reports the outcome as a tuple of id, name and HTTP status. Both constructors get
 * the authentication provider and membership service from the Catel service locator and log the
 * client in as the current user. The parameterless constructor builds its own WebApiClient-backed
 * client, while the other uses the client it is given.
 */
using Catel.IoC;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using System.Linq;
using System.Net;

namespace ZenmeRex.Services.Assets.Default
{
    public class AssetCloudService : IAssetCloudService
    {
        private readonly IApplicationAuthenticationProvider _authenticationProvider;
        private readonly IWebApiClient _webApiClient;
        private readonly IAssetZenmeRexServiceClient _serviceClient;
        private readonly IMembershipService _membershipService;

        public AssetCloudService()
        {
            _authenticationProvider = Catel.IoC.ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>();
            _membershipService = Catel.IoC.ServiceLocator.Default.ResolveType<IMembershipService>();
            _webApiClient = new WebApiClient();
            _serviceClient = new AssetZenmeRexServiceClient(_webApiClient);
            // The login runs in the constructor, so every later lookup through _serviceClient
            // follows it.
            _serviceClient.Login_SC(_authenticationProvider.CurrentUser);
        }

        public AssetCloudService(IAssetZenmeRexServiceClient assetZenmeRexServiceClient)
        {
            _authenticationProvider = Catel.IoC.ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>();
            _membershipService = Catel.IoC.ServiceLocator.Default.ResolveType<IMembershipService>();
            _webApiClient = new WebApiClient();
            _serviceClient = assetZenmeRexServiceClient;
            _serviceClient.Login_SC(_authenticationProvider.CurrentUser);
        }

        public System.Tuple<string, string, HttpStatusCode> GetAssetDetailsBasedOnSerialNumber(string serialNumber, IUser user)
        {
            var assetDetails = _serviceClient.GetAssetDetailsBasedonSerialNumber(serialNumber);

            // A null response and every status other than OK both become BadRequest with null id
            // and name, so the server's actual status code is not passed on.
            if (assetDetails==null || assetDetails.httpStatusCode != HttpStatusCode.OK)
            {
                return new System.Tuple<string, string, HttpStatusCode>(null, null, HttpStatusCode.BadRequest);
            }

            var assetId = string.Empty;
            var assetName = string.Empty;

            // An OK response with an empty Asset list still returns OK, but with empty strings
            // rather than nulls, so callers can tell "nothing found" apart from a failed call.
            if(assetDetails.Asset.Any())
            {
                assetId = assetDetails.Asset[0].assetId;
                assetName = assetDetails.Asset[0].adminDesc;
            }            
            return new System.Tuple<string, string, HttpStatusCode>(assetId, assetName, HttpStatusCode.OK);
        }
    }
}
