using System.Windows;
using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels.Assets.Default;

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

        /// <summary>
        /// At the end of the test-point tree, fetches its next page (100 at a time). The handler
        /// casts the parameter to short and loads nothing for zero, so the page size is passed.
        /// </summary>
        private void UI_AssetAnalysis_TestPointsTree_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight)
            {
                (((FrameworkElement)sender).DataContext as AssetTestPointsTreeBaseViewModel)?.FetchMoreDataCommand.Execute((short)100);
            }
        }
    }
}
