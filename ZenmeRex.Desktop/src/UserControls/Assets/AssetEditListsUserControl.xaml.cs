using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenmeRex.Desktop.UserControls.Assets
{
    /// <summary>
    /// Interaction logic for AssetEditListsUserControl.xaml
    /// </summary>
    public partial class AssetEditListsUserControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssetEditListsUserControl"/> class.
        /// </summary>
        public AssetEditListsUserControl()
        {
            this.InitializeComponent();
            // Subscribing on Loaded rather than in the constructor means the DataContext has
            // already been set by then.
            this.Loaded += AssetEditListsUserControl_Loaded;
        }

        /// <summary>
        /// Handles the Loaded event of the AssetEditListsUserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void AssetEditListsUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ((ViewModels.Assets.Default.AssetEditListViewModel)this.DataContext).DeselectSelected += AssetEditListsUserControl_DeselectSelected;
        }

        /// <summary>
        /// Handles the DeselectSelected event of the AssetEditListsUserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void AssetEditListsUserControl_DeselectSelected(object sender, EventArgs e)
        {
            // The view model raises this event to clear the list selection, which it cannot do
            // directly from its own code.
            this.Lst_Assets.UnselectAll();
        }

        /// <summary>
        /// Lsts the assets key down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void Lst_Assets_KeyDown(object sender, KeyEventArgs e)
        {
            // Marking key events handled stops the list from reacting to the keyboard, such as
            // moving or changing the selection with arrow keys.
            e.Handled = true;
        }

        /// <summary>
        /// Lsts the assets key up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void Lst_Assets_KeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Btns the breadcrumb click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnBreadcrumb_Click(object sender, RoutedEventArgs e)
        {
            // The context menu is opened on click rather than on right-click, and is anchored
            // below the button.
            Button button = sender as Button;
            ContextMenu cm = button.ContextMenu;
            cm.PlacementTarget = button;
            cm.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            cm.IsOpen = true;
        }
    }
}
