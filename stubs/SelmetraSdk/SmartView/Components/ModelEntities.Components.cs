// Stand-in for the maker's SmartView SDK (not served): palette types of an image and the attribute
// marking the marker properties that go to the device.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Selmetra.Thermography.SmartView.Components
{
    [AttributeUsage(AttributeTargets.Property)]
    public partial class DeviceMarkerAttribute : Attribute
    {
    }

    public partial class PaletteColorScheme
    {
    }

    /// <summary>Saturation colours of a palette. The image models name each kind in up to three
    /// ways; the aliases keep one value per kind.</summary>
    public enum PaletteSaturationType
    {
        None = 0,
        Standard,
        Custom,
        Grayscale,
        Off = None,
        PAL_SATURATION_OFF = None,
        BelowAndAboveRange = Standard,
        PAL_SATURATION_STANDARD = Standard,
        AboveRangeOnly = Custom,
        PAL_SATURATION_RED_BLUE = Custom,
        BelowRangeOnly = Grayscale,
        PAL_SATURATION_WHITE_BLACK = Grayscale,
        // The swatch converters: the off (default) kind takes the palette's own colours, red/blue
        // paints red above and blue below, white/black paints white above and black below.
        SATURATION_DE = None,
        SATURATION_STD = Standard,
        SATURATION_OTGC = Custom,
        SATURATION_16BIT = Grayscale,
        Blue = Custom,
        Black = Grayscale
    }

    public partial class PointFCollection : List<PointF>
    {
    }
}
