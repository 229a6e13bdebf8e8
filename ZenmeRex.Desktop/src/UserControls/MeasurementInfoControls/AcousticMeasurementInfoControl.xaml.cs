/*
 * Only loads its XAML in the constructor, so this measurement info view's layout and bindings are
 * defined in markup.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.MeasurementInfoControls
{
    // <summary>
    // Interaction logic for AcousticMeasurementInfoControl.xaml
    // </summary>
    public partial class AcousticMeasurementInfoControl : UserControl
    {
        public AcousticMeasurementInfoControl()
        {
            this.InitializeComponent();
        }
    }
}
