using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;

namespace ThermalImaging.Plugin.Model
{
    public partial class BatchEditModel
    {
        /// <summary>
        /// The first visible-light picture of the image at its own size, as JPEG bytes; null when
        /// the image has none.
        /// </summary>
        private byte[] GenerateVisibleLightImage(IIsiImageWrapper isiImageWrapper)
        {
            var visibleLightImage = (isiImageWrapper.IsiImage as Selmetra.Thermography.SmartView.Components.IFusion)?.GetVisibleLightImage(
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
