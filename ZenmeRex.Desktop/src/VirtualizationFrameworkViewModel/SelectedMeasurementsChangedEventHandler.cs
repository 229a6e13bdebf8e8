/*
 * Defines the sender-and-arguments handler type for selected measurement change events.
 */
namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel
{
    public delegate void SelectedMeasurementsChangedEventHandler(object sender, SelectedMeasurementChangedEventArgs e);
}
