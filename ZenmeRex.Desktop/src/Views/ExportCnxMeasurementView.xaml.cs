using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// The window the UI visualizer opens for <see cref="ExportCnxMeasurementViewModel"/> (found by its name).
    /// </summary>
    public partial class ExportCnxMeasurementView : StyledWindow
    {
        public ExportCnxMeasurementView(ExportCnxMeasurementViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
