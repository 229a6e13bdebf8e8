/*
 * Turns raw bytes into bitmaps. GetBitmap takes the device type and version, DecodeRLLBitmap takes
 * a body buffer, and BlendBitmaps merges an OSD image with OSD text.
 */
using BriviFen.Base;
using BriviFen.Models;
using BriviFen.Models.Default;
using System.Drawing;

namespace BriviFen.Services
{
    internal interface IBitMapProvider : IBaseLocator
    {
        Bitmap GetBitmap(byte[] bytes, CoreLibrary_DeviceType deviceType, CameraVersionInfo version);

        Bitmap DecodeRLLBitmap(byte[] bodyContent);

        Bitmap BlendBitmaps(Bitmap osdImage, Bitmap osdText);
    }
}
