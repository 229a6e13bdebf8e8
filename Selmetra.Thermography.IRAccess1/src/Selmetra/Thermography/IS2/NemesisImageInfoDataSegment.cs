/*
 * Holds one Nemesis image-info object in a SmartHandle and builds it from a raw top-level memory
 * block. LoadFromTopLevelData checks the device family and an 8-byte header, creates a
 * NemesisImageInfo_V1 over the same block, and passes the load on to that object. Any nonzero err
 * at the end clears the handle again. GetDataInterface and IsInitialized both only check whether
 * the handle currently holds an object, and Dispose releases that object.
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

internal partial class NemesisImageInfoDataSegment : DataSegment
{
	/// <summary>
	/// Owns the loaded info object. reset disposes whatever it held before, so replacing or
	/// clearing it here also frees the old object.
	/// </summary>
	private readonly SmartHandle m_imageInfo;

	public override Selmetra.Thermography.IRData.IIRRelatedData GetDataInterface()
	{
		Selmetra.Thermography.IRData.IIRRelatedData result = ((m_imageInfo.get() != null) ? m_imageInfo.get() : null);
		// GC.KeepAlive keeps this segment from being finalized before the handle read completes.
		GC.KeepAlive(this);
		return result;
	}

	public override SegmentType GetSegmentType()
	{
		return SegmentType.SegmentType_NemesisInfo;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public override bool IsInitialized()
	{
		int result = ((m_imageInfo.get() != null) ? 1 : 0);
		GC.KeepAlive(this);
		return (byte)result != 0;
	}

	public unsafe override int LoadFromTopLevelData(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] bool reload, ref int err)
	{
		int result = -1;
		void* memoryPtrDirect = data.op_MemberSelection().GetMemoryPtrDirect();
		int numAllocatedBytes = (int)data.op_MemberSelection().GetNumAllocatedBytes();
		TI_FAMILY detectedTIDeviceFamily = m_loader.GetDetectedTIDeviceFamily();
		DataSerializer dataSerializer = m_loader.GetDataSerializer();
		// err starts at 13 and stays that way unless the inner load overwrites it. So every
		// rejected header (a family other than OMAP, 8 bytes or fewer, a version other than 1, or
		// a size other than 356 or 376) reaches the cleanup below and returns -1.
		err = 13;
		if (!reload && m_imageInfo.get() == null)
		{
			if (detectedTIDeviceFamily == TI_FAMILY.TI_FAMILY_OMAP && (byte)((numAllocatedBytes > 0) ? 1 : 0) != 0 && numAllocatedBytes > 8)
			{
				// The header is two 32-bit words read through the loader's serializer, so their
				// byte order follows the data: the version is at offset 0 and the embedded size at
				// offset 4.
				uint embeddedVersion = dataSerializer.U32FromBuffer((byte*)memoryPtrDirect, 0u);
				uint embeddedSize = dataSerializer.U32FromBuffer((byte*)memoryPtrDirect, 4u);
				if (embeddedVersion == 1)
				{
					// Sizes 356 and 376 take identical paths here, and NemesisImageInfo_V1 accepts
					// both.
					if (embeddedSize == 356)
					{
						try
						{
							m_imageInfo.reset(new NemesisImageInfo_V1(this, TI_FAMILY.TI_FAMILY_OMAP, data));
						}
						catch (OutOfMemoryException)
						{
							// An allocation failure leaves the handle empty, and the null check
							// below turns that into err 8.
							m_imageInfo.reset(null);
						}
						if (m_imageInfo.get() == null)
						{
							err = 8;
						}
						else
						{
							result = m_imageInfo.op_MemberSelection().LoadFromTopLevelData(data, reload, ref err);
						}
					}
					else if (embeddedSize == 376)
					{
						try
						{
							m_imageInfo.reset(new NemesisImageInfo_V1(this, TI_FAMILY.TI_FAMILY_OMAP, data));
						}
						catch (OutOfMemoryException)
						{
							m_imageInfo.reset(null);
						}
						if (m_imageInfo.get() == null)
						{
							err = 8;
						}
						else
						{
							result = m_imageInfo.op_MemberSelection().LoadFromTopLevelData(data, reload, ref err);
						}
					}
				}
			}
		}
		else
		{
			// Loading happens only once. A reload request, or a handle that is already filled,
			// sets err 50, and the check below then also disposes the existing object.
			err = 50;
		}
		if (err != 0)
		{
			m_imageInfo.reset(null);
			GC.KeepAlive(this);
			return -1;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public override bool SupportsDirectToFileSerialization()
	{
		return true;
	}

	[HandleProcessCorruptedStateExceptions]
	protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
	{
		if (A_0)
		{
			// The finally block disposes the info object even if base disposal throws. The
			// finalizer path (false) leaves the handle untouched.
			try
			{
				base.Dispose(true);
			}
			finally
			{
				m_imageInfo.Dispose();
			}
		}
		else
		{
			base.Dispose(false);
		}
	}
}
