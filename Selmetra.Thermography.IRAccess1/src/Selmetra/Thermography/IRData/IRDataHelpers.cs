/*
 * Reads and writes the fields of the palette, colour alarm and isotherm records, and checks the
 * values before writing them back. Colours sit in the records as 0x00BBGGRR. IRColors converts
 * between that layout and opaque 0xAARRGGBB: the colour getters pass their result through
 * IRColors.As, and the colour setters with an argbFormat flag convert back before writing. The
 * int-returning setters return 0 after writing, or 87 without writing when
 * TempHelpers.IsValidTempC rejects a temperature or a choice is no defined enum value. The last
 * class places the centre-point square in a row-major pixel index and checks whether an index
 * keeps that square inside the image.
 */
using System;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRImage;

namespace Selmetra.Thermography.IRData
{
    /// <summary>
    /// Colours as the records keep them (0x00BBGGRR) and as callers may want them (0xAARRGGBB,
    /// opaque).
    /// </summary>
    internal static class IRColors
    {
        /// <summary>
        /// These constants are in record layout, so Red has its byte lowest and Blue sits in bits
        /// 16 to 23; pass them through IRColors.As before handing them to callers who want ARGB.
        /// </summary>
        public const uint Black = 0x000000;
        public const uint White = 0xFFFFFF;
        public const uint Red = 0x0000FF;
        public const uint Blue = 0xFF0000;

        /// <summary>
        /// Swaps the red and blue bytes and forces alpha to 0xFF, dropping any input bits above 23.
        /// Example: Red 0x0000FF gives 0xFFFF0000, and Blue 0xFF0000 gives 0xFF0000FF.
        /// </summary>
        public static uint ToArgb(uint bgr)
        {
            return 0xFF000000u | ((bgr & 0xFF) << 16) | (bgr & 0xFF00) | ((bgr >> 16) & 0xFF);
        }

        /// <summary>
        /// Inverse of ToArgb: swaps red and blue back and discards alpha, so the result never has
        /// bits above 23. Example: 0x80FF0000 gives 0x0000FF.
        /// </summary>
        public static uint FromArgb(uint argb)
        {
            return ((argb & 0xFF) << 16) | (argb & 0xFF00) | ((argb >> 16) & 0xFF);
        }

        /// <summary>
        /// With argbFormat false the value is returned exactly as given, high byte included, so a
        /// raw field read must be masked with 0xFFFFFF first when a clean BGR value is needed, as
        /// the isotherm getters do.
        /// </summary>
        public static uint As(uint bgr, bool argbFormat)
        {
            return argbFormat ? ToArgb(bgr) : bgr;
        }
    }

    /// <summary>What the palette setup does with the fields of IIRPaletteData.</summary>
    internal static class IIRPaletteDataHelpers
    {
        public static uint GetPaletteSize(IIRPaletteData d)
        {
            return d.ReadPaletteSizeField();
        }

        /// <summary>
        /// Only the auto-temperatures auto-span mode reads the auto-mode minimum; every other
        /// PaletteScaleMode value falls through to the manual-mode minimum.
        /// </summary>
        public static float GetMinPaletteRangeSpanC(IIRPaletteData d, PaletteScaleMode scaleMode)
        {
            return scaleMode == PaletteScaleMode.PaletteScaleMode_AutoTempsAutoSpan
                ? d.ReadMinPaletteSpanCForAutoScaleMode()
                : d.ReadMinPaletteSpanCForManualScaleMode();
        }

        public static bool GetAutoScaleMode(IIRPaletteData d)
        {
            return d.ReadAutoScaleModeField();
        }

        public static void SetAutoScaleMode(IIRPaletteData d, bool autoScaleMode)
        {
            d.WriteAutoScaleModeField(autoScaleMode);
        }

        /// <summary>
        /// The stored int is cast without a check, so an undefined stored number gives an unnamed
        /// IR_PALETTE value, which the grayscale tests below treat as non-grayscale.
        /// </summary>
        public static IR_PALETTE GetPaletteScheme(IIRPaletteData d)
        {
            return (IR_PALETTE)d.ReadPaletteSchemeField();
        }

        /// <summary>0, or 87 for a scheme that is no palette.</summary>
        public static int SetPaletteScheme(IIRPaletteData d, IR_PALETTE scheme)
        {
            // Enum.IsDefined rejects ints cast to IR_PALETTE that match no member; on rejection
            // the record keeps its old scheme.
            if (!Enum.IsDefined(typeof(IR_PALETTE), scheme))
                return 87;
            d.WritePaletteSchemeField((int)scheme);
            return 0;
        }

        public static float GetPaletteRangeMinTempC(IIRPaletteData d)
        {
            return d.ReadPaletteRangeMinTempCField();
        }

        public static float GetPaletteRangeMaxTempC(IIRPaletteData d)
        {
            return d.ReadPaletteRangeMaxTempCField();
        }

        /// <summary>0, or 87 for a temperature below absolute zero.</summary>
        public static int SetPaletteRangeMinTempC(IIRPaletteData d, float tempC)
        {
            // On rejection the field is left untouched. Neither range setter compares the new
            // value with the other end of the range, so keeping min and max in order is up to the
            // caller.
            if (!TempHelpers.IsValidTempC(tempC))
                return 87;
            d.WritePaletteRangeMinTempCField(tempC);
            return 0;
        }

        public static int SetPaletteRangeMaxTempC(IIRPaletteData d, float tempC)
        {
            if (!TempHelpers.IsValidTempC(tempC))
                return 87;
            d.WritePaletteRangeMaxTempCField(tempC);
            return 0;
        }

        /// <summary>
        /// Cast without validation; a stored value outside the enum reaches the default branch of
        /// the colour getters below and yields 0.
        /// </summary>
        public static PaletteSaturationColorChoice GetSaturationColorChoice(IIRPaletteData d)
        {
            return (PaletteSaturationColorChoice)d.ReadSaturationColorChoiceField();
        }

        /// <summary>The standard colours: blue below and red above for the grey palette, else black and white.</summary>
        public static uint GetStdMinSaturationColor(IIRPaletteData d, bool argbFormat)
        {
            // With argbFormat true, the grayscale palette gives 0xFF0000FF here, and any other
            // scheme, including an undefined stored one, gives 0xFF000000.
            return IRColors.As(GetPaletteScheme(d) == IR_PALETTE.IR_PALETTE_GRAYSCALE ? IRColors.Blue : IRColors.Black, argbFormat);
        }

        public static uint GetStdMaxSaturationColor(IIRPaletteData d, bool argbFormat)
        {
            // Grayscale gives Red (0xFFFF0000 in ARGB); every other scheme gives White
            // (0xFFFFFFFF).
            return IRColors.As(GetPaletteScheme(d) == IR_PALETTE.IR_PALETTE_GRAYSCALE ? IRColors.Red : IRColors.White, argbFormat);
        }

        /// <summary>The colour below the range for the current choice; 0 when saturation colours are off.</summary>
        public static uint GetMinSaturationColor(IIRPaletteData d, bool argbFormat)
        {
            // The default 0 equals black when argbFormat is false, so in BGR form "no colour"
            // cannot be told from black; in ARGB form black is 0xFF000000 and stays distinct.
            switch (GetSaturationColorChoice(d))
            {
                case PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_STD: return GetStdMinSaturationColor(d, argbFormat);
                case PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLUE_RED: return IRColors.As(IRColors.Blue, argbFormat);
                case PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLACK_WHITE: return IRColors.As(IRColors.Black, argbFormat);
                // The custom field reaches IRColors.As unmasked, so with argbFormat false any
                // stored bits above 23 are returned as they are.
                case PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_MANUAL: return IRColors.As(d.ReadCustomMinSaturationColorRGB32Field(), argbFormat);
                default: return 0;
            }
        }

        public static uint GetMaxSaturationColor(IIRPaletteData d, bool argbFormat)
        {
            switch (GetSaturationColorChoice(d))
            {
                case PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_STD: return GetStdMaxSaturationColor(d, argbFormat);
                case PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLUE_RED: return IRColors.As(IRColors.Red, argbFormat);
                case PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLACK_WHITE: return IRColors.As(IRColors.White, argbFormat);
                case PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_MANUAL: return IRColors.As(d.ReadCustomMaxSaturationColorRGB32Field(), argbFormat);
                default: return 0;
            }
        }

        /// <summary>The named choice the two colours make (standard first), else manual.</summary>
        public static PaletteSaturationColorChoice DetermineSaturationColorChoice(IIRPaletteData d, uint lowColor, uint highColor, bool argbFormat)
        {
            // Both inputs are first put into record layout: ARGB loses alpha through FromArgb, and
            // BGR has its top byte masked, so neither alpha nor stray high bits affect the
            // matching.
            uint low = argbFormat ? IRColors.FromArgb(lowColor) : lowColor & 0xFFFFFF;
            uint high = argbFormat ? IRColors.FromArgb(highColor) : highColor & 0xFFFFFF;
            // The scheme-dependent standard pair is tested first and so wins any overlap. With
            // grayscale, blue/red returns STD; with any other scheme, black/white returns STD. So
            // BLUE_RED is reached only for non-grayscale schemes and BLACK_WHITE only for
            // grayscale. Example: non-grayscale with ARGB 0xFF000000 and 0xFFFFFFFF maps to
            // 0x000000 and 0xFFFFFF and gives STD.
            if (low == GetStdMinSaturationColor(d, false) && high == GetStdMaxSaturationColor(d, false))
                return PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_STD;
            if (low == IRColors.Blue && high == IRColors.Red)
                return PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLUE_RED;
            if (low == IRColors.Black && high == IRColors.White)
                return PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLACK_WHITE;
            // Any other pair, including one where only one end matches, counts as manual.
            return PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_MANUAL;
        }

        /// <summary>Sets the choice; a manual choice also takes the colours asked for. 87 for an unknown choice.</summary>
        public static int SetSaturationColors(IIRPaletteData d, PaletteSaturationColorChoice choice, uint minColor, uint maxColor, bool setMin, bool setMax, bool argbFormat)
        {
            // An undefined choice is rejected before anything is written.
            if (!Enum.IsDefined(typeof(PaletteSaturationColorChoice), choice))
                return 87;
            // For non-manual choices only the choice is written: minColor and maxColor are
            // ignored, and the stored custom colours stay as they were.
            d.WriteSaturationColorChoiceField((int)choice);
            if (choice == PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_MANUAL)
            {
                // setMin and setMax let a caller replace one custom colour and keep the other;
                // each goes through the same ARGB-or-masked-BGR conversion as
                // DetermineSaturationColorChoice.
                if (setMin)
                    d.WriteCustomMinSaturationColorRGB32Field(argbFormat ? IRColors.FromArgb(minColor) : minColor & 0xFFFFFF);
                if (setMax)
                    d.WriteCustomMaxSaturationColorRGB32Field(argbFormat ? IRColors.FromArgb(maxColor) : maxColor & 0xFFFFFF);
            }
            return 0;
        }
    }

    /// <summary>What the colour alarm setup does with the fields of ITempAlarmData.</summary>
    internal static class ITempAlarmDataHelpers
    {
        /// <summary>
        /// These pass values straight to and from the record; only the two temperature setters
        /// below validate their input.
        /// </summary>
        public static bool IsTempAlarmEnabled(ITempAlarmData d) { return d.ReadTempAlarmEnabledField(); }
        public static void EnableTempAlarm(ITempAlarmData d, bool enable) { d.WriteTempAlarmEnabledField(enable); }
        public static bool IsTempAlarmRangeInverted(ITempAlarmData d) { return d.ReadTempAlarmRangeInvertedField(); }
        public static void SetTempAlarmRangeInverted(ITempAlarmData d, bool inverted) { d.WriteTempAlarmRangeInvertedField(inverted); }
        public static bool IsTempAlarmRangeMinEnabled(ITempAlarmData d) { return d.ReadTempAlarmRangeMinEnabledField(); }
        public static void EnableTempAlarmRangeMin(ITempAlarmData d, bool enable) { d.WriteTempAlarmRangeMinEnabledField(enable); }
        public static bool IsTempAlarmRangeMaxEnabled(ITempAlarmData d) { return d.ReadTempAlarmRangeMaxEnabledField(); }
        public static void EnableTempAlarmRangeMax(ITempAlarmData d, bool enable) { d.WriteTempAlarmRangeMaxEnabledField(enable); }
        public static float GetTempAlarmRangeMinTempC(ITempAlarmData d) { return d.ReadTempAlarmRangeMinTempCField(); }
        public static float GetTempAlarmRangeMaxTempC(ITempAlarmData d) { return d.ReadTempAlarmRangeMaxTempCField(); }

        /// <summary>0, or 87 for a temperature below absolute zero.</summary>
        public static int SetTempAlarmRangeMinTempC(ITempAlarmData d, float tempC)
        {
            // A rejected temperature returns 87 and leaves the field untouched; min and max are
            // not compared with each other.
            if (!TempHelpers.IsValidTempC(tempC))
                return 87;
            d.WriteTempAlarmRangeMinTempCField(tempC);
            return 0;
        }

        public static int SetTempAlarmRangeMaxTempC(ITempAlarmData d, float tempC)
        {
            if (!TempHelpers.IsValidTempC(tempC))
                return 87;
            d.WriteTempAlarmRangeMaxTempCField(tempC);
            return 0;
        }

        public static bool IsIsothermModeEnabled(ITempAlarmData d) { return d.ReadIsothermModeField(); }
        public static void EnableIsothermMode(ITempAlarmData d, bool enable) { d.WriteIsothermModeField(enable); }

        public static uint GetIsothermModeColor(ITempAlarmData d, bool argbFormat)
        {
            // Masking to 24 bits before conversion gives a BGR result with a zero top byte, and an
            // ARGB result that is always opaque.
            return IRColors.As(d.ReadIsothermModeColorRGB32() & 0xFFFFFF, argbFormat);
        }

        /// <summary>
        /// There is no format flag here: the input is always treated as ARGB and its alpha is
        /// dropped, so 0xFF00FF00 is stored as 0x00FF00.
        /// </summary>
        public static void SetIsothermModeColor(ITempAlarmData d, uint argbColor)
        {
            d.WriteIsothermModeColorRGB32(IRColors.FromArgb(argbColor));
        }
    }

    /// <summary>What the isotherm setup does with the fields of ITempIsothermData.</summary>
    internal static class ITempIsothermDataHelpers
    {
        public static bool IsTempIsothermEnabled(ITempIsothermData d) { return d.ReadTempIsothermEnabledField(); }
        public static void EnableTempIsotherm(ITempIsothermData d, bool enable) { d.WriteTempIsothermEnabledField(enable); }
        public static float GetTempIsothermRangeMinTempC(ITempIsothermData d) { return d.ReadTempIsothermRangeMinTempCField(); }
        public static float GetTempIsothermRangeMaxTempC(ITempIsothermData d) { return d.ReadTempIsothermRangeMaxTempCField(); }

        public static int SetTempIsothermRangeMinTempC(ITempIsothermData d, float tempC)
        {
            // Returns 87 with no write when TempHelpers.IsValidTempC rejects the value; the
            // maximum setter below works the same way.
            if (!TempHelpers.IsValidTempC(tempC))
                return 87;
            d.WriteTempIsothermRangeMinTempCField(tempC);
            return 0;
        }

        public static int SetTempIsothermRangeMaxTempC(ITempIsothermData d, float tempC)
        {
            if (!TempHelpers.IsValidTempC(tempC))
                return 87;
            d.WriteTempIsothermRangeMaxTempCField(tempC);
            return 0;
        }

        /// <summary>
        /// Cast without validation; a stored number that matches no member falls to the default
        /// branch of GetTempIsothermColor.
        /// </summary>
        public static IsothermColorChoice GetTempIsothermColorChoice(ITempIsothermData d)
        {
            return (IsothermColorChoice)d.ReadTempIsothermColorChoiceField();
        }

        /// <summary>The isotherm colour: the named colour of the choice, or the custom one.</summary>
        public static uint GetTempIsothermColor(ITempIsothermData d, bool argbFormat)
        {
            uint bgr;
            switch (GetTempIsothermColorChoice(d))
            {
                case IsothermColorChoice.ISO_COLOR_CHOICE_BLACK: bgr = IRColors.Black; break;
                case IsothermColorChoice.ISO_COLOR_CHOICE_RED: bgr = IRColors.Red; break;
                case IsothermColorChoice.ISO_COLOR_CHOICE_WHITE: bgr = IRColors.White; break;
                // The default branch serves both the custom choice and any undefined stored
                // choice, reading the custom colour masked to 24 bits.
                default: bgr = d.ReadTempIsothermCustomColor() & 0xFFFFFF; break;
            }
            return IRColors.As(bgr, argbFormat);
        }

        /// <summary>Sets the choice; a custom choice also takes the colour. 87 for an unknown choice.</summary>
        public static int SetTempIsothermColorChoice(ITempIsothermData d, IsothermColorChoice choice, uint colorValue, bool argbFormat)
        {
            if (!Enum.IsDefined(typeof(IsothermColorChoice), choice))
                return 87;
            d.WriteTempIsothermColorChoiceField((int)choice);
            // Only the custom choice writes colorValue; for black, red or white the value is
            // ignored and the stored custom colour is kept.
            if (choice == IsothermColorChoice.ISO_COLOR_CHOICE_CUSTOM)
                d.WriteTempIsothermCustomColor(argbFormat ? IRColors.FromArgb(colorValue) : colorValue & 0xFFFFFF);
            return 0;
        }
    }

    /// <summary>The centre point of an image: a square of pixels (4 is 2 x 2) given by its lower left pixel.</summary>
    internal static class IIRImageInfoBaseHelpers
    {
        /// <summary>
        /// The side is the rounded square root, never below 1: 2 pixels give 1, 3 and 4 give 2, 9
        /// gives 3, and 0 gives 1.
        /// </summary>
        private static int Side(int numPixels)
        {
            return Math.Max(1, (int)Math.Round(Math.Sqrt(numPixels)));
        }

        /// <summary>The lower left pixel of the square in the middle of the image.</summary>
        public static int GetFirstPossibleCenterPointPixelIndex(int width, int height, int numPixels)
        {
            // x centres the square; y is its bottom row, side - 1 below the vertically centred top
            // row; the index is row-major. Example: 320 x 240 with 4 pixels gives side 2, x 159, y
            // 120 and index 38559, covering columns 159-160 and rows 119-120. An odd leftover is
            // truncated, so width 5 with side 2 puts the square at columns 1-2.
            int side = Side(numPixels);
            int x = (width - side) / 2;
            int y = (height - side) / 2 + side - 1;
            return y * width + x;
        }

        /// <summary>1 when the square at the index lies within the image, else 0.</summary>
        public static int IsValidCenterPointPixelIndex(uint index, int width, int height, int numPixels)
        {
            int side = Side(numPixels);
            // Non-positive sizes and indexes at or past width * height are rejected first, which
            // also keeps the modulo below away from a zero width.
            if (width <= 0 || height <= 0 || index >= (uint)(width * height))
                return 0;
            // This recovers column and row from the row-major index; the square spans columns x to
            // x + side - 1 and rows y - side + 1 to y.
            int x = (int)(index % (uint)width);
            int y = (int)(index / (uint)width);
            // Valid only when the square fits to the right and upward. With width 320 and side 2:
            // index 319 fails (319 + 2 = 321), index 0 fails (no row above row 0), and index 38559
            // passes.
            return x + side <= width && y - side + 1 >= 0 ? 1 : 0;
        }
    }
}
