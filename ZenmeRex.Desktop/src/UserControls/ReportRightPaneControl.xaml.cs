/*
 * Code-behind for the report's right pane. Its constructor only builds the XAML content, and it
 * holds no state of its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// Interaction logic for ReportRightPaneControl.xaml
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in camel case", Justification = "Control name should indicate feature")]
    public partial class ReportRightPaneControl : UserControl
    {
        public ReportRightPaneControl()
        {
            InitializeComponent();
        }
    }
}
