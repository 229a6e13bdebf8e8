/*
 * Wraps measurement, voice-note, sync-status, generic table, feature-toggle, cache, setting and
 * user storage calls with logging and transaction handling. Named reads call _readManager inside a
 * try block that logs and rethrows. The generic table queries call _sqliteDataManager directly,
 * without a transaction. Writes open a TransactionManager, take a command from BeginTransaction,
 * run the matching _sqliteDataManager call on that command, pass a success flag to
 * CompleteTransaction, and on an exception log it and call RollbackTransaction. Every write then
 * rethrows, except UpdateFeature, which returns false.
 */
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.FeatureToggle;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Threading.Tasks;

namespace ZenmeRex.DAL.Default
{
    public partial class DataAccessLayer : IDataAccessLayer, IDisposable, IReadDataAccessLayer, ISyncStatusInfoDAL, IFrameworkReadDataAccessLayer
    {
        /// <summary>
        /// Returns the bool from _readManager unchanged, and the serialized voice note and its
        /// measurement group id arrive through the two out parameters. On an exception both out
        /// values are set to empty strings, the error is logged, and the same exception object is
        /// rethrown with a bare throw, which keeps its original stack trace.
        /// </summary>
        public bool RetriveVoiceNoteByVoiceNoteId(string voiceNoteId, out string serializedObject, out string measurementGroupId)
        {
            try
            {
                return _readManager.GetVoiceNoteById(voiceNoteId, out serializedObject, out measurementGroupId);
            }
            catch (Exception ex)
            {
                // The log call comes before the out values are reset and before the rethrow, so
                // the failure is recorded at this layer even though the caller still receives the
                // exception.
                ZenmeRexLogger.Logger.LogException("RetriveVoiceNoteByVoiceNoteId failed", ex);
                serializedObject = string.Empty;
                measurementGroupId = string.Empty;
                throw;
            }
        }

        /// <summary>
        /// Loads every serialized voice note of one group, and the bool result and the list come
        /// straight from _readManager. On failure the out list is reset to null, not to an empty
        /// list.
        /// </summary>
        public bool RetriveAllVoiceNotesByGroupId(string groupId, out IList<string> serializedVoiceNotes)
        {
            try
            {
                return _readManager.GetAllVoiceNotesByGroup(groupId, out serializedVoiceNotes);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveAllVoiceNotesByGroupId failed", ex);
                serializedVoiceNotes = null;
                throw;
            }
        }

        /// <summary>
        /// Creates one measurement test record in its own transaction. The bool returned by
        /// _sqliteDataManager is both this method's result and the flag handed to
        /// CompleteTransaction, so a false result reaches the transaction manager without any
        /// exception being raised.
        /// </summary>
        public bool CreateMeasurementTest(string measurementTestId, string groupId, string serializedObject)
        {
            bool retVal;
            // The transaction manager lives for the whole method, and the command is scoped inside
            // the try. On an exception the command's using block disposes it during unwinding,
            // before the catch runs, and RollbackTransaction then runs on a manager that is not
            // yet disposed.
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    // CompleteTransaction is called inside the command's using block, so it runs
                    // before the command is disposed.
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.CreateMeasurementTest(cmd, measurementTestId, groupId, serializedObject);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CreateMeasurementTest failed", ex);
                    // The rollback follows the log call, so the original error is already recorded
                    // if the rollback itself throws.
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Follows the same transaction steps as CreateMeasurementTest, but calls
        /// UpdateMeasurementTest with the same test id, group id and serialized payload.
        /// </summary>
        public bool UpdateMeasurementTest(string measurementTestId, string groupId, string serializedObject)
        {
            bool retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.UpdateMeasurementTest(cmd, measurementTestId, groupId, serializedObject);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateMeasurementTest failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the serialized measurement tests of one group from _readManager. On an exception
        /// the out list is reset to null, the error is logged, and the exception is rethrown.
        /// </summary>
        public bool RetriveAllMeasurementTestsByGroupId(string groupId, out IList<string> serializedObjects)
        {
            try
            {
                return _readManager.GetAllMeasurementTestsByGroup(groupId, out serializedObjects);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveAllMeasurementTestsByGroupId failed", ex);
                serializedObjects = null;
                throw;
            }
        }

        /// <summary>
        /// Pages measurement groups for one user. The filter, sort, search and paging arguments,
        /// including the optional measGroupId that defaults to null, pass unchanged to
        /// _readManager, so their meaning and valid ranges are set there. The catch only logs and
        /// rethrows.
        /// </summary>
        public IList<IMeasurement> RetriveAllMeasurementGroupsByUserId(string userAccountId, bool showActiveOnly, SortType sortOrder,
            string searchText, int startElement, int pageSize, string measGroupId = null)
        {
            try
            {
                return _readManager.GetAllMeasurementGroupsByUserId(userAccountId, showActiveOnly, sortOrder, searchText, startElement, pageSize, measGroupId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveAllMeasurementGroupsByUserId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Works like RetriveAllMeasurementGroupsByUserId, but filters on a LocalDataStatus value
        /// instead of search text. The log entry on failure uses the read manager's method name, so
        /// searches of the log must use that text.
        /// </summary>
        public IList<IMeasurement> RetriveAllMeasurementGroupsByUserIdAndStatus(string userAccountId, bool showActiveOnly,
            SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, string measGroupId = null)
        {
            try
            {
                // The sortOrder, startElement and pageSize parameters are forwarded together with
                // the filters.
                return _readManager.GetAllMeasurementGroupsByUserIdAndStatus(userAccountId, showActiveOnly,
                                  sortOrder,
                                  status,
                                  startElement, pageSize, measGroupId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetAllMeasurementGroupsByUserIdAndStatus failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Pages through the measurements a user still has to synchronize, using _readManager. Any
        /// exception is logged and rethrown unchanged.
        /// </summary>
        public IList<IMeasurement> RetriveNewMeasurementsToSyncronize(string userAccountId, SortType sortOrder, int startElement,
    int pageSize)
        {
            try
            {
                return _readManager.GetNewMeasurementsToSyncronize(userAccountId, default(SortType), startElement, pageSize);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveNewMeasurementsToSyncronize failed", ex);
                throw;
            }
        }
        /// <summary>
        /// Records a sync run time for the user inside a transaction. Only the user id is passed,
        /// so the time that is stored is chosen by _sqliteDataManager, not by the caller.
        /// </summary>
        public bool SetSyncLastRunTime(string userId)
        {
            bool retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.SetSyncLastRunTime(cmd, userId);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("SetSyncLastRunTime failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Stores the service-side last modified time for the user. The long is handed on
        /// unchanged, and this layer does not interpret its unit.
        /// </summary>
        public bool SetServiceLastModifiedTime(string userId, long time)
        {
            bool retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.SetServiceLastModifiedTime(cmd, userId, time);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("SetServiceLastModifiedTime failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the number of dirty measurements for the user straight from _readManager. There
        /// is no out value here, so the catch only logs and rethrows.
        /// </summary>
        public int RetriveDirtyMeasurementsCountByUserId(string userId)
        {
            try
            {
                return _readManager.GetDirtyMeasurementsCountByUser(userId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveDirtyMeasurementsCountByUserId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the stored sync run time into a nullable DateTime. This layer adds no check
        /// linking the bool result to whether lastRunTime has a value; on an exception lastRunTime
        /// becomes null before the rethrow.
        /// </summary>
        public bool RetriveSyncLastRunTime(string userId, out DateTime? lastRunTime)
        {
            try
            {
                return _readManager.GetSyncLastRunTime(userId, out lastRunTime);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveSyncLastRunTime failed", ex);
                lastRunTime = null;
                throw;
            }
        }

        /// <summary>
        /// Reads the stored service last modified time. On an exception time is reset to 0, the
        /// default value of a long, before the rethrow.
        /// </summary>
        public bool RetriveServiceLastModifiedTime(string userId, out long time)
        {
            try
            {
                return _readManager.GetServiceLastModifiedTime(userId, out time);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveServiceLastModifiedTime failed", ex);
                time = 0;
                throw;
            }
        }

        /// <summary>
        /// Reads the sync status as a raw int. This layer does not map the number to any named
        /// state, and it resets it to 0 on failure.
        /// </summary>
        public bool RetriveSyncStatus(string userId, out int status)
        {
            try
            {
                return _readManager.GetSyncStatus(userId, out status);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveServiceLastModifiedTime failed", ex);
                status = 0;
                throw;
            }
        }

        /// <summary>
        /// Asks _readManager whether a measurement detail with detailID exists for the user. The
        /// answer is returned unchanged, and errors are logged and rethrown.
        /// </summary>
        public bool IsMeasurementDetailAvailable(string userid, string detailID)
        {
            try
            {
                return _readManager.IsMeasurementDetailAvailable(userid, detailID);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsMeasurementDetailAvailable failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Checks whether a measurement group exists for the user in the same way, with the group
        /// id forwarded unchanged.
        /// </summary>
        public bool IsMeasurementGroupAvailable(string userid, string groupID)
        {
            try
            {
                return _readManager.IsMeasurementGroupAvailable(userid, groupID);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsMeasurementGroupAvailable failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Checks whether a measurement header exists for the user in the same way, with the header
        /// id forwarded unchanged.
        /// </summary>
        public bool IsMeasurementHeaderAvailable(string userid, string headerID)
        {
            try
            {
                return _readManager.IsMeasurementHeaderAvailable(userid, headerID);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsMeasurementHeaderAvailable failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Sets the synced flag of one measurement group inside a transaction. The bool from
        /// _sqliteDataManager is both returned and passed to CompleteTransaction.
        /// </summary>
        public bool UpdateMeasurementGroupSyncStatus(string userid, string groupID, bool isDataSynced)
        {
            bool retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.UpdateMeasurementGroupSyncStatus(cmd, userid, groupID, isDataSynced);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateMeasurementGroupSyncStatus failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }

        #region IFrameworkReadDataAccessLayer

        /// <summary>
        /// Returns measurement detail ids for a user filtered by a created date and search text.
        /// The date travels as a string, so its format is agreed between the caller and
        /// _readManager.
        /// </summary>
        public IList<string> RetrieveMeasurementDetailIdsByCreatedDate(string userAccountId, string createdDate, string searchText)
        {
            try
            {
                return _readManager.RetrieveMeasurementDetailIdsByCreatedDate(userAccountId, createdDate, searchText);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementDetailIdsByCreatedDate failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns string pairs from _readManager filtered by captured date and search text. The
        /// measTypes list and sortOrder are forwarded without any change or check here.
        /// </summary>
        public IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByCapturedDate(string userAccountId, string capturedDate, string searchText, SortType sortOrder
        , List<string> measTypes)
        {
            try
            {
                return _readManager.RetrieveMeasurementDetailIdandTypesByCapturedDate(userAccountId, capturedDate, searchText, sortOrder, measTypes);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementDetailIdsByCapturedDate failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Works like the captured-date query, but filters on an asset id. A failure is logged with
        /// this method's own name.
        /// </summary>
        public IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByAssetId(string userAccountId, string assetId, string searchText, SortType sortOrder
        , List<string> measTypes)
        {
            try
            {
                return _readManager.RetrieveMeasurementDetailIdandTypesByAssetId(userAccountId, assetId, searchText, sortOrder, measTypes);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementDetailIdandTypesByAssetId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Works like the asset query, but filters on an asset container id. The search text, sort
        /// order and type list are forwarded unchanged.
        /// </summary>
        public IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByAssetContainerId(string userAccountId, string containerId, 
            string searchText, SortType sortOrder, List<string> measTypes)
        {
            try
            {
                return _readManager.RetrieveMeasurementDetailIdandTypesByAssetContainerId(userAccountId, containerId, searchText, sortOrder, measTypes);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementDetailIdandTypesByAssetContainerId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns detail ids filtered by a modified date given as a string, forwarded unchanged
        /// with the search text.
        /// </summary>
        public IList<string> RetrieveMeasurementDetailIdsByModifiedDate(string userAccountId, string modifiedDate, string searchText)
        {
            try
            {
                return _readManager.RetrieveMeasurementDetailIdsByModifiedDate(userAccountId, modifiedDate, searchText);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementDetailIdsByCreatedDate failed", ex);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Inserts one row into tableName from the column-value map. Insert returns a count, and
        /// success means a count above zero: 1 gives true and 0 gives false. That same flag goes to
        /// CompleteTransaction.
        /// </summary>
        public bool CreateReport(string tableName, Dictionary<string, object> sqlParams)
        {
            // The false starting value is replaced on every normal path. It is never returned
            // after an exception, because the catch rethrows.
            bool retVal = false;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.Insert(cmd, tableName, sqlParams) > 0;
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CreateReport", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Unlike CreateReport, the flag handed to CompleteTransaction is retVal == 1, so only
        /// exactly one inserted row counts as success. A count of 1 passes true, while 0 or 2 pass
        /// false. The raw count is returned in every case.
        /// </summary>
        public int InsertData(string tableName, Dictionary<string, object> sqlParams)
        {
            int retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.Insert(cmd, tableName, sqlParams);
                        CompleteTransaction(txMgr, retVal == 1);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("InsertData failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;

        }

        /// <summary>
        /// Applies the same exactly-one rule as InsertData to the count from InsertOrReplace. A
        /// count other than 1 passes false to CompleteTransaction but is still returned to the
        /// caller.
        /// </summary>
        public int InsertOrReplaceData(string tableName, Dictionary<string, object> sqlParams)
        {
            int retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.InsertOrReplace(cmd, tableName, sqlParams);
                        CompleteTransaction(txMgr, retVal == 1);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("InsertData failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;

        }

        /// <summary>
        /// Passes the column name and value that select the rows to Update. Success for
        /// CompleteTransaction again means exactly one affected row, so an update that touches 3
        /// rows returns 3 but passes false.
        /// </summary>
        public int UpdateData(string tableName, Dictionary<string, object> sqlParams, string constraintColumnName, string constraintValue)
        {
            int retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.Update(cmd, tableName, sqlParams, constraintColumnName, constraintValue);
                        CompleteTransaction(txMgr, retVal == 1);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateData failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;

        }

        /// <summary>
        /// CompleteTransaction always receives true here, so a delete that removes no rows passes
        /// the same flag as one that removes many. The count from DeleteById is returned for the
        /// caller to judge.
        /// </summary>
        public int DeleteData(string tableName, string constraintColumnName, string constraintValue)
        {
            int retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.DeleteById(cmd, tableName, constraintColumnName, constraintValue);
                        CompleteTransaction(txMgr, true);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("DeleteData failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;

        }

        /// <summary>
        /// Deletes the rows whose columnName value is in the given integer ids. As in DeleteData,
        /// the flag is always true, the returned number is whatever DeleteById reports, and the ids
        /// sequence is handed on without a check here.
        /// </summary>
        public int DeleteById(string tableName, string columnName, IEnumerable<int> ids)
        {
            int retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.DeleteById(cmd, tableName, columnName, ids);
                        CompleteTransaction(txMgr, true);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("DeleteData failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;

        }

        #region IReadDataAccessLayer

        /// <summary>
        /// Builds a two-table query through RawQueryWithScope. The join text, column list, where
        /// map and order-by string are passed unchanged. The OnDataAvialable callback turns the
        /// DbDataReader into the sequence of T values, so reading and mapping rows is the caller's
        /// job.
        /// </summary>
        public IEnumerable<T> RetriveDataFromMultipleTables<T>(string tableName1, string table2, string joinClause, string[] columns,
                    Dictionary<string, KeyValuePair<string, object>> whereClause
                    , Func<DbDataReader, IEnumerable<T>> OnDataAvialable, string orderby)
        {
            try
            {
                return _sqliteDataManager.RawQueryWithScope<T>(tableName1, table2, joinClause, columns, whereClause, OnDataAvialable, orderby);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveDataFromMultipleTables failed", ex);
                throw;
            }
        }

        /// <summary>
        /// This overload has no try block, so exceptions from _sqliteDataManager reach the caller
        /// without a log entry from this layer. Tables come with prefixes, joins come as pairs
        /// keyed by table, and typeOfJoin is a string handed on as is.
        /// </summary>
        public IEnumerable<T> RetriveDataFromMultipleTables<T>(KeyValuePair<string, string> tableWithPrefix,
            IDictionary<string, KeyValuePair<string, string>> tableJoinPair,
            string typeOfJoin, IDictionary<string, string> columns,
            KeyValuePair<string, IEnumerable<string>> whereClause, Func<DbDataReader, IEnumerable<T>> OnDataAvialable,
            string orderby)
        {
            return _sqliteDataManager.RetriveDataFromMultipleTables<T>(tableWithPrefix, tableJoinPair, typeOfJoin, columns,
            whereClause, OnDataAvialable, orderby);
        }

        /// <summary>
        /// The lookup runs inside the delegate given to AsyncUtils.ExecuteAsync, so the try block,
        /// the log entry and the rethrow happen wherever and whenever that delegate runs. The task
        /// is handed back without being awaited here.
        /// </summary>
        public Task<DbDataReader> RetriveSpecificDataById(string tableName, string Id, Action<DbDataReader> OnDataAvailable)
        {
            return AsyncUtils.ExecuteAsync(() =>
            {
                try
                {
                    return _sqliteDataManager.FetchById(tableName, Id, OnDataAvailable);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("RetriveSpecificDataById failed", ex);
                    throw;
                }
            });
        }

        /// <summary>
        /// Returns the DbDataReader from FetchTableBy. The where map and the optional callback,
        /// which defaults to null, pass through unchanged, and this method does not dispose the
        /// reader it returns.
        /// </summary>
        public DbDataReader FetchTableBy(string tableName, Dictionary<string, object> whereClause,
            Action<DbDataReader> reportBackDelegete = null)
        {
            try
            {
                return _sqliteDataManager.FetchTableBy(tableName, whereClause, reportBackDelegete);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("FetchTableBy failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Fetches the whole table with no filter, and returns the reader and any callback handling
        /// as FetchTableBy does.
        /// </summary>
        public DbDataReader FetchAll(string tableName, Action<DbDataReader> reportBackDelegete = null)
        {
            try
            {
                return _sqliteDataManager.FetchAll(tableName, reportBackDelegete);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("FetchAll failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Adds an operator string and a row limit to the filtered fetch. Both are forwarded as
        /// given, so their meaning and valid values are fixed by _sqliteDataManager.
        /// </summary>
        public DbDataReader FetchLimit(string tableName, Dictionary<string, object> whereClause,
            Action<DbDataReader> reportBackDelegete, string oper, int limit)
        {
            try
            {
                return _sqliteDataManager.FetchLimit(tableName, whereClause, reportBackDelegete, oper, limit);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("FetchLimit failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Counts the rows selected by the where map, with the oper string forwarded unchanged. The
        /// count comes back as a long.
        /// </summary>
        public long GetCount(string tableName, Dictionary<string, object> whereClause, string oper)
        {
            try
            {
                return _sqliteDataManager.GetCount(tableName, whereClause, oper);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetCount failed", ex);
                throw;
            }
        }


        /// <summary>
        /// Reads every stored feature toggle through _readManager. Failures are logged and
        /// rethrown.
        /// </summary>
        public IList<IFeature> GetAllFeatureToggle()
        {
            try
            {
                return _readManager.GetAllFeatureToggle();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetAllFeatureToggle failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns each user paired with a string in a Tuple. The fromService flag is forwarded
        /// unchanged to _readManager.
        /// </summary>
        public IList<Tuple<IUser, string>> GetAllUsers(bool fromService)
        {
            try
            {
                return _readManager.GetAllUsers(fromService);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetAllFeatureToggle failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Unlike the other writes, a failure here is logged and rolled back but not rethrown, and
        /// the method returns false. A caller therefore gets the same result from an exception as
        /// from a false return of UpdateFeature.
        /// </summary>
        public bool UpdateFeature(IFeature feature)
        {
            bool retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.UpdateFeature(cmd, feature);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateFeature failed", ex);
                    txMgr.RollbackTransaction();
                    return false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Clears the feature toggles in one transaction. The flag from ClearFeatureToggle is both
        /// returned and handed to CompleteTransaction.
        /// </summary>
        public bool ClearFeatureToggle()
        {
            bool retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.ClearFeatureToggle(cmd);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("ClearFeatureToggle failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }        

        /// <summary>
        /// Reads the user's move-requested flag. On an exception the flag is reset to false before
        /// the rethrow.
        /// </summary>
        public  bool GetUserMoveRequested(string userId, out bool moveRequested)
        {
            try
            {
                return _readManager.GetUserMoveRequested(userId, out moveRequested);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetUserMoveRequested failed", ex);
                moveRequested = false;
                throw;
            }
        }

        /// <summary>
        /// Stores the move-requested flag inside a transaction, and the result flag also goes to
        /// CompleteTransaction.
        /// </summary>
        public bool UpdateUserMoveRequested(string userId, bool moveRequested)
        {
            bool retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.UpdateUserMoveRequested(cmd, userId, moveRequested);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateUserMoveRequested failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads a cache entry together with the time it was last updated. On failure value becomes
        /// empty and lastUpdate becomes DateTime.MinValue before the rethrow.
        /// </summary>
        public  bool CacheGet(string key, out string value, out DateTime lastUpdate)
        {
            try
            {
                return _readManager.CacheGet(key, out value, out lastUpdate);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("CacheGet failed", ex);
                value = string.Empty;
                lastUpdate = DateTime.MinValue;
                throw;
            }
        }

        /// <summary>
        /// Reads a cache entry without its timestamp. Failure handling is the same as in the
        /// three-argument overload.
        /// </summary>
        public bool CacheGet(string key, out string value)
        {
            try
            {
                return _readManager.CacheGet(key, out value);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("CacheGet failed", ex);
                value = string.Empty;
                throw;
            }
        }

        /// <summary>
        /// The return statement sits inside both using blocks. ret is computed and
        /// CompleteTransaction runs first, then the command and the transaction manager are
        /// disposed as the method exits, so no variable outside the blocks is needed.
        /// </summary>
        public  bool CacheSet(string key, string value)
        {
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {                       
                        var ret = _sqliteDataManager.CacheSet(cmd, key, value);
                        CompleteTransaction(txMgr, ret);
                        return ret;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CacheSet failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads one setting by key. On an exception value is set to an empty string before the
        /// rethrow.
        /// </summary>
        public bool ReadSetting(string key, out string value)
        {
            try
            {
                return _readManager.ReadSetting(key, out value);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ReadSetting failed", ex);
                value = string.Empty;
                throw;
            }
        }

        /// <summary>
        /// Writes one setting inside a transaction. The bool from WriteSetting decides both the
        /// result and the flag given to CompleteTransaction.
        /// </summary>
        public bool WriteSetting(string key, string value)
        {
            bool retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.WriteSetting(cmd, key, value);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("WriteSetting failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads a user's settings as a single string. On an exception userSettings becomes null,
        /// not empty.
        /// </summary>
        public bool GetUserSettings(string userId, out string userSettings)
        {
            try
            {
                return _readManager.GetUserSettings(userId, out userSettings);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetUserSettings failed", ex);
                userSettings = null;
                throw;
            }
        }

        /// <summary>
        /// Replaces a user's settings string inside a transaction, using the same success flag for
        /// the result and for CompleteTransaction.
        /// </summary>
        public bool UpdateUserSettings(string userId, string userSettings)
        {
            bool retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.UpdateUserSettings(cmd, userId, userSettings);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateUserSettings failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads the serialized known tools for a user. On an exception the out list becomes null
        /// before the rethrow.
        /// </summary>
        public bool GetKnownTools(string userId, out IList<string> serializedObjects)
        {
            try
            {
                return _readManager.GetKnownTools(userId, out serializedObjects);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetKnownTools failed", ex);
                serializedObjects = null;
                throw;
            }
        }

        /// <summary>
        /// Returns from inside the using blocks, as CacheSet does, so CompleteTransaction runs
        /// before both objects are disposed.
        /// </summary>
        public bool CreateKnownTool(string userId, string serializedObject)
        {            
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        var ret = _sqliteDataManager.CreateKnownTool(cmd, userId, serializedObject);
                        CompleteTransaction(txMgr, ret);
                        return ret;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CreateKnownTool failed",ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Takes the concrete User type rather than IUser. Whether an already existing user yields
        /// true or false is decided by _sqliteDataManager, and that flag also goes to
        /// CompleteTransaction.
        /// </summary>
        public bool CreateUserIfNotExist(User user)
        {            
            bool retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.CreateUserIfNotExist(cmd, user);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CreateUserIfNotExist failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Stores a refresh token for the user unless one already exists, as judged by
        /// _sqliteDataManager, inside a transaction.
        /// </summary>
        public  bool CreateRefreshTokenIfNotExist(string userId, string refreshtoken)
        {            
            bool retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.CreateRefreshTokenIfNotExist(cmd, userId, refreshtoken);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CreateRefreshTokenIfNotExist failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Forwards the eight string fields to UpdateUser in the same order. The bool from
        /// UpdateUser sets both the result and the transaction flag.
        /// </summary>
        public  bool UpdateUser(string userAccountId, string username, string roleId, string firstName, string lastName, string phoneNumber, string countryId, string languageId)
        {
            bool retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.UpdateUser(cmd, userAccountId, username, roleId, firstName, 
                            lastName, phoneNumber, countryId, languageId);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CreateUserIfNotExist failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Runs two reads in order: first the user id is looked up from the email and deployment,
        /// then the details are loaded by that id together with the password. Both are in one try,
        /// so a failure in either is logged under the same message, and the id is passed to the
        /// second call without a check here.
        /// </summary>
        public IUser GetUserDetailsByEmail(string email, string password,UserDeployment deployment)
        {
            try
            {
                var userId = _readManager.GetUserIdByEmail(email, deployment);
                return _readManager.GetUserDetailsByUserId(userId, password);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetUserDetailsByEmail failed", ex);
                throw;
            }
        }
        /// <summary>
        /// Reads the user's measurements folder. On an exception the folder is set to an empty
        /// string before the rethrow.
        /// </summary>
        public bool GetUserMeasurementsFolder(string userId, out string measurementsFolder)
        {
            try
            {
                return _readManager.GetUserMeasurementsFolder(userId, out measurementsFolder);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetUserMeasurementsFolder failed", ex);
                measurementsFolder = string.Empty;
                throw;
            }
        }

        /// <summary>
        /// Stores the user's measurements folder inside a transaction, and the result flag goes to
        /// CompleteTransaction.
        /// </summary>
        public bool UpdateUserMeasurementsFolder(string userId, string measurementsFolder)
        {
            bool retVal;
            using (var txMgr = new TransactionManager())
            {
                try
                {
                    using (var cmd = txMgr.BeginTransaction())
                    {
                        retVal = _sqliteDataManager.UpdateUserMeasurementsFolder(cmd, userId, measurementsFolder);
                        CompleteTransaction(txMgr, retVal);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateUserMeasurementsFolder failed", ex);
                    txMgr.RollbackTransaction();
                    throw;
                }
            }
            return retVal;
        }

        #endregion
    }

}
