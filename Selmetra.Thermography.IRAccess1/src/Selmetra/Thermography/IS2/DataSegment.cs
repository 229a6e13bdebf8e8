/*
 * Base class for IS2 data segments. It holds a demand loader and gives default answers that
 * subclasses override: not initialized, no direct-to-file serialization, null segment type and no
 * identity. SerializeToFile picks one of two write paths. A segment without direct serialization
 * is rendered into a MemoryBlock by GetSerializedSegmentData and written at the given offset. A
 * segment with direct serialization that acts as a data host hands the write to its proxy.
 * AllocateMemForSerialization sizes a block from GetSegmentSize, and the version helpers split a
 * 32-bit version into a low-16-bit major part and a high-16-bit minor part.
 */
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using SmartHandles;

namespace Selmetra.Thermography.IS2
{
    internal abstract class DataSegment : IS2DataHost
    {
        /// <summary>
        /// Source of the serializer for this segment; set only by the protected constructor and set
        /// to null on disposal, so GetLoader returns null afterwards.
        /// </summary>
        protected DemandLoad_Interface m_loader;

        protected DataSegment(DemandLoad_Interface loader)
        {
            m_loader = loader;
        }

        /// <summary>
        /// Being private, this constructor forces every derived class to go through the constructor
        /// that takes a loader.
        /// </summary>
        private DataSegment()
        {
        }

        /// <summary>
        /// Asks the loader for the serializer, so it throws NullReferenceException if the segment
        /// was built with a null loader or has been disposed.
        /// </summary>
        protected virtual DataSerializer GetImageTypeSpecificSerializer()
        {
            DataSerializer imageTypeSpecificSerializer = m_loader.GetDataSerializer();
            GC.KeepAlive(this);
            return imageTypeSpecificSerializer;
        }

        /// <summary>
        /// Default returns 50, the same code the other default members of this class report when a
        /// subclass supplies no behaviour.
        /// </summary>
        protected virtual int DoOnDemandLoading()
        {
            return 50;
        }

        /// <summary>
        /// A size of 0 makes AllocateMemForSerialization fail with -2000, so subclasses that
        /// serialize through a memory block must override this.
        /// </summary>
        public virtual int GetSegmentSize(int fileOffset)
        {
            return 0;
        }

        /// <summary>
        /// Same reset as IS2DataHost.ReleaseIS2Data: frees the cached block, offset -1 marks
        /// nothing cached, cookie goes back to 0.
        /// </summary>
        protected void ClearCachedData()
        {
            m_cachedData.reset(null);
            m_cachedDataOffset = -1;
            m_cachedDataCookie = 0L;
        }

        public DemandLoad_Interface GetLoader()
        {
            return m_loader;
        }

        /// <summary>
        /// Default reports error 50 and returns -1; only subclasses that can parse nested data
        /// succeed here.
        /// </summary>
        public virtual unsafe int LoadFromNestedData(void* dataBuffer, int bufferSizeBytes, ref int err)
        {
            err = 50;
            return -1;
        }

        /// <summary>
        /// Default yields null with error 50; SerializeToFile then returns -1 and leaves err at 50.
        /// </summary>
        public virtual MemoryBlock GetSerializedSegmentData(int fileOffset, ref int err)
        {
            err = 50;
            return null;
        }

        /// <summary>
        /// Returns the number of bytes written, or -1 with err set. Checks run in order: a null
        /// stream or negative offset gives 87, an uninitialized segment gives 5023, and only then
        /// is the write path chosen.
        /// </summary>
        public override unsafe int SerializeToFile(BufferedIO outStream, int outStreamOffset, ref int err)
        {
            if (outStream != null && 0 <= outStreamOffset)
            {
                if (!IsInitialized())
                {
                    err = 5023;
                    return -1;
                }
                if (!SupportsDirectToFileSerialization())
                {
                    // The handle owns the returned block and frees it in the finally on every
                    // exit, including the early return for null.
                    MemoryBlockHandle serializedData = new MemoryBlockHandle(GetSerializedSegmentData(outStreamOffset, ref err));
                    try
                    {
                        if (serializedData.get() == null)
                        {
                            GC.KeepAlive(this);
                            return -1;
                        }
                        // Writes the whole allocated size of the block at the requested offset, so
                        // the block must hold exactly the segment bytes.
                        int writeResult = outStream.Write((byte*)serializedData.op_MemberSelection().GetMemoryPtrDirect(),
                          (int)serializedData.op_MemberSelection().GetNumAllocatedBytes(), outStreamOffset, true);
                        // err takes the write result directly, so a successful write leaves err at
                        // 0.
                        err = writeResult;
                        if (writeResult != 0)
                        {
                            GC.KeepAlive(this);
                            return -1;
                        }
                        // Reports the allocated size, not a separately counted length; e.g. a
                        // 128-byte block reports 128.
                        int serializedSize = (int)serializedData.op_MemberSelection().GetNumAllocatedBytes();
                        GC.KeepAlive(this);
                        return serializedSize;
                    }
                    finally
                    {
                        ((IDisposable)serializedData).Dispose();
                    }
                }
                // Direct serialization is done by the proxy only when this object is the host
                // (m_dataHost is itself and m_dataProxy is not).
                if (OperatesAsDataHost())
                {
                    IS2DataRoot dataProxy = m_dataProxy;
                    if (dataProxy != null)
                    {
                        int serializedSize = dataProxy.SerializeToFile(outStream, outStreamOffset, ref err);
                        GC.KeepAlive(this);
                        return serializedSize;
                    }
                    // A host without a proxy reports 5023, the same code as an uninitialized
                    // segment.
                    err = 5023;
                    GC.KeepAlive(this);
                    return -1;
                }
                // A segment that supports direct serialization but is not a host has no write path
                // and gets error 50.
                err = 50;
                return -1;
            }
            err = 87;
            return -1;
        }

        public virtual IIRRelatedData GetDataInterface()
        {
            return this;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsInitialized()
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SupportsDirectToFileSerialization()
        {
            return false;
        }

        public virtual SegmentType GetSegmentType()
        {
            return SegmentType.NullSegment;
        }

        /// <summary>
        /// Truncates to the low 16 bits, giving the same value as ExtractMajorSegmentVersion.
        /// </summary>
        public virtual ushort GetSegmentVer()
        {
            ushort segmentVersion = (ushort)m_segmentVersion;
            GC.KeepAlive(this);
            return segmentVersion;
        }

        public virtual uint GetSegmentVer32()
        {
            return m_segmentVersion;
        }

        public virtual int GetIdentityPriority()
        {
            return -1;
        }

        /// <summary>
        /// A segment is an identity segment when its priority is 0 or more; the default priority of
        /// -1 makes it not one.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsIdentity()
        {
            int isIdentity;
            if (GetIdentityPriority() < 0)
                isIdentity = 0;
            else
                isIdentity = 1;
            return isIdentity != 0;
        }

        /// <summary>
        /// Default feeds nothing to the generator: identity segments report 50, other segments
        /// report 5023.
        /// </summary>
        public virtual int FeedIdentityData(UUIDGenerator uuidGenerator)
        {
            int result;
            if (IsIdentity())
                result = 50;
            else
                result = 5023;
            return result;
        }

        /// <summary>
        /// Example: 0x00030002 gives major 2 here and minor 3 from ExtractMinorSegmentVersion.
        /// </summary>
        public static ushort ExtractMajorSegmentVersion(uint segmentVersion32)
        {
            return (ushort)segmentVersion32;
        }

        public static ushort ExtractMinorSegmentVersion(uint segmentVersion32)
        {
            return (ushort)(segmentVersion32 >> 16);
        }

        /// <summary>
        /// Sets err to 0 on success, -2000 when the segment is uninitialized or reports a size of 0
        /// or less, and 8 when MemoryBlock.New returns null. Example: GetSegmentSize returning 128
        /// yields a 128-byte block.
        /// </summary>
        protected virtual MemoryBlock AllocateMemForSerialization(int fileOffset, ref int err)
        {
            err = 0;
            if (!IsInitialized())
            {
                err = -2000;
                return null;
            }
            int segmentSize = GetSegmentSize(fileOffset);
            if (segmentSize <= 0)
            {
                err = -2000;
                return null;
            }
            MemoryBlock memoryBlock = MemoryBlock.New((uint)segmentSize);
            if (memoryBlock == null)
            {
                err = 8;
                GC.KeepAlive(this);
                return null;
            }
            err = 0;
            return memoryBlock;
        }

        /// <summary>
        /// On the disposing path the loader is cleared and base.Dispose(true) still runs from the
        /// finally; otherwise only base.Dispose(false) runs.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    m_loader = null;
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }
}
