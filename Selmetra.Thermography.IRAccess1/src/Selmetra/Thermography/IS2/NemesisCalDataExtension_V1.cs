/*
 * Version 1 calibration extension over a 56-byte block: it fixes the block's byte order in place
 * and checks the loaded content before use.
 */
namespace Selmetra.Thermography.IS2
{
	using Selmetra.Thermography.IRAccess;

	using SmartHandles;

	using System;
	using System.Runtime;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;
	using System.Runtime.CompilerServices;
	using System.Security.Permissions;

	internal partial class NemesisCalDataExtension_V1 : NemesisCalDataExtensionRoot
	{

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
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

		/// <summary>
		/// Returns false when the serializer is not little-endian or the block is not exactly 56
		/// bytes. Otherwise it swaps 14 four-byte words (14 × 4 = 56, the whole block), but only
		/// when the serializer's byte order differs from the platform's.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected override unsafe bool ChangeEndianess(IO_STAGE ioStage)
		{
			Selmetra.Thermography.LibSupport1.DataSerializer loader_DataSerializerMemberSelection;
			loader_DataSerializerMemberSelection = ((DataSegment)m_dataHost).GetLoader().GetDataSerializer();
			if (loader_DataSerializerMemberSelection.IsLittleEndianSerializer() == false)
			{
				GC.KeepAlive(this);
				return false;
			}
			if (GetIS2DataSizeBytes() != 56u)
			{
				return false;
			}
			if (loader_DataSerializerMemberSelection.IsLittleEndianSerializer() != Selmetra.Thermography.LibSupport1.DataSerializer.IsLittleEndianPlatform())
			{
				Selmetra.Thermography.LibSupport1.DataSerializer.ChangeEndianess(this.GetIS2DataPtr(), 14, 4);
			}
			GC.KeepAlive(this);
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected override unsafe bool IsLoadedDataValid()
		{
			bool isValid;
			isValid = false;
			if (this.GetIS2DataPtr() != null)
			{
				// The header's version and size words must agree with the 56-byte layout.
				if (GetIS2DataEmbeddedVersion() == 1 && GetIS2DataEmbeddedSize() == 56u)
				{
					bool colorsInRange;
					// The offset by 16 sets a window: a count of 1022 gives 1006 and passes, while
					// 1023 gives 1007 and fails. When the count is unsigned, values below 16 wrap
					// past 1006 and fail as well.
					if ((GetMaxDistinctPaletteColors() - 16) <= 1006u)
					{
						colorsInRange = true;
					}
					else
					{
						colorsInRange = false;
					}
					isValid = colorsInRange;
				}
			}
			return isValid;
		}
	}
}
