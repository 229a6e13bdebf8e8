/*
 * Imports acoustic measurement archives and builds the data shown for them on screen.
 * CreateMeasurement unzips an archive into a new GUID-named subfolder of the acoustic parse path
 * and deserializes its Metadata.json. The converter turns that data into a measurement group, the
 * extracted photo notes and PRPD files are renamed to their ids, and the group is stored through
 * the base class's _dataAccessLayer. GetAcousticImageInfo reads one measurement back and builds an
 * ordered list of localized label/value rows, with different rows for PdQ and LeaQ captures. The
 * delete methods remove files and folders before touching the database, and most other public
 * methods pass straight through to _dataAccessLayer. The file utility, parse path, settings
 * manager and acoustic measurement type id are set once by InitializeData from either constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Catel.IoC;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Default;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.FileManagement.Default;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Services.BaseService.Default;
using ZenmeRex.Services.BaseService.Interface;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;

namespace ZenmeRex.Services.AcousticMeasurements.Default
{
    /// <summary>
    /// Measurement service for acoustic captures. It holds file-system state set at construction
    /// and relies on the inherited _dataAccessLayer for every database read and write.
    /// </summary>
    public class AcousticMeasurementService : BaseMeasurementService, IAcousticMeasurementService, IBaseMeasurementService, IDisposable
    {
        #region Priavte Members

        /// <summary>
        /// Used for all path combining and file and folder operations. It is assigned once in
        /// InitializeData before any other field that depends on it.
        /// </summary>
        private IFileUtilInstance _fileUtilInstance;
        /// <summary>
        /// Root folder for extracted archives. CreateMeasurement extracts each import into a
        /// subfolder here named by a new GUID, and the delete methods remove a subfolder named by
        /// the measurement detail id.
        /// </summary>
        private string _acousticMeasurementParsePath;

        /// <summary>
        /// Converts deserialized Metadata.json content into a measurement group. Dispose releases
        /// it.
        /// </summary>
        private IAcousticMeasurementJsonToModelConverter _acousticMeasurementJsonToModelConverter;

        /// <summary>
        /// Id of the measurement type whose category is AcousticMeasurement. It stays null if
        /// reference data could not be loaded or contains no acoustic type, and CreateMeasurement
        /// retries the lookup in that case.
        /// </summary>
        private string _measurementTypeId;
        /// <summary>
        /// Supplies the user's temperature and length units, which the display helpers convert
        /// values into.
        /// </summary>
        private ISettingsManager _settingsManager;
        /// <summary>
        /// Builds one skip-table entry for a path and list type.
        /// DeleteAcousticMeasurementByDetailId records the archive path with DeleteQueue before it
        /// deletes the file.
        /// </summary>
        private IFswSkipTable CreatetFswSkipTable(string path, SyncFilesListType syncFilesListType)
        {
            IFswSkipTable fswSkipTable = new FswSkipTable();
            fswSkipTable.FilePath = path;
            fswSkipTable.SyncFilesListType = syncFilesListType;
            return fswSkipTable;
        }

        /// <summary>
        /// The order matters: the parse path comes from the file utility, the folder is created
        /// before any extraction into it, and the settings manager is resolved through the Catel
        /// service locator before the type id lookup runs.
        /// </summary>
        private void InitializeData(IFileUtilInstance fileUtilInstance)
        {
            _fileUtilInstance = fileUtilInstance;
            _acousticMeasurementParsePath = _fileUtilInstance.GetAcousticMeasurementsPath();
            _fileUtilInstance.CreateDirectory(_acousticMeasurementParsePath);
            _acousticMeasurementJsonToModelConverter = new AcousticMeasurementJsonToModelConverter(_fileUtilInstance);
            _settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
            RetrieveMeasurementTypeId();
        }

        /// <summary>
        /// The id is assigned only when reference data loads and the list is non-empty, and it
        /// takes the first type in the AcousticMeasurement category. If the load fails the previous
        /// value is kept; if no type matches, the ?. yields null.
        /// </summary>
        private void RetrieveMeasurementTypeId()
        {
            if (LoadReferenceDataFromDataBase() && _measurementTypes.Any())
            {
                _measurementTypeId = _measurementTypes.FirstOrDefault(mt => mt.MeasurementCategory == MeasurementCategory.AcousticMeasurement)?.MeasurementTypeId;
            }
        }

        /// <summary>
        /// This method will check whether current observations is FC-Mobile observations or not. If it is FC-Mobile observations it will
        /// add to the data as Asset details or if it is other software observations it will add to the data as Tag details.
        /// </summary>
        /// <param name="imageInfo">Current observation.</param>
        /// <param name="imageInfoDetail">Key value pair list those are going to show on UI.</param>
        private void AddGeneralTagsInfo(IAcousticImageInfo imageInfo, List<KeyValueModel> imageInfoDetail)
        {
            // A missing container, or a container with an empty AssetId, means the asset rows come
            // from the general tags recorded with the capture.
            if (imageInfo.AssetPathContainer == null || string.IsNullOrEmpty(imageInfo.AssetPathContainer.AssetId))
            {
                var acousticMeasurementGeneralTags = imageInfo.AcousticMeasurementGeneralTags;
                // With no general tags, none of the three asset rows are added, so the list is
                // shorter.
                if (acousticMeasurementGeneralTags != null)
                {
                    imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("ASSETID"), acousticMeasurementGeneralTags.AssetId));
                    imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("ASSET_NAME"), acousticMeasurementGeneralTags.AssetName));
                    imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("ASSET_TYPE"), acousticMeasurementGeneralTags.AssetType));
                }
            }
            else
            {
                // The container's SerialNumber, not its AssetId, is shown under the ASSETID label.
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("ASSETID"), imageInfo.AssetPathContainer.SerialNumber));
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("ASSET_NAME"), imageInfo.AssetPathContainer.AssetName));
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("ASSET_TYPE"), imageInfo.AssetPathContainer.AssetType));
            }
        }

        /// <summary>
        /// This method add Electrical tags information.
        /// </summary>
        /// <param name="imageInfo">current observation.</param>
        /// <param name="imageInfoDetail">Key value pair list those are going to show on UI.</param>
        private void AddElectricalTagsInfo(IAcousticImageInfo imageInfo, List<KeyValueModel> imageInfoDetail)
        {
            // The electrical rows appear only when electrical tags exist. The caller invokes this
            // only for PdQ captures.
            var acousticMeasurementElectricalTags = imageInfo.AcousticMeasurementElectricalTags;
            ITemperatureConverter temperatureConverter = new TemperatureConverter();
            if (acousticMeasurementElectricalTags != null)
            {
                // A null temperature stays null. An empty unit, or any unit other than the exact
                // case-sensitive string "Fahrenheit", is treated as Celsius. The value is then
                // converted with the user's specified temperature unit.
                var temperature = acousticMeasurementElectricalTags.AmbientTemperature == null
                ? (double?)null
                : string.IsNullOrEmpty(acousticMeasurementElectricalTags.TemperatureUnit)
                        ? temperatureConverter.ConvertTemperatureUnits(_settingsManager.SpecifiedTemparatureUnit, TemparatureUnit.Celsius, (double)acousticMeasurementElectricalTags.AmbientTemperature)
                        : acousticMeasurementElectricalTags.TemperatureUnit.Equals("Fahrenheit")
                            ? temperatureConverter.ConvertTemperatureUnits(_settingsManager.SpecifiedTemparatureUnit, TemparatureUnit.Fahrenheit, (double)acousticMeasurementElectricalTags.AmbientTemperature)
                            : temperatureConverter.ConvertTemperatureUnits(_settingsManager.SpecifiedTemparatureUnit, TemparatureUnit.Celsius, (double)acousticMeasurementElectricalTags.AmbientTemperature);

                // The unit symbol gets a leading space. N2 rounds to two decimals with culture
                // group separators, so 23.456 becomes "23.46" followed by the space and the
                // symbol. A null temperature gives an empty string.
                var unit = " " + CommonHelperFunctions.GetUiSymbol(_settingsManager.SpecifiedTemparatureUnit);
                string str = temperature == null ? "" : temperature.GetValueOrDefault().ToString("N2") + unit;

                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("AMBIENT_TEMPERATURE"), str));
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("DISCHARGETYPE"), acousticMeasurementElectricalTags.DischargeType));
                // Null humidity and voltage pass null as the value, not an empty string, unlike
                // the temperature row.
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("RELATIVE_HUMIDITY"),
                    acousticMeasurementElectricalTags.RelativeHumidity == null ? null : acousticMeasurementElectricalTags.RelativeHumidity.Value.ToString("N2")));
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("VOLTAGE"),
                    acousticMeasurementElectricalTags.Voltage == null ? null : acousticMeasurementElectricalTags.Voltage.Value.ToString("N2")));
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("WEATHERNOTE"), acousticMeasurementElectricalTags.WeatherNote));
            }
        }

        /// <summary>
        /// This method add common tags information.
        /// </summary>
        /// <param name="imageInfo">current observation.</param>
        /// <param name="imageInfoDetail">Key value pair list those are going to show on UI.</param>
        private void AddCommonTags(IAcousticImageInfo imageInfo, List<KeyValueModel> imageInfoDetail)
        {
            // Camera and sensor head rows are added for every measurement, always at the end of
            // the list built by GetAcousticImageInfo.
            imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("CAMERA_MODEL"), imageInfo.ModelName));
            imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("SERIAL_NUMBER"), imageInfo.SerialNumber));
            imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("CAMERA_OS_VERSION"), imageInfo.FirmwareVersion));
            imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("SENSOR_HEAD_SERIALNUMBER"), Convert.ToString(imageInfo.SensorHeadSerialNumber)));
            imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("SENSOR_HEAD_VERSION"), Convert.ToString(imageInfo.SensorHeadVersion)));
            imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("INTERPOSERVERSION"), Convert.ToString(imageInfo.InterposerVersion)));
        }

        /// <summary>
        /// This method adds sound pressure information and distance to source.
        /// </summary>
        /// <param name="imageInfoDetail"></param>
        /// <param name="acousticMeasurementPdQ"></param>
        /// <param name="acousticMeasurementLeaQ"></param>
        private void AddSoundPressureInformation(List<KeyValueModel> imageInfoDetail, IAcousticMeasurementPdQ acousticMeasurementPdQ, IAcousticMeasurementLeaQ acousticMeasurementLeaQ)
        {
            // PdQ data takes priority. If both PdQ and LeaQ are present, only the PdQ values are
            // shown, and if neither is present no rows are added.
            if (acousticMeasurementPdQ != null)
            {
                // Both sound pressure rows use the single SoundPressureLevelUnit, appended after a
                // space to the N2-formatted value.
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("SOUND_PRESSURE_AT_SENSOR"),
                    acousticMeasurementPdQ.SoundPressurelevelAtSensor.ToString("N2") + " " + acousticMeasurementPdQ.SoundPressureLevelUnit));
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("SOUND_PRESSURE_AT_SOURCE"),
                    acousticMeasurementPdQ.SoundPressurelevelAtSource.ToString("N2") + " " + acousticMeasurementPdQ.SoundPressureLevelUnit));
                string unit = acousticMeasurementPdQ.DistanceUnit;
                double value = acousticMeasurementPdQ.DistanceToSource;
                ILengthConverter lengthConverter = new LengthConverter();
                // ConvertLength receives the unit and value by ref, so after the call both hold
                // the result in the user's length unit. The row is formatted from those updated
                // values.
                lengthConverter.ConvertLength(_settingsManager.SpecifiedLengthUnit, ref unit, ref value);
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("DISTANCE_TO_SOURCE"),
                    value.ToString("N2") + " " + unit));
            }
            else if (acousticMeasurementLeaQ != null)
            {
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("SOUND_PRESSURE_AT_SENSOR"),
                    acousticMeasurementLeaQ.SoundPressurelevelAtSensor.ToString("N2") + " " + acousticMeasurementLeaQ.SoundPressureLevelUnit));
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("SOUND_PRESSURE_AT_SOURCE"),
                    acousticMeasurementLeaQ.SoundPressurelevelAtSource.ToString("N2") + " " + acousticMeasurementLeaQ.SoundPressureLevelUnit));
                string unit = acousticMeasurementLeaQ.DistanceUnit;
                double value = acousticMeasurementLeaQ.DistanceToSource;
                ILengthConverter lengthConverter = new LengthConverter();
                lengthConverter.ConvertLength(_settingsManager.SpecifiedLengthUnit, ref unit, ref value);
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("DISTANCE_TO_SOURCE"),
                    value.ToString("N2") + " " + unit));
            }
        }

        /// <summary>
        /// rename the extracted file with given photonote id.
        /// </summary>
        /// <param name="acousticMeasurementPhotoNotes">list of photo notes</param>
        /// <param name="measurementFolder">extracted folder</param>
        public void RenameExtractedPhotoNotes(IList<IAcousticMeasurementPhotoNotes> acousticMeasurementPhotoNotes, string measurementFolder)
        {
            // A null or empty list does nothing. Each file is renamed to its PhotoNoteId plus the
            // extension of its recorded name, so a note with id "abc" named "photo.jpg" becomes
            // "abc.jpg".
            if (acousticMeasurementPhotoNotes != null && acousticMeasurementPhotoNotes.Any())
            {
                foreach (var acousticMeasurementPhotoNote in acousticMeasurementPhotoNotes)
                {
                    var newFileName = acousticMeasurementPhotoNote.PhotoNoteId + Path.GetExtension(acousticMeasurementPhotoNote.PhotoNoteName);
                    string newFileLocation = _fileUtilInstance.Combine(measurementFolder, newFileName);
                    string oldFileLocation = _fileUtilInstance.Combine(measurementFolder, acousticMeasurementPhotoNote.PhotoNoteName);
                    // Names that resolve outside the extraction folder, such as ones with ".."
                    // segments or rooted paths, are skipped without renaming.
                    if (!IsInsideFolder(measurementFolder, oldFileLocation) || !IsInsideFolder(measurementFolder, newFileLocation))
                    {
                        continue;
                    }
                    FileUtils.RenameFile(oldFileLocation, newFileLocation);
                }
            }
        }

        /// <summary>
        /// rename the extracted files with given plot id.
        /// </summary>
        /// <param name="acousticMeasurementPlots">list of plots</param>
        /// <param name="measurementFolder">extracted folder</param>
        public void RenameExtractedPrpdPlots(IList<IAcousticMeasurementPlot> acousticMeasurementPlots, string measurementFolder)
        {
            // For each plot, the CSV and the image are each renamed to the PlotId with their own
            // extension, so "prpd.csv" and "prpd.png" for plot "p1" become "p1.csv" and "p1.png".
            // An empty name skips that file only.
            if (acousticMeasurementPlots != null && acousticMeasurementPlots.Any())
            {
                foreach (var acousticMeasurementPlot in acousticMeasurementPlots)
                {
                    if (!string.IsNullOrEmpty(acousticMeasurementPlot.PrpdCsvName))
                    {
                        var newFileName = acousticMeasurementPlot.PlotId + Path.GetExtension(acousticMeasurementPlot.PrpdCsvName);
                        string newFileLocation = _fileUtilInstance.Combine(measurementFolder, newFileName);
                        string oldFileLocation = _fileUtilInstance.Combine(measurementFolder, acousticMeasurementPlot.PrpdCsvName);
                        // The rename runs only when both the old and new locations stay inside the
                        // extraction folder.
                        if (IsInsideFolder(measurementFolder, oldFileLocation) && IsInsideFolder(measurementFolder, newFileLocation))
                        {
                            FileUtils.RenameFile(oldFileLocation, newFileLocation);
                        }
                    }
                    if (!string.IsNullOrEmpty(acousticMeasurementPlot.PrpdImageName))
                    {
                        var newFileName = acousticMeasurementPlot.PlotId + Path.GetExtension(acousticMeasurementPlot.PrpdImageName);
                        string newFileLocation = _fileUtilInstance.Combine(measurementFolder, newFileName);
                        string oldFileLocation = _fileUtilInstance.Combine(measurementFolder, acousticMeasurementPlot.PrpdImageName);
                        if (IsInsideFolder(measurementFolder, oldFileLocation) && IsInsideFolder(measurementFolder, newFileLocation))
                        {
                            FileUtils.RenameFile(oldFileLocation, newFileLocation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both paths are made absolute, and the base gets exactly one trailing separator. This way
        /// "C:\a\b" does not count as containing "C:\a\bc\x". The comparison ignores case, and the
        /// folder path itself returns false because it lacks the trailing separator.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            var basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Uses the base class's parameterless constructor. The measurement type source is then
        /// whatever the base chooses by default.
        /// </summary>
        public AcousticMeasurementService(IFileUtilInstance fileUtilInstance)
        {
            InitializeData(fileUtilInstance);
        }

        /// <summary>
        /// Passes the provider to the base class, which supplies the measurement types that
        /// RetrieveMeasurementTypeId searches.
        /// </summary>
        public AcousticMeasurementService(IFileUtilInstance fileUtilInstance, IMeasurementTypeProvider measurementTypeProvider) : base(measurementTypeProvider)
        {
            InitializeData(fileUtilInstance);
        }

        #endregion

        #region Public Members
        /// <summary>
        /// Flag that indicate the DB has some new changes
        /// </summary>
        public bool IsDataModified { get; set; }

        /// <summary>
        /// Retrieving the measurement path by using measurementDetailId
        /// </summary>
        /// <param name="detailId">measurementDetailId</param>
        /// <returns>file path from db</returns>
        public string RetrieveMeasurementPathByDetailId(string detailId)
        {
            // Returns the archive path stored for the detail id. Both delete methods use it to
            // find the file to remove.
            return _dataAccessLayer.RetrieveMeasurementPathByDetailId(detailId);
        }

        /// <summary>
        /// Delete the measurement from DB based on measurementDetailId
        /// </summary>
        /// <param name="measurementDetailId"></param>
        /// <returns></returns>
        public bool DeleteAcousticMeasurementByDetailId(string measurementDetailId)
        {
            // The steps run in order: queue the path in the skip table, delete the archive, delete
            // the parse folder, then delete the database row. Because && short-circuits, a failed
            // file delete skips the folder delete, and the row is removed only when both succeed.
            // Any exception is logged and the method returns false.
            try
            {
                var path = RetrieveMeasurementPathByDetailId(measurementDetailId);
                var fswSkipTable = CreatetFswSkipTable(path, SyncFilesListType.DeleteQueue);
                InsertIntoFswSkipTable(new List<IFswSkipTable> { fswSkipTable });
                if (_fileUtilInstance.DeleteFile(path) && _fileUtilInstance.DeleteFolder(_fileUtilInstance.Combine(_acousticMeasurementParsePath, measurementDetailId), true))
                {
                    return _dataAccessLayer.DeleteAcousticMeasurementByDetailId(measurementDetailId);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("DeleteAcousticMeasurementByDetailId : ", ex);
            }
            return false;
        }

        /// <summary>
        /// Delete all the measurement from DB based on the path list.
        /// </summary>
        /// <param name="pathList"></param>
        /// <returns></returns>
        public bool DeleteAcousticMeasurements(IList<string> pathList)
        {
            // Iterating a null pathList throws before the try block is reached. For each path,
            // every detail id found in the database has its parse folder removed and then its row
            // deleted.
            var result = true;
            foreach (var path in pathList)
            {
                var measurementDetailIds = _dataAccessLayer.RetrieveAcousticMeasurementDetailIdsByPath(path);
                foreach (var measurementDetailId in measurementDetailIds)
                {
                    try
                    {
                        // The folder deletion result is ignored. Only the database outcome affects
                        // the return value, and the archive files themselves are not deleted here.
                        _fileUtilInstance.DeleteFolder(_fileUtilInstance.Combine(_acousticMeasurementParsePath, measurementDetailId), true);
                        var status = _dataAccessLayer.DeleteAcousticMeasurementByDetailId(measurementDetailId);
                        // Once any database delete returns false, result stays false for the rest
                        // of the loop. An exception is logged and does not change result, so a
                        // throwing id still allows a true return.
                        if (result)
                        {
                            result = status;
                        }
                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException("DeleteAcousticMeasurements : ", ex);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Rename the measurement path inside DB
        /// </summary>
        /// <param name="oldPath">old path</param>
        /// <param name="newPath">new path</param>
        /// <param name="newOriginalName">New Original name to be updated in DB</param>
        /// <param name="isFcCloudEntry">If this is a cloud data and DB updation to done only in BLOB column</param>
        /// <returns></returns>
        public bool RenameMeasurement(string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName)
        {
            // The new path and original name are written only through the data access layer. No
            // file is moved here.
            return _dataAccessLayer.RenameAcousticMeasurement(oldPath, newPath, isFcCloudEntry, newOriginalName);
        }

        /// <summary>
        /// Updating the moved path in db
        /// </summary>
        /// <param name="oldPath"></param>
        /// <param name="newPath"></param>
        /// <param name="isFcCloudEntry">If this is a cloud data and DB updation to done only in BLOB column</param>
        /// <returns></returns>
        public bool UpdateMovedPath(string oldPath, string newPath, bool isFcCloudEntry)
        {
            // Records a path change that has already happened on disk. The cloud flag is passed
            // through unchanged.
            return _dataAccessLayer.UpdateAcousticMeasurementMovedPath(oldPath, newPath, isFcCloudEntry);
        }


        /// <summary>
        /// Create CreateMeasurement in db
        /// </summary>
        /// <param name="filePath">File path of the measurement.</param>
        /// <param name="userId">UserId of the user who exports the measurement</param>
        /// <param name="originalName">Measurement name,whether renamed measurement name or exported measurement name </param>
        /// <param name="fcCloudMeasurement">measurement stored in cloud</param>
        /// <returns></returns>
        public IAcousticMeasurementImportResult CreateMeasurement(string filePath, string userId, string originalName, FcCloudMeasurement fcCloudMeasurement)
        {
            // Stays empty until extraction starts. Status decides in the finally block whether the
            // extracted folder is removed, so only a successful database insert keeps it.
            string tempFilePath = string.Empty;
            var status = false;
            try
            {
                // Retries the type id lookup in case reference data was unavailable at
                // construction. A still-missing id is passed on as null.
                if (string.IsNullOrEmpty(_measurementTypeId))
                {
                    RetrieveMeasurementTypeId();
                }

                // The new GUID names the extraction folder and is handed to the converter along
                // with the type id, source path, cloud info and user id.
                var acousticId = Guid.NewGuid().ToString();
                tempFilePath = _fileUtilInstance.Combine(_acousticMeasurementParsePath, acousticId);
                FastZip zip = new FastZip();
                // A null file filter extracts every entry. Metadata.json is then expected at the
                // top level of the extracted folder.
                zip.ExtractZip(filePath, tempFilePath, null);
                var rawData = _fileUtilInstance.ReadFileContents(_fileUtilInstance.Combine(tempFilePath, "Metadata.json"));
                var measurementData = JsonConvert.DeserializeObject<AcousticMeasurementJsonData>(rawData);
                var acousticMeasurementGroup = _acousticMeasurementJsonToModelConverter.ConvertJsonObjectToModel(measurementData, tempFilePath, acousticId,
                    _measurementTypeId, filePath, fcCloudMeasurement, userId);
                // Renaming runs after conversion, so the model's ids decide the new names, and
                // before the insert, so the stored group matches the renamed files.
                RenameExtractedPhotoNotes(acousticMeasurementGroup.AcousticMeasurementDetail.AcousticMeasurementPhotoNotes, tempFilePath);
                RenameExtractedPrpdPlots(acousticMeasurementGroup.AcousticMeasurementDetail.AcousticMeasurementPlots, tempFilePath);
                status = _dataAccessLayer.CreateAcousticMeasurement(acousticMeasurementGroup);
                // The result's SerialNumber field carries the general tags' AssetId. The ?. chains
                // give null for any missing tag level.
                AcousticMeasurementImportResult acousticMeasurementImportResult = new AcousticMeasurementImportResult
                {
                    MeasurementId = acousticMeasurementGroup.AcousticMeasurementDetail.MeasurementDetailId,
                    ModelName = acousticMeasurementGroup.AcousticMeasurementDetail.ModelName,
                    SerialNumber = acousticMeasurementGroup.AcousticMeasurementDetail?.AcousticMeasurementTags?.AcousticMeasurementGeneralTags?.AssetId,
                    ImportFileResult = ImportFileResult.Success,
                    AssetName = acousticMeasurementGroup.AcousticMeasurementDetail?.AcousticMeasurementTags?.AcousticMeasurementGeneralTags?.AssetName,
                    AssetType = acousticMeasurementGroup.AcousticMeasurementDetail?.AcousticMeasurementTags?.AcousticMeasurementGeneralTags?.AssetType
                };
                // The group is disposed only after the result has copied the fields it needs, and
                // before the status check, so it is disposed whether the insert succeeded or not.
                acousticMeasurementGroup.Dispose();
                if (status)
                {
                    return acousticMeasurementImportResult;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(CreateMeasurement), ex);
            }
            finally
            {
                // Any failure, whether a thrown exception or a false insert, deletes the whole
                // extracted folder, so no partial import stays on disk.
                if (!status)
                {
                    _fileUtilInstance.DeleteFolder(tempFilePath, true);
                }
            }
            // Reached when the insert returns false or any step throws. The caller gets no
            // measurement id in that case.
            return new AcousticMeasurementImportResult { ImportFileResult = ImportFileResult.CannotImportData };
        }

        /// <summary>
        /// Retrieving text notes based on MeasurementDetailId
        /// </summary>
        /// <param name="measurementId">measurementId</param>
        /// <returns></returns>
        public IList<ITextNoteData> GetTextNotesByMeasurementId(string measurementId)
        {
            // Returns the text notes stored for one measurement detail id.
            return _dataAccessLayer.RetriveAcousticTextNotesByDetailId(measurementId);
        }


        /// <summary>
        /// Create TextNote
        /// </summary>
        /// <param name="textNote"></param>
        /// <returns></returns>
        public bool CreateTextNoteAndUpdateMeasurementGroup(ITextNote textNote)
        {
            // The flag is set before the database call, so it is true even when the write fails.
            IsDataModified = true;
            return _dataAccessLayer.CreateAcousticTextNoteAndUpdateMeasurementGroup(textNote);
        }

        /// <summary>
        /// Updates TextNote
        /// </summary>
        ///  /// <param name="textNote"></param>
        /// <returns></returns>
        public bool UpdateTextNoteAndUpdateMeasurementGroup(ITextNote textNote)
        {
            IsDataModified = true;
            return _dataAccessLayer.UpdateAcousticTextNoteAndUpdateMeasurementGroup(textNote);
        }

        /// <summary>
        /// This will retrieve the list of PhotoNotes  by filter
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        public IList<IPhotoNote> GetAcousticPhotoNotes(string detailId)
        {
            // Returns the photo notes stored for one measurement detail id.
            return _dataAccessLayer.GetAcousticPhotoNotesByDetailId(detailId);
        }

        /// <summary>
        /// Delete Acoustic TextNote From DB
        /// </summary>
        /// <param name="noteId"></param>
        /// <returns></returns>
        public bool DeleteAcousticTextNote(string noteId)
        {
            // Deletes only the database row for the note.
            return _dataAccessLayer.DeleteAcousticTextNote(noteId);
        }

        /// <summary>
        /// Delete Acoustic PhotoNote From DB
        /// </summary>
        /// <param name="photoNoteId"></param>
        /// <returns></returns>
        public bool DeleteAcousticPhotoNote(string photoNoteId)
        {
            return _dataAccessLayer.DeleteAcousticPhotoNote(photoNoteId);
        }

        /// <summary>
        /// Create PhotoNote
        /// </summary>
        /// <param name="photoNote"></param>
        /// <returns></returns>
        public bool CreatePhotoNoteAndUpdateMeasurementGroup(IPhotoNote photoNote)
        {
            // The flag is set before the write, as in the text note methods.
            IsDataModified = true;
            return _dataAccessLayer.CreatePhotoNoteAndUpdateMeasurementGroup(photoNote);
        }

        /// <summary>
        /// Get the metadata dataset from DB
        /// </summary>
        /// <param name="filePath">File name</param>
        /// <returns>Metadata dataset</returns>
        public IAcousticMeasurementTileData GetAcousticMeasurementData(string filePath)
        {
            // Returns the tile data stored for the given archive path.
            return _dataAccessLayer.GetAcousticMeasurementData(filePath);
        }

        /// <summary>
        /// Builds the rows for one measurement in display order. Rows are conditional on which
        /// capture data exists, so PdQ and LeaQ measurements produce different lists.
        /// </summary>
        public List<KeyValueModel> GetAcousticImageInfo(string detailId)
        {
            // The returned info and its CaptureMode must be non-null, because CaptureMode.Equals
            // is called on it directly.
            var imageInfo = _dataAccessLayer.GetAcousticImageInfo(detailId);

            // The stored value "LeaQ" is shown as "LeakQ". This changes the returned object, not
            // the database.
            if (imageInfo.CaptureMode.Equals("LeaQ"))
            {
                imageInfo.CaptureMode = "LeakQ";
            }
            List<KeyValueModel> imageInfoDetail = new List<KeyValueModel>
            {
                new KeyValueModel(LanguageLookup.GetString("TYPE_OF_CAPTURE"), imageInfo.CaptureMode)
            };
            var acousticMeasurementPdQ = imageInfo.AcousticMeasurementPdQ;
            if (acousticMeasurementPdQ != null)
            {
                // The discharge pulse count appears only for PdQ captures, right after the capture
                // type row.
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("PD_COUNT"),
                    acousticMeasurementPdQ.DischargePulsesPerMinute.ToString("N2")));
            }
            // Automatic scaling shows the literal "Auto" instead of the numeric minimum or
            // maximum.
            imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("MIN_DB"), imageInfo.AutoMinDB ? "Auto" : imageInfo.MinDB.ToString("N2")));
            imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("MAX_DB"), imageInfo.AutoMaxDB ? "Auto" : imageInfo.MaxDB.ToString("N2")));
            var acousticMeasurementLeaQ = imageInfo.AcousticMeasurementLeaQ;
            // The sound pressure and distance rows come before the survey name, using whichever of
            // PdQ or LeaQ is present.
            AddSoundPressureInformation(imageInfoDetail, acousticMeasurementPdQ, acousticMeasurementLeaQ);
            imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("SURVEY_NAME"), imageInfo.SurveyName));
            // Gas and leak type rows are added only when LeaQ data exists, even if PdQ data is
            // also present.
            if (acousticMeasurementLeaQ != null)
            {
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("GAS_TYPE"), imageInfo.GasType));
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("LEAK_TYPE"), imageInfo.LeakType));
            }
            // Electrical rows appear only for PdQ captures. Location appears only when there is no
            // PdQ data, so a measurement never shows both.
            if (acousticMeasurementPdQ != null)
            {
                AddElectricalTagsInfo(imageInfo, imageInfoDetail);
            }
            AddGeneralTagsInfo(imageInfo, imageInfoDetail);
            if (acousticMeasurementPdQ == null)
            {
                imageInfoDetail.Add(new KeyValueModel(LanguageLookup.GetString("LOCATION"), imageInfo.Location));
            }
            AddCommonTags(imageInfo, imageInfoDetail);
            return imageInfoDetail;
        }

        /// <summary>
        /// Retrieving the measurement group id based on measurementId
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        public string RetrieveAcousticMeasurementGroupId(string detailId)
        {
            // Returns the group id for the given measurement detail id.
            return _dataAccessLayer.GetAcousticMeasurementGroupIdByDetailId(detailId);
        }

        /// <summary>
        /// Retrieving the textnote by using textNoteId
        /// </summary>
        /// <param name="textNoteId"></param>
        /// <returns></returns>
        public ITextNote GetAcousticTextNoteById(string textNoteId)
        {
            // Returns one text note by its own id.
            return _dataAccessLayer.GetAcousticTextNoteById(textNoteId);
        }

        /// <summary>
        /// API to update the deleted information to the measurement group.
        /// </summary>
        /// <param name="measurementDetailId"></param>
        /// <param name="dataStatus"></param>
        /// <returns></returns>
        public bool UpdateAcousticMeasurementGroupWithDeletedStatus(string measurementDetailId, LocalDataStatus dataStatus)
        {
            try
            {
                // Deletes the archive and the parse folder in the same short-circuit order as
                // DeleteAcousticMeasurementByDetailId. It writes no skip-table entry, and it
                // records the given status on the group instead of deleting the row. Returns false
                // on any failure or exception.
                var path = RetrieveMeasurementPathByDetailId(measurementDetailId);
                if (_fileUtilInstance.DeleteFile(path) && _fileUtilInstance.DeleteFolder(_fileUtilInstance.Combine(_acousticMeasurementParsePath, measurementDetailId), true))
                {
                    return _dataAccessLayer.UpdateAcousticMeasurementGroupWithDeletedStatus(measurementDetailId, dataStatus);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException($"{nameof(UpdateAcousticMeasurementGroupWithDeletedStatus)} : ", ex);
            }
            return false;
        }

        /// <summary>
        /// Method to delete measurements from the database.
        /// </summary>
        /// <param name="pathList"></param>
        /// <param name="isFcCloudEntry"></param>
        /// <returns></returns>
        public bool DeleteMeasurementsBasedOnPathForAcoustic(List<string> pathList, bool isFcCloudEntry)
        {
            // Removes the rows for all given paths in one data access call. No files or folders
            // are touched here.
            return _dataAccessLayer.DeleteMeasurementsBasedOnPathForAcoustic(pathList,isFcCloudEntry);
        }

        /// <summary>
        /// Updates photo note metadata to the database.
        /// </summary>
        /// <param name="photoNote"></param>
        /// <returns></returns>
        public bool UpdatePhotoNoteAndUpdateMeasurementGroup(IPhotoNote photoNote)
        {
            // The flag is set before the write, so it is true whether or not the update succeeds.
            IsDataModified = true;
            return _dataAccessLayer.UpdateAcousticPhotoNoteAndUpdateMeasurementGroup(photoNote);
        }

        /// <summary>
        /// Retrieves the photo note object from the database.
        /// </summary>
        /// <param name="photoNoteId"></param>
        /// <returns></returns>
        public IPhotoNote GetAcousticPhotoNoteById(string photoNoteId)
        {
            // Returns one photo note by its own id.
            return _dataAccessLayer.GetAcousticPhotoNoteById(photoNoteId);
        }

        /// <summary>
        /// Disposes the unused memory created by the service.
        /// </summary>
        public void Dispose()
        {
            // Only the converter is disposed. The file utility and settings manager are not
            // released here.
            _acousticMeasurementJsonToModelConverter.Dispose();
        }

        /// <summary>
        /// Assigns an asset to a measurement.
        /// </summary>
        /// <param name="measurementDetailId"></param>
        /// <param name="assetId"></param>
        /// <param name="assetDescription"></param>
        /// <param name="modifiedDateTime"></param>
        /// <returns></returns>
        public bool AssignAssetToMeasurement(string measurementDetailId, string assetId, string assetDescription, DateTime modifiedDateTime)
        {
            // Stores the asset id, description and modification time for the measurement through
            // the data access layer.
            return _dataAccessLayer.AssignAssetToMeasurement(measurementDetailId, assetId, assetDescription, modifiedDateTime);
        }

        /// <summary>
        /// Un-assign an asset to a measurement.
        /// </summary>
        /// <param name="measurementDetailId"></param>
        /// <param name="modifiedDateTime"></param>
        /// <returns></returns>
        public bool UnAssignAssetToMeasurement(string measurementDetailId, DateTime modifiedDateTime)
        {
            // Clears the asset link and stores the modification time.
            return _dataAccessLayer.UnAssignAssetToMeasurement(measurementDetailId, modifiedDateTime);
        }

        /// <summary>
        /// Retrieve measurement ids of acoustic based on filepaths
        /// </summary>
        /// <param name="detailIds"></param>
        /// <returns></returns>
        public IList<string> RetrieveMeasurementIdsByFilePaths(IList<string> detailIds)
        {
            // Looks up acoustic measurement ids for the given list, which is passed through
            // unchanged.
            return _dataAccessLayer.RetrieveAcousticMeasurementIdsByFilePaths(detailIds);
        }

        /// <summary>
        /// Check whether the is folder contains any acoustic non cloud measurement.
        /// </summary>
        /// <param name="measurementIds"></param>
        /// <returns></returns>
        public bool IsAnyAcousticMeasurementInNonCloud(IEnumerable<string> measurementIds)
        {
            // Returns the data access layer's answer for whether any of the given measurements is
            // not a cloud entry.
            return _dataAccessLayer.IsAnyAcousticMeasurementInNonCloud(measurementIds);
        }
        #endregion
    }
}
