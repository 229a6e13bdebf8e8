/*
 * Lists the marker data sampling intervals. Values match the names in milliseconds, and AllFrames
 * is 0.
 */
namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin
{
    public enum MarkerDataIntervalType
    {
        AllFrames = 0,
        HalfSecond = 500,
        OneSecond = 1000,
        ThirtySeconds = 30000,
    }
}
