/*
 * Converts between the application's TemparatureUnit and the imaging library's TEMP_UNIT, looks up
 * localized unit symbols, and reads wireless meter measurements stored with a thermal image. Both
 * wireless methods run the same steps. They resolve the meter data from either a still image or a
 * movie, read the measurements for the image's current movie frame, and pair each measurement with
 * the user string of the device that has the same device number. One appends the pairs to a list
 * the caller owns, and the other returns them in a new dictionary.
 */
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Common
{
    public static class CommonHelperFunctions
    {
        public static string GetUnitAbbreviation(TEMP_UNIT unit)
        {
            // Stays empty for any unit not listed below, so an unknown unit produces an empty
            // symbol.
            string strTempUnit = string.Empty;
            switch (unit)
            {
                case TEMP_UNIT.i_TEMP_UNIT_Celsius:
                    // Each unit has its own lookup key, so the displayed symbol follows the
                    // current language resources.
                    strTempUnit = Language.LanguageLookup.GetString("UNIT_SYMBOL_C ");
                    break;
                case TEMP_UNIT.i_TEMP_UNIT_Fahrenheit:
                    strTempUnit = Language.LanguageLookup.GetString("UNIT_SYMBOL_F ");
                    break;
                case TEMP_UNIT.i_TEMP_UNIT_Kelvin:
                    strTempUnit = Language.LanguageLookup.GetString("UNIT_SYMBOL_K ");
                    break;
                default:
                    break;
            }

            return strTempUnit;
        }
        /// <summary>
        /// Returns the tempunit in terms of Selmetra.Thermography.IRAccess.ProtocolBuffers
        /// </summary>
        /// <param name="tempunit"></param>
        /// <returns></returns>
        public static TEMP_UNIT GetTempUnit(TemparatureUnit tempunit)
        {
            // Celsius is the starting value, so a TemparatureUnit value not matched below also
            // maps to Celsius.
            TEMP_UNIT unit = TEMP_UNIT.i_TEMP_UNIT_Celsius;

            switch (tempunit)
            {
                case TemparatureUnit.CELSIUS:
                    unit = TEMP_UNIT.i_TEMP_UNIT_Celsius;
                    break;
                case TemparatureUnit.FAHRENHEIT:
                    unit = TEMP_UNIT.i_TEMP_UNIT_Fahrenheit;
                    break;
                case TemparatureUnit.KELVIN:
                    unit = TEMP_UNIT.i_TEMP_UNIT_Kelvin;
                    break;
                default:
                    break;
            }

            return unit;
        }

        /// <summary>
        /// Same lookup keys as GetUnitAbbreviation, reached from the application enum instead of
        /// TEMP_UNIT; an unlisted value gives an empty string.
        /// </summary>
        public static string GetUiSymbol(TemparatureUnit unit)
        {
            string strTempUnit = string.Empty;
            switch (unit)
            {
                case TemparatureUnit.CELSIUS:
                    strTempUnit = Language.LanguageLookup.GetString("UNIT_SYMBOL_C ");
                    break;
                case TemparatureUnit.FAHRENHEIT:
                    strTempUnit = Language.LanguageLookup.GetString("UNIT_SYMBOL_F ");
                    break;
                case TemparatureUnit.KELVIN:
                    strTempUnit = Language.LanguageLookup.GetString("UNIT_SYMBOL_K ");
                    break;
                default:
                    break;
            }

            return strTempUnit;
        }
        /// <summary>
        /// Adds nothing if the image is null, has no loadable object, or has no meter data;
        /// imageInfoView must be non-null once meter data is found.
        /// </summary>
        public static void UpdateSelmetraWirelessDeviceMeasurements(IsiImage image, List<KeyValueModel> imageInfoView)
        {
            if (image != null)
            {
                // The measurements read below belong to this frame of the image.
                int activeFrameIndex = image.MovieFrameIndex;
                ISelmetraWirelessMeterData wirelessMeter = null;
                IRLoadable imageObject = image.LoadableObject;
                if (imageObject != null)
                {
                    // A still image exposes MeterData directly, while a movie is reached through
                    // IRImageCommonAttributes; if the movie does not implement it, the meter stays
                    // null and nothing is added.
                    if (imageObject is IRImg)
                    {
                        wirelessMeter = (imageObject as IRImg).MeterData;
                    }
                    else if (imageObject is IRMovie)
                    {
                        IRImageCommonAttributes irMovieASImage = imageObject as IRImageCommonAttributes;
                        if (irMovieASImage != null)
                            wirelessMeter = irMovieASImage.MeterData;
                    }
                }
                if (wirelessMeter != null)
                {
                    //retrieve formatted measurements from the MeterData object   
                    SelmetraWirelessDeviceInfo[] deviceInfo = wirelessMeter.GetDeviceInfoList();
                    SelmetraWirelessMeterMeasurement[] measurements = wirelessMeter.GetMeasurementList(activeFrameIndex);
                    string DeviceInfo;
                    // For each measurement, a linear search finds the first device with the same
                    // DeviceNumber. Example: measurements for devices 2 and 5 with only device 2
                    // listed add a single entry.
                    for (int i = 0; i < measurements.Length; i++)
                    {
                        int index = -1;
                        DeviceInfo = measurements[i].PrettifiedMeasurementString.Trim();
                        for (int j = 0; j < deviceInfo.Length; j++)
                        {
                            if (measurements[i].DeviceNumber == deviceInfo[j].DeviceNumber)
                            {
                                index = j;
                                break;
                            }
                        }
                        // Measurements with no matching device are skipped; the key and value are
                        // both trimmed.
                        if (index != -1)
                        {
                            imageInfoView.Add(new KeyValueModel(deviceInfo[index].DeviceUserString.Trim(), DeviceInfo));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This API Returns the wireless device data as a dictionary 
        /// Devicename as Key and measurement-value as value.
        /// Added for the requirement of CMS.
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetSelmetraWirelessDeviceMeasurements(IsiImage image)
        {
            // Always returns a dictionary, which is empty when the image or its meter data is
            // missing.
            Dictionary<string, string> retdevices = new Dictionary<string, string>();
            if (image != null)
            {
                int activeFrameIndex = image.MovieFrameIndex;
                ISelmetraWirelessMeterData wirelessMeter = null;
                IRLoadable imageObject = image.LoadableObject;
                if (imageObject != null)
                {
                    if (imageObject is IRImg)
                    {
                        wirelessMeter = (imageObject as IRImg).MeterData;
                    }
                    else if (imageObject is IRMovie)
                    {
                        IRImageCommonAttributes irMovieASImage = imageObject as IRImageCommonAttributes;
                        if (irMovieASImage != null)
                            wirelessMeter = irMovieASImage.MeterData;
                    }
                }
                if (wirelessMeter != null)
                {
                    //retrieve formatted measurements from the MeterData object   
                    SelmetraWirelessDeviceInfo[] deviceInfo = wirelessMeter.GetDeviceInfoList();
                    SelmetraWirelessMeterMeasurement[] measurements = wirelessMeter.GetMeasurementList(activeFrameIndex);
                    string DeviceInfo;
                    for (int i = 0; i < measurements.Length; i++)
                    {
                        int index = -1;
                        DeviceInfo = measurements[i].PrettifiedMeasurementString.Trim();
                        for (int j = 0; j < deviceInfo.Length; j++)
                        {
                            if (measurements[i].DeviceNumber == deviceInfo[j].DeviceNumber)
                            {
                                index = j;
                                break;
                            }
                        }
                        if (index != -1)
                        {
                            // Dictionary.Add throws ArgumentException when two matched
                            // measurements give the same trimmed device string, whereas the list
                            // version keeps both entries.
                            retdevices.Add(deviceInfo[index].DeviceUserString.Trim(), DeviceInfo);
                        }
                    }
                }
            }
            return retdevices;
        }
    }
}
