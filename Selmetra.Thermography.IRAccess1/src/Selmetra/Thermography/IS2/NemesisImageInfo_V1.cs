/*
 * Version-1 Nemesis image-info block. It swaps the block's byte order when the serializer and
 * platform differ, and it decides whether the loaded block can be used. ChangeEndianess and
 * IsLoadedDataValid both accept only data sizes of 356 or 376 bytes. IsLoadedDataValid does more
 * than check: once every test passes, it writes normalized values back into the raw block, namely
 * the display units, emissivity, transmission coefficient, the int at offset 68 and the
 * center-point index.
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

namespace Selmetra.Thermography.IS2;

internal partial class NemesisImageInfo_V1 : NemesisImageInfoRoot
{
	[return: MarshalAs(UnmanagedType.U1)]
	protected unsafe override bool ChangeEndianess(IO_STAGE ioStage)
	{
		// A serializer that is not little-endian makes the call fail outright. Swapping therefore
		// only happens for a little-endian serializer on a big-endian platform.
		if (!((DataSegment)m_dataHost).GetLoader().GetDataSerializer()
			.IsLittleEndianSerializer())
		{
			GC.KeepAlive(this);
			return false;
		}
		uint iS2DataSizeBytes = this.GetIS2DataSizeBytes();
		if (iS2DataSizeBytes == 356 || iS2DataSizeBytes == 376u)
		{
			if (((DataSegment)m_dataHost).GetLoader().GetDataSerializer()
				.IsLittleEndianSerializer() != DataSerializer.IsLittleEndianPlatform())
			{
				byte* iS2DataPtr = this.GetIS2DataPtr();
				// Read as count then element size, the four runs cover bytes 0 to 356 back to
				// back: 4×4 bytes, one 8-byte value at 16, 19×4 bytes at 24 ending at 100, and
				// 128×2 bytes at 100 ending at 356.
				DataSerializer.ChangeEndianess(iS2DataPtr, 4u, 4u);
				DataSerializer.ChangeEndianess((iS2DataPtr + 16), 1u, 8u);
				DataSerializer.ChangeEndianess((iS2DataPtr + 24), 19u, 4u);
				DataSerializer.ChangeEndianess((iS2DataPtr + 100), 128u, 2u);
			}
			GC.KeepAlive(this);
			return true;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	protected unsafe override bool IsLoadedDataValid()
	{
		if (this.GetIS2DataSizeBytes() != 356 && this.GetIS2DataSizeBytes() != 376u)
		{
			return false;
		}
		ushort iRDataWidth = GetIRDataWidth();
		ushort iRDataHeight = GetIRDataHeight();
		float bgTempC = GetBgTempC();
		float emissivity = GetEmissivity();
		float transmissionCorrectionCoefficient = GetTransmissionCorrectionCoefficient();
		THERMAL_IMAGE_INFO_DATA_V1_0* dataPtr_V = GetDataPtr_V1_0();
		// This index is read before any setter runs, and it is taken as 0 when there is no V1.0
		// data pointer. It is checked against the image size further down.
		int centerPointPixelIndex = ((dataPtr_V != null) ? (*(int*)((byte*)dataPtr_V + 64)) : 0);
		bool isValid = false;
		// The width and height test requires both 320 wide and 240 high to match.
		if (GetIS2DataEmbeddedVersion() == 1
			&& (GetIS2DataEmbeddedSize() == 356 || GetIS2DataEmbeddedSize() == 376u)
			&& (iRDataWidth == 320 && iRDataHeight == 240)
			&& GetVLDataWidth() == 640 && GetVLDataHeight() == 480 && GetIRLensType() == IRLENS_TYPE.IRLENS_TYPE_NEMESIS_FOV_16DEG && TempHelpers.NormalizeEmissivity(ref emissivity) == 0 && TempHelpers.NormalizeTransmissionCorrectionCoefficient(ref transmissionCorrectionCoefficient) == 0 && TempHelpers.IsValidTempC(bgTempC))
		{
			ADDON_IRLENS_TYPE addOnIRLensType = GetAddOnIRLensType();
			if (addOnIRLensType == ADDON_IRLENS_TYPE.ADDON_IRLENS_NONE || addOnIRLensType == ADDON_IRLENS_TYPE.ADDON_IRLENS_TYPE_NEMESIS_FOV_9DEG || addOnIRLensType == ADDON_IRLENS_TYPE.ADDON_IRLENS_TYPE_NEMESIS_WIDE_ANGLE)
			{
				// The 8-byte value at offset 16 is read only when offset 24 lies inside the block.
				// Otherwise -1 is passed to the timestamp check.
				long embeddedValue = (IsValidIS2DataOffset(24u) ? (*(long*)(GetIS2DataPtr() + 16)) : (-1L));
				if (Module1.IsValidTimestamp(embeddedValue))
				{
					// Any unit other than Celsius, Fahrenheit or Kelvin is replaced with Celsius,
					// and validation does not fail because of it.
					switch (GetDisplayTemperatureUnits())
					{
					default:
						SetDisplayTemperatureUnits(TemperatureUnit.Celsius);
						break;
					case TemperatureUnit.Celsius:
					case TemperatureUnit.Fahrenheit:
					case TemperatureUnit.Kelvin:
						break;
					}
					// Stores emissivity and the transmission coefficient as normalized by the
					// TempHelpers calls in the condition above.
					SetEmissivity(emissivity);
					SetTransmissionCorrectionCoefficient(transmissionCorrectionCoefficient);
					THERMAL_IMAGE_INFO_DATA_V1_0* updatedDataPtr = GetDataPtr_V1_0();
					// Sets the int at offset 68 to 1 when it differs, writing only if offset 72 is
					// within the block.
					if (updatedDataPtr == null || *(int*)((byte*)updatedDataPtr + 68) != 1)
					{
						if (IsValidIS2DataOffset(72u))
						{
							*(int*)(GetIS2DataPtr() + 68) = 1;
						}
					}
					uint firstCenterPointPixelIndex;
					// An out-of-range center index is replaced by the first possible index for the
					// 320×240 grid, computed with the same last argument 4. The new index is
					// written to offset 64 only when that offset is valid.
					if (IIRImageInfoBaseHelpers.IsValidCenterPointPixelIndex((uint)centerPointPixelIndex, iRDataWidth, iRDataHeight, 4) == 0)
					{
						firstCenterPointPixelIndex = (uint)IIRImageInfoBaseHelpers.GetFirstPossibleCenterPointPixelIndex(iRDataWidth, iRDataHeight, 4);
						if (IsValidIS2DataOffset(68u))
						{
							*(int*)(GetIS2DataPtr() + 64) = (int)firstCenterPointPixelIndex;
						}
					}
					isValid = true;
				}
			}
		}
		GC.KeepAlive(this);
		return isValid;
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
