/*
 * Replaces default mouse-wheel scrolling of the ScrollViewer that GrdItems exposes with a fixed
 * small step in the wheel's direction, then stops the event so nothing else scrolls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// Interaction logic for ThermalReportCreationMiddlePaneControl.xaml
    /// </summary>
    public partial class ThermalReportCreationMiddlePaneControl : UserControl
    {
        public ThermalReportCreationMiddlePaneControl()
        {
            InitializeComponent();
        }

        private void Grid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only the sign of Delta counts: -120 and -240 both move the offset down by 0.02, and
            // zero leaves it unchanged.
            if (e.Delta < 0)
            {
                GrdItems.ScrollViewer.ScrollToVerticalOffset(GrdItems.ScrollViewer.VerticalOffset + 0.02);
            }
            else if (e.Delta > 0)
            {
                GrdItems.ScrollViewer.ScrollToVerticalOffset(GrdItems.ScrollViewer.VerticalOffset - 0.02);
            }

            // Handled means this event doesn't any further   
            e.Handled = true;
        }

    }
}
