using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// The window the UI visualizer opens for <see cref="SlimUpdateViewModel"/> (found by its name).
    /// </summary>
    public partial class SlimUpdateView : StyledWindow
    {
        public SlimUpdateView(SlimUpdateViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
