// Stand-in for the maker's thermal-image SDK (not served): infrared images, movies and frames as
// the image models hold them. They carry the values they were given; nothing is decoded.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Selmetra.Thermography.IRAccess
{
    /// <summary>An object the SDK loaded from a file (image or movie).</summary>
    public partial interface IRLoadable : IDisposable
    {
        /// <summary>The file the image or movie was loaded from.</summary>
        IRFile_Base File { get; }
    }

    public partial interface IRImageInfo
    {
        string Severity { get; set; }
        Size ModelIRSensorSize { get; }
    }

    /// <summary>The parts images and movies share.</summary>
    public partial interface IRImageCommonAttributes
    {
        int BlendingLevel { get; set; }
        bool PIPMode { get; set; }
        bool HasEmbeddedControlImage { get; }
        IRCameraInfo CameraInfo { get; }
        EmissivityBGTempTransmission EBT { get; }
        ISensorFOV IRSensorFOV { get; }
        IRImageInfo ImageInfo { get; }
        MarkersCollection Markers { get; }
        ISelmetraWirelessMeterData MeterData { get; }
        IRPalette Palette { get; }
    }

    public enum IR_LENS_TYPE
    {
        UNKNOWN = 0,
        IR_LENS_TYPE_SELMETRA_Wide2X_German,
        IR_LENS_TYPE_NONE,
        IR_LENS_TYPE_IR_MACROLENS,
        IR_LENS_TYPE_24MM_OPTO,
        IR_LENS_TYPE_36MM_OPTO,
        IR_LENS_TYPE_GENERIC
    }

    public partial class IRCameraInfo_StandIn
    {
        public IR_CAMERA_FAMILY IRCameraFamily { get; set; }
        public IR_LENS_TYPE IRLensType { get; set; }
        public string IRLensDescription { get; set; } = string.Empty;
        public string ModelName { get; set; } = string.Empty;
        public string DSPSoftwareVersion { get; set; }
        public string OCASoftwareVersion { get; set; }
    }

    public partial class IRSensorFieldOfView : ISensorFOV
    {
        public Rectangle SensorLocation { get; set; }
    }

    public enum BITMAP_OBJECT_TYPE
    {
        IR_BITMAP_OBJECT_IR = 0,
        BITMAP_OBJECT_TYPE_PALETTE,
        BOT_GDI_BITMAP,
        BOT_GDIPLUS_BITMAP,
        BOT_FIXED_GDIPLUS_BITMAP
    }

    /// <summary>What images and movies share: attributes, markers and the picture they were given.</summary>
    public abstract partial class IRImageBase_StandIn : IRLoadable, IRImageCommonAttributes, IRImageInfo, MarkersCollection
    {
        public IRFile_Base File { get; set; }
        public bool PIPMode { get; set; }
        public bool IsPIPModeSupported { get; set; }
        public bool HasEmbeddedControlImage { get; set; }
        public IRCameraInfo CameraInfo { get; set; } = new IRCameraInfo_StandIn();
        public EmissivityBGTempTransmission EBT { get; set; }
        public ISensorFOV IRSensorFOV { get; set; } = new IRSensorFieldOfView();
        public IRImageInfo ImageInfo => this;
        public MarkersCollection Markers => this;
        public ISelmetraWirelessMeterData MeterData { get; set; }
        public string Severity { get; set; }
        public Size ModelIRSensorSize { get; set; }
        public Size IRBitmapSize { get; set; }

        /// <summary>The infrared picture; the bitmaps below are drawn from it.</summary>
        public Bitmap IRBitmap { get; set; }

        public object GetIRBitmap(BITMAP_OBJECT_TYPE type, int width, int height)
        {
            return Scale(width, height);
        }

        public Bitmap GetFusedBitmap(int width, int height, int blendingLevel, bool pipMode, int frameIndex, string annotation,
            PixelFormat pixelFormat, InterpolationMode irInterpolation, InterpolationMode visibleInterpolation, float angle)
        {
            return Scale(width, height);
        }

        private Bitmap Scale(int width, int height)
        {
            var bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height));
            if (IRBitmap != null)
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.DrawImage(IRBitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                }
            }
            return bitmap;
        }

        public void Dispose()
        {
            IRBitmap?.Dispose();
            IRBitmap = null;
        }
    }

    /// <summary>A still infrared image.</summary>
    public partial class IRImg_StandIn : IRImageBase_StandIn
    {
    }

    public partial class IRDataFrame
    {
        public int FrameIndex { get; set; }
        public DateTime FrameReceivedTime { get; set; } = DateTime.Now;
        /// <summary>The pixel grid, [row, column].</summary>
        public int[,] PixelData { get; set; }
    }

    public partial class VisibleDataFrame
    {
        public int[,] PixelData { get; set; }
        public Bitmap Bitmap { get; set; }

        public Bitmap GetBitmap()
        {
            return Bitmap;
        }
    }

    public partial class IRImageRenderingInfo
    {
        public int BlendingLevel { get; set; }
    }

    public enum FusionAdjustmentDirection
    {
        FusionAdjustmentDirection_Autocenter = 0,
        FusionAdjustmentDirection_LEFT,
        FusionAdjustmentDirection_RIGHT,
        FusionAdjustmentDirection_TOP,
        FusionAdjustmentDirection_BOTTOM,
        Up = FusionAdjustmentDirection_TOP,
        Down = FusionAdjustmentDirection_BOTTOM,
        Left = FusionAdjustmentDirection_LEFT,
        Right = FusionAdjustmentDirection_RIGHT,
        Upwards = FusionAdjustmentDirection_TOP,
        Downwards = FusionAdjustmentDirection_BOTTOM
    }
}
