using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// The window the UI visualizer opens for <see cref="CountryListViewModel"/> (found by its name).
    /// </summary>
    public partial class CountryListView : StyledWindow
    {
        public CountryListView(CountryListViewModel viewModel) : base(viewModel) => InitializeComponent();
    }
}
