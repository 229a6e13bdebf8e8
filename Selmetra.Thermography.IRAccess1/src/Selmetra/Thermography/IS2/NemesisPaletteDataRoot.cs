/*
 * Abstract base for Nemesis palette data that maps palette and temperature-alarm settings onto
 * fixed byte offsets of the raw block returned by GetIS2DataPtr. Each accessor fetches the pointer
 * again and treats a null pointer as no data: reads return a default (0, 0f or false, or 1 for the
 * saturation choice) and writes do nothing. One 32-bit flags word at offset 56 holds several
 * settings: bit 0 alarm enabled, bit 1 range inverted, bit 2 min enabled, bit 3 max enabled, and
 * bits 4 and 5 isotherm mode. Every flag writer therefore does a read-modify-write that keeps the
 * other bits.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Selmetra.Thermography;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IS2;

internal abstract class NemesisPaletteDataRoot : IS2DataProxy, IPaletteDataContainer, IIRPaletteData, ITempAlarmData
{
	/// <summary>
	/// Passes everything to IS2DataProxy. All values live in the block reached through
	/// GetIS2DataPtr, not in fields of this class.
	/// </summary>
	protected NemesisPaletteDataRoot(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle cameraInfoData)
		: base(dataHost, tiDeviceFamily, cameraInfoData)
	{
	}

	/// <summary>
	/// Reports true unconditionally; the state of the underlying block is not checked here.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool IsInitialized()
	{
		return true;
	}

	/// <summary>
	/// Returns this object itself, which implements IIRPaletteData. GetTempAlarmData likewise
	/// returns this as ITempAlarmData.
	/// </summary>
	public virtual IIRPaletteData GetPaletteData()
	{
		return this;
	}

	/// <summary>
	/// No isotherm interface is offered. Isotherm settings are reached through
	/// ReadIsothermModeField and the isotherm color accessors.
	/// </summary>
	public virtual ITempIsothermData GetIsothermData()
	{
		return null;
	}

	public virtual ITempAlarmData GetTempAlarmData()
	{
		return this;
	}

	/// <summary>
	/// The stored int at offset 8 is reinterpreted as unsigned, so a negative stored value comes
	/// back as a large size.
	/// </summary>
	public unsafe virtual uint ReadPaletteSizeField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		return (uint)((iS2DataPtr == null) ? 0 : (*(int*)((byte*)iS2DataPtr + 8)));
	}

	/// <summary>
	/// Offsets 12 and 16 hold the minimum span for manual and for auto scale mode. This class only
	/// reads them.
	/// </summary>
	public unsafe virtual float ReadMinPaletteSpanCForManualScaleMode()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		return (iS2DataPtr != null) ? (*(float*)((byte*)iS2DataPtr + 12)) : 0f;
	}

	public unsafe virtual float ReadMinPaletteSpanCForAutoScaleMode()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		return (iS2DataPtr != null) ? (*(float*)((byte*)iS2DataPtr + 16)) : 0f;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe virtual bool ReadAutoScaleModeField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		// Only a stored 0 counts as auto scale; any other value reads as false.
		return (iS2DataPtr != null) && *(int*)((byte*)iS2DataPtr + 24) == 0;
	}

	/// <summary>
	/// Writes the enum value for auto temps with auto span, or for manual temps with manual span,
	/// replacing whatever integer was stored.
	/// </summary>
	public unsafe virtual void WriteAutoScaleModeField([MarshalAs(UnmanagedType.U1)] bool autoScaleMode)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			*(int*)((byte*)iS2DataPtr + 24) = (int)(autoScaleMode ? PaletteScaleMode.PaletteScaleMode_AutoTempsAutoSpan : PaletteScaleMode.PaletteScaleMode_ManualTempsManualSpan);
		}
	}

	/// <summary>
	/// The scheme at offset 20 is read and written as a raw int with no range check.
	/// </summary>
	public unsafe virtual int ReadPaletteSchemeField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		return (iS2DataPtr == null) ? 0 : (*(int*)((byte*)iS2DataPtr + 20));
	}

	public unsafe virtual void WritePaletteSchemeField(int palScheme)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			*(int*)((byte*)iS2DataPtr + 20) = palScheme;
		}
	}

	/// <summary>
	/// The range min and max at offsets 32 and 36 are stored as given, without the NaN and infinity
	/// filter that the alarm temperature writers apply.
	/// </summary>
	public unsafe virtual float ReadPaletteRangeMinTempCField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		return (iS2DataPtr != null) ? (*(float*)((byte*)iS2DataPtr + 32)) : 0f;
	}

	public unsafe virtual void WritePaletteRangeMinTempCField(float rangeMinTempC)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			*(float*)((byte*)iS2DataPtr + 32) = rangeMinTempC;
		}
	}

	public unsafe virtual float ReadPaletteRangeMaxTempCField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		return (iS2DataPtr != null) ? (*(float*)((byte*)iS2DataPtr + 36)) : 0f;
	}

	public unsafe virtual void WritePaletteRangeMaxTempCField(float rangeMaxTempC)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			*(float*)((byte*)iS2DataPtr + 36) = rangeMaxTempC;
		}
	}

	/// <summary>
	/// Returns 1 rather than 0 when there is no block; it is the only reader here with a nonzero
	/// default.
	/// </summary>
	public unsafe virtual int ReadSaturationColorChoiceField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		return (iS2DataPtr == null) ? 1 : (*(int*)((byte*)iS2DataPtr + 28));
	}

	public unsafe virtual void WriteSaturationColorChoiceField(int saturationColorChoice)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			*(int*)((byte*)iS2DataPtr + 28) = saturationColorChoice;
		}
	}

	/// <summary>
	/// The colors at offsets 40 and 44 keep all 32 bits, unlike the isotherm color, which is cut to
	/// 24 bits.
	/// </summary>
	public unsafe virtual uint ReadCustomMinSaturationColorRGB32Field()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		return (uint)((iS2DataPtr == null) ? 0 : (*(int*)((byte*)iS2DataPtr + 40)));
	}

	public unsafe virtual void WriteCustomMinSaturationColorRGB32Field(uint rgbColorValue)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			*(int*)((byte*)iS2DataPtr + 40) = (int)rgbColorValue;
		}
	}

	public unsafe virtual uint ReadCustomMaxSaturationColorRGB32Field()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		return (uint)((iS2DataPtr == null) ? 0 : (*(int*)((byte*)iS2DataPtr + 44)));
	}

	public unsafe virtual void WriteCustomMaxSaturationColorRGB32Field(uint rgbColorValue)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			*(int*)((byte*)iS2DataPtr + 44) = (int)rgbColorValue;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe virtual bool ReadUltraContrastModeField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		// Any nonzero int counts as on; the matching writer stores exactly 1 or 0.
		return (iS2DataPtr != null) && *(int*)((byte*)iS2DataPtr + 48) != 0;
	}

	public unsafe virtual void WriteUltraContrastModeField([MarshalAs(UnmanagedType.U1)] bool ultraContrastMode)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			*(int*)((byte*)iS2DataPtr + 48) = (ultraContrastMode ? 1 : 0);
		}
	}

	/// <summary>
	/// Support is reported unconditionally, while GetUltracontrastParameters returns null, so
	/// callers never receive a parameter object from this class.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool ReadUltraContrastModeSupported()
	{
		return true;
	}

	public virtual IRomulusUltracontrastParameters GetUltracontrastParameters()
	{
		return null;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe virtual bool ReadTempAlarmEnabledField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			// Tests bit 0 of the flags word. The cast to byte keeps only the low 8 bits first,
			// which leaves bit 0 unchanged.
			return ((byte)(*(int*)((byte*)iS2DataPtr + 56)) & 1) != 0;
		}
		return false;
	}

	public unsafe virtual void WriteTempAlarmEnabledField([MarshalAs(UnmanagedType.U1)] bool enabled)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			// Example: flags 0x0E with enabled = true gives (0x0E & ~1) | 1 = 0x0F, and the other
			// bits carry over unchanged.
			uint paletteFlags = (uint)(*(int*)((byte*)iS2DataPtr + 56));
			uint flagBit = (enabled ? 1u : 0u);
			*(int*)((byte*)iS2DataPtr + 56) = (int)((paletteFlags & 0xFFFFFFFEu) | (flagBit & 1));
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe virtual bool ReadTempAlarmRangeInvertedField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			return ((uint)(*(int*)((byte*)iS2DataPtr + 56) >> 1) & 1) != 0;
		}
		return false;
	}

	public unsafe virtual void WriteTempAlarmRangeInvertedField([MarshalAs(UnmanagedType.U1)] bool invertedFlag)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			// Example: flags 0x5 (bits 0 and 2) with invertedFlag = true gives (1 << 1) | (0x5 &
			// ~0x2) = 0x7.
			uint paletteFlags = (uint)(*(int*)((byte*)iS2DataPtr + 56));
			uint flagBit = (invertedFlag ? 1u : 0u);
			*(int*)((byte*)iS2DataPtr + 56) = (int)((flagBit & 1) << 1) | (int)(paletteFlags & 0xFFFFFFFDu);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe virtual bool ReadTempAlarmRangeMinEnabledField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			// Bit 2 holds the min flag. Bit 3 holds the max flag, which is read and written the
			// same way further down.
			return ((uint)(*(int*)((byte*)iS2DataPtr + 56) >> 2) & 1) != 0;
		}
		return false;
	}

	public unsafe virtual void WriteTempAlarmRangeMinEnabledField([MarshalAs(UnmanagedType.U1)] bool minRangeEnabled)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			uint paletteFlags = (uint)(*(int*)((byte*)iS2DataPtr + 56));
			uint flagBit = (minRangeEnabled ? 1u : 0u);
			*(int*)((byte*)iS2DataPtr + 56) = (int)((flagBit & 1) << 2) | (int)(paletteFlags & 0xFFFFFFFBu);
		}
	}

	public unsafe virtual float ReadTempAlarmRangeMinTempCField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		return (iS2DataPtr != null) ? (*(float*)((byte*)iS2DataPtr + 60)) : 0f;
	}

	public unsafe virtual void WriteTempAlarmRangeMinTempCField(float rangeMinTempC)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		// A NaN or infinite limit is dropped silently and the stored value stays. The max writer
		// filters in the same way.
		if (iS2DataPtr != null && !float.IsNaN(rangeMinTempC) && !float.IsInfinity(rangeMinTempC))
		{
			*(float*)((byte*)iS2DataPtr + 60) = rangeMinTempC;
		}
		GC.KeepAlive(this);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe virtual bool ReadTempAlarmRangeMaxEnabledField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			return ((uint)(*(int*)((byte*)iS2DataPtr + 56) >> 3) & 1) != 0;
		}
		return false;
	}

	public unsafe virtual void WriteTempAlarmRangeMaxEnabledField([MarshalAs(UnmanagedType.U1)] bool maxRangeEnabled)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			uint paletteFlags = (uint)(*(int*)((byte*)iS2DataPtr + 56));
			uint flagBit = (maxRangeEnabled ? 1u : 0u);
			*(int*)((byte*)iS2DataPtr + 56) = (int)((flagBit & 1) << 3) | (int)(paletteFlags & 0xFFFFFFF7u);
		}
	}

	public unsafe virtual float ReadTempAlarmRangeMaxTempCField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		return (iS2DataPtr != null) ? (*(float*)((byte*)iS2DataPtr + 64)) : 0f;
	}

	public unsafe virtual void WriteTempAlarmRangeMaxTempCField(float rangeMaxTempC)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null && !float.IsNaN(rangeMaxTempC) && !float.IsInfinity(rangeMaxTempC))
		{
			*(float*)((byte*)iS2DataPtr + 64) = rangeMaxTempC;
		}
		GC.KeepAlive(this);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe virtual bool ReadIsothermModeField()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			// Returns true when either bit 4 or bit 5 is set (mask 0x30).
			return (((uint)(*(int*)((byte*)iS2DataPtr + 56)) & 0x30u) != 0) ? true : false;
		}
		return false;
	}

	public unsafe virtual void WriteIsothermModeField([MarshalAs(UnmanagedType.U1)] bool isothermModeFlag)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			uint paletteFlags = (uint)(*(int*)((byte*)iS2DataPtr + 56));
			// Bit 4 is set from the flag and then copied into bit 5, so both bits end up equal
			// after a write. From 0x00 with true, 0x10 becomes (0x10 << 1) | 0x10 = 0x30. From
			// 0x30 with false, clearing bit 4 gives 0x20, and clearing bit 5 then gives 0x00.
			uint isothermBit = (uint)((isothermModeFlag ? 1 : 0) << 4);
			uint updatedFlags = (paletteFlags & 0xFFFFFFEFu) | isothermBit;
			*(int*)((byte*)iS2DataPtr + 56) = (int)((updatedFlags & 0x10) << 1) | (int)(updatedFlags & 0xFFFFFFDFu);
		}
	}

	public unsafe virtual uint ReadIsothermModeColorRGB32()
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			// Only offset 68 is read, masked to its low 24 bits.
			return (uint)(*(int*)((byte*)iS2DataPtr + 68)) & 0xFFFFFFu;
		}
		return 0u;
	}

	public unsafe virtual void WriteIsothermModeColorRGB32(uint isothermModeColorRGB32)
	{
		IR_PALETTE_DATA_V1* iS2DataPtr = (IR_PALETTE_DATA_V1*)this.GetIS2DataPtr();
		if (iS2DataPtr != null)
		{
			// The top byte is dropped before storing, so 0xFF123456 becomes 0x123456. The same
			// value is written to both offset 72 and offset 68.
			uint colorRGB24 = isothermModeColorRGB32 & 0xFFFFFFu;
			*(int*)((byte*)iS2DataPtr + 72) = (int)colorRGB24;
			*(int*)((byte*)iS2DataPtr + 68) = (int)colorRGB24;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
	{
		if (A_0)
		{
			base.Dispose(true);
		}
		else
		{
			base.Dispose(false);
		}
	}
}
