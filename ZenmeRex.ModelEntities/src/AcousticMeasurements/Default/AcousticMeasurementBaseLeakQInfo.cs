using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    /// <summary>
    /// All distances share DistanceUnit, and both sound pressure levels share
    /// SoundPressureLevelUnit. Values are stored as given, with no unit conversion. ManualDistance
    /// is kept apart from DistanceToSource. Every double starts at zero. Dispose holds no resources
    /// and has an empty body, so calling it any number of times has no effect.
    /// </summary>
    public class AcousticMeasurementBaseLeakQInfo : IAcousticMeasurementBaseLeakQInfo
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the acoustic measurement detail identifier.
        /// </summary>
        /// <value>The acoustic measurement detail identifier.</value>
        public string AcousticMeasurementDetailId { get; set; }

        /// <summary>
        /// Gets or sets the distance to source.
        /// </summary>
        /// <value>The distance to source.</value>
        public double DistanceToSource { get; set; }

        /// <summary>
        /// Gets or sets the normalisation distance.
        /// </summary>
        /// <value>The normalisation distance.</value>
        public double NormalisationDistance { get; set; }

        /// <summary>
        /// Gets or sets the distance variance.
        /// </summary>
        /// <value>The distance variance.</value>
        public double DistanceVariance { get; set; }

        /// <summary>
        /// Gets or sets the distance unit.
        /// </summary>
        /// <value>The distance unit.</value>
        public string DistanceUnit { get; set; }

        /// <summary>
        /// Gets or sets the sound pressurelevel at source.
        /// </summary>
        /// <value>The sound pressurelevel at source.</value>
        public double SoundPressurelevelAtSource { get; set; }

        /// <summary>
        /// Gets or sets the sound pressurelevel at sensor.
        /// </summary>
        /// <value>The sound pressurelevel at sensor.</value>
        public double SoundPressurelevelAtSensor { get; set; }

        /// <summary>
        /// Gets or sets the sound pressure level unit.
        /// </summary>
        /// <value>The sound pressure level unit.</value>
        public string SoundPressureLevelUnit { get; set; }

        /// <summary>
        /// Gets or sets the manual distance.
        /// </summary>
        /// <value>The manual distance.</value>
        public double ManualDistance { get; set; }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
