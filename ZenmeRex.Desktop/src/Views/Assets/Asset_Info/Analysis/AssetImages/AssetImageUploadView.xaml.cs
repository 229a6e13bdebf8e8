using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views.Assets.Asset_Info.Analysis.AssetImages
{
    public partial class AssetImageUploadView : StyledWindow
    {
        /// <summary>
        /// The base StyledWindow constructor receives the view model before InitializeComponent
        /// builds the controls bound to it.
        /// </summary>
        public AssetImageUploadView(AssetImageUploadViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
