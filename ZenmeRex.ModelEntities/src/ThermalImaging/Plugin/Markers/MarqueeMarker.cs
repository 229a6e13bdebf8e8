/*
 * Rectangle-shaped marker that stores its corners in a USER_DEFINED_MARKER_RECTANGLE instance, as
 * RectangleMarker does, but derives directly from ShapeMarker. Corner setters truncate to whole
 * pixels, write into the instance, and send the bounding rectangle to IrMarker. The setters do not
 * raise BoundsChanged; that event fires only when OnBoundsChanged is called.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using ProtocolBuffers = Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers
{
public   class MarqueeMarker : ShapeMarker
{
	/// <summary>
	/// Creates both corner structures and the characteristics so the accessors never dereference a
	/// missing object.
	/// </summary>
	public MarqueeMarker(string name) : base(name)
	{
		((USER_DEFINED_MARKER_RECTANGLE)Instance).markerPixelIndexUL = new ProtocolBuffers.PointStructure();
		((USER_DEFINED_MARKER_RECTANGLE)Instance).markerPixelIndexLR = new ProtocolBuffers.PointStructure();
		((USER_DEFINED_MARKER_RECTANGLE)Instance).characteristics = new ProtocolBuffers.MARKER_COMMON_CHARACTERISTICS();
	}

    /// <summary>
    /// This nested delegate type is separate from RectangleMarker's, even though the signatures
    /// match.
    /// </summary>
    public delegate void
        BoundsChangedEventHandler(object sender, System.Windows.Point upperLeft,
            System.Windows.Point lowerRight);

	/// <summary>
	/// Reads from and writes to markerPixelIndexUL of the rectangle instance.
	/// </summary>
	public override System.Windows.Point UpperLeftPixel
	{
		get
		{
			ProtocolBuffers.PointStructure upperLeftPixel = ((USER_DEFINED_MARKER_RECTANGLE)Instance).markerPixelIndexUL;
			return new System.Windows.Point(upperLeftPixel.X, upperLeftPixel.Y);
		}
		set
		{
			ProtocolBuffers.PointStructure upperLeftPixel = ((USER_DEFINED_MARKER_RECTANGLE)Instance).markerPixelIndexUL;
			upperLeftPixel.X = (int)value.X;
			upperLeftPixel.Y = (int)value.Y;
            // Runs after both coordinates are stored, because the helper reads the corners back
            // through the getters.
            SetRectEllipseIrMarkerCoordinates();
		}
	}

	public override System.Windows.Point LowerRightPixel
	{
		get
		{
			ProtocolBuffers.PointStructure lowerRightPixel = ((USER_DEFINED_MARKER_RECTANGLE)Instance).markerPixelIndexLR;
			return new System.Windows.Point(lowerRightPixel.X, lowerRightPixel.Y);
		}
		set
		{
			ProtocolBuffers.PointStructure lowerRightPixel = ((USER_DEFINED_MARKER_RECTANGLE)Instance).markerPixelIndexLR;
			lowerRightPixel.X = (int)value.X;
			lowerRightPixel.Y = (int)value.Y;
		    SetRectEllipseIrMarkerCoordinates();
		}
	}


    /// <summary>
    /// Fires whenever the Bounds changes.
    /// </summary>
    public event BoundsChangedEventHandler BoundsChanged;

    /// <summary>
    /// Raise the BoundsChanged event.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="x2"></param>
    /// <param name="y2"></param>
    public virtual void OnBoundsChanged(int x, int y, int x2, int y2)
    {
        // When no handler is subscribed, nothing is built or raised.
        if (BoundsChanged != null)
        {
            // Example: OnBoundsChanged(1, 2, 30, 40) delivers upper-left (1,2) and lower-right
            // (30,40).
            System.Windows.Point upperLeft = new System.Windows.Point(x, y);
            System.Windows.Point lowerRight = new System.Windows.Point(x2, y2);
            BoundsChanged(this, upperLeft, lowerRight);
        }
    }

    /// <summary>
    /// Do not use manually
    /// </summary>
    /// <returns></returns>
    protected override object SetInstance()
	{
		// Must stay USER_DEFINED_MARKER_RECTANGLE to match the casts in the constructor and
		// accessors.
		return new ProtocolBuffers.USER_DEFINED_MARKER_RECTANGLE();
	}
}
}
