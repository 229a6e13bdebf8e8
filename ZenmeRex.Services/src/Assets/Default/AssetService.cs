/*
 * Asset and container operations for the rest of the services layer, almost all forwarded
 * one-to-one to an IAssetDataAccessLayer. The constructor takes that data layer from the database
 * access factory and a settings manager from the service locator, so both must be resolvable
 * before an AssetService is built. Two methods do more than forward: the selected-measurement
 * lookup adds the current temperature unit from settings, and the analysis graph data is sorted by
 * capture date. Arguments pass through unchecked, so null ids, empty lists and failures are
 * handled however the data layer handles them.
 */
using System;
using System.Collections.Generic;
using Catel.IoC;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface.Assets;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.CnxMeasurementService.Interface;
using ZenmeRex.Utils;
using System.Linq;

namespace ZenmeRex.Services.Assets.Default
{
    /// <summary>
    /// Holds no state beyond the two dependencies set in the constructor, so each result depends
    /// only on the data layer and the settings at the moment of the call.
    /// </summary>
    public class AssetService : IAssetService
    {
        /// <summary>
        /// Target of every forwarded call; it is set once in the constructor and never replaced.
        /// </summary>
        readonly IAssetDataAccessLayer _assetDataAccessLayer;
        /// <summary>
        /// Used only to read the temperature unit when selected measurements are fetched.
        /// </summary>
        readonly ISettingsManager _settingsManager;
        public AssetService()
        {
            // The factory is resolved only here, once per instance, and used just to obtain the
            // asset data layer.
            IDatabaseAccessFactory daFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _assetDataAccessLayer = daFactory.GetDataAccessLayer<IAssetDataAccessLayer>();
            // Keeping the settings manager rather than a copied unit value lets each measurement
            // query see the unit that is current at call time.
            _settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
        }

        /// <summary>
        /// Mark Asset Container As Deleted
        /// </summary>
        /// <param name="containerId">The container Id.</param>
        public bool MarkAssetContainerAsDeleted(string containerId, string lastLocallyModified)
        {
            // Forwards to DeleteAssetContainerById together with lastLocallyModified. The boolean
            // comes from the data layer, and this method removes nothing itself.
            return _assetDataAccessLayer.DeleteAssetContainerById(containerId, lastLocallyModified);
        }

        /// <summary>
        /// Updates current container properties including name and data status.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="containerName">Name of the container.</param>
        /// <param name="dataStatus">The data status.</param>
        public bool UpdateCurrentAssetContainer(string containerId, string containerName, LocalDataStatus dataStatus)
        {
            // Name and status are written in one data-layer call, so a caller cannot change one
            // without supplying the other.
            return _assetDataAccessLayer.UpdateCurrentAssetContainer(containerId, containerName, dataStatus);

        }

        public bool MoveCurrentAssetContainer(string containerId, string parentContainerId, LocalDataStatus dataStatus, List<string> containerIds)
        {
            // The same containerIds list instance is handed over, together with the moved
            // container, its new parent and the status.
            return _assetDataAccessLayer.MoveCurrentAssetContainer(containerId, parentContainerId, dataStatus, containerIds);
        }

        /// <summary>
        /// Get Asset By MeasurementDetailId
        /// </summary>
        /// <param name="measurementDetailId">Measurement Detail Id.</param>
        /// <param name="measurementTypeVariants">The measurementTypeVariants</param>
        public IAssetDisplayModel GetAssetByMeasurementDetailId(string measurementDetailId, MeasurementTypeVariants measurementTypeVariants)
        {
            // The detail id and its type variant go to the data layer unchanged, and the returned
            // display model is not altered here.
            return _assetDataAccessLayer.GetAssetByMeasurementDetailId(measurementDetailId, measurementTypeVariants);
        }

        /// <summary>
        /// Get Asset if modified date
        /// </summary>
        public DateTime GetAssetIfModifiedSince(string containerID)
        {
            // Reads the stored timestamp for the container; UpdateAssetIfModifiedSince below
            // writes it.
            return _assetDataAccessLayer.GetAssetIfModifiedSince(containerID);
        }

        /// <summary>
        /// Gets the assets by container identifier.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        public IList<IAsset> GetAssetsByContainerId(string containerId)
        {
            // Takes no paging arguments, unlike the container and test point queries that take
            // fromIndex and recordsToBeFetched.
            return _assetDataAccessLayer.GetAssetsByContainerId(containerId);
        }

        /// <summary>
        /// Get AssetContainer On OrgId based on ObjectStatusId.
        /// </summary>
        /// <param name="orgID">orgID</param>
        public IList<IAssetContainer> GetAssetContainerOnOrgIdBasedOnObjectStatusId(string orgID, int fromIndex, int recordsToBeFetched)
        {
            // fromIndex and recordsToBeFetched are passed unchanged; the data layer decides how
            // they map to rows.
            return _assetDataAccessLayer.GetAssetContainerOnOrgIdBasedOnObjectStatusId(orgID, fromIndex, recordsToBeFetched);
        }

        /// <summary>
        /// Get the asset Image Path based on defaultCompositeI
        /// </summary>
        /// <param name="defaultCompositeID">Id</param>
        public string GetAssetImagePath(string defaultCompositeID)
        {
            // Looked up by composite view id, not by asset id.
            return _assetDataAccessLayer.GetAssetImagePath(defaultCompositeID);
        }

        /// <summary>
        /// Get Container Path using container Id
        /// </summary>
        /// <param name="containerId">container id.</param>
        /// <returns>list containing container parents.</returns>
        public List<string> GetContainerPathById(string containerId)
        {
            // Returns the data layer's list as is, so the order of the ids is whatever that layer
            // produces.
            return _assetDataAccessLayer.GetContainerPathById(containerId);
        }

        /// <summary>
        /// Update Client Service Chanel
        /// </summary>
        /// <param name="organizationId">organization Id.</param>
        /// <param name="containerID">container Id.</param>
        /// <param name="opType">Op type</param>
        /// <param name="responseNeeded">response Needed</param>
        public bool UpdateClientServiceChanel(string organizationId, string containerID, string opType, int responseNeeded)
        {
            // The opType string and the responseNeeded int flag are forwarded without validation.
            return _assetDataAccessLayer.UpdateClientServiceChanel(organizationId, containerID, opType, responseNeeded);
        }

        /// <summary>
        /// Update Asset IfModified Since
        /// </summary>
        /// <param name="assetContainerId">assetContainerId</param>
        /// <param name="modifiedDate">modifiedDate</param>
        public bool UpdateAssetIfModifiedSince(string assetContainerId, DateTime modifiedDate)
        {
            // The date is written exactly as given and is read back through
            // GetAssetIfModifiedSince.
            return _assetDataAccessLayer.UpdateAssetIfModifiedSince(assetContainerId, modifiedDate);
        }

        /// <summary>
        /// Read Client Service Chanel Value
        /// </summary>
        /// <param name="orgId">organisation Id</param>
        public IClientServiceChanel ReadClientServiceChanelValue(string orgId)
        {
            // Forwards to ReadClientServiceChanel, the reading side of UpdateClientServiceChanel.
            return _assetDataAccessLayer.ReadClientServiceChanel(orgId);
        }

        /// <summary>
        /// Read Asset Feed
        /// </summary>
        /// <param name="assetId">Asset Id</param>
        public IList<IAssetFeed> ReadAssetFeed(string assetId)
        {
            return _assetDataAccessLayer.ReadAssetFeed(assetId);
        }

        /// <summary>
        /// Gets the asset test points on asset identifier org identifier based on object status identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        public IList<IAsset> GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(string assetId, int fromIndex, int recordsToBeFetched)
        {
            // Returns test points as IAsset items, paged by the same two arguments as the
            // container query.
            return _assetDataAccessLayer.GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(assetId, fromIndex, recordsToBeFetched);
        }

        /// <summary>
        /// Gets the selected measurements for asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        public IList<ISelectedMeasurement> GetSelectedMeasurementsForAsset(string assetId)
        {
            // Adds the temperature unit read from the settings manager at this moment, so a
            // changed setting affects the next call without rebuilding the service.
            return _assetDataAccessLayer.GetSelectedMeasurementsForAsset(assetId, _settingsManager.SpecifiedTemparatureUnit);
        }

        /// <summary>
        /// Gets the Asset Severity By Asset Id
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        public IAssetSeverity GetAssetSeverityByAssetId(string assetId)
        {
            return _assetDataAccessLayer.GetAssetSeverityByAssetId(assetId);
        }

        /// <summary>
        /// Gets the Asset Test Points ids For given assetId
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        public IList<string> GetAssetTestPointIds(string assetId, int fromIndex, int recordsToBeFetched)
        {
            // Forwards to GetAssetTestPointsIds and returns ids only, with the same paging
            // arguments as the full test point query.
            return _assetDataAccessLayer.GetAssetTestPointsIds(assetId, fromIndex, recordsToBeFetched);
        }

        /// <summary>
        /// The thermal and EeVee checks differ only in which data-layer query they call.
        /// </summary>
        public bool IsAssetAssignedToThermalMeasurements(string assetId)
        {
            return _assetDataAccessLayer.IsAssetAssignedToThermalMeasurements(assetId);
        }
        public bool IsAssetAssignedToEeVeeMeasurements(string assetId)
        {
            return _assetDataAccessLayer.IsAssetAssignedToEeVeeMeasurements(assetId);
        }

        public IList<IAssetAnalysisCnxMeasurementGraphData> RetrieveAssetAnalysisGraphData(string assetId)
        {
            IFcServicesFactory svcFactory = this.GetServiceLocator().ResolveType<IFcServicesFactory>();
            ICnxMeasurementService cnxSvc = svcFactory.GetFcService<ICnxMeasurementService>();
            IList<IAssetAnalysisCnxMeasurementGraphData> graphData = _assetDataAccessLayer.RetrieveAssetAnalysisGraphData(assetId);
            // OrderBy sorts ascending by CapturedDate and is stable, so points captured at t3, t1,
            // t2 come back as t1, t2, t3, and equal dates keep the data layer's order. ToList
            // returns a new list. A null result from the data layer makes OrderBy throw
            // ArgumentNullException.
            return graphData.OrderBy(x => x.CapturedDate).ToList();
        }

        public int RetrieveMeasurementCount(string assetId)
        {
            // Nothing is cached here, so each call queries the data layer again.
            return _assetDataAccessLayer.RetrieveMeasurementCount(assetId);
        }

        public bool AddAssetGroup(IAssetContainer assetContainer)
        {
            // The whole container object goes to the data layer, and this method sets no fields on
            // it.
            return _assetDataAccessLayer.AddAssetGroup(assetContainer);
        }

        public string GetunGroupedContainerId(string orgId)
        {
            // Forwards to GetUngroupedContainerId.
            return _assetDataAccessLayer.GetUngroupedContainerId(orgId);
        }



        public bool RenameAssetGroup(string newName, string containerId)
        {
            // The new name comes first and the container id second. Both are strings, so swapped
            // arguments still compile.
            return _assetDataAccessLayer.RenameAssetGroup(newName, containerId);
        }

        public List<string> GetChildrenContainerIds(string parentContainerId)
        {
            return _assetDataAccessLayer.GetChildrenContainerIds(parentContainerId);
        }

        public List<string> GetAssetIdListForContainer(string containerId)
        {
            return _assetDataAccessLayer.GetAssetIdListForContainer(containerId);
        }

        public bool MarkDeletedForAssetIds(List<string> _assetIds)
        {
            // The same list instance is passed on, and an empty list goes through as is.
            return _assetDataAccessLayer.MarkDeletedForAssetIds(_assetIds);
        }

        public bool MarkDeletedForContainerIds(List<string> contIds)
        {
            // Forwards to MarkDeletedForAContainerIds.
            return _assetDataAccessLayer.MarkDeletedForAContainerIds(contIds);
        }

        public bool UpdateCurrentContainerParentId(string currentContainerId, string newParentContainerId)
        {
            // Only the parent link is updated. This method makes no ancestor check itself;
            // IsAncestorMovingtoDescended is a separate call.
            return _assetDataAccessLayer.UpdateCurrentContainerParentId(currentContainerId, newParentContainerId);
        }

        public string GetContainerNameBasedOnId(string containerId)
        {
            return _assetDataAccessLayer.GetContainerNameBasedOnId(containerId);
        }

        public List<string> GetAllParentIds(string containerId)
        {
            // Forwards to GetAllParentContainerIds.
            return _assetDataAccessLayer.GetAllParentContainerIds(containerId);
        }


        public LocalDataStatus GetDataStatusIdForContainer(string containerId, string orgId)
        {
            return _assetDataAccessLayer.GetDataStatusForContainer(containerId);
        }

        public bool UpdateAssetBasicInfoDetails(string name, string assetTypeId, string assetId, string assetSerialNumber)
        {
            // Four strings in the order name, type id, asset id, serial number. A mix-up still
            // compiles, so keep this order aligned with the data-layer call.
            return _assetDataAccessLayer.UpdateAssetBasicInfoDetails(name, assetTypeId, assetId, assetSerialNumber);
        }

        public bool IsTestPointAncestorMovingtoDescended(string sourceTestPointId, string destinationTestPointId)
        {
            // Source comes first and destination second. UpdateCurrentTestPointParentId below
            // makes no such check itself.
            return _assetDataAccessLayer.IsTestPointAncestorMovingtoDescended(sourceTestPointId, destinationTestPointId);
        }

        public bool UpdateCurrentTestPointParentId(string currentTestpointId, string newParentId)
        {
            return _assetDataAccessLayer.UpdateCurrentTestPointParentId(currentTestpointId, newParentId);
        }

        public string GetContainerIdForAsset(string assetId)
        {
            return _assetDataAccessLayer.GetContainerIdForAsset(assetId);
        }

        public bool RenameAsset(string name, string assetid)
        {
            // The name comes before the asset id, as in RenameAssetGroup.
            return _assetDataAccessLayer.RenameAsset(name, assetid);
        }

        public bool MarkAssetImageAsDefault(string compositeViewId, string assetId)
        {
            // The composite view id comes first and the asset id second.
            return _assetDataAccessLayer.MarkAssetImageAsDefault(compositeViewId, assetId);
        }

        public string GetAssetDescriptionByAssetId(string assetId)
        {
            return _assetDataAccessLayer.GetAssetDescriptionByAssetId(assetId);
        }

        public AssetType GetAssetTypeByAssetId(string assetId)
        {
            return _assetDataAccessLayer.GetAssetTypeByAssetId(assetId);
        }

        public bool IsAncestorMovingtoDescended(string sourceId, string destinationId)
        {
            // Source comes first and destination second. This is the container counterpart of the
            // test point check above.
            return _assetDataAccessLayer.IsAncestorMovingtoDescended(sourceId, destinationId);
        }

        public bool RemoveAssociatedMeasurements(List<string> assetIds)
        {
            return _assetDataAccessLayer.RemoveAssociatedMeasurements(assetIds);
        }

        public bool UpdateDbChangesOnAssetImageUpload(ICompositeView compositeView, string assetId)
        {
            // Image upload has separate Update and Add variants here, and the caller chooses which
            // one applies.
            return _assetDataAccessLayer.UpdateDbChangesOnAssetImageUpload(compositeView, assetId);
        }


        public bool AddDbChangesOnAssetImageUpload(ICompositeView compositeView, string assetId)
        {
            return _assetDataAccessLayer.AddDbChangesOnAssetImageUpload(compositeView, assetId);
        }


        public bool UpdateDbChangesOnAssetImageRename(string path, string compositeId, string assetId)
        {
            // Takes the new path together with both the composite view id and the asset id.
            return _assetDataAccessLayer.UpdateDbChangesOnAssetImageRename(path, compositeId, assetId);
        }

        public IAsset GetSelectedAssetDetails(string assetId)
        {
            return _assetDataAccessLayer.GetSelectedAssetDetails(assetId);
        }

        public bool UpdateSelectedAssetsContainerId(List<string> selectedAssets, string newContainerId)
        {
            // The same selected-asset list goes to the data layer along with the target container
            // id.
            return _assetDataAccessLayer.UpdateSelectedAssetsContainerId(selectedAssets, newContainerId);
        }


        public bool DeleteSelectedAssetsContainerId(List<string> selectedAssets)
        {
            return _assetDataAccessLayer.DeleteSelectedAssetsContainerId(selectedAssets);
        }

        /// <summary>
        /// Get Total Assets Count
        /// </summary>
        /// <param name="containerId">container identifier</param>
        /// <param name="filterProperties">filter Properties</param>
        /// <returns>total assets count</returns>
        public int GetTotalAssetsCount(string containerId, List<ModelEntities.VirtualizationFramework.Default.FrameworkVmAssetFilterProperties> filterProperties)
        {
            // The filter list is passed as given, and counting and filtering happen in the data
            // layer.
            return _assetDataAccessLayer.GetTotalAssetsCount(containerId, filterProperties);
        }

        /// <summary>
        /// Updates the db changes for updated asset detail in manual view.
        /// </summary>
        /// <param name="severity">The Asset Severity.</param>
        public bool UpdateDbChangesonAssetStatusUpdate(ModelEntities.Assets.Defualt.AssetSeverity severity)
        {
            // Takes the concrete AssetSeverity type, unlike UpdateDbOnNewAssetCreation below,
            // which takes IAssetSeverity.
            return _assetDataAccessLayer.UpdateDbChangesonAssetStatusUpdate(severity);
        }
        public bool UpdateDbOnNewAssetCreation(IAsset asset, IAssetSeverity severity)
        {
            return _assetDataAccessLayer.UpdateDbOnNewAssetCreation(asset, severity);
        }

        public void CreateAsset(IAsset data)
        {
            // The only write here that returns nothing, so callers get no success flag for asset
            // creation.
            _assetDataAccessLayer.CreateAsset(data);
        }

        public bool UpdateDbChangesOnAssetImageDelete(string compositeViewId, string assetId)
        {
            return _assetDataAccessLayer.UpdateDbChangesOnAssetImageDelete(compositeViewId, assetId);
        }


        public bool UpdateDbOnDeleteAssets(List<string> childAssetIds)
        {
            // The child id list is forwarded as the same instance.
            return _assetDataAccessLayer.UpdateDbOnDeleteAssets(childAssetIds);
        }


        public int GetTotalAssetCountOfGivenContainer(string containerId)
        {
            // Uses a different data-layer query than GetTotalAssetCount at the end of this class.
            return _assetDataAccessLayer.GetTotalAssetCountOfGivenContainer(containerId);
        }


        public List<string> GetChildAssetIds(string assetId)
        {
            return _assetDataAccessLayer.GetChildAssetIds(assetId);
        }


        public List<string> GetAssetIdListWithoutTestPointsForContainer(string containerId, List<ModelEntities.VirtualizationFramework.Default.FrameworkVmAssetFilterProperties> filterProperties)
        {
            // Takes the same filter list type as GetTotalAssetsCount.
            return _assetDataAccessLayer.GetAssetIdListWithoutTestPointsForContainer(containerId, filterProperties);
        }


        public string GetParentContainerIdForGivenContainer(string containerId)
        {
            return _assetDataAccessLayer.GetParentContainerIdForGivenContainer(containerId);
        }


        public string GetParentAssetIdForGivenAsset(string assetId)
        {
            return _assetDataAccessLayer.GetParentAssetIdForGivenAsset(assetId);
        }

        /// <summary>
        /// Get AssetDetails Based On SerialNumber OrOtherId
        /// </summary>
        /// <param name="orgId">The OrganizationId</param>
        /// <param name="serialNumber">The AssetSerialNumber</param>
        /// <returns>The AssetId and AssetName</returns>
        public Tuple<string, string> GetAssetDetailsBasedOnSerialNumber(string orgId, string serialNumber)
        {
            return _assetDataAccessLayer.GetAssetDetailsBasedOnSerialNumber(orgId, serialNumber);
        }


        public bool CreateAssetTag(List<IAssetTagDetail> assetTagDetailList, string orgId, bool syncOnDemand)
        {
            // The tag list, org id and syncOnDemand flag all go to the data layer unchanged.
            return _assetDataAccessLayer.CreateAssetTag(assetTagDetailList, orgId, syncOnDemand);
        }
        
        /// <summary>
        /// Gets asset images count present in db
        /// </summary>
        /// <param name="assetId">assetId</param>
        /// <returns>count of asset images</returns>
        public int GetAssetImagesCount(string assetId)
        {
            return _assetDataAccessLayer.GetAssetImagesCount(assetId);
        }

        /// <summary>
        /// Retrieves the asset ids and root ids for the given container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>AssetIds and RootIds</returns>
        public Dictionary<string, string> RetrieveAssetIdAndRootIdListForContainer(string containerId)
        {
            // Returns the data layer's dictionary instance without copying or filtering it.
            return _assetDataAccessLayer.RetrieveAssetIdAndRootIdListForContainer(containerId);
        }

        public IAssetMixPanelData GetAssetMixPanelData(string assetId)
        {
            // Returns the data layer's analytics data model for one asset unchanged.
            return _assetDataAccessLayer.GetAssetMixPanelData(assetId);
        }

        /// <summary>
        /// Gets total asset count of given container.
        /// </summary>
        /// <param name="containerId">containerId</param>
        /// <returns>asset count</returns>
        public int GetTotalAssetCount(string containerId)
        {
            // Forwards to GetTotalAssetCount, which is distinct from
            // GetTotalAssetCountOfGivenContainer above.
            return _assetDataAccessLayer.GetTotalAssetCount(containerId);
        }
    }
}
