/*
 * Proxy side of the IS2 host/proxy pair. The constructor links the proxy and a host both ways and
 * seeds the host's segment state with the supplied data block. After that, every data call
 * forwards to the host, so the proxy and the host read and write the same bytes. Because
 * m_dataHost points to the host and m_dataProxy to the proxy itself, OperatesAsDataProxy is true
 * for the proxy object.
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
    internal class IS2DataProxy : IS2DataRoot
    {
        /// <summary>
        /// Sets the links, then resets the host's version, cache offset and cookie to 0 and makes
        /// the host's cache hold the given block. If any step throws, the finally runs
        /// IS2DataRoot.Dispose(true), which nulls the links already set.
        /// </summary>
        protected IS2DataProxy(IS2DataHost host, TI_FAMILY tiDeviceFamily, MemoryBlockHandle data)
        {
            bool constructed = false;
            try
            {
                m_dataHost = host;
                // The host now refers back to this proxy, which is what DataSegment and
                // IsLoadedDataValid follow when they delegate through m_dataProxy.
                host.m_dataProxy = this;
                m_dataProxy = this;
                host.m_tiDeviceFamily = tiDeviceFamily;
                host.m_segmentVersion = 0U;
                host.m_cachedDataOffset = 0;
                host.m_cachedDataCookie = 0L;
                host.m_cachedData.op_Assign(data);
                GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Calls go through m_dataHost, typed as IS2DataRoot, so they dispatch to the host's
        /// overrides.
        /// </summary>
        public override unsafe byte* GetIS2DataPtr()
        {
            byte* dataPtr = m_dataHost.GetIS2DataPtr();
            GC.KeepAlive(this);
            return dataPtr;
        }

        public override uint GetIS2DataSizeBytes()
        {
            uint sizeBytes = m_dataHost.GetIS2DataSizeBytes();
            GC.KeepAlive(this);
            return sizeBytes;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool CreateIS2DataCopy()
        {
            bool created = m_dataHost.CreateIS2DataCopy();
            GC.KeepAlive(this);
            return created;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool RestoreIS2DataFromItsCopy([MarshalAs(UnmanagedType.U1)] bool freeDataCopy)
        {
            bool restored = m_dataHost.RestoreIS2DataFromItsCopy(freeDataCopy);
            GC.KeepAlive(this);
            return restored;
        }

        /// <summary>
        /// Releasing through the proxy frees the host's block, so the host and everything linked to
        /// it lose the data.
        /// </summary>
        public override void ReleaseIS2Data()
        {
            m_dataHost.ReleaseIS2Data();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The returned pointer belongs to the host's cached block and becomes invalid on the next
        /// release or allocation.
        /// </summary>
        public override unsafe void* AllocateIS2DataBlock(uint blockSizeBytes)
        {
            void* block = m_dataHost.AllocateIS2DataBlock(blockSizeBytes);
            GC.KeepAlive(this);
            return block;
        }
    }
}
