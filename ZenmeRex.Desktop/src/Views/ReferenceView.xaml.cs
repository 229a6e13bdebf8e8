/*
 * A plain WPF window that uses the given view model as its data context and closes itself from a
 * click handler.
 */
using ZenmeRex.Desktop.ViewModels;
using System.Windows;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// Interaction logic for ReferenceView.xaml
    /// </summary>
    public partial class ReferenceView : Window
    {
        public ReferenceView(ReferenceViewModel viewModel)
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this view model.
            DataContext = viewModel;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
