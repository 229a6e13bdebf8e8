using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Catel.Data;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models
{
    /// <summary>
    /// Same construction as Palette, but the icon is frozen and the saturation colours come from
    /// SaturationHigh/LowColor.
    /// </summary>
    public class ImageSourcePaletteModel : ModelBase, IImageSourcePaletteModel
    {
        /// <summary>
        /// Creates a palette from the <see cref="IRPaletteDef"/> of the provided palette scheme.
        /// </summary>
        /// <param name="name">Name of the palette.</param>
        /// <param name="paletteScheme">The palette scheme.</param>
        public ImageSourcePaletteModel(string name, PaletteSchemes paletteScheme)
        {
            Name = name;
            PaletteScheme = paletteScheme;

            var IRPalettesDef = IRPaletteDef.GetIRPaletteDefinition(paletteScheme, 255);
            // Create icon for the palette.
            var paletteImage = IRPalettesDef.GetPaletteImage(false, 16, -1);
            // The stream is disposed when this block ends, so the bitmap must finish decoding
            // before then.
            using (var paletteStream = new MemoryStream())
            {
                paletteImage.Save(paletteStream, System.Drawing.Imaging.ImageFormat.Png);
                // Rewind after saving so decoding starts at the beginning of the stream.
                paletteStream.Position = 0;
                PaletteIcon = new BitmapImage();
                PaletteIcon.BeginInit();
                PaletteIcon.StreamSource = paletteStream;
                // OnLoad decodes at EndInit, which keeps the image usable after the stream is
                // disposed.
                PaletteIcon.CacheOption = BitmapCacheOption.OnLoad;
                PaletteIcon.EndInit();
            }
            // Freezing makes the icon read-only so other threads can use it.
            PaletteIcon.Freeze();

            // These colors are used by the picture captions.
            var hotColor = paletteImage.GetPixel(0, 0);
            // The hot colour comes from the top row and the cold colour from the bottom row.
            var coldColor = paletteImage.GetPixel(0, paletteImage.Height - 1);
            HotColor = System.Windows.Media.Color.FromArgb(hotColor.A, hotColor.R, hotColor.G, hotColor.B);
            ColdColor = System.Windows.Media.Color.FromArgb(coldColor.A, coldColor.R, coldColor.G, coldColor.B);

            // Save palette's standard saturation colors:
            // These get changed when user adjusts saturation values.
            // We just store the standard values for later use.
            var standardHighColor = IRPalettesDef.SaturationHighColor;
            // Copied once here so later saturation changes on the definition do not affect these
            // defaults.
            StandardSaturationHighColor = System.Windows.Media.Color.FromArgb(standardHighColor.A, standardHighColor.R, standardHighColor.G, standardHighColor.B);

            var standardLowColor = IRPalettesDef.SaturationLowColor;
            StandardSaturationLowColor = System.Windows.Media.Color.FromArgb(standardLowColor.A, standardLowColor.R, standardLowColor.G, standardLowColor.B);
        }

        /// <summary>
        /// Name of the palette.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The low color.
        /// </summary>
        public System.Windows.Media.Color ColdColor { get; private set; }

        /// <summary>
        /// The high color
        /// </summary>
        public System.Windows.Media.Color HotColor { get; private set; }

        /// <summary>
        /// Default low color for the palette
        /// </summary>
        public System.Windows.Media.Color StandardSaturationLowColor { get; private set; }

        /// <summary>
        /// Default high color for the palette
        /// </summary>
        public System.Windows.Media.Color StandardSaturationHighColor { get; private set; }

        public PaletteSchemes PaletteScheme { get; private set; }

        /// <summary>
        /// Bitmap image of the palette colors, used as an icon.
        /// </summary>
        public BitmapImage PaletteIcon { get; private set; }
    }
}
