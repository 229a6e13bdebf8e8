/*
 * Code-behind for the resistance graph control. The constructor only loads the XAML, and this
 * class adds no chart setup, fields or handlers.
 */
using SciChart.Charting.Visuals.RenderableSeries;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// Interaction logic for ResistanceGraphUserControl.xaml
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in camel case", Justification = "Control name should indicate feature")]
    public partial class ResistanceGraphUserControl : UserControl
    {
        public ResistanceGraphUserControl()
        {
            InitializeComponent();
        }
    }
}
