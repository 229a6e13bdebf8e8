/*
 * Code-behind for a WPF user control that loads its XAML markup.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Assets.AssetBasicInfo
{
    /// <summary>
    /// Interaction logic for AssetInfoOverviewLeftPaneControl.xaml
    /// </summary>
    public partial class AssetInfoOverviewLeftPaneControl : UserControl
    {
        public AssetInfoOverviewLeftPaneControl()
        {
            // Named elements from the markup stay null until this call returns.
            this.InitializeComponent();
        }
    }
}
