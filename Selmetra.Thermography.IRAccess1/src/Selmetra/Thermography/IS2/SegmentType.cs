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
        SegmentType_ThumbnailData,
        // Names the image objects use: the unknown kinds they reject, the segments above under
        // their names, and kinds this layer holds no segment for (a file without them reads as
        // having none).
        TYPE_UNKNOWN = None,
        SUBTYPE_UNKNOWN = Invalid,
        Segment_ColorAlarms = SEGMENT_COLORALARM,
        ST_COLOR_ALARM_PARAMETERS = SEGMENT_COLORALARM,
        IR_FLEXCAM_CONTROL_IMAGE_AREA = Control_Image_Full_Res,
        IR_GLADIATOR_CONTROL_IMAGE_AREA = VLDatSegmentCompressedV1,
        SEGMENT_CAL_DATA = CALIBRATION_DATA_EXTENSION_SEGMENT,
        T_DATA_IR_SENSOR_DATA = IS2_IRIS_T3TABLE_1,
        SEG_TEMP_DELTA_REF_BASE = SEGMENT_TYPE_V1_TD,
        SEG_TEMP_DELTA_REF_P1 = SEGMENT_TYPE_V1_Original_TD,
        Segment_Audio = SegmentType_ThumbnailData + 1,
        ST_AUDIO = Segment_Audio,
        SEGMENT_EXTENDED_PALETTE_DATA,
        RADIOMETRIC_PALETTE_DATA,
        PaletteData,
        SEG_COLOR_SCALE,
        IR_GLADIATOR_PALETTE_DATA,
        T_DATA_IMAGER_MARKERS,
        T_DATA_RAW_BACKUP_AND_RECALC_PARMS,
        SEGMENT_METER_INSTR_9_6,
        IR_FUSION_PARALLAX_PARAMS,
        // The image objects' names for marker, thumbnail and audio segments above, and kinds of
        // other file formats this layer holds no segment for.
        PointMarkers = ST_IRPOINT_MARKER,
        RectangleMarkers = ST_IRRECT_MARKER,
        LineMarkers = ST_IRLINE_MARKER,
        EllipseMarkers = ST_IRELLIPSE_MARKER,
        PolygonMarkers = ST_IRPOLYGON_MARKER,
        ThumbnailImage = SegmentType_ThumbnailData,
        SEG_TYPE_AUDIO_DATA = Segment_Audio,
        AUDIO_DATA = Segment_Audio,
        StreamedImage = IR_FUSION_PARALLAX_PARAMS + 1,
        Metadata,
        RADIOMETRICIMAGE,
        FRLRADIOMETRICMOVIE,
        ISOTHERMALHIGH,
        ISOTHERMALMEDIUM,
        ISOTHERMALLOW,
        ISOTHERMALBILEVELHIGH,
        ISOTHERMALBILEVELLOW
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
