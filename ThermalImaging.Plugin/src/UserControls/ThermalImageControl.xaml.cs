/*
 * Code-behind for ThermalImageControl; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace ThermalImaging.Plugin.UserControls
{
    /// <summary>
    /// Interaction logic for ThermalImageControl.xaml
    /// </summary>
    public partial class ThermalImageControl : UserControl
    {
        public ThermalImageControl()
        {
            InitializeComponent();
        }
    }
}
