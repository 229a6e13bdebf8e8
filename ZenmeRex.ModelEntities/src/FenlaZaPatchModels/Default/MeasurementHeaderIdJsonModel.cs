/*
 * Wraps a single measurement header id string.
 */
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface;

namespace ZenmeRex.ModelEntities.FenlaZaPatchModels.Default
{
    public class MeasurementHeaderIdJsonModel : IMeasurementHeaderIdJsonModel
    {
        public string MeasurementHeaderId { get; set; }
    }
}
