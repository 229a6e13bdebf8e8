/*
 * Pairs a streaming GEVCamera with its serial number and user-defined name, all read-only.
 */
using Selmetra.Thermography.IRAccess.Streaming;

namespace ZenmeRex.OpenAccessWrapper.Interface
{
    public interface IGEVCameraWrapper
    {
        string CameraSerial { get; }
        GEVCamera GEVCamera { get; }
        string UserDefinedName { get; }
    }
}
