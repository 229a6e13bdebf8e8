using System;
using System.Text;
using System.IO;
using System.Linq;
using System.Drawing;

namespace BriviFen.Utils
{
    /// <summary>
    /// A BinaryReader which will either convert data from little-endian (the usual .NET behavior)
    /// or big-endian depending on the boolean property passed in. 
    /// </summary>
    public class EndianBinaryReader : BinaryReader
    {
        #region Members

        /// <summary>
        /// True means bytes are reversed after reading. The default gives big-endian on a
        /// little-endian host.
        /// </summary>
        private bool flipBytes = true;
        /// <summary>
        /// Scratch space for reversed values, sized for the largest read of 8 bytes. It is shared,
        /// so the reader is not usable from several threads at once.
        /// </summary>
        private byte[] buffer = new byte[8];

        #endregion Members

        #region CTors/Dtor

        // Create stream from byte array
        public EndianBinaryReader(byte[] data)
            : base(new MemoryStream(data))
        {
        }

        // Open file on disk by filename/path
        public EndianBinaryReader(string path)
            : base(new FileStream(path, FileMode.Open))
        {
        }

        public EndianBinaryReader(Stream s)
            : base(s)
        {
        }

        public EndianBinaryReader(Stream s, Encoding enc)
            : base(s, enc)
        {
        }
        #endregion CTors/Dtor

        #region Properties

        /// <summary>
        /// Gets or sets a flag indicating whether data is read in network (big) endian order.
        /// </summary>
        public bool BigEndian
        {
            get
            {
                // The result is true when flipping combined with host order yields big-endian.
                return !BitConverter.IsLittleEndian ^ flipBytes;
            }
            set
            {
                flipBytes = !BitConverter.IsLittleEndian ^ value;
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether data is read in little endian order.
        /// </summary>
        public bool LittleEndian
        {
            get
            {
                return BitConverter.IsLittleEndian ^ flipBytes;
            }
            set
            {
                flipBytes = BitConverter.IsLittleEndian ^ value;
            }
        }
        #endregion Properties

        #region BinaryReader Methods

        /// <summary>
        /// Reads a 2-byte signed integer from the current stream and advances the current position of the stream by two bytes. 
        /// </summary>
        /// <returns></returns>
        public override Int16 ReadInt16()
        {
            // With no flip needed, the base reader's little-endian read matches the host order.
            if (!flipBytes)
                return base.ReadInt16();
            ReadFlip(2);
            return BitConverter.ToInt16(buffer, 0);
        }

        /// <summary>
        /// Reads a 2-byte unsigned integer from the current stream and advances the current position of the stream by two bytes. 
        /// </summary>
        /// <returns></returns>
        [CLSCompliant(false)]
        public override UInt16 ReadUInt16()
        {
            if (!flipBytes)
                return base.ReadUInt16();
            ReadFlip(2);
            return BitConverter.ToUInt16(buffer, 0);
        }

        /// <summary>
        /// Reads a 4-byte signed integer from the current stream and advances the current position of the stream by four bytes. 
        /// </summary>
        /// <returns></returns>
        public override Int32 ReadInt32()
        {
            if (!flipBytes)
                return base.ReadInt32();
            ReadFlip(4);
            return BitConverter.ToInt32(buffer, 0);
        }

        /// <summary>
        /// Reads a 4-byte unsigned integer from the current stream and advances the current position of the stream by four bytes.
        /// </summary>
        /// <returns></returns>
        [CLSCompliant(false)]
        public override UInt32 ReadUInt32()
        {
            if (!flipBytes)
                return base.ReadUInt32();
            ReadFlip(4);
            return BitConverter.ToUInt32(buffer, 0);
        }

        /// <summary>
        /// Reads an 8-byte signed integer from the current stream and advances the current position of the stream by eight bytes. 
        /// </summary>
        /// <returns></returns>
        public override Int64 ReadInt64()
        {
            if (!flipBytes)
                return base.ReadInt64();
            ReadFlip(8);
            return BitConverter.ToInt64(buffer, 0);
        }

        /// <summary>
        /// Reads an 8-byte unsigned integer from the current stream and advances the current position of the stream by eight bytes.
        /// </summary>
        /// <returns></returns>
        [CLSCompliant(false)]
        public override UInt64 ReadUInt64()
        {
            if (!flipBytes)
                return base.ReadUInt64();
            ReadFlip(8);
            return BitConverter.ToUInt64(buffer, 0);
        }

        /// <summary>
        /// Reads a 4-byte floating point value from the current stream and advances the current position of the stream by four bytes.
        /// </summary>
        /// <returns></returns>
        public override float ReadSingle()
        {
            if (!flipBytes)
                return base.ReadSingle();
            ReadFlip(4);
            return BitConverter.ToSingle(buffer, 0);
        }

        /// <summary>
        /// Reads an 8-byte floating point value from the current stream and advances the current position of the stream by eight bytes.
        /// </summary>
        /// <returns></returns>
        public override double ReadDouble()
        {
            if (!flipBytes)
                return base.ReadDouble();
            ReadFlip(8);
            return BitConverter.ToDouble(buffer, 0);
        }
        #endregion BinaryReader Methods

        #region New Methods

        /// <summary>
        /// Reads the specified number of floats
        /// </summary>
        /// <param name="len">number of float elements to read</param>
        public float[] ReadSingleArray(int len)
        {
            float[] array = new float[len];
            for (int i = 0; i < len; i++)
            {
                array[i] = ReadSingle();
            }
            return array;
        }

        public Int16[] ReadInt16Array(int len)
        {
            Int16[] array = new Int16[len];
            for (int i = 0; i < len; i++)
                array[i] = ReadInt16();
            return array;
        }

        /// <summary>
        /// Data is read row by row, but the array is indexed [col,row], so the first dimension is
        /// the width.
        /// </summary>
        public Int16[,] ReadInt16Array(int cols, int rows)
        {
            Int16[,] array = new Int16[cols, rows];
            for (int row = 0; row < rows; row++)
                for (int col = 0; col < cols; col++)
                    array[col, row] = ReadInt16();
            return array;
        }

        [CLSCompliant(false)]
        public UInt16[] ReadUInt16Array(int len)
        {
            UInt16[] array = new UInt16[len];
            if (!flipBytes)
            {
                for (int i = 0; i < len; i++)
                    array[i] = base.ReadUInt16();
            }
            else
            {
                for (int i = 0; i < len; i++)
                {
                    ReadFlip(2);
                    array[i] = BitConverter.ToUInt16(buffer, 0);
                }
            }
            return array;
        }

        [CLSCompliant(false)]
        public UInt16[,] ReadUInt16Array(int width, int height)
        {
            UInt16[,] array = new UInt16[width, height];
            if (!flipBytes)
            {
                for (int row = 0; row < height; row++)
                    for (int col = 0; col < width; col++)
                        array[col, row] = base.ReadUInt16();
            }
            else
            {
                for (int row = 0; row < height; row++)
                {
                    for (int col = 0; col < width; col++)
                    {
                        ReadFlip(2);
                        array[col, row] = BitConverter.ToUInt16(buffer, 0);
                    }
                }
            }
            return array;
        }

        [CLSCompliant(false)]
        public UInt16[,] ReadUInt16Array_FixupTrailingLines(int width, int height)
        {
            // If the stream ends early, each remaining cell in the row repeats the last value read
            // in that row, or 0. This padding keeps short final lines readable.
            UInt16[,] array = new UInt16[width, height];
            if (!flipBytes)
            {
                for (int row = 0; row < height; row++)
                {
                    UInt16 val = 0;
                    for (int col = 0; col < width; col++)
                    {
                        // Reading requires a seekable stream, since Length and Position must be
                        // available.
                        if (BaseStream.Position < base.BaseStream.Length)
                            val = base.ReadUInt16();
                        array[col, row] = val;
                    }
                }
            }
            else
            {
                for (int row = 0; row < height; row++)
                {
                    UInt16 val = 0;
                    for (int col = 0; col < width; col++)
                    {
                        if (BaseStream.Position < base.BaseStream.Length)
                        {
                            ReadFlip(2);
                            val = BitConverter.ToUInt16(buffer, 0);
                        }
                        array[col, row] = val;
                    }
                }
            }
            return array;
        }

        public Int32[] ReadInt32Array(int len)
        {
            Int32[] array = new Int32[len];
            for (int i = 0; i < len; i++)
                array[i] = ReadInt32();
            return array;
        }

        /// <summary>
        /// Reads the specified number of UInt32 values
        /// </summary>
        /// <param name="len"></param>
        [CLSCompliant(false)]
        public UInt32[] ReadUInt32Array(int len)
        {
            UInt32[] array = new UInt32[len];
            for (int i = 0; i < len; i++)
                array[i] = ReadUInt32();
            return array;
        }


        public Int32[] ReadCompressedInt32Array(Size size, bool diff)
        {
            Int32[] array = new Int32[size.Width * size.Height];
            for (int row = 0; row < size.Height; row++)
            {
                try
                {
                    // A row that ends early is re-thrown with its row number; any other exception
                    // passes through unchanged.
                    Array.Copy(ReadCompressedIntRow(size.Width, diff), 0, array, row * size.Width, size.Width);
                }
                catch (EndOfStreamException)
                {
                    throw new EndOfStreamException("Hit end of file while reading row " + row.ToString());
                }
            }
            return array;
        }

        [CLSCompliant(false)]
        public UInt32[] ReadCompressedUInt32Array(Size size, bool diff)
        {
            UInt32[] array = new UInt32[size.Width * size.Height];
            for (int row = 0; row < size.Height; row++)
            {
                try
                {
                    Int32[] rowData = ReadCompressedIntRow(size.Width, diff);
                    for (int i = 0; i < rowData.Length; i++)
                    {
                        // Negative values are reinterpreted as unsigned, not clamped.
                        array[row * size.Width + i] = (UInt32)rowData[i];
                    }
                }
                catch (EndOfStreamException)
                {
                    throw new EndOfStreamException("Hit end of file while reading row " + row.ToString());
                }
            }
            return array;
        }

        /// <summary>
        /// Run-length groups. The control byte sets the size of each value: 241-255 means 1-15
        /// signed bytes, 161-240 means 1-80 Int16, 81-160 means 1-80 24-bit values, and 0-80 means
        /// that many Int32. With diff set, each value is added to a running total, so the data is
        /// delta-coded.
        /// </summary>
        public Int32[] ReadCompressedIntRow(int width, bool diff)
        {
            Int32[] rowArray = new Int32[width];
            int readValue;
            int accum = 0;
            int col = 0;
            // A group that runs past width overflows rowArray and throws IndexOutOfRange. A
            // control byte of 0 uses no columns.
            while (col < width)
            {
                // ReadByte returns 0-255 and throws at the end of the stream.
                int val = ReadByte();
                if (val > 240)
                {
                    val -= 240;
                    for (int i = 0; i < val; i++)
                    {
                        readValue = ReadSByte();
                        if (diff)
                            accum += readValue;
                        else
                            accum = readValue;
                        rowArray[col++] = accum;
                    }
                }
                else if (val > 160)
                {
                    val -= 160;
                    for (int i = 0; i < val; i++)
                    {
                        // This read and the ones below follow the current endian setting.
                        readValue = ReadInt16();
                        if (diff)
                            accum += readValue;
                        else
                            accum = readValue;
                        rowArray[col++] = accum;
                    }
                }
                else if (val > 80)
                {
                    val -= 80;
                    for (int i = 0; i < val; i++)
                    {
                        // Sign-extended high byte, then 16 low bits. For example, 0xFF then 0x0001
                        // gives -65535.
                        readValue = ReadSByte() << 16;
                        readValue |= ReadUInt16();
                        if (diff)
                            accum += readValue;
                        else
                            accum = readValue;
                        rowArray[col++] = accum;
                    }
                }
                else
                {
                    for (int i = 0; i < val; i++)
                    {
                        readValue = ReadInt32();
                        if (diff)
                            accum += readValue;
                        else
                            accum = readValue;
                        rowArray[col++] = accum;
                    }
                }
            }
            return rowArray;
        }

        /// <summary>
        /// Read up to and including the next linefeed returning the string up to, but not including, the linefeed.
        /// </summary>
        /// <returns></returns>
        public string ReadLine()
        {
            StringBuilder str = new StringBuilder();
            while (true)
            {
                // base.ReadByte throws at the end of the stream, so input with no linefeed throws
                // and does not return a partial line.
                int next = base.ReadByte();
                if (next == 0x0a)
                    return str.ToString();
                // Control characters such as CR are dropped. Bytes 128 and above are mapped
                // directly to chars.
                if (next >= 32)
                    str.Append((char)next);
            }
        }

        /// <summary>
        /// Read UTF-16 chars until a value less than 32 is encountered
        /// </summary>
        /// <returns></returns>
        public string ReadCString()
        {
            StringBuilder str = new StringBuilder();
            while (true)
            {
                int next = ReadUInt16();
                // The string ends at the first value outside 32-127, and that value is consumed.
                // Non-ASCII text is cut short.
                if (next < 32 || next > 127)
                    return str.ToString();
                str.Append((char)next);
            }
        }

        private void ReadFlip(int count)
        {
            // Bytes are stored in reverse order, so BitConverter, reading in host order, sees the
            // flipped value.
            int lastPos = count - 1;
            for (int i = 0; i < count; i++)
                buffer[lastPos--] = base.ReadByte();
        }

        public string ReadNullTerminatedUnicodeString()
        {
            var sb = new StringBuilder();

            var value = ReadUInt16();
            // A missing terminator means a read past the end, which throws.
            while (value != 0)
            {
                sb.Append((char)value);
                value = ReadUInt16();
            }

            return sb.ToString();
        }

        /// <summary>
        /// The length prefix counts UTF-16 units, not bytes. The prefix itself is read in the
        /// current byte order, and only the text may be flipped.
        /// </summary>
        public string ReadLengthPrefixedUnicodeString(UInt32 strLengthBytes, bool flipEndiannessForPayload)
        {
            // check to see if length parameter is valid
            if (strLengthBytes != 1 && strLengthBytes != 2 && strLengthBytes != 4)
                return null;

            var sb = new StringBuilder();
            bool payloadFlipped = false;
            try
            {
                // determine number of chars in string to read
                UInt32 strLen = 0;
                if (strLengthBytes == 1)
                    strLen = ReadByte();
                else if (strLengthBytes == 2)
                    strLen = ReadUInt16();
                else if (strLengthBytes == 4)
                    strLen = ReadUInt32();

                // string payload reading may require endianness be the opposite of what we're already reading in
                if (flipEndiannessForPayload)
                    LittleEndian = !LittleEndian;
                payloadFlipped = flipEndiannessForPayload;

                // read chars in and append to return value
                for (var i = 0; i < strLen; i++)
                {
                    var value = ReadUInt16();
                    sb.Append((Char)value);
                }

                // reset endianness
                if (flipEndiannessForPayload)
                    LittleEndian = !LittleEndian;
                payloadFlipped = false;

            }
            catch
            {
                if (payloadFlipped)
                    LittleEndian = !LittleEndian;
                throw;
            }

            return sb.ToString();
        }
        #endregion New Methods
    }
}
