/*
 * Code-behind for the report templates control; it only builds its XAML-defined controls.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    public partial class ReportTemplatesControl : UserControl
    {
        public ReportTemplatesControl()
        {
            InitializeComponent();
        }
    }
}
