// Stand-in for SciChart's WPF charting (not served): the axes, scatter series, modifiers and
// annotations the desktop's charts declare in XAML, held as plain WPF elements; no rendering.
// SetRuntimeLicenseKey takes the key it is given and grants nothing.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;

[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals.RenderableSeries")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals.Axes")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.Visuals.Annotations")]
[assembly: XmlnsDefinition("http://schemas.abtsoftware.co.uk/scichart", "SciChart.Charting.ChartModifiers")]

namespace SciChart.Charting.Visuals
{
    public partial class SciChartSurface
    {
        public static readonly DependencyProperty XAxisProperty = DependencyProperty.Register("XAxis", typeof(AxisBase), typeof(SciChartSurface));
        public static readonly DependencyProperty YAxisProperty = DependencyProperty.Register("YAxis", typeof(AxisBase), typeof(SciChartSurface));
        public static readonly DependencyProperty ChartModifierProperty = DependencyProperty.Register("ChartModifier", typeof(ChartModifierBase), typeof(SciChartSurface));
        public static readonly DependencyProperty AnnotationsProperty = DependencyProperty.Register("Annotations",
            typeof(ObservableCollection<AnnotationBase>), typeof(SciChartSurface));

        public static void SetRuntimeLicenseKey(string key)
        {
        }

        /// <summary>
        /// Axes are typed AxisBase here, while SciChart's surface takes any IAxis for XAxis and
        /// YAxis and any IChartModifier for ChartModifier; this stub accepts only these base
        /// classes.
        /// </summary>
        public AxisBase XAxis { get { return (AxisBase)GetValue(XAxisProperty); } set { SetValue(XAxisProperty, value); } }
        public AxisBase YAxis { get { return (AxisBase)GetValue(YAxisProperty); } set { SetValue(YAxisProperty, value); } }
        public ChartModifierBase ChartModifier { get { return (ChartModifierBase)GetValue(ChartModifierProperty); } set { SetValue(ChartModifierProperty, value); } }

        /// <summary>
        /// The first read stores a new empty collection in the property and returns it, so
        /// annotations that XAML adds are kept; SciChart's surface holds an AnnotationCollection
        /// instead of this plain ObservableCollection.
        /// </summary>
        public ObservableCollection<AnnotationBase> Annotations
        {
            get
            {
                if (GetValue(AnnotationsProperty) == null)
                    SetValue(AnnotationsProperty, new ObservableCollection<AnnotationBase>());
                return (ObservableCollection<AnnotationBase>)GetValue(AnnotationsProperty);
            }
            set { SetValue(AnnotationsProperty, value); }
        }
    }
}

namespace SciChart.Charting.Visuals.RenderableSeries
{
    public partial class XyScatterRenderableSeries : BaseRenderableSeries
    {
    }
}

namespace SciChart.Charting.Visuals.Axes
{
    public abstract partial class AxisBase : FrameworkElement
    {
    }

    public partial class NumericAxis : AxisBase
    {
    }
}

namespace SciChart.Charting.ChartModifiers
{
    public abstract partial class ChartModifierBase : FrameworkElement
    {
    }

    [ContentProperty("ChildModifiers")]
    public partial class ModifierGroup : ChartModifierBase
    {
        public ModifierGroup()
        {
            ChildModifiers = new ObservableCollection<ChartModifierBase>();
        }

        public ObservableCollection<ChartModifierBase> ChildModifiers { get; set; }
    }

    public partial class TooltipModifier : ChartModifierBase
    {
    }
}

namespace SciChart.Charting.Visuals.Annotations
{
    public abstract partial class AnnotationBase : ContentControl
    {
    }

    public partial class CustomAnnotation : AnnotationBase
    {
    }
}
