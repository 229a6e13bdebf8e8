namespace ZenmeRex.ModelEntities.DevExpressReports.LeakQ
{
    /// <summary>
    /// Derivative of Volume / Time
    /// </summary>
    public static class Flow
    {
        /// <summary>
        /// The base unit is l/min, with factor 1. One CFM is about 28.317 l/min.
        /// </summary>
        public static Unit LiterMinute = new Unit("l/min", 1);
        public static Unit CubicFeetMinute = new Unit("CFM", 28.3168466);
    }
}
