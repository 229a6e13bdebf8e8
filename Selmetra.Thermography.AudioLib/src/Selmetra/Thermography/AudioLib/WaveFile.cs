/*
 * Exposes the data chunk of a wave file as an AudioDataStream: every Position, Length and Seek
 * value is an offset within that chunk and becomes a file offset by adding _dataStart. Opening an
 * existing file parses its chunk list with ReadHeader and gives a read-only source.
 * CreateNewWaveFileForOutput writes a fresh 44-byte header and gives a sink. Writes only mark the
 * header dirty; UpdateHeader rewrites the RIFF and data sizes on SetLength, Flush,
 * ChangeStreamType and Dispose, so until one of these runs the sizes in the file are stale.
 */
using System;
using System.IO;
using System.Text;

namespace Selmetra.Thermography.AudioLib
{
    /// <summary>
    /// A RIFF wave file as an audio stream. Positions and lengths count the bytes of the data
    /// chunk only. A sink appends data; the header sizes are brought up to date when the file
    /// becomes a source, is flushed or is closed.
    /// </summary>
    public class WaveFile : AudioDataStream
    {
        /// <summary>
        /// Size of the header WriteHeader produces: RIFF, WAVE, a 16-byte fmt chunk and the data
        /// chunk header.
        /// </summary>
        private const int HeaderSize = 44;

        /// <summary>
        /// File offset where sample data begins; it stays 0 until a data chunk is found.
        /// </summary>
        private long _dataStart;
        private long _dataLength;
        /// <summary>
        /// Set when the sizes or format in the file header no longer match _dataLength or
        /// _audioFormat.
        /// </summary>
        private bool _headerDirty;

        /// <summary>Opens an existing wave file for reading.</summary>
        public WaveFile(string fileName)
        {
            // Opened for reading only, so a file opened here can never become a sink or be
            // written.
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            try
            {
                ReadHeader(fs);
                fs.Seek(_dataStart, SeekOrigin.Begin);
            }
            catch (Exception)
            {
                // Closes the handle when the header is rejected, because the object is never
                // completed.
                fs.Dispose();
                throw;
            }
            _stream = fs;
            _streamType = AudioStreamType.AudioDataSource;
        }

        private WaveFile()
        {
        }

        /// <summary>Creates a new, empty wave file of the given format, open as a sink.</summary>
        public static WaveFile CreateNewWaveFileForOutput(string fileName, WaveFormatEx format, FileAccess access, bool deleteOnClose)
        {
            AudioAPI.CheckAudioFormat(format);
            // FileMode.Create replaces any existing file; with DeleteOnClose the file is removed
            // when the stream closes.
            FileStream fs = new FileStream(fileName, FileMode.Create, access, FileShare.None, 4096,
                deleteOnClose ? FileOptions.DeleteOnClose : FileOptions.None);
            WaveFile file = new WaveFile();
            file._stream = fs;
            file._audioFormat = format;
            file._streamType = AudioStreamType.AudioDataSink;
            file._dataStart = HeaderSize;
            file._dataLength = 0;
            // Writes a header with zero data length; the real sizes are written later by
            // UpdateHeader.
            file.WriteHeader();
            fs.Seek(HeaderSize, SeekOrigin.Begin);
            return file;
        }

        private void ReadHeader(Stream fs)
        {
            BinaryReader br = new BinaryReader(fs, Encoding.ASCII);
            if (new string(br.ReadChars(4)) != "RIFF")
            {
                throw new InvalidDataException("Not a RIFF file");
            }
            // Skips the stored RIFF size; chunks are walked up to the real file length instead.
            br.ReadInt32();
            if (new string(br.ReadChars(4)) != "WAVE")
            {
                throw new InvalidDataException("Not a wave file");
            }
            // Stops at the data chunk, so a fmt chunk placed after the data chunk is never read
            // and the file is rejected.
            while (fs.Position + 8 <= fs.Length)
            {
                string id = new string(br.ReadChars(4));
                long size = br.ReadUInt32();
                // Chunks are padded to an even length: a 7-byte chunk takes 8 bytes.
                long next = fs.Position + size + (size & 1);
                if (id == "fmt ")
                {
                    AudioFormatTag tag = (AudioFormatTag)br.ReadUInt16();
                    int channels = br.ReadUInt16();
                    int samplesPerSec = br.ReadInt32();
                    int avgBytesPerSec = br.ReadInt32();
                    int blockAlign = br.ReadUInt16();
                    int bits = br.ReadUInt16();
                    // Any fmt bytes past the first 16 are passed over by the seek to next.
                    _audioFormat = new WaveFormatEx(tag, channels, samplesPerSec, avgBytesPerSec, blockAlign, bits);
                }
                else if (id == "data")
                {
                    _dataStart = fs.Position;
                    // For a truncated file, the length covers only the bytes actually present.
                    _dataLength = Math.Min(size, fs.Length - _dataStart);
                    break;
                }
                fs.Seek(next, SeekOrigin.Begin);
            }
            // Rejects a file missing either chunk; once a data chunk is found, _dataStart cannot
            // be 0, since at least 20 header bytes come before it.
            if (_audioFormat == null || _dataStart == 0)
            {
                throw new InvalidDataException("Wave file without format or data");
            }
        }

        private void WriteHeader()
        {
            // The caller's position is restored afterwards.
            long pos = _stream.Position;
            BinaryWriter bw = new BinaryWriter(_stream, Encoding.ASCII);
            _stream.Seek(0, SeekOrigin.Begin);
            bw.Write("RIFF".ToCharArray());
            // The RIFF size counts everything after the first 8 bytes: 1000 data bytes give 1036.
            bw.Write((uint)(HeaderSize - 8 + _dataLength));
            bw.Write("WAVE".ToCharArray());
            bw.Write("fmt ".ToCharArray());
            bw.Write(16u);
            bw.Write((ushort)_audioFormat.FormatTag);
            bw.Write((ushort)_audioFormat.NumChannels);
            bw.Write(_audioFormat.NumSamplesPerSec);
            bw.Write(_audioFormat.AvgBytesPerSec);
            bw.Write((ushort)_audioFormat.BlockAlignment);
            bw.Write((ushort)_audioFormat.BitsPerSample);
            bw.Write("data".ToCharArray());
            bw.Write((uint)_dataLength);
            bw.Flush();
            // Never returns into the header, so a header written while at position 0 leaves the
            // stream at the start of the data.
            _stream.Seek(Math.Max(pos, HeaderSize), SeekOrigin.Begin);
            _headerDirty = false;
        }

        private void UpdateHeader()
        {
            // Skips read-only files and closed streams, so Flush and Dispose need no checks of
            // their own.
            if (_headerDirty && _stream != null && _stream.CanWrite)
            {
                WriteHeader();
            }
        }

        public override long Length
        {
            get
            {
                ThrowIfDisposedOrInvalid();
                return _dataLength;
            }
        }

        public override long Position
        {
            get
            {
                ThrowIfDisposedOrInvalid();
                return _stream.Position - _dataStart;
            }
            set
            {
                Seek(value, SeekOrigin.Begin);
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            ThrowIfDisposedOrInvalid();
            long basePos = origin == SeekOrigin.Begin ? 0 : origin == SeekOrigin.End ? _dataLength : Position;
            long newPos = basePos + offset;
            if (newPos < 0)
            {
                throw new ArgumentException();
            }
            // A source is clamped to the end of the data; a sink may move past it, and a later
            // Write lengthens the data to the end of what it wrote.
            if (newPos > _dataLength && _streamType != AudioStreamType.AudioDataSink)
            {
                newPos = _dataLength;
            }
            _stream.Seek(_dataStart + newPos, SeekOrigin.Begin);
            return newPos;
        }

        public override void SetLength(long value)
        {
            ThrowIfDisposedOrInvalid();
            if (!_stream.CanWrite || value < 0)
            {
                throw new NotSupportedException();
            }
            // Cuts or extends the file at the data offset and writes the new sizes at once.
            _stream.SetLength(_dataStart + value);
            _dataLength = value;
            _headerDirty = true;
            UpdateHeader();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            ThrowIfDisposedOrInvalid();
            CheckReadWriteArgs(buffer, offset, count);
            if (_streamType != AudioStreamType.AudioDataSource)
            {
                throw new NotSupportedException();
            }
            // Limits reads to the data chunk, so any chunk stored after it is never returned as
            // samples.
            long left = _dataLength - Position;
            if (left <= 0)
            {
                return 0;
            }
            return _stream.Read(buffer, offset, (int)Math.Min(count, left));
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            ThrowIfDisposedOrInvalid();
            CheckReadWriteArgs(buffer, offset, count);
            if (_streamType != AudioStreamType.AudioDataSink || !_stream.CanWrite)
            {
                throw new NotSupportedException();
            }
            _stream.Write(buffer, offset, count);
            // Taking the maximum keeps the length when earlier data is overwritten after a seek
            // backward.
            _dataLength = Math.Max(_dataLength, Position);
            // The header itself is written only later, by UpdateHeader.
            _headerDirty = true;
        }

        public override void Flush()
        {
            ThrowIfDisposedOrInvalid();
            UpdateHeader();
            _stream.Flush();
        }

        public override AudioStreamType StreamType
        {
            get
            {
                ThrowIfDisposedOrInvalid();
                return _streamType;
            }
        }

        /// <summary>Only a file open for both reading and writing can change its type.</summary>
        public override bool CanChangeStreamType
        {
            get
            {
                ThrowIfDisposedOrInvalid();
                // True only for files created with read-write access; files opened by the public
                // constructor are read-only.
                return _stream.CanRead && _stream.CanWrite;
            }
        }

        /// <summary>A sink is positioned at the end of the data, a source at its start.</summary>
        public override void ChangeStreamType(AudioStreamType newStreamType)
        {
            ThrowIfDisposedOrInvalid();
            if (newStreamType == AudioStreamType.Unknown)
            {
                throw new ArgumentException();
            }
            if (newStreamType == _streamType)
            {
                return;
            }
            if (!CanChangeStreamType)
            {
                throw new NotSupportedException();
            }
            // Writes the sizes first, so the file is consistent whichever role it takes next.
            UpdateHeader();
            _streamType = newStreamType;
            // A sink continues after the existing data; a source reads from its start.
            Seek(0, newStreamType == AudioStreamType.AudioDataSink ? SeekOrigin.End : SeekOrigin.Begin);
        }

        public override void AssignNewAudioFormat(WaveFormatEx newFormat)
        {
            base.AssignNewAudioFormat(newFormat);
            // The new format reaches the file on the next header update.
            _headerDirty = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // An IOException from the final header write is ignored, so the base class still
                // closes the stream.
                try
                {
                    UpdateHeader();
                }
                catch (IOException)
                {
                }
            }
            base.Dispose(disposing);
        }
    }
}
