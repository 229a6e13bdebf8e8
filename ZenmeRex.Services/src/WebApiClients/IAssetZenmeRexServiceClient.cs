/*
 * Extends the base service client, with its login and current-user state, to cover asset
 * containers, assets, asset feeds, severities and asset images. List calls page with offset and
 * count, and incremental calls also take a long modified-since timestamp. Inserts and edits send
 * DTOs and get API responses back, while deletes return a DeleteDto.
 */
using ZenmeRex.ModelEntities.Membership;
using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    public interface IAssetZenmeRexServiceClient : IBaseZenmeRexServiceClient
    {
        ContainerListResponseDto GetAssetConatiners(int offset, int count);

        /// <summary>
        /// Works like the full container fetch, but narrows results to containers changed after the
        /// long ifModifiedSince timestamp.
        /// </summary>
        ContainerListResponseDto GetUpdatedAssetContainers(long ifModifiedSince, int offset, int count);

        ContainerAPIResponse InsertAssetContainer_SC(ContainerDto assetContainer);

        DeleteDto DeleteAssetContainer_SC(string containerId);

        ContainerAPIResponse EditAssetContainer_SC(ContainerDto assetContainer);

        /// <summary>
        /// Combines a container id, a modified-since timestamp with a direction string and an
        /// active-only flag, then pages with offset and count.
        /// </summary>
        AssetListAPIResponse GetAssetLists(string containerID, long ifModifiedSince, string ifModifiedSinceDirection, bool activeOnly,
            int offset, int count);

        /// <summary>
        /// Here count comes before offset, the reverse of the other paged calls, so callers must
        /// pass arguments in this order.
        /// </summary>
        AssetListAPIResponse GetAssetListsBasedonOrganizationId(long ifModifiedSince, int count, int offset);

        AssetFeedListAPIResponse GetAssetFeed(string assetId, int offset, int count);

        ContainerAPIResponse GetContainerByContainerId(string containerId);

        AssetAPIResponse InsertAsset(AssetDto assetDto);

        AssetAPIResponse EditAsset(AssetDto assetDto);

        DeleteDto DeleteAsset(string assetId);

        AssetAPIResponse GetAssetByAssetId(string assetId);

        AssetSeverityAPIResponse InsertAssetSeverity(AssetSeverityDto severityDto);

        /// <summary>
        /// Edits one composite view of an asset; defaultFlag is sent with it alongside the asset
        /// id.
        /// </summary>
        CompositeViewAPIResponse EditAssetImage(CompositeViewDto compositeDto, string assetId, bool defaultFlag);

        DeleteDto DeleteAssetImage(string assetId, string compositeId);

        /// <summary>
        /// Looks up containers for an organization that relate to any of the listed asset ids,
        /// paged by offset and count.
        /// </summary>
        ContainerListResponseDto GetContainersRelatedToAsset(string orgId, List<string> assetIds, int offset, int count);

        AssetListAPIResponse GetAssetDetailsBasedonSerialNumberAndModelName(List<AssetTagDto> assetTagListDto);

        AssetListAPIResponse GetAssetDetailsBasedonSerialNumber(string serialNumber);
    }
}
