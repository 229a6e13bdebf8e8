/*
 * Orion remote display window that passes its RemoteDisplayOrionViewModel to the StyledWindow base
 * constructor, then loads its XAML layout, adding no logic.
 */
using System.Windows;
using ZenmeRex.UserControls.CustomControls;
using ThermalImaging.Plugin.ViewModels;
using System.Windows.Controls.Primitives;

namespace ThermalImaging.Plugin.Views
{
    /// <summary>
    /// Interaction logic for RemoteDisplayOrionView.xaml
    /// </summary>
    public partial class RemoteDisplayOrionView : StyledWindow
    {
        public RemoteDisplayOrionView(RemoteDisplayOrionViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
