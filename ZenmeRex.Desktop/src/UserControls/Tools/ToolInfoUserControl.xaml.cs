/*
 * Code-behind for a WPF user control that has no behavior of its own beyond loading its XAML
 * content on construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Tools
{
    /// <summary>
    ///     Interaction logic for ToolInfoUserControl.xaml
    /// </summary>
    public partial class ToolInfoUserControl : UserControl
    {
        #region Constructors

        public ToolInfoUserControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
