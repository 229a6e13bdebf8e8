// Stand-in for the maker's thermal-image SDK (not served): infrared images, movies and frames as
// the image models hold them. They carry the values they were given; nothing is decoded.
namespace Selmetra.Thermography.IRAccess
{
    public partial class IRImg
    {
    }

    public partial class IRMovie
    {
    }

    public partial interface IRImageInfo
    {
    }

    public partial class IRDataFrame
    {
    }

    public partial class VisibleDataFrame
    {
    }

    public partial class IRPalette
    {
    }

    public partial class IRImageRenderingInfo
    {
    }

    public enum FusionAdjustmentDirection
    {
        FusionAdjustmentDirection_Autocenter = 0
    }
}
