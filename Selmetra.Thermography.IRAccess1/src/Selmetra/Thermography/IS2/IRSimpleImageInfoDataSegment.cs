/*
 * Holds one image-info segment of an IS2 image file: sensor size, emissivity and background
 * temperature, display flags, parallax, lens type, zoom and an optional coefficient array. These
 * values are exposed through the IIRSimpleImageInfo interface that GetDataInterface hands out.
 * Setters validate or clamp what they can and return 0 or a numeric error code. Width and height
 * queries prefer the area-subset source set with SetAreaSubsetDefinition over the stored sensor
 * size, so the centre-box geometry follows that source once it is set. Many features of richer
 * segment kinds are answered with fixed values, and copying properties to or from another
 * image-info object is delegated to IIRImageInfoV1Helpers.
 */
using SmartHandles;
using System;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Windows.Forms;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;
namespace Selmetra.Thermography.IS2
{
	internal partial class IRSimpleImageInfoDataSegment : DataSegment, IIRSimpleImageInfo
	{
		protected ushort m_irSensorWidth;

		protected ushort m_irSensorHeight;

		protected bool m_showCenterpoint;

		protected bool m_showCenterbox;

		protected bool m_showHotpoint;

		protected bool m_showColdpoint;

		protected float m_emissivity;

		protected float m_backgroundTemperature;

		protected long m_timeStamp;

		protected TemperatureUnit m_displayTemperatureUnits;

		/// <summary>
		/// Kept within 0..31: SetAlphaLevel clamps on write and GetAlphaLevel clamps again on read.
		/// </summary>
		protected byte m_alphaLevel;

		protected bool m_pipMode;

		protected short m_xParallax;

		protected short m_yParallax;

		protected int m_lensType;

		protected bool m_showRadiometricAnnotations;

		protected byte m_zoomFactor;

		protected float m_CPEmissivity;

		protected float m_CPBgTemp;

		protected float m_CBEmissivity;

		protected float m_CBBgTemp;

		protected float m_HotEmissivity;

		protected float m_HotBgTemp;

		protected float m_ColdEmissivity;

		protected float m_ColdBgTemp;

		protected uint m_centerPointIndex;

		/// <summary>
		/// Number of floats in m_coefficients; it counts toward the segment size only when the
		/// array is present.
		/// </summary>
		protected ushort m_coeffCount;

		/// <summary>
		/// Handle owning the coefficient array; it is released in Dispose after the base class has
		/// been disposed.
		/// </summary>
		protected readonly FloatArrayHandle m_coefficients;

		/// <summary>
		/// Optional area-subset source; when non-null it overrides the stored sensor width and
		/// height in every dimension query.
		/// </summary>
		protected ICameraAvailableIRData m_availableIRData;

		/// <summary>
		/// Returns 0 for an uninitialized segment, otherwise the version-0 base size plus the
		/// coefficient part.
		/// </summary>
		public override int GetSegmentSize(int fileOffset)
		{
			if (!IsInitialized())
			{
				return 0;
			}
			int size = GetMinSegmentSize(0);
			// Without coefficients 4 bytes are added, giving 86 in all. With coefficients a 2-byte
			// field is added plus 4 bytes per coefficient, so three coefficients give 82 + 2 + 12
			// = 96 bytes.
			if (m_coefficients.GetFloatArray() == null)
			{
				size = size + 4;
			}
			else
			{
				size = size + 2;
			}
			if (m_coefficients.GetFloatArray() != null)
			{
				size = m_coeffCount * 4 + size;
			}
			return size;
		}

		public override SegmentType GetSegmentType()
		{
			return SegmentType.IRSimpleImageInfo;
		}

		/// <summary>
		/// Only three raw sensor sizes count as initialized: 120x120, 160x120 and 320x240. Any
		/// other pair, including the zero defaults, yields false. The stored fields are checked
		/// here, not the effective size from the area-subset source.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsInitialized()
		{
			bool result;
			int height = m_irSensorHeight;
			int width = m_irSensorWidth;
			if (width == 120 || width == 160)
			{
				result = (height == 120);
			}
			else
			{
				result = (width == 320 && height == 240);
			}
			GC.KeepAlive(this);
			return result;
		}

		public override IIRRelatedData GetDataInterface()
		{
			return this;
		}

		public virtual float GetEmissivity()
		{
			return m_emissivity;
		}

		/// <summary>
		/// Stores the value, then lets TempHelpers.NormalizeEmissivity adjust it in place; always
		/// reports 0.
		/// </summary>
		public virtual int SetEmissivity(float em)
		{
			m_emissivity = em;
			TempHelpers.NormalizeEmissivity(ref m_emissivity);
			GC.KeepAlive(this);
			return 0;
		}

		public virtual float GetBgTempC()
		{
			return m_backgroundTemperature;
		}

		/// <summary>
		/// A temperature that TempHelpers.IsValidTempC does not accept is rejected with 87, and the
		/// stored value stays untouched.
		/// </summary>
		public virtual int SetBgTempC(float bgTempC)
		{
			if (!TempHelpers.IsValidTempC(bgTempC))
			{
				GC.KeepAlive(this);
				return 87;
			}
			m_backgroundTemperature = bgTempC;
			return 0;
		}

		public virtual ushort GetIRDataWidth()
		{
			return GetIRSensorWidth();
		}

		public virtual ushort GetIRDataHeight()
		{
			return GetIRSensorHeight();
		}

		/// <summary>
		/// Returns the effective width from the area-subset source when one is set, otherwise the
		/// raw sensor width; GetIRDataWidth and the centre-box methods build on this.
		/// </summary>
		public virtual ushort GetIRSensorWidth()
		{
			ICameraAvailableIRData availableIRData = m_availableIRData;
			if (null != availableIRData)
			{
				ushort result = availableIRData.GetEffectiveWidth();
				GC.KeepAlive(this);
				return result;
			}
			GC.KeepAlive(this);
			return m_irSensorWidth;
		}

		public virtual ushort GetIRSensorHeight()
		{
			ICameraAvailableIRData availableIRData = m_availableIRData;
			if (null != availableIRData)
			{
				ushort result = availableIRData.GetEffectiveHeight();
				GC.KeepAlive(this);
				return result;
			}
			GC.KeepAlive(this);
			return m_irSensorHeight;
		}

		public virtual ushort GetVLDataWidth()
		{
			return 0;
		}

		public virtual ushort GetVLDataHeight()
		{
			return 0;
		}

		public virtual long GetEncodedImageTimestamp()
		{
			return m_timeStamp;
		}

		public virtual long GetImageTimestampInWindowsFormat()
		{
			long netTime = Module1.ImageStampToNETTime(m_timeStamp);
			GC.KeepAlive(this);
			return netTime;
		}

		/// <summary>
		/// Always reports Fahrenheit, whatever display unit has been set below.
		/// </summary>
		public virtual TemperatureUnit GetTemperatureUnits()
		{
			return TemperatureUnit.Fahrenheit;
		}

		public virtual TemperatureUnit GetDisplayTemperatureUnits()
		{
			return m_displayTemperatureUnits;
		}

		/// <summary>
		/// Only Celsius, Fahrenheit and Kelvin are stored; any other enum value returns 87 and
		/// keeps the current unit.
		/// </summary>
		public virtual int SetDisplayTemperatureUnits(TemperatureUnit tuc)
		{
			switch (tuc)
			{
			case TemperatureUnit.Celsius:
			case TemperatureUnit.Fahrenheit:
			case TemperatureUnit.Kelvin:
				m_displayTemperatureUnits = tuc;
				return 0;
			default:
				return 87;
			}
		}

		/// <summary>
		/// Clamps on read as well as on write, so a stored value above 31 is never handed out.
		/// </summary>
		public virtual byte GetAlphaLevel()
		{
			byte result = Math.Min(m_alphaLevel, (byte)31);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Values above 31 are cut to 31, and the stored value is returned so the caller sees the
		/// clamped result.
		/// </summary>
		public virtual byte SetAlphaLevel(byte alphaLevel)
		{
			m_alphaLevel = alphaLevel;
			if (alphaLevel > 31)
			{
				m_alphaLevel = 31;
			}
			return m_alphaLevel;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsPIPModeSupported()
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsPIPModeRequired()
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsFSModeRequired()
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsBlendingLevelAdjustmentSupported()
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsTempAlarmsSupported()
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetPIPMode()
		{
			return m_pipMode;
		}

		public virtual int SetPIPMode([MarshalAs(UnmanagedType.U1)] bool pipMode)
		{
			m_pipMode = pipMode;
			return 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetPIPModeFlag()
		{
			return GetPIPMode();
		}

		/// <summary>
		/// The pipMode argument is ignored here and in the other parallax accessors: one offset per
		/// axis serves both modes.
		/// </summary>
		public virtual short GetXParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode)
		{
			return m_xParallax;
		}

		public virtual void SetXParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode, short xParallax)
		{
			m_xParallax = xParallax;
		}

		public virtual short GetYParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode)
		{
			return m_yParallax;
		}

		public virtual void SetYParallaxOffset([MarshalAs(UnmanagedType.U1)] bool pipMode, short yParallax)
		{
			m_yParallax = yParallax;
		}

		public virtual IRLENS_TYPE GetIRLensType()
		{
			return (IRLENS_TYPE)m_lensType;
		}

		public virtual ADDON_IRLENS_TYPE GetAddOnIRLensType()
		{
			return ADDON_IRLENS_TYPE.ADDON_IRLENS_NONE;
		}

		public virtual string GetIRLensDescription()
		{
			return string.Empty;
		}

		public virtual string GetIRLensSerialNumber()
		{
			return string.Empty;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetShowRadiometricAnnotations()
		{
			return m_showRadiometricAnnotations;
		}

		public virtual void SetShowRadiometricAnnotations([MarshalAs(UnmanagedType.U1)] bool show)
		{
			m_showRadiometricAnnotations = show;
		}

		public virtual byte GetZoomFactor()
		{
			return m_zoomFactor;
		}

		public virtual int SetZoomFactor(byte zf)
		{
			m_zoomFactor = zf;
			return 0;
		}

		public virtual int GetLanguageCode()
		{
			return 0;
		}

		public virtual float GetTransmissionCorrectionCoefficient()
		{
			return float.NaN;
		}

		public virtual int SetTransmissionCorrectionCoefficient(float transmissionCoeff)
		{
			return 50;
		}

		/// <summary>
		/// Passes this segment as the source and imageInfo as the target; PopulatePropertiesFrom
		/// below passes them the other way round.
		/// </summary>
		public virtual int PopulatePropertiesTo(IS2Loader loader, IIRImageInfo imageInfo, ICameraAvailableIRData cameraAvailablePData, IGladiatorCenterbox centerboxData, [MarshalAs(UnmanagedType.U1)] bool initialPropertiesMigration)
		{
			return IIRImageInfoV1Helpers.PopulatePropertiesTo(loader, this, imageInfo, cameraAvailablePData, centerboxData, initialPropertiesMigration);
		}

		public virtual int PopulatePropertiesFrom(IS2Loader loader, IIRImageInfo imageInfo, ICameraAvailableIRData cameraAvailablePData, IGladiatorCenterbox centerboxData)
		{
			return IIRImageInfoV1Helpers.PopulatePropertiesFrom(loader, imageInfo, this, cameraAvailablePData, centerboxData);
		}

		public virtual byte GetCenterPointWidth()
		{
			return 1;
		}

		public virtual int SetCenterPointWidth(byte cpWidth)
		{
			return 50;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetShowCenterpoint()
		{
			return m_showCenterpoint;
		}

		public virtual void SetShowCenterpoint([MarshalAs(UnmanagedType.U1)] bool mode)
		{
			m_showCenterpoint = mode;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetShowCenterbox()
		{
			return m_showCenterbox;
		}

		public virtual void SetShowCenterbox([MarshalAs(UnmanagedType.U1)] bool mode)
		{
			m_showCenterbox = mode;
		}

		public virtual int GetHotpointPixelIndex()
		{
			return -1;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetShowHotpoint()
		{
			return m_showHotpoint;
		}

		public virtual void SetShowHotpoint([MarshalAs(UnmanagedType.U1)] bool mode)
		{
			m_showHotpoint = mode;
		}

		public virtual int GetColdpointPixelIndex()
		{
			return -1;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetShowColdpoint()
		{
			return m_showColdpoint;
		}

		public virtual void SetShowColdpoint([MarshalAs(UnmanagedType.U1)] bool mode)
		{
			m_showColdpoint = mode;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetCenterBoxTemperatureIsValid()
		{
			return true;
		}

		public virtual void SetCenterBoxTemperatureIsValid([MarshalAs(UnmanagedType.U1)] bool flag)
		{
		}

		public virtual float GetCenterBoxAverageTemperature()
		{
			return -273.15f;
		}

		public virtual void SetCenterBoxAverageTemperature(float value)
		{
		}

		public virtual uint GetUserDefinedMarkersCount()
		{
			return 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetUserDefinedMarkerInfo(uint markerIndex, ref string markerName, ref uint markerEnabledFlag, ref uint markerType, ref int markerPixelIndexUL, ref int markerPixelIndexLR, ref float markerEmissivity, ref float markerBackgroundTemp, ref float markerTransmission)
		{
			return false;
		}

		/// <summary>
		/// Minimum and maximum centre-box sizes are both half the effective data size, so the box
		/// size cannot vary; 160x120 data gives 80x60 for both.
		/// </summary>
		public virtual uint GetMinimumCenterBoxWidth()
		{
			return (uint)(checked(GetIRDataWidth()) >> 1);
		}

		public virtual uint GetMinimumCenterBoxHeight()
		{
			return (uint)(checked(GetIRDataHeight()) >> 1);
		}

		public virtual uint GetMaximumCenterBoxWidth()
		{
			return (uint)(checked(GetIRDataWidth()) >> 1);
		}

		public virtual uint GetMaximumCenterBoxHeight()
		{
			return (uint)(checked(GetIRDataHeight()) >> 1);
		}

		public virtual uint GetCenterBoxFlags()
		{
			return 0;
		}

		/// <summary>
		/// Builds a half-size box centred on the image, using the effective size. For example,
		/// 160x120 data gives x = 40, y = 30, width = 80, height = 60.
		/// </summary>
		public virtual Rectangle GetCenterBoxRectangle()
		{
			int x = 0;
			int y = 0;
			int height = 0;
			int width = 0;
			height = checked(GetIRDataHeight()) >> 1;
			width = checked(GetIRDataWidth()) >> 1;
			x = checked(GetIRDataWidth()) >> 2;
			y = checked(GetIRDataHeight()) >> 2;
			Rectangle result = new Rectangle(x, y, width, height);
			GC.KeepAlive(this);
			return result;
		}

		public virtual InterpolationScheme GetInterpolationScheme()
		{
			return InterpolationScheme.INTERP_LINEAR;
		}

		/// <summary>
		/// Installing a source here changes every later width, height and centre-box answer;
		/// passing null restores the raw sensor size.
		/// </summary>
		public virtual void SetAreaSubsetDefinition(ICameraAvailableIRData subsetSegment)
		{
			m_availableIRData = subsetSegment;
		}

		/// <summary>
		/// Only version 0 has a known size, 82 bytes; any other version yields 0.
		/// </summary>
		protected static int GetMinSegmentSize(ushort ver)
		{
			if (ver == 0)
			{
				return 82;
			}
			return 0;
		}

		/// <summary>
		/// On explicit disposal the base class is released first and the coefficient handle in a
		/// finally block, so the handle is freed even if the base throws. On finalization only the
		/// base runs.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					base.Dispose(true);
				}
				finally
				{
					((IDisposable)m_coefficients).Dispose();
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
