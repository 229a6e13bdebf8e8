/*
 * Holds a plot identifier with its preview image bytes.
 */
namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public class PrpdPlotData : IPrpdPlotData
    {
        public string PlotId { get; set; }
        public byte[] PrpdPlotPreview { get; set; }
    }
}
