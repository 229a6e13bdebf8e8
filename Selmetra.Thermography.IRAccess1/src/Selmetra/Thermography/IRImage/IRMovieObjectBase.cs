/*
 * Provides the shared behaviour of an abstract movie object for thermal data. It is built on a set
 * of handle fields: an IR sensor, an optional video segment and frame map, a coordinates mapper,
 * an _iiFlexCam settings object, camera info, palette, isotherm and alarm proxies, and cached lens
 * strings. Temperature queries go through the sensor handle in Celsius and are converted to the
 * requested unit. Bitmap requests validate size, pixel format and interpolation, then hand off to
 * IRBitmapGenerator, or to FusedIRBitmapGenerator over the video segment when blending is
 * required. Presence of the video segment gates PIP mode, blending, VL FOV control, temperature
 * alarms and control-image size. The mapper, FOV controls, blending control and lens strings are
 * created on first use and cached, subclasses fill the _ImageTypeSpecific hooks, and Dispose
 * resets and then disposes every handle.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Globalization;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess1;
using Selmetra.Thermography.IRData;
using SmartHandles;

namespace Selmetra.Thermography.IRImage {

// *************************** ************************** **************************
// *************************** IRMovieObjectBase Class **************************
// *************************** ************************** **************************
unsafe abstract partial class IRMovieObjectBase : IRImageBase_WithProperties
{
    /// <summary>
    /// Status codes used in this class. IR_ACCESS_OK (0) means success. 8 is what
    /// EnsureColorAlarmsSegmentPresence reports when the alarm proxy could not be allocated. 87 is
    /// set by LoadFromFile for a null or empty file name. 5023 is reported by the marker get,
    /// create and delete forwards when no _iiFlexCam object is present.
    /// </summary>
    private const int  IR_ACCESS_OK                                = 0;
    private const int  ERROR_NOT_ENOUGH_MEMORY                     = 8;
    private const int  ERROR_INVALID_PARAMETER                     = 87;
    private const int  ERROR_OBJECT_NOT_FOUND                      = 5023;
    /// <summary>
    /// The bit tested against _openFlags by IsFusionLevelConstrained. The version constant below is
    /// passed to GetUpgradedFeaturesData when the upgraded-features block is loaded or created.
    /// </summary>
    private const uint OPENFILEFLAGS_DO_NOT_CONSTRAIN_FUSION_LEVEL = 1;
    private const uint UPGRADED_FEATURES_DATA_VERSION              = 1;

    // -- Field offsets inside the upgraded-features data header
    private const int  UF_ULTRA_CONTRAST_MODE_FLAG_OFFSET          = 8;
    /// <summary>
    /// Each field is read and written as a 4-byte int or float through an unsafe pointer. Because
    /// the last one starts at byte 20, the header returned by GetDataHeader must span at least 24
    /// bytes for these accesses to stay inside it.
    /// </summary>
    private const int  UF_ISOTHERM_MODE_FLAG_OFFSET                = 12;
    private const int  UF_ISOTHERM_MODE_ALARM_COLOR_OFFSET         = 16;
    private const int  UF_TRANSMISSION_CORRECTION_COEFF_OFFSET     = 20;

    /// <summary>
    /// The handle objects are readonly, so they are fixed once the object is constructed. Their
    /// contents are swapped with reset, cleared by ReleaseHandles and disposed one by one in
    /// Dispose.
    /// </summary>
    protected readonly IRSensorHandle _irSensor;
    protected readonly VideoDataHandle _videoSegment;
    protected readonly VideoFrameHandle _frameMapSegment;
    protected readonly TCMapperHandle _tcMapper;
    protected readonly CoordinatesMapperHandle _mapper;
    /// <summary>
    /// Only the lowest bit is examined in this class, through
    /// OPENFILEFLAGS_DO_NOT_CONSTRAIN_FUSION_LEVEL.
    /// </summary>
    protected uint                                             _openFlags;
    protected readonly BlendingLevelHandle                     _blendingLevel;
    /// <summary>
    /// Filled by LoadUpgradedFeaturesData_V1. Its header fields are reached by pointer arithmetic
    /// with the UF_ offsets, and GetTempAlarmData_ImageTypeSpecific copies two of them into the
    /// alarm data.
    /// </summary>
    protected readonly UpgradedFeaturesHandle                  _upgradedFeatures;
    protected readonly CameraInfoHandle                        _cameraInfo;
    /// <summary>
    /// May hold nothing. The marker and annotation forwards test it for null first, but the
    /// emissivity and temperature-unit hooks call through it directly and so expect it to be
    /// filled.
    /// </summary>
    protected readonly FlexCamHandle                           _iiFlexCam;
    protected readonly PaletteSettingsHandle                   _paletteSettings;
    protected readonly IsothermSettingsHandle                  _isothermSettings;
    protected readonly ColorAlarmSettingsHandle                _colorAlarmSettings;
    /// <summary>
    /// The FOV controls are created on the first request and then kept. The VL one is only ever
    /// created when a movie is present.
    /// </summary>
    protected readonly FOVControlHandle                        _irFOVControl;
    protected readonly FOVControlHandle                        _vlFOVControl;
    /// <summary>
    /// These cache the trimmed lens strings from camera info once a non-empty value has been read.
    /// </summary>
    protected readonly StringHandle                            _irLensDescription;
    protected readonly StringHandle                            _irLensSerialNumber;


    // ========================== ========================== ==========================
    protected abstract int GetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific();
    /// <summary>
    /// These are abstract hooks that each concrete image type implements. The concrete members of
    /// this class call them for blending-level storage, PIP mode, background temperature, capture
    /// date, lens type and palette data, so each override must store and read the value in its own
    /// file format.
    /// </summary>
    protected abstract void SetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific(byte blendingLevelValue);
    public abstract Selmetra.Thermography.IRAccess.CompassData CompassInfo{get;}
    public abstract Rectangle GetCenterPointIRSensorLocation();
    protected abstract Size GetStandardTargetImageSize();
    protected abstract Size GetStandardPIPImageSize();
    protected abstract void CheckRadiometryCoefficients_ImageTypeSpecific();
    protected abstract string GetTIDeviceModelName_ImageTypeSpecific();
    protected abstract long GetCaptureDateTimeInWindowsFormat_ImageTypeSpecific();
    protected abstract float GetBackgroundTempC_ImageTypeSpecific();
    protected abstract float SetBackgroundTempC_ImageTypeSpecific(float bgTempC);
    protected abstract Size GetTIDeviceIRModelSensorSize_ImageTypeSpecific();
    protected abstract Size GetTIDeviceVLSensorSize_ImageTypeSpecific();
    protected abstract IRLENS_TYPE GetIRLensType_ImageTypeSpecific();
    protected abstract IIRPaletteData GetPaletteData_ImageTypeSpecific();
    protected abstract bool GetPIPMode_ImageTypeSpecific(); 
    protected abstract void SetPIPMode_ImageTypeSpecific(bool pipMode); 


    // ========================== ========================== ==========================
    private void ReleaseHandles()
    {
        // Every handle except _videoSegment and _frameMapSegment is emptied here. Dispose calls
        // this first and only then disposes the handle objects themselves.
        this._irSensor.reset(null);
        this._tcMapper.reset(null);
        this._mapper.reset(null);
        this._blendingLevel.reset(null);
        this._upgradedFeatures.reset(null);
        this._cameraInfo.reset(null);
        this._iiFlexCam.reset(null);
        this._paletteSettings.reset(null);
        this._isothermSettings.reset(null);
        this._colorAlarmSettings.reset(null);
        this._irFOVControl.reset(null);
        this._vlFOVControl.reset(null);
        this._irLensDescription.reset(null);
        this._irLensSerialNumber.reset(null);
        // GC.KeepAlive keeps this object reachable up to that call. The object therefore cannot be
        // collected while a value fetched from one of its handles is still in use, and the same
        // call closes most methods below.
        GC.KeepAlive( this );
    }

    // ========================== ========================== ==========================
    public override bool IsBlendingLevelAdjustmentSupported()
    {
        bool result;
        // Adjustment needs four things: a movie, distinct full-IR and full-VL endpoints, and both
        // endpoints valid according to IBlendingLevelControlHelpers. With the 0 and 31 defined in
        // this class the two endpoints always differ.
        int  blImageTypeSpecificValueFullIR = this.GetImageTypeCompatibleBlendingLevelValueForFullIR();
        int  blImageTypeSpecificValueFullVL = this.GetImageTypeCompatibleBlendingLevelValueForFullVL();
        if( this.ContainsEmbeddedControlMovie() && 
                blImageTypeSpecificValueFullIR != blImageTypeSpecificValueFullVL && 
                IBlendingLevelControlHelpers.IsValidBlendingLevelValue( blImageTypeSpecificValueFullIR ) && 
                IBlendingLevelControlHelpers.IsValidBlendingLevelValue( blImageTypeSpecificValueFullVL )) {
            result = true;
        } else {
            result = false;
        }

        GC.KeepAlive( this );
        return result;
    }

    /// <summary>
    /// This is the full-IR end of the image-type blending scale. The full-VL end, returned by the
    /// next method, is 31.
    /// </summary>
    public override int GetImageTypeCompatibleBlendingLevelValueForFullIR()
    {
        return 0;
    }

    public override int GetImageTypeCompatibleBlendingLevelValueForFullVL()
    {
        return 31;
    }

    public override int GetImageTypeCompatibleBlendingLevelValue()
    {
        // When adjustment is unsupported, the stored value is forced back to the full-IR value.
        // For example, a stored 17 with no movie is overwritten with 0 and 0 is returned. The
        // write happens only when the stored value differs, so repeated calls do not rewrite the
        // file data.
        if( false == this.IsBlendingLevelAdjustmentSupported()) {
            int  defaultValue = this.GetImageTypeCompatibleBlendingLevelValueForFullIR();
            if( this.GetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific() != defaultValue ) {
                this.SetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific((byte) defaultValue );
            }
            return defaultValue;
        } else {
            return this.GetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific();
        }
    }

    public override void SetImageTypeCompatibleBlendingLevelValue(int blendingLevel)
    {
        // Requests are dropped silently when adjustment is unsupported. The int is narrowed with a
        // byte cast, which in the default unchecked context keeps only the low 8 bits: 300 becomes
        // 44.
        if( this.IsBlendingLevelAdjustmentSupported()) {
            this.SetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific( 
                                                                (byte) blendingLevel );
        }
    }

    // ========================== ========================== ==========================
    protected static float UpgradedFeatures_GetTransmissionCorrectionCoefficient( 
                                                            IUpgradedFeaturesData upgradedFeaturesData )
    {
        // Reads the float stored 20 bytes into the upgraded-features header. The header pointer
        // has to stay valid for the duration of the read.
        byte* fud = (byte*) upgradedFeaturesData.GetDataHeader();
        return *(float*)( fud + UF_TRANSMISSION_CORRECTION_COEFF_OFFSET );
    }

    protected static void UpgradedFeatures_SetTransmissionCorrectionCoefficient( 
                                                                IUpgradedFeaturesData upgradedFeaturesData, 
                                                                float transmissionCorrectionCoeff )
    {
        byte* fud = (byte*) upgradedFeaturesData.GetDataHeader();
        // A coefficient that TempHelpers reports as invalid is not stored. 1.0f is written in its
        // place, so the header never holds a value rejected by that check.
        if( TempHelpers.IsValidTransmissionCorrectionCoefficient( transmissionCorrectionCoeff )) {
            *(float*)( fud + UF_TRANSMISSION_CORRECTION_COEFF_OFFSET ) = transmissionCorrectionCoeff;
        } else {
            *(float*)( fud + UF_TRANSMISSION_CORRECTION_COEFF_OFFSET ) = 1.0f;
        }
    }

    protected static bool UpgradedFeatures_GetUltraContrastModeFlag( 
                                                        IUpgradedFeaturesData upgradedFeaturesData )
    {
        byte* fud = (byte*) upgradedFeaturesData.GetDataHeader();
        // Any nonzero int counts as set, so a stored 0 reads false while 1 or -1 read true. The
        // setter below only ever writes 0 or 1.
        if( *(int*)( fud + UF_ULTRA_CONTRAST_MODE_FLAG_OFFSET ) == 0 ) {
            return false;
        } else {
            return true;
        }
    }

    protected static void UpgradedFeatures_SetUltraContrastModeFlag( 
                                                        IUpgradedFeaturesData upgradedFeaturesData,
                                                        bool ultraContrastPaletteModeFlag )
    {
        byte* fud = (byte*) upgradedFeaturesData.GetDataHeader();
        // The bool is stored as the int 0 or 1 at offset 8.
        int value = (false == ultraContrastPaletteModeFlag) ? 0 : 1;
        *(int*)( fud + UF_ULTRA_CONTRAST_MODE_FLAG_OFFSET ) = value;
    }

    protected static bool UpgradedFeatures_GetIsothermModeFlagForTemperatureAlarms( 
                                                        IUpgradedFeaturesData upgradedFeaturesData )
    {
        byte* fud = (byte*) upgradedFeaturesData.GetDataHeader();
        // This is the same zero-or-nonzero rule as the ultra-contrast flag, applied to the int at
        // offset 12.
        if( *(int*)( fud + UF_ISOTHERM_MODE_FLAG_OFFSET ) == 0 ) {
            return false;
        } else {
            return true;
        }
    }

    protected static void UpgradedFeatures_SetIsothermModeFlagForTemperatureAlarms( 
                                                            IUpgradedFeaturesData upgradedFeaturesData, 
                                                            bool isothermModeFlag )
    {
        byte* fud = (byte*) upgradedFeaturesData.GetDataHeader();
        int value = (false == isothermModeFlag) ? 0 : 1;
        *(int*)( fud + UF_ISOTHERM_MODE_FLAG_OFFSET ) = value;
    }

    protected static uint UpgradedFeatures_GetIsothermModeColorForTemperatureAlarms( 
                                                        IUpgradedFeaturesData upgradedFeaturesData )
    {
        byte* fud = (byte*) upgradedFeaturesData.GetDataHeader();
        // Only the low 24 bits are returned, so a stored 0xFF112233 reads back as 0x00112233.
        return ((uint) *(int*)( fud + UF_ISOTHERM_MODE_ALARM_COLOR_OFFSET ) & 0x00FFFFFFU);
    }

    protected static void UpgradedFeatures_SetIsothermModeColorForTemperatureAlarms( 
                                                                IUpgradedFeaturesData upgradedFeaturesData, 
                                                                uint colorValue )
    {
        byte* fud = (byte*) upgradedFeaturesData.GetDataHeader();
        *(int*)( fud + UF_ISOTHERM_MODE_ALARM_COLOR_OFFSET ) = (int) ( colorValue & 0x00FFFFFFU );
    }

    // ========================== ========================== ==========================
    public override bool GetShowRadiometricAnnotations()
    {
        bool returnValue;
        // This is the forwarding pattern used by the marker and annotation methods. With no
        // _iiFlexCam object, annotations read as false, marker getters return null and counts
        // return 0. Otherwise the call goes to that object unchanged.
        if( null == this._iiFlexCam.get()) {
            returnValue = false;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetShowRadiometricAnnotations();
        }
        GC.KeepAlive( this );
        return returnValue;
    }
    public override void SetShowRadiometricAnnotations( bool showFlag )
    {
        if( null != this._iiFlexCam.get()) {
            // The flag is silently ignored when there is no _iiFlexCam object.
            this._iiFlexCam.op_MemberSelection().SetShowRadiometricAnnotations( showFlag );
        }
        GC.KeepAlive( this );
    }

    public override IIRRectMarkerSetup GetCenterBox()
    {
        IIRRectMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetCenterBox();
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override IIRPointMarkerSetup GetCenterPoint()
    {
        IIRPointMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetCenterPoint();
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override IIRPointMarkerSetup GetHotPoint()
    {
        IIRPointMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetHotPoint();
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override IIRPointMarkerSetup GetColdPoint()
    {
        IIRPointMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetColdPoint();
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override int GetPointMarkersCount()
    {
        int returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = 0;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetPointMarkersCount();
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override IIRMarkerSetup GetPointMarker( int markerIdx, ref int err )
    {
        IIRMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            // Without _iiFlexCam, err is set to ERROR_OBJECT_NOT_FOUND and null is returned.
            // Otherwise err is left for the forwarded call to set, so callers should check both
            // the result and err.
            err = ERROR_OBJECT_NOT_FOUND;
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetPointMarker( markerIdx, ref err );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override IIRMarkerSetup CreatePointMarker( 
                                                        string markerName, 
                                                        ref int err )
    {
        IIRMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            // Creation fails the same way when there is no _iiFlexCam object. The marker name is
            // passed through as given.
            err = ERROR_OBJECT_NOT_FOUND;
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().CreatePointMarker( markerName, ref err );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override int DeletePointMarker( int markerIdx )
    {
        int returnValue;
        if( null == this._iiFlexCam.get()) {
            // Delete methods report the error as their return value rather than through a ref
            // parameter. They return ERROR_OBJECT_NOT_FOUND when there is nothing to forward to.
            returnValue = ERROR_OBJECT_NOT_FOUND;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().DeletePointMarker( markerIdx );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override int GetRectMarkersCount()
    {
        int returnValue;
        if( null == this._iiFlexCam.get()) {
            // Rectangle, line, ellipse and polygon markers below follow the same count, get,
            // create and delete forwarding as point markers.
            returnValue = 0;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetRectMarkersCount();
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override IIRMarkerSetup GetRectMarker( int markerIdx, ref int err )
    {
        IIRMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            err = ERROR_OBJECT_NOT_FOUND;
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetRectMarker( markerIdx, ref err );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override IIRMarkerSetup CreateRectMarker( string markerName, ref int err )
    {
        IIRMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            err = ERROR_OBJECT_NOT_FOUND;
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().CreateRectMarker( markerName, ref err );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override int DeleteRectMarker( int markerIdx )
    {
        int returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = ERROR_OBJECT_NOT_FOUND;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().DeleteRectMarker( markerIdx );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override int GetLineMarkersCount()
    {
        int returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = 0;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetLineMarkersCount();
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override IIRMarkerSetup GetLineMarker( int markerIdx, ref int err )
    {
        IIRMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            err = ERROR_OBJECT_NOT_FOUND;
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetLineMarker( markerIdx, ref err );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override IIRMarkerSetup CreateLineMarker( string markerName, ref int err )
    {
        IIRMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            err = ERROR_OBJECT_NOT_FOUND;
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().CreateLineMarker( markerName, ref err );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override int DeleteLineMarker( int markerIdx )
    {
        int returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = ERROR_OBJECT_NOT_FOUND;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().DeleteLineMarker( markerIdx );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override int GetEllipseMarkersCount()
    {
        int returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = 0;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetEllipseMarkersCount();
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override IIRMarkerSetup GetEllipseMarker( int markerIdx, ref int err )
    {
        IIRMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            err = ERROR_OBJECT_NOT_FOUND;
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetEllipseMarker( markerIdx, ref err );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override IIRMarkerSetup CreateEllipseMarker( string markerName, ref int err )
    {
        IIRMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            err = ERROR_OBJECT_NOT_FOUND;
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().CreateEllipseMarker( markerName, ref err );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override int DeleteEllipseMarker( int markerIdx )
    {
        int returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = ERROR_OBJECT_NOT_FOUND;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().DeleteEllipseMarker( markerIdx );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override int GetPolygonMarkersCount()
    {
        int returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = 0;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetPolygonMarkersCount();
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override IIRMarkerSetup GetPolygonMarker( int markerIdx, ref int err )
    {
        IIRMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            err = ERROR_OBJECT_NOT_FOUND;
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().GetPolygonMarker( markerIdx, ref err );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override IIRMarkerSetup CreatePolygonMarker( 
                                                        string markerName, 
                                                        ref int err )
    {
        IIRMarkerSetup returnValue;
        if( null == this._iiFlexCam.get()) {
            err = ERROR_OBJECT_NOT_FOUND;
            returnValue = null;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().CreatePolygonMarker( markerName, ref err );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override int DeletePolygonMarker( int markerIdx )
    {
        int returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = ERROR_OBJECT_NOT_FOUND;
        } else {
            returnValue = this._iiFlexCam.op_MemberSelection().DeletePolygonMarker( markerIdx );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override int DeleteMarker( IIRMarkerSetup marker )
    {
        int returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = ERROR_OBJECT_NOT_FOUND;
        } else {
            // This removes a marker given its setup object instead of an index. It is up to
            // _iiFlexCam how it matches the object.
            returnValue = this._iiFlexCam.op_MemberSelection().DeleteMarker( marker );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public override int DeleteAllMarkers( int markerTypeSelector )
    {
        int returnValue;
        if( null == this._iiFlexCam.get()) {
            returnValue = ERROR_OBJECT_NOT_FOUND;
        } else {
            // markerTypeSelector is passed through uninterpreted. Its meaning is decided by
            // _iiFlexCam.
            returnValue = this._iiFlexCam.op_MemberSelection().DeleteAllMarkers( markerTypeSelector );
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    // ========================== ========================== ==========================
    public static bool IsSupportedIRInterpolationMode( InterpolationMode mode )
    {
        // Accepts every named member of System.Drawing.Drawing2D.InterpolationMode except Invalid.
        // Undefined numeric values fall to the default case and are rejected.
        switch( mode ) {
            case InterpolationMode.Default:
            case InterpolationMode.Low:
            case InterpolationMode.High:
            case InterpolationMode.Bilinear:
            case InterpolationMode.Bicubic:
            case InterpolationMode.NearestNeighbor:
            case InterpolationMode.HighQualityBilinear:
            case InterpolationMode.HighQualityBicubic:
                return true;
            default:
                return false;
        }
    }

    public static bool IsSupportedVLInterpolationMode( InterpolationMode mode )
    {
        // This lists the same modes as the IR check, but GetIRBitmapForFusion validates the IR and
        // VL modes separately through the two methods.
        switch( mode ) {
            case InterpolationMode.Default:
            case InterpolationMode.Low:
            case InterpolationMode.High:
            case InterpolationMode.Bilinear:
            case InterpolationMode.Bicubic:
            case InterpolationMode.NearestNeighbor:
            case InterpolationMode.HighQualityBilinear:
            case InterpolationMode.HighQualityBicubic:
                return true;
            default:
                return false;
        }
    }

    public static bool IsSupportedPixelFormat( PixelFormat pixelFormat )
    {
        // This delegates to IR_ACCESS_CONSTANT, the same check BuildIRBitmapInternal and
        // GetIRBitmapForFusion apply before generating a bitmap.
        return IR_ACCESS_CONSTANT.IsSupportedPixelFormat( pixelFormat );
    }

    public static bool IsValidTU( bool throwIfInvalid, TemperatureUnit tu )
    {
        // Only Celsius, Fahrenheit and Kelvin pass. Any other value returns false, or throws
        // ArgumentException naming "tu" when throwIfInvalid is set.
        switch( tu ) {
            case TemperatureUnit.Celsius:
            case TemperatureUnit.Fahrenheit:
            case TemperatureUnit.Kelvin:
                return true;
            default:
                if( throwIfInvalid ) {
                    throw new ArgumentException("tu");
                }
                break;
        }
        return false;
    }

    public bool IsValidBgTempC( bool throwOnError, double bgTempC )
    {
        // The double overload narrows to float before checking, so the bound comparison is done in
        // single precision.
        return this.IsValidBgTempC( throwOnError, (float) bgTempC );
    }

    public bool IsValidBgTempC( bool throwOnError, float bgTempC )
    {
        // The valid background range is the display range for range selector -1. The comparison
        // and any throwing are done by the base class.
        float minVal = this.GetMinDisplayTempC( -1 );
        float maxVal = this.GetMaxDisplayTempC( -1 );
        return base.IsValidBgTempC( throwOnError, bgTempC, minVal, maxVal );
    }

    // ========================== ========================== ==========================
    public float GetMinCalibratedTemp( 
                                        int                 selectedRange,
                                        TemperatureUnit     desiredTempUnits )
    {
        // The sensor stores calibrated limits in Celsius. The value is converted only when
        // GetTemperatureDataUnits resolves the requested unit to something other than Celsius.
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        float tempC = localSensor.GetMinCalibratedTempC( selectedRange );
        TemperatureUnit tu = this.GetTemperatureDataUnits( desiredTempUnits );
        if( TemperatureUnit.Celsius == tu ) {
            GC.KeepAlive( this );
            return tempC;
        } else {
            float convertedTemp = tempC;
            TempHelpers.ConvertTemp( ref convertedTemp, TemperatureUnit.Celsius, tu );
            GC.KeepAlive( this );
            return convertedTemp;
        }
    }

    public float GetMaxCalibratedTemp( 
                                        int                 selectedRange,
                                        TemperatureUnit     desiredTempUnits )
    {
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        // This mirrors GetMinCalibratedTemp, reading the upper calibrated limit instead.
        float tempC = localSensor.GetMaxCalibratedTempC( selectedRange );
        TemperatureUnit tu = this.GetTemperatureDataUnits( desiredTempUnits );
        if( TemperatureUnit.Celsius == tu ) {
            GC.KeepAlive( this );
            return tempC;
        } else {
            float convertedTemp = tempC;
            TempHelpers.ConvertTemp( ref convertedTemp, TemperatureUnit.Celsius, tu );
            GC.KeepAlive( this );
            return convertedTemp;
        }
    }

    public float GetMinCalibratedTempC( int selectedRange )
    {
        // These Celsius shortcuts pass Celsius as the desired unit, so the conversion step is
        // skipped.
        return this.GetMinCalibratedTemp( selectedRange, 
                                          TemperatureUnit.Celsius );
    }

    public float GetMaxCalibratedTempC( int selectedRange )
    {
        return this.GetMaxCalibratedTemp( selectedRange,
                                          TemperatureUnit.Celsius );
    }

    public CAL_RANGE_CLASSIFIER GetCalRangeClassifier( int selectedRange )
    {
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        // The classifier comes straight from the sensor for the given range; nothing is converted.
        CAL_RANGE_CLASSIFIER classifier = localSensor.GetCalRangeClassifier( selectedRange );
        GC.KeepAlive( this );
        return classifier;
    }

    public override float GetCalRangeMinTempC( int selectedRange )
    {
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        float tempC = localSensor.GetCalRangeMinTempC( selectedRange );
        GC.KeepAlive( this );
        return tempC;
    }

    public override float GetCalRangeMaxTempC( int selectedRange )
    {
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        float tempC = localSensor.GetCalRangeMaxTempC( selectedRange );
        GC.KeepAlive( this );
        return tempC;
    }

    public float GetMinDisplayTempC( int selectedRange )
    {
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        // Display limits also bound background-temperature validation and SetBackgroundTemp, and
        // they widen the autoscale clamp range.
        float tempC = localSensor.GetMinDisplayTempC( selectedRange );
        GC.KeepAlive( this );
        return tempC;
    }

    public float GetMaxDisplayTempC( int selectedRange )
    {
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        float tempC= localSensor.GetMaxDisplayTempC( selectedRange );
        GC.KeepAlive( this );
        return tempC;
    }

    public virtual float GetBackgroundTemp_MinTempC( int selectedRange )
    {
        // This is virtual so image types can narrow the background-temperature range. By default
        // it equals the display range.
        return this.GetMinDisplayTempC( selectedRange );
    }

    public virtual float GetBackgroundTemp_MaxTempC( int selectedRange )
    {
        return this.GetMaxDisplayTempC( selectedRange );
    }

    // ========================== ========================== ==========================
    public override bool ContainsEmbeddedControlImage()
    {
        // Movie objects in this class never report an embedded still control image.
        return false;
    }

    public override bool ContainsEmbeddedControlMovie()
    {
        bool returnValue;
        // A movie counts as present exactly when the video segment handle holds an object. This
        // result gates PIP, blending, VL FOV control, temperature alarms and the control-image
        // size.
        if( null == this._videoSegment.Get()) {
            returnValue = false;
        } else {
            returnValue = true;
        }
        GC.KeepAlive( this );
        return returnValue;
    }

    public virtual Bitmap GetThumbnailSourceControlImage()
    {
        // The false argument asks only for existing thumbnail data. When none exists, null is
        // returned and nothing is created.
        IThumbnailImageData tmbImgHolder = IIRDataServices.GetTIDeviceSideThumbnailDataSourceControlImage(this.GetLoader(), false); 
        if( null != tmbImgHolder ) {
            Bitmap resultBitmap = tmbImgHolder.GetThumbnailImage();
            GC.KeepAlive( this );
            return resultBitmap;
        }
        GC.KeepAlive( this );
        return null;
    }

    public virtual void SetThumbnailSourceControlImage( Bitmap value )
    {
        // The first lookup does not create. Only if it finds nothing is the call repeated with the
        // create flag set. The bitmap is stored only when a holder was obtained.
        IThumbnailImageData tmbImgHolder = IIRDataServices.GetTIDeviceSideThumbnailDataSourceControlImage(this.GetLoader(), false);
        if( null == tmbImgHolder ) {
            tmbImgHolder = IIRDataServices.GetTIDeviceSideThumbnailDataSourceControlImage(this.GetLoader(), true);
        }

        if( null != tmbImgHolder ) {
            tmbImgHolder.SetThumbnailImage(value);
        }

        GC.KeepAlive( this );
    }

    // ========================== ========================== ==========================
    public bool IsFusionLevelConstrained()
    {
        // Fusion is constrained unless the lowest open-flag bit is set. For example, _openFlags 0
        // gives true, while 1 or 3 give false.
        if( (this._openFlags & OPENFILEFLAGS_DO_NOT_CONSTRAIN_FUSION_LEVEL ) == 0) {
            return true;
        } else {
            return false;
        }
    }

    public bool IsPIPModeSupported()
    {
        // The camera-specific hooks matter only when a movie is present. Without one, PIP support,
        // PIP requirement and full-screen requirement all read false.
        if( this.ContainsEmbeddedControlMovie() && this.IsPIPModeSupported_CameraSpecific() ) {
            return true;
        } else {
            return false;
        }
    }

    public bool IsPIPModeRequired()
    {
        if( this.ContainsEmbeddedControlMovie() && this.IsPIPModeRequired_CameraSpecific() ) {
            return true;
        } else {
            return false;
        }
    }

    public bool IsFSModeRequired()
    {
        if( this.ContainsEmbeddedControlMovie() && this.IsFSModeRequired_CameraSpecific() ) {
            return true;
        } else {
            return false;
        }
    }

    public override TemperatureUnit GetDefaultTempUnits()
    {
        return this.GetDefaultTempUnits_ImageTypeSpecific();
    }

    public override void SetDefaultTempUnits( TemperatureUnit desiredTempUnits )
    {
        if( false == IsValidTU( true, desiredTempUnits)) {
            GC.KeepAlive( this );
            return;
        }

        // After validation, the unit is written only when it differs from the current default,
        // which avoids a redundant write through the hook.
        if( desiredTempUnits != this.GetDefaultTempUnits()) {
            this.SetDefaultTempUnits_ImageTypeSpecific( desiredTempUnits );
        }
    }

    public virtual bool GetPIPMode()
    {
        bool retValue;
        // PIP reads as off whenever it is unsupported, whatever the file stores.
        if( false == this.IsPIPModeSupported()) {
            retValue = false;
        } else {
            retValue = this.GetPIPMode_ImageTypeSpecific();
        }
        return retValue;
    }

    /// <summary>
    /// Requests that the shown rules do not allow are ignored silently: turning PIP off when
    /// IsPIPModeRequired is true, and turning it on when IsFSModeRequired is true. The file value
    /// is written only when adjustPIPModeOnFile is set, but the mapper is always updated.
    /// </summary>
    public virtual void SetPIPMode( bool pipModeOn, bool adjustPIPModeOnFile )
    {
        if( false == this.IsPIPModeSupported()) {
            return;
        }

        if(( this.IsPIPModeRequired() == true) && (pipModeOn == false )) {
            return;
        }

        if(( this.IsFSModeRequired() == true) && (pipModeOn == true)) {
            return;
        }

        if( adjustPIPModeOnFile ) {
            this.SetPIPMode_ImageTypeSpecific( pipModeOn );
        }

        // The mapper is built on demand and keeps its own PIP state. Coordinate mapping and
        // GetIRBitmapSize, which read the mapper, follow the new mode even when the file value was
        // left unchanged.
        this.GetCoordinatesMapper().SetPIPMode( pipModeOn );
        GC.KeepAlive( this );
    }

    public virtual bool IsTemperatureAlarmsSupported()
    {
        // Temperature alarms are tied to movie presence. CreateTemperatureAlarmSettings refuses to
        // build the alarm proxy when this is false.
        return this.ContainsEmbeddedControlMovie();
    }

    public virtual int GetBlendingLevel()
    {
        int retValue;
        if( false == this.IsBlendingLevelAdjustmentSupported()) {
            // 255 is reported when adjustment is unsupported. Otherwise the value comes from the
            // BlendingLevel control, which GetBlendingLevelControl creates on first use.
            retValue = 255;
        } else {
            retValue = this.GetBlendingLevelControl().GetBlendingLevel();
        }
        GC.KeepAlive( this );
        return retValue;
    }

    public virtual void SetBlendingLevel( int blendingLevel )
    {
        // Requests are ignored when adjustment is unsupported, matching the guard in
        // GetBlendingLevel.
        if( this.IsBlendingLevelAdjustmentSupported()) {
            this.GetBlendingLevelControl().SetBlendingLevel( blendingLevel );
        }
        GC.KeepAlive( this );
    }

    // ========================== ========================== ==========================
    public float GetTransmissionCorrectionCoefficient()
    {
        IRSensor refSensor = this._irSensor.get();
        GC.KeepAlive( this );
        // The coefficient is read from the sensor object, not from the upgraded-features header.
        float value = refSensor.GetTransmissionCorrectionCoeff();
        GC.KeepAlive( this );
        return value;
    }

    public float SetTransmissionCorrectionCoefficient( float transmissionCorrectionCoeff )
    {
        IRSensor refSensor = this._irSensor.get();
        GC.KeepAlive( this );
        refSensor.SetTransmissionCorrectionCoeff( transmissionCorrectionCoeff );
        // The value read back after the write is returned instead of the argument, so callers see
        // what the sensor kept.
        float value = refSensor.GetTransmissionCorrectionCoeff();
        GC.KeepAlive( this );
        return value;
    }

    // ========================== ========================== ==========================
    public virtual double GetTemperatureValueUnderDifferentAssumptions( 
                                                                    double temperatureC, 
                                                                    double origEmiss, 
                                                                    double origBGTemp, 
                                                                    double origTransmission, 
                                                                    double newEmiss, 
                                                                    double newBGTemp, 
                                                                    double newTransmission )
    {
        return -274.15; // <- returning -indefinite temperature to indicate that this 
                        // function is "not implemented"
    }

    public double ConvertSensorValue2TempC( int frameIndex, float sensorValue, float em, float bgTempC, float transmissionCoeff )
    {
        float tempC = 0.0f;
        // tempC starts at 0 and is filled by the sensor through ref. The float result is widened
        // to double on return.
        this._irSensor.op_MemberSelection().ConvertSensorValue2TempC( frameIndex, sensorValue, em, bgTempC, transmissionCoeff, ref tempC );
        GC.KeepAlive( this );
        return tempC;
    }

    public double ConvertTempC2SensorValue( int frameIndex, float tempC, float em, float bgTempC, float transmissionCoeff )
    {
        float sensorValue = 0.0f;
        // This is the inverse conversion. It starts from 0 and returns the sensor value the sensor
        // wrote, widened to double.
        this._irSensor.op_MemberSelection().ConvertTempC2SensorValue( frameIndex, tempC, em, bgTempC, transmissionCoeff, ref sensorValue );
        GC.KeepAlive( this );
        return sensorValue;
    }

    public override float GetEmissivity()
    {
        return this.GetEmissivity_ImageTypeSpecific();
    }

    public override float SetEmissivity( float newEmissivity )
    {
        // The emissivity is normalised first, and GetNormalizedEmissivityValue may throw on bad
        // input. The hook is called only when the normalised value differs from the current one.
        // The return value is what the hook reports after writing, or the normalised value when
        // nothing was written.
        float normalizedEmissivity = this.GetNormalizedEmissivityValue( true, newEmissivity );
        if( this.GetEmissivity() != normalizedEmissivity ) {
            normalizedEmissivity = this.SetEmissivity_ImageTypeSpecific( normalizedEmissivity );
        }
        return normalizedEmissivity;
    }

    public override float GetBackgroundTemp( TemperatureUnit desiredTempUnits )
    {
        float bgTemp;
        // Background temperature is stored in Celsius, so only non-Celsius requests go through
        // ConvertTemp.
        TemperatureUnit tu = this.GetTemperatureDataUnits( desiredTempUnits );
        if( TemperatureUnit.Celsius != tu ) {
            float bgTempC = this.GetBackgroundTempC_ImageTypeSpecific();
            TempHelpers.ConvertTemp( ref bgTempC, TemperatureUnit.Celsius, tu );
            bgTemp = bgTempC;
        } else {
            bgTemp = this.GetBackgroundTempC_ImageTypeSpecific();
        }
        return bgTemp;
    }

    public override float SetBackgroundTemp( float newBgTemp, TemperatureUnit newBgTempUnits )
    {
        float retValC, retValTU;
        TemperatureUnit tu = this.GetTemperatureDataUnits( newBgTempUnits );
        // The input is validated in the caller's units before any conversion. When IsValidTemp
        // reports false, 0.0f is returned and nothing is written.
        if( false == TempHelpers.IsValidTemp( true, newBgTemp, tu )) {
            GC.KeepAlive( this );
            return 0.0f;
        }

        float newBgTempC = newBgTemp;
        // The value is converted to Celsius because the display bounds and the storage hook both
        // work in Celsius.
        TempHelpers.ConvertTemp( ref newBgTempC, tu, TemperatureUnit.Celsius );
        retValC = this.GetBackgroundTempC();
        {
            float minVal = this.GetMinDisplayTempC( -1 );
            float maxVal = this.GetMaxDisplayTempC( -1 );
            // Out-of-range or unchanged values are not written, but the current value is still
            // returned in the caller's units. For example, a request of 212 F (100 C) with a
            // display maximum of 80 C and a current 25 C returns 77 F.
            if( base.IsValidBgTempC( false, newBgTempC, minVal, maxVal ) &&
                    retValC != newBgTempC ) {
                retValC = this.SetBackgroundTempC_ImageTypeSpecific( (float) newBgTempC );
            }
        }
        if( TemperatureUnit.Celsius != tu ) {
            retValTU = retValC;
            TempHelpers.ConvertTemp( ref retValTU, TemperatureUnit.Celsius, tu );
        } else {
            retValTU = retValC;
        }
        GC.KeepAlive( this );
        return retValTU;
    }

    public override float GetBackgroundTempC()
    {
        return this.GetBackgroundTemp( TemperatureUnit.Celsius );
    }

    public override long GetCaptureDateTimeInWindowsFormat()
    {
        long winDate = this.GetCaptureDateTimeInWindowsFormat_ImageTypeSpecific();
        // A capture time of zero or below is treated as missing and throws ApplicationException.
        if( winDate <= 0 ) {
            throw new System.ApplicationException("captureDateTime");
        }
        return winDate;
    }

    public virtual int GetMovieTimeOffsetInMilliseconds( int frameIndex )
    {
        int captureTimeOffsetInMilliseconds = this._irSensor.op_MemberSelection().GetMovieTimeOffsetInMilliseconds( frameIndex );
        // A negative frame offset from the sensor throws instead of being returned.
        if( captureTimeOffsetInMilliseconds < 0 ) {
            throw new System.ApplicationException("captureOffset");
        }
        GC.KeepAlive( this );
        return captureTimeOffsetInMilliseconds;
    }

    public override long GetCalibrationDate()
    {
        // The calibration date comes directly from camera info in Windows format and is not
        // decoded.
        long returnValue = this._cameraInfo.op_MemberSelection().GetCalibrationDateInWindowsFormat();
        GC.KeepAlive( this );
        return returnValue;
    }

    public override string GetTIDeviceModelName()
    {
        return this.GetTIDeviceModelName_ImageTypeSpecific();
    }

    public override string GetTIDeviceSerialNumber()
    {
        return this.GetTIDeviceSerialNumber_ImageTypeSpecific();
    }

    public uint GetEncodedTIDeviceSoftwareVersion()
    {
        // The encoded values from camera info are returned as they are; nothing here decodes them.
        uint encodedTIDeviceSoftwareVersion = this._cameraInfo.op_MemberSelection().GetOCAVersion();
        GC.KeepAlive( this );
        return encodedTIDeviceSoftwareVersion;
    }

    public uint GetEncodedTIDeviceFirmwareVersion()
    {
        uint encodedTIDeviceFirmwareVersion = this._cameraInfo.op_MemberSelection().GetDSPVersion();
        GC.KeepAlive( this );
        return encodedTIDeviceFirmwareVersion;
    }

    public override long GetTIDeviceCalibrationDateInWindowsFormat()
    {
        // The unsigned encoded value is cast to long. A value with the top bit set becomes
        // negative and yields -1.
        long encodedCalibrationDate = (long) this._cameraInfo.op_MemberSelection().GetEncodedCalibrationDate64();
        if( encodedCalibrationDate < 0 ) {
            GC.KeepAlive( this );
            return -1;
        }

        uint calCorrDate = 0;
        byte run = 0, delay = 0;
        ushort sensor = 0;
        // A decode failure also yields -1. The conversion then receives sensor, run and delay,
        // with 0u as its last argument.
        if( false == TimeCodingModule.DecodeCalibrationVersion( encodedCalibrationDate, ref sensor, ref run, ref delay, ref calCorrDate )) {
            GC.KeepAlive( this );
            return -1;
        }

        long calibrationDateInWindowsFormat = TimeCodingModule.CalDate2Windows( sensor, run, delay, 0u );
        GC.KeepAlive( this );
        return calibrationDateInWindowsFormat;
    }

    public int GetTIDeviceCalibrationRun()
    {
        return this.GetTIDeviceCalibrationRun_ImageTypeSpecific();
    }

    public override IRLENS_TYPE GetIRLensType()
    {
        return this.GetIRLensType_ImageTypeSpecific();
    }

    public override string GetIRLensDescription()
    {
        return this.GetIRLensDescription_ImageTypeSpecific();
    }

    public override string GetIRLensSerialNumber()
    {
        return this.GetIRLensSerialNumber_ImageTypeSpecific();
    }

    public IRLENS_TYPE GetAddOnIRLensType()
    {
        return this.GetAddOnIRLensType_ImageTypeSpecific();
    }

    public string GetAddOnIRLensDescription()
    {
        return this.GetAddOnIRLensDescription_ImageTypeSpecific();
    }

    public string GetAddOnIRLensSerialNumber()
    {
        return this.GetAddOnIRLensSerialNumber_ImageTypeSpecific();
    }

    public override Rectangle GetColdPointIRSensorLocation( int frameIndex )
    {
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        Rectangle r;
        // Hot and cold points are returned as rectangles of zero width and height at the sensor
        // location.
        Point     p = localSensor.GetMinTempLocation( frameIndex );
        r = new Rectangle( p.X, p.Y, 0, 0 );
        GC.KeepAlive( this );
        return r;
    }

    public override float GetColdPointTempC( int frameIndex )
    {
        float tempC = 0.0f;

        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        // tempC starts at 0 and is filled by the sensor through ref.
        localSensor.GetMinTempC( frameIndex, 
                                 ref tempC );
        GC.KeepAlive( this );
        return tempC;
    }

    public override Rectangle GetHotPointIRSensorLocation( int frameIndex )
    {
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        Rectangle r;
        Point     p = localSensor.GetMaxTempLocation( frameIndex );
        r = new Rectangle( p.X, p.Y, 0, 0 );
        GC.KeepAlive( this );
        return r;
    }

    public override float GetHotPointTempC( int frameIndex )
    {
        float tempC = 0.0f;

        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        localSensor.GetMaxTempC( frameIndex, ref tempC );
        GC.KeepAlive( this );
        return tempC;
    }

    public override float GetCenterPointTempC( int frameIndex )
    {
        int            imgDim = 0;
        double         emissCorrTransm = 0.0;
        double         tempC = 0.0;
        int            status = 0;
        // The centre location comes from the subclass. It is passed by ref, so GetTempMap may
        // adjust it. Only the scalar tempC is used. The returned map memory is owned by
        // MemoryBlockHandle and disposed when the using block ends.
        Rectangle      sensorRect = this.GetCenterPointIRSensorLocation();
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        using( MemoryBlockHandle tempMap = new MemoryBlockHandle( localSensor.GetTempMap( frameIndex, false, false, TemperatureUnit.Celsius, 
                                                                    ref sensorRect, ref status, ref tempC, 
                                                                    ref emissCorrTransm, ref imgDim, ref imgDim ))) {
            // Any nonzero status makes the method return 0.0f instead of the computed temperature.
            if( status != 0 ) {
                GC.KeepAlive( this );
                return 0.0f;
            }
            return (float) tempC;
        }
    }

    public override float GetAvgTempC( int frameIndex )
    {
        int            imgDim = 0;
        double         emissCorrTransm = 0.0;
        double         tempC = 0.0;
        int            status = 0;
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        // This GetTempMap overload takes no rectangle, and its scalar tempC is returned as the
        // average.
        using( MemoryBlockHandle tempMap = new MemoryBlockHandle( localSensor.GetTempMap( frameIndex, false, false, TemperatureUnit.Celsius,
                                                                    ref status, ref tempC, ref emissCorrTransm, 
                                                                    ref imgDim, ref imgDim ))) {
            if( status != 0 ) {
                GC.KeepAlive( this );
                return 0.0f;
            }
            return (float) tempC;
        }
    }

    public virtual void GetAutoscaleTemperatureRange( 
                                        int             frameIndex,
                                        TemperatureUnit desiredTempUnits, 
                                        bool            setMinAndMax, 
                                        float           minSpanC, 
                                        ref float       rangeMin, 
                                        ref float       rangeMax )
    {
        // init:
        int retValue;
        float midCen, max, diff, minSpan, coldtempC, hottempC;

        // The clamp range for autoscale is the wider of the calibrated and display limits. Its
        // lower bound is the smaller of the two minima and its upper bound the larger of the two
        // maxima.
        float minCal = this.GetMinCalibratedTemp( -1, TemperatureUnit.Celsius );
        float calMinAndDisplayMin = Math.Min( minCal, this.GetMinDisplayTempC( -1 ));
        float maxCal = this.GetMaxCalibratedTemp( -1, TemperatureUnit.Celsius );
        float calMaxAndDisplayMax = Math.Max( maxCal, this.GetMaxDisplayTempC( -1 ));
        const float DEFAULT_MIN_SPAN_C = 0.001f;

        // An explicit finite minSpanC is used as given. NaN or either infinity falls back to the
        // minimum span the palette data stores for autoscale mode.
        if( false == Single.IsNaN( minSpanC ) && 
                              false == Single.IsInfinity( minSpanC )) {
            minSpan = minSpanC;
        } else {
            minSpan = this._paletteSettings.op_MemberSelection().GetIRPaletteData().ReadMinPaletteSpanCForAutoScaleMode();
        }

        coldtempC = this.GetColdPointTempC( frameIndex ); 
        hottempC  = this.GetHotPointTempC( frameIndex );
        // The outputs are set to the raw cold and hot temperatures before the span check. If the
        // check below throws, rangeMin and rangeMax still hold those values.
        rangeMin = coldtempC;
        rangeMax = hottempC;

        // A minimum span below 0.1 throws ApplicationException. A NaN span read from the palette
        // does not trigger this, because comparisons with NaN are false.
        if( minSpan < 0.1f ) {
            throw new System.ApplicationException("");
        }

        diff = (float) (rangeMax - rangeMin);
        // A range narrower than the minimum span is widened symmetrically about its centre. For
        // example, cold 20.0 and hot 20.5 with span 2 give centre 20.25 and range 19.25 to 21.25.
        if( diff < minSpan ) {
            float minsSpanHalf, fCen;
            minsSpanHalf = (float) (minSpan * 0.5f);
            fCen = (float) (rangeMin + diff * 0.5f);
            rangeMin = (float) (fCen - minsSpanHalf);
            rangeMax = (float) (fCen + minsSpanHalf);
        }

        // The range is then adjusted against the calibrated/display bounds, with
        // DEFAULT_MIN_SPAN_C 0.001 passed as a second span value. A nonzero result throws.
        retValue = TempConversionModule.AdjustColdHotPointsInAutoScaleMode( minSpan, 
                                                                            DEFAULT_MIN_SPAN_C, 
                                                                            calMinAndDisplayMin, 
                                                                            calMaxAndDisplayMax, 
                                                                            ref rangeMin, 
                                                                            ref rangeMax );
        if( 0 != retValue ) {
            throw new System.ApplicationException("");
        }

        // The palette scale is written in Celsius, before any unit conversion. The local named max
        // holds the minimum for the first write. A failed write throws ApplicationException.
        if( setMinAndMax ) {
            max = rangeMin;
            retValue = this._paletteSettings.op_MemberSelection().SetScaleMin( max );
            if( (0 != retValue) ) {
                throw new System.ApplicationException("");
            }
            max = rangeMax;
            retValue = this._paletteSettings.op_MemberSelection().SetScaleMax( max );
            if( (0 != retValue) ) {
                throw new System.ApplicationException("");
            }
        }
        // Only the returned values are converted to the requested unit; the palette keeps Celsius.
        if( TemperatureUnit.Celsius != desiredTempUnits ) {
            midCen = (float) rangeMin;
            TempHelpers.ConvertTemp( ref midCen, TemperatureUnit.Celsius, desiredTempUnits );
            rangeMin = (float) midCen;
            max = (float) rangeMax;
            TempHelpers.ConvertTemp( ref max, TemperatureUnit.Celsius, desiredTempUnits );
            rangeMax = (float) max;
        }
        GC.KeepAlive( this );
    }

    public virtual void GetAutoscaleTemperatureRange( 
                                        TemperatureUnit desiredTempUnits, 
                                        bool            setMinAndMax, 
                                        float           minSpanC, 
                                        ref float       rangeMin, 
                                        ref float       rangeMax )
    {
        // This overload uses frame 0.
        this.GetAutoscaleTemperatureRange( 0, desiredTempUnits, setMinAndMax, minSpanC,
                                           ref rangeMin, ref rangeMax );
    }

    public override Size GetIRBitmapSize()
    {
        // The size comes from the mapper, so it depends on the current zoom and PIP mode.
        Size irBitmapSize = this.GetCoordinatesMapper().GetZoomAdjustedBitmapSize();
        GC.KeepAlive( this );
        return irBitmapSize;
    }

    public override Rectangle GetIRBitmapRect()
    {
        Size irBitmapSize = this.GetIRBitmapSize();
        Point p = new Point( 0, 0 );
        Rectangle irBitmapRect = new Rectangle( p, irBitmapSize );
        GC.KeepAlive( this );
        return irBitmapRect;
    }

    public override Rectangle GetIRAreaRect()
    {
        // The IR area's position within the bitmap is also taken from the mapper's current mode.
        Rectangle irAreaRect = this.GetCoordinatesMapper().GetIRAreaLocationOnBitmap();
        GC.KeepAlive( this );
        return irAreaRect;
    }

    public override Size GetTIDeviceIRSensorSize()
    {
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        Size tiDeviceIRSensorSize = localSensor.GetSize();
        GC.KeepAlive( this );
        return tiDeviceIRSensorSize;
    }

    public Size GetTIDeviceVLSensorSize()
    {
        // Without a movie the VL size is 0 by 0. Otherwise it equals the control-image size read
        // from the video segment.
        if( false == this.ContainsEmbeddedControlMovie()) {
            Size retValue = new Size(0,0);
            GC.KeepAlive( this );
            return retValue;
        } else {
            GC.KeepAlive( this );
            return this.GetControlImageSize();
        }
    }

    public Rectangle GetIRSensorRect()
    {
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        Rectangle irSensorRect = localSensor.GetSensorRect();
        GC.KeepAlive( this );
        return irSensorRect;
    }

    public Bitmap GetIRBitmap( 
                                        int frameIndex, 
                                        bool getPIPScaledData, 
                                        int requiredWidth, 
                                        int requiredHeight, 
                                        PixelFormat requiredPixelFormat, 
                                        InterpolationMode requiredInterpolation )
    {
        // pipModeSize is always false and alpha -1 here. The caller controls only
        // getPIPScaledData, size, pixel format and interpolation.
        return this.BuildIRBitmapInternal( frameIndex, getPIPScaledData,
                                            requiredWidth, requiredHeight, 
                                            false, -1, 
                                            requiredPixelFormat, requiredInterpolation );
    }

    public Bitmap GetIRBitmapForFusion( 
                                            int frameIndex,
                                            bool includeVLImage,
                                            int requiredWidth,
                                            int requiredHeight,
                                            int requiredBlendingLevel,
                                            bool requiredPIP,
                                            PixelFormat requiredPixFormat,
                                            InterpolationMode requiredIRInterpolation,
                                            InterpolationMode requiredVLInterpolation,
                                            float rotationAngle )
    {
        // The blending level is clamped to 0..255: -5 becomes 0, 300 becomes 255 and 128 is
        // unchanged.
        int        alphaValue       = (requiredBlendingLevel < 0) ? 0 : ((requiredBlendingLevel > 255) ? 255 : requiredBlendingLevel );
        // A PIP request is dropped when PIP is unsupported, so it cannot trigger blending below.
        bool bPIP             = (false == this.IsPIPModeSupported()) ? false : requiredPIP;
        int  normalizedWidth  = requiredWidth;
        int  normalizedHeight = requiredHeight;
        Size irSensorSize     = this.GetIRBitmapSize();

        // A width or height of zero or below defaults to the mapper's zoom-adjusted IR size. For
        // example, 0 by 480 with a 320 by 240 bitmap gives 320 by 480.
        if( 0 >= requiredWidth) {
            normalizedWidth = irSensorSize.Width;
        }
        if( 0 >= requiredHeight) {
            normalizedHeight = irSensorSize.Height;
        }

        // Size, pixel format and both interpolation modes are checked before any generator is
        // built. Each failure throws ArgumentException naming the parameter.
        if( false == IR_ACCESS_CONSTANT.IsValidBitmapSize( normalizedWidth,normalizedHeight ) ) {
            throw new System.ArgumentException("requiredWidth/requiredHeight");
        }

        if( false == IR_ACCESS_CONSTANT.IsSupportedPixelFormat( requiredPixFormat )) {
            throw new System.ArgumentException("requiredPixFormat");
        }
        if( false == IRMovieObjectBase.IsSupportedIRInterpolationMode( requiredIRInterpolation )) {
            throw new System.ArgumentException("requiredIRInterpolation");
        }
        if( false == IRMovieObjectBase.IsSupportedVLInterpolationMode( requiredVLInterpolation )) {
            throw new System.ArgumentException("requiredVLInterpolation");
        }

        Bitmap irBitmap;

        // When IsBlendingRequired is false, a plain IR bitmap is built without PIP scaling and
        // with alpha -1.
        if( false == this.IsBlendingRequired( alphaValue, bPIP )) {
            // Don't need any VL image for obtaining an IR image...
            irBitmap = this.BuildIRBitmapInternal( frameIndex, false, 
                                                    normalizedWidth, normalizedHeight,
                                                    false, -1,
                                                    requiredPixFormat, requiredIRInterpolation );
        } else {
            // Preparation for generating Fused image..
            int       errCode = IR_ACCESS_OK;
            IRSensor refSensor = this._irSensor.get();
            GC.KeepAlive( this );
            // The fused path wraps an IRBitmapGenerator over the tcMapper and sensor in a
            // FusedIRBitmapGenerator. That generator also gets the video segment, the frame map
            // and, only when includeVLImage is set, the VL thumbnail.
            IRBitmapGenerator irBitmapGenerator = IRBitmapGenerator.Init( this._tcMapper.get(), refSensor );

            IThumbnailImageData thumbVLImage = null;
            if( includeVLImage) {
                thumbVLImage = IIRDataServices.GetTIDeviceSideThumbnailDataSourceControlImage(this.GetLoader(), false);
            }

            VideoDataHandle  videoSegment = this._videoSegment;
            VideoFrameHandle frameMapSegment = this._frameMapSegment;
            FusedIRBitmapGenerator fusedIRBitmapGenerator = FusedIRBitmapGenerator.Init( irBitmapGenerator, 
                                                                                            videoSegment.Get(),
                                                                                            frameMapSegment.Get(),
                                                                                            thumbVLImage);

            // The current emissivity, background temperature in Celsius and transmission
            // coefficient are read at call time. The clamped alpha and normalised size are passed
            // on.
            irBitmap = fusedIRBitmapGenerator.GenerateIRBitmapForFusion( 
                                                                        frameIndex,
                                                                        bPIP,
                                                                        this.GetEmissivity(),
                                                                        this.GetBackgroundTempC(),
                                                                        this.GetTransmissionCorrectionCoefficient(),
                                                                        -1, -1, -1, alphaValue,
                                                                        normalizedWidth,
                                                                        normalizedHeight,
                                                                        0, 0, 
                                                                        requiredPixFormat,
                                                                        requiredIRInterpolation,
                                                                        requiredVLInterpolation,
                                                                        ref errCode );
         }

        // NaN passes this test because NaN != 0 is true. RotateImageDirect then turns NaN into 0
        // and leaves the bitmap unrotated.
        if( 0.0 != rotationAngle) {
            irBitmap = RotateImageDirect( irBitmap, rotationAngle );
        }
        return irBitmap;
    }

    public Bitmap GetFusedBitmap( 
                                    int frameIndex,
                                    int requiredWidth,
                                    int requiredHeight,
                                    int requiredBlendingLevel,
                                    bool requiredPIP,
                                    PixelFormat requiredPixFormat,
                                    InterpolationMode requiredIRInterpolation,
                                    InterpolationMode requiredVLInterpolation )
    {
        // Passing NaN as the angle means no rotation, through the NaN handling in
        // RotateImageDirect.
        return this.GetIRBitmapForFusion( frameIndex,
                                            true,
                                            requiredWidth,
                                            requiredHeight,
                                            requiredBlendingLevel,
                                            requiredPIP,
                                            requiredPixFormat,
                                            requiredIRInterpolation,
                                            requiredVLInterpolation,
                                            float.NaN );
    }

    public Bitmap GetFusedBitmap( 
                                    int frameIndex,
                                    int requiredWidth,
                                    int requiredHeight,
                                    int requiredBlendingLevel,
                                    bool requiredPIP,
                                    PixelFormat requiredPixFormat,
                                    InterpolationMode requiredIRInterpolation,
                                    InterpolationMode requiredVLInterpolation,
                                    float rotationAngle )
    {
        return this.GetIRBitmapForFusion( frameIndex,
                                            true,
                                            requiredWidth,
                                            requiredHeight,
                                            requiredBlendingLevel,
                                            requiredPIP,
                                            requiredPixFormat,
                                            requiredIRInterpolation,
                                            requiredVLInterpolation,
                                            rotationAngle );
    }

   public virtual Bitmap GetThumbnail( float rotationAngle )
    {
        Bitmap thumbnailBitmap;
        // The thumbnail is held in a BitmapHandle while it is looked up. Without thumbnail data
        // the handle stays empty, and RotateImageDirect returns a null input as it is.
        using( BitmapHandle refBitmap = new BitmapHandle()) {
            IThumbnailImageData tmbImgHolder = IIRDataServices.GetTIDeviceSideThumbnailData(this.GetLoader(), false);
            if( null != tmbImgHolder ) {
                refBitmap.reset(tmbImgHolder.GetThumbnailImage());
            }
            thumbnailBitmap = IRMovieObjectBase.RotateImageDirect( refBitmap.release(), rotationAngle );
        }
        GC.KeepAlive( this );
        return thumbnailBitmap;
    }

    public Bitmap GetControlImageBitmap( 
                                        int frameIndex, 
                                        int requiredWidth, 
                                        int requiredHeight, 
                                        PixelFormat requiredPixelFormat, 
                                        InterpolationMode requiredInterpolation )
    {
        return null;
   }

    public static IRMovieObjectBase LoadFromFile( 
                                                        string fileName, 
                                                        uint openFlags, 
                                                        ref ImageTypes fileType, 
                                                        ref int err )
    {
        // fileType is reset first, so every early return leaves the default value.
        fileType = default( ImageTypes );
        // A null or empty name sets err to ERROR_INVALID_PARAMETER (87) without opening anything.
        if( null == fileName || 0 == fileName.Length ) {
            err = ERROR_INVALID_PARAMETER;
            return null;
        }

        // LoadIS2 sets err on failure. A null loader then returns null with that err left in
        // place.
        using( LoaderHandle is2LoaderPtr = new LoaderHandle(IS2.IS2Loader.LoadIS2( fileName, openFlags, ref err ))) {
            if( null == is2LoaderPtr.Get()) {
                return null;
            }
            // A second LoaderHandle built from the first is what is passed on, while the using
            // block disposes the first handle when the method exits.
            LoaderHandle is2LoaderPtrValue = new LoaderHandle(is2LoaderPtr);
            return LoadFromIS2Loader( is2LoaderPtrValue, openFlags, ref fileType, ref err);
        }
    }

    public static IRMovieObjectBase LoadFromRAM( 
                                                        LoaderHandle loader, 
                                                        uint openFlags, 
                                                        ref ImageTypes fileType, 
                                                        ref int err )
    {
        try {
            // The caller's loader is disposed in finally, even when LoadFromIS2Loader throws, so
            // the caller must not use it after this call.
            LoaderHandle tmp = new LoaderHandle(loader);
            return IRMovieObjectBase.LoadFromIS2Loader( tmp, openFlags, ref fileType, ref err );
        } finally {
            if( loader != null ) {
                loader.Dispose();
            }
        }
    }

    /// <summary>
    /// This empty hook is for subclasses that need to prepare data before saving.
    /// </summary>
    public virtual void PrepareForSave( bool persistingToDisk )
    {
    }


    public virtual byte[] GetMovieBlob( ref Size nativeMovieDimensions )
    {
        // These base defaults report no movie blob and -1 by -1 dimensions. Overlays, frame map,
        // frame rate and file type below likewise return empty or unknown values unless
        // overridden.
        nativeMovieDimensions = new Size(-1,-1);
        GC.KeepAlive( this );
        return null;
    }

    public virtual bool GetOverlays( 
                                        int frameIndex, 
                                        OverlayFrameChoice frameChoice,
                                        Rectangle displayRect, 
                                        ref IImageFrame[] frameArray, 
                                        TemperatureUnit units )
    {
        return false;
    }

    public virtual IImageFrame[] GetOverlays( 
                                        int frameIndex, 
                                        OverlayFrameChoice frameChoice,
                                        Rectangle displayRect, 
                                        TemperatureUnit units )
    {
        return null;
    }

    public virtual FrameMapEntry[] GetFrameMap()
    {
        GC.KeepAlive( this );
        return null; // Default behavior...
    }

    public virtual int GetFramesPerSecond()
    {
        GC.KeepAlive( this );
        return 0;
    }

    public virtual FILE_TYPE GetFileType()
    {
        GC.KeepAlive( this );
        return FILE_TYPE.FILE_TYPE_UNKNOWN;
    }

    public override Size GetControlImageSize()
    {
        Size imgSize;
        // Without a movie the control image is 0 by 0.
        if( false == this.ContainsEmbeddedControlMovie()) {
            Size retValue = new Size(0, 0);
            GC.KeepAlive( this );
            return retValue;
        }
        VideoDataHandle videoSegmentPtr = this._videoSegment;
        {
            // Width and height are read as ushort fields, so each lies in 0..65535.
            ushort wF1 = this._videoSegment.op_MemberSelection().ReadDataWidthField();
            ushort wF2 = videoSegmentPtr.op_MemberSelection().ReadDataHeightField();
            imgSize = new Size( wF1, wF2 );
        }
        GC.KeepAlive( this );
        return imgSize;
    }

    public virtual Rectangle GetSensorPixelsRect( bool expandedData )
    {
        Rectangle sensorRect;
        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        sensorRect = new Rectangle();
        // The expanded rectangle starts at the origin and uses the PIP area size that the video
        // segment computes from the sensor size. This happens only when expandedData is set and a
        // video segment exists. Otherwise the sensor's own rectangle is returned.
        if( expandedData == true && null != this._videoSegment.Get()) {
            Rectangle normalSensorRect;
            Size  sensorSize = localSensor.GetSize();
            Size  newSensorSize = this._videoSegment.op_MemberSelection().GetPIPAreaSize( sensorSize );
            normalSensorRect = new Rectangle( 0, 0, newSensorSize.Width, newSensorSize.Height );
            sensorRect = normalSensorRect;
        } else {
            sensorRect = localSensor.GetSensorRect();
        }
        GC.KeepAlive( this );
        return sensorRect;
    }

    public static string GetSettingsValue( string settingsString, string keyName )
    {
        string[] keyAndValue;
        string foundValue = string.Empty;
        if( false == string.IsNullOrEmpty( settingsString ))  {
            // The first and last characters are dropped, which are the braces in the sample
            // format. A two-character input such as "{}" leaves an empty body and returns an empty
            // string.
            string settingsBody = settingsString.Substring( 1, settingsString.Length - 2 );
            if( settingsBody.Length > 0 ) {
                char[] a1ch1 = new char[] { ',' };
                string[] parArray1s = settingsBody.Split( a1ch1 );
                // Pairs are split on commas, then each pair on colons. Only the first two pieces
                // are used, with surrounding double quotes trimmed. For example,
                // "RotationAngle":"90" gives key RotationAngle and value 90.
                for( int j = 0; j < parArray1s.Length; j = j + 1 ) {
                    string pair = parArray1s[ j ];
                    char[] a1ch2 = new char[] { ':' };
                    keyAndValue = pair.Split( a1ch2 );
                    // Pieces with no colon are skipped.
                    if( null != keyAndValue && 1 < keyAndValue.Length ) {
                        char[] a1ch3 = new char[] { '"' };
                        string key = keyAndValue[ 0 ].Trim( a1ch3 );
                        char[] a1ch4 = new char[] { '"' };
                        string value = keyAndValue[ 1 ].Trim( a1ch4 );
                        // The first matching key wins. When no key matches, the result stays
                        // string.Empty.
                        if( 0 == keyName.CompareTo( key )) {
                            foundValue = value;
                            break;
                        }
                    }
                }
            }
        }
        return foundValue;
        // -- Sample format of the I2L PresentationSettings segment:
        //  {"PaletteOriginalStart":"-121.700001","PaletteOriginalEnd":"725.599976",
        //   "PaletteOriginalBgTemp":"2712.232178","PaletteVersion":"0","__other":"*""}

    }

    public override string GetPresentationSettingsValue( string keyName )
    {
        // init:
        string retValStr = string.Empty;

        {
            // This instance version returns string.Empty when the key is missing or the settings
            // are empty.
            string presentationStr = this.GetPresentationSettings();
            retValStr = IRMovieObjectBase.GetSettingsValue( presentationStr, keyName );
        }

        GC.KeepAlive( this );
        return retValStr;
    }

    public static string GetPresentationSettingsValue( 
                                                        IS2.IS2Loader loader, 
                                                        string keyName )
    {
        string        retValStr = null;
        IS2.TextDataSegment seg;
        // This static version looks up the text segment named PresentationSettings. It returns
        // null when that segment is missing or unreadable, and an empty string when the segment
        // exists but lacks the key. GetCurrentRotationAngle relies on that difference.
        int         segIdx = loader.FindNamedTextSegment("PresentationSettings");
        if( segIdx >= 0 ) {
            seg = loader.GetTextDataSegment( segIdx );
            if( null != seg ) {
                string presentationStr = seg.GetPropertyValue();
                retValStr = IRMovieObjectBase.GetSettingsValue( presentationStr, keyName );
            }
        }
        return retValStr;
    }

    public override bool ContainsAudioSegment()
    {
        bool retValue;
        // A negative index from FindFirstSegmentOfType means no audio segment exists.
        if( 0 > this._loader.op_MemberSelection().FindFirstSegmentOfType(IS2.SegmentType.ST_AUDIO)) {
            retValue = false;
        } else {
            retValue = true;
        }
        GC.KeepAlive( this );
        return retValue;
    }

    public IRSensor2IRBitmapCoordinatesMapper GetCoordinatesMapper()
    {
        // Once built, the mapper is returned from the handle, so every caller shares one mapper
        // and its zoom and PIP state.
        IRSensor2IRBitmapCoordinatesMapper retMapper = this._mapper.get();
        if( retMapper != null) {
            GC.KeepAlive( this );
            return retMapper;
        }

        Size defPIPImageSize;
        Size defStdTargetImageSize = this.GetStandardTargetImageSize();
        defPIPImageSize = this.GetStandardPIPImageSize();
        float fFov;
        // Without a movie the VL-to-IR area ratio is 1.0. Otherwise it is read from the video
        // segment for PIP mode.
        if( false == this.ContainsEmbeddedControlMovie()) {
            fFov = 1.0f;
        } else {
            fFov = this._videoSegment.op_MemberSelection().GetVLAreaSizeToIRAreaSizeRatioInPIPMode();
        }

        IRSensor localSensor = this._irSensor.get();
        GC.KeepAlive( this );
        // The mapper is built from the sensor size, the standard target and PIP sizes from the
        // subclass, and the PIP mode current at creation time.
        retMapper = new IRSensor2IRBitmapCoordinatesMapper( 
                                                      localSensor.GetSize(),
                                                      defStdTargetImageSize, 
                                                      this.GetPIPMode(), 
                                                      defPIPImageSize, 
                                                      fFov,
                                                      false );
        // The new mapper is cached so that later zoom, PIP and size changes all act on this one
        // instance.
        this._mapper.reset(retMapper);
        GC.KeepAlive( this );
        return retMapper;
    }

    public float GetCurrentFractionalZoom()
    {
        float zoomFactor = this.GetCoordinatesMapper().GetFractionalZoom();
        GC.KeepAlive( this );
        return zoomFactor;
    }

    public int GetMinSupportedIntegralZoomFactor()
    {
        int minSupportedIntegralZoomFactor = this.GetCoordinatesMapper().GetMinPossibleIntegralZoomFactor();
        GC.KeepAlive( this );
        return minSupportedIntegralZoomFactor;
    }


    public int GetMaxSupportedIntegralZoomFactor()
    {
        int maxSupportedIntegralZoomFactor = this.GetCoordinatesMapper().GetMaxPossibleIntegralZoomFactor();
        GC.KeepAlive( this );
        return maxSupportedIntegralZoomFactor;
    }

    public bool IsValidIntegralZoomFactor( 
                                            bool throwOnError, 
                                            int zoomFactor )
    {
        bool retValue;
        IRSensor2IRBitmapCoordinatesMapper refMapper = this.GetCoordinatesMapper();
        // Both bounds are inclusive. With a minimum of 1 and a maximum of 4, a factor of 4 is
        // valid and 5 is not.
        if( zoomFactor >= refMapper.GetMinPossibleIntegralZoomFactor() && zoomFactor <= refMapper.GetMaxPossibleIntegralZoomFactor()) {
            retValue = true;
        } else {
            retValue = false;
        }
        if( false == retValue && throwOnError) {
            throw new System.ArgumentException("zoomFactor");
        }
        GC.KeepAlive( this );
        return retValue;
    }

    public bool GetCurrentIntegralZoomFactor( bool throwOnError, ref int zoomFactor )
    {
        // GetIntegralZoom reports false when the current zoom is not integral. With throwOnError
        // set, that case throws; otherwise false is returned.
        if( false == this.GetCoordinatesMapper().GetIntegralZoom( ref zoomFactor)) {
            if( throwOnError) {
                throw new System.ApplicationException("Fractional zoom is in effect. Use 'FractionalZoom' property for zoom adjustments.");
            } else {
                GC.KeepAlive( this );
                return false;
            }
        }
        return true;
    }

    public bool ChangeFractionalZoom( 
                                            bool throwOnError, 
                                            float zoom, 
                                            ref bool integralZoomChanged )
    {
        int     origIntegralZoom = 0, newIntegralZoom = 0;
        bool    origHasIntegralZoom, newHasIntegralZoom;
        integralZoomChanged = false;

        IRSensor2IRBitmapCoordinatesMapper refMapper  = this.GetCoordinatesMapper();
        // The integral-zoom state is captured before the change, so it can be compared afterwards.
        origHasIntegralZoom = refMapper.GetIntegralZoom( ref origIntegralZoom);
        // When the mapper rejects the zoom, false is returned and integralZoomChanged stays false.
        if( false == refMapper.SetFractionalZoom( throwOnError, zoom )) {
            GC.KeepAlive( this );
            return false;
        }
        newHasIntegralZoom = refMapper.GetIntegralZoom( ref newIntegralZoom );
        // A change is reported when the zoom switches between integral and non-integral, or stays
        // integral with a different factor. For example, 2 to 2.5 and 2 to 3 report a change,
        // while 2.5 to 2.7 does not.
        if( origHasIntegralZoom != newHasIntegralZoom ) {
            integralZoomChanged = true;
        } else if( false != newHasIntegralZoom && newIntegralZoom != origIntegralZoom ) {
            integralZoomChanged = true;
        }
        GC.KeepAlive( this );
        return true;
    }

    public bool ChangeIntegralZoom( 
                                        bool throwOnError, 
                                        int integralZoom, 
                                        ref bool fractionalZoomChanged )
    {
        float   origFractionalZoom, newFractionalZoom;
        fractionalZoomChanged = false;
        IRSensor2IRBitmapCoordinatesMapper refMapper = this.GetCoordinatesMapper();
        origFractionalZoom = refMapper.GetFractionalZoom();
        if( false == refMapper.SetIntegralZoom( throwOnError, integralZoom )) {
            GC.KeepAlive( this );
            return false;
        }
        newFractionalZoom = refMapper.GetFractionalZoom();
        // The fractional zoom values are compared exactly as floats.
        if( origFractionalZoom != newFractionalZoom ) {
            fractionalZoomChanged = true;
        }
        GC.KeepAlive( this );
        return true;
    }

    public static bool GetCurrentRotationAngle( IS2.IS2Loader loader, bool throwOnError, ref float rotationAngle )
    {
        string  rotationAngleStr;
        bool    retValue = false;

        rotationAngle = 0.0f;
        // The lookup gives null only when the PresentationSettings segment is absent, which is the
        // only case that returns false.
        rotationAngleStr = GetPresentationSettingsValue( loader, "RotationAngle" );
        // -- Sample format of the I2L PresentationSettings segment:
        //  {"PaletteOriginalStart":"-121.700001","PaletteOriginalEnd":"725.599976",
        //   "PaletteOriginalBgTemp":"2712.232178","PaletteVersion":"0","__other":"*""}
        if( null != rotationAngleStr) {
            // A present but empty value counts as found with a 0 angle. Only a missing segment
            // makes this return false. float.Parse reads the text with the invariant culture's
            // number format and throws on text it cannot parse.
            if( false == string.IsNullOrEmpty( rotationAngleStr )) {
                rotationAngle = float.Parse( rotationAngleStr, CultureInfo.InvariantCulture );
            }
            retValue = true;
        }
        return retValue;

    }

    public bool GetCurrentRotationAngle( bool throwOnError, ref float rotationAngle )
    {
        rotationAngle = float.NaN;
        GC.KeepAlive( this );
        return true;
    }

    public bool ChangeRotationAngle( bool throwOnError, float rotationAngle, ref bool rotationAngleChanged )
    {
        rotationAngleChanged = true;
        GC.KeepAlive( this );
        return true;
    }

    public bool ChangeBaseIRImageBitmapSize(    Size newBaseSize, 
                                                ref bool sizeChanged, 
                                                ref bool fractionalZoomChanged, 
                                                ref bool integralZoomChanged, 
                                                ref bool minIntegralZoomChanged, 
                                                ref bool maxIntegralZoomChanged )
    {
        IRSensor2IRBitmapCoordinatesMapper refMapper = this.GetCoordinatesMapper();

        Size origBaseSize  = refMapper.GetBaseBitmapSize();

        // The base size is changed only when the new size differs and is a valid combination with
        // the current fractional zoom. Otherwise every flag is cleared and false is returned.
        if( (newBaseSize != origBaseSize) && IRSensor2IRBitmapCoordinatesMapper.IsValidBitmapSizeAndZoomCombination( newBaseSize, refMapper.GetFractionalZoom(), false )) {
            bool   origHasIntegralZoom, newHasIntegralZoom;
            int    origIntegralZoom = 0, newIntegralZoom = 0;
            Size   newOutputSize;
            int    origMinIntegralZoom, origMaxIntegralZoom;
            float  origFractionalZoom;
            Size   origOutputSize;

            newOutputSize = new Size();              
            // The integral zoom, output size, integral-zoom limits and fractional zoom are
            // captured before SetBaseBitmapSize. Each flag then reports whether its value changed.
            origHasIntegralZoom = refMapper.GetIntegralZoom( ref origIntegralZoom );
            origOutputSize  = refMapper.GetZoomAdjustedBitmapSize();
            origMinIntegralZoom = refMapper.GetMinPossibleIntegralZoomFactor();
            origMaxIntegralZoom = refMapper.GetMaxPossibleIntegralZoomFactor();
            origFractionalZoom = refMapper.GetFractionalZoom();
            refMapper.SetBaseBitmapSize( newBaseSize );

            newHasIntegralZoom = refMapper.GetIntegralZoom( ref newIntegralZoom );
            newOutputSize = refMapper.GetZoomAdjustedBitmapSize();
            integralZoomChanged = false;
            sizeChanged = (newOutputSize != origOutputSize) ? true : false;
            fractionalZoomChanged = ( origFractionalZoom != refMapper.GetFractionalZoom()) ? true : false;
            minIntegralZoomChanged = ( origMinIntegralZoom != refMapper.GetMinPossibleIntegralZoomFactor()) ? true : false;
            maxIntegralZoomChanged = ( origMaxIntegralZoom != refMapper.GetMaxPossibleIntegralZoomFactor()) ? true : false;
            // The integral-zoom flag follows the same rule as ChangeFractionalZoom: it is set by a
            // switch between integral and fractional, or by a different integral factor.
            if( origHasIntegralZoom != newHasIntegralZoom ) {
                integralZoomChanged = true;
            } else if( false != newHasIntegralZoom && newIntegralZoom != origIntegralZoom ) {
                integralZoomChanged = true;
            }
            GC.KeepAlive( this );
            return true;
        }

        // This is the no-change path: a size equal to the current one or an invalid combination.
        maxIntegralZoomChanged = false;
        minIntegralZoomChanged = false;
        integralZoomChanged = false;
        fractionalZoomChanged = false;
        sizeChanged = false;
        GC.KeepAlive( this );
        return false;
    }

    // ========================== ========================== ==========================
    public ulong MapIRImageBitmapPointsIntoIRSensorPoints( 
                                                            Point[] pointsOnIRBitmap,
                                                            int numPoints,
                                                            float floatZoom, 
                                                            bool pipMode )
    {
        // Library call may modify the floatZoom and the PIP-mode TEMPORARILY if those value 
        // values different from the 'native' value of the specified .IS2 object.
        IRSensor2IRBitmapCoordinatesMapper refMapper = this.GetCoordinatesMapper();

        // A null array, a count of zero or below, and a count that does not equal the array length
        // all throw before the mapper is touched.
        if( null == pointsOnIRBitmap ) {
            throw new System.ArgumentNullException("pointsOnIRBitmap");
        }
        if( 0 >= numPoints ) {
            throw new System.ArgumentException("numPoints");
        }
        if( numPoints != pointsOnIRBitmap.Length) {
            throw new System.ArgumentException("numPoints");
        }

        // An invalid combination of base size and requested zoom returns a 0 mask without mapping
        // any point.
        if( false == IRSensor2IRBitmapCoordinatesMapper.IsValidBitmapSizeAndZoomCombination( refMapper.GetBaseBitmapSize(), floatZoom, true )) {
            GC.KeepAlive( this );
            return 0;
        }
        bool pipModeLocal;
        // A PIP request is ignored when PIP is unsupported, so the mapping uses non-PIP geometry.
        if( false == this.IsPIPModeSupported()) {
            pipModeLocal = false;
        } else {
            pipModeLocal = pipMode;
        }

        bool  zoomModeChanged;
        float fZoomNative;
        bool  pipModeNative;
        // -- Determine if need to use temporary zoom mode
        {
            float fZoomRequested;
            pipModeNative = refMapper.GetPIPMode();
            fZoomNative = refMapper.GetFractionalZoom();
            fZoomRequested = floatZoom;
            zoomModeChanged = false;
            // The mapper is switched only when the requested PIP mode or zoom differs from its
            // own. The zoom is compared as exact floats.
            if( pipModeNative != pipModeLocal || fZoomRequested != fZoomNative ) {
                refMapper.ChangeMode( pipModeLocal, fZoomRequested );
                zoomModeChanged = true;
            }
        }
        // The mask from the mapper is returned as it is.
        ulong retMaskValue = refMapper.MapIRImageBitmapPointsIntoIRSensorPoints( pointsOnIRBitmap, numPoints );
        if( zoomModeChanged ) {
            // The mapper's own mode is restored, so the object's zoom and PIP settings are the
            // same after the call as before it.
            refMapper.ChangeMode( pipModeNative, fZoomNative );
        }
        GC.KeepAlive( this );
        return retMaskValue;
    }


    public ulong MapIRSensorPointsIntoIRImageBitmapPoints(
                                                Point[] pointsOnIRSensor,
                                                int numPoints,
                                                float floatZoom,
                                                bool pipMode )
    {
        // Library call may modify the floatZoom and the PIP-mode TEMPORARILY if those value 
        // values different from the 'native' value of the specified .IS2 object.
        IRSensor2IRBitmapCoordinatesMapper refMapper = this.GetCoordinatesMapper();

        // This performs the same argument checks and temporary mode switch as
        // MapIRImageBitmapPointsIntoIRSensorPoints, in the sensor-to-bitmap direction.
        if( null == pointsOnIRSensor) {
            throw new System.ArgumentNullException("pointsOnIRSensor");
        }
        if( 0 >= numPoints ) {
            throw new System.ArgumentException("numPoints");
        }
        if( numPoints != pointsOnIRSensor.Length ) {
            throw new System.ArgumentException("numPoints");
        }

        // An invalid combination returns a 0 mask without mapping anything.
        if( false == IRSensor2IRBitmapCoordinatesMapper.IsValidBitmapSizeAndZoomCombination( refMapper.GetBaseBitmapSize(), floatZoom, true )) {
            GC.KeepAlive( this );
            return 0;
        }
        bool pipModeLocal;
        if( false == this.IsPIPModeSupported()) {
            pipModeLocal = false;
        } else {
            pipModeLocal = pipMode;
        }

        bool  zoomModeChanged;
        float fZoomNative;
        bool  pipModeNative;
        // -- Determine if need to use temporary zoom mode
        {
            float fZoomRequested;
            pipModeNative = refMapper.GetPIPMode();
            fZoomNative = refMapper.GetFractionalZoom();
            fZoomRequested = floatZoom;
            zoomModeChanged = false;
            if( pipModeNative != pipModeLocal || fZoomRequested != fZoomNative ) {
                // The temporary mode switch is restored after mapping.
                refMapper.ChangeMode( pipModeLocal, fZoomRequested );
                zoomModeChanged = true;
            }
        }
        ulong retMaskValue = refMapper.MapIRSensorPointsIntoIRImageBitmapPoints( pointsOnIRSensor, numPoints );
        if( zoomModeChanged ) {
            refMapper.ChangeMode( pipModeNative, fZoomNative );
        }
        GC.KeepAlive( this );
        return retMaskValue;
    }

    public ulong MapIRImageBitmapRectsIntoIRSensorRects(
                                            Rectangle[] rectsOnBitmap,
                                            int numRects,
                                            float floatZoom,
                                            bool pipMode )
    {
        // Library call may modify the floatZoom and the PIP-mode TEMPORARILY if those value 
        // values different from the 'native' value of the specified .IS2 object.
        IRSensor2IRBitmapCoordinatesMapper refMapper = this.GetCoordinatesMapper();

        // Rectangles are validated and mapped with the same temporary-mode scheme as points.
        if( null == rectsOnBitmap) {
            throw new System.ArgumentNullException("rectsOnBitmap");
        }
        if( 0 >= numRects ) {
            throw new System.ArgumentException("numRects");
        }
        if( numRects != rectsOnBitmap.Length) {
            throw new System.ArgumentException("numRects");
        }

        if( false == IRSensor2IRBitmapCoordinatesMapper.IsValidBitmapSizeAndZoomCombination( refMapper.GetBaseBitmapSize(), floatZoom, true )) {
            GC.KeepAlive( this );
            return 0;
        }
        bool pipModeLocal;
        if( false == this.IsPIPModeSupported()) {
            pipModeLocal = false;
        } else {
            pipModeLocal = pipMode;
        }

        bool  zoomModeChanged;
        float fZoomNative;
        bool  pipModeNative;
        // -- Determine if need to use temporary zoom mode
        {
            float fZoomRequested;
            pipModeNative = refMapper.GetPIPMode();
            fZoomNative = refMapper.GetFractionalZoom();
            fZoomRequested = floatZoom;
            zoomModeChanged = false;
            if( pipModeNative != pipModeLocal || fZoomRequested != fZoomNative ) {
                refMapper.ChangeMode( pipModeLocal, fZoomRequested );
                zoomModeChanged = true;
            }
        }
        ulong retMaskValue = refMapper.MapIRImageBitmapRectsIntoIRSensorRects( rectsOnBitmap, numRects );
        if( zoomModeChanged ) {
            refMapper.ChangeMode( pipModeNative, fZoomNative );
        }
        GC.KeepAlive( this );
        return retMaskValue;
    }

    public ulong MapIRSensorRectsIntoIRImageBitmapRects(
                                            Rectangle[] rectsOnIRSensor,
                                            int numRects,
                                            float floatZoom,
                                            bool pipMode )
    {
        // Library call may modify the floatZoom and the PIP-mode TEMPORARILY if those value 
        // values different from the 'native' value of the specified .IS2 object.
        IRSensor2IRBitmapCoordinatesMapper refMapper = this.GetCoordinatesMapper();

        // This is the sensor-to-bitmap rectangle version of the same scheme.
        if( null == rectsOnIRSensor ) {
            throw new System.ArgumentNullException("rectsOnIRSensor");
        }
        if( 0 >= numRects ) {
            throw new System.ArgumentException("numRects");
        }
        if( numRects != rectsOnIRSensor.Length ) {
            throw new System.ArgumentException("numRects");
        }

        if( false == IRSensor2IRBitmapCoordinatesMapper.IsValidBitmapSizeAndZoomCombination( refMapper.GetBaseBitmapSize(), floatZoom, true )) {
            GC.KeepAlive( this );
            return 0;
        }
        bool pipModeLocal;
        if( false == this.IsPIPModeSupported()) {
            pipModeLocal = false;
        } else {
            pipModeLocal = pipMode;
        }

        bool  zoomModeChanged;
        float fZoomNative;
        bool  pipModeNative;
        // -- Determine if need to use temporary zoom mode
        {
            float fZoomRequested;
            pipModeNative = refMapper.GetPIPMode();
            fZoomNative = refMapper.GetFractionalZoom();
            fZoomRequested = floatZoom;
            zoomModeChanged = false;
            if( pipModeNative != pipModeLocal || fZoomRequested != fZoomNative ) {
                refMapper.ChangeMode( pipModeLocal, fZoomRequested );
                zoomModeChanged = true;
            }
        }
        ulong retMaskValue = refMapper.MapIRSensorRectsIntoIRImageBitmapRects( rectsOnIRSensor, numRects );
        if( zoomModeChanged ) {
            refMapper.ChangeMode( pipModeNative, fZoomNative );
        }
        GC.KeepAlive( this );
        return retMaskValue;
    }

    // ========================== ========================== ==========================
    public bool MapIRImageBitmapPointIntoIRSensorPoint( ref Point ptOnBitmap, ref Point ptOnIRSensor )
    {
        IRSensor2IRBitmapCoordinatesMapper refMapper = this.GetCoordinatesMapper();
        // Rectangle.Contains excludes the right and bottom edges. For a 320 by 240 bitmap,
        // (319,239) is inside, while (320,0) gets UNMAPPED_POINT and false.
        Size imgSize = refMapper.GetZoomAdjustedBitmapSize(); 
        Rectangle tmpRect = new Rectangle(0,0,imgSize.Width, imgSize.Height );
        if( false == tmpRect.Contains( ptOnBitmap )) {
            ptOnIRSensor = IRSensor2IRBitmapCoordinatesMapper.UNMAPPED_POINT;
            GC.KeepAlive( this );
            return false;
        }

        using( PointArrayHandle refArrayToConvertPt = new PointArrayHandle()) {
            Point[] inconvertiblePts;
            refArrayToConvertPt.reset(new Point[ 1 ]);
            inconvertiblePts = refArrayToConvertPt.GetPoints();
            inconvertiblePts[0] = ptOnBitmap;
            // The current zoom and PIP mode are passed, so no temporary mode switch happens. Bit 0
            // of the returned mask is read as the result for the single point.
            ulong returnCode = this.MapIRImageBitmapPointsIntoIRSensorPoints( inconvertiblePts, 
                                                                            1, 
                                                                            refMapper.GetFractionalZoom(), 
                                                                            this.GetPIPMode());
            // ptOnIRSensor receives the array contents even when bit 0 is clear.
            ptOnIRSensor = inconvertiblePts[0];
            if( 0 == ( returnCode & 1UL )) {
                return false;
            }
            return true;
        }
    }

    public bool MapIRSensorPointIntoIRImageBitmapPoint( ref Point ptOnIRSensor, ref Point ptOnBitmap )
    {
        IRSensor2IRBitmapCoordinatesMapper refMapper = this.GetCoordinatesMapper();
        using( PointArrayHandle refArrayToConvertPt = new PointArrayHandle()) {
            Point[] inconvertiblePts;
            refArrayToConvertPt.reset(new Point[ 1 ]);
            inconvertiblePts = refArrayToConvertPt.GetPoints();
            inconvertiblePts[0] = ptOnIRSensor;

            ulong returnCode = this.MapIRSensorPointsIntoIRImageBitmapPoints( inconvertiblePts, 
                                                                       1, 
                                                                       refMapper.GetFractionalZoom(), 
                                                                       this.GetPIPMode());
            // When bit 0 is clear, ptOnBitmap is set to UNMAPPED_POINT instead of the array
            // contents.
            if( 0 != ( returnCode & 1UL ))  {
                ptOnBitmap = inconvertiblePts[0];
                return true;
            }

            ptOnBitmap = IRSensor2IRBitmapCoordinatesMapper.UNMAPPED_POINT;
            return false;
        }
    }


    // ========================== ========================== ==========================

    public virtual float GetIRSensorTemp( 
                                            int frameIndex, 
                                            int sensorCol, 
                                            int sensorRow,
                                            float emissivity,
                                            float bgTempC,
                                            float transmissionCorrectionCoeff,
                                            TemperatureUnit desiredTempUnits )
    {
        // Emissivity, background temperature and transmission coefficient are each checked with
        // the throw flag set. A false result returns 0.0f.
        if( false == this.IsValidEmissivity(true, emissivity)) {
            return 0.0f;
        }

        if( false == this.IsValidBgTempC(true, bgTempC)) {
            return 0.0f;
        }

        if( false == this.IsValidTransmissionCorrectionCoeff( true, transmissionCorrectionCoeff)) {
            return 0.0f;
        }

        IRSensor irBitmapGenerator = this._irSensor.get();
        GC.KeepAlive( this );
        float irSensorTemp, tempC = 0.0f;
        TemperatureUnit tu = this.GetTemperatureDataUnits( desiredTempUnits );
        Point currPt = new Point( sensorCol, sensorRow );
        // The sensor computes Celsius from the emissivity as passed, without normalisation. A
        // nonzero error code throws ArgumentException.
        int errCode = irBitmapGenerator.GetTempC( frameIndex, currPt, emissivity, 
                                                    transmissionCorrectionCoeff, 
                                                    bgTempC, ref tempC);
        if( 0 != errCode) {
            throw new System.ArgumentException();
        }
        irSensorTemp = tempC;
        // The result is converted from Celsius into the unit resolved by GetTemperatureDataUnits.
        TempHelpers.ConvertTemp( ref irSensorTemp, TemperatureUnit.Celsius, tu );
        GC.KeepAlive( this );
        return irSensorTemp;
    }

    public virtual float GetIRImageBitmapTemp( 
                                                int frameIndex, 
                                                int bitmapCol, 
                                                int bitmapRow,
                                                float emissivity,
                                                float bgTempC,
                                                float transmissionCorrectionCoeff,
                                                TemperatureUnit desiredTempUnits )
    {

        if( false == this.IsValidEmissivity(true, emissivity)) {
            return 0.0f;
        }

        if( false == this.IsValidBgTempC(true, bgTempC)) {
            return 0.0f;
        }

        if( false == this.IsValidTransmissionCorrectionCoeff( true, transmissionCorrectionCoeff)) {
            return 0.0f;
        }

        Point currPt = new Point( bitmapCol, bitmapRow );
        Point ptSensor = new Point( 0, 0 );
        // A bitmap point outside the bitmap or one that cannot be mapped throws ArgumentException.
        if( false == this.MapIRImageBitmapPointIntoIRSensorPoint( ref currPt, ref ptSensor )) {
            throw new System.ArgumentException("bitmapCol/bitmapRow");
        }

        float tempC = 0.0f, irBitmapTemp;
        TemperatureUnit tu;
        // Unlike GetIRSensorTemp, this path normalises the emissivity before calling the sensor.
        float emissivityNormalized = this.GetNormalizedEmissivityValue( true, emissivity );
        IRSensor irBitmapGenerator = this._irSensor.get();
        GC.KeepAlive( this );
        tu = this.GetTemperatureDataUnits( desiredTempUnits );
        int errCode = irBitmapGenerator.GetTempC( frameIndex, 
                                                ptSensor, 
                                                emissivityNormalized, 
                                                transmissionCorrectionCoeff, 
                                                bgTempC, 
                                                ref tempC );
        if( 0 != errCode) {
            throw new System.ArgumentException();
        }
        irBitmapTemp = tempC;
        TempHelpers.ConvertTemp( ref irBitmapTemp, TemperatureUnit.Celsius, tu );
        GC.KeepAlive( this );
        return irBitmapTemp;
    }

    // ========================== ========================== ==========================
    public SensorFOV GetIRSensorFOVControl()
    {
        // The IR FOV control is created on the first call, given this object, and cached
        // afterwards.
        SensorFOV refIrFov = this._irFOVControl.get();
        if( refIrFov != null ) {
            GC.KeepAlive( this );
            return refIrFov;
        }

        this._irFOVControl.reset(new IRSensorFOV( this ));
        SensorFOV irFov = this._irFOVControl.get();
        GC.KeepAlive( this );
        return irFov;
    }

    public SensorFOV GetVLSensorFOVControl()
    {
        // Without a movie there is no VL FOV control, so null is returned.
        if( false == this.ContainsEmbeddedControlMovie()) {
            return null;
        }

        SensorFOV refVlFov = this._vlFOVControl.get();
        if( refVlFov != null) {
            GC.KeepAlive( this );
            return refVlFov;
        }

        this._vlFOVControl.reset(new VLSensorFOV( this ));
        SensorFOV vlFov = this._vlFOVControl.get();
        GC.KeepAlive( this );
        return vlFov;
    }

    // ========================== ========================== ==========================
    public IRSensor GetIRSensor()
    {
        IRSensor sensor = this._irSensor.get();
        GC.KeepAlive( this );
        return sensor;
    }

    public IVideoData GetMovieStream()
    {
        IVideoData clDisplay = this._videoSegment.Get();
        GC.KeepAlive( this );
        return clDisplay;
    }

    public IIRPaletteScaleSetup GetPaletteSetup()
    {
        // These return whatever the proxy handles currently hold. In this class, the
        // CreatePaletteSettings, CreateIsothermSettings and CreateTemperatureAlarmSettings methods
        // fill them.
        IRPaletteScaleProxy refProxyObj = this._paletteSettings.get();
        GC.KeepAlive( this );
        return refProxyObj;
    }

    public IIRIsothermScaleSetup GetIsothermSetup()
    {
        TempIsothermScaleProxy refIsotScaleObj = this._isothermSettings.get();
        GC.KeepAlive( this );
        return refIsotScaleObj;
    }

    public IIRColorAlarmScaleSetup GetTemperatureAlarmSetup()
    {
        TempAlarmScaleProxy refAlarmObj = this._colorAlarmSettings.get();
        GC.KeepAlive( this );
        return refAlarmObj;
    }

    // ========================== ========================== ==========================
    protected BlendingLevel GetBlendingLevelControl()
    {
        BlendingLevel refBlendLevel = this._blendingLevel.get();
        // The control is created and cached only when adjustment is supported. Otherwise the
        // handle's current contents are returned, which may be null. Callers in this class test
        // support first.
        if( null == refBlendLevel && this.IsBlendingLevelAdjustmentSupported()) {
            refBlendLevel = new BlendingLevel( this, false);
            this._blendingLevel.reset(refBlendLevel);
            GC.KeepAlive( this );
            return refBlendLevel;
        } else {
            return refBlendLevel;
        }
    }

    protected static void NormalizeBitmapWidthAndHeight( ref int width, ref int height )
    {
        int localWidth, localHeight;
        localWidth = width;
        // Positive widths below 16 become 16 and positive heights below 12 become 12. Widths are
        // capped at 3200 and heights at 2400. For example, (10, 5000) becomes (16, 2400).
        if( localWidth > 0 && localWidth < 16 ) {
            width = 16;
        }
        localHeight = height;
        if( localHeight > 0 && localHeight < 12 ) {
            height = 12;
        }
        if( width > 3200 ) {
            width = 3200;
        }
        if( height > 2400 ) {
            height = 2400;
        }
        // If either dimension is zero or below, both are set to -1. For example, (0, 100) becomes
        // (-1, -1).
        if( width <= 0 || height <= 0 ) {
            width = -1;
            height = -1;
        }
    }

    protected virtual int GetTIDeviceCalibrationRun_ImageTypeSpecific()
    {
        // These base defaults are a calibration run of 0 and a null serial number.
        return 0;
    }

    protected virtual string GetTIDeviceSerialNumber_ImageTypeSpecific()
    {
        return null;
    }

    protected virtual TemperatureUnit GetDefaultTempUnits_ImageTypeSpecific()
    {
        // The temperature-unit and emissivity hooks call _iiFlexCam directly, so they expect that
        // handle to hold an object.
        TemperatureUnit u = this._iiFlexCam.op_MemberSelection().GetDisplayTemperatureUnits();
        GC.KeepAlive( this );
        return u;
    }

    protected virtual void SetDefaultTempUnits_ImageTypeSpecific( TemperatureUnit desiredTempUnits )
    {
        this._iiFlexCam.op_MemberSelection().SetDisplayTemperatureUnits( desiredTempUnits );
        GC.KeepAlive( this );
    }

    protected virtual float GetEmissivity_ImageTypeSpecific()
    {
        float emissivity = this._iiFlexCam.op_MemberSelection().GetEmissivity();
        GC.KeepAlive( this );
        return emissivity;
    }

    protected virtual float SetEmissivity_ImageTypeSpecific( float emissivity )
    {
        // The emissivity is written, then read back, so the returned value is what _iiFlexCam
        // kept.
        this._iiFlexCam.op_MemberSelection().SetEmissivity( emissivity );
        float normalizedEmissivity = this._iiFlexCam.op_MemberSelection().GetEmissivity();
        GC.KeepAlive( this );
        return normalizedEmissivity;
    }

    protected virtual float GetTransmissionCorrectionCoefficient_ImageTypeSpecific()
    {
        // The base default transmission coefficient is 1.0f.
        return 1.0f;
    }

    protected virtual float SetTransmissionCorrectionCoefficient_ImageTypeSpecific( float emissivity )
    {
        float normalizedEmissivity = this._iiFlexCam.op_MemberSelection().GetEmissivity();
        GC.KeepAlive( this );
        return normalizedEmissivity;
    }

    protected virtual string GetIRLensDescription_ImageTypeSpecific()
    {
        // A cached trimmed string is returned first. Without camera info the result is an empty
        // string. An empty description is not cached, so it is queried again on the next call.
        if( null != this._irLensDescription.get()) {
            string tmp = this._irLensDescription.get();
            GC.KeepAlive( this ); 
            return tmp;
        }

        if( null == this._cameraInfo.get()) {
            GC.KeepAlive( this ); 
            return string.Empty;
        }

        string irLensDescription = this._cameraInfo.op_MemberSelection().GetIRLensDescription();
        if( string.IsNullOrEmpty( irLensDescription )) {
            GC.KeepAlive( this ); 
            return string.Empty;
        }

        // Trim removes CR, LF and NUL only from both ends. For example, "ABC\r\n\0" becomes "ABC".
        char[] stripChars = { '\r', '\n', (char) 0x00 };
        this._irLensDescription.reset(irLensDescription.Trim( stripChars ));
        string tmp2 = this._irLensDescription.get();
        GC.KeepAlive( this ); 
        return tmp2;
    }

    protected virtual string GetIRLensSerialNumber_ImageTypeSpecific()
    {
        // The serial number uses the same cache, fallback and trimming scheme as the lens
        // description.
        if( null != this._irLensSerialNumber.get()) {
            string tmp = this._irLensSerialNumber.get();
            GC.KeepAlive( this );
            return tmp;
        }

        if( null == this._cameraInfo.get()) {
            GC.KeepAlive( this );
            return string.Empty;
        }

        string irLensSerialNumber = this._cameraInfo.op_MemberSelection().GetIRLensModelSerialNumber();
        if( string.IsNullOrEmpty( irLensSerialNumber )) {
            GC.KeepAlive( this );
            return string.Empty;
        }

        char[] stripChars = { '\r', '\n', (char) 0x00 };
        this._irLensSerialNumber.reset(irLensSerialNumber.Trim( stripChars ));
        string tmp2 = this._irLensSerialNumber.get();
        GC.KeepAlive( this );
        return tmp2;
    }

    protected virtual IRLENS_TYPE GetAddOnIRLensType_ImageTypeSpecific()
    {
        // Add-on lens defaults: unassigned type and empty strings.
        return IRLENS_TYPE.IRLENS_TYPE_UNASSIGNED;
    }

    protected virtual string GetAddOnIRLensDescription_ImageTypeSpecific()
    {
        return string.Empty;
    }

    protected virtual string GetAddOnIRLensSerialNumber_ImageTypeSpecific()
    {
        return string.Empty;
    }

    protected void LoadUpgradedFeaturesData_V1()
    {
        // The method does nothing if the block is already loaded, so repeated calls are harmless.
        if( null != this._upgradedFeatures.get()) {
            GC.KeepAlive( this );
            return;
        }
        
        bool createdNew = false;
        // The create flag is set and version 1 is requested. createdNew reports whether the
        // service had to make a new block.
        this._upgradedFeatures.reset(IIRDataServices.GetUpgradedFeaturesData(this._loader.Get(), 
                                                                            true,
                                                                            UPGRADED_FEATURES_DATA_VERSION,
                                                                            ref createdNew));
        if( null != this._upgradedFeatures.get()) {
            byte* fud = (byte*) this._upgradedFeatures.op_MemberSelection().GetDataHeader();
            // A fresh block gets zero flags, a zero colour and coefficient 1.0. An existing block
            // whose coefficient fails validation has only that field reset to 1.0, in place.
            if( createdNew ) {
                *(int*)( fud + UF_ULTRA_CONTRAST_MODE_FLAG_OFFSET ) = 0;
                *(int*)( fud + UF_ISOTHERM_MODE_FLAG_OFFSET ) = 0;
                *(int*)( fud + UF_ISOTHERM_MODE_ALARM_COLOR_OFFSET ) = 0;
                *(float*)( fud + UF_TRANSMISSION_CORRECTION_COEFF_OFFSET ) = 1.0f;
            } else if( false == TempHelpers.IsValidTransmissionCorrectionCoefficient( *(float*)( fud + UF_TRANSMISSION_CORRECTION_COEFF_OFFSET ))) {
                *(float*)( fud + UF_TRANSMISSION_CORRECTION_COEFF_OFFSET ) = 1.0f;
            }
        }
        
        GC.KeepAlive( this );
    }

    protected static Bitmap RotateImageDirect( Bitmap bmp, float rotationAngle )
    {
        // A null bitmap is returned as it is.
        if( null == bmp) {
            return bmp;
        }

        using( BitmapHandle refBmp = new BitmapHandle()) {
            refBmp.reset(bmp);
            // NaN is treated as 0, which means no rotation.
            if( null != refBmp.get() && Single.IsNaN(rotationAngle)) {
                rotationAngle = 0.0f;
            }
            if( null != refBmp.get() && 0.0 != rotationAngle ) {
                RotateFlipType type = RotateFlipType.RotateNoneFlipNone;
                // The angle is brought into 0..360 by whole turns. For example, -90 becomes 270,
                // 450 becomes 90 and -450 becomes 270. 360 stays 360, because the loop only runs
                // above 360.
                if( rotationAngle < 0.0 ) {
                    do {
                        rotationAngle += 360.0f;
                    } while( rotationAngle < 0.0 );
                }
                if( rotationAngle > 360.0 ) {
                    do {
                        rotationAngle -= 360.0f;
                    } while( rotationAngle > 360.0 );
                }
                // Only exactly 90, 180 or 270 rotate the image. Any other angle, such as 45 or
                // 360, keeps RotateNoneFlipNone, so the pixels are left unchanged.
                if( 90.0 == rotationAngle ) {
                    type = RotateFlipType.Rotate90FlipNone;
                } else if( 180.0 == rotationAngle ) {
                    type = RotateFlipType.Rotate180FlipNone;
                } else if( 270.0 == rotationAngle ) {
                    type = RotateFlipType.Rotate270FlipNone;
                }
                refBmp.op_MemberSelection().RotateFlip( type );
            }

            // The same bitmap object, rotated in place, is handed back out of the handle with
            // release.
            return refBmp.release();
        }
    }

    protected virtual bool IsPIPModeSupported_CameraSpecific()
    {
        // By default PIP is supported whenever a movie is present, and neither PIP nor full-screen
        // mode is required.
        return this.ContainsEmbeddedControlMovie();
    }

    protected virtual bool IsPIPModeRequired_CameraSpecific()
    {
        return false;
    }

    protected virtual bool IsFSModeRequired_CameraSpecific()
    {
        return false;
    }

    protected virtual ITempIsothermData GetIsothermData_ImageTypeSpecific()
    {
        ITempIsothermData isothermData;
        // Isotherm data is null when there is no _iiFlexCam object.
        if( null == this._iiFlexCam.get()) {
            isothermData = null;
        } else {
            isothermData = this._iiFlexCam.op_MemberSelection().GetIsothermData();
        }
        GC.KeepAlive( this );
        return isothermData;
    }

    protected virtual ITempAlarmData GetTempAlarmData_ImageTypeSpecific()
    {
        // The alarm data is requested with the create flag set.
        ITempAlarmData alarmData = IIRDataServices.GetTempAlarmData(GetLoader(), true);
        // When both the alarm data and the upgraded-features block exist, the isotherm flag and
        // colour are copied from the header into the alarm data.
        if( null != alarmData && null != this._upgradedFeatures.get()) {
            // The stored int is reduced to 0 or 1, so any nonzero value writes true.
            int localVariable1 = (0 == *(int*)( (byte*) this._upgradedFeatures.get().GetDataHeader() + UF_ISOTHERM_MODE_FLAG_OFFSET )) ? 0 : 1;
            alarmData.WriteIsothermModeField( (0 != localVariable1));
            byte* fud = (byte*) this._upgradedFeatures.get().GetDataHeader();
            // Only the low 24 bits of the stored colour are written.
            alarmData.WriteIsothermModeColorRGB32( (uint)( *(int*)( fud + UF_ISOTHERM_MODE_ALARM_COLOR_OFFSET ) & 0x00FFFFFF ));
        }
        GC.KeepAlive( this );
        return alarmData;
    }

    protected void CreatePaletteSettings()
    {
        // The palette proxy is created once, from the subclass palette data, and kept afterwards.
        if (_paletteSettings.get() == null)
        {
            _paletteSettings.reset(new IRPaletteScaleProxy( this.GetPaletteData_ImageTypeSpecific() ));
        }
        GC.KeepAlive(this);
    }

    protected void CreateIsothermSettings()
    {
        if (_isothermSettings.get() == null)
        {
            // The isotherm proxy is likewise created once, around whatever isotherm data the hook
            // returns, which may be null.
            _isothermSettings.reset(new TempIsothermScaleProxy( this.GetIsothermData_ImageTypeSpecific() ));
        }
        GC.KeepAlive( this );
    }

    protected bool CreateTemperatureAlarmSettings()
    {
        // Returns false when alarms are unsupported. Returns true when the proxy was already
        // cached or has just been created.
        if( false == this.IsTemperatureAlarmsSupported()) {
            return false;
        }

        if( this._colorAlarmSettings.get() != null ) {
            GC.KeepAlive( this );
            return true;
        }

        ITempAlarmData tad = this.GetTempAlarmData_ImageTypeSpecific();
        this._colorAlarmSettings.reset(new TempAlarmScaleProxy( tad ));
        GC.KeepAlive( this );
        return true;
    }

    protected virtual int EnsureColorAlarmsSegmentPresence()
    {
        // An existing proxy means the segment was already handled, so IR_ACCESS_OK is returned at
        // once.
        if( null != this._colorAlarmSettings.get() ) {
            GC.KeepAlive( this );
            return IR_ACCESS_OK;
        }

        int errNo;
        IS2.ImageColorAlarm alarmObj;
        // The first colour-alarm segment is used. If none exists, one is added, and when adding
        // fails the error number from that call is returned.
        int         segmentIdx = this._loader.op_MemberSelection().FindFirstSegmentOfType(IS2.SegmentType.ST_COLOR_ALARM_PARAMETERS);
        if( segmentIdx < 0 ) {
            errNo = IR_ACCESS_OK;
            alarmObj = this._loader.op_MemberSelection().AddImageColorAlarm( IS2.SegmentType.ST_COLOR_ALARM_PARAMETERS, ref errNo );
            if( null == alarmObj ) {
                GC.KeepAlive( this );
                return errNo;
            }
        } else {
            alarmObj = this._loader.op_MemberSelection().GetImageColorAlarm( segmentIdx );
        }

        try {
            // An OutOfMemoryException while wrapping the segment clears the handle, which turns
            // into ERROR_NOT_ENOUGH_MEMORY below.
            this._colorAlarmSettings.reset(new TempAlarmScaleProxy( alarmObj ));
        } catch(System.OutOfMemoryException) {
            this._colorAlarmSettings.reset(null);
        }

        {
            int retValue = (null == this._colorAlarmSettings.get()) 
                                ? ERROR_NOT_ENOUGH_MEMORY
                                : IR_ACCESS_OK;
          
            GC.KeepAlive( this );
            return retValue;
        }
    }

    protected string SetTextProperty( ref IStringProperty cachedTextPropertyObject, string propName, string propValue )
    {
        IStringProperty refTextPropertyObject;
        int errCode;

        // -- Which case is it: set or remove?
        bool deleteExisting = (propValue != null && propValue.Length > 0) 
                                ? false 
                                : true;

        // A null or empty value means remove, and a non-empty value means set. Only the set case
        // asks for a missing property to be created.
        bool createMissing = (false == deleteExisting) 
                                ? true 
                                : false;
                                
        // The cached property object is passed by ref, so the lookup can fill the caller's cache.
        refTextPropertyObject = this.GetNamedProperty( ref cachedTextPropertyObject, propName, createMissing );
        if( deleteExisting) {
            // -- Remove the propName-named property, if it exists
            if( null != refTextPropertyObject ) {
                // Removal writes an empty string, and only if the property exists. The caller's
                // null or empty value is returned unchanged. A non-OK code throws
                // ApplicationException.
                errCode = refTextPropertyObject.SetPropertyValue(string.Empty);
                if( IR_ACCESS_OK != errCode ) {
                    throw new System.ApplicationException("");
                }
            }
            GC.KeepAlive( this );
            return propValue;
        } else {
            // Set to a non-empty value
            errCode = refTextPropertyObject.SetPropertyValue(propValue);
            // A non-OK code from setting the value throws ApplicationException. Otherwise the
            // value read back from the property is returned.
            if( IR_ACCESS_OK != errCode ) {
                throw new System.ApplicationException("");
            }
            string retValue = refTextPropertyObject.GetPropertyValue();
            GC.KeepAlive( this );
            return retValue;
        }
    }

    protected bool IsBlendingRequired( int blendingLevel, bool pipMode )
    {
        bool retValue = false;
        // Blending is considered only when adjustment is supported or PIP is requested. It is then
        // required when the level is above 0, PIP is on, or the alarm proxy exists and is enabled.
        // For example, level 0 with no PIP and enabled alarms gives true, but with adjustment
        // unsupported and no PIP the result is false regardless.
        if(( true == this.IsBlendingLevelAdjustmentSupported()) || (false != pipMode )) {
            if(( blendingLevel > 0) || (false != pipMode) || ( this._colorAlarmSettings.get() != null && this._colorAlarmSettings.op_MemberSelection().IsEnabled())) {
                retValue = true;
            }
        }
        GC.KeepAlive( this );
        return retValue;
    }

    protected Bitmap BuildIRBitmapInternal(
                                        int frameIndex,
                                        bool getPIPScaledData,
                                        int requiredWidth,
                                        int requiredHeight,
                                        bool pipModeSize,
                                        int alphaValue,
                                        PixelFormat requiredPixelFormat,
                                        InterpolationMode requiredInterpolation )
    {
        IRSensor refSensor = this._irSensor.get();
        GC.KeepAlive( this );
        int normalizedWidth  = requiredWidth;
        int normalizedHeight = requiredHeight;
        Size irSensorSize = this.GetIRBitmapSize();
        // A width or height of zero or below defaults to the mapper's zoom-adjusted size, as in
        // GetIRBitmapForFusion.
        if( 0 >= requiredWidth) {
            normalizedWidth = irSensorSize.Width;
        }
        if( 0 >= requiredHeight) {
            normalizedHeight = irSensorSize.Height;
        }

        // Size, pixel format and IR interpolation are validated before the generator is built,
        // each throwing ArgumentException.
        if( false == IR_ACCESS_CONSTANT.IsValidBitmapSize( normalizedWidth,normalizedHeight ) ) {
            throw new System.ArgumentException("requiredWidth/requiredHeight");
        }
        if( false == IR_ACCESS_CONSTANT.IsSupportedPixelFormat( requiredPixelFormat )) {
            throw new System.ArgumentException("requiredPixelFormat");
        }
        if( false == IRMovieObjectBase.IsSupportedIRInterpolationMode( requiredInterpolation )) {
            throw new System.ArgumentException("requiredInterpolation");
        }

        Bitmap irBitmap;
        int errCode = IR_ACCESS_OK;
        // The whole sensor rectangle is rendered using the current emissivity, background
        // temperature and transmission coefficient. alphaValue is passed on unchanged.
        Rectangle irSensorRect = refSensor.GetSensorRect();
        IRBitmapGenerator irBitmapGenerator = IRBitmapGenerator.Init( this._tcMapper.get(), refSensor );
        irBitmap = irBitmapGenerator.GenerateIRBitmap( 
                            frameIndex,
                            getPIPScaledData,
                            irSensorRect,
                            this.GetEmissivity(),
                            this.GetBackgroundTempC(),
                            this.GetTransmissionCorrectionCoefficient(),
                            -1, -1, 0, alphaValue,
                            normalizedWidth,
                            normalizedHeight,
                            requiredPixelFormat,
                            requiredInterpolation,
                            ref errCode);
        // A null bitmap from the generator throws ApplicationException instead of returning null.
        if( null == irBitmap ) {
            throw new System.ApplicationException("");
        }
        return irBitmap;
    }

    // ========================== ========================== ==========================
    protected override void Dispose( bool A_0 )
    {
        // When A_0 is true, the handles are emptied, the base is disposed, then each handle is
        // disposed in reverse order of declaration. The nested try/finally blocks ensure every
        // disposal is attempted even if an earlier one throws.
        if( A_0 ) {
            try {
                this.ReleaseHandles();
            } finally {
                try {
                    base.Dispose( true );
                } finally {
                    try {
                        ((IDisposable) this._irLensSerialNumber).Dispose();
                    } finally {
                        try {
                            ((IDisposable) this._irLensDescription).Dispose();
                        } finally {
                            try {
                                ((IDisposable) this._vlFOVControl).Dispose();
                            } finally {
                                try {
                                    ((IDisposable) this._irFOVControl).Dispose();
                                } finally {
                                    try {
                                        ((IDisposable) this._colorAlarmSettings).Dispose();
                                    } finally {
                                        try {
                                            ((IDisposable) this._isothermSettings).Dispose();
                                        } finally {
                                            try {
                                                ((IDisposable) this._paletteSettings).Dispose();
                                            } finally {
                                                try {
                                                    ((IDisposable) this._iiFlexCam).Dispose();
                                                } finally {
                                                    try {
                                                        ((IDisposable) this._cameraInfo).Dispose();
                                                    } finally {
                                                        try {
                                                            ((IDisposable) this._upgradedFeatures).Dispose();
                                                        } finally {
                                                            try {
                                                                ((IDisposable) this._blendingLevel).Dispose();
                                                            } finally {
                                                                try {
                                                                    ((IDisposable) this._mapper).Dispose();
                                                                } finally {
                                                                    try {
                                                                        ((IDisposable) this._tcMapper).Dispose();
                                                                    } finally {
                                                                        try {
                                                                            ((IDisposable) this._frameMapSegment).Dispose();
                                                                        } finally {
                                                                            try {
                                                                                ((IDisposable) this._videoSegment).Dispose();
                                                                            } finally {
                                                                                ((IDisposable) this._irSensor).Dispose();    
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        } else {
            // When A_0 is false, only the base is disposed and none of the handle fields are
            // touched.
            base.Dispose( false );
        }
    }

}

// *************************** ************************** **************************
// *************************** End of Class **************************************
// *************************** ************************** **************************
}
