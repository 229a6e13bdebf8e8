/*
 * Point marker whose constructor tags it with the standard key ZipFileLoader returns for
 * "Centerpoint".
 */
using Selmetra.Thermography.IRAccess;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers
{
public class CenterPointMarker : PointMarker
{
    public CenterPointMarker(string name)
        : base(name)
    {
        StandardMarkerKeyName = ZipFileLoader.GetKeyFor("Centerpoint");
    }
}
}
