// Stand-in for the maker's USB camera plug-in (a device, not served): whether the camera's radio
// firmware may be upgraded along with the camera's own; off unless the host switches it on.
namespace Selmetra.Thermography.SmartView.RomulusPlugIn
{
    public static partial class RomulusCnxUpgrade
    {
        public static bool AllowUpgrades { get; set; }
    }
}
