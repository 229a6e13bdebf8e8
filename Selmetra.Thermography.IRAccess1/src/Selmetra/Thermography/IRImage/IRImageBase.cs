/*
 * Wraps one loaded thermal image and exposes its temperatures, bitmaps, markers, zoom state and
 * device metadata through a set of native-resource handles held as fields. Most public members
 * read one of those handles, such as the IR sensor, control image, camera info or FlexCam data,
 * and forward the call to it. Members ending in _ImageTypeSpecific or _CameraSpecific are the
 * hooks a derived image type supplies or overrides. The coordinate mapper, blending control, FOV
 * controls, lens strings and the palette, isotherm and alarm proxies are created on first use and
 * then cached. Bitmaps come from BuildIRBitmapInternal or the fused generator and then pass
 * through RotateImageDirect, while coordinate mapping switches the shared mapper's PIP mode and
 * zoom for one call and switches it back. Dispose empties every handle before disposing the base
 * class and then each handle.
 */
namespace Selmetra.Thermography.IRImage
{
    internal abstract partial class IRImageBase : IRImageBase_WithProperties
    {
        /// <summary>
        /// Byte offsets into the header block of the upgraded-features data: an int flag at 8, an
        /// int flag at 12, an int whose low 24 bits hold a colour at 16, and a float coefficient at
        /// 20. The static accessors below and LoadUpgradedFeaturesData_V1 read and write through
        /// these offsets, so the four values must stay separate four-byte slots, and the header has
        /// to be at least 24 bytes long.
        /// </summary>
        private const int UltraContrastModeFlagOffset = 8;
        private const int IsothermModeFlagOffset = 12;
        private const int IsothermModeColorOffset = 16;
        private const int TransmissionCorrectionCoeffOffset = 20;

        /// <summary>
        /// Handle to the IR sensor; the temperature, size, coordinate and bitmap members below use
        /// the object it holds directly.
        /// </summary>
        protected readonly SmartHandles.IRSensorHandle _irSensor;
        /// <summary>
        /// An empty _controlImage means the image has no embedded control image;
        /// ContainsEmbeddedControlImage tests exactly that, and PIP, blending, VL size and alarm
        /// support all build on that test.
        /// </summary>
        protected readonly SmartHandles.ControlImageHandle _controlImage;
        /// <summary>
        /// _tcMapper is handed to IRBitmapGenerator.Init together with the sensor whenever an IR or
        /// fused bitmap is rendered.
        /// </summary>
        protected readonly SmartHandles.TCMapperHandle _tcMapper;
        /// <summary>
        /// _mapper starts empty and is filled by the first GetCoordinatesMapper call; after that
        /// every zoom, bitmap-size and mapping call shares that one instance and its current mode.
        /// </summary>
        protected readonly SmartHandles.CoordinatesMapperHandle _mapper;
        /// <summary>
        /// Only bit 0 of _openFlags is read in this class, by IsFusionLevelConstrained.
        /// </summary>
        protected uint _openFlags;
        /// <summary>
        /// Filled lazily by GetBlendingLevelControl, and only while blending adjustment is
        /// supported.
        /// </summary>
        protected readonly SmartHandles.BlendingLevelHandle _blendingLevel;
        /// <summary>
        /// Holds the block whose header the offset constants above address;
        /// LoadUpgradedFeaturesData_V1 fills it once.
        /// </summary>
        protected readonly SmartHandles.UpgradedFeaturesHandle _upgradedFeatures;
        /// <summary>
        /// Source of calibration dates, software and firmware version codes and lens strings; the
        /// lens getters return empty strings when this handle holds null.
        /// </summary>
        protected readonly SmartHandles.CameraInfoHandle _cameraInfo;
        /// <summary>
        /// May hold null; the annotation, marker and isotherm members test for that and fall back
        /// to false, null, 0 or error code 5023.
        /// </summary>
        protected readonly SmartHandles.FlexCamHandle _iiFlexCam;
        /// <summary>
        /// The palette, isotherm and alarm handles are filled by the Create... methods and, for
        /// alarms, by EnsureColorAlarmsSegmentPresence; the setup getters further down hand out
        /// whatever they hold, null included.
        /// </summary>
        protected readonly SmartHandles.PaletteSettingsHandle _paletteSettings;
        protected readonly SmartHandles.IsothermSettingsHandle _isothermSettings;
        protected readonly SmartHandles.ColorAlarmSettingsHandle _colorAlarmSettings;
        /// <summary>
        /// Both FOV handles are created on first request by GetIRSensorFOVControl and
        /// GetVLSensorFOVControl and reused afterwards.
        /// </summary>
        protected readonly SmartHandles.FOVControlHandle _irFOVControl;
        protected readonly SmartHandles.FOVControlHandle _vlFOVControl;
        /// <summary>
        /// Caches for the trimmed lens description and serial number; each stays empty until a
        /// non-empty value has been read from camera info.
        /// </summary>
        protected readonly SmartHandles.StringHandle _irLensDescription;
        protected readonly SmartHandles.StringHandle _irLensSerialNumber;

        /// <summary>
        /// Raw read and write of the stored blending value;
        /// GetImageTypeCompatibleBlendingLevelValue and SetImageTypeCompatibleBlendingLevelValue
        /// wrap them with the support check.
        /// </summary>
        protected abstract int GetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific();

        protected abstract void SetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific(byte blendingLevelValue);

        public abstract Selmetra.Thermography.IRAccess.CompassData CompassInfo { get; }

        /// <summary>
        /// GetCenterPointTempC passes this rectangle to the sensor's temperature map to get the
        /// center temperature.
        /// </summary>
        public abstract System.Drawing.Rectangle GetCenterPointIRSensorLocation();

        /// <summary>
        /// Both standard sizes are read only when GetCoordinatesMapper builds the mapper.
        /// </summary>
        protected abstract System.Drawing.Size GetStandardTargetImageSize();

        protected abstract System.Drawing.Size GetStandardPIPImageSize();

        protected abstract void CheckRadiometryCoefficients_ImageTypeSpecific();

        protected abstract string GetTIDeviceModelName_ImageTypeSpecific();

        /// <summary>
        /// Feeds GetCaptureDateTimeInWindowsFormat, which rejects any result at or below zero.
        /// </summary>
        protected abstract long GetCaptureDateTimeInWindowsFormat_ImageTypeSpecific();

        protected abstract float GetBackgroundTempC_ImageTypeSpecific();

        /// <summary>
        /// Returns the value actually stored, which SetBackgroundTemp converts back to the caller's
        /// unit and returns.
        /// </summary>
        protected abstract float SetBackgroundTempC_ImageTypeSpecific(float bgTempC);

        protected abstract System.Drawing.Size GetTIDeviceIRModelSensorSize_ImageTypeSpecific();

        protected abstract System.Drawing.Size GetTIDeviceVLSensorSize_ImageTypeSpecific();

        protected abstract Selmetra.Thermography.IRData.IRLENS_TYPE GetIRLensType_ImageTypeSpecific();

        /// <summary>
        /// Called by CreatePaletteSettings, which wraps the result in a palette proxy once.
        /// </summary>
        protected abstract Selmetra.Thermography.IRData.IIRPaletteData GetPaletteData_ImageTypeSpecific();

        /// <summary>
        /// Raw PIP flag of the file; GetPIPMode and SetPIPMode add the support, required and
        /// full-screen rules on top of it.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        protected abstract bool GetPIPMode_ImageTypeSpecific();

        protected abstract void SetPIPMode_ImageTypeSpecific([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode);

        /// <summary>
        /// Adjustment counts as supported only with an embedded control image, when the full-IR and
        /// full-VL endpoints differ, and when both pass the helper's validity check. With the
        /// endpoints defined here, 0 and 31, the outcome rests on the control-image test and that
        /// check; a derived type that returns equal endpoints turns adjustment off.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool IsBlendingLevelAdjustmentSupported()
        {
            bool supported;
            int fullIRValue;
            int fullVLValue;
            fullIRValue = this.GetImageTypeCompatibleBlendingLevelValueForFullIR();
            fullVLValue = this.GetImageTypeCompatibleBlendingLevelValueForFullVL();
            supported = this.ContainsEmbeddedControlImage() && (fullIRValue != fullVLValue) && IBlendingLevelControlHelpers.IsValidBlendingLevelValue(fullIRValue) && IBlendingLevelControlHelpers.IsValidBlendingLevelValue(fullVLValue);
            // GC.KeepAlive(this) keeps the object reachable up to this point, so finalization
            // cannot run and release the native handles while a call made through them is still in
            // progress; most members below end with the same call.
            System.GC.KeepAlive(this);
            return supported;
        }

        /// <summary>
        /// Endpoints of the blending scale: 0 is the full-IR value and 31 the full-VL value, the
        /// two values IsBlendingLevelAdjustmentSupported compares.
        /// </summary>
        public override int GetImageTypeCompatibleBlendingLevelValueForFullIR()
        {
            return 0;
        }

        public override int GetImageTypeCompatibleBlendingLevelValueForFullVL()
        {
            return 31;
        }

        /// <summary>
        /// When adjustment is not supported, the stored value is forced to the full-IR endpoint and
        /// written back if it differs, so reading also repairs the stored value; for example a
        /// stored 12 on an image without a control image is rewritten to 0 and 0 is returned.
        /// Otherwise the stored value is returned unchanged.
        /// </summary>
        public override int GetImageTypeCompatibleBlendingLevelValue()
        {
            int fullIRValue;
            if (!this.IsBlendingLevelAdjustmentSupported()) {
                fullIRValue = this.GetImageTypeCompatibleBlendingLevelValueForFullIR();
                if (this.GetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific() != fullIRValue) {
                    this.SetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific((byte)fullIRValue);
                }
                return fullIRValue;
            }
            return this.GetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific();
        }

        /// <summary>
        /// Writes are dropped without notice when adjustment is not supported. The int is cast to
        /// byte, which keeps only its low eight bits, so 256 would be stored as 0; callers keep the
        /// value within the endpoint range.
        /// </summary>
        public override void SetImageTypeCompatibleBlendingLevelValue(int blendingLevel)
        {
            if (this.IsBlendingLevelAdjustmentSupported()) {
                this.SetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific((byte)blendingLevel);
            }
        }

        /// <summary>
        /// Reads the float at offset 20 of the header; the pointer from GetDataHeader is
        /// dereferenced directly, so the data object must already hold a header of at least 24
        /// bytes.
        /// </summary>
        protected unsafe static float UpgradedFeatures_GetTransmissionCorrectionCoefficient(Selmetra.Thermography.IRData.IUpgradedFeaturesData upgradedFeaturesData)
        {
            byte* dataHeader = (byte*)upgradedFeaturesData.GetDataHeader();
            return *((float*)(dataHeader + TransmissionCorrectionCoeffOffset));
        }

        /// <summary>
        /// Stores the coefficient only when the helper accepts it; any rejected value is written as
        /// 1 instead, so this call always leaves a value in the slot that the loader's validity
        /// check also accepts.
        /// </summary>
        protected unsafe static void UpgradedFeatures_SetTransmissionCorrectionCoefficient(Selmetra.Thermography.IRData.IUpgradedFeaturesData upgradedFeaturesData, float transmissionCorrectionCoeff)
        {
            byte* dataHeader = (byte*)upgradedFeaturesData.GetDataHeader();
            if (TempHelpers.IsValidTransmissionCorrectionCoefficient(transmissionCorrectionCoeff)) {
                *((float*)(dataHeader + TransmissionCorrectionCoeffOffset)) = transmissionCorrectionCoeff;
            }
            else {
                *((float*)(dataHeader + TransmissionCorrectionCoeffOffset)) = 1f;
            }
        }

        /// <summary>
        /// Flags are stored as four-byte ints: any non-zero int reads as true, and the matching
        /// setter writes exactly 1 or 0.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        protected unsafe static bool UpgradedFeatures_GetUltraContrastModeFlag(Selmetra.Thermography.IRData.IUpgradedFeaturesData upgradedFeaturesData)
        {
            byte* dataHeader = (byte*)upgradedFeaturesData.GetDataHeader();
            return *((int*)(dataHeader + UltraContrastModeFlagOffset)) != 0;
        }

        protected unsafe static void UpgradedFeatures_SetUltraContrastModeFlag(Selmetra.Thermography.IRData.IUpgradedFeaturesData upgradedFeaturesData, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool ultraContrastPaletteModeFlag)
        {
            byte* dataHeader = (byte*)upgradedFeaturesData.GetDataHeader();
            *((int*)(dataHeader + UltraContrastModeFlagOffset)) = ultraContrastPaletteModeFlag ? 1 : 0;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        protected unsafe static bool UpgradedFeatures_GetIsothermModeFlagForTemperatureAlarms(Selmetra.Thermography.IRData.IUpgradedFeaturesData upgradedFeaturesData)
        {
            byte* dataHeader = (byte*)upgradedFeaturesData.GetDataHeader();
            return *((int*)(dataHeader + IsothermModeFlagOffset)) != 0;
        }

        protected unsafe static void UpgradedFeatures_SetIsothermModeFlagForTemperatureAlarms(Selmetra.Thermography.IRData.IUpgradedFeaturesData upgradedFeaturesData, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isothermModeFlag)
        {
            byte* dataHeader = (byte*)upgradedFeaturesData.GetDataHeader();
            *((int*)(dataHeader + IsothermModeFlagOffset)) = isothermModeFlag ? 1 : 0;
        }

        /// <summary>
        /// Only the low 24 bits of the stored int are returned, so a stored 0x7F123456 reads back
        /// as 0x123456; the setter applies the same mask, dropping the top byte of the incoming
        /// uint before it is written.
        /// </summary>
        protected unsafe static uint UpgradedFeatures_GetIsothermModeColorForTemperatureAlarms(Selmetra.Thermography.IRData.IUpgradedFeaturesData upgradedFeaturesData)
        {
            byte* dataHeader = (byte*)upgradedFeaturesData.GetDataHeader();
            return (uint)(*((int*)(dataHeader + IsothermModeColorOffset)) & 0xFFFFFF);
        }

        protected unsafe static void UpgradedFeatures_SetIsothermModeColorForTemperatureAlarms(Selmetra.Thermography.IRData.IUpgradedFeaturesData upgradedFeaturesData, uint colorValue)
        {
            byte* dataHeader = (byte*)upgradedFeaturesData.GetDataHeader();
            *((int*)(dataHeader + IsothermModeColorOffset)) = ((int)colorValue & 0xFFFFFF);
        }

        /// <summary>
        /// The annotation, center box, center point, hot point and cold point getters share one
        /// pattern: with no FlexCam data they return false or null, otherwise they forward to it.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool GetShowRadiometricAnnotations()
        {
            bool result;
            if (this._iiFlexCam.get() == null) {
                result = false;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetShowRadiometricAnnotations();
            }
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// With no FlexCam data the flag is discarded and nothing is stored.
        /// </summary>
        public override void SetShowRadiometricAnnotations([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool showFlag)
        {
            if (this._iiFlexCam.get() != null) {
                this._iiFlexCam.op_MemberSelection().SetShowRadiometricAnnotations(showFlag);
            }
            System.GC.KeepAlive(this);
        }

        public override Selmetra.Thermography.IRData.IIRRectMarkerSetup GetCenterBox()
        {
            Selmetra.Thermography.IRData.IIRRectMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetCenterBox();
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override Selmetra.Thermography.IRData.IIRPointMarkerSetup GetCenterPoint()
        {
            Selmetra.Thermography.IRData.IIRPointMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetCenterPoint();
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override Selmetra.Thermography.IRData.IIRPointMarkerSetup GetHotPoint()
        {
            Selmetra.Thermography.IRData.IIRPointMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetHotPoint();
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override Selmetra.Thermography.IRData.IIRPointMarkerSetup GetColdPoint()
        {
            Selmetra.Thermography.IRData.IIRPointMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetColdPoint();
            }
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The marker members share one fallback when no FlexCam data exists: counts are 0, lookups
        /// and creations return null with err set to 5023, and deletions return 5023. Otherwise the
        /// call, including its err handling, is passed straight through.
        /// </summary>
        public override int GetPointMarkersCount()
        {
            int result;
            if (this._iiFlexCam.get() == null) {
                result = 0;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetPointMarkersCount();
            }
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// err is written here only in the fallback branch; in the forwarding branch the caller
        /// sees whatever the FlexCam call sets.
        /// </summary>
        public override Selmetra.Thermography.IRData.IIRMarkerSetup GetPointMarker(int markerIdx, ref int err)
        {
            Selmetra.Thermography.IRData.IIRMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                err = 5023;
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetPointMarker(markerIdx, ref err);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override Selmetra.Thermography.IRData.IIRMarkerSetup CreatePointMarker(string markerName, ref int err)
        {
            Selmetra.Thermography.IRData.IIRMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                err = 5023;
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().CreatePointMarker(markerName, ref err);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override int DeletePointMarker(int markerIdx)
        {
            int result;
            if (this._iiFlexCam.get() == null) {
                result = 5023;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().DeletePointMarker(markerIdx);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override int GetRectMarkersCount()
        {
            int result;
            if (this._iiFlexCam.get() == null) {
                result = 0;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetRectMarkersCount();
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override Selmetra.Thermography.IRData.IIRMarkerSetup GetRectMarker(int markerIdx, ref int err)
        {
            Selmetra.Thermography.IRData.IIRMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                err = 5023;
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetRectMarker(markerIdx, ref err);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override Selmetra.Thermography.IRData.IIRMarkerSetup CreateRectMarker(string markerName, ref int err)
        {
            Selmetra.Thermography.IRData.IIRMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                err = 5023;
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().CreateRectMarker(markerName, ref err);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override int DeleteRectMarker(int markerIdx)
        {
            int result;
            if (this._iiFlexCam.get() == null) {
                result = 5023;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().DeleteRectMarker(markerIdx);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override int GetLineMarkersCount()
        {
            int result;
            if (this._iiFlexCam.get() == null) {
                result = 0;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetLineMarkersCount();
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override Selmetra.Thermography.IRData.IIRMarkerSetup GetLineMarker(int markerIdx, ref int err)
        {
            Selmetra.Thermography.IRData.IIRMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                err = 5023;
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetLineMarker(markerIdx, ref err);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override Selmetra.Thermography.IRData.IIRMarkerSetup CreateLineMarker(string markerName, ref int err)
        {
            Selmetra.Thermography.IRData.IIRMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                err = 5023;
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().CreateLineMarker(markerName, ref err);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override int DeleteLineMarker(int markerIdx)
        {
            int result;
            if (this._iiFlexCam.get() == null) {
                result = 5023;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().DeleteLineMarker(markerIdx);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override int GetEllipseMarkersCount()
        {
            int result;
            if (this._iiFlexCam.get() == null) {
                result = 0;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetEllipseMarkersCount();
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override Selmetra.Thermography.IRData.IIRMarkerSetup GetEllipseMarker(int markerIdx, ref int err)
        {
            Selmetra.Thermography.IRData.IIRMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                err = 5023;
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetEllipseMarker(markerIdx, ref err);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override Selmetra.Thermography.IRData.IIRMarkerSetup CreateEllipseMarker(string markerName, ref int err)
        {
            Selmetra.Thermography.IRData.IIRMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                err = 5023;
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().CreateEllipseMarker(markerName, ref err);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override int DeleteEllipseMarker(int markerIdx)
        {
            int result;
            if (this._iiFlexCam.get() == null) {
                result = 5023;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().DeleteEllipseMarker(markerIdx);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override int GetPolygonMarkersCount()
        {
            int result;
            if (this._iiFlexCam.get() == null) {
                result = 0;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetPolygonMarkersCount();
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override Selmetra.Thermography.IRData.IIRMarkerSetup GetPolygonMarker(int markerIdx, ref int err)
        {
            Selmetra.Thermography.IRData.IIRMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                err = 5023;
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().GetPolygonMarker(markerIdx, ref err);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override Selmetra.Thermography.IRData.IIRMarkerSetup CreatePolygonMarker(string markerName, ref int err)
        {
            Selmetra.Thermography.IRData.IIRMarkerSetup result;
            if (this._iiFlexCam.get() == null) {
                err = 5023;
                result = null;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().CreatePolygonMarker(markerName, ref err);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public override int DeletePolygonMarker(int markerIdx)
        {
            int result;
            if (this._iiFlexCam.get() == null) {
                result = 5023;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().DeletePolygonMarker(markerIdx);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Deletes by marker object rather than by kind and index, with the same 5023 fallback.
        /// </summary>
        public override int DeleteMarker(Selmetra.Thermography.IRData.IIRMarkerSetup marker)
        {
            int result;
            if (this._iiFlexCam.get() == null) {
                result = 5023;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().DeleteMarker(marker);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The selector is forwarded untouched; which marker kinds it covers is decided by the
        /// FlexCam implementation.
        /// </summary>
        public override int DeleteAllMarkers(int markerTypeSelector)
        {
            int result;
            if (this._iiFlexCam.get() == null) {
                result = 5023;
            }
            else {
                result = this._iiFlexCam.op_MemberSelection().DeleteAllMarkers(markerTypeSelector);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Accepts the eight GDI+ modes listed and rejects every other value, including
        /// InterpolationMode.Invalid and out-of-range casts. GetFusedBitmap and
        /// BuildIRBitmapInternal turn a false result into ArgumentException.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool IsSupportedIRInterpolationMode(System.Drawing.Drawing2D.InterpolationMode mode)
        {
            switch (mode) {
                case System.Drawing.Drawing2D.InterpolationMode.Default:
                case System.Drawing.Drawing2D.InterpolationMode.Low:
                case System.Drawing.Drawing2D.InterpolationMode.High:
                case System.Drawing.Drawing2D.InterpolationMode.Bilinear:
                case System.Drawing.Drawing2D.InterpolationMode.Bicubic:
                case System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor:
                case System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear:
                case System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic:
                return true;
                default:
                return false;
            }
        }

        /// <summary>
        /// Accepts the same eight modes as the IR check; GetFusedBitmap and GetControlImageBitmap
        /// use it for their visible-light interpolation argument.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool IsSupportedVLInterpolationMode(System.Drawing.Drawing2D.InterpolationMode mode)
        {
            bool supported;
            switch (mode) {
                case System.Drawing.Drawing2D.InterpolationMode.Default:
                case System.Drawing.Drawing2D.InterpolationMode.Low:
                case System.Drawing.Drawing2D.InterpolationMode.High:
                case System.Drawing.Drawing2D.InterpolationMode.Bilinear:
                case System.Drawing.Drawing2D.InterpolationMode.Bicubic:
                case System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor:
                case System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear:
                case System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic:
                supported = true;
                break;
                default:
                supported = false;
                break;
            }
            return supported;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool IsSupportedPixelFormat(System.Drawing.Imaging.PixelFormat pixelFormat)
        {
            return Selmetra.Thermography.IRAccess.IR_ACCESS_CONSTANT.IsSupportedPixelFormat(pixelFormat);
        }

        /// <summary>
        /// Only Celsius, Fahrenheit and Kelvin pass. Any other value throws ArgumentException when
        /// throwIfInvalid is true and returns false otherwise.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool IsValidTU([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool throwIfInvalid, Selmetra.Thermography.IRAccess.TemperatureUnit tu)
        {
            switch (tu) {
                case Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius:
                case Selmetra.Thermography.IRAccess.TemperatureUnit.Fahrenheit:
                case Selmetra.Thermography.IRAccess.TemperatureUnit.Kelvin:
                return true;
            }
            if (throwIfInvalid) {
                throw new System.ArgumentException("tu");
            }
            return false;
        }

        /// <summary>
        /// The double is narrowed to float and then checked by the float overload.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsValidBgTempC([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool throwOnError, double bgTempC)
        {
            return this.IsValidBgTempC(throwOnError, (float)bgTempC);
        }

        /// <summary>
        /// The allowed range is the sensor's display range, read with range argument -1; the bounds
        /// test itself, and whether it throws, is left to the base-class overload.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsValidBgTempC([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool throwOnError, float bgTempC)
        {
            float minDisplayTempC;
            float maxDisplayTempC;
            minDisplayTempC = this.GetMinDisplayTempC(-1);
            maxDisplayTempC = this.GetMaxDisplayTempC(-1);
            return base.IsValidBgTempC(throwOnError, bgTempC, minDisplayTempC, maxDisplayTempC);
        }

        /// <summary>
        /// Resets every handle to null; Dispose runs this first and disposes the handle objects
        /// themselves afterwards.
        /// </summary>
        private void ReleaseMembers()
        {
            this._irSensor.reset(null);
            this._controlImage.reset(null);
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
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// The sensor reports the minimum calibrated temperature in Celsius; it is converted only
        /// when GetTemperatureDataUnits returns another unit for the request. For example a 20 C
        /// minimum requested in Fahrenheit comes back as 68.
        /// </summary>
        public float GetMinCalibratedTemp(int selectedRange, Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits)
        {
            float minTempC;
            float convertedTemp;
            IRSensor irSensor;
            Selmetra.Thermography.IRAccess.TemperatureUnit tempUnits;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            tempUnits = this.GetTemperatureDataUnits(desiredTempUnits);
            minTempC = irSensor.GetMinCalibratedTempC(selectedRange);
            if (tempUnits == Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius) {
                System.GC.KeepAlive(this);
                return minTempC;
            }
            convertedTemp = minTempC;
            TempHelpers.ConvertTemp(ref convertedTemp, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius, tempUnits);
            System.GC.KeepAlive(this);
            return convertedTemp;
        }

        /// <summary>
        /// Same path as GetMinCalibratedTemp for the upper calibrated limit.
        /// </summary>
        public float GetMaxCalibratedTemp(int selectedRange, Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits)
        {
            float maxTempC;
            float convertedTemp;
            IRSensor irSensor;
            Selmetra.Thermography.IRAccess.TemperatureUnit tempUnits;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            tempUnits = this.GetTemperatureDataUnits(desiredTempUnits);
            maxTempC = irSensor.GetMaxCalibratedTempC(selectedRange);
            if (tempUnits == Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius) {
                System.GC.KeepAlive(this);
                return maxTempC;
            }
            convertedTemp = maxTempC;
            TempHelpers.ConvertTemp(ref convertedTemp, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius, tempUnits);
            System.GC.KeepAlive(this);
            return convertedTemp;
        }

        /// <summary>
        /// Celsius shortcut; inside GetMinCalibratedTemp the conversion is skipped whenever the
        /// unit comes back as Celsius.
        /// </summary>
        public float GetMinCalibratedTempC(int selectedRange)
        {
            return this.GetMinCalibratedTemp(selectedRange, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius);
        }

        public float GetMaxCalibratedTempC(int selectedRange)
        {
            return this.GetMaxCalibratedTemp(selectedRange, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius);
        }

        /// <summary>
        /// The calibration-range getters that follow are thin pass-throughs to the sensor for the
        /// given range index.
        /// </summary>
        public Selmetra.Thermography.IRData.CAL_RANGE_CLASSIFIER GetCalRangeClassifier(int selectedRange)
        {
            Selmetra.Thermography.IRData.CAL_RANGE_CLASSIFIER classifier;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            classifier = irSensor.GetCalRangeClassifier(selectedRange);
            System.GC.KeepAlive(this);
            return classifier;
        }

        public override float GetCalRangeMinTempC(int selectedRange)
        {
            float tempC;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            tempC = irSensor.GetCalRangeMinTempC(selectedRange);
            System.GC.KeepAlive(this);
            return tempC;
        }

        public override float GetCalRangeMaxTempC(int selectedRange)
        {
            float tempC;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            tempC = irSensor.GetCalRangeMaxTempC(selectedRange);
            System.GC.KeepAlive(this);
            return tempC;
        }

        /// <summary>
        /// The display limits bound the background-temperature checks in IsValidBgTempC and
        /// SetBackgroundTemp and widen the autoscale limits; those callers pass -1 as the range.
        /// </summary>
        public float GetMinDisplayTempC(int selectedRange)
        {
            float tempC;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            tempC = irSensor.GetMinDisplayTempC(selectedRange);
            System.GC.KeepAlive(this);
            return tempC;
        }

        public float GetMaxDisplayTempC(int selectedRange)
        {
            float tempC;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            tempC = irSensor.GetMaxDisplayTempC(selectedRange);
            System.GC.KeepAlive(this);
            return tempC;
        }

        /// <summary>
        /// Virtual so a derived image type can supply its own background-temperature bounds; the
        /// default asks the sensor.
        /// </summary>
        public virtual float GetBackgroundTemp_MinTempC(int selectedRange)
        {
            float tempC;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            tempC = irSensor.GetBackgroundTemp_MinTempC(selectedRange);
            System.GC.KeepAlive(this);
            return tempC;
        }

        public virtual float GetBackgroundTemp_MaxTempC(int selectedRange)
        {
            float tempC;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            tempC = irSensor.GetBackgroundTemp_MaxTempC(selectedRange);
            System.GC.KeepAlive(this);
            return tempC;
        }

        /// <summary>
        /// The one test for an embedded control image: true exactly when the handle holds a
        /// non-null object.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool ContainsEmbeddedControlImage()
        {
            bool contains;
            contains = this._controlImage.get() != null;
            System.GC.KeepAlive(this);
            return contains;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool ContainsEmbeddedControlMovie()
        {
            return false;
        }

        /// <summary>
        /// True when bit 0 of _openFlags is clear: with flags 2 the result is true because ~2 has
        /// bit 0 set, and with flags 3 it is false.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsFusionLevelConstrained()
        {
            return (~this._openFlags & 1u) != 0;
        }

        /// <summary>
        /// PIP needs an embedded control image and the camera-specific hook; the default hook
        /// repeats the control-image test, so by default the two conditions are the same.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsPIPModeSupported()
        {
            return this.ContainsEmbeddedControlImage() && this.IsPIPModeSupported_CameraSpecific();
        }

        /// <summary>
        /// Required PIP also needs a control image; the default hook returns false, so PIP is never
        /// required unless a derived type overrides it.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsPIPModeRequired()
        {
            return this.ContainsEmbeddedControlImage() && this.IsPIPModeRequired_CameraSpecific();
        }

        /// <summary>
        /// Unlike the PIP checks, this does not look at the control image; it is only the
        /// camera-specific hook, false by default.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsFSModeRequired()
        {
            return this.IsFSModeRequired_CameraSpecific();
        }

        public override Selmetra.Thermography.IRAccess.TemperatureUnit GetDefaultTempUnits()
        {
            return this.GetDefaultTempUnits_ImageTypeSpecific();
        }

        /// <summary>
        /// Invalid units throw ArgumentException from IsValidTU; a valid unit is written only when
        /// it differs from the current default.
        /// </summary>
        public override void SetDefaultTempUnits(Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits)
        {
            if (!IsValidTU(true, desiredTempUnits)) {
                System.GC.KeepAlive(this);
                return;
            }
            if (desiredTempUnits != this.GetDefaultTempUnits()) {
                this.SetDefaultTempUnits_ImageTypeSpecific(desiredTempUnits);
            }
        }

        /// <summary>
        /// Reports false whenever PIP is unsupported, whatever the file stores; otherwise the
        /// stored flag.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool GetPIPMode()
        {
            bool pipMode;
            if (!this.IsPIPModeSupported()) {
                pipMode = false;
            }
            else {
                pipMode = this.GetPIPMode_ImageTypeSpecific();
            }
            return pipMode;
        }

        /// <summary>
        /// A request is ignored in three cases: PIP unsupported, switching off while PIP is
        /// required, or switching on while full-screen mode is required. Otherwise the file flag is
        /// written first, when asked, and then the coordinate mapper is switched, so later mapping,
        /// sizing and bitmap calls see the new mode. With adjustPIPModeOnFile false only the
        /// in-memory mapper changes.
        /// </summary>
        public virtual void SetPIPMode([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipModeOn, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool adjustPIPModeOnFile)
        {
            IRSensor2IRBitmapCoordinatesMapper mapper;
            if (!this.IsPIPModeSupported()) {
                return;
            }
            if (this.IsPIPModeRequired() && !pipModeOn) {
                return;
            }
            if (this.IsFSModeRequired_CameraSpecific() && pipModeOn) {
                return;
            }
            if (adjustPIPModeOnFile) {
                this.SetPIPMode_ImageTypeSpecific(pipModeOn);
            }
            // If the mapper does not exist yet, GetCoordinatesMapper builds it from GetPIPMode,
            // which already reflects the file write above, and the SetPIPMode call on it then
            // repeats the same value.
            mapper = this.GetCoordinatesMapper();
            mapper.SetPIPMode(pipModeOn);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Alarms depend on the control image by default; CreateTemperatureAlarmSettings returns
        /// false when this does.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool IsTemperatureAlarmsSupported()
        {
            return this.ContainsEmbeddedControlImage();
        }

        /// <summary>
        /// Without adjustment support the level is reported as 255 rather than read; otherwise the
        /// lazily created BlendingLevel control is asked.
        /// </summary>
        public virtual int GetBlendingLevel()
        {
            int blendingLevel;
            if (!this.IsBlendingLevelAdjustmentSupported()) {
                blendingLevel = 255;
            }
            else {
                blendingLevel = this.GetBlendingLevelControl().GetBlendingLevel();
            }
            System.GC.KeepAlive(this);
            return blendingLevel;
        }

        /// <summary>
        /// The support check runs first, which also guarantees GetBlendingLevelControl returns a
        /// control here.
        /// </summary>
        public virtual void SetBlendingLevel(int blendingLevel)
        {
            if (this.IsBlendingLevelAdjustmentSupported()) {
                this.GetBlendingLevelControl().SetBlendingLevel(blendingLevel);
            }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// The coefficient lives on the sensor object; the setter below writes it there and returns
        /// the value the sensor reports after the write, which is the one callers should treat as
        /// current.
        /// </summary>
        public float GetTransmissionCorrectionCoefficient()
        {
            float coefficient;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            coefficient = irSensor.GetTransmissionCorrectionCoeff();
            System.GC.KeepAlive(this);
            return coefficient;
        }

        public virtual float SetTransmissionCorrectionCoefficient(float transmissionCorrectionCoeff)
        {
            float coefficient;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            irSensor.SetTransmissionCorrectionCoeff(transmissionCorrectionCoeff);
            coefficient = irSensor.GetTransmissionCorrectionCoeff();
            System.GC.KeepAlive(this);
            return coefficient;
        }

        /// <summary>
        /// Answers what a measured temperature would read under other emissivity, background and
        /// transmission values. The temperature is first turned back into the raw sensor value
        /// using the original parameters, then that raw value is converted again with the new ones.
        /// All doubles are narrowed to float for the sensor calls, and the float result is widened
        /// back to double.
        /// </summary>
        public virtual double GetTemperatureValueUnderDifferentAssumptions(double temperatureC, double origEmiss, double origBGTemp, double origTransmission, double newEmiss, double newBGTemp, double newTransmission)
        {
            float origTransmissionF;
            float origBGTempF;
            float sensorValue = 0f;
            float newTempC = 0f;
            origTransmissionF = (float)origTransmission;
            origBGTempF = (float)origBGTemp;
            this._irSensor.op_MemberSelection().ConvertTempC2SensorValue(0, (float)temperatureC, (float)origEmiss, origBGTempF, origTransmissionF, ref sensorValue);
            this._irSensor.op_MemberSelection().ConvertSensorValue2TempC(0, sensorValue, (float)newEmiss, (float)newBGTemp, (float)newTransmission, ref newTempC);
            System.GC.KeepAlive(this);
            return newTempC;
        }

        public double ConvertSensorValue2TempC(int frameIndex, float sensorValue, float em, float bgTempC, float transmissionCoeff)
        {
            float tempC = 0f;
            this._irSensor.op_MemberSelection().ConvertSensorValue2TempC(0, sensorValue, em, bgTempC, transmissionCoeff, ref tempC);
            System.GC.KeepAlive(this);
            return tempC;
        }

        public double ConvertTempC2SensorValue(int frameIndex, float tempC, float em, float bgTempC, float transmissionCoeff)
        {
            float sensorValue = 0f;
            this._irSensor.op_MemberSelection().ConvertTempC2SensorValue(0, tempC, em, bgTempC, transmissionCoeff, ref sensorValue);
            System.GC.KeepAlive(this);
            return sensorValue;
        }

        /// <summary>
        /// The emissivity is stored in the image-type data, read through the hook.
        /// </summary>
        public override float GetEmissivity()
        {
            return this.GetEmissivity_ImageTypeSpecific();
        }

        /// <summary>
        /// The requested emissivity is normalized first, with the helper's true flag, and written
        /// only if it differs from the current value. The return is what the image-type hook
        /// reports after the write, or the normalized value when nothing changed.
        /// </summary>
        public override float SetEmissivity(float newEmissivity)
        {
            float emissivity;
            emissivity = this.GetNormalizedEmissivityValue(true, newEmissivity);
            if (this.GetEmissivity() != emissivity) {
                emissivity = this.SetEmissivity_ImageTypeSpecific(emissivity);
            }
            return emissivity;
        }

        /// <summary>
        /// Background temperature is stored in Celsius and converted only when the unit from
        /// GetTemperatureDataUnits is not Celsius; for example 25 C read in Kelvin comes back as
        /// about 298.15.
        /// </summary>
        public override float GetBackgroundTemp(Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits)
        {
            float bgTemp;
            float convertedTemp;
            Selmetra.Thermography.IRAccess.TemperatureUnit tempUnits;
            tempUnits = this.GetTemperatureDataUnits(desiredTempUnits);
            if (tempUnits != Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius) {
                convertedTemp = this.GetBackgroundTempC_ImageTypeSpecific();
                TempHelpers.ConvertTemp(ref convertedTemp, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius, tempUnits);
                bgTemp = convertedTemp;
            }
            else {
                bgTemp = this.GetBackgroundTempC_ImageTypeSpecific();
            }
            return bgTemp;
        }

        /// <summary>
        /// The new value is validated in its own unit, converted to Celsius, and written only if it
        /// lies within the display range and differs from the current value. Example: 86 F becomes
        /// 30 C; if the display range allows 30 C and the current value is 20 C, 30 C is stored and
        /// returned as 86 F.
        /// </summary>
        public override float SetBackgroundTemp(float newBgTemp, Selmetra.Thermography.IRAccess.TemperatureUnit newBgTempUnits)
        {
            float newBgTempC;
            float bgTemp;
            float minDisplayTempC;
            float maxDisplayTempC;
            float convertedTemp;
            Selmetra.Thermography.IRAccess.TemperatureUnit tempUnits;
            tempUnits = this.GetTemperatureDataUnits(newBgTempUnits);
            // If the helper rejects the value, the method returns 0 and the stored value is left
            // alone.
            if (!TempHelpers.IsValidTemp(true, newBgTemp, tempUnits)) {
                System.GC.KeepAlive(this);
                return 0f;
            }
            newBgTempC = newBgTemp;
            TempHelpers.ConvertTemp(ref newBgTempC, tempUnits, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius);
            bgTemp = this.GetBackgroundTempC();
            minDisplayTempC = this.GetMinDisplayTempC(-1);
            maxDisplayTempC = this.GetMaxDisplayTempC(-1);
            // The false flag keeps this check quiet: a value outside the display range is not an
            // error, and bgTemp stays at the current Celsius value, which is then returned.
            if (base.IsValidBgTempC(false, newBgTempC, minDisplayTempC, maxDisplayTempC) && (bgTemp != newBgTempC)) {
                bgTemp = this.SetBackgroundTempC_ImageTypeSpecific(newBgTempC);
            }
            if (tempUnits != Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius) {
                convertedTemp = bgTemp;
                TempHelpers.ConvertTemp(ref convertedTemp, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius, tempUnits);
                bgTemp = convertedTemp;
            }
            System.GC.KeepAlive(this);
            return bgTemp;
        }

        public override float GetBackgroundTempC()
        {
            return this.GetBackgroundTemp(Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius);
        }

        /// <summary>
        /// Zero and negative values from the hook raise ApplicationException, so callers never
        /// receive a non-positive timestamp.
        /// </summary>
        public override long GetCaptureDateTimeInWindowsFormat()
        {
            long captureDateTime;
            captureDateTime = this.GetCaptureDateTimeInWindowsFormat_ImageTypeSpecific();
            if (captureDateTime <= 0) {
                throw new System.ApplicationException("captureDateTime");
            }
            return captureDateTime;
        }

        /// <summary>
        /// Read directly from camera info; unlike GetTIDeviceCalibrationDateInWindowsFormat, no
        /// decoding or validation takes place.
        /// </summary>
        public override long GetCalibrationDate()
        {
            long calibrationDate;
            calibrationDate = this._cameraInfo.op_MemberSelection().GetCalibrationDateInWindowsFormat();
            System.GC.KeepAlive(this);
            return calibrationDate;
        }

        public override string GetTIDeviceModelName()
        {
            return this.GetTIDeviceModelName_ImageTypeSpecific();
        }

        public override string GetTIDeviceSerialNumber()
        {
            return this.GetTIDeviceSerialNumber_ImageTypeSpecific();
        }

        /// <summary>
        /// Both version getters return the encoded value from camera info as is; turning it into
        /// parts is left to the caller.
        /// </summary>
        public uint GetEncodedTIDeviceSoftwareVersion()
        {
            uint version;
            version = this._cameraInfo.op_MemberSelection().GetOCAVersion();
            System.GC.KeepAlive(this);
            return version;
        }

        public uint GetEncodedTIDeviceFirmwareVersion()
        {
            uint version;
            version = this._cameraInfo.op_MemberSelection().GetDSPVersion();
            System.GC.KeepAlive(this);
            return version;
        }

        /// <summary>
        /// Camera info holds the calibration date as an encoded 64-bit value. A negative value and
        /// a value that fails to parse both yield -1. On success only year, month and day are kept:
        /// the parsed time part is not used and 0 is passed in its place.
        /// </summary>
        public override long GetTIDeviceCalibrationDateInWindowsFormat()
        {
            byte day = 0;
            byte month = 0;
            ushort year = 0;
            uint timeValue = 0;
            long encodedDate;
            long windowsDate;
            encodedDate = (long)this._cameraInfo.op_MemberSelection().GetEncodedCalibrationDate64();
            if (encodedDate < 0) {
                System.GC.KeepAlive(this);
                return -1L;
            }
            if (!MODULE_LOCAL.ParseCalibrationDate64(encodedDate, ref year, ref month, ref day, ref timeValue)) {
                System.GC.KeepAlive(this);
                return -1L;
            }
            windowsDate = MODULE_LOCAL.ToWindowsDateInteger(year, month, day, 0u);
            System.GC.KeepAlive(this);
            return windowsDate;
        }

        /// <summary>
        /// The calibration-run and lens getters forward to image-type hooks; the add-on lens
        /// defaults further down return an invalid lens type and empty strings.
        /// </summary>
        public int GetTIDeviceCalibrationRun()
        {
            return this.GetTIDeviceCalibrationRun_ImageTypeSpecific();
        }

        public override Selmetra.Thermography.IRData.IRLENS_TYPE GetIRLensType()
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

        public Selmetra.Thermography.IRData.IRLENS_TYPE GetAddOnIRLensType()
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

        /// <summary>
        /// The coldest pixel's position is returned as a zero-size rectangle at that sensor point;
        /// the hot-point variant does the same for the hottest pixel.
        /// </summary>
        public override System.Drawing.Rectangle GetColdPointIRSensorLocation(int frameIndex)
        {
            System.Drawing.Rectangle location;
            System.Drawing.Point minTempPoint;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            minTempPoint = irSensor.GetMinTempLocation(frameIndex);
            location = new System.Drawing.Rectangle(minTempPoint.X, minTempPoint.Y, 0, 0);
            System.GC.KeepAlive(this);
            return location;
        }

        /// <summary>
        /// tempC starts at 0 and the sensor fills it through the ref argument.
        /// </summary>
        public override float GetColdPointTempC(int frameIndex)
        {
            float tempC;
            IRSensor irSensor;
            tempC = 0f;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            irSensor.GetMinTempC(frameIndex, ref tempC);
            System.GC.KeepAlive(this);
            return tempC;
        }

        public override System.Drawing.Rectangle GetHotPointIRSensorLocation(int frameIndex)
        {
            System.Drawing.Rectangle location;
            System.Drawing.Point maxTempPoint;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            maxTempPoint = irSensor.GetMaxTempLocation(frameIndex);
            location = new System.Drawing.Rectangle(maxTempPoint.X, maxTempPoint.Y, 0, 0);
            System.GC.KeepAlive(this);
            return location;
        }

        public override float GetHotPointTempC(int frameIndex)
        {
            float tempC;
            IRSensor irSensor;
            tempC = 0f;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            irSensor.GetMaxTempC(frameIndex, ref tempC);
            System.GC.KeepAlive(this);
            return tempC;
        }

        /// <summary>
        /// Builds a temperature map over the center-point rectangle only to obtain its scalar
        /// result; the map memory is released by the using block. A non-zero error code returns 0
        /// instead of a temperature.
        /// </summary>
        public override float GetCenterPointTempC(int frameIndex)
        {
            int errorCode = 0;
            double resultTempC = 0d;
            double extraValue = 0d;
            int unusedValue = 0;
            System.Drawing.Rectangle centerRect;
            IRSensor irSensor;
            centerRect = this.GetCenterPointIRSensorLocation();
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            using (SmartHandles.MemoryBlockHandle tempMap = new SmartHandles.MemoryBlockHandle(irSensor.GetTempMap(frameIndex, false, false, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius, ref centerRect, ref errorCode, ref resultTempC, ref extraValue, ref unusedValue, ref unusedValue))) {
                if (errorCode != 0) {
                    System.GC.KeepAlive(this);
                    return 0f;
                }
                return (float)resultTempC;
            }
        }

        /// <summary>
        /// Same temperature-map call, but without a rectangle argument; a non-zero error code again
        /// returns 0.
        /// </summary>
        public override float GetAvgTempC(int frameIndex)
        {
            int errorCode = 0;
            double resultTempC = 0d;
            double extraValue = 0d;
            int unusedValue = 0;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            using (SmartHandles.MemoryBlockHandle tempMap = new SmartHandles.MemoryBlockHandle(irSensor.GetTempMap(frameIndex, false, false, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius, ref errorCode, ref resultTempC, ref extraValue, ref unusedValue, ref unusedValue))) {
                if (errorCode != 0) {
                    System.GC.KeepAlive(this);
                    return 0f;
                }
                return (float)resultTempC;
            }
        }

        /// <summary>
        /// Computes a display range from the frame's cold and hot points, widens it to a minimum
        /// span, checks it against allowed limits and can write it into the palette scale. All
        /// arithmetic is in Celsius; conversion to desiredTempUnits happens only at the end, after
        /// any palette write, so the palette receives Celsius values.
        /// </summary>
        public virtual void GetAutoscaleTemperatureRange(int frameIndex, Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool setMinAndMax, float minSpanC, ref float rangeMin, ref float rangeMax)
        {
            int result;
            float minSpan;
            float minCalibratedTempC;
            float maxCalibratedTempC;
            float lowerLimitC;
            float upperLimitC;
            float hotPointTempC;
            double span;
            float convertedTemp;
            // The limits are the wider of the calibrated and display ranges on each side:
            // calibrated -20..120 and display -40..150 give limits of -40..150.
            minCalibratedTempC = this.GetMinCalibratedTemp(-1, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius);
            lowerLimitC = System.Math.Min(minCalibratedTempC, this.GetMinDisplayTempC(-1));
            maxCalibratedTempC = this.GetMaxCalibratedTemp(-1, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius);
            upperLimitC = System.Math.Max(maxCalibratedTempC, this.GetMaxDisplayTempC(-1));
            // A NaN or infinite minSpanC means the palette's own autoscale minimum span is used
            // instead.
            if (!float.IsNaN(minSpanC) && !float.IsInfinity(minSpanC)) {
                minSpan = minSpanC;
            }
            else {
                minSpan = this._paletteSettings.op_MemberSelection().GetIRPaletteData().ReadMinPaletteSpanCForAutoScaleMode();
            }
            rangeMin = this.GetColdPointTempC(frameIndex);
            hotPointTempC = this.GetHotPointTempC(frameIndex);
            rangeMax = hotPointTempC;
            // A span under 0.1 is refused with ApplicationException before the palette is touched.
            if (minSpan < 0.1f) {
                throw new System.ApplicationException("");
            }
            // A range narrower than the minimum span is widened evenly around its center: cold 20
            // C, hot 21 C and span 5 give center 20.5 and range 18..23 before CheckRange runs.
            span = (double)hotPointTempC - rangeMin;
            if (span < minSpan) {
                float halfSpan = minSpan * 0.5f;
                float center = (float)(rangeMin + span * 0.5);
                rangeMin = (float)((double)center - halfSpan);
                rangeMax = (float)((double)center + halfSpan);
            }
            // CheckRange receives the span, 0.001 and the limits and may move rangeMin and
            // rangeMax through the refs; any non-zero result throws.
            result = MODULE_LOCAL.CheckRange(minSpan, 0.001f, lowerLimitC, upperLimitC, ref rangeMin, ref rangeMax);
            if (result != 0) {
                throw new System.ApplicationException("");
            }
            // SetScaleMax runs only if SetScaleMin succeeded; a failure of either throws, possibly
            // after the minimum has already been written.
            if (setMinAndMax) {
                result = this._paletteSettings.op_MemberSelection().SetScaleMin(rangeMin);
                if (result == 0) {
                    result = this._paletteSettings.op_MemberSelection().SetScaleMax(rangeMax);
                }
                if (result != 0) {
                    throw new System.ApplicationException("");
                }
            }
            if (desiredTempUnits != Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius) {
                convertedTemp = rangeMin;
                TempHelpers.ConvertTemp(ref convertedTemp, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius, desiredTempUnits);
                rangeMin = convertedTemp;
                convertedTemp = rangeMax;
                TempHelpers.ConvertTemp(ref convertedTemp, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius, desiredTempUnits);
                rangeMax = convertedTemp;
            }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Convenience overload for frame 0.
        /// </summary>
        public virtual void GetAutoscaleTemperatureRange(Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool setMinAndMax, float minSpanC, ref float rangeMin, ref float rangeMax)
        {
            this.GetAutoscaleTemperatureRange(0, desiredTempUnits, setMinAndMax, minSpanC, ref rangeMin, ref rangeMax);
        }

        /// <summary>
        /// The bitmap size is the mapper's zoom-adjusted size, so it follows the current zoom and
        /// base size.
        /// </summary>
        public override System.Drawing.Size GetIRBitmapSize()
        {
            System.Drawing.Size size;
            size = this.GetCoordinatesMapper().GetZoomAdjustedBitmapSize();
            System.GC.KeepAlive(this);
            return size;
        }

        /// <summary>
        /// The same size anchored at origin 0,0.
        /// </summary>
        public override System.Drawing.Rectangle GetIRBitmapRect()
        {
            System.Drawing.Rectangle rect;
            System.Drawing.Size size;
            size = this.GetIRBitmapSize();
            rect = new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), size);
            System.GC.KeepAlive(this);
            return rect;
        }

        /// <summary>
        /// Where the IR area sits on the bitmap, as the mapper reports it.
        /// </summary>
        public override System.Drawing.Rectangle GetIRAreaRect()
        {
            System.Drawing.Rectangle rect;
            rect = this.GetCoordinatesMapper().GetIRAreaLocationOnBitmap();
            System.GC.KeepAlive(this);
            return rect;
        }

        public override System.Drawing.Size GetTIDeviceIRSensorSize()
        {
            System.Drawing.Size size;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            size = irSensor.GetSize();
            System.GC.KeepAlive(this);
            return size;
        }

        /// <summary>
        /// Without a control image the VL size is 0 by 0; otherwise it is the control image size.
        /// </summary>
        public System.Drawing.Size GetTIDeviceVLSensorSize()
        {
            if (!this.ContainsEmbeddedControlImage()) {
                System.GC.KeepAlive(this);
                return new System.Drawing.Size(0, 0);
            }
            System.GC.KeepAlive(this);
            return this.GetControlImageSize();
        }

        public System.Drawing.Rectangle GetIRSensorRect()
        {
            System.Drawing.Rectangle rect;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            rect = irSensor.GetSensorRect();
            System.GC.KeepAlive(this);
            return rect;
        }

        /// <summary>
        /// Renders the IR bitmap and rotates it. The BitmapHandle holds the bitmap while it is
        /// built, and release takes it back out before the handle is disposed, so the returned
        /// bitmap stays usable.
        /// </summary>
        public System.Drawing.Bitmap GetIRBitmap(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool getPIPScaledData, 
            int requiredWidth, 
            int requiredHeight, 
            System.Drawing.Imaging.PixelFormat requiredPixelFormat, 
            System.Drawing.Drawing2D.InterpolationMode requiredInterpolation, 
            float rotationAngle)
        {
            System.Drawing.Bitmap bitmap;
            using (SmartHandles.BitmapHandle bitmapHandle = new SmartHandles.BitmapHandle()) {
                bitmapHandle.reset(this.BuildIRBitmapInternal(getPIPScaledData, requiredWidth, requiredHeight, false, -1, requiredPixelFormat, requiredInterpolation));
                bitmap = this.RotateImageDirect(bitmapHandle.release(), rotationAngle);
            }
            System.GC.KeepAlive(this);
            return bitmap;
        }

        /// <summary>
        /// NaN rotation reaches RotateImageDirect, which treats it as no rotation.
        /// </summary>
        public System.Drawing.Bitmap GetIRBitmap(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool getPIPScaledData, 
            int requiredWidth, 
            int requiredHeight, 
            System.Drawing.Imaging.PixelFormat requiredPixelFormat, 
            System.Drawing.Drawing2D.InterpolationMode requiredInterpolation)
        {
            return this.GetIRBitmap(getPIPScaledData, requiredWidth, requiredHeight, requiredPixelFormat, requiredInterpolation, float.NaN);
        }

        /// <summary>
        /// Short overload: no sharpening, empty sharpening settings and NaN rotation, which ends up
        /// as no rotation.
        /// </summary>
        public System.Drawing.Bitmap GetFusedBitmap(int requiredWidth, int requiredHeight, int requiredBlendingLevel, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool requiredPIP, System.Drawing.Imaging.PixelFormat requiredPixFormat, System.Drawing.Drawing2D.InterpolationMode requiredIRInterpolation, System.Drawing.Drawing2D.InterpolationMode requiredVLInterpolation)
        {
            return this.GetFusedBitmap(requiredWidth, requiredHeight, requiredBlendingLevel, requiredPIP, 0, string.Empty, requiredPixFormat, requiredIRInterpolation, requiredVLInterpolation, float.NaN);
        }

        /// <summary>
        /// Produces an IR image, blended with the control image when needed. The level is clamped
        /// to 0..255, PIP is honoured only where supported, and non-positive width or height fall
        /// back to the IR bitmap size before the request is fitted to the IR bitmap's proportions.
        /// Size, format and both interpolation modes are validated with ArgumentException. When
        /// IsBlendingRequired says no, a plain IR bitmap is returned; otherwise the fused generator
        /// combines sensor and control image with the parallax offsets for the chosen mode.
        /// </summary>
        public System.Drawing.Bitmap GetFusedBitmap(int requiredWidth, int requiredHeight, int requiredBlendingLevel, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool requiredPIP, int useImageSharpening, string imageSharpeningModeSettings, System.Drawing.Imaging.PixelFormat requiredPixFormat, System.Drawing.Drawing2D.InterpolationMode requiredIRInterpolation, System.Drawing.Drawing2D.InterpolationMode requiredVLInterpolation, float rotationAngle)
        {
            System.Drawing.Bitmap bitmap;
            bool pipMode;
            int blendingLevel;
            int width;
            int height;
            System.Drawing.Size irBitmapSize;
            System.Drawing.Size requestedSize;
            System.Drawing.Size fittedSize;
            // Clamping example: -5 becomes 0, 300 becomes 255, and 128 stays 128.
            if (requiredBlendingLevel < 0) {
                blendingLevel = 0;
            }
            else if (requiredBlendingLevel <= 255) {
                blendingLevel = requiredBlendingLevel;
            }
            else {
                blendingLevel = 255;
            }
            irBitmapSize = this.GetIRBitmapSize();
            if (!this.IsPIPModeSupported()) {
                pipMode = false;
            }
            else {
                pipMode = requiredPIP;
            }
            width = requiredWidth;
            height = requiredHeight;
            if (requiredWidth <= 0) {
                width = irBitmapSize.Width;
            }
            if (requiredHeight <= 0) {
                height = irBitmapSize.Height;
            }
            requestedSize = new System.Drawing.Size(width, height);
            // The requested size is replaced by the helper's largest rectangle with the IR
            // bitmap's proportions, so the output keeps the IR aspect ratio.
            fittedSize = Selmetra.Thermography.LibSupport1.GeometryHelpers.GetLargestRectangleWithMatchingProportions(requestedSize, irBitmapSize);
            width = fittedSize.Width;
            height = fittedSize.Height;
            if (!Selmetra.Thermography.IRAccess.IR_ACCESS_CONSTANT.IsValidBitmapSize(width, height)) {
                throw new System.ArgumentException("requiredWidth/requiredHeight");
            }
            if (!Selmetra.Thermography.IRAccess.IR_ACCESS_CONSTANT.IsSupportedPixelFormat(requiredPixFormat)) {
                throw new System.ArgumentException("requiredPixFormat");
            }
            if (!IsSupportedIRInterpolationMode(requiredIRInterpolation)) {
                throw new System.ArgumentException("requiredIRInterpolation");
            }
            if (!IsSupportedVLInterpolationMode(requiredVLInterpolation)) {
                throw new System.ArgumentException("requiredVLInterpolation");
            }
            if (!this.IsBlendingRequired(blendingLevel, pipMode)) {
                // The plain path passes rotation 0, so rotation is applied once, by the step
                // below.
                bitmap = this.GetIRBitmap(false, width, height, requiredPixFormat, requiredIRInterpolation, 0f);
            }
            else {
                int errorCode;
                IRSensor irSensor;
                Selmetra.Thermography.IRAccess1.FusedIRBitmapGenerator generator;
                errorCode = 0;
                irSensor = this._irSensor.get();
                System.GC.KeepAlive(this);
                // The fused generator wraps a plain IR generator built from _tcMapper and the
                // sensor, plus the control image; emissivity, background temperature and
                // transmission come from the image's current settings.
                generator = Selmetra.Thermography.IRAccess1.FusedIRBitmapGenerator.Init(Selmetra.Thermography.IRAccess1.IRBitmapGenerator.Init(this._tcMapper.get(), irSensor), this._controlImage.get());
                bitmap = generator.GenerateFusedIRBitmap(0, pipMode, this.GetEmissivity(), this.GetBackgroundTempC(), this.GetTransmissionCorrectionCoefficient(), -1, -1, -1, useImageSharpening, imageSharpeningModeSettings, blendingLevel, width, height, this._controlImage.op_MemberSelection().GetXParallaxOffset(pipMode), this._controlImage.op_MemberSelection().GetYParallaxOffset(pipMode), requiredPixFormat, requiredIRInterpolation, requiredVLInterpolation, ref errorCode);
            }
            // NaN compares unequal to 0, so a NaN angle also reaches RotateImageDirect, which
            // treats it as 0 and leaves the bitmap unchanged.
            if (((double)rotationAngle) != 0) {
                bitmap = this.RotateImageDirect(bitmap, rotationAngle);
            }
            return bitmap;
        }

        /// <summary>
        /// When the loader has no thumbnail data the handle stays empty, release yields null, and
        /// RotateImageDirect hands that null straight back.
        /// </summary>
        public System.Drawing.Bitmap GetThumbnail(float rotationAngle)
        {
            System.Drawing.Bitmap bitmap;
            Selmetra.Thermography.IRData.IThumbnailImageData thumbnailData;
            using (SmartHandles.BitmapHandle bitmapHandle = new SmartHandles.BitmapHandle()) {
                thumbnailData = Selmetra.Thermography.IRData.IIRDataServices.GetTIDeviceSideThumbnailData(this.GetLoader(), false);
                if (null != thumbnailData) {
                    bitmapHandle.reset(thumbnailData.GetThumbnailImage());
                }
                bitmap = this.RotateImageDirect(bitmapHandle.release(), rotationAngle);
            }
            System.GC.KeepAlive(this);
            return bitmap;
        }

        /// <summary>
        /// Renders the embedded control image, or returns null without one. Positive sizes are
        /// clamped to 16..3200 wide and 12..2400 high, and if either side is still non-positive
        /// both take the control image's own size; the result is then fitted to the control image's
        /// proportions. Example: a request of 8 by 0 becomes 16 by 0 and then falls back to the
        /// native size.
        /// </summary>
        public System.Drawing.Bitmap GetControlImageBitmap(int requiredWidth, int requiredHeight, System.Drawing.Imaging.PixelFormat requiredPixelFormat, System.Drawing.Drawing2D.InterpolationMode requiredInterpolation)
        {
            System.Drawing.Bitmap bitmap;
            int width;
            int height;
            int controlWidth;
            int controlHeight;
            int errorCode;
            System.Drawing.Size controlSize;
            System.Drawing.Size requestedSize;
            System.Drawing.Size fittedSize;
            if (!this.ContainsEmbeddedControlImage()) {
                return null;
            }
            width = requiredWidth;
            height = requiredHeight;
            controlWidth = this._controlImage.op_MemberSelection().GetWidth();
            controlHeight = this._controlImage.op_MemberSelection().GetHeight();
            if (width > 0 && width < 16) {
                width = 16;
            }
            if (height > 0 && height < 12) {
                height = 12;
            }
            if (width > 3200) {
                width = 3200;
            }
            if (height > 2400) {
                height = 2400;
            }
            if ((width <= 0) || (height <= 0)) {
                width = controlWidth;
                height = controlHeight;
            }
            controlSize = new System.Drawing.Size(controlWidth, controlHeight);
            requestedSize = new System.Drawing.Size(width, height);
            fittedSize = Selmetra.Thermography.LibSupport1.GeometryHelpers.GetLargestRectangleWithMatchingProportions(requestedSize, controlSize);
            width = fittedSize.Width;
            height = fittedSize.Height;
            if (!Selmetra.Thermography.IRAccess.IR_ACCESS_CONSTANT.IsSupportedPixelFormat(requiredPixelFormat)) {
                throw new System.ArgumentException("requiredPixelFormat");
            }
            if (!IsSupportedVLInterpolationMode(requiredInterpolation)) {
                throw new System.ArgumentException("requiredInterpolation");
            }
            errorCode = 0;
            bitmap = this._controlImage.op_MemberSelection().GetWholeSensorBitmap(0, width, height, requiredPixelFormat, requiredInterpolation, ref errorCode);
            System.GC.KeepAlive(this);
            return bitmap;
        }

        /// <summary>
        /// A null or empty file name sets err to 87 and returns null before any file access;
        /// fileType is set to InvalidFileType first on every path.
        /// </summary>
        public static IRImageBase LoadFromFile(string fileName, uint openFlags, ref Selmetra.Thermography.IRAccess.ImageTypes fileType, ref int err)
        {
            SmartHandles.LoaderHandle transferredLoader;
            fileType = Selmetra.Thermography.IRAccess.ImageTypes.InvalidFileType;
            if ((fileName == null) || (fileName.Length == 0)) {
                err = 87;
                return null;
            }
            // A null loader from LoadIS2 returns null with err as LoadIS2 set it. Otherwise a new
            // handle built from the local one is passed on, and the local handle is disposed when
            // the using block ends, whether or not loading succeeds.
            using (SmartHandles.LoaderHandle loader = new SmartHandles.LoaderHandle(Selmetra.Thermography.IS2.IS2Loader.LoadIS2(fileName, openFlags, ref err))) {
                if (loader.Get() == null) {
                    return null;
                }
                transferredLoader = new SmartHandles.LoaderHandle(loader);
                return LoadFromIS2Loader(transferredLoader, openFlags, ref fileType, ref err);
            }
        }

        /// <summary>
        /// The caller's loader handle is disposed in finally on every path, exceptions included, so
        /// the caller must not use it after this call; LoadFromIS2Loader receives a new handle
        /// built from it.
        /// </summary>
        public static IRImageBase LoadFromRAM(SmartHandles.LoaderHandle loader, uint openFlags, ref Selmetra.Thermography.IRAccess.ImageTypes fileType, ref int err)
        {
            SmartHandles.LoaderHandle transferredLoader;
            try {
                fileType = Selmetra.Thermography.IRAccess.ImageTypes.InvalidFileType;
                transferredLoader = new SmartHandles.LoaderHandle(loader);
                return LoadFromIS2Loader(transferredLoader, openFlags, ref fileType, ref err);
            }
            finally {
                if (loader != null) {
                    loader.Dispose();
                }
            }
        }

        public virtual void PrepareForSave([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool persistingToDisk)
        {
        }

        /// <summary>
        /// 0 by 0 without a control image, otherwise the control image's width and height.
        /// </summary>
        public override System.Drawing.Size GetControlImageSize()
        {
            System.Drawing.Size size;
            int height;
            if (!this.ContainsEmbeddedControlImage()) {
                System.GC.KeepAlive(this);
                return new System.Drawing.Size(0, 0);
            }
            height = this._controlImage.op_MemberSelection().GetHeight();
            size = new System.Drawing.Size(this._controlImage.op_MemberSelection().GetWidth(), height);
            System.GC.KeepAlive(this);
            return size;
        }

        /// <summary>
        /// With expandedData and a control image, the rectangle is the PIP area computed from the
        /// sensor size, placed at origin 0,0; otherwise it is the sensor's own rectangle.
        /// </summary>
        public virtual System.Drawing.Rectangle GetSensorPixelsRect([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool expandedData)
        {
            System.Drawing.Rectangle rect;
            IRSensor irSensor;
            System.Drawing.Size pipAreaSize;
            System.Drawing.Size sensorSize;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            if (expandedData && (null != this._controlImage.get())) {
                sensorSize = irSensor.GetSize();
                pipAreaSize = this._controlImage.op_MemberSelection().GetPIPAreaSize(sensorSize);
                rect = new System.Drawing.Rectangle(0, 0, pipAreaSize.Width, pipAreaSize.Height);
            }
            else {
                rect = irSensor.GetSensorRect();
            }
            System.GC.KeepAlive(this);
            return rect;
        }

        /// <summary>
        /// Looks up a key in a flat settings string. The first and last characters are dropped as
        /// enclosing brackets, the rest is split on commas and each entry on colons, and quote
        /// marks are trimmed from both ends of key and value. Example: {"unit":"C","zoom":"2"} with
        /// key zoom gives 2. The first matching entry wins, entries without a colon are skipped,
        /// only the text between the first and second colon becomes the value, and a missing key or
        /// null or empty input gives an empty string.
        /// </summary>
        public static string GetSettingsValue(string settingsString, string keyName)
        {
            string result;
            string content;
            string[] entries;
            string[] keyValue;
            string key;
            string value;
            result = string.Empty;
            if (!string.IsNullOrEmpty(settingsString)) {
                content = settingsString.Substring(1, settingsString.Length - 2);
                if (content.Length > 0) {
                    entries = content.Split(new char[] { ',' });
                    for (int entryIndex = 0; entryIndex < entries.Length; entryIndex++) {
                        keyValue = entries[entryIndex].Split(new char[] { ':' });
                        if (null != keyValue && keyValue.Length > 1) {
                            key = keyValue[0].Trim(new char[] { '"' });
                            value = keyValue[1].Trim(new char[] { '"' });
                            if (0 == keyName.CompareTo(key)) {
                                result = value;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the parser above to the image's presentation settings string.
        /// </summary>
        public override string GetPresentationSettingsValue(string keyName)
        {
            string value;
            value = GetSettingsValue(this.GetPresentationSettings(), keyName);
            System.GC.KeepAlive(this);
            return value;
        }

        /// <summary>
        /// True when the loader finds at least one audio segment; a negative index means none.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool ContainsAudioSegment()
        {
            bool contains;
            contains = this._loader.op_MemberSelection().FindFirstSegmentOfType(Selmetra.Thermography.IS2.SegmentType.Segment_Audio) >= 0;
            System.GC.KeepAlive(this);
            return contains;
        }

        /// <summary>
        /// Returns the cached mapper or builds it once from the sensor size, the standard target
        /// and PIP image sizes, the current PIP mode and a VL-to-IR area ratio, which is 1 without
        /// a control image. Every zoom, bitmap-size and mapping call goes through here, so the
        /// first call fixes the state they all share.
        /// </summary>
        public IRSensor2IRBitmapCoordinatesMapper GetCoordinatesMapper()
        {
            IRSensor2IRBitmapCoordinatesMapper mapper;
            float vlToIRRatio;
            System.Drawing.Size targetImageSize;
            System.Drawing.Size pipImageSize;
            IRSensor irSensor;
            mapper = this._mapper.get();
            if (mapper != null)
            {
                System.GC.KeepAlive(this);
                return mapper;
            }
            targetImageSize = this.GetStandardTargetImageSize();
            pipImageSize = this.GetStandardPIPImageSize();
            if (!this.ContainsEmbeddedControlImage()) {
                vlToIRRatio = 1f;
            }
            else {
                vlToIRRatio = this._controlImage.op_MemberSelection().GetVLAreaSizeToIRAreaSizeRatioInPIPMode();
            }
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            mapper = new IRSensor2IRBitmapCoordinatesMapper(irSensor.GetSize(), targetImageSize, this.GetPIPMode(), pipImageSize, vlToIRRatio, false);
            this._mapper.reset(mapper);
            System.GC.KeepAlive(this);
            return mapper;
        }

        /// <summary>
        /// The zoom queries go to the shared mapper, creating it first if needed.
        /// </summary>
        public float GetCurrentFractionalZoom()
        {
            float zoom;
            zoom = this.GetCoordinatesMapper().GetFractionalZoom();
            System.GC.KeepAlive(this);
            return zoom;
        }

        public int GetMinSupportedIntegralZoomFactor()
        {
            int zoomFactor;
            zoomFactor = this.GetCoordinatesMapper().GetMinPossibleIntegralZoomFactor();
            System.GC.KeepAlive(this);
            return zoomFactor;
        }

        public int GetMaxSupportedIntegralZoomFactor()
        {
            int zoomFactor;
            zoomFactor = this.GetCoordinatesMapper().GetMaxPossibleIntegralZoomFactor();
            System.GC.KeepAlive(this);
            return zoomFactor;
        }

        /// <summary>
        /// The factor is valid when it lies within the mapper's minimum and maximum, both
        /// inclusive; with limits 1 and 4, the factors 1 and 4 pass and 5 fails, throwing
        /// ArgumentException if throwOnError is set.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsValidIntegralZoomFactor([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool throwOnError, int zoomFactor)
        {
            bool isValid;
            IRSensor2IRBitmapCoordinatesMapper mapper;
            mapper = this.GetCoordinatesMapper();
            isValid = (zoomFactor >= mapper.GetMinPossibleIntegralZoomFactor()) && (zoomFactor <= mapper.GetMaxPossibleIntegralZoomFactor());
            if (!isValid && throwOnError) {
                throw new System.ArgumentException("zoomFactor");
            }
            System.GC.KeepAlive(this);
            return isValid;
        }

        /// <summary>
        /// False when the mapper is in fractional zoom; with throwOnError the caller gets an
        /// ApplicationException pointing to the fractional property instead.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool GetCurrentIntegralZoomFactor([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool throwOnError, ref int zoomFactor)
        {
            if (!this.GetCoordinatesMapper().GetIntegralZoom(ref zoomFactor)) {
                if (throwOnError) {
                    throw new System.ApplicationException("Fractional zoom is in effect. Use 'FractionalZoom' property for zoom adjustments.");
                }
                System.GC.KeepAlive(this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets a fractional zoom and reports whether the integral zoom changed as a result. It
        /// counts as changed when integral zoom holds afterwards and either did not hold before or
        /// had another factor; moving from integral 2 to a zoom the mapper does not treat as
        /// integral reports false, while 2 to 3 reports true. A refused zoom returns false with the
        /// flag left false.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool ChangeFractionalZoom([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool throwOnError, float zoom, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] ref bool integralZoomChanged)
        {
            bool wasIntegral;
            bool isIntegral;
            int oldIntegralZoom;
            int newIntegralZoom;
            IRSensor2IRBitmapCoordinatesMapper mapper;
            integralZoomChanged = false;
            mapper = this.GetCoordinatesMapper();
            newIntegralZoom = 0;
            oldIntegralZoom = 0;
            wasIntegral = mapper.GetIntegralZoom(ref oldIntegralZoom);
            if (!mapper.SetFractionalZoom(throwOnError, zoom)) {
                System.GC.KeepAlive(this);
                return false;
            }
            isIntegral = mapper.GetIntegralZoom(ref newIntegralZoom);
            if (wasIntegral) {
                if (isIntegral && (newIntegralZoom != oldIntegralZoom)) {
                    integralZoomChanged = true;
                }
            }
            else if (isIntegral) {
                integralZoomChanged = true;
            }
            System.GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Sets an integral zoom and reports whether the fractional zoom value moved, by exact
        /// float comparison before and after.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool ChangeIntegralZoom([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool throwOnError, int integralZoom, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] ref bool fractionalZoomChanged)
        {
            float oldFractionalZoom;
            IRSensor2IRBitmapCoordinatesMapper mapper;
            fractionalZoomChanged = false;
            mapper = this.GetCoordinatesMapper();
            oldFractionalZoom = mapper.GetFractionalZoom();
            if (!mapper.SetIntegralZoom(throwOnError, integralZoom)) {
                System.GC.KeepAlive(this);
                return false;
            }
            if (mapper.GetFractionalZoom() != oldFractionalZoom) {
                fractionalZoomChanged = true;
            }
            System.GC.KeepAlive(this);
            return true;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool GetCurrentRotationAngle([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool throwOnError, ref float rotationAngle)
        {
            rotationAngle = float.NaN;
            return true;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool ChangeRotationAngle([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool throwOnError, float rotationAngle, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] ref bool rotationAngleChanged)
        {
            rotationAngleChanged = true;
            return true;
        }

        /// <summary>
        /// Changes the mapper's base bitmap size only when it differs from the current one and is
        /// valid with the current fractional zoom. Snapshots taken before and after of the zoomed
        /// size, fractional zoom, integral zoom and the integral zoom limits feed the five flags,
        /// with integralZoomChanged following the same rule as ChangeFractionalZoom. An unchanged
        /// or invalid size clears all five flags and returns false.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool ChangeBaseIRImageBitmapSize(System.Drawing.Size newBaseSize, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] ref bool sizeChanged, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] ref bool fractionalZoomChanged, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] ref bool integralZoomChanged, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] ref bool minIntegralZoomChanged, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] ref bool maxIntegralZoomChanged)
        {
            bool wasIntegral;
            bool isIntegral;
            int oldIntegralZoom;
            int newIntegralZoom;
            int oldMinIntegralZoom;
            int oldMaxIntegralZoom;
            float oldFractionalZoom;
            System.Drawing.Size oldSize;
            System.Drawing.Size newSize;
            System.Drawing.Size oldBaseSize;
            IRSensor2IRBitmapCoordinatesMapper mapper;
            mapper = this.GetCoordinatesMapper();
            oldBaseSize = mapper.GetBaseBitmapSize();
            if ((newBaseSize != oldBaseSize) && IRSensor2IRBitmapCoordinatesMapper.IsValidBitmapSizeAndZoomCombination(newBaseSize, mapper.GetFractionalZoom(), false)) {
                newIntegralZoom = 0;
                oldIntegralZoom = 0;
                wasIntegral = mapper.GetIntegralZoom(ref oldIntegralZoom);
                oldSize = mapper.GetZoomAdjustedBitmapSize();
                oldMinIntegralZoom = mapper.GetMinPossibleIntegralZoomFactor();
                oldMaxIntegralZoom = mapper.GetMaxPossibleIntegralZoomFactor();
                oldFractionalZoom = mapper.GetFractionalZoom();
                mapper.SetBaseBitmapSize(newBaseSize);
                isIntegral = mapper.GetIntegralZoom(ref newIntegralZoom);
                newSize = mapper.GetZoomAdjustedBitmapSize();
                integralZoomChanged = false;
                sizeChanged = newSize != oldSize;
                fractionalZoomChanged = oldFractionalZoom != mapper.GetFractionalZoom();
                minIntegralZoomChanged = oldMinIntegralZoom != mapper.GetMinPossibleIntegralZoomFactor();
                maxIntegralZoomChanged = oldMaxIntegralZoom != mapper.GetMaxPossibleIntegralZoomFactor();
                if (wasIntegral) {
                    if (isIntegral && (newIntegralZoom != oldIntegralZoom)) {
                        integralZoomChanged = true;
                    }
                }
                else if (isIntegral) {
                    integralZoomChanged = true;
                }
                System.GC.KeepAlive(this);
                return true;
            }
            maxIntegralZoomChanged = false;
            minIntegralZoomChanged = false;
            integralZoomChanged = false;
            fractionalZoomChanged = false;
            sizeChanged = false;
            System.GC.KeepAlive(this);
            return false;
        }

        /// <summary>
        /// Maps bitmap points to sensor points for a given zoom and PIP mode while leaving the
        /// image's own mode as it was. numPoints must be positive and equal the array length. An
        /// invalid size and zoom combination returns 0 before anything is mapped. Otherwise the
        /// shared mapper is switched only if its mode or zoom differs, the points are rewritten in
        /// place, and the original mode and zoom are restored. The single-point wrappers read bit 0
        /// of the result as success for their one point.
        /// </summary>
        public ulong MapIRImageBitmapPointsIntoIRSensorPoints(System.Drawing.Point[] pointsOnIRBitmap, int numPoints, float floatZoom, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode)
        {
            bool effectivePIPMode;
            bool originalPIPMode;
            bool modeChanged;
            float originalZoom;
            ulong mapResult;
            IRSensor2IRBitmapCoordinatesMapper mapper;
            mapper = this.GetCoordinatesMapper();
            if (pointsOnIRBitmap == null) {
                throw new System.ArgumentNullException("pointsOnIRBitmap");
            }
            if (numPoints <= 0) {
                throw new System.ArgumentException("numPoints");
            }
            if (numPoints != pointsOnIRBitmap.Length) {
                throw new System.ArgumentException("numPoints");
            }
            if (!IRSensor2IRBitmapCoordinatesMapper.IsValidBitmapSizeAndZoomCombination(mapper.GetBaseBitmapSize(), floatZoom, true)) {
                System.GC.KeepAlive(this);
                return 0ul;
            }
            // A PIP request on an image that cannot show PIP is mapped with non-PIP geometry.
            if (!this.IsPIPModeSupported()) {
                effectivePIPMode = false;
            }
            else {
                effectivePIPMode = pipMode;
            }
            originalZoom = mapper.GetFractionalZoom();
            originalPIPMode = mapper.GetPIPMode();
            modeChanged = false;
            if ((effectivePIPMode != originalPIPMode) || (floatZoom != originalZoom)) {
                mapper.ChangeMode(effectivePIPMode, floatZoom);
                modeChanged = true;
            }
            mapResult = mapper.MapIRImageBitmapPointsIntoIRSensorPoints(pointsOnIRBitmap, numPoints);
            if (modeChanged) {
                mapper.ChangeMode(originalPIPMode, originalZoom);
            }
            System.GC.KeepAlive(this);
            return mapResult;
        }

        /// <summary>
        /// Same validate, switch, map and restore sequence as the bitmap-to-sensor mapping, in the
        /// opposite direction.
        /// </summary>
        public ulong MapIRSensorPointsIntoIRImageBitmapPoints(System.Drawing.Point[] pointsOnIRSensor, int numPoints, float floatZoom, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode)
        {
            bool effectivePIPMode;
            bool originalPIPMode;
            bool modeChanged;
            float originalZoom;
            ulong mapResult;
            IRSensor2IRBitmapCoordinatesMapper mapper;
            mapper = this.GetCoordinatesMapper();
            if (pointsOnIRSensor == null) {
                throw new System.ArgumentNullException("pointsOnIRSensor");
            }
            if (numPoints <= 0) {
                throw new System.ArgumentException("numPoints");
            }
            if (numPoints != pointsOnIRSensor.Length) {
                throw new System.ArgumentException("numPoints");
            }
            if (!IRSensor2IRBitmapCoordinatesMapper.IsValidBitmapSizeAndZoomCombination(mapper.GetBaseBitmapSize(), floatZoom, true)) {
                System.GC.KeepAlive(this);
                return 0ul;
            }
            if (!this.IsPIPModeSupported()) {
                effectivePIPMode = false;
            }
            else {
                effectivePIPMode = pipMode;
            }
            originalZoom = mapper.GetFractionalZoom();
            originalPIPMode = mapper.GetPIPMode();
            modeChanged = false;
            if ((effectivePIPMode != originalPIPMode) || (floatZoom != originalZoom)) {
                mapper.ChangeMode(effectivePIPMode, floatZoom);
                modeChanged = true;
            }
            mapResult = mapper.MapIRSensorPointsIntoIRImageBitmapPoints(pointsOnIRSensor, numPoints);
            if (modeChanged) {
                mapper.ChangeMode(originalPIPMode, originalZoom);
            }
            System.GC.KeepAlive(this);
            return mapResult;
        }

        /// <summary>
        /// Same sequence for rectangles, from bitmap to sensor.
        /// </summary>
        public ulong MapIRImageBitmapRectsIntoIRSensorRects(System.Drawing.Rectangle[] rectsOnBitmap, int numRects, float floatZoom, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode)
        {
            bool effectivePIPMode;
            bool originalPIPMode;
            bool modeChanged;
            float originalZoom;
            ulong mapResult;
            IRSensor2IRBitmapCoordinatesMapper mapper;
            mapper = this.GetCoordinatesMapper();
            if (rectsOnBitmap == null) {
                throw new System.ArgumentNullException("rectsOnBitmap");
            }
            if (numRects <= 0) {
                throw new System.ArgumentException("numRects");
            }
            if (numRects != rectsOnBitmap.Length) {
                throw new System.ArgumentException("numRects");
            }
            if (!IRSensor2IRBitmapCoordinatesMapper.IsValidBitmapSizeAndZoomCombination(mapper.GetBaseBitmapSize(), floatZoom, true)) {
                System.GC.KeepAlive(this);
                return 0ul;
            }
            if (!this.IsPIPModeSupported()) {
                effectivePIPMode = false;
            }
            else {
                effectivePIPMode = pipMode;
            }
            originalZoom = mapper.GetFractionalZoom();
            originalPIPMode = mapper.GetPIPMode();
            modeChanged = false;
            if ((effectivePIPMode != originalPIPMode) || (floatZoom != originalZoom)) {
                mapper.ChangeMode(effectivePIPMode, floatZoom);
                modeChanged = true;
            }
            mapResult = mapper.MapIRImageBitmapRectsIntoIRSensorRects(rectsOnBitmap, numRects);
            if (modeChanged) {
                mapper.ChangeMode(originalPIPMode, originalZoom);
            }
            System.GC.KeepAlive(this);
            return mapResult;
        }

        /// <summary>
        /// Same sequence for rectangles, from sensor to bitmap.
        /// </summary>
        public ulong MapIRSensorRectsIntoIRImageBitmapRects(System.Drawing.Rectangle[] rectsOnIRSensor, int numRects, float floatZoom, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode)
        {
            bool effectivePIPMode;
            bool originalPIPMode;
            bool modeChanged;
            float originalZoom;
            ulong mapResult;
            IRSensor2IRBitmapCoordinatesMapper mapper;
            mapper = this.GetCoordinatesMapper();
            if (rectsOnIRSensor == null) {
                throw new System.ArgumentNullException("rectsOnIRSensor");
            }
            if (numRects <= 0) {
                throw new System.ArgumentException("numRects");
            }
            if (numRects != rectsOnIRSensor.Length) {
                throw new System.ArgumentException("numRects");
            }
            if (!IRSensor2IRBitmapCoordinatesMapper.IsValidBitmapSizeAndZoomCombination(mapper.GetBaseBitmapSize(), floatZoom, true)) {
                System.GC.KeepAlive(this);
                return 0ul;
            }
            if (!this.IsPIPModeSupported()) {
                effectivePIPMode = false;
            }
            else {
                effectivePIPMode = pipMode;
            }
            originalZoom = mapper.GetFractionalZoom();
            originalPIPMode = mapper.GetPIPMode();
            modeChanged = false;
            if ((effectivePIPMode != originalPIPMode) || (floatZoom != originalZoom)) {
                mapper.ChangeMode(effectivePIPMode, floatZoom);
                modeChanged = true;
            }
            mapResult = mapper.MapIRSensorRectsIntoIRImageBitmapRects(rectsOnIRSensor, numRects);
            if (modeChanged) {
                mapper.ChangeMode(originalPIPMode, originalZoom);
            }
            System.GC.KeepAlive(this);
            return mapResult;
        }

        /// <summary>
        /// Points outside the current zoomed bitmap are rejected up front with UNMAPPED_POINT and
        /// false; Rectangle.Contains excludes the right and bottom edges, so on a 320x240 bitmap
        /// (320, 10) is outside. Inside points go through the array mapping with the mapper's
        /// current zoom and the image's PIP mode, so no mode switch occurs, and bit 0 of the result
        /// tells whether the point mapped.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool MapIRImageBitmapPointIntoIRSensorPoint(ref System.Drawing.Point ptOnBitmap, ref System.Drawing.Point ptOnIRSensor)
        {
            System.Drawing.Point[] points;
            IRSensor2IRBitmapCoordinatesMapper mapper;
            System.Drawing.Rectangle bitmapRect;
            System.Drawing.Size bitmapSize;
            ulong mapResult;
            mapper = this.GetCoordinatesMapper();
            bitmapSize = mapper.GetZoomAdjustedBitmapSize();
            bitmapRect = new System.Drawing.Rectangle(0, 0, bitmapSize.Width, bitmapSize.Height);
            if (!bitmapRect.Contains(ptOnBitmap)) {
                ptOnIRSensor = IRSensor2IRBitmapCoordinatesMapper.UNMAPPED_POINT;
                System.GC.KeepAlive(this);
                return false;
            }
            using (SmartHandles.PointArrayHandle pointsHandle = new SmartHandles.PointArrayHandle()) {
                pointsHandle.reset(new System.Drawing.Point[1]);
                points = pointsHandle.GetPoints();
                points[0] = ptOnBitmap;
                mapResult = this.MapIRImageBitmapPointsIntoIRSensorPoints(points, 1, mapper.GetFractionalZoom(), this.GetPIPMode());
                ptOnIRSensor = points[0];
                return (mapResult & 1ul) != 0ul;
            }
        }

        /// <summary>
        /// No bounds check here; the sensor point goes straight into the mapping, and the output is
        /// set to UNMAPPED_POINT when bit 0 of the result is clear.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool MapIRSensorPointIntoIRImageBitmapPoint(ref System.Drawing.Point ptOnIRSensor, ref System.Drawing.Point ptOnBitmap)
        {
            System.Drawing.Point[] points;
            IRSensor2IRBitmapCoordinatesMapper mapper;
            mapper = this.GetCoordinatesMapper();
            using (SmartHandles.PointArrayHandle pointsHandle = new SmartHandles.PointArrayHandle()) {
                pointsHandle.reset(new System.Drawing.Point[1]);
                points = pointsHandle.GetPoints();
                points[0] = ptOnIRSensor;
                if ((this.MapIRSensorPointsIntoIRImageBitmapPoints(points, 1, mapper.GetFractionalZoom(), this.GetPIPMode()) & 1ul) != 0ul) {
                    ptOnBitmap = points[0];
                    return true;
                }
                ptOnBitmap = IRSensor2IRBitmapCoordinatesMapper.UNMAPPED_POINT;
                return false;
            }
        }

        /// <summary>
        /// Reads one sensor pixel's temperature under the given emissivity, background temperature
        /// and transmission. Each parameter is validated with throwing enabled, and a failed check
        /// returns 0. A non-zero sensor status raises ArgumentException. The sensor call takes
        /// transmission before background, unlike this method's parameter order, and the Celsius
        /// result is converted to the unit from GetTemperatureDataUnits.
        /// </summary>
        public virtual float GetIRSensorTemp(int frameIndex, int sensorCol, int sensorRow, float emissivity, float bgTempC, float transmissionCorrectionCoeff, Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits)
        {
            float temp;
            float tempC;
            System.Drawing.Point sensorPoint;
            IRSensor irSensor;
            Selmetra.Thermography.IRAccess.TemperatureUnit tempUnits;
            if (!this.IsValidEmissivity(true, emissivity)) {
                return 0f;
            }
            if (!this.IsValidBgTempC(true, bgTempC)) {
                return 0f;
            }
            if (!this.IsValidTransmissionCorrectionCoeff(true, transmissionCorrectionCoeff)) {
                return 0f;
            }
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            tempC = 0f;
            tempUnits = this.GetTemperatureDataUnits(desiredTempUnits);
            sensorPoint = new System.Drawing.Point(sensorCol, sensorRow);
            if (irSensor.GetTempC(frameIndex, sensorPoint, emissivity, transmissionCorrectionCoeff, bgTempC, ref tempC) != 0) {
                throw new System.ArgumentException();
            }
            temp = tempC;
            TempHelpers.ConvertTemp(ref temp, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius, tempUnits);
            System.GC.KeepAlive(this);
            return temp;
        }

        /// <summary>
        /// Overload for frame 0.
        /// </summary>
        public virtual float GetIRSensorTemp(int sensorCol, int sensorRow, float emissivity, float bgTempC, float transmissionCorrectionCoeff, Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits)
        {
            return this.GetIRSensorTemp(0, sensorCol, sensorRow, emissivity, bgTempC, transmissionCorrectionCoeff, desiredTempUnits);
        }

        /// <summary>
        /// Bitmap variant: the bitmap point is first mapped to a sensor point, failing with
        /// ArgumentException when it lies outside the bitmap or does not map; emissivity is
        /// normalized before the sensor read, which is made for frame 0.
        /// </summary>
        public virtual float GetIRImageBitmapTemp(int bitmapCol, int bitmapRow, float emissivity, float bgTempC, float transmissionCorrectionCoeff, Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits)
        {
            float temp;
            float tempC;
            float normalizedEmissivity;
            System.Drawing.Point bitmapPoint;
            System.Drawing.Point sensorPoint;
            IRSensor irSensor;
            Selmetra.Thermography.IRAccess.TemperatureUnit tempUnits;
            if (!this.IsValidEmissivity(true, emissivity)) {
                return 0f;
            }
            if (!this.IsValidBgTempC(true, bgTempC)) {
                return 0f;
            }
            if (!this.IsValidTransmissionCorrectionCoeff(true, transmissionCorrectionCoeff)) {
                return 0f;
            }
            tempC = 0f;
            bitmapPoint = new System.Drawing.Point(bitmapCol, bitmapRow);
            sensorPoint = new System.Drawing.Point(0, 0);
            if (!this.MapIRImageBitmapPointIntoIRSensorPoint(ref bitmapPoint, ref sensorPoint)) {
                throw new System.ArgumentException("bitmapCol/bitmapRow");
            }
            normalizedEmissivity = this.GetNormalizedEmissivityValue(true, emissivity);
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            tempUnits = this.GetTemperatureDataUnits(desiredTempUnits);
            if (irSensor.GetTempC(0, sensorPoint, normalizedEmissivity, transmissionCorrectionCoeff, bgTempC, ref tempC) != 0) {
                throw new System.ArgumentException();
            }
            temp = tempC;
            TempHelpers.ConvertTemp(ref temp, Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius, tempUnits);
            System.GC.KeepAlive(this);
            return temp;
        }

        /// <summary>
        /// Forwards to the frame-aware overload for frame 0.
        /// </summary>
        public virtual Selmetra.Thermography.LibSupport1.MemoryBlock GetColorMapOfIRSensor([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool getPIPScaledData, ref System.Drawing.Rectangle rectOnSensor, float emissivity, float bgTempC, float transmissionCorrectionCoeff)
        {
            return this.GetColorMapOfIRSensor(0, getPIPScaledData, ref rectOnSensor, emissivity, bgTempC, transmissionCorrectionCoeff);
        }

        /// <summary>
        /// Created on first request with this image as owner and cached for later calls.
        /// </summary>
        public SensorFOV GetIRSensorFOVControl()
        {
            SensorFOV fovControl;
            fovControl = this._irFOVControl.get();
            if (fovControl != null)
            {
                System.GC.KeepAlive(this);
                return fovControl;
            }
            this._irFOVControl.reset(new IRSensorFOV(this));
            fovControl = this._irFOVControl.get();
            System.GC.KeepAlive(this);
            return fovControl;
        }

        /// <summary>
        /// Returns null without a control image; otherwise creates the VL control on first request
        /// and caches it.
        /// </summary>
        public SensorFOV GetVLSensorFOVControl()
        {
            SensorFOV fovControl;
            if (!this.ContainsEmbeddedControlImage()) {
                return null;
            }
            fovControl = this._vlFOVControl.get();
            if (fovControl != null)
            {
                System.GC.KeepAlive(this);
                return fovControl;
            }
            this._vlFOVControl.reset(new VLSensorFOV(this));
            fovControl = this._vlFOVControl.get();
            System.GC.KeepAlive(this);
            return fovControl;
        }

        public IRSensor GetIRSensor()
        {
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            return irSensor;
        }

        /// <summary>
        /// The three setup getters hand out whatever the handle holds, which stays null until the
        /// matching Create method or EnsureColorAlarmsSegmentPresence has run.
        /// </summary>
        public Selmetra.Thermography.IRData.IIRPaletteScaleSetup GetPaletteSetup()
        {
            Selmetra.Thermography.IRData.IIRPaletteScaleSetup paletteSetup;
            paletteSetup = this._paletteSettings.get();
            System.GC.KeepAlive(this);
            return paletteSetup;
        }

        public Selmetra.Thermography.IRData.IIRIsothermScaleSetup GetIsothermSetup()
        {
            Selmetra.Thermography.IRData.IIRIsothermScaleSetup isothermSetup;
            isothermSetup = this._isothermSettings.get();
            System.GC.KeepAlive(this);
            return isothermSetup;
        }

        public Selmetra.Thermography.IRData.IIRColorAlarmScaleSetup GetTemperatureAlarmSetup()
        {
            Selmetra.Thermography.IRData.IIRColorAlarmScaleSetup alarmSetup;
            alarmSetup = this._colorAlarmSettings.get();
            System.GC.KeepAlive(this);
            return alarmSetup;
        }

        /// <summary>
        /// Creates the control only when none exists and adjustment is supported; otherwise returns
        /// the existing control, which may be null. GetBlendingLevel and SetBlendingLevel check
        /// support first, so they always receive a non-null control.
        /// </summary>
        protected BlendingLevel GetBlendingLevelControl()
        {
            BlendingLevel newControl;
            BlendingLevel existingControl;
            existingControl = this._blendingLevel.get();
            if ((existingControl == null) && this.IsBlendingLevelAdjustmentSupported()) {
                newControl = new BlendingLevel(this, false);
                this._blendingLevel.reset(newControl);
                System.GC.KeepAlive(this);
                return newControl;
            }
            return existingControl;
        }

        /// <summary>
        /// Clamps positive sizes into 16..3200 wide and 12..2400 high, and marks a non-positive
        /// side by setting both to -1. Examples: 10 by 3000 becomes 16 by 2400; 0 by 500 becomes -1
        /// by -1.
        /// </summary>
        protected static void NormalizeBitmapWidthAndHeight(ref int width, ref int height)
        {
            if ((width > 0) && (width < 16)) {
                width = 16;
            }
            if ((height > 0) && (height < 12)) {
                height = 12;
            }
            if (width > 3200) {
                width = 3200;
            }
            if (height > 2400) {
                height = 2400;
            }
            if ((width <= 0) || (height <= 0)) {
                width = -1;
                height = -1;
            }
        }

        /// <summary>
        /// Defaults for derived types: calibration run 0 and no serial number.
        /// </summary>
        protected virtual int GetTIDeviceCalibrationRun_ImageTypeSpecific()
        {
            return 0;
        }

        protected virtual string GetTIDeviceSerialNumber_ImageTypeSpecific()
        {
            return null;
        }

        /// <summary>
        /// The unit and emissivity defaults read and write the FlexCam data.
        /// </summary>
        protected virtual Selmetra.Thermography.IRAccess.TemperatureUnit GetDefaultTempUnits_ImageTypeSpecific()
        {
            Selmetra.Thermography.IRAccess.TemperatureUnit tempUnits;
            tempUnits = this._iiFlexCam.op_MemberSelection().GetDisplayTemperatureUnits();
            System.GC.KeepAlive(this);
            return tempUnits;
        }

        protected virtual void SetDefaultTempUnits_ImageTypeSpecific(Selmetra.Thermography.IRAccess.TemperatureUnit desiredTempUnits)
        {
            this._iiFlexCam.op_MemberSelection().SetDisplayTemperatureUnits(desiredTempUnits);
            System.GC.KeepAlive(this);
        }

        protected virtual float GetEmissivity_ImageTypeSpecific()
        {
            float emissivity;
            emissivity = this._iiFlexCam.op_MemberSelection().GetEmissivity();
            System.GC.KeepAlive(this);
            return emissivity;
        }

        /// <summary>
        /// Returns the emissivity read back after the write, which SetEmissivity passes on to its
        /// caller.
        /// </summary>
        protected virtual float SetEmissivity_ImageTypeSpecific(float emissivity)
        {
            float newEmissivity;
            this._iiFlexCam.op_MemberSelection().SetEmissivity(emissivity);
            newEmissivity = this._iiFlexCam.op_MemberSelection().GetEmissivity();
            System.GC.KeepAlive(this);
            return newEmissivity;
        }

        /// <summary>
        /// Transmission defaults: the getter reports 1 and the setter returns that same getter
        /// value.
        /// </summary>
        protected virtual float GetTransmissionCorrectionCoefficient_ImageTypeSpecific()
        {
            return 1f;
        }

        protected virtual float SetTransmissionCorrectionCoefficient_ImageTypeSpecific(float emissivity)
        {
            return this.GetTransmissionCorrectionCoefficient_ImageTypeSpecific();
        }

        /// <summary>
        /// Caches the lens description after trimming CR, LF and NUL from both ends. An empty value
        /// is returned as an empty string and not cached, so camera info is asked again on the next
        /// call; without camera info the result is also empty.
        /// </summary>
        protected virtual string GetIRLensDescription_ImageTypeSpecific()
        {
            string cachedValue;
            string description;
            if (this._irLensDescription.get() != null)
            {
                cachedValue = this._irLensDescription.get();
                System.GC.KeepAlive(this);
                return cachedValue;
            }
            if (this._cameraInfo.get() == null) {
                System.GC.KeepAlive(this);
                return string.Empty;
            }
            description = this._cameraInfo.op_MemberSelection().GetIRLensDescription();
            if (string.IsNullOrEmpty(description)) {
                System.GC.KeepAlive(this);
                return string.Empty;
            }
            this._irLensDescription.reset(description.Trim(new char[] { '\r', '\n', '\0' }));
            cachedValue = this._irLensDescription.get();
            System.GC.KeepAlive(this);
            return cachedValue;
        }

        /// <summary>
        /// Same caching scheme for the lens serial number.
        /// </summary>
        protected virtual string GetIRLensSerialNumber_ImageTypeSpecific()
        {
            string cachedValue;
            string serialNumber;
            if (this._irLensSerialNumber.get() != null)
            {
                cachedValue = this._irLensSerialNumber.get();
                System.GC.KeepAlive(this);
                return cachedValue;
            }
            if (this._cameraInfo.get() == null) {
                System.GC.KeepAlive(this);
                return string.Empty;
            }
            serialNumber = this._cameraInfo.op_MemberSelection().GetIRLensModelSerialNumber();
            if (string.IsNullOrEmpty(serialNumber)) {
                System.GC.KeepAlive(this);
                return string.Empty;
            }
            this._irLensSerialNumber.reset(serialNumber.Trim(new char[] { '\r', '\n', '\0' }));
            cachedValue = this._irLensSerialNumber.get();
            System.GC.KeepAlive(this);
            return cachedValue;
        }

        /// <summary>
        /// Add-on lens defaults: invalid lens type and empty strings.
        /// </summary>
        protected virtual Selmetra.Thermography.IRData.IRLENS_TYPE GetAddOnIRLensType_ImageTypeSpecific()
        {
            return Selmetra.Thermography.IRData.IRLENS_TYPE.IRLENS_INVALID;
        }

        protected virtual string GetAddOnIRLensDescription_ImageTypeSpecific()
        {
            return string.Empty;
        }

        protected virtual string GetAddOnIRLensSerialNumber_ImageTypeSpecific()
        {
            return string.Empty;
        }

        /// <summary>
        /// Loads the upgraded-features block once; later calls return at once. A block the service
        /// reports as new is initialized with both flags off, colour 0 and coefficient 1. An
        /// existing block keeps its values, except that a coefficient the helper rejects is reset
        /// to 1, so the accessors above start from an accepted coefficient.
        /// </summary>
        protected unsafe void LoadUpgradedFeaturesData_V1()
        {
            byte* dataHeader;
            bool isNewData;
            if (this._upgradedFeatures.get() != null)
            {
                System.GC.KeepAlive(this);
                return;
            }
            isNewData = false;
            this._upgradedFeatures.reset(Selmetra.Thermography.IRData.IIRDataServices.GetUpgradedFeaturesData(this._loader.Get(), true, 1u, ref isNewData));
            if (this._upgradedFeatures.get() != null)
            {
                dataHeader = (byte*)this._upgradedFeatures.op_MemberSelection().GetDataHeader();
                if (isNewData)
                {
                    *((int*)(dataHeader + UltraContrastModeFlagOffset)) = 0;
                    *((int*)(dataHeader + IsothermModeFlagOffset)) = 0;
                    *((int*)(dataHeader + IsothermModeColorOffset)) = 0;
                    *((float*)(dataHeader + TransmissionCorrectionCoeffOffset)) = 1f;
                }
                else if (!TempHelpers.IsValidTransmissionCorrectionCoefficient(*((float*)(dataHeader + TransmissionCorrectionCoeffOffset))))
                {
                    *((float*)(dataHeader + TransmissionCorrectionCoeffOffset)) = 1f;
                }
            }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Rotates a bitmap in place by a right angle and returns the same object. Null passes
        /// straight through and NaN means 0. Other angles are brought into 0..360 by adding or
        /// subtracting 360, then only exact 90, 180 and 270 pick a rotation; any other angle, such
        /// as 45 or 360, applies RotateNoneFlipNone and leaves the image unchanged. Example: -90
        /// becomes 270 and gives Rotate270FlipNone.
        /// </summary>
        protected System.Drawing.Bitmap RotateImageDirect(System.Drawing.Bitmap bmp, float rotationAngle)
        {
            System.Drawing.RotateFlipType rotateFlip;
            System.Drawing.Bitmap result;
            if (null == bmp)
            {
                return bmp;
            }
            // The handle holds the bitmap during rotation; release takes it back out so the using
            // block does not dispose the returned bitmap.
            using (SmartHandles.BitmapHandle bitmapHandle = new SmartHandles.BitmapHandle()) {
                bitmapHandle.reset(bmp);
                if ((null != bitmapHandle.get()) && float.IsNaN(rotationAngle))
                {
                    rotationAngle = 0f;
                }
                if ((null != bitmapHandle.get()) && (((double)rotationAngle) != 0))
                {
                    rotateFlip = System.Drawing.RotateFlipType.RotateNoneFlipNone;
                    while (rotationAngle < 0f) {
                        rotationAngle = rotationAngle + 360f;
                    }
                    while (rotationAngle > 360f) {
                        rotationAngle = rotationAngle - 360f;
                    }
                    if (90d == rotationAngle) {
                        rotateFlip = System.Drawing.RotateFlipType.Rotate90FlipNone;
                    }
                    else if (180d == rotationAngle) {
                        rotateFlip = System.Drawing.RotateFlipType.Rotate180FlipNone;
                    }
                    else if (270d == rotationAngle) {
                        rotateFlip = System.Drawing.RotateFlipType.Rotate270FlipNone;
                    }
                    bitmapHandle.op_MemberSelection().RotateFlip(rotateFlip);
                }
                result = bitmapHandle.release();
            }
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Default PIP support follows the control image; required PIP and required full-screen
        /// mode both default to false.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        protected virtual bool IsPIPModeSupported_CameraSpecific()
        {
            return this.ContainsEmbeddedControlImage();
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        protected virtual bool IsPIPModeRequired_CameraSpecific()
        {
            return false;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        protected virtual bool IsFSModeRequired_CameraSpecific()
        {
            return false;
        }

        /// <summary>
        /// Isotherm data comes from the FlexCam data, or is null without it, in which case
        /// CreateIsothermSettings creates no proxy.
        /// </summary>
        protected virtual Selmetra.Thermography.IRData.ITempIsothermData GetIsothermData_ImageTypeSpecific()
        {
            Selmetra.Thermography.IRData.ITempIsothermData isothermData;
            if (this._iiFlexCam.get() == null) {
                isothermData = null;
            }
            else {
                isothermData = this._iiFlexCam.op_MemberSelection().GetIsothermData();
            }
            System.GC.KeepAlive(this);
            return isothermData;
        }

        /// <summary>
        /// Fetches alarm data from the loader and, when upgraded features are loaded, copies the
        /// isotherm flag and the 24-bit colour from the header into it, so the alarm proxy sees the
        /// same values as the UpgradedFeatures accessors.
        /// </summary>
        protected virtual unsafe Selmetra.Thermography.IRData.ITempAlarmData GetTempAlarmData_ImageTypeSpecific()
        {
            Selmetra.Thermography.IRData.ITempAlarmData alarmData;
            byte* dataHeader;
            alarmData = Selmetra.Thermography.IRData.IIRDataServices.GetTempAlarmData(this.GetLoader(), true);
            if ((alarmData != null) && (this._upgradedFeatures.get() != null)) {
                dataHeader = (byte*)this._upgradedFeatures.get().GetDataHeader();
                alarmData.WriteIsothermModeField(*((int*)(dataHeader + IsothermModeFlagOffset)) != 0);
                dataHeader = (byte*)this._upgradedFeatures.get().GetDataHeader();
                alarmData.WriteIsothermModeColorRGB32((uint)(*((int*)(dataHeader + IsothermModeColorOffset)) & 0xFFFFFF));
            }
            System.GC.KeepAlive(this);
            return alarmData;
        }

        /// <summary>
        /// Builds the palette proxy once from the image-type palette data; later calls keep the
        /// existing proxy.
        /// </summary>
        protected void CreatePaletteSettings()
        {
            Selmetra.Thermography.IRData.IIRPaletteData paletteData;
            if (this._paletteSettings.get() == null) {
                paletteData = this.GetPaletteData_ImageTypeSpecific();
                this._paletteSettings.reset(new Selmetra.Thermography.IRData.IRPaletteScaleProxy(paletteData));
            }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Builds the isotherm proxy once, and only when isotherm data exists.
        /// </summary>
        protected void CreateIsothermSettings()
        {
            Selmetra.Thermography.IRData.ITempIsothermData isothermData;
            if (this._isothermSettings.get() == null) {
                isothermData = this.GetIsothermData_ImageTypeSpecific();
                if (null != isothermData) {
                    this._isothermSettings.reset(new Selmetra.Thermography.IRData.TempIsothermScaleProxy(isothermData));
                }
            }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns false when alarms are not supported; otherwise builds the alarm proxy once and
        /// returns true, including when it already existed.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        protected bool CreateTemperatureAlarmSettings()
        {
            Selmetra.Thermography.IRData.ITempAlarmData alarmData;
            if (!this.IsTemperatureAlarmsSupported()) {
                return false;
            }
            if (this._colorAlarmSettings.get() == null) {
                alarmData = this.GetTempAlarmData_ImageTypeSpecific();
                this._colorAlarmSettings.reset(new Selmetra.Thermography.IRData.TempAlarmScaleProxy(alarmData));
            }
            System.GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Makes sure an alarm proxy exists, backed by a color-alarm segment in the loader. An
        /// existing proxy returns 0 at once. If the loader has no such segment one is added, and a
        /// failed add returns the loader's result code. An OutOfMemoryException while wrapping the
        /// segment leaves the handle empty, and the method then returns 8 instead of 0.
        /// </summary>
        protected virtual int EnsureColorAlarmsSegmentPresence()
        {
            int result;
            int segmentIndex;
            Selmetra.Thermography.IS2.ImageColorAlarm colorAlarm;
            if (this._colorAlarmSettings.get() != null) {
                System.GC.KeepAlive(this);
                return 0;
            }
            segmentIndex = this._loader.op_MemberSelection().FindFirstSegmentOfType(Selmetra.Thermography.IS2.SegmentType.Segment_ColorAlarms);
            if (segmentIndex < 0) {
                result = 0;
                colorAlarm = this._loader.op_MemberSelection().AddImageColorAlarm(Selmetra.Thermography.IS2.SegmentType.Segment_ColorAlarms, ref result);
                if (colorAlarm == null) {
                    System.GC.KeepAlive(this);
                    return result;
                }
            }
            else {
                colorAlarm = this._loader.op_MemberSelection().GetImageColorAlarm(segmentIndex);
            }
            try {
                this._colorAlarmSettings.reset(new Selmetra.Thermography.IRData.TempAlarmScaleProxy(colorAlarm));
            }
            catch (System.OutOfMemoryException) {
                this._colorAlarmSettings.reset(null);
            }
            if (this._colorAlarmSettings.get() != null) {
                result = 0;
            }
            else {
                result = 8;
            }
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Writes a named text property through the cached object. A null or empty value does not
        /// create the property: an existing one is cleared to an empty string and the caller's own
        /// null or empty value is returned. A non-empty value creates the property when missing and
        /// is written, and the stored value is read back and returned. Any non-zero write result
        /// throws ApplicationException.
        /// </summary>
        protected string SetTextProperty(ref Selmetra.Thermography.IRData.IStringProperty cachedTextPropertyObject, string propName, string propValue)
        {
            bool createIfMissing;
            int result;
            Selmetra.Thermography.IRData.IStringProperty property;
            string newValue;
            bool isEmptyValue;
            isEmptyValue = string.IsNullOrEmpty(propValue);
            createIfMissing = !isEmptyValue;
            property = this.GetNamedProperty(ref cachedTextPropertyObject, propName, createIfMissing);
            if (isEmptyValue) {
                if (property != null) {
                    result = property.SetPropertyValue(string.Empty);
                    if (result != 0) {
                        throw new System.ApplicationException("");
                    }
                }
                System.GC.KeepAlive(this);
                return propValue;
            }
            result = property.SetPropertyValue(propValue);
            if (result != 0) {
                throw new System.ApplicationException("");
            }
            newValue = property.GetPropertyValue();
            System.GC.KeepAlive(this);
            return newValue;
        }

        /// <summary>
        /// Blending is needed only with a control image, when adjustment is supported or PIP is on,
        /// and when there is something to blend: a positive level, PIP itself, or an enabled alarm
        /// proxy. Example: level 0, PIP off and alarms disabled give false, so GetFusedBitmap takes
        /// the plain IR path.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        protected bool IsBlendingRequired(int blendingLevel, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipMode)
        {
            bool required;
            required = false;
            if (this.ContainsEmbeddedControlImage()) {
                if (this.IsBlendingLevelAdjustmentSupported() || pipMode) {
                    if ((blendingLevel > 0) || pipMode || ((this._colorAlarmSettings.get() != null) && this._colorAlarmSettings.op_MemberSelection().IsEnabled())) {
                        required = true;
                    }
                }
            }
            System.GC.KeepAlive(this);
            return required;
        }

        /// <summary>
        /// Shared renderer behind GetIRBitmap. Non-positive width or height take the IR bitmap size
        /// from the mapper, then size, pixel format and interpolation are validated with
        /// ArgumentException. The generator uses the image's current emissivity, background
        /// temperature and transmission, and a null bitmap becomes ApplicationException.
        /// </summary>
        protected System.Drawing.Bitmap BuildIRBitmapInternal(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool getPIPScaledData, 
            int requiredWidth, 
            int requiredHeight, 
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool pipModeSize, 
            int alphaValue, 
            System.Drawing.Imaging.PixelFormat requiredPixelFormat, 
            System.Drawing.Drawing2D.InterpolationMode requiredInterpolation)
        {
            int width;
            int height;
            int errorCode;
            System.Drawing.Bitmap bitmap;
            System.Drawing.Rectangle sensorRect;
            System.Drawing.Size irBitmapSize;
            Selmetra.Thermography.IRAccess1.IRBitmapGenerator generator;
            IRSensor irSensor;
            irSensor = this._irSensor.get();
            System.GC.KeepAlive(this);
            width = requiredWidth;
            height = requiredHeight;
            irBitmapSize = this.GetIRBitmapSize();
            if (requiredWidth <= 0) {
                width = irBitmapSize.Width;
            }
            if (requiredHeight <= 0) {
                height = irBitmapSize.Height;
            }
            if (!Selmetra.Thermography.IRAccess.IR_ACCESS_CONSTANT.IsValidBitmapSize(width, height)) {
                throw new System.ArgumentException("requiredWidth/requiredHeight");
            }
            if (!Selmetra.Thermography.IRAccess.IR_ACCESS_CONSTANT.IsSupportedPixelFormat(requiredPixelFormat)) {
                throw new System.ArgumentException("requiredPixelFormat");
            }
            if (!IsSupportedIRInterpolationMode(requiredInterpolation)) {
                throw new System.ArgumentException("requiredInterpolation");
            }
            errorCode = 0;
            sensorRect = irSensor.GetSensorRect();
            generator = Selmetra.Thermography.IRAccess1.IRBitmapGenerator.Init(this._tcMapper.get(), irSensor);
            bitmap = generator.GenerateIRBitmap(0, getPIPScaledData, sensorRect, this.GetEmissivity(), this.GetBackgroundTempC(), this.GetTransmissionCorrectionCoefficient(), -1, -1, 0, alphaValue, width, height, requiredPixelFormat, requiredInterpolation, ref errorCode);
            if (bitmap == null) {
                throw new System.ApplicationException("");
            }
            return bitmap;
        }

        /// <summary>
        /// Disposing empties every handle through ReleaseMembers, then disposes the base, then each
        /// handle in reverse order of declaration. Each step sits in the finally of the one before
        /// it, so an exception in one step still lets all later steps run. When disposing is false,
        /// as in a finalizer call, only the base class is told and the handles are left alone.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing) {
                try {
                    this.ReleaseMembers();
                }
                finally {
                    try {
                        base.Dispose(true);
                    }
                    finally {
                        try {
                            this._irLensSerialNumber.Dispose();
                        }
                        finally {
                            try {
                                this._irLensDescription.Dispose();
                            }
                            finally {
                                try {
                                    this._vlFOVControl.Dispose();
                                }
                                finally {
                                    try {
                                        this._irFOVControl.Dispose();
                                    }
                                    finally {
                                        try {
                                            this._colorAlarmSettings.Dispose();
                                        }
                                        finally {
                                            try {
                                                this._isothermSettings.Dispose();
                                            }
                                            finally {
                                                try {
                                                    this._paletteSettings.Dispose();
                                                }
                                                finally {
                                                    try {
                                                        this._iiFlexCam.Dispose();
                                                    }
                                                    finally {
                                                        try {
                                                            this._cameraInfo.Dispose();
                                                        }
                                                        finally {
                                                            try {
                                                                this._upgradedFeatures.Dispose();
                                                            }
                                                            finally {
                                                                try {
                                                                    this._blendingLevel.Dispose();
                                                                }
                                                                finally {
                                                                    try {
                                                                        this._mapper.Dispose();
                                                                    }
                                                                    finally {
                                                                        try {
                                                                            this._tcMapper.Dispose();
                                                                        }
                                                                        finally {
                                                                            try {
                                                                                this._controlImage.Dispose();
                                                                            }
                                                                            finally {
                                                                                this._irSensor.Dispose();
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
            else {
                base.Dispose(false);
            }
        }
    }
}
