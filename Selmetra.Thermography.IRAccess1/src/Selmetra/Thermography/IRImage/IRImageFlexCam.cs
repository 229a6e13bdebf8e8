/*
 * Implements the FlexCam family's image-type-specific behaviour on top of IRImageBase: sensor and
 * target sizes, radiometry checks, device identity, lens type, palette, PIP mode and blending
 * level. Most values come from the IR sensor, the FlexCam image info in _iiFlexCam and the camera
 * info held by the base. PIP mode and alpha level are kept on the embedded control image.
 * PrepareForSave copies the ultra-contrast flag, transmission coefficient and isotherm alarm
 * settings into the upgraded-features segment, and GetPaletteData_ImageTypeSpecific writes the
 * flag back into the palette when read, so the flag round-trips through a save. Most methods end
 * with GC.KeepAlive(this), so the object stays reachable until the calls on its members have
 * finished.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using IRData = Selmetra.Thermography.IRData;
using AccessPrivate1 = Selmetra.Thermography.IRAccess1;
using AccessPrivate = Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRImage
{
    // Rather than having several subclasses for each one of the handheld IR camera models in the FlexCam family, retain a single raw data image class
    // for all of them.
    //
    // NOTE: The family-specific methods on the underlying API class can be used to check whether or not a particular property is supported for all
    //       cameras in the family.
    //
    internal partial class IRImageFlexCam : IRImageBase
    {
        /// <summary>
        /// Caches the formatted serial number after the first call of
        /// GetTIDeviceSerialNumber_ImageTypeSpecific, and is disposed only in Dispose(true).
        /// </summary>
        private readonly SmartHandles.StringHandle _tiDeviceSerialNumber;

        public override AccessPrivate.IR_CAMERA_FAMILY GetIRCameraFamily()
        {
            return AccessPrivate.IR_CAMERA_FAMILY.IRCAMERA_FAMILY_FLEXCAM;
        }

        public override Rectangle GetCenterPointIRSensorLocation()
        {
            IRSensor irSensor = GetIRSensor();

            // Marks a 2x2 block around the sensor centre; for a 160x120 sensor the block starts at
            // (79,59) and covers pixels 79–80 by 59–60.
            Rectangle rv = new Rectangle(irSensor.GetWidth() / 2 - 1, irSensor.GetHeight() / 2 - 1, 2, 2);
            GC.KeepAlive(this);
            return rv;
        }

        public override void PrepareForSave([MarshalAs(UnmanagedType.U1)] bool persistingToDisk)
        {
            // Ensure certain fields required to backward compatibility are properly set.

            if (_upgradedFeatures.get() != null)
            {
                // Stores the sensor's current transmission correction coefficient in the upgraded
                // features, so the saved image carries it.
                UpgradedFeatures_SetTransmissionCorrectionCoefficient(_upgradedFeatures.get(), GetIRSensor().GetTransmissionCorrectionCoeff());

                // Flag the mode used at the time of save as the default for the next image.
                UpgradedFeatures_SetUltraContrastModeFlag(_upgradedFeatures.get(), _paletteSettings.op_MemberSelection().GetIRPaletteData().ReadUltraContrastModeField());

                // If Isotherm mode was being used with temperature alarms then make sure
                // that Isotherm mode information is saved into IR specific data (UpgradedFeatures segment)
                //
                if (null != _colorAlarmSettings.get())
                {
                    IRImageBase.UpgradedFeatures_SetIsothermModeFlagForTemperatureAlarms(_upgradedFeatures.get(), _colorAlarmSettings.op_MemberSelection().IsIsothermModeEnabled());
                    IRImageBase.UpgradedFeatures_SetIsothermModeColorForTemperatureAlarms(_upgradedFeatures.get(), _colorAlarmSettings.op_MemberSelection().GetIsothermModeColor(false));
                }
            }
            GC.KeepAlive(this);
        }

        protected override Size GetStandardTargetImageSize()
        {
            int irSensorWidth = GetIRSensor().GetWidth();

            // Both supported sensor widths, 160 and 320, map to a 640x480 target; any other width
            // yields an empty 0x0 size rather than an exception.
            switch (irSensorWidth)
            {
                case 160:
                {
                    Size rv = new Size(640, 480);
                    GC.KeepAlive(this);
                    return rv;
                }
                case 320:
                {
                    Size rv = new Size(640, 480);
                    GC.KeepAlive(this);
                    return rv;
                }
                default:
                {
                    Size rv = new Size(0, 0);
                    GC.KeepAlive(this);
                    return rv;
                }
            }
        }

        protected override Size GetStandardPIPImageSize()
        {
            // A PIP size exists only when the image carries an embedded control image and the
            // sensor is 160 or 320 wide; both give 320x240, half the standard target in each
            // dimension. Every other case falls through to 0x0.
            if (ContainsEmbeddedControlImage())
            {
                int irSensorWidth = GetIRSensor().GetWidth();

                switch (irSensorWidth)
                {
                    case 160:
                    {
                        Size rv = new Size(320, 240);
                        GC.KeepAlive(this);
                        return rv;
                    }
                    case 320:
                    {
                        Size rv = new Size(320, 240);
                        GC.KeepAlive(this);
                        return rv;
                    }
                }
            }

            Size result = new Size(0, 0);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The FlexCam family provides no compass data, so callers always receive null here.
        /// </summary>
        public override AccessPrivate.CompassData CompassInfo
        {
            get
            {
                return null;
            }
        }

        protected override Size GetTIDeviceIRModelSensorSize_ImageTypeSpecific()
        {
            Size rv = _irSensor.op_MemberSelection().GetSize();
            GC.KeepAlive(this);
            return rv;
        }

        protected override Size GetTIDeviceVLSensorSize_ImageTypeSpecific()
        {
            // The visible-light sensor size is the pixel size of the embedded control image, which
            // is dereferenced without a null check and so must be present.
            Size rv = new Size(_controlImage.op_MemberSelection().GetWidth(), _controlImage.op_MemberSelection().GetHeight());
            GC.KeepAlive(this);
            return rv;
        }

        protected override void CheckRadiometryCoefficients_ImageTypeSpecific()
        {
            // Without FlexCam image info there is nothing to check, and this is treated as an
            // error.
            if (_iiFlexCam.get() == null)
                throw new ApplicationException();

            AccessPrivate.TemperatureUnit unit = _iiFlexCam.op_MemberSelection().GetDisplayTemperatureUnits();

            // Units other than Celsius, Fahrenheit and Kelvin are replaced by Celsius in the image
            // info, so later display code only sees one of the three.
            switch (unit)
            {
                // Supported
                case AccessPrivate.TemperatureUnit.Celsius:
                case AccessPrivate.TemperatureUnit.Fahrenheit:
                case AccessPrivate.TemperatureUnit.Kelvin:
                    break;

                // Not supported
                default:
                    _iiFlexCam.op_MemberSelection().SetDisplayTemperatureUnits(AccessPrivate.TemperatureUnit.Celsius);
                    break;
            }

            float emissivity = _iiFlexCam.op_MemberSelection().GetEmissivity();
            float bgTempC = _iiFlexCam.op_MemberSelection().GetBgTempC();

            // A NaN or infinite emissivity or background temperature aborts the check; finite
            // values go on to be normalized or replaced below.
            if (float.IsNaN(emissivity) || float.IsInfinity(emissivity) || float.IsNaN(bgTempC) || float.IsInfinity(bgTempC))
                throw new ApplicationException("em/bgTempC");

            // The normalized emissivity is written back unconditionally, even when normalizing
            // left it unchanged.
            TempHelpers.NormalizeEmissivity(ref emissivity);

            _iiFlexCam.op_MemberSelection().SetEmissivity(emissivity);

            // A finite background temperature that TempHelpers rejects is replaced with absolute
            // zero instead of raising an error.
            if (!TempHelpers.IsValidTempC(bgTempC))
            {
                _iiFlexCam.op_MemberSelection().SetBgTempC(-273.15f); // absolute zero
            }
            GC.KeepAlive(this);
        }

        protected override int GetTIDeviceCalibrationRun_ImageTypeSpecific()
        {
            if (_cameraInfo.get() == null)
            {
                GC.KeepAlive(this);
                return 0;
            }
            else
            {
                UInt64 rv = _cameraInfo.op_MemberSelection().GetEncodedCalibrationDate64();
                GC.KeepAlive(this);
                // The cast keeps the low 32 bits and the mask clears the sign bit, so the result
                // is never negative; for example 0x1_8000_0005 becomes 0x8000_0005 and then 5.
                return (int)rv & 0x7FFFFFFF; // Valid only if within bounds of SInt32
            }
        }

        protected override string GetTIDeviceModelName_ImageTypeSpecific()
        {
            if (_cameraInfo.get() == null)
            {
                GC.KeepAlive(this);
                return null;
            }
            // The model name is null whenever camera info is missing.
            string rc = _cameraInfo.op_MemberSelection().GetModelName();
            GC.KeepAlive(this);
            return rc;
        }

        protected override string GetTIDeviceSerialNumber_ImageTypeSpecific()
        {
            if (_cameraInfo.get() == null)
            {
                GC.KeepAlive(this);
                return null;
            }

            // The serial number is built once and cached in _tiDeviceSerialNumber; later calls
            // return the cached string without decoding again.
            string cachedCameraId = _tiDeviceSerialNumber.get();

            if (cachedCameraId != null)
            {
                GC.KeepAlive(this);
                return cachedCameraId;
            }

            // The 64-bit value is split into three fields: bits 48–63, bits 40–47 and bits 0–31;
            // bits 32–39 are not used.
            UInt64 encodedSerialNumber64 = _cameraInfo.op_MemberSelection().GetEncodedSerialNumber64();

            uint serialNumberHigh = (uint)((encodedSerialNumber64 >> 48) & 0xFFFF);
            uint serialNumberMid = (uint)((encodedSerialNumber64 >> 40) & 0xFF);
            uint serialNumberLow = (uint)encodedSerialNumber64;

            // Invariant formatting keeps the serial number string the same under any current
            // culture.
            IFormatProvider provider = NumberFormatInfo.InvariantInfo;
            // Keeps the last two decimal digits of the high field (high mod 100). Example: high
            // 1234, mid 5, low 42 give "34" + "05" + "042" = "3405042"; d2 and d3 set minimum
            // widths only, so larger values are not truncated.
            uint partYearCorrected = serialNumberHigh - ((serialNumberHigh / 100) * 100);
            _tiDeviceSerialNumber.reset(partYearCorrected.ToString("d2", provider) + serialNumberMid.ToString("d2", provider) + serialNumberLow.ToString("d3", provider));
            string rc = _tiDeviceSerialNumber.get();
            GC.KeepAlive(this);
            return rc;
        }

        protected override long GetCaptureDateTimeInWindowsFormat_ImageTypeSpecific()
        {
            // Without camera info the capture date is reported as 0.
            if (_cameraInfo.get() == null)
            {
                GC.KeepAlive(this);
                return 0;
            }
            long rv = _cameraInfo.op_MemberSelection().GetImageTimestampInWindowsFormat();
            GC.KeepAlive(this);
            return rv;
        }

        protected override float GetBackgroundTempC_ImageTypeSpecific()
        {
            float rv = _iiFlexCam.op_MemberSelection().GetBgTempC();
            GC.KeepAlive(this);
            return rv;
        }

        protected override float SetBackgroundTempC_ImageTypeSpecific(float bgTempC)
        {
            _iiFlexCam.op_MemberSelection().SetBgTempC(bgTempC);
            // Returns the value read back after the set rather than the argument, so the caller
            // sees what the image info stores.
            float rv = _iiFlexCam.op_MemberSelection().GetBgTempC();
            GC.KeepAlive(this);
            return rv;
        }

        protected override IRData.IRLENS_TYPE GetIRLensType_ImageTypeSpecific()
        {
            // With an embedded control image the lens comes from its numeric code: 0, 1 and 2 map
            // to the 10, 24 and 54 lenses, and any other code falls through to the exception at
            // the end.
            if (ContainsEmbeddedControlImage())
            {
                switch (((AccessPrivate1.ControlImageFlexCam)_controlImage.get()).GetIRLensType())
                {
                    case 0:
                    {
                        IRData.IRLENS_TYPE rv = IRData.IRLENS_TYPE.IR_10_LENS;
                        GC.KeepAlive(this);
                        return rv;
                    }
                    case 1:
                    {
                        IRData.IRLENS_TYPE rv = IRData.IRLENS_TYPE.IR_24_LENS;
                        GC.KeepAlive(this);
                        return rv;
                    }
                    case 2:
                    {
                        IRData.IRLENS_TYPE rv = IRData.IRLENS_TYPE.IR_54_LENS;
                        GC.KeepAlive(this);
                        return rv;
                    }
                }
            }
            else
            {
                // Without a control image the lens type is inferred from the lens description
                // text.
                string irLensDescription = GetIRLensDescription();

                if (!string.IsNullOrEmpty(irLensDescription))
                {
                    if (irLensDescription.Length > 0)
                    {
                        // "10" is tested before "54", so a description containing both gives the
                        // 10 lens; a non-empty description with neither gives the 24 lens.
                        if (irLensDescription.IndexOf("10", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            IRData.IRLENS_TYPE rv = IRData.IRLENS_TYPE.IR_10_LENS;
                            GC.KeepAlive(this);
                            return rv;
                        }
                        if (irLensDescription.IndexOf("54", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            IRData.IRLENS_TYPE rv = IRData.IRLENS_TYPE.IR_54_LENS;
                            GC.KeepAlive(this);
                            return rv;
                        }
                    }

                    IRData.IRLENS_TYPE defaultLens = IRData.IRLENS_TYPE.IR_24_LENS;
                    GC.KeepAlive(this);
                    return defaultLens;
                }
            }

            // Reached for an unknown control-image lens code or a null or empty lens description.
            throw new ApplicationException("IRLensType");
        }

        protected override IRData.IIRPaletteData GetPaletteData_ImageTypeSpecific()
        {
            // Palette data is null when there is no FlexCam image info, and the flag step below is
            // then skipped.
            IRData.IIRPaletteData paletteData = (_iiFlexCam.get() == null ? null : _iiFlexCam.op_MemberSelection().GetPaletteData());

            if (paletteData != null && _upgradedFeatures.get() != null)
            {
                // Overwrites the palette's ultra-contrast field with the flag stored in the
                // upgraded features, the counterpart of PrepareForSave, which copies it the other
                // way.
                paletteData.WriteUltraContrastModeField(UpgradedFeatures_GetUltraContrastModeFlag(_upgradedFeatures.get()));
            }

            GC.KeepAlive(this);
            return paletteData;
        }

        protected IRData.IControlImageFlexCam GetControlImage()
        {
            // Looks up the first FlexCam control image segment; null is returned when there is
            // none, and the as cast also gives null when that segment is not a
            // ControlImageSegmentFlexCam.
            int irControlImageSegmentIndex = _loader.op_MemberSelection().FindFirstSegmentOfType(IS2.SegmentType.IR_FLEXCAM_CONTROL_IMAGE_AREA);

            if (irControlImageSegmentIndex < 0)
            {
                GC.KeepAlive(this);
                return null;
            }

            IS2.ControlImageSegmentFlexCam segment = _loader.op_MemberSelection().GetSegment(irControlImageSegmentIndex) as IS2.ControlImageSegmentFlexCam;
            GC.KeepAlive(this);
            return segment;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool GetPIPMode_ImageTypeSpecific()
        {
            // PIP mode is read from the control image through an explicit cast to the FlexCam
            // type, which throws if the held control image is of another type.
            bool rv = ((AccessPrivate1.ControlImageFlexCam)_controlImage.get()).GetPIPMode();
            GC.KeepAlive(this);
            return rv;
        }

        protected override void SetPIPMode_ImageTypeSpecific([MarshalAs(UnmanagedType.U1)] bool pipMode)
        {
            // Different PIP architecture:
            // Here instead of checking whether the image is a combi image,
            // the PIP mode is stored on the control image.
            ((AccessPrivate1.ControlImageFlexCam)_controlImage.get()).SetPIPMode(pipMode);
        }

        protected override int GetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific()
        {
            // When blending adjustment is unsupported the full-IR value is returned and the
            // control image is not touched; otherwise the byte alpha level (0–255) is returned
            // widened to int.
            if (!IsBlendingLevelAdjustmentSupported())
                return GetImageTypeCompatibleBlendingLevelValueForFullIR();

            byte val = ((AccessPrivate1.ControlImageFlexCam)_controlImage.get()).GetAlphaLevel();
            GC.KeepAlive(this);
            return val;
        }

        protected override void SetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific(byte blendingLevelValue)
        {
            // The new level is silently dropped when blending adjustment is unsupported.
            if (IsBlendingLevelAdjustmentSupported())
            {
                ((AccessPrivate1.ControlImageFlexCam)_controlImage.get()).SetAlphaLevel(blendingLevelValue);
            }
            GC.KeepAlive(this);
        }

        public void NoOpFlexCamHook()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // On explicit disposal the base is disposed first and the serial number cache in
            // finally, so the cache is released even if the base throws; the finalizer path only
            // runs the base.
            if (disposing)
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {
                    ((IDisposable)_tiDeviceSerialNumber).Dispose();
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
