/*
 * Code-behind for a XAML UserControl used as a tab; its constructor only loads the markup from
 * XAML.
 */
using System.Windows.Controls;

#region UsingDirectives
using ZenmeRex.Services;
using ZenmeRex.UserControls.CustomControls;
#endregion UsingDirectives

namespace ZenmeRex.Desktop.UserControls
{
    public partial class ToolsTab :UserControl
    {
        public ToolsTab()
        {
            InitializeComponent();
        }
    }
}
