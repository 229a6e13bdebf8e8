/*
 * Code-behind for the export measurement view. Its constructor only builds the XAML content and
 * adds no state or handlers.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// Interaction logic for ExportCnxMeasurementControl.xaml
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in camel case", Justification = "Control name should indicate feature")]
    public partial class ExportCnxMeasurementControl : UserControl
    {
        public ExportCnxMeasurementControl()
        {
            InitializeComponent();
        }
    }
}
