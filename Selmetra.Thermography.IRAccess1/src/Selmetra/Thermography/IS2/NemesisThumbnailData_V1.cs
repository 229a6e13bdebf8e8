/*
 * Version 1 thumbnail: a 52-byte header followed by a pixel blob. ChangeEndianess swaps the
 * header's 13 four-byte words when the serializer and platform byte orders differ. SerializeToFile
 * writes the header and then the blob from m_thumbnailDataBlobOffset onward, returning the byte
 * count. IsLoadedDataValid accepts only small, 4-aligned dimensions, a fixed value at header byte
 * 28 and a zero DataSize.
 */
namespace Selmetra.Thermography.IS2
{
	using Selmetra.Thermography.IRAccess;

	using SmartHandles;

	using Selmetra.Thermography.IRData;
	using Selmetra.Thermography.LibSupport1;

	using System;
	using System.Drawing.Imaging;
	using System.Runtime;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;
	using System.Runtime.CompilerServices;
	using System.Security.Permissions;

	internal class NemesisThumbnailData_V1 : NemesisThumbnailDataRoot
	{
		public NemesisThumbnailData_V1(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle thumbnailData) :
			base(dataHost, tiDeviceFamily, thumbnailData)
		{
		}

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
			// Without a separate header block there is nothing to swap, so it returns false and
			// leaves the data untouched.
			if (m_thumbnailDataHeader.get() == null)
			{
				GC.KeepAlive(this);
				return false;
			}
			if (loader_DataSerializerMemberSelection.IsLittleEndianSerializer() != Selmetra.Thermography.LibSupport1.DataSerializer.IsLittleEndianPlatform())
			{
				// 13 words × 4 bytes covers exactly the 52-byte header.
				Selmetra.Thermography.LibSupport1.DataSerializer.ChangeEndianess(m_thumbnailDataHeader.op_MemberSelection().GetMemoryPtrDirect(), 13, 4);
			}
			GC.KeepAlive(this);
			return true;
		}

		public override unsafe int SerializeToFile(BufferedIO outStream, int outStreamOffset, ref int err)
		{
			int writeErr;
			uint headerSizeDelta;
			// Each call swaps the same words when the orders differ, so this pair leaves the
			// in-memory header as it was. The second swap runs before the error check, so the
			// header is restored even when the write fails.
			ChangeEndianess(IO_STAGE.Serialize);
			err = outStream.Write((byte*)m_thumbnailDataHeader.op_MemberSelection().GetMemoryPtrDirect(), 52, outStreamOffset, true);
			ChangeEndianess(IO_STAGE.Serialize2);
			if (err != 0)
			{
				return -1;
			}
			uint blobOffset;
			uint blobStart;
			uint blobSize;
			blobOffset = m_thumbnailDataBlobOffset;
			// Blob size is the data size minus the blob offset. For example, 1076 bytes with an
			// offset of 52 gives a 1024-byte blob, written right after the header.
			blobSize = this.GetIS2DataSizeBytes() - blobOffset;
			blobStart = m_thumbnailDataBlobOffset;
			writeErr = outStream.Write((byte*)((nint)this.GetIS2DataPtr() + (int)blobStart), (int)blobSize, outStreamOffset + 52, true);
			err = writeErr;
			if (writeErr != 0)
			{
				GC.KeepAlive(this);
				return -1;
			}
			// The total written is 52 + (size − offset). Unsigned wraparound keeps this correct
			// when the offset exceeds 52: size 1100 with offset 76 returns 1076.
			headerSizeDelta = 52 - m_thumbnailDataBlobOffset;
			return (int)(this.GetIS2DataSizeBytes() + headerSizeDelta);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected override unsafe bool IsLoadedDataValid()
		{
			THUMBNAIL_DATA_HEADER_V1* header;
			uint height;
			uint width;
			bool isValid;
			isValid = false;
			header = (THUMBNAIL_DATA_HEADER_V1*)GetThumbnailDataHeader();
			if (header != null && GetIS2DataEmbeddedVersion() == 1 && GetIS2DataEmbeddedSize() == 52u)
			{
				width = (uint)header->Width;
				// Width must be nonzero, below 256 and a multiple of 4, which allows 4 through
				// 252.
				if (width != 0 && width < 256u && (width & 3) == 0)
				{
					height = (uint)header->Height;
					// Height follows the same rule, and the 32-bit value at header byte 28 must
					// equal 2.
					if (height != 0 && height < 256u && (height & 3) == 0 && *(int*)((byte*)header + 28) == 2)
					{
						bool noExtraData;
						// A nonzero DataSize copies isValid, which is still false here, so only a
						// header whose DataSize is 0 passes.
						if (header->DataSize != 0)
						{
							noExtraData = isValid;
						}
						else
						{
							noExtraData = true;
						}
						isValid = noExtraData;
					}
				}
			}
			return isValid;
		}
	}
}
