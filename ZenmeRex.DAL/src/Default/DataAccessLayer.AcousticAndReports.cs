/*
 * Delegates acoustic measurement, note, report, slim update status and sync status operations to
 * two collaborators: reads go to _readManager and writes go to _sqliteDataManager. Every write
 * follows one pattern: a TransactionManager is created, a transaction is begun, and one data
 * manager call, or a chain of calls each gated on the previous success, runs against that
 * transaction. The resulting success flag is then passed to CompleteTransaction. Failures are
 * logged through ZenmeRexLogger. After that, a method either rethrows, returns false, or returns
 * an empty or default value, so callers must know which style each method uses. Apart from the
 * shared _readManager, _sqliteDataManager and _enumMappingService fields, no state is kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.Utils;
using ZenmeRex.CommonServices.EnumMapping;

namespace ZenmeRex.DAL.Default
{
    /// <summary>
    /// Read and Write Syncronization and Report Templates to SqliteDB
    /// </summary>
    public partial class DataAccessLayer : IDataAccessLayer, IDisposable, IReadDataAccessLayer, ISyncStatusInfoDAL, IFrameworkReadDataAccessLayer
    {
        /// <summary>
        /// Returns the read manager's list unchanged. Any failure is logged under a report-related
        /// message and rethrown with `throw;`, which keeps the original stack trace, so callers
        /// must handle the exception themselves.
        /// </summary>
        public IList<IInsulationMeasurementData> GetInsulationMeasurementData(IList<string> detailIds)
        {
            try
            {
                return _readManager.GetInsulationMeasurementData(detailIds);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("GetInsulationMeasurementData for report", exc);
                throw;
            }
        }

        /// <summary>
        /// Runs the delete-status write in its own transaction. On an exception it logs, asks the
        /// manager to roll back and rethrows, so callers get either the data manager's success flag
        /// or an exception, never a false that hides an error.
        /// </summary>
        public bool UpdateDeleteStatus(string detailId)
        {
            using (var transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        // The open transaction is passed into the data manager so the write
                        // belongs to it. The flag it returns is handed to CompleteTransaction
                        // before being returned, so the write's outcome is what finishes the
                        // transaction.
                        var bSuccess = _sqliteDataManager.UpdateDeleteStatus(transaction, detailId);
                        CompleteTransaction(transManager, bSuccess);
                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateMeasurementDeleteDetail failed", exc);
                    // When this catch runs, the inner using has already disposed the transaction
                    // object. The rollback request goes through the manager, which stays alive
                    // until the outer using ends.
                    transManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// A pure pass-through with no try/catch, so any read failure reaches the caller unlogged.
        /// </summary>
        public bool CheckIfGIivenMeasFileFilePathAndOrignalNameIsPresent(string filePath, string originalName)
        {
            return _readManager.CheckIfGIivenMeasFileFilePathAndOrignalNameIsPresent(filePath, originalName);
        }

        /// <summary>
        /// The create acoustic measurement.
        /// </summary>
        /// <param name="acousticMeasurementGroup">
        /// The acoustic measurement group.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool CreateAcousticMeasurement(IAcousticMeasurementGroup acousticMeasurementGroup)
        {
            // Unlike UpdateDeleteStatus, this catch logs and requests a rollback but does not
            // rethrow, so the caller only ever sees false, never an exception.
            using (var transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        var bSuccess = _sqliteDataManager.CreateAcousticMeasurement(transaction, acousticMeasurementGroup);
                        CompleteTransaction(transManager, bSuccess);

                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("CreateAcousticMeasurement failed", exc);
                    transManager.RollbackTransaction();
                }
            }

            // Reached only after the try block threw, because the successful path always returns
            // from inside the using blocks.
            return false;
        }

        /// <summary>
        /// The update acoustic measurement movedPath.
        /// </summary>
        /// <param name="oldPath">
        /// The old Path.
        /// </param>
        /// <param name="newPath">
        /// The new Path.
        /// </param>
        /// <param name="isFcCloudEntry">
        /// The isFcCloudEntry.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool UpdateAcousticMeasurementMovedPath(string oldPath, string newPath, bool isFcCloudEntry)
        {
            // Errors are logged and turned into a false result. This catch makes no
            // RollbackTransaction call; the only cleanup after an exception is the disposal done
            // by the two using blocks.
            using (var transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        var bSuccess = _sqliteDataManager.UpdateAcousticMeasurementMovedPath(
                            transaction,
                            oldPath,
                            newPath,
                            isFcCloudEntry);
                        CompleteTransaction(transManager, bSuccess);

                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateAcousticMeasurementMovedPath failed", exc);
                }
            }

            return false;
        }

        /// <summary>
        /// The rename acoustic measurement.
        /// </summary>
        /// <param name="oldPath">
        /// The old path.
        /// </param>
        /// <param name="newPath">
        /// The new path.
        /// </param>
        /// <param name="isFcCloudEntry">
        /// The is fc cloud entry.
        /// </param>
        /// <param name="newOriginalName">
        /// The new original name.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool RenameAcousticMeasurement(string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName)
        {
            using (var transManager = new TransactionManager())
            {
                try
                {
                    // The primary key is looked up by the old path through the read manager before
                    // the transaction begins, so this read is not part of the write transaction.
                    // The rename call then receives the key together with both paths and the new
                    // original name.
                    var primaryKeyId = _readManager.RetrieveAcousticMeasurementIdByPath(oldPath);

                    using (var transaction = transManager.BeginTransaction())
                    {
                        var bSuccess = _sqliteDataManager.RenameAcousticMeasurement(
                            transaction,
                            oldPath,
                            newPath,
                            isFcCloudEntry,
                            newOriginalName,
                            primaryKeyId);
                        CompleteTransaction(transManager, bSuccess);

                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    // As in UpdateAcousticMeasurementMovedPath, the exception is logged and
                    // swallowed, and control falls through to the false return below.
                    ZenmeRexLogger.Logger.LogException("RenameAcousticMeasurement failed", exc);
                }
            }

            return false;
        }

        /// <summary>
        /// The delete acoustic measurement
        /// By detail id.
        /// </summary>
        /// <param name="measurementDetailId">
        /// The measurement detail id.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool DeleteAcousticMeasurementByDetailId(string measurementDetailId)
        {
            using (var transManager = new TransactionManager())
            {
                try
                {
                    // The detail id is resolved to its group id first, outside the transaction.
                    // The delete is then keyed by that group id, not by the detail id the caller
                    // passed in.
                    var groupIdToDelete =
                        _readManager.RetrieveAcousticMeasurementGroupId(measurementDetailId);
                    using (var transaction = transManager.BeginTransaction())
                    {
                        var bSuccess = _sqliteDataManager.DeleteAcousticMeasurement(transaction, groupIdToDelete);
                        CompleteTransaction(transManager, bSuccess);

                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("DeleteAcousticMeasurementByGroupId failed", exc);
                }
            }

            return false;
        }

        /// <summary>
        /// The delete acoustic text note.
        /// </summary>
        /// <param name="textNoteId">
        /// The text note id.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool DeleteAcousticTextNote(string textNoteId)
        {
            using (var transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        // Deletes one text note by its own id in a separate transaction. Errors
                        // come back as false instead of an exception, and no explicit rollback is
                        // requested in the catch.
                        var bSuccess = _sqliteDataManager.DeleteAcousticTextNote(transaction, textNoteId);
                        CompleteTransaction(transManager, bSuccess);

                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("DeleteAcousticTextNote failed", exc);
                }
            }

            return false;
        }

        /// <summary>
        /// The delete acoustic photo note.
        /// </summary>
        /// <param name="photoNoteId">
        /// The photo note id.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool DeleteAcousticPhotoNote(string photoNoteId)
        {
            using (var transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        // Same shape as DeleteAcousticTextNote, but for a photo note id. A thrown
                        // exception is logged and reported as false.
                        var bSuccess = _sqliteDataManager.DeleteAcousticPhotoNote(transaction, photoNoteId);
                        CompleteTransaction(transManager, bSuccess);
                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("DeleteAcousticPhotoNote failed", exc);
                }
            }

            return false;
        }

        /// <summary>
        /// The retrieve measurement path by detail id.
        /// </summary>
        /// <param name="detailId">
        /// The detail id.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string RetrieveMeasurementPathByDetailId(string detailId)
        {
            // Pass-through read without logging or exception handling; failures surface directly
            // to the caller.
            return _readManager.RetrieveMeasurementPathByDetailId(detailId);
        }

        /// <summary>
        /// Create and Update
        /// </summary>
        /// <param name="photoNote">
        /// The photo Note.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool CreatePhotoNoteAndUpdateMeasurementGroup(IPhotoNote photoNote)
        {
            // Declared outside the using blocks so the outcome outlives them and can be returned
            // after the transaction is finished.
            var bSuccess = false;
            using (ITransactionManager transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        // The note insert and the group status/modified-date update share one
                        // transaction. The group is only touched when the insert succeeded, and a
                        // false from either step reaches CompleteTransaction, so both writes are
                        // finished together with a single outcome.
                        bSuccess = _sqliteDataManager.CreateAcousticPhotoNote(transaction, photoNote);
                        if (bSuccess)
                        {
                            // photoNote.MeasurementGroupId must identify the group whose status
                            // and modified date are refreshed. The note's group id is the only
                            // link used here.
                            bSuccess = _sqliteDataManager.UpdateAcousticMeasurementGroupDataStatusAndModifiedDate(
                                transaction,
                                photoNote.MeasurementGroupId);
                        }

                        CompleteTransaction(transManager, bSuccess);
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("CreateAcousticTextNoteAndUpdateMeasurementGroup failed", exc);
                    transManager.RollbackTransaction();
                    // Rethrown after the rollback request. A false return therefore only means one
                    // of the two data manager calls reported failure, never that an exception
                    // occurred.
                    throw;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Retrieve Measurement detail ids for a given file
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <returns>
        /// The <see cref="IList"/>.
        /// </returns>
        public IList<string> RetrieveAcousticMeasurementDetailIdsByPath(string path)
        {
            // Pass-through; the read manager decides what an unknown path yields.
            return _readManager.RetrieveAcousticMeasurementDetailIdsByPath(path);
        }

        public bool IsAnyMeasurementInNonCloud(IEnumerable<string> measurementIds)
        {
            try
            {
                // A read failure is logged and reported as false, so callers cannot tell an error
                // from a genuine false answer for the given ids.
                return _readManager.IsAnyMeasurementInNonCloud(measurementIds);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("IsAnyMeasurementInNonCloud", exc);
            }

            return false;
        }

        /// <summary>
        /// Get Measurement Group Id by Detail id.
        /// </summary>
        /// <param name="detailId">
        /// The detail id.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetAcousticMeasurementGroupIdByDetailId(string detailId)
        {
            // Uses the same RetrieveAcousticMeasurementGroupId lookup as
            // DeleteAcousticMeasurementByDetailId, so both resolve a detail to the same group id.
            return _readManager.RetrieveAcousticMeasurementGroupId(detailId);
        }

        /// <summary>
        /// The retreive measurement category for measurements.
        /// </summary>
        /// <param name="measurements">
        /// The measurements.
        /// </param>
        /// <returns>
        /// The <see cref="Dictionary"/>.
        /// </returns>
        public Dictionary<string, MeasurementCategory> RetreiveMeasurementCategoryForMeasurements(IList<string> measurements)
        {
            // Pass-through with no handling. The dictionary is keyed by the strings supplied in
            // measurements, as produced by the read manager.
            return _readManager.RetreiveMeasurementCategoryForMeasurements(measurements);
        }

        /// <summary>
        /// The retrieve report measurement ids by file paths.
        /// </summary>
        /// <param name="measurementPaths">
        /// The measurement paths.
        /// </param>
        /// <returns>
        /// The <see cref="IList"/>.
        /// </returns>
        public IList<string> RetrieveReportMeasurementIdsByFilePaths(IList<string> measurementPaths)
        {
            try
            {
                // Failures yield a new empty list rather than an exception. An empty result can
                // therefore mean either that nothing matched the paths or that the read failed.
                return _readManager.RetrieveReportMeasurementIdsByFilePaths(measurementPaths);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveReportMeasurementIdsByFilePaths failed", exc);
            }
            return new List<string>();
        }

        /// <summary>
        /// The is measurement detail available.
        /// </summary>
        /// <param name="measurementFilePath">
        /// The measurement file path.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsMeasurementDetailAvailable(string measurementFilePath)
        {
            return _readManager.IsMeasurementDetailAvailable(measurementFilePath);
        }

        /// <summary>
        /// The retrieve active reports for user.
        /// </summary>
        /// <param name="userId">
        /// The user id.
        /// </param>
        /// <param name="userEmail">
        /// The user email.
        /// </param>
        /// <returns>
        /// The <see cref="IList"/>.
        /// </returns>
        public IList<IDevExpressTemplateReportCommonData> RetrieveActiveReportsForUser(
            string userId,
            string userEmail)
        {
            try
            {
                // Merges two sources into one list: entries from the DevExpress report query
                // first, then the non-DevExpress reports. AddRange throws ArgumentNullException if
                // either read returns null; that exception is caught, logged and rethrown below.
                List<IDevExpressTemplateReportCommonData> filteredTemplates = new List<IDevExpressTemplateReportCommonData>();

                var sharedTemplates = _readManager.RetrieveActiveReportsForUser(userId, userEmail);
                filteredTemplates.AddRange(sharedTemplates);

                var nonDevExpressReports = _readManager.RetrieveActiveNonDevExpressReportsForUser(userId, userEmail);
                filteredTemplates.AddRange(nonDevExpressReports);

                // Sorts newest first by LastModifiedTime. OrderByDescending is a stable sort, so
                // items with equal times keep their merge order, with first-query entries ahead of
                // non-DevExpress ones. Example: first-query items modified at 09:00 and 11:00 plus
                // a second-query item at 10:00 come out as 11:00, 10:00, 09:00.
                return filteredTemplates.OrderByDescending(x => x.LastModifiedTime).ToList();

            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveActiveReportsForUser failed", exc);
                throw;
            }
        }

        /// <summary>
        /// The retrieve dev express templates.
        /// </summary>
        /// <param name="userId">
        /// The user id.
        /// </param>
        /// <param name="userEmail">
        /// The user email.
        /// </param>
        /// <returns>
        /// The <see cref="IList"/>.
        /// </returns>
        public IList<IDevExpressTemplateReportCommonData> RetrieveDevExpressTemplates(
            string userId,
            string userEmail)
        {
            try
            {
                // Returns only the DevExpress template query, with no merge and no re-sort, so the
                // order is whatever the read manager produced. Failures are logged and rethrown.
                return _readManager.RetrieveDevExpressTemplates(userId, userEmail);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveActiveReportsForUser failed", exc);
                throw;
            }
        }

        /// <summary>
        /// Get report data.
        /// </summary>
        /// <param name="reportId">
        /// The report id.
        /// </param>
        /// <returns>
        /// The <see cref="IDevExpressReportData"/>.
        /// </returns>
        public IDevExpressReportData GetReportData(string reportId)
        {
            try
            {
                // Report data reads are not softened: any failure is logged and rethrown to the
                // caller.
                return _readManager.GetReportData(reportId);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("Read Report from the Db failed", exc);
                throw;
            }
        }

        public string GetReportUnitSystem(string reportId)
        {
            try
            {
                // On failure the caller gets string.Empty instead of an exception, so it must
                // handle an empty unit system as the error case.
                return _readManager.GetReportUnitSystem(reportId);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("Read Report UnitSystem from the Db failed", exc);
                return string.Empty;
            }
        }

        public bool GetReportCoverPageVisibility(string reportId)
        {
            try
            {
                // A failed read and a hidden cover page both yield false, so the two cases are
                // indistinguishable to the caller.
                return _readManager.GetReportCoverPageVisibility(reportId);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("GetReportCoverPageVisibility failed", exc);
                return false;
            }
        }

        /// <summary>
        /// Gets the template data.
        /// </summary>
        /// <param name="templateId">
        /// The template id.
        /// </param>
        /// <returns>
        /// The <see cref="IDevExpressTemplateData"/>.
        /// </returns>
        public IDevExpressTemplateData GetTemplateData(string templateId)
        {
            try
            {
                // Template reads rethrow after logging, matching GetReportData rather than the
                // defaulting readers above.
                return _readManager.GetTemplateData(templateId);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("Read template data from the Db failed", exc);
                throw;
            }
        }

        /// <summary>
        /// The get report content.
        /// </summary>
        /// <param name="reportId">
        /// The report id.
        /// </param>
        /// <returns>
        /// The <see cref="byte"/>.
        /// </returns>
        public byte[] GetReportContent(string reportId)
        {
            try
            {
                // The raw report bytes come straight from the read manager; failures are logged
                // and rethrown.
                return _readManager.GetReportContent(reportId);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("Read Report Content from the Db failed", exc);
                throw;
            }
        }

        public bool CreateNonThermalImageDownLoadDetails(string modelName, string imagePath, DateTime captureDate)
        {
            // Same write pattern as the other creators: one data manager call in one transaction.
            // An exception is logged and becomes false, with no explicit rollback call in the
            // catch.
            using (ITransactionManager transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        var bSuccess = _sqliteDataManager.CreateNonThermalImageDownLoadDetails(
                            transaction,
                            modelName,
                            imagePath,
                            captureDate);
                        CompleteTransaction(transManager, bSuccess);
                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("CreateNonThermalImageDownLoadDetails failed", exc);
                }
            }

            return false;
        }

        public DateTime? GetNonThermalImageDownLoadDetails(string imagePath)
        {
            // Pass-through; a null result is possible through the nullable DateTime and must be
            // checked by callers.
            return _readManager.GetNonThermalImageDownLoadDetails(imagePath);
        }

        public SlimUpdateStatus GetSlimUpdateStatusDetails(string slimVersion)
        {
            // Pass-through without exception handling, so a failed read propagates to the caller.
            return _readManager.GetSlimUpdateStatusDetails(slimVersion);
        }

        public bool CreateSlimUpdateStatus(
            string slimVersion,
            SlimUpdateStatus updateStatus,
            string requiredAppVersion)
        {
            // Initialised to false and returned after the using blocks. The normal path returns
            // from inside, so the final return is reached only after an exception was logged and a
            // rollback requested. It then carries bSuccess as it stood when the exception
            // occurred, which is false when the data manager call itself threw.
            bool bSuccess = false;
            using (ITransactionManager transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        bSuccess = _sqliteDataManager.CreateSlimUpdateStatus(
                            transaction,
                            slimVersion,
                            updateStatus,
                            requiredAppVersion);
                        CompleteTransaction(transManager, bSuccess);
                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("CreateSlimUpdateStatus failed", exc);
                    transManager.RollbackTransaction();
                }
            }

            return bSuccess;
        }

        public bool UpdateSlimUpdateStatus(string slimVersion, SlimUpdateStatus updateStatus)
        {
            // Same flow as CreateSlimUpdateStatus: a successful call returns from inside the
            // transaction, and an exception leads to a log, a rollback request and the current
            // bSuccess value.
            bool bSuccess = false;
            using (ITransactionManager transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        bSuccess = _sqliteDataManager.UpdateSlimUpdateStatus(transaction, slimVersion, updateStatus);
                        CompleteTransaction(transManager, bSuccess);
                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateSlimUpdateStatus failed", exc);
                    transManager.RollbackTransaction();
                }
            }

            return bSuccess;
        }

        public bool DeleteAllFromSlimUpdateStatus()
        {
            bool bSuccess = false;
            using (ITransactionManager transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        // Takes no key, so the delete passed to the data manager is not restricted
                        // to a particular version. It is wrapped in a transaction like the
                        // single-row writes.
                        bSuccess = _sqliteDataManager.DeleteAllFromSlimUpdateStatus(transaction);
                        CompleteTransaction(transManager, bSuccess);
                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("DeleteAllFromSlimUpdateStatus failed", exc);
                    transManager.RollbackTransaction();
                }
            }

            return bSuccess;
        }

        public int GetDbVersion()
        {
            // Pass-through without handling; a read failure propagates to the caller.
            return _readManager.GetDbVersion();
        }

        public bool GetUserLengthUnit(string userId, out int lengthUnit)
        {
            try
            {
                // lengthUnit is an out parameter, so the catch must assign it before returning.
                // The pair 0 and false marks a failed read, and callers should check the return
                // value before using the unit.
                return _readManager.GetUserLengthUnit(userId, out lengthUnit);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("GetUserLengthUnit failed", exc);
                lengthUnit = 0;
                return false;
            }
        }

        public ZenmeRex.ModelEntities.Assets.IAssetPathContainer PrepareAssetPathContiner(string measId)
        {
            try
            {
                return _readManager.PrepareAssetPathContiner(measId);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("PrepareAssetPathContiner failed", exc);
                // On failure a newly constructed AssetPathContainer is returned, never null.
                // Callers can use it without a null check but cannot tell it apart from a real,
                // sparsely filled result.
                return new AssetPathContainer();
            }
        }

        public IList<ISelectedMeasurement> GetSelectedMeasurementsForAsset(
            string assetId,
            TemparatureUnit temparatureUnit)
        {
            try
            {
                return _readManager.GetSelectedMeasurementsForAsset(assetId, temparatureUnit);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("GetSelectedMeasurementsForAsset failed", exc);
                // Failures yield an empty list, so an asset with no matching measurements and a
                // failed read look the same.
                return new List<ISelectedMeasurement>();
            }
        }

        /// <summary>
        /// Checks if the report edit measurement exists.
        /// </summary>
        public bool IsReportEditMeasurementExist(string id)
        {
            // Pass-through without logging or exception handling.
            return _readManager.IsReportEditMeasurementExist(id);
        }

        #region ISyncStatusInfoDAL Members

        /// <summary>
        /// The get sync status information.
        /// </summary>
        /// <param name="userID">
        /// The userID.
        /// </param>
        /// <param name="dataType">
        /// The data type.
        /// </param>
        /// <param name="taskType">
        /// The task type.
        /// </param>
        /// <param name="dataStatusType">
        /// The data status type.
        /// </param>
        /// <returns>
        /// The <see cref="ISyncStatusInformation"/>.
        /// </returns>
        ISyncStatusInformation ISyncStatusInfoDAL.GetAcousticSyncStatusInformation(
            string userID,
            SyncStatusInfoDataType dataType,
            TaskType taskType,
            DataStatusType dataStatusType)
        {
            // This is an explicit ISyncStatusInfoDAL member, reachable only through that
            // interface. A missing read manager yields null instead of an exception; it is the
            // only method here that checks the field before using it.
            if (_readManager == null)
            {
                return null;
            }

            try
            {
                return _readManager.GetAcousticSyncStatusInformation(userID, dataType, taskType, dataStatusType);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("FAILED: GetAcousticSyncStatusInformation", exc);
                throw;
            }
        }

        /// <summary>
        /// The add sync status information.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool ISyncStatusInfoDAL.AddAcousticSyncStatusInformation(ISyncStatusInformation data)
        {
            using (var transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        // Explicit interface member with the throwing variant of the write
                        // pattern: on an exception it rolls back and rethrows, so a false result
                        // only comes from the data manager.
                        var bSuccess = _sqliteDataManager.AddAcousticSyncStatusInformation(transaction, data);
                        CompleteTransaction(transManager, bSuccess);
                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("AddAcousticSyncStatusInformation", exc);
                    transManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// The update sync status information.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool ISyncStatusInfoDAL.UpdateAcousticSyncStatusInformation(ISyncStatusInformation data)
        {
            using (var transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        // Mirrors AddAcousticSyncStatusInformation with the update call. The same
                        // rollback-and-rethrow handling applies.
                        var bSuccess = _sqliteDataManager.UpdateAcousticSyncStatusInformation(transaction, data);
                        CompleteTransaction(transManager, bSuccess);
                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateAcousticSyncStatusInformation", exc);
                    transManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// The retrieve new acoustic measurements by staus.
        /// </summary>
        /// <param name="userAccountId">
        /// The user account id.
        /// </param>
        /// <param name="sortOrder">
        /// The sort order.
        /// </param>
        /// <param name="status">
        /// The status.
        /// </param>
        /// <param name="startElement">
        /// The start element.
        /// </param>
        /// <param name="pageSize">
        /// The page size.
        /// </param>
        /// <returns>
        /// The <see cref="IList"/>.
        /// </returns>
        public IList<IAcousticMeasurementGroup> GetNewAcousticMeasurementsByUserIdAndStatus(
            string userAccountId,
            SortType sortOrder,
            LocalDataStatus status,
            int startElement,
            int pageSize,
            IEnumerable<string> supportedMeasurementTypes)
        {
            try
            {
                // startElement and pageSize are forwarded unchanged for paging. Any read failure
                // returns an empty list, which a caller paging through results sees the same as
                // running out of data.
                return _readManager.GetNewAcousticMeasurementsByUserIdAndStatus(
                    userAccountId,
                    SortType.NewestToOldest,
                    status,
                    startElement,
                    pageSize, supportedMeasurementTypes);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("GetNewAcousticMeasurementsByUserIdAndStatus failed", exc);
                return new List<IAcousticMeasurementGroup>();
            }
        }

        /// <summary>
        /// The retrieve modified acoustic measurements by staus.
        /// </summary>
        /// <param name="userAccountId">
        /// The user account id.
        /// </param>
        /// <param name="sortOrder">
        /// The sort order.
        /// </param>
        /// <param name="status">
        /// The status.
        /// </param>
        /// <param name="startElement">
        /// The start element.
        /// </param>
        /// <param name="pageSize">
        /// The page size.
        /// </param>
        /// <returns>
        /// The <see cref="IList"/>.
        /// </returns>
        public IList<IAcousticMeasurementGroup> GetModifiedAcousticMeasurementsByUserIdAndStatus(
            string userAccountId,
            SortType sortOrder,
            LocalDataStatus status,
            int startElement,
            int pageSize,
            IEnumerable<string> supportedMeasurementTypes)
        {
            try
            {
                // Same paging and failure handling as GetNewAcousticMeasurementsByUserIdAndStatus,
                // but querying modified rather than new groups.
                return _readManager.GetModifiedAcousticMeasurementsByUserIdAndStatus(
                    userAccountId,
                    ZenmeRex.ModelEntities.SortType.NewestToOldest,
                    status,
                    startElement,
                    pageSize, supportedMeasurementTypes);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("GetModifiedAcousticMeasurementsByUserIdAndStatus failed", exc);
                return new List<IAcousticMeasurementGroup>();
            }
        }

        /// <summary>
        /// The update acoustic measurement upload retry count.
        /// </summary>
        /// <param name="measurementDetailId">
        /// The measurement detail id.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool UpdateAcousticMeasurementUploadRetryCount(string measurementDetailId, int count)
        {
            using (var transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        // The count is forwarded as given, and this method adds nothing to it, so
                        // callers must supply the new retry total themselves. Exceptions roll back
                        // and return false.
                        var bSuccess =
                            _sqliteDataManager.UpdateAcousticMeasurementUploadRetryCount(
                                transaction,
                                measurementDetailId,
                                count);
                        CompleteTransaction(transManager, bSuccess);
                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateAcousticMeasurementUploadRetryCount ", exc);
                    transManager.RollbackTransaction();
                    return false;
                }
            }
        }

        public bool UpdateIsAcousticMeasurementS3UploadRequired(bool isS3UploadRequired, string id)
        {
            using (var transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        // Note the parameter order: the flag comes before the id, and the data
                        // manager receives them in that same order. Failures roll back and return
                        // false.
                        var bSuccess = _sqliteDataManager.UpdateIsAcousticMeasurementS3UploadRequired(
                            transaction,
                            isS3UploadRequired,
                            id);
                        CompleteTransaction(transManager, bSuccess);
                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateIsAcousticMeasurementS3UploadRequired", exc);
                    transManager.RollbackTransaction();
                    return false;
                }
            }
        }

        /// <summary>
        /// The update local data status for acoustic.
        /// </summary>
        /// <param name="status">
        /// The status.
        /// </param>
        /// <param name="groupId">
        /// The group id.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool UpdateLocalDataStatusForAcoustic(int status, string groupId)
        {
            using (var transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        // The status is a plain int, not LocalDataStatus, so no enum check happens
                        // here and whatever number is given is forwarded. Exceptions roll back and
                        // return false.
                        var bSuccess = _sqliteDataManager.UpdateLocalDataStatusForAcoustic(
                            transaction,
                            status,
                            groupId);
                        CompleteTransaction(transManager, bSuccess);
                        return bSuccess;
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateLocalDataStatusForAcoustic", exc);
                    transManager.RollbackTransaction();
                    return false;
                }
            }
        }
        #endregion

        /// <summary>
        /// The GetAcousticMeasurementDetailPreviewByDetailId
        /// </summary>
        /// <param name="measurementDetailId">
        /// The measurement detail id.
        /// </param>
        /// <returns>
        /// The preview bytes.
        /// </returns>
        public byte[] GetAcousticMeasurementDetailPreviewByDetailId(string measurementDetailId)
        {
            try
            {
                byte[] bytes;
                // The preview is delivered through the read manager's out parameter, and only
                // those bytes are returned. Any failure is logged and rethrown.
                _readManager.GetAcousticMeasurementDetailPreviewByDetailId(measurementDetailId, out bytes);
                return bytes;
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("GetAcousticMeasurementDetailPreviewByDetailId failed", exc);
                throw;
            }
        }

        public bool IsAcousticMeasurementGroupAvailable(string userId, string groupId)
        {
            try
            {
                // Availability checks rethrow after logging, so a database error is never reported
                // as "not available".
                return _readManager.IsAcousticMeasurementGroupAvailable(userId, groupId);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("IsAcousticMeasurementGroupAvailable failed", exc);
                throw;
            }
        }

        public bool IsAcousticMeasurementDetailAvailable(string userId, string detailId)
        {
            try
            {
                // Same handling as IsAcousticMeasurementGroupAvailable, applied to a single detail
                // id for the user.
                return _readManager.IsAcousticMeasurementDetailAvailable(userId, detailId);
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("IsAcousticMeasurementDetailAvailable failed", exc);
                throw;
            }
        }

        /// <summary>
        /// The UpdateMeasurementGroupForAcoustic
        /// </summary>
        /// <param name="measurementGroup">
        /// The measurement group.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool UpdateMeasurementGroupForAcoustic(IAcousticMeasurementGroup measurementGroup, bool fileRenamed)
        {
            // Starts as true so each later step runs only while all earlier ones succeeded. Steps
            // that do not apply leave the flag as it is. The final value is both what
            // CompleteTransaction receives and what the method returns.
            bool bSuccess = true;
            // The id marking deleted notes is resolved once, before the transaction opens. Each
            // incoming note's ObjectStatusId is compared against it below.
            var ObjectStatusDeletedId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
            using (var transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        // The group row is written first. The detail, renamed survey and notes
                        // follow in the same transaction, each gated on the flag.
                        if (measurementGroup != null)
                        {
                            bSuccess = _sqliteDataManager.UpdateMeasurementGroupForAcoustic(
                                transaction,
                                measurementGroup);
                        }

                        if (bSuccess && measurementGroup.AcousticMeasurementDetail != null)
                        {
                            bSuccess = _sqliteDataManager.UpdateMeasurementDetailForAcoustic(
                                transaction,
                                measurementGroup.AcousticMeasurementDetail);
                        }

                        // fileRenamed only adds the survey name update. That update uses the same
                        // AcousticMeasurementDetail that was just written above.
                        if (bSuccess && fileRenamed)
                        {
                            bSuccess = _sqliteDataManager.UpdateAcousticMeasurementSurveyWithModifiedName(
                                transaction,
                                measurementGroup.AcousticMeasurementDetail);
                        }

                        // Text notes are replaced, not merged. If the database already holds notes
                        // for this detail they are all deleted, then each incoming note not marked
                        // deleted is inserted again. A null or empty TextNotes list skips the
                        // whole block, so stored notes stay untouched rather than being cleared.
                        if (bSuccess && measurementGroup.TextNotes != null && measurementGroup.TextNotes.Any())
                        {
                            // Read through the read manager, which is not given the open
                            // transaction. The result only decides whether the bulk delete call is
                            // needed.
                            var textNotesFromDb =
                                _readManager.GetAcousticTextNotes(measurementGroup.AcousticMeasurementDetail.MeasurementDetailId);
                            if (textNotesFromDb != null && textNotesFromDb.Any())
                            {
                                bSuccess = _sqliteDataManager.DeleteAcousticTextNotes(
                                     transaction,
                                     measurementGroup.AcousticMeasurementDetail.MeasurementDetailId);
                            }

                            if (bSuccess)
                            {
                                foreach (var textNote in measurementGroup.TextNotes)
                                {
                                    // A note without a detail id is tied to this group's detail.
                                    // This changes the caller's note objects as well as the stored
                                    // rows.
                                    if (string.IsNullOrEmpty(textNote.MeasurementDetailId))
                                    {
                                        textNote.MeasurementDetailId =
                                            measurementGroup.AcousticMeasurementDetail.MeasurementDetailId;
                                    }

                                    // Example: three incoming notes, one whose ObjectStatusId
                                    // equals the deleted id, leave two notes stored after the
                                    // earlier delete. A skipped note keeps the flag from the
                                    // previous step, so it never causes a failure by itself.
                                    if (textNote.ObjectStatusId != ObjectStatusDeletedId)
                                    {
                                        bSuccess =_sqliteDataManager.CreateAcousticTextNote(
                                            transaction,
                                            textNote);
                                    }

                                    // The first failed insert stops the loop. The false flag then
                                    // skips the photo-note block and reaches CompleteTransaction.
                                    if (!bSuccess)
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        // Photo notes follow the same replace pattern as text notes, keyed by the
                        // same detail id. A null or empty PhotoNotes list likewise leaves the
                        // stored photo notes unchanged.
                        if (bSuccess && measurementGroup.PhotoNotes != null && measurementGroup.PhotoNotes.Any())
                        {
                            var photoNotesFromDb =
                                _readManager.GetAcousticPhotoNotesByDetailId(
                                    measurementGroup.AcousticMeasurementDetail.MeasurementDetailId);
                            if (photoNotesFromDb != null && photoNotesFromDb.Any())
                            {
                                bSuccess = _sqliteDataManager.DeleteAcousticPhotoNotes(
                                     transaction,
                                     measurementGroup.AcousticMeasurementDetail.MeasurementDetailId);
                            }

                            if (bSuccess)
                            {
                                foreach (var photoNote in measurementGroup.PhotoNotes)
                                {
                                    if (string.IsNullOrEmpty(photoNote.MeasurementDetailId))
                                    {
                                        photoNote.MeasurementDetailId =
                                            measurementGroup.AcousticMeasurementDetail.MeasurementDetailId;
                                    }

                                    if (photoNote.ObjectStatusId != ObjectStatusDeletedId)
                                    {
                                        bSuccess = _sqliteDataManager.CreateAcousticPhotoNote(
                                            transaction,
                                            photoNote);
                                    }

                                    if (!bSuccess)
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        // A single outcome decides the whole chain: the group, detail, survey name
                        // and both note sets are finished together in this one transaction.
                        CompleteTransaction(transManager, bSuccess);
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateMeasurementGroupForAcoustic", exc);
                    transManager.RollbackTransaction();
                    // Exceptions are rethrown after the rollback request, so false is returned
                    // only when a data manager call reported failure.
                    throw;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// The UpdateMeasurementDetailPreviewByIdForAcoustic
        /// </summary>
        /// <param name="detailId">
        /// The detail id.
        /// </param>
        /// <param name="previewBytes">
        /// The preview bytes.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool UpdateMeasurementDetailPreviewByIdForAcoustic(string detailId, byte[] previewBytes)
        {
            // No initial value is needed. The catch always rethrows, so bSuccess has been assigned
            // whenever control reaches the final return, which satisfies C# definite assignment.
            bool bSuccess;
            using (var transManager = new TransactionManager())
            {
                try
                {
                    using (var transaction = transManager.BeginTransaction())
                    {
                        // The detail's preview is replaced with previewBytes in its own
                        // transaction. Failures are logged, rolled back and rethrown, matching
                        // GetAcousticMeasurementDetailPreviewByDetailId, which reads it back.
                        bSuccess = _sqliteDataManager.UpdateMeasurementDetailPreviewByIdForAcoustic(
                            transaction,
                            detailId,
                            previewBytes);
                        CompleteTransaction(transManager, bSuccess);
                    }
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateMeasurementDetailPreviewByIdForAcoustic failed", exc);
                    transManager.RollbackTransaction();
                    throw;
                }
            }

            return bSuccess;
        }
    }
}
