// Stand-in for the thermal SDK (not served): the calibration range of an image as text in a unit
// (open-access images carry one), and the image kind of an infrared video.
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.SmartView.Components
{
    public partial class IsiImage
    {
        /// <summary>The image's calibration range in the unit, or null for an image without one.</summary>
        public string GetFormattedCalRange(TemperatureUnit unit)
        {
            return (this as OpenAccessPlugIn.OANemesisImage)?.CalRange?.Format(unit);
        }
    }

    /// <summary>An infrared video: an image whose frames are played back.</summary>
    public partial class IrVideo : IsiImage
    {
    }
}
