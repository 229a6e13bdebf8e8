using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views.Assets.AssetCrud
{
    public partial class AssetContainerMoveView : StyledWindow
    {
        /// <summary>
        /// The base StyledWindow constructor receives the view model before InitializeComponent
        /// builds the controls bound to it.
        /// </summary>
        public AssetContainerMoveView(AssetContainerMoveViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
