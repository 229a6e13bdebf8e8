/*
 * Wraps a calibration data extension block as a data segment. LoadFromTopLevelData checks the
 * detected device family and the block's two leading 32-bit words. When they match, it builds a
 * NemesisCalDataExtension_V1 over the block, stores it in the owning handle and lets that object
 * load itself. GetDataInterface and IsInitialized then report on the held object. On any load
 * failure the handle is reset, which disposes whatever it held. Dispose releases the base first
 * and the handle after, in a finally block, so the handle is released even if base disposal
 * throws.
 */
namespace Selmetra.Thermography.IS2
{
	using Selmetra.Thermography.IRAccess;

	using SmartHandles;

	using Selmetra.Thermography.IRData;
	using Selmetra.Thermography.LibSupport1;

	using System;
	using System.Runtime;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;
	using System.Runtime.CompilerServices;
	using System.Security.Permissions;

	internal partial class NemesisCalDataExtensionSegment : DataSegment
	{

		/// <summary>
		/// Owns the loaded extension object; each reset disposes the previous one, and a reload
		/// replaces it without any guard.
		/// </summary>
		private readonly CalDataHandle m_calDataExtension;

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
						m_calDataExtension.Dispose();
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
			NemesisCalDataExtensionRoot dataInterface;
			// An empty handle yields a null interface rather than an error.
			if (m_calDataExtension.get() == null)
			{
				dataInterface = null;
			}
			else
			{
				dataInterface = m_calDataExtension.get();
			}
			GC.KeepAlive(this);
			return dataInterface;
		}

		public override SegmentType GetSegmentType()
		{
			return SegmentType.CALIBRATION_DATA_EXTENSION_SEGMENT;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsInitialized()
		{
			bool initialized;
			if (m_calDataExtension.get() == null)
			{
				initialized = false;
			}
			else
			{
				initialized = true;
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
			loader_DataSerializerMemberSelection = this.m_loader.GetDataSerializer();
			// Code 13 is the default outcome; only the nested V1 load or the allocation branch
			// overwrites it. A wrong family, a short block or a version mismatch therefore all end
			// with err 13 and -1.
			err = 13;
			// The second test already implies the first: at least 9 bytes are needed before the
			// words at offsets 0 and 4 are read. An 8-byte block is rejected.
			if (loader_GetDetectedTIDeviceFamilyMemberSelection == TI_FAMILY.TI_FAMILY_OMAP && dataSize > 0 && dataSize > 8)
			{
				uint embeddedVersion;
				uint embeddedSize;
				// Both header words are read through the loader's serializer, so its byte order
				// applies.
				embeddedVersion = loader_DataSerializerMemberSelection.U32FromBuffer((byte*)dataPtr, 0);
				embeddedSize = loader_DataSerializerMemberSelection.U32FromBuffer((byte*)dataPtr, 4);
				// Only version 1 with an embedded size of 56 is accepted; anything else leaves err
				// at 13.
				if (embeddedVersion == 1 && embeddedSize == 56u)
				{
					try
					{
						m_calDataExtension.reset(new NemesisCalDataExtension_V1(this, TI_FAMILY.TI_FAMILY_OMAP, data));
					}
					catch(OutOfMemoryException)
					{
						// Allocation failure leaves the handle empty, which the next check turns
						// into err 8.
						m_calDataExtension.reset(null);
					}
					if (m_calDataExtension.get() == null)
					{
						err = 8;
					}
					else
					{
						result = m_calDataExtension.op_MemberSelection().LoadFromTopLevelData(data, reload, ref err);
					}
				}
				// The nested load's result is returned only when it reported err 0.
				if (err == 0)
				{
					return result;
				}
			}
			// Every failure path discards the held object and returns -1, whatever result the
			// nested load produced.
			m_calDataExtension.reset(null);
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
