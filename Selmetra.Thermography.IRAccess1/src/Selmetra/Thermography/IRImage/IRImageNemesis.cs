/*
 * Adapts one thermal image family to the shared IRImageBase contract. Each override answers a
 * base-class question (blending level, PIP sizes and mode, sensor sizes, lens text, radiometry
 * values, model name) by reading or writing the image-info and camera-info objects held in two
 * fields. For the IR sensor size, device info from the loader is preferred over those fields.
 * Emissivity and background temperature writes go both to the image info and to _iiFlexCam, and
 * the stored value is then read back. Palette and alarm data come from the extended palette
 * segment, and the nested proxy adds family-specific palette-span and ultra-contrast rules on top
 * of IRPaletteScaleProxy.
 */
using System;
using System.Drawing;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IS2;
using Selmetra.Thermography.IRAccess;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using SmartHandles;

namespace Selmetra.Thermography.IRImage
{
    internal partial class IRImageNemesis: IRImageBase
	{
    // * Public

        #region <- Nemesis ->

        public override IR_CAMERA_FAMILY GetIRCameraFamily ()
        {
            return IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_NEMESIS;
        } //End: public override IR_CAMERA_FAMILY GetIRCameraFamily ()

        public override System.Drawing.Rectangle GetCenterPointIRSensorLocation()
        {
            // Returns a zero-width, zero-height rectangle anchored at the centre point that image
            // info gives for the rectangle-only emissivity region, so callers get a point in
            // Rectangle form.
            Point centerPoint;
            centerPoint = _imageInfoNemesis.GetCenterpoint ((int) nEMISSIVITY_REGION.BI_RECT_REGION_ONLY);
            return new Rectangle (centerPoint.X, centerPoint.Y, 0, 0);
        }

        /// <summary>
        /// Camera-level details: VL sensor size, model name and ID, and serial. The VL sensor size
        /// getter calls it without a null check, so it must be set before that call.
        /// </summary>
        private IIRCameraInfo3 _cameraInfoNemesis;
        /// <summary>
        /// Per-image settings store, read and written by most overrides. Some members check it for
        /// null and fall back to defaults, while many others call it directly and need it set
        /// first.
        /// </summary>
        private IIRImageInfoV1 _imageInfoNemesis;
        /// <summary>
        /// Owned palette-scale holder, released in Dispose(true) after the base class has been
        /// disposed.
        /// </summary>
        private readonly PaletteScaleProxyHolder _internalPaletteScaleSetupView;

        /// <summary>
        /// Not same as HasAlarm
        /// <see cref="ContainsEmbeddedControlImage"/>
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsTemperatureAlarmsSupported() //IRImageCamera - Feature
        {
            // All three must hold: image info is present, the add-on lens is not the 320x240 type,
            // and an embedded control image exists. The null check comes first so the lens query
            // never runs on a missing image info.
            return _imageInfoNemesis != null
                && _imageInfoNemesis.GetAddOnIRLensType() != ADDON_IRLENS_TYPE.ADDON_IRLENS_320X240
                && ContainsEmbeddedControlImage();
        }

        /// <summary>
        /// transparency: 0 (invisible) to 255 (fully opaque)
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsBlendingLevelAdjustmentSupported () //IRImageCamera
        {
            // Starts from the base answer and also rules out images without image info and those
            // taken with the 320x240 add-on lens, the same lens exclusion used for temperature
            // alarms.
            return
                base.IsBlendingLevelAdjustmentSupported ()
                && _imageInfoNemesis != null
                && _imageInfoNemesis.GetAddOnIRLensType () != ADDON_IRLENS_TYPE.ADDON_IRLENS_320X240
                ;
        }

        /// <summary>
        /// On the 0 to 255 alpha scale, 255 makes the IR layer fully opaque, so this is the full-IR
        /// end; 0 below is the full visible-light end.
        /// </summary>
        public override int GetImageTypeCompatibleBlendingLevelValueForFullIR()
        {
            return 255;
        }

        public override int GetImageTypeCompatibleBlendingLevelValueForFullVL()
        {
            return 0;
        }

        protected override int GetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific ()
        {
            // When blending is adjustable the stored alpha is returned as is. Otherwise the image
            // is treated as full IR, so the getter returns 255 rather than failing.
            return this.IsBlendingLevelAdjustmentSupported ()
                && _imageInfoNemesis != null
                ? _imageInfoNemesis.GetAlphaLevel ()
                : GetImageTypeCompatibleBlendingLevelValueForFullIR ();
        }

        protected override void SetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific (byte blendingLevelValue)
        {
            // When blending is unsupported or image info is missing, the write is silently
            // skipped, and the getter then keeps reporting 255.
            if (   this.IsBlendingLevelAdjustmentSupported ()
                && _imageInfoNemesis != null)
            {
                _imageInfoNemesis.SetAlphaLevel (blendingLevelValue);
            }
        }

        protected override Size GetStandardTargetImageSize ()
        {
            // 640x480 is the fixed target size for this family, and the PIP size below falls back
            // to it.
            return new Size (640, 480);
        }

        protected override Size GetStandardPIPImageSize ()
        {
            Size result = GetStandardTargetImageSize();
            // Without an embedded control image the PIP size equals the 640x480 target. With one,
            // the control image converts a 320x240 thumbnail size into its PIP area size.
            if (this.ContainsEmbeddedControlImage())
            {
                Size thumbnailPIPSize = new Size (320, 240);
                result = _controlImage.op_MemberSelection().GetPIPAreaSize(thumbnailPIPSize);
            }
            return result;
        }

        protected override Size GetTIDeviceIRModelSensorSize_ImageTypeSpecific ()
        {
            // Device info comes from the loader's current object, and a non-null result wins over
            // the sensor size stored with the image.
            IIRCameraInfo3 tiDeviceInfo3 = IIRDataServices.GetTIDeviceInfo3 (_loader.Get());
            if (null != tiDeviceInfo3)
            {
                return new Size (tiDeviceInfo3.GetModelIRSensorWidth(), tiDeviceInfo3.GetModelIRSensorHeight());
            }
            //Did not get pointer from Loader when camera connected
            //e.g. in offline analysis case: sensor size can be got from IRImage (NO Loader)
            return _irSensor.op_MemberSelection().GetSize ();
        }

        protected override Size GetTIDeviceVLSensorSize_ImageTypeSpecific ()
        {
            return new Size (_cameraInfoNemesis.GetVLSensorWidth(), _cameraInfoNemesis.GetVLSensorHeight());
        }

        //Set defaults to unset values
        protected override void CheckRadiometryCoefficients_ImageTypeSpecific()
        {
            // Works as a normalisation pass: units, emissivity, background temperature and
            // transmission stored in image info are repaired in place where out of range.
            // Non-finite values instead abort with an exception.
            if (null == _imageInfoNemesis)
                throw new ApplicationException("");

            // Any unit other than Celsius, Fahrenheit or Kelvin is replaced by Fahrenheit.
            switch (_imageInfoNemesis.GetDisplayTemperatureUnits())
            {
                case TemperatureUnit.Celsius:
                case TemperatureUnit.Fahrenheit:
                case TemperatureUnit.Kelvin:
                    break;
                default:
                    _imageInfoNemesis.SetDisplayTemperatureUnits (TemperatureUnit.Fahrenheit);
                    break;
            }

            float newEmissivity, newBackGroundTempC, newTransmission;

            newEmissivity = _imageInfoNemesis.GetEmissivity ();
            newBackGroundTempC = _imageInfoNemesis.GetBgTempC ();
            newTransmission = _imageInfoNemesis.GetTransmissionCorrectionCoefficient ();

            // All three values must be finite. A single NaN or infinity skips every correction and
            // throws from the else branch.
            if (   !float.IsNaN (newEmissivity) && !float.IsInfinity (newEmissivity)
                && !float.IsNaN (newBackGroundTempC) && !float.IsInfinity (newBackGroundTempC)
                && !float.IsNaN (newTransmission) && !float.IsInfinity (newTransmission))
            {
                // The emissivity is always written back after normalisation, even when TempHelpers
                // leaves it unchanged.
                TempHelpers.NormalizeEmissivity (ref newEmissivity);
                _imageInfoNemesis.SetEmissivity (newEmissivity);

                if (!TempHelpers.IsValidTempC (newBackGroundTempC))
                    _imageInfoNemesis.SetBgTempC (-273.15f); //Set to absolute zero if not a valid temperature

                // Trace: 0.2 passes the outer test (at most 0.25), is below 0.3 and becomes 0.3,
                // and 1.5 becomes 1.0. Exactly 0.25 is also lifted to 0.3, while 0.27 and 0.8 fail
                // the outer test and stay as read.
                if (newTransmission <= 0.25f || newTransmission > 1.0f)
                {
                    if (newTransmission < 0.3f)
                    {
                        _imageInfoNemesis.SetTransmissionCorrectionCoefficient (0.3f);
                    }
                    else if (newTransmission > 1.0f)
                        _imageInfoNemesis.SetTransmissionCorrectionCoefficient (1.0f);
                }
            }
            else
                throw new ApplicationException ("em/bgTempC/transmission");
        }

        protected override string GetTIDeviceModelName_ImageTypeSpecific()
        {
            // A missing camera info yields null. An empty model name falls back to a name chosen
            // by model ID: the two TiS IDs give "Ti32", the two TiR IDs give "TiR32", and any
            // other ID gives the series name.
            if (_cameraInfoNemesis == null)
                return null;

            string modelName;
            modelName = _cameraInfoNemesis.GetModelName();
            if (string.IsNullOrEmpty (modelName))
            {
                switch ((int) _cameraInfoNemesis.GetTIDeviceModelID())
                {
                    case (int) TiR_MODEL_ID.TiR_MODEL_ID_TiS:
                    case (int) TiR_MODEL_ID.TiR_MODEL_ID_TiS_EMU:
                        return "Ti32";
                    case (int) TiR_MODEL_ID.TiR_MODEL_ID_TiR:
                    case (int) TiR_MODEL_ID.TiR_MODEL_ID_TiR_EMU:
                        return "TiR32";
                    default:
                        return "Ti32 Series";
                }
            }
            else
                return modelName;
        }

        protected override string GetTIDeviceSerialNumber_ImageTypeSpecific()
        {
            return _cameraInfoNemesis?.GetTIDeviceSerialNumberString ();
        }

        protected override long GetCaptureDateTimeInWindowsFormat_ImageTypeSpecific ()
        {
            return _imageInfoNemesis.GetImageTimestampInWindowsFormat ();
        }

        protected override TemperatureUnit GetDefaultTempUnits_ImageTypeSpecific()
        {
            return _imageInfoNemesis.GetDisplayTemperatureUnits();
        }

        protected override void SetDefaultTempUnits_ImageTypeSpecific(TemperatureUnit desiredTempUnits)
        {
            _imageInfoNemesis.SetDisplayTemperatureUnits (desiredTempUnits);
        }

        protected override float GetEmissivity_ImageTypeSpecific()
        {
            return _imageInfoNemesis.GetEmissivity();
        }

        protected override float SetEmissivity_ImageTypeSpecific(float emissivity)
        {
            // The value goes to the image info and to _iiFlexCam. The result is read back from
            // image info, so the caller sees what was actually stored rather than the requested
            // value.
            _imageInfoNemesis.SetEmissivity(emissivity);
            _iiFlexCam.op_MemberSelection().SetEmissivity(emissivity);

            return _imageInfoNemesis.GetEmissivity();
        }

        protected override float GetBackgroundTempC_ImageTypeSpecific()
        {
            return _imageInfoNemesis.GetBgTempC();
        }

        protected override float SetBackgroundTempC_ImageTypeSpecific(float bgTempC)
        {
            // Same pattern as emissivity: write to both targets, then read back from image info.
            _imageInfoNemesis.SetBgTempC(bgTempC);
            _iiFlexCam.op_MemberSelection().SetBgTempC(bgTempC);

            return _imageInfoNemesis.GetBgTempC();
        }

        protected override IRLENS_TYPE GetIRLensType_ImageTypeSpecific()
        {
            return _imageInfoNemesis.GetIRLensType();
        }

        protected override string GetIRLensDescription_ImageTypeSpecific()
        {
            // For the two add-on lens types the main lens is reported as "STANDARD", and the
            // stored description is returned by the add-on getter instead. For any other type the
            // stored description is the main lens's.
            if (_imageInfoNemesis == null)
                return string.Empty;

            switch (_imageInfoNemesis.GetAddOnIRLensType())
            {
                case ADDON_IRLENS_TYPE.ADDON_IRLENS_320X240:
                case ADDON_IRLENS_TYPE.ADDON_IRLENS_1024X768:
                    return "STANDARD";
                default:
                    return _imageInfoNemesis.GetIRLensDescription();
            }
        }

        protected override string GetIRLensSerialNumber_ImageTypeSpecific()
        {
            if (_imageInfoNemesis == null)
                return string.Empty;

            // Mirrors the description logic: with an add-on lens recorded, the main lens has no
            // serial number here, and the stored one is returned by the add-on serial getter.
            switch (_imageInfoNemesis.GetAddOnIRLensType())
            {
                case ADDON_IRLENS_TYPE.ADDON_IRLENS_320X240:
                case ADDON_IRLENS_TYPE.ADDON_IRLENS_1024X768:
                    return string.Empty;
                default:
                    return _imageInfoNemesis.GetIRLensSerialNumber();
            }
        }

        protected override IRLENS_TYPE GetAddOnIRLensType_ImageTypeSpecific()
        {
            // Maps the add-on enum onto IRLENS_TYPE. Any value other than the two add-on types
            // gives IRLENS_INVALID.
            switch (_imageInfoNemesis.GetAddOnIRLensType())
            {
                case ADDON_IRLENS_TYPE.ADDON_IRLENS_320X240:
                    return IRLENS_TYPE.IRLENS_320X240;
                case ADDON_IRLENS_TYPE.ADDON_IRLENS_1024X768:
                    return IRLENS_TYPE.IRLENS_1024X768;
                default:
                    return IRLENS_TYPE.IRLENS_INVALID;
            }
        }

        protected override string GetAddOnIRLensDescription_ImageTypeSpecific()
        {
            // Returns the stored lens description only when one of the two add-on lenses is
            // recorded. Otherwise, or when image info is missing, it returns an empty string.
            if (null != _imageInfoNemesis)
            {
                switch (_imageInfoNemesis.GetAddOnIRLensType())
                {
                    case ADDON_IRLENS_TYPE.ADDON_IRLENS_320X240:
                    case ADDON_IRLENS_TYPE.ADDON_IRLENS_1024X768:
                        return _imageInfoNemesis.GetIRLensDescription();
                    default:
                        break;
                }
            }
            return string.Empty;
        }

        protected override string GetAddOnIRLensSerialNumber_ImageTypeSpecific()
        {
            // Same rule as the add-on description, applied to the serial number.
            if (null != _imageInfoNemesis)
            {
                switch (_imageInfoNemesis.GetAddOnIRLensType())
                {
                    case ADDON_IRLENS_TYPE.ADDON_IRLENS_320X240:
                    case ADDON_IRLENS_TYPE.ADDON_IRLENS_1024X768:
                        return _imageInfoNemesis.GetIRLensSerialNumber();
                    default:
                        break;
                }
            }
            return string.Empty;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool IsPIPModeSupported_CameraSpecific()
        {
            // PIP needs support from both the embedded control image and the image info, and the
            // control image is queried first.
            return _controlImage.op_MemberSelection().IsPIPModeSupported() && _imageInfoNemesis.IsPIPModeSupported();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool GetPIPMode_ImageTypeSpecific()
        {
            return _imageInfoNemesis.GetPIPMode();
        }

        protected override void SetPIPMode_ImageTypeSpecific([MarshalAs(UnmanagedType.U1)] bool pipMode)
        {
             _imageInfoNemesis.SetPIPMode (pipMode);
        }

        protected INemesisCalDataExtension GetCalDataExtension ()
        {
            // Reads the calibration-data segment as an INemesisCalDataExtension, the type the
            // nested proxy accepts for palette size and minimum span values.
            return GetNemesisCalData (SegmentType.SEGMENT_CAL_DATA, null);
        }
        protected override IIRPaletteData GetPaletteData_ImageTypeSpecific()
        {
            // The null-conditional call makes a missing extended palette segment yield null
            // palette data instead of an exception.
            return GetPaletteData2(SegmentType.SEGMENT_EXTENDED_PALETTE_DATA, null)?.GetPaletteData();
        }

        protected override ITempAlarmData GetTempAlarmData_ImageTypeSpecific()
        {
            // Alarm data is offered only when an embedded control image exists and blending is
            // adjustable. In that case the extended palette segment must supply it, or an
            // ApplicationException names the missing value; in every other case the result is
            // null.
            if (   this.ContainsEmbeddedControlImage ()
                && this.IsBlendingLevelAdjustmentSupported ())
            {
                IPaletteDataContainer paletteDataContainer;
                ITempAlarmData tempAlarmData;
                paletteDataContainer = GetPaletteData2 (SegmentType.SEGMENT_EXTENDED_PALETTE_DATA, null);
                tempAlarmData = paletteDataContainer?.GetTempAlarmData ();
                if (null == tempAlarmData)
                    throw new ApplicationException (nameof (tempAlarmData));

                return tempAlarmData;
            }
            return null;
        }

        protected override int EnsureColorAlarmsSegmentPresence ()
        {
            // If alarm settings already exist, the method reports success (0) without reading the
            // segment again.
            if (_colorAlarmSettings.get() != null)
                return 0;

            IPaletteDataContainer paletteDataContainer;
            ITempAlarmData tempAlarmData;
            paletteDataContainer = GetPaletteData2 (SegmentType.SEGMENT_EXTENDED_PALETTE_DATA, null);
            tempAlarmData = paletteDataContainer?.GetTempAlarmData ();
            if (null != tempAlarmData)
            {
                try
                {
                    // Wraps the segment's alarm data in a new TempAlarmScaleProxy, and reset
                    // replaces whatever the holder held before.
                    _colorAlarmSettings.reset (new TempAlarmScaleProxy (tempAlarmData));
                }
                catch (OutOfMemoryException)
                {
                    _colorAlarmSettings.reset (null);
                }
                // Returns 0 when the proxy was created and 8 when construction ran out of memory
                // and the holder was cleared. It returns 13 (below) when the extended palette
                // segment gave no alarm data.
                return _colorAlarmSettings.get() != null ? 0 : 8;
            }
            return 13;
        }

        public virtual Rectangle GetCenterBoxRectangle()
        {
            return _imageInfoNemesis.GetCenterBoxRectangle();
        }

        public virtual void SetCenterBoxAverageTemperature(float value)
        {
            _imageInfoNemesis.SetCenterBoxAverageTemperature(value);
        }
        #endregion

        //
        //* Level 1 - IR Framework

        public override CompassData CompassInfo => null;

        #region <- Nemesis ->
        #region * class IRPaletteScaleProxyNemesisInternal

        /// <summary>
        /// Palette-scale proxy specialised for this family. Palette size and minimum auto-scale
        /// span come from the calibration extension when one is given, otherwise from fixed values
        /// chosen by the owner image's calibration range and the palette scheme. GetIRPaletteData
        /// returns the proxy itself, so these overrides apply wherever its palette data is read.
        /// </summary>
        internal class IRPaletteScaleProxyNemesisInternal : IRPaletteScaleProxy
        {
            /// <summary>
            /// Queried only for the calibration range class, and only when no calibration extension
            /// is present.
            /// </summary>
            public IRImageBase        _ownerImage;
            public INemesisCalDataExtension _calDataExtension;
            /// <summary>
            /// When set, a stored ultra-contrast flag is further restricted by temperature range
            /// and palette.
            /// </summary>
            public bool _privatePaletteScaleSetupView;

            public IRPaletteScaleProxyNemesisInternal (IRImageBase ownerImage, IIRPaletteData irPaletteData, INemesisCalDataExtension calDataExtension, [MarshalAs (UnmanagedType.U1)] bool privatePaletteScaleSetupView) : base (irPaletteData)
            {
                _ownerImage = ownerImage;
                _calDataExtension = calDataExtension;
                _privatePaletteScaleSetupView = privatePaletteScaleSetupView;
            }

            public override uint ReadPaletteSizeField ()
            {
                // 1022 distinct colours is the fallback when no calibration extension was
                // supplied.
                return (_calDataExtension != null
                    ? _calDataExtension.GetMaxDistinctPaletteColors ()
                    : 1022);
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public override bool ReadUltraContrastModeField ()
            {
                bool bVal = base.ReadUltraContrastModeField ();
                // Only a set flag in a private setup view is re-checked; in every other case the
                // stored flag is returned unchanged.
                if (_privatePaletteScaleSetupView && bVal)
                {
                    IR_PALETTE eIRPalette;
                    eIRPalette = (IR_PALETTE) this.ReadPaletteSchemeField ();

                    float minTempCVal = ReadPaletteRangeMinTempCField ();
                    float maxTempCVal = ReadPaletteRangeMaxTempCField ();
                    // Both range ends must be valid temperatures, or ultra-contrast is reported
                    // off. With a span under 10 C, four palettes turn it off: 20 to 28 C (span 8)
                    // with grayscale gives false, while the same range with iron gives true.
                    if (TempHelpers.IsValidTempC (minTempCVal) && TempHelpers.IsValidTempC (maxTempCVal))
                    {
                        if (Math.Abs (maxTempCVal - minTempCVal) < 10)
                        {
                            switch (eIRPalette)
                            {
                                case IR_PALETTE.IR_PALETTE_GRAYSCALE:
                                case IR_PALETTE.IR_PALETTE_BLUERED:
                                case IR_PALETTE.IR_PALETTE_FRUSA:
                                case IR_PALETTE.IR_PALETTE_HOT_METAL:
                                    return false;
                            }
                        }
                        return true;
                    }
                    else
                        return false;
                }
                return bVal;
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public override bool ReadUltraContrastModeSupported ()
            {
                return true;
            }

            public override float ReadMinPaletteSpanCForAutoScaleMode ()
            {
                // With ultra-contrast on, the base minimum span is used and the tables below are
                // skipped.
                if (this.ReadUltraContrastModeField ())
                    return base.ReadMinPaletteSpanCForAutoScaleMode();

                INemesisCalDataExtension calDataExtensionIncludingEstimation;
                IR_PALETTE irPalette;
                irPalette = ((IR_PALETTE) this.ReadPaletteSchemeField ());

                calDataExtensionIncludingEstimation = _calDataExtension;
                // A calibration extension, when present, decides the minimum span for the palette,
                // and the table below is not consulted.
                if (null != calDataExtensionIncludingEstimation)
                    return calDataExtensionIncludingEstimation.GetMinAutoSpanForLinearPaletteMode (irPalette);

                // Fallback table keyed by calibration range and palette, in degrees C. For
                // example, a 240 to 400 range with rainbow gives 12, and a 400 to 549 range with
                // amber gives 20. A range or palette not listed falls through to the base value.
                switch (_ownerImage.GetCalRangeClassifier (-1))
                {
                    case CAL_RANGE_CLASSIFIER.CAL_RANGE_75_TO_99:
                    case CAL_RANGE_CLASSIFIER.CAL_RANGE_100_TO_239:
                        switch (irPalette)
                        {
                            case IR_PALETTE.IR_PALETTE_GRAYSCALE:
                            case IR_PALETTE.IR_PALETTE_BLUERED:
                            case IR_PALETTE.IR_PALETTE_IRON:
                            case IR_PALETTE.IR_PALETTE_TEMPERATURE:
                            case IR_PALETTE.IR_PALETTE_FRUSA:
                            case IR_PALETTE.IR_PALETTE_HOT_METAL:
                                return 6.0f; //<240C Gain mode (%15 for Linear)
                            case IR_PALETTE.IR_PALETTE_AMBER:
                                return 7.0f; //<240C Gain mode ((%30 for Amber & Hi Contrast)
                            case IR_PALETTE.IR_PALETTE_RAINBOW:
                                return 10.0f; //<240C Gain mode (%50 for Rainbow)
                        }
                        break;
                    case CAL_RANGE_CLASSIFIER.CAL_RANGE_240_TO_400:
                        switch (irPalette)
                        {
                            case IR_PALETTE.IR_PALETTE_GRAYSCALE:
                            case IR_PALETTE.IR_PALETTE_BLUERED:
                            case IR_PALETTE.IR_PALETTE_IRON:
                            case IR_PALETTE.IR_PALETTE_TEMPERATURE:
                            case IR_PALETTE.IR_PALETTE_FRUSA:
                            case IR_PALETTE.IR_PALETTE_HOT_METAL:
                            case IR_PALETTE.IR_PALETTE_AMBER:
                            case IR_PALETTE.IR_PALETTE_RAINBOW:
                                return 12.0f; //<=419C Gain mode (%15 for Linear)
                        }
                        break;
                    case CAL_RANGE_CLASSIFIER.CAL_RANGE_400_TO_549_Old:
                    case CAL_RANGE_CLASSIFIER.CAL_RANGE_400_TO_549_New:
                        switch (irPalette)
                        {
                            case IR_PALETTE.IR_PALETTE_GRAYSCALE:
                            case IR_PALETTE.IR_PALETTE_BLUERED:
                            case IR_PALETTE.IR_PALETTE_IRON:
                            case IR_PALETTE.IR_PALETTE_TEMPERATURE:
                            case IR_PALETTE.IR_PALETTE_FRUSA:
                            case IR_PALETTE.IR_PALETTE_HOT_METAL:
                                return 14.0f; //> 419C Gain mode (%10 for Linear)
                            case IR_PALETTE.IR_PALETTE_AMBER:
                            case IR_PALETTE.IR_PALETTE_RAINBOW:
                                return 20.0f; //> 419C Gain mode (%15 for Linear)
                        }
                        break;
                    case CAL_RANGE_CLASSIFIER.CAL_RANGE_239_TO_550_Old:
                    case CAL_RANGE_CLASSIFIER.CAL_RANGE_400_TO_1200_New:
                        switch (irPalette)
                        {
                            case IR_PALETTE.IR_PALETTE_GRAYSCALE:
                            case IR_PALETTE.IR_PALETTE_BLUERED:
                            case IR_PALETTE.IR_PALETTE_IRON:
                            case IR_PALETTE.IR_PALETTE_TEMPERATURE:
                            case IR_PALETTE.IR_PALETTE_FRUSA:
                            case IR_PALETTE.IR_PALETTE_HOT_METAL:
                            case IR_PALETTE.IR_PALETTE_AMBER:
                            case IR_PALETTE.IR_PALETTE_RAINBOW:
                                return 24.0f; //Full Temp range Wide gain or ultracontrast based mode OFF-6%
                        }
                        break;
                }
                return base.ReadMinPaletteSpanCForAutoScaleMode();
            }

            public override IIRPaletteData GetIRPaletteData ()
            {
                // The proxy is its own palette data, so callers reading palette data get these
                // overridden fields.
                return this;
            }

            [HandleProcessCorruptedStateExceptions]
            protected override void Dispose ([MarshalAs (UnmanagedType.U1)] bool disposing)
            {
                // Nothing beyond the base class is released here. The owner image and calibration
                // extension references are not disposed by this proxy.
                if (disposing)
                {
                    try { }
                    finally { base.Dispose (disposing); }
                }
                else
                    base.Dispose (disposing);
            }
        }
        #endregion

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose ([MarshalAs (UnmanagedType.U1)] bool disposing)
        {
            // For an explicit dispose, the inner finally releases the palette-scale holder even if
            // base.Dispose(true) throws. With a false argument only base.Dispose(false) runs, and
            // the holder is left alone.
            if (disposing)
            {
                try { }
                finally
                {
                    try { base.Dispose (true); }
                    finally
                    {
                        _internalPaletteScaleSetupView.Dispose ();
                    }
                }
            }
            else
                base.Dispose (false);
        }
        #endregion
    }
}
