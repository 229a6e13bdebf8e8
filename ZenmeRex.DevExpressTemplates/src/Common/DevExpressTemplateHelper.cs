/*
 * Translates fixed report field keys into display text: GetDescriptionStringBasedOnKeyString
 * compares its argument with a set of private string constants and, on a match, reads a string
 * from Language.LanguageLookup under the lookup key paired with that constant. The constants exist
 * only to serve as case labels for that switch. The class keeps no state, so its one public method
 * can be called at any time and in any order.
 */
namespace ZenmeRex.DevExpressTemplates.Common
{
    using ZenmeRex.CommonServices;

    public static class DevExpressTemplateHelper
    {
        #region const string

        //Row Group parameters
        private const string InspectionDate = "InspectionDate";

        private const string Area = "Area";

        private const string Location = "Location";

        private const string Compass = "Compass";

        private const string Description = "Description";

        private const string WeatherConditions = "WeatherConditions";

        private const string IndoorAirTemperature = "IndoorAirTemperature";

        private const string OutdoorAirTemperature = "OutdoorAirTemperature";

        private const string IndoorRelativeHumidity = "IndoorRelativeHumidity";

        private const string OutdoorRelativeHumidity = "OutdoorRelativeHumidity";

        private const string DewPointInside = "DewPointInside";

        private const string WindSpeed = "WindSpeed";

        private const string Problem = "Problem";

        /// <summary>
        /// RepairPriority ends the row group keys; with the nested-table keys below there are 26
        /// constants in all, and each one has its own case in the switch.
        /// </summary>
        private const string RepairPriority = "RepairPriority";

        //Nested Table 1 - RowGroup 2 - Measurement
        private const string InspectionEmissivity = "InspectionEmissivity";

        /// <summary>
        /// These nested-table keys go through the same switch as the row group keys above; the two
        /// groups differ only in how the declarations are arranged.
        /// </summary>
        private const string ReflectedTemperature = "ReflectedTemperature";

        private const string InspectionCameraManufacturer = "InspectionCameraManufacturer";

        private const string Camera = "Camera";

        private const string Equipment = "Equipment";

        private const string EquipmentName = "EquipmentName";

        private const string AmbientAirTemperature = "AmbientAirTemperature";

        private const string Load = "Load";

        private const string MaxRatedLoad = "MaxRatedLoad";

        private const string ExceptionTemperature = "ExceptionTemperature";

        private const string PotentialProblem = "PotentialProblem";

        private const string RecommendedAction = "RecommendedAction";

        #endregion const string

        /// <summary>
        /// Returns the localized label for keyString using exact, case-sensitive matching against
        /// the constants. For example, "Area" returns the text stored under AREA, while "area",
        /// null or any unknown key matches no case and returns string.Empty.
        /// </summary>
        public static string GetDescriptionStringBasedOnKeyString(string keyString)
        {
            // Empty is what callers get for any key the switch does not handle, because there is
            // no default branch that assigns a value.
            var result = string.Empty;

            // Case labels must be compile-time constants with distinct values, so a new key needs
            // its own const above with a value not already in use, or the switch will not compile.
            switch (keyString)
            {
                case InspectionDate:
                    {
                        // GetString receives the lookup key exactly as written, including doubled
                        // underscores such as INSPECTION__DATE, so renaming a key here or in the
                        // lookup source changes which entry is read.
                        result = Language.LanguageLookup.GetString("INSPECTION__DATE");
                        break;
                    }
                case Area:
                    {
                        result = Language.LanguageLookup.GetString("AREA");
                        break;
                    }
                case Location:
                    {
                        result = Language.LanguageLookup.GetString("LOCATION");
                        break;
                    }
                case Compass:
                    {
                        result = Language.LanguageLookup.GetString("COMPASS");
                        break;
                    }
                case Description:
                    {
                        result = Language.LanguageLookup.GetString("DESCRIPTION");
                        break;
                    }
                case WeatherConditions:
                    {
                        result = Language.LanguageLookup.GetString("WEATHER__CONDITIONS");
                        break;
                    }
                case IndoorAirTemperature:
                    {
                        result = Language.LanguageLookup.GetString("INDOOR_AIR_TEMPERATURE");
                        break;
                    }
                case OutdoorAirTemperature:
                    {
                        result = Language.LanguageLookup.GetString("OUTDOOR_AIR_TEMPERATURE");
                        break;
                    }
                case IndoorRelativeHumidity:
                    {
                        result = Language.LanguageLookup.GetString("INDOOR_RELATIVE__HUMIDITY");
                        break;
                    }
                case OutdoorRelativeHumidity:
                    {
                        result = Language.LanguageLookup.GetString("OUTDOOR_RELATIVE__HUMIDITY");
                        break;
                    }
                case DewPointInside:
                    {
                        result = Language.LanguageLookup.GetString("DEW_POINT__INSIDE");
                        break;
                    }
                case WindSpeed:
                    {
                        result = Language.LanguageLookup.GetString("WIND_SPEED");
                        break;
                    }
                case Problem:
                    {
                        result = Language.LanguageLookup.GetString("PROBLEM");
                        break;
                    }
                case RepairPriority:
                    {
                        result = Language.LanguageLookup.GetString("REPAIR__PRIORITY");
                        break;
                    }
                case InspectionEmissivity:
                    {
                        // The lookup key here does not repeat the constant's name:
                        // InspectionEmissivity maps to EMISSIVITY, just as
                        // InspectionCameraManufacturer and Load below map to CAMERA_MANUFACTURER
                        // and LOAD_PERCENT.
                        result = Language.LanguageLookup.GetString("EMISSIVITY");
                        break;
                    }
                case ReflectedTemperature:
                    {
                        result = Language.LanguageLookup.GetString("REFLECTED__TEMPERATURE");
                        break;
                    }
                case InspectionCameraManufacturer:
                    {
                        result = Language.LanguageLookup.GetString("CAMERA_MANUFACTURER");
                        break;
                    }
                case Camera:
                    {
                        result = Language.LanguageLookup.GetString("CAMERAA");
                        break;
                    }
                case Equipment:
                    {
                        result = Language.LanguageLookup.GetString("EQUIPMENT");
                        break;
                    }
                case EquipmentName:
                    {
                        result = Language.LanguageLookup.GetString("EQUIPMENT__NAME");
                        break;
                    }
                case AmbientAirTemperature:
                    {
                        result = Language.LanguageLookup.GetString("AMBIENT_AIR_TEMPERATURE");
                        break;
                    }
                case Load:
                    {
                        result = Language.LanguageLookup.GetString("LOAD_PERCENT");
                        break;
                    }
                case MaxRatedLoad:
                    {
                        result = Language.LanguageLookup.GetString("MAX_RATED__LOAD");
                        break;
                    }
                case ExceptionTemperature:
                    {
                        result = Language.LanguageLookup.GetString("EXCEPTION__TEMPERATURE");
                        break;
                    }
                case PotentialProblem:
                    {
                        result = Language.LanguageLookup.GetString("POTENTIAL_PROBLEM");
                        break;
                    }
                case RecommendedAction:
                    {
                        result = Language.LanguageLookup.GetString("RECOMMENDED_ACTION");
                        break;
                    }
            }

            // Each matched case assigns exactly once and then breaks, so the returned value comes
            // from a single lookup for that key.
            return result;
        }
    }
}
