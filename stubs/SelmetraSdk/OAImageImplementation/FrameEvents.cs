// Stand-in for the maker's thermal-image SDK (not served): frame events, colour engine, temperature
// source and marker statistics of a streamed image. Plain holders of what they are given.
using System.Drawing;

namespace Selmetra.Thermography.IRAccess.OAImageImplementation
{
    public partial class FrameEventController
    {
    }

    public partial class ColorEngine_Implementation
    {
    }

    public partial class ImageTemperatureSource
    {
    }

    /// <summary>The statistics the camera sends with a frame: where the hot and cold points are and the standard readings (Celsius).</summary>
    public partial class MarkerStatistics
    {
        public Point Hotpoint_Index { get; set; }
        public Point Coldpoint_Index { get; set; }
        public double HotpointTempC { get; set; }
        public double ColdpointTempC { get; set; }
        public double CenterpointTempC { get; set; }
        public double CenterBoxMinTempC { get; set; }
        public double CenterBoxMaxTempC { get; set; }
        public double CenterBoxAvgTempC { get; set; }
        public double CenterBoxStdDevC { get; set; }
    }
}
