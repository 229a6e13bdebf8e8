/*
 * Carries the statistics of one image marker as strings, so values arrive already formatted and
 * nothing is computed; the empty constructor behaves like the default one.
 */
namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class MarkerDetails : IMarkerDetails
    {
        public MarkerDetails()
        {
        }

        public string Average { get; set; }
        public string BackgroundTemperarure { get; set; }
        public string Emissivity { get; set; }
        public string Maximum { get; set; }
        public string Minimum { get; set; }
        public string Name { get; set; }
        public string StDevation { get; set; }
        public string DeltaT { get; set; }
    }
}
