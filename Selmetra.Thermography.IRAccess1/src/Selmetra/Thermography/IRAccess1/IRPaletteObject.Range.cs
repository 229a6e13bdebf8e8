/*
 * Exposes the palette's scale range, its saturation colours and a drawn palette bar. The range is
 * read from the internal palette settings but written through the palette temperature range, in
 * that range's unit. The saturation choice is read from the internal settings and written through
 * the palette settings, and the two choices without a public name are folded into Custom. The bar
 * takes one colour per pixel row or column and paints each as a line.
 */
using System.Drawing;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.SmartView.Components;

namespace Selmetra.Thermography.IRAccess1
{
    public sealed partial class IRPaletteObject
    {
        /// <summary>The temperatures the palette scale spans; setting it moves the scale's boundaries (kept within the display limits).</summary>
        public TemperatureRange Range
        {
            get
            {
                return new TemperatureRange(new Temperature(_internalPaletteSettings.GetScaleMin()), new Temperature(_internalPaletteSettings.GetScaleMax()));
            }
            set
            {
                // Both bounds are converted to the range object's own unit first, so a value given
                // in Fahrenheit still lands on the same temperatures.
                TemperatureUnit units = _paletteTempRange.TempUnits;
                _paletteTempRange.SetLowBoundaryTemp(value.Min.GetAs(units));
                _paletteTempRange.SetHighBoundaryTemp(value.Max.GetAs(units));
            }
        }

        /// <summary>Which colours paint temperatures below and above the scale: none, the standard pair, black and white, or others.</summary>
        public PaletteSaturationType SaturationColorType
        {
            get
            {
                switch (_internalPaletteSettings.GetSaturationColorChoice())
                {
                    case PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_NONE:
                        return PaletteSaturationType.None;
                    case PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_STD:
                        return PaletteSaturationType.Standard;
                    case PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_BLACK_WHITE:
                        return PaletteSaturationType.Grayscale;
                    // Blue-red and manual choices both report as Custom.
                    default:
                        return PaletteSaturationType.Custom;
                }
            }
            set
            {
                switch (value)
                {
                    case PaletteSaturationType.None:
                        _paletteSettings.EnableSaturationColors(false);
                        break;
                    case PaletteSaturationType.Standard:
                        _paletteSettings.SelectStdSaturationColors();
                        break;
                    case PaletteSaturationType.Grayscale:
                        _paletteSettings.SetSaturationColors(Color.Black, Color.White);
                        break;
                    // Custom, and any other value, only switches saturation colours on; no colours
                    // are set here.
                    default:
                        _paletteSettings.EnableSaturationColors(true);
                        break;
                }
            }
        }

        /// <summary>
        /// The palette as a bar of the given size on the background, the hottest colour at the top
        /// (vertical) or at the right, framed in the foreground colour.
        /// </summary>
        public Image GetPaletteBarBitmap(BITMAP_OBJECT_TYPE bmpType, bool vertical, Color background, Color foreground, int width, int height)
        {
            Bitmap bar = new Bitmap(width, height);
            // One entry per pixel along the bar's length: a vertical bar 100 pixels high asks for
            // 100 colours.
            Color[] colors = GetPaletteColorEntries(vertical ? height : width, IsIsothermsEnabled, IsColorAlarmsEnabled);
            using (Graphics g = Graphics.FromImage(bar))
            {
                g.Clear(background);
                for (int i = 0; i < colors.Length; i++)
                {
                    using (Pen pen = new Pen(colors[i]))
                    {
                        // Entry 0 goes to the bottom row: with height 100, entry 0 is drawn at y
                        // 99 and entry 99 at y 0, so the last entry ends up on top.
                        if (vertical)
                            g.DrawLine(pen, 0, height - 1 - i, width - 1, height - 1 - i);
                        else
                            g.DrawLine(pen, i, 0, i, height - 1);
                    }
                }
                using (Pen frame = new Pen(foreground))
                {
                    // The frame is drawn after the colour lines, over the outermost pixels; width
                    // - 1 and height - 1 keep the one-pixel pen inside the bitmap.
                    g.DrawRectangle(frame, 0, 0, width - 1, height - 1);
                }
            }
            // The bitmap is not disposed here; the caller owns it.
            return bar;
        }
    }
}
