using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// The window the UI visualizer opens for <see cref="AssetTabCoachMarkControlViewModel"/> (found by its name).
    /// </summary>
    public partial class AssetTabCoachMarkControlView : StyledWindow
    {
        public AssetTabCoachMarkControlView(AssetTabCoachMarkControlViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
