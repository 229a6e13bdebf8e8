namespace ZenmeRex.DAL.Default
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;

    using Catel.IoC;

    using ZenmeRex.CommonServices.EnumMapping;
    using ZenmeRex.DAL.Data.Default;
    using ZenmeRex.DAL.Interface;
    using ZenmeRex.DAL.Interface.Assets;
    using ZenmeRex.Logger;
    using ZenmeRex.ModelEntities;
    using ZenmeRex.ModelEntities.Assets;
    using ZenmeRex.ModelEntities.Assets.Defualt;
    using ZenmeRex.ModelEntities.CloudSyncronization;
    using ZenmeRex.ModelEntities.VirtualizationFramework;
    using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
    using ZenmeRex.Utils;

    /// <summary>
    /// AssetDataLayer
    /// </summary>
    public class AssetDataAccessLayer : IAssetDataAccessLayer, IFrameworkReadDataAccessLayer
    {
        /// <summary>
        /// The asset data read manager
        /// </summary>
        private readonly AssetDataReadManager _assetDataReadManager;

        /// <summary>
        /// The asset data manager
        /// </summary>
        private readonly AssetDataManager _assetDataManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetDataAccessLayer"/> class.
        /// </summary>
        public AssetDataAccessLayer()
        {
            // The enum mapping service is resolved once, through the Catel service locator, when
            // this class is constructed. Both managers share that one instance, so if it cannot be
            // resolved, construction fails before either manager exists.
            var enumMappingService = (IEnumMappingService)this.GetServiceLocator().ResolveType(typeof(IEnumMappingService));
            // The read manager handles every query in this class. Several read methods below
            // return an empty or default value when this field is null. Because it is readonly and
            // always set here, those checks only matter if construction itself changes.
            _assetDataReadManager = new AssetDataReadManager(enumMappingService);
            // The write manager is only ever called with the SQLiteCommand from an open
            // transaction, so every change it makes commits or rolls back as one unit with the
            // rest of that transaction.
            _assetDataManager = new AssetDataManager(enumMappingService);
        }

        #region Asset Sync Status Read Operations

        /// <summary>
        /// Gets the asset sync status ausinformation.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns></returns>
        public IAssetSyncInformation GetAssetSyncStatausInformation(string orgID, SyncStatusInfoDataType dataType)
        {
            // If the read manager is missing, this returns null instead of throwing, so callers
            // have to handle a null sync record.
            if (_assetDataReadManager == null)
            {
                return null;
            }
            try
            {
                // Exceptions from the read are logged and then rethrown unchanged, so callers see
                // the original failure.
                return this._assetDataReadManager.GetAssetSyncStatusInformation(orgID, dataType);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("FAILED: GetAssetSyncStatausInformation", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the asset root container organization informatio.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns></returns>
        public IAssetRootContainerOrganizationInformation GetAssetRootContainerOrganizationInformatio(string orgID)
        {
            if (_assetDataReadManager == null)
            {
                return null;
            }
            try
            {
                return this._assetDataReadManager.GetAssetRootContainerOrganizationInformation(orgID);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("FAILED: GetAssetRootContainerOrganizationInformatio", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the identifi modified since from asset sync information.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns></returns>
        public DateTime GetIfModifiedSinceFromAssetSyncInformation(string orgID)
        {
            if (_assetDataReadManager == null)
            {
                // DateTime.MinValue stands for "no timestamp known". A caller using it as an
                // if-modified-since value would in effect ask for everything.
                return DateTime.MinValue;
            }
            try
            {
                return _assetDataReadManager.GetIfModifiedSinceFromAssetSyncInformation(orgID);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("FAILED: GetIfModifiedSinceFromAssetSyncInformation", ex);
                throw;
            }
        }

        /// <summary>
        /// Updates the asset sync status information.
        /// </summary>
        /// <param name="assetSyncInfo">The asset sync information.</param>
        /// <returns></returns>
        public bool UpdateAssetSyncStatusInformation(IAssetSyncInformation assetSyncInfo)
        {
            // Every write follows the same pattern: open a transaction, run one manager call, then
            // commit or roll back depending on the returned status. The transaction manager is
            // disposed when the using block ends, whatever the outcome.
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        // A false status is not treated as an exception. CompleteTransaction rolls
                        // it back, and the same false is returned to the caller.
                        var status = this._assetDataManager.UpdateAssetSyncStatusInformation(agentTxCmd, assetSyncInfo);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateSyncStatusInformation", ex);
                    // A rollback here and a rethrow afterwards are both needed. The rollback
                    // undoes any partial write, and the rethrow keeps the failure visible to the
                    // caller. If the exception comes after CompleteTransaction has already run,
                    // this may be a second rollback.
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the asset sync status information identifier.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns></returns>
        public int GetAssetSyncStatusInformationId(string orgID, SyncStatusInfoDataType dataType)
        {
            if (_assetDataReadManager == null)
            {
                // -1 marks "no id available" and is kept apart from any valid row id, so callers
                // must test for it before using the value.
                return -1;
            }
            try
            {
                return this._assetDataReadManager.GetAssetSyncStatusInformationId(orgID, dataType);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("FAILED: GetAssetSyncStatusInformationID", ex);
                throw;
            }
        }

        #endregion

        #region Asset Sync Status Write Operations

        /// <summary>
        /// Adds the asset sync status information.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns></returns>
        public bool AddAssetSyncStatusInformation(IAssetSyncInformation data, string orgID)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.AddAssetSyncStatusInformation(agentTxCmd, data, orgID);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:AddAssetSyncStatusInformation", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        #endregion

        /// <summary>
        /// Creates the asset container.
        /// </summary>
        /// <param name="container">to be created</param>
        /// <returns>status</returns>
        public bool CreateAssetContainer(IAssetContainer container)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.CreateAssetContainer(agentTxCmd, container);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:CreateAssetContainer", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates the asset root container organization information.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public bool CreateAssetRootContainerOrganizationInformation(IAssetRootContainerOrganizationInformation data)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.AddAssetRootContainerOrganizationInformation(agentTxCmd, data);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:CreateAssetRootContainerOrganizationInformation", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the asset container.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <returns>status</returns>
        public bool UpdateAssetContainer(IAssetContainer container)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateAssetContainer(agentTxCmd, container);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateAssetContainer", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the asset root container organization information.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public bool UpdateAssetRootContainerOrganizationInformation(IAssetRootContainerOrganizationInformation data)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        // Only the organization id, root container id and the two modification
                        // times are passed to the manager. Any other field on the data object is
                        // not written by this update.
                        var status = this._assetDataManager.UpdateAssetRootContainerOrganizationInformation(agentTxCmd, data.OrganizationId, data.RootContainerId, data.LastModified, data.LastLocallyModified);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateAssetRootContainerOrganizationInformation", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// IsAssetContainerAvailable
        /// </summary>
        /// <param name="containeriD">To be check availablity</param>
        /// <returns>status</returns>
        public bool IsAssetContainerAvailable(string containeriD)
        {
            try
            {
                // This read has no null guard, unlike the sibling getters, so a missing read
                // manager surfaces as an exception that is logged and rethrown.
                return _assetDataReadManager.IsAssetContainerAvailable(containeriD);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsAssetContainerAvailable failed", ex);
                throw;
            }
        }

        /// <summary>
        /// IsGivenAssetAvailable
        /// </summary>
        /// <param name="assetID">To be check availablity</param>
        /// <returns>status</returns>
        public bool IsGivenAssetAvailable(string assetID)
        {
            try
            {
                return _assetDataReadManager.IsGivenAssetAvailable(assetID);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsGivenAssetAvailable failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Updates the updated asset conatiner offset.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns> Status</returns>
        public bool UpdateUpdatedAssetConatinerOffset(int offset, string orgID)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateUpdatedAssetConatinerOffset(agentTxCmd, offset, orgID);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateUpdatedAssetConatinerOffset", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the updated asset conatiner offset.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="offset">The offset.</param>
        /// <returns> Status</returns>
        public bool GetUpdatedAssetConatinerOffset(string orgID, out int offset)
        {
            try
            {
                // The offset is an out parameter. If the read throws, the method does not return
                // normally, so the caller never receives an offset from a failed call.
                return _assetDataReadManager.GetUpdatedAssetConatinerOffset(orgID, out offset);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetUpdatedAssetConatinerOffset failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the asset container on org identifier based on SYNCING.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="fromIndex">The from index.</param>
        /// <param name="recordsToBeFetched">The records to be fetched.</param>
        /// <returns> List<IAssetContainer></IAssetContainer></returns>
        public IList<IAssetContainer> GetAssetContainerOnOrgIdBasedOnObjectStatusId(string orgID, int fromIndex, int recordsToBeFetched)
        {
            try
            {
                if (_assetDataReadManager == null)
                {
                    // A missing read manager gives an empty list, so paging loops written against
                    // this method end at once instead of failing.
                    return new List<IAssetContainer>();
                }
                return _assetDataReadManager.GetAssetContainerOnOrgIdBasedOnObjectStatusId(orgID, fromIndex, recordsToBeFetched);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetAssetContainerOnOrgIdBasedOnObjectStatusId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Sets the identifi modified since in asset sync information.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="time">The time.</param>
        /// <returns></returns>
        public bool SetIfModifiedSinceInAssetSyncInformation(string orgID, DateTime time)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.SetIfModifiedsinceInAssetSyncInformation(agentTxCmd, orgID, time);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("SetIfModifiedSinceInAssetSyncInformation failed", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes the asset container by identifier.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="lastLocallyModified">The last locally modified.</param>
        /// <returns></returns>
        public bool DeleteAssetContainerById(string containerId, string lastLocallyModified)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.DeleteAssetContainerById(agentTxCmd, containerId, lastLocallyModified);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("DeleteAssetContainerById", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the current asset container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="containerName">Name of the container.</param>
        /// <param name="dataStatus">The data status.</param>
        /// <returns></returns>
        public bool UpdateCurrentAssetContainer(string containerId, string containerName, LocalDataStatus dataStatus)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateCurrentAssetContainer(agentTxCmd, containerId, containerName, dataStatus);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateCurrentAssetContainer", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Moves the current asset container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="parentContainerId">The parent container identifier.</param>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="containerIds">The container identifier.</param>
        /// <returns></returns>
        public bool MoveCurrentAssetContainer(string containerId, string parentContainerId, LocalDataStatus dataStatus, List<string> containerIds)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    // The status starts as true so that a null child list leaves the result
                    // decided by the move alone.
                    bool status = true;
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        // The move runs first, and the child timestamps are touched only if the
                        // move succeeded. All of this shares one transaction, so the move and the
                        // child updates commit together or not at all.
                        status = this._assetDataManager.MoveCurrentAssetContainer(agentTxCmd, containerId, parentContainerId, dataStatus);
                        if (status && containerIds != null)
                        {
                            foreach (string id in containerIds)
                            {
                                // Each listed container gets its modified date refreshed within
                                // the same transaction. The first failure stops the loop, and the
                                // false status then rolls back the move as well. With an empty
                                // list the result is decided by the move alone.
                                status = this._assetDataManager.UpdateModifiedDateForContainer(agentTxCmd, id);
                                if (!status)
                                {
                                    break;
                                }
                            }
                        }

                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("MoveCurrentAssetContainer", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// CompleteTransaction
        /// </summary>
        /// <param name="tm">Transaction manager</param>
        /// <param name="transactionStatus">Transaction status</param>
        protected void CompleteTransaction(ITransactionManager tm, bool transactionStatus)
        {
            // This is the single place that turns a manager's boolean result into a commit or a
            // rollback. Every write method in this class depends on it, so a change here changes
            // the commit rules for all of them.
            if (transactionStatus)
            {
                tm.CommitTransaction();
            }
            else
            {
                tm.RollbackTransaction();
            }
        }

        /// <summary>
        /// Creates the asset.
        /// </summary>
        /// <param name="asset">The asset.</param>
        /// <returns>status</returns>
        public bool CreateAsset(IAsset asset)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        // Creating an asset can touch several related tables. The single
                        // transaction makes sure either all of those rows are written or none are.
                        var status = this._assetDataManager.CreateAssetRelatedTables(agentTxCmd, asset);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:CreateAsset", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the asset table.
        /// </summary>
        /// <param name="asset">The asset.</param>
        /// <returns>status</returns>
        public bool UpdateAssetTable(IAsset asset)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateAssetRelatedTables(agentTxCmd, asset);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateAssetTable", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the composite object.
        /// </summary>
        /// <param name="compositeViewID">The composite view identifier.</param>
        /// <returns>ICompositeView</returns>
        public ICompositeView GetCompositeObject(string compositeViewID)
        {
            if (_assetDataReadManager == null)
            {
                return null;
            }
            // This read has no try/catch, so exceptions reach the caller without being logged
            // here.
            return this._assetDataReadManager.GetCompositeObject(compositeViewID);
        }

        /// <summary>
        /// Gets the asset if modified since.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <returns>DateTime</returns>
        public DateTime GetAssetIfModifiedSince(string containerID)
        {
            if (_assetDataReadManager == null)
            {
                return DateTime.MinValue;
            }
            return this._assetDataReadManager.GetAssetIfModifiedSince(containerID);
        }

        /// <summary>
        /// Gets the asset downloaded count.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <returns>int</returns>
        public int GetAssetDownloadedCount(string containerID)
        {
            if (_assetDataReadManager == null)
            {
                return 0;
            }
            return this._assetDataReadManager.GetAssetDownloadedCount(containerID);
        }

        /// <summary>
        /// Gets the total asset count.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <returns>int</returns>
        public int GetTotalAssetCount(string containerID)
        {
            if (_assetDataReadManager == null)
            {
                return 0;
            }
            // The call goes to GetTotalaAssetCount, which is the name the read manager uses.
            return this._assetDataReadManager.GetTotalaAssetCount(containerID);
        }

        /// <summary>
        /// Updates the asset downloaded count.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <param name="downloadedCount">The downloaded count.</param>
        /// <returns>bool</returns>
        public bool UpdateAssetDownloadedCount(string containerID, int downloadedCount)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateDownloadedAssetCount(agentTxCmd, containerID, downloadedCount);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateAssetDownloadedCount", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the total asset count.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <param name="totalaAssetCount">The totala asset count.</param>
        /// <returns>bool</returns>
        public bool UpdateTotalAssetCount(string containerID, int totalaAssetCount)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateTotalAssetCount(agentTxCmd, containerID, totalaAssetCount);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateTotalAssetCount", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the asset if modified since.
        /// </summary>
        /// <param name="containerID">The container identifier.</param>
        /// <param name="ifModifiedSince">If modified since.</param>
        /// <returns>bool</returns>
        public bool UpdateAssetIfModifiedSince(string containerID, DateTime ifModifiedSince)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateAssetIfModifiedSince(agentTxCmd, containerID, ifModifiedSince);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateAssetIfModifiedSince", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the assets by container identifier.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>List<IAsset></returns>
        public IList<IAsset> GetAssetsByContainerId(string containerId)
        {
            try
            {
                if (_assetDataReadManager == null)
                {
                    return new List<IAsset>();
                }
                return this._assetDataReadManager.GetAssetsByContainerId(containerId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetAssetsByContainerId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the asset image path.
        /// </summary>
        /// <param name="defaultCompositeID">The default composite identifier.</param>
        /// <returns>string</returns>
        public string GetAssetImagePath(string defaultCompositeID)
        {
            if (_assetDataReadManager == null)
            {
                return string.Empty;
            }
            return this._assetDataReadManager.GetAssetImagePath(defaultCompositeID);
        }

        /// <summary>
        /// Updates the updated asset container offset.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>bool</returns>
        public bool GetUpdatedAssetListOffset(string orgID, out int offset)
        {
            try
            {
                return _assetDataReadManager.GetUpdatedAssetListOffset(orgID, out offset);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetUpdatedAssetListOffset failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Updates the updated asset list offset.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>bool</returns>
        public bool UpdateUpdatedAssetListOffset(int offset, string orgID)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateUpdatedAssetListOffset(agentTxCmd, offset, orgID);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateUpdatedAssetListOffset", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the asset list.
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="model">The model.</param>
        /// <param name="recordsFrom">The records from.</param>
        /// <param name="noOfRecords">The no of records.</param>
        /// <returns>List<T></returns>
        public IList<T> GetAssetList<T>(IBaseVirtualizationFrameworkModelEntity model, int recordsFrom, int noOfRecords) where T : class
        {
            try
            {
                if (_assetDataReadManager == null)
                {
                    return new List<T>();
                }
                // A non-empty search text switches to the search query, which takes the model cast
                // to AssetVirtualizationFrameworkModelEntity. The "as" cast gives null when the
                // model is some other type, and that null is then passed on to the search call.
                if (!string.IsNullOrEmpty(model.SerachText))
                {
                    // The cast is only needed on the search path. The plain list query accepts the
                    // base model interface.
                    AssetVirtualizationFrameworkModelEntity assetModel = model as AssetVirtualizationFrameworkModelEntity;
                    return _assetDataReadManager.GetSearchResultAssetList<T>(assetModel, recordsFrom, noOfRecords);
                }
                else
                {
                    return _assetDataReadManager.GetAssetList<T>(model, recordsFrom, noOfRecords);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetAssetList failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the containerpath by identifier.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>List<string></returns>
        public List<string> GetContainerPathById(string containerId)
        {
            if (_assetDataReadManager == null)
            {
                return new List<string>();
            }
            return this._assetDataReadManager.GetContainerPath(containerId);
        }

        /// <summary>
        /// Gets the toal asset list count.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>int</returns>
        public int GetToalAssetListCount(string orgID)
        {
            if (_assetDataReadManager == null)
            {
                return 0;
            }
            return this._assetDataReadManager.GetToalAssetListCount(orgID);
        }

        /// <summary>
        /// Gets the downloaded asset list count.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>int</returns>
        public int GetDownloadedAssetListCount(string orgID)
        {
            if (_assetDataReadManager == null)
            {
                return 0;
            }
            return this._assetDataReadManager.GetDownloadedAssetListCount(orgID);
        }

        /// <summary>
        /// Updates the total asset list count.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>bool</returns>
        public bool UpdateTotalAssetListCount(int count, string orgID)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateTotalAssetListCount(agentTxCmd, count, orgID);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateTotalAssetListCount", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the updated asset list count.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>bool</returns>
        public bool UpdateDownloadedAssetListCount(int count, string orgID)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateDownloadedAssetListCount(agentTxCmd, count, orgID);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateDownloadedAssetListCount", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the asset by MeasurementDetailId.
        /// </summary>
        /// <param name="measurementDetailId">The measurement Detail Id.</param>
        /// <param name="measurementTypeVariants">The measurement type variants.</param>
        /// <returns>The asset.</returns>
        public IAssetDisplayModel GetAssetByMeasurementDetailId(string measurementDetailId, MeasurementTypeVariants measurementTypeVariants)
        {
            try
            {
                if (_assetDataReadManager == null)
                {
                    return null;
                }
                return this._assetDataReadManager.GetAssetByMeasurementDetailId(measurementDetailId, measurementTypeVariants);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetAssetByMeasurementDetailId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// updateClientServiceChanel
        /// </summary>
        /// <param name="orgID">The orgID.</param>
        /// <param name="ID">The ID.</param>
        /// <param name="operationType">The operationType.</param>
        /// <param name="responseNeedFromService">The responseNeedFromService.</param>
        /// <returns>true if successful</returns>
        public bool UpdateClientServiceChanel(string orgID, string ID, string operationType, int responseNeedFromService)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateClientServiceChanel(agentTxCmd, orgID, ID, operationType, responseNeedFromService);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateClientServiceChanel", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// ReadClientServiceChanel
        /// </summary>
        /// <param name="orgID">The orgID.</param>
        /// <returns>true if successful</returns>
        public IClientServiceChanel ReadClientServiceChanel(string orgID)
        {
            if (_assetDataReadManager == null)
            {
                return null;
            }
            return _assetDataReadManager.ReadServiceClientChanel(orgID);
        }

        /// <summary>
        /// Gets the asset severity by asset identifier.
        /// </summary>
        /// <param name="assetID">The asset identifier.</param>
        /// <returns>IAssetSeverity</returns>
        public IAssetSeverity GetAssetSeverityByAssetId(string assetID)
        {
            try
            {
                if (_assetDataReadManager == null)
                {
                    return null;
                }
                return this._assetDataReadManager.GetAssetSeverityByAssetId(assetID);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetAssetSeverityByAssetId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Creates the asset feed.
        /// </summary>
        /// <param name="assetFeed">The asset feed.</param>
        /// <returns>true if successful</returns>
        public bool CreateAssetFeed(IAssetFeed assetFeed)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.CreateAssetFeed(agentTxCmd, assetFeed);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:CreateAssetFeed", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads the asset feed.
        /// </summary>
        /// <param name="assetId">The asset id.</param>
        /// <returns>asset details for selected assetId</returns>
        public IList<IAssetFeed> ReadAssetFeed(string assetId)
        {
            if (_assetDataReadManager == null)
            {
                return new List<IAssetFeed>();
            }
            return _assetDataReadManager.ReadAssetFeed(assetId);
        }

        /// <summary>
        /// Creates the asset feed change.
        /// </summary>
        /// <param name="assetFeedChange">The asset feed change.</param>
        /// <returns>true if successful</returns>
        public bool CreateAssetFeedChange(IAssetFeedChange assetFeedChange)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.CreateAssetFeedChange(agentTxCmd, assetFeedChange);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:CreateAssetFeedChange", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the asset test points on asset identifier org identifier based on object status identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="fromIndex">From index.</param>
        /// <param name="recordsToBeFetched">The records to be fetched.</param>
        /// <returns>List<IAsset>  - Based on Asset Id provided</returns>
        public IList<IAsset> GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(string assetId, int fromIndex, int recordsToBeFetched)
        {
            try
            {
                if (_assetDataReadManager == null)
                {
                    return new List<IAsset>();
                }
                return _assetDataReadManager.GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(assetId, fromIndex, recordsToBeFetched);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the asset test points on asset identifier org identifier based on object status identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="fromIndex">From index.</param>
        /// <param name="recordsToBeFetched">The records to be fetched.</param>
        /// <returns>List<IAsset>  - Based on Asset Id provided</returns>
        public IList<string> GetAssetTestPointsIds(string assetId, int fromIndex, int recordsToBeFetched)
        {
            try
            {
                if (_assetDataReadManager == null)
                {
                    return new List<string>();
                }
                return _assetDataReadManager.GetAssetTestPointIds(assetId, fromIndex, recordsToBeFetched);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetAssetTestPointsIds failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Retrieves the data.
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="model">The model.</param>
        /// <param name="recordsFrom">The records from.</param>
        /// <param name="noOfRecords">The no of records.</param>
        /// <returns>List of T</returns>
        public IList<T> RetrieveData<T>(IBaseVirtualizationFrameworkModelEntity model, int recordsFrom, int noOfRecords)
            where T : class
        {
            // The requested type T picks the query. Feed, saved measurement and test point preview
            // types each go to their own query, and any other type falls through to the general
            // asset list. These checks use exact type equality, so a derived or implementing type
            // does not match them.
            if (typeof(T) == typeof(IAssetFeedModel))
            {
                return this._assetDataReadManager.GetAssetFeedDetails<T>(
                    model,
                    recordsFrom,
                    noOfRecords);
            }

            if (typeof(T) == typeof(IAssetAnalysisSavedCnxMeasurementData))
            {
                // Saved measurements are returned in descending sort order and are keyed only by
                // the model id.
                return _assetDataReadManager.RetrieveSavedCnxMeasurementsByAssetId<T>(model.Id, recordsFrom, noOfRecords, SortType.NewestToOldest);
            }

            if (typeof(T) == typeof(IAssetNamePathModel))
            {
                return _assetDataReadManager.GetAssetTestPointPreviewsOnAssetIdOrgIdBasedOnObjectStatusId<T>(model.Id, recordsFrom, noOfRecords);
            }

            // This fallback goes through GetAssetList, so it gets that method's null guard, its
            // search handling and its logging, none of which the three special cases above have.
            return this.GetAssetList<T>(model, recordsFrom, noOfRecords);
        }

        /// <summary>
        /// Gets the selected measurements for asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="temparatureUnit">The temparature unit.</param>
        /// <returns>List -Selected measurement of an asset</returns>
        public IList<ISelectedMeasurement> GetSelectedMeasurementsForAsset(string assetId, TemparatureUnit temparatureUnit)
        {
            return this._assetDataReadManager.GetSelectedMeasurementsForAsset(assetId, temparatureUnit);
        }

        /// <summary>
        /// Determines whether [is asset assigned to eenvee thermal measurements] [the specified asset id].
        /// </summary>
        /// <param name="assetId">The asset id.</param>
        /// <returns>True if asset is assigned to EE or VEE measurements , else false</returns>
        public bool IsAssetAssignedToThermalMeasurements(string assetId)
        {
            return this._assetDataReadManager.IsAssetAssignedToThermalMeasurements(assetId);
        }

        /// <summary>
        /// Determines whether [is asset assigned to eenvee thermal measurements] [the specified asset id].
        /// </summary>
        /// <param name="assetId">The asset id.</param>
        /// <returns>True if asset is assigned to measurement which has EE or VEE preferences , else false</returns>
        public bool IsAssetAssignedToEeVeeMeasurements(string assetId)
        {
            return this._assetDataReadManager.IsAssetAssignedToEeVeeMeasurements(assetId);
        }

        /// <summary>
        /// Retrieves the asset analysis graph data.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns> IAssetAnalysisGraphData</returns>
        public IList<IAssetAnalysisCnxMeasurementGraphData> RetrieveAssetAnalysisGraphData(string assetId)
        {
            return this._assetDataReadManager.RetrieveAssetAnalysisGraphData(assetId);
        }

        /// <summary>
        /// Retrieves the measurement count.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>No of saved CNX Measurements</returns>
        public int RetrieveMeasurementCount(string assetId)
        {
            return this._assetDataReadManager.RetrieveMeasurementCount(assetId);
        }

        /// <summary>
        /// Gets the ungrouped container identifier.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>Ungrouped Container ID</returns>
        public string GetUngroupedContainerId(string orgId)
        {
            return this._assetDataReadManager.GetUngroupedContainerId(orgId);
        }

        /// <summary>
        /// Gets the children container ids.
        /// </summary>
        /// <param name="parentContainerId">The parent container identifier.</param>
        /// <returns>Children Container Ids</returns>
        public List<string> GetChildrenContainerIds(string parentContainerId)
        {
            return this._assetDataReadManager.GetChildrenContainerIds(parentContainerId);
        }

        /// <summary>
        /// Gets the asset identifier list for container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns>Asset Id List For Container</returns>
        public List<string> GetAssetIdListForContainer(string containerId)
        {
            return this._assetDataReadManager.GetAssetIdListForContainer(containerId);
        }

        /// <summary>
        /// Marks the deleted for asset ids.
        /// </summary>
        /// <param name="_assetIds">The asset ids.</param>
        /// <returns>Bool</returns>
        public bool MarkDeletedForAssetIds(List<string> _assetIds)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.MarkDeletedForAssetIds(agentTxCmd, _assetIds);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:MarkDeletedForAssetIds", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Marks the deleted for a container ids.
        /// </summary>
        /// <param name="contIds">The cont ids.</param>
        /// <returns></returns>
        public bool MarkDeletedForAContainerIds(List<string> contIds)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.MarkDeletedForContainerIds(agentTxCmd, contIds);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:MarkDeletedForAContainerIds", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds the asset group.
        /// </summary>
        /// <param name="assetContainer">The asset container.</param>
        /// <returns></returns>
        public bool AddAssetGroup(IAssetContainer assetContainer)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.AddAssetGroup(agentTxCmd, assetContainer);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:AddAssetGroup", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Renames the asset group.
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        public bool RenameAssetGroup(string newName, string containerId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.RenameAssetGroup(agentTxCmd, newName, containerId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:RenameAssetGroup", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the current container parent identifier.
        /// </summary>
        /// <param name="currentContainerId">The current container identifier.</param>
        /// <param name="newParentContainerId">The new parent container identifier.</param>
        /// <returns></returns>
        public bool UpdateCurrentContainerParentId(string currentContainerId, string newParentContainerId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateCurrentContainerParentId(agentTxCmd, currentContainerId, newParentContainerId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateCurrentContainerParentId", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the name of the container based on identifier.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        public string GetContainerNameBasedOnId(string containerId)
        {
            return this._assetDataReadManager.GetContainerNameBasedOnId(containerId);
        }

        /// <summary>
        /// Fetches AssetContainers On DataStatus.
        /// </summary>
        /// <param name="dataStatus">Data Status</param>
        /// <param name="orgId">Organization ID</param>
        /// <returns>List Of IAssetContainer</returns>
        public IList<IAssetContainer> FetchAssetContainersOnDataStatus(LocalDataStatus dataStatus, string orgId)
        {
            if (_assetDataReadManager == null)
            {
                return new List<IAssetContainer>();
            }

            return this._assetDataReadManager.FetchAssetContainersOnDataStatus(dataStatus, orgId);
        }

        /// <summary>
        /// Updates the asset container data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        public bool UpdateAssetContainerDataStatus(LocalDataStatus dataStatus, string containerId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateAssetContainerDataStatus(agentTxCmd, dataStatus, containerId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateAssetContainerDataStatus", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets all parent container ids.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        public List<string> GetAllParentContainerIds(string containerId)
        {
            return this._assetDataReadManager.GetParentContainerIds(containerId);
        }

        /// <summary>
        /// Gets the data status for container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        public LocalDataStatus GetDataStatusForContainer(string containerId)
        {
            return this._assetDataReadManager.GetDataStatusForContainer(containerId);
        }

        /// <summary>
        /// Gets the data status for assets.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public LocalDataStatus GetDataStatusForAssets(string assetId)
        {
            return this._assetDataReadManager.GetDataStatusForAssets(assetId);
        }

        /// <summary>
        /// Updates the asset basic information details.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="assetTypeId">The asset type identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="assetSerialNumber">The asset serial number.</param>
        /// <returns></returns>
        public bool UpdateAssetBasicInfoDetails(string name, string assetTypeId, string assetId, string assetSerialNumber)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateAssetBasicInfoDetails(agentTxCmd, name, assetTypeId, assetId, assetSerialNumber);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateAssetSeverityTable", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the container identifier for asset.
        /// </summary>
        /// <param name="assetId">The asset id.</param>
        /// <returns></returns>
        public string GetContainerIdForAsset(string assetId)
        {
            return this._assetDataReadManager.GetContainerIdForAsset(assetId);
        }

        /// <summary>
        /// Determines whether [is test point ancestor moving to descended] [the specified source testpoint identifier].
        /// </summary>
        /// <param name="sourceTestPointId">The source test point identifier.</param>
        /// <param name="destinationTestPointId">The destination test point identifier.</param>
        /// <returns></returns>
        public bool IsTestPointAncestorMovingtoDescended(string sourceTestPointId, string destinationTestPointId)
        {
            return this._assetDataReadManager.IsTestPointAncestorMovingtoDescended(sourceTestPointId, destinationTestPointId);
        }

        /// <summary>
        /// Updates the current test point parent identifier.
        /// </summary>
        /// <param name="currentTestpointId">The current testpoint identifier.</param>
        /// <param name="newParentId">The new parent identifier.</param>
        /// <returns></returns>
        public bool UpdateCurrentTestPointParentId(string currentTestpointId, string newParentId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateCurrentTestPointParentId(agentTxCmd, currentTestpointId, newParentId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateCurrentTestPointParentId", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Renames the asset.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="assetid">The assetid.</param>
        /// <returns></returns>
        public bool RenameAsset(string name, string assetid)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.RenameAsset(agentTxCmd, name, assetid);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:RenameAsset", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Marks the asset image as default.
        /// </summary>
        /// <param name="compositeViewId">The composite view identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public bool MarkAssetImageAsDefault(string compositeViewId, string assetId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.MarkAssetImageAsDefault(agentTxCmd, compositeViewId, assetId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:MarkAssetImageAsDefault", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the asset description by asset identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public string GetAssetDescriptionByAssetId(string assetId)
        {
            return this._assetDataReadManager.GetAssetDescriptionByAssetId(assetId);
        }

        /// <summary>
        /// Gets the name of the asset type by asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public AssetType GetAssetTypeByAssetId(string assetId)
        {
            return this._assetDataReadManager.GetAssetTypeByAssetId(assetId);
        }

        /// <summary>
        /// Determines whether [is ancestor moving to descended] [the specified source identifier].
        /// </summary>
        /// <param name="sourceId">The source identifier.</param>
        /// <param name="destinationId">The destination identifier.</param>
        /// <returns></returns>
        public bool IsAncestorMovingtoDescended(string sourceId, string destinationId)
        {
            return this._assetDataReadManager.IsAncestorMovingtoDescended(sourceId, destinationId);
        }

        /// <summary>
        /// Gets the parent container identifier for given container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        public string GetParentContainerIdForGivenContainer(string containerId)
        {
            return this._assetDataReadManager.GetParentContainerIdForGivenContainer(containerId);
        }

        /// <summary>
        /// Updates the database changes on asset image upload.
        /// </summary>
        /// <param name="compositeView">The composite view.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public bool UpdateDbChangesOnAssetImageUpload(ICompositeView compositeView, string assetId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateDbChangesOnAssetImageUpload(agentTxCmd, compositeView, assetId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateDbChangesOnAssetImageUpload", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds the database changes on asset image upload.
        /// </summary>
        /// <param name="compositeView">The composite view.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public bool AddDbChangesOnAssetImageUpload(ICompositeView compositeView, string assetId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.AddDbChangesOnAssetImageUpload(agentTxCmd, compositeView, assetId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:AddDbChangesOnAssetImageUpload", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the database changes on asset image rename.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="compositeId">The composite identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public bool UpdateDbChangesOnAssetImageRename(string path, string compositeId, string assetId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateDbChangesOnAssetImageRename(agentTxCmd, path, compositeId, assetId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateDbChangesOnAssetImageRename", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the asset details.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public IAsset GetSelectedAssetDetails(string assetId)
        {
            return this._assetDataReadManager.GetSelectedAssetDetails(assetId);
        }

        /// <summary>
        /// Gets the asset mix panel data.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public IAssetMixPanelData GetAssetMixPanelData(string assetId)
        {
            return this._assetDataReadManager.GetAssetMixPanelData(assetId);
        }

        /// <summary>
        /// Updates the DB changesonAssetStatusUpdate.
        /// </summary>
        /// <param name="severity">The severity.</param>
        /// <returns></returns>
        public bool UpdateDbChangesonAssetStatusUpdate(AssetSeverity severity)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateDbChangesonAssetStatusUpdate(agentTxCmd, severity);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateDbChangesonAssetStatusUpdate", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the db on new asset creation.
        /// </summary>
        /// <param name="asset">The asset.</param>
        /// <param name="severity">The severity.</param>
        /// <returns></returns>
        public bool UpdateDbOnNewAssetCreation(IAsset asset, IAssetSeverity severity)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateDbOnNewAssetCreation(agentTxCmd, asset, severity);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateDbChangesonAssetStatusUpdate", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the database changes on asset image delete.
        /// </summary>
        /// <param name="compositeViewId">The composite view identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public bool UpdateDbChangesOnAssetImageDelete(string compositeViewId, string assetId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateDbChangesOnAssetImageDelete(agentTxCmd, compositeViewId, assetId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateDbChangesOnAssetImageDelete", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Fetches the assets on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns></returns>
        public IList<IAsset> FetchAssetsOnDataStatus(LocalDataStatus dataStatus, string orgId)
        {
            return this._assetDataReadManager.FetchAssetsOnDataStatus(dataStatus, orgId);
        }

        /// <summary>
        /// Fetches the asset severity on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns></returns>
        public IList<IAssetSeverity> FetchAssetSeverityOnDataStatus(LocalDataStatus dataStatus, string orgId)
        {
            return this._assetDataReadManager.FetchAssetSeverityOnDataStatus(dataStatus, orgId);
        }

        /// <summary>
        /// Fetches the asset composite on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns></returns>
        public IList<ICompositeView> FetchAssetCompositeOnDataStatus(LocalDataStatus dataStatus, string orgId)
        {
            return this._assetDataReadManager.FetchAssetCompositeOnDataStatus(dataStatus, orgId);
        }

        /// <summary>
        /// Updates the asset data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public bool UpdateAssetDataStatus(LocalDataStatus dataStatus, string assetId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateAssetDataStatus(agentTxCmd, dataStatus, assetId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateAssetDataStatus", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the asset composite view data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="compositeViewId">The composite view identifier.</param>
        /// <returns></returns>
        public bool UpdateAssetCompositeViewDataStatus(LocalDataStatus dataStatus, string compositeViewId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateAssetCompositeViewDataStatus(agentTxCmd, dataStatus, compositeViewId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateAssetCompositeViewDataStatus", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the asset serivey data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public bool UpdateAssetSeveriyDataStatus(LocalDataStatus dataStatus, string assetId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateAssetSeverityDataStatus(agentTxCmd, dataStatus, assetId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateAssetSeveriyDataStatus", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the dbOnDeleteAssets.
        /// </summary>
        /// <param name="childAssetIds">The child asset ids.</param>
        /// <returns></returns>
        public bool UpdateDbOnDeleteAssets(List<string> childAssetIds)
        {
            // The status starts as true, so an empty id list commits an empty transaction and
            // reports success.
            var status = true;
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        foreach (var assetId in childAssetIds)
                        {
                            // Assets that have assigned measurements go through the fuller delete
                            // update. Assets without any are only marked as deleted. This count is
                            // read through the read manager, outside the open transaction's
                            // command.
                            if (_assetDataReadManager.AssignedMeasurementsCountforGivenAssetId(assetId) > 0)
                            {
                                // Each asset is handled as a one-item list so the two branches can
                                // be chosen per asset. The first failure stops the loop and rolls
                                // back every asset processed before it.
                                status = this._assetDataManager.UpdateDbOnDeleteAssets(agentTxCmd, new List<string>() { assetId });
                                if(!status)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                status = this._assetDataManager.MarkDeletedForAssetIds(agentTxCmd, new List<string>() { assetId });

                                if (!status)
                                {
                                    break;
                                }
                            }
                        }
                        
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    // The log text names MarkDeletedForAssetIds even though the failure came from
                    // this method.
                    ZenmeRexLogger.Logger.LogException("FAILED:MarkDeletedForAssetIds", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
            
        }

        /// <summary>
        /// Gets the total asset count of given container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        public int GetTotalAssetCountOfGivenContainer(string containerId)
        {
            return this._assetDataReadManager.GetTotalAssetCountOfGivenContainer(containerId);
        }

        /// <summary>
        /// Gets the child asset ids.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public List<string> GetChildAssetIds(string assetId)
        {
            return this._assetDataReadManager.GetChildAssetIds(assetId);
        }

        /// <summary>
        /// Removes the associated measurements.
        /// </summary>
        /// <param name="assetIds">The asset ids.</param>
        /// <returns></returns>
        public bool RemoveAssociatedMeasurements(List<string> assetIds)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.RemoveAssociatedMeasurements(agentTxCmd, assetIds);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:RemoveAssociatedMeasurements", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the selected assets container identifier.
        /// </summary>
        /// <param name="selectedAssets">The selected assets.</param>
        /// <param name="newContainerId">The new container identifier.</param>
        /// <returns></returns>
        public bool UpdateSelectedAssetsContainerId(List<string> selectedAssets, string newContainerId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateSelectedAssetsContainerId(agentTxCmd, selectedAssets, newContainerId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateSelectedAssetsContainerId", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes the selected assets container identifier.
        /// </summary>
        /// <param name="selectedAssets">The selected assets.</param>
        /// <returns></returns>
        public bool DeleteSelectedAssetsContainerId(List<string> selectedAssets)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.DeleteSelectedAssetsContainerId(agentTxCmd, selectedAssets);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:DeleteSelectedAssetsContainerId", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        public int GetTotalAssetsCount(string containerId, List<FrameworkVmAssetFilterProperties> filterProperties)
        {
            return this._assetDataReadManager.GetTotalAssetsCount(containerId, filterProperties);
        }

        /// <summary>
        /// Gets the asset identifier list without test points for container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <param name="filterProperties"></param>
        /// <returns></returns>
        public List<string> GetAssetIdListWithoutTestPointsForContainer(string containerId, List<FrameworkVmAssetFilterProperties> filterProperties)

        {
            return this._assetDataReadManager.GetAssetIdListWithoutTestPointsForContainer(containerId, filterProperties);
        }

        /// <summary>
        /// Gets the parent asset identifier for given asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public string GetParentAssetIdForGivenAsset(string assetId)
        {
            return this._assetDataReadManager.GetParentAssetIdForGivenAsset(assetId);
        }

        /// <summary>
        /// Gets the asset ID list from measurement related to assets table.
        /// </summary>
        /// <param name="measurementTypeVariant">The measurement type variant.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns></returns>
        public List<string> GetAllAssetIdsFromMeasurementRelatedToAssetsTable(MeasurementTypeVariants measurementTypeVariant, string orgId)
        {
            return this._assetDataReadManager.GetAllAssetIdsFromMeasurementRelatedToAssetsTable(measurementTypeVariant, orgId);
        }

        /// <summary>
        /// Deletes the fromeasurement related to assets table.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public bool DeleteFromeasurementRelatedToAssetsTable(string assetId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.DeleteFromeasurementRelatedToAssetsTable(agentTxCmd, assetId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:DeleteFromeasurementRelatedToAssetsTable", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the asset name based on serial number.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns></returns>
        public Tuple<string, string> GetAssetDetailsBasedOnSerialNumber(string orgId, string serialNumber)
        {
            return this._assetDataReadManager.GetAssetDetailsBasedOnSerialNumber(orgId, serialNumber);
        }

        /// <summary>
        /// Gets the asset tag details.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="syncOnDemand">The synchronize on demand.</param>
        /// <returns></returns>
        public List<IAssetTagDetail> GetAssetTagDetails(string orgId, int syncOnDemand)
        {
            return this._assetDataReadManager.GetAssetTagDetails(orgId, syncOnDemand);
        }

        /// <summary>
        /// Deletes the asset assigned measurements.
        /// </summary>
        /// <param name="measurementIds">The measurement ids.</param>
        /// <returns></returns>
        public bool DeleteAssetAssignedMeasurements(List<string> measurementIds)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.DeleteAssetAssignedMeasurements(agentTxCmd, measurementIds);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:DeleteAssetAssignedMeasurements", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates the asset tag.
        /// </summary>
        /// <param name="assetTagDetailList">The asset tag detail list.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="syncOnDemand">The synchronize on demand.</param>
        /// <returns></returns>
        public bool CreateAssetTag(List<IAssetTagDetail> assetTagDetailList, string orgId, bool syncOnDemand)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        // The status starts as false, so an empty tag list rolls back and returns
                        // false instead of reporting success.
                        bool status = false;
                        foreach (IAssetTagDetail assetTagDetail in assetTagDetailList)
                        {
                            // The tags are written one at a time in the same transaction. The
                            // first failure stops the loop, and the whole batch is discarded.
                            status = this._assetDataManager.CreateAssetTag(agentTxCmd, assetTagDetail, orgId, syncOnDemand);
                            if(!status)
                            {
                                break;
                            }
                        }

                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:CreateAssetTag", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }

        }

        /// <summary>
        /// Updates the asset tag.
        /// </summary>
        /// <param name="measurementDetailIds">The measurement detail identifiers.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns></returns>
        public bool UpdateAssetTag(List<string> measurementDetailIds, string orgId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateAssetTag(agentTxCmd, measurementDetailIds, orgId);

                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    // The log text names CreateAssetTag even though the failure came from
                    // UpdateAssetTag.
                    ZenmeRexLogger.Logger.LogException("FAILED:CreateAssetTag", ex);
                    txManager.RollbackTransaction();
                    throw;
                }
            }
        }

        public IList<ISelectedDataFrameworkBaseModel> RetriveSelectedAssetData(IList<string> assetIds)
        {
            return this._assetDataReadManager.RetriveSelectedAssetData(assetIds);
        }

        /// <summary>
        /// Gets the asset test points on asset identifier org identifier based on object status identifier.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>
        /// List Of Assets   - Based on Asset Id provided
        /// </returns>
        public IList<IAsset> GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(string assetId)
        {
            if (_assetDataReadManager == null)
            {
                return new List<IAsset>();
            }
            return this._assetDataReadManager.GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(assetId);
        }

        /// <summary>
        /// Gets the active child asset ids.
        /// </summary>
        /// <param name="assetId">The asset id.</param>
        /// <returns></returns>
        public List<string> GetActiveChildAssetIds(string assetId)
        {
            return this._assetDataReadManager.GetActiveChildAssetIds(assetId);
        }

        /// <summary>
        /// Gets the asset container on org identifier based on SYNCING status.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns> List&lt;IAssetContainer&gt;</returns>
        public IList<IAsset> GetActiveAssetsByContainerId(string containerId)
        {
            try
            {
                if (_assetDataReadManager == null)
                {
                    return new List<IAsset>();
                }
                return _assetDataReadManager.GetActiveAssetsByContainerId(containerId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetActiveAssetsByContainerId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the asset images count.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns>Asset Images count</returns>
        public int GetAssetImagesCount(string assetId)
        {
            return this._assetDataReadManager.GetAssetImagesCount(assetId);
        }

        /// <summary>
        /// Retrieves the asset identifier and root identifier list for container.
        /// </summary>
        /// <param name="containerId">The container identifier.</param>
        /// <returns></returns>
        public Dictionary<string, string> RetrieveAssetIdAndRootIdListForContainer(string containerId)
        {
            return this._assetDataReadManager.RetrieveAssetIdAndRootIdListForContainer(containerId);
        }

        /// <summary>
        /// Updates the container new asset availablity status.
        /// </summary>
        /// <param name="containerId">The container id.</param>
        /// <returns></returns>
        public bool UpdateContainerNewAssetAvailablityStatus(string containerId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateContainerNewAssetAvailablityStatus(agentTxCmd, containerId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateContainerNewAssetAvailablityStatus", ex);
                    txManager.RollbackTransaction();
                    // Unlike most writes in this class, a failure here is logged, rolled back and
                    // reported as false instead of being rethrown, so callers only ever get a
                    // boolean.
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the asset container on org identifier based Sync status.
        /// </summary>
        /// <param name="currentUserOrganizationId">The current user organization identifier.</param>
        /// <returns> List&lt;IAssetContainer&gt;</returns>
        public IList<IAssetContainer> GetAssetContainerOnOrgIdBasedNewAssetAvailabilityStatus(string currentUserOrganizationId)
        {

            try
            {
                if (_assetDataReadManager == null)
                {
                    return new List<IAssetContainer>();
                }
                return _assetDataReadManager.GetAssetContainerOnOrgIdBasedNewAssetAvailabilityStatus(currentUserOrganizationId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetAssetContainerOnOrgIdBasedOnSyncStatus failed", ex);
                // A failed read gives an empty list instead of an exception, so callers cannot
                // tell an error apart from having no containers. The log text uses the older
                // OnSyncStatus name.
                return new List<IAssetContainer>();
            }
        }

        /// <summary>
        /// Updates the asset name and type.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="assetTypeId">The asset type identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <returns></returns>
        public bool UpdateAssetNameAndType(string name, string assetTypeId, string assetId)
        {
            using (ITransactionManager txManager = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand agentTxCmd = txManager.BeginTransaction())
                    {
                        var status = this._assetDataManager.UpdateAssetNameAndType(agentTxCmd, name, assetTypeId, assetId);
                        this.CompleteTransaction(txManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateAssetNameAndType", ex);
                    txManager.RollbackTransaction();
                    // As with the availability update, an exception is logged and rolled back and
                    // the method returns false, so the exception is not passed on to the caller.
                    return false;
                }
            }
        }
    }
}
