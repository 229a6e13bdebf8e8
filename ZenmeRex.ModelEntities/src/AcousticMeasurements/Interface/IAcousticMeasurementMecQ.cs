/*
 * MecQ result: adds frequency peaks, kept as one string, and their unit strings to the shared base
 * fields.
 */
namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementMecQ : IAcousticMeasurementBaseLeakQInfo
    {
        string FrequencyPeaks { get; set; }
        string SoundSourcesFrequencyPeakUnit { get; set; }
        string SoundSourcesSoundPressureLevelUnit { get; set; }
    }
}
