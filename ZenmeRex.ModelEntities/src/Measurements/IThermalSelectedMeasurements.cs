using ZenmeRex.ModelEntities.BaseMeasurementData;

namespace ZenmeRex.ModelEntities.Measurements
{
    /// <summary>    
    /// Defines an interface for Thermal selected measurement data ready for view
    /// </summary>    
    public interface IThermalSelectedMeasurements : ISelectedMeasurements
	{
        /// <summary>
        /// Gets the image associated with the measurement.
        /// </summary>
        byte[] Preview { get; set; }
	}
}
