/*
 * Extends the streaming engine manager with the connected GEVCamera, a flag for timer-event
 * processing and a web UI check.
 */
using Selmetra.Thermography.IRAccess.Streaming;

namespace ZenmeRex.OpenAccessWrapper.Interface
{
    public interface IRseEngineManagerWrapper : IStreamingEngineManagerWrapper, IEngineManagerWrapper
    {
        GEVCamera ConnectedDevice { get; }
        bool ProcessAvailableCameraTimerEvents { get; set; }
        bool HasWebUI();
    }
}
