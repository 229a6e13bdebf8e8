namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    /// <summary>
    /// Unit measurement type: Force / Area 
    /// Base unit: Pa
    /// </summary>
    public static class Pressure
    {
        /// <summary>
        /// The base unit is Pa. 1 bar = 100000 Pa and 1 Psi ≈ 6894.74 Pa.
        /// </summary>
        public static Unit Bar = new Unit("bar", 100000);
        public static Unit Psi = new Unit("Psi", 6894.744825494);
        public static Unit Pascal = new Unit("pa", 1);
    }
}
