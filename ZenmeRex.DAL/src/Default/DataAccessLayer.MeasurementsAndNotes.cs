/*
 * Exposes measurement, text-note and voice-note operations for the data access layer, on top of
 * two collaborators: _readManager for queries and _sqliteDataManager for writes. Each read is a
 * thin pass-through wrapped in a try/catch that logs the failure and rethrows, except
 * RetrieveCnxMeasurementByDetailIds, which returns null instead. Each write opens a
 * TransactionManager, gets a command from BeginTransaction, passes that same command to every
 * _sqliteDataManager call, and hands the final success flag to CompleteTransaction. Multi-step
 * writes chain on that flag, so once one step returns false the later steps are skipped. An
 * exception logs, calls RollbackTransaction and rethrows, and the using block then disposes the
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.DAL.Data;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.ModelEntities.BaseMeasurementData;

namespace ZenmeRex.DAL.Default
{
    public partial class DataAccessLayer : IDataAccessLayer, IDisposable, IReadDataAccessLayer, ISyncStatusInfoDAL, IFrameworkReadDataAccessLayer
    {
        #region Public Methods

        /// <summary>
        /// Updates the preview bytes of a measurement detail, and also the thermal preview details
        /// when a thermal image details record exists for the same detailId. If no such record
        /// exists, the result depends only on the first update, and the preview details object is
        /// neither written nor created. For example, success true and exits false returns true with
        /// only the detail row changed. thermalImagePreviewDetails is passed on unchanged and is
        /// not checked for null here.
        /// </summary>
        public bool UpdateMeasurementDetailPreviewByIdAndDataStatus(string detailId, byte[] previewBytes, bool isCloudMeasurement, DateTime modifiedDate, IThermalImagePreviewDetails thermalImagePreviewDetails)
        {
            // The manager owns the transaction for this call, and the using block disposes it on
            // every exit path, including the rethrow in the catch.
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        // The first write runs on the transaction's command, so it commits or
                        // rolls back together with the preview details update below.
                        var success = _sqliteDataManager.UpdateMeasurementDetailPreviewByIdAndDataStaus(command, detailId,
                            previewBytes, isCloudMeasurement, modifiedDate);

                        // This existence check goes through the read manager and does not receive
                        // the transaction's command. It runs after the detail update, and its
                        // result alone decides whether the second write happens.
                        var exits = _readManager.CheckThermalImageDetailsExits(detailId);

                        if (success && exits)
                        {
                            success = _sqliteDataManager.UpdateThermalImagePreviewDetails(command,
                                thermalImagePreviewDetails);
                        }

                        // CompleteTransaction is reached with either flag value, so a false result
                        // still goes through the same completion path before the method returns.
                        CompleteTransaction(transactionManager, success);
                        return success;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateMeasurementDetailPreviewById failed", ex);
                    // Rollback is requested explicitly before the rethrow, so the exception never
                    // leaves with the transaction still pending at this level.
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Saves a measurement detail and its thermal data as one unit: the detail row, the thermal
        /// image details, the preview details, the photo notes and the IR photo notes. Every step
        /// shares one command and runs only while success is still true. Photo notes and IR photo
        /// notes use replace semantics: the stored set is deleted, then the supplied list is
        /// inserted. Example: exits is true, old photo notes exist and photoNotes has two entries.
        /// The call updates the details, deletes the old notes and creates the two new ones. The
        /// return value is the flag left by the last step that ran.
        /// </summary>
        public bool UpdateMeasurementDetailDataById(string detailId, byte[] previewBytes, bool isCloudMeasurement, DateTime modifiedDate, string severity, IThermalImageDetails thermalImageDetails, List<IThermalImagePhotoNotes> photoNotes, IList<IThermalImageIRPhotoNotes> iRPhotoNotes,
            IThermalImagePreviewDetails thermalImagePreviewDetails)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        // This is the base step. If it fails, none of the thermal steps run and
                        // false is passed to CompleteTransaction.
                        var success = _sqliteDataManager.UpdateMeasurementDetailDataById(command, detailId, previewBytes, isCloudMeasurement, modifiedDate, severity);
                        // exits is read once, before any create below, and is reused by the
                        // details branch, the preview branch and both note deletions. After a
                        // create in this call, the later steps still act as if no record existed.
                        var exits = _readManager.CheckThermalImageDetailsExits(detailId);
                        // A null thermalImageDetails skips this block whatever exits is, and
                        // success keeps the value from the base update.
                        if (success && thermalImageDetails != null)
                        {
                            if (exits)
                            {
                                success = _sqliteDataManager.UpdateThermalImageDetail(command, thermalImageDetails);
                            }
                            else
                            {
                                success = _sqliteDataManager.CreateThermalImageDetail(command, thermalImageDetails);
                            }
                        }
                        // Follows the same update-or-create rule as the details block, using the
                        // same exits value. A record just created above therefore leads to a
                        // create here as well, not an update.
                        if (success && thermalImagePreviewDetails != null)
                        {
                            if (exits)
                            {
                                success = _sqliteDataManager.UpdateThermalImagePreviewDetails(command, thermalImagePreviewDetails);
                            }
                            else
                            {
                                success = _sqliteDataManager.CreateThermalImagePreviewDetails(command, thermalImagePreviewDetails);
                            }
                        }
                        // Old photo notes are deleted only when the thermal details record existed
                        // beforehand. The photo note existence check is also made through the read
                        // manager, outside the command.
                        if (success && exits && _readManager.CheckThermalImagePhotoNotesExits(detailId))
                        {
                            success = _sqliteDataManager.DeleteThermalImagePhotNotes(command, detailId);
                        }
                        // A null or empty list inserts nothing. When the deletion above ran, that
                        // leaves the detail with no photo notes.
                        if (success && photoNotes != null && photoNotes.Any())
                        {
                            foreach (var photonote in photoNotes)
                            {
                                success = this._sqliteDataManager.CreateThermalImagePhotNotes(command, photonote);
                                // Stops at the first note that fails. success stays false, so
                                // every later step is skipped, and the notes inserted so far share
                                // the transaction outcome.
                                if (!success)
                                    break;
                            }
                        }
                        // IR photo notes repeat the photo-note pattern: delete the existing set
                        // only when exits is true and notes are stored.
                        if (success && exits && _readManager.CheckThermalImageIRPhotoNotesExits(detailId))
                        {
                            success = _sqliteDataManager.DeleteThermalImageIRPhotNotes(command, detailId);
                        }
                        if (success && iRPhotoNotes != null && iRPhotoNotes.Any())
                        {
                            foreach (var photonote in iRPhotoNotes)
                            {
                                // Inserts the IR notes one at a time on the shared command and
                                // stops at the first failure.
                                success = this._sqliteDataManager.CreateThermalImageIRPhotNotes(command, photonote);
                                if (!success)
                                    break;
                            }
                        }
                        // The final flag reflects the last step that ran, so any failure along the
                        // chain reaches CompleteTransaction as false.
                        CompleteTransaction(transactionManager, success);
                        return success;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateMeasurementDetailPreviewById failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }
        #endregion

        #region Measurement Group Public Methods
        /// <summary>
        /// Returns the read manager's headers for the group filtered by status. The result is
        /// passed through unchanged, and failures are logged and rethrown.
        /// </summary>
        public IEnumerable<IMeasurementHeader> RetriveMeasurementHeadersByGroupIdAndStaus(string measurementGroupId, LocalDataStatus status)
        {
           try
            {
                return _readManager.GetAllMeasurementHeadersByGroupIdAndStatus(measurementGroupId, status);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementHeadersByGroupIdAndStaus", ex);
                throw;
            }
        }

        /// <summary>
        /// Method to retrieve all measurement details of a header based on status
        /// </summary>
        /// <param name="measurementHeaderId"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public IList<IMeasurementDetail> RetriveMeasurementDetailsByHeaderAndStatus(string measurementHeaderId, LocalDataStatus status)
        {
            try
            {
                // The filtering by header and status happens entirely in the read manager, and the
                // list it returns is passed back as is.
                return _readManager.GetAllMeasurementDetailsByHeaderAndStatus(measurementHeaderId, status);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementDetailsByHeaderAndStatus failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Method to get IMeasurementDetail based on detail id
        /// </summary>
        /// <param name="measurementDetailId"></param>
        /// <returns></returns>
        public IMeasurementDetail RetriveMeasurementDetailByDetailId(string measurementDetailId)
        {
            try
            {
                // Looks up one detail by id through the read manager. The detail is whatever that
                // call returns, with no post-processing here.
                return _readManager.GetMeasurementDetailById(measurementDetailId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementDetailByDetailId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Method to get all the measurement details of a header
        /// </summary>
        /// <param name="measurementHeaderId"></param>
        /// <returns></returns>
        public IList<IMeasurementDetail> RetriveMeasurementDetailsByHeaderId(string measurementHeaderId)
        {
            try
            {
                // Unlike the status-filtered variant above, this passes only the header id, so no
                // status filter is applied at this level.
                return _readManager.GetAllMeasurementDetailsByHeader(measurementHeaderId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementDetailsByHeaderId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Passes the user id and the hash list straight to the read manager. An empty or null list
        /// is not checked here, so its effect depends on the read manager.
        /// </summary>
        public IList<IMeasurementDetail> RetriveMeasurementDetailsByUserIdAndHashes(string userId, List<string> hashes)
        {
            try
            {
                return _readManager.GetAllMeasurementDetailsByUserAndHashes(userId, hashes);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementDetailsByUserIdAndHashes failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Method to get all the measurement headers of a user
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IEnumerable<IMeasurementHeader> RetriveMeasurementHeadersByUserId(string userId)
        {
            try
            {
                // Reads every header for the user. The log text names this method, which helps
                // tell it apart from the group-based reads.
                return _readManager.GetAllMeasurementHeadersByUser(userId);
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementHeadersByUserId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns key and date pairs for the requested cache keys. The keys array is forwarded as
        /// given, and the read manager decides the lookup and the order of the result.
        /// </summary>
        public IList<KeyValuePair<string, DateTime>> GetCacheUpdatedDate(string[] keys)
        {
            try
            {
                return _readManager.GetCacheUpdatedDate(keys);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetCacheUpdatedDate failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Method to get IMeasurement based on group id
        /// </summary>
        /// <param name="measurementGroupId"></param>
        /// <returns></returns>
        public IMeasurement RetriveMeasurementGroupByGroupId(string measurementGroupId)
        {
            try
            {
                // Reads a measurement group by its id. The logged message names the read-manager
                // method rather than this wrapper.
                return _readManager.GetMeasurementGroupByGroupId(measurementGroupId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetMeasurementGroupByGroupId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the public method, so calls through
        /// IReadDataAccessLayer share its logging and rethrow.
        /// </summary>
        IMeasurement IReadDataAccessLayer.RetriveMeasurementGroupByDetailId(string detailId)
        {
            return RetriveMeasurementGroupByDetailId(detailId);
        }

        /// <summary>
        /// Can only be called through an IReadDataAccessLayer reference. The filter, sort, search
        /// and paging arguments, startElement and pageSize, are forwarded unchanged, so any
        /// validation or clamping happens in the read manager.
        /// </summary>
        IList<IMeasurement> IReadDataAccessLayer.RetriveAllMeasurementGroupsByUserId(string userAccountId, bool showActiveOnly, SortType sortOrder, string searchText, int startElement, int pageSize, string measGroupId)
        {
            try
            {
                return _readManager.GetAllMeasurementGroupsByUserId(userAccountId, showActiveOnly, sortOrder, searchText, startElement, pageSize, measGroupId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementGroupByDetailId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Forwards to the public group-by-id method, so both entry points share one
        /// implementation.
        /// </summary>
        IMeasurement IReadDataAccessLayer.RetriveMeasurementGroupByGroupId(string measurementGroupId)
        {
            return RetriveMeasurementGroupByGroupId(measurementGroupId);
        }

        /// <summary>
        /// Method to get IMeasurement based on detail id
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        public IMeasurement RetriveMeasurementGroupByDetailId(string detailId)
        {
            try
            {
                // Resolves the group that owns the given detail by a single read-manager call.
                return _readManager.GetMeasurementGroupByDetailId(detailId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementGroupByDetailId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Method to get group id based on detail id
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        public string RetriveMeasurementGroupIdByDetailId(string detailId)
        {
            try
            {
                // Returns only the group id string for the detail. This is a lighter lookup than
                // the full group read above.
                return _readManager.GetMeasurementGroupIdByDetailId(detailId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementGroupIdByDetailId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Method to get IMeasurementHeader based on header id
        /// </summary>
        /// <param name="headerId"></param>
        /// <returns></returns>
        public IMeasurementHeader RetriveMeasurementHeaderByHeaderId(string headerId)
        {
            try
            {
                // Reads one header by its own id. Exceptions are logged under this method's name
                // and rethrown.
                return _readManager.GetMeasurementHeaderById(headerId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementHeaderByHeaderId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Method to get IMeasurementHeader based on detail id
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        public IMeasurementHeader RetriveMeasurementHeaderByDetailId(string detailId)
        {
            try
            {
                // Reads the header that owns the detail. The read-manager method uses the spelling
                // Retrieve, unlike this wrapper.
                return _readManager.RetrieveMeasurementHeaderByDetailId(detailId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementHeaderByDetailId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns a header for the detail, taken from the read manager's header-and-group-id
        /// query. It shares its log text with the header-by-detail method above.
        /// </summary>
        public IMeasurementHeader RetriveMeasurementHeaderAndGroupIdsByDetailId(string detailId)
        {
            try
            {
                return _readManager.RetrieveMeasurementHeaderAndGroupIdIdByDetailId(detailId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementHeaderByDetailId failed", ex);
                throw;
            }
        }


        /// <summary>
        /// Batch form of the header lookup. The id list is passed through, and the read manager
        /// decides how ids without a match are handled.
        /// </summary>
        public IList<IMeasurementHeader> RetrieveMeasurementHeadersByDetailIds(IList<string> detailIds)
        {
            try
            {
                return _readManager.RetrieveMeasurementHeadersByDetailIds(detailIds);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementHeadersByDetailIds failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Each tuple holds two strings per detail. Their meaning and their order against the input
        /// ids are set by the read manager.
        /// </summary>
        public IList<Tuple<string, string>> GetMeasurementDetailModelNameDeviceType(IList<string> detailIds)
        {
            try
            {
                return _readManager.GetMeasurementDetailModelNameDeviceType(detailIds);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetMeasurementDetailModelNameDeviceType failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns an IMeasurementDetail. The similarly named RetrieveMeasurementDetailById further
        /// down returns IMeasurementRequiredOnly from a different read-manager method.
        /// </summary>
        public IMeasurementDetail RetriveMeasurementDetailById(string measurementId)
        {
            try
            {
                return _readManager.RetrieveMeasurementDetailsById(measurementId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementDetailById failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Despite the parameter name, the argument is used as a detail id for the file path
        /// lookup. It shares its log text with the method above.
        /// </summary>
        public string RetriveMeasurementFilePathByMeasurementDetailId(string measurementId)
        {
            try
            {
                return _readManager.RetrieveMeasurementFilePathByDetailId(measurementId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementDetailById failed", ex);
                throw;
            }
        }

        public IList<IMeasurementDetail> RetrieveMeasurementDetailsByDetailIds(IList<string> detailIds)
        {
            try
            {
                // Batch detail read. The list goes to the read manager unchanged.
                return _readManager.RetrieveMeasurementDetailsByDetailIds(detailIds);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementDetailsByDetailIds failed", ex);
                throw;
            }
        }
         
        /// <summary>
        /// Passes the temperature unit through, so any conversion of values for the report data
        /// happens in the read manager.
        /// </summary>
        public IList<IThermalReportMeasurementData> RetrieveLimitedMeasurementDetailsByDetailIds(List<string> detailIds,TemparatureUnit temparatureUnit)
        {
            try
            {
                return _readManager.RetrieveLimitedMeasurementDetailsByDetailIds(detailIds, temparatureUnit);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementDetailsByDetailIds failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Same pattern as the report data read above, but it returns ISelectedMeasurements and
        /// calls the read manager's ThermoCnx query.
        /// </summary>
        public IList<ISelectedMeasurements> RetrieveLimitedThemalCnxByDetailIds(List<string> detailIds, TemparatureUnit temparatureUnit)
        {
            try
            {
                return _readManager.RetrieveLimitedThermoCnxMeasurementByDetailIds(detailIds, temparatureUnit);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementDetailsByDetailIds failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Unlike its neighbours, this swallows every exception after logging it and returns null.
        /// Callers therefore have to check for null and cannot catch a failure from this method.
        /// The parameter is a single string, not a list.
        /// </summary>
        public IEeVeeMeasurementRequiredOnly RetrieveCnxMeasurementByDetailIds(string detailIds)
        {
            try
            {
                return _readManager.RetrieveCnxMeasurementByDetailIds(detailIds);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementDetailsByDetailIds failed", ex);
                return null;
            }
        }
        /// <summary>
        /// Returns the reduced IMeasurementRequiredOnly form of a detail through a separate
        /// read-manager method.
        /// </summary>
        public IMeasurementRequiredOnly RetrieveMeasurementDetailById(string measurementDetailId)
        {
            try
            {
                return _readManager.RetrieveMeasurementDetailById(measurementDetailId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementDetailById failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Limits the given ids to thermal details of the given measurement type id and returns
        /// full detail objects. The filtering itself is done in the read manager.
        /// </summary>
        public IList<IMeasurementDetail> RetrieveThermalMeasurementDetailsByDetailIds(IList<string> detailIds, string measurementTypeId)
        {
            try
            {
                return _readManager.RetrieveThermalMeasurementDetailsByDetailIds(detailIds, measurementTypeId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveThermalMeasurementDetailsByDetailIds failed", ex);
                throw;
            }
        }

        /// <summary>
        /// The non-thermal counterpart of the method above. It has the same arguments and the same
        /// pass-through behaviour.
        /// </summary>
        public IList<IMeasurementDetail> RetrieveNonThermalMeasurementDetailsByDetailIds(IList<string> detailIds, string measurementTypeId)
        {
            try
            {
                return _readManager.RetrieveNonThermalMeasurementDetailsByDetailIds(detailIds, measurementTypeId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveNonThermalMeasurementDetailsByDetailIds failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns only the thermal ids from the input list, not the detail objects, using the same
        /// type filter.
        /// </summary>
        public IList<string> ThermalMeasurementDetailIdsFromDetailIds(IList<string> detailIds, string measurementTypeId)
        {
            try
            {
                return _readManager.ThermalMeasurementDetailIdsFromDetailIds(detailIds, measurementTypeId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ThermalMeasurementDetailIdsFromDetailIds failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns only the non-thermal ids from the input list.
        /// </summary>
        public IList<string> NonThermalMeasurementDetailIdsFromDetailIds(IList<string> detailIds, string measurementTypeId)
        {
            try
            {
                return _readManager.NonThermalMeasurementDetailIdsFromDetailIds(detailIds, measurementTypeId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("NonThermalMeasurementDetailIdsFromDetailIds failed", ex);
                throw;
            }
        } 

        /// <summary>
        /// Maps detail ids to measurement names. The dictionary comes from the read manager, so the
        /// handling of missing or duplicate ids is decided there.
        /// </summary>
        public IDictionary<string, string> RetrieveMeasurementNamesByMeasdurementDetailIds(IList<string> detailIds)
        {
            try
            {
                return _readManager.RetrieveMeasurementNamesByMeasdurementDetailIds(detailIds);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetrieveMeasurementNamesByMeasdurementDetailIds failed", ex);
                throw;
            }
        }


        /// <summary>
        /// Method to get all the measurement headers of the group including the deleted headers
        /// </summary>
        /// <param name="measGroupId"></param>
        /// <returns></returns>
        public IList<IMeasurementHeader> RetriveMeasurementHeadersByGroupId(string measGroupId)
        {
            try
            {
                // Reads all headers of the group, with no status filter applied here.
                return _readManager.GetAllMeasurementHeadersByGroupId(measGroupId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementHeadersByGroupId failed", ex);
                throw;
            }
        }
        #endregion

        #region Measurement Details public methods
        /// <summary>
        /// Method to get the preview byte[] of the measurement detail
        /// </summary>
        /// <param name="measurementDetailId"></param>
        /// <param name="temparatureUnit"></param>
        /// <returns></returns>
        public byte[] RetriveMeasurementDetailPreviewByDetailId(string measurementDetailId, TemparatureUnit temparatureUnit)
        {
            try
            {
                // Filled through the out parameter of the read-manager call and returned
                // unchanged. It may be whatever that call assigns, including null.
                byte[] previewContent;
                // The temperature unit is passed on, so the preview produced can depend on the
                // unit the caller requests.
                _readManager.GetMeasurementDetailPreviewById(measurementDetailId, out previewContent, temparatureUnit);
                return previewContent;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementDetailPreviewByDetailId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Method to get the preview of all the measurement details of the Id's provided
        /// </summary>
        /// <param name="measurementDetailIds"></param>
        /// <param name="temparatureUnit"></param>
        /// <returns></returns>
        public IList<IMeasurementDetail> RetriveMeasurementDetailPreviewByDetailIds(List<string> measurementDetailIds, TemparatureUnit temparatureUnit)
        {
            try
            {
                // Batch preview read. It returns detail objects rather than raw bytes, with the
                // unit applied by the read manager.
                return _readManager.GetMeasurementDetailPreviewByIds(measurementDetailIds, temparatureUnit);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveMeasurementDetailPreviewByDetailIds failed", ex);
                throw;
            }
        }


        #endregion

        #region Measurement TextNote Public Methods

        /// <summary>
        /// Inserts one text note in its own transaction and does not touch the group or detail
        /// timestamps.
        /// </summary>
        public bool CreateTextNote(ITextNote textNote)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var success = _sqliteDataManager.CreateTextNote(command, textNote);
                        CompleteTransaction(transactionManager, success);
                        return success;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CreateTextNote failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Inserts a text note, then marks its group and updates the detail's modified date, all in
        /// one transaction. The group comes from textNote.MeasurementGroupId and the detail from
        /// the separate argument, and the two are not cross-checked. measurementType defaults to
        /// Thermal when omitted.
        /// </summary>
        public bool CreateTextNoteAndUpdateMeasurementGroup(ITextNote textNote, string measurementDetailId, MeasurementTypeVariants measurementType = MeasurementTypeVariants.Thermal)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var success = _sqliteDataManager.CreateTextNote(command, textNote);
                        if (success)
                        {
                            // Runs only after a successful insert. A failure here skips the detail
                            // update and passes false to CompleteTransaction.
                            success = _sqliteDataManager.UpdateMeasurementGroupLocalDataStatusAndModifiedDate(command, textNote.MeasurementGroupId);
                            if (success)
                            {
                               // The last step of the chain, and its result becomes the return
                               // value.
                               success = _sqliteDataManager.UpdateModifiedDateForMeasurementDetails(command, measurementDetailId, measurementType);
                            }
                        }
                        CompleteTransaction(transactionManager, success);
                        return success;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CreateTextNote failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        public bool IsMeasurementTextNoteAvailable(string textNoteId)
        {
            try
            {
                // Existence check by note id, passed straight through.
                return _readManager.IsMeasurementTextNoteAvailable(textNoteId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsMeasurementTextNoteAvailable failed", ex);
                throw;
            }
        }

        public IList<ITextNote> RetriveAllTextNotesByGroupId(string groupId)
        {
            try
            {
                // Reads all text notes of a group as ITextNote objects.
                return _readManager.GetAllTextNotesByGroup(groupId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveAllTextNotesByGroupId failed", ex);
                throw;
            }
        }

        public ITextNote GetTextNoteById(string textNoteId)
        {
            try
            {
                // Single note lookup. A missing id gives whatever the read manager returns.
                return _readManager.GetTextNoteById(textNoteId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetTextNoteById failed", ex);
                throw;
            }
        }

        public IList<ITextNoteData> RetriveDisplayTextNotesByGroupId(string groupId)
        {
            try
            {
                // Returns ITextNoteData display objects instead of ITextNote, from a separate
                // read-manager query.
                return _readManager.GetDisplayTextNotesByGroup(groupId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveDisplayTextNotesByGroupId failed", ex);
                throw;
            }
        }

        public IList<ITextNoteData> RetriveAcousticTextNotesByDetailId(string detailId)
        {
            try
            {
                // Acoustic notes are looked up by detail id, not by group id as the display notes
                // above are.
                return _readManager.GetAcousticTextNotesByDetailId(detailId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RetriveAcousticTextNotesByDetailId failed", ex);
                throw;
            }
        }

        public IList<IPhotoNote> GetAcousticPhotoNotesByDetailId(string detailId)
        {
            try
            {
                // Returns photo notes for an acoustic detail through the read manager.
                return _readManager.GetAcousticPhotoNotesByDetailId(detailId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetAcousticPhotoNotesByDetailId failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Updates one text note in its own transaction, with no group or detail timestamp changes.
        /// </summary>
        public bool UpdateTextNote(ITextNote textNote)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var success = _sqliteDataManager.UpdateTextNote(command, textNote);
                        CompleteTransaction(transactionManager, success);
                        return success;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateTextNote failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// The acoustic path has two steps: insert the note, then update the acoustic group's
        /// status and modified date. Unlike the thermal variant, it does not update any detail's
        /// modified date.
        /// </summary>
        public bool CreateAcousticTextNoteAndUpdateMeasurementGroup(ITextNote textNote)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var success = _sqliteDataManager.CreateAcousticTextNote(command, textNote);
                        if (success)
                        {
                            success = _sqliteDataManager.UpdateAcousticMeasurementGroupDataStatusAndModifiedDate(command, textNote.MeasurementGroupId);
                        }
                        CompleteTransaction(transactionManager, success);
                        return success;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CreateAcousticTextNoteAndUpdateMeasurementGroup failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Mirrors the acoustic create method, using an update in place of the insert.
        /// </summary>
        public bool UpdateAcousticTextNoteAndUpdateMeasurementGroup(ITextNote textNote)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var success = _sqliteDataManager.UpdateAcousticTextNote(command, textNote);
                        if (success)
                        {
                            success = _sqliteDataManager.UpdateAcousticMeasurementGroupDataStatusAndModifiedDate(command, textNote.MeasurementGroupId);
                        }
                        CompleteTransaction(transactionManager, success);
                        return success;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateAcousticTextNoteAndUpdateMeasurementGroup failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// The update counterpart of CreateTextNoteAndUpdateMeasurementGroup, with the same three
        /// chained steps. Here measurementType has no default.
        /// </summary>
        public bool UpdateTextNoteAndUpdateMeasurementGroup(ITextNote textNote, string measurementDetailId, MeasurementTypeVariants measurementType)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var success = _sqliteDataManager.UpdateTextNote(command, textNote);
                        if (success)
                        {
                            success = _sqliteDataManager.UpdateMeasurementGroupLocalDataStatusAndModifiedDate(command, textNote.MeasurementGroupId);
                            if (success)
                            {
                               success = _sqliteDataManager.UpdateModifiedDateForMeasurementDetails(command, measurementDetailId, measurementType);
                            }
                        }
                        CompleteTransaction(transactionManager, success);
                        return success;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateTextNote failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }


        /// <summary>
        /// Saves a batch of notes in one transaction and chooses insert or update from each note's
        /// DataStatus. Notes with any other status are skipped and leave success as it was.
        /// Example: [New, Deleted, Modified] gives a create, a skip and an update. Because success
        /// starts true, an empty list goes straight to the group and detail updates. A null list
        /// throws inside the try block, which logs, rolls back and rethrows.
        /// </summary>
        public bool AddOrUpdateTextNotesForMeasurementGroup(List<ITextNote> textNotes, string measurementDetailId, string measurementGroupId, MeasurementTypeVariants measurementType)
        {
            // Declared outside the using block and initialised to true, so a loop that runs no
            // write still lets the group update proceed.
            var success = true;
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        foreach (var textNote in textNotes)
                        {
                            if(textNote.DataStatus== LocalDataStatus.New)
                            {
                                success = _sqliteDataManager.CreateTextNote(command, textNote);
                            }
                            else if (textNote.DataStatus == LocalDataStatus.Modified)
                            {
                                success = _sqliteDataManager.UpdateTextNote(command, textNote);
                            }
                            // Stops at the first failed write, so the notes after it are not
                            // attempted.
                            if (!success)
                                break;
                        }
                        
                        if (success)
                        {
                            // Uses the measurementGroupId argument rather than the group id of
                            // each note.
                            success = _sqliteDataManager.UpdateMeasurementGroupLocalDataStatusAndModifiedDate(command, measurementGroupId);
                            if (success)
                            {
                               success = _sqliteDataManager.UpdateModifiedDateForMeasurementDetails(command, measurementDetailId, measurementType);
                            }
                        }
                        CompleteTransaction(transactionManager, success);
                        return success;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("AddOrUpdateTextNotesForMeasurementGroup failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }
        #endregion

        #region Measurement Voice public methods

        /// <summary>
        /// Stores the voice note as the caller's serialized string, keyed by voice note id and
        /// group. No group or detail timestamps are updated.
        /// </summary>
        public bool CreateVoiceNote(string voiceNoteId, string groupId, string serializedObject)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var success = _sqliteDataManager.CreateVoiceNote(command, voiceNoteId, groupId, serializedObject);
                        CompleteTransaction(transactionManager, success);
                        return success;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CreateVoiceNote failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the stored serialized voice note in its own transaction, following the same
        /// single-step pattern as CreateVoiceNote.
        /// </summary>
        public bool UpdateVoiceNote(string voiceNoteId, string groupId, string serializedObject)
        {
            using (ITransactionManager transactionManager = new TransactionManager())
            {
                try
                {
                    using (var command = transactionManager.BeginTransaction())
                    {
                        var success = _sqliteDataManager.UpdateVoiceNote(command, voiceNoteId, groupId, serializedObject);
                        CompleteTransaction(transactionManager, success);
                        return success;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateVoiceNote failed", ex);
                    transactionManager.RollbackTransaction();
                    throw;
                }
            }
        }

        #endregion
    }
}
