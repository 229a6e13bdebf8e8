/*
 * File-backed buffered stream that uses one buffer for both reading and writing and switches mode
 * on demand. In write mode m_WritePos counts bytes buffered since the last flush. In read mode
 * m_readCacheByteCount and m_readBufferPos bound the cached bytes not yet consumed. m_realFilePos
 * tracks the file position, and a negative value makes the mode methods call ObtainFilePos.
 * Switching to reading flushes pending writes first, while switching to writing drops the read
 * cache. Disposal closes the file and then frees the buffer.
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
    internal partial class BufferedIO_File : BufferedIO, IDisposable
    {
        protected bool m_readerMode;
        /// <summary>
        /// Both null and -1 count as no open file in IsValid and IsReadyForIO.
        /// </summary>
        protected unsafe void* m_fileHandle;
        protected int m_bufferSize;
        protected readonly MemoryBlockHandle m_buffer;
        protected unsafe byte* m_rawBuffer;
        protected long m_realFilePos;
        protected int m_readCacheByteCount;
        protected int m_readBufferPos;
        protected int m_WritePos;

        public virtual unsafe void* GetHandle()
        {
            return m_fileHandle;
        }

        public virtual int GetBufferSizeBytes()
        {
            return m_bufferSize;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsBufferReady()
        {
            int ready;
            if ((nint)m_rawBuffer == 0)
                ready = 0;
            else
                ready = 1;
            return ready != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsReadyForIO()
        {
            int ready = 0;
            if (IsBufferReady())
            {
                void* fileHandle = m_fileHandle;
                // Ready for I/O needs both an allocated buffer and a file handle that passes the
                // same test as IsValid.
                if (fileHandle != null && (nint)fileHandle != -1)
                    ready = 1;
            }
            GC.KeepAlive(this);
            return ready != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsValid()
        {
            int valid;
            void* handle = GetHandle();
            if (handle != null && (nint)handle != -1)
                valid = 1;
            else
                valid = 0;
            GC.KeepAlive(this);
            return valid != 0;
        }

        /// <summary>
        /// Allocates only once, because a non-null m_rawBuffer makes later calls return 0 at once.
        /// Returns 8 if the allocation fails.
        /// </summary>
        private unsafe int InitBuffer()
        {
            if (m_rawBuffer != null)
                return 0;
            m_buffer.reset(MemoryBlock.New((uint)m_bufferSize));
            if (m_buffer.get() == null)
            {
                GC.KeepAlive(this);
                return 8;
            }
            m_rawBuffer = (byte*)m_buffer.get().GetMemoryPtrDirect();
            GC.KeepAlive(this);
            return 0;
        }

        /// <summary>
        /// Already writing: only refreshes an unknown file position. From reading: cached unread
        /// bytes are dropped, not written back, before write mode starts.
        /// </summary>
        private int BecomeWriter()
        {
            if (!m_readerMode)
            {
                if (m_realFilePos >= 0L)
                    return 0;
                return ObtainFilePos(true);
            }
            m_readBufferPos = 0;
            m_readCacheByteCount = 0;
            return InitWriteMode();
        }

        /// <summary>
        /// From writing, pending bytes are flushed first; if the flush fails, the object stays in
        /// write mode and the flush error is returned.
        /// </summary>
        private int BecomeReader()
        {
            if (m_readerMode)
            {
                if (m_realFilePos >= 0L)
                    return 0;
                return ObtainFilePos(true);
            }
            int flushResult = FlushWriteCache();
            if (flushResult != 0)
                return flushResult;
            return InitReaderMode();
        }

        /// <summary>
        /// Example: 4096 bytes cached with 1000 consumed leaves 3096.
        /// </summary>
        private int GetReadCacheSize()
        {
            return m_readCacheByteCount - m_readBufferPos;
        }

        private int GetAvailableWriteSpace()
        {
            return m_bufferSize - m_WritePos;
        }

        /// <summary>
        /// m_realFilePos advances by the bytes actually written even when the write fails. On
        /// failure m_WritePos is kept, so the buffered bytes are still counted.
        /// </summary>
        private unsafe int FlushWriteCache()
        {
            int result;
            int writePos = m_WritePos;
            if (writePos == 0)
                return 0;
            int bytesWritten = 0;
            result = InternalWrite(m_fileHandle, m_rawBuffer, writePos, ref bytesWritten);
            m_realFilePos += bytesWritten;
            if (result != 0)
                return result;
            m_WritePos = 0;
            return 0;
        }

        /// <summary>
        /// Both mode initializers end by reading the file position again, so m_realFilePos is
        /// current after every mode switch.
        /// </summary>
        private int InitWriteMode()
        {
            m_WritePos = 0;
            m_readerMode = false;
            return ObtainFilePos(true);
        }

        private int InitReaderMode()
        {
            m_readBufferPos = 0;
            m_readCacheByteCount = 0;
            m_readerMode = true;
            return ObtainFilePos(true);
        }

        private void ClearReaderCache()
        {
            m_readBufferPos = 0;
            m_readCacheByteCount = 0;
        }

        /// <summary>
        /// The file is closed first, and the buffer is freed in the finally even if CloseFile
        /// throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    CloseFile();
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
