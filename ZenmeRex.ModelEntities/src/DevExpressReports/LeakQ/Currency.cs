/*
 * Both currencies have a factor of 1, so converting between EUR and USD changes only the label,
 * not the number.
 */
namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    public static class Currency
    {
        public static Unit Euro = new Unit("EUR", 1);
        public static Unit Dollar = new Unit("USD", 1);
    }
}
