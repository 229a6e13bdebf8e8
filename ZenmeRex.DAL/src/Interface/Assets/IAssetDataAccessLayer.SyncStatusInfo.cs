using System;
using System.Collections.Generic;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
using ZenmeRex.Utils;

namespace ZenmeRex.DAL.Interface.Assets
{
    // An older copy of IAssetDataAccessLayer (IAssetDataAccessLayer.cs is the fuller one, which
    // also holds GetUpdatedAssetListOffset); kept out of the build. IAssetSyncStatusInfoDal below is built.
#if OLDER_ASSET_DAL_INTERFACE
    /// <summary>
    /// IAssetDataAccessLayer
    /// </summary>
    public interface IAssetDataAccessLayer
    {
        #region AssetContainer

        /// <summary>
        /// Creates the asset container.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <returns>Returns true if asset container created,Otherwise false.</returns>
        bool CreateAssetContainer(IAssetContainer container);

        /// <summary>
        /// Updates the asset container.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <returns>Returns true if asset container updated,Otherise false.</returns>
        bool UpdateAssetContainer(IAssetContainer container);

        /// <summary>
        /// Determines whether [is asset container available] [the specified containeri d].
        /// </summary>
        /// <param name="containeriD">The containeri d.</param>
        /// <returns><c>true</c> if [is asset container available] [the specified containeri d]; otherwise, <c>false</c>.</returns>
        bool IsAssetContainerAvailable(string containeriD);

        #endregion

        #region Root Container Organization Information
        /// <summary>
        /// Gets the asset root container organization informatio.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>Returns root container organization information.</returns>
        IAssetRootContainerOrganizationInformation GetAssetRootContainerOrganizationInformatio(string orgID);

        /// <summary>
        /// Creates the asset root container organization information.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>Returns true if asset root container organization information created,Otherwise false.</returns>
        bool CreateAssetRootContainerOrganizationInformation(IAssetRootContainerOrganizationInformation data);
        
        /// <summary>
        /// Updates the asset root container organization information.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>Returns true if asset root container organization information updated,Otherise false.</returns>
        bool UpdateAssetRootContainerOrganizationInformation(IAssetRootContainerOrganizationInformation data);

        /// <summary>
        /// Gets the updated asset conatiner offset.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>Returns true if asset updated asset container offset is there,Otherwis false.</returns>
        bool GetUpdatedAssetConatinerOffset(string orgID, out int offset);
       
        /// <summary>
        /// Gets the asset container on org identifier based on object status identifier.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="fromIndex">From index.</param>
        /// <param name="recordsToBeFetched">The records t be fetched.</param>
        /// <returns>Returns the list of asset container based on org id and object status from limited index to the limited records.</returns>
        IList<IAssetContainer> GetAssetContainerOnOrgIdBasedOnObjectStatusId(string orgID, int fromIndex, int recordsToBeFetched);
       
        #endregion

        /// <summary>
        /// Deletes the asset container by identifier.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="lastLocallyModified">The last locally modified time.</param>
        /// <returns>Returns the truew if asset container id removed,Otherwise false.</returns>
        bool DeleteAssetContainerById(string containerId, string lastLocallyModified);

        /// <summary>
        /// Updates the current asset container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="containerName">Name of the container.</param>
        /// <param name="dataStatus">The local datastatus</param>
        /// <returns>Return true if asset container updated,Otherwise false.</returns>
        bool UpdateCurrentAssetContainer(string containerId, string containerName, LocalDataStatus dataStatus);

        /// <summary>
        /// Moves the current asset container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="parentContainerId">The parent container identifier.</param>
        /// <param name="dataStatus">The local datastatus</param>
        /// <param name="containerIds">The list of all descendants container ids</param>
        /// <returns>Return true if current asset container moved,Otherwise false.</returns>
        bool MoveCurrentAssetContainer(string containerId, string parentContainerId, LocalDataStatus dataStatus, List<string> containerIds);

        /// <summary>
        /// Determines whether [is given asset available] [the specified asset identifier].
        /// </summary>
        /// <param name="assetID">The asset identifier.</param>
        /// <returns>Returns true if given asset is available,otherwise false.</returns>
        bool IsGivenAssetAvailable(string assetID);

        /// <summary>
        /// Creates the asset.
        /// </summary>
        /// <param name="asset">The asset.</param>
        /// <returns>Returns true if asset created,Otherwise false.</returns>
        bool CreateAsset(IAsset asset);

        /// <summary>
        /// Updates the asset table.
        /// </summary>
        /// <param name="asset">The asset.</param>
        /// <returns>Returns true if asset updated,Otherwise false.</returns>
        bool UpdateAssetTable(IAsset asset);

        /// <summary>
        /// Gets the composite object.
        /// </summary>
        /// <param name="compositeViewID">The composite view identifier.</param>
        /// <returns>Return the composite object based on the composite id.</returns>
        ICompositeView GetCompositeObject(string compositeViewID);

        /// <summary>
        /// Gets the asset if modified since.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <returns>Return the time if given asset Modified Since,Otherwise false.</returns>
        System.DateTime GetAssetIfModifiedSince(string containerID);

        /// <summary>
        /// Gets the asset downloaded count.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <returns>Returns the asset downloaded count.</returns>
        int GetAssetDownloadedCount(string containerID);

        /// <summary>
        /// Gets the total asset count.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <returns>Returns the total count of given asset.</returns>
        int GetTotalAssetCount(string containerID);

        /// <summary>
        /// Updates the asset downloaded count.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <param name="downloadedCount">The downloaded count.</param>
        /// <returns>Returns true if asset downloaded count is updated,Otherwise false.</returns>
        bool UpdateAssetDownloadedCount(string containerID, int downloadedCount);

        /// <summary>
        /// Updates the total asset count.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <param name="totalaAssetCount">The totala asset count.</param>
        /// <returns>Returns true if asset total asset count is updated,Otherwise false.</returns>
        bool UpdateTotalAssetCount(string containerID, int totalaAssetCount);

        /// <summary>
        /// Updates the asset if modified since.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <param name="ifModifiedSince">If modified since.</param>
        /// <returns>Returns true if asset time is updated from modified since time.</returns>
        bool UpdateAssetIfModifiedSince(string containerID, System.DateTime ifModifiedSince);

        /// <summary>
        /// Gets the assets by container identifier.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Returns the list of asset based on container id.</returns>
        IList<IAsset> GetAssetsByContainerId(string containerId);

        /// <summary>
        /// Retrieve data based on the class implementation
        /// </summary>
        /// <typeparam name="T">The type of the records.</typeparam>
        /// <param name="model">The model.</param>
        /// <param name="recordsFrom">The first record.</param>
        /// <param name="noOfRecords">The number of records.</param>
        IList<T> GetAssetList<T>(IBaseVirtualizationFrameworkModelEntity model, int recordsFrom, int noOfRecords) where T : class;

        /// <summary>
        /// Gets the asset default images.
        /// </summary>
        /// <param name="defaultCompositeID">The default composite identifier.</param>
        /// <returns>Returns the asset image path.</returns>
        string GetAssetImagePath(string defaultCompositeID);

        /// <summary>
        /// Gets the container hierarchy.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Returns the container Id and current and ancestors Ids.</returns>
        List<string> GetContainerPathById(string containerId);

        /// <summary>
        /// Gets the asset by measurement detail identifier.
        /// </summary>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <param name="measurementTypeVariants">The measurement type variants.</param>
        /// <returns>Returns the asset list based on measurement detail Id.</returns>
        IAssetDisplayModel GetAssetByMeasurementDetailId(string measurementDetailId, MeasurementTypeVariants measurementTypeVariants);

        /// <summary>
        /// Updates the client service chanel.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="ID">The identifier.</param>
        /// <param name="operationType">Type of the operation.</param>
        /// <param name="responseNeedFromService">The response need from service.</param>
        /// <returns>Returns true if updated otherwise false</returns>
        bool UpdateClientServiceChanel(string orgID, string ID, string operationType, int responseNeedFromService);
        
        /// <summary>
        /// Reads the client service chanel.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>Returns the IClientServiceChanel isntance</returns>
        IClientServiceChanel ReadClientServiceChanel(string orgID);
        
        /// <summary>
        /// Gets the asset assigned severity status information.
        /// </summary>
        /// <param name="assetID">The asset identifier.</param>
        /// <returns>Returns the Assets serverity informaion in terms of in IAssetSeverity isntance.</returns>
        IAssetSeverity GetAssetSeverityByAssetId(string assetID);

        /// <summary>
        /// Creates the asset feed.
        /// </summary>
        /// <param name="assetFeed">The asset feed.</param>
        /// <returns>Returns true if updated otherwise false </returns>
        bool CreateAssetFeed(IAssetFeed assetFeed);

        /// <summary>
        /// Reads the asset feed.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns the IList of IAssetFeed instance.</returns>
        IList<IAssetFeed> ReadAssetFeed(string assetId);

        /// <summary>
        /// Creates the asset feed change.
        /// </summary>
        /// <param name="assetFeedChange">The asset feed change.</param>
        /// <returns>Returns true if updated otherwise false </returns>
        bool CreateAssetFeedChange(IAssetFeedChange assetFeedChange);

        /// <summary>
        /// Gets the asset test points on asset identifier organization identifier based on object status identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="fromIndex">From index.</param>
        /// <param name="recordsToBeFetched">The records t be fetched.</param>
        /// <returns>Returns the IList of IAsset based on asset Id,from the index upto records,is within the same record.</returns>
        IList<IAsset> GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(string assetId, int fromIndex, int recordsToBeFetched);

        /// <summary>
        /// Gets the selected measurements for asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="temparatureUnit">The temperature unit.</param>
        /// <returns>Returns the IList of ISelectedMeasurement based on assetid.</returns>
        IList<ISelectedMeasurement> GetSelectedMeasurementsForAsset(string assetId, TemparatureUnit temparatureUnit);

        /// <summary>
        /// Gets the asset test points ids.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="fromIndex">From index.</param>
        /// <param name="recordsToBeFetched">The records t be fetched.</param>
        /// <returns>Returns the IList of Assets from index to records based on asset id.</returns>
        IList<string> GetAssetTestPointsIds(string assetId, int fromIndex, int recordsToBeFetched);

        /// <summary>
        /// Determines whether [is asset assigned to thermal measurements] [the specified asset identifier].
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns true if asset is assigned to thermal measurements,Otherwise false.</returns>
        bool IsAssetAssignedToThermalMeasurements(string assetId);

        /// <summary>
        /// Determines whether [is asset assigned to thermal measurements] [the specified asset identifier].
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns true if asset is assigned to thermal measurements,Otherwise false.</returns>
        bool IsAssetAssignedToEeVeeMeasurements(string assetId);

        /// <summary>
        /// Retrieves the asset analysis graph data.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns the object of IList for IAssetAnalysisCnxMeasurementGraphData.</returns>
        IList<IAssetAnalysisCnxMeasurementGraphData> RetrieveAssetAnalysisGraphData(string assetId);

        /// <summary>
        /// Returns how many measurements are linked to the given asset. It is declared without
        /// documentation, so the shown contract fixes only that it takes an asset id and gives an
        /// integer count. Callers should treat the count as the number of stored measurement rows
        /// tied to that asset id, not to its test points or children, unless the implementation
        /// says otherwise.
        /// </summary>
        int RetrieveMeasurementCount(string assetId);
        #region Asset operations

        /// <summary>
        /// To  create new asset group
        /// </summary>
        /// <param name="assetContainer">details of new asset group</param>
        /// <returns> True if new asset group find otherwise false and false the new asset group not created </returns>
        bool AddAssetGroup(IAssetContainer assetContainer);

        /// <summary>
        /// To get unGrouped container id
        /// </summary>
        /// <param name="orgId">user organizationId</param>
        /// <returns>unGrouped container id</returns>
        string GetUngroupedContainerId(string orgId);

        /// <summary>
        /// rename the asset in mobile
        /// </summary>
        /// <param name="newName">New Name of the Asset Group</param>
        /// <param name="containerId">Container Id of the  Asset Group</param>
        /// <returns>if true then successfully renamed, if false then renaming is unsuccessfull</returns>
        bool RenameAssetGroup(string newName, string containerId);

        /// <summary>
        /// <para>
        /// Get child container id of the parent container id
        /// </para>
        /// </summary>
        /// <param name="parentContainerId">parent container id</param>
        /// <returns>parent child list</returns>
        List<string> GetChildrenContainerIds(string parentContainerId);

        /// <summary>
        /// Get the asset id list of the containers
        /// </summary>
        /// <param name="containerId">Container id </param>
        /// <returns>Returns asset id </returns>
        List<string> GetAssetIdListForContainer(string containerId);

        /// <summary>
        /// delete the assets
        /// </summary>
        /// <param name="_assetIds">list of asset ids need to be deleted</param>
        /// <returns>if true list of assets are deleted successfully if false deletion not happened</returns>
        bool MarkDeletedForAssetIds(List<string> _assetIds);

        /// <summary>
        /// Mark the container as deleted
        /// </summary>
        /// <param name="contIds">container ids need to be deleted</param>
        /// <returns>if true container is deleted successfully else if false container is not deleted</returns>
        bool MarkDeletedForAContainerIds(List<string> contIds);

        /// <summary>
        ///  Update current container parentId
        /// </summary>
        /// <param name="currentContainerId">current container id</param>
        /// <param name="newParentContainerId">parent container Id</param>
        /// <returns>if true container moved successfuly else if false container not moved </returns>
        bool UpdateCurrentContainerParentId(string currentContainerId, string newParentContainerId);

        /// <summary>
        /// Get container name based on id
        /// </summary>
        /// <param name="containerId">container id</param>
        /// <returns>container name </returns>
        string GetContainerNameBasedOnId(string containerId);

        /// <summary>
        /// Retrieves the asset containers on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>list of asset containers</returns>
        IList<IAssetContainer> FetchAssetContainersOnDataStatus(ZenmeRex.ModelEntities.LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// Gets the assets based on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>Returns  the list of assets based on data status</returns>
        IList<IAsset> FetchAssetsOnDataStatus(ZenmeRex.ModelEntities.LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// Updates the asset container data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="containerId">The container id.</param>
        /// <returns>Returns true if data status updated for asset container,Otherwise false</returns>
        bool UpdateAssetContainerDataStatus(ZenmeRex.ModelEntities.LocalDataStatus dataStatus, string containerId);

        /// <summary>
        /// Gets the data status for container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Returns the local data status of container</returns>
        LocalDataStatus GetDataStatusForContainer(string containerId);

        /// <summary>
        /// Gets the data status for asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns the local data status instance</returns>
        LocalDataStatus GetDataStatusForAssets(string assetId);
        
        /// <summary>
        /// Gets all parent container ids.
        /// </summary>
        /// <param name="containerId">Details of current container id </param>
        /// <returns>Returns List of parent container id list</returns>
        List<string> GetAllParentContainerIds(string containerId);

        /// <summary>
        /// Updates the asset name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="assetTypeId">The asset type id.</param>
        /// <param name="assetId">The asset id.</param>
        /// <returns>
        /// Returns true if asset name, type are updating,has no candidates to merge descendants
        /// otherwise false
        /// </returns>
        bool UpdateAssetBasicInfoDetails(string name, string assetTypeId, string assetId, string assetSerialNumber);

        /// <summary>
        /// Check whether testpoint ancestor moving to decendant or not
        /// </summary>
        /// <param name="sourceTestPointId">Details of source test point id </param>
        /// <param name="destinationTestPointId">Details of Destination test point id</param>
        /// <returns>Returns true if ancestor moving to decendant else Fasle</returns>
        bool IsTestPointAncestorMovingtoDescended(string sourceTestPointId, string destinationTestPointId);

        /// <summary>
        ///  Update current testpoint parentId
        /// </summary>
        /// <param name="currentTestpointId">current testpoint id</param>
        /// <param name="newParentId">parent testpoint Id</param>
        /// <returns>
        /// Returns true if testpoint moved successfully else if false testpoint not moved 
        /// </returns>
        bool UpdateCurrentTestPointParentId(string currentTestpointId, string newParentId);

        /// <summary>
        /// Get Container Id based on AssetId 
        /// </summary>
        /// <param name="assetId">Details of asset id </param>
        /// <returns>Returns Container id</returns>
        string GetContainerIdForAsset(string assetId);

        /// <summary>
        /// Rename the asset in mobile
        /// </summary>
        /// <param name="name">New Name of the Asset </param>
        /// <param name="assetid">AssetId of the  Asset </param>
        /// <returns>if true then successfully renamed, if false then renaming is unsuccessfull</returns>
        bool RenameAsset(string name, string assetid);

        /// <summary>
        /// Determines whether [is asset image is set as default] [the specified composite view identifier].
        /// </summary>
        /// <param name="compositeViewId">The composite view identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>
        ///   <c>true</c> if [is asset image is set as default] [the specified composite view identifier]; otherwise, <c>false</c>.
        /// </returns>
        bool MarkAssetImageAsDefault(string compositeViewId, string assetId);

        /// <summary>
        /// Gets the asset description by asset identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        string GetAssetDescriptionByAssetId(string assetId);

        /// <summary>
        /// Gets the asset type by asset identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        AssetType  GetAssetTypeByAssetId(string assetId);
       
        /// <summary>
        /// check if the asset is an ancestor and is being moved into one of its descendants
        /// </summary>
        /// <param name="sourceId">The source identifier.</param>
        /// <param name="destinationId">The destination identifier.</param>
        bool IsAncestorMovingtoDescended(string sourceId, string destinationId);

        /// <summary>
        /// Updates the database changes after the image is uploaded for an asset.
        /// </summary>
        /// <param name="compositeView">The composite view.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns true if asset default image is updated successfully for given asset</returns>
        bool UpdateDbChangesOnAssetImageUpload(ICompositeView compositeView, string assetId);

        /// <summary>
        /// Updates the asset data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns true if data status is updated for given asset</returns>
        bool UpdateAssetDataStatus(LocalDataStatus dataStatus, string assetId);

        /// <summary>
        /// Updates the composite view data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="compositeViewId">The composite view identifier.</param>
        /// <returns>Returns true if data status is uploaded for given asset composite view</returns>
        bool UpdateAssetCompositeViewDataStatus(LocalDataStatus dataStatus, string compositeViewId);

        /// <summary>
        /// Updates the asset severiy data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns true if data status is uploaded for given asset severiy</returns>
        bool UpdateAssetSeveriyDataStatus(LocalDataStatus dataStatus, string assetId);

        /// <summary>
        /// Fetches the asset severity on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>Returns the list of asset severity based on status</returns>
        IList<IAssetSeverity> FetchAssetSeverityOnDataStatus(LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// Fetches the asset composite on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>Reyurns the list of asset composites based on data status</returns>
        IList<ICompositeView> FetchAssetCompositeOnDataStatus(LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// Updates the selected assets container identifier.
        /// </summary>
        /// <param name="selectedAssets">The selected assets.</param>
        /// <param name="newContainerId">The new container identifier.</param>
        /// <returns>Returns true if container info is updated for selected assets,otherwise false</returns>
        bool UpdateSelectedAssetsContainerId(List<string> selectedAssets, string newContainerId);

        /// <summary>
        /// Deletes the selected assets container identifier.
        /// </summary>
        /// <param name="selectedAssets">The selected assets.</param>
        /// <returns>Returns true if container id deleted for selected assets,otherwise false</returns>
        bool DeleteSelectedAssetsContainerId(List<string> selectedAssets);

        /// <summary>
        /// Gets the total assets count.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="filterProperties">The filter properties.</param>
        /// <returns>Returns the total count of assets based on container id</returns>
        int GetTotalAssetsCount(string containerId, List<FrameworkVmAssetFilterProperties> filterProperties) ;
        
        /// <summary>
        /// Updates the database changes on asset image rename.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="compositeId">The composite identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns true if asset image name is updated ,Otherise false</returns>
        bool UpdateDbChangesOnAssetImageRename(string path, string compositeId, string assetId);

        /// <summary>
        /// Gets the selected asset details.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Retuens the asset instance of selected asset</returns>
        IAsset GetSelectedAssetDetails(string assetId);

        /// <summary>
        /// Gets the asset mix panel data.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns the mixpanel data based on asset id</returns>
        IAssetMixPanelData GetAssetMixPanelData(string assetId);

        /// <summary>
        /// Updates the database changes asset status update.
        /// </summary>
        /// <param name="severity">The severity.</param>
        /// <returns>Returns true if asset status is updated,Otherwise false</returns>
        bool UpdateDbChangesonAssetStatusUpdate(AssetSeverity severity);

        /// <summary>
        /// Updates the database on new asset creation.
        /// </summary>
        /// <param name="asset">The asset.</param>
        /// <param name="severity">The severity.</param>
        /// <returns>Returns true if new asset status is updated,Otherwise false</returns>
        bool UpdateDbOnNewAssetCreation(IAsset asset, IAssetSeverity severity);

        /// <summary>
        /// Updates the database changes on asset image delete.
        /// </summary>
        /// <param name="compositeViewId">The composite view identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns true if asset severity,The status of asset severity,if image is there as default then STRING.EMPTY will holds for CompositeId,otherwise false</returns>
        bool UpdateDbChangesOnAssetImageDelete(string compositeViewId,string assetId);

        /// <summary>
        /// Updates the database on delete assets.
        /// </summary>
        /// <param name="childAssetIds">The child asset ids.</param>
        /// <returns>Returns true if asset severity,The status of asset severity,if image is there as default then STRING.EMPTY will holds for CompositeId,otherwise false</returns>
        bool UpdateDbOnDeleteAssets(List<string> childAssetIds);

        /// <summary>
        /// Gets the total asset count of given container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Returns the total asset count for given  container</returns>
        int GetTotalAssetCountOfGivenContainer(string containerId);
       
        /// <summary>
        /// Gets the child asset ids.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns the list of child asset ids based on asset id</returns>
        List<string> GetChildAssetIds(string assetId);

        /// <summary>
        /// Removes the associated measurements.
        /// </summary>
        /// <param name="assetIds">The asset ids.</param>
        /// <returns>Returns true if associated measurements removed,Otherwise false</returns>
        bool RemoveAssociatedMeasurements(List<string> assetIds);
        
        /// <summary>
        ///  Gets the asset id list for only assets(not for test points) of a container
        /// </summary>
        /// <param name="containerId">The container id</param>
        /// <param name="filterProperties">Filter properties</param>
        /// <returns>returns the list of asset ids except test points </returns>
        List<string> GetAssetIdListWithoutTestPointsForContainer(string containerId, List<FrameworkVmAssetFilterProperties> filterProperties);
        
        /// <summary>
        /// To get the parent container Id based on the given container Id
        /// </summary>
        /// <param name="containerId">The container</param>
        /// <returns>Returns the parent container Id</returns>
        string GetParentContainerIdForGivenContainer(string containerId);
        
        /// <summary>
        /// Gets the parent asset identifier for given asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns the parent id of given asset</returns>
        string GetParentAssetIdForGivenAsset(string assetId);

        /// <summary>
        /// Gets the  all asset ids from meas related to assets.
        /// </summary>
        /// <param name="measurementTypeVariant">The measurement type variant.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>Returns the list of asset ids based on measurement type and org id</returns>
        List<string> GetAllAssetIdsFromMeasurementRelatedToAssetsTable(MeasurementTypeVariants measurementTypeVariant, string orgId);
        
        /// <summary>
        /// To delete assetId from MeasRelatedToAssets table
        /// </summary>
        /// <param name="assetId">assetId</param>
        /// <returns>Returns true if asset removed,Otherwise false</returns>
        bool DeleteFromeasurementRelatedToAssetsTable(string assetId);

        
        /// <summary>
        /// Get asset detils for given serial number
        /// </summary>
        /// <param name="orgId">Org Id</param>
        /// <param name="serialNumber">Serial number of the asset</param>
        /// <returns>List of asset and container id's</returns>
        Tuple<string, string> GetAssetDetailsBasedOnSerialNumber(string orgId, string serialNumber);

        /// <summary>
        /// Retrieves the asset tag details.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="syncOnDemand">sync on demand value to get all data in first time</param>
        /// <returns>IAssetTagDetail model</returns>
        List<IAssetTagDetail> GetAssetTagDetails(string orgId, int syncOnDemand);

        /// <summary>
        /// Deletes asset associated modified measurements.
        /// </summary>
        /// <param name="measurementIds">The measurement ids.</param>
        /// <returns>Returns true if asset associated modified measurements deleted,Otherwise false</returns>
        bool DeleteAssetAssignedMeasurements(List<string> measurementIds);

        /// <summary>
        /// Creates the asset tag in local DB for mobile initiated action with the specified asset tag details.
        /// </summary>
        /// <param name="assetTagDetailList">The asset tag detail list.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="syncOnDemand">sync on demand value to get all data in first time</param>
        /// <returns>Returns true if the asset details uploaded successfully,Otherwise false</returns>
        bool CreateAssetTag(List<IAssetTagDetail> assetTagDetailList, string orgId, bool syncOnDemand);

        /// <summary>
        /// Updates the asset tag based on the measurement details id and the organization
        /// </summary>
        /// <param name="measurementDetailIds">The measurement detail ids.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>Returns true if the measurement detail for the corresponding asset updated successfully,Otherwise false</returns>
        bool UpdateAssetTag(List<string> measurementDetailIds, string orgId);

        /// <summary>
        /// Adds the database changes on asset image upload.
        /// </summary>
        /// <param name="compositeView">The composite view.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns true if asset image updated successfully,Otherwise false</returns>
        bool AddDbChangesOnAssetImageUpload(ICompositeView compositeView, string assetId);

        #endregion

        /// <summary>
        /// Retrives the selected asset data.
        /// </summary>
        /// <param name="assetIds">The asset ids.</param>
        /// <returns>Returns the data of the selected assets</returns>
        IList<ISelectedDataFrameworkBaseModel> RetriveSelectedAssetData(IList<string> assetIds);

        #region Analysis Asset Operations

        /// <summary>
        /// Gets the asset test points on asset identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns the list of child testpoints based on asset id</returns>
        IList<IAsset> GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(string assetId);

        /// <summary>
        /// Gets the active child asset ids for the given asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns the list of active child asset ids based on asset id</returns>
        List<string> GetActiveChildAssetIds(string assetId);

        /// <summary>
        /// Gets the active assets by container identifier.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Returns the list of active asset instances based on container id</returns>
        IList<IAsset> GetActiveAssetsByContainerId(string containerId);

        /// <summary>
        /// Gets the asset images count.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns the total number of asset images for given asset</returns>
        int GetAssetImagesCount(string assetId);

        /// <summary>
        /// Retrieves the asset identifier and root identifier list for container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Returns the list of asset ids based on container id</returns>
        Dictionary<string, string> RetrieveAssetIdAndRootIdListForContainer(string containerId);

        #endregion Analysis Asset Operations
        
        /// <summary>
        /// Updates the container new asset availablity status.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Returns true if container info is udated with new asset is available</returns>
        bool UpdateContainerNewAssetAvailablityStatus(string containerId);

        /// <summary>
        /// Gets the asset container on org identifier based new asset availability status.
        /// </summary>
        /// <param name="currentUserOrganizationId">The current user organization identifier.</param>
        /// <returns>Returns the list of asset container based on new availableorg</returns>
        IList<IAssetContainer> GetAssetContainerOnOrgIdBasedNewAssetAvailabilityStatus(string currentUserOrganizationId);

        /// <summary>
        /// Updates the name of the asset name and type.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="assetTypeId">The asset type identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Returns true if asset name,asset type updates successfully</returns>
        bool UpdateAssetNameAndType(string name, string assetTypeId, string assetId);
    }
#endif

    /// <summary>
    /// IAssetSyncStatusInfoDAL
    /// </summary>
    public interface IAssetSyncStatusInfoDal
    {
        /// <summary>
        /// Gets the asset sync status information.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>Returns the IAssetSyncInformation instance</returns>
        IAssetSyncInformation GetAssetSyncStatausInformation(string orgID, SyncStatusInfoDataType dataType);

        /// <summary>
        /// Updates the asset sync status information.
        /// </summary>
        /// <param name="assetSyncInfo">The asset synchronize information.</param>
        /// <returns>Returns true if IAssetSyncInformation updated,otherwie false</returns>
        bool UpdateAssetSyncStatusInformation(IAssetSyncInformation assetSyncInfo);

        /// <summary>
        /// Adds the asset sync status information.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>Returns true if IAssetSyncInformation created,otherwie false</returns>
        bool AddAssetSyncStatusInformation(IAssetSyncInformation data, string orgID);

        /// <summary>
        /// Gets the asset synchronize status information identifier.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>Returns the ID based on IAssetSyncInformation</returns>
        int GetAssetSyncStatusInformationId(string orgID,SyncStatusInfoDataType dataType);

        /// <summary>
        /// Updates the updated asset conatiner offset.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>Returns true if updated asset container offset,otherwie false</returns>
        bool UpdateUpdatedAssetConatinerOffset(int offset, string orgID);

        /// <summary>
        /// Gets the updated asset conatiner offset.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>Returns true if asset updated asset container offset is there,Otherwis false.</returns>
        bool GetUpdatedAssetConatinerOffset(string orgID, out int offset);

        /// <summary>
        /// Sets the if modified since in asset synchronize information.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="time">The time.</param>
        /// <returns>Returns true if time set to syncinformation,otherwise false</returns>
        bool SetIfModifiedSinceInAssetSyncInformation(string orgID, System.DateTime time);

        /// <summary>
        /// Gets the if modified since from asset synchronize information.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>Returns the date and time based on sync information</returns>
        System.DateTime GetIfModifiedSinceFromAssetSyncInformation(string orgID);

        /// <summary>
        /// Updates the updated asset list offset.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>Returns true if updated list offset is saved,otherwise false</returns>
        bool UpdateUpdatedAssetListOffset(int offset, string orgID);

        /// <summary>
        /// Gets the toal asset list count.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>Returns the count by asset based on org id</returns>
        int GetToalAssetListCount(string orgID);

        /// <summary>
        /// Gets the downloaded asset list count.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>Returns the count of downloaded assets lists</returns>
        int GetDownloadedAssetListCount(string orgID);

        /// <summary>
        /// Updates the total asset list count.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>Returns true if toal count is updated,otherwise false</returns>
        bool UpdateTotalAssetListCount(int count, string orgID);

        /// <summary>
        /// Updates the downloaded asset list count.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>Returns true if downloaded asset list count is updated,otherwise false</returns>
        bool UpdateDownloadedAssetListCount(int count, string orgID);
    }
}
