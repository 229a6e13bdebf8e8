/*
 * Point marker tagged in its constructor with the key ZipFileLoader returns for "Coldpoint".
 */
using Selmetra.Thermography.IRAccess;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers
{
public class ColdPointMarker : PointMarker
{
    public ColdPointMarker(string name)
        : base(name)
    {
        StandardMarkerKeyName = ZipFileLoader.GetKeyFor("Coldpoint");
    }
}
}
