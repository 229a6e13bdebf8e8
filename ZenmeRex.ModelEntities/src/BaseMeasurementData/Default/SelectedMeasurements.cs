namespace ZenmeRex.ModelEntities.BaseMeasurementData.Default
{
    /// <summary>
    /// Default implementation for <see cref="ISelectedMeasurements"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.BaseMeasurementData.ISelectedMeasurements" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.BaseMeasurementData.ISelectedMeasurements" />
    public class SelectedMeasurements : ISelectedMeasurements
    {
        /// <summary>
        /// Gets or sets the measurement detail id.
        /// </summary>
        /// <value>The measurement detail id.</value>
        public string MeasurementDetailId { get; set; }

        /// <summary>
        /// Gets or sets this measurement type.
        /// </summary>
        /// <value>The type of the measurement.</value>
        public string Type { get; set; }
    }
}
