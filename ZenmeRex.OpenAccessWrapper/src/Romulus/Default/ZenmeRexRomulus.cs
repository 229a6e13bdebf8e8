/*
 * Adapts a USB camera engine manager for the rest of the program. RomulusEngineManagerWrapper
 * creates the manager and shares it with a RomDeviceInfoWrapper and a RomulusEngineWrapper.
 * Whenever the manager reports a connection change while its state is Active, the manager wrapper
 * stores fresh device info in the info wrapper. The engine wrapper reads the manager's current
 * engine on every call, and SdCardEntryWrapper exposes the engine's SD card directory entries
 * through an interface.
 */
using Selmetra.Thermography.SmartView.RomulusPlugIn;
using ZenmeRex.Logger;
using ZenmeRex.OpenAccessWrapper.Romulus.Interface;
using Raylib.IO.USB;
using Raylib.IO.USB.Romulus;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Rom_DeviceInfo = Raylib.IO.USB.Romulus.Rom_DeviceInfo;

namespace ZenmeRex.OpenAccessWrapper.Romulus.Default
{
    public class RomulusEngineWrapper : IRomulusEngineWrapper
    {
        private readonly EngineManager _engineManager;

        /// <summary>
        /// Queries the device directly through the engine, unlike the manager's GetDeviceInfo,
        /// which is used on connection changes.
        /// </summary>
        private Rom_DeviceInfo ReadDeviceInfo()
        {
            return Engine.ReadDeviceInfo();
        }

        public RomulusEngineWrapper(EngineManager engineManager)
        {
            _engineManager = engineManager;
        }

        /// <summary>
        /// Fetched from the manager on each access, so it is null when the manager holds no engine;
        /// IsEngineAvailable and the null checks below test this value.
        /// </summary>
        public RomDevice Engine => _engineManager.Engine;

        public bool IsEngineAvailable => Engine != null;

        /// <summary>
        /// Each read yields a new ten-element array of zeros, so values written into one array are
        /// not seen on the next read.
        /// </summary>
        public uint[] Args => new uint[10];

        public bool SDcardDownloadFile(string SDcardFileName, string HostFileName)
        {
            if (Engine == null)
            {
                ZenmeRexLogger.Logger.LogDebug("RomulusEngineWrapper Engine is null: " + SDcardFileName);
                return false;
            }

            // Returns true once this call comes back, without checking the download's own outcome;
            // false is returned only when there is no engine.
            Engine.SDcardDownloadFile(SDcardFileName, HostFileName);
            return true;
        }

        public void SDcardDeleteFile(string FileName)
        {
            Engine.SDcardDeleteFile(FileName);
        }

        public bool SendRFGetFwcsVersion(ref uint[] Arguments)
        {
            return Engine.SendRFGetFwcsVersion(ref Arguments);
        }

        public List<ISdCardEntryWrapper> SDcardGetDirEntries(string Path)
        {
            var directoryEntriesList = Engine.SDcardGetDirEntries(Path);

            var sdCardEntryWrapperList = new List<ISdCardEntryWrapper>();
            // Entries are wrapped one to one in the engine's order, and an empty directory gives
            // an empty list.
            foreach (var de in directoryEntriesList)
            {
                ISdCardEntryWrapper entry = new SdCardEntryWrapper(de);
                sdCardEntryWrapperList.Add(entry);
            }

            return sdCardEntryWrapperList;

        }

        public bool GetLanguageList(int langVersion, ref ArrayList langIds)
        {
            return Engine.GetLanguageList(langVersion, ref langIds);
        }

        public void Dispose()
        {
            // This disposes the engine held by the shared manager, not just this wrapper.
            if (IsEngineAvailable)
                Engine.Dispose();
        }

        public Bitmap GetVideoBitmap(VideoBuffer videoBuffer)
        {
            return Engine.GetVideoBitmap(videoBuffer);
        }
        public Bitmap GetGUIBitmap(VideoBuffer videoBuffer)
        {
            return Engine.GetGUIBitmap(videoBuffer);
        }
        public string GetFirmwareVersioninfo()
        {
            // Null means no engine is present. Otherwise the revision comes from a fresh
            // device-info read, not from the info cached in RomDeviceInfoWrapper.
            if( Engine is null) return null;
            var vInfo = ReadDeviceInfo().FirmwareRev;
            return vInfo.ToString();
        }
    }

    public class RomDeviceInfoWrapper : IRomDeviceInfoWrapper
    {
        private readonly EngineManager _engineManager;
        private Rom_DeviceInfo _deviceInfo;
        /// <summary>
        /// Starts as true and then keeps the last value decided by RomulusCameraFamily.
        /// </summary>
        private bool _romulusCameraFamily = true;

        public RomDeviceInfoWrapper(EngineManager engineMgr)
        {
            _engineManager = engineMgr;
        }

        public Rom_DeviceInfo DeviceInfo
        {
            get => _deviceInfo;
            set => _deviceInfo = value;
        }

        public string DeviceName
        {
            get
            {
                if (_deviceInfo != null)
                    return _deviceInfo.DeviceName;
                return string.Empty;
            }
        }

        public string SerialNo
        {
            get
            {
                if (_deviceInfo != null)
                    return _deviceInfo.SerialNo;
                return string.Empty;
            }
        }

        public bool RomulusCameraFamily
        {
            get
            {
                // Firmware 1.0 sets true and 1.1 sets false. Any other version, or missing device
                // info or engine, leaves the previous value. For example, a 2.x device read after
                // a 1.1 device still reports false.
                if (_deviceInfo != null && _engineManager.Engine != null)
                {
                    if (_deviceInfo.FirmwareRev.Major == 1 && _deviceInfo.FirmwareRev.Mid == 0)
                    {
                        _romulusCameraFamily = true;
                    }
                    else
                    {
                        if (_deviceInfo.FirmwareRev.Major == 1 && _deviceInfo.FirmwareRev.Mid == 1)
                            _romulusCameraFamily = false;
                    }
                }

                return _romulusCameraFamily;
            }
        }

        /// <summary>
        /// FirmwareRev and Flags read the stored info directly, so DeviceInfo must already be set,
        /// either by the manager's Active handler or by a caller.
        /// </summary>
        public VersionInfo FirmwareRev => _deviceInfo.FirmwareRev;

        public uint Flags => _deviceInfo.Flags;

        public void Dispose()
        {
            // Only clears the stored info; the manager and its engine are left untouched.
            _deviceInfo = null;
        }
    }

    public class RomulusEngineManagerWrapper : IRomulusEngineManagerWrapper
    {
        private readonly EngineManager _engineMananger;
        private readonly IRomDeviceInfoWrapper _deviceInformationWrapper;
        private readonly IRomulusEngineWrapper _romDeviceEngineWrapper;

        public RomulusEngineManagerWrapper()
        {
            _engineMananger = new EngineManager();
            _deviceInformationWrapper = new RomDeviceInfoWrapper(_engineMananger);
            _engineMananger.ConnectionChanged += EngineMananger_ConnectionChanged;
            _romDeviceEngineWrapper = new RomulusEngineWrapper(_engineMananger);
        }

        private void EngineMananger_ConnectionChanged(object sender, System.EventArgs e)
        {
            // In any other state the previous device info stays in place.
            if (_engineMananger.State == EngineState.Active)
            {
                _deviceInformationWrapper.DeviceInfo = _engineMananger.GetDeviceInfo();
            }
        }

        public IRomDeviceInfoWrapper DeviceInformation => _deviceInformationWrapper;

        public EngineState State => _engineMananger.State;

        public IRomulusEngineWrapper RomDeviceEngineWrapper => _romDeviceEngineWrapper;

        public string UpdateLocationFile => "Ti125FW.net";

        public void Dispose()
        {
            // Unsubscribing first means a late connection event cannot write into the info wrapper
            // while it is being disposed.
            _engineMananger.ConnectionChanged -= EngineMananger_ConnectionChanged;
            _deviceInformationWrapper.Dispose();
            _romDeviceEngineWrapper.Dispose();
        }

        public void UpdateFirmware(string appFile, string spiFile, string radioFile, byte[][] languageFiles, VersionInfo availableFirmwareVersion, VersionInfo cameraFirmwareVersion)
        {
            try
            {
                // The form gets the engine held at the moment of this call, and ShowDialog blocks
                // until the form is closed.
                var _firmwareUpdateForm = new FirmwareUpdateForm
                {
                    Engine = _romDeviceEngineWrapper.Engine,
                    AppFile = appFile,
                    SpiFile = spiFile,
                    RadioFile = radioFile,
                    LanguageFiles = languageFiles,
                    AvailableFirmwareVersion = availableFirmwareVersion,
                    CameraFirmwareVersion = cameraFirmwareVersion,
                };
                _firmwareUpdateForm.ShowDialog();
            }
            catch (System.Exception ex)
            {
                // Exceptions from building or showing the form are logged and not rethrown, so the
                // caller receives no failure signal.
                ZenmeRexLogger.Logger.LogException("UpdateFirmware", ex);
            }
        }
    }

    public class SdCardEntryWrapper : ISdCardEntryWrapper
    {
        private readonly SDcardDirEntry _sdCardEntry;

        public SdCardEntryWrapper(SDcardDirEntry sdCardEntry)
        {
            _sdCardEntry = sdCardEntry;
        }

        public uint Attributes => _sdCardEntry.Attributes;

        public string FileName => _sdCardEntry.FileName;

        public System.DateTime Modified => _sdCardEntry.Modified;
    }
}
