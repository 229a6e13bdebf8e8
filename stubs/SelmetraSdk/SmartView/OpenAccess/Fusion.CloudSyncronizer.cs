// Stand-in for the maker's SmartView SDK (not served): the visible-light pictures a fused image
// carries, given back by index at their own size or scaled to the size asked for.
using System.Collections.Generic;
using System.Drawing;

namespace Selmetra.Thermography.SmartView.Components
{
    public enum CropSize
    {
        OriginalSize,
        SmallerSize
    }

    public partial interface IFusion
    {
        Image GetVisibleLightImage(Size size, CropSize cropSize, int index);
    }
}

namespace Selmetra.Thermography.SmartView.OpenAccessPlugIn
{
    using Selmetra.Thermography.SmartView.Components;

    public partial class OANemesisImage
    {
        public List<Image> VisibleLightImages { get; } = new List<Image>();

        /// <summary>The picture at index, null when there is none; an empty size keeps its own size.</summary>
        public Image GetVisibleLightImage(Size size, CropSize cropSize, int index)
        {
            if (index < 0 || index >= VisibleLightImages.Count)
            {
                return null;
            }
            Image image = VisibleLightImages[index];
            return size.IsEmpty ? image : new Bitmap(image, size);
        }
    }
}
