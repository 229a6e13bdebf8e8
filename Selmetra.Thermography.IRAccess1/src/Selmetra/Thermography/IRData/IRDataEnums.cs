namespace Selmetra.Thermography.IRData
{
    /// <summary>How the temperatures of a T-data (temperature) segment are stored.</summary>
    internal enum T_DATA_FORMAT
    {
        TEMP_DATA_FORMAT_UNDEFINED = 0,
        TEMP_DATA_FORMAT_UINT16 = 1,
        TEMP_DATA_FORMAT_SINT16 = 2,
        TEMP_DATA_FORMAT_FLOAT = 3
    }

    /// <summary>How the raw sensor values of a P-data segment are stored.</summary>
    internal enum IR_DATA_FORMAT
    {
        IR_DATA_UNDEFINED = 0,
        IR_DATA_USHORT = 1
    }

    /// <summary>A frame of a temperature movie: whole, or the difference to the frame before.</summary>
    internal enum T_VIDEO_FRAME_TYPE
    {
        UNDEFINED = 0,
        FULL_FRAME = 1,
        DELTA_FRAME = 2
    }

    /// <summary>The infrared lens a camera had fitted.</summary>
    internal enum IRLENS_TYPE
    {
        IRLENS_INVALID = -1,
        UNKNOWN = 0,
        IRLENS_TYPE_UNASSIGNED,
        IR_UNSPECIFIED_LENS,
        LENS_STD,
        LENS_TELE,
        LENS_MACRO,
        IR_10_LENS,
        IR_24_LENS,
        IR_54_LENS,
        IRLENS_320X240,
        IRLENS_1024X768,
        IRLENS_TYPE_NEMESIS_FOV_16DEG,
        IRLENS_TYPE_T250,
        SCANNER_8D_IR_LENS
    }

    /// <summary>An add-on lens fitted over the infrared lens.</summary>
    internal enum ADDON_IRLENS_TYPE
    {
        ADDON_IRLENS_NOVALUE = -1,
        ADDON_IRLENS_NONE = 0,
        ADDON_IRLENS_FIXED,
        ADDON_IRLENS_320X240,
        ADDON_IRLENS_1024X768,
        ADDON_IRLENS_TYPE_NEMESIS_FOV_9DEG,
        ADDON_IRLENS_TYPE_NEMESIS_WIDE_ANGLE
    }

    /// <summary>How temperatures between two calibration table entries are found.</summary>
    internal enum InterpolationScheme : ushort
    {
        INTERP_NONE = 0,
        INTERP_LINEAR = 1
    }

    /// <summary>The colours shown for temperatures outside the palette range.</summary>
    internal enum PaletteSaturationColorChoice
    {
        SATURATIONCOLOR_TYPE_NONE = 0,
        SATURATIONCOLOR_TYPE_STD,
        SATURATIONCOLOR_TYPE_BLUE_RED,
        SATURATIONCOLOR_TYPE_BLACK_WHITE,
        SATURATIONCOLOR_TYPE_MANUAL
    }

    /// <summary>The colour of an isotherm; stored as 0xBBGGRR, the named ones are exact values.</summary>
    internal enum IsothermColorChoice
    {
        ISO_COLOR_CHOICE_BLACK = 0,
        ISO_COLOR_CHOICE_RED,
        ISO_COLOR_CHOICE_WHITE,
        ISO_COLOR_CHOICE_CUSTOM,
        Black = ISO_COLOR_CHOICE_BLACK,
        Red = ISO_COLOR_CHOICE_RED,
        White = ISO_COLOR_CHOICE_WHITE,
        Custom = ISO_COLOR_CHOICE_CUSTOM
    }

    /// <summary>Whether the palette's temperatures and span follow the image or are set by hand.</summary>
    internal enum PaletteScaleMode
    {
        PaletteScaleMode_AutoTempsAutoSpan = 0,
        PaletteScaleMode_ManualTempsManualSpan = 1
    }
}
