/*
 * Opens a FileStream and keeps it behind a GCHandle pointer in m_fileHandle, which StreamOf turns
 * back into the stream for every later call. Writes collect in m_rawBuffer up to m_WritePos and
 * reach the file through FlushWriteCache when the buffer fills, when a write jumps to another
 * offset, when flush is asked or when the file is closed. Reads clear the reader cache and go
 * straight to the stream. m_realFilePos is the file offset the buffered bytes start at, so
 * m_realFilePos + m_WritePos is where the next contiguous write lands.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using SmartHandles;

namespace Selmetra.Thermography.LibSupport1
{
    internal unsafe partial class BufferedIO_File
    {
        /// <summary>
        /// Opens a file for reading, or creates it for writing. err is 0, 2 for a missing file, 5 for
        /// a file that cannot be opened as asked (read-only, in use) and 87 for a bad argument. The
        /// handle is the opened stream, kept behind m_fileHandle until the object is disposed.
        /// </summary>
        public BufferedIO_File(string fileName, bool forWriting, int bufferSize, ref int err)
        {
            m_buffer = new MemoryBlockHandle();
            // A size of zero or below falls back to a 64 KiB buffer.
            m_bufferSize = bufferSize > 0 ? bufferSize : 65536;
            m_readerMode = !forWriting;
            err = 0;
            if (string.IsNullOrEmpty(fileName))
            {
                err = 87;
                return;
            }
            try
            {
                FileStream stream = forWriting
                    ? new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None)
                    : new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                // The GCHandle keeps the stream reachable while only a raw pointer is stored;
                // CloseFile frees it, and without that the stream would stay alive.
                m_fileHandle = (void*)GCHandle.ToIntPtr(GCHandle.Alloc(stream));
                err = InitBuffer();
            }
            catch (FileNotFoundException) { err = 2; }
            catch (DirectoryNotFoundException) { err = 3; }
            catch (UnauthorizedAccessException) { err = 5; }
            catch (IOException) { err = 5; }
        }

        private static FileStream StreamOf(void* fileHandle)
        {
            // Both null and -1 count as no open file, so callers get 0, null or error 6 instead of
            // an exception.
            if (fileHandle == null || (nint)fileHandle == -1)
                return null;
            return GCHandle.FromIntPtr((IntPtr)fileHandle).Target as FileStream;
        }

        public virtual int GetDataSizeBytes()
        {
            FileStream stream = StreamOf(m_fileHandle);
            if (stream == null)
                return 0;
            // In writer mode, bytes still in the buffer count: a 100-byte file with m_realFilePos
            // 100 and 20 buffered bytes reports 120.
            long length = Math.Max(stream.Length, m_readerMode ? 0 : m_realFilePos + m_WritePos);
            // Files beyond int.MaxValue bytes report int.MaxValue.
            return (int)Math.Min(length, int.MaxValue);
        }

        /// <summary>Writes at streamOffset through the write buffer; flush writes the buffer through at once.</summary>
        public virtual int Write(byte* data, int sizeBytes, int streamOffset, bool flush)
        {
            if ((data == null && sizeBytes > 0) || sizeBytes < 0 || streamOffset < 0)
                return 87;
            if (!IsReadyForIO())
                return 5023;
            int err = BecomeWriter();
            if (err != 0)
                return err;
            // A write that does not continue right after the buffered bytes first flushes them, so
            // they land at their own offset, and only then moves the file position.
            if (streamOffset != m_realFilePos + m_WritePos)
            {
                if ((err = FlushWriteCache()) != 0)
                    return err;
                StreamOf(m_fileHandle).Position = streamOffset;
                m_realFilePos = streamOffset;
            }
            while (sizeBytes > 0)
            {
                // Each pass copies at most the free buffer space; a full buffer is flushed before
                // the next pass.
                int chunk = Math.Min(sizeBytes, GetAvailableWriteSpace());
                Buffer.MemoryCopy(data, m_rawBuffer + m_WritePos, chunk, chunk);
                m_WritePos += chunk;
                data += chunk;
                sizeBytes -= chunk;
                if (GetAvailableWriteSpace() == 0 && (err = FlushWriteCache()) != 0)
                    return err;
            }
            if (flush && (err = FlushWriteCache()) != 0)
                return err;
            return 0;
        }

        /// <summary>Reads from streamOffset; 38 when the file holds fewer bytes than asked.</summary>
        public virtual int Read(byte* data, int sizeBytes, int streamOffset)
        {
            if ((data == null && sizeBytes > 0) || sizeBytes < 0 || streamOffset < 0)
                return 87;
            if (!IsReadyForIO())
                return 5023;
            int err = BecomeReader();
            if (err != 0)
                return err;
            FileStream stream = StreamOf(m_fileHandle);
            // The whole range is checked before anything is read, so a short file leaves the
            // destination untouched and returns 38.
            if ((long)streamOffset + sizeBytes > stream.Length)
                return 38;
            ClearReaderCache();
            stream.Position = streamOffset;
            // One managed chunk of at most m_bufferSize bytes is reused per pass: 200000 bytes
            // with a 65536-byte buffer take four passes, the last of 3392 bytes.
            byte[] chunk = new byte[Math.Min(sizeBytes, m_bufferSize)];
            while (sizeBytes > 0)
            {
                int n = stream.Read(chunk, 0, Math.Min(sizeBytes, chunk.Length));
                if (n <= 0)
                    return 38;
                Marshal.Copy(chunk, 0, (IntPtr)data, n);
                data += n;
                sizeBytes -= n;
            }
            // After the read, m_realFilePos follows the stream, which now stands right after the
            // bytes read.
            m_realFilePos = stream.Position;
            return 0;
        }

        /// <summary>Takes the position of the file as the real position (refresh) or marks it unknown (-1).</summary>
        private int ObtainFilePos(bool refresh)
        {
            FileStream stream = StreamOf(m_fileHandle);
            if (stream == null)
                return 6;
            m_realFilePos = refresh ? stream.Position : -1;
            return 0;
        }

        private static int InternalWrite(void* fileHandle, byte* buffer, int sizeBytes, ref int bytesWritten)
        {
            bytesWritten = 0;
            FileStream stream = StreamOf(fileHandle);
            if (stream == null)
                return 6;
            try
            {
                // FileStream.Write takes a managed array, so the unmanaged bytes are copied first;
                // each call is flushed to the file, and bytesWritten stays 0 when an IOException
                // gives 112.
                byte[] chunk = new byte[sizeBytes];
                Marshal.Copy((IntPtr)buffer, chunk, 0, sizeBytes);
                stream.Write(chunk, 0, sizeBytes);
                stream.Flush();
                bytesWritten = sizeBytes;
                return 0;
            }
            catch (IOException)
            {
                return 112;
            }
        }

        /// <summary>Flushes what is still buffered and closes the file.</summary>
        private void CloseFile()
        {
            if (m_fileHandle == null)
                return;
            // A writer flushes its buffered bytes before the stream is disposed; the flush result
            // is not checked.
            if (!m_readerMode)
                FlushWriteCache();
            GCHandle handle = GCHandle.FromIntPtr((IntPtr)m_fileHandle);
            (handle.Target as FileStream)?.Dispose();
            // Clearing the handle after Free makes a second CloseFile return at once.
            handle.Free();
            m_fileHandle = null;
        }
    }
}
