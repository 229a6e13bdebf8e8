using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ThermalImaging.Plugin.ViewModels
{
    public partial class IrAnalysisWindowViewModel
    {
        /// <summary>
        /// The first visible-light picture of the open image at its own size, as JPEG bytes; null
        /// when the image has none.
        /// </summary>
        private byte[] GenerateVisibleLightImage()
        {
            var visibleLightImage = (_isiImage.IsiImage as Selmetra.Thermography.SmartView.Components.IFusion)?.GetVisibleLightImage(
                Size.Empty, Selmetra.Thermography.SmartView.Components.CropSize.OriginalSize, 0);
            if (visibleLightImage == null)
                return null;
            using (var stream = new MemoryStream())
            {
                visibleLightImage.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }
    }
}
