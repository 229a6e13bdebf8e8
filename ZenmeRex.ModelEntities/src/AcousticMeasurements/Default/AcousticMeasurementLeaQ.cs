/*
 * Data holder that adds two doubles, LeakqScaleAtSource and LeakRateAtSource, to the fields
 * inherited from AcousticMeasurementBaseLeakQInfo, along with an optimization frequency band and
 * its unit, both kept as strings.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementLeaQ : AcousticMeasurementBaseLeakQInfo, IAcousticMeasurementLeaQ
    {
        public string OptimizationFrequencyBand { get; set; }

        public string OptimizationFrequencyUnit { get; set; }

        public double LeakqScaleAtSource { get; set; }

        public double LeakRateAtSource { get; set; }
    }
}
