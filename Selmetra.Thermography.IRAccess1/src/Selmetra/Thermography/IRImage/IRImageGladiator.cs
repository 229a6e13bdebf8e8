/*
 * Implements the Gladiator family's image-type-specific behaviour on top of IRImageBase.
 * Radiometry values, PIP mode, alpha level, timestamp and centre point come from the Gladiator
 * simple image info in _iiGladiator. Model name and serial number come from the camera info held
 * by the base. The emissivity and background temperature setters write to both _iiGladiator and
 * the FlexCam image info and return the Gladiator value read back. Palette data comes from the
 * Gladiator palette segment, with the upgraded-features ultra-contrast flag applied on each read.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using IRData = Selmetra.Thermography.IRData;
using AccessPrivate = Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRImage
{
    internal partial class IRImageGladiator : IRImageBase
    {
        /// <summary>
        /// Caches the formatted serial number after the first lookup, and is disposed only in
        /// Dispose(true).
        /// </summary>
        private readonly SmartHandles.StringHandle _tiDeviceSerialNumber;
        /// <summary>
        /// Gladiator image info; most getters and setters here dereference it directly, while the
        /// radiometry check and the blending methods test it for null first.
        /// </summary>
        private IRData.IIRSimpleImageInfo _iiGladiator;

        public override AccessPrivate.IR_CAMERA_FAMILY GetIRCameraFamily()
        {
            return AccessPrivate.IR_CAMERA_FAMILY.IRCAMERA_FAMILY_GLADIATOR;
        }

        public override Rectangle GetCenterPointIRSensorLocation()
        {
            // Uses the centre point reported by the image info at index 0 and returns it as a
            // zero-size rectangle, a single point rather than the 2x2 block used for FlexCam.
            Point centerPoint = _iiGladiator.GetCenterpoint(0);
            Rectangle rv = new Rectangle(centerPoint.X, centerPoint.Y, 0, 0);
            GC.KeepAlive(this);
            return rv;
        }

        protected override Size GetStandardTargetImageSize()
        {
            Size irSensorSize = GetTIDeviceIRModelSensorSize_ImageTypeSpecific();

            // A square sensor gives a 480x480 target; any other shape gives 640x480.
            if (irSensorSize.Width == irSensorSize.Height)
            {
                Size square = new Size(480, 480);
                GC.KeepAlive(this);
                return square;
            }

            Size rv = new Size(640, 480);
            GC.KeepAlive(this);
            return rv;
        }

        protected override Size GetStandardPIPImageSize()
        {
            // Starts from the standard target size; with an embedded control image, the control
            // image computes the PIP area from the IR sensor size instead.
            Size rv = GetStandardTargetImageSize();

            if (ContainsEmbeddedControlImage())
            {
                Size irSensorSize = GetTIDeviceIRModelSensorSize_ImageTypeSpecific();
                rv = _controlImage.op_MemberSelection().GetPIPAreaSize(irSensorSize);
            }

            GC.KeepAlive(this);
            return rv;
        }

        protected override Size GetTIDeviceIRModelSensorSize_ImageTypeSpecific()
        {
            Size rv = _irSensor.op_MemberSelection().GetSize();
            GC.KeepAlive(this);
            return rv;
        }

        protected override Size GetTIDeviceVLSensorSize_ImageTypeSpecific()
        {
            // The visible-light sensor size is fixed at 1600x1200 here, not read from the image.
            Size rv = new Size(1600, 1200);
            GC.KeepAlive(this);
            return rv;
        }

        protected override void CheckRadiometryCoefficients_ImageTypeSpecific()
        {
            // Same checks as for FlexCam but on _iiGladiator: missing info throws, an unsupported
            // unit becomes Celsius, NaN or infinite values throw, emissivity is normalized and
            // written back, and an invalid background temperature becomes absolute zero.
            IRData.IIRSimpleImageInfo imageInfo = _iiGladiator;

            if (imageInfo == null)
                throw new ApplicationException();

            AccessPrivate.TemperatureUnit unit = imageInfo.GetDisplayTemperatureUnits();

            switch (unit)
            {
                // Supported
                case AccessPrivate.TemperatureUnit.Celsius:
                case AccessPrivate.TemperatureUnit.Fahrenheit:
                case AccessPrivate.TemperatureUnit.Kelvin:
                    break;

                // Not supported
                default:
                    _iiGladiator.SetDisplayTemperatureUnits(AccessPrivate.TemperatureUnit.Celsius);
                    break;
            }

            float emissivity = _iiGladiator.GetEmissivity();
            float bgTempC = _iiGladiator.GetBgTempC();

            if (float.IsNaN(emissivity) || float.IsInfinity(emissivity) || float.IsNaN(bgTempC) || float.IsInfinity(bgTempC))
                throw new ApplicationException("em/bgTempC");

            TempHelpers.NormalizeEmissivity(ref emissivity);

            _iiGladiator.SetEmissivity(emissivity);

            if (!TempHelpers.IsValidTempC(bgTempC))
            {
                _iiGladiator.SetBgTempC(-273.15f); // absolute zero
            }
            GC.KeepAlive(this);
        }

        protected override string GetTIDeviceModelName_ImageTypeSpecific()
        {
            if (_cameraInfo.get() == null)
            {
                GC.KeepAlive(this);
                return null;
            }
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

            string cachedCameraId = _tiDeviceSerialNumber.get();

            if (cachedCameraId != null)
            {
                GC.KeepAlive(this);
                return cachedCameraId;
            }

            UInt64 encodedSerialNumber64 = _cameraInfo.op_MemberSelection().GetEncodedSerialNumber64();

            // Same split as FlexCam: bits 48–63 reduced mod 100, bits 40–47, then bits 0–31, with
            // bits 32–39 unused. The low field is padded to four digits here, so high 1234, mid 5,
            // low 42 give "34" + "05" + "0042" = "34050042".
            uint serialNumberHigh = (uint)((encodedSerialNumber64 >> 48) & 0xFFFF);
            uint serialNumberMid = (uint)((encodedSerialNumber64 >> 40) & 0xFF);
            uint serialNumberLow = (uint)encodedSerialNumber64;

            IFormatProvider provider = NumberFormatInfo.InvariantInfo;
            uint partYearCorrected = serialNumberHigh - ((serialNumberHigh / 100) * 100);
            _tiDeviceSerialNumber.reset(partYearCorrected.ToString("d2", provider) + serialNumberMid.ToString("d2", provider) + serialNumberLow.ToString("d4", provider));
            string rc = _tiDeviceSerialNumber.get();
            GC.KeepAlive(this);
            return rc;
        }

        protected override long GetCaptureDateTimeInWindowsFormat_ImageTypeSpecific()
        {
            // The timestamp comes from the Gladiator image info, with no fallback to 0 when camera
            // info is missing.
            long rv = _iiGladiator.GetImageTimestampInWindowsFormat();
            GC.KeepAlive(this);
            return rv;
        }

        protected override float GetEmissivity_ImageTypeSpecific()
        {
            float rv = _iiGladiator.GetEmissivity();
            GC.KeepAlive(this);
            return rv;
        }

        protected override float SetEmissivity_ImageTypeSpecific(float emissivity)
        {
            // Emissivity is written to both the Gladiator and the FlexCam image info; the returned
            // value is read back from the Gladiator one.
            _iiGladiator.SetEmissivity(emissivity);
            _iiFlexCam.op_MemberSelection().SetEmissivity(emissivity);
            float rv = _iiGladiator.GetEmissivity();
            GC.KeepAlive(this);
            return rv;
        }

        protected override float GetBackgroundTempC_ImageTypeSpecific()
        {
            float rv = _iiGladiator.GetBgTempC();
            GC.KeepAlive(this);
            return rv;
        }

        protected override float SetBackgroundTempC_ImageTypeSpecific(float bgTempC)
        {
            _iiGladiator.SetBgTempC(bgTempC);
            // Background temperature is mirrored into both image infos the same way as emissivity.
            _iiFlexCam.op_MemberSelection().SetBgTempC(bgTempC);
            float rv = _iiGladiator.GetBgTempC();
            GC.KeepAlive(this);
            return rv;
        }

        protected override IRData.IRLENS_TYPE GetIRLensType_ImageTypeSpecific()
        {
            // Gladiator images always report an unspecified lens type.
            return IRData.IRLENS_TYPE.IR_UNSPECIFIED_LENS;
        }

        protected IRData.IControlImageDataRGB565 GetControlImage()
        {
            // Returns the first Gladiator control image segment, or null when none exists or the
            // segment is not a ControlImageSegmentGladiator.
            int irControlImageSegmentIndex = _loader.op_MemberSelection().FindFirstSegmentOfType(IS2.SegmentType.IR_GLADIATOR_CONTROL_IMAGE_AREA);

            if (irControlImageSegmentIndex < 0)
            {
                GC.KeepAlive(this);
                return null;
            }

            IS2.ControlImageSegmentGladiator segment = _loader.op_MemberSelection().GetSegment(irControlImageSegmentIndex) as IS2.ControlImageSegmentGladiator;
            GC.KeepAlive(this);
            return segment;
        }

        protected override IRData.IIRPaletteData GetPaletteData_ImageTypeSpecific()
        {
            // Palette data comes from the Gladiator palette segment through GetPaletteData2; a
            // missing container gives null.
            IRData.IPaletteDataContainer container = GetPaletteData2(IS2.SegmentType.IR_GLADIATOR_PALETTE_DATA, null);
            IRData.IIRPaletteData paletteData = (container == null ? null : container.GetPaletteData());

            if (paletteData != null && _upgradedFeatures.get() != null)
            {
                // Applies the ultra-contrast flag stored in the upgraded features to the palette
                // on each read.
                paletteData.WriteUltraContrastModeField(UpgradedFeatures_GetUltraContrastModeFlag(_upgradedFeatures.get()));
            }

            GC.KeepAlive(this);
            return paletteData;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool GetPIPMode_ImageTypeSpecific()
        {
            // PIP mode is kept on the Gladiator image info rather than on the control image.
            bool rv = _iiGladiator.GetPIPMode();
            GC.KeepAlive(this);
            return rv;
        }

        protected override void SetPIPMode_ImageTypeSpecific([MarshalAs(UnmanagedType.U1)] bool pipMode)
        {
            _iiGladiator.SetPIPMode(pipMode);
            GC.KeepAlive(this);
        }

        protected override int GetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific()
        {
            // The stored alpha level is returned only when blending is supported and image info
            // exists; otherwise the full-IR value is returned.
            if (IsBlendingLevelAdjustmentSupported())
            {
                IRData.IIRSimpleImageInfo imageInfo = _iiGladiator;

                if (imageInfo != null)
                {
                    byte val = imageInfo.GetAlphaLevel();
                    GC.KeepAlive(this);
                    return val;
                }
            }

            return GetImageTypeCompatibleBlendingLevelValueForFullIR();
        }

        protected override void SetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific(byte blendingLevelValue)
        {
            // Without blending support or image info the new level is dropped.
            if (IsBlendingLevelAdjustmentSupported())
            {
                IRData.IIRSimpleImageInfo imageInfo = _iiGladiator;

                if (imageInfo != null)
                {
                    imageInfo.SetAlphaLevel(blendingLevelValue);
                }
            }
            GC.KeepAlive(this);
        }

        public override AccessPrivate.CompassData CompassInfo
        {
            get
            {
                return null;
            }
        }

        private IRData.IIRFusionParallaxParams GetFusionParameters()
        {
            // Returns the first fusion parallax parameter segment, or null when none exists or it
            // is not an IRFusionParallaxParams.
            int fusionSegmentIndex = _loader.op_MemberSelection().FindFirstSegmentOfType(IS2.SegmentType.IR_FUSION_PARALLAX_PARAMS);

            if (fusionSegmentIndex < 0)
            {
                GC.KeepAlive(this);
                return null;
            }

            IS2.IRFusionParallaxParams segment = _loader.op_MemberSelection().GetSegment(fusionSegmentIndex) as IS2.IRFusionParallaxParams;
            GC.KeepAlive(this);
            return segment;
        }

        public void NoOpGladiatorHook()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Disposes the base first, then the serial number cache in finally, so the cache is
            // released even if the base throws.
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
