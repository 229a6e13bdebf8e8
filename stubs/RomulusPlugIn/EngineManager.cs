// Stand-in for the maker's USB camera plug-in (a device, not served): the connected camera is the
// RomDevice set on the manager; setting it raises ConnectionChanged as a (dis)connection would.
using System;
using System.Windows.Forms;
using Raylib.IO.USB.Romulus;

namespace Selmetra.Thermography.SmartView.RomulusPlugIn
{
    public partial class EngineManager
    {
        private RomDevice _engine;

        public event EventHandler ConnectionChanged;

        public RomDevice Engine
        {
            get { return _engine; }
            set
            {
                _engine = value;
                ConnectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public EngineState State => _engine == null ? EngineState.Inactive : EngineState.Active;

        public Rom_DeviceInfo GetDeviceInfo()
        {
            return _engine?.ReadDeviceInfo();
        }
    }

    /// <summary>The firmware update dialog; this stand-in shows the versions and sends nothing.</summary>
    public partial class FirmwareUpdateForm : Form
    {
        public RomDevice Engine { get; set; }
        public string AppFile { get; set; }
        public string SpiFile { get; set; }
        public string RadioFile { get; set; }
        public byte[][] LanguageFiles { get; set; }
        public VersionInfo AvailableFirmwareVersion { get; set; }
        public VersionInfo CameraFirmwareVersion { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = CameraFirmwareVersion + " -> " + AvailableFirmwareVersion });
        }
    }
}
