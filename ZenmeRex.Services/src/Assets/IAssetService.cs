using System;
using System.Collections.Generic;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;

namespace ZenmeRex.Services.Assets
{
    public interface IAssetService
    {
        /// <summary>
        /// Marks  the current Asset Container As Deleted
        /// </summary>
        /// <param name="containerId">containerId of selectedContainer</param>
        /// <param name="lastLocallyModified">lastLocallyModified</param>
        /// <returns></returns>
        bool MarkAssetContainerAsDeleted(string containerId, string lastLocallyModified);

        /// <summary>
        /// Updates the current Asset Container
        /// </summary>
        /// <param name="containerId">containerId of the selected container</param>
        /// <param name="containerName">container name</param>
        /// <param name="dataStatus">Modified status</param>
        bool UpdateCurrentAssetContainer(string containerId, string containerName, LocalDataStatus dataStatus);

        /// <summary>
        /// Moves the Current Asset Container
        /// </summary>
        /// <param name="containerId">container Id</param>
        /// <param name="parentContainerId">Id of Parent Container</param>
        /// <param name="dataStatus">local data modified status</param>
        /// <param name="containerIds">container id list</param>
        bool MoveCurrentAssetContainer(string containerId, string parentContainerId, LocalDataStatus dataStatus, List<string> containerIds);

        /// <summary>
        /// Gets the Asset By MeasurementDetail Id
        /// </summary>
        /// <returns>The Asset</returns>
        /// <param name="measurementDetailId">MeasurementDetail Id</param>
        IAssetDisplayModel GetAssetByMeasurementDetailId(string measurementDetailId, MeasurementTypeVariants measurementTypeVariants);

        /// <summary>
        /// Gets Asset If it is modified since
        /// </summary>
        /// <param name="containerID">ContainerID</param>
        DateTime GetAssetIfModifiedSince(string containerID);

        /// <summary>
        /// GetAssetsByContainerId
        /// </summary>
        /// <param name="containerId"></param>
        /// <returns></returns>
        IList<IAsset> GetAssetsByContainerId(string containerId);

        /// <summary>
        /// Get the collection of asset containers based on Organization Id
        /// </summary>
        /// <param name="orgID">Organization ID</param>
        /// <param name="fromIndex">From which record to be fetched</param>
        /// <returns>Returns the list of asset containers</returns>
        IList<IAssetContainer> GetAssetContainerOnOrgIdBasedOnObjectStatusId(string orgID, int fromIndex, int recordsToBeFetched);

        /// <summary>
        /// Method to Get Asset Image Path
        /// </summary>
        /// <param name="defaultCompositeID"></param>
        /// <returns></returns>
        string GetAssetImagePath(string defaultCompositeID);

        /// <summary>
        /// to get containerPath asc
        /// </summary>
        /// <param name="containerId"></param>
        /// <returns></returns>
        List<string> GetContainerPathById(string containerId);

        /// <summary>
        /// updates the ClientServiceChanel value
        /// </summary>
        /// <returns>bool</returns>
        bool UpdateClientServiceChanel(string organizationId, string containerID, string opType, int responseNeeded);

        /// <summary>
        /// updates the AssetIfModifiedSince value
        /// </summary>
        /// <returns></returns>
        bool UpdateAssetIfModifiedSince(string assetContainerId, DateTime modifiedDate);

        /// <summary>
        /// represents ClientServiceChanel to Bubble structured data
        /// </summary>
        IClientServiceChanel ReadClientServiceChanelValue(string orgId);

        /// <summary>
        /// represents AssetFeed to Bubble structured data
        /// </summary>
        IList<IAssetFeed> ReadAssetFeed(string assetId);

        /// <summary>
        /// Get the collection of assets based on AssetId and organizationId Asset
        /// </summary>
        /// <param name="assetId">assetId</param>
        /// <param name="fromIndex">From which record to be fetched</param>
        /// <returns>Returns the list of asset</returns>
        IList<IAsset> GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(string assetId, int fromIndex, int recordsToBeFetched);

        /// <summary>
        /// Gets the selected measurements for asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>List of measurements</returns>
        IList<ISelectedMeasurement> GetSelectedMeasurementsForAsset(string assetId);

        /// <summary>
        /// Gets the asset severity by asset identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>returns asset severity properties</returns>
        IAssetSeverity GetAssetSeverityByAssetId(string assetId);

        /// <summary>
        /// Get the test point ids of the given asset
        /// </summary>
        /// <returns>List of test point ids.</returns>
        IList<string> GetAssetTestPointIds(string assetId, int fromIndex, int recordsToBeFetched);

        /// <summary>
        /// Checks Whether Selected Asset Has Been Assigned To Thermal Measurements
        /// </summary>
        /// <param name="assetId"></param>
        /// <returns></returns>
        bool IsAssetAssignedToThermalMeasurements(string assetId);

        /// <summary>
        /// Checks Whether Selected Asset Has Been Assigned To EeVee Measurements
        /// </summary>
        /// <param name="assetId"></param>
        /// <returns></returns>
        bool IsAssetAssignedToEeVeeMeasurements(string assetId);

        /// <summary>
        /// This method used to get trend data for asset analysis window
        /// </summary>
        /// <returns>data to asset analysis window</returns>
        IList<IAssetAnalysisCnxMeasurementGraphData> RetrieveAssetAnalysisGraphData(string assetId);

        /// <summary>
        /// Gets Measurement Count by Asset Id and OrgId
        /// </summary>
        /// <param name="assetId"></param>
        /// <returns></returns>
        int RetrieveMeasurementCount(string assetId);

        /// <summary>
        /// Method to Add Asset Group
        /// </summary>
        /// <param name="assetContainer"></param>
        /// <returns></returns>
        bool AddAssetGroup(IAssetContainer assetContainer);

        /// <summary>
        /// Get the containerId based on OrgId
        /// </summary>
        /// <returns></returns>
        string GetunGroupedContainerId(string orgId);

        /// <summary>
        /// Method to Rename Asset Group
        /// </summary>
        /// <param name="newName"></param>
        /// <param name="containerId"></param>
        /// <returns></returns>
        bool RenameAssetGroup(string newName, string containerId);

        /// <summary>
        /// Method to Get Children Container Ids
        /// </summary>
        /// <returns>The Asset</returns>
        /// <param name="parentContainerId">Parent Container ID for Looking</param>
        List<string> GetChildrenContainerIds(string parentContainerId);

        /// <summary>
        /// Method to Get Asset IdList For Container
        /// </summary>
        /// <returns>The AssetId List</returns>
        /// <param name="containerId">ContainerId for getting IdList</param>
        List<string> GetAssetIdListForContainer(string containerId);

        /// <summary>
        /// Method to Mark Deleted for Asset Ids
        /// </summary>
        /// <string>return true/false</string>
        /// <param name="_assetIds">List of Asset Id</param>
        bool MarkDeletedForAssetIds(List<string> _assetIds);

        /// <summary>
        /// Method to MarkDeletedFor Container Ids
        /// </summary>
        /// <param name="contIds">AssetContainer Id List</param>
        bool MarkDeletedForContainerIds(List<string> contIds);

        /// <summary>
        /// Updated the current container Parent id to the New Parent Id
        /// </summary>
        /// <param name="currentContainerId">The current container that is being moved</param>
        /// <param name="newParentContainerId">The New Parent Container Id</param>
        /// <returns>Returns True if successful Move</returns>
        bool UpdateCurrentContainerParentId(string currentContainerId, string newParentContainerId);

        /// <summary>
        /// Get the Name of Container Using a Container Id
        /// </summary>
        /// <param name="containerId">Container Id</param>
        /// <returns>The container Name</returns>
        string GetContainerNameBasedOnId(string containerId);

        /// <summary>
        /// Method to Get All Parent Ids
        /// </summary>
        /// <returns>The List of Parent Container Ids</returns>
        /// <param name="containerId">ContainerID for looking</param>
        List<string> GetAllParentIds(string containerId);

        /// <summary>
        /// Gets the data status of the given container
        /// </summary>
        /// <returns>The local data status of the container</returns>
        /// <param name="containerId">Container identifier</param>
        /// <param name="orgId">Organization identifier</param>
        LocalDataStatus GetDataStatusIdForContainer(string containerId, string orgId);

        /// <summary>
        /// Updates the asset Basic info details.
        /// </summary>
        /// <returns></returns>
        /// <param name="name">Name of the asset</param>
        /// <param name="assetTypeId">Asset type identifier.</param>
        /// <param name="assetId">Asset identifier.</param>
        /// <param name="assetSerialNumber">Serial Number of Asset identifier.</param>
        bool UpdateAssetBasicInfoDetails(string name, string assetTypeId, string assetId, string assetSerialNumber);

        /// <summary>
        /// to find descended is not ancestor
        /// </summary>
        /// <param name="sourceTestPointId"></param>
        /// <param name="destinationTestPointId"></param>
        /// <returns></returns>
        bool IsTestPointAncestorMovingtoDescended(string sourceTestPointId, string destinationTestPointId);

        /// <summary>
        /// Updated the current test point parent id to the New Parent Id
        /// </summary>
        /// <param name="currentTestpointId">The current test point that is being moved</param>
        /// <param name="newParentId">The New Parent Id</param>
        /// <returns>Returns True if successful Move</returns>
        bool UpdateCurrentTestPointParentId(string currentTestpointId, string newParentId);

        /// <summary>
        /// Get the CurrentContainer Id for the given asset
        /// </summary>
        /// <param name="assetId">Asset Id</param>
        /// <returns>Returns the Container Id</returns>
        string GetContainerIdForAsset(string assetId);

        /// <summary>
        /// Rename an Asset
        /// </summary>
        /// <param name="name">new Asset Name</param>
        /// <param name="assetid">Asset Id of the asset to be Changed</param>
        /// <returns></returns>
        bool RenameAsset(string name, string assetid);

        /// <summary>
        /// Marks the asset image as default.
        /// </summary>
        /// <returns><c>true</c>, if asset image as default was marked, <c>false</c> otherwise.</returns>
        /// <param name="compositeViewId">Composite view identifier.</param>
        /// <param name="assetId">Asset identifier.</param>
        bool MarkAssetImageAsDefault(string compositeViewId, string assetId);

        /// <summary>
        /// Gets the asset description by asset identifier.
        /// </summary>
        /// <returns>The asset description by asset identifier.</returns>
        /// <param name="assetId">Asset identifier.</param>
        string GetAssetDescriptionByAssetId(string assetId);

        /// <summary>
        /// Gets the type of the asset by asset identifier.
        /// </summary>
        /// <returns>The asset type by asset identifier.</returns>
        /// <param name="assetId">Asset identifier.</param>
        AssetType GetAssetTypeByAssetId(string assetId);

        /// <summary>
        /// to find if descended is not ancestor
        /// </summary>
        /// <returns>true or false based on source and destination differnece</returns>
        /// <param name="sourceId">source id.</param>
        /// <param name="destinationId">destination id.</param>
        bool IsAncestorMovingtoDescended(string sourceId, string destinationId);

        /// <summary>
        /// removes AssociatedMeasurements
        /// </summary>
        bool RemoveAssociatedMeasurements(List<string> assetIds);

        /// <summary>
        /// Updates the database changes on asset image upload.
        /// </summary>
        /// <returns><c>true</c>, if database changes on asset image upload was updated.<c>false</c> otherwise.</returns>
        /// <param name="compositeView">Composite view.</param>
        bool UpdateDbChangesOnAssetImageUpload(ICompositeView compositeView, string assetId);

        /// <summary>
        /// updates the selected assets container id
        /// </summary>
        /// <param name="selectedAssets">selected asset list</param>
        /// <param name="newContainerId">new container id</param>
        bool UpdateSelectedAssetsContainerId(List<string> selectedAssets, string newContainerId);

        /// <summary>
        /// Deletes the selected assets container id
        /// </summary>
        /// <param name="selectedAssets">selected asset list</param>
        bool DeleteSelectedAssetsContainerId(List<string> selectedAssets);

        /// <summary>
        /// Gets Total  assets count for a Given container
        /// </summary>
        /// <param name="containerId">The container Identifier.</param>
        /// <returns>returns total asset count</returns>
        int GetTotalAssetsCount(string containerId, List<FrameworkVmAssetFilterProperties> filterProperties);

        /// <summary>
        /// Method to Update DB Changes on Asset Image Rename
        /// </summary>
        /// <param name="path"></param>
        /// <param name="compositeId"></param>
        /// <param name="assetId"></param>
        bool UpdateDbChangesOnAssetImageRename(string path, string compositeId, string assetId);

        /// <summary>
        /// Updates the database changes on asset image delete.
        /// </summary>
        /// <returns><c>true</c>, if database changes on asset image Deleted was updated.<c>false</c> otherwise.</returns>
        /// <param name="compositeViewId">Composite view identifier.</param>
        bool UpdateDbChangesOnAssetImageDelete(string compositeViewId, string assetId);

        /// <summary>
        /// updation in database as part of asset status update
        /// </summary>
        /// <param name="severity">severity object</param>
        /// <returns>status of updation</returns>
        bool UpdateDbChangesonAssetStatusUpdate(AssetSeverity severity);

        /// <summary>
        /// Updates the db changes on new Asset creation.
        /// </summary>
        /// <returns><c>true</c>, if database changes on new Asset Created.<c>false</c> otherwise.</returns>
        /// <param name="asset">Asset</param>
        /// <param name="severity">Severity</param>
        bool UpdateDbOnNewAssetCreation(IAsset asset, IAssetSeverity severity);

        /// <summary>
        /// Updates db changes on asset deletion
        /// </summary>
        /// <param name="childAssetIds">asset Ids of asset and its children</param>
        /// <returns>true if succeded</returns>
        bool UpdateDbOnDeleteAssets(List<string> childAssetIds);

        /// <summary>
        /// Gets total asset count for a container
        /// </summary>
        /// <param name="containerId">container Id</param>
        /// <returns>Total Count of asset in a container</returns>
        int GetTotalAssetCountOfGivenContainer(string containerId);

        /// <summary>
        /// Gets the details of the selected asset based on the asset Id
        /// </summary>
        /// <param name="assetId">asset Id</param>
        /// <returns>the selected asset detail</returns>
        IAsset GetSelectedAssetDetails(string assetId);

        /// <summary>
        /// creates asset in DB
        /// </summary>
        /// <param name="data">Asset</param>
        void CreateAsset(IAsset data);

        /// <summary>
        /// Gets the child asset ids for the given asset id
        /// </summary>
        /// <param name="assetId">asset Id</param>
        /// <returns>all associated asset Ids</returns>
        List<string> GetChildAssetIds(string assetId);

        /// <summary>
        /// Gets the asset id list without test points for container.
        /// </summary>
        /// <returns>The asset id list without test points for container.</returns>
        /// <param name="containerId">Container identifier.</param>
        List<string> GetAssetIdListWithoutTestPointsForContainer(string containerId, List<FrameworkVmAssetFilterProperties> filterProperties);

        /// <summary>
        /// Gets the parent container id for given container id
        /// </summary>
        /// <returns></returns>
        /// <param name="containerId">Container id</param>
        string GetParentContainerIdForGivenContainer(string containerId);

        /// <summary>
        /// Gets the parent asset id for given asset id
        /// </summary>
        /// <returns></returns>
        /// <param name="assetId">Asset id</param>
        string GetParentAssetIdForGivenAsset(string assetId);

        /// <summary>
        /// Gets the asset details based on serial number.
        /// </summary>
        /// <returns>The asset detailsbased on serial number.</returns>
        /// <param name="orgId">Org identifier.</param>
        /// <param name="serialNumber">Serial number.</param>
        Tuple<string,string> GetAssetDetailsBasedOnSerialNumber(string orgId, string serialNumber);

        /// <summary>
        /// Creates the tag asset.
        /// </summary>
        /// <returns><c>true</c>, if tag asset was created, <c>false</c> otherwise.</returns>
        /// <param name="assetTagDetailList">Asset tag detail list.</param>
        bool CreateAssetTag(List<IAssetTagDetail> assetTagDetailList, string orgId,bool syncOnDemand);

        /// <summary>
        /// db update for  AddDbChangesOnAssetImageUpload
        /// </summary>
        /// <returns><c>true</c>, if database changes on asset image upload was updated.<c>false</c> otherwise.</returns>
        /// <param name="compositeView">Composite view.</param>
        bool AddDbChangesOnAssetImageUpload(ICompositeView compositeView, string assetId);

        /// <summary>
        /// Gets the assets images count, only for ancestor assets
        /// </summary>
        /// <returns>The assets images count.</returns>
        /// <param name="assetId">Asset identifier.</param>
        int GetAssetImagesCount(string assetId);

        /// <summary>
        /// Method to retrieve Derived Asset Id and its RootId List from AssetContainer
        /// </summary>
        /// <param name="containerId"></param>
        /// <returns></returns>
        Dictionary<string, string> RetrieveAssetIdAndRootIdListForContainer(string containerId);

        /// <summary>
        /// Get asset mix panel data
        /// </summary>
        /// <param name="assetId">assetId</param>
        /// <returns></returns>
        IAssetMixPanelData GetAssetMixPanelData(string assetId);

        /// <summary>
        /// Gets the total asset count.
        /// </summary>
        /// <returns>The total asset count.</returns>
        /// <param name="containerId">Assetcontainer ids.</param>
        int GetTotalAssetCount(string containerId);
    }
}
