/*
 * Code-behind for a user control that holds no logic beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    public partial class ThermalReportMeasurementOptionsControl : UserControl
    {
        public ThermalReportMeasurementOptionsControl()
        {
            InitializeComponent();
        }
    }
}
