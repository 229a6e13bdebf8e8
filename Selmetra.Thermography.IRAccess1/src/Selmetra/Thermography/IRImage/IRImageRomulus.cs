/*
 * Wraps one image read through an IS2Loader and exposes its camera info, image info, blend level,
 * PIP layout, radiometry and palette data through the IRImageBase overrides. Most getters and
 * setters go to _imageInfoRomulus or _cameraInfoRomulus; emissivity, background temperature and
 * transmission setters also update the loader's temperature-data segments. Those setters first
 * call BackupTDataSegment so a reference segment exists before anything changes, then write the
 * new value, then call UpdateTDataSegments to recalculate. Many methods end with
 * GC.KeepAlive(this), which keeps the instance reachable, and so not finalized, until the
 * preceding calls on its fields have returned.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IS2;
using SmartHandles;
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.IRImage
{
	internal partial class IRImageRomulus : IRImageBase
	{
		/// <summary>
		/// Camera-level info; released in IRImageRomulus_Free if it implements IDisposable, and may
		/// be null, which several getters check.
		/// </summary>
		protected IIRCameraInfo3 _cameraInfoRomulus;
		/// <summary>
		/// Per-image settings (units, emissivity, alpha level, PIP mode, lens data); many getters
		/// use it without a null check.
		/// </summary>
		protected IIRImageInfoV1 _imageInfoRomulus;

		/// <summary>
		/// Owns the palette scale proxy; cleared in IRImageRomulus_Free and disposed last in
		/// Dispose.
		/// </summary>
		protected readonly RomulusPaletteScaleProxyHolder _internalPaletteScaleSetupView;

		/// <summary>
		/// Disposes each info object only when it is non-null and implements IDisposable, then
		/// empties the palette holder, which disposes the proxy it held.
		/// </summary>
		private void IRImageRomulus_Free()
		{
			IIRCameraInfo3 cameraInfoRomulus = _cameraInfoRomulus;
			IDisposable disposable;
			if (cameraInfoRomulus != null && (disposable = (cameraInfoRomulus as IDisposable)) != null)
			{
				disposable.Dispose();
			}
			IIRImageInfoV1 imageInfoRomulus = _imageInfoRomulus;
			IDisposable disposable2;
			if (imageInfoRomulus != null && (disposable2 = (imageInfoRomulus as IDisposable)) != null)
			{
				disposable2.Dispose();
			}
			_internalPaletteScaleSetupView.reset(null);
			GC.KeepAlive(this);
		}

		public override IR_CAMERA_FAMILY GetIRCameraFamily()
		{
			return IR_CAMERA_FAMILY.IR_CAMERA_FAMILY_ROMULUS;
		}

		public override CompassData CompassInfo
		{
			get
			{
				IS2Loader loader = _loader.Get();
				IIRTemperatureData irtsensorData = IIRDataServices.GetIRTSensorData(false, loader);
				GC.KeepAlive(this);
				return irtsensorData as CompassData;
			}
		}

		/// <summary>
		/// Alarms need both per-image info and an embedded control image; either missing gives
		/// false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsTemperatureAlarmsSupported()
		{
			return _imageInfoRomulus != null && ContainsEmbeddedControlImage();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsBlendingLevelAdjustmentSupported()
		{
			return base.IsBlendingLevelAdjustmentSupported() && _imageInfoRomulus != null;
		}

		/// <summary>
		/// Blend scale runs from 0 (visible light only) to 255 (IR only).
		/// </summary>
		public override int GetImageTypeCompatibleBlendingLevelValueForFullIR()
		{
			return 255;
		}

		public override int GetImageTypeCompatibleBlendingLevelValueForFullVL()
		{
			return 0;
		}

		/// <summary>
		/// Returns the stored alpha byte when blending is supported, else 255, so an unsupported
		/// image reads as full IR.
		/// </summary>
		protected override int GetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific()
		{
			if (IsBlendingLevelAdjustmentSupported())
			{
				IIRImageInfoV1 imageInfoRomulus = _imageInfoRomulus;
				if (imageInfoRomulus != null)
				{
					byte alphaLevel = imageInfoRomulus.GetAlphaLevel();
					GC.KeepAlive(this);
					return alphaLevel;
				}
			}
			return GetImageTypeCompatibleBlendingLevelValueForFullIR();
		}

		/// <summary>
		/// When blending is unsupported or image info is null the value is dropped without error.
		/// </summary>
		protected override void SetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific(byte blendingLevelValue)
		{
			if (IsBlendingLevelAdjustmentSupported())
			{
				IIRImageInfoV1 imageInfoRomulus = _imageInfoRomulus;
				if (imageInfoRomulus != null)
				{
					imageInfoRomulus.SetAlphaLevel(blendingLevelValue);
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Width 240, height 320.
		/// </summary>
		protected override Size GetStandardTargetImageSize()
		{
			Size standardIRImageSize = new Size(240, 320);
			Size result = standardIRImageSize;
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Starts from the 240x320 target size and, when a control image is embedded, replaces it
		/// with that image's PIP area computed for the same 240x320 size.
		/// </summary>
		protected override Size GetStandardPIPImageSize()
		{
			Size standardTargetImageSize = GetStandardTargetImageSize();
			if (ContainsEmbeddedControlImage())
			{
				Size standardIRImageSize = new Size(240, 320);
				standardTargetImageSize = _controlImage.get().GetPIPAreaSize(standardIRImageSize);
			}
			GC.KeepAlive(this);
			return standardTargetImageSize;
		}

		/// <summary>
		/// Routes the public setter through the image-specific version, which backs up and
		/// recalculates the temperature segments.
		/// </summary>
		public override float SetTransmissionCorrectionCoefficient(float transmissionCorrectionCoeff)
		{
			return SetTransmissionCorrectionCoefficient_ImageTypeSpecific(transmissionCorrectionCoeff);
		}

		protected override Size GetTIDeviceIRModelSensorSize_ImageTypeSpecific()
		{
			Size size = _irSensor.get().GetSize();
			GC.KeepAlive(this);
			return size;
		}

		protected override Size GetTIDeviceVLSensorSize_ImageTypeSpecific()
		{
			// Height is read first, then width; Size takes width before height.
			ushort vlsensorHeight = _cameraInfoRomulus.GetVLSensorHeight();
			Size size = new Size(_cameraInfoRomulus.GetVLSensorWidth(), vlsensorHeight);
			Size result = size;
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Throws if image info is null. Units other than Celsius, Fahrenheit or Kelvin are reset
		/// to Fahrenheit; a NaN or infinite emissivity, background temperature or transmission
		/// value throws.
		/// </summary>
		protected override void CheckRadiometryCoefficients_ImageTypeSpecific()
		{
			IIRImageInfoV1 imageInfoRomulus = _imageInfoRomulus;
			if (imageInfoRomulus == null)
			{
				throw new ApplicationException();
			}
			switch (imageInfoRomulus.GetDisplayTemperatureUnits())
			{
			case TemperatureUnit.Celsius:
			case TemperatureUnit.Fahrenheit:
			case TemperatureUnit.Kelvin:
				break;
			default:
				_imageInfoRomulus.SetDisplayTemperatureUnits(TemperatureUnit.Fahrenheit);
				break;
			}
			float emissivity = _imageInfoRomulus.GetEmissivity();
			float bgTempC = _imageInfoRomulus.GetBgTempC();
			float transmissionCorrectionCoefficient = _imageInfoRomulus.GetTransmissionCorrectionCoefficient();
			// Only finite values reach the normalising below; NaN fails IsNaN and ±infinity fails
			// IsInfinity.
			if (!float.IsNaN(emissivity) && !float.IsInfinity(emissivity) && !float.IsNaN(bgTempC) && !float.IsInfinity(bgTempC) && !float.IsNaN(transmissionCorrectionCoefficient) && !float.IsInfinity(transmissionCorrectionCoefficient))
			{
				TempHelpers.NormalizeEmissivity(ref emissivity);
				_imageInfoRomulus.SetEmissivity(emissivity);
				if (!TempHelpers.IsValidTempC(bgTempC))
				{
					// An invalid background temperature is replaced by absolute zero in Celsius.
					_imageInfoRomulus.SetBgTempC(-273.15f);
				}
				// Traced: 0.2 is at most 0.25 and below 0.3, so it becomes 0.3; 1.5 exceeds 1 and
				// becomes 1; 0.28 passes the outer test and stays as it is.
				if (transmissionCorrectionCoefficient <= 0.25f || transmissionCorrectionCoefficient > 1f)
				{
					if (transmissionCorrectionCoefficient < 0.3f)
					{
						_imageInfoRomulus.SetTransmissionCorrectionCoefficient(0.3f);
					}
					else if (transmissionCorrectionCoefficient > 1f)
					{
						_imageInfoRomulus.SetTransmissionCorrectionCoefficient(1f);
					}
				}
				GC.KeepAlive(this);
				return;
			}
			throw new ApplicationException("em/bgTempC/transmission");
		}

		/// <summary>
		/// Prefers the stored model name; otherwise maps the model ID to a fixed string; returns
		/// null when camera info is absent.
		/// </summary>
		protected override string GetTIDeviceModelName_ImageTypeSpecific()
		{
			IIRCameraInfo3 cameraInfoRomulus = _cameraInfoRomulus;
			if (cameraInfoRomulus == null)
			{
				return null;
			}
			string modelName = cameraInfoRomulus.GetModelName();
			if (!string.IsNullOrEmpty(modelName))
			{
				GC.KeepAlive(this);
				return modelName;
			}
			// ID 130 or 132 maps to the first string, 131 or 133 to the second, and any other ID
			// falls through to the series name.
			switch ((int)_cameraInfoRomulus.GetTIDeviceModelID() - 130)
			{
			case 0:
			case 2:
				return "Ti32";
			case 1:
			case 3:
				return "TiR32";
			}
			GC.KeepAlive(this);
			return "Ti32 Series";
		}

		protected override string GetTIDeviceSerialNumber_ImageTypeSpecific()
		{
			IIRCameraInfo3 cameraInfoRomulus = _cameraInfoRomulus;
			string result;
			if (cameraInfoRomulus == null)
			{
				result = null;
			}
			else
			{
				result = cameraInfoRomulus.GetTIDeviceSerialNumberString();
			}
			GC.KeepAlive(this);
			return result;
		}

		protected override long GetCaptureDateTimeInWindowsFormat_ImageTypeSpecific()
		{
			long imageTimestampInWindowsFormat = _imageInfoRomulus.GetImageTimestampInWindowsFormat();
			GC.KeepAlive(this);
			return imageTimestampInWindowsFormat;
		}

		protected override TemperatureUnit GetDefaultTempUnits_ImageTypeSpecific()
		{
			TemperatureUnit displayTemperatureUnits = _imageInfoRomulus.GetDisplayTemperatureUnits();
			GC.KeepAlive(this);
			return displayTemperatureUnits;
		}

		protected override void SetDefaultTempUnits_ImageTypeSpecific(TemperatureUnit desiredTempUnits)
		{
			_imageInfoRomulus.SetDisplayTemperatureUnits(desiredTempUnits);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Always returns true. If no data exists for the true flag, it creates one via
		/// BackupTDataSegment. Otherwise it ensures the false-flag data exists, adding a
		/// SEG_TEMP_DELTA_REF_BASE segment if needed, and recalculates the true-flag data against
		/// it with the current emissivity, background temperature and transmission.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected virtual bool UpdateTDataSegments()
		{
			IS2Loader loader = _loader.Get();
			IIRTemperatureData irtsensorData = IIRDataServices.GetIRTSensorData(true, loader);
			IIRTemperatureData irtsensorData2 = IIRDataServices.GetIRTSensorData(false, loader);
			int err = 0;
			if (null == irtsensorData)
			{
				BackupTDataSegment();
			}
			else
			{
				if (null == irtsensorData2)
				{
					loader.AddDataSegment(SegmentType.SEG_TEMP_DELTA_REF_BASE, ref err);
					irtsensorData2 = IIRDataServices.GetIRTSensorData(false, loader);
				}
				// Still null if adding the segment failed; the recalculation is then skipped.
				if (null != irtsensorData2)
				{
					irtsensorData.Recalculate(0, irtsensorData2, GetEmissivity_ImageTypeSpecific(), GetBackgroundTempC_ImageTypeSpecific(), GetTransmissionCorrectionCoefficient_ImageTypeSpecific());
				}
			}
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Acts only when no data exists for the true flag: it adds a SEG_TEMP_DELTA_REF_P1 segment
		/// and recalculates the false-flag data against it using that data's own current
		/// coefficients. Returns true only if both data sets were then present.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected bool BackupTDataSegment()
		{
			bool result = false;
			IS2Loader loader = _loader.Get();
			IIRTemperatureData irtsensorData = IIRDataServices.GetIRTSensorData(true, loader);
			IIRTemperatureData irtsensorData2 = IIRDataServices.GetIRTSensorData(false, loader);
			int err = 0;
			if (null == irtsensorData)
			{
				loader.AddDataSegment(SegmentType.SEG_TEMP_DELTA_REF_P1, ref err);
				IIRTemperatureData irtsensorData3 = IIRDataServices.GetIRTSensorData(true, loader);
				if (null != irtsensorData3 && null != irtsensorData2)
				{
					irtsensorData2.Recalculate(0, irtsensorData3, irtsensorData2.GetEmissivity(), irtsensorData2.GetBgTempC(), irtsensorData2.GetTransmissionCorrectionCoefficient());
					result = true;
				}
			}
			GC.KeepAlive(this);
			return result;
		}

		protected override float GetEmissivity_ImageTypeSpecific()
		{
			float emissivity = _imageInfoRomulus.GetEmissivity();
			GC.KeepAlive(this);
			return emissivity;
		}

		/// <summary>
		/// Order matters: the backup runs before any write, so the reference segment reflects the
		/// old coefficients. The value then goes to image info, the camera object and the sensor
		/// data, and UpdateTDataSegments recalculates with the new value.
		/// </summary>
		protected override float SetEmissivity_ImageTypeSpecific(float emissivity)
		{
			BackupTDataSegment();
			_imageInfoRomulus.SetEmissivity(emissivity);
			_iiFlexCam.get().SetEmissivity(emissivity);
			IS2Loader loader = _loader.Get();
			IIRTemperatureData irtsensorData = IIRDataServices.GetIRTSensorData(false, loader);
			if (null != irtsensorData)
			{
				irtsensorData.SetEmissivity(emissivity);
			}
			UpdateTDataSegments();
			// Returns the value read back from image info, not the argument.
			float emissivity2 = _imageInfoRomulus.GetEmissivity();
			GC.KeepAlive(this);
			return emissivity2;
		}

		/// <summary>
		/// Defaults to 1 when the loader has no false-flag temperature data.
		/// </summary>
		protected override float GetTransmissionCorrectionCoefficient_ImageTypeSpecific()
		{
			float result = 1f;
			IS2Loader loader = _loader.Get();
			IIRTemperatureData irtsensorData = IIRDataServices.GetIRTSensorData(false, loader);
			if (null != irtsensorData)
			{
				result = irtsensorData.GetTransmissionCorrectionCoefficient();
			}
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Follows the same backup, write, recalculate order as the emissivity setter. It returns
		/// the sensor data's result, or 1 when there is no such data.
		/// </summary>
		protected override float SetTransmissionCorrectionCoefficient_ImageTypeSpecific(float transmissivity)
		{
			float result = 1f;
			BackupTDataSegment();
			GetIRSensor().SetTransmissionCorrectionCoeff(transmissivity);
			IS2Loader loader = _loader.Get();
			IIRTemperatureData irtsensorData = IIRDataServices.GetIRTSensorData(false, loader);
			if (null != irtsensorData)
			{
				result = irtsensorData.SetTransmissionCorrectionCoefficient(transmissivity);
			}
			UpdateTDataSegments();
			return result;
		}

		protected override float GetBackgroundTempC_ImageTypeSpecific()
		{
			float bgTempC = _imageInfoRomulus.GetBgTempC();
			GC.KeepAlive(this);
			return bgTempC;
		}

		/// <summary>
		/// Same sequence as the emissivity setter, applied to background temperature in Celsius.
		/// </summary>
		protected override float SetBackgroundTempC_ImageTypeSpecific(float bgTempC)
		{
			BackupTDataSegment();
			_imageInfoRomulus.SetBgTempC(bgTempC);
			_iiFlexCam.get().SetBgTempC(bgTempC);
			IS2Loader loader = _loader.Get();
			IIRTemperatureData irtsensorData = IIRDataServices.GetIRTSensorData(false, loader);
			if (null != irtsensorData)
			{
				irtsensorData.SetBgTempC(bgTempC);
			}
			UpdateTDataSegments();
			float bgTempC2 = _imageInfoRomulus.GetBgTempC();
			GC.KeepAlive(this);
			return bgTempC2;
		}

		protected override IRLENS_TYPE GetIRLensType_ImageTypeSpecific()
		{
			IRLENS_TYPE irlensType = _imageInfoRomulus.GetIRLensType();
			GC.KeepAlive(this);
			return irlensType;
		}

		protected override string GetIRLensDescription_ImageTypeSpecific()
		{
			IIRImageInfoV1 imageInfoRomulus = _imageInfoRomulus;
			if (imageInfoRomulus == null)
			{
				return string.Empty;
			}
			string irlensDescription = imageInfoRomulus.GetIRLensDescription();
			GC.KeepAlive(this);
			return irlensDescription;
		}

		protected override string GetIRLensSerialNumber_ImageTypeSpecific()
		{
			IIRImageInfoV1 imageInfoRomulus = _imageInfoRomulus;
			if (imageInfoRomulus == null)
			{
				return string.Empty;
			}
			string irlensSerialNumber = imageInfoRomulus.GetIRLensSerialNumber();
			GC.KeepAlive(this);
			return irlensSerialNumber;
		}

		protected override IRLENS_TYPE GetAddOnIRLensType_ImageTypeSpecific()
		{
			// No add-on lens is modelled; -1 is returned as the lens type.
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
			bool result = _controlImage.get().IsPIPModeSupported() && _imageInfoRomulus.IsPIPModeSupported();
			GC.KeepAlive(this);
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected override bool IsPIPModeRequired_CameraSpecific()
		{
			bool result = _controlImage.get().IsPIPModeSupported() && _controlImage.get().IsPIPModeRequired();
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Full-screen mode is required when there is no embedded control image, when PIP is
		/// unsupported, or when the control image is narrower than 1200 pixels; for example, a
		/// width of 1024 returns true.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected override bool IsFSModeRequired_CameraSpecific()
		{
			if (!ContainsEmbeddedControlImage())
			{
				return true;
			}
			if (!IsPIPModeSupported_CameraSpecific())
			{
				return true;
			}
			if (_controlImage.get().GetWidth() < 1200u)
			{
				GC.KeepAlive(this);
				return true;
			}
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected override bool GetPIPMode_ImageTypeSpecific()
		{
			bool pipmode = _imageInfoRomulus.GetPIPMode();
			GC.KeepAlive(this);
			return pipmode;
		}

		protected override void SetPIPMode_ImageTypeSpecific([MarshalAs(UnmanagedType.U1)] bool pipMode)
		{
			_imageInfoRomulus.SetPIPMode(pipMode);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Palette comes from the SEG_COLOR_SCALE segment; null when that container is absent.
		/// </summary>
		protected override IIRPaletteData GetPaletteData_ImageTypeSpecific()
		{
			IPaletteDataContainer paletteDataContainer = GetPaletteData2(SegmentType.SEG_COLOR_SCALE, null);
			IIRPaletteData result;
			if (paletteDataContainer == null)
			{
				result = null;
			}
			else
			{
				result = paletteDataContainer.GetPaletteData();
			}
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Returns null when there is no control image or blending is unsupported. In the supported
		/// case, missing alarm data throws instead of returning null.
		/// </summary>
		protected override ITempAlarmData GetTempAlarmData_ImageTypeSpecific()
		{
			if (ContainsEmbeddedControlImage() && IsBlendingLevelAdjustmentSupported())
			{
				IPaletteDataContainer paletteDataContainer = GetPaletteData2(SegmentType.SEG_COLOR_SCALE, null);
				ITempAlarmData tempAlarmData;
				if (paletteDataContainer == null)
				{
					tempAlarmData = null;
				}
				else
				{
					tempAlarmData = paletteDataContainer.GetTempAlarmData();
				}
				if (tempAlarmData == null)
				{
					throw new ApplicationException("tempAlarmData");
				}
				GC.KeepAlive(this);
				return tempAlarmData;
			}
			return null;
		}

		/// <summary>
		/// Returns 0 when alarm settings already exist or were just created. It returns 8 if
		/// creating the proxy ran out of memory, and 13 when the colour-scale segment or its alarm
		/// data is missing.
		/// </summary>
		protected override int EnsureColorAlarmsSegmentPresence()
		{
			if (_colorAlarmSettings.get() != null)
			{
				GC.KeepAlive(this);
				return 0;
			}
			IPaletteDataContainer paletteDataContainer = GetPaletteData2(SegmentType.SEG_COLOR_SCALE, null);
			if (paletteDataContainer != null)
			{
				ITempAlarmData tempAlarmData = paletteDataContainer.GetTempAlarmData();
				if (tempAlarmData != null)
				{
					try
					{
						_colorAlarmSettings.reset(new TempAlarmScaleProxy(tempAlarmData));
					}
					catch (OutOfMemoryException)
					{
						_colorAlarmSettings.reset(null);
					}
					int result = (_colorAlarmSettings.get() != null) ? 0 : 8;
					GC.KeepAlive(this);
					return result;
				}
			}
			GC.KeepAlive(this);
			return 13;
		}

		public virtual Rectangle GetCenterBoxRectangle()
		{
			Rectangle centerBoxRectangle = _imageInfoRomulus.GetCenterBoxRectangle();
			GC.KeepAlive(this);
			return centerBoxRectangle;
		}

		public virtual void SetCenterBoxAverageTemperature(float value)
		{
			_imageInfoRomulus.SetCenterBoxAverageTemperature(value);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Each cleanup step sits in a finally block, so a throw from freeing the info objects
		/// still lets base disposal run, and the palette holder is disposed even if base disposal
		/// throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					IRImageRomulus_Free();
				}
				finally
				{
					try
					{
						base.Dispose(true);
					}
					finally
					{
						_internalPaletteScaleSetupView.Dispose();
					}
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		/// <summary>
		/// Palette proxy that reports a fixed palette size and always reports ultra-contrast as
		/// supported. _ownerImage and _privatePaletteScaleSetupView are stored at construction.
		/// </summary>
		internal class IRPaletteScaleProxyRomulusInternal : IRPaletteScaleProxy
		{
			public IRImageBase _ownerImage;

			public bool _privatePaletteScaleSetupView;

			public IRPaletteScaleProxyRomulusInternal(IRImageBase ownerImage, IIRPaletteData irPaletteData, [MarshalAs(UnmanagedType.U1)] bool privatePaletteScaleSetupView)
				: base(irPaletteData)
			{
				_ownerImage = ownerImage;
				_privatePaletteScaleSetupView = privatePaletteScaleSetupView;
			}

			/// <summary>
			/// Fixed size of 239 entries, whatever the underlying palette data holds.
			/// </summary>
			public override uint ReadPaletteSizeField()
			{
				return 239u;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public override bool ReadUltraContrastModeField()
			{
				bool ultraContrastMode = base.ReadUltraContrastModeField();
				if (_privatePaletteScaleSetupView && ultraContrastMode)
				{
					return ultraContrastMode;
				}
				return ultraContrastMode;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public override bool ReadUltraContrastModeSupported()
			{
				return true;
			}

			public override float ReadMinPaletteSpanCForAutoScaleMode()
			{
				if (base.ReadUltraContrastModeField())
				{
					return base.ReadMinPaletteSpanCForAutoScaleMode();
				}
				return base.ReadMinPaletteSpanCForAutoScaleMode();
			}

			/// <summary>
			/// Returns the proxy itself, so callers read palette fields through these overrides.
			/// </summary>
			public override IIRPaletteData GetIRPaletteData()
			{
				return this;
			}

			[HandleProcessCorruptedStateExceptions]
			protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool gcHeapObjects)
			{
				try
				{
				}
				finally
				{
					base.Dispose(gcHeapObjects);
				}
			}
		}
	}
}
