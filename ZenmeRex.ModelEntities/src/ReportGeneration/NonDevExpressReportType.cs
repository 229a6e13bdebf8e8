/*
 * Three report kinds numbered 1 to 3, so the default value 0 matches none; each carries a
 * ResourceValue key.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.ReportGeneration
{
    public enum NonDevExpressReportType
    {
        [ResourceValue("BASIC")]
        BASIC = 1,

        [ResourceValue("THERMAL")]
        THERMAL = 2,

        [ResourceValue("ASSET_REPORT")]
        ASSET_REPORT = 3
    }
}
