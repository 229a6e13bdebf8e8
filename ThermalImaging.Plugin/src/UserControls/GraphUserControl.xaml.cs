/*
 * Hosts the graph view by loading its XAML layout on construction.
 */
using System.Windows.Controls;

namespace ThermalImaging.Plugin.UserControls
{
    public partial class GraphUserControl : UserControl
    {
        public GraphUserControl()
        {
            InitializeComponent();
        }
    }
}
