using System.Net;
using System.Collections.Generic;
using System.Threading;
using System.Net.Http;
using Newtonsoft.Json;
using System;
using BriviFen.FileSystems;
using BriviFen.Model.Files;
using static BriviFen.Locator.AppServiceLocator;
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using Unity.Resolution;
using System.Linq;
using BriviFen.Models;
using System.Drawing;
using System.IO;
using BriviFen.CustomException;
using TaskApm = System.Threading.Tasks;
using BriviFen.Models.Default;
using Task = System.Threading.Tasks.Task;
using Ionic.Zip;
using System.Xml;
using System.Threading.Tasks;
using BriviFen.Logger;
using BriviFen.Models.Response;

namespace BriviFen.Model.DeviceSpecific
{
    /// <summary>
    /// It is the contract that define the model object for Gemini camera .
    /// Any model object that work with Gemini camera should implement this contract
    /// </summary>
    public class GeminiDevice : SelmetraDevice, ISelmetraStreamableDevice
    {
        /// <summary>
        /// It stores the mode value
        /// </summary>
        private DeviceMode _mode;
        private CameraVersionInfo _cameraVersion;
        /// <summary>
        /// It stores the device specific fileCrud object intialized by the user using proper token
        /// </summary>
        private IStreamableFileCrud fileCrud;
        
        /// <returns> Token as unique identifier </returns>
        public string Token { get; private set; }
        /// <summary>
        /// Get the firmware camera version
        /// </summary>
        public override CameraVersionInfo CameraVersion
        {
            get
            {
                var fileName = Config.ResourcePaths["version"];
                if (fileCrud == null)
                {
                    fileCrud = ServiceLocator.Get<IStreamableFileCrud>(new ParameterOverride("address", Address));
                    _deviceType = fileCrud.GetDevType(Config.ResourcePaths["platform"], Config.ResourcePaths["sensor"]);
                }
                _cameraVersion = fileCrud.GetVersion(fileName);
                return _cameraVersion;
            }
        }

        #region Firmware FWupdate
        VersionInfo _availableFirmwareVersion;  // This is the version available on the network for the camera

        // The camera's overall firmware version
        CameraVersionInfo _cameraFirmwareVersion;

        string _firmwareVersion;
        string _firmwareBinaryFilename = string.Empty;

        ISelmetraDevice _device;
        bool _deviceTypeIsKnown;
        CoreLibrary_DeviceType _deviceType;
        bool _enableUpdateFromMenu = false;
        private MemoryStream _zipFilestream;
        string[] _geminiUpdateLocations;

        FirmwareUpdater _fwUpdater;
        protected bool CheckingForFirmware{get;set;}

        public override bool EnableUpdateFromMenu
        {
            get { return _enableUpdateFromMenu; }
            set { _enableUpdateFromMenu = value; }
        }

        // These are known combinations of the SOC version and the device type

        struct FWparts
        {
            public VersionInfo SOC;
            public CoreLibrary_DeviceType DeviceType;
            public VersionInfo NIOS;
            public VersionInfo VLCM;

            public FWparts(VersionInfo soc, CoreLibrary_DeviceType deviceType, VersionInfo nios, VersionInfo vlcm)
            {
                SOC = soc;
                DeviceType = deviceType;
                NIOS = nios;
                VLCM = vlcm;
            }
        }

        FWparts[] _knownFirmwareVersions = new FWparts[]
        {                                                                                                             // NIOS   VLCM
                new FWparts(VersionInfo.New(3, 8,12), CoreLibrary_DeviceType.GeminiCamera,  VersionInfo.New(1, 2,55),  VersionInfo.New(2, 2, 0)),  // Gemini
                new FWparts(VersionInfo.New(3, 8,12), CoreLibrary_DeviceType.CinderCamera,  VersionInfo.New(4, 4,18),  VersionInfo.New(2, 3, 0)),  // Cinder
                new FWparts(VersionInfo.New(3,10, 6), CoreLibrary_DeviceType.GeminiCamera,  VersionInfo.New(1, 2,55),  VersionInfo.New(2, 2, 0)),  // Gemini New Overlay
                new FWparts(VersionInfo.New(3,10, 6), CoreLibrary_DeviceType.CinderCamera,  VersionInfo.New(4, 4,20),  VersionInfo.New(2, 3, 0))   // Cinder New Overlay


        };

        GeminiCamera _camera;
        /// <summary>
        /// Returns true if there is an update available on the network for the camera
        /// </summary>
        bool UpdateAvailable
        {
            get
            {
                try
                {
                    if (_cameraFirmwareVersion != null)
                    {
                        if (_cameraFirmwareVersion.SOCVersion != null)
                        {
                            VersionInfo cameraOverallFirmwareVersion = _cameraFirmwareVersion.SOCVersion;

                            // See if the camera version is a known firmware version. New engine
                            // versions are well known releases. An engine version is only good 
                            // with a specific console version.

                            bool cameraVersionKnown = false;

                            if (cameraOverallFirmwareVersion.Major == 1 && cameraOverallFirmwareVersion.Mid == 0 && cameraOverallFirmwareVersion.Minor >= 8)
                            {
                                cameraVersionKnown = true;
                            }
                            if (cameraOverallFirmwareVersion.Major == 1 && cameraOverallFirmwareVersion.Mid > 0)
                            {
                                cameraVersionKnown = true;
                            }
                            if (cameraOverallFirmwareVersion.Major > 1)
                            {
                                cameraVersionKnown = true;
                            }

                            // Make sure the camera is at the correct version of engine software.

                            if (cameraVersionKnown == true)
                            {
                                if (VersionInfo.Compare(cameraOverallFirmwareVersion, _availableFirmwareVersion) > 0)
                                {
                                    return true;
                                }

                                if (IsFirmwareInconsistent(cameraOverallFirmwareVersion))
                                {
                                    return true;
                                }
                            }
                        }
                        return false;
                    }
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// Reads the SOC version downloaded from the Selmetra website and see if the NIOS and VLCM version downloaded
        /// from the Selmetra website are the same as what the camera has.
        /// </summary>
        /// <param name="cameraOverallFirmwareVersion"></param>
        /// <returns></returns>
        private bool IsFirmwareInconsistent(VersionInfo cameraOverallFirmwareVersion)
        {
            bool isInconsistent = false;

            CoreLibrary_DeviceType deviceType = DeviceType;
            VersionInfo CameraNiosVersion = _cameraFirmwareVersion.EngineNIOSVersion;
            VersionInfo CameraVLCMVersion = _cameraFirmwareVersion.VLCMVersion;

            foreach (FWparts fwp in _knownFirmwareVersions)
            {
                if (fwp.SOC.Major == cameraOverallFirmwareVersion.Major &&
                                 fwp.SOC.Mid == cameraOverallFirmwareVersion.Mid &&
                                 fwp.SOC.Minor == cameraOverallFirmwareVersion.Minor && // SOC version
                                 fwp.DeviceType == deviceType)
                {
                    if (CameraNiosVersion == null || CameraVLCMVersion == null)
                    {
                        isInconsistent = true;
                        break;
                    }
                    if (fwp.NIOS.Major != CameraNiosVersion.Major ||
                        fwp.NIOS.Mid != CameraNiosVersion.Mid ||
                        fwp.NIOS.Minor != CameraNiosVersion.Minor)
                    {
                        isInconsistent = true;
                        break;
                    }
                    if (fwp.VLCM.Major != CameraVLCMVersion.Major ||
                        fwp.VLCM.Mid != CameraVLCMVersion.Mid ||
                        fwp.VLCM.Minor != CameraVLCMVersion.Minor)
                    {
                        isInconsistent = true;
                        break;
                    }
                }
            }
            return isInconsistent;
        }
        /// <summary>
        /// Device type. Stored as an enumerated type
        /// </summary>
        public CoreLibrary_DeviceType DeviceType
        {
            get
            {
                if (!_deviceTypeIsKnown)
                {
                    _deviceType = GetEngineType();

                    // Wait until we actually know what sort of engine is running on the camera.

                    for (int c = 5; c > 0 && _deviceType == CoreLibrary_DeviceType.Unknown; c--)
                    {
                        System.Threading.Thread.Sleep(100);
                        _deviceType = GetEngineType();
                    }
                    if (_deviceType != CoreLibrary_DeviceType.Unknown)
                    {
                        _deviceTypeIsKnown = true;
                    }
                }
                return _deviceType;
            }
        }

        /// <summary>
        /// Get the type of engine being used in the camera
        /// </summary>
        /// <param name="cameraIpAddress"></param>
        /// <param name="writeLine"></param>
        /// <returns></returns>
        private CoreLibrary_DeviceType GetEngineType(string cameraIpAddress = null, Action<string> writeLine = null)
        {
            CoreLibrary_DeviceType eng = CoreLibrary_DeviceType.Unknown;

            if (string.IsNullOrEmpty(cameraIpAddress))
                cameraIpAddress = ((SelmetraDevice)_device).Address;

            if (cameraIpAddress != null)
            {
                System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(((SelmetraDevice)_device).Address + @"/engine/:get platform");
                req.Method = "GET";
                req.ProtocolVersion = HttpVersion.Version10;
                string engineName = SendHttpRequestAndReceiveTextResponse(req).ToLower();

                if (-1 != engineName.IndexOf("mir320 engine", 0, StringComparison.InvariantCultureIgnoreCase))
                {
                    eng = CoreLibrary_DeviceType.Mir320Engine;
                }
                else
                    if (-1 != engineName.IndexOf("aurora", 0, StringComparison.InvariantCultureIgnoreCase))
                {
                    eng = CoreLibrary_DeviceType.AuroraEngine;
                }
                else
                    if (-1 != engineName.IndexOf("cinder", 0, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Check sensor type

                    string sensorType = GetSensor().ToLower();

                    if (-1 != sensorType.IndexOf("bae athena2", 0, StringComparison.InvariantCultureIgnoreCase))
                    {
                        eng = CoreLibrary_DeviceType.Cinder640BaeCamera;
                    }
                    else
                        if (-1 != sensorType.IndexOf("l3 320x256", 0, StringComparison.InvariantCultureIgnoreCase))
                    {
                        eng = CoreLibrary_DeviceType.CinderEngine;
                    }
                    else
                    {
                        eng = CoreLibrary_DeviceType.Unknown;
                    }
                }
            }

            return eng;
        }

        // Get the camera sensor 
        private string GetSensor()
        {
            string sensorType = string.Empty;
            try
            {
                var req = (HttpWebRequest)HttpWebRequest.Create(((SelmetraDevice)_device).Config.IpAddress + @"/engine/:get sensor");
                req.Method = "GET";
                req.ProtocolVersion = HttpVersion.Version10;
                sensorType = SendHttpRequestAndReceiveTextResponse(req);
            }
            catch { }
            return sensorType;
        }
        protected override Task UpdateFirmwareForTool(CancellationToken cancelToken, Action<long, long, int> downlodProgressDlgt)
        {
            _camera = new GeminiCamera();
            _camera.Open(new SsdpDevice { Location = new Uri(Address).Host });
            ShowAndConfirmFirmwareDownload(_firmwareBinaryFilename, _geminiUpdateLocations);
            return Task.FromResult(0);
        }

        private void ShowAndConfirmFirmwareDownload(string firmwareBinaryFilename, string[] geminiUpdateLocations)
        {
            bool working = false;
            try
            {
                _zipFilestream = GetFirmwareFilesFromServer(Path.Combine(geminiUpdateLocations[0], firmwareBinaryFilename));
                if (_zipFilestream == null)
                {
                    working = true;
                    return;
                }
                UpdateFirmware();
                EnableUpdateFromMenu = false;
            }
            catch (Exception err)
            {
                EnableUpdateFromMenu = true;
                SelmetraLogger.Logger.LogException(System.Reflection.MethodInfo.GetCurrentMethod().Name, err);
            }
            finally
            {
                working = true;
            }
            while (!working) ;
        }

        private MemoryStream GetFirmwareFilesFromServer(string address)
        {
            WebClient wc = new WebClient();
            var data=wc.DownloadData(address);
            MemoryStream zipFilestream = new MemoryStream(data);
            return zipFilestream;
        }

        protected void UpdateFirmware()
        {
            // Check battery status

            if (!IsPowerOkForUpdate())
            {
                System.Windows.MessageBox.Show("The camera battery power is low.  Please charge the battery or connect the AC power adaptor before starting a firmware upgrade.",
                                                "Camera Firmware", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                return;
            }

            // Begin the firmware upgrade with the factory

            _fwUpdater = new FirmwareUpdater((GeminiCamera.CoreLibrary_DeviceType)_deviceType, _camera.GetHWConfigFullString(), _zipFilestream,null);

            _fwUpdater.UpdateCamera_Rev3(_camera, true, new FirmwareUploader());
                
            
            // Finished. The user can watch the progress bar at the bottom of the
            // screen until the camera finishes the upgrade.
            _camera.Reboot();
        }
        #endregion
        /// <summary>
        /// Checks if the battery power of the camera is sufficient enough to initiate a firmware update
        /// It reads the battery. If it is between 1 and 19, it is low.
        /// </summary>
        /// <returns></returns>
        bool IsPowerOkForUpdate()
        {
            ushort battery_level = GetBattery(0x11);
            if (battery_level > 0 && battery_level < 20)
                return false;
            return true;
        }

        /// <summary>
        /// Returns the value of the battery status
        /// Look for string as 0x0043 in the response
        /// </summary>
        /// <param name="number">The parameter to be used to fetch the battery status</param>
        /// <returns></returns>
        ushort GetBattery(uint number)
        {
            ushort value = 0;

            System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(((SelmetraDevice)_device).Address + @"/camera/battery?command=" + number.ToString("x"));
            req.ProtocolVersion = HttpVersion.Version10;
            req.Method = "GET";

            string[] words = SendHttpRequestAndReceiveTextResponse(req).Split(new char[] { ' ', '\"' });

            for (int c = 0; c < words.Length; c++)
            {
                if (words[c].StartsWith("0x"))
                {
                    value = (ushort)UInt32.Parse(words[c].Split(new char[] { 'x' })[1], System.Globalization.NumberStyles.HexNumber);
                }
            }

            return value;
        }


        public GeminiDevice()
        {
            Type = BriviFen.Models.DeviceType.GEMINI;
        }

        #region Stream
        /// <summary>
        /// does the following:
        /// read files from MMC,SD and USB
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="protocol"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        private Tuple<IEnumerable<ISelmetraFileInfo>, int> GetAgreegatedFiles(ParallelOptions cancellationToken, string protocol=null, string token=null)
        {
            InitilaizeFileCrud();
            var resultMMC = fileCrud.GetDirectoryContents(Config.ResourcePaths["fileListMMC"], protocol, token);
            CancelIfRequested(cancellationToken);
            var resultSD = fileCrud.GetDirectoryContents(Config.ResourcePaths["fileListSD"], protocol, token);
            CancelIfRequested(cancellationToken);
            var resultUSB = fileCrud.GetDirectoryContents(Config.ResourcePaths["fileListUSB"], protocol, token);
            CancelIfRequested(cancellationToken);
            var agreegratedResult = AggregateResults(new List<IDictionary<string, object>>
            {
                resultMMC.Item1,
                resultSD.Item1,
                resultUSB.Item1
            });
            return agreegratedResult;
        }

        private void InitilaizeFileCrud()
        {
            if (fileCrud == null)
            {
                fileCrud = ServiceLocator.Get<IStreamableFileCrud>(new ParameterOverride("address", Address));
                var platformResourcePath = Config.ResourcePaths["platform"];
                var sensorResourcePath = Config.ResourcePaths["sensor"];
                _deviceType = fileCrud.GetDevType(platformResourcePath, sensorResourcePath);
            }
        }

        /// <summary>
        /// It gets all files from File System
        /// </summary>
        /// <param name="cancellationToken">
        /// The token for cancelling.This is to be passed as options 
        /// as the List GetDirectoryContents Api waits for its execution
        ///</param>
        /// <param name="protocol">The protocol as part of url eg http</param>
        /// <param name="token">the token as string</param>
        /// <returns>all file as List</returns>
        protected override Tuple<IEnumerable<ISelmetraFileInfo>, int> GetAllFilesFromFileSystem(ParallelOptions cancellationToken,
            string protocol = null, string token = null)
        {
            return GetAgreegatedFiles(cancellationToken,protocol,token);

        }
        /// <summary>
        /// Download the files from the File System
        /// </summary>
        /// <param name="destFolder">The destination folder</param>
        /// <param name="fileInfo">List of files to be downloaded</param>
        /// <param name="cancellationToken">
        /// The token for cancelling.This is to be passed as options 
        /// as the List GetDirectoryContents Api waits for its execution
        /// </param>
        /// <param name="progressUpdate">To update the progress</param>
        /// <param name="failedFiles">List of failed files</param>
        /// <param name="protocol">The protocol as part of url as http</param>
        /// <param name="token">The token as string provided during *Login*</param>
        /// <returns>List of files downloaded as List</returns>
        protected override  Tuple<IEnumerable<string>, int> Download(string destFolder, 
            IEnumerable<ISelmetraFileInfo> fileInfo, ParallelOptions cancellationToken, 
            Action<int, int> progressUpdate, List<string> failedFiles,string protocol = null, string token = null)
        {
            return GenericDownload(destFolder, fileInfo, cancellationToken, progressUpdate, failedFiles, file => file.FileName, fileCrud,protocol,token);
        }
        
        public override Tuple<IEnumerable<string>, IEnumerable<string>> Delete(IEnumerable<ISelmetraFileInfo> fileInfo,
            ParallelOptions cancellationToken, Action<int, int> progressUpdate, string protocol, string token)
        {
            return GenericDelete(fileInfo, fileCrud, file => file.FileName, cancellationToken, progressUpdate, protocol, token);
        }

        
       
        /// <summary>
        ///  it posts the stream to handler to be displayed 
        /// </summary>
        /// <param name="invokeAction">hadler which gets the bitmap image form websockets</param>
        /// <param name="mode">The mode value of mirror . It could be NONE,GUI,LIVE_VIDEO</param>
        /// <param name="cancellationToken">
        /// The token for cancelling.This is to be passed as options 
        /// as the List GetDirectoryContents Api waits for its execution
        /// </param>
        /// <returns>Parallel task  when stream is started . This could be continued with the action implemented</returns>
        public Task StartStreaming(Action<Bitmap> invokeAction, MirrorMode mode, CancellationToken cancellationToken)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            if (invokeAction == null)
            {
                throw new InvalidOperationException();
            }
            InitilaizeFileCrud();
            var overlayFilePath = "";
            var fileCrudLocal =fileCrud;
            var streamFilePath = Config.ResourcePaths["liveStreaming"];
            if (mode == MirrorMode.GUI)
            {
                overlayFilePath = Config.ResourcePaths["guiOverlayAll"];
            }
            Task result = null;
            try
            {
                fileCrudLocal.SetOverLay(overlayFilePath);
                if (_cameraVersion == null)
                {
                    var fileName = Config.ResourcePaths["version"];
                    _cameraVersion = fileCrudLocal.GetVersion(fileName);
                }
                result = fileCrudLocal.StartStreaming(invokeAction, streamFilePath, cancellationToken, _deviceType, _cameraVersion);
            }
            catch (AlreadyRunningException)
            {
                //case where device is already running GUI use the same instance and mode to initiate and start streaming
                fileCrudLocal.SetOverLay(overlayFilePath);
            }

            return result;
        }

        private void SetMode(DeviceMode mode)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            InitilaizeFileCrud();
            var resourcePath = Config.ResourcePaths["remoteControl"];
            var fileCrudLocal = fileCrud;
            _mode = fileCrudLocal.SetMode(resourcePath, mode, Protocol, Token);
        }

        /// <summary>
        /// This function is for sending keyboard events
        /// </summary>
        /// <param name="action">BriviFen.Models.GUIAction</param>
        /// <param name="key">BriviFen.Models.Qt_Keymapping</param>
        public void PostGUIEventKey(GUIAction action, Qt_Keymapping key)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            InitilaizeFileCrud();
            EnsureRemoteMode();
            string resourcePath = Config.ResourcePaths["guiEvent"];
            fileCrud.PostGUIEventKey(resourcePath, action, key, Protocol, Token);
        }

        /// <summary>
        /// This function is for sending mouse events over camera GUI
        /// </summary>
        /// <param name="action"></param>
        /// <param name="point"></param>
        public void PostGUIEvent_Mouse(GUIAction action, PointF point)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            InitilaizeFileCrud();
            EnsureRemoteMode();
            string resourcePath = Config.ResourcePaths["guiEvent"];
            fileCrud.PostGUIEventKey(resourcePath, action, point, Protocol, Token);
        }
        
        
        /// <summary>
        /// This function call SetToDefaultState
        /// </summary>
        public void PostGUIEvent_ResetGUI()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            InitilaizeFileCrud();
            EnsureRemoteMode();
            string resourcePath = Config.ResourcePaths["guiEvent"];
            fileCrud.PostGUIEvent_ResetGUI(resourcePath, Protocol, Token);
        }

        /// <summary>
        /// This function resets the device
        /// </summary>
        public void Reset()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            InitilaizeFileCrud();
            fileCrud.Reset("/camera/reset", Protocol, Token);
        }

        /// <summary>
        /// This function reboots the device
        /// </summary>
        public void Reboot()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            InitilaizeFileCrud();
            fileCrud.Reboot("/camera/reboot", Protocol, Token);
        }

        /// <summary>
        /// This function Enable/Disable devcie radios
        /// </summary>
        /// <param name="radio"></param>
        /// <param name="enable"></param>
        public void EnableRadio(CameraRadioType radio, bool enable)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }

            InitilaizeFileCrud();

            // Make sure the camera is in the correct mode. Change it if necessary.
            // Change it back when done.

            var previousMode = EnsureRemoteMode();
            try
            {
                fileCrud.EnableRadio("/camera/radio_enable", radio, enable, Protocol, Token);
            }
            finally
            {
                if (previousMode != GetCameraMode())
                {
                    SetCameraMode(previousMode);
                }
            }
        }

        /// <summary>
        /// This function enable/disable device's immediate boot mode
        /// </summary>
        /// <param name="enable"></param>
        public void EnableBootImmediate(bool enable)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            InitilaizeFileCrud();

            // Make sure the camera is in the correct mode. Change it if necessary.
            // Change it back when done.

            var previousMode = EnsureRemoteMode();
            try
            {
                fileCrud.EnableBootImmediate("/camera/boot_immediate", enable, Protocol, Token);
            }
            finally
            {
                if (previousMode != GetCameraMode())
                {
                    SetCameraMode(previousMode);
                }
            }
        }

        /// <summary>
        /// This function gets device mode ,The mode value is also set
        /// to _mode variable
        /// </summary>
        /// <returns></returns>
        public DeviceMode GetCameraMode()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            InitilaizeFileCrud();
            var resourcePath = (Config.ResourcePaths.ContainsKey("remoteControl"))
                                          ? Config.ResourcePaths["remoteControl"] : "/camera/mode";
            var fileCrudLocal = fileCrud;
            _mode = fileCrudLocal.GetCameraMode(resourcePath, Protocol, Token);
            return _mode;
        }

        /// <summary>
        /// This function Set raw mirror mode with mode parameter
        /// </summary>
        /// <param name="mode"></param>
        public void SetCameraMode(DeviceMode mode)
        {
            SetMode(mode);
        }


        /// <summary>
        /// Gets the value in specified address.
        /// </summary>
        /// <param name="address"></param>
        /// <returns>uint value at the address</returns>
        public uint PeekUInt32(int address)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            InitilaizeFileCrud();
            return fileCrud.PeekUInt32("/engine/:rd", address, Protocol, Token);
        }

        public void Poke(Int32 address, uint value)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            InitilaizeFileCrud();
            fileCrud.Poke("/engine/:wr", address, value, Protocol, Token);

        }

        /// <summary>
        /// This function gets the given setting name from device file system
        /// </summary>
        /// <param name="settingName">
        /// settingName cannot be null or empty
        /// </param>
        /// <returns>settings as string</returns>
        public string GetCameraSetting(string settingName)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            if (String.IsNullOrWhiteSpace(settingName))
            {
                throw new ArgumentException("settingName cannot be null or empty", "settingName");
            }
            InitilaizeFileCrud();
            return fileCrud.GetCameraSetting("/camera/settings", settingName, Protocol, Token);

        }

        /// <summary>
        /// This function sets the given setting name with provided setting value passed in the
        /// parameter to the session in the device
        /// </summary>
        /// <param name="settingName">The setting name,cannot be null or empty</param>
        /// <param name="value">The setting value to be saved</param>
        /// <param name="type">The setting type ,default set to string</param>
        /// <returns>settings as string ,after setting the value to the file system.this could be used to validate</returns>
        /// 
        public string SetCameraSetting(string settingName, string value, string type = "string")
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            if (String.IsNullOrWhiteSpace(settingName))
            {
                throw new ArgumentException("settingName cannot be null or empty", "settingName");
            }
            InitilaizeFileCrud();
            return fileCrud.SetCameraSetting("/camera/settings", settingName, value, type, Protocol, Token);
        }

        /// <summary>
        /// This function gets the GUI overlay which is chosen
        /// </summary>
        /// <param name="overlayType"></param>
        /// <returns></returns>
        public byte[] GetGUIScreenshotBuffer(GUIOverlayType overlayType)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            InitilaizeFileCrud();
            return fileCrud.GetGUIScreenshotBuffer("/camera/GUI_overlay", overlayType, Protocol, Token);
        }
        /// <summary>
        /// Puts the camera in REMOTE mode if it is not already
        /// and returns the mode it was in before
        /// </summary>
        private DeviceMode EnsureRemoteMode()
        {
            DeviceMode previousMode = GetCameraMode();
            if (DeviceMode.REMOTE != previousMode)
            {
                SetCameraMode(DeviceMode.REMOTE);
            }
            return previousMode;
        }

        /// <summary>
        /// Updates the get mode or sets the mode
        /// </summary>
        public DeviceMode Mode
        {
            get { return _mode; }
            set { SetMode(value); }
        }

        protected override bool CheckFirmwareUpdates()
        {
            _device = this;
            CheckingForFirmware = true;
            var firmwareFilename = string.Empty;
            var engineSerialNumber = ((ISelmetraDevice)this).EngineSerialNumber;
            engineSerialNumber.Substring(0, 1);
            switch (engineSerialNumber.ToUpper()[0])
            {
                case 'O':
                    firmwareFilename = "TiX500FW.xml";
                    _firmwareBinaryFilename = "TiX500Firmware.zip";
                    break;
                case 'A':
                    firmwareFilename = "TiS10FW.xml";
                    _firmwareBinaryFilename = "TiS10Firmware.zip";
                    break;
                case 'G':
                default:
                    firmwareFilename = "Ti200FW.xml";
                    _firmwareBinaryFilename = "Ti200Firmware.zip";
                    break;
            }
            if (!File.Exists(UPDATE_LOCATION_FILE)) return false;

            //Check if firmware update is avilable on the network
            _geminiUpdateLocations = File.ReadAllLines(UPDATE_LOCATION_FILE);
            if (_geminiUpdateLocations == null || _geminiUpdateLocations.Length == 0 || string.IsNullOrEmpty(_geminiUpdateLocations[0]))
            {
                return false;
            }
            var address = Path.Combine(_geminiUpdateLocations[0], firmwareFilename);
            _availableFirmwareVersion = GetVersionFromServer(address);  // Get the version on the network
            _cameraFirmwareVersion = GetCameraVersionsAll();            // Get the camera version
            _firmwareVersion = GetVersionString(_cameraFirmwareVersion?.SOCVersion);     // Display the consolidated firmware version

            if (!UpdateAvailable)
                return false;

            return EnableUpdateFromMenu = true;
        }
        private static VersionInfo GetVersionFromServer(string address)
        {
            try
            {
                /* get XML from the server*/
                XmlTextReader reader = new XmlTextReader(address);

                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                reader.MoveToContent();
                reader.ReadStartElement("Product");
                reader.ReadStartElement("Version");

                // The number values are byte values, but the VersionString structure holds shorts

                short major = short.Parse(reader.ReadElementString("major"));
                short middle = short.Parse(reader.ReadElementString("middle"));
                short minor = short.Parse(reader.ReadElementString("minor"));

                VersionInfo v = VersionInfo.New((byte)major, (byte)middle, minor);

                reader.Close();
                reader = null;
                return v;
            }
            catch (Exception)
            {

            }
            return VersionInfo.New(0, 0, 0);
        }

        /**
         * This returns the individual version numbers of each of the camera's parts 
         * @return
         */
        public virtual CameraVersionInfo GetCameraVersionsAll()
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(((SelmetraDevice)_device).Address + @"/camera/version");
            req.ProtocolVersion = HttpVersion.Version10;
            req.Method = "GET";
            req.Timeout = 20000;

            Dictionary<string,string> set = deserializeVersionsToDictionary(SendHttpRequestAndReceiveTextResponse(req));

            // On Cinder Sling cameras (they are both the same as Cinder it seems), it tells you that the SOC is "N/A" which just irritates other logic which
            // thinks it's weird. This code sets it to using other developers own version of what it should be!!!  :->  Note the version might change in the future
            // so you might have to update that number.

            if (set != null)
            {
                string socvn = string.Empty;
                if (set.TryGetValue("SOC", out socvn))
                {
                    if (socvn.CompareTo("N/A") == 0)
                    {
                        set["SOC"] = "2.54.2";
                    }
                }
            }

            return CameraVersionInfo.New(set);
        }

        /// <summary>
        /// This returns the results of a request in string format.  You can then parse 
        /// the string if necessary. 
        /// @param req
        /// @return
        /// </summary>
        private static string SendHttpRequestAndReceiveTextResponse(HttpWebRequest req)
        {
            string responseText = string.Empty;
            try
            {
                req.Accept = "application/json";

                string content = string.Empty;
                using (WebResponse response = req.GetResponse())
                {
                    if (response == null)
                    {
                        throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                    }
                    using (StreamReader stream = new StreamReader(response.GetResponseStream()))
                    {
                        content = stream.ReadToEnd().Trim();
                        response.Close();
                        stream.Close();
                    }
                }
                responseText = content;
            }
            catch (Exception)
            {
            }
            return responseText;
        }


        private static Dictionary<string, string> deserializeVersionsToDictionary(string st)
        {
            return JsonConvert.DeserializeObject< Dictionary<string,string>>(st);

        }
        private string GetVersionString(VersionInfo versionInfo)
        {
            if (versionInfo != null)
                return "v" + versionInfo.Major + "." + versionInfo.Mid + "." + versionInfo.Minor;
            return "";
        }
        protected override Task AuthenticateCameraPin(string pin, string lockIdentifier, Action<AuthenticateResponse> value)
        {
            InitilaizeFileCrud();
            // Create a new Task instance
            return Task.Factory.StartNew(() =>
            {
                string resourcePath = String.Format(Config.ResourcePaths["authenticate"], Protocol);
                Dictionary<string, string> header = new Dictionary<string, string>
                {
                    {"Authenticate", pin}
                };
                var reqStr = JsonConvert.SerializeObject(new RequestChallenge<string>(lockIdentifier));
                var response = fileCrud.Update(resourcePath, reqStr, header);
                if (!String.IsNullOrEmpty(response) && response.Contains("Unknown Content-Type!"))
                {
                    response = response.Replace("Unknown Content-Type!", "");
                }
                var authResponse = AuthenticateResponse.FromJson(response);

                if (!String.IsNullOrEmpty(authResponse?.Token))
                {
                    Token = authResponse.Token;
                }
                value?.Invoke(authResponse);
            });
        }

        protected override Task VerifyCameraLockStatus(string lockIdentifier, Action<LockStatusResponse> value)
        {
            InitilaizeFileCrud();
            // Create a new Task instance
            return Task.Factory.StartNew(() =>
            {
                string resourcePath = String.Format(Config.ResourcePaths["lockstatus"], Protocol);
                var reqStr = JsonConvert.SerializeObject(new RequestChallenge<string>(lockIdentifier));
                var response = fileCrud.Update(resourcePath, reqStr);
                if (!String.IsNullOrEmpty(response) && response.Contains("Unknown Content-Type!"))
                {
                    response = response.Replace("Unknown Content-Type!", "");
                    if (response.Contains("unset"))
                    {
                        response = response.Replace("\"unset\"", "false");
                        var pos = response.IndexOf("-1");
                        if (pos != -1)
                        {
                            response = response.Insert(pos + 2, ",");
                        }
                    }
                }
                var lockResponse = LockStatusResponse.FromJson(response);
                value?.Invoke(lockResponse);
            });
        }
        #endregion
    }
}
