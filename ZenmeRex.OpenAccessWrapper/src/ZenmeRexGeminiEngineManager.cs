/*
 * Creates one engine manager per instance after loading web-update URLs. Camera discovery, the
 * available-camera collection and connection opening are all forwarded to that manager.
 */
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using Selmetra.Thermography.SmartView.WebUpdate;
using System.Collections.ObjectModel;

namespace ZenmeRex.OpenAccessWrapper
{
    public class ZenmeRexGeminiEngineManager
    {
        private readonly EngineManager _engineManager;

        public ZenmeRexGeminiEngineManager()
        {
            // ReadURLs runs before the manager is created, once for every new instance.
            WebUtils.ReadURLs();
            _engineManager = new EngineManager();
        }

        public Collection<SsdpDevice> AvailableCameras
        {
            get { return _engineManager.AvailableCameras; }
            set { _engineManager.AvailableCameras = value; }
        }

        /// <summary>
        /// Read from the manager on each access rather than cached.
        /// </summary>
        public GeminiCamera Engine => _engineManager.Engine;

        public Collection<SsdpDevice> RefreshAvailableCamerasCollection()
        {
            return _engineManager.RefreshAvailableCamerasCollection();
        }

        public void StopRefreshingAvailableCamerasList()
        {
            _engineManager.StopRefreshingAvailableCamerasList();
        }

        public void OpenCameraConnection(SsdpDevice device)
        {
            _engineManager.OpenCameraConnection(device);
        }
    }
}
