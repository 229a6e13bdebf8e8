using ZenmeRex.Desktop.ViewModels.ProgressViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views.ProgressViews
{
    public partial class DownloadProgressView : StyledWindow
    {
        /// <summary>
        /// The base StyledWindow constructor receives the view model before InitializeComponent
        /// builds the controls bound to it.
        /// </summary>
        public DownloadProgressView(DownloadProgressViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
