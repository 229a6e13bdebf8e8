/*
 * Hosts the blending level view by loading its XAML layout on construction.
 */
using System.Windows.Controls;

namespace ThermalImaging.Plugin.UserControls
{
    public partial class BlendingLevelUserControl : UserControl
    {
        public BlendingLevelUserControl()
        {
            InitializeComponent();
        }
    }
}
