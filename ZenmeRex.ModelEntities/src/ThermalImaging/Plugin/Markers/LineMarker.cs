/*
 * Line marker that maps UpperLeftPixel and LowerRightPixel onto the start and finish points of a
 * USER_DEFINED_MARKER_POINT_LINE instance. It does not build a rectangle. Each setter sends both
 * endpoints to IrMarker with SetLineCoordinates, taking the other endpoint from the stored value.
 */
using ZenmeRex.Base.Default;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using ProtocolBuffers = Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers
{
public class LineMarker : ShapeMarker
{
	/// <summary>
	/// Creates the start, finish and characteristics objects that the accessors dereference.
	/// </summary>
	public LineMarker(string name) : base(name)
	{
		((USER_DEFINED_MARKER_POINT_LINE)Instance).markerPixelIndexStart = new ProtocolBuffers.PointStructure();
		((USER_DEFINED_MARKER_POINT_LINE)Instance).markerPixelIndexFinish = new ProtocolBuffers.PointStructure();
		((USER_DEFINED_MARKER_POINT_LINE)Instance).characteristics = new ProtocolBuffers.MARKER_COMMON_CHARACTERISTICS();
	}

    /// <summary>
    /// This is the line's start point, not necessarily its upper-left corner; a line from (50,10)
    /// to (5,40) keeps those endpoints as given.
    /// </summary>
    public override System.Windows.Point UpperLeftPixel
	{
		get
		{
			ProtocolBuffers.PointStructure upperLeftPixel = ((USER_DEFINED_MARKER_POINT_LINE)Instance).markerPixelIndexStart;
            return new System.Windows.Point(upperLeftPixel.X,upperLeftPixel.Y);
        }
		set
		{
			ProtocolBuffers.PointStructure upperLeftPixel = ((USER_DEFINED_MARKER_POINT_LINE)Instance).markerPixelIndexStart;
			// Truncates to whole pixels, so (3.9, 4.2) is stored as (3, 4).
			upperLeftPixel.X = (int)value.X;
			upperLeftPixel.Y = (int)value.Y;

		    if (IrMarker != null)
		    {
                  

		        // Sends the new start with the finish read back from the instance; the truncated
		        // start goes to IrMarker as well.
		        IrMarker.SetLineCoordinates(true, new System.Drawing.Point((int)value.X, (int)value.Y), 
                                            new System.Drawing.Point((int)LowerRightPixel.X, (int)LowerRightPixel.Y));
		    }
		}
	}

	public override System.Windows.Point LowerRightPixel
	{
		get
		{
			ProtocolBuffers.PointStructure lowerRightPixel = ((USER_DEFINED_MARKER_POINT_LINE)Instance).markerPixelIndexFinish;
			return new System.Windows.Point(lowerRightPixel.X, lowerRightPixel.Y);
		}
		set
		{
			ProtocolBuffers.PointStructure lowerRightPixel = ((USER_DEFINED_MARKER_POINT_LINE)Instance).markerPixelIndexFinish;
			lowerRightPixel.X = (int)value.X;
			lowerRightPixel.Y = (int)value.Y;

            // Update the mill mark as well
            if (IrMarker != null)
            {
                // Sends the stored start together with the new finish, so IrMarker always receives
                // both ends.
                IrMarker.SetLineCoordinates(true, new System.Drawing.Point((int)UpperLeftPixel.X, (int)UpperLeftPixel.Y),
                    new System.Drawing.Point((int)value.X, (int)value.Y));

            }
        }
    }

	/// <summary>
	/// Do not use manually
	/// </summary>
	/// <returns></returns>
	protected override object SetInstance()
	{
		// The casts in this class depend on this exact type.
		return new ProtocolBuffers.USER_DEFINED_MARKER_POINT_LINE(); 
	}

    
    


}
}
