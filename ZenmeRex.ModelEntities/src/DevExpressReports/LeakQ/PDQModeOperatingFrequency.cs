/*
 * Operating frequency choices DC, 50 Hz, 60 Hz and other, each tagged with a ResourceValue key.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    public enum PDQModeOperatingFrequency
    {
        [ResourceValue("PDQ_OPERATING_FREQUENCY_DC")]
        Frequency_DC = 0,

        [ResourceValue("PDQ_OPERATING_FREQUENCY_50HZ")]
        Frequency_50Hz = 1,

        [ResourceValue("PDQ_OPERATING_FREQUENCY_60HZ")]
        Frequency_60Hz = 2,

        [ResourceValue("PDQ_OPERATING_FREQUENCY_OTHER")]
        Frequency_Other = 3
    }
}
