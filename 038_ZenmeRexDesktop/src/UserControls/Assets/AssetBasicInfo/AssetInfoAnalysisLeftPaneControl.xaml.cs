using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Assets.AssetBasicInfo
{
    /// <summary>
    /// Interaction logic for AssetInfoAnalysisLeftPaneControl.xaml
    /// </summary>
    public partial class AssetInfoAnalysisLeftPaneControl : UserControl
    {
        public AssetInfoAnalysisLeftPaneControl()
        {
            // The XAML for this pane holds only an empty Grid, so this call creates no named
            // elements.
            this.InitializeComponent();
        }


    }
}
