// Stand-in for the maker's pocket thermal imager plug-in (a device, not served): the engine works
// on the imager's media device (its storage a local folder); the manager hands out the engine it
// was given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MediaDevices;
using Selmetra.Thermography.IRAccess.Utilities;

namespace Selmetra.Thermography.SmartView.PTIToolPlugin
{
    public partial class PTIToolEngine
    {
        public PTIToolEngine(MediaDevice mediaDevice, string deviceSerialNumber, string deviceFWVersion)
        {
            PTITool_MediaDevice = mediaDevice;
            DeviceSerialNumber = deviceSerialNumber;
            DeviceFWVersion = deviceFWVersion;
        }

        public MediaDevice PTITool_MediaDevice { get; }

        public string DeviceSerialNumber { get; }

        public string DeviceFWVersion { get; }

        /// <summary>The names of all files on the imager.</summary>
        public List<string> RemoteCommand_GetFileHierarchy()
        {
            return MediaDevicesUtilities.FindAllFiles(PTITool_MediaDevice.GetRootDirectory()).Select(f => f.Name).ToList();
        }

        public bool RemoteCommand_DELETE_FILE(string filename)
        {
            var file = MediaDevicesUtilities.FindAllFiles(PTITool_MediaDevice.GetRootDirectory()).FirstOrDefault(f => f.Name == filename);
            file?.Delete();
            return file != null;
        }
    }

    public partial class EngineManager
    {
        private bool _refreshing;

        /// <summary>The engine of the connected imager, null when none is.</summary>
        public PTIToolEngine Engine { get; set; }

        public bool ProcessAvailableCameraTimerEvents { get; set; } = true;

        /// <summary>Serial number to firmware version of the imagers available (the connected one).</summary>
        public Dictionary<string, string> RefreshAvailableCamerasCollection()
        {
            var cameras = new Dictionary<string, string>();
            if (Engine != null)
            {
                cameras[Engine.DeviceSerialNumber] = Engine.DeviceFWVersion;
            }
            return cameras;
        }

        public void StartRefreshingAvailableCamerasList()
        {
            _refreshing = true;
        }

        public void StopRefreshingAvailableCamerasList()
        {
            _refreshing = false;
        }

        public void StopThreads()
        {
            _refreshing = false;
        }
    }

    public partial class PTIToolPlugin : IDisposable
    {
        public bool WiFiRadioIsActive { get; set; }

        public void Dispose()
        {
            WiFiRadioIsActive = false;
        }
    }

    /// <summary>The firmware update dialog; this stand-in shows the package it would send and sends nothing.</summary>
    public partial class FirmwareUpdateForm : Form
    {
        public EngineManager Manager { get; set; }

        public string ZipFile { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = "Firmware package: " + ZipFile });
        }
    }
}
