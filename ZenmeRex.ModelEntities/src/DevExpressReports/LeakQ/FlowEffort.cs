/*
 * Specific-power units with factors measured against kW per 100 CFM, which has a factor of 1.
 */
namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    /// <summary>
    /// Derivative of Power / Flow
    /// </summary>
    public static class FlowEffort
    {
        /// <summary>
        /// This factor is 100 times the per-100-l/min factor.
        /// </summary>
        public static Unit KwPerliterMinute = new Unit("kW / l/min", 2831.68466);
        /// <summary>
        /// 28.3168466 is the CFM factor from Flow. So 30 kW/100CFM converts to 30 / 28.3168466 ≈
        /// 1.059 kW/100 l/min.
        /// </summary>
        public static Unit KwPer100LiterMinute = new Unit("kW / 100l/min", 28.3168466);
        public static Unit KwPer100Cfm = new Unit("kW / 100CFM", 1);
    }
}
