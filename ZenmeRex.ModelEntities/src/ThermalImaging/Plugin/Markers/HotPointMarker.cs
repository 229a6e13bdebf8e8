using Selmetra.Thermography.IRAccess;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers
{
public class HotPointMarker : PointMarker
{
    public HotPointMarker(string name)
        : base(name)
    {
        // Tags this point marker with the standard key for "Hotpoint".
        StandardMarkerKeyName = ZipFileLoader.GetKeyFor("Hotpoint");
    }
}
}
