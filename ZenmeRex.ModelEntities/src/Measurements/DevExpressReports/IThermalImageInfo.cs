namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    /// <summary>
    /// Contains information about the thermal image.
    /// </summary>
    public interface IThermalImageInfo
    {
        /// <summary>
        /// The transmission settings.
        /// </summary>
        string Transmission { get; set; }

        /// <summary>
        /// The emissivity.
        /// </summary>
        string Emissivity { get; set; }

        /// <summary>
        /// The background temperature value.
        /// </summary>
        string BackgroundTemperature { get; set; }

        /// <summary>
        /// First drawn non-marker information - Average temperature reading.
        /// </summary>
        string AverageTemperature { get; set; }

        /// <summary>
        /// Severity information.
        /// </summary>
        string Severity { get; set; }

        /// <summary>
        /// Calibration type - Fixed or Floating (lower range - upper range).
        /// </summary>
        string CalibrationRange { get; set; }

        /// <summary>
        /// Image type - Autorange or Manual (lower range - upper range).
        /// </summary>
        string ImageRange { get; set; }

        /// <summary>
        /// Camera Model.
        /// </summary>
        string CameraModel { get; set; }

        /// <summary>
        /// IR Sensor Resolution.
        /// </summary>
        string IRSensorSize { get; set; }

        /// <summary>
        /// Camera Serial Number.
        /// </summary>
        string CameraSerialNumber { get; set; }

        /// <summary>
        /// DSP version.
        /// </summary>
        string DSPVersion { get; set; }

        /// <summary>
        /// OCA version.
        /// </summary>
        string OCAVersion { get; set; }

        /// <summary>
        /// Camera manufacturer.
        /// </summary>
        string CameraManufacturer { get; set; }

        /// <summary>
        /// Lens description.
        /// </summary>
        string LensDescription { get; set; }

        /// <summary>
        /// Lens serial number.
        /// </summary>
        string LensSerialNumber { get; set; }

        /// <summary>
        /// Thermal image resolution - 320x240 Ti30/Ti32, 640x480 Ti50/Ti55/Ti60/Ti65/Ti70.
        /// </summary>
        string FileResolution { get; set; }

        /// <summary>
        /// Air temperature adjustment value.
        /// </summary>
        string AirTemperatureAdjustment { get; set; }

        /// <summary>
        /// Humidity adjustment value.
        /// </summary>
        string HumidityAdjustment { get; set; }

        /// <summary>
        /// Compass information.
        /// </summary>
        string CompassInformation { get; set; }

        /// <summary>
        /// GPS information.
        /// </summary>
        string GPSInformation { get; set; }

    }
}
