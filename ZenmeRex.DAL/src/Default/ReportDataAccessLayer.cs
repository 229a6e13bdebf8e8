/*
 * Routes report reads and writes for the UI and cloud sync to two helpers that share the enum
 * mapping service taken from the Catel service locator. Reads go straight to the read manager, and
 * some of them log and rethrow errors. Each write creates a TransactionManager and takes its
 * command from BeginTransaction. It hands that command to the data manager and passes the boolean
 * result to CompleteTransaction. Exceptions are logged, rolled back and rethrown. The sync methods
 * keep per-organization state: a sync status record, an offset for modified reports and an
 * if-modified-since time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Interface.DevExpressReport;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.Utils;

namespace ZenmeRex.DAL.Default
{
    /// <summary>
    /// Report storage for the UI and cloud sync; every write opens its own transaction and either
    /// commits or rolls back before returning.
    /// </summary>
    public class ReportDataAccessLayer : IReportDataAccessLayer, IReportSyncDAL
    {
        /// <summary>
        /// Read side: queries run without a transaction created in this class, and the public read
        /// methods forward their arguments unchanged.
        /// </summary>
        private readonly ReportDataReadManager _reportDataReadManager;
        /// <summary>
        /// Write side: each call is given the command of a transaction opened by the calling
        /// method, so its work becomes visible only when CompleteTransaction commits.
        /// </summary>
        private readonly ReportDataManager _reportDataManager;
        /// <summary>
        /// Kept so the write paths can call GuessObjectStatusIdFromEnum; the same instance is
        /// handed to both managers.
        /// </summary>
        private readonly IEnumMappingService _enumMappingService;

        public ReportDataAccessLayer()
        {
            // IEnumMappingService must be registered with the Catel service locator before this
            // class is constructed.
            _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
            // The read and write managers get the same mapping service instance, so both use one
            // status mapping.
            _reportDataReadManager = new ReportDataReadManager(_enumMappingService);
            _reportDataManager = new ReportDataManager(_enumMappingService);
        }

        /// <summary>
        /// Gets the local data status of a non-DevExpress report.
        /// </summary>
        /// <param name="reportId"></param>
        /// <returns></returns>
        public LocalDataStatus GetDataStatusForNonDevExpressReport(string reportId)
        {
            // A plain pass-through with no try/catch, so any read error reaches the caller without
            // being logged here.
            return _reportDataReadManager.GetDataStatusForNonDevExpressReport(reportId);
        }

        #region SelmetraLink2
        
        /// <summary>
        /// A null report commits an empty transaction and returns true.
        /// </summary>
        public bool CreateNonDevExpressReport(INonDevExpressReportData reportData)
        {
            // Starts as true, so when reportData is null the empty transaction is committed and
            // the method reports success.
            var transactionStatus = true;
            // The result of this call is discarded.
            _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Pending);

            // The transaction manager spans the whole call, and the catch block below also needs
            // it to roll back.
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        if (reportData != null)
                        {
                            // This is the only place the status can become false;
                            // CompleteTransaction then rolls back and the caller receives false.
                            transactionStatus = _reportDataManager.CreateNonDevExpressReport(command, reportData);
                        }
                        // Commits when the manager reports success and rolls back on false, so
                        // false means nothing was written.
                        CompleteTransaction(transactionManager, transactionStatus);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged under the method name before the rollback.
                    ZenmeRexLogger.Logger.LogException("CreateNonDevExpressReport", ex);
                    // Rolls back before rethrowing so a failed write leaves no partial changes;
                    // the exception still reaches the caller.
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
            // Reached only when no exception was thrown, and it returns the value that decided
            // between commit and rollback.
            return transactionStatus;
        }

        /// <summary>
        /// As with create, a null report returns true and changes nothing.
        /// </summary>
        public bool UpdateNonDevExpressReport(INonDevExpressReportData reportData)
        {
            // As in create, the default of true covers the case where reportData is null.
            var transactionStatus = true;
            _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Pending);

            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        if (reportData != null)
                        {
                            // A false result from the data manager means the update is rolled back
                            // and false is returned.
                            transactionStatus = _reportDataManager.UpdateNonDevExpressReport(command, reportData);
                        }
                        CompleteTransaction(transactionManager, transactionStatus);
                    }
                }
                catch (Exception ex)
                {
                    // The log and the rollback happen in this order, and then the original
                    // exception is rethrown unchanged.
                    ZenmeRexLogger.Logger.LogException("UpdateNonDevExpressReport", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
            return transactionStatus;
        }
        
        public bool IsNonDevExpressReportAvailable(string reportId)
        {
            // Forwarded directly; there is no logging or fallback value.
            return _reportDataReadManager.IsNonDevExpressReportAvailable(reportId);
        }


        public IReportSyncStatusInformation GetReportSyncStatusInformation(string orgId,
            TaskType taskType, DataStatusType dataStatusType)
        {
            // The sync status is looked up by organization, task type and data status type
            // together.
            return _reportDataReadManager.GetReportSyncStatusInformation(orgId, taskType, dataStatusType);
        }

        public bool UpdateReportSyncStatusInformation(IReportSyncStatusInformation reportSyncStatusInfo)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        // Result is returned from inside the using block; the transaction is
                        // already committed or rolled back by then.
                        var result = _reportDataManager.UpdateReportSyncStatusInformation(command, reportSyncStatusInfo);
                        // Commits or rolls back based on the data manager's result before the
                        // value is returned.
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    // The log tag starts with FAILED so these entries are separate from other log
                    // lines.
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateReportSyncStatusInformation", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// GetReportSyncStatusInformationId
        /// </summary>
        /// <param name="orgId"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public int GetReportSyncStatusInformationId(string orgId)
        {
            // Returns -1 instead of throwing when no reader exists; callers must treat -1 as no
            // Id.
            if (_reportDataReadManager == null) return -1;

            try
            {
                // Any read error is logged below and rethrown, so a normal return always comes
                // from the read manager.
                return _reportDataReadManager.GetReportSyncStatusInformationId(orgId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("FAILED: GetReportSyncStatusInformationId", ex);
                throw;
            }
        }

        public bool AddReportSyncStatusInformation(IReportSyncStatusInformation reportSyncStatusInfo)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        // Adds a new sync status record in its own transaction; a false result is
                        // rolled back, so no partial record is kept.
                        var result = _reportDataManager.AddReportSyncStatusInformation(command, reportSyncStatusInfo);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:AddReportSyncStatusInformation", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }


        /// <summary>
        /// UpdateModifiedReportOffset
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        public bool UpdateModifiedReportOffset(int offset, string orgId)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        // Stores the offset for orgId through the data manager's
                        // UpdateSyncReportUpdatedStatus, whose name differs from this method's
                        // name; GetUpdateModifiedReportOffset reads an offset for an organization
                        // through the read manager.
                        var updateResult = _reportDataManager.UpdateSyncReportUpdatedStatus(command, offset, orgId);
                        CompleteTransaction(transactionManager, updateResult);
                        return updateResult;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateModifiedReportOffset", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        public bool SetIfModifiedSinceInReportSyncStatusInformation(string orgID, DateTime time)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        // Writes the time for orgID; GetIfModifiedSinceFromReportSyncInfo reads
                        // that organization's value through the read manager.
                        var result = _reportDataManager.SetIfModifiedSinceInReportSyncStatusInformation(command, orgID, time);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("SetIfModifiedSinceInReportSyncStatusInformation failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }


        /// <summary>
        /// Returns DateTime.MinValue when no reader exists, which callers see as no earlier sync
        /// time.
        /// </summary>
        public DateTime GetIfModifiedSinceFromReportSyncInfo(string orgID)
        {
            if (_reportDataReadManager == null) return DateTime.MinValue;
            try
            {
                // The read manager's value is returned as is; only the guard above substitutes
                // DateTime.MinValue.
                return _reportDataReadManager.GetIfModifiedSinceFromReportSyncInfo(orgID);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("FAILED: GetIfModifiedSinceFromReportSyncInfo", ex);
                throw;
            }
        }

        /// <summary>
        /// Read errors are logged and rethrown, so offset is only meaningful when the call returns
        /// normally.
        /// </summary>
        public bool GetUpdateModifiedReportOffset(string orgID, out int offset)
        {
            try
            {
                // The read manager sets offset; when it throws, the exception propagates and the
                // caller never gets the out value.
                return _reportDataReadManager.GetUpdateModifiedReportOffset(orgID,out offset);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetUpdateModifiedReportOffset failed", ex);
                throw;
            }
        }


        public bool UpdateNonDevExpressReportToDeleteState(IDevExpressTemplateReportCommonData reportData)
        {

            // This value is always overwritten below, because this method has no null check and
            // reportData is passed on as given.
            var transactionStatus = true;

            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        // Marks the report as deleted through the data manager, and the boolean
                        // decides between commit and rollback.
                        transactionStatus =
                            _reportDataManager.UpdateNonDevExpressReportToDeleteState(command, reportData);
                        CompleteTransaction(transactionManager, transactionStatus);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateNonDevExpressReportToDeleteState", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
            return transactionStatus;
        }

        public bool UpdateNonDevExpressReportDataStatus(LocalDataStatus dataStatus, string reportId)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        // The report is picked by reportId and given the new LocalDataStatus in a
                        // single transaction.
                        var result = _reportDataManager.UpdateNonDevExpressReportDataStatus(command, dataStatus, reportId);
                        CompleteTransaction(transactionManager, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:UpdateNonDevExpressReportDataStatus", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        public IList<INonDevExpressReportData> FetchNonDevExpressReportsOnDataStatus(LocalDataStatus dataStatus, string orgId)
        {
            // Returns an empty list rather than null when no reader exists.
            if (_reportDataReadManager == null) return new List<INonDevExpressReportData>();
            // Filters by both data status and organization.
            return _reportDataReadManager.FetchNonDevExpressReportsOnDataStatus(dataStatus, orgId);
        }

        public bool IsModifiedReportsAvailableToUpload(string orgId)
        {
            // The boolean comes directly from the read manager, and errors are not caught here.
            return _reportDataReadManager.IsModifiedReportsAvailableToUpload(orgId);
        }

        public string GetPdfFilePathFromReportId(string reportId)
        {
            // The path string is returned as the read manager gives it, with no check here.
            return _reportDataReadManager.GetPdfFilePathFromReportId(reportId);
        }

        #endregion

        /// <summary>
        /// Every write path ends here so a false result from the data manager always leads to a
        /// rollback instead of a commit.
        /// </summary>
        protected void CompleteTransaction(ITransactionManager tm, bool transactionStatus)
        {
            // True commits all commands issued on this transaction.
            if (transactionStatus)
            {
                tm.CommitTransaction();
            }
            else
            {
                // False discards everything written on this transaction, so the data manager's
                // failure leaves the database unchanged.
                tm.RollbackTransaction();
            }
        }
    }
}
