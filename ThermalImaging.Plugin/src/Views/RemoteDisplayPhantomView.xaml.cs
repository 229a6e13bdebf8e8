/*
 * Phantom remote display window that passes its RemoteDisplayPhantomViewModel to the StyledWindow
 * base constructor and then loads its XAML layout, adding no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using ZenmeRex.UserControls.CustomControls;
using ThermalImaging.Plugin.ViewModels;


namespace ThermalImaging.Plugin.Views
{
    /// <summary>
    /// Interaction logic for RemoteDisplayPhantomView.xaml
    /// </summary>
    public partial class RemoteDisplayPhantomView : StyledWindow
    {
        public RemoteDisplayPhantomView(RemoteDisplayPhantomViewModel viewModel) : base(viewModel)        {           
            InitializeComponent();     
            
        }
       
    }
}
