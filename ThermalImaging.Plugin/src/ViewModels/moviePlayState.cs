/*
 * Movie player states; playing is zero and the rest count up from one.
 */
namespace ThermalImaging.Plugin.ViewModels
{
    public enum moviePlayState
    {
        playing = 0,
        pausedBeginning,
        pausedMiddle,
        pausedEnd,
        seeking,
        unplayable,
        streaming,
        recording
    }
}
