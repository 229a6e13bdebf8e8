/*
 * Code-behind for the measurement control; it only builds the controls defined in XAML.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.MeasurementInfoControls
{
    public partial class MeasurementControl : UserControl
    {
        public MeasurementControl()
        {
            InitializeComponent();
        }
    }
}
