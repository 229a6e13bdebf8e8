using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    /// <summary>
    /// Each property keeps the name it has in the register set. All values are doubles that start
    /// at zero until set. Nothing here checks them against a range, and the class does not pair the
    /// numbered exposure values with the gain values.
    /// </summary>
    public class AcousticMeasurementCameraRegisters : IAcousticMeasurementCameraRegisters
    {
        /// <summary>
        /// Gets or sets the acoustic measurement camera registers identifier.
        /// </summary>
        /// <value>The acoustic measurement camera registers identifier.</value>
        public string AcousticMeasurementCameraRegistersId { get; set; }

        /// <summary>
        /// Gets or sets the AECPKEXPOSURE0.
        /// </summary>
        /// <value>The AECPKEXPOSURE0.</value>
        public double AECPKEXPOSURE0 { get; set; }

        /// <summary>
        /// Gets or sets the AECPKEXPOSURE1.
        /// </summary>
        /// <value>The AECPKEXPOSURE1.</value>
        public double AECPKEXPOSURE1 { get; set; }

        /// <summary>
        /// Gets or sets the AECPKEXPOSURE2.
        /// </summary>
        /// <value>The AECPKEXPOSURE2.</value>
        public double AECPKEXPOSURE2 { get; set; }

        /// <summary>
        /// Gets or sets the AECPKMANUAL.
        /// </summary>
        /// <value>The AECPKMANUAL.</value>
        public double AECPKMANUAL { get; set; }

        /// <summary>
        /// Gets or sets the AECPKREALGAIN0.
        /// </summary>
        /// <value>The AECPKREALGAIN0.</value>
        public double AECPKREALGAIN0 { get; set; }

        /// <summary>
        /// Gets or sets the AECPKREALGAIN1.
        /// </summary>
        /// <value>The AECPKREALGAIN1.</value>
        public double AECPKREALGAIN1 { get; set; }
    }
}
