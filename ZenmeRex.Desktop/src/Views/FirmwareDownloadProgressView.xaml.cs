using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// The window the UI visualizer opens for <see cref="FirmwareDownloadProgressViewModel"/> (found by its name).
    /// </summary>
    public partial class FirmwareDownloadProgressView : StyledWindow
    {
        public FirmwareDownloadProgressView(FirmwareDownloadProgressViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
