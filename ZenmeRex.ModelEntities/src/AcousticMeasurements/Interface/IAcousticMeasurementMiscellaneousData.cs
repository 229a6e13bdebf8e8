/*
 * Extra measurement payloads kept as strings: raw sensor data, heatmap and beams, with their own
 * id.
 */
namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementMiscellaneousData
    {
        string MiscellaneousDataId { get; set; }
        string RawSensorData { get; set; }
        string Heatmap { get; set; }
        string Beams { get; set; }
    }
}
