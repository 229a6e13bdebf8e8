// Stand-in for the maker's streaming camera engine (GigE cameras on USB/Ethernet; not served): no
// network is scanned. The cameras it knows are those put in DiscoveredCameras; connecting to one
// gives an engine for it.
using System.Collections.Generic;

namespace Selmetra.Thermography.IRAccess.Streaming
{
    public enum EngineState
    {
        UNINITIALIZED = 0,
        CONNECTED = 1,
        NOT_CONNECTED = 2,
        Connected = CONNECTED
    }

    public partial class GEVDevice
    {
        /// <summary>Address of the camera's web page, or null when it has none.</summary>
        public string WebUIAddress { get; set; }
    }

    public partial class GEVCamera
    {
        public string CameraSerial { get; set; }

        public string UserDefinedName { get; set; }

        public GEVDevice Device { get; set; } = new GEVDevice();
    }

    public partial interface Camera_Interface
    {
        EngineState EngineState { get; }
    }

    public partial class StreamingCamera : Camera_Interface
    {
        public StreamingCamera(GEVCamera camera)
        {
            Camera = camera;
        }

        public GEVCamera Camera { get; }

        public EngineState EngineState { get; set; } = EngineState.CONNECTED;
    }

    public partial class EngineManager
    {
        public List<GEVCamera> DiscoveredCameras { get; } = new List<GEVCamera>();

        public GEVCamera ConnectedDevice { get; private set; }

        public Camera_Interface Engine { get; private set; }

        public bool ProcessAvailableCameraTimerEvents { get; set; } = true;

        public bool CameraScanningActive { get; private set; }

        public bool HasWebUI(GEVDevice device)
        {
            return !string.IsNullOrEmpty(device.WebUIAddress);
        }

        public IEnumerable<GEVCamera> GetCurrentGevCameras()
        {
            return CameraScanningActive ? new List<GEVCamera>(DiscoveredCameras) : new List<GEVCamera>();
        }

        public void OpenCameraConnection(GEVCamera camera)
        {
            ConnectedDevice = camera;
            Engine = new StreamingCamera(camera);
        }

        public void CloseCameraConnection()
        {
            ConnectedDevice = null;
            Engine = null;
        }

        public void StartScanning()
        {
            CameraScanningActive = true;
        }

        public void StopScanning()
        {
            CameraScanningActive = false;
        }

        public bool IsEngineConnected()
        {
            return Engine != null && Engine.EngineState == EngineState.CONNECTED;
        }
    }

    /// <summary>The one process-wide engine manager, there between Start and Stop.</summary>
    public static partial class StreamingCameraEngine
    {
        public static EngineManager Instance { get; private set; }

        public static void Start()
        {
            Instance = new EngineManager();
            Instance.StartScanning();
        }

        public static void Stop()
        {
            Instance?.CloseCameraConnection();
            Instance?.StopScanning();
            Instance = null;
        }
    }
}
