/*
 * Only calls InitializeComponent, so everything this toolbar shows or binds comes from its XAML
 * markup.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.MeasurementInfoControls
{
    // <summary>
    // Interaction logic for MeasurementInfoToolbarControl.xaml
    // </summary>
    public partial class MeasurementInfoToolbarControl : UserControl
    {
        public MeasurementInfoToolbarControl()
        {
            this.InitializeComponent();
        }
    }
}
