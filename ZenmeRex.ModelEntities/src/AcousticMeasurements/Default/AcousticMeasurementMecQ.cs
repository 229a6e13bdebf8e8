/*
 * Adds frequency peaks and their units to the inherited base fields. All three are strings here,
 * while MecQSoundSources holds the peaks as a double[][] array.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementMecQ : AcousticMeasurementBaseLeakQInfo, IAcousticMeasurementMecQ
    {
        public string FrequencyPeaks { get; set; }

        public string SoundSourcesFrequencyPeakUnit { get; set; }

        public string SoundSourcesSoundPressureLevelUnit { get; set; }
    }
}
