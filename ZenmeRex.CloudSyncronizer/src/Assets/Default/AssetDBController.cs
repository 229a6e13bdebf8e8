/*
 * Persists asset synchronization data locally by forwarding each call to data-access objects
 * obtained from a database access factory, which is resolved through the Catel service locator.
 * The asset DAL does double duty: the same instance also serves as the sync-status DAL, so both
 * fields refer to one object. A separate general DAL handles measurement assignment only. Most
 * members pass their arguments straight through and return the DAL's result. A few add work:
 * building root-container records from a web API response, or stamping a new sync-status record
 * and then reading its id back. Sync handlers reach this class through IAssetDBController and
 * IAssetSyncDBController.
 */
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Interface.Assets;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CloudSyncronization.Default;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;

namespace ZenmeRex.CloudSyncronizer.Assets.Default
{
    /// <summary>
    /// Passes null to the CloudSyncDatabaseControllor constructor. The three DAL fields below are
    /// set once in the constructor and never reassigned, so every call on one instance goes to the
    /// same data-access objects.
    /// </summary>
    public class AssetDBController : CloudSyncDatabaseControllor, IAssetDBController, IAssetSyncDBController
    {
        /// <summary>
        /// Main asset store, and also the source of _assetSyncStatusInfoDal.
        /// </summary>
        private readonly IAssetDataAccessLayer _assetDAL;
        /// <summary>
        /// The same object as _assetDAL, seen through the sync-status interface. Offsets, list
        /// counts and sync-status records go through this reference.
        /// </summary>
        private readonly IAssetSyncStatusInfoDal _assetSyncStatusInfoDal;
        /// <summary>
        /// General DAL from the same factory, used only by AssignAssetsToMeasurement.
        /// </summary>
        private readonly IDataAccessLayer _dataAccessLayer;

        public AssetDBController():base(null)
        {

            // Resolution happens at construction, so the factory must already be registered with
            // the service locator when an AssetDBController is created, for example when the
            // handler factory builds a handler.
            IDatabaseAccessFactory dataAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();          
            _assetDAL = dataAccessFactory.GetDataAccessLayer<IAssetDataAccessLayer>();
            // There is no second lookup here. The asset DAL is reused as the sync-status DAL,
            // which compiles only because IAssetDataAccessLayer is assignable to
            // IAssetSyncStatusInfoDal.
            _assetSyncStatusInfoDal = _assetDAL;

            _dataAccessLayer = dataAccessFactory.GetDataAccessLayer<IDataAccessLayer>();
        }

        /// <summary>
        /// Stores the offset for updated containers of one organization and returns the DAL's
        /// success flag.
        /// </summary>
        public bool UpdateUpdatedAssetConatinerOffset(int offset,string orgID)
        {
            return _assetSyncStatusInfoDal.UpdateUpdatedAssetConatinerOffset(offset, orgID);
        }

        /// <summary>
        /// The return value tells whether the read succeeded, and the offset comes back through the
        /// out parameter.
        /// </summary>
        public bool GetUpdatedAssetConatinerOffset(string orgID, out int offset)
        {
            return _assetDAL.GetUpdatedAssetConatinerOffset(orgID, out offset);
        }
        /// <summary>
        /// Issues the same DAL call as GetUpdatedAssetConatinerOffset, so both methods report the
        /// same stored offset for an organization.
        /// </summary>
        public bool GetUpdatedAssetListOffset(string orgID, out int offset)
        {
            return _assetDAL.GetUpdatedAssetConatinerOffset(orgID, out offset);
        }
        /// <summary>
        /// Returns false without touching the database when no asset DAL was obtained, instead of
        /// throwing. CreateAsset below does the same.
        /// </summary>
        public bool CreateAssetContainer(IAssetContainer data)
        {         
            return _assetDAL != null && _assetDAL.CreateAssetContainer(data);
        }

        public bool CreateAsset(IAsset data)
        {
            return _assetDAL != null && _assetDAL.CreateAsset(data);            
        }

        public bool UpdateAssetContainer(IAssetContainer data)
        {
            return _assetDAL.UpdateAssetContainer(data);
        }

        public bool UpdateAssetTable(IAsset data)
        {
            return _assetDAL.UpdateAssetTable(data);
        }

        /// <summary>
        /// Looks up the composite view by id through the DAL's GetCompositeObject.
        /// </summary>
        public ICompositeView GetAssetCompositeObject(string compositeID)
        {
            return _assetDAL.GetCompositeObject(compositeID);
        }
        /// <summary>
        /// Returns null rather than throwing when the sync-status DAL is missing. Otherwise it
        /// hands back whatever the DAL finds for the organization and data type.
        /// </summary>
        public IAssetSyncInformation GetAssetSyncStatusInformation(string orgID, SyncStatusInfoDataType dataType)
        {
            return _assetSyncStatusInfoDal?.GetAssetSyncStatausInformation(orgID, dataType);   
        }

        /// <summary>
        /// Returns null when the asset DAL is missing, like the sync-status read above.
        /// </summary>
        public IAssetRootContainerOrganizationInformation GetAssetRootContainerOrganizationInformation(string orgID)
        {
            return _assetDAL?.GetAssetRootContainerOrganizationInformatio(orgID);          
        }

        /// <summary>
        /// Builds a fresh root-container record from the container list response. The organization
        /// id comes from the caller, LastModified is converted from Unix time, and the root
        /// container id is taken from the first ContainerList entry. dto.LastModified must have a
        /// value and ContainerList must hold at least one entry, otherwise the .Value access or the
        /// index throws before anything is written.
        /// </summary>
        public bool CreateAssetRootContainerOrganizationInformation(ContainerListResponseDto dto, string orgID)
        {
            IAssetRootContainerOrganizationInformation info = new AssetRootContainerOrganizationInformation();
            info.OrganizationId = orgID;
            info.LastModified = ApplicationUtils.ConvertFromUnixTime(dto.LastModified.Value);
            // Only the first list entry is used; any further containers in the response are
            // ignored here.
            info.RootContainerId = dto.ContainerList[0].containerId;            
            return _assetDAL.CreateAssetRootContainerOrganizationInformation(info);
        }

        /// <summary>
        /// Builds the record exactly as the create method does and differs only in calling the
        /// DAL's update. The same preconditions on LastModified and ContainerList apply.
        /// </summary>
        public bool UpdateAssetRootContainerOrganizationInformation(ContainerListResponseDto dto, string orgID)
        {
            IAssetRootContainerOrganizationInformation info = new AssetRootContainerOrganizationInformation();
            info.OrganizationId = orgID;
            info.LastModified = ApplicationUtils.ConvertFromUnixTime(dto.LastModified.Value);
            info.RootContainerId = dto.ContainerList[0].containerId;
            return _assetDAL.UpdateAssetRootContainerOrganizationInformation(info);
        }

        public bool UpdateAssetSyncStatusInformation(IAssetSyncInformation data)
        {
            return _assetSyncStatusInfoDal.UpdateAssetSyncStatusInformation(data);            
        }

        /// <summary>
        /// Stamps the creation time in UTC before the insert. Only if the insert succeeds does it
        /// ask the DAL for the row id and write that id back onto the passed object, so the caller
        /// ends up holding the stored id.
        /// </summary>
        public bool AddAssetSyncStatusInformation(IAssetSyncInformation data,string orgID)
        {
            data.CreatedTime = DateTime.UtcNow;
            var result = _assetSyncStatusInfoDal.AddAssetSyncStatusInformation(data, orgID);
            if (result)
            {
                ((AssetSyncInformation)data).Id = ((IAssetSyncDBController)this).GetAssetSyncStatusInformationId(data);
            }
            return result;
        }

        /// <summary>
        /// The id lookup uses the record's own OrganizationId and DataType, not the orgID argument
        /// of AddAssetSyncStatusInformation, so both fields must already be set on the record.
        /// </summary>
        public int GetAssetSyncStatusInformationId(IAssetSyncInformation data)
        {
            return _assetSyncStatusInfoDal.GetAssetSyncStatusInformationId(data.OrganizationId, data.DataType);
        }

        /// <summary>
        /// Organization-level timestamp kept in the sync-status store.
        /// SetIfModifiedSinceInAssetSyncInformation writes the value this method reads.
        /// </summary>
        public DateTime GetIfModifiedSinceFromAssetSyncInformation(string orgID)
        {
            return _assetSyncStatusInfoDal.GetIfModifiedSinceFromAssetSyncInformation(orgID);
        }

        public bool SetIfModifiedSinceInAssetSyncInformation(string orgID, DateTime lastModified)
        {
            return _assetSyncStatusInfoDal.SetIfModifiedSinceInAssetSyncInformation(orgID, lastModified);
        }

        /// <summary>
        /// Checks through the DAL whether a local asset row exists for the id.
        /// </summary>
        public bool IsAssetAvailable(string assetID)
        {
            return _assetDAL.IsGivenAssetAvailable(assetID);
        }

        /// <summary>
        /// Per-container timestamp, separate from the organization-level one.
        /// UpdateAssetIfModifiedSince writes it.
        /// </summary>
        public DateTime ReadAssetIfModifiedSince(string assetContainer)
        {
            return _assetDAL.GetAssetIfModifiedSince(assetContainer);
        }

        /// <summary>
        /// Per-container progress counters, downloaded and total, each with a matching update
        /// method below.
        /// </summary>
        public int GetAssetDownloadedCount(string containerID)
        {
            return _assetDAL.GetAssetDownloadedCount(containerID);
        }

        public int GetTotalAssetCount(string containerID)
        {
            return _assetDAL.GetTotalAssetCount(containerID);
        }

        public bool UpdateAssetDownloadedCount(string containerID, int downloadedCount)
        {
            return _assetDAL.UpdateAssetDownloadedCount(containerID, downloadedCount);
        }

        public bool UpdateTotalAssetCount(string containerID, int totalAssetCount)
        {
            return _assetDAL.UpdateTotalAssetCount(containerID, totalAssetCount);
        }

        public bool UpdateAssetIfModifiedSince(string containerID, DateTime ifModifiedSince)
        {
            return _assetDAL.UpdateAssetIfModifiedSince(containerID, ifModifiedSince);
        }

        /// <summary>
        /// Organization-level list counters kept in the sync-status store, as opposed to the
        /// per-container counters above.
        /// </summary>
        public int GetToalAssetListCount(string orgID)
        {
            return _assetSyncStatusInfoDal.GetToalAssetListCount(orgID);
        }

        public int GetDownloadedAssetListCount(string orgID)
        {
            return _assetSyncStatusInfoDal.GetDownloadedAssetListCount(orgID);
        }

        public bool UpdateTotalAssetListCount(int count, string orgID)
        {
            return _assetSyncStatusInfoDal.UpdateTotalAssetListCount(count, orgID);
        }

        public bool UpdateDownloadedAssetListCount(int count, string orgID)
        {
            return _assetSyncStatusInfoDal.UpdateDownloadedAssetListCount(count, orgID);
        }

        public IClientServiceChanel GetClientServiceChanelValue(string orgID)
        {
            return _assetDAL.ReadClientServiceChanel(orgID);
        }

        public bool IsAssetContainerAvailable(string containerID)
        {
            return _assetDAL.IsAssetContainerAvailable(containerID);
        }

        /// <summary>
        /// Feed records and feed change records are inserted by separate calls; nothing here links
        /// them or enforces an order.
        /// </summary>
        public bool CreateAssetFeed(IAssetFeed assetFeed)
        {
            return _assetDAL.CreateAssetFeed(assetFeed);
        }

        public bool CreateAssetFeedChange(IAssetFeedChange assetFeedChange)
        {
            return _assetDAL.CreateAssetFeedChange(assetFeedChange);
        }

        /// <summary>
        /// Returns all containers of the organization that carry the given LocalDataStatus. The
        /// status methods that follow read or write this flag for containers, assets, composite
        /// views and severity records.
        /// </summary>
        public IList<IAssetContainer> FetchAssetContainersOnDataStatus(LocalDataStatus dataStatus, string orgId)
        {
            return _assetDAL.FetchAssetContainersOnDataStatus(dataStatus, orgId);
        }

        public bool UpdateAssetContainerDataStatus(LocalDataStatus dataStatus, string containerId)
        {
            return _assetDAL.UpdateAssetContainerDataStatus(dataStatus, containerId);
        }

        public LocalDataStatus GetDataStatusForContainer(string contId)
        {
            return _assetDAL.GetDataStatusForContainer(contId);
        }

        public LocalDataStatus GetDataStatusForAsset(string assetId)
        {
            return _assetDAL.GetDataStatusForAssets(assetId);
        }

        public IList<IAsset> FetchAssetsOnDataStatus(LocalDataStatus dataStatus, string orgId)
        {
            return _assetDAL.FetchAssetsOnDataStatus(dataStatus, orgId);
        }

        public bool UpdateAssetDataStatus(LocalDataStatus dataStatus, string assetId)
        {
            return _assetDAL.UpdateAssetDataStatus(dataStatus, assetId);
        }

        public bool UpdateAssetCompositeViewDataStatus(LocalDataStatus dataStatus, string compositeViewId)
        {
            return _assetDAL.UpdateAssetCompositeViewDataStatus(dataStatus, compositeViewId);
        }

        /// <summary>
        /// Forwards to the DAL method named UpdateAssetSeveriyDataStatus; the id passed is an asset
        /// id.
        /// </summary>
        public bool UpdateAssetSeverityDataStatus(LocalDataStatus dataStatus, string assetId)
        {
            return _assetDAL.UpdateAssetSeveriyDataStatus(dataStatus, assetId);
        }

        public List<string> GetAllAssetIdsFromMeasurementRelatedToAssetsTable(MeasurementTypeVariants measurementTypeVariant, string orgId)
        {
            return _assetDAL.GetAllAssetIdsFromMeasurementRelatedToAssetsTable(measurementTypeVariant, orgId);
           
        }

        public bool DeleteFromeasurementRelatedToAssetsTable(string assetId)
        {
            return _assetDAL.DeleteFromeasurementRelatedToAssetsTable(assetId);
        }

        /// <summary>
        /// syncOnDemand is passed to the DAL unchanged as an int.
        /// </summary>
        public List<IAssetTagDetail> GetAssetTagDetails(string orgId, int syncOnDemand)
        {
            return _assetDAL.GetAssetTagDetails(orgId,syncOnDemand);
        }

     

        /// <summary>
        /// The only method routed through the general DAL rather than the asset DAL. Each pair
        /// pairs a measurement detail id with its category, and the asset's id, description,
        /// container path and modified time go along in the same single call.
        /// </summary>
        public bool AssignAssetsToMeasurement(IList<KeyValuePair<string, MeasurementCategory>> measurementDetailIds, string assetId, string assetDescription, string containerPath, DateTime modifiedDateTime)
        {
            return _dataAccessLayer.AssignAssetToMeasurementList(measurementDetailIds, assetId, assetDescription, containerPath, modifiedDateTime);
        }

        public bool DeleteAssetAssignedMeasurements(List<string> measurementIds)
        {
            return _assetDAL.DeleteAssetAssignedMeasurements(measurementIds);
        }

        public bool UpdateAssetTag(List<string> measurementDetailIds, string orgId)
        {
            return _assetDAL.UpdateAssetTag(measurementDetailIds, orgId);
        }

        
        /// <summary>
        /// Sets the container's new-asset availability status through the DAL. The next method
        /// queries an organization's containers by that status.
        /// </summary>
        public bool UpdateContainerWithNewAssetAvailablityStatus(string containerId)
        {
            return _assetDAL.UpdateContainerNewAssetAvailablityStatus(containerId);
        }

        public IList<IAssetContainer> GetAssetContainerOnOrgIdBasedNewAssetAvailabilityStatus(string currentUserOrganizationId)
        {
            return _assetDAL.GetAssetContainerOnOrgIdBasedNewAssetAvailabilityStatus(currentUserOrganizationId);
        }

        /// <summary>
        /// Writes the asset's name and asset type id in one DAL call.
        /// </summary>
        public bool UpdateAssetNameAndType(string name, string assetTypeId, string assetId)
        {
            return _assetDAL.UpdateAssetNameAndType(name, assetTypeId, assetId);
        }
    }
}
