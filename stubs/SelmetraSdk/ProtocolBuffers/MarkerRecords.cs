// Stand-in for the maker's thermal-image SDK (not served): the protocol-buffer records of markers,
// palettes and visible-light metadata. Plain data holders.
namespace Selmetra.Thermography.IRAccess.ProtocolBuffers
{
    public enum PaletteSchemes
    {
        COLORED_IRON = 0
    }

    public partial class USER_DEFINED_MARKER_WRAPPER
    {
    }

    public partial class USER_DEFINED_MARKER_COLLECTION
    {
    }

    public partial class MARKER_COMMON_CHARACTERISTICS
    {
    }

    public partial class VL_IMAGE_METADATA_VGPB
    {
    }

    public partial class PointStructure
    {
    }
}
