/*
 * Declares the local-persistence operations that asset sync handlers use; AssetDBController
 * implements it by forwarding each call to data-access layers. The members cover several areas:
 * creating and updating containers and assets, and the organization's root-container record. They
 * also cover paging offsets and progress counts kept per organization or per container,
 * if-modified-since timestamps, LocalDataStatus flags, feed records and measurement assignments.
 * Every create, update and delete reports success as a bool.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;

namespace ZenmeRex.CloudSyncronizer.Assets
{
    public interface IAssetDBController
    {
        /// <summary>
        /// The offset setter is paired with two readers, GetUpdatedAssetListOffset here and
        /// GetUpdatedAssetConatinerOffset below. Both readers use a success bool plus an out
        /// parameter, and in AssetDBController they return the same stored value.
        /// </summary>
        bool UpdateUpdatedAssetConatinerOffset(int offset,string orgID);
        bool GetUpdatedAssetListOffset(string orgID, out int offset);
        bool CreateAssetContainer(IAssetContainer data);

        bool CreateAsset(IAsset data);

        bool UpdateAssetContainer(IAssetContainer data);

        bool UpdateAssetTable(IAsset data);

        ICompositeView GetAssetCompositeObject(string compositeID);

        IAssetRootContainerOrganizationInformation GetAssetRootContainerOrganizationInformation(string orgID);

        /// <summary>
        /// In AssetDBController, both this method and the update below read LastModified and the
        /// first ContainerList entry of the response, so the response must supply both.
        /// </summary>
        bool CreateAssetRootContainerOrganizationInformation(ContainerListResponseDto dto, string orgID);

        bool UpdateAssetRootContainerOrganizationInformation(ContainerListResponseDto dto, string orgID);
     
        bool IsAssetAvailable(string assetID);

        /// <summary>
        /// Per-container timestamp; the organization-level one is
        /// GetIfModifiedSinceFromAssetSyncInformation.
        /// </summary>
        DateTime ReadAssetIfModifiedSince(string assetContainer);

        int GetAssetDownloadedCount(string containerID);

        int GetTotalAssetCount(string containerID);

        bool UpdateAssetDownloadedCount(string containerID, int downloadedCount);

        bool UpdateTotalAssetCount(string containerID, int totalAssetCount);

        bool UpdateAssetIfModifiedSince(string containerID, DateTime ifModifiedSince);

        /// <summary>
        /// Organization-level counters, distinct from the per-container counts above.
        /// </summary>
        int GetToalAssetListCount(string orgID);

        int GetDownloadedAssetListCount(string orgID);

        bool UpdateTotalAssetListCount(int count,string orgID);

        bool UpdateDownloadedAssetListCount(int count, string orgID);

        IClientServiceChanel GetClientServiceChanelValue(string orgID);

        bool GetUpdatedAssetConatinerOffset(string orgID, out int offset);
        bool IsAssetContainerAvailable(string containerID);
        bool SetIfModifiedSinceInAssetSyncInformation(string orgID, DateTime lastModified);

        DateTime GetIfModifiedSinceFromAssetSyncInformation(string orgID);

        bool CreateAssetFeed(IAssetFeed assetFeed);

        bool CreateAssetFeedChange(IAssetFeedChange assetFeedChange);

        /// <summary>
        /// These return every container or asset of the organization that is in the given
        /// LocalDataStatus.
        /// </summary>
        IList<IAssetContainer> FetchAssetContainersOnDataStatus(LocalDataStatus dataStatus, string orgId);
        IList<IAsset> FetchAssetsOnDataStatus(LocalDataStatus dataStatus, string orgId);

        bool UpdateAssetContainerDataStatus(LocalDataStatus dataStatus, string containerId);

        LocalDataStatus GetDataStatusForContainer(string contId);

        LocalDataStatus GetDataStatusForAsset(string assetId);

        bool UpdateAssetDataStatus(LocalDataStatus dataStatus, string assetId);
        bool UpdateAssetCompositeViewDataStatus(LocalDataStatus dataStatus, string compositeViewId);
        bool UpdateAssetSeverityDataStatus(LocalDataStatus dataStatus, string assetId);

        List<string> GetAllAssetIdsFromMeasurementRelatedToAssetsTable(MeasurementTypeVariants measurementTypeVariant, string orgId);

        bool DeleteFromeasurementRelatedToAssetsTable(string assetId);

        List<IAssetTagDetail> GetAssetTagDetails(string orgId, int syncOnDemand);

        /// <summary>
        /// Each pair carries a measurement detail id and its category, and all of them are assigned
        /// to the one asset described by the remaining arguments.
        /// </summary>
        bool AssignAssetsToMeasurement(IList<KeyValuePair<string, MeasurementCategory>> measurementDetailIds, string assetId, string assetDescription, string containerPath, DateTime modifiedDateTime);

        bool DeleteAssetAssignedMeasurements(List<string> measurementIds);

        bool UpdateAssetTag(List<string> measurementDetailIds, string orgId);

        bool UpdateContainerWithNewAssetAvailablityStatus(string containerId);
        
        IList<IAssetContainer> GetAssetContainerOnOrgIdBasedNewAssetAvailabilityStatus(string currentUserOrganizationId);

        bool UpdateAssetNameAndType(string name, string assetTypeId, string assetId);
    }
}
