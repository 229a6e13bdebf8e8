using System.Runtime.InteropServices;

namespace Selmetra.Thermography.IRData
{
    // The fixed-layout records of the IS2 segments, as the segment classes read them in place.
    // Every record starts with its version and its size in bytes.

    /// <summary>A 32-bit field read as whichever type the record defines for it.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal struct IS2_FIELD32
    {
        [FieldOffset(0)] public int Int32;
        [FieldOffset(0)] public uint UInt32;
        [FieldOffset(0)] public ushort UInt16;
        [FieldOffset(0)] public float Float;
    }

    [StructLayout(LayoutKind.Explicit, Size = 8)]
    internal struct IS2_FIELD64
    {
        [FieldOffset(0)] public long Int64;
        [FieldOffset(0)] public ulong UInt64;
    }

    /// <summary>Nemesis image information, version 1.0: 356 bytes.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal unsafe struct THERMAL_IMAGE_INFO_DATA_V1_0
    {
        public uint Version;
        public uint Size;
        public uint Reserved1;
        public uint Reserved2;
        /// <summary>Offset 16.</summary>
        public long ImageTimestamp;
        public float Emissivity;
        public float BackgroundTempC;
        public float TransmissionCorrection;
        public int DispFlags;
        public int ZoomFactor;
        public int HotSpotIndex;
        public int ColdSpotIndex;
        public int IRLensCode;
        public int AddOnIRLensCode;
        public int CenterPointNumPix;
        /// <summary>Offset 64.</summary>
        public int CenterPointLowerLeftIndex;
        public int VLWidth;
        public int VLHeight;
        public float CenterBoxAverageTemp;
        public fixed int Reserved3[5];
        /// <summary>Offset 100: 128 16-bit values.</summary>
        public fixed ushort Reserved4[128];
    }

    /// <summary>Nemesis image information, version 1.1: version 1.0 and the centre box, 376 bytes.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 376)]
    internal struct THERMAL_IMAGE_INFO_DATA_V1_1
    {
        [FieldOffset(0)] public THERMAL_IMAGE_INFO_DATA_V1_0 V1_0;
        [FieldOffset(356)] public int MinCenterBoxDimensions_UI32;
        [FieldOffset(358)] public ushort MinCenterBoxWidth_UI16;
        [FieldOffset(360)] public int MaxCenterBoxDimensions_UI32;
        [FieldOffset(362)] public ushort MaxCenterBoxWidth_UI16;
        [FieldOffset(364)] public int CenterBoxUL_UI32;
        [FieldOffset(368)] public int CenterBoxLR_UI32;
        [FieldOffset(372)] public int CenterBoxCtrlFlags_UI32;
    }

    /// <summary>A user-defined marker of a Romulus image: 92 bytes.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal unsafe struct USER_DEFINED_MARKER_V1
    {
        public int enabled;
        public int type;
        public int pixel_index_ul;
        public int pixel_index_lr;
        public float emissivity;
        public float backgroundTemp;
        public float transmission;
        public fixed ushort name[32];
    }

    /// <summary>Romulus image information, version 2: a 56-byte head and three markers, 332 bytes.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal unsafe struct THERMAL_IMAGE_INFO_DATA_V2
    {
        public uint version;
        public uint size;
        /// <summary>Offsets 8 and 12.</summary>
        public int vl_width;
        public int vl_height;
        /// <summary>Offset 16.</summary>
        public long utc_timestamp;
        public int flags;
        public byte zoom_factor;
        public byte reserved1;
        public ushort reserved2;
        public int center_point_raw_pixel_index;
        public int center_box_raw_pixel_index_ul;
        public int center_box_raw_pixel_index_lr;
        public int reserved3;
        public int reserved4;
        /// <summary>Offset 52.</summary>
        public int num_markers_;
        public USER_DEFINED_MARKER_V1 marker0;
        public USER_DEFINED_MARKER_V1 marker1;
        public USER_DEFINED_MARKER_V1 marker2;
    }

    /// <summary>Pritara image information, version 3: 48 bytes.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct THERMAL_IMAGE_INFO_DATA_V3
    {
        public IS2_FIELD32 Version;
        public IS2_FIELD32 Size;
        public IS2_FIELD32 VLImageWidth;
        public IS2_FIELD32 VLImageHeight;
        /// <summary>Offset 16 (0x10).</summary>
        public IS2_FIELD64 ImageTimestamp;
        public IS2_FIELD32 DisplayTemperatureUnits;
        public IS2_FIELD32 ShowAnnotations;
        public IS2_FIELD32 BlendingLevel;
        public IS2_FIELD32 CenterBoxUpperLeftPixelIndex;
        public IS2_FIELD32 CenterBoxLowerRightPixelIndex;
        public IS2_FIELD32 CenterPointFirstPixelIndex;
    }

    /// <summary>Pritara image information, version 4: version 3 and the interpolation scheme, 52 bytes.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct THERMAL_IMAGE_INFO_DATA_V4
    {
        public THERMAL_IMAGE_INFO_DATA_V3 V3;
        public IS2_FIELD32 InterpolationScheme;
    }

    /// <summary>The calibration constants of a temperature image.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct T_DATA_CALIBRATION_INFO
    {
        /// <summary>Stored temperatures are degrees Celsius times K0.</summary>
        public uint K0;
        public float K1;
        public float K2;
    }

    /// <summary>Header of a temperature image, version 2: 60 bytes, the pixels follow.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct T_DATA_HEADER_V2
    {
        /// <summary>The header version (2).</summary>
        public int headerSize;
        public int dataSize;
        public int xSize;
        public int ySize;
        public int sensorDataFormat;
        public int tdataStoreOrder;
        public float emissivity;
        public float backgroundTempC;
        public float transmission;
        public T_DATA_CALIBRATION_INFO calibrationInfo;
        public int isCompassSupported;
        public float compassDirection;
        public float pitchAngle;
    }

    /// <summary>Header of a Pritara temperature image, version 3: 60 bytes.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct T_DATA_HEADER_V3
    {
        /// <summary>The header version: 3, 4 or 5.</summary>
        public int magic;
        public int headerSize;
        /// <summary>The last column and row index: width and height less one.</summary>
        public int width;
        public int height;
        public int data_format;
        public float emissivity;
        public float bgTempC;
        public float transmissionCorrectionCoefficient;
        public int compass_reading_valid;
        public float compass_bearing;
        public float compass_pitch;
        public int reserved1;
        public int reserved2;
        public int reserved3;
        public int reserved4;

        public int GetMagicVal()
        {
            return magic;
        }
    }

    /// <summary>Header of a Pritara temperature image, version 4 (16-bit pixels): 64 bytes.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct T_DATA_HEADER_V4
    {
        public T_DATA_HEADER_V3 v3;
        public int reserved5;
        public int magic { get { return v3.magic; } }
    }

    /// <summary>Header of a Pritara temperature image, version 5 (32-bit pixels): 64 bytes.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct T_DATA_HEADER_V5
    {
        public T_DATA_HEADER_V3 v3;
        public int reserved5;
        public int magic { get { return v3.magic; } }
    }

    /// <summary>Palette settings of a Nemesis image, version 1: 76 bytes.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IR_PALETTE_DATA_V1
    {
        public int version;
        public int size;
        public int paletteSize;
        public float minPaletteSpanCManual;
        public float minPaletteSpanCAuto;
        public int paletteScheme;
        public int scaleMode;
        public int saturationColorChoice;
        public float rangeMinTempC;
        public float rangeMaxTempC;
        public int customMinSaturationColor;
        public int customMaxSaturationColor;
        public int ultraContrastMode;
        public int reserved;
        public int tempAlarmFlags;
        public float tempAlarmRangeMinTempC;
        public float tempAlarmRangeMaxTempC;
        public int isothermColor;
        public int tempAlarmColor;
    }
}

namespace Selmetra.Thermography.IRData
{
    /// <summary>Header of a Nemesis thumbnail: 52 bytes, the image blob follows.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal unsafe struct THUMBNAIL_DATA_HEADER_V1
    {
        public int Version;
        public int Size;
        public int Width;
        public int Height;
        public int DataSize;
        public int BlobFormat;
        public fixed int Reserved[7];
    }

    /// <summary>Header of a Romulus thumbnail, version 2: 52 bytes; the fifth word is the blob format.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal unsafe struct THUMBNAIL_DATA_HEADER_V2
    {
        public int m_schemaVersion;
        public int m_structSize;
        public int m_extendedDataBlobSize;
        public int m_sourceControlState;
        public int m_imageBlobFormat;
        public int m_imageWidth;
        public int m_imageHeight;
        public int m_imageDataOffset;
        public int m_imageDataStride;
        public int m_flatImageDataSize;
        public int m_reserved1;
        public int m_reserved2;
        public int m_reserved3;
    }

    /// <summary>Header of a thumbnail, version 3: 56 bytes.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct THUMBNAIL_DATA_HEADER_V3
    {
        public int m_schemaVersion;
        public int m_structSize;
        public int m_extendedDataBlobSize;
        public int m_sourceControlState;
        public int m_imageBlobFormat;
        public int m_imageWidth;
        public int m_imageHeight;
        public int m_imageDataOffset;
        public int m_imageDataStride;
        public int m_flatImageDataSize;
        public int m_reserved1;
        public int m_reserved2;
        public int m_reserved3;
        public int m_reserved4;
    }

    /// <summary>Header of a Pritara thumbnail, version 4: the version 3 layout with schema 4.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct THUMBNAIL_DATA_HEADER_V4
    {
        public int m_schemaVersion;
        public int m_structSize;
        public int m_extendedDataBlobSize;
        public int m_sourceControlState;
        public int m_imageBlobFormat;
        public int m_imageWidth;
        public int m_imageHeight;
        public int m_imageDataOffset;
        public int m_imageDataStride;
        public int m_flatImageDataSize;
        public int m_reserved1;
        public int m_reserved2;
        public int m_reserved3;
        public int m_reserved4;
    }

    /// <summary>The camera (imager) information of a Romulus file, version 2.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct THERMAL_IMAGER_INFO_DATA_V2
    {
        public uint Version;
        public uint Size;
        public long EncodedCalibrationDateDirect;
        public long EncodedSerialNumberDirect;
        public int TI_Family;
        public int TI_ModelID;
        public int IR_SensorWidth;
        public int IR_SensorHeight;
        public int VL_SensorWidth;
        public int VL_SensorHeight;
        public int IR_CenterPointFirstPixelIndex;
        public int IR_CenterPointNumOfSamples;
        public int AudioRecording_MaxSecs;
        public int DSP_Version;
        public int OCA_Version;
    }

    /// <summary>How a stored image lies: upright (landscape, row by row) or turned to portrait (column by column).</summary>
    internal enum DATA_ORIENT
    {
        DATA_ORIENT_UPRIGHT = 0,
        DATA_ORIENT_PORTRAIT = 1
    }
}

namespace Selmetra.Thermography.IS2
{
    /// <summary>Header of a temperature movie: 48 bytes, the frames follow.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct T_VIDEO_V1
    {
        public int version;
        public int size;
        public int headerSize;
        public int compression;
        public int frameCount;
        public int width;
        public int height;
        public int reserved;
        public float scale;
        public float emissivity;
        public float transmission;
        public float bgTempC;
    }

    /// <summary>Header of a frame of a temperature movie: 60 bytes, the pixels follow.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct T_VIDEO_FRAME_V2
    {
        public int timeOffset;
        public int frameNumber;
        public int frameSize;
        public ushort frameType;
        public ushort reserved1;
        public int reserved2;
        public int reserved3;
        public int compassValid;
        public float compassBearing;
        public float compassPitch;
        public float fpaTemp;
        public int reserved4;
        public int reserved5;
        public int reserved6;
        public int reserved7;
        public int reserved8;
    }

    /// <summary>Where a frame of a movie is: 16 bytes.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FrameLookupEntry
    {
        public int frameNumber;
        public int frameType;
        public int timeOffset;
        public int dataOffset;
    }
}
