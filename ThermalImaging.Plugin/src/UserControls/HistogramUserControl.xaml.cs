/*
 * Hosts the histogram view by loading its XAML layout on construction.
 */
using System.Windows.Controls;

namespace ThermalImaging.Plugin.UserControls
{
    public partial class HistogramUserControl : UserControl
    {
        public HistogramUserControl()
        {
            InitializeComponent();
        }
    }
}
