using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.WebApiClients;

namespace AssetWcfService.Default
{
    /// <summary>
    /// The asset data service.
    /// </summary>
    public class AssetDataService : IAssetDataService
    {
        /// <summary>
        /// Kept for cloud calls. This class exposes no other members.
        /// </summary>
        private readonly IAssetZenmeRexServiceClient _client;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetDataService"/> class.
        /// </summary>
        /// <param name="client">The client.</param>
        public AssetDataService(IAssetZenmeRexServiceClient client)
        {
            _client = client;
        }
    }
}
