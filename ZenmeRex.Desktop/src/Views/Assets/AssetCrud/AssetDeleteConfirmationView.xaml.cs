using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views.Assets.AssetCrud
{
    public partial class AssetDeleteConfirmationView : StyledWindow
    {
        /// <summary>
        /// The base StyledWindow constructor receives the view model before InitializeComponent
        /// builds the controls bound to it.
        /// </summary>
        public AssetDeleteConfirmationView(AssetDeleteConfirmationViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
