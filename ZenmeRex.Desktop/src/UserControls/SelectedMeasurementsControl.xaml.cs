/*
 * Code-behind for a XAML UserControl; its constructor only loads the markup from XAML.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    public partial class SelectedMeasurementsControl :UserControl
    {
        public SelectedMeasurementsControl()
        {
            InitializeComponent();
        }
    }
}
