using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using ZenmeRex.Services;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper;
using Catel.IoC;
using Catel.Reflection;
using Catel.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using ThermalImaging.Plugin.Model;
using ThermalImaging.Plugin.ViewModels;
using ZenmeRex.Services.Settings;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.Language;

namespace ThermalImaging.Plugin
{
    /// <summary>
    /// The measurement plugin.
    /// </summary>
    public class ThermalImagePlugin : IMeasurementPlugin
    {
        #region Private Variables
        private ISettingsManager _settingsManager;
        private IApplicationAuthenticationProvider _authProvider;
        private IrImageSourceModel imageSourceModel;
        private bool _isIS3Image = false;
        /// <summary>
        /// Stored as the severity whenever the image has none, so such images count as having no
        /// alert.
        /// </summary>
        const string SEVERITYNONE = "None";
        private BatchIrAnalysisViewModel _batchEditAnalysisVm;
        private VideoPlayerViewModel _videoPlayerVM;
        #endregion
        #region Public
        public ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models.IrImageSourceModel ImageSourceModel
        {
            get
            {
                return imageSourceModel;
            }
        }
        public BatchIrAnalysisViewModel BatchEditAnalysisVm
        {
            get
            {
                return this._batchEditAnalysisVm;
            }
        }
        public VideoPlayerViewModel VideoPlayerVM
        {
            get
            {
                return this._videoPlayerVM;
            }
        }
        public bool IsIS3Image
        {
            get
            {
                return _isIS3Image;
            }
        }

        public bool IsSaveRequested { get; set; } = false;
        #endregion
        /// <summary>
        /// Determines the Temperature Unit
        /// </summary>
        /// <returns></returns>
        private TEMP_UNIT GetTemperatureUnit()
        {
            // The settings manager may not resolve. In that case, and for any unit other than
            // Fahrenheit, Celsius is returned.
            ISettingsManager settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
            TemparatureUnit? settingsTemperatureUnit = settingsManager?.SpecifiedTemparatureUnit;
            TEMP_UNIT temperatureUnit = TEMP_UNIT.TEMP_UNIT_CELSIUS;

            if (settingsManager != null)
            {
                if (settingsTemperatureUnit == TemparatureUnit.Celsius)
                    temperatureUnit = TEMP_UNIT.TEMP_UNIT_CELSIUS;
                else if (settingsTemperatureUnit == TemparatureUnit.Fahrenheit)
                    temperatureUnit = TEMP_UNIT.TEMP_UNIT_FAHRENHEIT;
            }

            return temperatureUnit;
        }

        /// <summary>
        /// Runs once before the first use of the plugin. It starts the image loader, then calls its
        /// non-public plugin preload on the folder that holds the loader's assembly. If that method
        /// does not exist, the preload step is skipped without an error.
        /// </summary>
        static ThermalImagePlugin()
        {
            ImageLoaderEx.LoadImage(null); // Initialize the Extension library.

            Type loaderType = typeof(ImageLoaderEx);
            MethodInfo preloadDLL = loaderType.GetMethod("LoadPluginsFromDir", BindingFlags.Static | BindingFlags.NonPublic);
            if (preloadDLL == null) return;

            string dirPath = System.Reflection.Assembly.GetAssembly(loaderType).GetDirectory();
            DirectoryInfo dir = new DirectoryInfo(dirPath);
            preloadDLL.Invoke(null, new object[] { dir });
        }

        #region IMeasurementPlugin Implementation
        /// <summary>
        /// if the extension(".IS2") can be handled by this plugin.
        /// </summary>
        /// <param name="filename">file to be opened</param>
        /// <returns></returns>
        public bool Supports(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                return false;

            // The check ignores case, so ".is2" and ".Is3" also pass.
            string extension = System.IO.Path.GetExtension(filename).ToUpper();
            return (extension == ".IS2" || extension == ".IS3");
        }

        /// <summary>
        /// if the header holding the meta data of the file supports this plugin
        /// </summary>
        /// <param name="measurementHeader"></param>
        /// <param name="isBatchEdit"></param>
        /// <returns></returns>
        public bool Supports(IMeasurementHeader measurementHeader, bool isBatchEdit = false)
        {
            // Batch edit takes only still IR images. Single edit, batch image export, email and
            // the CUI click also take IR streams.
            if (false == isBatchEdit) //Covers Edit, Batch Image Export, Email, CUI click
                return (measurementHeader.MeasurementType.MeasurementCategory == MeasurementCategory.ThermalImage) || (measurementHeader.MeasurementType.MeasurementCategory == MeasurementCategory.Video);
            else //Covers Batch Edit
                return (measurementHeader.MeasurementType.MeasurementCategory == MeasurementCategory.ThermalImage);
        }

        /// <summary>
        /// if the type of the file supports this plugin
        /// </summary>
        /// <param name="measurementType"></param>
        /// <returns></returns>
        public bool Supports(IMeasurementType measurementType)
        {
            return (measurementType.MeasurementCategory == MeasurementCategory.ThermalImage) || (measurementType.MeasurementCategory == MeasurementCategory.Video);
        }

        /// <summary>
        /// This method returns true only for ".IS2" extension
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool SupportsEdit(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                return false;

            string extension = System.IO.Path.GetExtension(filename).ToUpper();
            // Only .IS2 passes here, but the header and type overloads also allow IR streams, and
            // the type overload also allows video files.
            return (extension == ".IS2");
        }

        /// <summary>
        /// Determines if the plugin supports editing this measurement type. Thermal Image plug returns true for previous version .IS2, and ALL file format images(>= V4.0) i.e, .IS3 also!
        /// </summary>
        /// <param name="measurementHeader"></param>
        /// <returns></returns>
        public bool SupportsEdit(IMeasurementHeader measurementHeader)
        {
            return (measurementHeader.MeasurementType.MeasurementCategory == MeasurementCategory.ThermalImage)
                || (measurementHeader.MeasurementType.MeasurementCategory == MeasurementCategory.Video);
        }

        /// <summary>
        /// Determines if the plugin supports editing this measurement type. Thermal Image plug returns true for previous version .IS2, and ALL file format images(>= V4.0) i.e, .IS3 also!
        /// </summary>
        /// <param name="measurementType"></param>
        /// <returns></returns>
        public bool SupportsEdit(IMeasurementType measurementType)
        {
            return (measurementType.MeasurementCategory == MeasurementCategory.ThermalImage)
                || (measurementType.MeasurementCategory == MeasurementCategory.Video)
                || (measurementType.MeasurementCategory == MeasurementCategory.NonThermalVideo);
        }

        /// <summary>
        /// Determines whether files of this measurement type can be renamed.
        /// </summary>
        /// <param name="measurementType"></param>
        /// <returns></returns>
        public bool SupportsRename(IMeasurementType measurementType)
        {
            return (measurementType.MeasurementCategory == MeasurementCategory.ThermalImage)
                || (measurementType.MeasurementCategory == MeasurementCategory.Video)
                || (measurementType.MeasurementCategory == MeasurementCategory.NonThermalVideo)
                || (measurementType.MeasurementCategory == MeasurementCategory.Spectrum);
        }

        /// <summary>
        /// Determines whether the tab contains emailable files
        /// </summary>
        /// <param name="measurementType"></param>
        /// <returns></returns>
        public bool SupportsEmail(IMeasurementType measurementType)
        {
            return (measurementType.MeasurementCategory == MeasurementCategory.ThermalImage)
                || (measurementType.MeasurementCategory == MeasurementCategory.Spectrum);
        }


        /// <summary>
        /// Opens one measurement in a modal window. Video files go to the player. IR images and
        /// streams go to the analysis window. The wrapper is unloaded and disposed afterwards in
        /// every case, including a wrapper passed in by the caller.
        /// </summary>
        public void EditMeasurement(IMeasurementType measurementType, IMeasurementDetail measurementDetail, IMeasurementBaseData measurementBaseData, Action emailMethod, EditWindowTabSelection editWindowTabSelection = EditWindowTabSelection.TherImgTab, IIsiImageWrapper thermalImageWrapper = null)
        {
            IApplicationMessageService messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
            _authProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();

            float angle = 0;
            if (measurementDetail != null && File.Exists(measurementDetail.MeasFilePath))
            {
                ZenmeRexLogger.Logger.LogDebug("EditSingleMeasurement, SelectedFilePath:" + measurementDetail.MeasFilePath);
                try
                {
                    if (measurementType.MeasurementCategory == MeasurementCategory.NonThermalVideo)
                    {
                        //FFT
                        _videoPlayerVM = new VideoPlayerViewModel(measurementDetail);
                        // ShowDialog blocks until the window closes, so the view model is disposed
                        // only after use.
                        this.GetServiceLocator().ResolveType<IUIVisualizerService>().ShowDialog(_videoPlayerVM);
                        _videoPlayerVM.Dispose();
                    }
                    else
                    {
                        // When no wrapper is given, the shared IsiImageWrapper.Instance is loaded
                        // from the file path.
                        if (thermalImageWrapper == null)
                        {
                            thermalImageWrapper = IsiImageWrapper.Instance;
                            thermalImageWrapper.LoadImage(measurementDetail.MeasFilePath);
                        }

                        var operImage = thermalImageWrapper.IsiImage;

                        if (operImage != null)
                        {
                            var globalTempUnit = GetTemperatureUnit();
                            ZenmeRexLogger.Logger.LogDebug("Global Temperature Unit: " + globalTempUnit.ToString());
                            ZenmeRexLogger.Logger.LogDebug("Application Language: " + _authProvider?.CurrentUser?.LanguageId);

                            // The angle is captured before the window opens, so the window can
                            // tell how the image was turned.
                            float imageAngle = operImage.Angle;
                            if (measurementDetail != null && measurementType.MeasurementCategory == MeasurementCategory.Video)
                            {
                                // This is always true at this point, because the outer check
                                // already rejected a null image.
                                if (operImage != null)
                                {
                                    imageSourceModel = new StreamingImageSourceModel(operImage, measurementDetail, globalTempUnit);
                                    _isIS3Image = true;
                                }
                                else
                                {
                                    //On Ctrl+I - Error popup and return - Not supported to open in IS2
                                    messageService.Show(LanguageLookup.GetString("FILE_NOT_SUPPORTED_TO_EDIT"), LanguageLookup.GetString("STR_ERROR"), MessageButton.OK, MessageImage.Error).Wait();
                                    return;
                                }
                            }
                            else
                            {
                                imageSourceModel = new IsiImageSourceModel(operImage, measurementDetail, globalTempUnit, false);
                                _isIS3Image = false;
                            }

                            IrAnalysisWindowViewModel windowVm = new IrAnalysisWindowViewModel(thermalImageWrapper, measurementDetail, measurementType, imageSourceModel, _isIS3Image, emailMethod, measurementBaseData, editWindowTabSelection, imageAngle, globalTempUnit);
                            // Records the angle in effect when the window opens. The finally block
                            // compares against it to undo a rotation.
                            angle = thermalImageWrapper.IsiImage.Angle;
                            this.GetServiceLocator().ResolveType<IUIVisualizerService>().ShowDialog(windowVm);
                            //capturing the saved state for imageexport vm
                            this.IsSaveRequested = windowVm.IsImageSaveRequested;

                            windowVm.Dispose();
                        }
                        else
                        {
                            messageService.Show(LanguageLookup.GetString("BATCH_LOAD_FAIL"), LanguageLookup.GetString("STR_ERROR"), MessageButton.OK, MessageImage.Error);
                        }
                    }
                }
                finally
                {
                    // If the angle was reset to 0 since the window opened and nothing was saved,
                    // the image is turned back to the recorded angle. This runs before unloading
                    // so that the shared wrapper's image is restored. A null IsiImage skips this
                    // step.
                    if (thermalImageWrapper != null && thermalImageWrapper.IsiImage != null && (angle != thermalImageWrapper.IsiImage.Angle) && (thermalImageWrapper.IsiImage.Angle == 0) && !IsSaveRequested)
                    {
                        thermalImageWrapper.IsiImage.RotateImageTo(angle);
                    }
                    if (thermalImageWrapper != null)
                    {
                        thermalImageWrapper.UnLoadImage();
                        thermalImageWrapper.Dispose();
                    }
                }
            }
            else
            {
                #region Localization SA 1799
                // Shown when the detail is null or the file is missing.
                messageService.Show(LanguageLookup.GetString("UNABLE_TO_EDIT_FILE"), LanguageLookup.GetString("STR_ERROR"), MessageButton.OK, MessageImage.Error).Wait();
                #endregion
            }
        }

        /// <summary>
        /// For thermal imaging, since the original file is a IS2 file, constructed using protobuf and its
        /// just a copy from another location to app private storage. 
        /// </summary>
        /// <param name="filename">source file to import from</param>
        /// <param name="destinationFilename">destination file to import into</param>
        /// <returns>whether file import successful</returns>
        public bool ImportMeasurementFromFile(string filename, string destinationFilename)
        {
            // The file is copied into the application's private storage.
            return Is2Utils.ImportIrbFile(filename, destinationFilename);
        }

        /// <summary>
        /// gets the measurement capture date from the esi file
        /// </summary>
        /// <param name="filename">file to be opened</param>
        /// <param name="iIsiImageWrapper">The IISI image wrapper.</param>
        /// <returns>The Timestamp of file</returns>
        public DateTime GetMeasurementCaptureDateFromFile(string filename, IIsiImageWrapper iIsiImageWrapper)
        {
            var imageInfo = iIsiImageWrapper.ImageInfoWrapper;

            //iOS App does this calcn. in the services layer, where a local offset in obtained, added to the 
            //GMT returned by IRPro and the result stored in DB. We'll continue that convention here as well.
            return imageInfo.ImageTime.ToUniversalTime();
        }

        /// <summary>
        /// returns the meta info tags from the file
        /// </summary>
        /// <param name="filename">file to be opened</param>
        /// <param name="iIsiImageWrapper">The IISI image wrapper.</param>
        /// <returns>The predefined meta info tags from the file</returns>
        public IMeasurementProperties GetMeasurementPropertiesFromFile(string filename, IIsiImageWrapper iIsiImageWrapper)
        {
            // A null filename returns null. The filename is otherwise unused, and all values come
            // from the wrapper.
            if (filename == null)
                return null;

            IMeasurementProperties properties = new ZenmeRex.ModelEntities.Measurements.Default.MeasurementProperties();

            try
            {
                var imageInfo = iIsiImageWrapper.ImageInfoWrapper;
                var markerList = iIsiImageWrapper.MarkersWrapper;

                properties.CaptureDate = imageInfo.ImageTime.ToUniversalTime();

                // Only hot, cold and centre markers are read. Each takes the minimum of its
                // temperature range, always in Celsius whatever the display unit, and a later
                // marker of the same kind overwrites an earlier one.
                foreach (Marker mark in markerList.Markers)
                {
                    if (mark is MarkerHot)
                    {
                        MarkerRadiometric markerOfInterest = mark as MarkerRadiometric;
                        if (markerOfInterest.TempRange != null && markerOfInterest.TempRange.Min != null)
                            properties.HotPoint = markerOfInterest.TempRange.Min.Celsius;
                    }
                    else if (mark is MarkerCold)
                    {
                        MarkerRadiometric markerOfInterest = mark as MarkerRadiometric;
                        if (markerOfInterest.TempRange != null && markerOfInterest.TempRange.Min != null)
                            properties.ColdPoint = markerOfInterest.TempRange.Min.Celsius;
                    }
                    else if (mark is MarkerCenterPoint)
                    {
                        MarkerRadiometric markerOfInterest = mark as MarkerRadiometric;
                        if (markerOfInterest.TempRange != null && markerOfInterest.TempRange.Min != null)
                            properties.CenterPoint = markerOfInterest.TempRange.Min.Celsius;
                    }
                }

                //In the past All image files had severity value stored during creation, later it was optional to the user, 
                //so showing the Alert Icon if severity value is null or "None". Other Functionality Logs these details with Severity as "None", Hence 
                // now showing the NoAlert Icon.
                properties.Severity = string.IsNullOrEmpty(imageInfo.Severity) ? SEVERITYNONE : imageInfo.Severity;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetMeasurementPropertiesFromFile", ex);
                // Logged here and rethrown, so callers still see the failure.
                throw;
            }

            return properties;
        }

        /// <summary>
        /// gets the second file from the first file from the given file
        /// </summary>
        /// <param name="measurementDetail">file to generate preview thumbnail</param>
        /// <param name="generateDetailedPreview">get the preview thumbnail if set to true or set to false to generate a cached copy</param>
        /// <returns>bitmap of the preview image</returns>
        public Bitmap GetMeasurementPreview(IMeasurementDetail measurementDetail, bool generateDetailedPreview)
        {
            //Whether IS2 or IS3 or IS0(from Selmetra Reasoning) - always the radiometric image file only is passed here - Verified across the app arch
            return !string.IsNullOrEmpty(measurementDetail.MeasFilePath) ? Is2Utils.GetIs2Bitmap(measurementDetail.MeasFilePath, generateDetailedPreview, GetTemperatureUnit()) : null;
        }

        /// <summary>
        /// Gets the second file from the first file given the files IIsiImageWrapper parameter
        /// </summary>
        /// <param name="measurementDetail">file to generate preview thumbnail</param>
        /// <param name="generateDetailedPreview">get the preview thumbnail if set to true or set to false to generate a cached copy</param>
        /// <param name="iIsiImageWrapper">The IISI image wrapper.</param>
        /// <returns>
        /// bitmap of the preview image
        /// </returns>
        public Bitmap GetMeasurementPreview(IMeasurementDetail measurementDetail, bool generateDetailedPreview, IIsiImageWrapper iIsiImageWrapper)
        {
            //Whether IS2 or IS3 or IS0(from Selmetra Reasoning) - always the radiometric image file only is passed here - Verified across the app arch
            return Is2Utils.GetIs2BitmapOnImportMeasurement(generateDetailedPreview, GetTemperatureUnit(), iIsiImageWrapper.IsiImage);
        }

        /// <summary>
        /// Edits the measurements.
        /// </summary>
        /// <param name="measurementHeaders">The measurement headers.</param>
        /// <param name="measurementDetails">The measurement details.</param>
        /// <returns></returns>
        public bool EditMeasurements(List<IMeasurementHeader> measurementHeaders, List<IMeasurementDetail> measurementDetails, IList<string> items = null)
        {
            // Opens batch edit for the still IR images among the headers. Each header is matched
            // to the first detail with the same header id, and headers without a detail are
            // skipped. With one or no matching images nothing opens and false is returned.
            IApplicationMessageService messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _authProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            var globalTempUnit = GetTemperatureUnit();
            ZenmeRexLogger.Logger.LogDebug("Global Temperature Unit: " + globalTempUnit.ToString());
            ZenmeRexLogger.Logger.LogDebug("Application Language: " + _authProvider?.CurrentUser?.LanguageId);
            bool isEdited = false;

            try
            {
                IList<IMeasurementDetail> measurementDetailsToEdit = new List<IMeasurementDetail>();

                foreach (var item in measurementHeaders)
                {
                    if (Supports(item, true))
                    {
                        var detail = measurementDetails.FirstOrDefault(x => x.MeasHeaderId == item.MeasHeaderId);
                        if (detail != null)
                        {
                            measurementDetailsToEdit.Add(detail);
                        }
                    }
                }

                if (measurementDetailsToEdit.Count > 1)
                {
                    IList<string> measHeaderIdList = new List<string>();
                    foreach (var item in measurementDetailsToEdit)
                    {
                        // The list passed on holds detail ids, not header ids.
                        measHeaderIdList.Add(item.MeasDetailId);
                    };

                    _batchEditAnalysisVm = new BatchIrAnalysisViewModel(measurementDetailsToEdit, measHeaderIdList);
                    if (_batchEditAnalysisVm.BatchEditAllowed)
                    {
                        this.GetServiceLocator().ResolveType<IUIVisualizerService>().ShowDialog(_batchEditAnalysisVm);
                        // True only when the batch window saved changes.
                        isEdited = _batchEditAnalysisVm.HasSavedChanges;
                    }
                    else
                    {
                        #region Localization SA 1799
                        messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
                        messageService.Show(LanguageLookup.GetString("BATCH_EDIT_NOT_ALLOWED"), LanguageLookup.GetString("STR_ERROR"), MessageButton.OK, MessageImage.Error);
                        #endregion
                    }
                }
            }
            catch (OutOfMemoryException ex)
            {
                throw ex;
            }
            finally
            {
                // Batch edit loads many large images, so memory is collected after the dialog in
                // every case. Collecting twice frees objects whose finalizers ran in between.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            return isEdited;
        }

        /// <summary>
        /// Supports batch editing or not
        /// </summary>
        /// <param name="measurementHeaders"></param>
        /// <returns></returns>
        public bool SupportsMultipleEdit(List<IMeasurementHeader> measurementHeaders)
        {
            // Multiple edit needs at least two headers, all of them still IR images. A single IR
            // stream disables it.
            var unsupporttedFilesForMultipleEdit = measurementHeaders.Count(x => x.MeasurementType.MeasurementCategory != MeasurementCategory.ThermalImage);
            var supporttedFilesForMultipleEdit = measurementHeaders.Count(x => x.MeasurementType.MeasurementCategory == MeasurementCategory.ThermalImage);

            if (unsupporttedFilesForMultipleEdit == 0 && supporttedFilesForMultipleEdit > 1)
                return true;

            return false;
        }

        /// <summary>
        /// Support multiple edit by FileList
        /// </summary>
        /// <param name="fileList"></param>
        /// <returns></returns>
        public bool SupportsMultipleEdit(List<string> fileList)
        {
            // Only .IS2 files count, so a list of .IS3 files never allows multiple edit.
            var supported = fileList.Count(x => SupportsEdit(x));

            if (supported > 1)
                return true;

            return false;
        }

        /// <summary>
        /// Support multiple export or not
        /// </summary>
        /// <param name="measurementHeaders"></param>
        /// <returns></returns>
        public bool SupportsMultipleExport(List<IMeasurementHeader> measurementHeaders)
        {
            // Unlike edit, a single IR image is enough for export, but any non-IR header disables
            // it.
            var unsupporttedFilesForMultipleExport = measurementHeaders.Count(x => x.MeasurementType.MeasurementCategory != MeasurementCategory.ThermalImage);
            var supporttedFilesForMultipleExport = measurementHeaders.Count(x => x.MeasurementType.MeasurementCategory == MeasurementCategory.ThermalImage);

            if (unsupporttedFilesForMultipleExport == 0 && supporttedFilesForMultipleExport > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Supports export or not
        /// </summary>
        /// <param name="measurementType"></param>
        /// <returns></returns>
        public bool SupportsExport(IMeasurementType measurementType)
        {
            return (measurementType.MeasurementCategory == MeasurementCategory.ThermalImage)
                || (measurementType.MeasurementCategory == MeasurementCategory.Video)
                || (measurementType.MeasurementCategory == MeasurementCategory.Spectrum);
        }
        #endregion
    }
}
