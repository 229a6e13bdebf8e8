/*
 * Plain WPF window for reference data that binds to the given ReferenceViewModel through
 * DataContext and closes itself whenever its click handler runs.
 */
using System.Windows;
using ThermalImaging.Plugin.ViewModels;
using System.Windows.Controls.Primitives;

namespace ThermalImaging.Plugin.Views
{
    /// <summary>
    /// Interaction logic for ReferenceView.xaml
    /// </summary>
    public partial class ReferenceView : Window
    {
        public ReferenceView(ReferenceViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        }
}
