/*
 * Code-behind for a report fields selection view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.DevExpressReports
{
    /// <summary>
    /// Interakční logika pro ReportFieldsSelectionControl.xaml
    /// </summary>
    public partial class ReportFieldsSelectionControl : UserControl
    {
        public ReportFieldsSelectionControl()
        {
            InitializeComponent();
        }
    }
}
