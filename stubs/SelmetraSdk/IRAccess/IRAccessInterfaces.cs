// Stand-in for the maker's thermal-image SDK (not served): the COM-style interfaces of images,
// movies, markers, palettes and camera info. The IRAccess1 library (016) implements them; the
// *_StandIn classes of this stand-in implement them too, for the objects the stand-in itself
// hands out (loaded images, streaming frames).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace Selmetra.Thermography.IRAccess
{
    public partial interface IRImg : IRLoadable, IRImageCommonAttributes, IRImageInfo, MarkersCollection
    {
        Bitmap GetFusedBitmap(int width, int height, int blendingLevel, bool pipMode, int frameIndex, string annotation, PixelFormat pixelFormat, InterpolationMode irInterpolation, InterpolationMode visibleInterpolation, float angle);
        Bitmap GetFusedBitmap(int width, int height, int blendingLevel, bool pipMode, PixelFormat pixelFormat, InterpolationMode irInterpolation, InterpolationMode visibleInterpolation);
        object GetIRBitmap(BITMAP_OBJECT_TYPE type, int width, int height);
        Size IRBitmapSize { get; }
        bool IsPIPModeSupported { get; }
        Rectangle IRAreaLocationOnIRBitmap { get; }
    }

    public partial interface IRImg5 : IRImg
    {
    }

    public partial interface IRMovie : IRLoadable, IRImageCommonAttributes, IRImageInfo, MarkersCollection, IRMovieObject
    {
        FrameMapEntry[] GetFrameMap();
        IImageFrame[] GetOverlays(int frameIndex, OverlayFrameChoice frameChoice, Rectangle displayRect, TemperatureUnit unit);
        FILE_TYPE GetFileType();
        byte[] GetMovieBlob(ref Size size);
        string GetMovieFileName();
    }

    public partial interface IRMarker
    {
        IConfigDataContainer ConfigData { get; }
        double GetAvgTemp(int frameIndex, TemperatureUnit unit);
        double GetAvgTemp(TemperatureUnit unit);
        double GetBackgroundTemp(TemperatureUnit unit);
        double GetEmissivity();
        double GetMaxTemp(int frameIndex, TemperatureUnit unit);
        double GetMinTemp(int frameIndex, TemperatureUnit unit);
        double GetStdDev(TemperatureUnit unit);
        double GetStdDev(int frameIndex, TemperatureUnit unit);
        string Name { get; set; }
        IR_MARKER_TYPE Type { get; }
        bool Visible { get; set; }
        IRasterizedIRMarkerIterator GetMarkerRaster(int frameIndex);
        Rectangle GetLocationOnIRImageBitmap();
        bool IsOrphan { get; }
        bool IsStandard { get; }
        Rectangle GetSensorLocation(int frameIndex);
        Point[] GetPolygonCoordinates(bool irSensorCoordinates);
    }

    public partial interface IRMarker2 : IRMarker
    {
        double SetBackgroundTemp(double value, TemperatureUnit unit);
        double SetEmissivity(double emissivity);
        bool SetLineCoordinates(bool pixelCoordinates, Point start, Point end);
        bool SetPointRectEllipseCoordinates(bool pixelCoordinates, Rectangle bounds);
        bool SetPolygonCoordinates(bool pixelCoordinates, Point[] points);
    }

    public partial interface IRPalette
    {
        IRPaletteSettings Settings { get; }
        TemperatureRange Range { get; set; }
        Selmetra.Thermography.SmartView.Components.PaletteSaturationType SaturationColorType { get; set; }
        IRColorAlarmSettings ColorAlarmSettings { get; }
        bool EnableColorAlarms(bool enable);
        bool EnableIsotherms(bool enable);
        IRIsothermSettings IsothermSettings { get; }
        Image GetPaletteBarBitmap(BITMAP_OBJECT_TYPE type, bool vertical, Color background, Color foreground, int width, int height);
    }

    public partial interface IRPalette3 : IRPalette
    {
    }

    public partial interface IRCameraInfo
    {
        string DSPSoftwareVersion { get; }
        IR_CAMERA_FAMILY IRCameraFamily { get; }
        string IRLensDescription { get; }
        IR_LENS_TYPE IRLensType { get; }
        string ModelName { get; }
        string OCASoftwareVersion { get; }
        Size VLSensorSize { get; }
        Size IRSensorSize { get; }
    }

    public partial interface IRCameraInfo3 : IRCameraInfo
    {
    }

    public partial interface IRPaletteSettings
    {
        IR_PALETTE PaletteScheme { get; set; }
        bool AutoscaleMode { get; set; }
        void EnableSaturationColors(bool enable);
        void SelectStdSaturationColors();
        void SetSaturationColors(Color belowRange, Color aboveRange);
        IRTempRange TempRange { get; }
        bool UltraContrastMode { get; set; }
    }

    public partial interface IRPaletteSettings2 : IRPaletteSettings
    {
    }

    public partial interface IRIsothermSettings
    {
        Color IsothermColor { get; set; }
        IRTempRange TempRange { get; }
    }

    public partial interface IRColorAlarmSettings
    {
        IRTempRange TempRange { get; }
        ColorAlarmRangeSelection AlarmRange { get; set; }
    }

    public partial interface IRColorAlarmSettings2 : IRColorAlarmSettings
    {
    }

    public partial class IRImg_StandIn : IRImg5
    {
    }

    public partial class IRMarker_StandIn : IRMarker
    {
    }

    public partial class IRMarker2_StandIn : IRMarker2
    {
    }

    public partial class IRPalette_StandIn : IRPalette3
    {
    }

    public partial class IRCameraInfo_StandIn : IRCameraInfo3
    {
    }

    public partial class IRPaletteSettings_StandIn : IRPaletteSettings2
    {
    }

    public partial class IRIsothermSettings_StandIn : IRIsothermSettings
    {
    }

    public partial class IRColorAlarmSettings_StandIn : IRColorAlarmSettings2
    {
    }

    /// <summary>
    /// The protocol-buffer unit forms of the markers' and movies' calls, on the interfaces: they
    /// convert the unit and call the IRAccess form.
    /// </summary>
    public static partial class TemperatureUnitConversion
    {
        public static double GetAvgTemp(this IRMarker marker, int frameIndex, TEMP_UNIT unit) => marker.GetAvgTemp(frameIndex, unit.ToTemperatureUnit());
        public static double GetAvgTemp(this IRMarker marker, TEMP_UNIT unit) => marker.GetAvgTemp(unit.ToTemperatureUnit());
        public static double GetBackgroundTemp(this IRMarker marker, TEMP_UNIT unit) => marker.GetBackgroundTemp(unit.ToTemperatureUnit());
        public static double GetMaxTemp(this IRMarker marker, int frameIndex, TEMP_UNIT unit) => marker.GetMaxTemp(frameIndex, unit.ToTemperatureUnit());
        public static double GetMinTemp(this IRMarker marker, int frameIndex, TEMP_UNIT unit) => marker.GetMinTemp(frameIndex, unit.ToTemperatureUnit());
        public static double GetStdDev(this IRMarker marker, TEMP_UNIT unit) => marker.GetStdDev(unit.ToTemperatureUnit());
        public static double GetStdDev(this IRMarker marker, int frameIndex, TEMP_UNIT unit) => marker.GetStdDev(frameIndex, unit.ToTemperatureUnit());
        public static double SetBackgroundTemp(this IRMarker2 marker, double value, TEMP_UNIT unit) => marker.SetBackgroundTemp(value, unit.ToTemperatureUnit());
        public static IImageFrame[] GetOverlays(this IRMovie movie, int frameIndex, OverlayFrameChoice frameChoice, Rectangle displayRect, TEMP_UNIT unit) => movie.GetOverlays(frameIndex, frameChoice, displayRect, unit.ToTemperatureUnit());

        public static void GetOverlays(this IRMovie movie, int frameIndex, OverlayFrameChoice frameChoice, Rectangle displayRect, ref IImageFrame[] frames, TEMP_UNIT unit)
        {
            frames = movie.GetOverlays(frameIndex, frameChoice, displayRect, unit);
        }
    }
}
