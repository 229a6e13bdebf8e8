/*
 * Display range settings: a minimum and a maximum dB value, each paired with an Auto flag, plus an
 * identifier. Dispose does nothing.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementProfileDbSettings : IAcousticMeasurementProfileDbSettings
    {
        public string ProfileDbSettingsId { get; set; }

        public bool AutoMaxDB { get; set; }

        public bool AutoMinDB { get; set; }

        public double MaxDB { get; set; }

        public double MinDB { get; set; }

        public void Dispose()
        {
        }
    }
}
