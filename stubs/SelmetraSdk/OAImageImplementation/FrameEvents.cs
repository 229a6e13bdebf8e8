// Stand-in for the maker's thermal-image SDK (not served): frame events, colour engine and marker
// statistics of a streamed image.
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

    public partial class MarkerStatistics
    {
    }
}
