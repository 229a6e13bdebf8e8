using System.Windows;
using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views.Assets.AssetCrud
{
    public partial class MoveTestPointView : StyledWindow
    {
        /// <summary>
        /// The base StyledWindow constructor receives the view model before InitializeComponent
        /// builds the controls bound to it.
        /// </summary>
        public MoveTestPointView(AssetTestPointsMovetreeViewModel viewModel) : base(viewModel) => InitializeComponent();

        /// <summary>
        /// At the end of the test-point tree, fetches its next page (100 at a time). The handler
        /// casts the parameter to short and loads nothing for zero, so the page size is passed.
        /// </summary>
        private void TestPointMoveTree_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight)
            {
                (((FrameworkElement)sender).DataContext as AssetTestPointsTreeBaseViewModel)?.FetchMoreDataCommand.Execute((short)100);
            }
        }
    }
}
