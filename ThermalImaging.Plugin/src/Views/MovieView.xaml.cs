/*
 * Movie window; the constructor passes MovieViewModel to the StyledWindow base and then loads its
 * XAML markup.
 */
using ZenmeRex.UserControls.CustomControls;
using ThermalImaging.Plugin.ViewModels;


namespace ThermalImaging.Plugin.Views
{
    /// <summary>
    /// Interaction logic for MovieView.xaml
    /// </summary>
    public partial class MovieView : StyledWindow
    {
        public MovieView(MovieViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
