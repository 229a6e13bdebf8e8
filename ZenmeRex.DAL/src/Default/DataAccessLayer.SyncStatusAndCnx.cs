/*
 * Provides data-layer operations for user unit settings, report templates, measurement status and
 * deletion, cloud sync bookkeeping and Cnx measurement groups. Most of them delegate to one of two
 * collaborators. Writes go to _sqliteDataManager through a command from a TransactionManager
 * created for that call. The data call's success flag is then handed to CompleteTransaction. On an
 * exception, a write logs it, calls RollbackTransaction, and then either rethrows or returns
 * false. Reads go to _readManager with no transaction and log before rethrowing. A few reads check
 * _readManager for null first and return null or -1 instead.
 */
using System;
using System.Collections.Generic;
using ZenmeRex.DAL.Data;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.ModelEntities.CloudSyncronization;
using CnxInterface = ZenmeRex.ModelEntities.CnxModelEntities.Interface;


namespace ZenmeRex.DAL.Default
{
    public partial class DataAccessLayer : IDataAccessLayer, IDisposable, IReadDataAccessLayer, ISyncStatusInfoDAL, IFrameworkReadDataAccessLayer
    {
        #region #Methods

        /// <summary>
        /// Writes the user's temperature unit inside its own transaction. The transaction manager
        /// is created for this call rather than taken from the _transactionManager field, so each
        /// call opens and ends its transaction independently of other calls.
        /// </summary>
        public bool UpdateUserTemperature(string userId, int temperatureUnit)
        {
            bool result;
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    // BeginTransaction yields the command that the data manager call must receive,
                    // which ties the write to this call's transaction.
                    using (var command = transactionManager.BeginTransaction())
                    {
                        result = _sqliteDataManager.UpdateUserTemperature(command, userId, temperatureUnit);
                        // The data call's boolean is handed to CompleteTransaction while the
                        // command is still open. Result is kept in a local so it can be returned
                        // after the command's using block has disposed it.
                        CompleteTransaction(transactionManager, result);
                    }
                    return result;
                }
                catch(Exception exc)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("UpdateUserTemperature failed", exc);
                    // Rollback runs before the outer using block disposes the transaction manager.
                    // The bare throw rethrows the original exception with its stack trace intact.
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Follows the same transaction steps as UpdateUserTemperature, but a failure is logged,
        /// rolled back and reported as false instead of rethrown. Callers therefore cannot tell an
        /// exception apart from a data call that simply returned false.
        /// </summary>
        public bool UpdateUserLengthUnit(string userId, int lengthUnit)
        {
            bool result;
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        result = _sqliteDataManager.UpdateUserLengthUnit(command, userId, lengthUnit);
                        CompleteTransaction(transactionManager, result);
                    }
                    return result;
                }
                catch (Exception exc)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("UpdateUserLengthUnit failed", exc);
                    transactionManager.RollbackTransaction();
                    return false;
                }
            }
        }

        /// <summary>
        /// Stores the user's sync status code in a single transaction. Exceptions are logged,
        /// rolled back and rethrown, unlike UpdateUserLengthUnit, which swallows them.
        /// </summary>
        public bool UpdateSyncStatus(string userId, int syncStatus)
        {
            bool result;
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        result = _sqliteDataManager.UpdateSyncStatus(command, userId, syncStatus);
                        CompleteTransaction(transactionManager, result);
                    }
                    return result;
                }
                catch (Exception exc)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("UpdateUserTemperature failed", exc);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads through _readManager with no transaction. When no exception occurs, both the
        /// return flag and the out value come straight from the read manager.
        /// </summary>
        public bool GetUserTemperatureUnit(string userId, out int temperatureUnit)
        {
            try
            {
                return _readManager.GetUserTemperatureUnit(userId, out temperatureUnit);
            }
            catch (Exception exc)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("GetUserTemperatureUnit failed", exc);
                temperatureUnit = 1;
                throw;
            }
        }

        #endregion

        #region IReportGenerator_Methods

        /// <summary>
        /// Returns the read manager's list of report template names as it is. Failures are logged
        /// and rethrown, so callers see the read manager's own exception.
        /// </summary>
        public IList<string> RetrieveTemplateNames()
        {
            try
            {
                return _readManager.RetrieveTemplateNames();
            }
            catch (Exception exc)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("RetrieveTemplateNames failed", exc);
                throw;
            }
        }

        /// <summary>
        /// Returns the template bytes stored for the given title, exactly as the read manager
        /// supplies them.
        /// </summary>
        public byte[] RetrieveTemplateContent(string templateTitle)
        {
            try
            {
                return _readManager.RetrieveTemplateContent(templateTitle);
            }
            catch (Exception exc)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("RetrieveTemplateContent failed", exc);
                throw;
            }
        }

        /// <summary>
        /// Resolves a template title to its default template id through the read manager. Both this
        /// method and RetrieveTemplateContent are keyed on the same title string.
        /// </summary>
        public string GetDefaultReportTemplateIdByName(string templateTitle)
        {
            try
            {
                return _readManager.GetDefaultReportTemplateIdByName(templateTitle);
            }
            catch (Exception exc)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("GetDefaultReportTemplateIdByName failed", exc);
                throw;
            }
        }

        #endregion

        #region Implement_IDispose

        /// <summary>
        /// protected virtual disposing of the resources
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The _disposedValue flag turns every Dispose call after the first into a no-op.
            if (!_disposedValue)
            {
                // Managed references are dropped only on the explicit Dispose path. A call with
                // disposing set to false only sets the flag.
                if (disposing)
                {
                    // After disposal, the write methods find _sqliteDataManager null inside their
                    // try blocks, so they end in their logging and rollback paths. The
                    // _readManager field is left as it is.
                    _transactionManager = null;
                    _sqliteDataManager = null;
                }
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            // This public entry point always passes true, so the field references are released.
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Writes the caller's LocalDataStatus for one measurement within the given category, in a
        /// single transaction. The status stored is whatever dataStatus the caller passes.
        /// </summary>
        public bool UpdateMeasurementDetailWithDeletedStatus(string measurementId, LocalDataStatus dataStatus, MeasurementCategory measurementCategory)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateMeasurementWithDeletedStatus(command, measurementId, dataStatus, measurementCategory);
                        CompleteTransaction(transactionManager, result);
                        // Returning inside the command's using block still disposes the command
                        // before control leaves. The transaction manager is disposed after that.
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("UpdateMeasurementDetailWithDeletedStatus", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Passes both the measurement id and the detail object unchanged to the data manager.
        /// Exceptions are rethrown here, unlike the DeleteMeasurementFromDb overloads, which return
        /// false.
        /// </summary>
        public bool DeleteMeasurementByDetail(string measurementID, IMeasurementDetail detail)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.DeleteMeasurementByDetail(command, measurementID, detail);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("DeleteMeasurementByDetail", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes a measurement by detail id alone. It first resolves the detail's group and
        /// header ids, then calls the three-id delete on the data manager inside one transaction.
        /// </summary>
        public bool DeleteMeasurementFromDb(string measurementDetailId)
        {
            // A null id returns false before any lookup or transaction is started.
            if (measurementDetailId == null)
            {
                return false;
            }

            //Need to retrieve the header and group Ids first as we need to delete the records from table by using the IDs
            IMeasurementHeader hearderWthIDs = RetriveMeasurementHeaderAndGroupIdsByDetailId(measurementDetailId);
            // The header lookup above runs before this transaction exists and outside the try. Any
            // exception from it therefore reaches the caller without this method's logging or its
            // false result.
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        // The group and header ids are read from the looked-up header. If reading
                        // them throws, the catch below logs, rolls back and returns false.
                        var result = _sqliteDataManager.DeleteMeasurementFromDb(command, hearderWthIDs.MeasGroupId, hearderWthIDs.MeasHeaderId, measurementDetailId);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("DeleteMeasurementFromDB", exception);
                    transactionManager.RollbackTransaction();
                    return false;
                }
            }
        }

        /// <summary>
        /// This overload is for callers that already hold all three ids. It skips the header
        /// lookup, deletes in one transaction, and returns false on any exception.
        /// </summary>
        public bool DeleteMeasurementFromDb(string groupId, string headerId, string measurementDetailId)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.DeleteMeasurementFromDb(command, groupId, headerId, measurementDetailId);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("DeleteMeasurementFromDB", exception);
                    transactionManager.RollbackTransaction();
                    return false;
                }
            }
        }

        /// <summary>
        /// Sets delete status for the group, header and detail ids through
        /// UpdateDeleteStatusInLocalDb, whereas DeleteMeasurementFromDb calls the data manager's
        /// delete. Failures are logged, rolled back and reported as false.
        /// </summary>
        public bool UpdateDeleteStatusInDb(string groupId, string headerId, string measurementDetailId)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateDeleteStatusInLocalDb(command, groupId, headerId, measurementDetailId);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }

                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("UpdateDeleteStatusInDbByGroupId", exception);
                    transactionManager.RollbackTransaction();
                    return false;
                }
            }

        }

        /// <summary>
        /// Pages data for a virtualization framework model. The recordsFrom and noOfRecords values
        /// are forwarded unchanged, so the read manager applies the paging.
        /// </summary>
        public IList<T> RetrieveData<T>(IBaseVirtualizationFrameworkModelEntity model, int recordsFrom, int noOfRecords) where T : class
        {
            // A missing read manager yields null instead of an exception, so callers must handle a
            // null list.
            if (_readManager == null)
            {
                return null;
            }
            try
            {
                return _readManager.RetrieveData<T>(model, recordsFrom, noOfRecords);
            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("IReadDataAccessLayer.RetrieveData failed", exception);
                throw;
            }
        }

        /// <summary>
        /// GetMeasurementIDsByModifiedDate
        /// </summary>
        /// <returns>measurement id list</returns>
        IList<string> IReadDataAccessLayer.RetrieveMeasurementDetailIdsByModifiedDate(string userAccountId, string modifiedDate, string searchText
             , List<string> _measurementTypeIds, MeasurementCategory category)
        {
            // This is an explicit interface implementation, reachable only through an
            // IReadDataAccessLayer reference. It returns null when no read manager is set.
            if (_readManager == null)
            {
                return null;
            }
            try
            {
                // The modifiedDate arrives as a string, so its expected format is set by the read
                // manager. The search text, type id list and category are also applied there.
                return _readManager.GetMeasurementDetailIdsByModifiedDate(userAccountId, modifiedDate, searchText, _measurementTypeIds, category);
            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("IReadDataAccessLayer.GetMeasurementDetailIdsByModifiedDate failed", exception);
                throw;
            }
        }

        /// <summary>
        /// UpdateMeasurementDetailStatus
        /// </summary>
        public bool UpdateMeasurementDetailStatus(string detailId, LocalDataStatus dataStatus, string objectStatusId)
        {
            // Writes both a LocalDataStatus and an object status id for one detail in a single
            // transaction. Exceptions are logged, rolled back and rethrown.
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateMeasurementDetailStatus(command, detailId, dataStatus, objectStatusId);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("UpdateUserTemperature failed", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }
        /// <summary>
        /// Header-level counterpart of UpdateMeasurementDetailStatus. Updating a detail, its header
        /// and its group takes three separate transactions, so a caller changing all three gets no
        /// atomicity across them.
        /// </summary>
        public bool UpdateMeasurementHeaderStatus(string headerId, LocalDataStatus dataStatus, string objectStatusId)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateMeasurementHeaderStatus(command, headerId, dataStatus, objectStatusId);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("UpdateUserTemperature failed", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }
        /// <summary>
        /// Group-level update that also records whether the group is synchronized with the cloud, a
        /// flag the detail and header variants do not take.
        /// </summary>
        public bool UpdateMeasurementGroupStatus(string groupId, LocalDataStatus dataStatus, string objectStatusId, bool isSyncronizedWithCloud)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateMeasurementGroupStatus(command, groupId, dataStatus, objectStatusId, isSyncronizedWithCloud);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("FAILED:UpdateUserTemperature", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }


        #region ISyncStatusInfoDAL

        /// <summary>
        /// Returns the id of the sync status row for a user and data type. The value -1 comes back
        /// only when no read manager is set; any other value comes from the read manager.
        /// </summary>
        int ISyncStatusInfoDAL.GetSyncStatusInformationID(string userID, SyncStatusInfoDataType dataType)
        {
            if (_readManager == null)
            {
                return -1;
            }
            try
            {
                return _readManager.GetSyncStatusInformationId(userID, dataType);
            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("FAILED: GetSyncStatusInformationID", exception);
                throw;
            }
        }

        /// <summary>
        /// Fetches a sync status record by numeric id, such as one returned by
        /// GetSyncStatusInformationID. Returns null when no read manager exists.
        /// </summary>
        ISyncStatusInformation ISyncStatusInfoDAL.GetSyncStatusInformation(int ID)
        {
            if (_readManager == null)
            {
                return null;
            }
            try
            {
                return _readManager.GetSyncStatusInformation(ID);
            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("FAILED: GetSyncStatusInformation", exception);
                throw;
            }
        }

        /// <summary>
        /// Overload keyed by user and data type instead of by id, so no separate id lookup is
        /// needed first.
        /// </summary>
        ISyncStatusInformation ISyncStatusInfoDAL.GetSyncStatusInformation(string userID, SyncStatusInfoDataType dataType)
        {
            if (_readManager == null)
            {
                return null;
            }
            try
            {
                return _readManager.GetSyncStatusInformation(userID, dataType);
            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("FAILED: GetSyncStatusInformation", exception);
                throw;
            }
        }

        /// <summary>
        /// Writes the total and downloaded counts for a sync status row, then returns the DateTime?
        /// produced by the data manager.
        /// </summary>
        DateTime? ISyncStatusInfoDAL.UpdateSyncStatusInformation(int id, string userId, int totalDataCount, int downloadedDataCount)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateSyncStatusInformation(command, id, userId, totalDataCount, downloadedDataCount);
                        // A value in the DateTime? counts as success for CompleteTransaction, and
                        // null counts as failure. Either way, the same nullable value is passed
                        // back to the caller.
                        CompleteTransaction(transactionManager, result.HasValue);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("FAILED:UpdateSyncStatusInformation", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates only the total count of the row with this id. As in the full update, success
        /// means the returned DateTime? has a value.
        /// </summary>
        DateTime? ISyncStatusInfoDAL.UpdateSyncStatusInformationTotalDataCount(int ID, int totalDataCount)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateSyncStatusInformationTotalDataCount(command, ID, totalDataCount);
                        CompleteTransaction(transactionManager, result.HasValue);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("FAILED:UpdateSyncStatusInformationTotalDataCount", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Inserts a sync status record in its own transaction. The data manager's boolean serves
        /// both as the completion flag and as the return value.
        /// </summary>
        bool ISyncStatusInfoDAL.AddSyncStatusInformation(ISyncStatusInformation data)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.AddSyncStatusInformation(command, data);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("FAILED:AddSyncStatusInformation", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets the modified date of the measurement found by detail id, in one transaction. The
        /// DateTime is passed through unchanged, so any time zone handling belongs to the data
        /// manager.
        /// </summary>
        public bool UpdateMeasurementModifiedDateByDetailId(string detailId, DateTime modifiedDate)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateMeasurementModifiedDateByDetailId(command, detailId, modifiedDate);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("UpdateMeasurementModifiedDateByDetailId", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the whole detail object in one transaction. Which fields are persisted is decided
        /// by the data manager's UpdateMeasurementDetail.
        /// </summary>
        public bool UpdateMeasurementDetail(IMeasurementDetail detail)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateMeasurementDetail(command, detail);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("UpdateMeasurementDetail", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates only the metadata string of a detail found by id, a narrower write than
        /// UpdateMeasurementDetail.
        /// </summary>
        public bool UpdateMeasurementDetailMetaDataById(string detailId, string metaData)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateMeasurementDetailMetaDataById(command, detailId, metaData);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("UpdateMeasurementDetailMetaDataById", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns hash data for a user, grouped under string keys in the form the read manager
        /// builds, for the hashes the caller supplies. Unlike RetrieveData, there is no null check
        /// on _readManager here.
        /// </summary>
        public IDictionary<string, List<IMeasurementDetailHashData>> RetriveMeasurementDetailHashDataByUserAndHashes(string userId,
            List<string> hashes)
        {
            try
            {
                return _readManager.GetAllMeasurementDetailHashDataByUserAndHashes(userId, hashes);
            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("RetriveMeasurementDetailsByUserIdAndHashes failed", exception);
                throw;
            }
        }

        /// <summary>
        /// Read-only lookup with no transaction. The detail id list goes to the read manager
        /// unchanged, and any exception is logged and rethrown.
        /// </summary>
        public IList<string> RetrieveMeasurementTypesByDetailIds(IList<string> detailIds)
        {
            try
            {
                return _readManager.RetrieveMeasurementTypesByDetailIds(detailIds);
            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("RetrieveMeasurementTypesByDetailIds failed", exception);
                throw;
            }
        }

        /// <summary>
        /// Passes the candidate detail ids to the read manager and returns the list of active ids
        /// it produces.
        /// </summary>
        public List<string> GetActiveMeasurementDetailIds(List<string> measurementDetialIds)
        {
            try
            {
                return _readManager.GetActiveMeasurementDetailIds(measurementDetialIds);

            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("GetActiveMeasurementDetailIds failed", exception);
                throw;
            }
        }

        /// <summary>
        /// Stores the offset for a user through UpdateSyncMeasurementsUpdatedStatus.
        /// GetUpdateModifiedMeasurementOffset reads a value back through
        /// GetSyncMeasurementsUpdatedOffset, which also takes a data type that this write does not.
        /// </summary>
        public bool UpdateModifiedMeasurementOffset(int offset, string userID)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateSyncMeasurementsUpdatedStatus(command, offset, userID);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("FAILED:AddSyncStatusInformation", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the read manager's success flag and fills offset from the same call. The out
        /// value only reaches the caller when the call returns without throwing.
        /// </summary>
        public bool GetUpdateModifiedMeasurementOffset(string userID, SyncStatusInfoDataType syncStatusInfoDataType, out int offset)
        {
            try
            {
                return _readManager.GetSyncMeasurementsUpdatedOffset(userID, syncStatusInfoDataType, out offset);

            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("GetActiveMeasurementDetailIds failed", exception);
                throw;
            }
        }

        /// <summary>
        /// Writes the load data value for a user in its own transaction. GetSyncLoadDataStatus is
        /// the matching read.
        /// </summary>
        public bool UpdateLoadDataForSync(int loadData, string userID)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateLoadDataForSync(command, loadData, userID);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("FAILED:UpdateLoadDataForSync", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the sync in progress value for a user. Because it is a separate transaction from
        /// UpdateLoadDataForSync, the two values change independently.
        /// </summary>
        public bool UpdateSyncInProgress(int syncInProgress, string userID)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateSyncInProgress(command, syncInProgress, userID);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("FAILED:UpdateSyncInProgress", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the read manager's flag and out value for the user's load data status, logging
        /// and rethrowing on failure.
        /// </summary>
        public bool GetSyncLoadDataStatus(string userID, out int loadData)
        {
            try
            {
                return _readManager.GetSyncLoadDataStatus(userID, out loadData);

            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("GetSyncLoadDataStatus failed", exception);
                throw;
            }
        }

        /// <summary>
        /// Reads back the value stored by UpdateSyncInProgress through the read manager. The out
        /// parameter is filled from the same call.
        /// </summary>
        public bool GetSyncProgressStatus(string userID, out int syncInProgress)
        {
            try
            {
                return _readManager.GetSyncProgressStatus(userID, out syncInProgress);

            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("GetSyncProgressStatus failed", exception);
                throw;
            }
        }

        public bool GetServicePasswowrd(string userID, out string servicePWD)
        {
            servicePWD = string.Empty;
            return true;
        }

        /// <summary>
        /// Creates each measurement group in its own transaction, in list order. Groups already
        /// processed are not undone if a later group throws; only the failing group's transaction
        /// is rolled back.
        /// </summary>
        public bool CreateEeVeeMeasurements(IList<CnxInterface.IMeasurementGroup<CnxInterface.IMeasurementHeader<CnxInterface.IEeVeeMeasurementDetail>>> measurements)
        {
            // Starts as true, so an empty list returns true. For example, results of true, false,
            // true leave it false, while all three groups are still attempted.
            bool allCreated = true;
            // A null list throws from the foreach itself, outside any try, so nothing is logged
            // here.
            foreach (var measurement in measurements)
            {
                using (ITransactionManager transactionManager = new TransactionManager())
                {
                    try
                    {
                        using (var command = transactionManager.BeginTransaction())
                        {
                            // transResult decides how this group's transaction is completed.
                            // A false result also makes the method return false.
                            bool transResult = _sqliteDataManager.CreateCnxMeasurements(command, measurement);
                            CompleteTransaction(transactionManager, transResult);
                            allCreated &= transResult;

                        }
                    }

                    catch (Exception exception)
                    {
                        ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("CreateEeVeeMeasurements failed", exception);
                        transactionManager.RollbackTransaction();
                        // Rethrowing ends the loop, so groups after the failing one are never
                        // attempted.
                        throw;
                    }
                }
            }
            // Reaching this line means no group threw. It returns true only if every individual
            // transResult value was true.
            return allCreated;
        }

        /// <summary>
        /// This is the single-group form of CreateEeVeeMeasurements and uses the same
        /// CreateCnxMeasurements call. It returns the result of that call when no exception was thrown.
        /// </summary>
        public bool CreateEeVeeMeasurement(CnxInterface.IMeasurementGroup<CnxInterface.IMeasurementHeader<CnxInterface.IEeVeeMeasurementDetail>> measurement)
        {
            bool result = false;
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        bool transResult = _sqliteDataManager.CreateCnxMeasurements(command, measurement);
                        CompleteTransaction(transactionManager, transResult);
                        result = transResult;

                    }
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("CreateEeVeeMeasurement failed", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
            // Returned after both using blocks have disposed the command and the transaction
            // manager.
            return result;
        }

        /// <summary>
        /// Pages a user's modified Cnx groups, filtered by status and ordered by sortOrder. The
        /// startElement and pageSize values go to the read manager unchanged.
        /// </summary>
        public IList<CnxInterface.IMeasurementGroup<CnxInterface.IMeasurementHeader<CnxInterface.IEeVeeMeasurementDetail>>> RetrieveModifiedCnxMeasurementGroupsByUserIdAndStatus(string userAccountId, SortType sortOrder,
            LocalDataStatus status, int startElement, int pageSize)
        {
            try
            {
                return _readManager.RetrieveModifiedCnxMeasurementGroupsByUserIdAndStatus(userAccountId, sortOrder, status, startElement, pageSize);

            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("RetrieveModifiedCnxMeasurementGroupsByUserIdAndStatus failed", exception);
                throw;
            }
        }

        /// <summary>
        /// Returns the headers under one group. Together with
        /// RetrieveCnxMeasurementDetailsByHeaderIdAndStatus, this lets a caller walk from group to
        /// header to detail.
        /// </summary>
        public IList<CnxInterface.IMeasurementHeader<CnxInterface.IEeVeeMeasurementDetail>> RetrieveCnxMeasurementHeadersByGroupIdAndStatus(string measurementGroupId)
        {
            try
            {
                return _readManager.RetrieveCnxMeasurementHeadersByGroupIdAndStatus(measurementGroupId);

            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("RetrieveCnxMeasurementHeadersByGroupIdAndStatus failed", exception);
                throw;
            }
        }


        /// <summary>
        /// Returns a single detail per header id rather than a list.
        /// </summary>
        public CnxInterface.IEeVeeMeasurementDetail RetrieveCnxMeasurementDetailsByHeaderIdAndStatus(string measurementHeaderId)
        {
            try
            {
                return _readManager.RetrieveCnxMeasurementDetailsByHeaderIdAndStatus(measurementHeaderId);

            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("RetrieveCnxMeasurementDetailsByHeaderIdAndStatus failed", exception);
                throw;
            }
        }

        /// <summary>
        /// Updates a Cnx group and its contents in one transaction through UpdateCnxMeasurements.
        /// </summary>
        public bool UpdateCnxMeasurement(CnxInterface.IMeasurementGroup<CnxInterface.IMeasurementHeader<CnxInterface.IEeVeeMeasurementDetail>> measurement)
        {
            // Starts as true, so a null measurement skips the data call, still completes the
            // transaction with true, and returns true.
            bool result = true;
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        if (measurement != null)
                        {
                            result = _sqliteDataManager.UpdateCnxMeasurements(command, measurement);
                        }
                        CompleteTransaction(transactionManager, result);
                    }
                    return result;
                }
                catch (Exception exception)
                {
                    ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("UpdateCnxMeasurement", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }

        }
        /// <summary>
        /// Existence check for a detail, scoped to a user. Exceptions are logged and rethrown
        /// rather than read as false.
        /// </summary>
        public bool IsCnxMeasurementDetailAvailable(string userid, string detailID)
        {
            try
            {
                return _readManager.IsCnxMeasurementDetailAvailable(userid, detailID);
            }
            catch (Exception exception)
            {
                ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("IsCnxMeasurementDetailAvailable failed", exception);
                throw;
            }
        }
    }
}
