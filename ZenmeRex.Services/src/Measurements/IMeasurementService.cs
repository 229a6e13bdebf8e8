using System.Collections.Generic;
using Catel.Collections;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.BaseService.Interface;
using System;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using System.Threading.Tasks;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Tools;

namespace ZenmeRex.Services.Measurements
{
    /// <summary>
    /// The main service for measurement records: lookup, import, notes, asset assignment, file path
    /// tracking, previews and coachmarks.
    /// </summary>
    public interface IMeasurementService : IBaseMeasurementService
    {
        /// <summary>
        /// Gets the measurements.
        /// </summary>
        /// <value>The measurements.</value>
        FastObservableCollection<IMeasurement> Measurements { get; }

        /// <summary>
        /// Gets the measurement group identifier of a measurement detail.
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        string RetriveMeasurementGroupIdByDetailId(string detailId);

        /// <summary>
        /// To get Measurement detail Header Model
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        IMeasurementHeader RetriveMeasurementHeaderByDetailId(string detailId);

        /// <summary>
        /// Gets the measurement type by its identifier.
        /// </summary>
        /// <param name="typeId"></param>
        /// <returns></returns>
        IMeasurementType GetMeasurementTypeById(string typeId);

        /// <summary>
        /// Returns the headers for the given detail ids in a single call, which saves a lookup per
        /// id.
        /// </summary>
        IList<IMeasurementHeader> RetrieveMeasurementHeadersByDetailIds(IList<string> detailIds);

        /// <summary>
        /// Each tuple pairs the model name with the device type for one detail id.
        /// </summary>
        IList<Tuple<string, string>> GetMeasurementDetailModelNameDeviceType(IList<string> detailIds);

        IList<IMeasurementDetail> RetrieveMeasurementDetailsByDetailIds(IList<string> detailIds);

        /// <summary>
        /// Returns a reduced set of thermal data fields for report generation, instead of the full
        /// measurement details.
        /// </summary>
        IList<IThermalReportMeasurementData> RetrieveLimitedMeasurementDetailsByDetailIds(List<string> detailIds);

        IList<ISelectedMeasurements> RetrieveLimitedThemalCnxDetailIds(List<string> detailIds);

        /// <summary>
        /// Replaces the stored metadata string for the detail; a false return means the update
        /// failed.
        /// </summary>
        bool UpdateMeasurementDetailMetaDataById(string detailId, string metaData);

        string GetDeviceTypeByMeasurementDetailId(string measurementDetailId);

        IMeasurementDetail GetMeasurementDetailById(string detailId);

        /// <summary>
        /// Creates the note and updates its measurement group in one call. The measurement type
        /// defaults to CHCHPDAData.
        /// </summary>
        bool CreateTextNoteAndUpdateMeasurementGroup(ITextNote textNote, string measurementDetailId, MeasurementTypeVariants measurementType = MeasurementTypeVariants.CHCHPDAData);

        bool UpdateTextNoteAndUpdateMeasurementGroup(ITextNote textNote, string measurementDetailId, MeasurementTypeVariants measurementType = MeasurementTypeVariants.CHCHPDAData);

        /// <summary>
        /// Adds notes that are new and updates notes that already exist, all within the given
        /// group.
        /// </summary>
        bool AddOrUpdateTextNotesForMeasurementGroup(List<ITextNote> textNotes, string measurementDetailId, string measurementGroupId, MeasurementTypeVariants measurementType = MeasurementTypeVariants.CHCHPDAData);

        ITextNote GetTextNoteById(string textNoteId);

        IList<ITextNoteData> GetDisplayTextNotesByGroup(string groupId);

        /// <summary>
        /// Flags the detail with the given data status and returns it; the detail is marked rather
        /// than removed.
        /// </summary>
        IMeasurementDetail MarkMeasurementDetailAsDeleted(string measurementId, LocalDataStatus dataStatus);

        void UpdateMeasurementDetailWithDeletedStatus(string measurementId, LocalDataStatus dataStatus, MeasurementCategory measurementCategory);

        /// <summary>
        /// modifiedDate is passed as a string, so its format has to match what the store expects.
        /// </summary>
        IList<string> RetrieveMeasurementDetailIdsByModifiedDate(string userAccountId,
            string modifiedDate, string searchText, List<string> _measurementTypeIds, MeasurementCategory category);

        /// <summary>
        /// Each pair holds a detail id and its type; the results are ordered by sortOrder.
        /// </summary>
        IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdsByCapturedDate(string userAccountId, string capturedDate, string searchText,
            SortType sortOrder, List<string> measTypes);

        IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByAssetId(string userAccountId, string assetId, string searchText,
            SortType sortOrder, List<string> measTypes);

        IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByAssetContainerId(string userAccountId, string containerId,
           string searchText, SortType sortOrder, List<string> measTypes);

        byte[] GetMeasurementDetailPreviewById(string measDetailId);

        IList<IMeasurementDetail> GetMeasurementDetailWithPreviewByIds(List<string> measDetailIds);

        IEnumerable<string> GetMeasurementTypeByCategory(List<MeasurementCategory> measurementCategories);

        /// <summary>
        /// Imports a file from disk. The ids of the new records come back through
        /// importedMeasurementIds, and fileHash is used to find duplicates.
        /// </summary>
        ImportFileResult ImportMeasurementFromFile_Ex(string userId, string filePath, string s3BucketPath, out Tuple<string, string, string> importedMeasurementIds,
            IIsiImageWrapper iIsiImageWrapper, FcCloudMeasurement fcCloudMeasurement, string fileHash, string fileExtension);

        /// <summary>
        /// Groups hash data by hash, restricted to the given user.
        /// </summary>
        IDictionary<string, List<IMeasurementDetailHashData>> GetAllMeasurementDetailHashDataByUserAndHashes(string userId, List<string> hashes);
        /// <summary>
        /// Assigns the same asset to every measurement in the list; each entry carries its
        /// measurement category.
        /// </summary>
        bool AssignAssetToMeasurementList(IList<KeyValuePair<string, MeasurementCategory>> measurementDetailIds, string assetId, string assetDescription, string containerPath, DateTime modifiedDateTime);
        bool AssignAssetToMeasurement(string measurementDetailId, string assetId, string assetDescription, string containerPath, DateTime modifiedDateTime, MeasurementCategory measurementCategory);
        bool UnAssignAssetToMeasurement(string measurementDetailId, DateTime modifiedDateTime, MeasurementCategory measurementCategory);

        DateTime? MeasurementCaptureDate { get; set; }

        List<string> OriginalFilePaths { get; set; }

        string ModelName { get; set; }

        /// <summary>
        /// Returns the license status as an integer code.
        /// </summary>
        int GetAssetLicenseStatus(string userId);

        /// <summary>
        /// To load all the reference data from DataBase For the service
        /// </summary>
        bool LoadReferenceDataForServiceFromDataBase();

        /// <summary>
        /// Counts the user's measurements that match the search text and the given type filter.
        /// </summary>
        int RetrieveAvailableMeasurementCount(string searchText, string userAccountId
            , List<string> measurementTypes);

        byte[] GenerateDefualtPreviewForAviMeasurement();

        /// <summary>
        /// Records, per user, whether the action tied to a coachmark has been carried out.
        /// </summary>
        bool InsertOrUpdateCoachmarkDetailsForActionPerformed(string userId,
         Coachmarks coachmarkType, bool isActionPerformed);

        Dictionary<Coachmarks, bool> GetCoachmarkDetails(string userId);

        Dictionary<Coachmarks, int> GetCoachmarkDetailsCount(string userId);

        /// <summary>
        /// This call is asynchronous; the country code and model name together select the radio
        /// details that apply.
        /// </summary>
        Task<IActiveRadioDetails> GetActiveRadioDetails(string countryCode, string modelName);

        /// <summary>
        /// Renames the measurement.
        /// </summary>
        /// <param name="oldPath">File path of the measurement that ends with the file name and extension.</param>
        /// <param name="newPath">Modified File path of the measurement that ends with the modified file name and extension.</param>
        /// <param name="isFcCloudEntry">Indicates whether the supplied file path is for a cloud measurement or otherwise.</param>
        /// <param name="newOriginalName">Indicates the newly sent file name other than the original file name (name prior to synchronization).</param>
        /// <param name="oldOriginalName">Indicates the old original name.</param>
        /// <returns>true if the rename operation succeeds else false</returns>
        bool RenameMeasurement(string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName,
            string oldOriginalName);

        /// <summary>
        /// Deletes the measurements.
        /// </summary>
        /// <param name="pathList">The path list.</param>
        /// <param name="isFcCloudEntry">Indicates whether the supplied path is a cloud measurement</param>
        /// <returns></returns>
        bool DeleteMeasurementsBasedOnPath(List<string> pathList, bool isFcCloudEntry);

        /// <summary>
        /// Handles measurement move and update details.
        /// </summary>
        /// <param name="oldPath">The old path.</param>
        /// <param name="newPath">The new path.</param>
        /// <param name="oldOriginalFileName">Old name of the original file.</param>
        /// <param name="newOriginalFileName">New name of the original file.</param>
        /// <param name="isFcCloudEntry">if set to <c>true</c> [is fc cloud entry].</param>
        /// <param name="isMarkedForDelete">if set to <c>true</c> [is marked for delete].</param>
        /// <returns></returns>
        bool UpdateMovedPath(string oldPath, string newPath, string oldOriginalFileName, string newOriginalFileName,
            bool isFcCloudEntry, bool isMarkedForDelete);

        /// <summary>
        /// Works out the category from the file path alone.
        /// </summary>
        MeasurementCategory GetMeasurementCategory(string filePath);

        /// <summary>
        /// Although the parameter is named detailIds, it is used as the list of file paths to look
        /// up.
        /// </summary>
        IList<string> RetrieveMeasurementIdsByFilePaths(IList<string> detailIds);

        IMeasurementRequiredOnly GetMeasurementData(string filePath);

        /// <summary>
        /// Updates the preview, severity, image details and photo notes of a detail in one call.
        /// </summary>
        bool UpdateMeasurementDetailsByDetailId(string measurementDetailId, byte[] previewBytesWithoutScale, bool isCloudMeasurement, DateTime modifiedDate, string severity,
                                  IThermalImageDetails thermalImageDetails, List<IThermalImagePhotoNotes> photoNotes,
                                  IList<IThermalImageIRPhotoNotes> iRPhotoNotes, IThermalImagePreviewDetails thermalImagePreviewDetails);

        /// <summary>
        /// Moves the stored details from the source file path to the target file path.
        /// </summary>
        bool UpdateMeasurementDetails(string sourceFilePath, string targetFilePath);

        bool DeleteFile(string measurementId);

        string RetriveMeasurementFilePathByMeasurementDetailId(string measurementId);

        /// <summary>
        /// True when at least one of the given measurements is not stored in the cloud.
        /// </summary>
        bool IsAnyMeasurementInNonCloud(IEnumerable<string> measurementIds);

        IList<string> RetrieveReportMeasurementIdsByFilePaths(IList<string> measurementPaths);

        bool IsMeasurementDetailAvailable(string sourceFilePath);

        bool CreateNonThermalImageDownLoadDetails(string modelName, string imagePath, DateTime captureDate);

        bool CreateMeasurementDetailsBasedOnPath(string measurementPath);

        /// <summary>
        /// Returns the version of the local database schema.
        /// </summary>
        int GetDbVersion();

        string GetCurrentLoggedUserPassword(string userId);

        IAssetPathContainer PrepareAssetPathContiner(string measId);

        bool IsReportEditMeasurementExist(string id);

bool IsDataModified { get; set; }

        bool IsMeasurementAssetChanged { get; set; }
    }
}
