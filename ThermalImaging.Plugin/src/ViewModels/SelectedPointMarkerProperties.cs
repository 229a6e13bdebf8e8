/*
 * Holds one point marker's name, label, IsRefernceMarker flag, average temperature as a double and
 * DeltaTValue as text, with no behavior.
 */
namespace ThermalImaging.Plugin.ViewModels
{
    public class SelectedPointMarkerProperties
    {
        public SelectedPointMarkerProperties()
        {
        }

        public string PointMarkerName { get; set; }
        public string Label { get; set; }
        public bool IsRefernceMarker { get; set; }
        public double AvgTemp { get; set; }
        public string DeltaTValue { get; set; }
    }
}
