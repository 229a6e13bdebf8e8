/*
 * Implements the asset-assignment, local-data-status, sync-status, user-credential, patch-table
 * and measurement-detail parts of the data access layer by handing each operation to one of two
 * shared collaborators: reads go to _readManager and writes go to _sqliteDataManager. Each write
 * opens its own TransactionManager, gets a command from BeginTransaction, runs one or more
 * data-manager calls on that command, and passes the boolean outcome to CompleteTransaction; any
 * exception triggers RollbackTransaction. Multi-step writes chain their steps on a status flag, so
 * a later step runs only when the earlier one returned true, and every step shares one
 * transaction. Most failures are logged through ZenmeRexLogger and rethrown. A few methods turn
 * exceptions into false or an empty list, so callers must check the return value as well as catch.
 */
using ZenmeRex.DAL.Data;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
//user
using User = ZenmeRex.ModelEntities.Membership.Default.User;
using IReadDataAccessLayer = ZenmeRex.DAL.Interface.IReadDataAccessLayer;

namespace ZenmeRex.DAL.Default
{
    public partial class DataAccessLayer : IDataAccessLayer, IDisposable, IReadDataAccessLayer, ISyncStatusInfoDAL,
        IFrameworkReadDataAccessLayer
    {
        #region IWriteDataAccessLayer Implementation

        /// <summary>
        /// Assign Asset details to Measurements passed
        /// </summary>
        /// <param name="measurementDetailIds"></param>
        /// <param name="assetId"></param>
        /// <param name="assetDescription"></param>
        /// <param name="containerPath"></param>
        /// <param name="modifiedDateTime"></param>
        /// <returns></returns>
        public bool AssignAssetToMeasurementList(
            IList<KeyValuePair<string, MeasurementCategory>> measurementDetailIds, string assetId,
            string assetDescription, string containerPath,
            DateTime modifiedDateTime)
        {
            // A new TransactionManager is created for each call, so these writes never share a
            // transaction with other DataAccessLayer calls. The using block disposes it on every
            // exit path, including the rethrow below.
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                // Starts true. An empty input list, or one with no matching categories, skips
                // every stage, still completes the transaction with true, and returns true.
                bool status = true;
                try
                {
                    // All three category stages below run on this single command. They belong to
                    // the same transaction and are settled together by the one CompleteTransaction
                    // call at the end.
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        #region ACVolt

                        // Picks only the ids tagged ACVolt. Example: for
                        // [("a",ACVolt),("b",DCVolt),("c",AcPlusDcVolt),("d",AcousticMeasurement)]
                        // this yields ["a"].
                        IList<string> detailIds =
                            measurementDetailIds.Where(x => x.Value == MeasurementCategory.ACVolt).Select(x => x.Key)
                                .ToList();
                        // With no ACVolt ids the stage is skipped, and status keeps its starting
                        // value of true.
                        if (detailIds.Count > 0)
                        {
                            // Writes assetId, assetDescription, containerPath and modifiedDateTime
                            // for all ACVolt ids in one call. The returned flag decides whether
                            // the header update and the later stages run.
                            status = _sqliteDataManager.AssignAssetToMeasurementList(sqlCommand, detailIds, assetId,
                                assetDescription, containerPath, modifiedDateTime, MeasurementCategory.ACVolt);

                            // The header status update runs only after the asset assignment
                            // succeeded. A false from either call leaves status false and blocks
                            // the later stages.
                            if (status)
                                status = _sqliteDataManager.UpdateMeasurementHeaderListDataStatus(sqlCommand, detailIds,
                                    modifiedDateTime, MeasurementCategory.ACVolt);
                        }

                        #endregion

                        #region DCVolt

                        // Each later stage is guarded on status. Once any step returns false,
                        // nothing further is written before CompleteTransaction receives false.
                        if (status)
                        {
                            // DCVolt and AcPlusDcVolt ids are gathered into one list. In the
                            // earlier example this yields ["b","c"].
                            detailIds = measurementDetailIds.Where(x =>
                                x.Value == MeasurementCategory.DCVolt ||
                                x.Value == MeasurementCategory.AcPlusDcVolt).Select(x => x.Key).ToList();
                            if (detailIds.Count > 0)
                            {
                                // Both DCVolt and AcPlusDcVolt ids are written with
                                // MeasurementCategory.AcPlusDcVolt. The category handed to the
                                // data manager is therefore this fixed value, not each id's own
                                // tag.
                                status = _sqliteDataManager.AssignAssetToMeasurementList(sqlCommand, detailIds, assetId,
                                    assetDescription, containerPath, modifiedDateTime, MeasurementCategory.AcPlusDcVolt);

                                // The header update uses the same AcPlusDcVolt category as the
                                // assignment just above, and runs only if that assignment returned
                                // true.
                                if (status)
                                    status = _sqliteDataManager.UpdateMeasurementHeaderListDataStatus(sqlCommand,
                                        detailIds, modifiedDateTime, MeasurementCategory.AcPlusDcVolt);
                            }
                        }

                        #endregion

                        #region Acoustic

                        // Reached only if both voltage stages succeeded or were skipped for having
                        // no ids.
                        if (status)
                        {
                            // Acoustic ids are collected separately. In the earlier example this
                            // yields ["d"].
                            detailIds = measurementDetailIds
                                .Where(x => x.Value == MeasurementCategory.AcousticMeasurement)
                                .Select(x => x.Key).ToList();
                            if (detailIds.Any())
                            {
                                // Acoustic measurements go through a dedicated data-manager call
                                // that takes no containerPath and no category. Unlike the two
                                // voltage stages, no header status update follows it.
                                status = _sqliteDataManager.AssignAssetToAcousticMeasurementList(sqlCommand, detailIds,
                                    assetId, assetDescription, modifiedDateTime);
                            }
                        }

                        #endregion

                        // Runs once after all stages with the accumulated status, so the whole
                        // batch is settled as one unit.
                        CompleteTransaction(transactionManager, status);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(AssignAssetToMeasurement), ex);
                    // One rollback undoes every stage already run on the shared command, not just
                    // the one that threw.
                    transactionManager.RollbackTransaction();
                    // Rethrows, so callers see the original exception rather than a false result.
                    throw;
                }

                // Reached only when no exception escaped. Returns false if any stage reported
                // failure.
                return status;
            }
        }

        /// <summary>
        /// Single-id counterpart of the list method. It assigns the asset fields to one measurement
        /// of the given category, then updates that measurement's header data status on the same
        /// command. The header update runs only if the assignment returned true.
        /// </summary>
        public bool AssignAssetToMeasurement(string measurementDetailId, string assetId, string assetDescription,
            string containerPath, DateTime modifiedDate, MeasurementCategory measurementCategory)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                bool status = true;
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        status = _sqliteDataManager.AssignAssetToMeasurement(sqlCommand, measurementDetailId, assetId,
                            assetDescription, containerPath, modifiedDate, measurementCategory);

                        if (status)
                            status = _sqliteDataManager.UpdateMeasurementHeaderDataStatus(sqlCommand,
                                measurementDetailId, modifiedDate, measurementCategory);
                        // CompleteTransaction gets the combined result of both steps, so a failed
                        // header update makes the whole operation report false.
                        CompleteTransaction(transactionManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(AssignAssetToMeasurement), ex);
                    // Rolls back both steps together, then rethrows instead of returning false.
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Mirror of AssignAssetToMeasurement: it clears the asset from one measurement, then
        /// updates its header data status on the same command. The second step is skipped when the
        /// first returns false.
        /// </summary>
        public bool UnAssignAssetToMeasurement(string measurementDetailId, DateTime modifiedDateTime,
            MeasurementCategory measurementCategory)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        var status = _sqliteDataManager.UnAssignAssetToMeasurement(sqlCommand, measurementDetailId,
                            modifiedDateTime, measurementCategory);

                        if (status)
                            status = _sqliteDataManager.UpdateMeasurementHeaderDataStatus(sqlCommand,
                                measurementDetailId, modifiedDateTime, measurementCategory);

                        // The result passed here is false if either step failed, and the same
                        // value is returned to the caller.
                        CompleteTransaction(transactionManager, status);
                        return status;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(UnAssignAssetToMeasurement), ex);
                    // Rollback precedes the rethrow, so neither step is left applied when an
                    // exception escapes.
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        #endregion

        #region IReadDataAccessLayer Implementation

        /// <summary>
        /// Get current logged user detail
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public string GetCurrentLoggedUserPassword(string userId)
        {
            // Plain forward to the read manager. Reads in this file open no transaction.
            return _readManager.GetCurrentLoggedInUserPassword(userId);
        }
        /// <summary>
        /// Forwards the user id to the read manager's refresh-token lookup, with no transaction or
        /// error handling.
        /// </summary>
        public string GetCurrentLoggedRefreshToken(string userId)
        {
            return _readManager.GetCurrentRefreshToken(userId);
        }

        /// <summary>
        /// Forwards to GetUserFullNameByUserId, so the value returned is whatever that read-manager
        /// method produces for the id.
        /// </summary>
        public string GetUserNameByUserId(string userId)
        {
            return _readManager.GetUserFullNameByUserId(userId);
        }

        /// <summary>
        /// Returns the integer the read manager produces for the user, with no conversion here.
        /// </summary>
        public int GetAssetLicenseStatus(string userId)
        {
            return _readManager.GetAssetLicenseStatus(userId);
        }

        /// <summary>
        /// Get current status
        /// </summary>
        /// <param name="id"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public LocalDataStatus GetLocalDataStatusById(string id, MeasurementTables tableName)
        {
            // tableName selects which measurement table the id is looked up in.
            return _readManager.GetLocalDataStatusById(id, tableName);
        }

        /// <summary>
        /// Text notes use their own lookup, separate from the MeasurementTables-based one above.
        /// </summary>
        public LocalDataStatus GetTextNoteLocalDataStatusById(string id)
        {
            return _readManager.GetTextNoteLocalDataStatusById(id);
        }

        /// <summary>
        /// Get Asset Id from Measurement Detail table
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetAssetIdFromMeasurementDetail(string id)
        {
            // Forwards the detail id to the read manager unchanged.
            return _readManager.GetAssetIdFromMeasurementDetail(id);
        }

        /// <summary>
        /// Unlike most writes here, any exception is logged, rolled back and turned into false.
        /// Callers cannot tell a thrown error from an update that simply reported failure.
        /// </summary>
        public bool UpdateLocalDataStatus(int status, string groupId, string headerId, string detailId)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        // The three ids are passed together with the same status value to a single
                        // data-manager call.
                        var result = _sqliteDataManager.UpdateLocalDataStatus(sqlCommand, status, groupId, headerId,
                            detailId);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(UpdateLocalDataStatus), ex);
                    transactionManager.RollbackTransaction();
                    return false;
                }
            }
        }

        /// <summary>
        /// Writes the isS3UploadRequired flag for one id in its own transaction. Exceptions are
        /// logged, rolled back and rethrown.
        /// </summary>
        public bool UpdateIsS3UploadRequired(bool isS3UploadRequired, string id)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateIsS3UploadRequired(sqlCommand, isS3UploadRequired, id);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(UpdateIsS3UploadRequired), ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Text-note counterpart of the status update above, keyed by a single id. Unlike
        /// UpdateLocalDataStatus, it rethrows exceptions instead of returning false.
        /// </summary>
        public bool UpdateTextNoteLocalDataStatus(int status, string id)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateTextNoteLocalDataStatus(sqlCommand, status, id);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(UpdateTextNoteLocalDataStatus), ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes one text note in its own transaction. A false result from the delete is passed
        /// to CompleteTransaction and returned.
        /// </summary>
        public bool DeleteTextNoteFromDb(string id)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.DeleteTextNoteFromDb(sqlCommand, id);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(DeleteTextNoteFromDb), ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Forwards to GetModifiedDateById. tableName chooses the table, as in
        /// GetLocalDataStatusById.
        /// </summary>
        public DateTime GetModifiedDateTimeFromTables(string id, MeasurementTables tableName)
        {
            return _readManager.GetModifiedDateById(id, tableName);
        }

        /// <summary>
        /// Text-note counterpart of the modified-date lookup, keyed by id only.
        /// </summary>
        public DateTime GetTextNoteModifiedDateById(string id)
        {
            return _readManager.GetTextNoteModifiedDateById(id);
        }

        /// <summary>
        /// Explicit interface member, reachable only through an ISyncStatusInfoDAL reference. It
        /// returns null without querying when _readManager is null, so callers must handle a null
        /// result as well as exceptions.
        /// </summary>
        ISyncStatusInformation ISyncStatusInfoDAL.RetrieveCnxSyncStatusInformation(string userID,
            SyncStatusInfoDataType dataType, TaskType taskType, DataStatusType dataStatusType)
        {
            if (_readManager == null) return null;
            try
            {
                return _readManager.RetrieveCnxSyncStatusInformation(userID, dataType, taskType, dataStatusType);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("FAILED: GetSyncStatusInformation", ex);
                throw;
            }
        }

        /// <summary>
        /// Explicit ISyncStatusInfoDAL member. It inserts one sync status record in its own
        /// transaction, and rolls back and rethrows on error.
        /// </summary>
        bool ISyncStatusInfoDAL.AddCnxSyncStatusInformation(ISyncStatusInformation data)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        // Add the data to SyncStatus table
                        bool result = _sqliteDataManager.AddCnxSyncStatusInformation(sqlCommand, data);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(ISyncStatusInfoDAL.AddCnxSyncStatusInformation), ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Explicit ISyncStatusInfoDAL member with the same transaction and error pattern as the
        /// add method. It calls the data manager's update instead of its insert.
        /// </summary>
        bool ISyncStatusInfoDAL.UpdateCnxSyncStatusInformation(ISyncStatusInformation data)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        // Update the data to SyncStatus table
                        bool result = _sqliteDataManager.UpdateCnxSyncStatusInformation(sqlCommand, data);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(ISyncStatusInfoDAL.UpdateCnxSyncStatusInformation), ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Public rather than explicit. isModifiedSinceTime is assigned through the read manager's
        /// out argument. If the read manager throws, the exception is logged and rethrown, so the
        /// caller never receives a return value.
        /// </summary>
        public int RetrieveUpdateModifiedMeasurementOffset(string userID,
            SyncStatusInfoDataType syncStatusInfoDataType, TaskType taskType, DataStatusType dataStatusType,
            out long isModifiedSinceTime)
        {
            try
            {
                return _readManager.RetrieveUpdateModifiedMeasurementOffset(userID, syncStatusInfoDataType, taskType,
                    dataStatusType, out isModifiedSinceTime);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetActiveMeasurementDetailIds failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Explicit ISyncStatusInfoDAL member. It passes count and modifiedTime, together with the
        /// user id and the three type selectors, to one data-manager update in its own transaction.
        /// </summary>
        bool ISyncStatusInfoDAL.UpdateModifiedMeasurementOffsetAndModifiedTime(string userId, int count,
            long modifiedTime, SyncStatusInfoDataType syncStatusInfoDataType, TaskType taskType,
            DataStatusType dataStatusType)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        // Update the data to the SyncStatus table
                        bool result = _sqliteDataManager.UpdateModifiedMeasurementOffsetAndModifiedTime(sqlCommand,
                            userId, count, modifiedTime, syncStatusInfoDataType, taskType, dataStatusType);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(ISyncStatusInfoDAL.UpdateModifiedMeasurementOffsetAndModifiedTime), ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Forwards all three ids, so the status lookup is done by group, header and detail
        /// together.
        /// </summary>
        public LocalDataStatus RetrieveCnxLocalDataStatusByGroupIdHeaderIdDetailId(string groupid, string headerId,
            string detailId)
        {
            return _readManager.RetrieveCnxLocalDataStatusByGroupIdHeaderIdDetailId(groupid, headerId, detailId);
        }

        /// <summary>
        /// Writes one LocalDataStatus value for the given group, header and detail ids in a single
        /// transaction, and rethrows on error.
        /// </summary>
        public bool UpdateCnxGroupHeaderDetailLocalDatastatus(LocalDataStatus localDataStatus, string groupId,
            string headerId, string detailId)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        // Update the values to the MeasurementGroup table
                        bool result = _sqliteDataManager.UpdateCnxGroupHeaderDetailLocalDatastatus(sqlCommand,
                            localDataStatus, groupId, headerId, detailId);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateCnxGroupHeaderDetailLocalDatastatus", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Has two catch blocks. A SQLiteException is rolled back and returns false without being
        /// logged, while any other exception is logged first. Neither rethrows, so failures surface
        /// only as false.
        /// </summary>
        public bool UpdateUserTokenProperties(string userId, string token, DateTime tokenTime)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateUserTokenProperties(sqlCommand, userId, token, tokenTime);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                // Catch the specific SQLiteException
                catch (SQLiteException)
                {
                    // The SQLite-specific path rolls back and returns false without writing a log
                    // entry.
                    transactionManager.RollbackTransaction();
                    return false;
                }
                catch (Exception ex)
                {
                    // Non-SQLite exceptions are logged before the rollback, then also reported as
                    // false.
                    ZenmeRexLogger.Logger.LogException("UpdateUserToken", ex);
                    transactionManager.RollbackTransaction();
                    return false;
                }
            }
        }

        /// <summary>
        /// Forwards to the read manager. Exceptions are logged and rethrown.
        /// </summary>
        public IList<string> RetrieveMeasurementHeaderIdsWhoseAssetIdIsNull(string userID)
        {
            try
            {
                return _readManager.RetrieveMeasurementHeaderIdsWhoseAssetIdIsNull(userID);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementHeaderIdsWhoseAssetIdIsNull failed", ex);
                throw;
            }
        }

        /// <summary>
        /// A null mappedAssetDetail skips the update but still completes the transaction with true,
        /// so null input reports success.
        /// </summary>
        public bool UpdateMappedAssetDetails(IMappedAssetDetail mappedAssetDetail)
        {
            // Starts true. That is the value CompleteTransaction and the caller receive when
            // mappedAssetDetail is null.
            bool result = true;
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        if (mappedAssetDetail != null)
                        {
                            result = _sqliteDataManager.UpdateMappedAssetDetails(sqlCommand, mappedAssetDetail);
                        }

                        CompleteTransaction(transactionManager, result);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateCnxMeasurement", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }

            // Returned after the using block has disposed the transaction manager. Reached only
            // when no exception was rethrown.
            return result;
        }

        #region FC Desktop Patch Table

        /// <summary>
        /// Follows the same null rule as UpdateMappedAssetDetails: a null patchModel writes nothing
        /// and returns true.
        /// </summary>
        public bool CreateFenlaZaPatchTableEntry(IFenlaZaAssetMappingPatchModel patchModel)
        {
            bool result = true;
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        if (patchModel != null)
                        {
                            result = _sqliteDataManager.CreateFenlaZaPatchTable(sqlCommand, patchModel);
                        }

                        // Completes with true when patchModel was null, otherwise with the data
                        // manager's result.
                        CompleteTransaction(transactionManager, result);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(DataAccessLayer.CreateFenlaZaPatchTableEntry), ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Errors do not propagate here. A failed read is logged and replaced by a new empty list,
        /// so callers cannot tell "no entries" from a failure.
        /// </summary>
        public IList<IFenlaZaAssetMappingPatchModel> ReadFenlaZaPatchTableEntries(string userID,
            FenlaZaPatchType patchType)
        {
            try
            {
                return _readManager.ReadFenlaZaPatchTableEntries(userID, patchType);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ReadFenlaZaPatchTableEntries failed", ex);
                return new List<IFenlaZaAssetMappingPatchModel>();
            }
        }

        /// <summary>
        /// Deletes one patch entry by its integer id. The initial true is always replaced by the
        /// delete call's result before it is returned, because an exception is rethrown instead.
        /// </summary>
        public bool DeleteFenlaZaPatchTableEntry(int id)
        {
            bool result = true;
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        result = _sqliteDataManager.DeleteFenlaZaPatchTableEntry(sqlCommand, id);
                        CompleteTransaction(transactionManager, result);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("DelteFenlaZaPatchTableEntry", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Read-only forward with no transaction or error handling. An exception from the read
        /// manager reaches the caller unlogged.
        /// </summary>
        public bool CheckIfUserExists(string userId)
        {
            return _readManager.CheckIfUserExists(userId);
        }

        /// <summary>
        /// Same forward pattern, for the refresh-token table check.
        /// </summary>
        public bool CheckIfUserExistsinRefreshTokenTable(string userId)
        {
            return _readManager.CheckIfUserExistsinRefreshTokenTable(userId);
        }

        /// <summary>
        /// Writes the whole User object through one data-manager call in its own transaction. Rolls
        /// back and rethrows on error.
        /// </summary>
        public bool UpdateUserTable(User user)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateUserTable(sqlCommand, user);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateUserTable failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }
        /// <summary>
        /// Stores the refresh token for userId in its own transaction, with the same
        /// rollback-and-rethrow handling as UpdateUserTable.
        /// </summary>
        public bool UpdateRefreshTokenTable(string userId, string refreshtoken)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateRefreshTokenTable(sqlCommand, userId, refreshtoken);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateRefreshTokenTable failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Logs a fixed debug marker before the transaction opens; the password argument is not
        /// included in that log call. The update then follows the usual rollback-and-rethrow
        /// pattern.
        /// </summary>
        public bool UpdateServicePassword(string userID, string password)
        {
            ZenmeRexLogger.Logger.LogDebug("inside updatepassword");
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        var result = _sqliteDataManager.UpdateServicePassword(sqlCommand, userID, password);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateServicePassword failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }
        /// <summary>
        /// Forwards to the read manager. Exceptions are logged and rethrown rather than turned into
        /// false, so false here comes only from the read manager.
        /// </summary>
        public bool IsNewMeasurementsAvailableToUpload(string userId, SyncStatusInfoDataType syncStatusInfoDataType)
        {
            try
            {
                return _readManager.IsNewMeasurementsAvailableToUpload(userId, syncStatusInfoDataType);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsNewMeasurementsAvailableToUpload failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Same pattern as IsNewMeasurementsAvailableToUpload, for the modified-measurement check.
        /// </summary>
        public bool IsModifiedMeasurementsAvailableToUpload(string userId, SyncStatusInfoDataType syncStatusInfoDataType)
        {
            try
            {
                return _readManager.IsModifiedMeasurementsAvailableToUpload(userId, syncStatusInfoDataType);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsModifiedMeasurementsAvailableToUpload failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the read manager's integer for the template id, unchanged.
        /// </summary>
        public int GetTemplateTypeBasedOnId(string templateId)
        {
            return _readManager.GetTemplateTypeBasedOnId(templateId);
        }
        /// <summary>
        /// Get Test Results Info for Eeeve cert
        /// </summary>
        /// <param name="detailIds"></param>
        /// <returns></returns>
        public IList<IEeveeTestResultsTableReportData> GetTestResultsReportDataForEeeve(List<string> detailIds)
        {
            // Forwards the detail id list to the read manager in one call, with no error handling
            // here.
            return _readManager.GetTestResultsReportDataForEeeve(detailIds);
        }
        /// <summary>
        /// Forwards the same kind of id list to the read manager for graph models, with no error
        /// handling here.
        /// </summary>
        public List<IResistanceGraphModel> GetResistanceGraphModel(List<string> detailIds)
        {
            return _readManager.GetResistanceGraphModel(detailIds);
        }
        /// <summary>
        /// Plain forward to the read manager, with no transaction or error handling.
        /// </summary>
        public bool CheckIfDefaultInsulationPresent()
        {
            return _readManager.CheckIfDefualtInsulaltionPresent();
        }

        /// <summary>
        /// Plain forward, like the insulation check above.
        /// </summary>
        public bool CheckIfDefaultAcousticTemplatePresent()
        {
            return _readManager.CheckIfDefualtAcousticTemplatePresent();
        }

        /// <summary>
        /// Gets the Cnx Measurement Details along with the series reading from the database with respect to the measurement detail id.
        /// </summary>
        /// <param name="insulationMeasurementDetailId">Insulation Measurement Detail ID.</param>
        /// <returns></returns>
        public IList<ISeriesReadingComplexData> RetrieveCnxMeasurementDetailsSeriesReading(string insulationMeasurementDetailId)
        {
            try
            {
                // ToList forces the enumeration inside the try. Errors raised while reading rows
                // are therefore caught, logged and rethrown here instead of later at the caller.
                return _readManager.GetSeriesReadingFromCnxMeasurementDetailId(insulationMeasurementDetailId)
                    .ToList();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveCnxMeasurementDetailsByHeaderIdAndStatus failed",
                    ex);
                throw;
            }
        }

        /// <summary>
        /// Return true if the data is already downloaded
        /// </summary>
        /// <param name="measurementDetailId">Insulation Measurement Detail ID.</param>
        /// <returns></returns>
        public bool IsGivenCnxSeriesReadingAvailable(string measurementDetailId)
        {
            try
            {
                // Forwards to the read manager. Any exception is logged and rethrown.
                return _readManager.IsGivenCnxSeriesReadingAvailable(measurementDetailId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsGivenCnxSeriesReadingAvailable failed",
                    ex);
                throw;
            }
        }

        /// <summary>
        /// Before any write, reads the detail's current status from the InsulationMeasurementDetail
        /// table. If it is already Clean, Clean is written instead of the caller's localDataStatus.
        /// Example: a caller passing a non-Clean status for a detail stored as Clean gets its
        /// temperature and modifiedDate updated while the status stays Clean.
        /// </summary>
        public bool UpdateTemperatureCompensation(double temperatureCompensation, string id, DateTime modifiedDate,
            LocalDataStatus localDataStatus)
        {
            LocalDataStatus localStatus = localDataStatus;
            // This status read happens outside and before the write transaction opened below.
            if(GetLocalDataStatusById(id, MeasurementTables.InsulationMeasurementDetail) == LocalDataStatus.Clean)
            {
                localStatus = LocalDataStatus.Clean;
            }

            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        // localStatus is either the caller's value or the Clean override chosen
                        // above.
                        var result = _sqliteDataManager.UpdateTemperatureCompensation(sqlCommand,
                            temperatureCompensation, id, modifiedDate, localStatus);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateTemperatureCompensation failed",
                        ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies the same Clean-preserving rule as UpdateTemperatureCompensation, but writes the
        /// humidity value.
        /// </summary>
        public bool UpdateHumidityInfo(double humidity, string id, DateTime modifiedDate, LocalDataStatus localDataStatus)
        {
            LocalDataStatus localStatus = localDataStatus;
            if (GetLocalDataStatusById(id, MeasurementTables.InsulationMeasurementDetail) == LocalDataStatus.Clean)
            {
                localStatus = LocalDataStatus.Clean;
            }

            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        // Humidity, modifiedDate and the possibly overridden localStatus are
                        // written in one call.
                        var result = _sqliteDataManager.UpdateHumidityInfo(sqlCommand,humidity, id, modifiedDate, localStatus);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateHumidityInfo failed",
                        ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Exceptions are swallowed here. After logging and rollback the method returns result
        /// instead of rethrowing.
        /// </summary>
        public bool DeleteEeVeeMeasurement(string groupId, string headerId, string detailId)
        {
            // Starts false, so an exception thrown by the delete call itself leaves the method
            // returning false.
            bool result = false;
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        // All three ids go to one data-manager call, and its result decides how
                        // the transaction is completed.
                        result = _sqliteDataManager.DeleteEeVeeMeasurement(sqlCommand, groupId, headerId, detailId);
                        CompleteTransaction(transactionManager, result);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("DeleteEeVeeMeasurement failed", ex);
                    transactionManager.RollbackTransaction();
                }
            }

            return result;
        }

        /// <summary>
        /// Create a single CnxLiveDataMeasurementDetail.
        /// </summary>
        /// <param name="seriesReading">The CnxLiveData Series Reading</param>
        /// <param name="cnxMeasurementDetailId">Insulation Measurement Detail ID.</param>
        /// <returns></returns>
        public bool CreateCnxLiveDataMeasurementDetail(ISeriesReadingComplexData seriesReading,
            string cnxMeasurementDetailId)
        {
            // Stores one series reading under the given measurement detail id in its own
            // transaction. Rolls back and rethrows on error.
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {                                        
                    using (var sqlCommand = transactionManager.BeginTransaction())
                    {
                        // The fixed string "CnxLiveDataMeasurementDetail" is passed to the data
                        // manager together with the reading and the detail id.
                        bool result = _sqliteDataManager.CreateSeriesReadingComplexReading(sqlCommand, seriesReading,
                            cnxMeasurementDetailId, "CnxLiveDataMeasurementDetail");
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:CreateCnxLiveDataMeasurementDetail", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets the total CNX series reading count of the measurement
        /// </summary>
        /// <param name="measurementHeaderId"></param>
        /// <returns></returns>
        public int GetTotalCnxSeriesReadingCount(string measurementHeaderId)
        {
            // Forwards the header id to the read manager for the total count, with no error
            // handling here.
            return _readManager.GetTotalCnxSeriesReadingCount(measurementHeaderId);
        }

        /// <summary>
        /// Gets the downloaded CNX series reading count of the measurement
        /// </summary>
        /// <param name="measurementHeaderId"></param>
        /// <returns></returns>
        public int GetCnxReadingDownloadedCount(string measurementHeaderId)
        {
            // Forwards the same header id for the downloaded count. This and
            // GetTotalCnxSeriesReadingCount are two independent reads.
            return _readManager.GetCnxReadingDownloadedCount(measurementHeaderId);
        }

        /// <summary>
        /// The parameter shares the method's name. Its value is passed unchanged to the read
        /// manager, and errors are logged and rethrown.
        /// </summary>
        public string GetCnxMeasurementDetailId(string GetCnxMeasurementDetailId)
        {
            try
            {
                return _readManager.GetCnxMeasurementDetailId(GetCnxMeasurementDetailId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetCnxMeasurementDetailId failed", ex);
                throw;
            }
        }

        #endregion
    }
}
