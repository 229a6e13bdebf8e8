#region "Imports"

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.Assets.Default;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Acoustic.Interface;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Default;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Interface.Assets;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.FileManagement.Default;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

#endregion Namespaces

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Acoustic.Default
{
    public class AcousticDownloadHandler : BaseDownloadHandler, IAcousticDownloadHandler
    {
        #region "Member Variables"

        private readonly IAcousticZenmeRexServiceClient _acousticZenmeRexServiceClient;
        private readonly IAmazonS3Plugin _amazonS3Plugin;
        private readonly IServiceHelperUtils _helperUtils;
        private readonly IFileUtilInstance _fileUtilInstance;
        private readonly IEnumMappingService _enumMappingService;
        private IAssetSyncronizationHandlerFactory _assetSyncronizationHandlerFactory;
        private readonly IAssetZenmeRexServiceClient _assetZenmeRexServiceClient;
        private readonly IAssetDataAccessLayer _assetDataAccessLayer;
        private readonly IDataAccessLayer _dataAccessLayer;
        #endregion "Member Variables"

        #region "Constructors"

        /// <summary>
        /// Initializes a new instance of the <see cref="AcousticDownloadHandler"/> class.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="cloudSyncDatabaseControllor">The cloud sync database controllor.</param>
        /// <param name="dataConverter">The data converter.</param>
        /// <param name="acousticZenmeRexServiceClient">The acoustic service client.</param>
        /// <param name="amazonS3Plugin">The Amazon S3 plugin.</param>
        /// <param name="helperUtils">The helper utils.</param>
        /// <param name="fileUtilInstance">The file util instance.</param>
        public AcousticDownloadHandler(CancellationToken cancellationToken, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor, IDataConverter dataConverter, IAcousticZenmeRexServiceClient acousticZenmeRexServiceClient,
            IAmazonS3Plugin amazonS3Plugin, IServiceHelperUtils helperUtils, IFileUtilInstance fileUtilInstance) : base(cancellationToken, cloudSyncDatabaseControllor, dataConverter)
        {
            _cancellationToken = cancellationToken;
            _acousticZenmeRexServiceClient = acousticZenmeRexServiceClient;
            _amazonS3Plugin = amazonS3Plugin;
            _helperUtils = helperUtils;
            _fileUtilInstance = fileUtilInstance;
            _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
            IDatabaseAccessFactory _dbFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _assetDataAccessLayer = _dbFactory.GetDataAccessLayer<IAssetDataAccessLayer>();
            _dataAccessLayer = _dbFactory.GetDataAccessLayer<IDataAccessLayer>();
            IWebApiClient webApiClient = new WebApiClient();
            _assetZenmeRexServiceClient = new AssetZenmeRexServiceClient(webApiClient);
        }

        #endregion "Constructors"

        #region "Public Method"

        /// <summary>
        /// Processes the download measurements for acoustic.
        /// </summary>
        /// <param name="measurementDtos">The measurement dtos.</param>
        public override void ProcessDownloadMeasurements(IList<MeasurementDto> measurementDtos)
        {
            /* Break if cancellation requested */
            foreach (var measurementDto in measurementDtos)
            {
                // Cancellation is checked between measurements only, so the one being processed
                // finishes first.
                if (_cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                /* Check for possible NULL entries */
                if (!CanProcessMeasurement(measurementDto))
                {
                    continue;
                }

                try
                {
                    var group = _dataconverter.ConvertFromAcousticMeasurementDto(measurementDto, _helperUtils);
                    var modifiedDateTime = group.AcousticMeasurementDetail.ModifiedDate;
                    var isMeasurementAvailable = IsMeasurementGroupAvailable(_acousticZenmeRexServiceClient.CurrentUserId, group.MeasurementGroupId);

                    if (group.ObjectStatus == ObjectStatus.Deleted)
                    {
                        ProcessDeleteMeasurement(isMeasurementAvailable, group);
                    }
                    else
                    {
                        ProcessMeasurementCreateOrUpdate(group, isMeasurementAvailable, measurementDto);
                    }
                }
                catch (Exception ex)
                {
                    // An error in one measurement is logged and the loop goes on with the rest.
                    ZenmeRexLogger.Logger.LogException("ProcessDownloadMeasurements issue with measurement Id:" + measurementDto.measGroupId, ex);
                }
            }
        }

        #endregion "Public Method"

        #region Private Methods

        /// <summary>
        /// Determines whether this instance can process measurementdto the specified measurementdto.
        /// </summary>
        /// <param name="measurementdto">The measurement dto.</param>
        /// <returns>True/False</returns>
        private bool CanProcessMeasurement(MeasurementDto measurementDto)
        {
            try
            {
                // Conversion reads only the first header, so a record with no header or no
                // acoustic detail there is skipped.
                if (measurementDto == null || measurementDto.measurementHeader == null || !measurementDto.measurementHeader.Any() || measurementDto.measurementHeader[0].acousticMeasurementDetail == null)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("CanProcessMeasurement: Acoustic", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether [is measurement group available] [the specified user identifier].
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="groupId">The group identifier.</param>
        /// <returns>True/false</returns>
        private bool IsMeasurementGroupAvailable(string userId, string groupId)
        {
            // A missing group id means the record cannot match a local one, so it is treated as
            // new. The new id made here is given to a local variable only and is not used.
            if (string.IsNullOrEmpty(groupId))
            {
                groupId = GetNewId();
                return false;
            }
            return _cloudSyncDatabaseControllor.IsAcousticMeasurementGroupAvailable(userId, groupId);
        }

        /// <summary>
        /// Checks whether the local measurement group may be updated.
        /// </summary>
        /// <param name="data">The measurement group.</param>
        private bool CheckUpdateDataStatusRequired(IAcousticMeasurementGroup data)
        {
            try
            {
                // Only Active local records take cloud updates. Records with any other status,
                // such as local edits waiting to go up, are left alone so the cloud copy does not
                // overwrite them. If the lookup throws, the update goes ahead.
                return (_cloudSyncDatabaseControllor.GetLocalDataStatusId(data.MeasurementGroupId, MeasurementTables.AcousticMeasurementGroup) == LocalDataStatus.Clean) ? true : false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"Exception in {nameof(CheckUpdateDataStatusRequired)}", ex);
                return true;
            }
        }

        /// <summary>
        /// Processes the measurement create or update.
        /// </summary>
        /// <param name="group">The acoustic measurement group.</param>
        /// <param name="isMeasurementAvailable">if set to <c>true</c> [is measurement available].</param>
        private void ProcessMeasurementCreateOrUpdate(IAcousticMeasurementGroup group, bool isMeasurementAvailable, MeasurementDto measurementDto)
        {
            // Downloaded data counts as synced. HandleSimilarFileNameForOlderMeasurements may
            // later set it to UpdatePending.
            group.DataStatus = LocalDataStatus.Clean;

            IAcousticMeasurementDetail measurementDetailInfo = group.AcousticMeasurementDetail;
            if (isMeasurementAvailable)
            {
                // The same check runs again in ProcessMeasurementInsertOrUpdate. Here it stops the
                // file download early for records that will not be updated.
                bool status = CheckUpdateDataStatusRequired(group);
                if (status != true)
                {
                    return;
                }
            }

            ImagePreivewResult imagePreviewResult = DownloadImageFileFromAmazon(group, measurementDetailInfo, isMeasurementAvailable);
            // No database change is made unless a non-empty preview was built, so a failed or
            // missing download leaves the local record as it was.
            if (!imagePreviewResult.HasError && imagePreviewResult.Preview != null && imagePreviewResult.Preview.Length > 0)
            {
                /* Update datacreatedDate from as2 file created date */
                if (FileUtils.FileExists(measurementDetailInfo.LocalFilePath))
                {
                    // The created date is taken from the downloaded file, which exists only after
                    // a successful write.
                    measurementDetailInfo.CreatedDate = FileUtils.GetCreationTime(measurementDetailInfo.LocalFilePath);
                }
                if (group.PhotoNotes != null && group.PhotoNotes.Any())
                {
                    /* Check whether the photo path is properly right */
                    string targetPath = _helperUtils.ConstructAcousticMeasurementsLocalPath(measurementDetailInfo.MeasurementDetailId);
                    
                    foreach (var photoNote in group.PhotoNotes)
                    {
                        // Notes without a stored path get the id-based name in the measurement
                        // folder, so the later download and the saved record point at the same
                        // file.
                        if (string.IsNullOrEmpty(photoNote.PhotoNotePath))
                        {
                             photoNote.PhotoNotePath = Path.Combine(targetPath,photoNote.PhotoNoteId + Path.GetExtension(photoNote.PhotoNoteName));
                        }
                    }
                    /* Photos notes should be downloaded before commiting into DB*/
                    foreach (var photoNote in group.PhotoNotes)
                    {
                        string dbPhotoNoteName = photoNote.PhotoNoteId + Path.GetExtension(photoNote.PhotoNoteName);
                        string dbPath = _fileUtilInstance.Combine(targetPath, dbPhotoNoteName);
                        string rawPath = _fileUtilInstance.Combine(targetPath, photoNote.PhotoNoteName);
                        // Both the id-based name and the raw cloud name are checked, because
                        // either one could be built from a note name holding ".." or a rooted path
                        // and reach outside the measurement folder.
                        if (!IsPathInsideFolder(targetPath, dbPath) || !IsPathInsideFolder(targetPath, rawPath))
                        {
                            ZenmeRexLogger.Logger.LogDebug("Photo note path outside measurement folder skipped: " + photoNote.PhotoNoteId);
                            continue;
                        }
                        // A file already under the id-based name wins and the raw copy is removed;
                        // otherwise the raw file becomes the id-based name, which is the path
                        // saved for the note.
                        if (File.Exists(dbPath))
                        {
                            _fileUtilInstance.DeleteFile(rawPath);
                        }
                        else
                        {
                            _fileUtilInstance.RenameFile(rawPath,dbPath);
                        }
                    }
                  
                    if (group.AcousticMeasurementDetail.AcousticMeasurementPlots != null && group.AcousticMeasurementDetail.AcousticMeasurementPlots.Any())
                    {
                        _dataconverter.RenameExtractedPrpdPlots(group.AcousticMeasurementDetail.AcousticMeasurementPlots,targetPath);
                    }                    
                }
                else if (!isMeasurementAvailable &&
                    measurementDto.measurementHeader != null &&
                    measurementDto.measurementHeader.Any())
                {
                    ZenmeRexLogger.Logger.LogDebug("Extract text, photo notes from as2 file for new measurement");
                    MeasurementHeaderDto headerDto = measurementDto.measurementHeader.First();
                    measurementDetailInfo = _dataconverter.ConvertFromAcousticMeasurementHeaderDto(group, headerDto, _helperUtils, fileDownloaded: true);
                    group.AcousticMeasurementDetail = measurementDetailInfo;
                }

                ProcessMeasurementInsertOrUpdate(group, isMeasurementAvailable, measurementDetailInfo, imagePreviewResult);

                // The notes are downloaded after the save so that their records exist first. This
                // does not affect whether the save worked.
                if (group.PhotoNotes != null && group.PhotoNotes.Any())
                {
                    DownloadPhotoNoteFileFromAmazon(group.PhotoNotes, measurementDetailInfo.MeasurementDetailId);
                }
                // The old file is deleted only after the rename has been saved, so the data is
                // never without any file.
                DeleteOldFileAfterRename();
                if (!string.IsNullOrEmpty(group.AssetId))
                {
                    measurementDetailInfo.AssetId = group.AssetId;
                    CheckAsset(group.AssetId, group.OrganizationId);
                    // The serial number comes from the tag's AssetId. Both the local and remote
                    // lookups search by serial number.
                    ImageAssetInfo imageAssetInfo = new ImageAssetInfo { MeasurementId = group.AcousticMeasurementDetail.MeasurementDetailId, ModelName = group.AcousticMeasurementDetail.ModelName,
                    SerialNumber = group.AcousticMeasurementDetail?.AcousticMeasurementTags?.AcousticMeasurementGeneralTags?.AssetId,
                    AssetName = group.AcousticMeasurementDetail?.AcousticMeasurementTags?.AcousticMeasurementGeneralTags?.AssetName,
                    AssetType = group.AcousticMeasurementDetail?.AcousticMeasurementTags?.AcousticMeasurementGeneralTags?.AssetType };
                    AssetInfoTag(group.OrganizationId, imageAssetInfo, group.UserAccountId);
                }
            }
        }

        /// <summary>
        /// Downloads the image file for acoustic image from amazon. We need to use acoustic image specific methods. Image view to convert .as2 to image
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="detail">The measurement detail.</param>
        /// <param name="isMeasurementAvailable">if set to <c>true</c> [is measurement available].</param>
        /// <returns>ImagePreivewResult.</returns>
        private ImagePreivewResult DownloadImageFileFromAmazon(IAcousticMeasurementGroup group, IAcousticMeasurementDetail detail, bool isMeasurementAvailable)
        {
            if (!string.IsNullOrWhiteSpace(detail.MeasFile) && detail.ObjectStatus != ObjectStatus.Deleted)
            {
                try
                {
                    bool isAcousticDetailAvailable = _cloudSyncDatabaseControllor.IsAcousticMeasurementDetailAvailable(group.UserAccountId, detail.MeasurementDetailId);
                    // This must run before the skip entries are filled, because it may change
                    // LocalFilePath and the entries must match the path actually written.
                    HandleSimilarFileNameForOlderMeasurements(isMeasurementAvailable, detail, group);
                    // Insert to skip table
                    var fswSkipTableList = FillFswTableList(detail.LocalFilePath, SyncFilesListType.Both);
                    _cloudSyncDatabaseControllor.InsertIntoFswSkipTable(fswSkipTableList);

                    var files = _amazonS3Plugin.DownloadFile(detail.MeasFile, detail.LocalFilePath);

                    bool deleteResult = files.Item1;
                    bool writeResult = files.Item2;

                    // Delete from fswskip table based on result
                    DeleteFswSkipTableEntiresIfRequired(fswSkipTableList, deleteResult, writeResult);

                    // Cleared first, so a name left by an earlier measurement whose save never
                    // happened is not deleted after this one is saved.
                    _oldFileNameToDelete = string.Empty;
                    if (isMeasurementAvailable)
                    {
                        // For an existing measurement the old name is kept now, while the database
                        // still has the old original name, and the file is deleted after the save.
                        _oldFileNameToDelete = GetFileNameToDeleteOldFileAfterRename(detail);
                    }
                    if (writeResult)
                    {
                        ZenmeRexLogger.Logger.LogDebug("DownloadImageFileFromAmazon:Measurements successfully downloaded:" + detail.MeasFile);
                        return _helperUtils.GetAcousticImagePreview(group.MeasurementType, detail,
                            _cloudSyncDatabaseControllor.GetTempUnit(_acousticZenmeRexServiceClient.CurrentUserId), _fileUtilInstance);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("DownloadImageFileFromAmazon", ex);
                    return new ImagePreivewResult
                    {
                        Error = "DownloadImageFileFromAmazon Failed"
                    };
                }
            }

            return new ImagePreivewResult()
            {
                Error = $"DownloadImageFileFromAmazonAsync Check Failed detail.MeasFile {detail.MeasFile} ObjectStatus {detail.ObjectStatus}"
            };
        }

        /// <summary>
        /// Downloads the photo note from amazon.
        /// </summary>
        /// <param name="photoNotes">The photo notes.</param>
        /// <param name="detailId">The detailId.</param>
        private bool DownloadPhotoNoteFileFromAmazon(IList<IPhotoNote> photoNotes, string detailId)
        {
            bool writeResultStatus = false;
            foreach (IPhotoNote photoNote in photoNotes)
            {
                try
                {
                    string photoFolder = _helperUtils.ConstructAcousticMeasurementsLocalPath(detailId);
                    string fileName = Path.Combine(photoFolder, photoNote.PhotoNoteId + Path.GetExtension(photoNote.PhotoNoteName));
                    // The same folder check is made here because PhotoNotePath came from the cloud
                    // record and may have been set before this method; the download writes to that
                    // path.
                    if (!IsPathInsideFolder(photoFolder, fileName) || !IsPathInsideFolder(photoFolder, photoNote.PhotoNotePath))
                    {
                        ZenmeRexLogger.Logger.LogDebug("DownloadPhotoNoteFileFromAmazon:Photo note path outside measurement folder skipped: " + photoNote.PhotoNoteId);
                        continue;
                    }
                    var objectStatus = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
                    // Existing files are not downloaded again. Notes marked deleted are skipped;
                    // the status is compared as a mapped id because the note holds an id, not the
                    // enum.
                    if (!File.Exists(fileName) && (photoNote.ObjectStatusId != objectStatus))
                    {
                        var path = Path.Combine(photoNote.PhotoNoteId, photoNote.PhotoNoteName);
                        var files = _amazonS3Plugin.DownloadFile(path, photoNote.PhotoNotePath);
                        bool deleteResult = files.Item1;
                        // Only the last note that was downloaded sets the return value, so a true
                        // result does not mean every note arrived.
                        writeResultStatus = files.Item2;
                        if (writeResultStatus)
                        {
                            ZenmeRexLogger.Logger.LogDebug("DownloadPhotoNoteFileFromAmazon:Photo note successfully downloaded:" + photoNote.PhotoNoteName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("DownloadPhotoNoteFileFromAmazon", ex);
                    writeResultStatus = false;
                }
            }
            return writeResultStatus;
        }

        /// <summary>
        /// Determines whether the given path lies within the given folder.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="path">The path.</param>
        private static bool IsPathInsideFolder(string folder, string path)
        {
            // A null or empty path is never treated as inside, so a note without a name or path is
            // skipped rather than written to the folder root.
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            try
            {
                string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // A relative path is resolved against the folder, while an absolute path makes
                // Path.Combine ignore the folder, so rooted names are judged by where they really
                // point.
                string fullPath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? path : Path.Combine(folder, path));
                // Both sides are made absolute and the base gets one trailing separator, so "..\"
                // segments cannot climb out and a sibling folder such as "Meas1Old" does not pass
                // as inside "Meas1". The test ignores case, as Windows paths do.
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsPathInsideFolder", ex);
                return false;
            }
        }

        /// <summary>
        /// Fills the FSW table list.
        /// </summary>
        /// <param name="localPath">The local path.</param>
        /// <param name="syncFileType">Type of the synchronize file.</param>
        private List<IFswSkipTable> FillFswTableList(String localPath, SyncFilesListType syncFileType)
        {
            List<IFswSkipTable> tableList = new List<IFswSkipTable>();

            switch (syncFileType)
            {
                case SyncFilesListType.AddQueue:
                    tableList.Add(CreatetFswSkipTable(localPath, SyncFilesListType.AddQueue));
                    break;

                case SyncFilesListType.DeleteQueue:
                    tableList.Add(CreatetFswSkipTable(localPath, SyncFilesListType.DeleteQueue));
                    break;

                case SyncFilesListType.Both:
                    tableList.Add(CreatetFswSkipTable(localPath, SyncFilesListType.AddQueue));
                    tableList.Add(CreatetFswSkipTable(localPath, SyncFilesListType.DeleteQueue));
                    break;
            }

            return tableList;
        }


        /// <summary>
        /// Prepare table for FSWSKIP
        /// </summary>
        /// <param name="path"></param>
        /// <param name="syncFilesListType"></param>
        private IFswSkipTable CreatetFswSkipTable(string path, SyncFilesListType syncFilesListType)
        {
            FswSkipTable fswSkipTable = new FswSkipTable();
            fswSkipTable.FilePath = path;
            fswSkipTable.SyncFilesListType = syncFilesListType;
            return fswSkipTable;
        }


        /// <summary>
        /// Deletes the FSW table entires if required.
        /// </summary>
        /// <param name="tableList">The table list.</param>
        /// <param name="delResult">if set to <c>true</c> [delete result].</param>
        /// <param name="writeResult">if set to <c>true</c> [write result].</param>
        private void DeleteFswSkipTableEntiresIfRequired(List<IFswSkipTable> tableList, bool delResult, bool writeResult)
        {
            /* Error case both failed */
            if (delResult == false && writeResult == false)
            {
                _cloudSyncDatabaseControllor.DeleteFromFswSkipTable(tableList);
            }

            /* Delete success but write failed */
            if (delResult == true && writeResult == false)
            {
                /* Keep only the write entry - fsw was not notified of a write */
                tableList.RemoveAll(x => x.SyncFilesListType == SyncFilesListType.DeleteQueue);
                _cloudSyncDatabaseControllor.DeleteFromFswSkipTable(tableList);
            }

            /* Delete failed but write success */
            if (delResult == false && writeResult == true)
            {
                /* Keep only the delete entry - fsw was not notified of a delete */
                tableList.RemoveAll(x => x.SyncFilesListType == SyncFilesListType.AddQueue);
                _cloudSyncDatabaseControllor.DeleteFromFswSkipTable(tableList);
            }
        }

        /// <summary>
        /// Processes the measurement insert or update.
        /// </summary>
        /// <param name="group">The acoustic measurement group.</param>
        /// <param name="isMeasurementAvailable">if set to <c>true</c> [is measurement available].</param>
        /// <param name="detail">The detail.</param>
        /// <param name="result">The result.</param>
        private void ProcessMeasurementInsertOrUpdate(IAcousticMeasurementGroup group, bool isMeasurementAvailable, IAcousticMeasurementDetail detail, ImagePreivewResult result)
        {
            // The hash is taken from the downloaded file so the record matches what is on disk.
            detail.FileHash = _helperUtils.GenerateFileHash(detail.LocalFilePath);
            SaveCommandType commandType;
            bool saveResult = false;
            if (isMeasurementAvailable)
            {
                commandType = SaveCommandType.Update;
            }
            else
            {
                commandType = SaveCommandType.Insert;
            }

            if (SaveCommandType.Insert == commandType)
            {
                saveResult = _cloudSyncDatabaseControllor.CreateMeasurementGroupForAcoustic(group);
            }
            else
            {
                bool status = CheckUpdateDataStatusRequired(group);
                if (status != true)
                {
                    return;
                }
                bool isRenameRequired = CheckRenameAndDeleteOldFile(detail, group.UserAccountId);
                saveResult = _cloudSyncDatabaseControllor.UpdateMeasurementGroupForAcoustic(group, isRenameRequired);
            }
            if (saveResult)
            {
                // The preview is written only after a save that worked, because it is stored
                // against the detail id of that saved record.
                _cloudSyncDatabaseControllor.UpdateMeasurementDetailPreviewByIdForAcoustic(detail.MeasurementDetailId, result.Preview);
            }
        }

        /// <summary>
        /// Deletes the cloud local measurements.
        /// </summary>
        /// <param name="isMeasurementAvailable">if set to <c>true</c> [is measurement available].</param>
        /// <param name="group">The group.</param>
        private void ProcessDeleteMeasurement(bool isMeasurementAvailable, IAcousticMeasurementGroup group)
        {
            if (isMeasurementAvailable)
            {
                /* Delete meas file as well */
                var detailId = group.AcousticMeasurementDetail;
                if (detailId != null)
                {
                    // Insert to skip table
                    var fswSkipTableList = FillFswTableList(detailId.LocalFilePath, SyncFilesListType.DeleteQueue);
                    _cloudSyncDatabaseControllor.InsertIntoFswSkipTable(fswSkipTableList);

                    // The record is removed from the database only if the file was really deleted,
                    // so a record is never lost while its file stays.
                    if (FileUtils.DeleteFile(detailId.LocalFilePath))
                    {
                        _cloudSyncDatabaseControllor.DeleteAcousticMeasurementFromDbByGroupId(group.MeasurementGroupId, detailId.MeasurementDetailId);
                    }
                    else
                    {
                        // Locked in FSW, use wont be able to delete unless we make it synced-state.
                        _cloudSyncDatabaseControllor.DeleteFromFswSkipTable(fswSkipTableList);
                        _cloudSyncDatabaseControllor.UpdateDeleteStatusInLocalDbByGroupIdForAcoustic(group.MeasurementGroupId);
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether rename is required and checks file availablity and delete the old file
        /// </summary>
        /// <param name="detail">The detail.</param>
        /// <param name="userId">The user identifier.</param>
        /// <returns>is rename required</returns>
        private bool CheckRenameAndDeleteOldFile(IAcousticMeasurementDetail detail, string userId)
        {
            bool isRenameRequried = false;

            string originalFileName = _cloudSyncDatabaseControllor.GetAcousticMeasurementOriginalName(detail.MeasurementDetailId);
            if (!string.IsNullOrEmpty(originalFileName))
            {
                // The stored name has no extension; ".as2" is added so it can be compared with the
                // cloud file name.
                originalFileName = originalFileName + ".as2";
            }
            var newFileName = Path.GetFileName(detail.MeasFile);
            // No stored name or an exact, case-sensitive match means there was no rename.
            if (string.IsNullOrEmpty(originalFileName) || string.Equals(originalFileName, newFileName, StringComparison.InvariantCulture))
            {
                return isRenameRequried;
            }
            isRenameRequried = true;
            var userInfo = ExtractCurrentUserFromUserFolder(userId);
            string oldFileSystemPath = string.Empty;
            string localUserIdPath = Path.Combine(FileUtils.DocumentPath, userInfo.ParentFolder, userInfo.MailIdFolder);
            if (FileUtils.DirectoryExists(localUserIdPath))
            {
                oldFileSystemPath = FileUtils.GetLocalFilePath(Path.Combine(localUserIdPath, userInfo.CloudFolder), originalFileName);
                // A rename of the letter case only names the downloaded file itself on a
                // case-insensitive disk, so it is not deleted.
                if (FileUtils.FileExists(oldFileSystemPath) && !string.Equals(oldFileSystemPath, detail.LocalFilePath, StringComparison.OrdinalIgnoreCase))
                {
                    var table = FillFswTableList(oldFileSystemPath, SyncFilesListType.DeleteQueue);
                    _cloudSyncDatabaseControllor.InsertIntoFswSkipTable(table);
                    // If the old file cannot be deleted, its skip entry is removed so that a later
                    // change by the user is still seen.
                    if (!FileUtils.DeleteFile(oldFileSystemPath))
                    {
                        _cloudSyncDatabaseControllor.DeleteFromFswSkipTable(table);
                    }
                }
            }
            return isRenameRequried;
        }
        /// <summary>
        /// Extracts the current user from user folder.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        private IUserFolder ExtractCurrentUserFromUserFolder(string userId)
        {
            return this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>().GetDataAccessLayer<IFileManagementDataAccessLayer>().GetUserFolderInformation().FirstOrDefault(x => x.UserId == userId);
        }

        /// <summary>
        /// Handles the similar file name for older measurements.
        /// </summary>
        /// <param name="isMeasurementAvailable">if set to <c>true</c> [is measurement available].</param>
        /// <param name="detail">The detail.</param>
        /// <param name="group">The group.</param>
        private void HandleSimilarFileNameForOlderMeasurements(bool isMeasurementAvailable, IAcousticMeasurementDetail detail, IAcousticMeasurementGroup group)
        {
            /* Rename and write - Might be meas not available, as meas group could not be created */
            if (!isMeasurementAvailable)
            {
                var fileName = FileUtils.GetFileName(detail.LocalFilePath);
                // A new measurement whose target file is already taken on disk and in the database
                // by another record is saved under a new numbered name, so the older file is kept.
                if (_cloudSyncDatabaseControllor.CheckIfGivenAcousticMeasFileFilePathAndOrignalNameIsPresent(detail.LocalFilePath) && FileUtils.FileExists(detail.LocalFilePath))
                {
                    var directoryPath = Directory.GetParent(detail.LocalFilePath).FullName;

                    detail.LocalFilePath = GetRenamedFileName(directoryPath, fileName, 0);
                    string origFileName = PrepareRenamedOrignalFileName(detail.LocalFilePath, group.UserAccountId);
                    detail.AcousticMeasurementSurvey.MeasurementName = Path.GetFileNameWithoutExtension(origFileName);
                    // The renamed copy is marked UpdatePending with a fresh time so that the new
                    // name is sent back to the cloud.
                    group.DataStatus = LocalDataStatus.Modified;
                    group.ModifiedDate = DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// Gets the renamed name.
        /// </summary>
        /// <param name="targetPath">The target path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="counter">The counter.</param>
        private string GetRenamedFileName(string targetPath, string fileName, int counter = 0)
        {
            // The counter goes up until the name is free, e.g. "Motor.as2" gives "Motor(0).as2",
            // then "Motor(1).as2" when that exists. Each taken name adds one more recursive call.
            string newName = Path.GetFileNameWithoutExtension(fileName) + "(" + counter.ToString() + ")" + Path.GetExtension(fileName);
            string filePath = Path.Combine(targetPath, newName);
            if (File.Exists(filePath))
            {
                filePath = GetRenamedFileName(targetPath, fileName, counter = counter + 1);
            }
            return filePath;
        }

        /// <summary>
        /// Prepares the target file path.
        /// </summary>
        /// <param name="measFilePath">The measurement file path.</param>
        /// <param name="userId">The user identifier.</param>
        /// <returns>relativePath.</returns>
        private string PrepareRenamedOrignalFileName(string measFilePath, string userId)
        {
            var userInfo = ExtractCurrentUserFromUserFolder(userId);
            string rootPath = Path.Combine(FileUtils.DocumentPath, userInfo.ParentFolder, userInfo.MailIdFolder, userInfo.CloudFolder);
            // The path is made relative to the user's cloud root, dropping the separator, e.g.
            // root "C:\Docs\P\M\Cloud" and file "C:\Docs\P\M\Cloud\A\Motor(0).as2" give
            // "A\Motor(0).as2". The file has to sit under that root, or Substring throws.
            return measFilePath.Substring(rootPath.Length + 1);
        }

        /// <summary>
        /// Gets the name of the file to delete old file after rename.
        /// </summary>
        /// <param name="detail">The detail.</param>
        private string GetFileNameToDeleteOldFileAfterRename(IAcousticMeasurementDetail detail)
        {
            string origFileName = _cloudSyncDatabaseControllor.GetAcousticMeasurementOriginalName(detail.MeasurementDetailId);
            string renamedFileName = Path.GetFileNameWithoutExtension(detail.LocalFilePath);
            string deleteFileName = string.Empty;
            // The stored original name has no extension, so it is compared with the local name
            // minus ".as2". When they are the same, ignoring letter case as the disk does, an empty
            // string is returned and nothing is deleted.
            if (!string.Equals(origFileName, renamedFileName, StringComparison.OrdinalIgnoreCase))
            {
                deleteFileName = Path.Combine(Path.GetDirectoryName(detail.LocalFilePath), origFileName + ".as2");
            }
            return deleteFileName;
        }

        /// <summary>
        /// Deletes the old file after rename.
        /// </summary>
        private void DeleteOldFileAfterRename()
        {
            if (!string.IsNullOrEmpty(_oldFileNameToDelete) && FileUtils.FileExists(_oldFileNameToDelete))
            {
                FileUtils.DeleteFile(_oldFileNameToDelete);
                ZenmeRexLogger.Logger.LogDebug("File deleted: " + _oldFileNameToDelete);
            }
        }

        /// <summary>
        /// Checks the asset.
        /// </summary>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="orgId">The org identifier.</param>
        private void CheckAsset(string assetId, string orgId)
        {
            if (!string.IsNullOrEmpty(assetId))
            {
                _cloudSyncDatabaseControllor.InsertIntoMeasurementsRelatedAssetTable(assetId, MeasurementTypeVariants.Acoustic, orgId);
            }
        }

        /// <summary>
        /// Initializes the asset synchronization handler factory.
        /// </summary>
        /// <param name="userAccountId">The user account identifier.</param>
        private void InitializeAssetSyncronizationHandlerFactory(string userAccountId)
        {
            // The factory is built once for each instance. It is logged in with the first user
            // that has an id, and later calls do not change it.
            if (_assetSyncronizationHandlerFactory == null && !string.IsNullOrEmpty(userAccountId))
            {
                var userInfo = GetGivenUserInformation(userAccountId);
                _assetZenmeRexServiceClient.Login_SC(userInfo);
                _assetSyncronizationHandlerFactory = new AssetSyncronizationHandlerFactory(_assetZenmeRexServiceClient);
            }
        }

        /// <summary>
        /// Ensures the valid token.
        /// </summary>
        /// <param name="userAccountId">The user account identifier.</param>
        private bool EnsureValidToken(string userAccountId)
        {
            try
            {
                if (string.IsNullOrEmpty(userAccountId))
                {
                    return false;
                }

                IUser user = _dataAccessLayer.GetUserDetailsByUserId(userAccountId);
                if (user == null)
                {
                    return false;
                }

                if (!_assetZenmeRexServiceClient.IsUserBelongsToHostDeployment(user.Deployment))
                {
                    return false;
                }

                _assetZenmeRexServiceClient.Login_SC(user);
                var loginInfo = new LoginDto
                {
                    email = user.Email,
                    password = user.Password
                };

                if (_assetZenmeRexServiceClient.IsTokenUpdateRequired(loginInfo, user))
                {
                    // A token that was refreshed during login is saved, so later syncs use the new
                    // one.
                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(user.UserId, user.Token, user.TokenTime);
                }
                return true;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("EnsureValidToken Failed", ex);
                return false;
            }
        }

        /// <summary>
        /// Assets the information tag.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="imageAssetInfo">The image asset information.</param>
        /// <param name="userAccountId">The user account identifier.</param>
        private void AssetInfoTag(string orgId, ImageAssetInfo imageAssetInfo, string userAccountId)
        {
            InitializeAssetSyncronizationHandlerFactory(userAccountId);
            if (!string.IsNullOrEmpty(orgId) && imageAssetInfo != null)
            {
                var localAssetInfo = _assetDataAccessLayer.GetAssetDetailsBasedOnSerialNumber(orgId, imageAssetInfo.SerialNumber);
                if (localAssetInfo != null)
                {
                    string modelName = imageAssetInfo.ModelName;
                    // A local asset is linked only for these model names. For other models with a
                    // local asset match, nothing is linked and the remote lookup is not tried
                    // either.
                    if (modelName.Equals("II900", StringComparison.InvariantCultureIgnoreCase) || modelName.Equals("II910", StringComparison.InvariantCultureIgnoreCase) ||
                        modelName.Equals("II905", StringComparison.InvariantCultureIgnoreCase) || modelName.Equals("II915", StringComparison.InvariantCultureIgnoreCase)
                         || modelName.Equals("II500", StringComparison.InvariantCultureIgnoreCase) || modelName.Equals("II1030", StringComparison.InvariantCultureIgnoreCase)
                         || modelName.Equals("II1050", StringComparison.InvariantCultureIgnoreCase)
                        )
                    {
                        AssignAssetToMeasurement(imageAssetInfo.MeasurementId, localAssetInfo.Item1, imageAssetInfo.AssetName, imageAssetInfo.AssetType, MeasurementCategory.Rotating);
                        return;
                    }
                }
                else
                {
                    // A remote lookup needs a valid token. If the user is missing, belongs to
                    // another deployment, or login fails, the asset is left unlinked.
                    if (EnsureValidToken(userAccountId) == false)
                    {
                        return;
                    }
                    var assetTagList = new List<AssetTagDto>()
                    {
                        new AssetTagDto()
                        {
                            modelName = imageAssetInfo.ModelName,
                            serialNum = imageAssetInfo.SerialNumber
                        }
                    };
                    var resultInfo = _assetZenmeRexServiceClient.GetAssetDetailsBasedonSerialNumberAndModelName(assetTagList);
                    if (resultInfo != null && resultInfo.Asset.Any())
                    {
                        var assetId = resultInfo.Asset.First().assetId;
                        var assetInfo = resultInfo.Asset.First();
                        ICloudDataDownloadHandler<object, ContainerDto, IAssetContainer> containerHandler = _assetSyncronizationHandlerFactory.GetAssetConatinerDownloadHandler(_cancellationToken);
                        // Containers are downloaded before the asset, so the asset can point to
                        // containers that exist locally. Only the first 100 containers are
                        // fetched.
                        var containerResult = _assetZenmeRexServiceClient.GetContainersRelatedToAsset(orgId, new List<string>() { assetId }, 0, 100);
                        if (containerResult != null && containerResult.ContainerList.Any() && containerHandler != null)
                        {
                            containerHandler.ProcessDownload(null, containerResult.ContainerList, false);
                        }
                        var assetHandler = _assetSyncronizationHandlerFactory.GetAssetDownloadHandler(_cancellationToken);
                        assetHandler?.ProcessDownload(null, new List<AssetDto> { assetInfo }, false);
                        AssignAssetToMeasurement(imageAssetInfo.MeasurementId, assetId, imageAssetInfo.AssetName, imageAssetInfo.AssetType, MeasurementCategory.Rotating);
                    }
                }
            }
        }

        /// <summary>
        /// Assigns the asset to measurement.
        /// </summary>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="assetName">Name of the asset.</param>
        /// <param name="assetType">Type of the asset.</param>
        /// <param name="measurementCategory">The measurement category.</param>
        private bool AssignAssetToMeasurement(string measurementDetailId, string assetId, string assetName = "", string assetType = "", MeasurementCategory measurementCategory = MeasurementCategory.Rotating)
        {
            if (measurementCategory == MeasurementCategory.Rotating)
            {
                var assetTypeId = ServiceLocator.Default.ResolveType<IEnumMappingService>().RetrieveAssetTypeId(assetType);
                _assetDataAccessLayer.UpdateAssetNameAndType(assetName, assetTypeId, assetId);
                return _dataAccessLayer.AssignAssetToMeasurement(measurementDetailId, assetId, string.Empty, DateTime.UtcNow);
            }
            return false;
        }

        /// <summary>
        /// Gets the given user information.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        private IUser GetGivenUserInformation(string userId)
        {
            return _dataAccessLayer.GetUserDetailsByUserId(userId);
        }

        #endregion Private Methods

        /// <summary>
        /// This holds state between calls on the same instance. It is cleared for each measurement
        /// whose file is downloaded and set only for existing ones, so only the measurement being
        /// saved can act on it.
        /// </summary>
        private string _oldFileNameToDelete = string.Empty;
    }
}
