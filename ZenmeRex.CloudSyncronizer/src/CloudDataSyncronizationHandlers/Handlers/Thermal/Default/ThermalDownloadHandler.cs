/*
 * Applies thermal measurement records downloaded from the cloud to the local store. Each DTO is
 * checked and converted into a measurement group. The group is then either deleted locally, or its
 * image file is fetched through the S3 plugin, previewed, and inserted or updated in the database
 * together with its text notes. A local row that is not Clean is not overwritten on update. Before
 * every file write or delete, entries go into the FSW skip table, and they are removed again when
 * the file operation did not take place. The create and update path reads only the first header
 * and its first detail.
 */
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Thermal.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.FileManagement.Default;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Catel.IoC;
using ZenmeRex.Logger;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Thermal.Default
{
    public class ThermalDownloadHandler : BaseDownloadHandler, IThermalDownloadHandler
    {
        /// <summary>
        /// Object keys compared exactly, case-sensitive, by CheckIfInvalidSampleMeasurements; a
        /// detail whose MeasFile equals either key is never downloaded.
        /// </summary>
        const string INVALID_MEASUREMENT_MEASFILE_1 = "sampleData/IR_00129.IS2";
        const string INVALID_MEASUREMENT_MEASFILE_2 = "sampleData/IR_00152.IS2";
        private readonly IZenmeRexServiceClient _zenmeRexServiceClient;
        private readonly IAmazonS3Plugin _amazonS3Plugin;
        private readonly IToolManager _toolManager;
        private readonly IServiceHelperUtils _helperUtils;
        private readonly IMeasurementService _measurementService;

        protected override void OnDispose()
        {
            
        }

        /// <summary>
        /// Marks the group Clean before saving, and downloads only when the group is new or the
        /// stored detail is still Clean. A result without a non-empty preview leaves the database
        /// untouched and skips the text notes.
        /// </summary>
        private void ProcessMeasurementCreateOrUpdate(IMeasurement group, bool isMeasurementAvailable)
        {
            group.DataStatus = LocalDataStatus.Clean;
            IMeasurementHeader header = group.MeasurementHeaders[0];
            IMeasurementDetail detail = header.MeasurementDetails[0];
            // The asset link is recorded even when the update is skipped on the next line.
            CheckAsset(header, detail);
            if (isMeasurementAvailable && !CheckUpdateDataStatusRequired(detail)) { return; }
            ImagePreivewResult result = DownloadImageFileFromAmazon(group, header, detail, isMeasurementAvailable);
            if (!result.HasError && result.Preview != null && result.Preview.Length > 0)
            {
                // The created date comes from the file now on disk, which
                // HandleSimilarFileNameForOlderMeasurements may have moved to a renamed path.
                if (FileUtils.FileExists(detail.MeasFilePath))
                {
                    detail.CreatedDate = FileUtils.GetCreationTime(detail.MeasFilePath);
                }
                ProcessMeasurementInsertOrUpdate(group, isMeasurementAvailable, detail, result);
                // Text notes are saved once a preview was obtained, whether or not the measurement
                // save succeeded.
                if (group.TextNotes.Any()) { foreach (ITextNote item in group.TextNotes) { ProcessMeasurementTextNote(item); } }
            }
        }

        /// <summary>
        /// The hash is taken from the downloaded file. The preview is written only after
        /// CreateMeasurementGroup or UpdateMeasurementGroup returns true.
        /// </summary>
        private void ProcessMeasurementInsertOrUpdate(IMeasurement group, bool isMeasurementAvailable, IMeasurementDetail detail, ImagePreivewResult result)
        {
            detail.MeasFileHash = _helperUtils.GenerateFileHash(detail.MeasFilePath);
            SaveCommandType process;
            bool commandSuccessful = false;
            // A detail without an id gets a fresh GUID, so the preview update at the end has a
            // key.
            if (string.IsNullOrEmpty(detail.MeasDetailId)) { detail.MeasDetailId = Guid.NewGuid().ToString(); }
            if (isMeasurementAvailable)
            {
                process = SaveCommandType.Update;
            }
            else
            {
                process = SaveCommandType.Insert;
            }
            var thermalImageDetails = new List<IThermalImageDetails>();
            var thermalImagePhotoNotes = new List<IThermalImagePhotoNotes>();
            var thermalImageIRPhotoNotes = new List<IThermalImageIRPhotoNotes>();
            var thermalImagePreviewDetails = new List<IThermalImagePreviewDetails>();
            _cloudSyncDatabaseControllor.GetTempUnit(_zenmeRexServiceClient.CurrentUserId);
            // Fills the four empty lists from the group; they are then passed on to the create or
            // update call.
            _helperUtils.GetThermalImageDetails(group, thermalImageDetails, thermalImagePhotoNotes, thermalImageIRPhotoNotes, thermalImagePreviewDetails);
            // The update path checks the local status again; if the detail is no longer Clean,
            // neither the update nor the preview write happens.
            if (SaveCommandType.Insert == process) { commandSuccessful = _cloudSyncDatabaseControllor.CreateMeasurementGroup(group, thermalImageDetails, thermalImagePhotoNotes, thermalImageIRPhotoNotes, thermalImagePreviewDetails); }
            else if (CheckUpdateDataStatusRequired(detail))
            {
                // Runs before the update so that the original name read from the database is still
                // the previous one.
                CheckRenameAndDeleteOldFile(detail, group.MeasurementHeaders[0].UserAccountId);
                commandSuccessful = _cloudSyncDatabaseControllor.UpdateMeasurementGroup(group, thermalImageDetails, thermalImagePhotoNotes, thermalImageIRPhotoNotes, thermalImagePreviewDetails);
            }
            if (commandSuccessful) { _cloudSyncDatabaseControllor.UpdateMeasurementDetailPreviewById(detail.MeasDetailId, result.Preview); }
        }

        /// <summary>
        /// When the cloud renamed the file, deletes the local file under the old name. An empty
        /// stored name or an identical one (ignoring letter case, as the disk does) means nothing to do.
        /// </summary>
        private void CheckRenameAndDeleteOldFile(IMeasurementDetail detail, string userId)
        {
            string OriginalFileNameFromCloud = _cloudSyncDatabaseControllor.GetOriginalName(detail.MeasDetailId);
            if (string.IsNullOrEmpty(OriginalFileNameFromCloud) || string.Equals(OriginalFileNameFromCloud, detail.OriginalFileName, StringComparison.OrdinalIgnoreCase)) { return; }
            // Builds the old path from the user's document, mail and cloud folders, using the name
            // the database held.
            IUserFolder userFolder = ExtractCurrentUserFromUserFolder(userId);
            string OldMeasurementPath = string.Empty;
            string path = Path.Combine(FileUtils.DocumentPath, userFolder.ParentFolder, userFolder.MailIdFolder);
            if (FileUtils.DirectoryExists(path))
            {
                OldMeasurementPath = FileUtils.GetLocalFilePath(Path.Combine(path, userFolder.CloudFolder), OriginalFileNameFromCloud);
                if (FileUtils.FileExists(OldMeasurementPath))
                {
                    // A DeleteQueue entry is registered before the delete and withdrawn if the
                    // file could not be deleted.
                    List<IFswSkipTable> tableList = FillFswTableList(OldMeasurementPath, SyncFilesListType.DeleteQueue);
                    _cloudSyncDatabaseControllor.InsertIntoFswSkipTable(tableList);
                    if (!FileUtils.DeleteFile(OldMeasurementPath)) { _cloudSyncDatabaseControllor.DeleteFromFswSkipTable(tableList); }
                }
            }
        }

        /// <summary>
        /// Resolves the data access layer through the service locator on every call. Returns the
        /// first folder record whose UserId matches exactly, or null when none does.
        /// </summary>
        private IUserFolder ExtractCurrentUserFromUserFolder(string userId)
        {
            return this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>().GetDataAccessLayer<IFileManagementDataAccessLayer>().GetUserFolderInformation().FirstOrDefault(x => x.UserId == userId);
        }

        /// <summary>
        /// An empty AssetId does nothing. Otherwise the detail takes the header's asset, and the
        /// relation is stored under the current user's organization.
        /// </summary>
        private void CheckAsset(IMeasurementHeader header, IMeasurementDetail detail)
        {
            if (!string.IsNullOrEmpty(header.AssetId))
            {
                detail.AssetId = header.AssetId;
                _cloudSyncDatabaseControllor.InsertIntoMeasurementsRelatedAssetTable(header.AssetId, MeasurementTypeVariants.Thermal, _zenmeRexServiceClient.CurrentUserOrganizationId);
            }
        }

        private IFswSkipTable CreatetFswSkipTable(string path, SyncFilesListType syncFilesListType)
        {
            return new FswSkipTable()
            {
                FilePath = path,
                SyncFilesListType = syncFilesListType
            };
        }
        /// <summary>
        /// Returns one entry per queue named: Both yields an AddQueue and a DeleteQueue entry for
        /// the same path. Any other value yields an empty list.
        /// </summary>
        private List<IFswSkipTable> FillFswTableList(string localPath, SyncFilesListType syncFileType)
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
        /// Returns an error result without downloading when MeasFile is blank, matches one of the
        /// two sample keys, or the detail is Deleted. A write that reports false also ends at the
        /// final error result. Any exception is logged and turned into a generic error result.
        /// </summary>
        private ImagePreivewResult DownloadImageFileFromAmazon(IMeasurement group, IMeasurementHeader header,
            IMeasurementDetail detail, bool isMeasurementAvailable)
        {
            if (!string.IsNullOrWhiteSpace(detail.MeasFile) && !CheckIfInvalidSampleMeasurements(detail.MeasFile) && detail.ObjectStatus != ObjectStatus.Deleted)
            {
                try
                {
                    _cloudSyncDatabaseControllor.IsMeasurementDetailAvailable(header.UserAccountId, detail.MeasDetailId);
                    // Must run before the skip entries are built, because it may change
                    // MeasFilePath.
                    HandleSimilarFileNameForOlderMeasurements(isMeasurementAvailable, group, header, detail);
                    // Both queues are registered, since the download can delete an existing file
                    // as well as write the new one.
                    List<IFswSkipTable> tableList = FillFswTableList(detail.MeasFilePath, SyncFilesListType.Both);
                    _cloudSyncDatabaseControllor.InsertIntoFswSkipTable(tableList);
                    var result = _amazonS3Plugin.DownloadFile(detail.MeasFile, detail.MeasFilePath);

                    // Item1 reports the delete of the old file and Item2 the write; these two
                    // decide which skip entries remain.
                    var delResult = result.Item1;
                    var writeResult = result.Item2;
                    DeleteFswSkipTableEntiresIfRequired(tableList, delResult, writeResult);
                    if (writeResult)
                    {
                        ZenmeRexLogger.Logger.LogDebug("DownloadImageFileFromAmazon:Measurements successfully downloaded:" + detail.MeasFile);
                        // The preview is built with the temperature unit of the current user.
                        return _helperUtils.GetImagePreview(_toolManager, header.MeasurementType, detail, _cloudSyncDatabaseControllor.GetTempUnit(_zenmeRexServiceClient.CurrentUserId));
                    }

                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("DownloadImageFileFromAmazon", e);
                    return new ImagePreivewResult() { Error = "DownloadImageFileFromAmazon Failed" };
                }
            }

            return new ImagePreivewResult() { Error = $"DownloadImageFileFromAmazonAsync Check Failed detail.MeasFile {detail.MeasFile} ObjectStatus {detail.ObjectStatus}" };
        }

        /// <summary>
        /// Acts only for a group that is new locally. When the database already holds this path
        /// with the same original name and the file exists, the download is sent to a numbered path
        /// so the existing file is kept. Group, header and detail are then marked Modified with the
        /// current UTC time, replacing the Clean status set earlier.
        /// </summary>
        private void HandleSimilarFileNameForOlderMeasurements(bool isMeasurementAvailable, IMeasurement group, IMeasurementHeader header, IMeasurementDetail detail)
        {
            if (!isMeasurementAvailable)
            {
                string fileNameofOldVersion = FileUtils.GetFileName(detail.MeasFilePath);
                if (_cloudSyncDatabaseControllor.CheckIfGIivenMeasFileFilePathAndOrignalNameIsPresent(detail.MeasFilePath, detail.OriginalFileName)
                    && FileUtils.FileExists(detail.MeasFilePath))
                {
                    string targetPath = Directory.GetParent(detail.MeasFilePath).FullName;
                    detail.MeasFilePath = GetRenamedFileName(targetPath, fileNameofOldVersion);
                    // The original name becomes the new path relative to the user's cloud folder.
                    detail.OriginalFileName = PrepareRenamedOrignalFileName(detail.MeasFilePath, header.UserAccountId);
                    group.DataStatus = header.DataStatus = detail.DataStatus = LocalDataStatus.Modified;
                    group.DateModified = header.ModifiedDate = detail.ModifiedDate = DateTime.UtcNow;
                }
            }

        }

        private bool CheckIfInvalidSampleMeasurements(string measFile)
        {
            if (string.Equals(measFile, INVALID_MEASUREMENT_MEASFILE_1) || string.Equals(measFile, INVALID_MEASUREMENT_MEASFILE_2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Strips the cloud folder path plus one separator. Example: folder C:\D\P\M\C and file
        /// C:\D\P\M\C\sub\IR(0).IS2 give "sub\IR(0).IS2". measFilePath must lie under that folder;
        /// a shorter path makes Substring throw.
        /// </summary>
        private string PrepareRenamedOrignalFileName(string measFilePath, string userId)
        {
            IUserFolder userFolder = ExtractCurrentUserFromUserFolder(userId);
            string path = Path.Combine(FileUtils.DocumentPath, userFolder.ParentFolder, userFolder.MailIdFolder, userFolder.CloudFolder);
            return measFilePath.Substring(path.Length + 1);
        }

        /// <summary>
        /// Puts "(n)" before the extension, starting at 0 and recursing one level for each name
        /// already taken. Example: IR.IS2 becomes IR(0).IS2, or IR(1).IS2 if IR(0).IS2 exists.
        /// </summary>
        private string GetRenamedFileName(string targetPath, string fileName, int counter = 0)
        {
            string filename = Path.GetFileNameWithoutExtension(fileName) + "(" + counter.ToString() + ")" + Path.GetExtension(fileName);
            string path = Path.Combine(targetPath, filename);
            if (System.IO.File.Exists(path))
            {
                path = GetRenamedFileName(targetPath, fileName, counter = counter + 1);
            }
            return path;
        }

        /// <summary>
        /// Withdraws entries for operations that did not happen and keeps the rest. Neither
        /// operation done: all entries are removed. Delete only: the AddQueue entry is removed.
        /// Write only: the DeleteQueue entry is removed. Both done: all stay. RemoveAll also
        /// shrinks the caller's list.
        /// </summary>
        private void DeleteFswSkipTableEntiresIfRequired(List<IFswSkipTable> tableList, bool delResult, bool writeResult)
        {
            if (!delResult && !writeResult) _cloudSyncDatabaseControllor.DeleteFromFswSkipTable(tableList);
            if (delResult && !writeResult)
            {
                tableList.RemoveAll(x => x.SyncFilesListType == SyncFilesListType.DeleteQueue);
                _cloudSyncDatabaseControllor.DeleteFromFswSkipTable(tableList);
            }

            if (!delResult & writeResult)
            {
                tableList.RemoveAll(x => x.SyncFilesListType == SyncFilesListType.AddQueue);
                _cloudSyncDatabaseControllor.DeleteFromFswSkipTable(tableList);
            }
        }

        /// <summary>
        /// Acts only for a group already present locally. It takes the header with the group's id
        /// and its detail, and goes on only when the database holds that detail id at that path. If
        /// the file is deleted, the rows are removed; otherwise the skip entry is withdrawn and the
        /// rows are only marked deleted.
        /// </summary>
        private void ProcessDeleteMeasurement(bool isMeasurementAvailable, IMeasurement group)
        {
            if (isMeasurementAvailable)
            {
                IMeasurementHeader measurementHeader = group.MeasurementHeaders.ToList().Find(item => item.MeasGroupId == group.MeasGroupId);
                IMeasurementDetail detail = measurementHeader.MeasurementDetails.FirstOrDefault(x => x.MeasHeaderId == measurementHeader.MeasHeaderId);
                if (detail == null || !_cloudSyncDatabaseControllor.CheckIfGivenPathWithGivenIdAvailable(detail.MeasDetailId, detail.MeasFilePath))
                {
                    return;
                }

                if (detail != null)
                {
                    List<IFswSkipTable> tableList = FillFswTableList(detail.MeasFilePath, SyncFilesListType.AddQueue);
                    _cloudSyncDatabaseControllor.InsertIntoFswSkipTable(tableList);
                    if (FileUtils.DeleteFile(detail.MeasFilePath))
                    {
                        _cloudSyncDatabaseControllor.DeleteMeasurementFromDbByGroupId(group.MeasGroupId, detail.MeasHeaderId, detail.MeasDetailId);
                    }
                    else
                    {
                        _cloudSyncDatabaseControllor.DeleteFromFswSkipTable(tableList);
                        _cloudSyncDatabaseControllor.UpdateDeleteStatusInLocalDbByGroupId(group.MeasGroupId, detail.MeasHeaderId, detail.MeasDetailId);

                    }
                }
            }

        }

        /// <summary>
        /// Accepts a DTO only when it is non-null, has at least one header, and its first header
        /// carries at least one of the two detail collections. An exception while checking counts
        /// as rejection.
        /// </summary>
        private bool CanProcessMeasurement(MeasurementDto measurementDto)
        {
            try
            {
                if (measurementDto == null || measurementDto.measurementHeader == null || measurementDto.measurementHeader.Count() == 0 || (measurementDto.measurementHeader[0].measurementDetail == null && measurementDto.measurementHeader[0].bleThermalMeasurementDetail == null))
                {
                    return false;
                }

            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("ProcessDownloadMeasurements", e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts a note whose id is unknown locally. A known note is updated only while its
        /// stored copy is Clean. The status is set to Clean before either save.
        /// </summary>
        private void ProcessMeasurementTextNote(ITextNote textNote)
        {
            if (textNote == null) return;
            SaveCommandType process;
            if (IsMeasurementTextNoteAvailable(textNote)) { process = SaveCommandType.Update; }
            else { process = SaveCommandType.Insert; }
            textNote.DataStatus = LocalDataStatus.Clean;
            bool commandSuccessful = false;
            if (SaveCommandType.Insert == process) { commandSuccessful = _cloudSyncDatabaseControllor.CreateMeasurementTextNote(textNote); }
            else if (CheckUpdateDataStatusRequired(textNote.TextNoteId))
            {
                commandSuccessful = _cloudSyncDatabaseControllor.UpdateMeasurementTextNote(textNote);
            }
            if (commandSuccessful) { ZenmeRexLogger.Logger.LogDebug("Create TextNote Done"); }
        }

        /// <summary>
        /// True when the stored note is Clean, and also when the lookup throws, so a failed lookup
        /// lets the cloud copy overwrite.
        /// </summary>
        private bool CheckUpdateDataStatusRequired(string textNoteId)
        {
            try
            {
                if (_cloudSyncDatabaseControllor.GetTextNoteLocalDataStatusById(textNoteId) == LocalDataStatus.Clean) { return true; }
                return false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CheckUpdateDataStatusRequired", ex);
                return true;
            }
        }

        private bool IsMeasurementTextNoteAvailable(ITextNote textNote)
        {
            return _cloudSyncDatabaseControllor.IsMeasurementTextNoteAvailable(textNote.TextNoteId);
        }

        /// <summary>
        /// Same rule as the text-note overload, applied to the detail row in MeasurementDetails.
        /// </summary>
        private bool CheckUpdateDataStatusRequired(IMeasurementDetail data)
        {
            try
            {
                if (_cloudSyncDatabaseControllor.GetLocalDataStatusId(data.MeasDetailId, MeasurementTables.MeasurementDetails) == LocalDataStatus.Clean) { return true; }
                return false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CheckUpdateDataStatusRequired", ex);
                return true;
            }
        }

        /// <summary>
        /// A group without an id gets a new one and counts as new; this changes the group passed
        /// in.
        /// </summary>
        private bool IsMeasurementGroupAvailable(string userId, IMeasurement group)
        {
            if (string.IsNullOrEmpty(group.MeasGroupId))
            {
                group.MeasGroupId = GetNewId();
                return false;
            }
            return _cloudSyncDatabaseControllor.IsMeasurementGroupAvailable(userId, group.MeasGroupId);
        }

        /// <summary>
        /// The token also goes to the base constructor. The helpers are kept for the download,
        /// hashing and preview steps.
        /// </summary>
        public ThermalDownloadHandler(CancellationToken cancellationToken, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor, IDataConverter dataconverter, IZenmeRexServiceClient zenmeRexServiceClient, IAmazonS3Plugin amazonS3Plugin, IToolManager toolManager, IServiceHelperUtils helperUtils, IMeasurementService measurementService) : base(cancellationToken, cloudSyncDatabaseControllor, dataconverter)
        {
            _cancellationToken = cancellationToken;
            _zenmeRexServiceClient = zenmeRexServiceClient;
            _amazonS3Plugin = amazonS3Plugin;
            _toolManager = toolManager;
            _helperUtils = helperUtils;
            _measurementService = measurementService;
        }

        /// <summary>
        /// Cancellation is checked before each DTO, and the remaining DTOs are left unprocessed. A
        /// failure in one DTO is logged with its group id and the loop continues.
        /// </summary>
        public override void ProcessDownloadMeasurements(IList<MeasurementDto> measurementDtos)
        {
            foreach (var measurementDto in measurementDtos)
            {
                if (_cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                if (!CanProcessMeasurement(measurementDto)) continue;

                try
                {
                    // A DTO with more than one header is skipped when any of its headers has BLE
                    // thermal details.
                    if (measurementDto.measurementHeaderCount > 1)
                    {
                        if (measurementDto.measurementHeader.Any(item => item.bleThermalMeasurementDetail.Any()))
                        {
                            continue;
                        }
                    }
                    var measGroups =_dataconverter.ConvertFromDto(measurementDto);
                    string mgID = measGroups.MeasurementHeaders[0].MeasurementDetails[0].MeasDetailId;
                    var lmodify = measGroups.MeasurementHeaders[0].MeasurementDetails[0].ModifiedDate;
                    bool isMeasurementAvailable = IsMeasurementGroupAvailable(_zenmeRexServiceClient.CurrentUserId, measGroups);
                    // A group with Deleted status is routed to local deletion; every other group
                    // is created or updated.
                    if (measGroups.ObjectStatus == ObjectStatus.Deleted)
                    {
                        ProcessDeleteMeasurement(isMeasurementAvailable, measGroups);
                    }
                    else { ProcessMeasurementCreateOrUpdate(measGroups, isMeasurementAvailable); }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("ProcessDownloadMeasurements issue with measurement Id:" + measurementDto.measGroupId, ex);
                }

            }
        }
    }
}
