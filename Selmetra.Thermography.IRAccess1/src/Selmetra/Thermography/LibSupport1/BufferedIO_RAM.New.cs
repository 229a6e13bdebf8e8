/*
 * Holds the stream in one memory block that grows as needed. Write copies bytes to any offset and
 * extends the content size to the furthest byte written. Read copies only from within that content
 * size. Each call first switches the stream to writer or reader mode and records where it ended.
 */
using System;
using SmartHandles;

namespace Selmetra.Thermography.LibSupport1
{
    internal unsafe partial class BufferedIO_RAM
    {
        /// <summary>An empty stream in memory; it grows as it is written.</summary>
        public BufferedIO_RAM(bool readerMode)
        {
            m_buffer = new MemoryBlockHandle();
            m_readerMode = readerMode;
        }

        /// <summary>Writes at streamOffset, growing the buffer as needed; 87 for a bad argument, 8 out of memory.</summary>
        public virtual int Write(byte* data, int sizeBytes, int streamOffset, bool flush)
        {
            if ((data == null && sizeBytes > 0) || sizeBytes < 0 || streamOffset < 0)
                return 87;
            int err = InitBuffer();
            if (err == 0)
                err = BecomeWriter();
            if (err != 0)
                return err;
            // The end is summed in 64 bits so an offset near int.MaxValue cannot wrap negative and
            // pass the checks.
            long end = (long)streamOffset + sizeBytes;
            if (end > int.MaxValue)
                return 8;
            // Growth compares against the allocated size. For example, with 1000 bytes allocated,
            // a write ending at 1500 grows the block to 2000.
            if (end > m_bufferAllocatedSize && (err = Grow((int)end)) != 0)
                return err;
            Buffer.MemoryCopy(data, m_rawBuffer + streamOffset, sizeBytes, sizeBytes);
            m_WritePos = (int)end;
            // A rewrite below the stored end leaves the content size unchanged.
            if (end > m_bufferContentsSize)
                m_bufferContentsSize = (int)end;
            return 0;
        }

        /// <summary>Reads from streamOffset; 38 when the stream holds fewer bytes than asked.</summary>
        public virtual int Read(byte* data, int sizeBytes, int streamOffset)
        {
            if ((data == null && sizeBytes > 0) || sizeBytes < 0 || streamOffset < 0)
                return 87;
            if (!IsValid())
                return 5023;
            BecomeReader();
            // Bounded by content, not allocation, so spare capacity is never read.
            if ((long)streamOffset + sizeBytes > m_bufferContentsSize)
                return 38;
            Buffer.MemoryCopy(m_rawBuffer + streamOffset, data, sizeBytes, sizeBytes);
            m_ReadPos = streamOffset + sizeBytes;
            return 0;
        }

        /// <summary>Doubles the buffer (at least to minSize), keeping what it holds.</summary>
        private int Grow(int minSize)
        {
            long newSize = Math.Max(minSize, 2L * m_bufferAllocatedSize);
            // If doubling would pass int.MaxValue, the block grows to exactly minSize.
            if (newSize > int.MaxValue)
                newSize = minSize;
            MemoryBlock block = MemoryBlock.NewZeroed((uint)newSize);
            if (block == null)
                return 8;
            Buffer.MemoryCopy(m_rawBuffer, block.GetMemoryPtrDirect(), newSize, m_bufferContentsSize);
            m_buffer.reset(block);
            // Re-taken so later copies use the new block, not the replaced one.
            m_rawBuffer = (byte*)block.GetMemoryPtrDirect();
            m_bufferAllocatedSize = (int)newSize;
            return 0;
        }
    }
}
