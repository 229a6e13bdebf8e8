/*
 * Polygon marker that keeps its vertices in the markerPixelXIndices list of a
 * USER_DEFINED_MARKER_POINT_POLYGON instance. Assigning Pixels replaces that list and sends the
 * same vertices to IrMarker. Points and CompletePolygon are plain properties that this class does
 * not link to the instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using ZenmeRex.Base.Default;
using ProtocolBuffers = Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers
{
public class PolygonMarker : Marker
{
	/// <summary>
	/// Only the characteristics are created here; vertices arrive through Pixels.
	/// </summary>
	public PolygonMarker(string name) : base(name)
	{
        ((USER_DEFINED_MARKER_POINT_POLYGON)Instance).characteristics = new ProtocolBuffers.MARKER_COMMON_CHARACTERISTICS();
	}
	/// <summary>
	/// Do not use manually
	/// </summary>
	/// <returns></returns>
	protected override object SetInstance()
	{
		return new ProtocolBuffers.USER_DEFINED_MARKER_POINT_POLYGON();
	}

	/// <summary>
	///  get/set  list of pixel location for each point in polygon.
	/// </summary>
	public List<ProtocolBuffers.PointStructure> Pixels
	{
		get
		{
			// Returns the stored list itself, so editing it changes the marker data without
			// updating IrMarker.
			return ((USER_DEFINED_MARKER_POINT_POLYGON)Instance).markerPixelXIndices; 
		}
		set
		{
			((USER_DEFINED_MARKER_POINT_POLYGON)Instance).markerPixelXIndices.Clear();
            // Each vertex is copied into the stored list and into a System.Drawing.Point, in the
            // same order.
            List<System.Drawing.Point> points = new List<System.Drawing.Point>(value.Count);
			foreach ( var v in value)
			{
				((USER_DEFINED_MARKER_POINT_POLYGON)Instance).markerPixelXIndices.Add(v);
                points.Add(new System.Drawing.Point(v.X, v.Y));

            }

            // Update the mill mark as well
		    if (IrMarker != null)
		    {
                // IrMarker gets the whole vertex array in one call; without an IrMarker, only the
                // stored list changes.
                IrMarker.SetPolygonCoordinates(true, points.ToArray() );

            }
		}
	}
    /// <summary>
    /// Not synchronized with Pixels or IrMarker in this class.
    /// </summary>
    public Selmetra.Thermography.SmartView.Components.PointFCollection Points { get; set; }

    public bool CompletePolygon { get; set; }

  

}
}
