/*
 * Declares the write operations for asset data that a data manager must provide: asset containers
 * and their root-container organization records, sync paging offsets and counts, assets and their
 * images, severities, tags, and links to measurements. Every method takes a caller-supplied
 * SQLiteCommand as its first argument, so the caller decides which command each statement runs on
 * and can issue several calls through the same one. Every method returns a bool outcome.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.CloudSyncronization;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace ZenmeRex.DAL.Data
{
    /// <summary>
    /// Each member takes a SQLiteCommand as its first argument and returns a bool.
    /// </summary>
    public interface IAssetDataManager
    {
        bool CreateAssetContainer(SQLiteCommand cmd, IAssetContainer container);

        bool UpdateAssetContainer(SQLiteCommand cmd, IAssetContainer container);

        /// <summary>
        /// Takes both a server-side last-modified time and a local last-modified time for one
        /// organization's root container.
        /// </summary>
        bool UpdateAssetRootContainerOrganizationInformation(SQLiteCommand cmd,
           string organizationId,
           string rootContainerID,
           DateTime lastModified,
           DateTime lastLocallyModified);

        bool AddAssetRootContainerOrganizationInformation(
            SQLiteCommand cmd,
            IAssetRootContainerOrganizationInformation data);

        /// <summary>
        /// Takes the same offset and organization id pair as UpdateUpdatedAssetListOffset, but
        /// applies it to containers rather than to the asset list.
        /// </summary>
        bool UpdateUpdatedAssetConatinerOffset(SQLiteCommand cmd, int offset, string orgID);

        /// <summary>
        /// Keeps the paging offset reached while fetching the updated asset list for an
        /// organization.
        /// </summary>
        bool UpdateUpdatedAssetListOffset(SQLiteCommand cmd, int offset, string orgID);

        bool SetIfModifiedsinceInAssetSyncInformation(
            SQLiteCommand cmd,
           string orgID,
           DateTime time);

        /// <summary>
        /// The organization id is passed separately from the IAssetSyncInformation object.
        /// UpdateAssetSyncStatusInformation below takes the object alone.
        /// </summary>
        bool AddAssetSyncStatusInformation(
             SQLiteCommand cmd,
            IAssetSyncInformation data, string orgID);

        bool UpdateAssetSyncStatusInformation(SQLiteCommand cmd, IAssetSyncInformation assetSyncInfo);

        /// <summary>
        /// The local modification time is passed as a string here, whereas other members take
        /// DateTime values.
        /// </summary>
        bool DeleteAssetContainerById(SQLiteCommand cmd, string containerId, string lastLocallyModified);

        /// <summary>
        /// Takes the container's new name together with the LocalDataStatus to record for it.
        /// </summary>
        bool UpdateCurrentAssetContainer(SQLiteCommand cmd, string containerId, string containerName, LocalDataStatus dataStatus);

        /// <summary>
        /// Reparents a container and records the given LocalDataStatus in the same call.
        /// </summary>
        bool MoveCurrentAssetContainer(SQLiteCommand cmd, string containerId, string parentContainerId, LocalDataStatus dataStatus);

        bool UpdateDownloadedAssetCount(SQLiteCommand cmd, string containerID, int downloadedCount);

        bool UpdateTotalAssetCount(SQLiteCommand cmd, string containerID, int totalAssetCount);

        bool UpdateAssetIfModifiedSince(SQLiteCommand cmd, string containerID, DateTime ifModifiedSince);

        /// <summary>
        /// Together with UpdateDownloadedAssetListCount, tracks the total and downloaded asset list
        /// counts for one organization.
        /// </summary>
        bool UpdateTotalAssetListCount(SQLiteCommand cmd, int count, string orgID);

        bool UpdateDownloadedAssetListCount(SQLiteCommand cmd, int count, string orgID);

        /// <summary>
        /// The responseNeeded flag is passed as an int rather than a bool.
        /// </summary>
        bool UpdateClientServiceChanel(SQLiteCommand cmd, string orgID, string ID, string operationType, int responseNeeded);

        bool CreateAssetFeed(SQLiteCommand cmd, IAssetFeed assetFeed);

        bool CreateAssetFeedChange(SQLiteCommand cmd, IAssetFeedChange assetFeedChange);

        bool CreateAssetRelatedTables(SQLiteCommand cmd, IAsset asset);

        bool UpdateAssetRelatedTables(SQLiteCommand cmd, IAsset asset);

        bool AddAssetGroup(SQLiteCommand cmd, IAssetContainer assetContainer);

        bool RenameAssetGroup(SQLiteCommand cmd, string newName, string containerId);

        /// <summary>
        /// Works on lists of ids, as does MarkDeletedForContainerIds below.
        /// </summary>
        bool MarkDeletedForAssetIds(SQLiteCommand cmd, List<string> assetIds);

        bool MarkDeletedForContainerIds(SQLiteCommand cmd, List<string> contIds);

        bool UpdateCurrentContainerParentId(SQLiteCommand cmd, string currentContainerId, string newParentContainerId);

        /// <summary>
        /// Takes the asset's serial number in addition to the name and type that
        /// UpdateAssetNameAndType takes.
        /// </summary>
        bool UpdateAssetBasicInfoDetails(SQLiteCommand cmd, string name, string assetTypeId, string assetId, string assetSerialNumber);

        bool UpdateCurrentTestPointParentId(SQLiteCommand cmd, string currentTestpointId, string newParentId);

        bool RenameAsset(SQLiteCommand cmd, string name, string assetId);

        bool MarkAssetImageAsDefault(SQLiteCommand cmd, string compositeViewId, string assetId);

        bool UpdateAssetContainerDataStatus(SQLiteCommand cmd, LocalDataStatus dataStatus, string containerId);

        bool UpdateDbChangesOnAssetImageUpload(SQLiteCommand cmd, ICompositeView compositeView, string assetId);

        /// <summary>
        /// Moves every asset from one container id to another. UpdateSelectedAssetsContainerId
        /// restricts this to the listed asset ids.
        /// </summary>
        bool UpdateAllAssetsContainerId(SQLiteCommand cmd, string orginalContainerId, string newContainerId);

        bool UpdateSelectedAssetsContainerId(SQLiteCommand cmd, List<string> selectedAssets, string newContainerId);

        bool DeleteAllAssetsContainerId(SQLiteCommand cmd, string containerId);

        bool DeleteSelectedAssetsContainerId(SQLiteCommand cmd, List<string> selectedAssets);

        bool UpdateAssetDataStatus(SQLiteCommand cmd, LocalDataStatus dataStatus, string assetId);

        bool UpdateAssetCompositeViewDataStatus(SQLiteCommand cmd, LocalDataStatus dataStatus, string compositeViewId);

        bool UpdateAssetSeverityDataStatus(SQLiteCommand cmd, LocalDataStatus dataStatus, string assetId);

        bool UpdateDbChangesOnAssetImageRename(SQLiteCommand cmd, string path, string compositeId, string assetId);

        /// <summary>
        /// Updates database changes - when asset's status is updated.
        /// </summary>
        bool UpdateDbChangesonAssetStatusUpdate(SQLiteCommand cmd, AssetSeverity severity);

        /// <summary>
        /// Takes the new asset together with its severity, so both are written in one call.
        /// </summary>
        bool UpdateDbOnNewAssetCreation(SQLiteCommand cmd, IAsset asset, IAssetSeverity severity);

        /// <summary>
        /// Updates database changes - when asset's image is deleted.
        /// </summary>
        bool UpdateDbChangesOnAssetImageDelete(SQLiteCommand cmd, string compositeViewId, string assetId);

        /// <summary>
        /// Updates the database on delete assets.
        /// </summary>
        bool UpdateDbOnDeleteAssets(SQLiteCommand cmd, List<string> childAssetIds);

        /// <summary>
        /// Removes the associated measurements.
        /// </summary>
        bool RemoveAssociatedMeasurements(SQLiteCommand cmd, List<string> assetIds);

        bool DeleteFromeasurementRelatedToAssetsTable(SQLiteCommand cmd, string assetId);

        /// <summary>
        /// Takes measurement ids, whereas RemoveAssociatedMeasurements takes asset ids.
        /// </summary>
        bool DeleteAssetAssignedMeasurements(SQLiteCommand cmd, List<string> measurementIds);

        /// <summary>
        /// The syncOnDemand flag is passed alongside the tag detail and the organization id.
        /// </summary>
        bool CreateAssetTag(SQLiteCommand cmd, IAssetTagDetail assetTagDetail, string orgId, Boolean syncOnDemand);

        bool UpdateAssetTag(SQLiteCommand cmd, List<string> measurementDetailIds, string orgId);

        /// <summary>
        /// Has the same signature as UpdateDbChangesOnAssetImageUpload.
        /// </summary>
        bool AddDbChangesOnAssetImageUpload(SQLiteCommand cmd, ICompositeView compositeView, string assetId);
        /// <summary>
        /// Takes the same name, type and asset id as UpdateAssetBasicInfoDetails, without the
        /// serial number.
        /// </summary>
        bool UpdateAssetNameAndType(SQLiteCommand cmd, string name, string assetTypeId, string assetId);
    }
}
