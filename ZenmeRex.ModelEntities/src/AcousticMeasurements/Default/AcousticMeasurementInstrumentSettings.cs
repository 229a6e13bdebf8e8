/*
 * Keeps one instrument's settings, linked by InstrumentId, as a single FrontendUnitSystem string,
 * where the JSON model nests it as Settings.Frontend.UnitSystem. Dispose does nothing.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementInstrumentSettings : IAcousticMeasurementInstrumentSettings
    {
        public string InstrumentSettingsId { get; set; }

        public string InstrumentId { get; set; }

        public string FrontendUnitSystem { get; set; }

        public void Dispose()
        {
        }
    }
}
