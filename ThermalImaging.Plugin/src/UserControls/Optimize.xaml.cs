/*
 * Code-behind for the Optimize user control; its constructor only loads the XAML layout through
 * InitializeComponent.
 */
using DevExpress.Xpf.Editors;
using ZenmeRex.Logger;
using System.Windows;
using System.Windows.Controls;

namespace ThermalImaging.Plugin.UserControls
{
    /// <summary>
    /// Interaction logic for Optimize.xaml
    /// </summary>
    public partial class Optimize : UserControl
    {
        public Optimize()
        {
            InitializeComponent();
        }
    }
}
