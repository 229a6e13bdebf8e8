using System.Windows;
using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.Assets.Default;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// Interaction logic for AssignTestPointsView.xaml
    /// </summary>
    public partial class AssignTestPointsView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssignTestPointsView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public AssignTestPointsView(AssignTestPointsViewModel viewModel) : base(viewModel)
        {
            // The assign button pinned bottom-right is created here, after the base has received
            // the view model.
            InitializeComponent();
        }

        /// <summary>
        /// At the end of the test-point tree, fetches its next page (100 at a time). The handler
        /// casts the parameter to short and loads nothing for zero, so the page size is passed.
        /// </summary>
        private void AssignTestPointsTree_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight)
            {
                (((FrameworkElement)sender).DataContext as AssetTestPointsTreeBaseViewModel)?.FetchMoreDataCommand.Execute((short)100);
            }
        }
    }
}
