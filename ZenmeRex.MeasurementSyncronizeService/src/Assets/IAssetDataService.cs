/*
 * Declares the web service reads for asset sync: container lists, paged and optionally limited to
 * changes since a modified-since value, asset lists by container or organization, and an asset's
 * feed.
 */
using ZenmeRex.Services.WebApiClients;

namespace ZenmeRex.MeasurementSyncronizeService.Assets
{
    public interface IAssetDataService
    {
        ContainerListResponseDto GetAssetContainerFromWebService(int offset, int count);
        ContainerListResponseDto GetUpdatedAssetContainerFromWebService(long ifModifiedSince, int offset, int count);
        AssetListAPIResponse GetAssetsListFromWebService(string containerID, long ifModifiedSince, string ifModifiedSinceDirection,int offset, int count, bool activeOnly);
        AssetListAPIResponse GetAssetListBasedOnorganizationIdFromWebService(long ifModifiedSince, int offset, int count);
        AssetFeedListAPIResponse GetAssetFeed(string assetId, int offset, int count);
    }
}
