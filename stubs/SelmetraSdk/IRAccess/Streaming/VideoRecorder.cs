// Stand-in for the maker's video recorder (not served): records streamed frames to a file.
using Selmetra.Thermography.IRAccess.MatroskaWriter;

namespace Selmetra.Thermography.IRAccess.Streaming
{
    public partial class VideoRecorder
    {
    }
}

namespace Selmetra.Thermography.IRAccess.MatroskaWriter
{
    public enum TrackTypeEnum
    {
        VIDEO = 1
    }

    public enum CompressionScheme
    {
        HUFF_LOSSLESS = 0
    }

    public partial class VisualLightTrackSettings
    {
    }

    public partial class IRTrackSettings
    {
    }

    public partial class AudioTrackSettings
    {
    }

    public partial class PeripheralDataTrackSettings
    {
    }
}
