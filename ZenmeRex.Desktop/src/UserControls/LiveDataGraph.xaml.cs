/*
 * Code-behind for a WPF user control that only loads its XAML markup; no logic of its own lives
 * here.
 */
using SciChart.Charting.Visuals.RenderableSeries;
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// Interaction logic for LiveDataGraph.xaml
    /// </summary>
    public partial class LiveDataGraph : UserControl
    {
        public LiveDataGraph()
        {
            InitializeComponent();
        }
    }
}
