/*
 * Ellipse marker that stores its bounding corners in a USER_DEFINED_MARKER_POINT_ELLIPSE instance.
 * Each corner setter truncates the value to whole pixels, writes it into that instance, and then
 * sends the whole bounding rectangle to IrMarker through the ShapeMarker helper.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using ProtocolBuffers = Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers
{
public class EllipseMarker : ShapeMarker
{
	/// <summary>
	/// Creates both corner structures and the characteristics so the accessors below can
	/// dereference them. The casts need Instance to be the ellipse type that SetInstance returns.
	/// </summary>
	public EllipseMarker(string name) : base(name)
	{
		((USER_DEFINED_MARKER_POINT_ELLIPSE)Instance).markerPixelIndexUL = new ProtocolBuffers.PointStructure();
		((USER_DEFINED_MARKER_POINT_ELLIPSE)Instance).markerPixelIndexLR = new ProtocolBuffers.PointStructure();
		((USER_DEFINED_MARKER_POINT_ELLIPSE)Instance).characteristics = new ProtocolBuffers.MARKER_COMMON_CHARACTERISTICS();
	}

    public override System.Windows.Point UpperLeftPixel
	{
		get
		{
			ProtocolBuffers.PointStructure upperLeftPixel = ((USER_DEFINED_MARKER_POINT_ELLIPSE)Instance).markerPixelIndexUL;
			return new System.Windows.Point(upperLeftPixel.X, upperLeftPixel.Y);
		}
		set
		{
			ProtocolBuffers.PointStructure upperLeftPixel = ((USER_DEFINED_MARKER_POINT_ELLIPSE)Instance).markerPixelIndexUL;
			// The int cast truncates toward zero, so 10.7 is stored as 10.
			upperLeftPixel.X = (int)value.X;
			upperLeftPixel.Y = (int)value.Y;
		    // This must run after the corner is stored, because the helper reads both corners back
		    // through the getters.
		    SetRectEllipseIrMarkerCoordinates();
		}
	}

	public override System.Windows.Point LowerRightPixel
	{
		get
		{
			ProtocolBuffers.PointStructure lowerRightPixel = ((USER_DEFINED_MARKER_POINT_ELLIPSE)Instance).markerPixelIndexLR;
            return new System.Windows.Point(lowerRightPixel.X, lowerRightPixel.Y);
        }
		set
		{
			ProtocolBuffers.PointStructure lowerRightPixel = ((USER_DEFINED_MARKER_POINT_ELLIPSE)Instance).markerPixelIndexLR;
			lowerRightPixel.X = (int)value.X;
			lowerRightPixel.Y = (int)value.Y;
		    SetRectEllipseIrMarkerCoordinates();
		}
	}

	/// <summary>
	/// Do not use manually
	/// </summary>
	/// <returns></returns>
	protected override object SetInstance()
	{
		// The type returned here must match every cast to USER_DEFINED_MARKER_POINT_ELLIPSE in
		// this class.
		return new ProtocolBuffers.USER_DEFINED_MARKER_POINT_ELLIPSE(); 
	}

    

	
}
}
