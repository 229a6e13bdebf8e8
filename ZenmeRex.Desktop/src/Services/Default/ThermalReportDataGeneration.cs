/*
 * Fills the view models of a thermal report page with data for each measurement shown on it. A
 * static call copies the user's option flags into a shared options object and sets shared flags
 * saying whether image info and marker info are wanted. A per-instance variant computes separate
 * update flags, which are also gated by ShowImageInfo and ShowMarkerInfo. Page view models live in
 * a dictionary keyed by section name plus a 1-based slot number, such as "IR Image2"; each Prepare
 * method looks up its key, asks the report generation service for data about the measurement it
 * was initialised with, and then fills or removes that entry. PrepareData handles one measurement
 * and clears the service afterwards, while the update path splits an underscore-joined id string
 * and fills several slots in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Catel.IoC;
using ZenmeRex.Desktop.Services.Base;
using ZenmeRex.Desktop.Services.Base.Interface;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Desktop.ViewModels.Report_Generation.Default;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.Logger;

namespace ZenmeRex.Desktop.Services.Default
{
    /// <summary>
    /// Builds on its base class, which supplies MeasurementOptions, the view model dictionary, the
    /// measurement id list, the measurement service and the notes, titles and cleanup helpers used
    /// below.
    /// </summary>
    public class ThermalReportDataGeneration : ImageMeasurementReportDataGenerationService, IThermalReportDataGeneration
    {
        #region Members
        /// <summary>
        /// Static, so every instance shares them; only UpdateMeasurementOptions writes them, and
        /// only the PrepareData path reads them.
        /// </summary>
        private static bool 
            _isImageInfoRequired = default, 
            _isMarkerInfoRequired = default;

        /// <summary>
        /// One static options object shared by all instances and written by both option-update
        /// methods; it is what gets passed to the service when marker and image info rows are
        /// built, so an edit made through one instance changes what every other instance sends.
        /// </summary>
        private static AdvanceReportMeasurementOptions _reportMeasurementOptions = new AdvanceReportMeasurementOptions();
        /// <summary>
        /// Set once in the constructor; every Prepare method reads from it after
        /// InitializeDataPreparation has been called for the current measurement.
        /// </summary>
        private readonly IReportGenerationService _reportGenerationService;
        /// <summary>
        /// Height of one image info row; with the header height below it gives the total height of
        /// the image info section.
        /// </summary>
        private const double _defaultImageInfoItemsHeight = 20;
        private const double _defaultImageInfoHeaderHeight = 35;
        /// <summary>
        /// Per-instance flags for the edit path, recomputed from scratch on each call to
        /// UpdateMeasurementOptionsOnMeasurementsEdit.
        /// </summary>
        private bool _isImageInfoRequiredForUpdate = default;
        private bool _isMarkerInfoRequiredForUpdate = default;        
        /// <summary>
        /// Id string from the previous update call, kept so a change of selection can be detected.
        /// </summary>
        private string _lastSelectedMeasurement;
        #endregion

        #region Constructor

        /// <summary>
        /// Thermal Report Data Generation
        /// </summary>
        public ThermalReportDataGeneration()
        {
            // Resolved from Catel's default ServiceLocator at construction time, so
            // IReportGenerationService has to be registered before an instance is created.
            _reportGenerationService = ServiceLocator.Default.ResolveType<IReportGenerationService>();
        }

        #endregion

        /// <summary>
        /// Update Measurement Options
        /// </summary>
        /// <param name="thermalReportMeasurementOptionsViewModel"></param>
        public static void UpdateMeasurementOptions(ThermalReportMeasurementOptionsViewModel thermalReportMeasurementOptionsViewModel)
        {
            // A static method can only assign a static member, so this view model becomes the
            // options every instance sees, including the edit path.
            MeasurementOptions = thermalReportMeasurementOptionsViewModel;
            // If any image detail field is on, image info is needed; ShowImageInfo is not
            // consulted here, unlike the edit variant. This method only ever sets the flag to true
            // and does not clear it when every field is off.
            if (MeasurementOptions.BackgroundTemperature || MeasurementOptions.Emissivity || MeasurementOptions.Transmission || MeasurementOptions.AverageTemperature || MeasurementOptions.CalibrationRange || MeasurementOptions.ImageRange || MeasurementOptions.CameraModel || MeasurementOptions.IRSensorSize || MeasurementOptions.CameraSerialNumber || MeasurementOptions.DSPVersion || MeasurementOptions.OCAVersion || MeasurementOptions.CameraManufacturer || MeasurementOptions.LensDescription || MeasurementOptions.LensSerialnumber || MeasurementOptions.ImageTime || MeasurementOptions.FileLocation || MeasurementOptions.FileResolution || MeasurementOptions.GPSInformation || MeasurementOptions.AirTemperatureAdjustment || MeasurementOptions.Humidityadjustment || MeasurementOptions.CompassInformation || MeasurementOptions.Severity)
            {
                _isImageInfoRequired = true;
            }

            // ShowMarkerInfo on its own is enough here, whereas the edit path needs ShowMarkerInfo
            // plus at least one statistic field.
            if (MeasurementOptions.ShowMarkerInfo || MeasurementOptions.Maximum || MeasurementOptions.Minimum ||
                MeasurementOptions.Average || MeasurementOptions.Emmisivity1 || MeasurementOptions.Background ||
                MeasurementOptions.StadDeviation || MeasurementOptions.DeltaT)
            {
                _isMarkerInfoRequired = true;
            }

            // Copies each flag into the shared options object the service reads. Note that
            // BackgroundTemperature goes to ImageInfoBackgroundTemperature, while Background is a
            // separate marker statistic copied further down.
            _reportMeasurementOptions.ImageInfoBackgroundTemperature = MeasurementOptions.BackgroundTemperature;
            _reportMeasurementOptions.Emissivity = MeasurementOptions.Emissivity;
            _reportMeasurementOptions.Transmission = MeasurementOptions.Transmission;
            _reportMeasurementOptions.AverageTemperature = MeasurementOptions.AverageTemperature;
            _reportMeasurementOptions.CalibrationRange = MeasurementOptions.CalibrationRange;
            _reportMeasurementOptions.ImageRange = MeasurementOptions.ImageRange;
            _reportMeasurementOptions.CameraModel = MeasurementOptions.CameraModel;
            _reportMeasurementOptions.IRSensorSize = MeasurementOptions.IRSensorSize;
            _reportMeasurementOptions.CameraSerialNumber = MeasurementOptions.CameraSerialNumber;
            _reportMeasurementOptions.DSPVersion = MeasurementOptions.DSPVersion;
            _reportMeasurementOptions.OCAVersion = MeasurementOptions.OCAVersion;
            _reportMeasurementOptions.CameraManufacturer = MeasurementOptions.CameraManufacturer;
            _reportMeasurementOptions.LensDescription = MeasurementOptions.LensDescription;
            _reportMeasurementOptions.LensSerialnumber = MeasurementOptions.LensSerialnumber;
            _reportMeasurementOptions.ImageTime = MeasurementOptions.ImageTime;
            _reportMeasurementOptions.FileLocation = MeasurementOptions.FileLocation;
            _reportMeasurementOptions.FileResolution = MeasurementOptions.FileResolution;
            _reportMeasurementOptions.GPSInformation = MeasurementOptions.GPSInformation;
            _reportMeasurementOptions.AirTemperatureAdjustment = MeasurementOptions.AirTemperatureAdjustment;
            _reportMeasurementOptions.Humidityadjustment = MeasurementOptions.Humidityadjustment;
            _reportMeasurementOptions.CompassInformation = MeasurementOptions.CompassInformation;
            _reportMeasurementOptions.Severity = MeasurementOptions.Severity;
            _reportMeasurementOptions.Maximum = MeasurementOptions.Maximum;
            _reportMeasurementOptions.Minimum = MeasurementOptions.Minimum;
            _reportMeasurementOptions.Average = MeasurementOptions.Average;
            _reportMeasurementOptions.Emmisivity1 = MeasurementOptions.Emmisivity1;
            _reportMeasurementOptions.Background = MeasurementOptions.Background;
            _reportMeasurementOptions.StadDeviation = MeasurementOptions.StadDeviation;
            _reportMeasurementOptions.DeltaT = MeasurementOptions.DeltaT;
            // HasAnnotations is copied only here; the edit variant leaves it as it was.
            _reportMeasurementOptions.HasAnnotations = MeasurementOptions.HasAnnotations;
        }

        /// <summary>
        /// Update Measurement Options On Measurements Edit
        /// </summary>
        private void UpdateMeasurementOptionsOnMeasurementsEdit()
        {
            // Both flags are reset first so that a value left true by an earlier call cannot
            // survive when the matching show switch is now off or no field is selected.
            _isImageInfoRequiredForUpdate = false;
            _isMarkerInfoRequiredForUpdate = false;            
            if (!MeasurementOptions.ShowImageInfo)
            {
                _isImageInfoRequiredForUpdate = false;
            }
            else if (MeasurementOptions.BackgroundTemperature || MeasurementOptions.Emissivity || MeasurementOptions.Transmission || MeasurementOptions.AverageTemperature || MeasurementOptions.CalibrationRange || MeasurementOptions.ImageRange || MeasurementOptions.CameraModel || MeasurementOptions.IRSensorSize || MeasurementOptions.CameraSerialNumber || MeasurementOptions.DSPVersion || MeasurementOptions.OCAVersion || MeasurementOptions.CameraManufacturer || MeasurementOptions.LensDescription || MeasurementOptions.LensSerialnumber || MeasurementOptions.ImageTime || MeasurementOptions.FileLocation || MeasurementOptions.FileResolution || MeasurementOptions.GPSInformation || MeasurementOptions.AirTemperatureAdjustment || MeasurementOptions.Humidityadjustment || MeasurementOptions.CompassInformation || MeasurementOptions.Severity)
            {
                // For example, ShowImageInfo on with only Emissivity on gives true, while
                // ShowImageInfo off with every field on gives false.
                _isImageInfoRequiredForUpdate = true;
            }

            // Same pattern for markers: the ShowMarkerInfo switch must be on and at least one
            // statistic must be selected.
            if (!MeasurementOptions.ShowMarkerInfo)
            {
                _isMarkerInfoRequiredForUpdate = false;
            }
            else if (MeasurementOptions.Maximum || MeasurementOptions.Minimum ||
                MeasurementOptions.Average || MeasurementOptions.Emmisivity1 || MeasurementOptions.Background ||
                MeasurementOptions.StadDeviation || MeasurementOptions.DeltaT)
            {
                _isMarkerInfoRequiredForUpdate = true;
            }

            // Copies the same fields as UpdateMeasurementOptions, except HasAnnotations, so the
            // service builds rows from the edited selections.
            _reportMeasurementOptions.ImageInfoBackgroundTemperature = MeasurementOptions.BackgroundTemperature;
            _reportMeasurementOptions.Emissivity = MeasurementOptions.Emissivity;
            _reportMeasurementOptions.Transmission = MeasurementOptions.Transmission;
            _reportMeasurementOptions.AverageTemperature = MeasurementOptions.AverageTemperature;
            _reportMeasurementOptions.CalibrationRange = MeasurementOptions.CalibrationRange;
            _reportMeasurementOptions.ImageRange = MeasurementOptions.ImageRange;
            _reportMeasurementOptions.CameraModel = MeasurementOptions.CameraModel;
            _reportMeasurementOptions.IRSensorSize = MeasurementOptions.IRSensorSize;
            _reportMeasurementOptions.CameraSerialNumber = MeasurementOptions.CameraSerialNumber;
            _reportMeasurementOptions.DSPVersion = MeasurementOptions.DSPVersion;
            _reportMeasurementOptions.OCAVersion = MeasurementOptions.OCAVersion;
            _reportMeasurementOptions.CameraManufacturer = MeasurementOptions.CameraManufacturer;
            _reportMeasurementOptions.LensDescription = MeasurementOptions.LensDescription;
            _reportMeasurementOptions.LensSerialnumber = MeasurementOptions.LensSerialnumber;
            _reportMeasurementOptions.ImageTime = MeasurementOptions.ImageTime;
            _reportMeasurementOptions.FileLocation = MeasurementOptions.FileLocation;
            _reportMeasurementOptions.FileResolution = MeasurementOptions.FileResolution;
            _reportMeasurementOptions.GPSInformation = MeasurementOptions.GPSInformation;
            _reportMeasurementOptions.AirTemperatureAdjustment = MeasurementOptions.AirTemperatureAdjustment;
            _reportMeasurementOptions.Humidityadjustment = MeasurementOptions.Humidityadjustment;
            _reportMeasurementOptions.CompassInformation = MeasurementOptions.CompassInformation;
            _reportMeasurementOptions.Severity = MeasurementOptions.Severity;
            _reportMeasurementOptions.Maximum = MeasurementOptions.Maximum;
            _reportMeasurementOptions.Minimum = MeasurementOptions.Minimum;
            _reportMeasurementOptions.Average = MeasurementOptions.Average;
            _reportMeasurementOptions.Emmisivity1 = MeasurementOptions.Emmisivity1;
            _reportMeasurementOptions.Background = MeasurementOptions.Background;
            _reportMeasurementOptions.StadDeviation = MeasurementOptions.StadDeviation;
            _reportMeasurementOptions.DeltaT = MeasurementOptions.DeltaT;
        }

        #region Basal Methods

        /// <summary>
        /// Update Current Page Data based on Measurement Options
        /// </summary>
        /// <param name="measurementId"></param>
        /// <param name="measurementsData"></param>
        public override void UpdateCurrentPageDataBasedonMeasurementOptions(string measurementId, Dictionary<string, ReportTemplateUtilizationViewModelBase> measurementsData)
        {
            // Service state is cleared only when a different id string arrives; editing the same
            // measurement again keeps it. On the first call the stored id is empty, so nothing is
            // cleared.
            if (!string.IsNullOrEmpty(_lastSelectedMeasurement) && !_lastSelectedMeasurement.Equals(measurementId))
            {
                _reportGenerationService.CleanupData();
            }
            // Recorded before any work is done, so the next call compares against this id even if
            // loading fails.
            _lastSelectedMeasurement = measurementId;
            // Options have to be recomputed before UpdateMeasurementData, because the ForUpdate
            // Prepare methods read the flags and the shared options set here.
            UpdateMeasurementOptionsOnMeasurementsEdit();
            // The id string joins several detail ids with underscores; for example "a_b_c" gives
            // three ids that fill page slots 1, 2 and 3.
            var splitOutIds = measurementId.Split('_');
            _measurementDetailIds = splitOutIds.ToList();
            // The dictionary is stored by reference, so keys the Prepare methods remove also
            // disappear from the caller's dictionary.
            _thermalReportMeasurementViewModelData = measurementsData;
            UpdateMeasurementData();
        }

        /// <summary>
        /// Update Measurement Data
        /// </summary>
        private void UpdateMeasurementData()
        {
            // 1-based slot counter that matches the numeric suffix of the dictionary keys.
            var i = 1;
            foreach (var measurementDetailId in _measurementDetailIds)
            {
                // The lookup runs outside the try block, so an exception thrown here is not caught
                // by the handler below.
                var measurementDetail = _measurementService.GetMeasurementDetailById(measurementDetailId);
                try
                {
                    // This has to run first: every following Prepare call reads the measurement
                    // the service was initialised with. Unlike PrepareData, the service is not
                    // cleared after each measurement.
                    _reportGenerationService.InitializeDataPreparation(measurementDetail, null);
                    // The ForUpdate variants replace existing collections instead of appending to
                    // them, so applying an edit again does not duplicate rows.
                    PrepareMarkerInfoDataForUpdate(i);
                    PrepareIrImage(i);
                    PrepareMeasurementNotes(measurementDetailId, i);
                    PrepareMeasurementTitles(measurementDetail.OriginalFileName, i);
                    PreparePhotoNotes(i);
                    PrepareVisualReferenceImage(i);
                    PrepareImageInfoDataForUpdate(i);
                    PrepareBuilDiagnosticInfo(i);
                    PrepareElectroMechanicalInfo(i);
                    PrepareAnnotationData(i);
                    // Advances to the next page slot once this measurement has been prepared.
                    i++;
                }
                catch (Exception e)
                {
                    // measurementDetail can be null at this point, which is why the file name is
                    // read with ?.
                    ZenmeRexLogger.Logger.LogException("Issue with loading the measurement " + measurementDetail?.OriginalFileName, e);
                    // The failed slot is cleaned up, and i is still advanced so the next
                    // measurement keeps its own slot number and its keys stay aligned.
                    CleanUpData(i);
                    i++;
                }
            }
            
            // When the ids do not fill the page, this handles the first unused slot. For example,
            // two ids leave i at 3; with MeasurementsPerPage 4 the call gets 3, and on a full page
            // i exceeds the limit so nothing is called.
            if (i <= MeasurementsPerPage)
            {
                DeleteMeasurementPlaceHolderWithNoData(i);
            }
        }

        /// <summary>
        /// Cleanup Data
        /// </summary>
        protected override void OnDispose()
        {
            // A null or empty dictionary skips straight to the service cleanup below.
            if (_thermalReportMeasurementViewModelData != null && _thermalReportMeasurementViewModelData.Any())
            {
                foreach (var key in _thermalReportMeasurementViewModelData.Keys)
                {
                    // Branch order matters. "Photo Notes Image" also contains "Notes", so the
                    // image test must come first; otherwise the as cast to ReportNotesViewModel
                    // would give null and Dispose would throw. Keys that match none of the tests,
                    // such as "Basic Building Diagnostic1", are left alone.
                    if ((key.Contains("IR Image") || key.Contains("Visible Light Image") || key.Contains("Photo Notes Image")))
                    {
                        (_thermalReportMeasurementViewModelData[key] as ReportMeasurementImageViewModel).Dispose();
                    }
                    else if (key.Contains("ImageInfo"))
                    {
                        (_thermalReportMeasurementViewModelData[key] as ReportInfoViewModel).Dispose();
                    }
                    else if (key.Contains("MarkerInfo"))
                    {
                        (_thermalReportMeasurementViewModelData[key] as ReportMarkerInfoViewModel).Dispose();
                    }
                    else if (key.Contains("Notes"))
                    {
                        (_thermalReportMeasurementViewModelData[key] as ReportNotesViewModel).Dispose();
                    }
                    else if (key.Contains("Annotations"))
                    {
                        (_thermalReportMeasurementViewModelData[key] as ReportAnnotationsViewModel).Dispose();
                    }
                }
            }

            //Clean up memory if there is anything
            _reportGenerationService?.CleanupData();
        }

        /// <summary>
        /// Prepare Data
        /// </summary>
        /// <param name="i"></param>
        protected override void PrepareData(int i)
        {
            // Uses the single _measurementDetail already set on the instance. The non-update
            // marker and image info methods append to the existing collections and are gated by
            // the static flags.
            _reportGenerationService.InitializeDataPreparation(_measurementDetail, null);
            PrepareMarkerInfoData(i);
            PrepareIrImage(i);
            PrepareMeasurementNotes(_measurementDetail.MeasDetailId, i);
            PrepareMeasurementTitles(_measurementDetail.OriginalFileName, i);
            PreparePhotoNotes(i);
            PrepareVisualReferenceImage(i);
            PrepareImageInfoData(i);
            PrepareBuilDiagnosticInfo(i);
            PrepareElectroMechanicalInfo(i);
            PrepareAnnotationData(i);
            // Releases the service's per-measurement state right away, so the next PrepareData
            // call starts from a fresh InitializeDataPreparation.
            _reportGenerationService.CleanupData();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Prepare Marker Info Data For Update
        /// </summary>
        /// <param name="i"></param>
        private void PrepareMarkerInfoDataForUpdate(int i)
        {
            // Gated by the edit-path flag, so turning ShowMarkerInfo off leaves the slot's current
            // rows untouched.
            if (_isMarkerInfoRequiredForUpdate)
            {
                if (_thermalReportMeasurementViewModelData.TryGetValue("MarkerInfo" + i, out var reportTemplateUtilizationViewModelBase))
                {
                    var markerInfoReportViewModel = reportTemplateUtilizationViewModelBase as ReportMarkerInfoViewModel;
                    // The result is enumerated twice, once by Count() and once by foreach.
                    var markerInfoDataModels = _reportGenerationService.PrepareMarkerInfoData(_reportMeasurementOptions);
                    if (markerInfoDataModels.Count() > 0)
                    {
                        // A new collection replaces the old rows instead of adding to them.
                        markerInfoReportViewModel.MarkerInfoViewModels = new ObservableCollection<MarkerInfoDisplay>();

                        foreach (var markerInfoDataModel in markerInfoDataModels)
                        {
                            markerInfoReportViewModel.MarkerInfoViewModels.Add(new MarkerInfoDisplay(markerInfoDataModel));
                        }
                    }
                    else
                    {
                        // With no rows, the slot's key is removed so the page carries no empty
                        // marker table.
                        _thermalReportMeasurementViewModelData.Remove("MarkerInfo" + i);
                    }
                }
            }
        }

        /// <summary>
        /// Prepare Image Info Data For Update
        /// </summary>
        /// <param name="i"></param>
        private void PrepareImageInfoDataForUpdate(int i)
        {
            // Gated by the edit-path flag, which needs ShowImageInfo plus at least one selected
            // field.
            if (_isImageInfoRequiredForUpdate)
            {
                if (_thermalReportMeasurementViewModelData.TryGetValue("ImageInfo" + i, out var reportTemplateUtilizationViewModelBase))
                {
                    var imageInfoReportViewModel = reportTemplateUtilizationViewModelBase as ReportInfoViewModel;
                    var imageInfoModels = _reportGenerationService.PrepareImageInfoData(_reportMeasurementOptions);
                    if (imageInfoModels.Count() > 0)
                    {
                        // Replaced, not appended to, so re-running an edit rebuilds the list from
                        // scratch.
                        imageInfoReportViewModel.ImageInfoViewModels = new ObservableCollection<KeyValueViewModel>();
                        foreach (var keyValueModel in imageInfoModels)
                        {
                            imageInfoReportViewModel.ImageInfoViewModels.Add(new KeyValueViewModel(keyValueModel));
                        }

                        // The section grows with its rows: for example, 4 rows give 4 × 20 + 35 =
                        // 115.
                        imageInfoReportViewModel.Height = (imageInfoReportViewModel.ImageInfoViewModels.Count * _defaultImageInfoItemsHeight) + _defaultImageInfoHeaderHeight;
                    }
                    else
                    {
                        // With no rows, the image info slot is dropped from the dictionary.
                        _thermalReportMeasurementViewModelData.Remove("ImageInfo" + i);
                    }
                }
            }
        }

        /// <summary>
        /// Prepare Basic Building Diagnostic Info
        /// </summary>
        /// <param name="i"></param>
        private void PrepareBuilDiagnosticInfo(int i)
        {
            // Camera info is attached only when the template has a building diagnostic slot for
            // this index; otherwise nothing happens.
            if (_thermalReportMeasurementViewModelData.TryGetValue("Basic Building Diagnostic" + i, out var reportTemplateUtilizationViewModelBase))
            {
                (reportTemplateUtilizationViewModelBase as ReportBasicBuildingDiagnosticViewModel).AdvanceReportCameraInfo = _reportGenerationService.PrepareCameraInfo();
            }
        }
        /// <summary>
        /// Prepare ElectroMechanical Info
        /// </summary>
        /// <param name="i"></param>
        private void PrepareElectroMechanicalInfo(int i)
        {
            // Same as the building diagnostic case, but for the electromechanical slot.
            if (_thermalReportMeasurementViewModelData.TryGetValue("Basic Electromechanical" + i, out var reportTemplateUtilizationViewModelBase))
            {
                (reportTemplateUtilizationViewModelBase as ReportBasicElectromechanicalViewModel).AdvanceReportCameraInfo = _reportGenerationService.PrepareCameraInfo();
            }
        }
        /// <summary>
        /// Prepare Marker Info Data
        /// </summary>
        /// <param name="i"></param>
        private void PrepareMarkerInfoData(int i)
        {
            // Reads the static flag set by UpdateMeasurementOptions, not the per-instance update
            // flag.
            if (_isMarkerInfoRequired)
            {
                if (_thermalReportMeasurementViewModelData.TryGetValue("MarkerInfo" + i, out var reportTemplateUtilizationViewModelBase))
                {
                    var markerInfoReportViewModel = reportTemplateUtilizationViewModelBase as ReportMarkerInfoViewModel;
                    foreach (var markerInfoDataModel in _reportGenerationService.PrepareMarkerInfoData(_reportMeasurementOptions))
                    {
                        // Appends to the collection already on the view model, which must be
                        // non-null; an empty result leaves the slot in place.
                        markerInfoReportViewModel.MarkerInfoViewModels.Add(new MarkerInfoDisplay(markerInfoDataModel));
                    }
                }
            }
        }

        /// <summary>
        /// Prepare IR Image
        /// </summary>
        /// <param name="i"></param>
        private void PrepareIrImage(int i)
        {
            if (_thermalReportMeasurementViewModelData.TryGetValue("IR Image" + i, out var reportTemplateUtilizationViewModelBase))
            {
                // The flag is passed to the service to choose the preview, and the same flag is
                // stored on the view model so the display matches.
                var source = _reportGenerationService.RetrieveMeasurementDetailPreview(MeasurementOptions.ShowPaletteAndTemperatureScale);
                if (source != null)
                {
                    (reportTemplateUtilizationViewModelBase as ReportMeasurementImageViewModel).Source = source;
                    (reportTemplateUtilizationViewModelBase as ReportMeasurementImageViewModel).ShowPaletteAndTemperatureScale = MeasurementOptions.ShowPaletteAndTemperatureScale;
                }
                else
                {
                    // With no preview, the IR image slot is removed instead of being shown empty.
                    _thermalReportMeasurementViewModelData.Remove("IR Image" + i);
                }
            }
        }

        /// <summary>
        /// Prepare Visual Reference Image
        /// </summary>
        /// <param name="i"></param>
        private void PrepareVisualReferenceImage(int i)
        {
            // When visible light images are off, the slot is left as it is rather than removed.
            if (!MeasurementOptions.ShowVisibleLightReferenceImages)
            {
                return;
            }
            
            if (_thermalReportMeasurementViewModelData.TryGetValue("Visible Light Image" + i, out var reportTemplateUtilizationViewModelBase))
            {
                // The ?. means a null result from the service also leads to the removal below.
                var visualReferenceImage = _reportGenerationService.PrepareVisualReferenceImage()?.MainImage;
                if (visualReferenceImage != null)
                {
                    (reportTemplateUtilizationViewModelBase as ReportMeasurementImageViewModel).Source = visualReferenceImage;
                }
                else
                {
                    _thermalReportMeasurementViewModelData.Remove("Visible Light Image" + i);
                }
            }
        }


        /// <summary>
        /// Prepare Photo Notes
        /// </summary>
        /// <param name="i"></param>
        private void PreparePhotoNotes(int i)
        {
            // Gated by HasPhotoNotes; when it is off the slot is not touched.
            if (!MeasurementOptions.HasPhotoNotes)
            {
                return;
            }
            
            if (_thermalReportMeasurementViewModelData.TryGetValue("Photo Notes Image" + i, out var reportTemplateUtilizationViewModelBase))
            {
                var photoNotes = _reportGenerationService.PreparePhotoNotes();
                // Only the first photo note's bitmap is shown, even when there are more.
                if (photoNotes.Count > 0)
                {
                    (reportTemplateUtilizationViewModelBase as ReportMeasurementImageViewModel).Source = photoNotes[0].ImageBitMap;
                }
                else
                {
                    _thermalReportMeasurementViewModelData.Remove("Photo Notes Image" + i);
                }
            }
        }

        /// <summary>
        /// Prepare Image Info Data
        /// </summary>
        /// <param name="i"></param>
        private void PrepareImageInfoData(int i)
        {
            // Uses the static flag from UpdateMeasurementOptions, so ShowImageInfo plays no part
            // on this path.
            if (_isImageInfoRequired)
            {
                if (_thermalReportMeasurementViewModelData.TryGetValue("ImageInfo" + i, out var reportTemplateUtilizationViewModelBase))
                {
                    var imageInfoReportViewModel = reportTemplateUtilizationViewModelBase as ReportInfoViewModel;
                    foreach (var keyValueModel in _reportGenerationService.PrepareImageInfoData(_reportMeasurementOptions))
                    {
                        // Appends to the existing collection; unlike the update variant, no height
                        // is recalculated here.
                        imageInfoReportViewModel.ImageInfoViewModels.Add(new KeyValueViewModel(keyValueModel));
                    }
                }
            }
        }
        /// <summary>
        /// Prepare Annotation Data
        /// </summary>
        private void PrepareAnnotationData(int i)
        {
            // Gated by HasAnnotations, which only UpdateMeasurementOptions copies into the shared
            // options.
            if (MeasurementOptions.HasAnnotations)
            {
                if (_thermalReportMeasurementViewModelData.TryGetValue("Annotations" + i, out var reportTemplateUtilizationViewModelBase))
                {
                    // Works on the collection already on the view model, so it must be non-null
                    // before this runs.
                    var annotationViewModels = (reportTemplateUtilizationViewModelBase as ReportAnnotationsViewModel).ReportAnnotationViewModels;
                    var annotationDataModels = _reportGenerationService.PrepareAnnotationsData();
                    
                    foreach (var annotationDataModel in annotationDataModels)
                    {
                        // Each data model becomes one category and value pair in the annotations
                        // section.
                        annotationViewModels.Add(new ReportAnnotationViewModel(annotationDataModel.CategoryValue, annotationDataModel.AnnotationValue));
                    }
                }
            }
        }

        #endregion
    }
}
