/*
 * Adapts thermal camera images of the family reported as IR_CAMERA_FAMILY_PRITARA3_VT to the
 * shared IRImageBase contract. Most queries and settings go to two info objects: a camera info for
 * sensor sizes, model and serial, and an image info for PIP mode, alpha level, display units, lens
 * data and overlay flags. Emissivity and background temperature live in sensor data fetched from
 * the loader on each call. Their setters first copy the original values into a backup data
 * segment, then write to both the image info and the sensor data, so the center marker temperature
 * can be recalculated from the backup. Measurements this family does not provide (average, hot and
 * cold point, transmission, add-on lens) return NaN, zero, -1 or empty constants, and most methods
 * end with GC.KeepAlive(this) so the object stays reachable until calls into its info objects
 * finish.
 */
namespace Selmetra.Thermography.IRImage
{
    using System;
    using System.Drawing;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using Selmetra.Thermography.IRAccess;
    using Selmetra.Thermography.IRData;
    using Selmetra.Thermography.IS2;
    using SmartHandles;

    internal partial class IRImagePritara : IRImageBase
    {
        /// <summary>
        /// Camera-level info used for IR and VL sensor sizes, model name and serial number; the
        /// model and serial getters accept it being null.
        /// </summary>
        protected IIRCameraInfo3 _cameraInfoPritara;
        /// <summary>
        /// Per-image settings object; the feature-support checks and lens getters test it for null
        /// before use.
        /// </summary>
        protected IIRImageInfoV1 _imageInfoPritara;
        /// <summary>
        /// Readonly holder of the palette scale proxy; ReleaseResources empties it and
        /// Dispose(true) disposes the holder itself last.
        /// </summary>
        protected readonly PritaraPaletteScaleProxyHolder _internalPaletteScaleSetupView;

        // Methods
        private void ReleaseResources()
        {
            // Disposes the camera info and image info only when they implement IDisposable; a null
            // field or one without IDisposable is skipped.
            IIRCameraInfo3 cameraInfo;
            IDisposable disposableCameraInfo;
            IIRImageInfoV1 imageInfo;
            IDisposable disposableImageInfo;
            cameraInfo = this._cameraInfoPritara;
            if (cameraInfo != null)
            {
                disposableCameraInfo = cameraInfo as IDisposable;
                if (disposableCameraInfo != null)
                {
                    disposableCameraInfo.Dispose();
                }
            }
            imageInfo = this._imageInfoPritara;
            if (imageInfo != null)
            {
                disposableImageInfo = imageInfo as IDisposable;
                if (disposableImageInfo != null)
                {
                    disposableImageInfo.Dispose();
                }
            }
            // Drops the proxy held by the holder; the holder object is disposed separately in
            // Dispose(true), after base.Dispose.
            this._internalPaletteScaleSetupView.reset(null);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Fixed for this class; every instance reports the same family whatever data the loader
        /// holds.
        /// </summary>
        public override IR_CAMERA_FAMILY GetIRCameraFamily()
        {
            return IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_PRITARA3_VT;
        }

        /// <summary>
        /// frameIndex is not used: the one available value comes from the imager-markers segment,
        /// read in Celsius.
        /// </summary>
        public override float GetCenterPointTempC(int frameIndex)
        {
            double centerPointTempC;
            ICalibratedMeasurementPoint point;
            // Stays NaN when the marker segment is missing, and NaN survives the cast to float.
            centerPointTempC = double.NaN;
            point = this.GetCalibratedMeasurementPoint(SegmentType.T_DATA_IMAGER_MARKERS, null);
            if (null != point)
            {
                centerPointTempC = point.GetValue(TemperatureUnit.Celsius);
            }
            GC.KeepAlive(this);
            return (float)centerPointTempC;
        }

        /// <summary>
        /// Average, hot-point and cold-point temperatures are not provided for this family; each of
        /// these three getters returns NaN for any frame index.
        /// </summary>
        public override float GetAvgTempC(int frameIndex)
        {
            return float.NaN;
        }

        public override float GetHotPointTempC(int frameIndex)
        {
            return float.NaN;
        }

        public override float GetColdPointTempC(int frameIndex)
        {
            return float.NaN;
        }

        public override CompassData CompassInfo
        {
            get
            {
                CompassData_Impl compassData;
                // Each read builds a new object marked unavailable, with -1 for both numeric
                // values.
                compassData = new CompassData_Impl(false, -1.0, -1.0);
                return compassData;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsTemperatureAlarmsSupported()
        {
            // Alarms need both the image info and an embedded control image; if either is missing
            // this reports false.
            return this._imageInfoPritara != null && this.ContainsEmbeddedControlImage();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsBlendingLevelAdjustmentSupported()
        {
            // Adds a local requirement on top of the base rule: without image info there is no
            // alpha level to adjust.
            return base.IsBlendingLevelAdjustmentSupported() && this._imageInfoPritara != null;
        }

        /// <summary>
        /// Blending is an alpha byte: 0xff (255) means full IR and 0 means full visible; values
        /// between mix the two.
        /// </summary>
        public override int GetImageTypeCompatibleBlendingLevelValueForFullIR()
        {
            return 0xff;
        }

        public override int GetImageTypeCompatibleBlendingLevelValueForFullVL()
        {
            return 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool GetShowRadiometricAnnotations()
        {
            bool showAnnotations;
            // The radiometric annotation, hotpoint and coldpoint flags are kept only on the image
            // info.
            showAnnotations = this._imageInfoPritara.GetShowRadiometricAnnotations();
            GC.KeepAlive(this);
            return showAnnotations;
        }

        public override void SetShowRadiometricAnnotations([MarshalAs(UnmanagedType.U1)]bool showFlag)
        {
            this._imageInfoPritara.SetShowRadiometricAnnotations(showFlag);
            GC.KeepAlive(this);
        }

        public virtual void SetShowHotpoint([MarshalAs(UnmanagedType.U1)]bool showFlag)
        {
            this._imageInfoPritara.SetShowHotpoint(showFlag);
            GC.KeepAlive(this);
        }

        public virtual void SetShowColdpoint([MarshalAs(UnmanagedType.U1)]bool showFlag)
        {
            this._imageInfoPritara.SetShowColdpoint(showFlag);
            GC.KeepAlive(this);
        }

        protected override int GetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific()
        {
            byte alphaLevel;
            // With adjustment supported, the stored alpha is returned as an int, e.g. byte 128
            // gives 128.
            if (this.IsBlendingLevelAdjustmentSupported() && this._imageInfoPritara != null)
            {
                alphaLevel = this._imageInfoPritara.GetAlphaLevel();
                GC.KeepAlive(this);
                return alphaLevel;
            }
            // When adjustment is unsupported the image reports 255, the same as full IR.
            return this.GetImageTypeCompatibleBlendingLevelValueForFullIR();
        }

        protected override void SetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific(byte blendingLevelValue)
        {
            // When adjustment is unsupported the value is dropped and nothing is stored.
            if (this.IsBlendingLevelAdjustmentSupported() && this._imageInfoPritara != null)
            {
                this._imageInfoPritara.SetAlphaLevel(blendingLevelValue);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Does nothing for this family, whatever persistingToDisk says.
        /// </summary>
        public override void PrepareForSave([MarshalAs(UnmanagedType.U1)]bool persistingToDisk)
        {
        }

        /// <summary>
        /// The target image size is the visible-light sensor size, e.g. a 640 by 480 VL sensor
        /// gives Size(640, 480).
        /// </summary>
        protected override Size GetStandardTargetImageSize()
        {
            Size size;
            int sensorHeight;
            sensorHeight = this._cameraInfoPritara.GetVLSensorHeight();
            size = new Size(this._cameraInfoPritara.GetVLSensorWidth(), sensorHeight);
            Size size2;
            size2 = size;
            GC.KeepAlive(this);
            return size2;
        }

        /// <summary>
        /// Starts from the VL sensor size; with an embedded control image, the control image works
        /// out the PIP area that fits inside that size.
        /// </summary>
        protected override Size GetStandardPIPImageSize()
        {
            Size standardTargetImageSize;
            standardTargetImageSize = this.GetStandardTargetImageSize();
            if (this.ContainsEmbeddedControlImage())
            {
                Size size;
                int sensorHeight;
                sensorHeight = this._cameraInfoPritara.GetVLSensorHeight();
                size = new Size(this._cameraInfoPritara.GetVLSensorWidth(), sensorHeight);
                standardTargetImageSize = this._controlImage.op_MemberSelection().GetPIPAreaSize(size);
            }
            GC.KeepAlive(this);
            return standardTargetImageSize;
        }

        /// <summary>
        /// Forwards to the type-specific setter, which stores nothing and returns 0, so callers get
        /// 0 for any coefficient.
        /// </summary>
        public override float SetTransmissionCorrectionCoefficient(float transmissionCorrectionCoeff)
        {
            return this.SetTransmissionCorrectionCoefficient_ImageTypeSpecific(transmissionCorrectionCoeff);
        }

        /// <summary>
        /// The public IR sensor size is the same value as the type-specific model sensor size.
        /// </summary>
        public override Size GetTIDeviceIRSensorSize()
        {
            return this.GetTIDeviceIRModelSensorSize_ImageTypeSpecific();
        }

        /// <summary>
        /// IR sensor dimensions come from the camera info, as opposed to the VL dimensions used for
        /// target and PIP sizes.
        /// </summary>
        protected override Size GetTIDeviceIRModelSensorSize_ImageTypeSpecific()
        {
            Size size;
            int sensorHeight;
            sensorHeight = this._cameraInfoPritara.GetIRSensorHeight();
            size = new Size(this._cameraInfoPritara.GetIRSensorWidth(), sensorHeight);
            Size size2;
            size2 = size;
            GC.KeepAlive(this);
            return size2;
        }

        protected override Size GetTIDeviceVLSensorSize_ImageTypeSpecific()
        {
            Size size;
            int sensorHeight;
            sensorHeight = this._cameraInfoPritara.GetVLSensorHeight();
            size = new Size(this._cameraInfoPritara.GetVLSensorWidth(), sensorHeight);
            Size size2;
            size2 = size;
            GC.KeepAlive(this);
            return size2;
        }

        /// <summary>
        /// Validates and clamps the radiometric inputs in the loader's sensor data before they are
        /// used for temperatures.
        /// </summary>
        protected override void CheckRadiometryCoefficients_ImageTypeSpecific()
        {
            IIRSensorData2 sensorData;
            float transmission;
            float bgTempC;
            float emissivity;
            // Throws with an empty message when image info is missing, before any sensor data is
            // read.
            if (null == this._imageInfoPritara)
            {
                throw new ApplicationException("");
            }
            sensorData = (IIRSensorData2)IIRDataServices.GetIRSensorData(this._loader.Get());
            emissivity = sensorData.GetEmissivity();
            bgTempC = sensorData.GetBgTempC();
            transmission = sensorData.GetTransmissionCorrectionCoefficient();
            // Any NaN or infinite value among emissivity, background temperature and transmission
            // aborts with an exception; nothing is corrected in that case.
            if (float.IsNaN(emissivity) || float.IsInfinity(emissivity) || float.IsNaN(bgTempC) || float.IsInfinity(bgTempC) || float.IsNaN(transmission) || float.IsInfinity(transmission))
            {
                throw new ApplicationException("em/bgTempC/transmission");
            }
            // TempHelpers adjusts emissivity in place and the result is always written back, even
            // if unchanged.
            TempHelpers.NormalizeEmissivity(ref emissivity);
            sensorData.SetEmissivity(emissivity);
            if (!TempHelpers.IsValidTempC(bgTempC))
            {
                // An out-of-range background temperature is replaced with -273.15 °C (absolute
                // zero).
                sensorData.SetBgTempC(-273.15f);
            }
            // Values above 0.25 up to 1.0 are left untouched; e.g. 0.2 becomes 0.3 and 1.5 becomes
            // 1.0.
            if (transmission <= 0.25f || transmission > 1f)
            {
                if (transmission < 0.3f)
                {
                    sensorData.SetTransmissionCorrectionCoefficient(0.3f);
                }
                else if (transmission > 1f)
                {
                    sensorData.SetTransmissionCorrectionCoefficient(1f);
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns null without camera info, and "VT Series" when the camera reports a null or
        /// empty model name.
        /// </summary>
        protected override string GetTIDeviceModelName_ImageTypeSpecific()
        {
            IIRCameraInfo3 cameraInfo;
            string modelName;
            cameraInfo = this._cameraInfoPritara;
            if (cameraInfo == null)
            {
                return null;
            }
            modelName = cameraInfo.GetModelName();
            if (!string.IsNullOrEmpty(modelName))
            {
                GC.KeepAlive(this);
                return modelName;
            }
            return "VT Series";
        }

        protected override string GetTIDeviceSerialNumber_ImageTypeSpecific()
        {
            IIRCameraInfo3 cameraInfo;
            string serialNumber;
            cameraInfo = this._cameraInfoPritara;
            // Null when there is no camera info; otherwise whatever the camera info reports.
            serialNumber = cameraInfo == null ? null : cameraInfo.GetTIDeviceSerialNumberString();
            GC.KeepAlive(this);
            return serialNumber;
        }

        protected override long GetCaptureDateTimeInWindowsFormat_ImageTypeSpecific()
        {
            long windowsTimestamp;
            // The capture timestamp is forwarded unchanged from the image info as a long.
            windowsTimestamp = this._imageInfoPritara.GetImageTimestampInWindowsFormat();
            GC.KeepAlive(this);
            return windowsTimestamp;
        }

        protected override TemperatureUnit GetDefaultTempUnits_ImageTypeSpecific()
        {
            TemperatureUnit displayUnits;
            // The image's display temperature units serve as its default units; the setter below
            // writes the same property.
            displayUnits = this._imageInfoPritara.GetDisplayTemperatureUnits();
            GC.KeepAlive(this);
            return displayUnits;
        }

        protected override void SetDefaultTempUnits_ImageTypeSpecific(TemperatureUnit desiredTempUnits)
        {
            this._imageInfoPritara.SetDisplayTemperatureUnits(desiredTempUnits);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Recomputes the marker measurement from the backup segment using the current emissivity
        /// and background temperature. Returns false when either the marker or backup segment is
        /// absent; otherwise returns what Recalculate reports.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool UpdateTDataSegments()
        {
            bool recalculated;
            ICalibratedMeasurementPoint point;
            ICalibratedMeasurementPointBackup backup;
            IIRSensorData2 sensorData;
            recalculated = false;
            point = this.GetCalibratedMeasurementPoint(SegmentType.T_DATA_IMAGER_MARKERS, null);
            backup = this.GetCalibratedMeasurementPointBackup(SegmentType.T_DATA_RAW_BACKUP_AND_RECALC_PARMS, null);
            if (null != backup && null != point)
            {
                sensorData = this.GetIRSensorData(SegmentType.T_DATA_IR_SENSOR_DATA, null);
                recalculated = point.Recalculate(backup, sensorData.GetEmissivity(), sensorData.GetBgTempC());
            }
            GC.KeepAlive(this);
            return recalculated;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected bool BackupTDataSegment()
        {
            ICalibratedMeasurementPointBackup backup;
            IIRSensorData2 data;
            LoaderHandle loader;
            int errorCode = 0;
            this.GetCalibratedMeasurementPoint(SegmentType.T_DATA_IMAGER_MARKERS, null);
            // Here the backup is looked up through the point accessor and then cast, so only a
            // segment exposing ICalibratedMeasurementPointBackup is initialized.
            if (null == this.GetCalibratedMeasurementPoint(SegmentType.T_DATA_RAW_BACKUP_AND_RECALC_PARMS, null))
            {
                // Sensor data is read before the new segment exists, and its emissivity and
                // background temperature become the backup's baseline.
                data = this.GetIRSensorData(SegmentType.T_DATA_IR_SENSOR_DATA, null);
                this._loader.op_MemberSelection().AddDataSegment(SegmentType.T_DATA_RAW_BACKUP_AND_RECALC_PARMS, ref errorCode);
                backup = this.GetCalibratedMeasurementPoint(SegmentType.T_DATA_RAW_BACKUP_AND_RECALC_PARMS, null) as ICalibratedMeasurementPointBackup;
                if (null != backup)
                {
                    loader = this._loader;
                    backup.InitializeNew(loader.Get(), data.GetEmissivity(), data.GetBgTempC());
                }
            }
            GC.KeepAlive(this);
            // Reports true in every case, including when the segment could not be added or cast.
            return true;
        }

        /// <summary>
        /// Reads emissivity from the loader's sensor data; without sensor data the result is 0.
        /// </summary>
        protected override float GetEmissivity_ImageTypeSpecific()
        {
            float emissivity;
            IIRSensorData2 sensorData;
            emissivity = 0f;
            sensorData = (IIRSensorData2)IIRDataServices.GetIRSensorData(this._loader.Get());
            if (null != sensorData)
            {
                emissivity = sensorData.GetEmissivity();
            }
            GC.KeepAlive(this);
            return emissivity;
        }

        protected override float SetEmissivity_ImageTypeSpecific(float emissivity)
        {
            float storedEmissivity;
            IIRSensorData2 sensorData;
            float appliedEmissivity;
            // The backup must run before either store is changed; otherwise the backup would
            // record the new emissivity instead of the original one.
            this.BackupTDataSegment();
            this._imageInfoPritara.SetEmissivity(emissivity);
            sensorData = (IIRSensorData2)IIRDataServices.GetIRSensorData(this._loader.Get());
            if (null != sensorData)
            {
                sensorData.SetEmissivity(emissivity);
                // After the sensor data changes, the marker temperature is recalculated from the
                // backup with the new emissivity.
                this.UpdateTDataSegments();
                // Returns the value read back from sensor data rather than the argument.
                appliedEmissivity = sensorData.GetEmissivity();
                GC.KeepAlive(this);
                return appliedEmissivity;
            }
            // Without sensor data only the image info was updated, so its value is returned.
            storedEmissivity = this._imageInfoPritara.GetEmissivity();
            GC.KeepAlive(this);
            return storedEmissivity;
        }

        /// <summary>
        /// Transmission correction is not kept for this family: the getter and setter both return 0
        /// and store nothing.
        /// </summary>
        protected override float GetTransmissionCorrectionCoefficient_ImageTypeSpecific()
        {
            return 0f;
        }

        protected override float SetTransmissionCorrectionCoefficient_ImageTypeSpecific(float transmissivity)
        {
            return 0f;
        }

        protected override float GetBackgroundTempC_ImageTypeSpecific()
        {
            float bgTempC;
            IIRSensorData2 sensorData;
            // -274 is the result when there is no sensor data; it lies below the -273.15 that
            // CheckRadiometryCoefficients writes for invalid values.
            bgTempC = -274f;
            sensorData = (IIRSensorData2)IIRDataServices.GetIRSensorData(this._loader.Get());
            if (null != sensorData)
            {
                bgTempC = sensorData.GetBgTempC();
            }
            GC.KeepAlive(this);
            return bgTempC;
        }

        protected override float SetBackgroundTempC_ImageTypeSpecific(float bgTempC)
        {
            float storedBgTempC;
            IIRSensorData2 sensorData;
            float appliedBgTempC;
            // Same order as the emissivity setter: back up first, write image info, write sensor
            // data, recalculate, then read back.
            this.BackupTDataSegment();
            this._imageInfoPritara.SetBgTempC(bgTempC);
            sensorData = (IIRSensorData2)IIRDataServices.GetIRSensorData(this._loader.Get());
            if (null != sensorData)
            {
                sensorData.SetBgTempC(bgTempC);
                this.UpdateTDataSegments();
                appliedBgTempC = sensorData.GetBgTempC();
                GC.KeepAlive(this);
                return appliedBgTempC;
            }
            storedBgTempC = this._imageInfoPritara.GetBgTempC();
            GC.KeepAlive(this);
            return storedBgTempC;
        }

        protected override IRLENS_TYPE GetIRLensType_ImageTypeSpecific()
        {
            IRLENS_TYPE lensType;
            // The lens type is read from the image info without a null check, unlike the
            // description and serial getters below.
            lensType = this._imageInfoPritara.GetIRLensType();
            GC.KeepAlive(this);
            return lensType;
        }

        protected override string GetIRLensDescription_ImageTypeSpecific()
        {
            string description;
            IIRImageInfoV1 imageInfo;
            string lensDescription;
            imageInfo = this._imageInfoPritara;
            // Without image info the description is an empty string, not null.
            if (imageInfo == null)
            {
                description = string.Empty;
            }
            else
            {
                lensDescription = imageInfo.GetIRLensDescription();
                description = lensDescription;
            }
            GC.KeepAlive(this);
            return description;
        }

        protected override string GetIRLensSerialNumber_ImageTypeSpecific()
        {
            string serialNumber;
            IIRImageInfoV1 imageInfo;
            string lensSerialNumber;
            imageInfo = this._imageInfoPritara;
            if (imageInfo == null)
            {
                // Without image info the serial number is an empty string, not null.
                serialNumber = string.Empty;
            }
            else
            {
                lensSerialNumber = imageInfo.GetIRLensSerialNumber();
                serialNumber = lensSerialNumber;
            }
            GC.KeepAlive(this);
            return serialNumber;
        }

        protected override IRLENS_TYPE GetAddOnIRLensType_ImageTypeSpecific()
        {
            // Add-on lenses are not reported: the type is -1 and the description and serial are
            // empty strings.
            return (IRLENS_TYPE)(-1);
        }

        protected override string GetAddOnIRLensDescription_ImageTypeSpecific()
        {
            return string.Empty;
        }

        protected override string GetAddOnIRLensSerialNumber_ImageTypeSpecific()
        {
            return string.Empty;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool IsPIPModeSupported_CameraSpecific()
        {
            bool pipModeSupported;
            // PIP needs both the control image and the image info to support it.
            pipModeSupported = this._controlImage.op_MemberSelection().IsPIPModeSupported() && this._imageInfoPritara.IsPIPModeSupported();
            GC.KeepAlive(this);
            return pipModeSupported;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool IsPIPModeRequired_CameraSpecific()
        {
            bool pipModeRequired;
            // Only the control image decides whether PIP is required, and only when it also
            // supports PIP; the image info is not consulted.
            pipModeRequired = this._controlImage.op_MemberSelection().IsPIPModeSupported() && this._controlImage.op_MemberSelection().IsPIPModeRequired();
            GC.KeepAlive(this);
            return pipModeRequired;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool IsFSModeRequired_CameraSpecific()
        {
            // Full-screen is required when there is no embedded control image, when PIP is
            // unsupported, or when the control image is narrower than 105.
            if (!this.ContainsEmbeddedControlImage())
            {
                return true;
            }
            if (!this.IsPIPModeSupported_CameraSpecific())
            {
                return true;
            }
            // e.g. a control image width of 100 forces full-screen, while 105 or more allows PIP.
            if (this._controlImage.op_MemberSelection().GetWidth() < 105u)
            {
                GC.KeepAlive(this);
                return true;
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool GetPIPMode_ImageTypeSpecific()
        {
            bool pipMode;
            // The PIP on/off state is kept on the image info; the setter below writes the same
            // flag.
            pipMode = this._imageInfoPritara.GetPIPMode();
            GC.KeepAlive(this);
            return pipMode;
        }

        protected override void SetPIPMode_ImageTypeSpecific([MarshalAs(UnmanagedType.U1)]bool pipMode)
        {
            this._imageInfoPritara.SetPIPMode(pipMode);
            GC.KeepAlive(this);
        }

        protected override IIRPaletteData GetPaletteData_ImageTypeSpecific()
        {
            IIRPaletteData paletteData;
            IPaletteDataContainer container;
            // Palette data comes from the radiometric palette segment; with no segment the result
            // is null.
            container = this.GetPaletteData2(SegmentType.RADIOMETRIC_PALETTE_DATA, null);
            paletteData = null == container ? null : container.GetPaletteData();
            GC.KeepAlive(this);
            return paletteData;
        }

        protected override ITempAlarmData GetTempAlarmData_ImageTypeSpecific()
        {
            // Alarm data is offered only with an embedded control image and blending adjustment;
            // otherwise null is returned without reading the segment.
            if (this.ContainsEmbeddedControlImage() && this.IsBlendingLevelAdjustmentSupported())
            {
                ITempAlarmData tempAlarmData;
                IPaletteDataContainer container;
                container = this.GetPaletteData2(SegmentType.RADIOMETRIC_PALETTE_DATA, null);
                tempAlarmData = null == container ? null : container.GetTempAlarmData();
                // Once those conditions hold, a missing palette segment or missing alarm data is
                // an error, not a null result.
                if (null == tempAlarmData)
                {
                    throw new ApplicationException("tempAlarmData");
                }
                GC.KeepAlive(this);
                return tempAlarmData;
            }
            return null;
        }

        /// <summary>
        /// Returns 0 when color alarm settings already exist or were just created, 8 when creating
        /// them ran out of memory, and 13 when the palette segment has no alarm data.
        /// </summary>
        protected override int EnsureColorAlarmsSegmentPresence()
        {
            ITempAlarmData tempAlarmData;
            IPaletteDataContainer container;
            if (null != this._colorAlarmSettings.get())
            {
                GC.KeepAlive(this);
                return 0;
            }
            container = this.GetPaletteData2(SegmentType.RADIOMETRIC_PALETTE_DATA, null);
            tempAlarmData = null == container ? null : container.GetTempAlarmData();
            if (null != tempAlarmData)
            {
                try
                {
                    // A proxy over the segment's alarm data becomes the color alarm settings;
                    // later calls find it and return 0 early.
                    this._colorAlarmSettings.reset(new TempAlarmScaleProxy(tempAlarmData));
                }
                catch (OutOfMemoryException)
                {
                    // On out-of-memory the settings are cleared, so the check below returns 8.
                    this._colorAlarmSettings.reset(null);
                }
                GC.KeepAlive(this);
                return null != this._colorAlarmSettings.get() ? 0 : 8;
            }
            GC.KeepAlive(this);
            return 13;
        }

        public virtual Rectangle GetCenterBoxRectangle()
        {
            Rectangle centerBoxRectangle;
            // The center box rectangle and its average temperature are kept on the image info.
            centerBoxRectangle = this._imageInfoPritara.GetCenterBoxRectangle();
            GC.KeepAlive(this);
            return centerBoxRectangle;
        }

        public virtual void SetCenterBoxAverageTemperature(float value)
        {
            this._imageInfoPritara.SetCenterBoxAverageTemperature(value);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The attribute lets process-corrupted-state exceptions reach this method's handlers
        /// instead of ending the process at once.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
        {
            // The nested finally blocks run base.Dispose(true) even if ReleaseResources throws,
            // and dispose the holder even if the base throws; the order is info objects, base,
            // holder.
            if (A_0)
            {
                try
                {
                    this.ReleaseResources();
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        ((IDisposable)this._internalPaletteScaleSetupView).Dispose();
                    }
                }
            }
            else
            {
                // When finalizing, only the base is told, so the info objects and holder are not
                // touched.
                base.Dispose(false);
            }
        }

        // Nested Types
        internal class IRPaletteScaleProxyPritaraInternal : IRPaletteScaleProxy
        {
            // Fields
            public IRImageBase _ownerImage;
            public bool _privatePaletteScaleSetupView;

            // Methods
            public IRPaletteScaleProxyPritaraInternal(IRImageBase ownerImage, IIRPaletteData irPaletteData, [MarshalAs(UnmanagedType.U1)] bool privatePaletteScaleSetupView) : base(irPaletteData)
            {
                // The base receives the palette data; the owner image and the private-view flag
                // are only stored here.
                this._ownerImage = ownerImage;
                this._privatePaletteScaleSetupView = privatePaletteScaleSetupView;
            }

            /// <summary>
            /// The palette size is fixed at 239 whatever the wrapped palette data holds.
            /// </summary>
            public override uint ReadPaletteSizeField()
            {
                return 239u;
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public override bool ReadUltraContrastModeField()
            {
                bool ultraContrastMode;
                ultraContrastMode = base.ReadUltraContrastModeField();
                return ultraContrastMode;
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public override bool ReadUltraContrastModeSupported()
            {
                // Ultra contrast is always reported as supported; the mode field itself still
                // comes from the base.
                return true;
            }

            public override float ReadMinPaletteSpanCForAutoScaleMode()
            {
                base.ReadUltraContrastModeField();
                return base.ReadMinPaletteSpanCForAutoScaleMode();
            }

            public override IIRPaletteData GetIRPaletteData()
            {
                // Returns the proxy itself, so callers reading the palette go through these
                // overrides, e.g. a size read gives 239.
                return this;
            }

            [HandleProcessCorruptedStateExceptions]
            protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
            {
                if (A_0)
                {
                    // The empty try with finally ensures base.Dispose(true) runs; both branches
                    // just pass the flag to the base.
                    try { }
                    finally
                    {
                        base.Dispose(true);
                    }
                }
                else
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
