using System;

namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="ISelectedMeasurement"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.ISelectedMeasurement" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.ISelectedMeasurement" />
    public class SelectedMeasurement : ISelectedMeasurement
    {
        /// <summary>
        /// Gets or sets the center point temperature.
        /// </summary>
        /// <value>The center point temperature.</value>
        public double CenterPointTemperature { get; set; }

        /// <summary>
        /// Gets or sets the cold point temperature.
        /// </summary>
        /// <value>The cold point temperature.</value>
        public double ColdPointTemperature { get; set; }

        /// <summary>
        /// Gets or sets the hot point temperature.
        /// </summary>
        /// <value>The hot point temperature.</value>
        public double HotPointTemperature { get; set; }

        /// <summary>
        /// Gets or sets the measurement identifier.
        /// </summary>
        /// <value>The measurement identifier.</value>
        public string MeasurementId { get; set; }

        /// <summary>
        /// Gets or sets the name of the measuremet.
        /// </summary>
        /// <value>The name of the measuremet.</value>
        public string MeasuremetName { get; set; }

        /// <summary>
        /// Gets or sets the modified date time.
        /// </summary>
        /// <value>The modified date time.</value>
        public DateTime ModifiedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the preview.
        /// </summary>
        /// <value>The preview.</value>
        public byte[] Preview { get; set; }
    }
}
