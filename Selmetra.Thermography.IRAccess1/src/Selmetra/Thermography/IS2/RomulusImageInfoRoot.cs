/*
 * Exposes the settings and overlay state of one thermal image by reading and writing a fixed
 * 332-byte native block that the base proxy supplies. Every access to the block first checks that
 * its embedded size is 332 and that its pointer is non-null, and falls back to a default or a
 * status code otherwise. Most overlay and display options live as single bits or small bit ranges
 * in one shared `flags` word, so each setter masks out only its own bits and keeps the rest.
 * Emissivity, background temperature and transmission are held in fields on the object rather than
 * in the block. The PIP, full-screen, blending and alarm capabilities all derive from whether the
 * block reports a nonzero control-image width and height.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using SmartHandles;

namespace Selmetra.Thermography.IS2;

internal abstract partial class RomulusImageInfoRoot : IS2DataProxy, IIRImageInfoV1
{
	/// <summary>
	/// Emissivity, background temperature and transmission factor are held only on this object and
	/// are never written into the native block.
	/// </summary>
	protected float _emissivity;

	protected float _bgTempC;

	protected float _transmissionFactor;

	/// <summary>
	/// Gives a typed view of the block only when its embedded size is exactly 332, and returns null
	/// otherwise so callers can test a single pointer.
	/// </summary>
	protected unsafe THERMAL_IMAGE_INFO_DATA_V2* GetDataPtr_V2()
	{
		if (GetIS2DataEmbeddedSize() != 332)
		{
			return null;
		}
		return (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
	}

	protected RomulusImageInfoRoot(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle imageInfoData)
		: base(dataHost, tiDeviceFamily, imageInfoData)
	{
		_emissivity = 0f;
		// -274 °C lies below absolute zero (-273.15 °C), so no measured background can equal this
		// starting value.
		_bgTempC = -274f;
		_transmissionFactor = 0f;
	}

	protected unsafe string ExtractIRLensString(int primaryIRLensStringOffset, int addOnIRLensStringOffset)
	{
		// A block of any other size would make the offset reads below land outside the expected
		// layout, so an empty string is returned before any pointer use.
		if (GetIS2DataEmbeddedSize() != 332 || GetIS2DataPtr() == null)
		{
			return string.Empty;
		}
		// Reads at most 32 characters from the primary offset, and a null result is turned into an
		// empty string so callers never see null.
		string sString = ExtractFixedLengthUnicodeString(GetIS2DataPtr(), primaryIRLensStringOffset, 32);
		if (sString == null)
		{
			sString = string.Empty;
		}
		// Keeps this object reachable until the raw pointer read above has finished, so it is not
		// collected during the read.
		GC.KeepAlive(this);
		return sString;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	protected bool HasAssociatedControlImage()
	{
		// A control image counts as present only when both dimensions are nonzero, and a missing
		// or wrong-sized block yields 0 for both.
		return GetVLDataWidth() != 0 && GetVLDataHeight() != 0;
	}

	protected uint GetNumCenterPointPixels()
	{
		return 1u;
	}

	protected unsafe uint GetFirstCenterPointPixelIndex()
	{
		THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = GetDataPtr_V2();
		// Falls back to pixel 0 when the block is unavailable.
		return (uint)((dataPtr_V == null) ? 0 : dataPtr_V->center_point_raw_pixel_index);
	}

	protected Point GetPointCoordinates(uint pixelIndex, int sensorWidth)
	{
		// Passing -1 as the width means the IR data width is used as the row length.
		uint rowWidth = ((-1 != sensorWidth) ? ((uint)sensorWidth) : GetIRDataWidth());
		Point result = new Point
		{
			Y = (int)(pixelIndex / rowWidth)
		};
		// Row-major split of a flat index: with a width of 120, index 250 gives Y = 2 and X = 250
		// - 240 = 10.
		result.X = (int)(pixelIndex - result.Y * rowWidth);
		GC.KeepAlive(this);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool IsInitialized()
	{
		return true;
	}

	public virtual float GetEmissivity()
	{
		return _emissivity;
	}

	public virtual int SetEmissivity(float em)
	{
		_emissivity = em;
		return 0;
	}

	public virtual float GetBgTempC()
	{
		return _bgTempC;
	}

	public virtual int SetBgTempC(float bgTempC)
	{
		_bgTempC = bgTempC;
		return 0;
	}

	public virtual unsafe TemperatureUnit GetDisplayTemperatureUnits()
	{
		uint flags;
		if (GetIS2DataEmbeddedSize() != 332 || ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null))
		{
			flags = 0u;
		}
		else
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			flags = (uint)dataPtr_V->flags;
		}
		// The units occupy bits 20 to 22 of `flags`, so an unavailable block reads as unit value
		// 0.
		return (TemperatureUnit)((flags >> 20) & 7);
	}

	public virtual unsafe int SetDisplayTemperatureUnits(TemperatureUnit dispTU)
	{
		if (GetIS2DataEmbeddedSize() != 332 || ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null))
		{
			// Status 5023 is returned without touching the block when it is missing or
			// wrong-sized.
			return 5023;
		}
		THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
		switch (dispTU)
		{
		case TemperatureUnit.Fahrenheit:
			// The mask clears only bits 20 to 22 (0x700000) before the new unit is shifted in, so
			// the other flag bits are kept.
			dataPtr_V->flags = ((int)dispTU << 20) | (dataPtr_V->flags & -7340033);
			return 0;
		case TemperatureUnit.Celsius:
			dataPtr_V->flags = ((int)dispTU << 20) | (dataPtr_V->flags & -7340033);
			return 0;
		case TemperatureUnit.Kelvin:
			dataPtr_V->flags = ((int)dispTU << 20) | (dataPtr_V->flags & -7340033);
			return 0;
		// Any unit other than these three is rejected with status 87 and nothing is written.
		default:
			GC.KeepAlive(this);
			return 87;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool GetShowRadiometricAnnotations()
	{
		THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V;
		if (GetIS2DataEmbeddedSize() != 332 || ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null))
		{
			return false;
		}
		dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
		// Bit 19 of `flags` holds this setting.
		return (byte)((uint)((dataPtr_V->flags >> 19) & 1) & 0xFFu) != 0;
	}

	public virtual unsafe void SetShowRadiometricAnnotations([MarshalAs(UnmanagedType.U1)] bool showRA)
	{
		if (GetIS2DataEmbeddedSize() == 332 && ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() != null))
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			uint flags = (uint)dataPtr_V->flags;
			// Clears bit 19 only and then ORs in the new value, so the other flags are kept.
			dataPtr_V->flags = (((showRA == true) ? 1 : 0) << 19) | ((int)flags & -524289);
		}
	}

	public virtual unsafe byte GetZoomFactor()
	{
		int result;
		if (GetIS2DataEmbeddedSize() != 332 || ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null))
		{
			result = 0;
		}
		else
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			result = dataPtr_V->zoom_factor;
		}
		return (byte)(uint)result;
	}

	public virtual unsafe int SetZoomFactor(byte zoomFactor)
	{
		if (GetIS2DataEmbeddedSize() != 332 || ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null))
		{
			return 5023;
		}
		THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
		dataPtr_V->zoom_factor = zoomFactor;
		return 0;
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
	public virtual unsafe bool GetShowCenterpoint()
	{
		THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V;
		if (GetIS2DataEmbeddedSize() != 332 || ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null))
		{
			return false;
		}
		dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
		// Bit 17 of `flags` holds the center-point setting, and its setter below masks out only
		// that bit.
		return (byte)((uint)((dataPtr_V->flags >> 17) & 1) & 0xFFu) != 0;
	}

	public virtual unsafe void SetShowCenterpoint([MarshalAs(UnmanagedType.U1)] bool showCP)
	{
		if (GetIS2DataEmbeddedSize() == 332 && ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() != null))
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			uint flags = (uint)dataPtr_V->flags;
			dataPtr_V->flags = (((showCP == true) ? 1 : 0) << 17) | ((int)flags & -131073);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool GetShowCenterbox()
	{
		if (GetIS2DataEmbeddedSize() != 332 || ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null))
		{
			return false;
		}
		THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
		uint flags = (uint)dataPtr_V->flags;
		// If bit 18 is clear but bit 0 of the center-box flags is set, that setting is moved into
		// bit 18 and bit 0 is cleared, so the move happens only once.
		if (0 == (flags & 0x40000))
		{
			// The base GetCenterBoxFlags returns 0, so this move runs only when an override
			// reports bit 0 as set.
			uint centerBoxFlags = GetCenterBoxFlags();
			if (0 != (centerBoxFlags & 1))
			{
				SetShowCenterbox(showCB: true);
				SetCenterBoxFlags(centerBoxFlags & 0xFFFFFFFEu);
				// The local copy is updated as well, because `flags` was read before
				// SetShowCenterbox changed the block.
				flags |= 0x40000u;
			}
		}
		return ((flags >> 18) & 1) != 0;
	}

	public virtual unsafe void SetShowCenterbox([MarshalAs(UnmanagedType.U1)] bool showCB)
	{
		if (GetIS2DataEmbeddedSize() == 332 && ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() != null))
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			uint flags = (uint)dataPtr_V->flags;
			dataPtr_V->flags = (((showCB == true) ? 1 : 0) << 18) | ((int)flags & -262145);
		}
	}

	public virtual int GetHotpointPixelIndex()
	{
		return -1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool GetShowHotpoint()
	{
		THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V;
		if (GetIS2DataEmbeddedSize() != 332 || ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null))
		{
			return false;
		}
		dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
		// Hotpoint uses bit 16 and coldpoint uses bit 15, and each setter masks out only its own
		// bit.
		return (byte)((uint)((dataPtr_V->flags >> 16) & 1) & 0xFFu) != 0;
	}

	public virtual unsafe void SetShowHotpoint([MarshalAs(UnmanagedType.U1)] bool showHot)
	{
		if (GetIS2DataEmbeddedSize() == 332 && ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() != null))
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			uint flags = (uint)dataPtr_V->flags;
			dataPtr_V->flags = (((showHot == true) ? 1 : 0) << 16) | ((int)flags & -65537);
		}
	}

	public virtual int GetColdpointPixelIndex()
	{
		return -1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool GetShowColdpoint()
	{
		THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V;
		if (GetIS2DataEmbeddedSize() != 332 || ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null))
		{
			return false;
		}
		dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
		return (byte)((uint)((dataPtr_V->flags >> 15) & 1) & 0xFFu) != 0;
	}

	public virtual unsafe void SetShowColdpoint([MarshalAs(UnmanagedType.U1)] bool showCold)
	{
		if (GetIS2DataEmbeddedSize() == 332 && ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() != null))
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			uint flags = (uint)dataPtr_V->flags;
			dataPtr_V->flags = (((showCold == true) ? 1 : 0) << 15) | ((int)flags & -32769);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool IsPIPModeSupported()
	{
		bool pipModeFlag = GetPIPModeFlag();
		// A control image 1200 pixels wide allows PIP regardless of the stored flag.
		byte vlWidthAllowsPIP = (byte)((1200 == GetVLDataWidth()) ? 1u : 0u);
		if (!HasAssociatedControlImage())
		{
			return false;
		}
		if (vlWidthAllowsPIP != 0)
		{
			return true;
		}
		// For any other width, support follows bit 14 of `flags`. For example, a width of 640 with
		// bit 14 clear reports no support.
		byte pipFlagSet = (byte)((pipModeFlag ? 1 : 0) & 0xFF);
		return (byte)((pipFlagSet != 0) ? 1 : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool IsPIPModeRequired()
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool IsFSModeRequired()
	{
		// Full-screen mode is required exactly when there is no control image.
		return (byte)((!HasAssociatedControlImage()) ? 1 : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool IsBlendingLevelAdjustmentSupported()
	{
		return HasAssociatedControlImage();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool IsTempAlarmsSupported()
	{
		return HasAssociatedControlImage();
	}

	public virtual ushort GetIRDataWidth()
	{
		return 120;
	}

	public virtual ushort GetIRDataHeight()
	{
		return 160;
	}

	public virtual unsafe ushort GetVLDataWidth()
	{
		uint result;
		if (GetIS2DataEmbeddedSize() != 332 || ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null))
		{
			result = 0u;
		}
		else
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			// The control-image width is read as an int at byte offset 8 and the height at offset
			// 12, and both are truncated to ushort.
			result = (uint)(*(int*)((byte*)dataPtr_V + 8));
		}
		return (ushort)result;
	}

	public virtual unsafe ushort GetVLDataHeight()
	{
		uint result;
		if (GetIS2DataEmbeddedSize() != 332 || ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null))
		{
			result = 0u;
		}
		else
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			result = (uint)(*(int*)((byte*)dataPtr_V + 12));
		}
		return (ushort)result;
	}

	public virtual unsafe long GetImageTimestampInWindowsFormat()
	{
		if (GetIS2DataEmbeddedSize() != 332)
		{
			return -1L;
		}
		if ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() != null)
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			long utcTimestamp = dataPtr_V->utc_timestamp;
			// A negative stored timestamp is treated as absent and yields -1, like a missing
			// block, and any other value is converted by IS2TimeUtils.
			if (utcTimestamp >= 0)
			{
				long windowsFileTime = IS2TimeUtils.ToWindowsFileTime(utcTimestamp);
				GC.KeepAlive(this);
				return windowsFileTime;
			}
		}
		return -1L;
	}

	public virtual IRLENS_TYPE GetIRLensType()
	{
		return IRLENS_TYPE.IRLENS_TYPE_T250;
	}

	public virtual ADDON_IRLENS_TYPE GetAddOnIRLensType()
	{
		return ADDON_IRLENS_TYPE.ADDON_IRLENS_NONE;
	}

	public virtual unsafe int GetLanguageCode()
	{
		if (GetIS2DataEmbeddedSize() == 332)
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			if ((nint)dataPtr_V != 0)
			{
				// The language code occupies bits 8 to 13 of `flags`.
				return (dataPtr_V->flags >> 8) & 0x3F;
			}
		}
		return 0;
	}

	public virtual float GetTransmissionCorrectionCoefficient()
	{
		return _transmissionFactor;
	}

	public virtual int SetTransmissionCorrectionCoefficient(float transmissionCoeff)
	{
		_transmissionFactor = transmissionCoeff;
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool GetPIPMode()
	{
		if (GetIS2DataEmbeddedSize() != 332)
		{
			return false;
		}
		// PIP reads as off whenever IsPIPModeSupported is false, even if bit 14 is set.
		if ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null || !IsPIPModeSupported())
		{
			return false;
		}
		THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
		return (byte)((uint)((dataPtr_V->flags >> 14) & 1) & 0xFFu) != 0;
	}

	public virtual unsafe int SetPIPMode([MarshalAs(UnmanagedType.U1)] bool pipMode)
	{
		bool pipOn = true;
		if (GetIS2DataEmbeddedSize() != 332 || ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null))
		{
			return 5023;
		}
		THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
		// Requesting the mode that is already reported returns success without a write.
		if (GetPIPMode() == pipMode)
		{
			return 0;
		}
		byte pipSupported = (byte)(IsPIPModeSupported() ? 1u : 0u);
		// Turning PIP off where it is unsupported counts as success, because it already reads as
		// off.
		if (pipSupported == 0 && pipMode == false)
		{
			return 0;
		}
		byte pipRequired = (byte)(IsPIPModeRequired() ? 1u : 0u);
		byte pipOffWhileRequired = (byte)((pipRequired != 0 && pipMode == false) ? 1 : 0);
		byte fsRequired = (byte)(IsFSModeRequired() ? 1u : 0u);
		// In the base class IsPIPModeRequired is false, so this branch rejects only a request to
		// turn PIP on when there is no control image.
		if (((fsRequired != 0 && pipMode == true) || pipOffWhileRequired != 0) ? true : false)
		{
			return 50;
		}
		// A control image that exists but is not 1200 wide, with bit 14 clear, still gets status
		// 50 when PIP is turned on.
		if (pipSupported == 0)
		{
			return 50;
		}
		uint flags = (uint)dataPtr_V->flags;
		byte pipBit = ((pipMode == pipOn) ? ((byte)1) : ((byte)0));
		// Only bit 14 is replaced, and the rest of `flags` is kept.
		dataPtr_V->flags = ((pipBit & 1) << 14) | ((int)flags & -16385);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool GetPIPModeFlag()
	{
		THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V;
		if (GetIS2DataEmbeddedSize() != 332 || ((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() == null))
		{
			return false;
		}
		dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
		return (byte)((uint)((dataPtr_V->flags >> 14) & 1) & 0xFFu) != 0;
	}

	public virtual unsafe byte GetAlphaLevel()
	{
		if (GetIS2DataEmbeddedSize() == 332 && (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() != null && IsBlendingLevelAdjustmentSupported())
		{
			// The alpha level is the low byte of `flags`, and 255 is returned when blending is
			// unsupported or the block is unavailable.
			return (byte)((THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr())->flags;
		}
		return byte.MaxValue;
	}

	public virtual unsafe byte SetAlphaLevel(byte alphaLevel)
	{
		if (GetIS2DataEmbeddedSize() == 332 && (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() != null && IsBlendingLevelAdjustmentSupported())
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			// Replaces only the low byte and echoes the stored value, while the failure paths
			// return 255.
			dataPtr_V->flags = (dataPtr_V->flags & -256) | alphaLevel;
			return alphaLevel;
		}
		return byte.MaxValue;
	}

	public virtual string GetIRLensDescription()
	{
		return null;
	}

	public virtual string GetIRLensSerialNumber()
	{
		return null;
	}

	public virtual int PopulatePropertiesTo(IS2Loader loader, IIRImageInfo imageInfo, ICameraAvailableIRData cameraAvailablePData, IGladiatorCenterbox centerboxData, [MarshalAs(UnmanagedType.U1)] bool initialPropertiesMigration)
	{
		return IIRImageInfoV1Helpers.PopulatePropertiesTo(loader, this, imageInfo, cameraAvailablePData, centerboxData, initialPropertiesMigration);
	}

	public virtual int PopulatePropertiesFrom(IS2Loader loader, IIRImageInfo imageInfo, ICameraAvailableIRData cameraAvailablePData, IGladiatorCenterbox centerboxData)
	{
		return IIRImageInfoV1Helpers.PopulatePropertiesFrom(loader, imageInfo, this, cameraAvailablePData, centerboxData);
	}

	public virtual uint GetMinimumCenterBoxWidth()
	{
		// With the base dimensions of 120 by 160, the minimum and maximum center-box sizes are
		// both 60 by 80, so the box size cannot vary.
		return (uint)GetIRDataWidth() >> 1;
	}

	public virtual uint GetMinimumCenterBoxHeight()
	{
		return (uint)GetIRDataHeight() >> 1;
	}

	public virtual uint GetMaximumCenterBoxWidth()
	{
		return (uint)GetIRDataWidth() >> 1;
	}

	public virtual uint GetMaximumCenterBoxHeight()
	{
		return (uint)GetIRDataHeight() >> 1;
	}

	public virtual uint GetCenterBoxFlags()
	{
		return 0u;
	}

	public virtual uint SetCenterBoxFlags(uint value)
	{
		return 0u;
	}

	public virtual unsafe Rectangle GetCenterBoxRectangle()
	{
		THERMAL_IMAGE_INFO_DATA_V2* imageInfo;
		if (GetIS2DataEmbeddedSize() != 332)
		{
			imageInfo = null;
		}
		else
		{
			imageInfo = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
		}
		Rectangle result = default(Rectangle);
		if (0 == (nint)imageInfo)
		{
			uint halfHeight = (uint)GetIRDataHeight() >> 1;
			uint halfWidth = (uint)GetIRDataWidth() >> 1;
			uint quarterHeight = (uint)GetIRDataHeight() >> 2;
			// With no block, the fallback box is centered at a quarter of each dimension and is
			// half as large. With 120 by 160 this gives (30, 40, 60, 80).
			result = new Rectangle((GetIRDataWidth() >> 2), (int)quarterHeight, (int)halfWidth, (int)halfHeight);
		}
		else
		{
			// Both corners are flat pixel indexes, decoded with the IR width as the row length.
			Point upperLeft = GetPointCoordinates((uint)imageInfo->center_box_raw_pixel_index_ul, GetIRDataWidth());
			Point lowerRight = GetPointCoordinates((uint)imageInfo->center_box_raw_pixel_index_lr, GetIRDataWidth());
			int left = upperLeft.X;
			int top = upperLeft.Y;
			int lowerRightX = lowerRight.X;
			// The lower-right pixel is inclusive, so 1 is added. For example, with indexes 4830
			// and 14489 at width 120, the corners are (30,40) and (89,120), which gives a 60 by 81
			// rectangle.
			result = Rectangle.FromLTRB(left, top, lowerRightX + 1, lowerRight.Y + 1);
		}
		GC.KeepAlive(this);
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool GetCenterBoxTemperatureIsValid()
	{
		return false;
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

	public virtual unsafe uint GetUserDefinedMarkersCount()
	{
		if (GetIS2DataEmbeddedSize() == 332)
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			if (dataPtr_V != null)
			{
				// Marker records start at byte 56 and are 92 bytes each, so (332 - 56) / 92 = 3
				// fit. The stored count is capped at 3.
				return Math.Min((uint)dataPtr_V->num_markers_, (332u - 56u) / 92u);
			}
		}
		return 0u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool GetUserDefinedMarkerInfo(uint markerIndex, ref string markerName, ref uint markerEnabledFlag, ref uint markerType, ref int markerPixelIndexUL, ref int markerPixelIndexLR, ref float markerEmissivity, ref float markerBackgroundTemp, ref float markerTransmission)
	{
		if (GetIS2DataEmbeddedSize() == 332 && (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr() != null)
		{
			THERMAL_IMAGE_INFO_DATA_V2* dataPtr_V = (THERMAL_IMAGE_INFO_DATA_V2*)GetIS2DataPtr();
			// The index must be below both the stored count and the 3 records that fit in the
			// block.
			if (markerIndex < (uint)dataPtr_V->num_markers_ && markerIndex < (332u - 56u) / 92u)
			{
				// Record 2 starts at 56 + 2 * 92 = 240 and ends at byte 331, the last byte of the
				// block.
				USER_DEFINED_MARKER_V1* ptr = (USER_DEFINED_MARKER_V1*)((byte*)dataPtr_V + 56 + markerIndex * 92);
				if ((nint)ptr != 0)
				{
					markerName = GetMarkerName(ptr, 32u);
					markerEnabledFlag = (uint)ptr->enabled;
					markerType = (uint)ptr->type;
					markerPixelIndexUL = ptr->pixel_index_ul;
					markerPixelIndexLR = ptr->pixel_index_lr;
					markerEmissivity = ptr->emissivity;
					markerBackgroundTemp = ptr->backgroundTemp;
					markerTransmission = ptr->transmission;
					return true;
				}
			}
		}
		return false;
	}

	public virtual InterpolationScheme GetInterpolationScheme()
	{
		return InterpolationScheme.INTERP_LINEAR;
	}
}
