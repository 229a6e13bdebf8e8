using System.Drawing.Imaging;

namespace Selmetra.Thermography.IRAccess
{
    /// <summary>The limits of the bitmaps the library renders.</summary>
    internal static class IR_ACCESS_CONSTANT
    {
        /// <summary>The largest width or height of a rendered bitmap.</summary>
        public const int MAX_BITMAP_DIMENSION = 16384;

        public static bool IsValidBitmapSize(int width, int height)
        {
            return width > 0 && height > 0 && width <= MAX_BITMAP_DIMENSION && height <= MAX_BITMAP_DIMENSION;
        }

        /// <summary>The 24- and 32-bit RGB formats the bitmaps are drawn in.</summary>
        public static bool IsSupportedPixelFormat(PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                    return true;
                default:
                    return false;
            }
        }
    }
}
