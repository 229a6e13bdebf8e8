/*
 * Host side of the IS2 host/proxy pair. It keeps the raw IS2 bytes in m_cachedData together with
 * per-segment state: device family, version, cache offset and cookie, which IS2DataProxy's
 * constructor fills in. GetIS2DataSizeBytes reports the cached block's allocated size,
 * ReleaseIS2Data drops it, and AllocateIS2DataBlock replaces it with a new block and returns its
 * raw pointer. That pointer stays usable only until the next release or allocation. Disposal frees
 * m_dataCopy and m_cachedData after the base class has cleared its host and proxy links.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using SmartHandles;

namespace Selmetra.Thermography.IS2
{
    internal partial class IS2DataHost : IS2DataRoot, IIRRelatedData
    {
        public TI_FAMILY m_tiDeviceFamily;
        public uint m_segmentVersion;
        /// <summary>
        /// -1 after ReleaseIS2Data; IS2DataProxy's constructor sets it to 0.
        /// </summary>
        public int m_cachedDataOffset;
        public long m_cachedDataCookie;
        /// <summary>
        /// The handle objects never change; only the block they hold is swapped through reset or
        /// op_Assign.
        /// </summary>
        public readonly MemoryBlockHandle m_cachedData;
        public readonly MemoryBlockHandle m_dataCopy;

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsInitialized()
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool RequiresOnDemandLoad()
        {
            return false;
        }

        public override uint GetIS2DataSizeBytes()
        {
            // Reports 0 when no block is cached, so callers can test size alone.
            uint numAllocatedBytes = m_cachedData.get() == null ? 0U : m_cachedData.op_MemberSelection().GetNumAllocatedBytes();
            GC.KeepAlive(this);
            return numAllocatedBytes;
        }

        public override void ReleaseIS2Data()
        {
            m_cachedData.reset(null);
            m_cachedDataOffset = -1;
            m_cachedDataCookie = 0L;
        }

        public override unsafe void* AllocateIS2DataBlock(uint blockSizeBytes)
        {
            // Releasing first frees the previous block and resets offset and cookie before the new
            // block is installed.
            ReleaseIS2Data();
            m_cachedData.reset(MemoryBlock.New(blockSizeBytes));
            void* memoryPtrDirect = m_cachedData.op_MemberSelection().GetMemoryPtrDirect();
            GC.KeepAlive(this);
            return memoryPtrDirect;
        }

        public void ResetHostState()
        {
        }

        /// <summary>
        /// Order on disposal: base.Dispose(true) clears the links, then m_dataCopy and then
        /// m_cachedData are freed. The nested finally blocks make each later step run even if an
        /// earlier one throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    return;
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        try
                        {
                            ((IDisposable)m_dataCopy).Dispose();
                        }
                        finally
                        {
                            ((IDisposable)m_cachedData).Dispose();
                        }
                    }
                }
            }
            base.Dispose(false);
        }
    }
}
