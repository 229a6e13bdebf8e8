/*
 * Hosts the batch edit view by loading its XAML layout on construction.
 */
using System.Windows.Controls;

namespace ThermalImaging.Plugin.UserControls
{
    public partial class BatchEditControl : UserControl
    {
        public BatchEditControl()
        {
            InitializeComponent();
        }
    }
}
