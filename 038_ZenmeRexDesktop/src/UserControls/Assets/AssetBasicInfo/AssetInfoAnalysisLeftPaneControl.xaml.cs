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
            // The XAML for this pane holds the analysis test-point tree, named so its selection
            // can be handed to the command.
            this.InitializeComponent();
        }


    }
}
