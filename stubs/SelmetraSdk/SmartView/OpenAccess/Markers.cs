// Stand-in for the maker's SmartView SDK (not served): the markers of an image. A radiometric
// marker carries the readings it was given; they are not measured from pixels.
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.SmartView.Components
{
    public partial class Marker : IsiImage
    {
        public string Name { get; set; }

        public bool Visible { get; set; } = true;
    }

    public partial class MarkerRadiometric
    {
        public TemperatureRange TempRange { get; set; }

        public Temperature AverageTemp { get; set; }

        public Temperature BackgroundTemp { get; set; }

        public double Stdev { get; set; }

        public double? Emissivity { get; set; }
    }

    public partial class MarkerHot : MarkerPoint
    {
    }

    public partial class MarkerCold : MarkerPoint
    {
    }

    public partial class MarkerCenterPoint : MarkerPoint
    {
    }

    public partial class MarkerCenterBox : MarkerShape
    {
    }
}
