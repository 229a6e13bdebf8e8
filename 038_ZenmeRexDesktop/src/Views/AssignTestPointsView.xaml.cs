using System.Windows;
using ZenmeRex.Desktop.ViewModels;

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
    }
}
