/*
 * Parses and keeps a segment of 16-bit sensor pixels in one of two versions. Version 1 is a
 * 12-byte header followed by raw pixels. Version 2 has a 20-byte header followed by a high block
 * and a low block. LoadFromTopLevelData checks the header and block sizes, then stores the raw
 * bytes, trimmed to their valid length, in m_cachedData. SerializeToFile writes those bytes back
 * unchanged. Pixel access and identity hashing first call ChangeYDataFormat(false) and then read
 * m_decompressedPixelData, so the cached raw bytes and the decompressed copy coexist.
 */
using System;
using System.Runtime.InteropServices;
using SmartHandles;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;
namespace Selmetra.Thermography.IS2
{
    internal partial class YDataSegment : DataSegment, IIRSensorData
    {
        /// <summary>
        /// m_dataIsInStorageFormat is set by a successful load, and FeedIdentityData requires it
        /// before hashing.
        /// </summary>
        protected bool m_compressionAllowed;
        protected bool m_dataIsInStorageFormat;
        protected ushort m_irSensorWidth;
        protected ushort m_irSensorHeight;
        /// <summary>
        /// Version 2 only. m_highDataSize stays 0 when the high block spans the full pixel count,
        /// while a low size of 0 is replaced by the pixel count.
        /// </summary>
        protected int m_highDataSize;
        protected int m_lowDataSize;
        protected float m_scale;
        /// <summary>
        /// Decompressed pixel buffer read by GetIRSensorDataPtrDirect and FeedIdentityData and
        /// emptied by ClearDecompressedData.
        /// </summary>
        protected readonly MemoryBlockHandle m_decompressedPixelData;
        private const short MIN_SENSOR_VALUE = -16384;
        private const short MAX_SENSOR_VALUE = 16383;
        
        private void ClearDecompressedData()
        {
            m_decompressedPixelData.reset(null);
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsInitialized()
        {
            // True only for segment version 1 or 2 with a 160x120 or 320x240 sensor, the same
            // combinations that LoadFromTopLevelData accepts.
            ushort segmentVer = GetSegmentVer();
            bool initialized = false;
            if (segmentVer == 1 || segmentVer == 2)
            {
                initialized = (m_irSensorWidth == 160 && m_irSensorHeight == 120)
                    || (m_irSensorWidth == 320 && m_irSensorHeight == 240);
            }
            GC.KeepAlive(this);
            return initialized;
        }

        public override IIRRelatedData GetDataInterface()
        {
            return this;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool SupportsDirectToFileSerialization()
        {
            return true;
        }

        public override SegmentType GetSegmentType()
        {
            return SegmentType.SEGMENT_YDATA;
        }

        public override ushort GetSegmentVer()
        {
            ushort result = (ushort)m_segmentVersion;
            GC.KeepAlive(this);
            return result;
        }

        public override int GetIdentityPriority()
        {
            return 0;
        }

        /// <summary>
        /// Works only on a loaded, initialized segment. It decompresses the pixels and feeds all
        /// bytes of the decompressed buffer into the UUID generator; otherwise it returns 5023
        /// without touching the generator.
        /// </summary>
        public override unsafe int FeedIdentityData(UUIDGenerator uuidGenerator)
        {
            if (IsInitialized() && m_dataIsInStorageFormat)
            {
                ChangeYDataFormat(false);
                byte* pBlock = (byte*)m_decompressedPixelData.op_MemberSelection().GetMemoryPtrDirect();
                uint numAllocatedBytes = m_decompressedPixelData.op_MemberSelection().GetNumAllocatedBytes();
                int result = uuidGenerator.StartContinueGeneration(pBlock, numAllocatedBytes);
                GC.KeepAlive(this);
                return result;
            }
            return 5023;
        }

        /// <summary>
        /// The common header has U16 version at 0, height at 2, width at 4 and bits per pixel at 6,
        /// then a float scale at 8. Every rejection sets err 13 and returns -1.
        /// </summary>
        public override unsafe int LoadFromTopLevelData(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] bool reload, ref int err)
        {
            byte* buffer = (byte*)data.op_MemberSelection().GetMemoryPtrDirect();
            int size = (int)data.op_MemberSelection().GetNumAllocatedBytes();
            if (size > 0 && size >= 12)
            {
                bool compressionAllowed = false;
                int highDataSize = -1;
                int lowDataSize = -1;
                ushort version = m_loader.GetDataSerializer().U16FromBuffer(buffer, 0);
                ushort height = m_loader.GetDataSerializer().U16FromBuffer(buffer, 2);
                ushort width = m_loader.GetDataSerializer().U16FromBuffer(buffer, 4);
                ushort bitsPerPixel = m_loader.GetDataSerializer().U16FromBuffer(buffer, 6);
                float scale = m_loader.GetDataSerializer().FloatFromBuffer(buffer, 8);
                // For version 1, dataEnd stays 12; version 2 moves it to the end of the low block.
                int dataEnd = 12;
                if (version != 1 && version != 2)
                {
                    err = 13;
                    GC.KeepAlive(this);
                    return -1;
                }
                bool knownSensorSize = (width == 160 && height == 120) || (width == 320 && height == 240);
                if (!knownSensorSize || bitsPerPixel != 16)
                {
                    err = 13;
                    GC.KeepAlive(this);
                    return -1;
                }
                // Example: 160x120 gives pixelCount 19200, so version 1 needs at least 19200*2+12
                // = 38412 bytes.
                int pixelCount = width * height;
                if (version == 1)
                {
                    if (pixelCount * 2 + 12 > size)
                    {
                        err = 13;
                        return -1;
                    }
                }
                else
                {
                    // Version 2 needs 20 bytes: the 12 common bytes plus the U32 high and low
                    // block sizes at offsets 12 and 16.
                    if (20 > size)
                    {
                        err = 13;
                        return -1;
                    }
                    int highSize = (int)m_loader.GetDataSerializer().U32FromBuffer(buffer, 12);
                    int lowSize = (int)m_loader.GetDataSerializer().U32FromBuffer(buffer, 16);
                    // A size of 0 means the block spans pixelCount bytes, and a nonzero size must
                    // be below pixelCount. A U32 above int range turns negative here and is then
                    // rejected by the range checks that follow.
                    if (highSize >= pixelCount || lowSize >= pixelCount)
                    {
                        err = 13;
                        GC.KeepAlive(this);
                        return -1;
                    }
                    // Example at 160x120 with highSize 0 and lowSize 5000: the high block is 19200
                    // bytes from offset 20, and the low block runs from 19220 to 24220.
                    int highBlockSize = (highSize != 0) ? highSize : pixelCount;
                    if (highBlockSize + 20 > size || highBlockSize + 20 <= 20)
                    {
                        err = 13;
                        return -1;
                    }
                    highDataSize = highSize;
                    int lowStart = highBlockSize + 20;
                    int lowEnd = lowStart + ((lowSize != 0) ? lowSize : pixelCount);
                    if (lowEnd > size || lowEnd <= lowStart)
                    {
                        err = 13;
                        return -1;
                    }
                    lowDataSize = lowSize;
                    dataEnd = lowEnd;
                    compressionAllowed = true;
                }
                // Four more bytes are required after dataEnd; the second test rejects int
                // overflow. The value read there is discarded.
                if (dataEnd + 4 <= size && dataEnd + 4 > dataEnd)
                {
                    m_loader.GetDataSerializer().U32FromBuffer(buffer, dataEnd);
                    // State is committed only after every check, so a rejected buffer leaves the
                    // fields unchanged.
                    m_segmentVersion = version;
                    m_dataIsInStorageFormat = true;
                    m_compressionAllowed = compressionAllowed;
                    m_irSensorWidth = width;
                    m_irSensorHeight = height;
                    m_scale = scale;
                    if (GetSegmentVer() == 2)
                    {
                        m_highDataSize = highDataSize;
                        if (0 == lowDataSize)
                        {
                            m_lowDataSize = pixelCount;
                        }
                        else
                        {
                            m_lowDataSize = lowDataSize;
                        }
                    }
                    // A buffer longer than pixelCount*2+16 is replaced by a copy of only its valid
                    // bytes. Version 1 keeps pixelCount*2+12+4 bytes (38416 at 160x120); version 2
                    // keeps high + low + 20 + 4 (24224 in the example above). The method still
                    // returns the full incoming size.
                    if ((uint)(m_irSensorHeight * m_irSensorWidth * 2 + 16) < (uint)size)
                    {
                        uint validSize = 12u;
                        if (GetSegmentVer() == 1)
                        {
                            validSize = (uint)m_irSensorHeight * m_irSensorWidth * 2u + 12u;
                        }
                        else if (GetSegmentVer() == 2)
                        {
                            validSize = (uint)(((m_highDataSize != 0) ? m_highDataSize : pixelCount) + m_lowDataSize + 20);
                        }
                        validSize += 4u;
                        using (MemoryBlockHandle clone = new MemoryBlockHandle(MemoryBlock.NewCopyOfMemory(data.op_MemberSelection().GetMemoryPtrDirect(), validSize)))
                        {
                            data.reset(clone.release());
                        }
                    }
                    // m_cachedData now holds the raw bytes, trimmed or not, and m_cachedDataOffset
                    // 12 is the common header length.
                    m_cachedData.reset(data.release());
                    m_cachedDataOffset = 12;
                    m_cachedDataCookie = 0L;
                    err = 0;
                    return size;
                }
                err = 13;
                return -1;
            }
            err = 13;
            GC.KeepAlive(this);
            return -1;
        }

        /// <summary>
        /// Writes the cached raw segment at outStreamOffset. A null stream or negative offset gives
        /// err 87, and an uninitialized segment gives err 5023.
        /// </summary>
        public override unsafe int SerializeToFile(BufferedIO outStream, int outStreamOffset, ref int err)
        {
            if (outStream != null && outStreamOffset >= 0)
            {
                if (!IsInitialized())
                {
                    err = 5023;
                    return -1;
                }
                // A nonzero incoming err aborts without writing, so callers must pass err as 0.
                if (err != 0)
                {
                    return -1;
                }
                // The whole cached block is written, header included, so its length is the size
                // left after LoadFromTopLevelData's trimming.
                int blockSize = GetValidBlockSize();
                byte* pData = (byte*)m_cachedData.op_MemberSelection().GetMemoryPtrDirect();
                err = outStream.Write(pData, blockSize, outStreamOffset, true);
                if (err != 0)
                {
                    GC.KeepAlive(this);
                    return -1;
                }
                return blockSize;
            }
            err = 87;
            return -1;
        }

        public virtual ushort GetIRDataWidth()
        {
            return m_irSensorWidth;
        }

        public virtual ushort GetIRDataHeight()
        {
            return m_irSensorHeight;
        }

        /// <summary>
        /// frameIndex is not used. Pixels are decompressed on demand; a nonzero result from
        /// ChangeYDataFormat is returned in err along with a null pointer.
        /// </summary>
        public virtual unsafe short* GetIRSensorDataPtrDirect(int frameIndex, ref int err)
        {
            if (!IsInitialized())
            {
                err = 5023;
                return null;
            }
            int result = ChangeYDataFormat(false);
            err = result;
            if (result != 0)
            {
                return null;
            }
            void* memoryPtrDirect = m_decompressedPixelData.op_MemberSelection().GetMemoryPtrDirect();
            GC.KeepAlive(this);
            return (short*)memoryPtrDirect;
        }

        /// <summary>
        /// Same result as GetIRSensorDataPtrDirect.
        /// </summary>
        public unsafe short* GetYDataPtrDirect(int frameIndex, ref int err)
        {
            return GetIRSensorDataPtrDirect(frameIndex, ref err);
        }

        public virtual void SetAreaSubsetDefinition(ICameraAvailableIRData subsetSegment)
        {
        }

        /// <summary>
        /// The byte count of m_cachedData, which is what SerializeToFile writes.
        /// </summary>
        protected int GetValidBlockSize()
        {
            uint numAllocatedBytes = m_cachedData.op_MemberSelection().GetNumAllocatedBytes();
            GC.KeepAlive(this);
            return (int)numAllocatedBytes;
        }

        protected static int GetMinSegmentSize()
        {
            return 12;
        }

        /// <summary>
        /// The nested finally blocks make base.Dispose and the pixel handle's Dispose run even if
        /// an earlier step throws. When disposing is false, only the base is called.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ClearDecompressedData();
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        ((IDisposable)m_decompressedPixelData).Dispose();
                    }
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
