/*
 * Plain settings record holding a string identifier and one high-frequency flag, with no behaviour
 * of its own.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementMeasurementSettings : IAcousticMeasurementMeasurementSettings
    {
        public string AcousticMeasurementMeasurementSettingsId { get; set; }

        public bool HighFrequency { get; set; }
    }
}
