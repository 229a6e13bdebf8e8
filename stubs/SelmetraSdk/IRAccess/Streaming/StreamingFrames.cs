// Stand-in for the maker's streaming camera SDK (not served): streamed frames, the stream modes and
// the camera interfaces the image models take. No camera is reached.
namespace Selmetra.Thermography.IRAccess.Streaming
{
    public enum StreamMode
    {
        IR_ONLY = 0,
        Fusion
    }

    public partial class IRDataFrame_Streaming : IRDataFrame
    {
    }

    public partial class VisibleDataFrame_Streaming : VisibleDataFrame
    {
    }

    public partial class StreamingCamera_Interface : Camera_Interface
    {
        public EngineState EngineState { get; set; } = EngineState.CONNECTED;
    }

    public partial class PhantomCamera_Interface : Camera_Interface
    {
        public EngineState EngineState { get; set; } = EngineState.CONNECTED;
    }

    public partial class StreamingHeaderHandler
    {
        public partial class StreamingHeader
        {
        }
    }

    public partial class StreamingDataSource_Image
    {
    }

    public partial class ImageEnergySource_Streaming_Realtime
    {
    }
}
