/*
 * LeaQ result: adds optimization band, scale and leak rate at the source to the shared distance
 * and sound-pressure fields.
 */
namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementLeaQ : IAcousticMeasurementBaseLeakQInfo
    {
        string OptimizationFrequencyBand { get; set; }
        string OptimizationFrequencyUnit { get; set; }
        double LeakqScaleAtSource { get; set; }
        double LeakRateAtSource { get; set; }
    }
}
