/*
 * Maps points and rectangles between sensor and bitmap coordinates, in place, through one shared
 * transformation matrix. The constructor stores the geometry and mode, starts at zoom 1, finds the
 * integral zoom limits and builds the matrix. SetPIPMode and SetBaseBitmapSize change a single
 * setting through ChangeMode and keep the others. Each public mapping call first sets the
 * direction, direct or reverse, then transforms every element that lies inside the matching source
 * rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Selmetra.Thermography.IRImage
{
    // The mapper's construction, mode setters and the mapping of point and rectangle arrays. A
    // mapping returns a mask with bit i set when element i mapped (it lies on the sensor or on the
    // IR area of the bitmap); an element that did not map is set to UNMAPPED_POINT/UNMAPPED_RECT.
    internal partial class IRSensor2IRBitmapCoordinatesMapper
    {
        public IRSensor2IRBitmapCoordinatesMapper(Size irSensorGeometry, Size bitmapSize, bool pipMode, Size pipModeIRBitmapSize,
            float VLAreaSizeToIRAreaSizeRatioInPIPMode, bool cameraMode)
        {
            _irSensorGeometry = irSensorGeometry;
            _endUserBitmapSize = bitmapSize;
            _pipMode = pipMode;
            _pipModeIRBitmapSize = pipModeIRBitmapSize;
            _VLAreaSizeToIRAreaSizeRatioInPIPMode = VLAreaSizeToIRAreaSizeRatioInPIPMode;
            _cameraMode = cameraMode;
            // Zoom is set before the zoom limits and the matrix are computed from the state.
            _zoom = 1f;
            DetermineIntegralMinAndMaxZoomFactors();
            ReCreateMappingMatrix();
        }

        public void SetPIPMode(bool pipMode)
        {
            ChangeMode(_endUserBitmapSize, pipMode, _zoom);
        }

        public void SetBaseBitmapSize(Size newBaseSize)
        {
            ChangeMode(newBaseSize, _pipMode, _zoom);
        }

        public ulong MapIRSensorPointsIntoIRImageBitmapPoints(Point[] points, int numPoints)
        {
            EstablishDirectMapping();
            // For the direct mapping, the source is the whole sensor, anchored at the origin.
            return MapPoints(points, numPoints, new Rectangle(Point.Empty, _irSensorGeometry));
        }

        public ulong MapIRImageBitmapPointsIntoIRSensorPoints(Point[] points, int numPoints)
        {
            EstablishReverseMapping();
            // For the reverse mapping, the source is the IR area within the bitmap.
            return MapPoints(points, numPoints, _irAreaLocation);
        }

        public ulong MapIRSensorRectsIntoIRImageBitmapRects(Rectangle[] rects, int numRects)
        {
            EstablishDirectMapping();
            return MapRects(rects, numRects, new Rectangle(Point.Empty, _irSensorGeometry));
        }

        public ulong MapIRImageBitmapRectsIntoIRSensorRects(Rectangle[] rects, int numRects)
        {
            EstablishReverseMapping();
            return MapRects(rects, numRects, _irAreaLocation);
        }

        private ulong MapPoints(Point[] points, int numPoints, Rectangle source)
        {
            ulong mask = 0;
            Matrix matrix = _matrix.op_MemberSelection();
            for (int i = 0; i < numPoints; i++)
            {
                // Contains excludes the right and bottom edges: on a sensor 160 wide, x = 160 is
                // unmapped.
                if (!source.Contains(points[i]))
                {
                    points[i] = UNMAPPED_POINT;
                    continue;
                }
                PointF[] p = { points[i] };
                matrix.TransformPoints(p);
                // Coordinates are truncated toward zero, so 12.7 becomes 12.
                points[i] = new Point((int)p[0].X, (int)p[0].Y);
                // Elements from index 64 on are still mapped but get no bit in the mask.
                if (i < 64)
                {
                    mask |= 1ul << i;
                }
            }
            return mask;
        }

        private ulong MapRects(Rectangle[] rects, int numRects, Rectangle source)
        {
            ulong mask = 0;
            Matrix matrix = _matrix.op_MemberSelection();
            for (int i = 0; i < numRects; i++)
            {
                // The rectangle is clipped to the source first, so only its overlapping part is
                // mapped.
                Rectangle r = Rectangle.Intersect(rects[i], source);
                if (r.IsEmpty)
                {
                    rects[i] = UNMAPPED_RECT;
                    continue;
                }
                // Only the top-left and bottom-right corners are transformed, and the result is
                // rebuilt from them.
                PointF[] p = { r.Location, new PointF(r.Right, r.Bottom) };
                matrix.TransformPoints(p);
                rects[i] = Rectangle.FromLTRB((int)p[0].X, (int)p[0].Y, (int)p[1].X, (int)p[1].Y);
                if (i < 64)
                {
                    mask |= 1ul << i;
                }
            }
            return mask;
        }
    }
}
