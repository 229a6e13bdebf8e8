using System.Windows;
using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels.Assets.Default;

namespace ZenmeRex.Desktop.UserControls.Assets.AssetBasicInfo
{
    /// <summary>
    /// Interaction logic for TestPointsUserControl.xaml
    /// </summary>
    public partial class TestPointsUserControl : UserControl
    {
        /// <summary>
        /// Shows the test-point tree above an add-test-point button.
        /// </summary>
        public TestPointsUserControl()
        {
            // Loads the XAML so the tree and button fields are assigned.
            this.InitializeComponent();
        }

        /// <summary>
        /// At the end of the test-point tree, fetches its next page (100 at a time). The handler
        /// casts the parameter to short and loads nothing for zero, so the page size is passed.
        /// </summary>
        private void UI_Assets_TestPointsTree_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight)
            {
                (((FrameworkElement)sender).DataContext as AssetTestPointsTreeBaseViewModel)?.FetchMoreDataCommand.Execute((short)100);
            }
        }
    }
}
