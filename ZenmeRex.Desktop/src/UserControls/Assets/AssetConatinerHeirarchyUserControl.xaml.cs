using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Assets
{
    /// <summary>
    /// Class AssetConatinerHeirarchyUserControl
    /// </summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    public partial class AssetConatinerHeirarchyUserControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssetConatinerHeirarchyUserControl"/> class.
        /// </summary>
        public AssetConatinerHeirarchyUserControl()
        {
            // The control has no code-behind logic; the tree is defined in XAML.
            this.InitializeComponent();
        }
    }
}
