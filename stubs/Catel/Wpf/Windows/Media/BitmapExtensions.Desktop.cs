// Stand-in for Catel's image helpers (not served): a bitmap's pixels as PNG bytes.
using System.IO;
using System.Windows.Media.Imaging;

namespace Catel.Windows.Media
{
    public static partial class BitmapExtensions
    {
        public static byte[] ConvertImageSourceToByteArray(this BitmapSource bitmap)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }
    }
}
