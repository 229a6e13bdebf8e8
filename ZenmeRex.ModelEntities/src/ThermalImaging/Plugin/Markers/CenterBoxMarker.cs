/*
 * Rectangle marker whose constructor tags it with the standard key ZipFileLoader returns for
 * "Centerbox".
 */
using Selmetra.Thermography.IRAccess;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers
{
public class CenterBoxMarker : RectangleMarker
{
    public CenterBoxMarker(string name)
        : base(name)
    {
        StandardMarkerKeyName = ZipFileLoader.GetKeyFor("Centerbox");
    }
}
}
