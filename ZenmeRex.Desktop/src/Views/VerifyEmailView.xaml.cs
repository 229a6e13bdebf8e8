using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// The window the UI visualizer opens for <see cref="VerifyEmailViewModel"/> (found by its name).
    /// </summary>
    public partial class VerifyEmailView : StyledWindow
    {
        public VerifyEmailView(VerifyEmailViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
