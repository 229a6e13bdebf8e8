/*
 * Code-behind that only loads its XAML; any content the control shows must come from the markup
 * and its bindings.
 */
using ZenmeRex.ModelEntities;
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// Interaction logic for ThermalReportSummaryDetailsControl.xaml
    /// </summary>
    public partial class ThermalReportSummaryDetailsControl : UserControl
    {
        public ThermalReportSummaryDetailsControl()
        {
            InitializeComponent();
        }
    }
}
