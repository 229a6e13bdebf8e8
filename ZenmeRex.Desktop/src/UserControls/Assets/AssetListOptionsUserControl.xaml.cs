using System.Windows;
using System.Windows.Controls;


namespace ZenmeRex.Desktop.UserControls.Assets
{
    /// <summary>
    /// Interaction logic for AssetListOptionsUserControl.xaml
    /// </summary>
    public partial class AssetListOptionsUserControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssetListOptionsUserControl"/> class.
        /// </summary>
        public AssetListOptionsUserControl()
        {
            // This control has no code-behind logic; its layout is defined entirely in XAML.
            this.InitializeComponent();
        }
    }
}
