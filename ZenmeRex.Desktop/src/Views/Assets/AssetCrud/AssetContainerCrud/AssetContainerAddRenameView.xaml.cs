using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views.Assets.AssetCrud.AssetContainerCrud
{
    public partial class AssetContainerAddRenameView : StyledWindow
    {
        /// <summary>
        /// The base StyledWindow constructor receives the view model before InitializeComponent
        /// builds the controls bound to it.
        /// </summary>
        public AssetContainerAddRenameView(AssetContainerAddRenameControlBaseViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
