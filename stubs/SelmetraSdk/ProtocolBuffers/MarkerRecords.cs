// Stand-in for the maker's thermal-image SDK (not served): the protocol-buffer records of markers,
// palettes, image and visible-light metadata that a streamed image is saved with. Plain data holders.
using System.Collections.Generic;

namespace Selmetra.Thermography.IRAccess.ProtocolBuffers
{
    public enum PaletteSchemes
    {
        COLORED_IRON = 0,
        BLACK_FIRE,
        BLACK_GREEN,
        BLACK_HOT,
        WHITE_GREEN,
        WHITE_HOT,
        ULTRA_CONTRAST,
        RAINBOW,
        RAINBOW_HC,
        USER_DEFINED_PALETTE_1,
        USER_DEFINED_PALETTE_2,
        Arctic_50,
        PAL_SCHEME_GRAYSCALE,
        PAL_SCHEME_GRAYSCALE_INVERTED,
        PAL_SCHEME_BLUERED,
        PAL_SCHEME_HIGH_CONTRAST,
        PAL_SCHEME_HOT_METAL,
        PAL_SCHEME_PV,
        PAL_SCHEME_SHADES,
        PAL_SCHEME_SHADES_INVERTED,
        PAL_SCHEME_BLUERED_X,
        PAL_SCHEME_PV_X,
        PAL_SCHEME_RAINBOW_X,
        PAL_SCHEME_Vvario_X,
        PAL_SCHEME_Stuf10_X,
        PAL_SCHEME_Dutyflex_X,
        PAL_SCHEME_Fire_X,
        PAL_SCHEME_Menthol_X,
        PAL_SCHEME_Sepia_X,
        PAL_SCHEME_Sw_Vario_X,
        PAL_SCHEME_PV_2,
        PAL_SCHEME_VVARIO
    }

    public enum ENCODING_ENDIANNESS
    {
        DATA_IS_LITTLE_ENDIAN = 0
    }

    public enum THUMBNAIL_DATA_FORMAT
    {
        UNDEFINED_FORMAT = 0
    }

    public enum IR_DATA_FORMAT
    {
        IR_DATA_UINT16 = 0
    }

    public enum PaletteScaleMode
    {
        MANUAL_SCALE = 0
    }

    public enum PaletteSaturationColorChoice
    {
        NO_ROLLOVER = 0,
        ROLLOVER
    }

    public enum PaletteModeType
    {
        UI_STD_CONTRAST = 0
    }

    public enum TEMP_ALARM_MODE
    {
        INSIDE_ALARM_DISABLED = 0
    }

    public enum VL_DATA_FORMAT
    {
        JPEG = 0
    }

    public enum DATA_ORIENT
    {
        ORIENTATION_NORMAL = 0
    }

    public partial class PointStructure
    {
        public int X { get; set; }
        public int Y { get; set; }
    }

    public partial class MARKER_COMMON_CHARACTERISTICS
    {
        public string uniqueIDString { get; set; }
        public bool useImageEBT { get; set; }
        public bool markerEnabledFlag { get; set; }
        public string markerName { get; set; }
        public string presentationSettingsXML { get; set; }
    }

    public partial class USER_DEFINED_MARKER_POINT
    {
        public PointStructure markerPixelIndex { get; set; }
        public MARKER_COMMON_CHARACTERISTICS characteristics { get; set; }
    }

    public partial class USER_DEFINED_MARKER_RECTANGLE
    {
        public PointStructure markerPixelIndexUL { get; set; }
        public PointStructure markerPixelIndexLR { get; set; }
        public MARKER_COMMON_CHARACTERISTICS characteristics { get; set; }
    }

    public partial class USER_DEFINED_MARKER_POINT_ELLIPSE
    {
        public PointStructure markerPixelIndexUL { get; set; }
        public PointStructure markerPixelIndexLR { get; set; }
        public MARKER_COMMON_CHARACTERISTICS characteristics { get; set; }
    }

    public partial class USER_DEFINED_MARKER_POINT_LINE
    {
        public PointStructure markerPixelIndexStart { get; set; }
        public PointStructure markerPixelIndexFinish { get; set; }
        public MARKER_COMMON_CHARACTERISTICS characteristics { get; set; }
    }

    public partial class USER_DEFINED_MARKER_POINT_POLYGON
    {
        public List<PointStructure> markerPixelXIndices { get; } = new List<PointStructure>();
        public MARKER_COMMON_CHARACTERISTICS characteristics { get; set; }
    }

    /// <summary>One marker; only the field of its kind is set.</summary>
    public partial class USER_DEFINED_MARKER_WRAPPER
    {
        public USER_DEFINED_MARKER_POINT markerPoint { get; set; }
        public USER_DEFINED_MARKER_RECTANGLE markerRectangle { get; set; }
        public USER_DEFINED_MARKER_POINT_ELLIPSE markerEllipse { get; set; }
        public USER_DEFINED_MARKER_POINT_LINE markerLine { get; set; }
        public USER_DEFINED_MARKER_POINT_POLYGON markerPolygon { get; set; }
    }

    public partial class USER_DEFINED_MARKER_COLLECTION
    {
        public USER_DEFINED_MARKER_WRAPPER hotPoint { get; set; }
        public USER_DEFINED_MARKER_WRAPPER coldPoint { get; set; }
        public USER_DEFINED_MARKER_WRAPPER centerPoint { get; set; }
        public USER_DEFINED_MARKER_WRAPPER centerBox { get; set; }
        public List<USER_DEFINED_MARKER_WRAPPER> userDefinedMarkers { get; } = new List<USER_DEFINED_MARKER_WRAPPER>();
    }

    public partial class VL_IMAGE_METADATA_VGPB
    {
        public int vlDataWidth { get; set; }
        public int vlDataHeight { get; set; }
        public VL_DATA_FORMAT vlDataFormat { get; set; }
        public DATA_ORIENT vlOrientation { get; set; }
        public int fovImageWidth { get; set; }
        public int fovImageHeight { get; set; }
        public int fovDataRequired { get; set; }
        public VL_DATA_FORMAT fovDataFormat { get; set; }
        public int pipModeAreaWidth { get; set; }
        public int pipModeAreaHeight { get; set; }
        public int pipModeFOVWindowX { get; set; }
        public int pipModeFOVWindowY { get; set; }
        public int pipModeFOVWindowWidth { get; set; }
        public int pipModeFOVWindowHeight { get; set; }
        public int fsModeFOVWindowX { get; set; }
        public int fsModeFOVWindowY { get; set; }
        public int fsModeFOVWindowWidth { get; set; }
        public int fsModeFOVWindowHeight { get; set; }
    }

    public partial class THERMAL_IMAGE_DATE_TIME
    {
        public int year4Digits { get; set; }
        public int month { get; set; }
        public int day { get; set; }
        public int millisecondsSinceStartOfTheDay { get; set; }
    }

    public partial class VERSION_DATA_VGPB
    {
        public int versionMajor { get; set; }
        public int versionMid { get; set; }
        public int versionMin { get; set; }
    }

    public partial class THERMAL_IMAGE_BASIC_PRESENTATION_FLAGS_VGPB
    {
        public TEMP_UNIT presentationTempUnits { get; set; }
        public bool showRadiometricAnnotations { get; set; }
        public int irAlphaLevel { get; set; }
        public int pipMode { get; set; }
    }

    public partial class IR_PALETTE_DATA_VGPB
    {
        public int paletteSize { get; set; }
        public PaletteScaleMode paletteScaleMode { get; set; }
        public PaletteSaturationColorChoice paletteSaturationColorsChoice { get; set; }
        public PaletteModeType ultraContrastMode { get; set; }
        public float paletteRangeMinTempC { get; set; }
        public float paletteRangeMaxTempC { get; set; }
        public PaletteSchemes paletteScheme { get; set; }
        public TEMP_ALARM_MODE tempAlarmMode { get; set; }
        public float tempAlarmRangeMinTempC { get; set; }
        public float tempAlarmRangeMaxTempC { get; set; }
    }

    public partial class HUMIDITY_ADJUSTMENT
    {
        public double humidityAdjustment { get; set; }
    }

    public partial class AIR_TEMPERATURE_ADJUSTMENT
    {
        public float airTemperatureAdjustment { get; set; }
    }

    /// <summary>What a recording is saved with.</summary>
    public partial class ATTACHMENT_DATA_VGPB
    {
        public THERMAL_IMAGER_INFO_DATA_GPB cameraInfo { get; set; }
        public THERMAL_IMAGE_INFO_DATA_VGPB imageInfo { get; set; }
        public CALIBRATION_DATA_VGPB calibrationData { get; set; }
        public VL_IMAGE_METADATA_VGPB vlImageMetadata { get; set; }
        public USER_DEFINED_MARKER_COLLECTION markers { get; set; }
    }

    public partial class THERMAL_IMAGER_INFO_DATA_GPB
    {
        public string companyName32Chars { get; set; }
        public string irEngineSerialNumber32Chars { get; set; }
        public string cameraSerialNumber32Chars { get; set; }
        public string modelName32Chars { get; set; }
        public IR_CAMERA_FAMILY cameraFamily { get; set; }
        public int cameraModelNumber { get; set; }
        public int cameraCapabilityFlags { get; set; }
        public int endUserPresentationWidth { get; set; }
        public int endUserPresentationHeight { get; set; }
        public ENCODING_ENDIANNESS thermalImagerEndianness { get; set; }
        public int thermalImagerThumbnailWidth { get; set; }
        public int thermalImagerThumbnailHeight { get; set; }
        public THUMBNAIL_DATA_FORMAT thermalImagerThumbnailFormat { get; set; }
        public int irSensorWidth { get; set; }
        public int irSensorHeight { get; set; }
        public int minimumCenterBoxWidth { get; set; }
        public int minimumCenterBoxHeight { get; set; }
        public int maximumCenterBoxWidth { get; set; }
        public int maximumCenterBoxHeight { get; set; }
        public int centerPointPixelIndex { get; set; }
        public int numCenterPointPixels { get; set; }
        public VERSION_DATA_VGPB softwareVersion { get; set; }
        public int vlSensorWidth { get; set; }
        public int vlSensorHeight { get; set; }
    }

    public partial class THERMAL_IMAGE_INFO_DATA_VGPB
    {
        public int frameIndex { get; set; }
        public int calRangeIndex { get; set; }
        public THERMAL_IMAGE_DATE_TIME imageDateTime { get; set; }
        public int irDataWidth { get; set; }
        public int irDataHeight { get; set; }
        public int numHeaderRows { get; set; }
        public int numFooterRows { get; set; }
        public IR_DATA_FORMAT irDataFormat { get; set; }
        public THERMAL_IMAGE_BASIC_PRESENTATION_FLAGS_VGPB basicPresentationFlags { get; set; }
        public IR_PALETTE_DATA_VGPB irPaletteSetup { get; set; }
        public DISTANCE_READING distanceReading { get; set; }
        public HUMIDITY_ADJUSTMENT humidityAdjustment { get; set; }
        public AIR_TEMPERATURE_ADJUSTMENT airTemperatureAdjustment { get; set; }
    }
}
