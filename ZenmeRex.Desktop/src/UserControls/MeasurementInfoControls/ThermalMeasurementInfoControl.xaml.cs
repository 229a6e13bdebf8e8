/*
 * Adds nothing to UserControl beyond loading its XAML, so its visual tree and bindings are changed
 * in markup only.
 */
using System.Windows.Controls;
using System.Windows;

namespace ZenmeRex.Desktop.UserControls.MeasurementInfoControls
{
    // <summary>
    // Interaction logic for ThermalMeasurementInfoControl.xaml
    // </summary>
    public partial class ThermalMeasurementInfoControl : UserControl
    {
        public ThermalMeasurementInfoControl()
        {
            this.InitializeComponent();
        }
    }
}
