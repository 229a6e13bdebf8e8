/*
 * Abstract base for markers defined by two corner pixels, with a helper that sends them to
 * IrMarker as one inclusive rectangle.
 */
using Selmetra.Thermography.IRAccess;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers
{
public abstract class ShapeMarker : Marker
{
    public ShapeMarker(string name) : base(name)
    {
       


    }

    #region PUBLIC PROPERTIES
    /// <summary>
    /// Every shape marker here overrides both corners to read from its own instance.
    /// </summary>
    public virtual System.Windows.Point UpperLeftPixel { get; set; }

    public virtual System.Windows.Point LowerRightPixel { get; set; }
    #endregion

    protected void SetRectEllipseIrMarkerCoordinates()
    {
        if (IrMarker != null)
        {
            var ul = new System.Drawing.Point((int)UpperLeftPixel.X, (int)UpperLeftPixel.Y);
            var lr = new System.Drawing.Point((int)LowerRightPixel.X, (int)LowerRightPixel.Y);
            // Both corners are inclusive: UL (10,20) and LR (15,22) give width 6 and height 3.
            System.Drawing.Size size = new System.Drawing.Size(lr.X - ul.X + 1, lr.Y - ul.Y + 1);
            var rect = new System.Drawing.Rectangle(ul, size);
                 
            IrMarker.SetPointRectEllipseCoordinates(true, rect);


        }
    }
}
}
