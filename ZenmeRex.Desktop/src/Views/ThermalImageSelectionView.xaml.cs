/*
 * Opens the thermal image selection window at 90% of the primary screen's size, and both button
 * handlers only close it.
 */
using System.Windows;
using ZenmeRex.Desktop.ViewModels;

namespace ZenmeRex.Desktop.Views
{
    public partial class ThermalImageSelectionView
    {
        public ThermalImageSelectionView(ThermalImageSelectionViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
            // For example, a primary screen height of 1080 gives a window height of 972; the size
            // is set once, here.
            Height = SystemParameters.PrimaryScreenHeight * 0.9;
            Width = SystemParameters.PrimaryScreenWidth * 0.9;
        }

        private void On_Selection_Done(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
