/*
 * Code-behind for the group actions view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.FolderView
{
    /// <summary>
    /// Interakční logika pro GroupActionsControl.xaml
    /// </summary>
    public partial class GroupActionsControl : UserControl
    {
        public GroupActionsControl()
        {
            InitializeComponent();
        }
    }
}
