using System.Windows;
using ZenmeRex.Desktop.ViewModels;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// Interaction logic for AssetAssignView.xaml
    /// </summary>
    public partial class AssetAssignView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssetAssignView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public AssetAssignView(AssetAssignViewModel viewModel)
            : base(viewModel)
        {
            // The grid shows the container tree and asset list of the view model passed to the
            // base.
            InitializeComponent();
        }
    }
}
