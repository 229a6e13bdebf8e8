/*
 * Code-behind for a XAML control whose click handler opens a button's context menu directly below
 * that button.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    public partial  class ReportsControl
    {
        public ReportsControl()
        {
            InitializeComponent();
        }
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var button =  sender as Button;
            button.ContextMenu.IsEnabled = true;
            // Target and placement are set before IsOpen, so the menu opens already positioned
            // under the button.
            button.ContextMenu.PlacementTarget = sender as Button;
            button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            button.ContextMenu.IsOpen = true;
        }
    }
}
