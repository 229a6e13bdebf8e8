/*
 * Remote display control whose parameterless constructor only loads its XAML, so it sets no
 * DataContext in code.
 */
using System.Windows.Controls;
using ThermalImaging.Plugin.ViewModels;
using ZenmeRex.UserControls.CustomControls;

namespace ThermalImaging.Plugin.Views
{
    /// <summary>
    /// Interaction logic for RemoteDisplayUserControl.xaml
    /// </summary>
    public partial class RemoteDisplayUserControl : UserControl
    {
        public RemoteDisplayUserControl()
        {
            InitializeComponent();
        }
    }
}
