/*
 * Adds a discharge pulse rate per minute and a reference to a discharge-type likelihood record to
 * the fields inherited from AcousticMeasurementBaseLeakQInfo.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementPdQ : AcousticMeasurementBaseLeakQInfo, IAcousticMeasurementPdQ
    {
        public double DischargePulsesPerMinute { get; set; }

        public IAcousticMeasurementPdQDischargeTypeLikelyhood AcousticMeasurementPdQDischargeTypeLikelyhood { get; set; }
    }
}
