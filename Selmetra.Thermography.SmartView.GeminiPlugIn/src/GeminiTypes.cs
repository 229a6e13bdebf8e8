using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using BriviFen.Models.Default;
using Selmetra.Thermography.IRAccess.Language;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    public enum CameraCommChannel { USB, WIFI_AP, WIFI_INFRASTRUCTURE, CHANNEL_BT }

    public enum EngineState { NOT_CONNECTED, CONNECTED, ENGINE_CONNECTED_WINUSB, EngineNotStarted, InLocalMode, canceled }

    /// <summary>Kinds of live-view frames sent by the camera.</summary>
    public enum FrameType : byte { FT_SELFCAM = 0, FT_OVERLAY_BITMAP = 1, FT_OVERLAY_IMAGE = 2 }

    /// <summary>Camera identity as the camera reports it (camera/caminfo).</summary>
    [DataContract]
    public class JsonCameraInfo_Rev3
    {
        [DataMember] public string camera_serial_number;
        [DataMember] public int camera_hardware_config;
        [DataMember] public int camera_frame_rate;
        [DataMember] public string engine_serial_number;
    }

    /// <summary>The camera-info reply of an Aurora engine.</summary>
    [DataContract]
    public class JsonCameraInfoRequest_Aurora_Rev3
    {
        [DataMember] public string camera_serial_number;
        [DataMember] public int camera_hardware_config;
        [DataMember] public int camera_frame_rate;
        [DataMember] public string aurora_serial_number;

        public JsonCameraInfo_Rev3 ToJsonCameraInfo_Rev3()
        {
            return new JsonCameraInfo_Rev3 { camera_serial_number = camera_serial_number, camera_hardware_config = camera_hardware_config, camera_frame_rate = camera_frame_rate, engine_serial_number = aurora_serial_number };
        }
    }

    /// <summary>The camera-info reply of a Gemini or Cinder camera.</summary>
    [DataContract]
    public class JsonCameraInfoRequest_Gemini_Rev3
    {
        [DataMember] public string camera_serial_number;
        [DataMember] public int camera_hardware_config;
        [DataMember] public int camera_frame_rate;
        [DataMember] public string gemini_serial_number;

        public JsonCameraInfo_Rev3 ToJsonCameraInfo_Rev3()
        {
            return new JsonCameraInfo_Rev3 { camera_serial_number = camera_serial_number, camera_hardware_config = camera_hardware_config, camera_frame_rate = camera_frame_rate, engine_serial_number = gemini_serial_number };
        }
    }

    /// <summary>The engine-info reply of an engine.</summary>
    [DataContract]
    public class JsonEngineInfoResponse
    {
        [DataMember] public uint engine_hardware_configuration_number;
        [DataMember] public string engine_serial_number;
        [DataMember] public uint camera_frame_rate;
    }

    /// <summary>Live-view subscription request: state ON/OFF and where to send the frames.</summary>
    [DataContract]
    public class JsonLiveViewSubscription
    {
        public JsonLiveViewSubscription(string state, string ipAddress, string port, string frameType)
        {
            this.state = state;
            this.ip_address = ipAddress;
            this.port = port;
            this.frame_type = frameType;
        }

        [DataMember] public string state;
        [DataMember] public string ip_address;
        [DataMember] public string port;
        [DataMember] public string frame_type;
    }

    /// <summary>Camera information of a Gemini camera.</summary>
    public class CameraInfo_Gemini
    {
        public CameraInfo_Gemini(JsonCameraInfo_Rev3 info)
        {
            Info = info;
        }

        public JsonCameraInfo_Rev3 Info { get; private set; }
    }

    /// <summary>Engine information of a Mir engine and the flash model of its hardware configuration.</summary>
    public class CameraInfo_Mir
    {
        public CameraInfo_Mir(JsonEngineInfoResponse info, string hwConfigFlash)
        {
            EngineHardwareConfigurationNumber = info.engine_hardware_configuration_number;
            HardwareConfigurationFlash = hwConfigFlash;
            EngineFrameRate = info.camera_frame_rate;
        }

        public uint EngineHardwareConfigurationNumber { get; private set; }
        public uint EngineFrameRate { get; private set; }
        public string HardwareConfigurationFlash { get; private set; }
    }

    public delegate void ImageReceivedEventHandler(object sender, int frameIndex, int imageType, Bitmap image);

    /// <summary>A receiver of the camera's live view.</summary>
    public interface ILiveViewListener
    {
        event ImageReceivedEventHandler ImageReceived;
        bool InRemoteMode { get; set; }
        void StartListening(GeminiCamera engine);
        void StopThread();
    }

    /// <summary>
    /// One live-view frame being received in pieces: [0] is the start datagram, 1..ExpectedFrameCount
    /// the data pieces in order. The frame is complete when every piece is there and the SHA1 of the
    /// joined data starts with the received hash.
    /// </summary>
    public class Frame
    {
        public int FrameNumber { get; set; }
        public int FrameType { get; set; }
        public int ExpectedFrameCount { get; set; }
        public bool FrameIsCompleteAndValid { get; set; }
        public string ReceivedSha1 { get; set; }
        public Dictionary<int, byte[]> ReconstructFrameBuffer { get; } = new Dictionary<int, byte[]>();

        public byte[] checkDataIntegrityAndSaveFrame(int frameNumber)
        {
            if (frameNumber != FrameNumber)
            {
                return null;
            }
            MemoryStream data = new MemoryStream();
            for (int i = 1; i <= ExpectedFrameCount; i++)
            {
                byte[] piece;
                if (!ReconstructFrameBuffer.TryGetValue(i, out piece))
                {
                    return null;
                }
                data.Write(piece, 0, piece.Length);
            }
            byte[] frame = data.ToArray();
            using (SHA1 sha1 = SHA1.Create())
            {
                string hash = BitConverter.ToString(sha1.ComputeHash(frame)).Replace("-", "");
                FrameIsCompleteAndValid = ReceivedSha1 != null && hash.StartsWith(ReceivedSha1, StringComparison.OrdinalIgnoreCase);
            }
            return FrameIsCompleteAndValid ? frame : null;
        }
    }

    /// <summary>Live view over HTTP: asks the camera for its streaming image (and, in remote mode,
    /// its GUI overlay) until stopped.</summary>
    public class LiveViewListener_HTTP : ILiveViewListener
    {
        private volatile bool _stop;

        public event ImageReceivedEventHandler ImageReceived;

        public bool InRemoteMode { get; set; }

        public int PollIntervalMs { get; set; } = 100;

        public void StartListening(GeminiCamera engine)
        {
            _stop = false;
            int frameNumber = 0;
            while (!_stop)
            {
                try
                {
                    Raise(frameNumber, FrameType.FT_SELFCAM, engine.GetGUIStreamingImage(GeminiCamera.CameraStreamingDataType.blended));
                    if (InRemoteMode)
                    {
                        Raise(frameNumber, FrameType.FT_OVERLAY_BITMAP, engine.GetGUIOverlay(GeminiCamera.GUIOverlayType.GUI));
                    }
                    frameNumber++;
                }
                catch (Exception)
                {
                }
                Thread.Sleep(PollIntervalMs);
            }
        }

        private void Raise(int frameNumber, FrameType type, Bitmap image)
        {
            ImageReceivedEventHandler handler = ImageReceived;
            if (image != null && handler != null)
            {
                handler(this, frameNumber, (int)type, image);
            }
        }

        public void StopThread()
        {
            _stop = true;
        }
    }

    public class UpdateEventArgs : EventArgs
    {
        public UpdateEventArgs(bool updateInProgress)
        {
            this.updateInProgress = updateInProgress;
        }

        public readonly bool updateInProgress;
    }

    public class UpdateCompleteEventArgs : EventArgs
    {
        public UpdateCompleteEventArgs(bool success)
        {
            Success = success;
        }

        public bool Success { get; private set; }
    }

    /// <summary>Receives the progress (0..100) of a firmware update.</summary>
    public interface ProgressIndication
    {
        int ProgressPercent { get; set; }
    }

    /// <summary>Keeps the progress of an upload to the camera.</summary>
    public class FirmwareUploader : ProgressIndication
    {
        public int ProgressPercent { get; set; }
    }

    /// <summary>
    /// Shows the camera's and the available firmware version and, on Update, installs the firmware
    /// package on the camera with a progress bar.
    /// </summary>
    public class FirmwareUpdateForm : Form, ProgressIndication
    {
        private readonly Label _versions = new Label { Dock = DockStyle.Top, Height = 40 };
        private readonly ProgressBar _progress = new ProgressBar { Dock = DockStyle.Top };
        private readonly Button _update = new Button { Dock = DockStyle.Bottom };
        private int _percent;

        public FirmwareUpdateForm()
        {
            Text = LanguageLookup.GetString("UPDATE_FIRMWARE");
            Width = 420;
            Height = 160;
            _update.Text = LanguageLookup.GetString("UPDATE_FIRMWARE");
            Controls.Add(_update);
            Controls.Add(_progress);
            Controls.Add(_versions);
            _update.Click += (s, e) => StartUpdate();
            Shown += (s, e) => _versions.Text = string.Format("{0}: {1}\n{2}: {3}", LanguageLookup.GetString("CAMERA"), Numbers(CameraFirmwareVersion), LanguageLookup.GetString("UPDATE_FIRMWARE"), Numbers(AvailableFirmwareVersion));
        }

        public GeminiCamera Engine { get; set; }
        public EngineManager Manager { get; set; }
        public MemoryStream ZipFilestream { get; set; }
        public VersionInfo AvailableFirmwareVersion { get; set; }
        public VersionInfo CameraFirmwareVersion { get; set; }

        /// <summary>A version as its numbers: major.mid.minor.</summary>
        private static string Numbers(VersionInfo version)
        {
            return string.Format("{0}.{1}.{2}", version.Major, version.Mid, version.Minor);
        }

        /// <summary>True once an update has run to its end successfully.</summary>
        public bool UpdateSucceeded { get; private set; }

        public int ProgressPercent
        {
            get { return _percent; }
            set
            {
                _percent = Math.Max(0, Math.Min(100, value));
                OnUi(() => _progress.Value = _percent);
            }
        }

        private void OnUi(Action action)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        public void BringToFrontThreadSafe()
        {
            OnUi(() => { BringToFront(); Activate(); });
        }

        private void StartUpdate()
        {
            _update.Enabled = false;
            new Thread(() =>
            {
                bool ok = false;
                try
                {
                    FirmwareUpdater updater = new FirmwareUpdater(Engine.DeviceType, Engine.GetHWConfigFullString(), ZipFilestream);
                    ok = updater.UpdateCamera_Rev3(Engine, false, this);
                }
                catch (Exception)
                {
                }
                UpdateSucceeded = ok;
                OnUi(() => { _update.Text = LanguageLookup.GetString(ok ? "FINISHED" : "CLOSE"); });
            }) { IsBackground = true }.Start();
        }
    }

    /// <summary>A device found connected to the computer.</summary>
    public class ConnectedDeviceInfo
    {
    }

    /// <summary>Reads a one-dimensional array as rows and columns.</summary>
    public class Convert1Dto2DArray<T>
    {
        private readonly T[] _data;
        private readonly int _columns;

        public Convert1Dto2DArray(T[] data, int columns)
        {
            _data = data;
            _columns = columns;
        }

        public T this[int row, int column]
        {
            get { return _data[row * _columns + column]; }
            set { _data[row * _columns + column] = value; }
        }
    }

    public delegate void SimpleDelegate<T>(T value);

    /// <summary>A firmware revision packed in 16 bits: major in the high byte, minor in the low byte.</summary>
    public class FirmwareRevUInt16
    {
        private readonly ushort _value;

        public FirmwareRevUInt16(ushort value)
        {
            _value = value;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", _value >> 8, _value & 0xFF);
        }
    }

    /// <summary>A firmware revision packed in 32 bits: major, mid and minor in the high, middle and low bytes.</summary>
    public class FirmwareRevUInt32
    {
        private readonly uint _value;

        public FirmwareRevUInt32(uint value)
        {
            _value = value;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", (_value >> 16) & 0xFFFF, (_value >> 8) & 0xFF, _value & 0xFF);
        }
    }

    /// <summary>
    /// Base of the camera engines: the engine controls every camera offers, the session token, and
    /// the parsing of the engine's text replies ("NAME value ..." lines).
    /// </summary>
    public abstract class IrCameraEngine
    {
        public const int SHORT_TIMEOUT = 1000;
        public const int RADIO_TIMEOUT = 30000;
        public const int SD_OPERATION_TIMEOUT = 120000;

        public string CameraCommsToken { get; set; }
        public abstract bool Shutter { get; set; }
        public abstract ushort DspRev { get; }
        public abstract string DspRevString { get; }
        public abstract string FpgaRevString { get; }
        public abstract void Reset();
        public abstract void FineOffsets();
        public abstract bool Ping();

        /// <summary>Ends the session with the camera.</summary>
        public virtual void Close()
        {
            CameraCommsToken = null;
        }

        /// <summary>
        /// The first word after the key on the line that starts with the key (any case); with no
        /// key, the first non-empty line. FormatException when there is none.
        /// </summary>
        public string ParseLineString(string response, string key)
        {
            if (response != null)
            {
                foreach (string raw in response.Split('\n'))
                {
                    string line = raw.Trim();
                    if (key == null)
                    {
                        if (line.Length > 0)
                        {
                            return line;
                        }
                    }
                    else if (line.StartsWith(key, StringComparison.OrdinalIgnoreCase))
                    {
                        string rest = line.Substring(key.Length).Trim();
                        int space = rest.IndexOf(' ');
                        return space < 0 ? rest : rest.Substring(0, space);
                    }
                }
            }
            throw new FormatException("'" + key + "' not found in the camera's reply");
        }

        /// <summary>The value after the key, as hex when it starts with 0x, else decimal.</summary>
        public uint ParseLineUInt32(string response, string key)
        {
            string value = ParseLineString(response, key);
            return value.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? Convert.ToUInt32(value.Substring(2), 16)
                : uint.Parse(value, CultureInfo.InvariantCulture);
        }

        public int ParseLineInt32(string response, string key)
        {
            string value = ParseLineString(response, key);
            return value.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? Convert.ToInt32(value.Substring(2), 16)
                : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public float ParseLineFloat(string response, string key = null)
        {
            return float.Parse(ParseLineString(response, key), CultureInfo.InvariantCulture);
        }

        /// <summary>The bits of a float as the engine takes a float parameter (its hex form).</summary>
        public static uint ConvertFloatParameterToHex(float value)
        {
            return BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
        }
    }
}

namespace Selmetra.Thermography.SmartView.GeminiPlugIn.Properties
{
    /// <summary>
    /// The plug-in's pictures. The image files were not in the repository, so each button face is
    /// drawn: an arrow, a bar or a disc on a rounded tile.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Tile(Color color, Action<Graphics, Brush> draw)
        {
            Bitmap bitmap = new Bitmap(32, 32);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Brush brush = new SolidBrush(color))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                draw(g, brush);
            }
            return bitmap;
        }

        private static Bitmap Arrow(Color color, Point a, Point b, Point c)
        {
            return Tile(color, (g, brush) => g.FillPolygon(brush, new[] { a, b, c }));
        }

        private static readonly Color Gemini = Color.DimGray;
        private static readonly Color Orion = Color.SteelBlue;

        internal static Bitmap UpArrowButton { get { return Arrow(Gemini, new Point(16, 6), new Point(26, 24), new Point(6, 24)); } }
        internal static Bitmap DownArrowButton { get { return Arrow(Gemini, new Point(6, 8), new Point(26, 8), new Point(16, 26)); } }
        internal static Bitmap LeftArrowButton { get { return Arrow(Gemini, new Point(6, 16), new Point(24, 6), new Point(24, 26)); } }
        internal static Bitmap RightArrowButton { get { return Arrow(Gemini, new Point(8, 6), new Point(26, 16), new Point(8, 26)); } }
        internal static Bitmap UpArrowButtonOrion { get { return Arrow(Orion, new Point(16, 6), new Point(26, 24), new Point(6, 24)); } }
        internal static Bitmap DownArrowButtonOrion { get { return Arrow(Orion, new Point(6, 8), new Point(26, 8), new Point(16, 26)); } }
        internal static Bitmap LeftArrowButtonOrion { get { return Arrow(Orion, new Point(6, 16), new Point(24, 6), new Point(24, 26)); } }
        internal static Bitmap RightArrowButtonOrion { get { return Arrow(Orion, new Point(8, 6), new Point(26, 16), new Point(8, 26)); } }
        internal static Bitmap TopMenuButton { get { return Tile(Gemini, (g, b) => { g.FillRectangle(b, 6, 8, 20, 3); g.FillRectangle(b, 6, 15, 20, 3); g.FillRectangle(b, 6, 22, 20, 3); }); } }
        internal static Bitmap TorchButton { get { return Tile(Color.Goldenrod, (g, b) => g.FillEllipse(b, 8, 8, 16, 16)); } }
        internal static Bitmap ZenmeRexButton { get { return Tile(Color.SeaGreen, (g, b) => g.FillEllipse(b, 4, 4, 24, 24)); } }
    }
}
