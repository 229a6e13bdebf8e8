/*
 * Adds a Preview byte array to the fields inherited from MeasurementBaseData.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Measurements.Default;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementTileData : MeasurementBaseData, IAcousticMeasurementTileData
    {
        public byte[] Preview { get; set; }
    }
}
