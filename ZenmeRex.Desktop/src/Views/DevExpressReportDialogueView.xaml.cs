using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// The window the UI visualizer opens for <see cref="DevExpressReportDialogueViewModel"/> (found by its name).
    /// </summary>
    public partial class DevExpressReportDialogueView : StyledWindow
    {
        public DevExpressReportDialogueView(DevExpressReportDialogueViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
