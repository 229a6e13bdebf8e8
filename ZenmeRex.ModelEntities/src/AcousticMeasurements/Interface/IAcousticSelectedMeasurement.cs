/*
 * Selected-measurement contract from ISelectedMeasurements with a byte array preview added.
 */
using ZenmeRex.ModelEntities.BaseMeasurementData;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticSelectedMeasurement : ISelectedMeasurements
    {
        byte[] Preview { get; set; }
    }
}
