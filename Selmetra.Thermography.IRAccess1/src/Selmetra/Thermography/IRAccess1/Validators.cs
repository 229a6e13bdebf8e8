using System;
using System.Drawing;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRImage;

namespace Selmetra.Thermography.IRAccess1
{
    /// <summary>The checks of the values the public objects are given: false, or with throwOnError an exception.</summary>
    internal static class Validators
    {
        private static bool Result(bool valid, bool throwOnError, string what)
        {
            if (!valid && throwOnError)
                throw new ArgumentOutOfRangeException(what);
            return valid;
        }

        /// <summary>A temperature at or above absolute zero in the unit given.</summary>
        public static bool IsValidTempValue(bool throwOnError, double temp, TemperatureUnit units)
        {
            return Result(TempHelpers.IsValidTemp(true, temp, units), throwOnError, "temp");
        }

        /// <summary>The emissivity rounded to two decimals; one outside 0.01..1 is brought into it, or with throwOnError rejected.</summary>
        public static double GetNormalizedEmissivity(bool throwOnError, double emissivity)
        {
            int err = TempHelpers.NormalizeEmissivity(ref emissivity);
            Result(err == 0, throwOnError, "emissivity");
            return emissivity;
        }

        /// <summary>The kinds of bitmap object the library makes.</summary>
        public static bool IsValidBitmapObjectType(bool throwOnError, BITMAP_OBJECT_TYPE type, bool allowPalette)
        {
            bool valid = type == BITMAP_OBJECT_TYPE.BOT_GDI_BITMAP || type == BITMAP_OBJECT_TYPE.BOT_GDIPLUS_BITMAP
                || type == BITMAP_OBJECT_TYPE.BOT_FIXED_GDIPLUS_BITMAP || (allowPalette && type == BITMAP_OBJECT_TYPE.BITMAP_OBJECT_TYPE_PALETTE);
            return Result(valid, throwOnError, "bitmapObjectType");
        }

        /// <summary>An empty size (the sensor's own) or one the library can render.</summary>
        public static bool IsValidIRBitmapSize(bool throwOnError, Size size)
        {
            return Result(size.IsEmpty || IR_ACCESS_CONSTANT.IsValidBitmapSize(size.Width, size.Height), throwOnError, "IRBitmapSize");
        }

        /// <summary>A positive zoom whose zoomed bitmap the library can still render.</summary>
        public static bool IsValidFractionalZoomForIRBitmapSize(bool throwOnError, Size size, float zoom)
        {
            bool valid = zoom > 0 && (size.IsEmpty || IR_ACCESS_CONSTANT.IsValidBitmapSize((int)(size.Width * zoom), (int)(size.Height * zoom)));
            return Result(valid, throwOnError, "FractionalZoom");
        }

        /// <summary>The standard palettes; the camera palettes with checkAdvancedPalettes, the user palette with checkUserPalette.</summary>
        public static bool IsValidIRPaletteScheme(bool checkAdvancedPalettes, IR_PALETTE palette, bool checkUserPalette)
        {
            if (palette == IR_PALETTE.IR_PALETTE_USER_DEFINED)
                return checkUserPalette;
            if (palette > IR_PALETTE.IR_PALETTE_USER_DEFINED)
                return checkAdvancedPalettes && palette <= IR_PALETTE.IR_PLAT_COLOR_PALETTE_ARCTIC;
            return palette >= IR_PALETTE.IR_PALETTE_DEFAULT;
        }
    }
}
