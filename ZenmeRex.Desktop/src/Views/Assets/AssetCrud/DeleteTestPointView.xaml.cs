using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views.Assets.AssetCrud
{
    public partial class DeleteTestPointView : StyledWindow
    {
        /// <summary>
        /// The base StyledWindow constructor receives the view model before InitializeComponent
        /// builds the controls bound to it.
        /// </summary>
        public DeleteTestPointView(DeleteTestPointViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
