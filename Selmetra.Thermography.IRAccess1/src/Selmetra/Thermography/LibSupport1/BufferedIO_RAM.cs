/*
 * In-memory counterpart of the file stream with the same mode methods. The buffer is the whole
 * storage: GetDataSizeBytes reports the bytes of content, GetHandle returns null and
 * GetBufferSizeBytes returns 0. Mode switches only flip m_readerMode and keep separate read and
 * write positions. Valid and ready both just mean a buffer block exists, and InitBuffer uses 65536
 * bytes when no size was set.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport1;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using SmartHandles;

namespace Selmetra.Thermography.LibSupport1
{
    internal partial class BufferedIO_RAM : BufferedIO, IDisposable
    {
        protected bool m_readerMode;
        /// <summary>
        /// Capacity of the buffer, as opposed to m_bufferContentsSize, the number of bytes of
        /// content.
        /// </summary>
        protected int m_bufferAllocatedSize;
        protected int m_bufferContentsSize;
        protected readonly MemoryBlockHandle m_buffer;
        protected unsafe byte* m_rawBuffer;
        protected int m_WritePos;
        protected int m_ReadPos;

        public virtual unsafe void* GetHandle()
        {
            return null;
        }

        public virtual int GetBufferSizeBytes()
        {
            return 0;
        }

        public virtual int GetDataSizeBytes()
        {
            return m_bufferContentsSize;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsBufferReady()
        {
            return IsValid();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsReadyForIO()
        {
            return IsValid();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsValid()
        {
            int valid;
            if (m_buffer.get() == null)
                valid = 0;
            else
                valid = 1;
            GC.KeepAlive(this);
            return valid != 0;
        }

        /// <summary>
        /// Allocates once and resets both positions to 0. Returns 8 if the allocation fails.
        /// </summary>
        private unsafe int InitBuffer()
        {
            if (m_rawBuffer != null)
                return 0;
            if (0 == m_bufferAllocatedSize)
                m_bufferAllocatedSize = 65536;
            m_buffer.reset(MemoryBlock.New((uint)m_bufferAllocatedSize));
            if (m_buffer.get() == null)
            {
                GC.KeepAlive(this);
                return 8;
            }
            m_rawBuffer = (byte*)m_buffer.get().GetMemoryPtrDirect();
            m_ReadPos = 0;
            m_WritePos = 0;
            return 0;
        }

        /// <summary>
        /// Only the flag changes; read and write positions are left as they were.
        /// </summary>
        private int BecomeWriter()
        {
            if (!m_readerMode)
                return 0;
            m_readerMode = false;
            return 0;
        }

        private int BecomeReader()
        {
            if (m_readerMode)
                return 0;
            m_readerMode = true;
            return 0;
        }

        private int InitWriteMode()
        {
            m_readerMode = false;
            return 0;
        }

        private int InitReaderMode()
        {
            m_readerMode = true;
            return 0;
        }

        /// <summary>
        /// Frees the buffer on the disposing path; there is no file to close.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    return;
                }
                finally
                {
                    ((IDisposable)m_buffer).Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
