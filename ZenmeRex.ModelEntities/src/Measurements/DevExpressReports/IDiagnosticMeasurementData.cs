namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    /// <summary>
    /// Building-survey report data with indoor and outdoor conditions.
    /// </summary>
    public interface IDiagnosticMeasurementData : IBasicInspectionMeasurementData
    {
        /// <summary>
        /// Gets the description for this diagnostic measurement.
        /// </summary>
        /// <returns>The description for this diagnostic measurement.</returns>
        string Description { get; set; }

        /// <summary>
        /// Gets the temperature of the air inside the building.
        /// </summary>
        /// <returns>The indoor air temperature with units.</returns>
        string IndoorAirTemperature { get; set; }

        /// <summary>
        /// Gets the relative humidity of the air inside the building.
        /// </summary>
        /// <returns>The indoor relative humidity with the percentage without an % sign.</returns>
        string IndoorRelativeHumidity { get; set; }

        /// <summary>
        /// Gets the dewpoint of the air inside the building.
        /// </summary>
        /// <returns>The dewpoint for indoor air temperature and humidity, based upon user settings.</returns>
        string DewPointInside { get; set; }

        /// <summary>
        /// Gets the problem
        /// </summary>
        /// <returns>The Problem. e.g., Missing Fiberglass, Missing Aluminum..</returns>
        string Problem { get; set; }

        /// <summary>
        /// Gets the area.
        /// </summary>
        string Area { get; set; }

        /// <summary>
        /// Gets the compass direction.
        /// </summary>
        string Compass { get; set; }

        /// <summary>
        /// Gets the weather conditions.
        /// </summary>
        string WeatherConditions { get; set; }

        /// <summary>
        /// Gets the temperature of the air outside the building.
        /// </summary>
        string OutdoorAirTemperature { get; set; }

        /// <summary>
        /// Gets the relative humidity of the air outside the building.
        /// </summary>
        string OutdoorRelativeHumidity { get; set; }
    }
}
