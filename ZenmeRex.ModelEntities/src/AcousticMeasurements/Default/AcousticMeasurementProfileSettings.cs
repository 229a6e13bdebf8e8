/*
 * Aggregates a profile's settings: frequency bands and palettes as strings, greyscale and
 * multiple-source flags, a MecQ mode string, one measurement-settings object and four lists of
 * child settings. Dispose handles each of the four lists in turn (dB, marker, scale, operating
 * conditions). For every non-null list it disposes each element and then clears the list. The
 * single AcousticMeasurementMeasurementSettings reference is not touched by Dispose.
 */
using System.Collections.Generic;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementProfileSettings : IAcousticMeasurementProfileSettings
    {
        public string ProfileSettingsId { get; set; }

        public string FrequencyBands { get; set; }

        public string Palettes { get; set; }

        public IList<IAcousticMeasurementProfileDbSettings> AcousticMeasurementProfileDbSettings { get; set; }

        public IList<IAcousticMeasurementProfileMarkerSettings> AcousticMeasurementProfileMarkerSettings { get; set; }

        public IList<IAcousticMeasurementProfileScaleSettings> AcousticMeasurementProfileScaleSettings { get; set; }

        public bool Greyscale { get; set; }

        /// <summary>
        /// A single object rather than a list, so it sits outside the list-clearing steps in
        /// Dispose.
        /// </summary>
        public IAcousticMeasurementMeasurementSettings AcousticMeasurementMeasurementSettings { get; set; }

        public bool MultipleSources { get; set; }

        public IList<IAcousticMeasurementProfileOpConditionSettings> AcousticMeasurementProfileOpConditionSettings { get; set; }

        public string MecQMode { get; set; }

        /// <summary>
        /// Every list follows the same steps: skip it if null, dispose each entry, then clear it. A
        /// second call finds the lists empty and has nothing left to do.
        /// </summary>
        public void Dispose()
        {
            if (AcousticMeasurementProfileDbSettings != null)
            {
                foreach (var x in AcousticMeasurementProfileDbSettings)
                {
                    // Entries must be non-null. A null entry throws here and the remaining lists
                    // are not processed.
                    x.Dispose();
                }

                // Clearing only after the loop has finished avoids modifying the list while it is
                // being enumerated. The list object stays assigned; it is only emptied.
                AcousticMeasurementProfileDbSettings.Clear();
            }

            if (AcousticMeasurementProfileMarkerSettings != null)
            {
                foreach (var x in AcousticMeasurementProfileMarkerSettings)
                {
                    x.Dispose();
                }

                AcousticMeasurementProfileMarkerSettings.Clear();
            }

            if (AcousticMeasurementProfileScaleSettings != null)
            {
                foreach (var x in AcousticMeasurementProfileScaleSettings)
                {
                    x.Dispose();
                }

                AcousticMeasurementProfileScaleSettings.Clear();
            }

            if (AcousticMeasurementProfileOpConditionSettings != null)
            {
                foreach (var x in AcousticMeasurementProfileOpConditionSettings)
                {
                    x.Dispose();
                }

                AcousticMeasurementProfileOpConditionSettings.Clear();
            }
        }
    }
}
