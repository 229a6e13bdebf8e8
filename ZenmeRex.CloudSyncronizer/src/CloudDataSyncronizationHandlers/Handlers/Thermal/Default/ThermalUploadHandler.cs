/*
 * Uploads locally changed thermal measurement groups to the cloud service one group at a time and
 * then records each group's local sync state. For every group, ProcessUploadMeasurements first
 * asks the cloud whether a modified record is already newer there. It then pushes the measurement
 * file and its preview to S3 when the detail is flagged, and finally inserts, edits or deletes the
 * group through the service client. After a successful call, modified-date comparisons set the
 * local data status of the detail and its changed text notes, and the retry counter and S3 flag
 * are reset. Failures either raise the retry count or clear the user's stored token.
 */
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Thermal.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Thermal.Default
{
    /// <summary>
    /// The status checks, file uploads and retry bookkeeping here look only at the first header of
    /// a group and that header's first detail.
    /// </summary>
    public class ThermalUploadHandler : BaseUploadHandler<IMeasurement>, IThermalUploadHandler<IMeasurement>
    {
        private readonly IZenmeRexServiceClient _zenmeRexServiceClient;
        private readonly IEnumMappingService _enumMappingService;
        private readonly IAmazonS3Plugin _amazonS3Plugin;
        private readonly IFileUtilInstance _fileUtilInstance;

        protected override void OnDispose()
        {

        }

        public ThermalUploadHandler(CancellationToken cancellationToken, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor, IDataConverter dataconverter,
            IZenmeRexServiceClient zenmeRexServiceClient, IAmazonS3Plugin amazonS3Plugin, IFileUtilInstance fileUtilInstance) : base(cancellationToken, cloudSyncDatabaseControllor, dataconverter)
        {
            _zenmeRexServiceClient = zenmeRexServiceClient;
            _amazonS3Plugin = amazonS3Plugin;
            _fileUtilInstance = fileUtilInstance;
            _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
        }

        // check whether the data is available in web service in upload calls
        private bool IsUploadRequiredForExistingModifiedMeasurements(string headerId, string detailId, DateTime localModifiedDate)
        {
            try
            {
                // Upload is needed when the cloud copy is not newer than the local one. With cloud
                // 09:00 and local 09:30, Compare gives -1, so the result is true; with cloud 10:00
                // and local 09:30 it gives 1, so the result is false and the local upload is
                // skipped. A detail the cloud does not return comes back as DateTime.MinValue and
                // therefore always counts as needing upload.
                if (DateTime.Compare(GetDataFromCloud(headerId, detailId), localModifiedDate) <= 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in IsUploadRequired", ex);
                // Any failure while asking the cloud counts as "upload needed", so the local
                // change is not marked as synchronized without being sent.
                return true;
            }
        }

        // fetch data from web service
        private DateTime GetDataFromCloud(string measHeaderId, string measDetailId)
        {
            var result = _zenmeRexServiceClient.GetMeasurementDetailByMeasurementHeaderID_SC(measHeaderId);
            // A null response or null detail list falls through to DateTime.MinValue instead of
            // throwing; the detail is matched by its id within the header's details.
            var data = result?.MeasurementDetail?.FirstOrDefault(x => x.measDetailId == measDetailId);

            if (data != null)
            {
                // The converter turns the modified and created fields into a single date that can
                // be compared with the local modified date.
                return _dataconverter.ConvertMeasurementDetailModifiedDate(data.modifiedDate, data.createdDate);
            }
            return DateTime.MinValue;
        }

        // process the single thermal measurement
        private bool ProcessMeasurement(IMeasurementHeader measurementHeader, IMeasurementDetail measurementDetail, IMeasurement measurementGroup)
        {
            bool retVal = false;
            // Convert Model 2 Dto of measurement group
            var measurementDto = _dataconverter.ConvertToMeasurementDtoWithOnlyHeader(measurementGroup, true);
            // Collects text notes whose DataStatus is non-zero; after the service accepts the
            // group, these are handled in HandleTextNoteData.
            var noOfNotes = new List<ITextNote>(from x in measurementGroup.TextNotes
                                                where x.DataStatus != 0
                                                select x);
            MeasurementGroupResponseDto response = null;
            // New groups are inserted; otherwise a Modified status on the group, header or detail
            // leads to an edit or a delete. A group matching neither case makes no call, keeps
            // retVal false and goes through the failure handling below.
            if (measurementGroup.DataStatus == LocalDataStatus.New)
            {
                response = _zenmeRexServiceClient.InsertMeasurementGroup_SC(measurementDto, true);
                retVal = CheckMeasurementProcessResult(noOfNotes, response, measurementGroup.MeasGroupId, measurementHeader.MeasHeaderId, measurementDetail);
            }
            else if (measurementGroup.DataStatus == LocalDataStatus.Modified || measurementHeader.DataStatus == LocalDataStatus.Modified || measurementDetail.DataStatus == LocalDataStatus.Modified)
            {
                // Edit scenario
                // since the measurementgroup is present check the changes in the group is of deleted status or not.
                if (measurementGroup.ObjectStatus == ObjectStatus.Deleted)
                {
                    // The delete path does not assign response, so it stays null when the failure
                    // handling below checks it.
                    retVal = ProcessDeleteMeasurements(measurementGroup, measurementHeader.MeasHeaderId, measurementDetail.MeasDetailId, measurementDetail.MeasFilePath);
                }
                else
                {
                    response = _zenmeRexServiceClient.EditMeasurementGroup_SC(measurementDto, true);
                    retVal = CheckMeasurementProcessResult(noOfNotes, response, measurementGroup.MeasGroupId, measurementHeader.MeasHeaderId, measurementDetail);
                }
            }

            if (!retVal)
            {
                // An expired token clears the current user's stored token without counting a
                // retry. Any other failure raises the detail's UploadRetryCount by one, for
                // example from 2 to 3.
                if (IsTokenExpired(response))
                {
                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(_zenmeRexServiceClient.CurrentUserId, null, DateTime.MinValue);
                }
                else
                {
                    _cloudSyncDatabaseControllor.UpdateUploadRetryCount(measurementDetail.MeasDetailId, (measurementDetail.UploadRetryCount + 1));
                }
            }
            return retVal;
        }

        private bool CheckMeasurementProcessResult(IList<ITextNote> changedTextNoteList, MeasurementGroupResponseDto result, string groupId, string headerId, IMeasurementDetail measurementDetail)
        {
            bool retVal = false;
            // Text notes and local statuses are changed only after the service accepts the group,
            // so a rejected call leaves them as they were.
            if (IsReponseOk(result))
            {
                retVal = true;
                if (changedTextNoteList != null && changedTextNoteList.Count > 0)
                {
                    HandleTextNoteData(changedTextNoteList);
                }
                UpdateLocalDataStatus(groupId, headerId, measurementDetail);
            }
            return retVal;
        }

        // upload image files to amazon service
        private bool UploadFileToAmazonAsync(string userId, string s3Path, string localPath, ObjectStatus status, string measDetailId)
        {
            // The result is true only when both the main file and its preview upload succeed. A
            // blank local path, a failed main upload or missing preview bytes all return false.
            bool fileUploadResult = false, previewUploadResult = false;

            if (!string.IsNullOrWhiteSpace(localPath))
            {
                // .Result blocks this thread until the upload finishes, which keeps the sync loop
                // sequential.
                fileUploadResult = AsyncUtils.ExecuteAsync(() => _amazonS3Plugin.UploadFile(userId, s3Path, localPath)).Result;

                if (!fileUploadResult)
                {
                    return false;
                }

                int tempUnit;
                // The preview is fetched for the user's stored temperature unit, which is read
                // into tempUnit and cast to TemparatureUnit.
                _cloudSyncDatabaseControllor.GetUserTemperature(userId, out tempUnit);
                byte[] previewBytes = _cloudSyncDatabaseControllor.GetMeasurementDetailPreviewById(measDetailId, (TemparatureUnit)tempUnit);
                Task<bool> asyncTask = null;

                if (previewBytes != null)
                {
                    // The preview uses the main file's S3 key with a .thumb suffix; a file stored
                    // at key abc gets its preview at abc.thumb.
                    asyncTask = AsyncUtils.ExecuteAsync(() => _amazonS3Plugin.UploadFile(userId, s3Path + ".thumb", previewBytes));
                }

                if (asyncTask != null)
                {
                    previewUploadResult = asyncTask.Result;
                }
            }

            return fileUploadResult && previewUploadResult;
        }

        // Update status
        private void UpdateIsS3UploadRequired(string detailId)
        {
            // This clears the flag once the measurement has been processed.
            _cloudSyncDatabaseControllor.UpdateIsS3UploadRequired(false, detailId);
        }

        private void UpdateLocalDataStatus(string groupId, string headerId, IMeasurementDetail measurementDetail)
        {
            try
            {
                string measurementId = measurementDetail.MeasDetailId;
                // Compares the modified date now in the database with the date on the object that
                // was uploaded; a later database date means the record changed while it was being
                // sent. If the object sent says 10:00 and the database says 10:05, the status
                // becomes Modified; if the database says 10:00, it becomes Clean.
                DateTime retModifieddate = _cloudSyncDatabaseControllor.GetLocalDateTime(measurementId, MeasurementTables.MeasurementDetails);
                DateTime modifiedDate = measurementDetail.ModifiedDate;

                if (DateTime.Compare(retModifieddate, modifiedDate) <= 0)
                {
                    // Model sent to server is latest. Update sync status as synchronized
                    _cloudSyncDatabaseControllor.UpdateLocalDataStatus((int)LocalDataStatus.Clean, groupId, headerId, measurementId);
                }
                else
                {
                    // Model in local db is latest. Upload required next time
                    _cloudSyncDatabaseControllor.UpdateLocalDataStatus((int)LocalDataStatus.Modified, groupId, headerId, measurementId);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the stored status is left unchanged.
                ZenmeRexLogger.Logger.LogException("Exception in UpdateLocalDataStatus", ex);
            }
        }

        private void HandleTextNoteData(IList<ITextNote> changedTextNoteList)
        {
            // Deleted notes are removed from the cloud first. A note is removed from the local
            // database only when the service confirms the delete, so an unconfirmed delete stays
            // stored.
            IList<ITextNote> deletedStatusTextNotes = changedTextNoteList.Where(x => x.ObjectStatus == ObjectStatus.Deleted).ToList();
            DeleteDto deleteResult = null;
            foreach (ITextNote textNote in deletedStatusTextNotes)
            {
                deleteResult = _zenmeRexServiceClient.DeleteTextNote(textNote.TextNoteId);
                if (IsReponseOk(deleteResult))
                {
                    _cloudSyncDatabaseControllor.DeleteTextNoteFromDb(textNote.TextNoteId);
                }
            }
            // The remaining notes, matched by TextNoteId against the deleted set, have their
            // status set by the modified-date comparison.
            foreach (ITextNote data in changedTextNoteList.Where(x => !deletedStatusTextNotes.Any(y => y.TextNoteId == x.TextNoteId)).ToList())
            {
                UpdateTextNoteLocalDataStatus(data);
            }
        }

        private void UpdateTextNoteLocalDataStatus(ITextNote data)
        {
            try
            {
                // Same rule as UpdateLocalDataStatus: Clean when the stored date is not later than
                // the uploaded note's date, otherwise Modified.
                DateTime retModifieddate = _cloudSyncDatabaseControllor.GetTextNoteModifiedDateById(data.TextNoteId);
                DateTime modifiedDate = data.ModifiedDate;

                if (DateTime.Compare(retModifieddate, modifiedDate) <= 0)
                {
                    // Model sent to server is latest. Update sync status as synchronized
                    _cloudSyncDatabaseControllor.UpdateTextNoteLocalDataStatus((int)LocalDataStatus.Clean, data.TextNoteId);
                }
                else
                {
                    // Model in local db is latest. Upload required next time
                    _cloudSyncDatabaseControllor.UpdateTextNoteLocalDataStatus((int)LocalDataStatus.Modified, data.TextNoteId);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in UpdateLocalDataStatus", ex);
            }
        }

        private bool ProcessDeleteMeasurements(IMeasurement data, string headerId, string detailId, string measFilePath)
        {
            DeleteDto response = null;
            // delete the measurement group now.
            if (!string.IsNullOrEmpty(data.MeasGroupId))
            {
                // Without a group id no call is made, and a null response goes to IsReponseOk.
                response = _zenmeRexServiceClient.DeleteMeasurementGroup_SC(data.MeasGroupId);
            }
            if (IsReponseOk(response))
            {
                ZenmeRexLogger.Logger.LogDebug("Updated delete GROUP status to web service successfully");

                // After a successful cloud delete, a measurement with no file path has its
                // database rows removed.
                if (string.IsNullOrEmpty(measFilePath))
                {
                    _cloudSyncDatabaseControllor.DeleteMeasurementFromDbByGroupId(data.MeasGroupId, headerId, detailId);
                    return true;
                }
                // The database rows are kept only for a measurement marked FcCloudMeasurement.No
                // whose file still exists on disk; in every other case the rows are removed after
                // the cloud delete.
                if (data.MeasurementHeaders[0].MeasurementDetails[0].FcCloudMeasurement == FcCloudMeasurement.No
                    && _fileUtilInstance.FileExists(measFilePath))
                {
                    // update the local datastatus for the deleted record in local db as NOT REQUIRED so this will not be sent again.
                    var groupId = data.MeasGroupId;
                    var measurementDetail = data.MeasurementHeaders[0].MeasurementDetails[0];
                    UpdateLocalDataStatus(groupId, headerId, measurementDetail);
                }
                else
                {
                    // this is a cloud downloaded measurement or a local measurement not present in local drive.
                    _cloudSyncDatabaseControllor.DeleteMeasurementFromDbByGroupId(data.MeasGroupId, headerId, detailId);
                }
                return true;
            }
            return false;
        }

        // CheckFileExistance to check the file exists or not and then proceed
        private bool CheckFileExistance(ref IMeasurementHeader measurementHeader, ref IMeasurementDetail measurementDetail, IMeasurement measurementGroup)
        {
            bool retval = true;
            try
            {
                measurementHeader = measurementGroup.MeasurementHeaders[0];
                measurementDetail = measurementHeader.MeasurementDetails[0];

                // Delete data if measurement is not available in the device
                if (!_fileUtilInstance.FileExists(measurementDetail.MeasFilePath))
                {
                    _cloudSyncDatabaseControllor.UpdateDeleteStatusInLocalDbByGroupId(measurementGroup.MeasGroupId, measurementHeader.MeasHeaderId, measurementDetail.MeasDetailId);
                    retval = false;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("CheckFileExistance in Thermal GroupUploadHandler", ex);
                retval = false;
            }
            return retval;
        }

        /// <summary>
        /// Returns how many groups the service accepted, or 0 when no user is logged in.
        /// Cancellation or a lost connection stops the loop, and the count reached so far is
        /// returned.
        /// </summary>
        public override int ProcessUploadMeasurements(IList<IMeasurement> measurements)
        {
            if (!_zenmeRexServiceClient.IsLoggedIn)
            {
                return 0;
            }
            int noOfRecordsProcessed = 0;
            foreach (IMeasurement group in measurements)
            {
                if (_cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                if (!_internetConnectivityService.IsInternetConnected)
                {
                    break;
                }

                // Each group must carry at least one header with at least one detail; otherwise
                // this indexing throws, and nothing in this loop catches the exception.
                IMeasurementHeader measurementHeader = group.MeasurementHeaders[0];
                IMeasurementDetail measurementDetail = measurementHeader.MeasurementDetails[0];

                if (group.DataStatus == LocalDataStatus.Modified || measurementHeader.DataStatus == LocalDataStatus.Modified || measurementDetail.DataStatus == LocalDataStatus.Modified)
                {
                    // Update upload not required if the web server has updated data.
                    if (!IsUploadRequiredForExistingModifiedMeasurements(measurementDetail.MeasHeaderId, measurementDetail.MeasDetailId, measurementDetail.ModifiedDate))
                    {
                        // The cloud copy is newer, so nothing is uploaded; the local status is set
                        // by the date comparison in UpdateLocalDataStatus, and the group is not
                        // counted.
                        measurementDetail.DataStatus = LocalDataStatus.Clean;
                        UpdateLocalDataStatus(group.MeasGroupId, measurementHeader.MeasHeaderId, measurementDetail);
                        continue;
                    }
                }

                // The file has to reach S3 before the group is sent to the service; if the S3
                // upload fails, the retry count goes up and the group's data is not sent in this
                // run.
                if (measurementDetail.IsS3UploadRequired
                    && !UploadFileToAmazonAsync(_zenmeRexServiceClient.CurrentUserId, measurementDetail.MeasFile, measurementDetail.MeasFilePath, measurementDetail.ObjectStatus, measurementDetail.MeasDetailId))
                {
                    _cloudSyncDatabaseControllor.UpdateUploadRetryCount(measurementDetail.MeasDetailId, (measurementDetail.UploadRetryCount + 1));
                    continue;
                }

                if (ProcessMeasurement(measurementHeader, measurementDetail, group))
                {
                    noOfRecordsProcessed++;
                    // After success the S3 flag is cleared and the retry count is reset to zero,
                    // so a later run neither uploads the file again nor carries earlier failures.
                    UpdateIsS3UploadRequired(measurementDetail.MeasDetailId);
                    _cloudSyncDatabaseControllor.UpdateUploadRetryCount(measurementDetail.MeasDetailId, 0); //Reset Retry Attempts
                }
            }
            return noOfRecordsProcessed;
        }
    }
}
