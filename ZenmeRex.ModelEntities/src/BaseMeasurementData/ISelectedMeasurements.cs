/*
 * Pairs a measurement detail id with a type string.
 */
namespace ZenmeRex.ModelEntities.BaseMeasurementData
{
    public interface ISelectedMeasurements
    {
        string MeasurementDetailId { get; set; }
        string Type { get; set; }
    }
}
