/*
 * Drives Gemini camera discovery and connections through one EngineManager it creates itself. The
 * GeminiEngineWrapper exposed as Engine shares that manager, so both see the same connected
 * camera. Discovered SSDP devices come back wrapped and are passed back in to open a connection,
 * optionally with a PIN. Discovery runs on a timer whose event processing can be switched off, and
 * the firmware update and calibration certificate download both pause it while they talk to the
 * camera. Dispose stops the manager's threads and drops it, so it must be the last call.
 */
using BriviFen.Models.Default;
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using ZenmeRex.Logger;
using ZenmeRex.OpenAccessWrapper.Gemini.Interface;
using ZenmeRex.Utils.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using static Selmetra.Thermography.SmartView.GeminiPlugIn.GeminiCamera;

namespace ZenmeRex.OpenAccessWrapper.Gemini
{
    public class GeminiEngineManagerWrapper : IGeminiEngineManagerWrapper
    {
        private readonly IFileUtilInstance _fileUtilInstance;
        private EngineManager _engineManager;

        public GeminiEngineManagerWrapper(IFileUtilInstance fileUtilInstance)
        {
            _fileUtilInstance = fileUtilInstance;

            _engineManager = new EngineManager();

            // The engine wrapper gets the same manager, so Engine reflects whatever connection
            // this class opens or closes.
            Engine = new GeminiEngineWrapper(_engineManager);

            _geminiPlugIn = new GeminiPlugIn();
        }

        public bool WiFiRadioIsActive
        {
            get
            {
                return _geminiPlugIn.WiFiRadioIsActive;
            }
            set
            {
                _geminiPlugIn.WiFiRadioIsActive = value;
            }
        }

        public event EventHandler FirmwareUpdateFormClosed;

        public Timer RefreshAvailableCameraTimer { get { return _engineManager._refreshAvailableCameraTimer; } }

        /// <summary>
        /// Computed on each read; a lost engine connection yields 0 rather than an exception.
        /// </summary>
        public int AvailableCamerasCount => GetAvailableCamCount();

        public void CloseCameraConnection()
        {
            _engineManager.CloseCameraConnection();
        }

        public string GetDeviceInfo(bool verbose)
        {
            return _engineManager.GetDeviceInfo(verbose);
        }

        public string Hello()
        {
            return _engineManager.Hello();
        }

        public bool IsCameraIPAddressWiFi()
        {
            return _engineManager.IsCameraIPAddressWiFi();
        }

        public void OpenCameraConnection(ISsdpDeviceWrapper device)
        {
            _engineManager.OpenCameraConnection(device.Device);
        }

        public void OpenCameraConnection(ISsdpDeviceWrapper device, string cameraPIN)
        {
            _engineManager.OpenCameraConnection(device.Device, cameraPIN);
        }

        public Collection<ISsdpDeviceWrapper> RefreshAvailableCamerasCollection()
        {
            Collection<ISsdpDeviceWrapper> returnCollection = new Collection<ISsdpDeviceWrapper>();

            // Each device from the manager is wrapped in a new SsdpDeviceWrapper, and a fresh
            // collection is returned per call.
            foreach (SsdpDevice device in _engineManager.RefreshAvailableCamerasCollection())
            {
                returnCollection.Add(new SsdpDeviceWrapper(device));
            }

            return returnCollection;
        }

        public void RefreshAvailableCamerasList_Async()
        {
            _engineManager.RefreshAvailableCamerasList_Async();
        }

        public void RefreshAvailableCamerasTimerEventProcessor(object sender, EventArgs e)
        {
            _engineManager.RefreshAvailableCamerasTimerEventProcessor(sender, e);
        }

        public void Restart()
        {
            _engineManager.Restart();
        }

        public void StartRefreshingAvailableCamerasList()
        {
            _engineManager.StartRefreshingAvailableCamerasList();
        }

        public void StopRefreshingAvailableCamerasList()
        {
            _engineManager.StopRefreshingAvailableCamerasList();
        }
        
        public EngineState EngineState { get { return _engineManager.EngineState; } }

        public IGeminiEngineWrapper Engine { get; }

        public void UpdateFirmWareForm(System.IO.MemoryStream zipFilestream, VersionInfo availableFirmwareVersion, CameraVersionInfo cameraFirmwareVersion)
        {
            // Timer processing and list refreshing are stopped before the modal form opens. This
            // method does not resume them; FirmwareUpdateFormClosed tells callers when the dialog
            // has ended.
            _engineManager.ProcessAvailableCameraTimerEvents = false;
            _engineManager.StopRefreshingAvailableCamerasList();

            FirmwareUpdateForm firmwareUpdateForm = new FirmwareUpdateForm
            {
                Engine = _engineManager.Engine,
                Manager = _engineManager,
                ZipFilestream = zipFilestream,
                AvailableFirmwareVersion = availableFirmwareVersion,
                CameraFirmwareVersion = cameraFirmwareVersion.SOCVersion
            };

            firmwareUpdateForm.Closed += FormClosed;

            // Blocks until the user closes the form.
            firmwareUpdateForm.ShowDialog();
        }

        private void FormClosed(object sender, EventArgs e)
        {
            FirmwareUpdateFormClosed?.Invoke(sender, e);
        }

        /// <summary>
        /// The disposing flag is ignored. Threads are stopped and the manager reference is cleared
        /// either way, so later calls through _engineManager throw.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            _engineManager?.StopThreads();
            _engineManager = null;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public bool CheckCalCertificate()
        {
            // Searches the root directory listing for the certificate file name, compared
            // case-insensitively by upper-casing both sides. The first match decides, and a
            // zero-size entry gives false, as do a missing listing or no match. For example, an
            // entry named calibrationcertificate.pdf of 0 bytes returns false.
            Dictionary<string, CameraDirEntry> directoryContents = Engine?.GetDirectoryContents(FilesystemRoot.SELMETRA_ROOT, "/");

            if (directoryContents != null)
            {
                foreach (CameraDirEntry dirEntry in directoryContents.Values)
                {
                    if (String.Equals(dirEntry.Filename.ToUpper(), _CAL_CERT_FILENAME.ToUpper()))
                    {
                        return dirEntry.Size != 0;
                    }
                }
            }

            return false;
        }

        private int GetAvailableCamCount()
        {
            try
            {
                // Any exception while reading the camera list is treated as a lost connection: it
                // is logged, then 0 is returned.
                return _engineManager.AvailableCameras.Count;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Engine Connection Lost", ex);
                return 0;
            }
        }

        private const string _CAL_CERT_FILENAME = "CalibrationCertificate.pdf";

        public bool DownloadCalCertFromCameraClick(ISsdpDeviceWrapper device, string fileName)
        {
            var tempCameraMode = CameraCommunicationMode.CAMERAMODE_NONE;
            try
            {
                // Connects first. If no engine results, the method returns false and the finally
                // block still runs.
                OpenCameraConnection(device);

                if (_engineManager.Engine == null)
                {
                    return false;
                }

                StopRefreshingAvailableCamerasList();

                // Timer events and list refreshing are paused for the transfer and resumed in the
                // finally block.
                ProcessAvailableCameraTimerEvents = false;

                // Any previous file at the target path is deleted before downloading.
                _fileUtilInstance.DeleteFile(fileName);

                // The current mode is saved so the finally block can restore it after the transfer
                // in slow mode.
                tempCameraMode = Engine.CameraMode;
                Engine.CameraMode = CameraCommunicationMode.CAMERAMODE_SLOW;

                // The result of the camera-side copy to fileName is returned, and the finally
                // block runs before the caller sees it.
                return Engine.GetFileContents_ToTempFile("/camera/filesystem/eMMC/CalibrationCertificate.pdf", -1, -1, fileName);
            }
            finally
            {
                // If connecting failed, there is no engine, so the camera mode is not written back.
                if (_engineManager.Engine != null)
                {
                    Engine.CameraMode = tempCameraMode;
                }

                // Runs on every exit, including the early false return and exceptions: timer
                // events and refreshing are turned back on and the connection is closed.
                ProcessAvailableCameraTimerEvents = true;

                StartRefreshingAvailableCamerasList();

                CloseCameraConnection();
            }
        }

        public bool ProcessAvailableCameraTimerEvents
        {
            get
            {
                return _engineManager.ProcessAvailableCameraTimerEvents;
            }
            set
            {
                _engineManager.ProcessAvailableCameraTimerEvents = value;
            }
        }

        public bool CameraScanningActive
        {
            get
            {
                return _engineManager.CameraScanningActive;
            }
            set
            {
                _engineManager.CameraScanningActive = value;
            }
        }

        public bool IsPINCodeRequired(SsdpDevice ssdpDevice)
        {
            return _engineManager.IsPINCodeRequired(ssdpDevice);
        }

        private GeminiPlugIn _geminiPlugIn;
    }

}
