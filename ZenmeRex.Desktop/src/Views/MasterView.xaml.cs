using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// The window the UI visualizer opens for <see cref="MasterViewModel"/> (found by its name).
    /// </summary>
    public partial class MasterView : StyledWindow
    {
        /// <summary>
        /// The shell starts its work (plug-ins, sign-in state) once the window is loaded.
        /// </summary>
        public MasterView(MasterViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
            Loaded += (sender, e) => viewModel.LoadCommand.Execute(null);
        }
    }
}
