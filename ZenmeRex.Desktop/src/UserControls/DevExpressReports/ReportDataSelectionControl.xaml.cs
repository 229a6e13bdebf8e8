/*
 * Code-behind for a report data selection view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.DevExpressReports
{
    /// <summary>
    /// Interakční logika pro ReportDataSelectionControl.xaml
    /// </summary>
    public partial class ReportDataSelectionControl : UserControl
    {
        public ReportDataSelectionControl()
        {
            InitializeComponent();
        }
    }
}
