/*
 * Pushes locally changed acoustic measurement groups to the cloud service, together with their
 * measurement files, preview thumbnails and photo note files in S3, then records the outcome in
 * the local database. ProcessUploadMeasurements walks the groups and stops on cancellation or lost
 * connectivity. When a detail needs S3 upload, its file and preview go first, then its photo
 * notes. ProcessMeasurement then inserts, edits or deletes the group according to its DataStatus
 * and ObjectStatus. On success, changed notes are reconciled and local status is set by comparing
 * modified dates. On failure, either the user's token fields are cleared or the detail's retry
 * count is raised.
 */
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Acoustic.Interface;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Default;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Threading;


namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Acoustic.Default
{
    public class AcousticUploadHandler : BaseUploadHandler<IAcousticMeasurementGroup>, IAcousticUploadHandler<IAcousticMeasurementGroup>
    {
        private readonly IAcousticZenmeRexServiceClient _acousticZenmeRexServiceClient;
        private readonly IAmazonS3Plugin _amazonS3Plugin;
        private readonly IFileUtilInstance _fileUtilInstance;

        /// <summary>
        /// Compares the local modified date stored for the group with the group's ModifiedDate as
        /// uploaded. If local is not later, the row becomes Clean; if it is later, the row was
        /// edited after this snapshot and stays Modified. Example: local 10:00 and cloud 10:00 give
        /// Compare 0, so Clean; local 10:05 gives Modified. Exceptions are logged and swallowed,
        /// leaving the status unchanged.
        /// </summary>
        private void UpdateLocalDataStatus(string groupId, IAcousticMeasurementDetail measurementDetail, IAcousticMeasurementGroup measurementGroup)
        {
            try
            {
                var measDetailId = measurementDetail.MeasurementDetailId;
                var localMeasmntDate = _cloudSyncDatabaseControllor.GetLocalDateTime(groupId, MeasurementTables.AcousticMeasurementDetail);
                var cloudMeasmntDate = measurementGroup.ModifiedDate;
                if (DateTime.Compare(localMeasmntDate, cloudMeasmntDate) <= 0)
                {
                    _cloudSyncDatabaseControllor.UpdateLocalDataStatusForAcoustic((int)LocalDataStatus.Clean, groupId);
                }
                else
                {
                    _cloudSyncDatabaseControllor.UpdateLocalDataStatusForAcoustic((int)LocalDataStatus.Modified, groupId);
                }
            }

            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in UpdateLocalDataStatus", ex);
            }
        }

        /// <summary>
        /// Blocks on each upload's Result. It returns true only when both the measurement file and
        /// its preview uploaded. A blank local path, a failed file upload or a null preview from
        /// the database all yield false.
        /// </summary>
        private bool UploadFileToAmazonAsync(string userId, string s3Path, string localPath, string measDetailId)
        {
            bool fileUploaded, previewUploaded;
            fileUploaded = previewUploaded = false;
            if (!string.IsNullOrWhiteSpace(localPath))
            {
                fileUploaded = AsyncUtils.ExecuteAsync(() => _amazonS3Plugin.UploadFile(userId, s3Path, localPath)).Result;
                if (!fileUploaded)
                    return false;
                
                int width;
                _cloudSyncDatabaseControllor.GetUserTemperature(userId, out width);
                byte[] previewBytes = _cloudSyncDatabaseControllor.GetAcousticMeasurementDetailPreviewById(measDetailId);
                System.Threading.Tasks.Task<bool> task = null;
                if (previewBytes != null)
                {
                    // The preview is stored under the file's S3 key with ".thumb" appended.
                    task = AsyncUtils.ExecuteAsync(() => _amazonS3Plugin.UploadFile(userId, s3Path + ".thumb", previewBytes));
                }

                if (task != null)
                {
                    previewUploaded = task.Result;
                }
            }
            return fileUploaded && previewUploaded;
        }

        /// <summary>
        /// Returns false for a blank local path without uploading; otherwise it returns the upload
        /// result.
        /// </summary>
        private bool UploadPhotoNoteFileToAmazonAsync(string userId, string s3Path, string localPath, string measDetailId)
        {
            bool fileUploaded = false;
            if (!string.IsNullOrWhiteSpace(localPath))
            {
                fileUploaded = AsyncUtils.ExecuteAsync(() => _amazonS3Plugin.UploadFile(userId, s3Path, localPath)).Result;
                if (!fileUploaded)
                    return false;
            }
            return fileUploaded;
        }
        private bool ProcessMeasurement(IAcousticMeasurementDetail measurementDetail, IAcousticMeasurementGroup measurementGroup)
        {
            bool processResult = false;
            // The DTO is built from the group with the current user's organization id, and the
            // same DTO serves both insert and edit.
            MeasurementDto measurementGroupDto = _dataconverter.ConvertToAcousticMeasurementDto(measurementGroup, true, _acousticZenmeRexServiceClient.CurrentUserOrganizationId);

            // Only notes that are not Clean are passed on for reconciliation after the service
            // call.
            var updatedStatusTextNotes = measurementGroup.TextNotes.Where(x => x.DataStatus != LocalDataStatus.Clean).ToList();
            var updatedStatusPhotoNotes = measurementGroup.PhotoNotes.Where(x => x.DataStatus != LocalDataStatus.Clean).ToList();

            MeasurementGroupResponseDto result = null;
            // A DataStatus other than New or Modified leaves processResult false and result null,
            // so the failure branch below runs.
            if (measurementGroup.DataStatus == LocalDataStatus.New)
            {
                result = _acousticZenmeRexServiceClient.InsertMeasurementGroup_SC(measurementGroupDto, true);
                processResult = CheckMeasurementProcessResult(updatedStatusTextNotes, result, measurementGroup.MeasurementGroupId, measurementDetail, measurementGroup);
                // This overwrites the text-note result. Both calls test the same response, so they
                // agree, but UpdateLocalDataStatus runs once in each.
                processResult = CheckMeasurementProcessResult(updatedStatusPhotoNotes, result, measurementGroup.MeasurementGroupId, measurementDetail, measurementGroup);
            }
            else if (measurementGroup.DataStatus == LocalDataStatus.Modified)
            {
                if (measurementGroup.ObjectStatus == ObjectStatus.Deleted)
                {
                    // The delete path does not set result, so a failed delete reaches the failure
                    // branch with a null response.
                    processResult = ProcessDeleteMeasurements(measurementGroup, measurementDetail.MeasurementDetailId, measurementDetail.LocalFilePath);
                }
                else
                {
                    result = _acousticZenmeRexServiceClient.EditMeasurementGroup_SC(measurementGroupDto, true);
                    processResult = CheckMeasurementProcessResult(updatedStatusTextNotes, result, measurementGroup.MeasurementGroupId, measurementDetail, measurementGroup);
                    processResult = CheckMeasurementProcessResult(updatedStatusPhotoNotes, result, measurementGroup.MeasurementGroupId, measurementDetail, measurementGroup);
                }

            }
            if (!processResult)
            {
                // An expired token clears the current user's token and expiry (DateTime.MinValue)
                // instead of counting a retry. Any other failure raises the retry count by one,
                // for example 2 to 3.
                if (IsTokenExpired(result))
                {
                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(_acousticZenmeRexServiceClient.CurrentUserId, null, DateTime.MinValue);
                }
                else
                {
                    _cloudSyncDatabaseControllor.UpdateAcousticMeasurementUploadRetryCount(measurementDetail.MeasurementDetailId, (measurementDetail.UploadRetryCount + 1));
                }
            }

            return processResult;
        }

        private void UpdateIsS3UploadRequired(string detailId)
        {
            _cloudSyncDatabaseControllor.UpdateIsAcousticMeasurementS3UploadRequired(true, detailId);
        }

        /// <summary>
        /// Success depends only on the service response. Note handling and the local status update
        /// run only when it is OK.
        /// </summary>
        private bool CheckMeasurementProcessResult(IList<ITextNote> changedTextNoteList, MeasurementGroupResponseDto result,
            string groupId, IAcousticMeasurementDetail measurementDetail, IAcousticMeasurementGroup measurementGroup)
        {
            bool processResult = false;
            if (IsReponseOk(result))
            {
                processResult = true;
                if (changedTextNoteList != null && changedTextNoteList.Any())
                {
                    HandleTextNoteData(changedTextNoteList);
                }
                UpdateLocalDataStatus(groupId, measurementDetail, measurementGroup);
            }
            return processResult;
        }

        /// <summary>
        /// Each deleted text note is deleted on the service first, and its local row is removed
        /// only if that call succeeds. Notes whose delete failed are left out of both steps, so
        /// they keep their status. Every other changed note has its status reconciled.
        /// </summary>
        private void HandleTextNoteData(IList<ITextNote> changedTextNoteList)
        {
            var deletedStatusTextNotes = changedTextNoteList.Where(x => x.ObjectStatus == ObjectStatus.Deleted).ToList();
            DeleteDto deleteResponse = null;
            foreach (var note in deletedStatusTextNotes)
            {
                deleteResponse = _acousticZenmeRexServiceClient.DeleteTextNote(note.TextNoteId);
                if (IsReponseOk(deleteResponse))
                {
                    _cloudSyncDatabaseControllor.DeleteAcousticTextNoteFromDb(note.TextNoteId);
                }
            }

            var updatedStatusNotes = changedTextNoteList.Where(x => !deletedStatusTextNotes.Any(y => y.TextNoteId == x.TextNoteId)).ToList();
            foreach (var note in updatedStatusNotes)
            {
                UpdateTextNoteLocalDataStatus(note);
            }
        }

        /// <summary>
        /// Uses the same date rule as the group: a local date not later than the uploaded
        /// ModifiedDate gives Clean, otherwise Modified. Errors are logged and the status is left
        /// as it was.
        /// </summary>
        private void UpdateTextNoteLocalDataStatus(ITextNote data)
        {
            try
            {
                var localMeasmntDate = _cloudSyncDatabaseControllor.GetAcousticTextNoteModifiedDateById(data.TextNoteId);
                var cloudMeasmntDate = data.ModifiedDate;
                if (DateTime.Compare(localMeasmntDate, cloudMeasmntDate) <= 0)
                {
                    _cloudSyncDatabaseControllor.UpdateAcousticTextNoteLocalDataStatus((int)LocalDataStatus.Clean, data.TextNoteId);
                }
                else
                {
                    _cloudSyncDatabaseControllor.UpdateAcousticTextNoteLocalDataStatus((int)LocalDataStatus.Modified, data.TextNoteId);
                }
            }

            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in UpdateTextNoteLocalDataStatus", ex);
            }
        }
        /// <summary>
        /// Returns false without calling the service when the group id is empty, because
        /// deleteResponse stays null. After a successful delete, a measurement with no local file
        /// path has its group and detail rows removed.
        /// </summary>
        private bool ProcessDeleteMeasurements(IAcousticMeasurementGroup data, string detailId, string measFilePath)
        {
            DeleteDto deleteResponse = null;
            if (!string.IsNullOrEmpty(data.MeasurementGroupId))
            {
                deleteResponse = _acousticZenmeRexServiceClient.DeleteMeasurementGroup_SC(data.MeasurementGroupId);
            }
            
            // A null response from an empty group id also takes the false path here.
            if (IsReponseOk(deleteResponse))
            {
                ZenmeRexLogger.Logger.LogDebug("Updated delete GROUP status to web service successfully");
                if (string.IsNullOrEmpty(measFilePath))
                {
                    _cloudSyncDatabaseControllor.DeleteAcousticMeasurementFromDbByGroupId(data.MeasurementGroupId, detailId);
                    return true;
                }

                // A cloud-stored measurement whose file is still on disk keeps its rows and only
                // has its status reconciled. In every other case the group and detail rows are
                // deleted.
                if(data.AcousticMeasurementDetail.FcCloudMeasurement == FcCloudMeasurement.Yes && _fileUtilInstance.FileExists(measFilePath))
                {
                    UpdateLocalDataStatus(data.MeasurementGroupId, data.AcousticMeasurementDetail, data);
                }
                else
                {
                    _cloudSyncDatabaseControllor.DeleteAcousticMeasurementFromDbByGroupId(data.MeasurementGroupId, detailId);
                }

                return true;
            }
            return false;
        }
        /// <summary>
        /// Photo-note counterpart of the text-note overload above, with the same success rule.
        /// </summary>
        private bool CheckMeasurementProcessResult(IList<IPhotoNote> changedPhotoNoteList, MeasurementGroupResponseDto result,
           string groupId, IAcousticMeasurementDetail measurementDetail, IAcousticMeasurementGroup measurementGroup)
        {
            bool processResult = false;
            if (IsReponseOk(result))
            {
                processResult = true;
                if (changedPhotoNoteList != null && changedPhotoNoteList.Any())
                {
                    HandlePhotoNoteData(changedPhotoNoteList);
                }
                UpdateLocalDataStatus(groupId, measurementDetail, measurementGroup);
            }
            return processResult;
        }

        /// <summary>
        /// Unlike text notes, deleted photo notes get no service delete here; their local rows are
        /// removed directly. The remaining changed notes are reconciled by date.
        /// </summary>
        private void HandlePhotoNoteData(IList<IPhotoNote> changedPhotoNoteList)
        {
            var deletedStatusPhotoNotes = changedPhotoNoteList.Where(x => x.ObjectStatus == ObjectStatus.Deleted).ToList();
            foreach (var note in deletedStatusPhotoNotes)
            {
                _cloudSyncDatabaseControllor.DeleteAcousticPhotoNoteFromDb(note.PhotoNoteId);
            }

            var updatedStatusNotes = changedPhotoNoteList.Where(x => !deletedStatusPhotoNotes.Any(y => y.PhotoNoteId == x.PhotoNoteId)).ToList();
            foreach (var note in updatedStatusNotes)
            {
                UpdatePhotoNoteLocalDataStatus(note);
            }
        }

        /// <summary>
        /// Uses the same Clean/Modified date rule as text notes, applied to the photo note's local
        /// modified date.
        /// </summary>
        private void UpdatePhotoNoteLocalDataStatus(IPhotoNote data)
        {
            try
            {
                var localMeasmntDate = _cloudSyncDatabaseControllor.GetAcousticPhotoNoteModifiedDateById(data.PhotoNoteId);
                var cloudMeasmntDate = data.ModifiedDate;
                if (DateTime.Compare(localMeasmntDate, cloudMeasmntDate) <= 0)
                {
                    _cloudSyncDatabaseControllor.UpdateAcousticPhotoNoteLocalDataStatus((int)LocalDataStatus.Clean, data.PhotoNoteId);
                }
                else
                {
                    _cloudSyncDatabaseControllor.UpdateAcousticPhotoNoteLocalDataStatus((int)LocalDataStatus.Modified, data.PhotoNoteId);
                }
            }

            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in UpdatePhotoNoteLocalDataStatus", ex);
            }
        }

        public AcousticUploadHandler(CancellationToken cancellationToken, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor, IDataConverter dataconverter,
            IAcousticZenmeRexServiceClient acousticZenmeRexServiceClient, IAmazonS3Plugin amazonS3Plugin, IFileUtilInstance fileUtilInstance) : base(cancellationToken, cloudSyncDatabaseControllor, dataconverter)
        {
            _acousticZenmeRexServiceClient = acousticZenmeRexServiceClient;
            _amazonS3Plugin = amazonS3Plugin;
            _fileUtilInstance = fileUtilInstance;
        }

        /// <summary>
        /// Returns the number of groups that ProcessMeasurement accepted. It returns 0 without
        /// touching anything when the client is not logged in.
        /// </summary>
        public override int ProcessUploadMeasurements(IList<IAcousticMeasurementGroup> measurements)
        {
            if (!_acousticZenmeRexServiceClient.IsLoggedIn)
            {
                return 0;
            }
            int uploadCount = 0;
            foreach (IAcousticMeasurementGroup data in measurements)
            {
                // Cancellation and lost connectivity end the whole batch, and groups already
                // uploaded stay counted.
                if (_cancellationToken.IsCancellationRequested)
                    break;

                if (!_internetConnectivityService.IsInternetConnected)
                    break;

                IAcousticMeasurementDetail detail = data.AcousticMeasurementDetail;
                if (detail.IsS3UploadRequired)
                {
                    // If the file and preview upload fails, a retry is counted and the group is
                    // skipped, so no service call is made for it.
                    if (!UploadFileToAmazonAsync(_acousticZenmeRexServiceClient.CurrentUserId, detail.MeasFile, detail.LocalFilePath,  detail.MeasurementDetailId))
                    {
                        _cloudSyncDatabaseControllor.UpdateAcousticMeasurementUploadRetryCount(detail.MeasurementDetailId, (detail.UploadRetryCount + 1));
                        continue;
                    }

                    foreach (IPhotoNote note in data.PhotoNotes)
                    {
                        // Deleted and Clean photo notes are not uploaded.
                        if (note.ObjectStatus == ObjectStatus.Deleted || note.DataStatus == LocalDataStatus.Clean)
                            continue;

                        // The S3 key is the note id and name joined with the platform's path
                        // separator.
                        var s3Path = Path.Combine(note.PhotoNoteId, note.PhotoNoteName);

                        // The result is ignored, so a failed photo upload does not stop the
                        // group's service update.
                        UploadPhotoNoteFileToAmazonAsync(_acousticZenmeRexServiceClient.CurrentUserId, s3Path, note.PhotoNotePath,  detail.MeasurementDetailId);

                    }
                }
                // This runs for every group that gets here, including those that needed no S3
                // upload.
                if (ProcessMeasurement(detail, data))
                {
                    uploadCount++;
                    UpdateIsS3UploadRequired(detail.MeasurementDetailId);
                    // The retry count is reset to 0 after each successful upload.
                    _cloudSyncDatabaseControllor.UpdateAcousticMeasurementUploadRetryCount(detail.MeasurementDetailId, 0);
                }
            }
            return uploadCount;
        }
    }
}
