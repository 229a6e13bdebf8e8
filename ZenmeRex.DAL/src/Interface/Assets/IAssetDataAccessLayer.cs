namespace ZenmeRex.DAL.Interface.Assets
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;

    using ZenmeRex.CommonServices.EnumMapping;
    using ZenmeRex.ModelEntities;
    using ZenmeRex.ModelEntities.Assets;
    using ZenmeRex.ModelEntities.Assets.Defualt;
    using ZenmeRex.ModelEntities.CloudSyncronization;
    using ZenmeRex.ModelEntities.VirtualizationFramework;
    using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
    using ZenmeRex.Utils;

    /// <summary>
    /// IAssetDataAcessLayer
    /// </summary>
    public interface IAssetDataAccessLayer : IAssetSyncStatusInfoDal
    {
        /// <summary>
        /// Creates the asset container
        /// </summary>
        /// <param name="container">to be created</param>
        /// <returns>status</returns>
        bool CreateAssetContainer(IAssetContainer container);

        /// <summary>
        /// Creates the asset root container organization information.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        bool CreateAssetRootContainerOrganizationInformation(IAssetRootContainerOrganizationInformation data);

        /// <summary>
        /// Updates the asset container.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <returns>status</returns>
        bool UpdateAssetContainer(IAssetContainer container);

        /// <summary>
        /// Updates the asset root container organization information.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        bool UpdateAssetRootContainerOrganizationInformation(IAssetRootContainerOrganizationInformation data);

        /// <summary>
        /// IsAssetContainerAvailable
        /// </summary>
        /// <param name="containeriD">To be check availablity</param>
        /// <returns>status</returns>
        bool IsAssetContainerAvailable(string containeriD);

        /// <summary>
        /// IsGivenAssetAvailable
        /// </summary>
        /// <param name="assetID">To be check availablity</param>
        /// <returns>status</returns>
        bool IsGivenAssetAvailable(string assetID);

        /// <summary>
        /// Updates the updated asset conatiner offset.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns> Status</returns>
        bool UpdateUpdatedAssetConatinerOffset(int offset, string orgID);

        /// <summary>
        /// Gets the updated asset conatiner offset.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="offset">The offset.</param>
        /// <returns> Status</returns>
        bool GetUpdatedAssetConatinerOffset(string orgID, out int offset);

        /// <summary>
        /// Gets the asset container on org identifier based on SYNCING.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="fromIndex">The from index.</param>
        /// <param name="recordsToBeFetched">The records to be fetched.</param>
        /// <returns> List<IAssetContainer></IAssetContainer></returns>
        IList<IAssetContainer> GetAssetContainerOnOrgIdBasedOnObjectStatusId(string orgID, int fromIndex, int recordsToBeFetched);

        /// <summary>
        /// Fetches AssetContainers On DataStatus.
        /// </summary>
        /// <param name="dataStatus">Data Status</param>
        /// <param name="orgId">Organization ID</param>
        /// <returns>List Of IAssetContainer</returns>
        IList<IAssetContainer> FetchAssetContainersOnDataStatus(LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// Gets the asset root container organization informatio.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns></returns>
        IAssetRootContainerOrganizationInformation GetAssetRootContainerOrganizationInformatio(string orgID);

        /// <summary>
        /// Gets the asset sync status ausinformation.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns></returns>
        IAssetSyncInformation GetAssetSyncStatausInformation(string orgID, SyncStatusInfoDataType dataType);

        /// <summary>
        /// Gets the asset sync status information identifier.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns></returns>
        int GetAssetSyncStatusInformationId(string orgID, SyncStatusInfoDataType dataType);

        /// <summary>
        /// Adds the asset sync status information.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns></returns>
        bool AddAssetSyncStatusInformation(IAssetSyncInformation data, string orgID);

        /// <summary>
        /// Updates the asset sync status information.
        /// </summary>
        /// <param name="assetSyncInfo">The asset sync information.</param>
        /// <returns></returns>
        bool UpdateAssetSyncStatusInformation(IAssetSyncInformation assetSyncInfo);

        /// <summary>
        /// Gets the identifi modified since from asset sync information.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns></returns>
        System.DateTime GetIfModifiedSinceFromAssetSyncInformation(string orgID);

        /// <summary>
        /// Sets the identifi modified since in asset sync information.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="time">The time.</param>
        /// <returns></returns>
        bool SetIfModifiedSinceInAssetSyncInformation(string orgID, System.DateTime time);

        /// <summary>
        /// Deletes the asset container by identifier.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="lastLocallyModified">The last locally modified.</param>
        /// <returns></returns>
        bool DeleteAssetContainerById(string containerId, string lastLocallyModified);

        /// <summary>
        /// Updates the current asset container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="containerName">Name of the container.</param>
        /// <param name="dataStatus">The data status.</param>
        /// <returns></returns>
        bool UpdateCurrentAssetContainer(string containerId, string containerName, LocalDataStatus dataStatus);

        /// <summary>
        /// Updates the updated asset list offset.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>bool</returns>
        bool UpdateUpdatedAssetListOffset(int offset, string orgID);

        /// <summary>
        /// Updates the updated asset container offset.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>bool</returns>
        bool GetUpdatedAssetListOffset(string orgID, out int offset);

        /// <summary>
        /// Updates the asset table.
        /// </summary>
        /// <param name="asset">The asset.</param>
        /// <returns>status</returns>
        bool UpdateAssetTable(IAsset asset);

        /// <summary>
        /// Creates the asset.
        /// </summary>
        /// <param name="asset">The asset.</param>
        /// <returns>status</returns>
        bool CreateAsset(IAsset asset);

        /// <summary>
        /// Gets the composite object.
        /// </summary>
        /// <param name="compositeViewID">The composite view identifier.</param>
        /// <returns>ICompositeView</returns>
        ICompositeView GetCompositeObject(string compositeViewID);

        /// <summary>
        /// Gets the asset if modified since.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <returns>DateTime</returns>
        System.DateTime GetAssetIfModifiedSince(string containerID);

        /// <summary>
        /// Gets the asset downloaded count.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <returns>int</returns>
        int GetAssetDownloadedCount(string containerID);

        /// <summary>
        /// Gets the total asset count.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <returns>int</returns>
        int GetTotalAssetCount(string containerID);

        /// <summary>
        /// Updates the asset downloaded count.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <param name="downloadedCount">The downloaded count.</param>
        /// <returns>bool</returns>
        bool UpdateAssetDownloadedCount(string containerID, int downloadedCount);

        /// <summary>
        /// Updates the total asset count.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <param name="totalaAssetCount">The totala asset count.</param>
        /// <returns>bool</returns>
        bool UpdateTotalAssetCount(string containerID, int totalaAssetCount);

        /// <summary>
        /// Updates the asset if modified since.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <param name="ifModifiedSince">If modified since.</param>
        /// <returns>bool</returns>
        bool UpdateAssetIfModifiedSince(string containerID, System.DateTime ifModifiedSince);

        /// <summary>
        /// Gets the assets by container identifier.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>List<IAsset></returns>
        IList<IAsset> GetAssetsByContainerId(string containerId);

        /// <summary>
        /// Gets the asset image path.
        /// </summary>
        /// <param name="defaultCompositeID">The default composite identifier.</param>
        /// <returns>string</returns>
        string GetAssetImagePath(string defaultCompositeID);

        /// <summary>
        /// Updates the updated asset list count.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>bool</returns>
        bool UpdateDownloadedAssetListCount(int count, string orgID);

        /// <summary>
        /// Gets the asset list.
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="model">The model.</param>
        /// <param name="recordsFrom">The records from.</param>
        /// <param name="noOfRecords">The no of records.</param>
        /// <returns>List<T></returns>
        IList<T> GetAssetList<T>(IBaseVirtualizationFrameworkModelEntity model, int recordsFrom, int noOfRecords) where T : class;

        /// <summary>
        /// Gets the containerpath by identifier.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>List<string></returns>
        List<string> GetContainerPathById(string containerId);

        /// <summary>
        /// Gets the toal asset list count.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>int</returns>
        int GetToalAssetListCount(string orgID);

        /// <summary>
        /// Gets the downloaded asset list count.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>int</returns>
        int GetDownloadedAssetListCount(string orgID);

        /// <summary>
        /// Updates the total asset list count.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>bool</returns>
        bool UpdateTotalAssetListCount(int count, string orgID);

        /// <summary>
        /// Gets the asset by MeasurementDetailId.
        /// </summary>
        /// <param name="measurementDetailId">The measurement Detail Id.</param>
        /// <param name="measurementTypeVariants">The measurement type variants.</param>
        /// <returns>The asset.</returns>
        IAssetDisplayModel GetAssetByMeasurementDetailId(string measurementDetailId, MeasurementTypeVariants measurementTypeVariants);

        /// <summary>
        /// updateClientServiceChanel
        /// </summary>
        /// <param name="orgID">The orgID.</param>
        /// <param name="ID">The ID.</param>
        /// <param name="operationType">The operationType.</param>
        /// <param name="responseNeedFromService">The responseNeedFromService.</param>
        /// <returns>true if successful</returns>
        bool UpdateClientServiceChanel(string orgID, string ID, string operationType, int responseNeedFromService);

        /// <summary>
        /// ReadClientServiceChanel
        /// </summary>
        /// <param name="orgID">The orgID.</param>
        /// <returns>true if successful</returns>
        IClientServiceChanel ReadClientServiceChanel(string orgID);

        /// <summary>
        /// Gets the asset severity by asset identifier.
        /// </summary>
        /// <param name="assetID">The asset identifier.</param>
        /// <returns>IAssetSeverity</returns>
        IAssetSeverity GetAssetSeverityByAssetId(string assetID);

        /// <summary>
        /// Creates the asset feed.
        /// </summary>
        /// <param name="assetFeed">The asset feed.</param>
        /// <returns>true if successful</returns>
        bool CreateAssetFeed(IAssetFeed assetFeed);

        /// <summary>
        /// Reads the asset feed.
        /// </summary>
        /// <param name="assetId">The asset id.</param>
        /// <returns>asset details for selected assetId</returns>
        IList<IAssetFeed> ReadAssetFeed(string assetId);

        /// <summary>
        /// Creates the asset feed change.
        /// </summary>
        /// <param name="assetFeedChange">The asset feed change.</param>
        /// <returns>true if successful</returns>
        bool CreateAssetFeedChange(IAssetFeedChange assetFeedChange);

        /// <summary>
        /// Gets the asset test points on asset identifier org identifier based on object status identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="fromIndex">From index.</param>
        /// <param name="recordsToBeFetched">The records to be fetched.</param>
        /// <returns>List<IAsset>  - Based on Asset Id provided</returns>
        IList<IAsset> GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(string assetId, int fromIndex, int recordsToBeFetched);

        /// <summary>
        /// Gets the asset test points on asset identifier org identifier based on object status identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="fromIndex">From index.</param>
        /// <param name="recordsToBeFetched">The records to be fetched.</param>
        /// <returns>List<IAsset>  - Based on Asset Id provided</returns>
        IList<string> GetAssetTestPointsIds(string assetId, int fromIndex, int recordsToBeFetched);

        /// <summary>
        /// Retrieves the data.
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="model">The model.</param>
        /// <param name="recordsFrom">The records from.</param>
        /// <param name="noOfRecords">The no of records.</param>
        /// <returns>List of T</returns>
        IList<T> RetrieveData<T>(IBaseVirtualizationFrameworkModelEntity model, int recordsFrom, int noOfRecords) where T : class;

        /// <summary>
        /// Gets the selected measurements for asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="temparatureUnit">The temparature unit.</param>
        /// <returns>List -Selected measurement of an asset</returns>
        IList<ISelectedMeasurement> GetSelectedMeasurementsForAsset(string assetId, TemparatureUnit temparatureUnit);

        /// <summary>
        /// Determines whether [is asset assigned to eenvee thermal measurements] [the specified asset id].
        /// </summary>
        /// <param name="assetId">The asset id.</param>
        /// <returns>True if asset is assigned to EE or VEE measurements , else false</returns>
        bool IsAssetAssignedToThermalMeasurements(string assetId);

        /// <summary>
        /// Determines whether [is asset assigned to eenvee thermal measurements] [the specified asset id].
        /// </summary>
        /// <param name="assetId">The asset id.</param>
        /// <returns>True if asset is assigned to measurement which has EE or VEE preferences , else false</returns>
        bool IsAssetAssignedToEeVeeMeasurements(string assetId);

        /// <summary>
        /// Retrieves the asset analysis graph data.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns> IAssetAnalysisGraphData</returns>
        IList<IAssetAnalysisCnxMeasurementGraphData> RetrieveAssetAnalysisGraphData(string assetId);

        /// <summary>
        /// Retrieves the measurement count.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>No of saved CNX Measurements</returns>
        int RetrieveMeasurementCount(string assetId);

        /// <summary>
        /// Gets the ungrouped container identifier.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>Ungrouped Container ID</returns>
        string GetUngroupedContainerId(string orgId);
        
        /// <summary>
        /// Gets the children container ids.
        /// </summary>
        /// <param name="parentContainerId">The parent container identifier.</param>
        /// <returns>Children Container Ids</returns>
        List<string> GetChildrenContainerIds(string parentContainerId);

        /// <summary>
        /// Gets the asset identifier list for container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Asset Id List For Container</returns>
        List<string> GetAssetIdListForContainer(string containerId);

        /// <summary>
        /// Marks the deleted for asset ids.
        /// </summary>
        /// <param name="_assetIds">The asset ids.</param>
        /// <returns>Bool</returns>
        bool MarkDeletedForAssetIds(List<string> _assetIds);

        /// <summary>
        /// Marks the deleted for a container ids.
        /// </summary>
        /// <param name="contIds">The cont ids.</param>
        /// <returns></returns>
        bool MarkDeletedForAContainerIds(List<string> contIds);

        /// <summary>
        /// Adds the asset group.
        /// </summary>
        /// <param name="assetContainer">The asset container.</param>
        /// <returns></returns>
        bool AddAssetGroup(IAssetContainer assetContainer);

        /// <summary>
        /// Renames the asset group.
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        bool RenameAssetGroup(string newName, string containerId);

        /// <summary>
        /// Moves the current asset container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="parentContainerId">The parent container identifier.</param>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="childrenContainerIds">The children container ids.</param>
        /// <returns></returns>
        bool MoveCurrentAssetContainer(string containerId, string parentContainerId, LocalDataStatus dataStatus, List<string> childrenContainerIds);

        /// <summary>
        /// Updates the current container parent identifier.
        /// </summary>
        /// <param name="currentContainerId">The current container identifier.</param>
        /// <param name="newParentContainerId">The new parent container identifier.</param>
        /// <returns></returns>
        bool UpdateCurrentContainerParentId(string currentContainerId, string newParentContainerId);

        /// <summary>
        /// Gets the name of the container based on identifier.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        string GetContainerNameBasedOnId(string containerId);

        /// <summary>
        /// Updates the asset container data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        bool UpdateAssetContainerDataStatus(LocalDataStatus dataStatus, string containerId);

        /// <summary>
        /// Gets all parent container ids.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        List<string> GetAllParentContainerIds(string containerId);

        /// <summary>
        /// Gets the data status for container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        LocalDataStatus GetDataStatusForContainer(string containerId);

        /// <summary>
        /// Gets the data status for assets.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        LocalDataStatus GetDataStatusForAssets(string assetId);

        /// <summary>
        /// Updates the asset basic information details.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="assetTypeId">The asset type identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="assetSerialNumber">The asset serial number.</param>
        /// <returns></returns>
        bool UpdateAssetBasicInfoDetails(string name, string assetTypeId, string assetId, string assetSerialNumber);

        /// <summary>
        /// Gets the container identifier for asset.
        /// </summary>
        /// <param name="assetId">The asset id.</param>
        /// <returns></returns>
        string GetContainerIdForAsset(string assetId);

        /// <summary>
        /// Determines whether [is test point ancestor moving to descended] [the specified source testpoint identifier].
        /// </summary>
        /// <param name="sourceTestPointId">The source test point identifier.</param>
        /// <param name="destinationTestPointId">The destination test point identifier.</param>
        /// <returns></returns>
        bool IsTestPointAncestorMovingtoDescended(string sourceTestPointId, string destinationTestPointId);

        /// <summary>
        /// Updates the current test point parent identifier.
        /// </summary>
        /// <param name="currentTestpointId">The current testpoint identifier.</param>
        /// <param name="newParentId">The new parent identifier.</param>
        /// <returns></returns>
        bool UpdateCurrentTestPointParentId(string currentTestpointId, string newParentId);

        /// <summary>
        /// Renames the asset.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="assetid">The assetid.</param>
        /// <returns></returns>
        bool RenameAsset(string name, string assetid);

        /// <summary>
        /// Marks the asset image as default.
        /// </summary>
        /// <param name="compositeViewId">The composite view identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        bool MarkAssetImageAsDefault(string compositeViewId, string assetId);

        /// <summary>
        /// Gets the asset description by asset identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        string GetAssetDescriptionByAssetId(string assetId);

        /// <summary>
        /// Gets the name of the asset type by asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        AssetType GetAssetTypeByAssetId(string assetId);

        /// <summary>
        /// Determines whether [is ancestor moving to descended] [the specified source identifier].
        /// </summary>
        /// <param name="sourceId">The source identifier.</param>
        /// <param name="destinationId">The destination identifier.</param>
        /// <returns></returns>
        bool IsAncestorMovingtoDescended(string sourceId, string destinationId);

        /// <summary>
        /// Gets the parent container identifier for given container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        string GetParentContainerIdForGivenContainer(string containerId);

        /// <summary>
        /// Updates the database changes on asset image upload.
        /// </summary>
        /// <param name="compositeView">The composite view.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        bool UpdateDbChangesOnAssetImageUpload(ICompositeView compositeView, string assetId);

        /// <summary>
        /// Adds the database changes on asset image upload.
        /// </summary>
        /// <param name="compositeView">The composite view.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        bool AddDbChangesOnAssetImageUpload(ICompositeView compositeView, string assetId);

        /// <summary>
        /// Updates the database changes on asset image rename.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="compositeId">The composite identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        bool UpdateDbChangesOnAssetImageRename(string path, string compositeId, string assetId);

        /// <summary>
        /// Gets the asset details.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        IAsset GetSelectedAssetDetails(string assetId);

        /// <summary>
        /// Gets the asset mix panel data.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        IAssetMixPanelData GetAssetMixPanelData(string assetId);

        /// <summary>
        /// Updates the DB changesonAssetStatusUpdate.
        /// </summary>
        /// <param name="severity">The severity.</param>
        /// <returns></returns>
        bool UpdateDbChangesonAssetStatusUpdate(AssetSeverity severity);

        /// <summary>
        /// Updates the db on new asset creation.
        /// </summary>
        /// <param name="asset">The asset.</param>
        /// <param name="severity">The severity.</param>
        /// <returns></returns>
        bool UpdateDbOnNewAssetCreation(IAsset asset, IAssetSeverity severity);

        /// <summary>
        /// Updates the database changes on asset image delete.
        /// </summary>
        /// <param name="compositeViewId">The composite view identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        bool UpdateDbChangesOnAssetImageDelete(string compositeViewId, string assetId);

        /// <summary>
        /// Fetches the assets on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns></returns>
        IList<IAsset> FetchAssetsOnDataStatus(LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// Fetches the asset severity on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns></returns>
        IList<IAssetSeverity> FetchAssetSeverityOnDataStatus(LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// Fetches the asset composite on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns></returns>
        IList<ICompositeView> FetchAssetCompositeOnDataStatus(LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// Updates the asset data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        bool UpdateAssetDataStatus(LocalDataStatus dataStatus, string assetId);

        /// <summary>
        /// Updates the asset composite view data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="compositeViewId">The composite view identifier.</param>
        /// <returns></returns>
        bool UpdateAssetCompositeViewDataStatus(LocalDataStatus dataStatus, string compositeViewId);

        /// <summary>
        /// Updates the asset serivey data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        bool UpdateAssetSeveriyDataStatus(LocalDataStatus dataStatus, string assetId);

        /// <summary>
        /// Updates the dbOnDeleteAssets.
        /// </summary>
        /// <param name="childAssetIds">The child asset ids.</param>
        /// <returns></returns>
        bool UpdateDbOnDeleteAssets(List<string> childAssetIds);


        /// <summary>
        /// Gets the total asset count of given container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        int GetTotalAssetCountOfGivenContainer(string containerId);

        /// <summary>
        /// Gets the child asset ids.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        List<string> GetChildAssetIds(string assetId);
        
        /// <summary>
        /// Removes the associated measurements.
        /// </summary>
        /// <param name="assetIds">The asset ids.</param>
        /// <returns></returns>
        bool RemoveAssociatedMeasurements(List<string> assetIds);

        /// <summary>
        /// Updates the selected assets container identifier.
        /// </summary>
        /// <param name="selectedAssets">The selected assets.</param>
        /// <param name="newContainerId">The new container identifier.</param>
        /// <returns></returns>
        bool UpdateSelectedAssetsContainerId(List<string> selectedAssets, string newContainerId);

        /// <summary>
        /// Deletes the selected assets container identifier.
        /// </summary>
        /// <param name="selectedAssets">The selected assets.</param>
        /// <returns></returns>
        bool DeleteSelectedAssetsContainerId(List<string> selectedAssets);

        /// <summary>
        /// Counts the assets in the given container that pass the supplied filter properties. The
        /// implementation passes both arguments straight to the read manager, so the result depends
        /// on the filters handed in, and it does not check the read manager for null first.
        /// </summary>
        int GetTotalAssetsCount(string containerId, List<FrameworkVmAssetFilterProperties> filterProperties);

        /// <summary>
        /// Gets the asset identifier list without test points for container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="filterProperties"></param>
        /// <returns></returns>
        List<string> GetAssetIdListWithoutTestPointsForContainer(string containerId,  List<FrameworkVmAssetFilterProperties> filterProperties);

        /// <summary>
        /// Gets the parent asset identifier for given asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        string GetParentAssetIdForGivenAsset(string assetId);

        /// <summary>
        /// Gets the asset ID list from measurement related to assets table.
        /// </summary>
        /// <param name="measurementTypeVariant">The measurement type variant.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns></returns>
        List<string> GetAllAssetIdsFromMeasurementRelatedToAssetsTable(MeasurementTypeVariants measurementTypeVariant, string orgId);

        /// <summary>
        /// Deletes the fromeasurement related to assets table.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        bool DeleteFromeasurementRelatedToAssetsTable(string assetId);

        /// <summary>
        /// Gets the asset name based on serial number.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns></returns>
        Tuple<string, string> GetAssetDetailsBasedOnSerialNumber(string orgId, string serialNumber);

        /// <summary>
        /// Gets the asset tag details.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="syncOnDemand">The synchronize on demand.</param>
        /// <returns></returns>
        List<IAssetTagDetail> GetAssetTagDetails(string orgId, int syncOnDemand);

        /// <summary>
        /// Deletes the asset assigned measurements.
        /// </summary>
        /// <param name="measurementIds">The measurement ids.</param>
        /// <returns></returns>
        bool DeleteAssetAssignedMeasurements(List<string> measurementIds);

        /// <summary>
        /// Creates the asset tag.
        /// </summary>
        /// <param name="assetTagDetailList">The asset tag detail list.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="syncOnDemand">The synchronize on demand.</param>
        /// <returns></returns>
        bool CreateAssetTag(List<IAssetTagDetail> assetTagDetailList, string orgId, bool syncOnDemand);

        /// <summary>
        /// Updates the asset tag.
        /// </summary>
        /// <param name="measurementDetailIds">The measurement detail identifiers.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns></returns>
        bool UpdateAssetTag(List<string> measurementDetailIds, string orgId);

        /// <summary>
        /// Builds selection models for the given asset ids. The implementation passes the id list
        /// to the read manager unchanged and adds no logging and no null check, so any exception
        /// from the read reaches the caller as it is.
        /// </summary>
        IList<ISelectedDataFrameworkBaseModel> RetriveSelectedAssetData(IList<string> assetIds);

        /// <summary>
        /// Gets the asset test points on asset identifier org identifier based on object status identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>
        /// List Of Assets   - Based on Asset Id provided
        /// </returns>
        IList<IAsset> GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(string assetId);

        /// <summary>
        /// Gets the active child asset ids.
        /// </summary>
        /// <param name="assetId">The asset id.</param>
        /// <returns></returns>
        List<string> GetActiveChildAssetIds(string assetId);

        /// <summary>
        /// Gets the asset container on org identifier based on SYNCING status.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns> List&lt;IAssetContainer&gt;</returns>
        IList<IAsset> GetActiveAssetsByContainerId(string containerId);

        /// <summary>
        /// Gets the asset images count.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Asset Images count</returns>
        int GetAssetImagesCount(string assetId);

        /// <summary>
        /// Retrieves the asset identifier and root identifier list for container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        Dictionary<string, string> RetrieveAssetIdAndRootIdListForContainer(string containerId);

        /// <summary>
        /// Updates the container new asset availablity status.
        /// </summary>
        /// <param name="containerId">The container id.</param>
        /// <returns></returns>
        bool UpdateContainerNewAssetAvailablityStatus(string containerId);

        /// <summary>
        /// Gets the asset container on org identifier based Sync status.
        /// </summary>
        /// <param name="currentUserOrganizationId">The current user organization identifier.</param>
        /// <returns> List&lt;IAssetContainer&gt;</returns>
        IList<IAssetContainer> GetAssetContainerOnOrgIdBasedNewAssetAvailabilityStatus(string currentUserOrganizationId);

        /// <summary>
        /// Updates the asset name and type.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="assetTypeId">The asset type identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        bool UpdateAssetNameAndType(string name, string assetTypeId, string assetId);
    }
}
