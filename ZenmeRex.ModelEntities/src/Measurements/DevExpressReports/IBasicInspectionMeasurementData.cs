using System;

namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    /// <summary>
    /// Thermal report data with the site, weather and priority fields an inspection adds.
    /// </summary>
    public interface IBasicInspectionMeasurementData : IThermalMeasurementData
    {
        /// <summary>
        /// Gets the date that the inspection was performed.
        /// </summary>
        /// <returns>The date that the inspection was performed.</returns>
        DateTime InspectionDate { get; set; }

        /// <summary>
        /// Gets the location for this Basic Inspection items.
        /// </summary>
        /// <returns>The location for this Basic Inspection item.</returns>
        string Location { get; set; }

        /// <summary>
        /// Gets the emissivity value.
        /// </summary>
        /// <returns>The emissivity value.</returns>
        /// <remarks>Added to match Electrical and Electromechanical measurements.</remarks>
        string InspectionEmissivity { get; set; }

        /// <summary>
        /// Gets the camera manufacturer name.
        /// </summary>
        /// <returns>The camera manufacturer name.</returns>
        /// <remarks>Added to match Electrical and Electromechanical measurements.</remarks>
        string InspectionCameraManufacturer { get; set; }

        /// <summary>
        /// Gets the external wind speed with units.
        /// </summary>
        /// <returns>The wind speed.</returns>
        string WindSpeed { get; set; }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <returns>Low, Medium, or High.</returns>
        string RepairPriority { get; set; }

        /// <summary>
        /// Gets the reflected temperature.
        /// </summary>
        /// <returns>The reflected temperature.</returns>
        /// <remarks>Added to match Electrical and Electromechanical measurements.</remarks>
        string ReflectedTemperature { get; set; }

        /// <summary>
        /// Gets the device used to capture the measurement.
        /// </summary>
        /// <returns>The device that was used to capture the data.</returns>
        /// <remarks>Added to match Electrical and Electromechanical measurements.</remarks>
        string Camera { get; set; }
    }
}
