/*
 * Passes each asset data request straight to the asset web service client and returns the client's
 * response unchanged.
 */
using ZenmeRex.Services.WebApiClients;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    public class AssetDataService : IAssetDataService
    {
        private readonly IAssetZenmeRexServiceClient _client;
        public AssetDataService(IAssetZenmeRexServiceClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Offset and count page through the full container list; AssetContainerDownload passes its
        /// downloaded count and 50.
        /// </summary>
        public ContainerListResponseDto GetAssetContainerFromWebService(int offset, int count)
        {
            return _client.GetAssetConatiners(offset, count);
        }

        public ContainerListResponseDto GetUpdatedAssetContainerFromWebService(long ifModifiedSince, int offset, int count)
        {
            return _client.GetUpdatedAssetContainers(ifModifiedSince, offset, count);
        }

        /// <summary>
        /// activeOnly is placed ahead of offset and count in the client call.
        /// </summary>
        public AssetListAPIResponse GetAssetsListFromWebService(string containerID, long ifModifiedSince, string ifModifiedSinceDirection, int offset, int count, bool activeOnly)
        {
            return _client.GetAssetLists(containerID, ifModifiedSince, ifModifiedSinceDirection, activeOnly, offset, count);
        }

        public AssetListAPIResponse GetAssetListBasedOnorganizationIdFromWebService(long ifModifiedSince, int offset, int count)
        {
            // The client receives count before offset, the reverse of this method's parameter
            // order.
            return _client.GetAssetListsBasedonOrganizationId(ifModifiedSince, count, offset);
        }

        public AssetFeedListAPIResponse GetAssetFeed(string assetId, int offset, int count)
        {
            return _client.GetAssetFeed(assetId, offset, count);
        }
    }
}
