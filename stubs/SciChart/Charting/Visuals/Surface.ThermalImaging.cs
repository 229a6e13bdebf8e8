// Stand-in for SciChart's WPF charting (not served): the chart surface and the renderable series
// the thermal plug-in puts on it, as plain WPF elements holding their data series, stroke and
// visibility; palette providers colour points on request. No rendering.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.PaletteProviders;
using SciChart.Charting.Visuals.RenderableSeries;

namespace SciChart.Charting.Model.DataSeries
{
    /// <summary>Extra data a point may carry.</summary>
    public partial interface IPointMetadata
    {
    }
}

namespace SciChart.Charting.Visuals.PaletteProviders
{
    public partial interface IPaletteProvider
    {
        void OnBeginSeriesDraw(IRenderableSeries series);
    }

    public partial interface IStrokePaletteProvider : IPaletteProvider
    {
        Color? OverrideStrokeColor(IRenderableSeries series, int index, IPointMetadata metadata);
    }

    public partial interface IFillPaletteProvider : IPaletteProvider
    {
        Brush OverrideFillBrush(IRenderableSeries series, int index, IPointMetadata metadata);
    }
}

namespace SciChart.Charting.Visuals.RenderableSeries
{
    public partial interface IRenderableSeries
    {
        IDataSeries DataSeries { get; set; }
        bool IsVisible { get; set; }
        IPaletteProvider PaletteProvider { get; set; }
    }

    public abstract partial class BaseRenderableSeries : FrameworkElement, IRenderableSeries
    {
        public static readonly DependencyProperty DataSeriesProperty = DependencyProperty.Register("DataSeries", typeof(IDataSeries), typeof(BaseRenderableSeries));
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Color), typeof(BaseRenderableSeries), new PropertyMetadata(Colors.White));
        public static new readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(BaseRenderableSeries), new PropertyMetadata(true));
        public static readonly DependencyProperty PaletteProviderProperty = DependencyProperty.Register("PaletteProvider", typeof(IPaletteProvider), typeof(BaseRenderableSeries));

        public IDataSeries DataSeries { get { return (IDataSeries)GetValue(DataSeriesProperty); } set { SetValue(DataSeriesProperty, value); } }
        public Color Stroke { get { return (Color)GetValue(StrokeProperty); } set { SetValue(StrokeProperty, value); } }
        public new bool IsVisible { get { return (bool)GetValue(IsVisibleProperty); } set { SetValue(IsVisibleProperty, value); } }
        public IPaletteProvider PaletteProvider { get { return (IPaletteProvider)GetValue(PaletteProviderProperty); } set { SetValue(PaletteProviderProperty, value); } }
    }

    public partial class FastLineRenderableSeries : BaseRenderableSeries
    {
        /// <summary>Dash and gap lengths of the line; null for a solid line.</summary>
        public double[] StrokeDashArray { get; set; }
    }

    public partial class FastColumnRenderableSeries : BaseRenderableSeries
    {
    }

    public partial class FastBandRenderableSeries : BaseRenderableSeries
    {
    }
}

namespace SciChart.Charting.Model.ChartSeries
{
    public partial interface IChartSeriesViewModel
    {
        IDataSeries DataSeries { get; set; }
    }

    public partial class ChartSeriesViewModel : IChartSeriesViewModel
    {
        /// <summary>
        /// Hands the data series to the renderable series but keeps no reference to that series,
        /// where SciChart's view model also exposes it as its RenderSeries property.
        /// </summary>
        public ChartSeriesViewModel(IDataSeries dataSeries, IRenderableSeries renderSeries)
        {
            DataSeries = dataSeries;
            renderSeries.DataSeries = dataSeries;
        }

        public IDataSeries DataSeries { get; set; }
    }
}

namespace SciChart.Charting.Visuals
{
    public partial class SciChartSurface : Control
    {
        public static readonly DependencyProperty RenderableSeriesProperty = DependencyProperty.Register("RenderableSeries",
            typeof(ObservableCollection<IRenderableSeries>), typeof(SciChartSurface));

        public SciChartSurface()
        {
            RenderableSeries = new ObservableCollection<IRenderableSeries>();
        }

        public ObservableCollection<IRenderableSeries> RenderableSeries
        {
            get { return (ObservableCollection<IRenderableSeries>)GetValue(RenderableSeriesProperty); }
            set { SetValue(RenderableSeriesProperty, value); }
        }
    }
}
