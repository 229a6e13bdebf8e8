/*
 * Turns the 32-bit colour array from GenerateIRColorArray into a bitmap. The colours are copied
 * row by row into an ARGB bitmap of the sensor area, which ControlImageRendering.Draw then scales
 * to the required size, pixel format and interpolation. GenerateIRColorArray takes the sensor area
 * by ref, and the bitmap follows the area as that call leaves it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IRAccess1
{
    internal partial struct IRBitmapGenerator
    {
        /// <summary>
        /// The colours of the sensor area (GenerateIRColorArray) as a bitmap of the required size,
        /// pixel format and interpolation; null with err when no colours could be made.
        /// </summary>
        public Bitmap GenerateIRBitmap(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData,
            Rectangle requiredSensorArea, float emissivity, float bgTempC, float transmissionCorrectionCoeff,
            int useUltraContrastMode, int useIsotherms, int useColorAlarms, int alphaChannelValue,
            int requiredBmpWidth, int requiredBmpHeight, PixelFormat requiredPixelFormat,
            InterpolationMode requiredInterpolation, ref int err)
        {
            using (MemoryBlockHandle colors = new MemoryBlockHandle())
            {
                // reset hands the array to the handle that the using disposes, which includes the
                // early return below.
                colors.reset(GenerateIRColorArray(frameIndex, getPIPScaledData, ref requiredSensorArea, emissivity, bgTempC,
                    transmissionCorrectionCoeff, useUltraContrastMode, useIsotherms, useColorAlarms, alphaChannelValue,
                    requiredBmpWidth, requiredBmpHeight, ref err));
                if (colors.get() == null || err != 0)
                {
                    return null;
                }
                // The area as GenerateIRColorArray left it, so width and height match the layout
                // of the array.
                int width = requiredSensorArea.Width;
                int height = requiredSensorArea.Height;
                using (Bitmap sensorColors = new Bitmap(width, height, PixelFormat.Format32bppArgb))
                {
                    BitmapData data = sensorColors.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                    unsafe
                    {
                        int* src = (int*)colors.op_MemberSelection().GetMemoryPtrDirect();
                        for (int row = 0; row < height; row++)
                        {
                            // Rows are copied one at a time because the bitmap stride can exceed
                            // width*4 while the source rows are packed. For example, width 3 gives
                            // 12 source bytes per row, each copied to the start of a Stride-byte
                            // row.
                            System.Buffer.MemoryCopy(src + row * width, (byte*)data.Scan0 + row * data.Stride, data.Stride, width * 4);
                        }
                    }
                    sensorColors.UnlockBits(data);
                    // A required width or height of zero or less keeps the sensor size on that
                    // axis.
                    return ControlImageRendering.Draw(sensorColors, new Rectangle(0, 0, width, height),
                        requiredBmpWidth > 0 ? requiredBmpWidth : width, requiredBmpHeight > 0 ? requiredBmpHeight : height,
                        requiredPixelFormat, requiredInterpolation, ref err);
                }
            }
        }
    }
}
