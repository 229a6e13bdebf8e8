/*
 * Code-behind for a WPF user control; its constructor loads the associated XAML, and this part
 * does nothing else.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Assets.AssetBasicInfo
{
    /// <summary>
    /// Interaction logic for AssetInfoOverviewAssetStatusControl.xaml
    /// </summary>
    public partial class AssetInfoOverviewAssetStatusControl : UserControl
    {
        public AssetInfoOverviewAssetStatusControl()
        {
            this.InitializeComponent();
        }


    }
}
