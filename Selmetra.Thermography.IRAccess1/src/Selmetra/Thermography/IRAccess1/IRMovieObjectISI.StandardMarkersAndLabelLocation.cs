/*
 * Draws the standard center, hot and cold markers and works out where marker labels go in a view
 * that may be turned by 0, 90, 180 or 270 degrees. Each Draw method looks up a standard marker by
 * type, picks a color, and hands off to the shared rectangle or point drawing routine. Label
 * placement runs GetDrawLocation, then GetLocation, then GetTextDrawingLocation. The label is
 * measured, then its alignment and the marker's axes are adjusted for the rotation. An offset from
 * the marker's top-left corner is chosen, and that offset is finally shifted by the marker's own
 * position. AdjustBoundingRect nudges bounding coordinates by fixed pixel amounts per marker type
 * and rotation, and getLineOriginLocation picks the corner a line marker starts from.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRAccess1
{
    /// <summary>
    /// Implementation for IR images and IR movies.
    /// </summary>
    internal abstract partial class IRMovieObjectISI : PrivatePropertiesContainer, IRMovieObject, IRMovie, INotifyPropertyChanged, IPropertyChangeWatcher, EmissivityBGTempTransmission, MarkersCollection, CalibrationInfo, IRImageInfo
    {
        /// <summary>
        /// Looks up the standard center-box marker and draws it through the shared
        /// rectangle/ellipse/line routine, passing every drawing argument through unchanged; unlike
        /// the point markers below, no color is chosen here.
        /// </summary>
        protected void DrawCenterBoxMarker(int frameIndex, float rotationAngle, Graphics g, Rectangle rectParent,
                                           Size topLevelDrawingSurfaceSize, Rectangle displayRect, TemperatureUnit units, [MarshalAs(UnmanagedType.U1)] bool forPrinting)
        {
            IRMarker marker = GetStdMarker(IR_MARKER_TYPE.CENTER_BOX);
            DrawRectangleEllipseLineMarker(frameIndex, marker, rotationAngle, g, rectParent, topLevelDrawingSurfaceSize, displayRect, units, forPrinting);
        }

        /// <summary>
        /// Draws the standard center point marker through the same DrawPointMarker routine used for
        /// the hot and cold points.
        /// </summary>
        protected void DrawCenterPointMarker(int frameIndex, float rotationAngle, Graphics g, Rectangle rectParent,
                                             Size topLevelDrawingSurfaceSize, Rectangle displayRect, TemperatureUnit units, [MarshalAs(UnmanagedType.U1)] bool forPrinting)
        {
            IRMarker marker = GetStdMarker(IR_MARKER_TYPE.CENTER);
            // The center point's color comes from its marker configuration, whereas the hot and
            // cold points below use fixed colors.
            Color c = GetMarkerConfig_Color(marker);
            DrawPointMarker(frameIndex, marker, rotationAngle, c, g, rectParent, topLevelDrawingSurfaceSize, displayRect, units, forPrinting);
        }

        /// <summary>
        /// Draws either the hot-point or the cold-point standard marker, selected by drawHotMarker,
        /// in a fixed color: opaque red for hot, opaque blue for cold.
        /// </summary>
        protected void DrawHotColdMarker(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool drawHotMarker, float rotationAngle, Graphics g, Rectangle rectParent,
                                         Size topLevelDrawingSurfaceSize, Rectangle displayRect, TemperatureUnit units, [MarshalAs(UnmanagedType.U1)] bool forPrinting)
        {
            IRMarker marker;
            // Stays a default Color unless the selected marker is Visible, because the color is
            // only assigned inside the Visible checks.
            Color c = new Color();
            if (drawHotMarker)
            {
                marker = GetStdMarker(IR_MARKER_TYPE.HOT_POINT);
                if (marker.Visible)
                {
                    c = Color.FromArgb(255, 255, 0, 0);
                }
            }
            else
            {
                marker = GetStdMarker(IR_MARKER_TYPE.COLD_POINT);
                if (marker.Visible)
                {
                    c = Color.FromArgb(255, 0, 0, 255);
                }
            }
            // Called for invisible markers too, in which case it receives the default color set
            // above.
            DrawPointMarker(frameIndex, marker, rotationAngle, c, g, rectParent, topLevelDrawingSurfaceSize, displayRect, units, forPrinting);
        }

        /// <summary>
        /// Returns the label's box as an offset from the marker's top-left corner, not in canvas
        /// coordinates; GetDrawLocation adds the marker position afterwards.
        /// </summary>
        protected Rectangle GetLocation(Graphics g, Font font, string label, Rectangle markerRect, float rotationAngle, ContentAlignment textAlignment, Size topLevelDrawingSurfaceSize, [MarshalAs(UnmanagedType.U1)] bool forPrinting)
        {
            Size actualBoundingBoxSize;
            Rectangle realRect;
            Size offsetTextBufferPixels;
            Rectangle rt;
            Point TL;
            Size s;
            Rectangle r;
            ContentAlignment ca;

            SizeF stringSize = new SizeF(0, 0);
            stringSize = g.MeasureString(label, font);
            // Ceiling rounds the measured size up, so a measured 30.2 x 11.6 label gets a 31 x 12
            // box and the box is never smaller than the measured text.
            int nStringHeight = (int)System.Math.Ceiling(stringSize.Height);
            actualBoundingBoxSize = new Size((int)System.Math.Ceiling(stringSize.Width), nStringHeight);

            // The requested alignment is converted for the rotated view first, and the converted
            // value ca, not textAlignment, drives the offset calculation.
            ca = RotateTextAlignment(textAlignment, rotationAngle);
            realRect = markerRect;
            // textBufferPixels is the class's horizontal and vertical gap between marker and
            // label; Size is a struct, so this local is a copy that the quarter-turn case can swap
            // without altering the member.
            offsetTextBufferPixels = textBufferPixels;
            // For quarter turns the marker's axes are exchanged: the new rectangle takes Top as X,
            // Left as Y, Height as width and Width as height, and the buffer is swapped too. A 40
            // x 20 marker at (5, 8) becomes 20 x 40 at (8, 5), so the 90/270 branches, which use
            // markerRect.Height for X and markerRect.Width for Y, still measure along the original
            // width and height.
            if (rotationAngle == 90 || rotationAngle == 270)
            {
                r = new Rectangle(markerRect.Top, markerRect.Left, markerRect.Height, markerRect.Width);
                realRect = r;
                s = new Size(textBufferPixels.Height, textBufferPixels.Width);
                offsetTextBufferPixels = s;
            }
            // GetTextDrawingLocation reads only realRect's Width and Height, so the exchanged X
            // and Y values do not affect the result.
            TL = GetTextDrawingLocation(ca, realRect, rotationAngle, actualBoundingBoxSize, offsetTextBufferPixels);
            // The offset becomes the box's top-left corner and the rounded text size its extent.
            rt = new Rectangle(TL, actualBoundingBoxSize);
            // KeepAlive keeps this instance reachable by the garbage collector up to this point of
            // the method.
            GC.KeepAlive(this);
            return rt;
        }

        // The location is given relative to the top corner of the marker.
        protected Point GetTextDrawingLocation(ContentAlignment textAlignment, Rectangle markerRect, float rotationAngle, Size textSize, Size textBufferPixels)
        {
            // Starts at (0, 0), which is also the result for any rotation other than exactly 0,
            // 90, 180 or 270 and for alignments outside the nine ContentAlignment values. Each
            // branch sets X and Y independently from two switches.
            Point delta = new Point(0, 0);
            if (rotationAngle == 0)
            {
                // At 0 degrees the horizontal part of the alignment sets X. Left places the text's
                // right edge textBufferPixels.Width before the marker, and right starts the text
                // that far past the marker's right edge. Example with text 30 x 12, buffer 3 x 2
                // and marker 40 x 20: TopLeft gives X = -(30 + 3) = -33.
                switch (textAlignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        delta.X = -(textSize.Width + textBufferPixels.Width);
                        break;
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        // Integer division truncates each half separately, so a 41-wide marker
                        // with 30-wide text gives 20 - 15 = 5.
                        delta.X = markerRect.Width / 2 - textSize.Width / 2;
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        delta.X = markerRect.Width + textBufferPixels.Width;
                        break;
                }
                // The vertical part sets Y the same way. Continuing the example, TopLeft gives Y =
                // -(12 + 2) = -14, so the label sits above and to the left of the marker with the
                // buffer gap on both axes.
                switch (textAlignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        delta.Y = -(textSize.Height + textBufferPixels.Height);
                        break;
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        delta.Y = markerRect.Height / 2 - textSize.Height / 2;
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        delta.Y = markerRect.Height + textBufferPixels.Height;
                        break;
                }
            }
            else if (rotationAngle == 90)
            {
                // At 90 degrees the axes trade roles: the vertical part of the alignment
                // (Top/Middle/Bottom) sets X and the horizontal part sets Y. The textSize.Height /
                // 2 - textSize.Width / 2 terms equal how far a corner of a w x h box moves along
                // each axis when the box is turned a quarter turn about its center.
                switch (textAlignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        // Example with text 30 x 12 and, after the swap in GetLocation,
                        // textBufferPixels.Height equal to the original buffer width 3: X = -15 -
                        // 6 - 3 = -24.
                        delta.X = -(textSize.Width / 2) - textSize.Height / 2 - textBufferPixels.Height;
                        break;
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        delta.X = markerRect.Height / 2 - textSize.Width / 2;
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        // Counterpart of the Top case: starts textBufferPixels.Height beyond the
                        // marker's extent markerRect.Height, again corrected by half the
                        // width/height difference of the text.
                        delta.X = textBufferPixels.Height + (textSize.Height / 2 - textSize.Width / 2 + markerRect.Height);
                        break;
                }
                switch (textAlignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        // With the swapped marker (Width 20), swapped buffer Width 2 and text 30 x
                        // 12, a left-aligned label gets Y = 2 + (15 - 6 + 20) = 31, past the
                        // marker's far edge.
                        delta.Y = textBufferPixels.Width + (textSize.Width / 2 - textSize.Height / 2 + markerRect.Width);
                        break;
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        delta.Y = markerRect.Width / 2 - textSize.Height / 2;
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        // Right-aligned labels get the negative counterpart; in the same example Y
                        // = -6 - 15 - 2 = -23.
                        delta.Y = -(textSize.Height / 2) - textSize.Width / 2 - textBufferPixels.Width;
                        break;
                }
            }
            else if (rotationAngle == 180)
            {
                // At 180 degrees the 0-degree formulas are reused with the sides exchanged: left
                // alignment now places the label after the marker and right alignment before it,
                // while centered cases are unchanged.
                switch (textAlignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        delta.X = markerRect.Width + textBufferPixels.Width;
                        break;
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        delta.X = markerRect.Width / 2 - textSize.Width / 2;
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        delta.X = -(textSize.Width + textBufferPixels.Width);
                        break;
                }
                // Likewise, top alignment now lands past the marker's bottom edge
                // (markerRect.Height plus the buffer) and bottom alignment before its top edge.
                switch (textAlignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        delta.Y = markerRect.Height + textBufferPixels.Height;
                        break;
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        delta.Y = markerRect.Height / 2 - textSize.Height / 2;
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        delta.Y = -(textSize.Height + textBufferPixels.Height);
                        break;
                }
            }
            else if (rotationAngle == 270)
            {
                // At 270 degrees the 90-degree formulas are reused with the ends exchanged: top
                // alignment takes the formula that bottom used at 90, and bottom takes top's.
                switch (textAlignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        delta.X = textBufferPixels.Height + (textSize.Height / 2 - textSize.Width / 2 + markerRect.Height);
                        break;
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        delta.X = markerRect.Height / 2 - textSize.Width / 2;
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        delta.X = -(textSize.Width / 2) - textSize.Height / 2 - textBufferPixels.Height;
                        break;
                }
                // Left and right are exchanged in the same way for Y, relative to the 90-degree
                // case.
                switch (textAlignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        delta.Y = -(textSize.Height / 2) - textSize.Width / 2 - textBufferPixels.Width;
                        break;
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        delta.Y = markerRect.Width / 2 - textSize.Height / 2;
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        delta.Y = textBufferPixels.Width + (textSize.Width / 2 - textSize.Height / 2 + markerRect.Width);
                        break;
                }
            }
            GC.KeepAlive(this);
            return delta;
        }

        // The rectangle for drawing is relative to the top left corner of the canvas (tempGraphics); not relative to the
        // top corner of the marker.
        protected Rectangle GetDrawLocation(Graphics g, Font font, string label, Rectangle markerRect, float rotationAngle, ContentAlignment textAlignment, Size topLevelDrawingSurfaceSize, [MarshalAs(UnmanagedType.U1)] bool forPrinting)
        {
            // GetLocation works on the rectangle returned by MakeCanonical, and that same
            // rectangle's Left and Top are added below, so the offset and the position it is added
            // to refer to one rectangle.
            Rectangle rectCanonMarker = MakeCanonical(markerRect);
            float top;
            float bottom;
            float left;
            float right;
            // Rectangle location is relative to the canvas.
            Rectangle r = GetLocation(g, font, label, rectCanonMarker, rotationAngle, textAlignment, topLevelDrawingSurfaceSize, forPrinting);
            // Update the drawing rectangle location, which should be relative to the g object.
            left = r.Left + rectCanonMarker.Left;
            // Adding the marker's Left to both horizontal edges and its Top to both vertical edges
            // keeps the width and height from GetLocation. Example: marker at (100, 50) and offset
            // box (-33, -14) of size 30 x 12 give the canvas box (67, 36)-(97, 48).
            right = r.Right + rectCanonMarker.Left;
            top = r.Top + rectCanonMarker.Top;
            bottom = r.Bottom + rectCanonMarker.Top;

            Rectangle rt = Rectangle.FromLTRB((int)left, (int)top, (int)right, (int)bottom);
            GC.KeepAlive(this);
            return rt;
        }

        /// <summary>
        /// Nudges four bounding coordinates in place through the pointers, by fixed pixel amounts
        /// chosen by marker type, rotation and, for some types, isPIP. The caller needs an unsafe
        /// context and four valid float pointers. The x1/y1 and x2/y2 values are adjusted
        /// independently, so the box can change size as well as position. Rotations other than
        /// exactly 0, 90, 180 or 270 leave every value untouched.
        /// </summary>
        protected unsafe void AdjustBoundingRect(IR_MARKER_TYPE markerType, float rotationAngle, [MarshalAs(UnmanagedType.U1)] bool isPIP, float* x1, float* y1, float* x2, float* y2)
        {
            switch (markerType)
            {
                case IR_MARKER_TYPE.BOX:
                case IR_MARKER_TYPE.RECTANGLE:
                    {
                        // BOX and RECTANGLE share one table and ignore isPIP. Example at 0
                        // degrees: (10, 10, 50, 40) becomes (12, 12, 50, 41).
                        if (rotationAngle == 0f)
                        {
                            *x1 += 2f;
                            *y1 += 2f;
                            *x2 += 0f;
                            *y2 += 1f;
                        }
                        else if (rotationAngle == 90f)
                        {
                            *x1 += 3f;
                            *y1 -= 3f;
                            *x2 += 1f;
                            *y2 -= 4f;
                        }
                        else if (rotationAngle == 180f)
                        {
                            *x1 -= 2f;
                            *y1 -= 3f;
                            *x2 -= 3f;
                            *y2 -= 4f;
                        }
                        else if (rotationAngle == 270f)
                        {
                            *x1 -= 3f;
                            *y1 += 2f;
                            *x2 -= 4f;
                            *y2 += 1f;
                        }
                        break;
                    }
                // HOT, COLD and LINE markers, like any type without its own case, are left
                // unchanged.
                case IR_MARKER_TYPE.HOT:
                    break;

                case IR_MARKER_TYPE.COLD:
                    break;

                case IR_MARKER_TYPE.LINE:
                    break;

                // POINT uses different tables with and without PIP. At 0 degrees, non-PIP
                // decreases x1 by 1, while PIP increases x1 and y1 by 1. In both tables x2 and y2
                // are never changed for this type.
                case IR_MARKER_TYPE.POINT:
                    {
                        if (!isPIP)
                        {
                            if (rotationAngle == 0f)
                            {
                                *x1 -= 1f;
                                *y1 += 0f;
                                *x2 += 0f;
                                *y2 += 0f;
                            }
                            else if (rotationAngle == 90f)
                            {
                                *x1 += 0f;
                                *y1 -= 4f;
                                *x2 += 0f;
                                *y2 += 0f;
                            }
                            else if (rotationAngle == 180f)
                            {
                                *x1 -= 3f;
                                *y1 -= 4f;
                                *x2 -= 0f;
                                *y2 -= 0f;
                            }
                            else if (rotationAngle == 270f)
                            {
                                *x1 -= 3f;
                                *y1 -= 0f;
                                *x2 -= 0f;
                                *y2 -= 0f;
                            }
                        }
                        else if (rotationAngle == 0f)
                        {
                            *x1 += 1f;
                            *y1 += 1f;
                            *x2 += 0f;
                            *y2 += 0f;
                        }
                        else if (rotationAngle == 90f)
                        {
                            *x1 += 1f;
                            *y1 -= 2f;
                            *x2 += 0f;
                            *y2 += 0f;
                        }
                        else if (rotationAngle == 180f)
                        {
                            *x1 -= 2f;
                            *y1 -= 2f;
                            *x2 -= 0f;
                            *y2 -= 0f;
                        }
                        else if (rotationAngle == 270f)
                        {
                            *x1 -= 2f;
                            *y1 += 2f;
                            *x2 -= 0f;
                            *y2 -= 0f;
                        }
                        break;
                    }
                // HOT_POINT applies the same offsets whether or not isPIP is set, because the two
                // branches are identical. Example at 90 degrees: (10, 10, 20, 20) becomes (11, 4,
                // 21, 15).
                case IR_MARKER_TYPE.HOT_POINT:
                    {
                        if (!isPIP)
                        {
                            if (rotationAngle == 0f)
                            {
                                *x1 -= 0f;
                                *y1 -= 1f;
                                *x2 += 0f;
                                *y2 -= 0f;
                            }
                            else if (rotationAngle == 90f)
                            {
                                *x1 += 1f;
                                *y1 -= 6f;
                                *x2 += 1f;
                                *y2 -= 5f;
                            }
                            else if (rotationAngle == 180f)
                            {
                                *x1 -= 4f;
                                *y1 -= 6f;
                                *x2 -= 3f;
                                *y2 -= 5f;
                            }
                            else if (rotationAngle == 270f)
                            {
                                *x1 -= 5f;
                                *y1 -= 1f;
                                *x2 -= 4f;
                                *y2 -= 0f;
                            }
                        }
                        else if (rotationAngle == 0f)
                        {
                            *x1 -= 0f;
                            *y1 -= 1f;
                            *x2 += 0f;
                            *y2 -= 0f;
                        }
                        else if (rotationAngle == 90f)
                        {
                            *x1 += 1f;
                            *y1 -= 6f;
                            *x2 += 1f;
                            *y2 -= 5f;
                        }
                        else if (rotationAngle == 180f)
                        {
                            *x1 -= 4f;
                            *y1 -= 6f;
                            *x2 -= 3f;
                            *y2 -= 5f;
                        }
                        else if (rotationAngle == 270f)
                        {
                            *x1 -= 5f;
                            *y1 -= 1f;
                            *x2 -= 4f;
                            *y2 -= 0f;
                        }
                        break;
                    }
                // COLD_POINT's PIP and non-PIP tables match except at 270 degrees. There, non-PIP
                // moves x2 by -7 and y2 by +1, while PIP moves x2 by -6 and leaves y2 alone.
                case IR_MARKER_TYPE.COLD_POINT:
                    {
                        if (!isPIP)
                        {
                            if (rotationAngle == 0f)
                            {
                                *x1 -= 1f;
                                *y1 += 1f;
                                *x2 -= 2f;
                                *y2 += 1f;
                            }
                            else if (rotationAngle == 90f)
                            {
                                *x1 -= 0f;
                                *y1 -= 4f;
                                *x2 -= 1f;
                                *y2 -= 4f;
                            }
                            else if (rotationAngle == 180f)
                            {
                                *x1 -= 4f;
                                *y1 -= 4f;
                                *x2 -= 5f;
                                *y2 -= 5f;
                            }
                            else if (rotationAngle == 270f)
                            {
                                *x1 -= 5f;
                                *y1 += 1f;
                                *x2 -= 7f;
                                *y2 += 1f;
                            }
                        }
                        else if (rotationAngle == 0f)
                        {
                            *x1 -= 1f;
                            *y1 += 1f;
                            *x2 -= 2f;
                            *y2 += 1f;
                        }
                        else if (rotationAngle == 90f)
                        {
                            *x1 -= 0f;
                            *y1 -= 4f;
                            *x2 -= 1f;
                            *y2 -= 4f;
                        }
                        else if (rotationAngle == 180f)
                        {
                            *x1 -= 4f;
                            *y1 -= 4f;
                            *x2 -= 5f;
                            *y2 -= 5f;
                        }
                        else if (rotationAngle == 270f)
                        {
                            *x1 -= 5f;
                            *y1 += 1f;
                            *x2 -= 6f;
                            *y2 += 0f;
                        }
                        break;
                    }
                // HORIZONTAL_LINE ignores isPIP. At 0 degrees only the y values move, both by +1,
                // so the span between the two x values is unchanged.
                case IR_MARKER_TYPE.HORIZONTAL_LINE:
                    {
                        if (rotationAngle == 0f)
                        {
                            *x1 -= 0f;
                            *y1 += 1f;
                            *x2 += 0f;
                            *y2 += 1f;
                        }
                        else if (rotationAngle == 90f)
                        {
                            *x1 += 1f;
                            *y1 -= 4f;
                            *x2 += 1f;
                            *y2 -= 3f;
                        }
                        else if (rotationAngle == 180f)
                        {
                            *x1 -= 4f;
                            *y1 -= 4f;
                            *x2 -= 3f;
                            *y2 -= 3f;
                        }
                        else if (rotationAngle == 270f)
                        {
                            *x1 -= 5f;
                            *y1 += 1f;
                            *x2 -= 4f;
                            *y2 += 2f;
                        }
                        break;
                    }
                // VERTICAL_LINE has separate PIP and non-PIP tables. In both, x2 and y2 are never
                // changed, so only the first coordinate pair moves; for example, non-PIP at 90
                // degrees adds 6 to x1 and subtracts 2 from y1.
                case IR_MARKER_TYPE.VERTICAL_LINE:
                    {
                        if (!isPIP)
                        {
                            if (rotationAngle == 0f)
                            {
                                *x1 += 0f;
                                *y1 -= 2f;
                                *x2 -= 0f;
                                *y2 -= 0f;
                            }
                            else if (rotationAngle == 90f)
                            {
                                *x1 += 6f;
                                *y1 -= 2f;
                                *x2 += 0f;
                                *y2 += 0f;
                            }
                            else if (rotationAngle == 180f)
                            {
                                *x1 += 3f;
                                *y1 += 4f;
                                *x2 -= 0f;
                                *y2 -= 0f;
                            }
                            else if (rotationAngle == 270f)
                            {
                                *x1 += 2f;
                                *y1 += 1f;
                                *x2 -= 0f;
                                *y2 -= 0f;
                            }
                        }
                        else if (rotationAngle == 0f)
                        {
                            *x1 -= 2f;
                            *y1 -= 2f;
                            *x2 -= 0f;
                            *y2 -= 0f;
                        }
                        else if (rotationAngle == 90f)
                        {
                            *x1 += 6f;
                            *y1 -= 3f;
                            *x2 += 0f;
                            *y2 += 0f;
                        }
                        else if (rotationAngle == 180f)
                        {
                            *x1 += 4f;
                            *y1 += 4f;
                            *x2 -= 0f;
                            *y2 -= 0f;
                        }
                        else if (rotationAngle == 270f)
                        {
                            *x1 += 0f;
                            *y1 += 4f;
                            *x2 -= 0f;
                            *y2 -= 0f;
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns which corner of rectParent a line marker's origin sits at in the rotated view.
        /// The result is LOL_AT_UPPER_LEFT when isParentALineMarker is false, or when the angle is
        /// not exactly 0, 90, 180 or 270.
        /// </summary>
        protected LineOriginLocation getLineOriginLocation(float rotationAngle, Rectangle rectParent, [MarshalAs(UnmanagedType.U1)] bool isParentALineMarker)
        {
            bool blnParentALineMarker = true;
            LineOriginLocation eLOLUpperLeft = LineOriginLocation.LOL_AT_UPPER_LEFT;
            // Equivalent to testing isParentALineMarker directly, since blnParentALineMarker is
            // always true.
            if (isParentALineMarker == blnParentALineMarker)
            {
                // The signs of Width and Height give the corner at 0 degrees: negative width
                // selects the right side, negative height the lower side, and zero counts as
                // non-negative. Each further 90 degrees moves one corner clockwise (upper-left,
                // upper-right, lower-right, lower-left), so with both negative the corner is
                // lower-right at 0 and upper-right at 270.
                if ((rectParent.Width < 0) && (rectParent.Height < 0))
                {
                    if (rotationAngle == 0f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_LOWER_RIGHT;
                    }
                    else if (rotationAngle == 90f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_LOWER_LEFT;
                    }
                    else if (rotationAngle == 180f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_UPPER_LEFT;
                    }
                    else if (rotationAngle == 270f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_UPPER_RIGHT;
                    }
                }
                else if ((rectParent.Width < 0) && (rectParent.Height >= 0))
                {
                    // Negative width only: upper-right at 0, then lower-right, lower-left and
                    // upper-left.
                    if (rotationAngle == 0f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_UPPER_RIGHT;
                    }
                    else if (rotationAngle == 90f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_LOWER_RIGHT;
                    }
                    else if (rotationAngle == 180f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_LOWER_LEFT;
                    }
                    else if (rotationAngle == 270f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_UPPER_LEFT;
                    }
                }
                else if ((rectParent.Width >= 0) && (rectParent.Height < 0))
                {
                    // Negative height only: lower-left at 0, then upper-left, upper-right and
                    // lower-right.
                    if (rotationAngle == 0f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_LOWER_LEFT;
                    }
                    else if (rotationAngle == 90f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_UPPER_LEFT;
                    }
                    else if (rotationAngle == 180f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_UPPER_RIGHT;
                    }
                    else if (rotationAngle == 270f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_LOWER_RIGHT;
                    }
                }
                else
                {
                    // Width and height both non-negative: upper-left at 0, moving clockwise to
                    // lower-left at 270.
                    if (rotationAngle == 0f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_UPPER_LEFT;
                    }
                    else if (rotationAngle == 90f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_UPPER_RIGHT;
                    }
                    else if (rotationAngle == 180f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_LOWER_RIGHT;
                    }
                    else if (rotationAngle == 270f)
                    {
                        eLOLUpperLeft = LineOriginLocation.LOL_AT_LOWER_LEFT;
                    }
                }
            }
            GC.KeepAlive(this);
            return eLOLUpperLeft;
        }
    }
}
