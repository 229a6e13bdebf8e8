/*
 * Turns raw Gemini-family camera buffers into 32-bit ARGB bitmaps. GetBitmap picks YUYV or RGB565
 * from the device type and SOC version, DecodeRLLBitmap expands run-length overlays, and
 * BlendBitmaps stacks two of them. Each decoder supplies one ARGB int per pixel to ToBitmap, which
 * writes the array into a locked bitmap.
 */
using BriviFen.Models;
using BriviFen.Models.Default;
using BriviFen.Utils;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace BriviFen.Services.Default
{
    /// <summary>
    /// Decodes the Gemini family's 640x480 live frames and GUI overlays. Cameras with SOC
    /// firmware 1.0.17 or older send the frame as rotated YUYV 4:2:2 (480 wide, 640 high); later
    /// ones send RGB565. Any other frame size gives null.
    /// </summary>
    internal class GeminiBitmapProvider : IBitMapProvider
    {
        private const int WIDTH = 640;
        private const int HEIGHT = 480;

        public Bitmap GetBitmap(byte[] bytes, CoreLibrary_DeviceType deviceType, CameraVersionInfo version)
        {
            // Both formats take two bytes per pixel, so only a buffer of exactly 640*480*2 =
            // 614400 bytes decodes; anything else gives null.
            if (bytes == null || bytes.Length != WIDTH * HEIGHT * 2)
            {
                return null;
            }
            if (IsRotatedYuv(deviceType, version))
            {
                // The bitmap is built 480 wide and 640 high, then rotated 90 degrees clockwise to
                // 640x480.
                var bitmap = ToBitmap(HEIGHT, WIDTH, i => Yuyv(bytes, i));
                bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                return bitmap;
            }
            return ToBitmap(WIDTH, HEIGHT, i =>
            {
                int v = bytes[2 * i] | (bytes[2 * i + 1] << 8);
                int r = (v >> 11) & 0x1F, g = (v >> 5) & 0x3F, b = v & 0x1F;
                // The pixel is little-endian RGB565, and each channel is widened by repeating its
                // top bits, so r = 31 gives (31<<3)|(31>>2) = 248|7 = 255.
                return Color.FromArgb((r << 3) | (r >> 2), (g << 2) | (g >> 4), (b << 3) | (b >> 2)).ToArgb();
            });
        }

        private static bool IsRotatedYuv(CoreLibrary_DeviceType deviceType, CameraVersionInfo version)
        {
            switch (deviceType)
            {
                case CoreLibrary_DeviceType.Mir320Engine:
                case CoreLibrary_DeviceType.GeminiCamera:
                case CoreLibrary_DeviceType.CinderEngine:
                case CoreLibrary_DeviceType.CinderCamera:
                case CoreLibrary_DeviceType.Cinder640BaeCamera:
                case CoreLibrary_DeviceType.SecureCinder320Engine:
                case CoreLibrary_DeviceType.SecureCinder320Camera:
                    var soc = version?.SOCVersion;
                    // For example, 1.0.17 gives true, while 1.0.18 or 1.1.0 give false; a missing
                    // version or SOC version falls back to RGB565.
                    return soc != null && soc.Major == 1 && soc.Mid == 0 && soc.Minor <= 17;
                default:
                    return false;
            }
        }

        private static int Yuyv(byte[] bytes, int pixel)
        {
            // Two pixels share four bytes (Y0 U Y1 V), so pixel 5 takes Y from byte 10, U from
            // byte 9 and V from byte 11.
            int pair = (pixel / 2) * 4;
            int y = bytes[pair + (pixel % 2) * 2] - 16, u = bytes[pair + 1] - 128, v = bytes[pair + 3] - 128;
            Func<double, int> clamp = c => (int)Math.Max(0, Math.Min(255, Math.Round(c)));
            // Luma is offset by 16 and chroma by 128, then each channel is rounded and clamped:
            // Y=235 with U=V=128 gives 1.164*219 = 254.9, which is white.
            return Color.FromArgb(clamp(1.164 * y + 1.596 * v), clamp(1.164 * y - 0.392 * u - 0.813 * v), clamp(1.164 * y + 2.017 * u)).ToArgb();
        }

        /// <summary>
        /// Runs of (skipped word, colour word, pixel count), big-endian, filling the 640x480 image
        /// row by row; a short or corrupt stream leaves the rest transparent.
        /// </summary>
        public Bitmap DecodeRLLBitmap(byte[] bodyContent)
        {
            var pixels = new int[WIDTH * HEIGHT];
            int index = 0;
            try
            {
                // A null body makes MemoryStream throw, and the catch then returns an
                // all-transparent image.
                var reader = new EndianBinaryReader(new MemoryStream(bodyContent));
                while (index < pixels.Length)
                {
                    // Each run is 9 bytes (4 ignored, 4 colour, 1 count), so one run covers at
                    // most 255 pixels.
                    reader.ReadUInt32();
                    uint argb = reader.ReadUInt32();
                    int count = reader.ReadByte();
                    // Alpha sits in the colour word's low byte, followed by red, green and blue,
                    // so 0xFF0000FF decodes as opaque blue.
                    int color = Color.FromArgb((int)(argb & 0xFF), (int)((argb >> 8) & 0xFF), (int)((argb >> 16) & 0xFF), (int)(argb >> 24)).ToArgb();
                    for (; count > 0 && index < pixels.Length; count--)
                    {
                        pixels[index++] = color;
                    }
                }
            }
            catch (Exception)
            {
                // corrupted or short stream: keep what was decoded
            }
            return ToBitmap(WIDTH, HEIGHT, i => pixels[i]);
        }

        public Bitmap BlendBitmaps(Bitmap osdImage, Bitmap osdText)
        {
            // If one overlay is missing, the other is returned as is; if both are missing, the
            // result is null.
            if (osdImage == null || osdText == null)
            {
                return osdImage ?? osdText;
            }
            var result = new Bitmap(osdImage.Width, osdImage.Height, PixelFormat.Format32bppArgb);
            using (var graphics = Graphics.FromImage(result))
            {
                graphics.DrawImage(osdImage, 0, 0, osdImage.Width, osdImage.Height);
                // The text is drawn second and scaled to the image's size, so it covers the image
                // except where it is transparent.
                graphics.DrawImage(osdText, 0, 0, osdImage.Width, osdImage.Height);
            }
            return result;
        }

        private static Bitmap ToBitmap(int width, int height, Func<int, int> argbAt)
        {
            var pixels = new int[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = argbAt(i);
            }
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            try
            {
                for (int row = 0; row < height; row++)
                {
                    // Rows are copied one at a time to Scan0 plus row*Stride, so any row padding
                    // in the locked buffer is respected.
                    Marshal.Copy(pixels, row * width, data.Scan0 + row * data.Stride, width);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }
    }
}
