/*
 * Code-behind with no logic: constructing the control just loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// Interaction logic for ThermalReportToolBarControl.xaml
    /// </summary>
    public partial class ThermalReportToolBarControl : UserControl
    {
        public ThermalReportToolBarControl()
        {
            InitializeComponent();
        }

    }
}
