/*
 * Converts 16-, 32- and 64-bit integers and floats to and from bytes at an offset in the
 * serializer's byte order. Get and Put build values one byte at a time, so the platform's own
 * order and the alignment of the offset do not matter. ChangeEndianess instead reverses whole
 * arrays of elements in place, and MustSwap tells whether the serializer's order differs from the
 * platform's.
 */
using System;

namespace Selmetra.Thermography.LibSupport1
{
    /// <summary>
    /// Reads and writes numbers at byte offsets of a buffer in the byte order of a file: the
    /// serializer's own order, which need not be the platform's.
    /// </summary>
    internal unsafe class DataSerializer
    {
        private readonly bool m_littleEndian;

        public static readonly DataSerializer bigEndianDataSerializer = new DataSerializer(false);
        public static readonly DataSerializer littleEndianDataSerializer = new DataSerializer(true);

        public DataSerializer(bool littleEndian)
        {
            m_littleEndian = littleEndian;
        }

        public bool IsLittleEndianSerializer()
        {
            return m_littleEndian;
        }

        public static bool IsLittleEndianPlatform()
        {
            return BitConverter.IsLittleEndian;
        }

        /// <summary>Reverses the bytes of numElements elements of elementSize bytes, in place.</summary>
        public static void ChangeEndianess(void* data, uint numElements, uint elementSize)
        {
            byte* p = (byte*)data;
            // Elements of one byte or a null pointer leave the data unchanged.
            if (p == null || elementSize < 2)
                return;
            for (uint e = 0; e < numElements; e++, p += elementSize)
            {
                // Bytes are swapped from both ends toward the middle; in an odd-sized element the
                // middle byte stays.
                for (uint i = 0, j = elementSize - 1; i < j; i++, j--)
                {
                    byte b = p[i];
                    p[i] = p[j];
                    p[j] = b;
                }
            }
        }

        private bool MustSwap()
        {
            return m_littleEndian != IsLittleEndianPlatform();
        }

        private ulong Get(byte* buffer, long offset, int size)
        {
            ulong v = 0;
            for (int i = 0; i < size; i++)
            {
                // Bytes are taken most significant first: little-endian bytes 0x34 0x12 read index
                // 1 then 0, giving 0x1234.
                int k = m_littleEndian ? size - 1 - i : i;
                v = (v << 8) | buffer[offset + k];
            }
            return v;
        }

        private void Put(byte* buffer, long offset, int size, ulong v)
        {
            for (int i = 0; i < size; i++)
            {
                // Byte i of the value, least significant first, goes to index i for little-endian
                // and size-1-i for big-endian: 0x1234 big-endian puts 0x34 at index 1 and 0x12 at
                // index 0.
                int k = m_littleEndian ? i : size - 1 - i;
                buffer[offset + k] = (byte)(v >> (8 * i));
            }
        }

        public ushort U16FromBuffer(byte* buffer, long offset) { return (ushort)Get(buffer, offset, 2); }
        /// <summary>
        /// The cast keeps the bit pattern, so 0xFFFE reads as -2.
        /// </summary>
        public short S16FromBuffer(byte* buffer, long offset) { return (short)Get(buffer, offset, 2); }
        public uint U32FromBuffer(byte* buffer, long offset) { return (uint)Get(buffer, offset, 4); }
        public int S32FromBuffer(byte* buffer, long offset) { return (int)Get(buffer, offset, 4); }
        public long S64FromBuffer(byte* buffer, long offset) { return (long)Get(buffer, offset, 8); }

        public float FloatFromBuffer(byte* buffer, long offset)
        {
            // The 32 bits are reinterpreted as a float, not converted as a number.
            int bits = S32FromBuffer(buffer, offset);
            return *(float*)&bits;
        }

        public void U16ToBuffer(byte* buffer, long offset, ushort value) { Put(buffer, offset, 2, value); }
        public void S16ToBuffer(byte* buffer, long offset, short value) { Put(buffer, offset, 2, (ushort)value); }
        public void U32ToBuffer(byte* buffer, long offset, uint value) { Put(buffer, offset, 4, value); }
        public void S32ToBuffer(byte* buffer, long offset, int value) { Put(buffer, offset, 4, (uint)value); }
        public void S64ToBuffer(byte* buffer, long offset, long value) { Put(buffer, offset, 8, (ulong)value); }

        public void FloatToBuffer(byte* buffer, long offset, float value)
        {
            Put(buffer, offset, 4, *(uint*)&value);
        }
    }
}
