/*
 * Holds raw sensor data, heatmap and beams content as plain strings next to an identifier. Any
 * encoding inside those strings is left to whatever code writes and reads them.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementMiscellaneousData : IAcousticMeasurementMiscellaneousData
    {
        public string MiscellaneousDataId { get; set; }

        public string RawSensorData { get; set; }

        public string Heatmap { get; set; }

        public string Beams { get; set; }
    }
}
