/*
 * Metric or imperial unit system, each with a ResourceValue key.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    public enum UnitSystemType
    {
        [ResourceValue("METRIC")]
        Metric = 0,

        [ResourceValue("IMPERIAL")]
        Imperial = 1
    }
}
