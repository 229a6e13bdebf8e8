/*
 * Measurement tile data from IMeasurementBaseData with an added byte array preview.
 */
using ZenmeRex.ModelEntities.Measurements;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementTileData : IMeasurementBaseData
    {
        byte[] Preview { get; set; }
    }
}
