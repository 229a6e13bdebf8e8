using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Catel.Data;

namespace ZenmeRex.Desktop.UserControls.Assets
{
    /// <summary>
    /// Interaction logic for AssetTabSearchResultListUserControl.xaml
    /// </summary>
    public partial class AssetTabSearchResultListUserControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssetTabSearchResultListUserControl"/> class.
        /// </summary>
        public AssetTabSearchResultListUserControl()
        {
            // The XAML routes both key events of the results list to the handlers below.
            this.InitializeComponent();
        }

        /// <summary>
        /// Lsts the assets key up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void Lst_Assets_KeyUp(object sender, KeyEventArgs e)
        {
            // Marking this handled keeps key releases from acting on the search results list.
            e.Handled = true;
        }

        /// <summary>
        /// Lsts the assets key down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void Lst_Assets_KeyDown(object sender, KeyEventArgs e)
        {
            // Marking this handled keeps key presses from moving the selection in the search
            // results list.
            e.Handled = true;
        }
    }
}
