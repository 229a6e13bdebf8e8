using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Assets.AssetCrud
{
    /// <summary>
    /// Class AddAssetBasicInfoUserControl
    /// </summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    public partial class AddAssetBasicInfoUserControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddAssetBasicInfoUserControl"/> class.
        /// </summary>
        public AddAssetBasicInfoUserControl()
        {
            // The control has no code-behind logic; the form fields are laid out in XAML.
            this.InitializeComponent();
        }
    }
}
