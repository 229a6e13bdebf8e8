/*
 * Pairs a plot identifier with its preview image bytes, as listed in an acoustic measurement's
 * PrpdPlot.
 */
namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public interface IPrpdPlotData
    {
        string PlotId { get; set; }

        byte[] PrpdPlotPreview { get; set; }
    }
}
