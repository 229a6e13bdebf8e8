/*
 * Profile copy of the operating conditions: electricity and gas costs, currency, pressure with its
 * unit, decimals, hours per year, a power-to-flow ratio and three display flags. The property set
 * matches OperatingCondition name for name; that class carries the JSON key mapping.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementProfileOpConditionSettings : IAcousticMeasurementProfileOpConditionSettings
    {
        public string ProfileOpConditionSettingsId { get; set; }

        public double CostsOfElectricity { get; set; }
        public double CostsOfGas { get; set; }
        public string Currency { get; set; }
        public double OperatingPressure { get; set; }
        public string OperatingPressureUnit { get; set; }
        /// <summary>
        /// Plain int count of decimals; nothing in this class applies any rounding.
        /// </summary>
        public int OperatingConditionsDecimals { get; set; }
        /// <summary>
        /// Kept as a string, unlike the numeric pressure and hours values beside it.
        /// </summary>
        public string OperatingFrequencyPDQ { get; set; }
        /// <summary>
        /// A double, so fractional hour values are allowed.
        /// </summary>
        public double OperatingHoursPerYear { get; set; }
        public double RatioOfPowerToFlowRate { get; set; }
        public bool ShowCostsPerYear { get; set; }
        public bool ShowLeakQScale { get; set; }
        public bool ShowLeakRate { get; set; }

        public void Dispose()
        {
        }
    }
}
