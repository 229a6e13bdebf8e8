namespace ZenmeRex.Services.Measurements.Default
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Dynamic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    using Catel.IO;
    using Catel.IoC;
    using DAL.Interface;
    using ZenmeRex.Services.Utils;
    using Logger;
    using ModelEntities;
    using ModelEntities.Measurements.Default;
    using ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
    using ModelEntities.Tools;
    using ModelEntities.Tools.Default;
    using Settings;
    using ModelEntities.Measurements;
    using Selmetra.Thermography.IRAccess.ProtocolBuffers;
    using OpenAccessWrapper.IsiImageWrapper.Interface;
    using ModelEntities.ThermalImaging.Plugin.Common;
    using WebApiClients;
    using ModelEntities.Membership;
    using System.Threading.Tasks;
    using CommonServices.EnumMapping;
    using Language;
    using ModelEntities.BaseMeasurementData;
    using Services.Tools;
    using ZenmeRex.Utils;
    using ModelEntities.Assets;
    using BaseService.Default;
    using Path = System.IO.Path;
    using MeasurementCategory = ZenmeRex.ModelEntities.MeasurementCategory;
    using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;
    using StatusCode = ZenmeRex.ModelEntities.Tools.StatusCode;

    /// <summary>
    /// MeasurementService class
    /// </summary>
    public partial class MeasurementService : BaseMeasurementService, IMeasurementService
    {
        #region "Fields"

        /// <summary>
        /// _settingsManager
        /// </summary>
        private readonly ISettingsManager _settingsManager;

        private readonly IZenmeRexClient _zenmeRexClient;

        private readonly IEnumMappingService _enumMappingService;

        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly IToolManager _toolManager;
        private readonly IReadDataAccessLayer _readDataAccessLayer;
        
        /// <summary>
        /// _modelName
        /// </summary>
        private string _modelName = string.Empty;

        /// <summary>
        /// Measurements per page
        /// </summary>
        private const int NUMBER_OF_ITEMS_PER_PAGE = 15;

        /// <summary>
        /// Measurements per each sync
        /// </summary>
        private const int NUMBER_OF_ITEMS_PER_SYNC = 15;

        /// <summary>
        /// Default Icon folder path
        /// </summary>
        private const string DEFUALT_ICON_FOLDER = @"Resource\DefaultMeasurementIcons";

        /// <summary>
        /// Defaulft mp4 icon
        /// </summary>
        private const string DEFAULT_MP4_ICON = "MP4_Thumbnail_Large.png";

        /// <summary>
        /// Defaulft avi icon
        /// </summary>
        private const string DEFUALT_AVI_ICON = "Avi_Thumbnail_Large.png";

        /// <summary>
        /// Defaulft ti-100 camera
        /// </summary>
        private const string TI_100_CAMERA = "Ti100";

        /// <summary>
        /// flag for identifying the non themal image or video
        /// </summary>
        private bool _isNonthemlImageOrVideo = false;

        #endregion

        #region "Constructors"

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementService" /> class.
        /// </summary>
        /// <param name="settingsManager">The settings manager.</param>
        /// <param name="zenmeRexClient">The zenmerex manager.</param>
        /// <param name="enumMappingService">The enum mapping service</param>
        public MeasurementService(ISettingsManager settingsManager, IZenmeRexClient zenmeRexClient,
            IEnumMappingService enumMappingService, IApplicationAuthenticationProvider authProvider, IToolManager toolManager) : base()
        {
            _settingsManager = settingsManager;
            _zenmeRexClient = zenmeRexClient;
            _enumMappingService = enumMappingService;
            _authProvider = authProvider;
            _toolManager = toolManager;
            Measurements = new Catel.Collections.FastObservableCollection<IMeasurement>();
            // This is null when the base data-access layer does not implement the read interface,
            // and RetrieveMeasurementDetailIdsByModifiedDate would then throw.
            _readDataAccessLayer = _dataAccessLayer as IReadDataAccessLayer;
        }

        #endregion

        public bool CreateMeasurementDetailsBasedOnPath(string measurementPath)
        {
            try
            {
                IMeasurementDetail measurementDetail = _dataAccessLayer.RetriveMeasurementDetailByFilePath(measurementPath);

                if (measurementDetail != null)
                {
                    // Only .IS2 paths are rebuilt here. For other types, and for unknown paths (a
                    // null detail), the method returns true without doing anything.
                    if (RecognizeTypeByFileExt(Path.GetExtension(measurementPath)) == MeasurementCategory.ThermalImage)
                    {
                        var iIsiImageWrapper = OpenAccessWrapper.IsiImageWrapper.IsiImageWrapper.Instance;
                        iIsiImageWrapper.LoadImage(measurementDetail.MeasFilePath);

                        // A null IsiImage means the load failed. The method then returns false
                        // without unloading or disposing the wrapper.
                        if (iIsiImageWrapper.IsiImage == null)
                        {
                            return false;
                        }

                        //Create thermal image details
                        IThermalImageDetails thermalImageDetails = CreateThermalImageDetails(iIsiImageWrapper, measurementDetail);

                        //Create photonotes
                        List<IThermalImagePhotoNotes> photoNotes = CreatePhotoNotes(iIsiImageWrapper, measurementDetail.MeasDetailId);

                        //Create IR PhotoNotes. 
                        List<IThermalImageIRPhotoNotes> iRPhotoNotes = CreateIRPhotoNotes(iIsiImageWrapper, measurementDetail.MeasDetailId);

                        //Create Preview in 3 unit, PiP etc.....
                        IThermalImagePreviewDetails thermalImagePreviewDetails = CreateThermalImagePreviewDetails(iIsiImageWrapper, measurementDetail.MeasDetailId);

                        byte[] byesToBeUpadtedIntoDb;

                        // The stored preview follows the current unit setting. Any value other
                        // than Celsius or Fahrenheit falls back to Kelvin.
                        if (_settingsManager.SpecifiedTemparatureUnit == TemparatureUnit.Celsius)
                        {
                            byesToBeUpadtedIntoDb = thermalImagePreviewDetails.CelsiusPreview;
                        }
                        else if (_settingsManager.SpecifiedTemparatureUnit == TemparatureUnit.Fahrenheit)
                        {
                            byesToBeUpadtedIntoDb = thermalImagePreviewDetails.FahrenheitPreview;
                        }
                        else
                        {
                            byesToBeUpadtedIntoDb = thermalImagePreviewDetails.KelvinPreview;
                        }

                        var isFcCloudMeasurement = (measurementDetail.FcCloudMeasurement == FcCloudMeasurement.Yes);

                        // The image is unloaded and disposed only after every preview and note has
                        // been built from it. The shared instance is not used after this point.
                        iIsiImageWrapper.UnLoadImage();
                        iIsiImageWrapper.Dispose();

                        return _dataAccessLayer.UpdateMeasurementDetailDataById(measurementDetail.MeasDetailId, byesToBeUpadtedIntoDb, isFcCloudMeasurement, measurementDetail.ModifiedDate, measurementDetail.Severity, thermalImageDetails, photoNotes, iRPhotoNotes, thermalImagePreviewDetails);
                    }
                }
                return true;
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CreateMeasurementDetailsBasedOnPath: ", ex);
                return false;
            }
        }

        public bool UpdateMeasurementDetailsByDetailId(string measurementDetailId, byte[] previewBytesWithoutScale, bool isCloudMeasurement, DateTime modifiedDate, string severity, IThermalImageDetails thermalImageDetails, List<IThermalImagePhotoNotes> photoNotes, IList<IThermalImageIRPhotoNotes> iRPhotoNotes, IThermalImagePreviewDetails thermalImagePreviewDetails)
        {

            return _dataAccessLayer.UpdateMeasurementDetailDataById(measurementDetailId, previewBytesWithoutScale, isCloudMeasurement, modifiedDate, severity, thermalImageDetails, photoNotes, iRPhotoNotes, thermalImagePreviewDetails);
            
        }

        /// <summary>
        /// Gets the observable collection that is filled by the repository.
        /// </summary>
        public Catel.Collections.FastObservableCollection<IMeasurement> Measurements { get; private set; }

        #region "Private methods"

        /// <summary>
        /// create measurement objects
        /// </summary>
        /// <param name="userId">current user Id</param>
        /// <param name="fullFilePath">measurement path</param>
        /// <param name="originalName"></param>
        /// <param name="detailId"></param>
        /// <param name="measurementProperties"></param>
        /// <param name="fileHash">file hash</param>
        /// <param name="isFcCloudMeasurement">FcCloud measurement</param>
        /// <param name="groupId">group id</param>
        /// <param name="headerId">header id</param>
        /// <param name="iIsiImageWrapper">iIsiImageWrapper</param>
        /// <param name="fileExtension"></param>
        /// <param name="isNonThemlImageOrVideo">last modified date</param>
        /// <returns>true for success</returns>
        private bool CreateMeasurementModelObjects(string userId, string fullFilePath, string originalName, string detailId, IMeasurementProperties measurementProperties, string fileHash, FcCloudMeasurement isFcCloudMeasurement, out string groupId, out string headerId, IIsiImageWrapper iIsiImageWrapper, string fileExtension, bool isNonThemlImageOrVideo)
        {
            groupId = null;
            headerId = null;
            MeasurementDetail measurementDetail = null;
            var captureDate = measurementProperties.CaptureDate;
            try
            {
                IList<IMeasurementHeader> measurementHeaders = new List<IMeasurementHeader>();
                IList<IMeasurementDetail> measurementDetails = new List<IMeasurementDetail>();

                IMeasurement measurement = CreateMeasurementObject();
                groupId = measurement.MeasGroupId;

                IMeasurementHeader measurementHeader = CreateMeasurementHeaderObject(userId, measurement.MeasGroupId, captureDate, fileExtension);

                headerId = measurementHeader.MeasHeaderId;
                measurementHeaders.Add(measurementHeader);

                measurementDetail = new MeasurementDetail();
                measurementDetail.MeasDetailId = detailId;
                measurementDetail.MeasHeaderId = measurementHeader.MeasHeaderId;
                // MeasFile is a relative key made from a new GUID folder plus the file name, with
                // forward slashes. For example, "3f2a.../img.is2". Each import therefore gets a
                // unique key even when file names repeat.
                measurementDetail.MeasFile = Path.Combine(Guid.NewGuid().ToString(), Path.GetFileName(fullFilePath));
                measurementDetail.MeasFile = measurementDetail.MeasFile.Replace(@"\", @"/");
                measurementDetail.MeasFilePath = fullFilePath;
                measurementDetail.MeasFileHash = fileHash;
                measurementDetail.CreatedDate = FileUtils.GetCreationTime(measurementDetail.MeasFilePath);
                
                // Photos and videos recorded through the download-details table keep their capture
                // date as the modified date. All other files use the file's last write time.
                if (isNonThemlImageOrVideo)
                {
                    measurementDetail.ModifiedDate = captureDate;
                }
                else
                {
                    measurementDetail.ModifiedDate = FileUtils.GetLastWriteTime(measurementDetail.MeasFilePath);
                }
                
                measurementDetail.CaptureDate = captureDate;
                measurementDetail.MaxMeasValue = measurementProperties.HotPoint;
                measurementDetail.MinMeasValue = measurementProperties.ColdPoint;
                measurementDetail.MeasValue = measurementProperties.CenterPoint;

                measurementDetail.ObjectStatus = ObjectStatus.Pending;
                measurementDetail.ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(measurementDetail.ObjectStatus);
                measurementDetail.FcCloudMeasurement = isFcCloudMeasurement;
                measurementDetail.DataStatus = LocalDataStatus.Modified;
                measurementDetail.OriginalFileHash = fileHash;
                measurementDetail.OriginalFileName = originalName;
                measurementDetail.MetaData = CreateMetaData(fileExtension);
                measurementDetail.Severity = measurementProperties.Severity;
                measurementDetail.ModelName = _modelName;
                // The model-name check runs first. For 279FC cameras, the wrapper's camera type
                // then overrides the device type. A null wrapper leaves the model-based value
                // unchanged.
                measurementDetail.DeviceType = ((_modelName == "DS703FC") || (_modelName == "DS701FC")) ? "Diagnostic Videoscope" : string.Empty;

                if (iIsiImageWrapper?.CameraTypeWrapper != null)
                {
                    if (iIsiImageWrapper.CameraTypeWrapper.CameraType == Selmetra.Thermography.SmartView.Interfaces.CameraTypes.CameraType_enum.CAMERA_TYPE_TI279_FC)
                    {
                        measurementDetail.DeviceType = "279FC";
                    }
                }

                measurementDetails.Add(measurementDetail);

                // Video and diagnostic-video measurements are created already marked as synced at
                // the group, header and detail levels. Only other categories start out as
                // NotSynced.
                if ((measurementHeader.MeasurementType.MeasurementCategory == MeasurementCategory.Video) || (measurementHeader.MeasurementType.MeasurementCategory == MeasurementCategory.NonThermalVideo))
                {
                    measurement.IsSyncronizedWithCloud = true;
                    measurement.DataStatus = LocalDataStatus.Clean;
                    measurementHeader.DataStatus = LocalDataStatus.Clean;
                    measurementDetail.DataStatus = LocalDataStatus.Clean;
                }

                try
                {
                    List<IThermalImageDetails> thermalImageDetails = new List<IThermalImageDetails>();
                    List<IThermalImagePhotoNotes> photoNotes = new List<IThermalImagePhotoNotes>();
                    List<IThermalImageIRPhotoNotes> iRPhotoNotes = new List<IThermalImageIRPhotoNotes>();
                    List<IThermalImagePreviewDetails> thermalImagePreviewDetails = new List<IThermalImagePreviewDetails>();

                    // Thermal side records are built only for the ThermalImage category (.IS2).
                    // For other categories, empty lists are passed to CreateMeasurement.
                    if (measurementHeader.MeasurementType.MeasurementCategory == MeasurementCategory.ThermalImage)
                    {
                        //Create Thermal image details.
                        thermalImageDetails.Add(CreateThermalImageDetails(iIsiImageWrapper, measurementDetail));

                        //Create photonotes
                        photoNotes = CreatePhotoNotes(iIsiImageWrapper, measurementDetail.MeasDetailId);

                        //Create IR PhotoNotes. 
                        iRPhotoNotes = CreateIRPhotoNotes(iIsiImageWrapper, measurementDetail.MeasDetailId);

                        //Create Preview in 3 unit, PiP etc.....
                        thermalImagePreviewDetails.Add(CreateThermalImagePreviewDetails(iIsiImageWrapper, measurementDetail.MeasDetailId));
                    }

                    // The preview and text notes are written only after the database insert
                    // succeeds. The preview update keys on the detail id, which must already
                    // exist.
                    if (_dataAccessLayer.CreateMeasurement(measurement, measurementHeaders, measurementDetails, thermalImageDetails, photoNotes, iRPhotoNotes, thermalImagePreviewDetails))
                    {
                        UpdatePreviewAndStoreInDB(measurementHeader, measurementDetail, iIsiImageWrapper);
                        CreateTextNotes(fullFilePath, measurement.MeasGroupId, measurementDetail.MeasDetailId);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CreateMeasurementModelObjects:CreateMeasurement failed", ex);
                    // If the preview or text-note step throws after the insert, the new detail is
                    // soft-deleted so that no half-built measurement is left visible. It is marked
                    // Synced.
                    if (!string.IsNullOrEmpty(measurementDetail.MeasDetailId))
                    {
                        this.MarkMeasurementDetailAsDeleted(measurementDetail.MeasDetailId, LocalDataStatus.Clean);
                    }
                    return false;
                }
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("CreateMeasurementModelObjects", ex);
                return false;
            }

            return true;
        }

        public ImportFileResult ImportMeasurementFromFile_Ex(string userId, string filePath, string originalName, out Tuple<string, string, string> importedMeasurementIds, IIsiImageWrapper iIsiImageWrapper, FcCloudMeasurement fcCloudMeasurement, string fileHash, string fileExtension)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                if (!string.IsNullOrEmpty(_settingsManager.MeasurementsFolder))
                {
                    // On the early InvalidFile and Failed returns inside this branch, the out
                    // tuple stays null. The outer guard branches return a tuple of three nulls
                    // instead, so callers must handle both shapes.
                    importedMeasurementIds = null;
                    // The flag is cleared before any retrieval, because
                    // RetrieveNonThermalMeasurementCaptureDate only ever sets it to true. Without
                    // this reset, a previous import's value would leak into this one.
                    _isNonthemlImageOrVideo = false;
                    IMeasurementProperties measurementProperties = null;
                    var captureDate = DateTime.UtcNow;

                    // Extension matching is case-insensitive. Only .IS2, .IS3, .AVI and .MP4 take
                    // the first branch. Every other extension takes the non-thermal capture-date
                    // path, and a failure there yields Failed rather than InvalidFile.
                    var fileExt = fileExtension.ToUpper();

                    if ((fileExt == ".IS2") || (fileExt == ".IS3") || (fileExt == ".AVI") || (fileExt == ".MP4"))
                    {
                        try
                        {
                            if (fileExt == ".IS3")
                            {
                                // For .IS3 files, only the capture date is taken from the wrapper.
                                // Hot, cold and centre points stay at their defaults in the new
                                // MeasurementProperties.
                                captureDate = iIsiImageWrapper.GetMeasurementCaptureDateFromFile();
                                measurementProperties = new MeasurementProperties { CaptureDate = captureDate };
                            }
                            else if ((fileExt == ".AVI") || (fileExt == ".MP4"))
                            {
                                measurementProperties = this.RetrieveNonThermalMeasurementCaptureDate(filePath);
                            }
                            else
                            {
                                // Only .IS2 files get full properties (hot, cold and centre points
                                // and severity) from the wrapper, which is given the file path
                                // here.
                                measurementProperties = iIsiImageWrapper.GetMeasurementProperties(filePath);
                            }
                        }
                        catch(Exception ex)
                        {
                            ZenmeRexLogger.Logger.LogException("ImportMeasurementFromFile_Ex_1", ex);
                            return ImportFileResult.BadImage;
                        }
                    }
                    else
                    {
                        try
                        {
                            measurementProperties = RetrieveNonThermalMeasurementCaptureDate(filePath);
                        }
                        catch(Exception ex)
                        {
                            ZenmeRexLogger.Logger.LogException("ImportMeasurementFromFile_Ex_2", ex);
                            return ImportFileResult.CannotImportData;
                        }
                    }

                    try
                    {
                        string groupId;
                        string headerId;
                        var detailId = Guid.NewGuid().ToString();

                        // A false result is reported as InvalidFile. A thrown exception is
                        // reported as Failed. The ids are returned only on success.
                        bool result = CreateMeasurementModelObjects(userId, filePath, originalName, detailId, measurementProperties, fileHash, fcCloudMeasurement, out groupId, out headerId, iIsiImageWrapper, fileExtension, _isNonthemlImageOrVideo);
                        if (!result)
                        {
                            return ImportFileResult.BadImage;
                        }

                        importedMeasurementIds = new Tuple<string, string, string>(groupId, headerId, detailId);

                        return ImportFileResult.Success;

                    }
                    catch(Exception sex)
                    {
                        ZenmeRexLogger.Logger.LogException("ImportMeasurementFromFile_Ex_3", sex);
                        return ImportFileResult.CannotImportData;
                    }
                }
                else
                {
                    importedMeasurementIds = new Tuple<string, string, string>(null, null, null);
                    return ImportFileResult.CannotImportData;
                }

            }
            else
            {
                importedMeasurementIds = new Tuple<string, string, string>(null, null, null);
                return ImportFileResult.CannotImportData;
            }
        }

        /// <summary>
        /// Retrives the measurement details along witht the types. Searches with capturedDate
        /// </summary>
        /// <param name="userAccountId">current user id</param>
        /// <param name="capturedDate">captured date</param>
        /// <param name="searchText">search text</param>
        /// <param name="sortOrder">sort order</param>
        /// <param name="measTypes">measurements types</param>
        /// <returns>measurement details</returns>
        public IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdsByCapturedDate(string userAccountId, string capturedDate, string searchText, SortType sortOrder, List<string> measTypes)
        {
            return _dataAccessLayer.RetrieveMeasurementDetailIdandTypesByCapturedDate(userAccountId, capturedDate, searchText, sortOrder, measTypes);
        }

        /// <summary>
        /// Retrives the measurement details along with the types. Searches with AssetId
        /// </summary>
        /// <param name="userAccountId">current user id</param>
        /// <param name="assetId">asset id</param>
        /// <param name="searchText">search text</param>
        /// <param name="sortOrder">sort order</param>
        /// <param name="measTypes">measurements types</param>
        /// <returns>measurement details</returns>
        public IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByAssetId(string userAccountId, string assetId, string searchText, SortType sortOrder, List<string> measTypes)
        {
            return _dataAccessLayer.RetrieveMeasurementDetailIdandTypesByAssetId(userAccountId, assetId, searchText, sortOrder, measTypes);
        }

        /// <summary>
        /// Retrieve a list of measurement detail id for associated to data upto given container path and search text for the user.
        /// </summary>
        /// <param name="userAccountId">user account id</param>
        /// <param name="containerId">container id</param>
        /// <param name="searchText">search text</param>
        /// <param name="sortOrder">sort order</param>
        /// <param name="measTypes">meas types</param>
        /// <returns>measurement details</returns>
        public IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByAssetContainerId(string userAccountId, string containerId, string searchText, SortType sortOrder, List<string> measTypes)
        {
            return _dataAccessLayer.RetrieveMeasurementDetailIdandTypesByAssetContainerId(userAccountId, containerId, searchText, sortOrder, measTypes);
        }

        /// <summary>
        /// Retrives the measurement detail ids by date
        /// </summary>
        /// <param name="userAccountId">current user id</param>
        /// <param name="modifiedDate">modified dateh</param>
        /// <param name="searchText">search text</param>
        /// <param name="_measurementTypeIds">measurements type</param>
        /// <returns>measurements</returns>
        public IList<string> RetrieveMeasurementDetailIdsByModifiedDate(string userAccountId, string modifiedDate,
            string searchText, List<string> _measurementTypeIds, MeasurementCategory category)
        {
            return _readDataAccessLayer.RetrieveMeasurementDetailIdsByModifiedDate(userAccountId, modifiedDate, searchText, _measurementTypeIds, category);
        }

        /// <summary>
        /// Retrives the measurements based on the id
        /// </summary>
        /// <param name="id">meas id</param>
        /// <returns>measurement</returns>
        public IMeasurementHeader RetriveMeasurementHeaderByDetailId(string detailId)
        {
            IMeasurementHeader measurementHeader = _dataAccessLayer.RetriveMeasurementHeaderByDetailId(detailId);
            // The header's MeasurementType is filled in from the in-memory type list. It is null
            // when the id is unknown.
            measurementHeader.MeasurementType = GetMeasurementTypeById(measurementHeader.MeasTypeId);
            return measurementHeader;
        }

        /// <summary>
        /// Retrieve measurement headers by detail ids
        /// </summary>
        /// <param name="detailIds">detail id list</param>
        /// <returns>Measurement Headers list</returns>
        public IList<IMeasurementHeader> RetrieveMeasurementHeadersByDetailIds(IList<string> detailIds)
        {
            var measurementHeaders =  _dataAccessLayer.RetrieveMeasurementHeadersByDetailIds(detailIds);
            foreach (IMeasurementHeader header in measurementHeaders)
            {
                header.MeasurementType = GetMeasurementTypeById(header.MeasTypeId);
            }

            return measurementHeaders;
        }

        /// <summary>
        /// Gets the measurement details
        /// </summary>
        /// <param name="detailIds"></param>
        /// <returns></returns>
        public IList<Tuple<string, string>> GetMeasurementDetailModelNameDeviceType(IList<string> detailIds)
        {
            return _dataAccessLayer.GetMeasurementDetailModelNameDeviceType(detailIds);
        }

        /// <summary>
        /// Retrieve measurement details by ids
        /// </summary>
        /// <param name="detailIds">detail id list</param>
        /// <returns>Measurement Details list</returns>
        public IList<IMeasurementDetail> RetrieveMeasurementDetailsByDetailIds(IList<string> detailIds)
        {
            return _dataAccessLayer.RetrieveMeasurementDetailsByDetailIds(detailIds);
        }

        /// <summary>
        /// Retrieve limited measurement details by ids
        /// </summary>
        /// <param name="detailIds">detail id list</param>
        /// <returns>Measurement Details list</returns>
        public IList<IThermalReportMeasurementData> RetrieveLimitedMeasurementDetailsByDetailIds(List<string> detailIds)
        {
            IList<IThermalReportMeasurementData> detailList = _dataAccessLayer.RetrieveLimitedMeasurementDetailsByDetailIds(detailIds, _settingsManager.SpecifiedTemparatureUnit);

            return detailList;
        }

        /// <summary>
        /// Retrieve limited thermal cnx detail by ids
        /// </summary>
        /// <param name="detailIds">thermal_cnx detail id list</param>
        /// <returns>Measurement Details list</returns>
        public IList<ISelectedMeasurements> RetrieveLimitedThemalCnxDetailIds(List<string> detailIds)
        {
            return _dataAccessLayer.RetrieveLimitedThemalCnxByDetailIds(detailIds, _settingsManager.SpecifiedTemparatureUnit);
        }

        /// <summary>
        /// Gets the measurement type based on the measurement type id
        /// </summary>
        /// <param name="typeId">mesurement type id</param>
        /// <returns>measurement type</returns>
        public IMeasurementType GetMeasurementTypeById(string typeId)
        {
            // The comparison is case-insensitive on the id. A null typeId throws here. When the
            // types are not loaded, the result is null.
            return _measurementTypes?.FirstOrDefault(mt => mt?.MeasurementTypeId?.ToLower() == typeId.ToLower());
        }

        /// <summary>
        ///  updates the MeasurementDetail based on the measurement detail Id and meatdata
        /// </summary>
        /// <param name="detailId"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public bool UpdateMeasurementDetailMetaDataById(string detailId, string metaData)
        {
            return _dataAccessLayer.UpdateMeasurementDetailMetaDataById(detailId, metaData);
        }

        /// <summary>
        /// Gets the measurement detail by detail id
        /// </summary>
        /// <param name="detailId">detail id</param>
        /// <returns>measurement detail</returns>
        public IMeasurementDetail GetMeasurementDetailById(string detailId)
        {
            return _dataAccessLayer.RetriveMeasurementDetailByDetailId(detailId);
        }

        /// <summary>
        /// Gets the device type by measurement detail id
        /// </summary>
        /// <param name="measurementDetailId">measurement detail id</param>
        /// <returns>device type</returns>
        public string GetDeviceTypeByMeasurementDetailId(string measurementDetailId)
        {
            return _dataAccessLayer.GetDeviceTypeByMeasurementDetailId(measurementDetailId);
        }

        /// <summary>
        /// update measurement group id base on measurement id
        /// </summary>
        /// <param name="measurementId">measurement id</param>
        /// <param name="dataStatus">data status</param>
        /// <param name="measurementCategory">measurement category</param>
        public void UpdateMeasurementDetailWithDeletedStatus(string measurementId, LocalDataStatus dataStatus, MeasurementCategory measurementCategory)
        {
            // Non-document measurements have their file removed from disk before the row is
            // flagged. Documents are only status-updated, so their files stay in place.
            if (measurementCategory != MeasurementCategory.Document)
            {
                this.DeleteFile(measurementId);

                _dataAccessLayer.UpdateDeleteStatus(measurementId);
            }
            else
            {
                _dataAccessLayer.UpdateMeasurementDetailWithDeletedStatus(measurementId, dataStatus, measurementCategory);
            }
        }

        /// <summary>
        /// Marks the measurement detail as deleted.
        /// </summary>
        /// <param name="measurementId">The measurement identifier.</param>
        public IMeasurementDetail MarkMeasurementDetailAsDeleted(string measurementId, LocalDataStatus dataStatus)
        {
            IMeasurementHeader measurementHeader = _dataAccessLayer.RetriveMeasurementHeaderByDetailId(measurementId);
            IMeasurementDetail measurementDetail = _dataAccessLayer.RetriveMeasurementDetailById(measurementId);

            // This is a soft delete. The row is kept with the Deleted status and a current UTC
            // modified date so that the change can still be synced.
            measurementDetail.ObjectStatus = ObjectStatus.Deleted;
            measurementDetail.ObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
            measurementDetail.ModifiedDate = DateTime.UtcNow;
            measurementDetail.DataStatus = dataStatus;

            _dataAccessLayer.DeleteMeasurementByDetail(measurementHeader.MeasGroupId, measurementDetail);

            return measurementDetail;
        }

        /// <summary>
        /// Save the text note in Textnote table and update the measurment modified date and object status(ObjectStatusId = 3)
        /// </summary>
        /// <param name="textNote"> Text note model object</param>
        /// <param name="measurementDetailId"></param>
        /// <param name="measurementType"></param>
        /// <returns></returns>
        public bool CreateTextNoteAndUpdateMeasurementGroup(ITextNote textNote, string measurementDetailId, MeasurementTypeVariants measurementType = MeasurementTypeVariants.None)
        {
            IsDataModified = true;
            return _dataAccessLayer.CreateTextNoteAndUpdateMeasurementGroup(textNote, measurementDetailId, measurementType);
        }

        /// <summary>
        /// Updates the text note details in Textnote table when user updates text notes
        /// </summary>
        /// <param name="textNote"></param>
        /// <param name="measurementType"></param>
        /// <returns></returns>
        public bool UpdateTextNoteAndUpdateMeasurementGroup(ITextNote textNote, string measurementDetailId, MeasurementTypeVariants measurementType = MeasurementTypeVariants.None)
        {
            IsDataModified = true;
            return _dataAccessLayer.UpdateTextNoteAndUpdateMeasurementGroup(textNote, measurementDetailId, measurementType);
        }

        /// <summary>
        /// If New Text note is changed update, Otherwise create new entry
        /// </summary>
        /// <param name="textNotes"></param>
        /// <param name="measurementDetailId"></param>
        /// <param name="measurementGroupId"></param>
        /// <param name="measurementType"></param>
        /// <returns></returns>
        public bool AddOrUpdateTextNotesForMeasurementGroup(List<ITextNote> textNotes, string measurementDetailId, string measurementGroupId, MeasurementTypeVariants measurementType = MeasurementTypeVariants.None)
        {
            IsDataModified = true;
            return _dataAccessLayer.AddOrUpdateTextNotesForMeasurementGroup(textNotes, measurementDetailId, measurementGroupId, measurementType);
        }

        /// <summary>
        /// Gets the TextNotes based on Id
        /// </summary>
        /// <param name="textNoteId"></param>
        /// <returns></returns>
        public ITextNote GetTextNoteById(string textNoteId)
        {
            return _dataAccessLayer.GetTextNoteById(textNoteId);
        }

        /// <summary>
        /// This method is mainly used when we need to display the text notes in the left top corner on Video player and Picture viewer. 
        /// This method create TextNote object based on the limited column. 
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public IList<ITextNoteData> GetDisplayTextNotesByGroup(string groupId)
        {
            return _dataAccessLayer.RetriveDisplayTextNotesByGroupId(groupId);
        }

        /// <summary>
        /// Gets thermal iamge list.
        /// </summary>
        /// <param name="measDetailId">meas detail id</param>
        /// <returns>meas detail</returns>
        public byte[] GetMeasurementDetailPreviewById(string measDetailId)
        {
            return _dataAccessLayer.RetriveMeasurementDetailPreviewByDetailId(measDetailId, this._settingsManager.SpecifiedTemparatureUnit);
        }

        /// <summary>
        /// Gets the meas details based on MeasGroupId and MeasHeaderId
        /// </summary>
        /// <param name="measDetailIds">meas detail ids</param>
        /// <returns>meas detail list</returns>
        public IList<IMeasurementDetail> GetMeasurementDetailWithPreviewByIds(List<string> measDetailIds)
        {
            return _dataAccessLayer.RetriveMeasurementDetailPreviewByDetailIds(measDetailIds, _settingsManager.SpecifiedTemparatureUnit);
        }

        /// <summary>
        /// Retrieve measurement group id by detail id
        /// </summary>
        /// <param name="detailId">detail id</param>
        /// <returns>measurement group id</returns>
        public string RetriveMeasurementGroupIdByDetailId(string detailId)
        {
            return _dataAccessLayer.RetriveMeasurementGroupIdByDetailId(detailId);
        }

        #endregion "Private methods"

        #region Helper Methods

        /// <summary>
        /// Updates the preview and store in database.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="detail">The detail.</param>
        /// <param name="iIsiImageWrapper">The i isi image wrapper.</param>
        private void UpdatePreviewAndStoreInDB(IMeasurementHeader header, IMeasurementDetail detail, IIsiImageWrapper iIsiImageWrapper)
        {
            if (!System.IO.File.Exists(detail.MeasFilePath))
            {
                detail.HasError = true;
                detail.Error = LanguageLookup.GetString("ERROR_LOAD_MISSING"); 
                return;
            }

            switch (header.MeasurementType.MeasurementCategory)
            {
                case MeasurementCategory.ThermalImage:
                    this.GenerateThermalImagePreview(header, detail, iIsiImageWrapper);
                    break;

                case MeasurementCategory.Image:
                    this.GenerateImagePreview(detail);
                    break;

                case MeasurementCategory.Video:
                    this.GenerateThermalVideoPreview(header, detail, iIsiImageWrapper);
                    break;

                case MeasurementCategory.NonThermalVideo:
                    this.GenerateDiagnoscopeVideoPreviewUsingThumbFile(detail);
                    break;
            }
        }
        
        /// <summary>
        /// Gets the type based on category.
        /// </summary>
        /// <param name="measurementCategories">The measurement categories.</param>
        /// <returns></returns>
        public IEnumerable<string> GetMeasurementTypeByCategory(List<MeasurementCategory> measurementCategories)
        {
            List<string> measurementTypeIds = new List<string>();

            if (_measurementTypes != null)
            {
                foreach (var category in measurementCategories)
                {
                    IMeasurementType measurementType;

                    if (category == MeasurementCategory.Resistance)
                    {
                        measurementType = _measurementTypes.FirstOrDefault(mt => mt.Symbol.Equals(@"Ω", StringComparison.InvariantCulture));
                    }
                    else
                    {
                        measurementType = _measurementTypes.FirstOrDefault(mt => mt.MeasurementCategory == category);
                    }

                    if (measurementType != null)
                    {
                        measurementTypeIds.Add(measurementType.MeasurementTypeId);
                    }
                }
            }

            return measurementTypeIds;
        }
        
        /// <summary>
        /// Inserts or updates the coachmark details for action performed.
        /// </summary>
        /// <param name="userId">Identifier of the user account.</param>
        /// <param name="coachmarkType">Type of coachmark.</param>
        /// <param name="isActionPerformed">if set to <c>true</c> [is action performed].</param>
        /// <returns></returns>
        public bool InsertOrUpdateCoachmarkDetailsForActionPerformed(string userId, Coachmarks coachmarkType, bool isActionPerformed)
        {
            bool isActionPerformedData = false;

            Dictionary<Coachmarks, bool> coachmarkDetails = this.GetCoachmarkDetails(userId);

            // An empty dictionary means the user has no coachmark rows yet, so the row is
            // inserted. Otherwise the row is updated. Once a stored true exists, it is never
            // turned back to false, because false input keeps the stored value.
            if (coachmarkDetails.Any())
            {
                coachmarkDetails.TryGetValue(coachmarkType, out isActionPerformedData);

                bool isActionPerformedValue = isActionPerformed ? isActionPerformed : isActionPerformedData;


                return _dataAccessLayer.UpdateCoachmarkDetailsForActionPerformed(userId, coachmarkType, isActionPerformedValue);
            }
            else
            {
                return _dataAccessLayer.InsertCoachmarkDetailsForActionPerformed(userId, coachmarkType, isActionPerformed);
            }
        }
        
        /// <summary>
        /// Gets the coachmark details.
        /// </summary>
        /// <param name="userId">Identifier of the user account.</param>
        /// <returns></returns>
        public Dictionary<Coachmarks, bool> GetCoachmarkDetails(string userId)
        {
            return _dataAccessLayer.GetCoachmarkDetails(userId);
        }
        
        /// <summary>
        /// Gets the coachmark details count.
        /// </summary>
        /// <param name="userId">Identifier of the user account.</param>
        /// <returns></returns>
        public Dictionary<Coachmarks, int> GetCoachmarkDetailsCount(string userId)
        {
            return _dataAccessLayer.GetCoachmarkDetailsCount(userId);
        }
        
        /// <summary>
        /// Gets active radio details.
        /// </summary>
        /// <param name="countryCode"></param>
        /// <param name="modelName"></param>
        /// <returns></returns>
        public async Task<IActiveRadioDetails> GetActiveRadioDetails(string countryCode, string modelName)
        {
            try
            {
                ZenmeRexLogger.Logger.LogDebug("MeasurementService: GetActiveRadioDetails enter");
                var activeRadioDto = await _zenmeRexClient.GetActiveRadioDetails(countryCode, modelName);

                // A null DTO or any non-OK HTTP status yields null. Exceptions also yield null, so
                // callers cannot tell these cases apart.
                if (activeRadioDto == null || activeRadioDto.httpStatusCode != System.Net.HttpStatusCode.OK)
                {
                    return null;
                }

                // An unsupported product returns only the status code, with every radio flag left
                // false.
                if(activeRadioDto.status == ZenmeRex.ModelEntities.StatusCode.ProductNotSupported)
                {
                    IActiveRadioDetails activeRadioDetail = new ActiveRadioDetails()
                    {
                        StatusCode = StatusCode.MODELID_ERROR
                    };
                    return activeRadioDetail;
                }

                bool bleConnection = false;
                bool btcEnable = false;
                bool cnxWireless = false;
                bool wifiEnable = false;

                // Only the first ti entry is read. When the list is empty, all flags stay false
                // and the descriptive fields stay null.
                if (activeRadioDto.ti.Any())
                {
                    bleConnection = activeRadioDto.ti[0].tiConnections.ble;
                    btcEnable = activeRadioDto.ti[0].tiConnections.btc;
                    cnxWireless = activeRadioDto.ti[0].tiConnections.cnxWireless;
                    wifiEnable = activeRadioDto.ti[0].tiConnections.wifi;
                }

                IActiveRadioDetails activeRadioDetails = new ActiveRadioDetails()
                {
                    BleEnable = bleConnection,
                    BtcEnable = btcEnable,
                    CnxWirelessEnable = cnxWireless,
                    CountryDescription = activeRadioDto.ti.Any() ? activeRadioDto.ti[0].countryDescription : null,
                    CountryCode = activeRadioDto.ti.Any() ? activeRadioDto.ti[0].countryCode : null,
                    ModelId = activeRadioDto.ti.Any() ? activeRadioDto.ti[0].modelId : null,
                    ModelName = activeRadioDto.ti.Any() ? activeRadioDto.ti[0].modelName : null,
                    WifiEnable = wifiEnable,
                    StatusCode = (StatusCode)activeRadioDto.status
                };

                ZenmeRexLogger.Logger.LogDebug("activeRadioDetails: bleConnection: " + activeRadioDetails.BleEnable);
                ZenmeRexLogger.Logger.LogDebug("activeRadioDetails: btcConnection: " + activeRadioDetails.BtcEnable);
                ZenmeRexLogger.Logger.LogDebug("activeRadioDetails: cnxConnection: " + activeRadioDetails.CnxWirelessEnable);
                ZenmeRexLogger.Logger.LogDebug("activeRadioDetails: wifiConnection: " + activeRadioDetails.WifiEnable);

                return activeRadioDetails;
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception occured in GetActiveRadioDetails", ex);
                return null;
            }
        }
        
        /// <summary>
        /// Gets the category based on extension.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        public MeasurementCategory GetMeasurementCategory(string filePath)
        {
            var extension = Path.GetExtension(filePath);

            return RecognizeTypeByFileExt(extension);
        }
        
        /// <summary>
        /// Retrieve the measurement Ids by measurementPaths
        /// </summary>
        /// <param name="detailIds">measurement paths list</param>
        /// <returns>object status list</returns>
        public IList<string> RetrieveMeasurementIdsByFilePaths(IList<string> detailIds)
        {
            return _dataAccessLayer.RetrieveMeasurementIdsByFilePaths(detailIds);
        }

        public IMeasurementRequiredOnly GetMeasurementData(string filePath)
        {
            return _dataAccessLayer.GetMeasurementData(filePath, this._settingsManager.SpecifiedTemparatureUnit);
        }

        public bool UpdateMeasurementDetails(string sourceFilePath, string targetFilePath)
        {
            var category = this.GetMeasurementCategory(targetFilePath);

            // Only thermal images and images, judged by the target path's extension, are treated
            // as local jobs during the update.
            var isLocalJob = category == MeasurementCategory.ThermalImage || category == MeasurementCategory.Image;

            return _dataAccessLayer.UpdateMeasurementDetails(sourceFilePath, targetFilePath, isLocalJob);
        }

        public bool DeleteFile(string measurementId)
        {
            try
            {
                string measurementPath = RetriveMeasurementFilePathByMeasurementDetailId(measurementId);

                return FileUtils.DeleteFile(measurementPath);
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("DeleteFile", ex);
                return false;
            }
        }

        /// <summary>
        /// Retrieve measurement file path by detail id
        /// </summary>
        /// <param name="measurementId">measurement detail id</param>
        /// <returns>measurement path</returns>
        public string RetriveMeasurementFilePathByMeasurementDetailId(string measurementId)
        {
            return _dataAccessLayer.RetriveMeasurementFilePathByMeasurementDetailId(measurementId);
        }

        /// <summary>
        /// retrieve measurements ids with meas paths and MeasurementCategory is just image or thermal image
        /// </summary>
        /// <param name="measurementPaths"></param>
        /// <returns></returns>
        public IList<string> RetrieveReportMeasurementIdsByFilePaths(IList<string> measurementPaths)
        {
            return _dataAccessLayer.RetrieveReportMeasurementIdsByFilePaths(measurementPaths);
        }

        /// <summary>
        /// Check if the measurement is already imported.
        /// </summary>
        /// <param name="measurementFilePath"></param>
        /// <returns>true: if already present</returns>
        public bool IsMeasurementDetailAvailable(string measurementFilePath)
        {
            return _dataAccessLayer.IsMeasurementDetailAvailable(measurementFilePath);
        }

        /// <summary>
        /// Creates the non thermal image download details.
        /// </summary>
        /// <param name="modelName">Name of the model.</param>
        /// <param name="imagePath">The image path.</param>
        /// <param name="captureDate">The capture date.</param>
        /// <returns>True/false</returns>
        public bool CreateNonThermalImageDownLoadDetails(string modelName, string imagePath, DateTime captureDate)
        {
            return _dataAccessLayer.CreateNonThermalImageDownLoadDetails(modelName, imagePath, captureDate);
        }

        public int GetDbVersion()
        {
            return _dataAccessLayer.GetDbVersion();
        }

        /// <summary>
        /// Prepare asset path container data
        /// </summary>
        /// <param name="measId"></param>
        /// <returns></returns>
        public IAssetPathContainer PrepareAssetPathContiner(string measId)
        {
            return _dataAccessLayer.PrepareAssetPathContiner(measId);
        }

        /// <summary>
        /// Check whether reporting edit session already available or not for the measurement
        /// </summary>
        /// <param name="id">Either measgroup id or measdetail id</param>
        /// <returns></returns>
        public bool IsReportEditMeasurementExist(string id)
        {
            return _dataAccessLayer.IsReportEditMeasurementExist(id);
        }

        /// <summary>
        /// Get and set the value to notify whether measurement asset has been changed or not.
        /// </summary>
        public bool IsMeasurementAssetChanged { get; set; } = false;

        /// <summary>
        /// Get and set the value to notify whether measurement data has been changed or not.
        /// </summary>
        public bool IsDataModified { get; set; }

        /// <summary>
        /// Gets or sets the name of the model.
        /// </summary>
        /// <value>
        /// The name of the model.
        /// </value>
        public string ModelName
        {
            get { return _modelName; }
            set { _modelName = value; }
        }

        /// <summary>
        /// Measurement capture date. This property is only used for non-acd camera data.
        /// </summary>
        public DateTime? MeasurementCaptureDate { get; set; }
        
        /// <summary>
        /// Gets the original file paths.
        /// </summary>
        public List<string> OriginalFilePaths { get; set; }

        /// <summary>
        /// Gets the captured date by file path, modified dtae by file path and capture date value form xml according to the meas file extension. 
        /// </summary>
        /// <param name="filePath">The measurement file path.</param>
        /// <returns>The instance of <see cref="IMeasurementProperties"/>.</returns>
        private IMeasurementProperties RetrieveNonThermalMeasurementCaptureDate(string filePath)
        {
            IMeasurementProperties measurementProperties = new MeasurementProperties();

            DateTime? captureDate = this._dataAccessLayer.GetNonThermalImageDownLoadDetails(filePath);

            if (captureDate.HasValue)
            {
                // This sets the instance flag that ImportMeasurementFromFile_Ex passes on to
                // CreateMeasurementModelObjects, so the detail's ModifiedDate becomes the stored
                // capture date rather than the file's write time. The flag is reset at the start
                // of every import. Concurrent imports on one instance would share it.
                this._isNonthemlImageOrVideo = true;

                // Stored download dates are converted to UTC. This matches the UtcNow values used
                // for created and modified dates elsewhere.
                measurementProperties.CaptureDate = captureDate.Value.ToUniversalTime();
            }
            else
            {
                // When no download record exists for the path, MeasurementCaptureDate must have
                // been set beforehand. If it is null, .Value throws, and the caller turns that
                // into InvalidFile or Failed depending on the branch.
                measurementProperties.CaptureDate = this.MeasurementCaptureDate.Value;
            }

            return measurementProperties;
        }

        /// <summary>
        /// Create photo notes
        /// </summary>
        /// <param name="iIsiImageWrapper"></param>
        /// <param name="measurementDetailId"></param>
        /// <returns></returns>
        private List<IThermalImagePhotoNotes> CreatePhotoNotes(IIsiImageWrapper iIsiImageWrapper, string measurementDetailId)
        {
            List<IThermalImagePhotoNotes> thermalImagePhotoNotes = new List<IThermalImagePhotoNotes>();
            Size photoNoteSize = new Size(280, 240);
            var visibleReferenceImages = iIsiImageWrapper.OANemesisImageWrapper.VisibleReferenceImages;
            if (visibleReferenceImages != null)
            {
                foreach (var item in visibleReferenceImages)
                {
                    var image = item?.IsiImage?.MainImage;

                    if (image != null)
                    {
                        Bitmap newMapImage = image as Bitmap;
                        Bitmap thermalImage = this.DrawImageIntoBitmap(newMapImage, photoNoteSize);

                        //Get bitmap bytes
                        byte[] thermalImageBytes;

                        using (MemoryStream memStrm = new MemoryStream())
                        {
                            thermalImage.Save(memStrm, ImageFormat.Jpeg);
                            thermalImageBytes = memStrm.ToByteArray();
                        }

                        thermalImagePhotoNotes.Add(new ThermalImagePhotoNotes()
                        {
                            PhotoNoteId = Guid.NewGuid().ToString(),
                            MeasurementDetailId = measurementDetailId,
                            PhotoNoteName = item.Label,
                            PhotoNotePreview = thermalImageBytes
                        });
                    }
                }
            }

            return thermalImagePhotoNotes;
        }

        /// <summary>
        /// Create IR Photo notes
        /// </summary>
        /// <param name="iIsiImageWrapper"></param>
        /// <param name="measurementDetailId"></param>
        /// <returns></returns>
        private List<IThermalImageIRPhotoNotes> CreateIRPhotoNotes(IIsiImageWrapper iIsiImageWrapper, string measurementDetailId)
        {
            List<IThermalImageIRPhotoNotes> thermalImagePhotoNotes = new List<IThermalImageIRPhotoNotes>();
            Size photoNoteSize = new Size(140, 120);
            var infraredReferenceImages = iIsiImageWrapper.OANemesisImageWrapper.InfraredReferenceImages;
            if (infraredReferenceImages != null)
            {
                foreach (var item in infraredReferenceImages)
                {
                    var image = item?.IsiImage?.MainImage;

                    if (image != null)
                    {
                        Bitmap newMapImage = image as Bitmap;
                        Bitmap thermalImage = this.DrawImageIntoBitmap(newMapImage, photoNoteSize);

                        //Get bitmap bytes
                        byte[] thermalImageBytes;

                        using (MemoryStream memStrm = new MemoryStream())
                        {
                            thermalImage.Save(memStrm, ImageFormat.Jpeg);
                            thermalImageBytes = memStrm.ToByteArray();
                        }

                        thermalImagePhotoNotes.Add(new ThermalImageIRPhotoNotes()
                        {
                            PhotoNoteId = Guid.NewGuid().ToString(),
                            MeasurementDetailId = measurementDetailId,
                            PhotoNoteName = item.Label,
                            PhotoNotePreview = thermalImageBytes
                        });
                    }
                }
            }

            return thermalImagePhotoNotes;
        }

        /// <summary>
        /// Draw into bitmap memory
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="destSize"></param>
        /// <returns></returns>
        private Bitmap DrawImageIntoBitmap(Bitmap sourceImage, Size destSize)
        {
            // The canvas is always created at the target size. When the source is null, or when
            // the "as Bitmap" cast in the callers yields null, an empty transparent bitmap is
            // returned and encoded instead of an exception being thrown.
            Bitmap thermalImage = new Bitmap(destSize.Width, destSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            if (sourceImage != null)
            {
                //calculate aspect ratio
                Rectangle srcSize = new Rectangle(0, 0, sourceImage.Width, sourceImage.Height);
                int largerDimensionSource = Math.Max(sourceImage.Width, sourceImage.Height);
                int smallerDimensionDest = Math.Min(destSize.Width, destSize.Height);
                // Scales the longer source side to the shorter target side, keeping the aspect
                // ratio. For a 640x480 source and a 280x240 target: 640*240/640 = 240 wide,
                // 480*240/640 = 180 high. The multiply runs before the integer divide, so the
                // result truncates only once.
                int newImageWidth = sourceImage.Width * smallerDimensionDest / largerDimensionSource;
                int newImageHeight = sourceImage.Height * smallerDimensionDest / largerDimensionSource;

                // center image
                int left = (destSize.Width - (newImageWidth)) / 2;
                // The fitted image is centred in the target canvas. In the 280x240 example, left =
                // (280-240)/2 = 20 and top = (240-180)/2 = 30. The remaining border stays
                // transparent because the canvas is 32bpp ARGB.
                int top = (destSize.Height - (newImageHeight)) / 2;
                var imageRect = new Rectangle(left, top, newImageWidth, newImageHeight);

                using (Graphics graphics = Graphics.FromImage(thermalImage))
                {
                    graphics.DrawImage(sourceImage, imageRect, srcSize, GraphicsUnit.Pixel);
                }
            }

            return thermalImage;
        }

        /// <summary>
        /// Create Thermal Image Info Details. 
        /// </summary>
        /// <param name="iIsiImageWrapper"></param>
        /// <param name="thermalImageDetails"></param>
        /// <returns></returns>
        private string CreateThermalImageInfoDetails(IIsiImageWrapper iIsiImageWrapper, TEMP_UNIT tempUnit)
        {
            try
            {
                string thermalImageInfoConvertedToJson = string.Empty;
                IThermalImageInfoDetails detailInfo = iIsiImageWrapper.ImageInfoWrapper.GetThermalImageInfoDetails(tempUnit);

                thermalImageInfoConvertedToJson = Newtonsoft.Json.JsonConvert.SerializeObject(detailInfo);

                return thermalImageInfoConvertedToJson;
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("MeasurementService CreateThermalImageInfoDetails", ex);
                // A failed serialisation stores an empty string rather than aborting the import.
                // GetMarkerDetails does the same.
                return string.Empty;
            }
        }

        /// <summary>
        /// Create Thermal Image Preview Details. 
        /// </summary>
        /// <param name="iIsiImageWrapper"></param>
        /// <param name="measurementDetailId"></param>
        /// <returns></returns>
        private IThermalImagePreviewDetails CreateThermalImagePreviewDetails(IIsiImageWrapper iIsiImageWrapper, string measurementDetailId)
        {
            IThermalImagePreviewDetails thermalImagePreviewDetails = new ThermalImagePreviewDetails();
            thermalImagePreviewDetails.PreviewDetailId = Guid.NewGuid().ToString();
            thermalImagePreviewDetails.MeasurementDetailId = measurementDetailId;
            // Six JPEG renders are produced: one per unit, with and without the scale, plus the
            // visible-light image. All come from the same loaded image, so this is costly per
            // import.
            thermalImagePreviewDetails.CelsiusPreview = GenerateThermalImagePreview(iIsiImageWrapper, false, TEMP_UNIT.TEMP_C);
            thermalImagePreviewDetails.FahrenheitPreview = GenerateThermalImagePreview(iIsiImageWrapper, false, TEMP_UNIT.TEMP_F);
            thermalImagePreviewDetails.KelvinPreview = GenerateThermalImagePreview(iIsiImageWrapper, false, TEMP_UNIT.TEMP_K);
            thermalImagePreviewDetails.CelsiusPreviewWithScale = GenerateThermalImagePreview(iIsiImageWrapper, true, TEMP_UNIT.TEMP_C);
            thermalImagePreviewDetails.FahrenheitPreviewWithScale = GenerateThermalImagePreview(iIsiImageWrapper, true, TEMP_UNIT.TEMP_F);
            thermalImagePreviewDetails.KelvinPreviewWithScale = GenerateThermalImagePreview(iIsiImageWrapper, true, TEMP_UNIT.TEMP_K);
            thermalImagePreviewDetails.VisibleLightImage = GenerateVisibleLightImage(iIsiImageWrapper);

            return thermalImagePreviewDetails;
        }

        /// <summary>
        /// Create Thermal ImageDetails
        /// </summary>
        /// <param name="iIsiImageWrapper"></param>
        /// <param name="detail"></param>
        /// <returns></returns>
        private IThermalImageDetails CreateThermalImageDetails(IIsiImageWrapper iIsiImageWrapper, IMeasurementDetail detail)
        {
            IThermalImageDetails thermalImageDetails = new ThermalImageDetails();
            thermalImageDetails.ImageDetailId = Guid.NewGuid().ToString();
            thermalImageDetails.MeasurementDetailId = detail.MeasDetailId;
            thermalImageDetails.CelsiusMarkerDetails = GetMarkerDetails(iIsiImageWrapper, TEMP_UNIT.TEMP_C);
            thermalImageDetails.FahrenheitMarkerDetails = GetMarkerDetails(iIsiImageWrapper, TEMP_UNIT.TEMP_F);
            thermalImageDetails.KelvinMarkerDetails = GetMarkerDetails(iIsiImageWrapper, TEMP_UNIT.TEMP_K);
            thermalImageDetails.CelsiusImageInfoDetails = CreateThermalImageInfoDetails(iIsiImageWrapper, TEMP_UNIT.TEMP_C);
            thermalImageDetails.FahrenheitImageInfoDetails = CreateThermalImageInfoDetails(iIsiImageWrapper, TEMP_UNIT.TEMP_F);
            thermalImageDetails.KelvinImageInfoDetails = CreateThermalImageInfoDetails(iIsiImageWrapper, TEMP_UNIT.TEMP_K);
            thermalImageDetails.Annotations = iIsiImageWrapper.AnnotationsContainerWrapper.Annotations.Xml;
            this.SetSecondaryReadings(iIsiImageWrapper.IsiImage, thermalImageDetails);
            return thermalImageDetails;
        }

        /// <summary>
        /// Set seconday readings on meas details. This will be used for searching while accessing meas.
        /// </summary>
        /// <param name="isiImage">The is2 image file.</param>
        /// <param name="thermalImageDetails">The instance of <see cref="IThermalImageDetails"/>.</param>
        private void SetSecondaryReadings(Selmetra.Thermography.SmartView.Components.IsiImage isiImage, IThermalImageDetails thermalImageDetails)
        {
            IDictionary<string, string> isSelmetraWirelessDevice = CommonHelperFunctions.GetSelmetraWirelessDeviceMeasurements(isiImage);

            // Each reading is formatted as "value - (key)", and readings are joined with commas.
            // For example, key "V1" with value "230" gives "230 - (V1)".
            IEnumerable<string> strings = from x in isSelmetraWirelessDevice select string.Format("{1} - ({0})", x.Key, x.Value);
            
            string localString = string.Join(",", strings);

            thermalImageDetails.SecondaryReadings = localString;
        }

        /// <summary>
        /// Gets the marker details.
        /// </summary>
        /// <param name="iIsiImageWrapper">The i is 2 image wrapper.</param>
        /// <returns></returns>
        private string GetMarkerDetails(IIsiImageWrapper iIsiImageWrapper, TEMP_UNIT tempUnit)
        {
            try
            {
                string markerDetailsSttring = null;

                List<MarkerDetails> markerDetails = new List<MarkerDetails>();

                markerDetails = iIsiImageWrapper.MarkersWrapper.GetMarkerDetails(tempUnit, iIsiImageWrapper.OANemesisImageWrapper.MarkersCollection);

                markerDetailsSttring = Newtonsoft.Json.JsonConvert.SerializeObject(markerDetails);

                return markerDetailsSttring;
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("MeasurementService GetMarkerDetails", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Generates the thermal image preview for details screen and preview window.
        /// </summary>
        /// <param name="iIsiImageWrapper">The i is 2 image wrapper.</param>
        /// <param name="isIncludeTempScale">if set to <c>true</c> [is include temperature scale].</param>
        /// <param name="tempUnit"></param>
        /// <returns>bytes</returns>
        private byte[] GenerateThermalImagePreview(IIsiImageWrapper iIsiImageWrapper, bool isIncludeTempScale, TEMP_UNIT tempUnit)
        {
            var model = iIsiImageWrapper.ImageInfoWrapper.Model;
            bool isTi100Camera = false;
            // The model name must match "Ti100" exactly, case-sensitively, for the Ti100 rendering
            // path to be used.
            if (model == TI_100_CAMERA)
            {
                isTi100Camera = true;
            }
            Bitmap newBitMapImage = ZenmeRex.Utils.Is2Utils.GetIs2BitmapForEditWindow(iIsiImageWrapper.IsiImage, isIncludeTempScale, tempUnit, isTi100Camera,true);
            byte[] data;
            using (MemoryStream memStrm = new MemoryStream())
            {
                newBitMapImage.Save(memStrm, ImageFormat.Jpeg);
                data = memStrm.ToByteArray();
            }
            return data;
        }

        /// <summary>
        /// The first visible-light picture of the image at its own size, as JPEG bytes; null when
        /// the image has none.
        /// </summary>
        private byte[] GenerateVisibleLightImage(IIsiImageWrapper iIsiImageWrapper)
        {
            var visibleLightImage = (iIsiImageWrapper.IsiImage as Selmetra.Thermography.SmartView.Components.IFusion)?.GetVisibleLightImage(
                Size.Empty, Selmetra.Thermography.SmartView.Components.CropSize.OriginalSize, 0);
            if (visibleLightImage == null)
            {
                return null;
            }
            using (MemoryStream memStrm = new MemoryStream())
            {
                visibleLightImage.Save(memStrm, ImageFormat.Jpeg);
                return memStrm.ToByteArray();
            }
        }

        /// <summary>
        /// Gets the temperature unit.
        /// </summary>
        /// <param name="temperatureUnits">The temperature units.</param>
        /// <returns></returns>
        private TEMP_UNIT GetTemperatureUnit(TemparatureUnit? temperatureUnits)
        {
            // Celsius is the default for a null or unrecognised unit.
            TEMP_UNIT tempUnit = TEMP_UNIT.TEMP_C;
            if (temperatureUnits != null)
            {
                if (temperatureUnits == TemparatureUnit.Fahrenheit)
                {
                    tempUnit = TEMP_UNIT.TEMP_F;
                }
                else if (temperatureUnits == TemparatureUnit.Kelvin)
                {
                    tempUnit = TEMP_UNIT.TEMP_K;
                }
            }
            return tempUnit;
        }
        
        /// <summary>
        /// Creates the text notes in normal text note, thermal iamge and thermal video.
        /// </summary>
        /// <param name="destinationFilePath">The destination file path.</param>
        /// <param name="measurementGroupId">The measurement group id.</param>
        /// <param name="measurementDetailId">The measurement detail id.</param>
        private void CreateTextNotes(string destinationFilePath, string measurementGroupId, string measurementDetailId)
        {
            string currDir = Directory.GetParent(destinationFilePath).FullName;
            string filename = Path.GetFileNameWithoutExtension(destinationFilePath);
            string fileLocation = Path.Combine(currDir, "MetaData", filename, "TextNote.txt");

            string noteContent = string.Empty;

            if (FileUtils.FileExists(fileLocation))
            {
                noteContent = FileUtils.ReadFileContents(fileLocation);
            }
            else
            {
                return;
            }

            DateTime dateTime = File.GetLastWriteTimeUtc(fileLocation);

            string textNoteId = Guid.NewGuid().ToString();
            ITextNote textNote = new TextNote();
            textNote.TextNoteId = textNoteId;
            textNote.Note = noteContent;
            textNote.MeasurementGroupId = measurementGroupId;
            // CurrentUser must be set, because import throws here otherwise. That throw then
            // triggers the soft-delete in CreateMeasurementModelObjects.
            textNote.CreatedBy = _authProvider.CurrentUser.UserId;
            // GetLastWriteTimeUtc is already UTC, so ToUniversalTime leaves the value unchanged.
            textNote.CreatedDate = dateTime.ToUniversalTime();
            textNote.ModifiedDate = dateTime.ToUniversalTime();
            textNote.ObjectStatus = ObjectStatus.Pending;
            textNote.ObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Pending);
            textNote.ObjectId = measurementGroupId;
            textNote.DataStatus = LocalDataStatus.Modified;

            CreateTextNoteAndUpdateMeasurementGroup(textNote, measurementDetailId, MeasurementTypeVariants.None);
        }

        /// <summary>
        /// Recognize the file's type by extension.
        /// </summary>
        /// <param name="fileExtension">the file extension. ex: .jpg,.avi</param>
        /// <returns>Image type of the file.</returns>
        private MeasurementCategory RecognizeTypeByFileExt(string fileExtension)
        {
            // Each extension maps to exactly one category. Note that .IS3 maps to Video, not
            // ThermalImage, while .AVI and .MP4 map to DiagnosVideo.
            switch (fileExtension.ToUpper())
            {
                case ".IS2":
                    return MeasurementCategory.ThermalImage;

                case ".BMP":
                case ".JPG":
                case ".JPEG":
                case ".PNG":
                    return MeasurementCategory.Image;

                case ".IS3":
                    return MeasurementCategory.Video;

                case ".AVI":
                case ".MP4":
                    return MeasurementCategory.NonThermalVideo;
                case ".AS2":
                    return MeasurementCategory.CnxVideo;
                default:
                    return MeasurementCategory.Unknown;
            }
        }
        
        /// <summary>
        /// generate thermal image preview based on thermal image file
        /// </summary>
        /// <param name="header">header object, not null</param>
        /// <param name="detail">detail object, not null</param>
        /// <param name="iIsiImageWrapper">IIsiImageWrapper object</param>
        private void GenerateThermalImagePreview(IMeasurementHeader header, IMeasurementDetail detail, IIsiImageWrapper iIsiImageWrapper)
        {
            try
            {
                byte[] previewKey;
                // The preview uses the unit from the service locator's settings manager, not the
                // one injected into this instance.
                var isi = ZenmeRex.Utils.Is2Utils.GetIs2BitmapOnImportMeasurement(false, this.GetTemperatureUnit(), iIsiImageWrapper.IsiImage, false, true);

                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    isi.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    previewKey = stream.ToByteArray();

                    if ((previewKey != null) && (previewKey.Length > 0))
                    {
                        _dataAccessLayer.UpdateMeasurementDetailPreviewById(detail.MeasDetailId, previewKey);
                    }
                }
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GenerateThermalImagePreview", ex);
                // The exception is rethrown so that CreateMeasurementModelObjects can soft-delete
                // the new detail.
                throw;
            }
        }

        /// <summary>
        /// Gets the temp unit.
        /// </summary>
        /// <returns></returns>
        private TEMP_UNIT GetTemperatureUnit()
        {
            var settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
            var converter = new Is2FileUtil();
            TEMP_UNIT tUnit = converter.GetEquivalentSmartViewTempUnit(settingsManager.SpecifiedTemparatureUnit);

            return tUnit;
        }
        
        /// <summary>
        /// general iamge preview
        /// </summary>
        /// <param name="header">header</param>
        /// <param name="detail">detail</param>
        /// <param name="iIsiImageWrapper">iIsiImageWrapper</param>
        private void GenerateThermalVideoPreview(IMeasurementHeader header, IMeasurementDetail detail, IIsiImageWrapper iIsiImageWrapper)
        {
            try
            {
                byte[] previewKey;
                var isi = ZenmeRex.Utils.Is2Utils.GetIs2BitmapOnImportMeasurement(false, this.GetTemperatureUnit(), iIsiImageWrapper.IsiImage, false, true);

                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    isi.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    previewKey = stream.ToByteArray();

                    if ((previewKey != null) && (previewKey.Length > 0))
                    {
                        _dataAccessLayer.UpdateMeasurementDetailPreviewById(detail.MeasDetailId, previewKey);
                    }
                }
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GenerateThermalVideoPreview", ex);
                throw;
            }
        }
        
        /// <summary>
        /// generate image preview
        /// </summary>
        /// <param name="detail">detail</param>
        private void GenerateImagePreview(IMeasurementDetail detail)
        {
            try
            {
                byte[] data = FileUtils.ReadAllBytes(detail.MeasFilePath);
                _dataAccessLayer.UpdateMeasurementDetailPreviewById(detail.MeasDetailId, data);
            }
            catch(Exception ex)
            {
                // Unlike the thermal previews, failures here are only logged, so the measurement
                // is kept without a preview.
                ZenmeRexLogger.Logger.LogException("GenerateImagePreview", ex);
            }
        }

        private void GenerateImagePreview(string location, IMeasurementDetail detail)
        {
            try
            {
                byte[] data = FileUtils.ReadAllBytes(location);
                _dataAccessLayer.UpdateMeasurementDetailPreviewById(detail.MeasDetailId, data);
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GenerateImagePreview", ex);
            }
        }

        /// <summary>
        /// Generates the diagnoscope video preview using thumb file.
        /// </summary>
        /// <param name="detail">The detail.</param>
        private void GenerateDiagnoscopeVideoPreviewUsingThumbFile(IMeasurementDetail detail)
        {
            //If thumb file exist then generate the preview based on thumb file else get the default one based on extension.
            string measurementFilePath = detail.MeasFilePath;

            string extension = Path.GetExtension(measurementFilePath);
            if (extension.ToLower() == ".avi")
            {
                //Check for thumb file existance
                string thumbFilePath = measurementFilePath.Replace(".avi", ".thumb");
                if (measurementFilePath.Equals(thumbFilePath))
                {
                    thumbFilePath = measurementFilePath.Replace(".AVI", ".thumb");
                }

                if (File.Exists(thumbFilePath))
                {
                    // MeasFilePath is swapped temporarily so that the shared preview helper reads
                    // the thumb file. GenerateImagePreview catches its own errors, so the original
                    // path is always restored.
                    detail.MeasFilePath = thumbFilePath;
                    this.GenerateImagePreview(detail);
                    detail.MeasFilePath = measurementFilePath;
                }
                else
                {
                    this.GenerateDefualtPreviewForAviMp4Measurements(extension, detail);
                }
            }
            else
            {
                this.GenerateDefualtPreviewForAviMp4Measurements(extension, detail);
            }
        }

        /// <summary>
        /// Generates the defualt preview for avi mp4 measurements.
        /// </summary>
        /// <param name="extension">The extension.</param>
        /// <param name="detail">The detail.</param>
        private void GenerateDefualtPreviewForAviMp4Measurements(string extension, IMeasurementDetail detail)
        {
            string iconsPath = this.GenerateDefualtPathForAviMp4Measurements(extension);
            this.GenerateImagePreview(iconsPath, detail);
        }

        /// <summary>
        /// Generates the defualt path for avi mp4 measurements.
        /// </summary>
        /// <param name="extension">The extension.</param>
        /// <returns></returns>
        private string GenerateDefualtPathForAviMp4Measurements(string extension)
        {
            // Icon paths are resolved relative to the entry assembly's folder. Any extension other
            // than .mp4 gets the AVI icon.
            string entryLocation = Assembly.GetEntryAssembly().Location;
            string binLocation = Directory.GetParent(entryLocation).FullName;
            string destinationPath = string.Empty;

            if (extension.ToLower() == ".mp4")
            {
                destinationPath = Path.Combine(binLocation, DEFUALT_ICON_FOLDER, DEFAULT_MP4_ICON);
            }
            else
            {
                destinationPath = Path.Combine(binLocation, DEFUALT_ICON_FOLDER, DEFUALT_AVI_ICON);
            }

            return destinationPath;
        }

        /// <summary>
        /// create metadata based on file type.
        /// </summary>
        /// <param name="fileExtension"></param>
        /// <returns></returns>
        private string CreateMetaData(string fileExtension)
        {
            // Create an XML document for "metadata.xml" in this format: <dict><unit type="integer">7</unit></dict> (Units for Fahrenheit)
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode docNode = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDoc.AppendChild(docNode);

            XmlNode dict = xmlDoc.AppendChild(xmlDoc.CreateElement("dict"));
            XmlNode unit = dict.AppendChild(xmlDoc.CreateElement("unit"));

            XmlAttribute type = unit.Attributes.Append(xmlDoc.CreateAttribute("type"));
            type.InnerText = "integer";
            // The unit value is always written as "7", regardless of the current temperature
            // setting.
            unit.InnerText = "7";

            // Only AVI files get an extra rotationangle element, which always starts at 0.
            if (fileExtension.ToUpperInvariant() == ".AVI")
            {
                //Create an xml document "refresh meta adds attribute rotation angle to the xml"
                unit = dict.AppendChild(xmlDoc.CreateElement("rotationangle"));
                type = unit.Attributes.Append(xmlDoc.CreateAttribute("type"));
                type.InnerText = "integer";
                unit.InnerText = (0).ToString();
            }

            return xmlDoc.InnerXml;
        }

        /// <summary>
        /// convert MeasurementData object to IMeasurement object
        /// </summary>
        /// <returns>IMeasurement</returns>
        private IMeasurement CreateMeasurementObject()
        {
            Measurement measurement = new Measurement();
            measurement.MeasGroupId = Guid.NewGuid().ToString();
            measurement.DateCreated = measurement.DateModified = DateTime.UtcNow;
            measurement.ObjectStatus = ObjectStatus.Pending;
            measurement.ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(measurement.ObjectStatus);
            measurement.DataStatus = LocalDataStatus.Modified;
            measurement.IsSyncronizedWithCloud = false;

            return measurement;
        }

        /// <summary>
        /// create measurement header object
        /// </summary>
        /// <param name="userId">current user id</param>
        /// <param name="measGroupId">measurent group id</param>
        /// <param name="captureDate">capture date</param>
        /// <param name="fileExtension">file extension</param>
        /// <returns>Measurement header</returns>
        private IMeasurementHeader CreateMeasurementHeaderObject(string userId, string measGroupId, DateTime captureDate, string fileExtension)
        {
            MeasurementHeader measurementHeader = new MeasurementHeader();
            measurementHeader.MeasHeaderId = Guid.NewGuid().ToString();
            measurementHeader.MeasGroupId = measGroupId;

            measurementHeader.DeviceId = "YOUR_DEVICE_ID";
            measurementHeader.UserAccountId = userId;
            measurementHeader.CreatedDate = measurementHeader.ModifiedDate = DateTime.UtcNow;
            measurementHeader.CaptureDate = captureDate;
            measurementHeader.ObjectStatus = ObjectStatus.Pending;
            measurementHeader.ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(measurementHeader.ObjectStatus);
            // Each import creates one group with one header and one detail.
            measurementHeader.MeasurementDetailCount = 1;
            // The type list must be loaded here. A null list throws. An unknown extension leaves
            // MeasTypeId empty.
            measurementHeader.MeasurementType = _measurementTypes.FirstOrDefault(mt => mt.MeasurementCategory == this.RecognizeTypeByFileExt(fileExtension));
            measurementHeader.MeasTypeId = measurementHeader.MeasurementType != null ? measurementHeader.MeasurementType.MeasurementTypeId : string.Empty;
            measurementHeader.DataStatus = LocalDataStatus.Modified;

            return measurementHeader;
        }

        /// <summary>
        /// Get Current Logged User Password
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public string GetCurrentLoggedUserPassword(string userId)
        {
            return this._dataAccessLayer.GetCurrentLoggedUserPassword(userId);
        }

        /// <summary>
        /// Retrive measurement detail data by user id and hash
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="hashes">hash list</param>
        /// <returns></returns>
        public IDictionary<string, List<IMeasurementDetailHashData>> GetAllMeasurementDetailHashDataByUserAndHashes(string userId, List<string> hashes)
        {
            return _dataAccessLayer.RetriveMeasurementDetailHashDataByUserAndHashes(userId, hashes);
        }

        /// <summary>
        /// Asssign Asset to the specified measurment list
        /// </summary>
        /// <param name="measurementDetailIds">measurement detail id and measurement category</param>
        /// <param name="assetId">asset id</param>
        /// <param name="assetDescription">asset description</param>
        /// <param name="containerPath">Container path for asset</param>
        /// <param name="modifiedDate">originalModifiedDate</param>
        /// <returns>True or False</returns>
        public bool AssignAssetToMeasurementList(IList<KeyValuePair<string, MeasurementCategory>> measurementDetailIds, string assetId, string assetDescription, string containerPath, DateTime modifiedDateTime)
        {
            return _dataAccessLayer.AssignAssetToMeasurementList(measurementDetailIds, assetId, assetDescription, containerPath, modifiedDateTime);
        }

        /// <summary>
        /// Asssign Asset to the specified measurement
        /// </summary>
        /// <param name="measurementDetailId">measurement detail id</param>
        /// <param name="assetId">asset id</param>
        /// <param name="assetDescription">asset description</param>
        /// <param name="containerPath">Container path for asset</param>
        /// <param name="modifiedDate">originalModifiedDate</param>
        /// <param name="measurementCategory">measurement category</param>
        /// <returns></returns>
        public bool AssignAssetToMeasurement(string measurementDetailId, string assetId, string assetDescription, string containerPath, DateTime modifiedDateTime, MeasurementCategory measurementCategory)
        {
            this.IsMeasurementAssetChanged = true;
            return _dataAccessLayer.AssignAssetToMeasurement(measurementDetailId, assetId, assetDescription, containerPath, modifiedDateTime, measurementCategory);
        }

        /// <summary>
        /// Unasssign Asset from specified measurement
        /// </summary>
        /// <param name="measurementDetailId">measurement detail id</param>
        /// <param name="modifiedDate">originalModifiedDate</param>
        /// <param name="measurementCategory">measurement category</param>
        /// <returns></returns>
        public bool UnAssignAssetToMeasurement(string measurementDetailId, DateTime modifiedDateTime, MeasurementCategory measurementCategory)
        {
            this.IsMeasurementAssetChanged = true;
            return _dataAccessLayer.UnAssignAssetToMeasurement(measurementDetailId, modifiedDateTime, measurementCategory);
        }

        /// <summary>
        /// Gets the asset license status.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns></returns>
        public int GetAssetLicenseStatus(string userId)
        {
            return _dataAccessLayer.GetAssetLicenseStatus(userId);
        }
        
        /// <summary>
        /// Gets the total measurements.
        /// </summary>
        /// <param name="searchText">The search text.</param>
        /// <param name="userAccountId">The user account id.</param>
        /// <param name="measurementTypes">The measurement types.</param>
        /// <returns></returns>
        public int RetrieveAvailableMeasurementCount(string searchText, string userAccountId, List<string> measurementTypes)
        {
            return this._dataAccessLayer.RetrieveAvailableMeasurementCount(searchText, userAccountId, measurementTypes);
        }

        /// <summary>
        /// Generates the defualt preview for avi measurement.
        /// </summary>
        /// <returns></returns>
        public byte[] GenerateDefualtPreviewForAviMeasurement()
        {
            string iconsPath = this.GenerateDefualtPathForAviMp4Measurements(".avi");
            return FileUtils.ReadAllBytes(iconsPath);
        }
        
        /// <summary>
        /// Renames the measurement.
        /// </summary>
        /// <param name="oldPath">The old path.</param>
        /// <param name="newPath">The new path.</param>
        /// <param name="isFcCloudEntry">if set to <c>true</c> [is fc cloud entry].</param>
        /// <param name="newOriginalName">New name of the original.</param>
        /// <param name="oldOriginalName">Old name of the original.</param>
        /// <returns></returns>
        public bool RenameMeasurement(string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName, string oldOriginalName)
        {
            return _dataAccessLayer.RenameMeasurement(oldPath, newPath, isFcCloudEntry, newOriginalName, oldOriginalName);
        }

        /// <summary>
        /// Deletes the measurements based on path.
        /// </summary>
        /// <param name="pathList">The path list.</param>
        /// <param name="isFcCloudEntry">if set to <c>true</c> [is fc cloud entry].</param>
        /// <returns></returns>
        public bool DeleteMeasurementsBasedOnPath(List<string> pathList, bool isFcCloudEntry)
        {
            List<MeasurementCategory> measurementCategories = new List<MeasurementCategory>();
            measurementCategories.Add(MeasurementCategory.ThermalImage);
            measurementCategories.Add(MeasurementCategory.Image);

            // Only thermal-image and image type ids are passed, which limits path-based deletion
            // to those categories.
            List<string> measurementTypes = this.GetMeasurementTypeByCategory(measurementCategories).ToList();

            return _dataAccessLayer.DeleteMeasurementsBasedOnPath(pathList, isFcCloudEntry, measurementTypes);
        }

        /// <summary>
        /// Updates the moved path.
        /// </summary>
        /// <param name="oldPath">The old path.</param>
        /// <param name="newPath">The new path.</param>
        /// <param name="oldOriginalFileName">Name of the old original file.</param>
        /// <param name="newOriginalFileName">Name the new original file.</param>
        /// <param name="isFcCloudEntry">if set to <c>true</c> [is fc cloud entry].</param>
        /// <param name="isMarkedForDelete">if set to <c>true</c> [is marked for delete].</param>
        /// <returns></returns>
        public bool UpdateMovedPath(string oldPath, string newPath, string oldOriginalFileName, string newOriginalFileName, bool isFcCloudEntry, bool isMarkedForDelete)
        {
            return _dataAccessLayer.UpdateMovedPath(oldPath, newPath, oldOriginalFileName, newOriginalFileName, isFcCloudEntry, isMarkedForDelete);
        }
        
        /// <summary>
        /// Check measurement is in Local or not
        /// </summary>
        /// <param name="measurementDetailId">The measurement detail id.</param>
        /// <returns></returns>
        public bool IsAnyMeasurementInNonCloud(IEnumerable<string> measurementIds)
        {
            return _dataAccessLayer.IsAnyMeasurementInNonCloud(measurementIds);
        }
        #endregion Helper Methods
    }
}
