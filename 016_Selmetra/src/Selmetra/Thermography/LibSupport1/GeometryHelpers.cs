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
    }
}
