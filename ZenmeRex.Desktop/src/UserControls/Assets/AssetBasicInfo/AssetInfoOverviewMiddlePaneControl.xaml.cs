/*
 * Code-behind for a WPF user control; the constructor's InitializeComponent call creates the
 * elements and bindings declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Assets.AssetBasicInfo
{
    /// <summary>
    /// Interaction logic for AssetInfoOverviewMiddlePaneControl.xaml
    /// </summary>
    public partial class AssetInfoOverviewMiddlePaneControl : UserControl
    {
        public AssetInfoOverviewMiddlePaneControl()
        {
            this.InitializeComponent();
        }
    }
}
