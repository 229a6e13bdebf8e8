using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    /// <summary>
    /// Metric or imperial, with resource keys for display.
    /// </summary>
    public enum UnitSystemType
    {
        [ResourceValue("METRIC")]
        METRIC = 0,

        [ResourceValue("IMPERIAL")]
        IMPERIAL = 1
    }
}
