/*
 * Settings of one instrument, tied to it by InstrumentId, holding the front-end unit system as
 * text.
 */
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementInstrumentSettings : IDisposable
    {
        string InstrumentSettingsId { get; set; }
        string InstrumentId { get; set; }
        string FrontendUnitSystem { get; set; }
    }
}
