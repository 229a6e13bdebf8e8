/*
 * Code-behind for the main user control. It does nothing beyond building its XAML-defined content
 * in the constructor, and it declares no fields, properties or event handlers.
 */
using ZenmeRex.Desktop.UserControls.DevExpressReports;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// Interaction logic for MainUserControl.xaml
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in camel case", Justification = "Control name should indicate feature")]
    public partial class MainUserControl : UserControl
    {
        public MainUserControl()
        {
            InitializeComponent();
        }
    }
}
