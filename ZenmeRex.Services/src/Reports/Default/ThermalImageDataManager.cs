/*
 * Wraps one thermal image file for report generation. It loads the image, or takes one already
 * loaded, and builds an IsiImageSourceModel with its markers. From these it serves report pieces:
 * a visible-light photo note, camera details, key/value image info filtered by report options,
 * per-marker statistics, a bitmap preview and checked annotations. The getters read the _isiImage
 * and _imageSourceModel fields set by the constructors, and RetrievePhotoNotes caches its list in
 * _photoNotes for GetRefImgInfo to reuse. Dispose unloads the image through ImageLoader and clears
 * these fields, so the getters then see null state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;

using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using ZenmeRex.Utils;
using Marker = ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker;

namespace ZenmeRex.Services.Reports.Default
{
    /// <summary>
    /// manager for image 
    /// </summary>
    public class ThermalImageDataManager : IThermalImageDataManager, IDisposable
    {
        /// <summary>
        /// No data constant
        /// </summary>
        private const string NO_DATA = "";

        #region Fields

        /// <summary>
        /// Loaded isi image object
        /// </summary>
        private IsiImage _isiImage;

        /// <summary>
        /// File path 
        /// </summary>
        string _filePath;

        /// <summary>
        /// Measurement detail list
        /// </summary>
        IMeasurementDetail _measurementDtl;

        /// <summary>
        /// Image source model
        /// </summary>
        IrImageSourceModel _imageSourceModel;

        /// <summary>
        /// Temperature unit
        /// </summary>
        Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT _tempUnit;

        /// <summary>
        /// Temperature unit
        /// </summary>
        Selmetra.Thermography.IRAccess.TemperatureUnit _temperatureUnit;

        /// <summary>
        /// Loaded Photo notes (for QR converter)
        /// </summary>
        IList<BitmapImageProcess> _photoNotes;

        /// <summary>
        /// IsDisposed property
        /// </summary>
        bool IsDisposed = false;

        #endregion

        /// <summary>
        /// Constructor to initialize image data manager class.
        /// </summary>
        /// <param name="measurement">measurement detail</param>
        /// <param name="tempUnit">temperature unit</param>
        public ThermalImageDataManager(IMeasurementDetail measurement, Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT tempUnit)
        {
            // The order of these steps matters: _filePath must be set before LoadImage reads it,
            // and the image must be loaded before the source model is built on it.
            // _temperatureUnit is the IRAccess form of the protocol-buffer unit, and the EBT and
            // marker temperature queries below use it.
            _measurementDtl = measurement;
            _filePath = _measurementDtl.MeasFilePath;
            _tempUnit = tempUnit;
            _temperatureUnit = Is2Utils.GetTemperatureUnit(tempUnit);
            // Sets _isiImage from the measurement's file, so this call must come after _filePath
            // is assigned.
            LoadImage();
            _imageSourceModel = new IsiImageSourceModel(_isiImage, _measurementDtl, tempUnit, true);
            // A fresh marker collection is assigned before GetMarkersFromIsi fills it from the
            // image, so the markers start out empty for each manager.
            _imageSourceModel.Markers = new System.Collections.ObjectModel.ObservableCollection<Marker>();
            _imageSourceModel.GetMarkersFromIsi(0);
            // Marker labels are refreshed from the reference marker's current name and average
            // temperature, which MarkerNotificationHelper holds in static state, with
            // ShouldNotifyAllMarkers set.
            MarkerNotificationHelperEventArgs markerargs = new MarkerNotificationHelperEventArgs()
            {
                RefernceMarkerAvgTemp = MarkerNotificationHelper.CurrentRefernceMarkerAvgTemp,
                RefernceMarkerName = MarkerNotificationHelper.CurrentRefernceMarkerName,
                ShouldNotifyAllMarkers = true
            };
            // Relabelling happens last because it works on the markers loaded just above.
            _imageSourceModel.UpdateAllMarkerLabel(markerargs);
        }

        /// <summary>
        /// Constructor to initialize image data manager class.
        /// </summary>
        /// <param name="measurement">measurement detail</param>
        /// <param name="tempUnit">temperature unit</param>
        public ThermalImageDataManager(IMeasurementDetail measurement, Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT tempUnit, IsiImage isiimage)
        {
            // Same setup as the first constructor, except the caller supplies an image instead of
            // having it loaded from the file path. Dispose still passes this image to
            // ImageLoader.UnloadImage, so the image is unloaded when this manager is disposed.
            _measurementDtl = measurement;
            _filePath = _measurementDtl.MeasFilePath;
            _tempUnit = tempUnit;
            _temperatureUnit = Is2Utils.GetTemperatureUnit(tempUnit);
            _isiImage = isiimage;
            _imageSourceModel = new IsiImageSourceModel(_isiImage, _measurementDtl, tempUnit, true);
            _imageSourceModel.Markers = new System.Collections.ObjectModel.ObservableCollection<Marker>();
            _imageSourceModel.GetMarkersFromIsi(0);
            MarkerNotificationHelperEventArgs markerargs = new MarkerNotificationHelperEventArgs()
            {
                RefernceMarkerAvgTemp = MarkerNotificationHelper.CurrentRefernceMarkerAvgTemp,
                RefernceMarkerName = MarkerNotificationHelper.CurrentRefernceMarkerName,
                ShouldNotifyAllMarkers = true
            };
            _imageSourceModel.UpdateAllMarkerLabel(markerargs);
        }

        /// <summary>
        ///  method used to read visual light images from 
        /// loaded isi images
        /// </summary>
        /// <returns>
        /// read visual light iamges as string array
        /// </returns>
        public IList<BitmapImageProcess> RetrievePhotoNotes()
        {
            try
            {
                // The cache is replaced on every call and assigned before any work is done, so
                // even after a logged exception the method returns a non-null list.
                _photoNotes = new List<BitmapImageProcess>();

                // Each photo note is letterboxed into this fixed 140x120 frame by
                // DrawImageIntoBitmap.
                Size destImageSize = new Size(140, 120);// maintaining standard size of report image for visual light
                // Only an OANemesisImage exposes visible reference images; for any other image
                // type the list is null and the empty cache is returned.
                List<Selmetra.Thermography.SmartView.Components.IReferenceImage> list = (_isiImage as OANemesisImage)?.VisibleReferenceImages;

                if (list != null)
                {
                    int hdrCount = list.Count;

                    if (hdrCount <= 0)
                    {
                        return _photoNotes;
                    }

                    Size size = new Size(-1, -1);
                    System.Drawing.Image img = null;

                    for (int itemIdx = 0; itemIdx < hdrCount; itemIdx++)
                    {
                        Selmetra.Thermography.SmartView.Components.IReferenceImage reference = list[itemIdx];
                        // If the image is not an IFusion, or has no visible image at this index,
                        // img is null and the loop moves on to the next reference.
                        img = (_isiImage as Selmetra.Thermography.SmartView.Components.IFusion)?.GetVisibleLightImage(size, Selmetra.Thermography.SmartView.Components.CropSize.OriginalSize, itemIdx);

                        if (img != null)
                        {
                            // The image is scaled onto a bitmap of the target size, then encoded
                            // into a frozen WPF BitmapImage.
                            System.Drawing.Bitmap bitMapSource = DrawImageIntoBitmap((Bitmap)img, destImageSize);
                            BitmapImage finalImage = ConvertIsiImageToBitMapImage(bitMapSource);

                            // The label is changed on the reference object itself, and the prefix
                            // is added only when missing, so repeated calls never produce a
                            // doubled prefix.
                            if (!reference.Label.StartsWith("VL_", StringComparison.Ordinal))
                            {
                                reference.Label = "VL_" + reference.Label;
                            }

                            _photoNotes.Add(new BitmapImageProcess(reference) { ImageBitMap = finalImage, ImageName = reference.Label, Description = reference.Description });

                            // The loop stops at the first reference that yields an image, so the
                            // returned list holds at most one entry.
                            break; // Getting only 1 Visible light image
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and whatever was collected before the failure
                // is returned.
                ZenmeRexLogger.Logger.LogException("RetrievePhotoNotes", ex);
            }

            return _photoNotes;
        }

        /// <summary>
        /// The visual reference image of the report: the measurement's visible-light photo note.
        /// </summary>
        public ReportRefererenceImageModel GetRefImgInfo()
        {
            // Reuses the cached notes if RetrievePhotoNotes has already run. A cached empty list
            // counts as cached, so in that case it returns null without retrying.
            var notes = _photoNotes ?? RetrievePhotoNotes();
            if (notes.Count == 0)
            {
                return null;
            }
            // Only the first note is used. The image, its description and its prefixed label
            // become the main image, the notes and the header.
            return new ReportRefererenceImageModel { MainImage = notes[0].ImageBitMap, PhotoNotes = notes[0].Description, ImageHeader = notes[0].ImageName };
        }

        /// <summary>
        /// get the camera info values
        /// </summary>
        /// <returns>camera info</returns>
        public AdvanceReportCameraInfo GetCameraInfo()
        {
            // When no image is loaded, the model is returned with all its fields at their
            // defaults.
            AdvanceReportCameraInfo advanceReport = new AdvanceReportCameraInfo();

            if (_isiImage != null)
            {
                Selmetra.Thermography.SmartView.Components.IImageInfo image = _isiImage as Selmetra.Thermography.SmartView.Components.IImageInfo;
                advanceReport.Camera = image.CameraSerialNum;
                advanceReport.CameraManufacturer = image.Manufacturer;
                // Compass and GPS strings are filled only when the image reports a valid reading;
                // otherwise those fields stay unset.
                if (image.GetCompassReadingValid(0))
                {
                    advanceReport.Compass = image.GetCompassBearingString(0);
                }
                // Convert.ToString formats the timestamp with the current culture.
                advanceReport.InspectionDate = Convert.ToString(image.ImageTime);
                if (image.GetGPSReadingValid(0))
                {
                    advanceReport.Location = image.GetGPSReadingString(0);
                }

                IRImg irImage = _isiImage.LoadableObject as IRImg;
                // The background temperature is read in the configured unit. A missing EBT block
                // gives null, which is shown as 0, so 21.347 becomes "21.3" followed by the
                // model's temperature symbol, and a missing EBT shows "0.0" plus the symbol.
                double? background = irImage.EBT?.GetBackgroundTemp(_temperatureUnit);
                advanceReport.ReflectedTemperature = (background ?? 0).ToString("N1") + " " + _imageSourceModel.TempSymbol;
                // Emissivity is formatted to two decimals and stays null when the EBT block is
                // missing.
                advanceReport.Emissivity = irImage.EBT?.GetEmissivity().ToString("N2");
            }

            return advanceReport;
        }

        /// <summary>
        /// To Get all the image info values
        /// </summary>
        /// <returns>image values</returns>
        public IEnumerable<KeyValueModel> GetImageInfoModel(AdvanceReportMeasurementOptions advanceReportMeasurementOptions)
        {
            // Entries are added in a fixed order and only for options that are switched on. With
            // no image, or an image that is not an IRImg, the list stays empty.
            List<KeyValueModel> imageInfoModel = new List<KeyValueModel>();

            if (_isiImage != null)
            {
                IRImg irImage = _isiImage.LoadableObject as IRImg;

                if (irImage != null)
                {
                    string camName = irImage.CameraInfo.ModelName;
                    double? background = irImage.EBT?.GetBackgroundTemp(_temperatureUnit);
                    // The image range is built from standard markers: the upper bound from the
                    // SPOT marker's average and the lower bound from the BOX marker's average.
                    // Either bound is 0 when that marker is absent.
                    double redmax = irImage.GetStdMarker(IR_MARKER_TYPE.SPOT) != null ? irImage.GetStdMarker(IR_MARKER_TYPE.SPOT).GetAvgTemp(_temperatureUnit) : 0;
                    double bluemin = irImage.GetStdMarker(IR_MARKER_TYPE.BOX) != null ? irImage.GetStdMarker(IR_MARKER_TYPE.BOX).GetAvgTemp(_temperatureUnit) : 0;
                    // This is the same conversion the constructors store in _temperatureUnit, here
                    // passed to GetFormattedCalRange.
                    Selmetra.Thermography.IRAccess.TemperatureUnit tempUnit = Is2Utils.GetTemperatureUnit(_tempUnit);

                    if (advanceReportMeasurementOptions.ImageInfoBackgroundTemperature)
                    {
                        KeyValueModel KeyValueModel = new KeyValueModel("Background Temperature", (background ?? 0).ToString("N1") + " " + _imageSourceModel.TempSymbol);
                        imageInfoModel.Add(KeyValueModel);
                    }

                    if (advanceReportMeasurementOptions.Emissivity)
                    {
                        imageInfoModel.Add(new KeyValueModel("Emissivity", irImage.EBT?.GetEmissivity().ToString("N2")));
                    }

                    if (advanceReportMeasurementOptions.Transmission)
                    {
                        imageInfoModel.Add(new KeyValueModel("Transmission", irImage.EBT?.GetTransmissionCorrectionCoefficient().ToString("N2")));
                    }

                    if (_imageSourceModel != null && advanceReportMeasurementOptions.AverageTemperature)
                    {
                        // Because && binds tighter than ||, this holds when the device type
                        // matches the listed value or the camera model name starts with the listed
                        // prefix. In either case the Average Temperature entry is added with an
                        // empty value.
                        if (_measurementDtl.DeviceType != null && _measurementDtl.DeviceType.Equals("279FC", StringComparison.InvariantCultureIgnoreCase)
                            || (camName != null && camName.StartsWith("VT", StringComparison.InvariantCultureIgnoreCase)))
                        {
                            imageInfoModel.Add(new KeyValueModel("Average Temperature", string.Empty));
                        }
                        else
                        {
                            // Otherwise the source model's average temperature is shown to one
                            // decimal place with its unit symbol.
                            imageInfoModel.Add(new KeyValueModel("Average Temperature", _imageSourceModel.AverageTemp.ToString("N1") + " " + _imageSourceModel.TempSymbol));
                        }
                    }

                    if (advanceReportMeasurementOptions.CalibrationRange)
                    {
                        imageInfoModel.Add(new KeyValueModel("Calibration Range", ((Selmetra.Thermography.SmartView.Components.IImageInfo)_isiImage).GetFormattedCalRange(tempUnit)));
                    }

                    if (advanceReportMeasurementOptions.ImageRange)
                    {
                        // The range is written low to high, for example "18.2 °C to 34.9 °C" when
                        // the BOX marker's average is 18.2 and the SPOT marker's average is 34.9.
                        imageInfoModel.Add(new KeyValueModel("Image Range", bluemin.ToString("N1") + " " + _imageSourceModel.TempSymbol + " to " + redmax.ToString("N1") + " " + _imageSourceModel.TempSymbol));
                    }

                    if (advanceReportMeasurementOptions.CameraModel)
                    {
                        imageInfoModel.Add(new KeyValueModel("Camera Model", camName));
                    }

                    if (advanceReportMeasurementOptions.IRSensorSize)
                    {
                        // If ImageInfo is null, both halves are null and the concatenation leaves
                        // just "X".
                        imageInfoModel.Add(new KeyValueModel("IR Sensor Size", irImage.ImageInfo?.ModelIRSensorSize.Width.ToString() + "X" + irImage.ImageInfo?.ModelIRSensorSize.Height.ToString()));
                    }

                    // Several text values are read from the image before their option is checked.
                    // Any null or empty value is replaced by NO_DATA when added.
                    string camSerNum = (_isiImage as Selmetra.Thermography.SmartView.Components.IImageInfo)?.CameraSerialNum;
                    if (advanceReportMeasurementOptions.CameraSerialNumber)
                    {
                        imageInfoModel.Add(new KeyValueModel("Camera Serial #", String.IsNullOrEmpty(camSerNum) ? NO_DATA : camSerNum));
                    }

                    if (advanceReportMeasurementOptions.DSPVersion)
                    {
                        imageInfoModel.Add(new KeyValueModel("DSP Version", irImage.CameraInfo?.DSPSoftwareVersion));
                    }

                    if (advanceReportMeasurementOptions.OCAVersion)
                    {
                        imageInfoModel.Add(new KeyValueModel("OCA Version", irImage.CameraInfo?.OCASoftwareVersion));
                    }

                    if (advanceReportMeasurementOptions.CameraManufacturer)
                    {
                        // The manufacturer is a fixed literal here, unlike GetCameraInfo, which
                        // reads it from the image.
                        imageInfoModel.Add(new KeyValueModel("Camera Manufacturer", "Contoso Instruments Ltd."));
                    }

                    string desc = (_isiImage as Selmetra.Thermography.SmartView.Components.IImageInfo)?.LensDescription;

                    if (advanceReportMeasurementOptions.LensDescription)
                    {
                        imageInfoModel.Add(new KeyValueModel("Lens Description", String.IsNullOrEmpty(desc) ? NO_DATA : desc));
                    }

                    string serialno = (_isiImage as Selmetra.Thermography.SmartView.Components.IImageInfo)?.LensSerialNum;
                    if (advanceReportMeasurementOptions.LensSerialnumber)
                    {
                        imageInfoModel.Add(new KeyValueModel("Lens Serial Number", String.IsNullOrEmpty(serialno) ? NO_DATA : serialno));
                    }

                    if (advanceReportMeasurementOptions.ImageTime)
                    {
                        imageInfoModel.Add(new KeyValueModel("Image Time", irImage.Timestamp.ToString()));
                    }

                    if (advanceReportMeasurementOptions.FileLocation)
                    {
                        // The file location is always reported as the fixed text "Standard".
                        imageInfoModel.Add(new KeyValueModel("File Location", "Standard"));
                    }

                    if (advanceReportMeasurementOptions.FileResolution)
                    {
                        imageInfoModel.Add(new KeyValueModel("File Resolution", irImage.CameraInfo?.VLSensorSize.Width.ToString() + "X" + irImage.CameraInfo.VLSensorSize.Height.ToString()));
                    }

                    string severity = irImage.Severity?.ToString();
                    if (advanceReportMeasurementOptions.Severity)
                    {
                        imageInfoModel.Add(new KeyValueModel("Severity", String.IsNullOrEmpty(severity) ? NO_DATA : severity));
                    }

                    // The image's current movie frame index selects which GPS and compass readings
                    // are reported.
                    int frameIdx = _isiImage.MovieFrameIndex;

                    string gpstext = irImage.GPSInfo?.GetGPSReading(frameIdx);
                    if (advanceReportMeasurementOptions.GPSInformation)
                    {
                        imageInfoModel.Add(new KeyValueModel("GPS Information", String.IsNullOrEmpty(gpstext) ? NO_DATA : gpstext));
                    }

                    string compasstext = irImage.CompassInfo?.GetCompassBearing(frameIdx).ToString();
                    if (advanceReportMeasurementOptions.CompassInformation)
                    {
                        imageInfoModel.Add(new KeyValueModel("Compass Information", String.IsNullOrEmpty(compasstext) ? NO_DATA : compasstext));
                    }

                    string aircorrectiontext = irImage.AirTemperatureInfo?.GetAirTemperature().ToString();
                    if (advanceReportMeasurementOptions.AirTemperatureAdjustment)
                    {
                        imageInfoModel.Add(new KeyValueModel("Air Temperature Adjustment", String.IsNullOrEmpty(aircorrectiontext) ? NO_DATA : aircorrectiontext));
                    }

                    string humidityadjustment = irImage.RelativeHumidityInfo?.GetRelativeHumidity().ToString();
                    if (advanceReportMeasurementOptions.Humidityadjustment)
                    {
                        imageInfoModel.Add(new KeyValueModel("Humidity Adjustment", String.IsNullOrEmpty(humidityadjustment) ? NO_DATA : humidityadjustment));
                    }
                }
            }                

            return imageInfoModel;
        }

        /// <summary>
        /// method used to get marker info from loaded isi image
        /// </summary>
        /// <param name="advanceReportMeasurementOptions"></param>
        /// <returns>
        /// string marker info values
        /// </returns>
        public IEnumerable<MarkerInfoDisplayModel> GetMarkerInfoModel(AdvanceReportMeasurementOptions advanceReportMeasurementOptions)
        {
            // One display model is built per marker, in the order of _imageSourceModel.Markers.
            // Name is always set; each other property stays null unless its option is switched on.
            List<MarkerInfoDisplayModel> markerInfo = new List<MarkerInfoDisplayModel>();

            if (_isiImage != null && _imageSourceModel != null)
            {
                foreach (Marker marker in _imageSourceModel.Markers)
                {
                    MarkerInfoDisplayModel info = new MarkerInfoDisplayModel();
                    info.Name = new KeyValueModel("Name", marker.Name);
                    if (advanceReportMeasurementOptions.Maximum)
                    {
                        // Temperatures use N1 with the unit symbol, so a LatestMax of 36.74 shows
                        // as "36.7" plus the symbol.
                        info.Max = new KeyValueModel("Max", string.Format("{0:N1}", marker.LatestMax) + " " + _imageSourceModel.TempSymbol);
                    }

                    if (advanceReportMeasurementOptions.Minimum)
                    {
                        info.Min = new KeyValueModel("Min", string.Format("{0:N1}", marker.LatestMin) + " " + _imageSourceModel.TempSymbol);
                    }

                    if (advanceReportMeasurementOptions.Average)
                    {
                        info.Average = new KeyValueModel("Average", string.Format("{0:N1}", marker.LatestAvg) + " " + _imageSourceModel.TempSymbol);
                    }

                    if (advanceReportMeasurementOptions.Emmisivity1)
                    {
                        info.Emissivity = new KeyValueModel("Emissivity", marker.Emissivity.ToString("N2"));
                    }

                    if (advanceReportMeasurementOptions.Background)
                    {
                        info.Background = new KeyValueModel("Background", (marker.BackgroundTemperature.ToString("N1") + " " + _imageSourceModel.TempSymbol).ToString());
                    }

                    if (advanceReportMeasurementOptions.StadDeviation)
                    {
                        // The standard deviation uses two decimals and no unit symbol.
                        info.StadDeviation = new KeyValueModel("StadDeviation", string.Format("{0:N2}", marker.LatestStDev));
                    }

                    if (advanceReportMeasurementOptions.DeltaT)
                    {
                        // Only a PointMarker has a DeltaT value. For other markers the argument is
                        // null, and string.Format renders null as an empty string.
                        info.DeltaT = new KeyValueModel("DeltaT", string.Format("{0:N2}", (marker as PointMarker)?.DeltaTValue));
                    }

                    markerInfo.Add(info);
                }
            }

            return markerInfo;
        }

        /// <summary>
        /// Method used to retrieve bit map for loaded isi iamge
        /// </summary>
        /// <param name="isIncludeTemperatureScale">temperature scale need to include in bit map image</param>
        /// <returns>
        /// bit map image preview
        /// </returns>
        public BitmapSource RetrieveMeasurementDetailPreview(bool isIncludeTemperatureScale)
        {
            // Rendering is delegated to Is2Utils, which is passed the configured unit and whether
            // the camera model matches TI_100_CAMERA.
            BitmapSource result = Is2Utils.GetBitmapSourceFromIs2Bitmap(_isiImage, isIncludeTemperatureScale,
                                                                        _tempUnit, CheckIsCameraTi100(_isiImage), true);
            return result;
        }

        /// <summary>
        /// retrieve xml annotations
        /// </summary>
        /// <returns>xml annotations of selected report entity</returns>
        public IEnumerable<AnnotationModel> PrepareAnnotationsData()
        {
            // The annotations come from the image's annotation container as one XML string, which
            // ParseXml turns into models.
            IAnnotationsContainer annotationsContainer = _isiImage as IAnnotationsContainer;
            var xml = annotationsContainer.Annotations.Xml;
            return ParseXml(xml);
        }

        /// <summary>
        /// Expects a root element whose "anncat" children each carry a name attribute, with "it"
        /// items anywhere beneath them. An item is kept only if its checked attribute is exactly
        /// "true", compared case-sensitively. For example, a category with one item checked "true"
        /// and one checked "false" yields one value. Categories with no checked items are left out.
        /// </summary>
        IList<AnnotationModel> ParseXml(string xml)
        {
            try
            {
                IList<AnnotationModel> annotations = new List<AnnotationModel>();
                XElement xEle = XElement.Parse(xml);

                foreach (var item in xEle.Elements("anncat"))
                {
                    AnnotationModel annotationC = new AnnotationModel();
                    // A category without a name attribute, or an item without a checked attribute,
                    // throws here or below; the catch then discards every annotation parsed so
                    // far.
                    annotationC.CategoryValue = item.Attribute("name").Value;
                    var list = new List<string>();

                    foreach (XElement element in item.Descendants("it"))
                    {
                        if (element.Attribute("checked").Value.Equals("true"))
                        {
                            list.Add(element.Value);
                        }
                    }

                    if (list.Any())
                    {
                        annotationC.AnnotationValue = list;
                        annotations.Add(annotationC);
                    }
                }

                return annotations;
            }
            catch (Exception ee)
            {
                // Parse or structure errors are logged, and an empty list is returned instead of a
                // partial one.
                ZenmeRexLogger.Logger.LogException("ParseXml", ee);
                return new List<AnnotationModel>();
            }
        }

        /// <summary>
        ///  clean up resources
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // The method acts only when disposing is true.
            if (!disposing)
            {
                return;
            }

            // IsDisposed makes repeated Dispose calls unload the image only once.
            if (!IsDisposed)
            {
                // The image is unloaded before the fields are cleared, because UnloadImages reads
                // _isiImage.
                this.UnloadImages();
                _imageSourceModel = null;
                _isiImage = null;
                _filePath = string.Empty;
                IsDisposed = true;
            }
        }
     
        /// <summary>
        /// Handles Load image
        /// </summary>
        private void LoadImage()
        {
            // Replaces _isiImage with the image read from _filePath.
            this._isiImage = Selmetra.Thermography.SmartView.Components.ImageLoader.LoadImage(_filePath, null, false);
        }

        /// <summary>
        /// Handles to Unload image(s)
        /// </summary>
        private void UnloadImages()
        {
            // The image's GC generation is read before it is unloaded. That generation is
            // collected first, then a full collection runs.
            int oldGeneration = System.GC.GetGeneration(_isiImage);
            ImageLoader.UnloadImage(_isiImage);
            System.GC.Collect(oldGeneration);
            System.GC.Collect();
        }

        /// <summary>
        /// Draws source image as per dest. size
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="destSize"></param>
        /// <returns></returns>
        Bitmap DrawImageIntoBitmap(Bitmap sourceImage, Size destSize)
        {
            // Always returns a new 32-bit ARGB bitmap of destSize. A new bitmap starts fully
            // transparent, so if the source is null the blank bitmap is returned as it is.
            Bitmap destImage = new Bitmap(destSize.Width, destSize.Height, PixelFormat.Format32bppArgb);

            if (sourceImage != null)
            {
                Rectangle sourceRectangle = new Rectangle(0, 0, sourceImage.Width, sourceImage.Height);

                // The longer source side is scaled to the shorter target side, which keeps the
                // aspect ratio, and the result is centred. For a 640x480 source in 140x120, maxDim
                // is 640 and destDim is 120, giving a 120x90 image at offset (10, 15). Integer
                // division truncates the sizes.
                int maxDim = Math.Max(sourceImage.Width, sourceImage.Height);
                int destDim = Math.Min(destSize.Width, destSize.Height);

                int imgWidthDest = (sourceImage.Width * destDim) / maxDim;
                int imgHeightDest = (sourceImage.Height * destDim) / maxDim;

                int offsetX = (destSize.Width - imgWidthDest) / 2;
                int offsetY = (destSize.Height - imgHeightDest) / 2;

                Rectangle destRectangle = new Rectangle(offsetX, offsetY, imgWidthDest, imgHeightDest);

                using (Graphics g = Graphics.FromImage(destImage))
                {
                    g.DrawImage(sourceImage, destRectangle, sourceRectangle, GraphicsUnit.Pixel);
                }
            }

            return destImage;
        }

        /// <summary>
        /// Get bitmap from image
        /// </summary>
        /// <param name="imageValue"></param>
        /// <returns></returns>
        BitmapImage ConvertIsiImageToBitMapImage(System.Drawing.Bitmap imageValue)
        {
            // The bitmap is encoded as BMP into memory, and the resulting stream becomes the
            // BitmapImage's source.
            MemoryStream memoryStream = new MemoryStream();

            imageValue.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
            BitmapImage bmpImage = new BitmapImage();
            bmpImage.BeginInit();
            // Save leaves the stream position at the end, so it must be rewound or the BitmapImage
            // would read no data.
            memoryStream.Seek(0, SeekOrigin.Begin);
            bmpImage.StreamSource = memoryStream;
            bmpImage.EndInit();
            // Freezing makes the image read-only, so it can be used on threads other than the one
            // that created it.
            bmpImage.Freeze();
            return bmpImage;
        }

        const string TI_100_CAMERA = "Ti100";

        /// <summary>
        /// check for current image is of type ti 100 camera
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        bool CheckIsCameraTi100(IsiImage image)
        {
            bool isCameraTi100 = false;
            try
            {
                // Only an OANemesisImage exposes a model. For other image types the model is null
                // and the check is false.
                var cameraModel = (image as OANemesisImage)?.Model?.ToString();

                // The comparison is ordinal and case-sensitive against TI_100_CAMERA.
                if (cameraModel == TI_100_CAMERA)
                {
                    isCameraTi100 = true;
                }
            }

            catch (Exception ex)
            {
                // Any exception is logged, and the camera is then treated as not matching.
                ZenmeRexLogger.Logger.LogException("CheckIsCameraTi100", ex);
            }

            return isCameraTi100;
        }

        /// <summary>
        /// dispose this object
        /// </summary>
        public void Dispose()
        {
            // Runs the guarded cleanup, then tells the GC that no finalization is needed for this
            // object.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
