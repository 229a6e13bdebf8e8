using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// The window the UI visualizer opens for <see cref="NameCountryListViewModel"/> (found by its name).
    /// </summary>
    public partial class NameCountryListView : StyledWindow
    {
        public NameCountryListView(NameCountryListViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
