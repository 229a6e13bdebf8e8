using SmartHandles;

namespace Selmetra.Thermography.IS2
{
    internal partial class IS2DataHost
    {
        /// <summary>A new host is its own host and holds no data.</summary>
        public IS2DataHost()
        {
            m_dataHost = this;
            m_cachedData = new MemoryBlockHandle();
            m_dataCopy = new MemoryBlockHandle();
            m_cachedDataOffset = -1;
        }

        public override unsafe byte* GetIS2DataPtr()
        {
            return m_cachedData.get() == null ? null : (byte*)m_cachedData.get().GetMemoryPtrDirect();
        }

        /// <summary>Keeps a copy of the data as it is now, replacing an older copy.</summary>
        public override unsafe bool CreateIS2DataCopy()
        {
            m_dataCopy.reset(null);
            if (m_cachedData.get() == null)
                return false;
            uint size = m_cachedData.get().GetNumAllocatedBytes();
            LibSupport1.MemoryBlock copy = LibSupport1.MemoryBlock.New(size);
            if (copy == null)
                return false;
            System.Buffer.MemoryCopy(m_cachedData.get().GetMemoryPtrDirect(), copy.GetMemoryPtrDirect(), size, size);
            m_dataCopy.reset(copy);
            return true;
        }

        /// <summary>Puts the copy back as the data; the copy is kept unless freeDataCopy.</summary>
        public override unsafe bool RestoreIS2DataFromItsCopy(bool freeDataCopy)
        {
            LibSupport1.MemoryBlock copy = m_dataCopy.get();
            if (copy == null)
                return false;
            if (freeDataCopy)
            {
                m_cachedData.reset(m_dataCopy.release());
                return true;
            }
            uint size = copy.GetNumAllocatedBytes();
            LibSupport1.MemoryBlock data = LibSupport1.MemoryBlock.New(size);
            if (data == null)
                return false;
            System.Buffer.MemoryCopy(copy.GetMemoryPtrDirect(), data.GetMemoryPtrDirect(), size, size);
            m_cachedData.reset(data);
            return true;
        }
    }
}
