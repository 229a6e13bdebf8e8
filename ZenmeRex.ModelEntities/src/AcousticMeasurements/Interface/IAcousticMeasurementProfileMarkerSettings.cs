/*
 * One entry of a profile's marker settings list, with a centre-point display flag.
 */
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementProfileMarkerSettings : IDisposable
    {
        string ProfileMarkerSettingsId { get; set; }
        bool ShowCenterpoint { get; set; }
    }
}
