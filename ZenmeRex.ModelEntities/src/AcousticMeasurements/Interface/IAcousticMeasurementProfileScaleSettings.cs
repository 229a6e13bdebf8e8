/*
 * One entry of a profile's scale settings list, with a flag for showing the scale.
 */
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementProfileScaleSettings : IDisposable
    {
        string ProfileScaleSettingsId { get; set; }
        bool ShowScale { get; set; }
    }
}
