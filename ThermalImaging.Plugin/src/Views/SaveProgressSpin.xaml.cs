/*
 * Save progress window that passes its view model to the StyledWindow base and loads its XAML. If
 * the DataContext is then a SaveProgressSpinViewModel, it subscribes that view model's handler to
 * the window's Closing event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZenmeRex.UserControls.CustomControls;
using ThermalImaging.Plugin.ViewModels;

namespace ThermalImaging.Plugin.Views
{
    /// <summary>
    /// Interaction logic for SaveProgressSpin.xaml
    /// </summary>
    public partial class SaveProgressSpin : StyledWindow
    {
        public SaveProgressSpin(SaveProgressSpinViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
            if (DataContext is SaveProgressSpinViewModel) this.Closing += (DataContext as SaveProgressSpinViewModel).SaveProgressSpinView_Closing;
        }
    }
}
