/*
 * Measurement settings with their own id and a high-frequency flag, referenced from profile
 * settings.
 */
namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementMeasurementSettings
    {
        string AcousticMeasurementMeasurementSettingsId { get; set; }
        bool HighFrequency { get; set; }
    }
}
