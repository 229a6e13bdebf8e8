/*
 * Adapts a movie file's camera and image metadata to the movie-object base class for one camera
 * family. Most overrides forward to the camera info (model, serial, visible sensor size), to the
 * image info (emissivity, background, units, lens, PIP flags, alpha level), or to the flex camera
 * and the video, frame-map and sensor segments held by the base. Setters for radiometric values
 * write the image info and the flex camera in turn and then call the UpdateTDataSegments hook.
 * Most methods end with GC.KeepAlive(this) so the instance stays reachable, and cannot be
 * finalized, until its wrapped calls have returned. The nested proxy reports a fixed palette size
 * and per-palette minimum auto-scale spans keyed by the owner's calibration range.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.ExceptionServices;

using Selmetra.Thermography.LibSupport1;
using Selmetra.Thermography.IS2;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using SmartHandles;

namespace Selmetra.Thermography.IRImage
{
	internal partial class IRMovieObjectRomulus : IRMovieObjectBase
	{
		/// <summary>
		/// Camera metadata. The model-name and serial getters check it for null, but the
		/// visible-sensor size getter reads it directly and needs it set.
		/// </summary>
		protected IIRCameraInfo3 _cameraInfoRomulus;
		/// <summary>
		/// Image metadata. Several members fall back when it is null, but most getters and setters
		/// call it directly and need it set.
		/// </summary>
		protected IIRImageInfoV1 _imageInfoRomulus;
		/// <summary>
		/// Palette-scale holder owned by this object. It is disposed only on the explicit
		/// Dispose(true) path.
		/// </summary>
		protected readonly RomulusMoviePaletteScaleProxyHolder _internalPaletteScaleSetupView;

		//****************************
		public override IR_CAMERA_FAMILY GetIRCameraFamily()
		//****************************
		{
			return IR_CAMERA_FAMILY.CAMERA_FAMILY_ROMULUS;
		}

		//****************************
		public override CompassData CompassInfo
		//****************************
		{
			get
			{
				// The loader is taken from the base handle and passed to the sensor-data lookup;
				// the as-cast yields null when the returned object is not compass data.
				IS2Loader loader = _loader.Get();
				try
				{
					return IIRDataServices.GetIRTSensorData_Movie(false, loader) as CompassData;
				}
				finally
				{
					GC.KeepAlive(this);
				}
			}
		}

		//****************************
		public override bool IsTemperatureAlarmsSupported()
		//****************************
		{
			// Alarms need both image metadata and an embedded control movie; either one alone
			// reports false.
			return _imageInfoRomulus != null && ContainsEmbeddedControlMovie();
		}

		//****************************
		public override bool IsBlendingLevelAdjustmentSupported()
		//****************************
		{
			// Adds the image-info requirement to the base rule. The blending getter and setter
			// below rely on this check.
			return base.IsBlendingLevelAdjustmentSupported()
				&& _imageInfoRomulus != null;
		}

		//****************************
		public override int GetImageTypeCompatibleBlendingLevelValueForFullIR()
		//****************************
		{
			// With this scale, 255 is the value reported for a fully infrared blend and the
			// fallback of the blending getter.
			return 255;
		}

		//****************************
		public override int GetImageTypeCompatibleBlendingLevelValueForFullVL()
		//****************************
		{
			// The opposite end of the blending scale: 0 means a fully visible-light blend.
			return 0;
		}

		//****************************
		protected override int GetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific()
		//****************************
		{
			// When blending is unsupported or image info is missing, the full-IR value 255 is
			// returned instead of the stored alpha level.
			if (IsBlendingLevelAdjustmentSupported())
			{
				if (_imageInfoRomulus != null)
				{
					try
					{
						return _imageInfoRomulus.GetAlphaLevel();
					}
					finally
					{
						GC.KeepAlive(this);
					}
				}
			}

			return GetImageTypeCompatibleBlendingLevelValueForFullIR();
		}

		//****************************
		protected override void SetImageTypeCompatibleBlendingLevelValue_ImageTypeSpecific(byte blendingLevelValue)
		//****************************
		{
			// When blending is unsupported the requested value is dropped silently; no error is
			// raised.
			if (IsBlendingLevelAdjustmentSupported())
			{
				if (_imageInfoRomulus != null)
				{
					_imageInfoRomulus.SetAlphaLevel(blendingLevelValue);
				}
			}
			GC.KeepAlive(this);
		}

		//****************************
		protected override Size GetStandardTargetImageSize()
		//****************************
		{
			// Fixed target of width 480 and height 640, independent of the file's content.
			Size size = new Size(480, 640);

			try
			{
				return size;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//****************************
		protected override Size GetStandardPIPImageSize()
		//****************************
		{
			// Starts from the 480 by 640 target. Only with an embedded control movie does the
			// video segment compute a PIP area for that target, which then replaces it.
			Size size = GetStandardTargetImageSize();
			
			if (ContainsEmbeddedControlMovie())
			{
				Size targetImageSize = new Size(480, 640);
				size = _videoSegment.op_MemberSelection().GetPIPAreaSize(targetImageSize);
			}

			Size size2 = new Size(size.Width, size.Height);

			try
			{
				return size2;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//****************************
		public override byte[] GetMovieBlob(ref Size nativeMovieDimensions)
		//****************************
		{
			// Preset to -1 by -1 so a caller can tell that no video segment was present; in that
			// case the blob result is null.
			nativeMovieDimensions = new Size(-1, -1);

			byte[] result = null;
			// The video segment fills in the native dimensions through the ref argument when it
			// returns the blob.
			if (_videoSegment.Get() != null)
			{
				result = _videoSegment.op_MemberSelection().GetMovieBlob(ref nativeMovieDimensions);
			}

			GC.KeepAlive(this);
			return result;
		}

		//****************************
		public override FILE_TYPE GetFileType()
		//****************************
		{
			return FILE_TYPE.FILETYPE_MOVIE;
		}

		//***************************
		public override bool GetOverlays(int frameIndex, OverlayFrameChoice frameChoice, Rectangle displayRect, ref IImageFrame[] frameArray, TemperatureUnit units)
		//***************************
		{
			// Movies of this family provide no overlay frames: the array is left as passed and
			// false is returned.
			return false;
		}

		//***************************
		public override IImageFrame[] GetOverlays(int frameIndex, OverlayFrameChoice frameChoice, Rectangle displayRect, TemperatureUnit units)
		//***************************
		{
			// Same as the overload above: no overlays, so null.
			return null;
		}

		//**********************************
		public override FrameMapEntry[] GetFrameMap()
		//**********************************
		{
			FrameMapEntry[] result = null;
			if (_videoSegment.Get() != null)
			{
				// A flag value below 3 is handed to the frame-map segment as
				// hasIndexedFrameMapFlags; for example 2 gives true and 3 gives false.
				bool hasIndexedFrameMapFlags = _videoSegment.op_MemberSelection().ReadEncodedVideoFrameMapFlags() < 3U;

				// The result stays null if either the video segment or the frame-map segment is
				// absent.
				if (_frameMapSegment.Get() != null)
				{
					result = _frameMapSegment.op_MemberSelection().GetFrameMap(hasIndexedFrameMapFlags);
				}
			}
			GC.KeepAlive(this);
			return result;
		}

		//****************************
		protected override Size GetTIDeviceIRModelSensorSize_ImageTypeSpecific()
		//****************************
		{
			try
			{
				return _irSensor.op_MemberSelection().GetSize();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//****************************
		protected override Size GetTIDeviceVLSensorSize_ImageTypeSpecific()
		//****************************
		{
			Size size;

			ushort height = _cameraInfoRomulus.GetVLSensorHeight();
			size = new Size(_cameraInfoRomulus.GetVLSensorWidth(), height);

			try
			{
				return size;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//*****************************
		protected override void CheckRadiometryCoefficients_ImageTypeSpecific()
		//*****************************
		{
			IIRImageInfoV1 imageInfo = _imageInfoRomulus;

			if (imageInfo == null)
			{
				// Radiometry cannot be checked without image metadata, so this throws rather than
				// returning.
				throw new ApplicationException(string.Empty);
			}

			TemperatureUnit units = imageInfo.GetDisplayTemperatureUnits();

			switch (units)
			{
				case TemperatureUnit.Celsius:
				case TemperatureUnit.Fahrenheit:
				case TemperatureUnit.Kelvin:
					{
						break;
					}
				default:
					{
						// Any stored unit outside Celsius, Fahrenheit and Kelvin is rewritten in
						// place to Fahrenheit, so later unit reads get a valid value.
						imageInfo.SetDisplayTemperatureUnits(TemperatureUnit.Fahrenheit);
						break;
					}
			}

			GC.KeepAlive(this);
		}

		//****************************
		protected override string GetTIDeviceModelName_ImageTypeSpecific()
		//****************************
		{
			// Without camera metadata the model name is null, not a default.
			if (_cameraInfoRomulus == null)
			{
				return null;
			}

			// A non-empty stored model name takes precedence over the numeric model ID.
			string storedTIDeviceModel = _cameraInfoRomulus.GetModelName();
			if (!string.IsNullOrEmpty(storedTIDeviceModel))
			{
				GC.KeepAlive(this);
				return storedTIDeviceModel;
			}

			// Maps the numeric ID to a display name. Standard and multiband variants share a name,
			// and any ID not listed gets the generic series name.
			IR_CAMERA_MODEL_ID modelID = (IR_CAMERA_MODEL_ID)_cameraInfoRomulus.GetTIDeviceModelID();

			switch (modelID)
			{
				case IR_CAMERA_MODEL_ID.TI32:
				case IR_CAMERA_MODEL_ID.TI32_MULTIBAND_PX:
					{
						return @"Ti32";
					}
				case IR_CAMERA_MODEL_ID.TIR32:
				case IR_CAMERA_MODEL_ID.TIR32_MULTIBAND_PX:
					{
						return @"TiR32";
					}
				default:
					{
						GC.KeepAlive(this);
						return @"Ti32 Series";
					}
			}
		}

		//*****************************
		protected override string GetTIDeviceSerialNumber_ImageTypeSpecific()
		//*****************************
		{
			IIRCameraInfo3 info = _cameraInfoRomulus;
			// Null when camera metadata is absent, otherwise the serial string stored with the
			// camera info.
			string result = info == null ? null : info.GetTIDeviceSerialNumberString();
			GC.KeepAlive(this);
			return result;
		}

		//*****************************
		protected override long GetCaptureDateTimeInWindowsFormat_ImageTypeSpecific()
		//*****************************
		{
			try
			{
				return _imageInfoRomulus.GetImageTimestampInWindowsFormat();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//*****************************
		protected override TemperatureUnit GetDefaultTempUnits_ImageTypeSpecific()
		//*****************************
		{
			try
			{
				return _imageInfoRomulus.GetDisplayTemperatureUnits();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//***************************
		protected override void SetDefaultTempUnits_ImageTypeSpecific(TemperatureUnit desiredTempUnits)
		//***************************
		{
			_imageInfoRomulus.SetDisplayTemperatureUnits(desiredTempUnits);
			GC.KeepAlive(this);
		}

		//****************************
		protected virtual bool UpdateTDataSegments()
		//****************************
		{
			// Hook called after emissivity, transmission and background writes. It does nothing
			// here and returns false; the callers in this class ignore the result.
			return false;
		}

		//****************************
		protected override Single GetEmissivity_ImageTypeSpecific()
		//****************************
		{
			try
			{
				return _imageInfoRomulus.GetEmissivity();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//***************************
		protected override Single SetEmissivity_ImageTypeSpecific(Single emissivity)
		//***************************
		{
			// The value goes to both the image info and the flex camera before the hook runs. The
			// value returned is read back from the image info, not the argument.
			_imageInfoRomulus.SetEmissivity(emissivity);

			_iiFlexCam.op_MemberSelection().SetEmissivity(emissivity);

			UpdateTDataSegments();

			try
			{
				return _imageInfoRomulus.GetEmissivity();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//****************************
		protected override Single GetTransmissionCorrectionCoefficient_ImageTypeSpecific()
		//****************************
		{
			try
			{
				// The transmission coefficient is kept in the flex camera's emissivity slot; the
				// image info is not consulted.
				return _iiFlexCam.op_MemberSelection().GetEmissivity();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//***************************
		protected override Single SetTransmissionCorrectionCoefficient_ImageTypeSpecific(Single emissivity)
		//***************************
		{
			// Writes only to the flex camera, then runs the update hook and returns the value the
			// flex camera reports.
			_iiFlexCam.op_MemberSelection().SetEmissivity(emissivity);

			UpdateTDataSegments();

			try
			{
				return _iiFlexCam.op_MemberSelection().GetEmissivity();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//****************************
		protected override Single GetBackgroundTempC_ImageTypeSpecific()
		//****************************
		{
			try
			{
				return _imageInfoRomulus.GetBgTempC();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//*****************************
		protected override Single SetBackgroundTempC_ImageTypeSpecific(Single bgTempC)
		//****************************
		{
			// Same order as the emissivity setter: image info, then flex camera, then the hook,
			// returning the image info's value.
			_imageInfoRomulus.SetBgTempC(bgTempC);

			_iiFlexCam.op_MemberSelection().SetBgTempC(bgTempC);

			UpdateTDataSegments();

			try
			{
				return _imageInfoRomulus.GetBgTempC();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//*****************************
		protected override IRLENS_TYPE GetIRLensType_ImageTypeSpecific()
		//*****************************
		{
			try
			{
				return _imageInfoRomulus.GetIRLensType();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//*****************************
		protected override string GetIRLensDescription_ImageTypeSpecific()
		//*****************************
		{
			IIRImageInfoV1 info = _imageInfoRomulus;
			if (info == null)
			{
				// Missing image info gives an empty description instead of null or an exception.
				return string.Empty;
			}
			try
			{
				return info.GetIRLensDescription();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//*****************************
		protected override string GetIRLensSerialNumber_ImageTypeSpecific()
		//*****************************
		{
			IIRImageInfoV1 info = _imageInfoRomulus;
			if (info == null)
			{
				// Missing image info gives an empty serial number.
				return string.Empty;
			}
			try
			{
				return info.GetIRLensSerialNumber();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//*****************************
		protected override IRLENS_TYPE GetAddOnIRLensType_ImageTypeSpecific()
		//*****************************
		{
			// No add-on lens data exists for this family, so the type is always unknown and both
			// add-on strings below are empty.
			return IRLENS_TYPE.UNKNOWN;
		}

		//*****************************
		protected override string GetAddOnIRLensDescription_ImageTypeSpecific()
		//*****************************
		{
			return string.Empty;
		}

		//*****************************
		protected override string GetAddOnIRLensSerialNumber_ImageTypeSpecific()
		//*****************************
		{
			return string.Empty;
		}

		//*****************************
		protected override bool IsPIPModeSupported_CameraSpecific()
		//*****************************
		{
			const bool result = true;
			try
			{
				// PIP counts as supported only when the video segment and the image info both
				// report it.
				if (_videoSegment.op_MemberSelection().IsPIPModeSupported() && _imageInfoRomulus.IsPIPModeSupported())
					return result;
				return false;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//*****************************
		protected override bool IsPIPModeRequired_CameraSpecific()
		//*****************************
		{
			try
			{
				// PIP is required only when both the video segment and the image info demand it.
				if (_videoSegment.op_MemberSelection().IsPIPModeRequired() && _imageInfoRomulus.IsPIPModeRequired())
					return true;
				return false;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//*****************************
		protected override bool IsFSModeRequired_CameraSpecific()
		//*****************************
		{
			// Without PIP support, full-screen is the only mode, so it is required.
			if (!IsPIPModeSupported_CameraSpecific())
				return true;

			try
			{
				// With PIP supported, full-screen is required when the stored PIP mode flag is
				// off.
				return _imageInfoRomulus.GetPIPModeFlag() == false;
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//*****************************
		protected override bool GetPIPMode_ImageTypeSpecific()
		//*****************************
		{
			try
			{
				return _imageInfoRomulus.GetPIPMode();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//*****************************
		protected override void SetPIPMode_ImageTypeSpecific(bool pipMode)
		//*****************************
		{
			_imageInfoRomulus.SetPIPMode(pipMode);

			GC.KeepAlive(this);
		}

		//*****************************
		protected override IIRPaletteData GetPaletteData_ImageTypeSpecific()
		//*****************************
		{
			// Null when no palette container exists for the palette segment type.
			IPaletteDataContainer paletteData = GetPaletteData2(SegmentType.PaletteData, null);
			IIRPaletteData result = paletteData == null ? null : paletteData.GetPaletteData();
			GC.KeepAlive(this);
			return result;
		}

		//*****************************
		protected override ITempAlarmData GetTempAlarmData_ImageTypeSpecific()
		//*****************************
		{
			// Alarm data is looked up only for movies with an embedded control movie and blending
			// support; otherwise the result is null.
			if (ContainsEmbeddedControlMovie() && IsBlendingLevelAdjustmentSupported())
			{
				IPaletteDataContainer paletteData = GetPaletteData2(SegmentType.PaletteData, null);
				ITempAlarmData tempAlarmData = paletteData == null ? null : paletteData.GetTempAlarmData();

				if (tempAlarmData == null)
				{
					// Under those conditions alarm data is expected, so its absence throws instead
					// of returning null.
					throw new ApplicationException("tempAlarmData");
				}

				GC.KeepAlive(this);
				return tempAlarmData;
			}
			return null;
		}

		//****************************
		protected override int EnsureColorAlarmsSegmentPresence()
		//****************************
		{
			// Status results: 0 when alarm settings exist or were just created, 8 when creating
			// the proxy ran out of memory, 13 when the palette has no alarm data.
			if (_colorAlarmSettings.get() != null)
			{
				GC.KeepAlive(this);
				return 0;
			}

			IPaletteDataContainer paletteData = GetPaletteData2(SegmentType.PaletteData, null);
			ITempAlarmData tad = paletteData == null ? null : paletteData.GetTempAlarmData();

			if (tad != null)
			{
				try
				{
					// The holder is reset on failure so it does not keep a partly built proxy; the
					// status is then taken from whether the holder is empty.
					_colorAlarmSettings.reset(new TempAlarmScaleProxy(tad));
				}
				catch (OutOfMemoryException)
				{
					_colorAlarmSettings.reset(null);
				}

				int hresult;
				if (_colorAlarmSettings.get() != null)
				{
					hresult = 0;
				}
				else
				{
					hresult = 8;
				}

				GC.KeepAlive(this);
				return hresult;
			}
			GC.KeepAlive(this);
			return 13;
		}

		//*****************************
		public virtual Rectangle GetCenterBoxRectangle()
		//*****************************
		{
			try
			{
				// Passes the request straight to the image info, which must be set.
				return _imageInfoRomulus.GetCenterBoxRectangle();
			}
			finally
			{
				GC.KeepAlive(this);
			}
		}

		//*****************************
		public virtual void SetCenterBoxAverageTemperature(float value)
		//*****************************
		{
			// Stores the value in the image info; nothing else in this class is updated.
			_imageInfoRomulus.SetCenterBoxAverageTemperature(value);
			GC.KeepAlive(this);
		}

		#region Dispose
		//***************************
		public void NoOp() { }
		//***************************

		//****************************
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool A_0)
		//***************************
		{
			// On explicit disposal the base is disposed first, and the palette-scale holder is
			// disposed in the finally block, so it is released even if the base throws.
			if (A_0)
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
			else
			{
				// The finalizer path disposes only the base and leaves the managed holder alone.
				base.Dispose(false);
			}
		}
		#endregion

		//*****************************
		internal class IRPaletteScaleProxyRomulusInternal : IRPaletteScaleProxy
		//*****************************
		{
			/// <summary>
			/// Owner used to get the calibration range classifier when choosing a minimum span.
			/// </summary>
			public IRMovieObjectBase _ownerImage;
			/// <summary>
			/// Stored at construction; no member of this class reads it.
			/// </summary>
			public bool _privatePaletteScaleSetupView;

			//****************************
			public IRPaletteScaleProxyRomulusInternal(IRMovieObjectBase ownerImage,
				IIRPaletteData irPaletteData, bool privatePaletteScaleSetupView)
				: base(irPaletteData)
			//***********************
			{
				_ownerImage = ownerImage;
				_privatePaletteScaleSetupView = privatePaletteScaleSetupView;
			}

			//*******************************
			public override uint ReadPaletteSizeField()
			//*******************************
			{
				// Reports a fixed palette size of 239 whatever the wrapped palette data holds.
				return 239U;
			}

			//******************************
			public override bool ReadUltraContrastModeField()
			//******************************
			{
				// Passes the wrapped ultra-contrast setting through unchanged.
				var result = base.ReadUltraContrastModeField();

				return (result);
			}

			//******************************
			public override bool ReadUltraContrastModeSupported()
			//******************************
			{
				return true;
			}

			//******************************
			public override float ReadMinPaletteSpanCForAutoScaleMode()
			//******************************
			{
				// In ultra-contrast mode the wrapped minimum span is used and the table below is
				// skipped.
				if (base.ReadUltraContrastModeField())
				{
					return base.ReadMinPaletteSpanCForAutoScaleMode();
				}

				IR_PALETTE palette = (IR_PALETTE)base.ReadPaletteSchemeField();
				// The -1 argument is passed to the owner as is. Its classifier chooses the row of
				// the table below.
				CAL_RANGE_CLASSIFIER calRangeClassifier = _ownerImage.GetCalRangeClassifier(-1);
				switch (calRangeClassifier)
				{
					// Spans double from row to row: PART and ALL use 6 (7 for rainbow matte, 10
					// for HC), RANGE uses 12, 14 and 20, and UNIT uses 24, 28 and 40. For example,
					// HC with a RANGE classifier returns 20.
					case CAL_RANGE_CLASSIFIER.PART:
					case CAL_RANGE_CLASSIFIER.ALL:
						{
							switch (palette)
							{
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_IRON:
									GC.KeepAlive(this);
									return 6F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_RAINBOW:
									GC.KeepAlive(this);
									return 6F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_RAINBOW_MATTE:
									GC.KeepAlive(this);
									return 7F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_HC:
									GC.KeepAlive(this);
									return 10F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_GRAYSCALE:
									GC.KeepAlive(this);
									return 6F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_COLOR2:
									GC.KeepAlive(this);
									return 6F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_IRON2:
									GC.KeepAlive(this);
									return 6F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_ARCTIC:
									GC.KeepAlive(this);
									return 6F;
							}
							break;
						}
					case CAL_RANGE_CLASSIFIER.RANGE:
						{
							switch (palette)
							{
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_IRON:
									return 12F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_RAINBOW:
									return 12F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_RAINBOW_MATTE:
									return 14F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_HC:
									return 20F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_GRAYSCALE:
									return 12F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_COLOR2:
									return 12F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_IRON2:
									return 12F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_ARCTIC:
									return 12F;
							}
							break;
						}
					case CAL_RANGE_CLASSIFIER.UNIT:
						{
							switch (palette)
							{
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_IRON:
									return 24F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_RAINBOW:
									return 24F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_RAINBOW_MATTE:
									return 28F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_HC:
									return 40F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_GRAYSCALE:
									return 24F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_COLOR2:
									return 24F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_IRON2:
									return 24F;
								case IR_PALETTE.IR_PLAT_COLOR_PALETTE_ARCTIC:
									return 24F;
							}
							break;
						}
				}
				// Reached for any palette or classifier not listed above; the wrapped minimum span
				// is returned.
				return base.ReadMinPaletteSpanCForAutoScaleMode();
			}


			//*******************************
			public override IIRPaletteData GetIRPaletteData()
			//*******************************
			{
				// The proxy itself acts as the palette data, so callers read the overridden fields
				// above.
				return this;
			}
		}
	}
}
