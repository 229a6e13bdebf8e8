// Stand-in for the maker's thermal-image SDK (not served): the markers of an infrared image and
// their collection. Readings are those the marker was given.
namespace Selmetra.Thermography.IRAccess
{
    public partial class IRMarker
    {
    }

    public partial class IRMarker2 : IRMarker
    {
    }

    public partial class MarkersCollection
    {
    }

    public enum IR_MARKER_TYPE
    {
        IR_MARKER_HOTSPOT = 0,
        IR_MARKER_COLDSPOT,
        IR_MARKER_CENTERSPOT,
        IR_MARKER_CENTERBOX,
        POINT_MARKER,
        RECTANGLE_MARKER,
        POLYGON_MARKER,
        POINT_LINE_MARKER,
        POINT_ELLIPSE_MARKER
    }
}
