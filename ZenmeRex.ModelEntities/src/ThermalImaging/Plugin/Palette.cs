using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Selmetra.Thermography.IRAccess.Utilities;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin
{
    /// <summary>
    /// Wraps one palette scheme with what the UI needs: a PNG icon, the hot and cold end colours,
    /// and the scheme's standard saturation colours, all fixed at construction.
    /// </summary>
    public class Palette
    {
        /// <summary>
        /// Creates a palette from the <see cref="IRPaletteDef"/> of the provided palette scheme.
        /// </summary>
        /// <param name="name">Name of the palette.</param>
        /// <param name="paletteScheme">The palette scheme.</param>
        public Palette(string name, PaletteSchemes paletteScheme)
        {
            Name = name;
            PaletteScheme = paletteScheme;
            // Definition is built with 255 as its second argument; the icon and edge colours below
            // are all read from it.
            var IRPalettesDef = IRPaletteDef.GetIRPaletteDefinition(paletteScheme, 255);
            // Create icon for the palette.
            var paletteImage = IRPalettesDef.GetPaletteImage(false, 16, -1);
            // The stream is disposed when this block ends, so the bitmap must have read all of its
            // data before then.
            using (var paletteStream = new MemoryStream())
            {
                paletteImage.Save(paletteStream, System.Drawing.Imaging.ImageFormat.Png);
                // Saving leaves the position at the end of the stream; rewind so the bitmap
                // decodes from the first byte.
                paletteStream.Position = 0;
                PaletteIcon = new BitmapImage();
                PaletteIcon.BeginInit();
                PaletteIcon.StreamSource = paletteStream;
                // OnLoad makes EndInit read the whole stream at once, so the image stays valid
                // after the using block disposes it.
                PaletteIcon.CacheOption = BitmapCacheOption.OnLoad;
                PaletteIcon.EndInit();
            }

            // These colors are used by the picture captions.
            var hotColor = paletteImage.GetPixel(0, 0);
            // The hot colour is taken from the top row and the cold colour from the bottom row, so
            // the image is assumed to run hot to cold top-down.
            var coldColor = paletteImage.GetPixel(0, paletteImage.Height - 1);
            // Converts the System.Drawing colour to a WPF colour, keeping alpha.
            HotColor = Color.FromArgb(hotColor.A, hotColor.R, hotColor.G, hotColor.B);
            ColdColor = Color.FromArgb(coldColor.A, coldColor.R, coldColor.G, coldColor.B);

            // Save palette's standard saturation colors:
            // These get changed when user adjusts saturation values.
            // We just store the standard values for later use.
            var standardHighColor = IRPalettesDef.StandardSaturationHighColor;
            // Copied once here, so later saturation changes on the definition do not alter these
            // defaults.
            StandardSaturationHighColor = Color.FromArgb(standardHighColor.A, standardHighColor.R, standardHighColor.G, standardHighColor.B);

            var standardLowColor = IRPalettesDef.StandardSaturationLowColor;
            StandardSaturationLowColor = Color.FromArgb(standardLowColor.A, standardLowColor.R, standardLowColor.G, standardLowColor.B);
        }

        /// <summary>
        /// Name of the palette.
        /// </summary>
        public string Name { get; private set; }

        public PaletteSchemes PaletteScheme { get; private set; }

        /// <summary>
        /// Bitmap image of the palette colors, used as an icon.
        /// </summary>
        public BitmapImage PaletteIcon { get; private set; }

        /// <summary>
        /// The low color.
        /// </summary>
        public Color ColdColor { get; private set; }

        /// <summary>
        /// The high color
        /// </summary>
        public Color HotColor { get; private set; }

        /// <summary>
        /// Default low color for the palette
        /// </summary>
        public Color StandardSaturationLowColor { get; private set; }

        /// <summary>
        /// Default high color for the palette
        /// </summary>
        public Color StandardSaturationHighColor { get; private set; }
    }
}
