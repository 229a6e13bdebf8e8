/*
 * Turns the metadata of one wrapped image into display-ready text fields and passes its simple
 * queries straight through to that image. GetThermalImageInfoDetails fills a new details object in
 * a fixed order: emissivity and transmission, then camera and lens identity, GPS, compass,
 * humidity and file resolution. It then hands the object to UpdateThermalInfoDetails, which adds
 * the dew point flag and every temperature string in the requested unit. The only state is the
 * wrapped image info and a temperature converter, both set in the constructor. Most members use
 * the image info without a null check.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.Interfaces.CameraTypes;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using System;
using static Selmetra.Thermography.SmartView.Components.IsiImage;
namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default
{
    /// <summary>
    /// Wraps image metadata and builds formatted thermal details in a chosen unit.
    /// </summary>
    internal class ImageInfoWrapper : IImageInfoWrapper
    {
        /// <summary>
        /// Created once per wrapper and used only for air temperature and dew point outside
        /// Celsius. Each call passes the requested unit, then Celsius, then the value.
        /// </summary>
        private readonly ITemperatureConverter _temperatureConverter = null;
        /// <summary>
        /// Assigned only in the constructor. It is null when IsiImageWrapper's "as" cast fails.
        /// </summary>
        private IImageInfo _imageInfo = null;

        private void UpdateThermalInfoDetails(TEMP_UNIT temperatureUnit, IThermalImageInfoDetails thermalImageInfoDetails)
        {
            // Dew point is only read from this image type. Otherwise the value stays 0.0.
            OANemesisImage oANemesisImage = _imageInfo as OANemesisImage;
            // When the dew point is not selected, DewPointValue is still filled from this value.
            // In Celsius it prints as 0.0 followed by the abbreviation.
            double value = 0.0;
            // Null for any other image type, so the condition below short-circuits into the else
            // branch.
            TemperatureAlarm colorAlarm = oANemesisImage?.ColorAlarm;
            // Dew point applies only when both the alarm mode and the alarm range select the
            // second reference.
            if (colorAlarm != null && colorAlarm.AlarmMode == ColorAlarmMode.Reference2 && colorAlarm != null && colorAlarm.AlarmRange == ColorAlarmRangeSelection.Ref2)
            {
                thermalImageInfoDetails.IsDewPointSelected = true;
                // The other two units pass this reading to the converter as Celsius.
                value = oANemesisImage.GetDewpoint();
            }
            else
            {
                thermalImageInfoDetails.IsDewPointSelected = false;
            }
            // Values are formatted to one decimal place and suffixed with this abbreviation.
            string unitAbbreviation = CommonHelperFunctions.GetUnitAbbreviation(temperatureUnit);
            // Units outside these three cases leave the temperature fields unset.
            switch (temperatureUnit)
            {
                // Celsius prints air temperature and dew point as read, with no conversion.
                case TEMP_UNIT.CELSIUS:
                    // The image formats background, calibration range and image range itself, so
                    // their unit text comes from the image rather than from unitAbbreviation.
                    thermalImageInfoDetails.BackgroundTemperature = _imageInfo.GetFormattedBackgroundTemp(Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius);
                    // "N1" rounds to one decimal and uses the current culture's group separator.
                    // For example, 1234.56 prints as "1,234.6" under en-US.
                    thermalImageInfoDetails.AverageTemperature = _imageInfo.AverageTemp.Celsius.ToString("N1") + " " + unitAbbreviation;
                    thermalImageInfoDetails.CalibrationRange = _imageInfo.GetFormattedCalRange(Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius);
                    thermalImageInfoDetails.ImageRange = _imageInfo.GetFormattedTempRange(Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius);
                    thermalImageInfoDetails.AirTemperatureAdjustment = _imageInfo.GetAirTemperature().ToString("N1") + " " + unitAbbreviation;
                    thermalImageInfoDetails.DewPointValue = value.ToString("N1") + " " + unitAbbreviation;
                    break;
                case TEMP_UNIT.FAHRENHEIT:
                    thermalImageInfoDetails.BackgroundTemperature = _imageInfo.GetFormattedBackgroundTemp(Selmetra.Thermography.IRAccess.TemperatureUnit.Fahrenheit);
                    thermalImageInfoDetails.AverageTemperature = _imageInfo.AverageTemp.Fahrenheit.ToString("N1") + " " + unitAbbreviation;
                    thermalImageInfoDetails.CalibrationRange = _imageInfo.GetFormattedCalRange(Selmetra.Thermography.IRAccess.TemperatureUnit.Fahrenheit);
                    thermalImageInfoDetails.ImageRange = _imageInfo.GetFormattedTempRange(Selmetra.Thermography.IRAccess.TemperatureUnit.Fahrenheit);
                    // Air temperature and dew point are converted from Celsius as raw numbers,
                    // while the other fields are formatted by the image itself.
                    thermalImageInfoDetails.AirTemperatureAdjustment = _temperatureConverter.ConvertTemperatureUnits(TemparatureUnit.Fahrenheit, TemparatureUnit.Celsius, _imageInfo.GetAirTemperature()).ToString("N1") + " " + unitAbbreviation;
                    thermalImageInfoDetails.DewPointValue = _temperatureConverter.ConvertTemperatureUnits(TemparatureUnit.Fahrenheit, TemparatureUnit.Celsius, value).ToString("N1") + " " + unitAbbreviation;
                    break;
                // Kelvin follows the Fahrenheit pattern: three fields are formatted by the image
                // and two are converted from Celsius here.
                case TEMP_UNIT.KELVIN:
                    thermalImageInfoDetails.BackgroundTemperature = _imageInfo.GetFormattedBackgroundTemp(Selmetra.Thermography.IRAccess.TemperatureUnit.Kelvin);
                    thermalImageInfoDetails.AverageTemperature = _imageInfo.AverageTemp.Kelvin.ToString("N1") + " " + unitAbbreviation;
                    thermalImageInfoDetails.CalibrationRange = _imageInfo.GetFormattedCalRange(Selmetra.Thermography.IRAccess.TemperatureUnit.Kelvin);
                    thermalImageInfoDetails.ImageRange = _imageInfo.GetFormattedTempRange(Selmetra.Thermography.IRAccess.TemperatureUnit.Kelvin);
                    thermalImageInfoDetails.AirTemperatureAdjustment = _temperatureConverter.ConvertTemperatureUnits(TemparatureUnit.Kelvin, TemparatureUnit.Celsius, _imageInfo.GetAirTemperature()).ToString("N1") + " " + unitAbbreviation;
                    thermalImageInfoDetails.DewPointValue = _temperatureConverter.ConvertTemperatureUnits(TemparatureUnit.Kelvin, TemparatureUnit.Celsius, value).ToString("N1") + " " + unitAbbreviation;
                    break;
            }
        }
        /// <summary>
        /// The image info is not checked for null, and each wrapper builds its own converter.
        /// </summary>
        public ImageInfoWrapper(IImageInfo imageInfo)
        {
            this._imageInfo = imageInfo;
            _temperatureConverter = new TemperatureConverter();
        }
        /// <summary>
        /// Reads and writes go straight to the wrapped image info, and nothing is cached here.
        /// </summary>
        public string Comments { get { return _imageInfo.Comments; } set { _imageInfo.Comments = value; } }
        /// <summary>
        /// Null-tolerant, unlike the other members, which throw when no image info is wrapped.
        /// </summary>
        public string Model { get { return _imageInfo?.Model; } }
        public DateTime ImageTime { get { return _imageInfo.ImageTime; } }
        public string Severity { get { return _imageInfo.Severity; } }
        /// <summary>
        /// Uses the first asset tag.
        /// </summary>
        public string SerialNumber { get { return _imageInfo?.GetAssetTagString(0); } }
        /// <summary>
        /// Releases nothing, so when IsiImageWrapper.Dispose calls this, the wrapper is simply
        /// dropped. Unloading the image is left to UnLoadImage.
        /// </summary>
        public void Dispose()
        {
            //Could be Nothing,since nothing to destroy                       
        }

        /// <summary>
        /// This method and the Get methods after it forward their arguments unchanged and return
        /// the image info's result as is.
        /// </summary>
        public string GetFormattedCalRange(TemperatureUnit unit)
        {
            return _imageInfo.GetFormattedCalRange(unit);
        }
        public bool GetDistanceMeasurementValid(int frameIndex)
        {
            return _imageInfo.GetDistanceMeasurementValid(frameIndex);
        }
        /// <summary>
        /// A null units value is passed through, and the image info decides what it means.
        /// </summary>
        public string GetDistanceMeasurementInMillimetersString(int frameIndex, MeasurementUnitSystem? units)
        {
            return _imageInfo.GetDistanceMeasurementInMillimetersString(frameIndex, units);
        }
        public string GetRelativeHumidityString()
        {
            return _imageInfo.GetRelativeHumidityString();
        }
        public bool GetGPSReadingValid(int frameIndex)
        {
            return _imageInfo.GetGPSReadingValid(frameIndex);
        }
        public string GetGPSReadingString(int frameIndex)
        {
            return _imageInfo.GetGPSReadingString(frameIndex);
        }

        public bool GetCompassReadingValid(int frameIndex)
        {
            return _imageInfo.GetCompassReadingValid(frameIndex);
        }

        public string GetCompassBearingString(int frameIndex)
        {
            return _imageInfo.GetCompassBearingString(frameIndex);
        }

        /// <summary>
        /// Never throws. Any failure is logged, and the partly filled details are returned.
        /// </summary>
        public IThermalImageInfoDetails GetThermalImageInfoDetails(TEMP_UNIT temperatureUnit)
        {
            // A fresh object on every call, so no values carry over between calls. Fields that are
            // never reached keep their defaults.
            IThermalImageInfoDetails thermalImageInfoDetails = new ThermalImageInfoDetails();
            try
            {
                CommonHelperFunctions.GetUnitAbbreviation(temperatureUnit);
                // Throws if emissivity or transmission has no value, which ends filling at this
                // point.
                thermalImageInfoDetails.Emissivity = _imageInfo.Emissivity.Value.ToString("N2");
                thermalImageInfoDetails.Transmission = _imageInfo.Transmission.Value.ToString("N2");
                thermalImageInfoDetails.CameraModel = _imageInfo.Model;
                // For example, a displayable size of 320 by 240 gives "320X240".
                thermalImageInfoDetails.IRSensorSize = _imageInfo.DisplayableIRSize.Width.ToString() + "X" + _imageInfo.DisplayableIRSize.Height.ToString();
                thermalImageInfoDetails.CameraSerialNumber = _imageInfo.CameraSerialNum;
                // The null-conditional leaves the field null when the image has no version; the
                // same holds for the next line.
                thermalImageInfoDetails.DSPVersion = _imageInfo.DspVersion?.ToString();
                thermalImageInfoDetails.OCAVersion = _imageInfo.OcaVersion?.ToString();
                // A fixed text, not read from the image.
                thermalImageInfoDetails.CameraManfacturer = "Northwind Instruments Inc.";
                thermalImageInfoDetails.LensDescription = _imageInfo.LensDescription;
                thermalImageInfoDetails.LensSerialNumber = _imageInfo.LensSerialNum;
                thermalImageInfoDetails.Severity = _imageInfo.Severity;
                // Frame 0 is used for GPS and compass.
                thermalImageInfoDetails.GPSInformation = _imageInfo.GetGPSReading(0);
                // Convert.ToString formats the bearing with the current culture.
                thermalImageInfoDetails.CompassInformation = Convert.ToString(_imageInfo.GetCompassBearing(0));
                // An inner try, so a humidity failure alone does not skip the resolution and
                // temperature steps that follow.
                try
                {
                    thermalImageInfoDetails.HumidityAdjustment = _imageInfo.GetRelativeHumidityString();
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("GetThermalImageInfoDetails in ImageInfowrapper for HumidityAdjustment : ", ex);
                    // If reading humidity fails, the text "20" is used.
                    thermalImageInfoDetails.HumidityAdjustment = 20.ToString();
                }
                // Either cast can yield null, and the null-conditional carries that into the check
                // below, which then leaves FileResolution unset.
                var isiImage = _imageInfo as IsiImage;
                IRImg iRImg = isiImage?.LoadableObject as IRImg;
                if (iRImg?.CameraInfo != null)
                {
                    // Uses the visible-light sensor size, and only when the loaded object is an
                    // IRImg with camera info.
                    thermalImageInfoDetails.FileResolution = iRImg.CameraInfo?.VLSensorSize.Width + "X" + iRImg.CameraInfo?.VLSensorSize.Height;
                }
                // Runs last, so an earlier throw also leaves the dew point flag and all
                // temperature fields unset.
                UpdateThermalInfoDetails(temperatureUnit, thermalImageInfoDetails);
            }
            catch (Exception e)
            {
                // Logged under the method and class name. The caller gets the partly filled
                // object, never null.
                ZenmeRexLogger.Logger.LogException("GetThermalImageInfoDetails in ImageInfowrapper", e);
            }
            return thermalImageInfoDetails;
        }
    }
}
