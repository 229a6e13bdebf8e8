/*
 * Carries only a measurement header id and nothing else.
 */
namespace ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface
{
    public interface IMeasurementHeaderIdJsonModel
    {
        string MeasurementHeaderId { get; set; }
    }
}
