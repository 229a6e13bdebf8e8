/*
 * Converts raw pixel buffers in YUYV, BGRA-ordered 32-bit, 16-bit grey counts or RGB565 into
 * 32-bit ARGB. Each converter builds an int array for the frame and hands it to CopyToBitmap,
 * which reuses the caller's bitmap when its size and format fit and otherwise replaces it through
 * the ref parameter. Pixels the data does not reach stay 0, which is fully transparent black.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.IRAccess.Utilities
{
    /// <summary>Turns raw camera pixel data into 32-bit ARGB bitmaps.</summary>
    public static class BitmapGenerator
    {
        /// <summary>YUYV 4:2:2 (Y0 U Y1 V per two pixels) to ARGB; the bitmap is made when null or of another size.</summary>
        public static void YUVY422_to_ARGB32(byte[] data, int width, int height, ref Bitmap bitmap)
        {
            int[] argb = new int[width * height];
            // Each 4-byte group gives two pixels sharing one U and one V; the loop stops when
            // either the pixels or the data run out.
            for (int p = 0, i = 0; p + 1 < argb.Length && i + 3 < data.Length; p += 2, i += 4)
            {
                int u = data[i + 1] - 128, v = data[i + 3] - 128;
                argb[p] = YuvToArgb(data[i], u, v);
                argb[p + 1] = YuvToArgb(data[i + 2], u, v);
            }
            BitmapUtilities.CopyToBitmap(argb, width, height, ref bitmap);
        }

        private static int YuvToArgb(int y, int u, int v)
        {
            // Chroma is centred on 0; with u and v both 0, every channel equals y, so y 100 gives
            // grey 100. Results are clamped to 0..255.
            int r = Clamp(y + (int)(1.402 * v));
            int g = Clamp(y - (int)(0.344 * u + 0.714 * v));
            int b = Clamp(y + (int)(1.772 * u));
            return unchecked((int)0xFF000000) | (r << 16) | (g << 8) | b;
        }

        internal static int Clamp(int value)
        {
            return value < 0 ? 0 : value > 255 ? 255 : value;
        }

        /// <summary>
        /// Four bytes a pixel are taken as B, G, R, A; two bytes a pixel (raw sensor counts) are
        /// shown as grey, stretched between the smallest and the largest count.
        /// </summary>
        public static void ARGB_to_Bitmap(byte[] data, int width, int height, ref Bitmap bitmap)
        {
            int count = width * height;
            int[] argb = new int[count];
            // Copies four bytes per pixel as they lie, so on a little-endian machine the bytes B,
            // G, R, A form one ARGB int.
            if (data.Length >= count * 4)
            {
                Buffer.BlockCopy(data, 0, argb, 0, count * 4);
            }
            else
            {
                int min = int.MaxValue, max = int.MinValue;
                for (int i = 0; i < count && 2 * i + 1 < data.Length; i++)
                {
                    int value = data[2 * i] | (data[2 * i + 1] << 8);
                    min = Math.Min(min, value);
                    max = Math.Max(max, value);
                }
                // Taking at least 1 avoids a division by zero when every count is equal.
                int span = Math.Max(1, max - min);
                for (int i = 0; i < count && 2 * i + 1 < data.Length; i++)
                {
                    // Linear stretch: with min 1000 and max 3000, a count of 2000 gives 1000 * 255
                    // / 2000 = 127.
                    int grey = ((data[2 * i] | (data[2 * i + 1] << 8)) - min) * 255 / span;
                    argb[i] = unchecked((int)0xFF000000) | (grey << 16) | (grey << 8) | grey;
                }
            }
            BitmapUtilities.CopyToBitmap(argb, width, height, ref bitmap);
        }
    }

    public static class BitmapUtilities
    {
        /// <summary>RGB565 (little-endian, two bytes a pixel) to ARGB.</summary>
        public static void RGB565_to_ARGB32(byte[] data, int width, int height, ref Bitmap bitmap)
        {
            int[] argb = new int[width * height];
            for (int i = 0; i < argb.Length && 2 * i + 1 < data.Length; i++)
            {
                int value = data[2 * i] | (data[2 * i + 1] << 8);
                int r = (value >> 11) & 0x1F, g = (value >> 5) & 0x3F, b = value & 0x1F;
                // Scales each field to 0..255: red 31 gives 255, red 16 gives 131 and green 63
                // gives 255.
                argb[i] = unchecked((int)0xFF000000) | ((r * 255 / 31) << 16) | ((g * 255 / 63) << 8) | (b * 255 / 31);
            }
            CopyToBitmap(argb, width, height, ref bitmap);
        }

        internal static void CopyToBitmap(int[] argb, int width, int height, ref Bitmap bitmap)
        {
            // A new bitmap replaces the old one through the ref only when the size or pixel format
            // differs.
            if (bitmap == null || bitmap.Width != width || bitmap.Height != height || bitmap.PixelFormat != PixelFormat.Format32bppArgb)
            {
                bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            }
            BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int row = 0; row < height; row++)
                {
                    // Copies rows separately because the locked bitmap's Stride, not width * 4,
                    // gives the start of each row.
                    Marshal.Copy(argb, row * width, new IntPtr(bits.Scan0.ToInt64() + (long)row * bits.Stride), width);
                }
            }
            finally
            {
                // Unlocking in finally keeps the bitmap usable even if a copy fails.
                bitmap.UnlockBits(bits);
            }
        }
    }
}
