using Selmetra.Thermography.IRAccess.Streaming;
using ZenmeRex.OpenAccessWrapper.Interface;

namespace ZenmeRex.OpenAccessWrapper.Default
{
    /// <summary>
    /// Read-only view of a GEV camera found by the streaming engine.
    /// </summary>
    public class GEVCameraWrapper : IGEVCameraWrapper
    {
        private GEVCamera _gEVCamera;

        public GEVCameraWrapper(GEVCamera gEVCamera)
        {
            _gEVCamera = gEVCamera;
        }

        /// <summary>
        /// Gets the camera serial number
        /// </summary>
        public string CameraSerial { get { return _gEVCamera.CameraSerial; } }
        
        /// <summary>
        /// Gets the GEVCamera instance
        /// </summary>
        public GEVCamera GEVCamera { get { return _gEVCamera; } }

        /// <summary>
        /// Gets the User defined name of the Tool
        /// </summary>
        public string UserDefinedName { get { return _gEVCamera.UserDefinedName; } }
    }
}
