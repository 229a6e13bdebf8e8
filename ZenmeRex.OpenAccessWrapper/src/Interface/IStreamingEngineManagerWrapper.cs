/*
 * Abstracts a streaming camera manager. Scanning is started and stopped explicitly,
 * GetAvailableTools lists cameras as IGEVCameraWrapper, and one of them can be passed to
 * OpenCameraConnection. EngineState, IsEngineAvailable and IsEngineConnected report the engine's
 * status.
 */
using System.Collections.Generic;
using Selmetra.Thermography.IRAccess.Streaming;

namespace ZenmeRex.OpenAccessWrapper.Interface
{
    public interface IStreamingEngineManagerWrapper : IEngineManagerWrapper
    {
        EngineState EngineState { get; }
        bool IsEngineAvailable { get; }
        Camera_Interface Engine { get; }
        bool CameraScanningActive { get; }
        void OpenCameraConnection(IGEVCameraWrapper device);
        void CloseCameraConnection();
        void StopScanning();
        void StartScanning();
        bool IsEngineConnected();
        IList<IGEVCameraWrapper> GetAvailableTools();
    }
}
