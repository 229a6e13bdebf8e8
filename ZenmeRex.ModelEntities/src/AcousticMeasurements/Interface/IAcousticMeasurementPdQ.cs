/*
 * PdQ result: adds discharge pulses per minute and a nested discharge type likelihood record to
 * the shared base fields.
 */
namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementPdQ : IAcousticMeasurementBaseLeakQInfo
    {
        double DischargePulsesPerMinute { get; set; }
        IAcousticMeasurementPdQDischargeTypeLikelyhood AcousticMeasurementPdQDischargeTypeLikelyhood { get; set; }
    }
}
