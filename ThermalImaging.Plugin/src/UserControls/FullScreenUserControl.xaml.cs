/*
 * Window that passes its FullScreenViewModel to the StyledWindow base constructor, then loads its
 * own XAML layout.
 */
using Catel.MVVM;
using ZenmeRex.UserControls.CustomControls;
using ThermalImaging.Plugin.ViewModels;

namespace ThermalImaging.Plugin.UserControls
{
    public partial class FullScreenUserControl : StyledWindow
    {
        public FullScreenUserControl(FullScreenViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }

    }
}
