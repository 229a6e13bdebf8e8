using System.Drawing;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRImage
{
    /// <summary>Hands a rendered bitmap out as the kind of bitmap object asked for.</summary>
    internal static class BmpConverter
    {
        /// <summary>
        /// A GDI bitmap is handed out as its HBITMAP (the Bitmap is disposed and bmp set to null),
        /// a GDI+ one as the Bitmap itself; a type other than these takes the settings' type.
        /// </summary>
        public static object ConvertBitmap2SpecifiedType(ref Bitmap bmp, BITMAP_OBJECT_TYPE requestedType, BITMAP_OBJECT_TYPE settingsType)
        {
            BITMAP_OBJECT_TYPE type = requestedType;
            if (type != BITMAP_OBJECT_TYPE.BOT_GDI_BITMAP && type != BITMAP_OBJECT_TYPE.BOT_GDIPLUS_BITMAP && type != BITMAP_OBJECT_TYPE.BOT_FIXED_GDIPLUS_BITMAP)
                type = settingsType;
            if (type != BITMAP_OBJECT_TYPE.BOT_GDI_BITMAP)
                return bmp;
            object hBitmap = bmp.GetHbitmap();
            bmp.Dispose();
            bmp = null;
            return hBitmap;
        }
    }
}
