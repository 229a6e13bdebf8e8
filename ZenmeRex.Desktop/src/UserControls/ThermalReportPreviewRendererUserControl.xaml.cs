/*
 * Code-behind with no logic of its own; the control's content and behaviour come from its XAML
 * markup.
 */
using ZenmeRex.Language;
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// Interaction logic for ThermalReportPreviewRendererUserControl.xaml
    /// </summary>
    public partial class ThermalReportPreviewRendererUserControl : UserControl
    {
        public ThermalReportPreviewRendererUserControl()
        {
            InitializeComponent();
        }
    }
}
