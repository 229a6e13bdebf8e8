namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    /// <summary>
    /// Short column labels for marker rows in reports. NAME and EMISSIVITY here repeat labels from
    /// ReportStringConstants.
    /// </summary>
    public static class MarkerInfoConstants
    {
        /// <summary>
        /// The marker name
        /// </summary>
        public const string MARKER_NAME = "Name";

        /// <summary>
        /// The maximum
        /// </summary>
        public const string MAXIMUM = "Max";

        /// <summary>
        /// The minimum
        /// </summary>
        public const string MINIMUM = "Min";

        /// <summary>
        /// The average
        /// </summary>
        public const string AVERAGE = "Average";

        /// <summary>
        /// The emissivity
        /// </summary>
        public const string EMISSIVITY = "Emissivity";

        /// <summary>
        /// The background temperature
        /// </summary>
        public const string BACKGROUND_TEMP = "Background";

        /// <summary>
        /// The standard deviation
        /// </summary>
        public const string STD_DEVIATION = "StadDeviation";

        /// <summary>
        /// The delta t
        /// </summary>
        public const string DELTAT = "DeltaT";
    }
}
