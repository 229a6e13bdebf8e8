namespace Selmetra.Thermography.LibSupport1
{
    /// <summary>Strings in the records: a length prefix, then the UTF-16 characters, in the file's byte order.</summary>
    internal static unsafe class MarshalHelper
    {
        /// <summary>
        /// Writes the character count in lenSize bytes (2 or 4) and the characters. Returns the bytes
        /// written, or -1 with err: 87 for a bad argument, 122 when it does not fit (unless
        /// isCapacityLimited, which cuts the string to fit).
        /// </summary>
        public static int SerializeStringIntoBuffer(void* buffer, int bufferSize, string s, byte lenSize, bool littleEndian, bool isCapacityLimited, ref int err)
        {
            if (buffer == null || (lenSize != 2 && lenSize != 4) || bufferSize < lenSize)
            {
                err = 87;
                return -1;
            }
            int len = s == null ? 0 : s.Length;
            int maxLen = lenSize == 2 ? ushort.MaxValue : int.MaxValue;
            if (len > maxLen || lenSize + 2L * len > bufferSize)
            {
                if (!isCapacityLimited)
                {
                    err = 122;
                    return -1;
                }
                len = System.Math.Min(maxLen, (bufferSize - lenSize) / 2);
            }
            DataSerializer serializer = littleEndian ? DataSerializer.littleEndianDataSerializer : DataSerializer.bigEndianDataSerializer;
            byte* p = (byte*)buffer;
            if (lenSize == 2)
                serializer.U16ToBuffer(p, 0, (ushort)len);
            else
                serializer.U32ToBuffer(p, 0, (uint)len);
            for (int i = 0; i < len; i++)
                serializer.U16ToBuffer(p, lenSize + 2 * i, s[i]);
            err = 0;
            return lenSize + 2 * len;
        }

        /// <summary>Reads a string written by SerializeStringIntoBuffer; consumed is its size in bytes, -1 when it runs past the buffer.</summary>
        public static string DeserializeStringFromBuffer(void* buffer, int bufferSize, byte lenSize, bool littleEndian, ref int consumed)
        {
            DataSerializer serializer = littleEndian ? DataSerializer.littleEndianDataSerializer : DataSerializer.bigEndianDataSerializer;
            byte* p = (byte*)buffer;
            consumed = -1;
            if (p == null || bufferSize < lenSize)
                return null;
            long len = lenSize == 2 ? serializer.U16FromBuffer(p, 0) : serializer.U32FromBuffer(p, 0);
            if (lenSize + 2 * len > bufferSize)
                return null;
            char[] chars = new char[len];
            for (int i = 0; i < len; i++)
                chars[i] = (char)serializer.U16FromBuffer(p, lenSize + 2 * i);
            consumed = lenSize + 2 * (int)len;
            return new string(chars);
        }
    }
}
