/*
 * Builds previews and sync data for measurement files. Thermal images are loaded through
 * ImageLoaderEx and rendered to JPEG previews, both with and without a temperature scale. Image
 * info, marker readings, annotations, wireless sensor readings and reference photo notes are
 * collected into model objects, and the info and marker data are stored as JSON strings, once each
 * for Celsius, Fahrenheit and Kelvin. A file loaded with ImageLoaderEx.LoadImage is released with
 * UnloadImage only after everything derived from it has been built. Acoustic measurements are zip
 * archives: each is extracted into a folder named for its detail ID and previewed from the picture
 * listed in Metadata.json. The only instance state is the temperature converter.
 */
using ZenmeRex.Logger;
using System;
using System.Collections.Generic;
using ZenmeRex.ModelEntities;
using System.Drawing;
using ZenmeRex.Utils;
using Selmetra.Thermography.SmartView.Components;
using System.IO;
using ThermalImaging.Plugin.Model;
using System.Linq;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;
using ZenmeRex.ModelEntities.Measurements;
using Selmetra.Thermography.IRAccess;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common;
using Newtonsoft.Json;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.Services.Tools;
using ZenmeRex.Language;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using ZenmeRex.ModelEntities.AcousticMeasurements.Default;
using ICSharpCode.SharpZipLib.Zip;
using ZenmeRex.Utils.Interface;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using Catel.IO;
using IO = System.IO;
using Path = System.IO.Path;
using Marker = Selmetra.Thermography.SmartView.Components.Marker;
using MeasurementCategory = ZenmeRex.ModelEntities.MeasurementCategory;

namespace ZenmeRex.CloudSyncronizer.BaseEntities.Default
{
    /// <summary>
    ///  Service Helper Utils Class
    /// </summary>
    internal partial class ServiceHelperUtils : IServiceHelperUtils
    {
        #region Private Fields
        /// <summary>
        /// Compared by exact, case-sensitive string equality with the image's camera model to set
        /// the Ti100 flag passed to the preview renderer.
        /// </summary>
        const string TI_100_CAMERA = "Ti100";
        /// <summary>
        /// Written into DeltaT for the marker that is itself the delta-T reference, in place of a
        /// numeric difference.
        /// </summary>
        public const string REF = "Ref";
        /// <summary>
        /// Written as the camera manufacturer into every info-details object, whatever the image
        /// reports.
        /// </summary>
        public const string SELMETRA_CORPORATION = "Selmetra Corporation";
        /// <summary>
        /// Used only by the Fahrenheit and Kelvin branches of UpdateThermalInfoDetails, for the air
        /// temperature and dew point values.
        /// </summary>
        private readonly ITemperatureConverter _temperatureConverter = new TemperatureConverter();

        #endregion

        #region GenerateImagePreview
        /// <summary>
        /// Generate image Preview
        /// </summary>
        /// <param name="detail">measurement detail</param>
        /// <returns></returns>
        private byte[] GenerateImagePreview(IMeasurementDetail detail)
        {
            // The ITIS preview is the measurement file's raw bytes with no rendering.
            // GetImagePreview has already checked that the file exists before calling this.
            return FileUtils.ReadAllBytes(detail.MeasFilePath); ;
        }
        #endregion

        #region GenerateThermalImagePreview
        /// <summary>
        /// Generate Thermal Image Preview
        /// </summary>
        /// <param name="toolManager"></param>
        /// <param name="type"></param>
        /// <param name="detail"></param>
        /// <returns></returns>
        private byte[] GenerateThermalImagePreview(IToolManager toolManager, IMeasurementType type, IMeasurementDetail detail, TemparatureUnit tempUnit)
        {
            // Only ThermalImage and RawITIS are rendered. Any other category goes straight to the
            // failure log and a null return.
            if (type.MeasurementCategory == MeasurementCategory.ThermalImage || type.MeasurementCategory == MeasurementCategory.RawITIS)
            {
                // Passing false requests a preview without the temperature scale.
                var preview = GetMeasurementPreview(detail, false, tempUnit);

                using (var s = new MemoryStream())
                {
                    // If the preview is null, nothing is written. The stream then yields no bytes,
                    // so the length check below fails and the method takes the failure path.
                    preview?.Save(s, System.Drawing.Imaging.ImageFormat.Jpeg);

                    var previewImageData = s.ToByteArray();

                    if (previewImageData != null && previewImageData.Length > 0)
                    {
                        ZenmeRexLogger.Logger.LogDebug("GenerateThermalImagePreview:Preview generated successfully for the file:" + detail.MeasFile);
                        return previewImageData;
                    }
                }
            }

            // Null is the failure signal. GetImagePreview turns a null preview into the
            // SYNC_PREVIEW_GENERATION_FAILED error.
            ZenmeRexLogger.Logger.LogDebug("GenerateThermalImagePreview:Preview generation failed for the file:" + detail.MeasFile);
            return null;
        }
        #endregion

        #region GetMeasurementPreview
        /// <summary>
        /// Gets measurement preview
        /// </summary>
        /// <param name="measurementDetail">measurement detail</param>
        /// <param name="generateDetailedPreview">flag to check detailed preview</param>
        /// <returns>preview image</returns>
        private Bitmap GetMeasurementPreview(IMeasurementDetail measurementDetail, bool generateDetailedPreview, TemparatureUnit tempUnit)
        {
            // A null or empty file path returns null without calling the image loader.
            if (!string.IsNullOrEmpty(measurementDetail.MeasFilePath))
            {
                // The application's unit enum is mapped to the library's TEMP_UNIT before
                // rendering.
                return GetIs2Bitmap(measurementDetail.MeasFilePath, generateDetailedPreview, GetTemperatureUnit(tempUnit));
            }
            return null;
        }
        #endregion

        #region GetIs2Bitmap
        /// <summary>
        /// generates preview of .is2
        /// </summary>
        /// <param name="filename">file name to generate preview</param>
        /// <param name="includeTemperatureScale">indicates if temperature scale options should be set</param>
        /// <returns></returns>
        public Bitmap GetIs2Bitmap(string filename, bool includeTemperatureScale, TEMP_UNIT tempUnit, bool isCameraModelTi100 = false)
        {
            IsiImage isiImage = null;

            string ext = Path.GetExtension(filename).ToUpper();

            // The loaded image stays registered with ImageLoaderEx under this file name until
            // UnloadImage is called with the same name.
            isiImage = ImageLoaderEx.LoadImage(filename);

            try
            {
                // The final argument is always true here. Only includeTemperatureScale and
                // tempUnit vary with the caller.
                return Is2Utils.GetIs2Bitmap(isiImage, includeTemperatureScale, tempUnit, true);
            }
            finally
            {
                // Runs whether rendering returns or throws, so every LoadImage in this method is
                // paired with an UnloadImage for the same file name.
                ImageLoaderEx.UnloadImage(filename);
            }
        }
        #endregion

        #region private generate functions

        /// <summary>
        /// Gets Temperature Unit
        /// </summary>
        /// <param name="temperatureUnits"></param>
        /// <returns></returns>
        private TEMP_UNIT GetTemperatureUnit (TemparatureUnit temperatureUnits)
        {
            // Celsius is the default. Any value other than Kelvin or Fahrenheit, including Celsius
            // itself, maps to CELSIUS.
            var tempUnit = TEMP_UNIT.CELSIUS;
            if (temperatureUnits == TemparatureUnit.Kelvin)
            {
                tempUnit = TEMP_UNIT.KELVIN;
            }
            else if(temperatureUnits == TemparatureUnit.Fahrenheit)
            {
                tempUnit = TEMP_UNIT.FAHRENHEIT;
            }

            return tempUnit;
        }

        /// <summary>
        /// Gets IsiImage
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private IsiImage GetIsiImage(string filePath)
        {
            // Does not unload. The caller must call ImageLoaderEx.UnloadImage with the same path
            // once it is done with the image, as GetThermalImageDetails does.
            IsiImage isiImage = null;
            isiImage = ImageLoaderEx.LoadImage(filePath);
            return isiImage;
        }

        /// <summary>
        /// Creates Photo Notes
        /// </summary>
        /// <param name="isiImage"></param>
        /// <param name="measurementDetailId"></param>
        /// <returns></returns>
        private List<IThermalImagePhotoNotes> CreatePhotoNotes(IsiImage isiImage, string measurementDetailId)
        {
            List<IThermalImagePhotoNotes> lstPhotoNotes = new List<IThermalImagePhotoNotes>();
            // Fixed 140 by 120 thumbnail box. DrawImageIntoBitmap fits each picture inside it with
            // its aspect ratio kept.
            var size = new Size(140, 120);
            var oanemisisImage = isiImage as OANemesisImage;

            // Visible-light reference pictures are read from the OANemesisImage view of the loaded
            // image.
            var list = oanemisisImage.VisibleReferenceImages;

            if (list != null)
            {
                foreach (var ie in list)
                {

                    // Entries with no reference image or no main image are skipped, so the result
                    // can hold fewer notes than the reference list has entries.
                    Image img = ie?.IsiImage?.MainImage;

                    if (img != null)
                    {
                        // If MainImage is not a Bitmap, the cast yields null and
                        // DrawImageIntoBitmap returns a blank 140 by 120 canvas, which is still
                        // encoded and stored.
                        var preview = img as Bitmap;
                        var previewImage = DrawImageIntoBitmap(preview, size);
                        byte[] imageByte;
                        using (var s = new MemoryStream())
                        {
                            previewImage.Save(s, System.Drawing.Imaging.ImageFormat.Jpeg);
                            imageByte = s.ToByteArray();
                        }

                        // Each note gets a fresh GUID, so running this twice on the same image
                        // produces different note IDs. The note takes its name from the reference
                        // entry's label.
                        lstPhotoNotes.Add(new ThermalImagePhotoNotes()
                        {
                            PhotoNoteId = Guid.NewGuid().ToString(),
                            MeasurementDetailId = measurementDetailId,
                            PhotoNoteName = ie.Label,
                            PhotoNotePreview = imageByte
                        });
                    }
                }
            }
            return lstPhotoNotes;
        }

        /// <summary>
        /// Creates IR Photo Notes
        /// </summary>
        /// <param name="isiImage"></param>
        /// <param name="measurementDetailId"></param>
        /// <returns></returns>
        private List<IThermalImageIRPhotoNotes> CreateIRPhotoNotes(IsiImage isiImage, string measurementDetailId)
        {
            List<IThermalImageIRPhotoNotes> lstPhotoNotes = new List<IThermalImageIRPhotoNotes>();
            // Uses the same 140 by 120 thumbnail box as the visible photo notes.
            var size = new Size(140, 120); ;
            var oanemisisImage = isiImage as OANemesisImage;

            // Same steps as CreatePhotoNotes, but over the infrared reference pictures. Entries
            // with no image are skipped in the same way.
            var list = oanemisisImage.InfraredReferenceImages;

            if (list != null)
            {
                foreach (var ie in list)
                {

                    Image img = ie?.IsiImage?.MainImage;

                    if (img != null)
                    {
                        var preview = img as Bitmap;
                        var previewImage = DrawImageIntoBitmap(preview, size);
                        byte[] imageByte;
                        using (var s = new MemoryStream())
                        {
                            previewImage.Save(s, System.Drawing.Imaging.ImageFormat.Jpeg);
                            imageByte = s.ToByteArray();
                        }

                        // Each IR note gets its own new GUID and is tied to the measurement detail
                        // passed in.
                        lstPhotoNotes.Add(new ThermalImageIRPhotoNotes()
                        {
                            PhotoNoteId = Guid.NewGuid().ToString(),
                            MeasurementDetailId = measurementDetailId,
                            PhotoNoteName = ie.Label,
                            PhotoNotePreview = imageByte
                        });
                    }
                }
            }
            return lstPhotoNotes;
        }

        /// <summary>
        /// Draw ImageInto Bitmap
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="destSize"></param>
        /// <returns></returns>
        private Bitmap DrawImageIntoBitmap(Bitmap sourceImage, Size destSize)
        {
            // The canvas is always destSize. It is returned with nothing drawn on it when the
            // source is null.
            var destImage = new Bitmap(destSize.Width, destSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            if (sourceImage != null)
            {
                var srcRect = new Rectangle(0, 0, sourceImage.Width, sourceImage.Height);

                // Scales by the destination's short side over the source's long side, so the whole
                // picture fits in the box. Example: a 320x240 source in a 140x120 box gives 120
                // over 320, which draws at 120x90.
                int largerDimension = Math.Max(sourceImage.Width, sourceImage.Height);
                int smallerDimension = Math.Min(destSize.Width, destSize.Height);
                int imgShortSideWidth = (sourceImage.Width * smallerDimension) / largerDimension;
                int imgShortSideHeight = (sourceImage.Height * smallerDimension) / largerDimension;

                // Centres the scaled picture with integer division. For the 120x90 example, x =
                // (140-120)/2 = 10 and y = (120-90)/2 = 15.
                int xShortSide = (destSize.Width - imgShortSideWidth) / 2;
                int yShortSide = (destSize.Height - imgShortSideHeight) / 2;
                var destRect = new Rectangle(xShortSide, yShortSide, imgShortSideWidth, imgShortSideHeight);

                using (var graphics = System.Drawing.Graphics.FromImage(destImage))
                {
                    // Draws the entire source rectangle scaled into destRect, measured in pixels.
                    graphics.DrawImage(sourceImage, destRect, srcRect, GraphicsUnit.Pixel);
                }
            }

            return destImage;
        }

        /// <summary>
        /// Creates Thermal Image InfoDetails
        /// </summary>
        /// <param name="isiImage"></param>
        /// <param name="tempUnit"></param>
        /// <returns></returns>
        private string CreateThermalImageInfoDetails(IsiImage isiImage, TEMP_UNIT tempUnit)
        {
            try
            {
                // Any exception is logged, and the method returns an empty string, so one unit's
                // info failure does not stop the other fields of the image details from being
                // built.
                return JsonConvert.SerializeObject(GetThermalImageInfoDetails(isiImage, tempUnit)); ;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ServiceHelperUtils CreateThermalImageInfoDetails", ex);
                return string.Empty;
            }
        }

        /// <summary>
        ///  Gets Thermal Image InfoDetails
        /// </summary>
        /// <param name="isiImage"></param>
        /// <param name="temperatureUnit"></param>
        /// <returns></returns>
        private IThermalImageInfoDetails GetThermalImageInfoDetails(IsiImage isiImage, TEMP_UNIT temperatureUnit)
        {
            // Info fields are read through the IImageInfo view of the image.
            var imageInfo = isiImage as IImageInfo;
            IThermalImageInfoDetails thermalImageInfoDetails = new ThermalImageInfoDetails();
            // A failure partway through is logged, and the partly filled object is still returned.
            // Fields set before the failing line keep their values, and later ones stay at their
            // defaults.
            try
            {
                var tempUnitAbbr = CommonHelperFunctions.GetUnitAbbreviation(temperatureUnit);
                // N2 gives two decimal places in the current culture. For example, an emissivity
                // of 0.95 becomes "0.95".
                thermalImageInfoDetails.Emissivity = imageInfo.Emissivity.Value.ToString("N2");
                thermalImageInfoDetails.Transmission = imageInfo.Transmission.Value.ToString("N2");
                thermalImageInfoDetails.CameraModel = imageInfo.Model;//IR Model number
                // Formatted as width, a capital X, then height, so a 320 by 240 size becomes
                // "320X240".
                thermalImageInfoDetails.IRSensorSize = imageInfo.DisplayableIRSize.Width.ToString() + 'X' + imageInfo.DisplayableIRSize.Height.ToString();
                thermalImageInfoDetails.CameraSerialNumber = imageInfo.CameraSerialNum;
                thermalImageInfoDetails.DSPVersion = imageInfo.DspVersion?.ToString();
                thermalImageInfoDetails.OCAVersion = imageInfo.OcaVersion?.ToString();
                thermalImageInfoDetails.CameraManfacturer = SELMETRA_CORPORATION;
                thermalImageInfoDetails.LensDescription = imageInfo.LensDescription;
                thermalImageInfoDetails.LensSerialNumber = imageInfo.LensSerialNum;
                thermalImageInfoDetails.Severity = imageInfo.Severity;
                thermalImageInfoDetails.GPSInformation = imageInfo.GetGPSReading(0);
                thermalImageInfoDetails.CompassInformation = Convert.ToString(imageInfo.GetCompassBearing(0));
                try
                {
                    // Has its own try so that a humidity failure does not skip the fields that
                    // follow. On failure, the literal string "20" is stored.
                    thermalImageInfoDetails.HumidityAdjustment = imageInfo.GetRelativeHumidityString();
                }
                catch (Exception exc)
                {
                    ZenmeRexLogger.Logger.LogException("GetThermalImageInfoDetails in ServiceHelperUtils for HumidityAdjustment : ", exc);
                    thermalImageInfoDetails.HumidityAdjustment = (20).ToString();
                }
                // FileResolution is set only when the underlying loadable object is an IRImg with
                // camera info. Otherwise it stays at its default.
                var renderingObj = ((IsiImage)imageInfo)?.LoadableObject as Selmetra.Thermography.IRAccess.IRImg;
                if (renderingObj?.CameraInfo != null)
                {
                    thermalImageInfoDetails.FileResolution = renderingObj.CameraInfo?.VLSensorSize.Width + "X" + renderingObj.CameraInfo.VLSensorSize.Height;
                }
                // The unit-dependent fields are filled last, so any exception above leaves them
                // unset.
                UpdateThermalInfoDetails(temperatureUnit, thermalImageInfoDetails, imageInfo);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetThermalImageInfoDetails in ServiceHelperUtils", ex);
            }
            return thermalImageInfoDetails;
        }

        /// <summary>
        ///  Updates Secondary Reading Details
        /// </summary>
        /// <param name="isiImage"></param>
        /// <param name="thermalImageDetails"></param>
        private void UpdateSecondaryReadingDetails(IsiImage isiImage, IThermalImageDetails thermalImageDetails)
        {
            // Each sensor entry is formatted as its value, then " - ", then its key in
            // parentheses. Entries are joined with commas and no spaces, so pairs (A, 1.2) and (B,
            // 3) give "1.2 - (A),3 - (B)". With no readings, the result is an empty string.
            var selmetraWirelessSensorValues = CommonHelperFunctions.GetSelmetraWirelessDeviceMeasurements(isiImage);
            var selmetraWirelessSensorStringVal = selmetraWirelessSensorValues.Select(x => string.Format("{1} - ({0})", x.Key, x.Value));
            var wirelessSensorValueString = string.Join(",", selmetraWirelessSensorStringVal);
            thermalImageDetails.SecondaryReadings = wirelessSensorValueString;
        }

        /// <summary>
        /// Updates common thermal info details.
        /// </summary>
        /// <param name="thermalImageInfoDetails"></param>
       /// <param name="imageInfo"></param>
        private void UpdateThermalInfoDetails(TEMP_UNIT temperatureUnit, IThermalImageInfoDetails thermalImageInfoDetails, IImageInfo imageInfo)
        {
            // When the image is not an OANemesisImage, IsDewPointSelected is left untouched and
            // the dew point stays 0.
            var oanemisisImage = imageInfo as OANemesisImage;
            double dewPointValue = 0;
            if (oanemisisImage != null)
            {
                var tempAlarm = oanemisisImage?.ColorAlarm;
                // The dew point counts as selected only when the colour alarm is in temperature
                // mode with the dew point range chosen. Otherwise the flag is false and the dew
                // point stays 0.
                if (tempAlarm != null && tempAlarm.AlarmMode == Selmetra.Thermography.IRAccess.ColorAlarmMode.CAM_TEMPERATURE && tempAlarm != null && tempAlarm.AlarmRange == ColorAlarmRangeSelection.CAR_DEWPOINT)
                {
                    thermalImageInfoDetails.IsDewPointSelected = true;
                    dewPointValue = oanemisisImage.GetDewpoint();
                }
                else
                {
                    thermalImageInfoDetails.IsDewPointSelected = false;
                }
            }
            var tempUnitAbbr = CommonHelperFunctions.GetUnitAbbreviation(temperatureUnit);
            // Background, calibration range and image range come from the library already
            // formatted for the chosen unit. Average temperature, air temperature and dew point
            // are formatted to one decimal, followed by a space and the unit abbreviation.
            switch (temperatureUnit)
            {
                // In Celsius, the air temperature and dew point values are written as returned,
                // without conversion.
                case TEMP_UNIT.CELSIUS:
                    thermalImageInfoDetails.BackgroundTemperature = imageInfo.GetFormattedBackgroundTemp(Selmetra.Thermography.IRAccess.TemperatureUnit.CELSIUS);
                    thermalImageInfoDetails.AverageTemperature = imageInfo.AverageTemp.Celsius.ToString("N1") + " " + tempUnitAbbr;
                    thermalImageInfoDetails.CalibrationRange = imageInfo.GetFormattedCalRange(Selmetra.Thermography.IRAccess.TemperatureUnit.CELSIUS);
                    thermalImageInfoDetails.ImageRange = imageInfo.GetFormattedTempRange(Selmetra.Thermography.IRAccess.TemperatureUnit.CELSIUS);
                    thermalImageInfoDetails.AirTemperatureAdjustment = imageInfo.GetAirTemperature().ToString("N1") + " " + tempUnitAbbr;
                    thermalImageInfoDetails.DewPointValue = dewPointValue.ToString("N1") + " " + tempUnitAbbr;
                    break;
                case TEMP_UNIT.FAHRENHEIT:
                    thermalImageInfoDetails.BackgroundTemperature = imageInfo.GetFormattedBackgroundTemp(Selmetra.Thermography.IRAccess.TemperatureUnit.FAHRENHEIT);
                    thermalImageInfoDetails.AverageTemperature = imageInfo.AverageTemp.Fahrenheit.ToString("N1") + " " + tempUnitAbbr;
                    thermalImageInfoDetails.CalibrationRange = imageInfo.GetFormattedCalRange(Selmetra.Thermography.IRAccess.TemperatureUnit.FAHRENHEIT);
                    thermalImageInfoDetails.ImageRange = imageInfo.GetFormattedTempRange(Selmetra.Thermography.IRAccess.TemperatureUnit.FAHRENHEIT);
                    // For Fahrenheit, the air temperature and dew point are passed through the
                    // converter with Fahrenheit and Celsius as its unit arguments before
                    // formatting.
                    thermalImageInfoDetails.AirTemperatureAdjustment = _temperatureConverter.ConvertTemperatureUnits(TemparatureUnit.Fahrenheit, TemparatureUnit.Celsius, imageInfo.GetAirTemperature()).ToString("N1") + " " + tempUnitAbbr;
                    thermalImageInfoDetails.DewPointValue = _temperatureConverter.ConvertTemperatureUnits(TemparatureUnit.Fahrenheit, TemparatureUnit.Celsius, dewPointValue).ToString("N1") + " " + tempUnitAbbr;
                    break;
                case TEMP_UNIT.KELVIN:
                    thermalImageInfoDetails.BackgroundTemperature = imageInfo.GetFormattedBackgroundTemp(Selmetra.Thermography.IRAccess.TemperatureUnit.KELVIN);
                    thermalImageInfoDetails.AverageTemperature = imageInfo.AverageTemp.Kelvin.ToString("N1") + " " + tempUnitAbbr;
                    thermalImageInfoDetails.CalibrationRange = imageInfo.GetFormattedCalRange(Selmetra.Thermography.IRAccess.TemperatureUnit.KELVIN);
                    thermalImageInfoDetails.ImageRange = imageInfo.GetFormattedTempRange(Selmetra.Thermography.IRAccess.TemperatureUnit.KELVIN);
                    // For Kelvin, the converter is called with Kelvin and Celsius as its unit
                    // arguments, in the same way as the Fahrenheit branch.
                    thermalImageInfoDetails.AirTemperatureAdjustment = _temperatureConverter.ConvertTemperatureUnits(TemparatureUnit.Kelvin, TemparatureUnit.Celsius, imageInfo.GetAirTemperature()).ToString("N1") + " " + tempUnitAbbr;
                    thermalImageInfoDetails.DewPointValue = _temperatureConverter.ConvertTemperatureUnits(TemparatureUnit.Kelvin, TemparatureUnit.Celsius, dewPointValue).ToString("N1") + " " + tempUnitAbbr;
                    break;
                default:
                    // For a unit outside the three cases, none of the unit-dependent fields are
                    // set.
                    break;
            }
        }

        /// <summary>
        /// Create ThermalImagePreviewDetails Model
        /// </summary>
        /// <param name="isiImage"></param>
        /// <param name="measurementDetailId"></param>
        /// <returns></returns>
        private IThermalImagePreviewDetails CreateThermalImagePreviewDetails(IsiImage isiImage, string measurementDetailId)
        {
            var thermalImagePreviewDetails = new ThermalImagePreviewDetails();
            thermalImagePreviewDetails.PreviewDetailId = Guid.NewGuid().ToString();
            thermalImagePreviewDetails.MeasurementDetailId = measurementDetailId;
            // Renders six JPEGs from the same loaded image: three units, each with and without the
            // scale. The image must therefore stay loaded until this method returns.
            thermalImagePreviewDetails.CelsiusPreview = GenerateThermalImageBasedOnTemperature(isiImage, TEMP_UNIT.CELSIUS, isIncludeTempScale: false);
            thermalImagePreviewDetails.FahrenheitPreview = GenerateThermalImageBasedOnTemperature(isiImage, TEMP_UNIT.FAHRENHEIT, isIncludeTempScale: false);
            thermalImagePreviewDetails.KelvinPreview = GenerateThermalImageBasedOnTemperature(isiImage, TEMP_UNIT.KELVIN, isIncludeTempScale: false);
            thermalImagePreviewDetails.CelsiusPreviewWithScale = GenerateThermalImageBasedOnTemperature(isiImage, TEMP_UNIT.CELSIUS, isIncludeTempScale: true);
            thermalImagePreviewDetails.FahrenheitPreviewWithScale = GenerateThermalImageBasedOnTemperature(isiImage, TEMP_UNIT.FAHRENHEIT, isIncludeTempScale: true);
            thermalImagePreviewDetails.KelvinPreviewWithScale = GenerateThermalImageBasedOnTemperature(isiImage, TEMP_UNIT.KELVIN, isIncludeTempScale: true);
            // The visible-light image is added last, after all six thermal renders.
            thermalImagePreviewDetails.VisibleLightImage = GenerateVisibleLightImage(isiImage);
            return thermalImagePreviewDetails;
        }
        /// <summary>
        /// Create ThermalImageDetails Model
        /// </summary>
        /// <param name="isiImage"></param>
        /// <param name="detail"></param>
        /// <returns></returns>
        private IThermalImageDetails CreateThermalImageDetails(IsiImage isiImage, IMeasurementDetail detail)
        {
            IThermalImageDetails thermalImageDetail = new ThermalImageDetails();
            thermalImageDetail.ImageDetailId = System.Guid.NewGuid().ToString();
            thermalImageDetail.MeasurementDetailId = detail.MeasDetailId;
            // Markers and info details are each serialized once per unit, so every detail carries
            // three JSON strings for each kind.
            thermalImageDetail.CelsiusMarkerDetails = GetMarkerDetails(isiImage, TEMP_UNIT.CELSIUS);
            thermalImageDetail.FahrenheitMarkerDetails = GetMarkerDetails(isiImage, TEMP_UNIT.FAHRENHEIT);
            thermalImageDetail.KelvinMarkerDetails = GetMarkerDetails(isiImage, TEMP_UNIT.KELVIN);
            thermalImageDetail.CelsiusImageInfoDetails = CreateThermalImageInfoDetails(isiImage, TEMP_UNIT.CELSIUS);
            thermalImageDetail.FahrenheitImageInfoDetails = CreateThermalImageInfoDetails(isiImage, TEMP_UNIT.FAHRENHEIT);
            thermalImageDetail.KelvinImageInfoDetails = CreateThermalImageInfoDetails(isiImage, TEMP_UNIT.KELVIN);
            // This explicit cast throws InvalidCastException if the image is not an
            // IAnnotationsContainer. GetThermalImageDetails catches that exception.
            thermalImageDetail.Annotations = ((IAnnotationsContainer)isiImage).Annotations.Xml;
            // Sets SecondaryReadings on the same object from the image's wireless sensor values.
            UpdateSecondaryReadingDetails(isiImage, thermalImageDetail);
            return thermalImageDetail;
        }


        /// <summary>
        /// Creates marker details
        /// </summary>
        /// <param name="isiImage"></param>
        /// <param name="temp_Unit"></param>
        /// <returns></returns>
        private string GetMarkerDetails(IsiImage isiImage, TEMP_UNIT temp_Unit)
        {
            try
            {
                // Serialization or marker errors are logged, and the method returns an empty
                // string instead of JSON.
                return JsonConvert.SerializeObject(GetMarkerInDetails(isiImage, temp_Unit));
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ServiceHelperUtils GetMarkerDetails", ex);
                return string.Empty;
            }
        }
        /// <summary>
        /// Get Marker Details In List
        /// </summary>
        /// <param name="isIImage"></param>
        /// <param name="tempunit"></param>
        /// <returns></returns>
        private List<MarkerDetails> GetMarkerInDetails(IsiImage isIImage, TEMP_UNIT tempunit)
        {
            List<MarkerDetails> lstMarkerDetails = new List<MarkerDetails>();
            var markers = isIImage as IMarkers;
            // The delta-T reference marker is read only when the image implements IMarkers.
            // Otherwise it is null.
            var deltaTReferenceMarker = isIImage is IMarkers ? ((IMarkers)isIImage).DeltaTRefMarker : null;
            // Stays 0 when there is no reference marker. In that case it is never used, because
            // deltas are computed only when a reference exists.
            double referenceMarkerAvgTemp = 0;
            if (deltaTReferenceMarker != null)
            {
                referenceMarkerAvgTemp = GetReferenceMarkerAverageTemperature(deltaTReferenceMarker, tempunit);
            }
            var tempSymbol = CommonHelperFunctions.GetUnitAbbreviation(tempunit);
            var markerCollections = (isIImage as OANemesisImage).GetMarkersCollection();
            foreach (Marker marker in markers.Markers)
            {
                // Hidden markers are left out of the JSON entirely.
                if (marker.Visible)
                {
                    var markerDetail = new MarkerDetails();
                    markerDetail.Name = marker.Name;
                    // Hot, cold, centre-point and centre-box markers take the standard path. Every
                    // other marker type goes through GetUserDefinedMarkerDetails, which also
                    // receives the image's marker collection.
                    if ((marker is MarkerHot || marker is MarkerCold || marker is MarkerCenterPoint || marker is MarkerCenterBox))
                    {
                        GetStandardMarkerDetails(marker, markerDetail, deltaTReferenceMarker, referenceMarkerAvgTemp, tempSymbol, tempunit);
                    }
                    else
                    {
                        GetUserDefinedMarkerDetails(marker, markerDetail, deltaTReferenceMarker, referenceMarkerAvgTemp, tempSymbol, tempunit, markerCollections);
                    }
                    // The detail is added even if filling it failed partway, because
                    // GetStandardMarkerDetails logs and swallows its own exceptions.
                    lstMarkerDetails.Add(markerDetail);
                }
            }
            return lstMarkerDetails;
        }
        /// <summary>
        /// Gets standard marker details
        /// </summary>
        /// <param name="marker"></param>
        /// <param name="markerDetail"></param>
        /// <param name="referenceMarker"></param>
        /// <param name="refMarkerAvgTemp"></param>
        /// <param name="tempSymbol"></param>
        /// <param name="tempUnit"></param>
        private void GetStandardMarkerDetails(Marker marker, MarkerDetails markerDetail, Marker referenceMarker, double refMarkerAvgTemp, string tempSymbol, TEMP_UNIT tempUnit)
        {
            try
            {
                // Every reading in this method comes from the marker's radiometric view.
                var markerRadiometric = marker as MarkerRadiometric;
                double standardDeviation = markerRadiometric.Stdev;
                // A marker with no emissivity is reported as 0, which appears as "0.00".
                double emissivity = markerRadiometric.Emissivity != null ? Convert.ToDouble(markerRadiometric.Emissivity.Value) : 0;
                markerDetail.Emissivity = emissivity.ToString("N2");
                markerDetail.StDevation = string.Format("{0:N2}", standardDeviation);
                double? tempValue = new double?(0);
                switch (tempUnit)
                {
                    case TEMP_UNIT.CELSIUS:
                        // Minimum, maximum, average and background are each formatted to one
                        // decimal, followed by a space and the unit symbol. For example, 36.27 in
                        // Celsius becomes "36.3" plus the symbol.
                        markerDetail.Minimum = string.Format("{0:N1}", markerRadiometric.TempRange?.Min.Celsius) + " " + tempSymbol;
                        markerDetail.Maximum = string.Format("{0:N1}", markerRadiometric.TempRange?.Max.Celsius) + " " + tempSymbol;
                        tempValue = markerRadiometric.AverageTemp?.Celsius;
                        markerDetail.Average = string.Format("{0:N1}", tempValue.Value) + " " + tempSymbol;
                        markerDetail.BackgroundTemperarure = markerRadiometric.BackgroundTemp.Celsius.ToString("N1") + " " + tempSymbol;
                        break;
                    case TEMP_UNIT.FAHRENHEIT:
                        markerDetail.Minimum = string.Format("{0:N1}", markerRadiometric.TempRange?.Min.Fahrenheit) + " " + tempSymbol;
                        markerDetail.Maximum = string.Format("{0:N1}", markerRadiometric.TempRange?.Max.Fahrenheit) + " " + tempSymbol;
                        tempValue = markerRadiometric.AverageTemp?.Fahrenheit;
                        markerDetail.Average = string.Format("{0:N1}", tempValue.Value) + " " + tempSymbol;
                        markerDetail.BackgroundTemperarure = markerRadiometric.BackgroundTemp.Fahrenheit.ToString("N1") + " " + tempSymbol;
                        break;
                    case TEMP_UNIT.KELVIN:
                        markerDetail.Minimum = string.Format("{0:N1}", markerRadiometric.TempRange?.Min.Kelvin) + " " + tempSymbol;
                        markerDetail.Maximum = string.Format("{0:N1}", markerRadiometric.TempRange?.Max.Kelvin) + " " + tempSymbol;
                        tempValue = markerRadiometric.AverageTemp?.Kelvin;
                        markerDetail.Average = string.Format("{0:N1}", tempValue.Value) + " " + tempSymbol;
                        markerDetail.BackgroundTemperarure = markerRadiometric.BackgroundTemp.Kelvin.ToString("N1") + " " + tempSymbol;
                        break;
                    default:
                        break;
                }
                // A delta is written only for centre-point markers, and only when a reference
                // marker exists. tempValue and refMarkerAvgTemp were both read in the same unit,
                // so their difference is in that unit too.
                if (referenceMarker != null && marker is MarkerCenterPoint)
                {
                    CalculateDeltaValue(marker, referenceMarker, markerDetail, refMarkerAvgTemp, tempValue.Value, tempSymbol);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged, and the detail keeps whatever fields were set before it.
                ZenmeRexLogger.Logger.LogException("ServiceHelperutils GetStandardMarkerDetails", ex);
            }
        }

        /// <summary>
        /// Calculates the delta Value.
        /// </summary>
        /// <param name="marker"></param>
        /// <param name="referenceMarker"></param>
        /// <param name="markerDetail"></param>
        /// <param name="refMarkerAvgTemp"></param>
        /// <param name="avgTemp"></param>
        /// <param name="tempSymbol"></param>
        /// <returns></returns>
        private void CalculateDeltaValue(Marker marker, Marker referenceMarker, MarkerDetails markerDetail, double refMarkerAvgTemp, double avgTemp, string tempSymbol)
        {
            // Markers are matched by name. The reference marker itself shows "Ref" instead of a
            // number.
            if (marker.Name == referenceMarker.Name)
            {
                markerDetail.DeltaT = REF;
                return;
            }
            // The difference is the marker's average minus the reference average. For example,
            // 40.0 minus 32.5 gives "7.5" plus the symbol, and a cooler marker gives a negative
            // value.
            double delta = avgTemp - refMarkerAvgTemp;
            markerDetail.DeltaT = delta.ToString("N1") + " " + tempSymbol; ;
        }

        /// <summary>
        /// Gets reference marker average temperature.
        /// </summary>
        /// <param name="marker"></param>
        /// <param name="tempUnit"></param>
        /// <returns></returns>
        private double GetReferenceMarkerAverageTemperature(Marker marker, TEMP_UNIT tempUnit)
        {
            // For a unit outside the three cases, the initial 0 is returned.
            double? refMarkerAvgTemp = new double?(0);
            var markerRef = marker as MarkerRadiometric;
            switch (tempUnit)
            {
                case TEMP_UNIT.CELSIUS:
                    refMarkerAvgTemp = markerRef.AverageTemp?.Celsius;
                    break;
                case TEMP_UNIT.FAHRENHEIT:
                    refMarkerAvgTemp = markerRef.AverageTemp?.Fahrenheit;
                    break;
                case TEMP_UNIT.KELVIN:
                    refMarkerAvgTemp = markerRef.AverageTemp?.Kelvin;
                    break;
            }
            return refMarkerAvgTemp.Value;
        }

      
        /// <summary>
        /// Generates thermal image based on temperature i.e(celsius,kelvin,fahrenheit in both scale format formatted and not formatted)
        /// </summary>
        /// <param name="isiImage"></param>
        /// <param name="tempUnit"></param>
        /// <param name="isIncludeTempScale"></param>
        /// <returns>byte array</returns>
        private byte[] GenerateThermalImageBasedOnTemperature(IsiImage isiImage, TEMP_UNIT tempUnit, bool isIncludeTempScale)
        {
            // Reads the camera model from the IImageInfo view and compares it exactly with
            // TI_100_CAMERA.
            var cameraModel = (isiImage as IImageInfo).Model;
            bool isCameraModelTi100 = false;
            if (cameraModel == TI_100_CAMERA)
            {
                isCameraModelTi100 = true;
            }
            // The rendered bitmap is saved below as JPEG, and its bytes become the preview.
            var preview = ZenmeRex.Utils.Is2Utils.GetIs2BitmapOnImportMeasurement(isIncludeTempScale, tempUnit, isiImage, isCameraModelTi100, true);
            byte[] previewImageData;
            using (var s = new MemoryStream())
            {
                preview.Save(s, System.Drawing.Imaging.ImageFormat.Jpeg);
                previewImageData = s.ToByteArray();
            }
            return previewImageData;
        }

        /// <summary>
        /// Convert Image Path To ByteArray
        /// </summary>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        private byte[] ConvertImagePathToByteArray(string imagePath)
        {
            try
            {
                // The file is decoded, then re-encoded in its own format. Any failure, such as a
                // missing or unreadable file, is logged, and the method returns an empty array
                // instead of null.
                var image = System.Drawing.Image.FromFile(imagePath);
                using (MemoryStream memoryStream = new MemoryStream())

                {
                    image.Save(memoryStream, image.RawFormat);
                    // The image is disposed before the bytes are returned. The memory stream is
                    // released by its using block.
                    image.Dispose();

                    return memoryStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ConvertImagePathToByteArray", ex);
                return new byte[0];
            }
        }

       /// <summary>
        /// Gets Thermal ImageDetails
       /// </summary>
       /// <param name="data"></param>
       /// <param name="lstThermalImageDetails"></param>
       /// <param name="lstPhotoNotes"></param>
        /// <param name="iRPhotoNotes"></param>
       /// <param name="lstThermalImagePreviewDetails"></param>
        public void GetThermalImageDetails(IMeasurement data, List<IThermalImageDetails> lstThermalImageDetails, List<IThermalImagePhotoNotes> lstPhotoNotes, List<IThermalImageIRPhotoNotes> iRPhotoNotes, List<IThermalImagePreviewDetails> lstThermalImagePreviewDetails)
        {
            try
            {
                // Only the first measurement header's details are processed.
                foreach (IMeasurementDetail measDetail in data.MeasurementHeaders[0].MeasurementDetails)
                {

                    // The category is taken from the header, so either every detail is processed
                    // or none is.
                    if (((data.MeasurementHeaders[0].MeasurementType).MeasurementCategory) == MeasurementCategory.ThermalImage)
                    {
                        var isiImage = GetIsiImage(measDetail.MeasFilePath);

                        // Details whose image fails to load are skipped and add nothing to any of
                        // the lists.
                        if (isiImage != null)
                        {
                            var thermalImageDetails = CreateThermalImageDetails(isiImage, measDetail);

                            List<IThermalImagePhotoNotes> photoNotes = CreatePhotoNotes(isiImage, measDetail.MeasDetailId);
                            List<IThermalImageIRPhotoNotes> iRPhotoNotesList = CreateIRPhotoNotes(isiImage, measDetail.MeasDetailId);

                            // The four output lists are appended for each detail in turn. Because
                            // a single try wraps the whole loop, an exception stops processing of
                            // the remaining details, while items already added stay in the lists.
                            lstThermalImagePreviewDetails.Add(CreateThermalImagePreviewDetails(isiImage, measDetail.MeasDetailId));
                            lstThermalImageDetails.Add(thermalImageDetails);
                            lstPhotoNotes.AddRange(photoNotes);
                            iRPhotoNotes.AddRange(iRPhotoNotesList);

                            // Unloads only after every derived object has been built, because each
                            // of them reads from the loaded image.
                            ImageLoaderEx.UnloadImage(measDetail.MeasFilePath);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetThermalImageDetails in ServiceHelperUtils", ex);
            }


        }       

        /// <summary>
        /// Gets image preview.
        /// </summary>
        /// <param name="toolManager">tool manager</param>
        /// <param name="type">measurement type</param>
        /// <param name="detail">measurement detail</param>
        /// <returns></returns>
        public ImagePreivewResult GetImagePreview(IToolManager toolManager, IMeasurementType type, IMeasurementDetail detail, TemparatureUnit tempUnit)
        {
            ImagePreivewResult result = new ImagePreivewResult();

            // A missing file returns at once with a localized error and a null Preview.
            if (!File.Exists(detail.MeasFilePath))
            {
                result.Error = LanguageLookup.GetString("ERROR_LOAD_MISSING");
                return result;
            }

            // ITIS measurements use the raw file bytes, and ThermalImage measurements use a
            // rendered JPEG. Any other category leaves Preview null.
            switch (type.MeasurementCategory)
            {
                case MeasurementCategory.ITIS:
                    result.Preview = GenerateImagePreview(detail);
                    break;
                case MeasurementCategory.ThermalImage:
                    result.Preview = GenerateThermalImagePreview(toolManager, type, detail, tempUnit);
                    break;
            }

            // Whatever left Preview null sets the localized generation-failed error. This check
            // does not look at whether the bytes are empty.
            if (result?.Preview == null)
            {
                result.Error = LanguageLookup.GetString("SYNC_PREVIEW_GENERATION_FAILED");
            }

            return result;
        }

        /// <summary>
        /// Generates Guid Value.
        /// </summary>
        /// <param name="guid">guid as a string</param>
        /// <returns></returns>
        public Guid GetGuid(string guid)
        {
            Guid returnGuid = Guid.Empty;
            // Null, empty or malformed input returns Guid.Empty. For example, "abc" gives
            // Guid.Empty, while a well-formed GUID string is returned parsed.
            if (Guid.TryParse(guid, out returnGuid))
            {
                return returnGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Generates the hash of a file if it exists.
        /// </summary>
        /// <param name="fullFilePath">full file name contains path</param>
        public string GenerateFileHash(string fullFilePath)
        {
            string fileHash = string.Empty;
            try
            {
                // A path with no existing file returns an empty string rather than throwing.
                if (File.Exists(fullFilePath))
                {
                    fileHash = FileUtils.ComputeMD5Hash(fullFilePath);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GenerateFileHash", ex);
                // After logging, the exception is rethrown, so callers still see hashing or I/O
                // errors.
                throw;
            }
            return fileHash;
        }

        /// <summary>
        /// Gets image preview for acoustic.
        /// </summary>
        /// <param name="type">measurement type</param>
        /// <param name="detail">Acoustic measurement detail</param>
        /// <param name="tempUnit">temperature unit</param>
        /// <returns></returns>
        public ImagePreivewResult GetAcousticImagePreview(IMeasurementType type, IAcousticMeasurementDetail detail, TemparatureUnit tempUnit ,IFileUtilInstance fileUtilInstance)
        {
            ImagePreivewResult result = new ImagePreivewResult();

            // Existence is checked on the archive's local path. A missing archive returns an error
            // with a null Preview.
            if (!File.Exists(detail.LocalFilePath))
            {
                result.Error = LanguageLookup.GetString("ERROR_LOAD_MISSING");
                return result;
            }
            // Extraction goes into the folder for this detail ID, which is created first if it
            // does not already exist.
            var extractLoc = ConstructAcousticMeasurementsLocalPath(detail.MeasurementDetailId);
            FastZip fileDir = new FastZip();
            // A null file filter is passed, so no entries are filtered out of the extraction.
            fileDir.ExtractZip(detail.LocalFilePath, extractLoc, null);
            // Metadata.json is read from the root of the extracted folder and deserialized to get
            // the picture list.
            AcousticMeasurementJsonData acMetadata = JsonConvert.DeserializeObject<AcousticMeasurementJsonData>(fileUtilInstance.ReadFileContents(fileUtilInstance.Combine(extractLoc, "Metadata.json")));
            // Only the AcousticMeasurement category sets a preview. Any other category ends with a
            // null Preview and the generation-failed error.
            switch (type.MeasurementCategory)
            {
                case MeasurementCategory.AcousticMeasurement:
                    // The first listed picture is used when the Pictures list has one.
                    // Otherwise the method falls back to Thumbnail.jpg in the extracted folder.
                    var picturePath = acMetadata.Pictures != null && acMetadata.Pictures.Length > 0 ? fileUtilInstance.Combine(extractLoc, acMetadata.Pictures[0]) : fileUtilInstance.Combine(extractLoc, "Thumbnail.jpg");
                    // A picture path that resolves outside the extraction folder, for example a
                    // name containing "..", yields an empty byte array instead of being read.
                    result.Preview = IsInsideFolder(extractLoc, picturePath) ? ConvertImagePathToByteArray(picturePath) : new byte[0];
                    break;
            }

            if (result?.Preview == null)
            {
                result.Error = LanguageLookup.GetString("SYNC_PREVIEW_GENERATION_FAILED");
            }

            return result;
        }

        /// <summary>
        /// Checks whether a file path lies within the given folder.
        /// </summary>
        /// <param name="folder">base folder</param>
        /// <param name="filePath">file path to check</param>
        /// <returns></returns>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            try
            {
                var baseFull = Path.GetFullPath(folder);
                // A trailing separator is added so that a sibling folder sharing the prefix does
                // not match. Without it, a base of "C:\data\12" would also accept
                // "C:\data\123\a.jpg".
                if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseFull += Path.DirectorySeparatorChar;
                }
                // GetFullPath resolves "." and ".." segments, so the prefix test is made on the
                // final absolute path.
                var fullPath = Path.GetFullPath(filePath);
                // The prefix comparison ignores case. The folder itself, without a trailing file
                // name, does not count as inside.
                return fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                // Paths that cannot be resolved, such as ones with invalid characters, are logged
                // and treated as outside the folder.
                ZenmeRexLogger.Logger.LogException("IsInsideFolder", ex);
                return false;
            }
        }

        /// <summary>
        /// Construct acoustic measurement local path.
        /// </summary>
        /// <param name="detailId">Acoustic measurement detail</param>
        /// <returns></returns>
        public string ConstructAcousticMeasurementsLocalPath(string detailId)
        {
            // The location for the detail ID comes from FileUtils.
            string localFilePath = FileUtils.GetAcousticMeasurementsLocation(detailId);
            // The directory is created when absent, so callers can extract into the returned path
            // right away.
            if (!Directory.Exists(localFilePath))
            {
                Directory.CreateDirectory(localFilePath);

            }

            return localFilePath;
        }
        #endregion
    }
}
