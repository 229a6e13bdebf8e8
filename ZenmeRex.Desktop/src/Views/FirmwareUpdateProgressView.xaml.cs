using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// The window the UI visualizer opens for <see cref="FirmwareUpdateProgressViewModel"/> (found by its name).
    /// </summary>
    public partial class FirmwareUpdateProgressView : StyledWindow
    {
        public FirmwareUpdateProgressView(FirmwareUpdateProgressViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
