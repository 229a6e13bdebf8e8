using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// The window the UI visualizer opens for <see cref="ViewNonDevExpressReportViewModel"/> (found by its name).
    /// </summary>
    public partial class ViewNonDevExpressReportView : StyledWindow
    {
        public ViewNonDevExpressReportView(ViewNonDevExpressReportViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
