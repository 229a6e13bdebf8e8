using Selmetra.Thermography.SmartView.Components;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    /// <summary>
    /// Engine manager class.
    /// </summary>
    public class EngineManager
    {
        /// <summary>
        /// Raised from the background refresh thread with null sender and args, so handlers that
        /// touch controls must marshal to the UI thread.
        /// </summary>
        public event EventHandler ConnectionChanged;
        public System.Windows.Forms.Timer _refreshAvailableCameraTimer;
        public bool ProcessAvailableCameraTimerEvents { get; set; }
        /// <summary>
        /// Gets the Gemini engine.
        /// </summary>
        /// <value>The engine.</value>
        public GeminiCamera Engine { get { return _engine; } }

        public SsdpDevice GetCurrentConnectedDevice()
        {
            SsdpDevice dev = null;
            if(_engine != null)
            {
               dev =  _engine.CurrentConnectedDevice;

            }
            return dev;
        }

        /// <summary>
        /// Gets the engine state.
        /// </summary>
        /// <value>The state of the engine.</value>
        public EngineState EngineState { get { return _engineState; } }

        /// <summary>
        /// Available camera IP addresses list.
        /// </summary>
        public Collection<SsdpDevice> AvailableCameras
        {
            get
            {
                // Returns a copy made under the lock, so callers can enumerate it while the
                // refresh thread replaces the contents.
                lock (_availableCameras)
                {
                    Collection<SsdpDevice> availableCameras = new Collection<SsdpDevice>();
                    foreach (SsdpDevice item in _availableCameras)
                    {
                        availableCameras.Add(item);
                    }
                    return availableCameras;
                }
            }
            set
            {
                // Replaces the list under the same lock as the getter. If the connected camera is
                // missing from the new set, it is put back while its address still sits on the USB
                // or Wi-Fi hotspot interface. This way one discovery pass that misses it does not
                // drop the connection.
                lock (_availableCameras)
                {
                    /// get CurrentConnectionDevice from the engine
                    SsdpDevice currentConnectedDevice = null;

                    if (_engine != null)
                    {
                        currentConnectedDevice = _engine.CurrentConnectedDevice;
                    }

                    _availableCameras.Clear();
                    foreach (SsdpDevice item in value)
                    {
                        _availableCameras.Add(item);
                        // Locations are compared case-insensitively. Clearing the reference on a
                        // match stops the device from being added a second time below.
                        if (currentConnectedDevice != null
                            && currentConnectedDevice.Location.ToUpper().CompareTo(item.Location.ToUpper()) == 0)
                        {
                            // 'null'ing the object indicates the previous connected camera is still discovered
                            currentConnectedDevice = null;
                        }                      
                    }

                    /// So, the previous connectedCamera isn't currently discovered
                    /// Here, we need to reconsider if the network setting is different. 
                    /// like, It could happen if the Wi-Fi setting is switched ON/OFF.                
                    /// This is the reason we have to re-add the previous object.
                    if (currentConnectedDevice != null)
                    {
                        /// Let's see if the previous camera is ready to be recognized now.
                        /// If it's connected again, the UI will update reflecting the status.

                        bool updateNetCameras = false;

                        if (ClassGetIPCS.IsAddressAttachedToGeminiUSBNetworkInterface(currentConnectedDevice.Location))
                        {
                            updateNetCameras = true;
                        }
                        else if (ClassGetIPCS.IsAddressAttachedToGeminiWifiHotspotNetworkInterface(currentConnectedDevice.Location))
                        {
                            updateNetCameras = true;
                        }

                        if (updateNetCameras)
                        {
                            /// We shouldn't add it back in the Connected Camera state. It might just
                            /// be the HOTSPOT has been deactivated.
                            _availableCameras.Add(currentConnectedDevice);
                        }                 
                    }
                }
            }
        }

        /// <summary>
        /// Gets device info.
        /// </summary>
        /// <param name="verbose">Verbose (txt file) or not (csv).</param>
        /// <returns>The info.</returns>
        public string GetDeviceInfo(bool verbose)
        {
            return "";
        }
        private bool _cameraScanningActive = true;
        /// <summary>
        /// Default constructor.
        /// </summary>
        public EngineManager()
        {
            // Every new instance calls this, but the refresh thread is created only once because
            // its field is static.
            RegisterEngines();
        }
        /// <summary> 
        /// Stops camera scanning and the camera list refresh.
        /// </summary>
        public void StopThreads()
        {
            StopRefreshingAvailableCamerasList();

            // The refresh loop sees _stopRequested at its next check, up to about 2 seconds later.
            CameraScanningActive = false;

            if (_ipHelper != null)
            {
                _ipHelper.StopThreads();
            }
            _stopRequested = true;
        }

        public bool IsCameraIPAddressWiFi()
        {
            SsdpDevice devInfo = this.GetCurrentConnectedDevice();
            return (devInfo != null && (devInfo.CommChannel == CameraCommChannel.WIFI_AP || devInfo.CommChannel == CameraCommChannel.WIFI_INFRASTRUCTURE));
        }
        /// <summary>
        /// Register Engine refresh thread.
        /// </summary>
        private void RegisterEngines()
        {
            // Any failure while registering is swallowed, so the constructor never throws.
            try
            {
                /// ClassGetIPCS constructor has got heavy network weightage functions.
                /// Avoid loading it multiple times.
                if (_ipHelper == null)
                {
                    _ipHelper = new ClassGetIPCS();
                }

                /// since 'CameraListRefresh' is threaded, we need to avoid starting mulitple threads on the same object.
                if (thread_CameraListRefresh == null)
                {
                   
                    thread_CameraListRefresh = new Thread(() => RefreshAvailableCamerasList_Async());
                    thread_CameraListRefresh.Name = "GeminiPlugin.EngineManager.CameraRefreshThread";
                    thread_CameraListRefresh.Start();
                    // wait till thread is started this avoids a potential race condition.
                    while (!thread_CameraListRefresh.IsAlive)
                        Thread.Sleep(50);
                }
                // Each registration turns timer-event processing back on, even if a caller had
                // switched it off.
                this.ProcessAvailableCameraTimerEvents = true;
                StartRefreshingAvailableCamerasList();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Releases the network helper and the current connection, and restarts the camera list refresh.
        /// </summary>
        public void Restart()
        {
            /// cleanly release the ClassGetIPCS object
            if (_ipHelper != null)
            {
                _ipHelper.StopThreads();
                _ipHelper = null;
            }

            /// Stop & release the timer object.
            if (_refreshAvailableCameraTimer != null)
            {
                _refreshAvailableCameraTimer.Stop();
                _refreshAvailableCameraTimer.Dispose();
                _refreshAvailableCameraTimer = null;
            }

            // The timer is disposed and nulled first, and RegisterEngines does not recreate it.
            // After a restart, Start/Stop only toggle the pause flag.
            _availableCameras.Clear();
            CloseCameraConnection();
            _isCameraIPAddressWiFi = false;

            GC.Collect(0, GCCollectionMode.Forced);
            GC.GetTotalMemory(true);

            RegisterEngines();
        }

        public void StopRefreshingAvailableCamerasList()
        {
            if (_refreshAvailableCameraTimer != null)
                _refreshAvailableCameraTimer.Stop();
            // The pause flag is what the background loop checks. The timer is only touched when
            // one has been assigned.
            _pauseRequested = true;
        }
        public void StartRefreshingAvailableCamerasList()
        {
            if (_refreshAvailableCameraTimer != null)
                _refreshAvailableCameraTimer.Start();
            _pauseRequested = false;
        }

        /// <summary>
        /// Polls every 2 seconds until stopped. Exceptions are swallowed so one failing pass does
        /// not end the thread.
        /// </summary>
        public void RefreshAvailableCamerasList_Async()
        {

            while (!_stopRequested)
            {
                try
                {
                    if (!_pauseRequested)
                            RefreshAvailableCamerasTimerEventProcessor(null, null);

                    Thread.Sleep(2000);

                }
                catch (Exception)
                {

                }
            }
        }


        public void RefreshAvailableCamerasTimerEventProcessor(object sender, EventArgs e)
        {
            // only check when camera discovery events are enabled
            if (ProcessAvailableCameraTimerEvents)
            {
                try
                {
                    // Pauses while checking so the timer cannot fire again mid-check. The finally
                    // block resumes even when the check throws, which also overrides any pause
                    // requested during the check.
                    StopRefreshingAvailableCamerasList();
                    CheckConnectionStatus(sender, e);

                }
                finally
                {
                    StartRefreshingAvailableCamerasList();
                }
            }
        }
        private void CheckConnectionStatus(object sender, EventArgs e)
        {
            // This stays false when nothing is connected.
            bool currentConnectedDeviceStillExists = false;

            /// Store currentconnected device
            GeminiCamera checkedEngine = _engine;
            SsdpDevice currentConnectedDevice = checkedEngine != null ? checkedEngine.CurrentConnectedDevice : null;

            /// get everything discovered from the CameraDiscovery process
            if (_ipHelper.HostEntry != null)
            {
                RefreshAvailableCamerasCollection();
            }

            Collection<SsdpDevice> camerasDevicesCollection = AvailableCameras;

            if (currentConnectedDevice != null)
            {
                /// check again if the camera is still listed
                foreach (SsdpDevice device in camerasDevicesCollection)
                {
                    if (device.Location == currentConnectedDevice.Location)
                    {
                        currentConnectedDeviceStillExists = true;
                        break;
                    }
                }
            }

            // With no current device this runs on every pass. Handlers then receive
            // ConnectionChanged each cycle, and twice when cameras are listed.
            if((camerasDevicesCollection.Count == 0 || !currentConnectedDeviceStillExists) )
            {
                if (Interlocked.CompareExchange(ref _engine, null, checkedEngine) == checkedEngine)
                    _engineState = EngineState.NOT_CONNECTED;
                if (ConnectionChanged != null)
                    ConnectionChanged.Invoke(sender, e);
            }

            // raise connection changed when cameras appear without a connection
            if (currentConnectedDevice == null && camerasDevicesCollection.Count > 0)
            {
                if (ConnectionChanged != null)
                    ConnectionChanged.Invoke(sender, e);
            }
        }
        /// <summary>
        /// Refresh available camera IP addresses.
        /// </summary>
        /// <returns>Available camera IP addresses.</returns>
        public Collection<SsdpDevice> RefreshAvailableCamerasCollection()
        {
            // The helper is created lazily. The list is left unchanged when scanning is off or the
            // helper has no host entry. Failures are swallowed and the current list is returned.
            try
            {
                if (_ipHelper == null)
                {
                    _ipHelper = new ClassGetIPCS();
                }
                if (_ipHelper.HostEntry != null && this.CameraScanningActive)
                {
                    // _isCameraIPAddressWiFi is updated through the ref argument as a side effect.
                    AvailableCameras = ClassGetIPCS.GetGeminiNetworkInterfaces(ref _isCameraIPAddressWiFi);

                }
            }
            catch (Exception)
            {
            }

            return AvailableCameras;
        }

        /// <summary>
        /// Test if camera PIN is required.
        /// </summary>
        /// <param name="device">>Device to test.</param>
        /// <returns>PIN required or not.</returns>
        public bool IsPINCodeRequired(SsdpDevice device)
        {
            // Creates a new camera object on each call just to query the device.
            GeminiCamera camera = new GeminiCamera();
            return camera.PIN_Required(device);
        }

        /// <summary>
        /// Open connection to the given camera device.
        /// </summary>
        /// <param name="device">Camera device.</param>
        /// <param name="PINCode">Camera PIN code.</param>
        public void OpenCameraConnection(SsdpDevice device, string PINCode)
        {
            /// No need to close the same connection again
            if (_engine != null && _engine.CurrentConnectedDevice != null
                && _engine.CurrentConnectedDevice.Location == device.Location)
            {
                device.CameraSerial = _engine.CurrentConnectedDevice.CameraSerial;
                return;
            }

            /// Close the connection to the previously existed engine. 
            /// Critical to avoid creating unnecessary, multiple threads internally
            CloseCameraConnection();

            /// Start the 'Authentication' lifecycle of connection
            GeminiCamera camera = new GeminiCamera();

            /// Test if PIN is requed
            if (!camera.PIN_Required(device))
            {
                camera.TestBeforeOpen(device);
            }
            else
            {
                /// Start the normal lifetime process, the similar ways to GUI or Test camera
                camera.TestBeforeOpen(device);

                camera.CameraPIN = PINCode;

                camera.Authenticate();
                if (!camera.PIN_Is_Valid)
                {
                    // _engineState is not changed on this path.
                    camera = null;
                    return;
                }

                string cameraSerial = camera.GetCameraInfo_Rev3(null, null).camera_serial_number;
                camera.CurrentConnectedDevice.CameraSerial = cameraSerial;
            }
            _engine = camera;
            _engineState = _engine.EngineState = EngineState.CONNECTED;
        }

        /// <summary>
        /// Interactive overload. It shows the PIN dialog repeatedly until the PIN is accepted;
        /// cancelling returns with the previous connection already closed.
        /// </summary>
        public void OpenCameraConnection(SsdpDevice device)
        {
            /// No need to close the same connection again
            if (_engine != null && _engine.CurrentConnectedDevice != null
                && _engine.CurrentConnectedDevice.Location == device.Location)
            {
                device.CameraSerial = _engine.CurrentConnectedDevice.CameraSerial;
                return;
            }

            /// Close the connection to the previously existed engine. 
            /// Critical to avoid creating unnecessary, multiple threads internally
            CloseCameraConnection();

            /// Start the 'Authentication' lifecycle of connection
            GeminiCamera camera = new GeminiCamera();

            /// Test if PIN is requed
            if (!camera.PIN_Required(device))
            {
                camera.TestBeforeOpen(device);
            }
            else
            {
                /// Start the normal lifetime process, the similar ways to GUI or Test camera
                camera.TestBeforeOpen(device);
                bool found = false;
                while (!found)
                {
                    using (PIN_EntryDialog PINDialog = new PIN_EntryDialog(4, 6, camera.CameraPIN))
                    {
                        /// This sentense operates from the GUI end expecting user's exectution.   
                        if (DialogResult.OK == PINDialog.ShowDialog())
                        {

                            camera.CameraPIN = PINDialog.PINValue;

                            camera.Authenticate();
                            found = camera.PIN_Is_Valid;

                            string cameraSerial = camera.GetCameraInfo_Rev3(null, null).camera_serial_number;
                            camera.CurrentConnectedDevice.CameraSerial = cameraSerial;
                        }
                        else
                        {
                            return;
                        }
                    }
                }

            }
            _engine = camera;
            _engineState = _engine.EngineState = EngineState.CONNECTED;
        }
        /// <summary>
        /// Close connection to the current camera.
        /// </summary>
        public void CloseCameraConnection()
        {
            // Switches the camera to local mode before closing. Errors are ignored so the engine
            // reference is always cleared.
            if (_engine != null)
            {
                try
                {
                    _engine.CameraMode = GeminiCamera.CameraCommunicationMode.local;

                    _engine.Close();
                }
                catch
                { }
                _engine = null;
                _isCameraIPAddressWiFi = false;
            }
        }

        /// <summary>
        /// Sample device function.
        /// </summary>
        /// <returns></returns>
        public string Hello()
        {
            string retVal = "Hello from camera ";
            if (Engine != null)
            {
                retVal += Engine.GetCameraInfo_Rev3(null, null).camera_serial_number.ToString();
            }
            return retVal;
        }

        /// <summary>
        /// Gets or sets whether camera scanning is active.
        /// </summary>
        public bool CameraScanningActive 
        {
            get { return _cameraScanningActive; }
            set { _cameraScanningActive = value;
            }
        }

        #region Private fields

        /// <summary>
        /// Shared by all instances and by the refresh thread.
        /// </summary>
        private static ClassGetIPCS _ipHelper = null;
        private static Collection<SsdpDevice> _availableCameras = new Collection<SsdpDevice>();
        private static bool _isCameraIPAddressWiFi = false;
        private static EngineState _engineState = EngineState.NOT_CONNECTED;
        private static GeminiCamera _engine = null;
        private static Boolean _stopRequested = false;
        private static Boolean _pauseRequested = false;
        private static Thread thread_CameraListRefresh = null;
        #endregion
    }
}
