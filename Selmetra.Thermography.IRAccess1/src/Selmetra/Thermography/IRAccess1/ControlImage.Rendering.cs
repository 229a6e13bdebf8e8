using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRData;

namespace Selmetra.Thermography.IRAccess1
{
    /// <summary>Draws a part of a visible-light picture at the size, pixel format and interpolation asked for.</summary>
    internal static class ControlImageRendering
    {
        /// <summary>The RGB565 pixels (row by row) as a 32-bit picture.</summary>
        public static unsafe Bitmap FromRGB565(ushort* pixels, int width, int height)
        {
            var picture = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData data = picture.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < height; y++)
                {
                    uint* row = (uint*)((byte*)data.Scan0 + y * data.Stride);
                    for (int x = 0; x < width; x++)
                    {
                        ushort p = pixels[y * width + x];
                        uint r = (uint)((p >> 11) & 0x1F) * 255 / 31;
                        uint g = (uint)((p >> 5) & 0x3F) * 255 / 63;
                        uint b = (uint)(p & 0x1F) * 255 / 31;
                        row[x] = 0xFF000000u | (r << 16) | (g << 8) | b;
                    }
                }
            }
            finally
            {
                picture.UnlockBits(data);
            }
            return picture;
        }

        /// <summary>The source area of the picture scaled to width x height; null with err 87 for a bad size or an empty area.</summary>
        public static Bitmap Draw(Image picture, Rectangle sourceArea, int width, int height, PixelFormat pixelFormat, InterpolationMode interpolationMode, ref int err)
        {
            sourceArea.Intersect(new Rectangle(Point.Empty, picture.Size));
            if (width <= 0 || height <= 0 || sourceArea.Width <= 0 || sourceArea.Height <= 0)
            {
                err = 87;
                return null;
            }
            var result = new Bitmap(width, height, pixelFormat);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = interpolationMode;
                g.DrawImage(picture, new Rectangle(0, 0, width, height), sourceArea, GraphicsUnit.Pixel);
            }
            err = 0;
            return result;
        }

        public static unsafe Bitmap DrawRGB565(ushort* pixels, int pictureWidth, int pictureHeight, Rectangle sourceArea, int width, int height, PixelFormat pixelFormat, InterpolationMode interpolationMode, ref int err)
        {
            if (pixels == null)
            {
                err = err != 0 ? err : 13;
                return null;
            }
            using (Bitmap picture = FromRGB565(pixels, pictureWidth, pictureHeight))
            {
                return Draw(picture, sourceArea, width, height, pixelFormat, interpolationMode, ref err);
            }
        }
    }

    internal sealed partial class ControlImageFlexCam
    {
        /// <summary>The whole control image, or the part the IR sensor sees (moved by the parallax offsets), drawn at the size asked for.</summary>
        private unsafe Bitmap GetBitmapForDesktopInternal(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool wholeSensor, [MarshalAs(UnmanagedType.U1)] bool pipMode, int requiredWidth, int requiredHeight, short xParallaxOffset, short yParallaxOffset, PixelFormat pixFormat, InterpolationMode interpolationMode, ref int err)
        {
            err = 0;
            ushort* pixels = _controlImage.GetImageDataRGB565Direct(ref err);
            Rectangle area = wholeSensor ? new Rectangle(0, 0, _width, _height) : GetSensorFOVRectForDesktop(pipMode, xParallaxOffset, yParallaxOffset);
            Bitmap result = ControlImageRendering.DrawRGB565(pixels, _controlImage.GetWidth(), _controlImage.GetHeight(), area, requiredWidth, requiredHeight, pixFormat, interpolationMode, ref err);
            GC.KeepAlive(this);
            return result;
        }
    }

    internal sealed partial class ControlImageGladiator
    {
        /// <summary>The part of the control image the IR sensor sees (moved by the parallax offsets), drawn at the size asked for.</summary>
        private unsafe Bitmap GetBitmapForIRBlendingOnDesktopInternal(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool pipMode, int requiredWidth, int requiredHeight, short xParallaxOffset, short yParallaxOffset, PixelFormat pixFormat, InterpolationMode interpolationMode, ref int err)
        {
            err = 0;
            ushort* pixels = _controlImage.GetImageDataRGB565Direct(ref err);
            Rectangle area = GetSensorFOVRectForDesktop(pipMode, xParallaxOffset, yParallaxOffset);
            Bitmap result = ControlImageRendering.DrawRGB565(pixels, _controlImage.GetWidth(), _controlImage.GetHeight(), area, requiredWidth, requiredHeight, pixFormat, interpolationMode, ref err);
            GC.KeepAlive(this);
            return result;
        }
    }
}

namespace Selmetra.Thermography.IRData
{
    internal partial interface IControlImageFlexCam
    {
        unsafe ushort* GetImageDataRGB565Direct(ref int err);
    }

    internal partial interface IControlImageDataRGB565
    {
        unsafe ushort* GetImageDataRGB565Direct(ref int err);
    }

    internal partial interface IVLData
    {
        /// <summary>The visible-light picture.</summary>
        Image GetVLDataImage();
    }

    internal partial class VLData
    {
        /// <summary>The whole visible-light picture at the size asked for; null with err 5023 without VL data.</summary>
        public virtual Bitmap GetVLDataBitmap(int requiredWidth, int requiredHeight, PixelFormat requiredPixelFormat, InterpolationMode interpolationMode, ref int err)
        {
            Image picture = (0 == (_flags & VLDataAvailableMask)) ? null : _vlData.GetVLDataImage();
            if (picture == null)
            {
                err = ErrorInvalidState;
                return null;
            }
            return Selmetra.Thermography.IRAccess1.ControlImageRendering.Draw(picture, new Rectangle(Point.Empty, picture.Size), requiredWidth, requiredHeight, requiredPixelFormat, interpolationMode, ref err);
        }

        /// <summary>The part of the picture the IR sensor sees (GetFOV with the offsets) at the size asked for.</summary>
        public virtual Bitmap GetFOVBitmap(bool pipMode, int requiredWidth, int requiredHeight, int xParallaxOffset, int yParallaxOffset, PixelFormat requiredPixelFormat, InterpolationMode interpolationMode, ref int err)
        {
            Rectangle fovRect = Rectangle.Empty;
            err = GetFOV(pipMode, xParallaxOffset, yParallaxOffset, ref fovRect);
            Image picture = err == ErrorSuccess ? _vlData.GetVLDataImage() : null;
            if (picture == null)
            {
                err = err != ErrorSuccess ? err : ErrorInvalidState;
                return null;
            }
            return Selmetra.Thermography.IRAccess1.ControlImageRendering.Draw(picture, fovRect, requiredWidth, requiredHeight, requiredPixelFormat, interpolationMode, ref err);
        }

        /// <summary>
        /// Moves the (non-PIP) field of view by numPixels towards the negative or positive side,
        /// no further than it can travel; val is the distance that remains. 5023 without FOV data.
        /// </summary>
        public virtual int AdjustFOV(bool xDir, bool negativeDirection, int numPixels, ref int val)
        {
            if (0 == (_flags & VLDataAvailableMask) || numPixels < 0)
            {
                return ErrorInvalidState;
            }
            int travelLimit = GetRemainingFOVTravelLimit(false, xDir, negativeDirection);
            int amountToMove = Math.Min(travelLimit, numPixels);
            val = travelLimit - amountToMove;
            if (negativeDirection)
            {
                amountToMove = -amountToMove;
            }
            if (xDir)
            {
                _vlData.WriteXParallaxOffsetField(false, _vlData.ReadXParallaxOffsetField(false) + amountToMove);
            }
            else
            {
                _vlData.WriteYParallaxOffsetField(false, _vlData.ReadYParallaxOffsetField(false) + amountToMove);
            }
            return ErrorSuccess;
        }
    }
}
