/*
 * Holds no logic beyond InitializeComponent, so changing this view means editing its XAML rather
 * than this class.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.MeasurementInfoControls
{
    // <summary>
    // Interaction logic for NonThermalMeasurementInfoControl.xaml
    // </summary>
    public partial class NonThermalMeasurementInfoControl : UserControl
    {
        public NonThermalMeasurementInfoControl()
        {
            this.InitializeComponent();
        }
    }
}
