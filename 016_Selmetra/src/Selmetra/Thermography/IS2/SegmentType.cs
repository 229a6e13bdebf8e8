namespace Selmetra.Thermography.IS2
{
    /// <summary>
    /// The kinds of segment an IS2 file holds. A segment object reports its kind through
    /// GetSegmentType, and the loader finds segments by it.
    /// </summary>
    internal enum SegmentType
    {
        Invalid = -1,
        None = 0,
        SEGMENT_TYPE_V1_TD = 48,
        NullSegment = 1000,
        CameraAvailableIRData,
        CameraInfo,
        Camera_Info,
        Control_Image_Full_Res,
        Gladiator_CenterBox,
        VLDatSegmentCompressedV1,
        ST_IRPOINT_MARKER,
        ST_IRRECT_MARKER,
        ST_IRLINE_MARKER,
        ST_IRELLIPSE_MARKER,
        ST_IRPOLYGON_MARKER,
        IRIMAGE_COEFFICIENTS_FLEXCAM,
        IRIMAGE_COEFFICIENTS_GLADIATOR,
        ST_IRIMAGE_INFO,
        IRSimpleImageInfo,
        RomulusThumbnail,
        RomulusThumbnailSourceControlImage,
        SEGMENT_COLORALARM,
        CALIBRATION_DATA_EXTENSION_SEGMENT,
        SegmentType_NemesisInfo,
        THERMAL_BITMAP_SEGMENT,
        STYPE_RADIOMETRIC_TEMP_ISOTHERM,
        PDatSegmentV2,
        SEGMENT_IMAGEINFO,
        IS2_IRIS_T3TABLE_1,
        TDataMovie,
        SEGMENT_TYPE_V1_Original_TD,
        SEGMENT_TEXT,
        SEGMENT_YDATA,
        SegmentType_SourceControlImage,
        SegmentType_ThumbnailData
    }

    /// <summary>
    /// When a segment's data is byte-swapped: after it is read (Nested), before it is written
    /// (Serialize) and after the write, to restore memory order (Serialize2).
    /// </summary>
    internal enum IO_STAGE
    {
        Nested,
        Serialize,
        Serialize2
    }
}
