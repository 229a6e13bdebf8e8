/*
 * Code-behind for a reports sub-tab view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.DevExpressReports
{
    /// <summary>
    /// Interakční logika pro ArchivedReportsSubTabControl.xaml
    /// </summary>
    public partial class ArchivedReportsSubTabControl : UserControl
    {
        public ArchivedReportsSubTabControl()
        {
            InitializeComponent();
        }
    }
}
