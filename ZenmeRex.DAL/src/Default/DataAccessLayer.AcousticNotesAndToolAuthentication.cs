/*
 * Wraps acoustic measurement, text-note and photo-note data, application idle status and tool
 * authentication records in one partial data-access class. Every write follows the same pattern:
 * it creates a TransactionManager, begins a transaction, calls the matching _sqliteDataManager
 * method with that transaction and passes the boolean outcome to CompleteTransaction. On an
 * exception a write logs it, calls RollbackTransaction on the manager, and then either returns
 * false or rethrows, depending on the method. Reads go to _readManager, either directly or inside
 * a try/catch that logs and then rethrows or returns a fallback value. Callers must therefore know
 * which behaviour each method has.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Utils;
using System.Collections;
using ZenmeRex.ModelEntities.Membership;
using Newtonsoft.Json;
#endregion

namespace ZenmeRex.DAL.Default
{
    public partial class DataAccessLayer : IDataAccessLayer, IDisposable, IReadDataAccessLayer, ISyncStatusInfoDAL, IFrameworkReadDataAccessLayer
    {
        #region Acoustic data access methods

        public bool DeleteAcousticMeasurementFromDb(string groupId, string measurementDetailId)
        {
            // The manager is the outer using, so it is still alive in the catch block and
            // RollbackTransaction can run there. The inner transaction object has already been
            // disposed by the time control reaches the catch.
            using (var transactionManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transactionManager.BeginTransaction())
                    {
                        // Both the group id and the detail id go to the data manager; this layer
                        // does not check that they belong together.
                        var result = _sqliteDataManager.DeleteAcousticMeasurementFromDb(transaction, groupId, measurementDetailId);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    // Failures are swallowed here and turned into false, so a caller cannot tell
                    // an exception from a delete that reported no success.
                    ZenmeRexLogger.Logger.LogException(nameof(DeleteAcousticMeasurementFromDb), ex);
                    transactionManager.RollbackTransaction();
                    return false;
                }
            }
        }

        /// <summary>
        /// Works on a whole group id rather than one measurement detail, and like the delete above
        /// it returns false instead of rethrowing.
        /// </summary>
        public bool UpdateDeleteStatusInDbForAcoustic(string groupId)
        {
            using (var transactionManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateDeleteStatusInLocalDbForAcoustic(transaction, groupId);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(UpdateDeleteStatusInDbForAcoustic), ex);
                    transactionManager.RollbackTransaction();
                    return false;
                }
            }
        }

        public IList<ITextNote> GetAcousticTextNotes(string detailId)
        {
            try
            {
                // The read runs outside any transaction, so it sees whatever has been committed at
                // call time.
                return _readManager.GetAcousticTextNotes(detailId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"GetAcousticTextNotes failed", ex);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// Unlike DeleteAcousticMeasurementFromDb, this delete rethrows after rollback, so callers
        /// must handle exceptions as well as a false result.
        /// </summary>
        public bool DeleteAcousticTextNoteFromDb(string id)
        {
            using (var transactionManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transactionManager.BeginTransaction())
                    {
                        // Delete notes from Local db.
                        var result = _sqliteDataManager.DeleteAcousticTextNoteFromDb(transaction, id);

                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(DeleteAcousticTextNoteFromDb), ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Has no try/catch, so any exception from the read manager reaches the caller without
        /// being logged here.
        /// </summary>
        public DateTime GetAcousticTextNoteModifiedDateById(string id)
        {
            return _readManager.GetAcousticTextNoteModifiedDateById(id);
        }

        /// <summary>
        /// The status arrives as a raw int and is passed on unchanged; no check against
        /// LocalDataStatus is made at this level.
        /// </summary>
        public bool UpdateAcousticTextNoteLocalDataStatus(int status, string id)
        {
            using (var transactionManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateAcousticTextNoteLocalDataStatus(transaction, status, id);

                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(UpdateAcousticTextNoteLocalDataStatus), ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        public ITextNote GetAcousticTextNoteById(string textNoteId)
        {
            try
            {
                return _readManager.GetAcousticTextNoteById(textNoteId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"GetAcousticTextNoteById failed", ex);
                throw;
            }
        }

        /// <summary>
        /// The caller supplies a measurement detail id, but the status change is applied to the
        /// group that detail belongs to.
        /// </summary>
        public bool UpdateAcousticMeasurementGroupWithDeletedStatus(string measurementDetailId, LocalDataStatus dataStatus)
        {
            using (var transactionManager = new TransactionManager())
            {
                try
                {
                    // The group id lookup runs before BeginTransaction, so it is not part of the
                    // transaction that performs the update.
                    var groupId = _readManager.RetrieveAcousticMeasurementGroupId(measurementDetailId);
                    using (var transaction = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateAcousticMeasurementGroupWithDeletedStatus(transaction, groupId, dataStatus);

                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException($"UpdateAcousticMeasurementGroupWithDeletedStatus failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        public List<IMeasurementHeirarchyId> GetAcousticMeasurementHeirarchyIdsListBasedOnPath(List<string> filePaths)
        {
            // Passes the list straight through with no logging or error handling.
            return _readManager.GetAcousticMeasurementHeirarchyIdsListBasedOnPath(filePaths);
        }

        /// <summary>
        /// Delete Measurements Based on Path For Acoustic.
        /// </summary>
        /// <param name="pathList"></param>
        /// <param name="isFcCloudEntry"></param>
        /// <returns></returns>
        public bool DeleteMeasurementsBasedOnPathForAcoustic(List<string> pathList, bool isFcCloudEntry)
        {
            // Either marks measurements as deleted in bulk (cloud entries) or physically removes
            // them (local entries), all inside one transaction.
            using (var transactionManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transactionManager.BeginTransaction())
                    {
                        var result = false;

                        // The Deleted status is resolved to its stored id string once, so the
                        // filter below can compare ids by string equality.
                        string _deletedObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
                        // The hierarchy ids are read through _readManager, not through the open
                        // transaction, before any change is made.
                        List<IMeasurementHeirarchyId> measurementList = GetAcousticMeasurementHeirarchyIdsListBasedOnPath(pathList);

                        if (isFcCloudEntry)
                        {
                            // Cloud entries are only flagged, not removed, and the flag is passed
                            // on so the data manager can tell this path apart.
                            result = _sqliteDataManager.UpdateDeleteStatusInBulkForAcoustic(transaction, measurementList, isFcCloudEntry);
                        }
                        else
                        {
                            // Selects entries that are already marked Deleted but still have
                            // LocalDataStatus.New. For example, if details A, B and C are found
                            // and only B matches, the bulk delete below removes only A and C.
                            var deletedItems = measurementList.Where(x => x.ObjectStatusId == _deletedObjectStatusId && x.LocalDataStatus == LocalDataStatus.New).ToList();

                            // ToList never yields null, so in practice the Any check alone decides
                            // whether filtering runs.
                            if (deletedItems != null && deletedItems.Any())
                            {
                                foreach (var item in deletedItems)
                                {
                                    // Removal matches on MeasurementDetailId, so every entry
                                    // sharing that detail id is dropped, not just the entry that
                                    // met the filter.
                                    measurementList.RemoveAll(x => x.MeasurementDetailId == item.MeasurementDetailId);
                                }
                            }

                            result = _sqliteDataManager.DeleteBulkMeasurementsHeirarchyForAcoustic(transaction, measurementList);
                        }

                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    // The exception is rethrown after rollback, so a failed bulk operation
                    // surfaces to the caller rather than becoming false.
                    ZenmeRexLogger.Logger.LogException("FAILED:DeleteMeasurementsBasedOnPathForAcoustic", exception);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates a photo note and then refreshes its measurement group's data status and modified
        /// date in the same transaction, so both changes share one outcome.
        /// </summary>
        public bool UpdateAcousticPhotoNoteAndUpdateMeasurementGroup(IPhotoNote photoNote)
        {
            // No initial value is needed: the try path always assigns it, and the catch path
            // always rethrows.
            bool result;

            using (var transactionManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transactionManager.BeginTransaction())
                    {
                        result = _sqliteDataManager.UpdateAcousticPhotoNote(transaction, photoNote);
                        // The group is only touched when the note update succeeded. A failed note
                        // update leaves result false and skips the group update.
                        if (result)
                        {
                            result = _sqliteDataManager.UpdateAcousticMeasurementGroupDataStatusAndModifiedDate(transaction, photoNote.MeasurementGroupId);
                        }

                        CompleteTransaction(transactionManager, result);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException($"UpdateAcousticPhotoNoteAndUpdateMeasurementGroup failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }

            // Returned only after the manager has been disposed, so the value reflects the
            // completed transaction handling.
            return result;
        }

        public IPhotoNote GetAcousticPhotoNoteById(string photoNoteId)
        {
            try
            {
                // Logs and rethrows, matching the other single-item note reads.
                return _readManager.GetAcousticPhotoNoteById(photoNoteId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"GetAcousticPhotoNoteById failed", ex);
                throw;
            }
        }

        public DateTime GetAcousticPhotoNoteModifiedDateById(string id)
        {
            // No try/catch here, unlike GetAcousticPhotoNoteById, so failures propagate unlogged.
            return _readManager.GetAcousticPhotoNoteModifiedDateById(id);
        }

        /// <summary>
        /// Mirrors UpdateAcousticTextNoteLocalDataStatus for photo notes: a raw int status, and
        /// exceptions rethrown after rollback.
        /// </summary>
        public bool UpdateAcousticPhotoNoteLocalDataStatus(int status, string id)
        {
            using (var transactionManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateAcousticPhotoNoteLocalDataStatus(transaction, status, id);

                        CompleteTransaction(transactionManager, result);

                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(UpdateAcousticPhotoNoteLocalDataStatus), ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        public string GetAcousticMeasurementOriginalName(string detailId)
        {
            try
            {
                // Looked up by measurement detail id; errors are logged and rethrown.
                return _readManager.GetAcousticMeasurementOriginalName(detailId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"GetAcousticMeasurementOriginalName failed", ex);
                throw;
            }
        }

        public bool CheckIfGivenAcousticMeasFileFilePathAndOrignalNameIsPresent(string filePath)
        {
            // A direct pass-through with no error handling.
            return _readManager.CheckIfGivenAcousticMeasFileFilePathAndOrignalNameIsPresent(filePath);
        }

        /// <summary>
        /// Method to assign asset to Acoustic measurement
        /// </summary>
        /// <param name="measurementDetailId">MeasurementDetailId</param>
        /// <param name="assetId">assetId</param>
        /// <param name="assetDescription">assetDescription</param>
        /// <param name="modifiedDateTime">modifiedDateTime</param>
        /// <returns>Success/Failure</returns>
        public bool AssignAssetToMeasurement(string measurementDetailId, string assetId, string assetDescription, DateTime modifiedDateTime)
        {
            using (var transactionManager = new TransactionManager())
            {
                // The initial true is always overwritten by the data manager call or bypassed by
                // the catch, which returns false.
                bool result = true;
                try
                {
                    using (var transaction = transactionManager.BeginTransaction())
                    {
                        // The caller supplies the modified timestamp; none is generated here.
                        result = _sqliteDataManager.AssignAssetToMeasurement(transaction, measurementDetailId, assetId, assetDescription, modifiedDateTime);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException($"AssignAssetToMeasurement for Acoustic measurements", ex);
                    transactionManager.RollbackTransaction();
                    // Asset assignment failures become false rather than exceptions.
                    return false;
                }
            }
        }

        public bool UnAssignAssetToMeasurement(string measurementDetailId, DateTime modifiedDateTime)
        {
            using (var transactionManager = new TransactionManager())
            {
                bool result = true;

                try
                {
                    // Whether tags exist is read before the transaction begins and is passed to
                    // the unassign call, which receives it as a flag.
                    bool areTagsAvailable = _readManager.IsAcousticTagsAvailable(measurementDetailId);

                    using (var transaction = transactionManager.BeginTransaction())
                    {
                        result = _sqliteDataManager.UnAssignAssetToMeasurement(transaction, measurementDetailId, modifiedDateTime, areTagsAvailable);

                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException($"UnAssignAssetToMeasurement for Acoustic measurements", ex);
                    transactionManager.RollbackTransaction();
                    // Like assignment, a failure is reported only as false after logging and
                    // rollback.
                    return false;
                }
            }
        }

        public IList<string> RetrieveAcousticMeasurementIdsByFilePaths(IList<string> detailIds)
        {
            try
            {
                // The input list is passed unchanged to the read manager, and the result is
                // returned as given.
                return _readManager.RetrieveAcousticMeasurementIdsByFilePaths(detailIds);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"RetrieveAcousticMeasurementIdsByFilePaths failed", ex);
                // Failure yields an empty list, so a caller cannot distinguish an error from no
                // matches.
                return new List<string>();
            }
        }

        public bool IsAnyAcousticMeasurementInNonCloud(IEnumerable<string> measurementIds)
        {
            try
            {
                // Answers whether any of the given ids qualifies; the test itself lives in the
                // read manager.
                return _readManager.IsAnyAcousticMeasurementInNonCloud(measurementIds);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"IsAnyAcousticMeasurementInNonCloud", ex);
                // An exception is reported as false, the same answer as "none found".
                return false;
            }
        }
        #endregion

        #region IdleApplications
        /// <summary>
        /// Returns nothing, so the data manager's result is used only to complete the transaction.
        /// Failures are logged and rolled back but never reach the caller.
        /// </summary>
        public void UpdateApplicationIdleStatus(string userId, bool isAppIdle)
        {
            using (var transactionManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateApplicationIdleStatus(transaction, userId, isAppIdle);

                        CompleteTransaction(transactionManager, result);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException($"UpdateApplicationIdleStatus failed", ex);
                    transactionManager.RollbackTransaction();
                }
            }
        }

        public bool GetApplicationIdleStatus(string userId, out int status)
        {
            try
            {
                // The bool return and the out status both come straight from the read manager.
                return _readManager.GetApplicationIdleStatus(userId, out status);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"GetApplicationIdleStatus failed", ex);
                // Because out parameters are passed by reference, the caller's variable is left at
                // 0 even though the exception is rethrown.
                status = 0;
                throw;
            }
        }
        #endregion

        #region NEXT GEN MOBILE 1.11
        /// <summary>
        /// Stores a tool's serial number, token, token validity, pin and owning user account in one
        /// transactional write.
        /// </summary>
        public bool CreateToolAuthenticationData(string serialNumber, string token, long tokenValidity, string pin, string userAccountId)
        {
            bool result;

            using (var transactionManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transactionManager.BeginTransaction())
                    {
                        // Token validity is a long and is stored as given; this layer does not
                        // interpret or check it.
                        result = _sqliteDataManager.CreateToolAuthenticationData(transaction, serialNumber, token, tokenValidity, pin, userAccountId);
                        CompleteTransaction(transactionManager, result);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException($"CreateToolAuthenticationData failed", ex);
                    transactionManager.RollbackTransaction();
                    // Any exception ends as false after rollback, so callers only see a boolean.
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns every record the read manager finds for the serial number and user account pair.
        /// </summary>
        public IList<IToolAuthentication> GetToolAuthenticationData(string serialNumber, string userAccountId)
        {
            try
            {
                return _readManager.GetToolAuthenticationData(serialNumber, userAccountId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"GetToolAuthenticationData failed", ex);
                // Read failures are logged and rethrown rather than replaced by an empty list.
                throw;
            }
        }
        #endregion NEXT GEN MOBILE 1.11
    }
}
