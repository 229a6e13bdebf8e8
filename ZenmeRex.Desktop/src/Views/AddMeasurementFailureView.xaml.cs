using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// The window the UI visualizer opens for <see cref="AddMeasurementFailureViewModel"/> (found by its name).
    /// </summary>
    public partial class AddMeasurementFailureView : StyledWindow
    {
        public AddMeasurementFailureView(AddMeasurementFailureViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
