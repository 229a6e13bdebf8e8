/*
 * Loads, writes and byte-swaps a schema 4 thumbnail block whose pixels follow a 56-byte header.
 * LoadFromTopLevelData passes the raw block to the owning segment's cache when no data is attached
 * yet. It also sets the pixel offset to 56, so the base class reads pixels right after the header.
 * SerializeToFile writes header and pixels together in one call.
 */
using System;
using SmartHandles;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IS2
{
	// ____________________________________________________________________________________________
	// PritaraThumbnailData_V4
	// ____________________________________________________________________________________________
	internal partial class PritaraThumbnailData_V4 : PritaraThumbnailDataRoot
	{
		public PritaraThumbnailData_V4(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle thumbnailData) : base(dataHost, tiDeviceFamily, thumbnailData) {}

		public override unsafe int LoadFromTopLevelData(MemoryBlockHandle data, bool reload, ref int err)
		{
			// A host that is not a DataSegment makes this cast throw InvalidCastException.
			DataSegment parentSegment = (DataSegment)m_dataHost;
			
			if(null == GetIS2DataPtr())
			{
				// The block is cached only when no data is attached yet, with offset and cookie
				// reset to zero; an existing block is kept.
				parentSegment.m_cachedData.op_Assign(data);
				parentSegment.m_cachedDataOffset = 0;
				parentSegment.m_cachedDataCookie = 0;
			}

			// 56 bytes is the header: fourteen 4-byte fields.
			m_thumbnailDataBlobOffset = 56;

			if (IsLoadedDataValid())
			{
				err = 0;
				return (int)GetIS2DataSizeBytes();
			}
		
			// On failure the caller's err passes through unchanged, so the segment's preset 13
			// stays and the segment drops this loader.
			return -1;
		}

		public override unsafe int SerializeToFile(BufferedIO outStream, int outStreamOffset, ref int err)
		{
			if(false == (outStream == null || outStreamOffset < 0))
			{
				if(false == IsInitialized())
				{
					err = 5023;
					return -1;
				}

				int dataSizeTotal = (int)GetIS2DataSizeBytes();
				byte* dataToSave = GetIS2DataPtr();
				err = outStream.Write(dataToSave, dataSizeTotal, outStreamOffset, true);

				if(0 != err)
				{
					GC.KeepAlive(this);
					return -1;
				}

				return dataSizeTotal;
			}

			// A null stream or a negative offset ends here.
			err = 87;
			return -1;
		}

		protected override unsafe bool ChangeEndianess(IO_STAGE ioStage)
		{
			DataSerializer ser = ((DataSegment)m_dataHost).GetLoader().GetDataSerializer();

			// Returns true only with a little-endian serializer and a separate header block. The
			// swap itself also needs a big-endian platform and embedded version 4.
			if(ser.IsLittleEndianSerializer() && null != m_thumbnailDataHeader.get())
			{
				if(ser.IsLittleEndianSerializer() != DataSerializer.IsLittleEndianPlatform() && 4 == GetIS2DataEmbeddedVersion())
				{
					// 14 values of 4 bytes each cover the whole 56-byte header.
					DataSerializer.ChangeEndianess(m_thumbnailDataHeader.op_MemberSelection().GetMemoryPtrDirect(), 14, 4);
				}

				GC.KeepAlive(this);
				return true;
			}

			GC.KeepAlive(this);
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
				base.Dispose(true);
			else
				base.Dispose(false);
		}
	}
}
