using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenmeRex.Desktop.UserControls.Assets
{
    /// <summary>
    /// Interaction logic for AssetListsUserControl.xaml
    /// </summary>
    public partial class AssetListsUserControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssetListsUserControl"/> class.
        /// </summary>
        public AssetListsUserControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Lsts the assets key down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void Lst_Assets_KeyDown(object sender, KeyEventArgs e)
        {
            // Key presses are swallowed so the list does not change its selection or scroll from
            // the keyboard.
            e.Handled = true;
        }

        /// <summary>
        /// Lsts the assets key up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void Lst_Assets_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyUp is swallowed as well, so neither half of a key press reaches the list.
            e.Handled = true;
        }
    }
}
