/*
 * Marks key and scroll-changed routed events as handled, so they stop bubbling past this control
 * to its ancestors; otherwise it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenmeRex.Desktop.UserControls.InspectionRounds
{
    /// <summary>
    /// Interaction logic for InspectionRountAssetListUserControl.xaml
    /// </summary>
    public partial class InspectionRountAssetListUserControl : UserControl
    {
        public InspectionRountAssetListUserControl()
        {
            InitializeComponent();
        }

        private void Lst_Assets_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        private void Lst_Assets_KeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Keeps scroll changes from reaching enclosing scroll viewers or parent handlers.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            e.Handled = true;
        }
    }
}
