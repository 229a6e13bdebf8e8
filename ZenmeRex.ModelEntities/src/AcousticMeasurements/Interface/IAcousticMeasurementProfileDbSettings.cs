/*
 * Holds a minimum and maximum dB value, each with its own auto flag, as one entry in a profile's
 * settings list.
 */
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementProfileDbSettings : IDisposable
    {
        string ProfileDbSettingsId { get; set; }
        bool AutoMaxDB { get; set; }
        bool AutoMinDB { get; set; }
        double MaxDB { get; set; }
        double MinDB { get; set; }
    }
}
