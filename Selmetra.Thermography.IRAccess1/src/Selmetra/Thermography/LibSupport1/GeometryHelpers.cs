using System;
using System.Drawing;

namespace Selmetra.Thermography.LibSupport1
{
    /// <summary>Rectangle and line helpers for pixel areas.</summary>
    internal static class GeometryHelpers
    {
        public static Rectangle InitRectFromLTRB(int left, int top, int right, int bottom)
        {
            return Rectangle.FromLTRB(left, top, right, bottom);
        }

        /// <summary>The same rectangle with a non-negative width and height (a reversed one flipped).</summary>
        public static Rectangle NormalizeRect(Rectangle rect)
        {
            return Rectangle.FromLTRB(Math.Min(rect.Left, rect.Right), Math.Min(rect.Top, rect.Bottom), Math.Max(rect.Left, rect.Right), Math.Max(rect.Top, rect.Bottom));
        }

        /// <summary>The rectangle at least one pixel wide and high.</summary>
        public static Rectangle MakeSureRectHasNonNullArea(Rectangle rect)
        {
            return new Rectangle(rect.X, rect.Y, Math.Max(1, rect.Width), Math.Max(1, rect.Height));
        }

        public static bool Rect1_IntersectsWith_Rect2(Rectangle rect1, Rectangle rect2)
        {
            return rect1.IntersectsWith(rect2);
        }

        public static Rectangle GetRectsIntersection(Rectangle rect1, Rectangle rect2)
        {
            return Rectangle.Intersect(rect1, rect2);
        }

        /// <summary>The largest size within bounds with the proportions of shape (e.g. 4:3 in 800x800 gives 800x600).</summary>
        public static Size GetLargestRectangleWithMatchingProportions(Size bounds, Size shape)
        {
            if (shape.Width <= 0 || shape.Height <= 0)
            {
                return bounds;
            }
            if ((long)bounds.Width * shape.Height <= (long)bounds.Height * shape.Width)
            {
                return new Size(bounds.Width, (int)((long)bounds.Width * shape.Height / shape.Width));
            }
            return new Size((int)((long)bounds.Height * shape.Width / shape.Height), bounds.Height);
        }
        /// <summary>The point moved onto the nearest pixel of the rectangle.</summary>
        public static Point MakeSurePointIsWithinRect(Point pt, Rectangle rect)
        {
            return new Point(Math.Max(rect.Left, Math.Min(rect.Right - 1, pt.X)), Math.Max(rect.Top, Math.Min(rect.Bottom - 1, pt.Y)));
        }

        /// <summary>The rectangle moved (and, when larger, cut) so that it lies within the bounds.</summary>
        public static Rectangle MakeSureRectIsWithinRect(Rectangle rect, Rectangle bounds)
        {
            int width = Math.Min(rect.Width, bounds.Width);
            int height = Math.Min(rect.Height, bounds.Height);
            int x = Math.Max(bounds.Left, Math.Min(bounds.Right - width, rect.X));
            int y = Math.Max(bounds.Top, Math.Min(bounds.Bottom - height, rect.Y));
            return new Rectangle(x, y, width, height);
        }

        public static bool IsLineSegmentHorizontal(Point start, Point end)
        {
            return start.Y == end.Y;
        }

        public static bool IsLineSegmentVertical(Point start, Point end)
        {
            return start.X == end.X;
        }

        /// <summary>
        /// Cuts the line to the part inside the rectangle (Liang-Barsky, on the pixels of the
        /// rectangle); false when no part of it lies inside.
        /// </summary>
        public static bool ClipLine(ref Point start, ref Point end, Rectangle rect)
        {
            double t0 = 0, t1 = 1;
            double dx = end.X - start.X, dy = end.Y - start.Y;
            double[] p = { -dx, dx, -dy, dy };
            double[] q = { start.X - rect.Left, rect.Right - 1 - start.X, start.Y - rect.Top, rect.Bottom - 1 - start.Y };
            for (int i = 0; i < 4; i++)
            {
                if (p[i] == 0)
                {
                    if (q[i] < 0)
                        return false;
                }
                else
                {
                    double t = q[i] / p[i];
                    if (p[i] < 0)
                        t0 = Math.Max(t0, t);
                    else
                        t1 = Math.Min(t1, t);
                }
            }
            if (t0 > t1)
                return false;
            Point s = start;
            start = new Point((int)Math.Round(s.X + t0 * dx), (int)Math.Round(s.Y + t0 * dy));
            end = new Point((int)Math.Round(s.X + t1 * dx), (int)Math.Round(s.Y + t1 * dy));
            return true;
        }
    }
}
