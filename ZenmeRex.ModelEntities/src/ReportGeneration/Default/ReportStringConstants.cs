/*
 * Fixed English label strings for report text, covering image metadata, inspection details,
 * palette settings, range and alarm values, button captions and section names. Every member is
 * const, so its value is copied into each assembly that reads it, and a changed value only reaches
 * those callers after they are rebuilt.
 */
namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    /// <summary>
    /// Defines report constants
    /// </summary>
    public static class ReportStringConstants
    {
        public const string BACKGROUND_TEMPERATURE = "Background Temperature";

        /// <summary>
        /// Holds the same text as MarkerInfoConstants.EMISSIVITY, and NAME below holds the same
        /// text as MarkerInfoConstants.MARKER_NAME, so a string match treats either constant alike.
        /// </summary>
        public const string EMISSIVITY = "Emissivity";

        public const string TRANSMISSION = "Transmission";

        public const string AVERAGE_TEMPERATURE = "Average Temperature";

        public const string CALIBRATION_RANGE = "Calibration Range";

        public const string IMAGE_RANGE = "Image Range";

        public const string CAMERA_MODEL = "Camera Model";

        public const string IR_SENSOR_SIZE = "IR Sensor Size";

        public const string CAMERA_SERIAL_NUMBER = "Camera Serial #";

        public const string DSP_VERSION = "DSP Version";

        public const string OCA_VERSION = "OCA Version";

        public const string CAMERA_MANUFACTURER = "Camera Manufacturer";

        /// <summary>
        /// The value is the manufacturer text and does not repeat the identifier, so search by the
        /// value, not the name, to find where it appears in output.
        /// </summary>
        public const string SELMETRA_CORPORATION = "Example Instruments Ltd";

        public const string LENS_DESCRIPTION = "Lens Description";

        public const string LENS_SERIAL_NUMBER = "Lens Serial Number";

        public const string IMAGE_TIME = "Image Time";

        public const string FILE_LOCATION = "File Location";

        public const string FILE_RESOLUTION = "File Resolution";

        public const string GPS_INFORMATION = "GPS Information";

        public const string AIR_TEMPERATURE_ADJUSTMENT = "Air Temperature Adjustment";

        public const string HUMIDITY_ADJUSTMENT = "Humidity Adjustment";

        public const string COMPASS_INFORMATION = "Compass Information";

        public const string SEVERITY = "Severity";

        public const string EQUIPMENT = "Equipment";

        public const string POTENTIAL_PROBLEM = "Potential Problem";

        public const string RECOMMENDED_ACTION = "Recommended Action";

        public const string TIME_FRAME_CATEGORY = "Time Frame Category";

        public const string STANDARD = "Standard";

        public const string LOCATION = "Location";

        public const string FILE_NAME = "File Name";

        public const string INSPECTION_DATE_AND_TIME = "Inspection Date and Time";

        public const string COLD_COLOR = "Cold Color";

        public const string HOT_COLOR = "Hot Color";

        public const string NAME = "Name";

        /// <summary>
        /// The value spells Pallete as the identifier does, while PALLETE_TEMPERATURE_SCALE holds
        /// Palette, so any exact-text lookup must use each spelling as written.
        /// </summary>
        public const string PALLETE_SCHEME = "Pallete Scheme";

        public const string STANDARD_SATURATION_HIGH_COLOR = "Standard Saturation High Color";

        public const string STANDARD_SATURATION_LOW_COLOR = "Standard Saturation Low Color";

        public const string MIN_RANGE = "Min Range";

        public const string MAX_RANGE = "Max Range";

        public const string LOW_RANGE = "Low Range";

        public const string HIGH_RANGE = "High Range";

        public const string ALARM_LOW_RANGE = "Alarm Low Range";

        public const string ALARM_HIGH_RANGE = "Alarm High Range";

        public const string ALARM_COLOR = "Alarm Color";

        public const string APPLY = "Apply";

        public const string RESET = "Reset";

        /// <summary>
        /// The text is just Notes, without the word Measurement that the identifier carries.
        /// </summary>
        public const string MEASUREMENT_NOTES = "Notes";

        public const string MEASUREMENT_TITLES = "Measurement Titles";

        public const string MEASUREMENT_PHOTONOTES = "Photo Notes";

        public const string MEASUREMENT_ANNOTATIONS = "Annotations";

        public const string PALLETE_TEMPERATURE_SCALE = "Palette and Temperature Scale";

        public const string VISIBLE_LIGHT_IMAGE = "Visible Light Reference Images";

        public const string MEASUREMENT_INFO_METADATA = "Measurement Info";

        /// <summary>
        /// ASSET_NAME and ASSET_GROUP are the only asset labels here, and their text repeats the
        /// identifiers in title case.
        /// </summary>
        public const string ASSET_NAME = "Asset Name";

        public const string ASSET_GROUP = "Asset Group";
    }
}
