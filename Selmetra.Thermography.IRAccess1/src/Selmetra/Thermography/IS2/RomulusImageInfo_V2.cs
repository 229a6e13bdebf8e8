/*
 * Validates a freshly loaded 332-byte version-2 image-info block. It accepts the block only if the
 * size, the version, the default lens types and the timestamp stored at bytes 16 to 23 all pass.
 * It also resets an unrecognized display unit to Celsius.
 */
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;

namespace Selmetra.Thermography.IS2;

internal partial class RomulusImageInfo_V2 : RomulusImageInfoRoot
{
	[return: MarshalAs(UnmanagedType.U1)]
	protected override bool ChangeEndianess(IO_STAGE ioStage)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	protected override unsafe bool IsLoadedDataValid()
	{
		if (GetIS2DataSizeBytes() != 332)
		{
			return false;
		}
		GetFirstCenterPointPixelIndex();
		bool result = default(bool);
		if (GetIS2DataEmbeddedVersion() == 2 && GetIS2DataEmbeddedSize() == 332 && GetIRLensType() == IRLENS_TYPE.IRLENS_TYPE_T250 && GetAddOnIRLensType() == ADDON_IRLENS_TYPE.ADDON_IRLENS_NONE)
		{
			long timestamp = -1L;
			// The 8-byte read at offset 16 happens only if IsValidIS2DataOffset accepts offset 24,
			// and otherwise -1 is tested.
			timestamp = (IsValidIS2DataOffset(24) ? (*(long*)((nint)GetIS2DataPtr() + 16)) : (-1));
			if (IS2TimeUtils.IsValidTimestamp(timestamp))
			{
				TemperatureUnit displayTemperatureUnits = GetDisplayTemperatureUnits();
				switch (displayTemperatureUnits)
				{
				case TemperatureUnit.Fahrenheit:
				case TemperatureUnit.Celsius:
				case TemperatureUnit.Kelvin:
					break;
				default:
					// Repairs the flag bits in place, so the block is still accepted.
					SetDisplayTemperatureUnits(TemperatureUnit.Celsius);
					break;
				}
				result = true;
			}
		}
		return result;
	}
}
