/*
 * Colours each point of a histogram series with the thermal palette's colour for that point's
 * temperature. The chart calls OnBeginSeriesDraw first, which caches the series data.
 * OverrideStrokeColor then reads the point's X value as a temperature in the configured unit and
 * looks up its colour in the wrapper's palette. OverrideFillBrush wraps that colour in a solid
 * brush.
 */
using System.Windows.Media;
using SciChart.Charting.Visuals.PaletteProviders;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.RenderableSeries;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;

namespace ThermalImaging.Plugin
{
    public class HistogramPaletteProvider : IHistogramPaletteProvider
    {
        private IHistogramWrapper _histogramInterface;
        public IHistogramWrapper HistogramInterface
        {
            get => _histogramInterface;
            set => _histogramInterface = value;
        }

        private TemperatureUnit _temperatureUnits;
        public TemperatureUnit TemparatureUnits
        {
            get => _temperatureUnits;
            set => _temperatureUnits = value;
        }

        private XyDataSeries<double, double> _theSourceData;
        public XyDataSeries<double, double> TheSourceData
        {
            get => _theSourceData;
            set => _theSourceData = value;
        }

        private Selmetra.Thermography.IRAccess.OAImageImplementation.ColorEngine _operatingColorEngine = null;

        public HistogramPaletteProvider(IHistogramWrapper histogramInterface, TemperatureUnit temperatureUnits)
        {
            HistogramInterface = histogramInterface;
            TemparatureUnits = temperatureUnits;
        }

        public void OnBeginSeriesDraw(IRenderableSeries series)
        {
            // The cast throws if the series does not hold XyDataSeries<double, double>. Both
            // overrides read TheSourceData, so this must run before them.
            TheSourceData = (XyDataSeries<double, double>)series.DataSeries;
        }

        public Brush OverrideFillBrush(IRenderableSeries series, int index, IPointMetadata metadata)
        {
            var color = OverrideStrokeColor(series, index, metadata);
            return color.HasValue ? new SolidColorBrush(color.Value) : null;
        }

        public Color? OverrideStrokeColor(IRenderableSeries series, int index, IPointMetadata metadata)
        {
            // The point's X value, not its Y count, is taken as the temperature, in the unit given
            // at construction.
            var temp = new Temperature(TemparatureUnits, TheSourceData.XValues[index]);
            var col = HistogramInterface.Palette.GetColorFromTemp(temp);

            // The red and blue components swap places, with alpha at 255. For example, a palette
            // colour with R=10, B=200 gives red 200, blue 10.
            return Color.FromArgb(255, col.B, col.G, col.R);
        }
    }
}
