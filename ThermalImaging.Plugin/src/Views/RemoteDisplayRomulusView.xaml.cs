/*
 * Romulus remote display window that passes its RemoteDisplayRomulusViewModel to the StyledWindow
 * base constructor, then loads its XAML layout, adding no logic.
 */
using System.Windows;
using System.Windows.Controls;
using Raylib.IO.USB.Romulus;
using ZenmeRex.UserControls.CustomControls;
using ThermalImaging.Plugin.ViewModels;

namespace ThermalImaging.Plugin.Views
{
    /// <summary>
    /// Interaction logic for RemoteDisplayRomulusView.xaml
    /// </summary>
    public partial class RemoteDisplayRomulusView : StyledWindow
    {
        public RemoteDisplayRomulusView(RemoteDisplayRomulusViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
