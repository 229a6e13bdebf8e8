/*
 * Settings body of a profile: frequency bands, palettes and MecQ mode as strings, greyscale and
 * multiple-source flags, one measurement settings record, and lists of dB, marker, scale and
 * operating condition entries.
 */
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementProfileSettings : IDisposable
    {
        string ProfileSettingsId { get; set; }
        string FrequencyBands { get; set; }
        string Palettes { get; set; }
        /// <summary>
        /// Each of these sub-setting kinds is a list, so a profile may carry none or several
        /// entries.
        /// </summary>
        IList<IAcousticMeasurementProfileDbSettings> AcousticMeasurementProfileDbSettings { get; set; }
        IList<IAcousticMeasurementProfileMarkerSettings> AcousticMeasurementProfileMarkerSettings { get; set; }
        IList<IAcousticMeasurementProfileScaleSettings> AcousticMeasurementProfileScaleSettings { get; set; }
        bool Greyscale { get; set; }
        IAcousticMeasurementMeasurementSettings AcousticMeasurementMeasurementSettings { get; set; }
        bool MultipleSources { get; set; }
        IList<IAcousticMeasurementProfileOpConditionSettings> AcousticMeasurementProfileOpConditionSettings { get; set; }
        string MecQMode { get; set; }
    }
}
