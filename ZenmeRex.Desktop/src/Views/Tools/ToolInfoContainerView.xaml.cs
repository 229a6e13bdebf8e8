using ZenmeRex.Desktop.ViewModels.Tools.Default;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views.Tools
{
    public partial class ToolInfoContainerView : StyledWindow
    {
        /// <summary>
        /// The base StyledWindow constructor receives the view model before InitializeComponent
        /// builds the controls bound to it.
        /// </summary>
        public ToolInfoContainerView(ToolInfoContainerViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
