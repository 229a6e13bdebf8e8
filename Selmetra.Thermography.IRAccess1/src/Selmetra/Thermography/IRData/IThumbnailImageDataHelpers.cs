using System.Drawing.Imaging;

namespace Selmetra.Thermography.IRData
{
    internal static class IThumbnailImageDataHelpers
    {
        /// <summary>The format of the pixels a thumbnail blob holds: raw 16-bit RGB 5-6-5.</summary>
        public static PixelFormat GetPixelFormat(IThumbnailImageData thumbnailData)
        {
            return PixelFormat.Format16bppRgb565;
        }
    }
}
