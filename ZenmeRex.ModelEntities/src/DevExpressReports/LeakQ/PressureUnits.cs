/*
 * The pressure units BAR, PSI and PA, each with a ResourceValue key.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    public enum PressureUnits
    {
        [ResourceValue("BAR")]
        BAR = 0,

        [ResourceValue("PSI")]
        PSI = 1,

        [ResourceValue("PA")]
        PA = 2
    }
}
