/*
 * A value type holding one key/data string pair, with cached UTF-16 lengths and a size-mode flag.
 * SetKey and SetData store a string only when CanBeSerialized accepts the resulting pair of
 * lengths, so the cached lengths always match the stored strings. SerializeIntoBuffer writes the
 * key and then the data through MarshalHelper, each with a length prefix of 2 bytes (4 in big
 * mode), using the serializer's endianness. Copies of the struct are independent, so an array
 * element must be changed in place for the change to stick.
 */
using System;
using Selmetra.Thermography.LibSupport1;

namespace Selmetra.Thermography.IS2
{
    internal partial struct StringPair
    {
        public StringPair(Boolean bigMode)
        {
            // A default-constructed StringPair has m_bigMode false, the same as StringPair(false).
            m_bigMode = bigMode;
            m_KeyLen = 0;
            m_DataLen = 0;
            m_strKey = null;
            m_strData = null;
        }

        private Boolean m_bigMode;
        private int m_KeyLen;
        private int m_DataLen;
        private String m_strKey;
        private String m_strData;

        public unsafe int GetMinStorageSize()
        {
            // Room for the two length prefixes alone: 2+2 bytes, or 4+4 in big mode.
            return m_bigMode ? 8 : 4;
        }

        public unsafe int GetRequiredStorageSizeBytes()
        {
            int sizeOfSizeInBytes = m_bigMode ? 8 : 4; // Items lengths are always written in the buffer, so we need room for that here!
            // Two bytes per character plus the prefixes. For example, a 3-character key and
            // 5-character data in normal mode need (5+3)*2+4 = 20 bytes.
            return ((m_DataLen + m_KeyLen) * 2 + sizeOfSizeInBytes);
        }

        public unsafe String GetKey()
        {
            // A null key reads back as an empty string.
            return m_strKey == null ? String.Empty : m_strKey;
        }

        public unsafe String GetData()
        {
            return m_strData == null ? String.Empty : m_strData;
        }

        public unsafe int GetKeyLength()
        {
            return m_KeyLen;
        }

        public unsafe int GetDataLength()
        {
            return m_DataLen;
        }

        public unsafe int SerializeIntoBuffer(DataSerializer dataSerializer, void* dataBuffer, int bufferSizeBytes, ref int err)
        {
            // The buffer must hold the whole pair up front. Otherwise nothing is written, err is
            // set to a general warning, and -1 is returned.
            if (dataBuffer != null && dataSerializer != null && bufferSizeBytes >= GetRequiredStorageSizeBytes())
            {
                // The prefix size passed to MarshalHelper, in bytes.
                byte lenSize = (byte)(m_bigMode ? 4 : 2);
                String keyString = m_strKey;
                int lenWritten = MarshalHelper.SerializeStringIntoBuffer(dataBuffer, bufferSizeBytes, keyString, lenSize, dataSerializer.IsLittleEndianSerializer(), false, ref err);
                if (lenWritten < 0)
                    return -1;
                String valueString = m_strData;
                // The data string starts right after the bytes used by the key, and only the
                // remaining space is passed on.
                int valueLenWritten = MarshalHelper.SerializeStringIntoBuffer(((byte*)dataBuffer + lenWritten), bufferSizeBytes - lenWritten, valueString, lenSize, dataSerializer.IsLittleEndianSerializer(), false, ref err);
                if (valueLenWritten < 0)
                    return -1;
                else
                    return lenWritten + valueLenWritten;
            }
            else
            {
                err = (int)IS2ResultCode.SeverityWarning_GeneralWarning; // Sanity Check
                return -1;
            }
        }

        public unsafe Boolean CanAssignKey(String key)
        {
            // A null or empty key is always accepted, since it adds no length.
            return (key == null || key.Length == 0) ? true : CanBeSerialized(key.Length, m_DataLen);
        }

        public unsafe Boolean CanAssignData(String data)
        {
            return (data == null || data.Length == 0) ? true : CanBeSerialized(m_KeyLen, data.Length);
        }

        public unsafe int SetKey(String key)
        {
            // Null counts as length 0 and is stored as null, so GetKey then returns "".
            int keyLength = (key == null) ? 0 : key.Length;
            if (CanBeSerialized(keyLength, m_DataLen))
            {
                m_strKey = key;
                m_KeyLen = keyLength;
                return (int)IS2ResultCode.Result_OK;
            }
            // When rejected, the key and its length are left unchanged.
            return (int)IS2ResultCode.SeverityError_DataSizeError;
        }

        public unsafe int SetData(String data)
        {
            int dataLen = (data == null) ? 0 : data.Length;
            if (CanBeSerialized(m_KeyLen, dataLen))
            {
                m_strData = data;
                m_DataLen = dataLen;
                return (int)IS2ResultCode.Result_OK;
            }
            return (int)IS2ResultCode.SeverityError_DataSizeError;
        }

        private unsafe Boolean CanBeSerialized(int keyLen, int dataLen)
        {
            if (m_bigMode == false)
            {
                // In normal mode each length must fit a 16-bit prefix. Casting to uint also
                // rejects negative values; for example, a 70000-character key fails.
                return (uint)keyLen <= (System.UInt16.MaxValue) && (uint)dataLen <= (System.UInt16.MaxValue);
            }
            else
            {
                // Big mode only rejects totals whose byte count overflows int. For example,
                // 600,000,000 + 600,000,000 characters doubles to more than int.MaxValue, turns
                // negative, and fails.
                int totalLen = keyLen + dataLen;
                if (totalLen >= 0)
                {
                    int bytesNeeded = totalLen * 2;
                    if (bytesNeeded > 0)
                    {
                        bytesNeeded += 4; // add 4 bytes for the size markers
                        if (bytesNeeded > 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }
}
