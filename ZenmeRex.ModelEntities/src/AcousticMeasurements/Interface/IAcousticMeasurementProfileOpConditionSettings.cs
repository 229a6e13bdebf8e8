/*
 * Operating conditions used in a profile: energy costs with a currency, operating pressure and
 * hours, and flags for showing costs per year, LeakQ scale and leak rate.
 */
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementProfileOpConditionSettings : IDisposable
    {
        string ProfileOpConditionSettingsId { get; set; }
        double CostsOfElectricity { get; set; }
        double CostsOfGas { get; set; }
        string Currency { get; set; }
        double OperatingPressure { get; set; }
        string OperatingPressureUnit { get; set; }
        int OperatingConditionsDecimals { get; set; }
        /// <summary>
        /// Held as text, unlike the numeric pressure and hours fields.
        /// </summary>
        string OperatingFrequencyPDQ { get; set; }
        double OperatingHoursPerYear { get; set; }
        double RatioOfPowerToFlowRate { get; set; }
        bool ShowCostsPerYear { get; set; }
        bool ShowLeakQScale { get; set; }
        bool ShowLeakRate { get; set; }
    }
}
