using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// The window the UI visualizer opens for <see cref="CnxDownloadProgressViewModel"/> (found by its name).
    /// </summary>
    public partial class CnxDownloadProgressView : StyledWindow
    {
        public CnxDownloadProgressView(CnxDownloadProgressViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
