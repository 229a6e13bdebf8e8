/*
 * Code-behind for the reports tab view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.DevExpressReports
{
    /// <summary>
    /// Interakční logika pro ReportsTabControl.xaml
    /// </summary>
    public partial class ReportsTabControl : UserControl
    {
        public ReportsTabControl()
        {
            InitializeComponent();
        }
    }
}
