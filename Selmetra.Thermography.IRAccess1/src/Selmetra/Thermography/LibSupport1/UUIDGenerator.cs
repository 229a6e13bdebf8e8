using System;
using System.Security.Cryptography;

namespace Selmetra.Thermography.LibSupport1
{
    /// <summary>
    /// Builds the identity of an image from the bytes its identity segments feed in: the same
    /// bytes, fed in the same order, give the same UUID (an MD5 name-based UUID).
    /// </summary>
    internal unsafe class UUIDGenerator : IDisposable
    {
        private readonly MD5 m_hash = MD5.Create();
        private bool m_started;

        /// <summary>Feeds numBytes bytes; returns 0, or 87 for a null or empty block.</summary>
        public int StartContinueGeneration(byte* data, uint numBytes)
        {
            if (data == null || numBytes == 0)
                return 87;
            byte[] chunk = new byte[numBytes];
            System.Runtime.InteropServices.Marshal.Copy((IntPtr)data, chunk, 0, (int)numBytes);
            m_hash.TransformBlock(chunk, 0, chunk.Length, null, 0);
            m_started = true;
            return 0;
        }

        /// <summary>The UUID of everything fed so far; Guid.Empty when nothing was fed.</summary>
        public Guid FinishGeneration()
        {
            if (!m_started)
                return Guid.Empty;
            m_hash.TransformFinalBlock(new byte[0], 0, 0);
            byte[] h = m_hash.Hash;
            h[6] = (byte)((h[6] & 0x0F) | 0x30);
            h[8] = (byte)((h[8] & 0x3F) | 0x80);
            m_started = false;
            return new Guid(h);
        }

        public void Dispose()
        {
            m_hash.Dispose();
        }
    }
}
