/*
 * Segment that holds one thumbnail and reports itself as THERMAL_BITMAP_SEGMENT.
 * LoadFromTopLevelData accepts data only once. It checks the device family and the block's version
 * and size words, builds a NemesisThumbnailData_V1 and lets it load itself. IsInitialized
 * delegates to the held object's own check. Any nonzero err at the end of a load clears the
 * handle, disposing what it held. Disposal mirrors the calibration segment: base first, then the
 * handle in a finally block.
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

	internal partial class NemesisThumbnailDataSegment : DataSegment
	{

		/// <summary>
		/// Owning handle for the thumbnail; reset disposes the previous object.
		/// </summary>
		protected readonly ThumbnailDataHandle m_thumbnailData;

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
					try
					{
						base.Dispose(true);
					}
					finally
					{
						m_thumbnailData.Dispose();
					}
				}
			}
			else
			{
				base.Dispose(false);
			}

		}

		public override IIRRelatedData GetDataInterface()
		{
			NemesisThumbnailDataRoot dataInterface;
			if (m_thumbnailData.get() == null)
			{
				dataInterface = null;
			}
			else
			{
				dataInterface = m_thumbnailData.get();
			}
			GC.KeepAlive(this);
			return dataInterface;
		}

		public override SegmentType GetSegmentType()
		{
			return SegmentType.THERMAL_BITMAP_SEGMENT;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsInitialized()
		{
			bool initialized;
			if (m_thumbnailData.get() == null)
			{
				initialized = false;
			}
			else
			{
				// A held object missing its header or data pointer still reports false here.
				initialized = m_thumbnailData.op_MemberSelection().IsInitialized();
			}
			GC.KeepAlive(this);
			return initialized;
		}

		public override unsafe int LoadFromTopLevelData(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] bool reload, ref int err)
		{
			DataSerializer loader_DataSerializerMemberSelection;
			int dataSize;
			void* dataPtr;
			int result;
			result = -1;
			dataPtr = data.op_MemberSelection().GetMemoryPtrDirect();
			dataSize = (int)data.op_MemberSelection().GetNumAllocatedBytes();
			TI_FAMILY loader_GetDetectedTIDeviceFamilyMemberSelection;
			loader_GetDetectedTIDeviceFamilyMemberSelection = this.m_loader.GetDetectedTIDeviceFamily();
			loader_DataSerializerMemberSelection = m_loader.GetDataSerializer();
			// Code 13 remains when the family, block size or version check fails.
			err = 13;
			// Loading happens only on a first, non-reload call; otherwise err becomes 50.
			if (reload == false && m_thumbnailData.get() == null)
			{
				// More than 8 bytes are needed to read the words at offsets 0 and 4.
				if (loader_GetDetectedTIDeviceFamilyMemberSelection == TI_FAMILY.TI_FAMILY_OMAP && dataSize > 0 && dataSize > 8)
				{
					uint embeddedVersion;
					uint embeddedSize;
					embeddedVersion = loader_DataSerializerMemberSelection.U32FromBuffer((byte*)dataPtr, 0);
					embeddedSize = loader_DataSerializerMemberSelection.U32FromBuffer((byte*)dataPtr, 4);
					// Only version 1 with an embedded size of 52, the V1 header length, is
					// accepted.
					if (embeddedVersion == 1 && embeddedSize == 52u)
					{
						try
						{
							m_thumbnailData.reset(new NemesisThumbnailData_V1(this, TI_FAMILY.TI_FAMILY_OMAP, data));
						}
						catch(OutOfMemoryException)
						{
							m_thumbnailData.reset(null);
						}
						if (m_thumbnailData.get() == null)
						{
							// Allocation failure is reported as err 8.
							err = 8;
						}
						else
						{
							result = m_thumbnailData.op_MemberSelection().LoadFromTopLevelData(data, reload, ref err);
						}
					}
				}
			}
			else
			{
				err = 50;
			}
			if (err == 0)
			{
				return result;
			}
			// This also runs after the err 50 refusal, so a rejected reload disposes and drops the
			// thumbnail already held.
			m_thumbnailData.reset(null);
			GC.KeepAlive(this);
			return -1;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool SupportsDirectToFileSerialization()
		{
			return true;
		}
	}
}
