using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;


namespace ZenmeRex.DAL.Data
{
    /// <summary>
    ///     Defines the interface for asset data read manager.
    /// </summary>
    public interface IAssetDataReadManager
    {
        /// <summary>
        ///     Gets the asset sync information by organization identifier and the data type.
        /// </summary>
        /// <param name="orgID">The organization identifier.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns></returns>
        IAssetSyncInformation GetAssetSyncStatusInformation(string orgID, SyncStatusInfoDataType dataType);

        /// <summary>
        ///     Gets the asset sync information identifier by organization identifier and the data type.
        /// </summary>
        /// <param name="orgID">The organization identifier.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns></returns>
        int GetAssetSyncStatusInformationId(string orgID, SyncStatusInfoDataType dataType);

        /// <summary>
        /// Queries the asset root container offset from DB using organization ID and return the offset stored for the given below parameter.
        /// </summary>
        /// <param name="orgID">The organization ID.</param>
        /// <returns> Container Offset </returns>
        IAssetRootContainerOrganizationInformation GetAssetRootContainerOrganizationInformation(string orgID);

        /// <summary>
        /// Gets the updated asset container offset for the given organization ID if the asset sync didn't complete updates offset is checked.
        /// </summary>
        /// <param name="orgID">The organization ID.</param>
        /// <param name="_offset">The _offset.</param>
        /// <returns>True if there is an updated offset else false.</returns>
        bool GetUpdatedAssetConatinerOffset(string orgID, out int _offset);

        /// <summary>
        /// Gets the asset container on organization identifier based on object status identifier.
        /// </summary>
        /// <param name="orgID">The organization identifier.</param>
        /// <param name="fromIndex">From index.</param>
        /// <param name="rowsTobeFetched">The rows tobe fetched.</param>
        /// <returns>Returns Asset Containers</returns>
        IList<IAssetContainer> GetAssetContainerOnOrgIdBasedOnObjectStatusId(string orgID, int fromIndex, int rowsTobeFetched);

        /// <summary>
        /// Returns the asset sync if modified since for the organization ID.
        /// </summary>
        /// <param name="orgID">The org ID.</param>
        /// <returns></returns>
        DateTime GetIfModifiedSinceFromAssetSyncInformation(string orgID);

        /// <summary>
        /// Determinates whether is asset container available.
        /// </summary>
        /// <param name="containerID">The container ID.</param>
        /// <returns></returns>
        bool IsAssetContainerAvailable(string containerID);

        /// <summary>
        /// Determinates whether is given asset available or not based on the provided asset ID.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        /// <returns>True if the asset is available else false.</returns>
        bool IsGivenAssetAvailable(string assetID);

        /// <summary>
        /// Gets the composite object.
        /// </summary>
        /// <param name="compositeViewID">The composite view ID.</param>
        /// <returns></returns>
        ICompositeView GetCompositeObject(string compositeViewID);

        /// <summary>
        /// Return the asset sync information in container as ModiefSince based on containerid.
        /// </summary>
        /// <param name="containerID">The ContainerID.</param>
        /// <returns></returns>
        DateTime GetAssetIfModifiedSince(string containerID);

        /// <summary>
        /// Gets the dowloaded assets count.
        /// </summary>
        /// <param name="containerID">The container ID.</param>
        /// <returns>Asset Downloaded by count.</returns>
        int GetAssetDownloadedCount(string containerID);

        /// <summary>
        /// Gets the total asset count of the container.
        /// </summary>
        /// <param name="containerID">The container ID.</param>
        /// <returns>returns the total asset count by container id</returns>
        int GetTotalaAssetCount(string containerID);

        /// <summary>
        /// Gets the assets by container identifier.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Return List</returns>
        IList<IAsset> GetAssetsByContainerId(string containerId);

        /// <summary>
        /// Gets the updated assetlist offset using organisation ID.
        /// </summary>
        /// <param name="orgID">The organisation ID.</param>
        /// <param name="_offset">The offset.</param>
        /// <returns></returns>
        bool GetUpdatedAssetListOffset(string orgID, out int _offset);

        /// <summary>
        /// Gets the asset list.
        /// </summary>
        /// <param name="model">The virtualization framework model.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="limit">The limit.</param>
        /// <returns>Template Based Data</returns>
        IList<T> GetAssetList<T>(IBaseVirtualizationFrameworkModelEntity model, int offset, int limit) where T : class;

        /// <summary>
        /// Gets the toal asset list count using organisation ID.
        /// </summary>
        /// <param name="orgID">The organisation ID.</param>
        /// <returns>Total asset list count</returns>
        int GetToalAssetListCount(string orgID);

        /// <summary>
        /// Gets the downloaded asset list count.
        /// </summary>
        /// <param name="orgID">The organization ID.</param>
        /// <returns>Downloaded asset list count</returns>
        int GetDownloadedAssetListCount(string orgID);

        /// <summary>
        /// Gets the asset image path.
        /// </summary>
        /// <param name="defaultCompositeID">The default composite ID.</param>
        /// <returns>Asset image path</returns>
        string GetAssetImagePath(string defaultCompositeID);

        /// <summary>
        /// Gets the asset by measurement detail identifier.
        /// </summary>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <param name="measurementTypeVariants">The measurement type variants.</param>
        /// <returns>Asset Display Model</returns>
        IAssetDisplayModel GetAssetByMeasurementDetailId(string measurementDetailId, MeasurementTypeVariants measurementTypeVariants);

        /// <summary>
        /// Gets the service chanel information using organization ID.
        /// </summary>
        /// <param name="orgID">The org ID.</param>
        /// <returns>Service clients</returns>
        IClientServiceChanel ReadServiceClientChanel(string orgID);

        /// <summary>
        /// Gets the asset severity.
        /// </summary>
        /// <param name="assetID">The asset ID to update the severity details.</param>
        /// <returns>Asset Severity</returns>
        IAssetSeverity GetAssetSeverityByAssetId(string assetID);

        /// <summary>
        /// Gets the asset feed.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Asset Feeds</returns>
        IList<IAssetFeed> ReadAssetFeed(string assetId);

        /// <summary>
        /// Gets the asset feed changed.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="assetLogId">The asset log identifier.</param>
        /// <returns>Current Asset Feed Change Value</returns>
        IAssetFeedChange ReadAssetFeedChange(string assetId, string assetLogId);

        /// <summary>
        /// Gets the asset test point previews on asset identifier organization identifier based on object status identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="fromIndex">From index.</param>
        /// <param name="rowsTobeFetched">The rows tobe fetched.</param>
        /// <returns>Asset TestPoint Preview</returns>
        IList<T> GetAssetTestPointPreviewsOnAssetIdOrgIdBasedOnObjectStatusId<T>(string assetId, int fromIndex, int rowsTobeFetched) where T : class;

        /// <summary>
        /// Get Asset Feed Details.
        /// </summary>
        /// <param name="model">The virtualization framework model.</param>
        /// <param name="offset">The from index.</param>
        /// <param name="limit">The rows to be fetched.</param>
        /// <returns>Asset Feed Log Detail</returns>
        IList<T> GetAssetFeedDetails<T>(IBaseVirtualizationFrameworkModelEntity model, int offset, int limit) where T : class;

        /// <summary>
        /// Gets the selected measurements for asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="temparatureUnit">The temparature unit.</param>
        /// <returns>SelectedMeasurement</returns>
        IList<ISelectedMeasurement> GetSelectedMeasurementsForAsset(string assetId, TemparatureUnit temparatureUnit);

        /// <summary>
        /// Gets the asset test point ids.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="fromIndex">From index.</param>
        /// <param name="rowsTobeFetched">The rows tobe fetched.</param>
        /// <returns>Test Point Ids for the Asset</returns>
        IList<string> GetAssetTestPointIds(string assetId, int fromIndex, int rowsTobeFetched);

        /// <summary>
        /// Gets the ungrouped container identifier.
        /// </summary>
        /// <param name="orgId">The organization identifier.</param>
        /// <returns>Ungrouped Container ID</returns>
        string GetUngroupedContainerId(string orgId);

        /// <summary>
        /// Gets the all children container ids.
        /// </summary>
        /// <param name="parentContainerId">The parent container identifier.</param>
        /// <returns>Children Container IDs</returns>
        List<string> GetChildrenContainerIds(string parentContainerId);

        /// <summary>
        /// Gets the asset identifiers.
        /// </summary>
        /// <param name="containerId">The container id.</param>
        /// <returns>Asset Ids for the Container</returns>
        List<string> GetAssetIdListForContainer(string containerId);

        /// <summary>
        /// Gets the name of the container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Container Name</returns>
        string GetContainerNameBasedOnId(string containerId);

        /// <summary>
        /// Gets the Asset Container based on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <returns>Asset Containers</returns>
        IList<IAssetContainer> FetchAssetContainersOnDataStatus(LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// Gets the parent container id.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Parent Container Ids</returns>
        List<string> GetParentContainerIds(string containerId);

        /// <summary>
        /// Gets the data status for container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Container Data status</returns>
        LocalDataStatus GetDataStatusForContainer(string containerId);

        /// <summary>
        /// Determinates whether source is ancestor of destination.
        /// </summary>
        /// <param name="sourceId">The source container id.</param>
        /// <param name="destinationId">The destination container id.</param>
        /// <returns></returns>
        bool IsAncestorMovingtoDescended(string sourceId, string destinationId);

        /// <summary>
        /// Determines whether [is test point ancestors moving in to descendents] [the specified source identifier].
        /// </summary>
        /// <param name="sourceTestPointId">The source test point.</param>
        /// <param name="destinationAssetTestpointId">The destination asset.</param>
        /// <returns>Boolean Value for Given TestPoint & Asset Id</returns>
        bool IsTestPointAncestorMovingtoDescended(string sourceTestPointId, string destinationAssetTestpointId);

        /// <summary>
        /// Gets the data status for asset.
        /// </summary>
        /// <param name="assetId">The asset unique identifier.</param>
        /// <returns>Asset Data Status</returns>
        LocalDataStatus GetDataStatusForAssets(string assetId);

        /// <summary>
        /// Gets the container id for asset.
        /// </summary>
        /// <param name="assetId">The asset unique identifier.</param>
        /// <returns>Asset Container Id</returns>
        string GetContainerIdForAsset(string assetId);

        /// <summary>
        /// Gets the asset description by asset identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Asset Description</returns>
        string GetAssetDescriptionByAssetId(string assetId);

        /// <summary>
        /// Gets the asset type by asset identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Asset Type</returns>
        AssetType GetAssetTypeByAssetId(string assetId);

        /// <summary>
        /// Gets the total asset count of given container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Total Asset Count for the Container</returns>
        int GetTotalAssetCountOfGivenContainer(string containerId);

        /// <summary>
        /// Gets the Asset based on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <returns>Assets</returns>
        IList<IAsset> FetchAssetsOnDataStatus(LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// Gets the Asset severity based on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <returns>Asset Severity</returns>
        IList<IAssetSeverity> FetchAssetSeverityOnDataStatus(LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// Gets the Asset composite on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <returns>Asset Composite View</returns>
        IList<ICompositeView> FetchAssetCompositeOnDataStatus(LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// Gets the selected asset details.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Asset details</returns>
        IAsset GetSelectedAssetDetails(string assetId);

        /// <summary>
        /// Gets all child asset ids.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Child Asset Ids for the Asset</returns>
        List<string> GetChildAssetIds(string assetId);

        /// <summary>
        /// Assigneds the measurements count for given asset id.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Measurements Count for the Asset</returns>
        int AssignedMeasurementsCountforGivenAssetId(string assetId);

        /// <summary>
        /// Gets the total assets count.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="filterProperties">The filter properties.</param>
        /// <returns>Total Asset Count</returns>
        int GetTotalAssetsCount(string containerId, List<FrameworkVmAssetFilterProperties> filterProperties);

        /// <summary>
        /// Gets the asset identifier list without test points for container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="filterProperties">The filter properties.</param>
        /// <returns>Asset Ids</returns>
        List<string> GetAssetIdListWithoutTestPointsForContainer(string containerId, List<FrameworkVmAssetFilterProperties> filterProperties);

        /// <summary>
        /// Gets the parent container identifier for given container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Parent Container Id</returns>
        string GetParentContainerIdForGivenContainer(string containerId);

        /// <summary>
        /// Gets the parent asset identifier for given asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Parent Asset Id</returns>
        string GetParentAssetIdForGivenAsset(string assetId);

        /// <summary>
        /// Returns asset IDs for one measurement type variant within one organization. It is keyed
        /// by the same variant and organization pair that InsertIntoMeasurementsRelatedAssetTable
        /// takes in IDataManager, so rows written there under one organization will not show up in
        /// a query for another organization. The result is a List of strings, so callers get plain
        /// IDs, not asset objects, and need a further lookup such as GetSelectedAssetDetails for
        /// the details.
        /// </summary>
        List<string> GetAllAssetIdsFromMeasurementRelatedToAssetsTable(MeasurementTypeVariants measurementTypeVariant, string organizationId);

        /// <summary>
        /// Gets the asset identifier and asset description based on serial number.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns></returns>
        Tuple<string, string> GetAssetDetailsBasedOnSerialNumber(string orgId, string serialNumber);

        /// <summary>
        /// Gets the asset tagging details.
        /// </summary>
        /// <param name="orgId">The organization identifier.</param>
        /// <param name="syncOnDemand">The synchronize on demand.</param>
        /// <returns></returns>
        List<IAssetTagDetail> GetAssetTagDetails(string orgId, int syncOnDemand);

        /// <summary>
        /// Gets the search result asset list.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="limit">The limit.</param>
        /// <returns></returns>
        IList<T> GetSearchResultAssetList<T>(AssetVirtualizationFrameworkModelEntity model, int offset, int limit) where T : class;

        /// <summary>
        /// Gets all the container IDs along the parent container path for the specified container id.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>List of all the container IDs along the parent container path for the specified container id.</returns>
        List<string> GetContainerPath(string containerId);
    }
}
