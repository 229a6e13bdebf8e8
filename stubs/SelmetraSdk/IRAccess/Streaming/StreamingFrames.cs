// Stand-in for the maker's streaming camera SDK (not served): streamed frames, the stream modes and
// the camera interfaces the image models take. No camera is reached.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace Selmetra.Thermography.IRAccess.Streaming
{
    public enum StreamMode
    {
        IR_ONLY = 0,
        Fusion,
        IROnly = IR_ONLY,
        STRM_THERMAL_HIGH_SENS = Fusion + 1
    }

    public delegate void IRImageReceivedHandler(object sender, int frameIndex, StreamMode imageType, IRDataFrame frame);

    public delegate void VisibleImageReceivedHandler(object sender, int frameIndex, StreamMode imageType, VisibleDataFrame frame);

    /// <summary>An infrared frame as streamed: header, raw bytes and marker statistics.</summary>
    public partial class IRDataFrame_Streaming : IRDataFrame
    {
        public StreamingHeaderHandler.StreamingHeader IrHeader { get; set; } = new StreamingHeaderHandler.StreamingHeader();
        public byte[] PixelDataInBytes { get; set; }
        public MarkerStatistics MarkerStats { get; set; } = new MarkerStatistics();

        public static IRDataFrame_Streaming Clone(IRDataFrame_Streaming frame)
        {
            if (frame == null)
            {
                return null;
            }
            var copy = (IRDataFrame_Streaming)frame.MemberwiseClone();
            copy.PixelData = (int[,])frame.PixelData?.Clone();
            copy.PixelDataInBytes = (byte[])frame.PixelDataInBytes?.Clone();
            return copy;
        }

        /// <summary>Frees the SDK's frame buffers; managed frames need nothing freed.</summary>
        public static void FreeAllocatedMemory()
        {
        }
    }

    public partial class VisibleDataFrame_Streaming : VisibleDataFrame
    {
        public static VisibleDataFrame_Streaming Clone(VisibleDataFrame_Streaming frame)
        {
            if (frame == null)
            {
                return null;
            }
            var copy = (VisibleDataFrame_Streaming)frame.MemberwiseClone();
            copy.PixelData = (int[,])frame.PixelData?.Clone();
            copy.Bitmap = frame.Bitmap == null ? null : new Bitmap(frame.Bitmap);
            return copy;
        }

        public static void FreeAllocatedMemory()
        {
        }
    }

    /// <summary>A calibration range of a camera.</summary>
    public partial class CameraRangeInfo
    {
        public double MinTempC { get; set; }
        public double MaxTempC { get; set; }
        public int FramesPerSecond { get; set; }

        /// <summary>"min - max unit", e.g. "-20 - 120 °C".</summary>
        public string GetDisplayLabel(TEMP_UNIT unit)
        {
            var temperatureUnit = unit.ToTemperatureUnit();
            string symbol = temperatureUnit == TemperatureUnit.Fahrenheit ? "°F" : temperatureUnit == TemperatureUnit.Kelvin ? "K" : "°C";
            return Math.Round(TemperatureMath.ConvertTemperatureUnits(MinTempC, TemperatureUnit.Celsius, temperatureUnit)) + " - "
                + Math.Round(TemperatureMath.ConvertTemperatureUnits(MaxTempC, TemperatureUnit.Celsius, temperatureUnit)) + " " + symbol;
        }
    }

    public partial class GEVDiscoveryInfo
    {
        public string DeviceIP { get; set; }
        public string ModelName { get; set; } = string.Empty;
    }

    public partial class GEVDevice
    {
        public GEVDiscoveryInfo DiscoveryInfo { get; set; } = new GEVDiscoveryInfo();
    }

    public partial interface Camera_Interface
    {
        EmissivityBGTempTransmission EBT { get; }
        IRImageRenderingInfo ImageRendering { get; }
    }

    public partial class StreamingCamera
    {
        public EmissivityBGTempTransmission EBT { get; set; }
        public IRImageRenderingInfo ImageRendering { get; set; } = new IRImageRenderingInfo();
    }

    /// <summary>A streaming camera: its ranges, mode and window.</summary>
    public partial class StreamingCamera_Interface : Camera_Interface
    {
        public EngineState EngineState { get; set; } = EngineState.CONNECTED;
        public EmissivityBGTempTransmission EBT { get; set; }
        public IRImageRenderingInfo ImageRendering { get; set; } = new IRImageRenderingInfo();
        public GEVCamera CurrentConnectedDevice { get; set; } = new GEVCamera();
        public List<CameraRangeInfo> RangeInfo { get; } = new List<CameraRangeInfo>();
        public CameraRangeInfo CurrentRangeInfo { get; set; }
        public StreamMode CurrentStreamMode { get; set; }
        public Rectangle Subwindow { get; set; }
        public bool IsStreaming { get; private set; }

        public event IRImageReceivedHandler IRImageReceived;

        public event VisibleImageReceivedHandler VisibleImageReceived;

        public void StartStreaming()
        {
            IsStreaming = true;
        }
    }

    /// <summary>A camera with a motorised focus.</summary>
    public partial class StreamingCamera_impl : StreamingCamera_Interface
    {
        /// <summary>Focus distance in millimetres.</summary>
        public int Focus { get; set; }

        public int GetFocus() => Focus;
    }

    public partial class PhantomCamera_Interface : Camera_Interface
    {
        public EngineState EngineState { get; set; } = EngineState.CONNECTED;
        public EmissivityBGTempTransmission EBT { get; set; }
        public IRImageRenderingInfo ImageRendering { get; set; } = new IRImageRenderingInfo();
        public CameraRangeInfo CurrentRangeInfo { get; set; }
    }

    public partial class StreamingHeaderHandler
    {
        /// <summary>The header of a streamed infrared frame. Temperatures in Kelvin as the camera sends them.</summary>
        public partial class StreamingHeader
        {
            public ushort IrWidth { get; set; }
            public ushort IrHeight { get; set; }
            public ushort VisWidth { get; set; }
            public ushort VisHeight { get; set; }
            public float AmbTemp { get; set; }
            public float PathTemp { get; set; }
            public float Emissivity { get; set; }
            public float TauP { get; set; }
            public float ObjDistance { get; set; }
            public float Level { get; set; }
            public float Span { get; set; }
            public int Palette { get; set; }
            public uint ModelNumber { get; set; }
            public string CameraName { get; set; } = string.Empty;
            public string LensSerialNumber { get; set; } = string.Empty;
            public IR_CAMERA_FAMILY CameraFamily { get; set; }
            public THERMAL_IMAGE_DATE_TIME Timestamp { get; set; }
            public CALIBRATION_RANGE_INFO_VGPB CalibrationRangeInfo { get; set; }
        }

        /// <summary>The header as bytes: the fields in order, little endian.</summary>
        public static void HeaderToPersistentForm(StreamingHeader header, out byte[] bytes)
        {
            using (var stream = new System.IO.MemoryStream())
            using (var writer = new System.IO.BinaryWriter(stream))
            {
                writer.Write(header.IrWidth);
                writer.Write(header.IrHeight);
                writer.Write(header.VisWidth);
                writer.Write(header.VisHeight);
                writer.Write(header.AmbTemp);
                writer.Write(header.PathTemp);
                writer.Write(header.Emissivity);
                writer.Write(header.TauP);
                writer.Write(header.ObjDistance);
                writer.Write(header.Level);
                writer.Write(header.Span);
                writer.Write(header.Palette);
                writer.Write(header.ModelNumber);
                writer.Write(header.CameraName ?? string.Empty);
                writer.Write(header.LensSerialNumber ?? string.Empty);
                writer.Write((int)header.CameraFamily);
                writer.Flush();
                bytes = stream.ToArray();
            }
        }
    }

    /// <summary>The picture and markers of the latest streamed frame.</summary>
    public partial class StreamingDataSource_Image
    {
        public IRImg Image { get; set; } = new IRImg_StandIn();
        public MarkersCollection Markers => Image;

        public double SetEmissivity(double emissivity) => Image.EBT?.SetEmissivity(emissivity) ?? emissivity;

        public double SetBackgroundTemp(double value, TEMP_UNIT unit) => Image.EBT?.SetBackgroundTemp(value, unit.ToTemperatureUnit()) ?? value;

        public float SetTransmissionCorrectionCoefficient(float value) => Image.EBT?.SetTransmissionCorrectionCoefficient(value) ?? value;
    }

    /// <summary>Turns streamed frames into images (StreamingDataSource_Image).</summary>
    public partial class ImageEnergySource_Streaming_Realtime : IDisposable
    {
        public StreamingDataSource_Image Current { get; private set; }

        public void Dispose()
        {
            Current = null;
        }
    }
}

namespace Selmetra.Thermography.IRAccess.Streaming
{
    public partial class ImageEnergySource_Streaming_Realtime
    {
        /// <summary>Makes the frame the current image: its size and standard markers read from the frame's statistics.</summary>
        public StreamingDataSource_Image AddFrame(IRDataFrame_Streaming frame)
        {
            var stats = frame.MarkerStats ?? new MarkerStatistics();
            var source = new StreamingDataSource_Image();
            var image = (IRImg_StandIn)source.Image;
            image.IRBitmapSize = new Size(frame.IrHeader.IrWidth, frame.IrHeader.IrHeight);
            image.StandardMarkers[IR_MARKER_TYPE.IR_MARKER_HOTSPOT] = new IRMarker2_StandIn { Type = IR_MARKER_TYPE.IR_MARKER_HOTSPOT, MinTempC = stats.HotpointTempC, MaxTempC = stats.HotpointTempC, AvgTempC = stats.HotpointTempC };
            image.StandardMarkers[IR_MARKER_TYPE.IR_MARKER_COLDSPOT] = new IRMarker2_StandIn { Type = IR_MARKER_TYPE.IR_MARKER_COLDSPOT, MinTempC = stats.ColdpointTempC, MaxTempC = stats.ColdpointTempC, AvgTempC = stats.ColdpointTempC };
            image.StandardMarkers[IR_MARKER_TYPE.IR_MARKER_CENTERSPOT] = new IRMarker2_StandIn { Type = IR_MARKER_TYPE.IR_MARKER_CENTERSPOT, MinTempC = stats.CenterpointTempC, MaxTempC = stats.CenterpointTempC, AvgTempC = stats.CenterpointTempC };
            image.StandardMarkers[IR_MARKER_TYPE.IR_MARKER_CENTERBOX] = new IRMarker2_StandIn { Type = IR_MARKER_TYPE.IR_MARKER_CENTERBOX, MinTempC = stats.CenterBoxMinTempC, MaxTempC = stats.CenterBoxMaxTempC, AvgTempC = stats.CenterBoxAvgTempC, StdDevC = stats.CenterBoxStdDevC };
            Current = source;
            return source;
        }
    }
}
