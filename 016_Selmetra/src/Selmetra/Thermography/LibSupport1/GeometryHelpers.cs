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
    }
}
