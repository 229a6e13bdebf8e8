/*
 * Marker-editing window that calls the parameterless StyledWindow base constructor and then loads
 * its XAML; it takes no view model.
 */
using System.Windows;


using ZenmeRex.UserControls.CustomControls;
using ThermalImaging.Plugin.ViewModels;


namespace ThermalImaging.Plugin.Views
{
    /// <summary>
    /// Interaction logic for EditMarker.xaml
    /// </summary>
    public partial class EditMarker : StyledWindow
    {
        public EditMarker()
            : base()
        {
            InitializeComponent();
        }
    }
}
