/*
 * Holds one leak result: its rate, its range and its leak type, all set by callers.
 */
namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    public class LeakqResult
    {
        public double LeakRate { get; set; }
        public LeakResultRange Range { get; set; }
        public As2LeakType LeakType { get; set; }
    }
}
