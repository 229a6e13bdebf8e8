using System;
using System.Drawing;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRAccess1
{
    // The marker drawing the movie's overlay calls: outlines with a dark shadow under the
    // marker's colour, and labels with a shadow under the text.
    internal abstract partial class IRMovieObjectISI
    {
        /// <summary>A rectangle, ellipse or line marker scaled from the sensor onto the parent rectangle, with its label.</summary>
        protected void DrawRectangleEllipseLineMarker(int frameIndex, IRMarker marker, float rotationAngle, Graphics g, Rectangle rectParent,
                                                      Size topLevelDrawingSurfaceSize, Rectangle displayRect, TemperatureUnit units, bool forPrinting)
        {
            if (marker == null || !marker.Visible)
                return;
            Size sensorSize = ModelIRSensorSize;
            Func<Point, Point> toParent = p => new Point(rectParent.X + p.X * rectParent.Width / sensorSize.Width, rectParent.Y + p.Y * rectParent.Height / sensorSize.Height);
            Rectangle sensorRect = marker.GetSensorLocation(frameIndex);
            Point topLeft = toParent(sensorRect.Location);
            Point bottomRight = toParent(new Point(sensorRect.Right, sensorRect.Bottom));
            Rectangle markerRect = Rectangle.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
            Color color = GetMarkerConfig_Color(marker);
            using (Pen shadow = new Pen(Color.FromArgb(255, 64, 64, 64), 3f))
            using (Pen line = new Pen(color, 1f))
            {
                foreach (Pen pen in new[] { shadow, line })
                {
                    switch (marker.Type)
                    {
                        case IR_MARKER_TYPE.IR_MARKER_TYPE_ELLIPSE:
                            g.DrawEllipse(pen, markerRect);
                            break;
                        case IR_MARKER_TYPE.IR_MARKER_TYPE_LINE:
                            Point start, end;
                            ((IRMarkerImpl)marker).GetLineCoordinates(true, out start, out end);
                            g.DrawLine(pen, toParent(start), toParent(end));
                            break;
                        default:
                            g.DrawRectangle(pen, markerRect);
                            break;
                    }
                }
            }
            using (Font font = GetFont(topLevelDrawingSurfaceSize, displayRect, forPrinting))
            using (Brush shadowBrush = new SolidBrush(Color.FromArgb(255, 64, 64, 64)))
            using (Brush textBrush = new SolidBrush(color))
            {
                DrawMarkerText(rotationAngle, GetMarkerConfig_ContentAlignment(marker, markerRect, ContentAlignment.TopLeft), font,
                    GetMarkerLabelText(frameIndex, marker, units), g, markerRect, rectParent.Size, displayRect, shadowBrush, textBrush,
                    marker.Type == IR_MARKER_TYPE.IR_MARKER_TYPE_LINE, forPrinting);
            }
        }

        /// <summary>A point marker: a dot of the marker's colour ringed by the shadow colour, with its label.</summary>
        protected void DrawPointMarker_Internal(int frameIndex, float rotationAngle, ContentAlignment alignment, string label, Graphics g, Rectangle rectParent,
                                                Size topLevelDrawingSurfaceSize, Rectangle boundingRect, Rectangle displayRect, Brush drawingBrushFG, Brush drawingBrushBG, bool forPrinting)
        {
            Rectangle dot = new Rectangle(boundingRect.X + rectParent.X, boundingRect.Y + rectParent.Y, boundingRect.Width, boundingRect.Height);
            g.FillEllipse(drawingBrushFG, dot);
            dot.Inflate(-1, -1);
            g.FillEllipse(drawingBrushBG, dot);
            using (Font font = GetFont(topLevelDrawingSurfaceSize, displayRect, forPrinting))
            {
                DrawMarkerText(rotationAngle, alignment, font, label, g, dot, rectParent.Size, displayRect, drawingBrushFG, drawingBrushBG, false, forPrinting);
            }
        }

        /// <summary>One edge of a polygon: the shadow line offset by shadowOffset pixels, the coloured line over it.</summary>
        protected void DrawPolygonLine(Graphics g, float rotationAngle, Pen shadowPen, Pen linePen, Point start, Point end, int shadowOffset)
        {
            g.DrawLine(shadowPen, start.X + shadowOffset, start.Y + shadowOffset, end.X + shadowOffset, end.Y + shadowOffset);
            g.DrawLine(linePen, start, end);
        }

        /// <summary>A marker's label placed by the alignment next to the marker, drawn over its shadow (one pixel down and right).</summary>
        protected void DrawMarkerText(float rotationAngle, ContentAlignment alignment, Font font, string text, Graphics g, Rectangle markerRect,
                                      Size parentSize, Rectangle displayRect, Brush shadowBrush, Brush textBrush, bool isParentALineMarker, bool forPrinting)
        {
            if (string.IsNullOrEmpty(text))
                return;
            Rectangle location = GetDrawLocation(g, font, text, markerRect, rotationAngle, alignment, parentSize, forPrinting);
            g.DrawString(text, font, shadowBrush, location.X + 1, location.Y + 1);
            g.DrawString(text, font, textBrush, location.X, location.Y);
        }

        /// <summary>A line's label moved to the end the line starts at (the marker rectangle's corner of that origin).</summary>
        protected Rectangle CalcTextMarkerLocationForLine(RectangleF textLocation, RectangleF markerRect, LineOriginLocation lineOriginLocation, ContentAlignment textAlignment)
        {
            bool right = lineOriginLocation == LineOriginLocation.LOL_AT_UPPER_RIGHT || lineOriginLocation == LineOriginLocation.LOL_AT_LOWER_RIGHT;
            bool lower = lineOriginLocation == LineOriginLocation.LOL_AT_LOWER_RIGHT || lineOriginLocation == LineOriginLocation.LOL_AT_LOWER_LEFT;
            float x = right ? markerRect.Right : markerRect.Left - textLocation.Width;
            float y = lower ? markerRect.Bottom : markerRect.Top - textLocation.Height;
            return Rectangle.Round(new RectangleF(x, y, textLocation.Width, textLocation.Height));
        }
    }
}

namespace Selmetra.Thermography.IRAccess1
{
    internal abstract partial class IRMovieObjectISI
    {
        /// <summary>The angle the movie is shown rotated by, as the movie object stores it.</summary>
        protected float GetCurrentRotationAngle()
        {
            float rotationAngle = 0f;
            _imageObj.GetCurrentRotationAngle(true, ref rotationAngle);
            return rotationAngle;
        }
    }
}
