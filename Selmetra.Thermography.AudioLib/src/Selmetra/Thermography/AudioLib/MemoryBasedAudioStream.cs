using System;
using System.IO;
using System.Diagnostics;

namespace Selmetra.Thermography.AudioLib
{
    /// <summary>
    /// A memory-based audio stream
    /// </summary>
    /// 
    /// <remarks>
    /// This class is NOT thread safe
    /// </remarks>
    public class MemoryBasedAudioStream : AudioDataStream
    {
        /// <summary>
        /// Size of the valid audio data (NOT the same as the length of the internal memory stream)
        /// </summary>
        protected int _audioDataSizeBytes;

        /// <summary>
        /// Constructs a memory-based audio stream using the specified parameters
        /// </summary>
        /// <param name="audioFmt">audio format</param>
        /// <param name="audioData">data</param>
        /// <param name="audioOffset">offset from beginning of the audio data array at which audio data begins</param>
        /// <param name="audioSizeBytes">size of the audio data in bytes</param>
        /// 
        /// <remarks>
        /// The stream is an audio data source;
        /// the memory stream is populated with the audio data
        /// </remarks>
        public MemoryBasedAudioStream(
            WaveFormatEx audioFmt,
            byte[] audioData,
            int audioOffset,
            int audioSizeBytes
        )
        {
            try
            {
                AudioAPI.CheckAudioFormat(audioFmt);

                if (audioData == null)
                {
                    throw new ArgumentNullException();
                }

                // Every constructor needs at least one full frame (BlockAlignment bytes) of data.
                if (audioData.Length < audioFmt.BlockAlignment)
                {
                    throw new ArgumentException();
                }

                if (audioOffset < 0)
                {
                    throw new ArgumentException();
                }

                if (audioSizeBytes < audioFmt.BlockAlignment)
                {
                    throw new ArgumentException();
                }

                // In a sum this large the addition could overflow and go negative, and then the
                // check would pass.
                if ((audioOffset + audioSizeBytes) > audioData.Length)
                {
                    throw new ArgumentException();
                }
                 
                int audioLengthFrames = audioSizeBytes / audioFmt.BlockAlignment;

                // The memory stream wraps the caller's array without copying, so changes the
                // caller makes later show through this stream.
                _stream = new System.IO.MemoryStream(
                    audioData,
                  audioOffset,
                    audioFmt.BlockAlignment * audioLengthFrames,
                    false // not writable
                );

                // read-only audio data source
                _streamType = AudioStreamType.AudioDataSource;
                _audioFormat = audioFmt;

                // will only take block-aligned audio data length
                int audioLenFrames = audioSizeBytes / audioFmt.BlockAlignment;

                // A trailing partial frame is left out, e.g. with 4-byte frames, 10 bytes give a
                // length of 8.
                _audioDataSizeBytes = audioFmt.BlockAlignment * audioLenFrames;
            }
            catch (Exception)
            {
                // Disposing on failure releases any stream already created before the exception is
                // passed on.
                Dispose( true );

                throw;
            }
        }

        /// <summary>
        /// Constructs a memory-based audio stream using the specified parameters
        /// </summary>
        /// <param name="audioFmt">audio format</param>
        /// <param name="audioData">data</param>
        /// 
        /// <remarks>
        /// The stream is an audio data source; the memory stream is populated with the audio data
        /// </remarks>
        public MemoryBasedAudioStream(
            WaveFormatEx audioFmt,
            byte[] audioData
        )
        {
            try
            {
                AudioAPI.CheckAudioFormat(audioFmt);

                if (audioData == null)
                {
                    throw new ArgumentNullException();
                }

                if (audioData.Length < audioFmt.BlockAlignment)
                {
                    throw new ArgumentException();
                }

                // The whole array is wrapped, but Length shows only the frame-aligned part.
                _stream = new System.IO.MemoryStream(
                    audioData,
                    false // not writable
                );

                // read-only audio data source
                _streamType = AudioStreamType.AudioDataSource;
                _audioFormat = audioFmt;

                // will only take block-aligned audio data length
                int audioLenFrames = audioData.Length / audioFmt.BlockAlignment;

                _audioDataSizeBytes = audioFmt.BlockAlignment * audioLenFrames;
            }
            catch (Exception)
            {
                Dispose( true );

                throw;
            }
        }

        /// <summary>
        /// Constructs a memory-based audio stream using the specified parameters
        /// </summary>
        /// <param name="audioFmt">audio format</param>
        /// <param name="audioData">data</param>
        /// <param name="maxSizeMs">maximum size of this audio stream in milliseconds</param>
        /// 
        /// <remarks>
        /// The stream is an audio data source; the memory stream is populated with the audio data
        /// </remarks>
        public MemoryBasedAudioStream(
            WaveFormatEx audioFmt,
            byte[] audioData,
            int maxSizeMs
        )
        {
            try
            {
                AudioAPI.CheckAudioFormat(audioFmt);
                AudioAPI.CheckAudioDuration(maxSizeMs, false);

                if (audioData == null)
                {
                    throw new ArgumentNullException();
                }

                if (audioData.Length < audioFmt.BlockAlignment)
                {
                    throw new ArgumentException();
                }

                bool copyAudioData = false;
                byte[] streamData = audioData;

                // make sure that max size is larger or equal than audio data size
                long maxSizeBytesRaw =
                    audioFmt.EstimateAudioLengthBytes(maxSizeMs) +
                    audioFmt.EstimateAudioLengthBytes(10); // account for possible round-up

                int audioDataSizeBytesRaw = audioData.Length;

                int audioDataLengthFrames = audioDataSizeBytesRaw / audioFmt.BlockAlignment;

                int audioDataSizeBytes = audioFmt.BlockAlignment * audioDataLengthFrames;

                // One extra frame is allowed as headroom when deciding whether a separate, larger
                // buffer is worth allocating.
                long audioDataSizeBytesWithHeader = audioFmt.BlockAlignment + 
                    audioDataSizeBytes;

                int minSizeBytes = (int) audioFmt.EstimateAudioLengthBytes(100);

                Debug.Assert( maxSizeBytesRaw >= audioFmt.BlockAlignment );

                if (maxSizeBytesRaw > Int32.MaxValue)
                {
                    throw new ArgumentOutOfRangeException();
                }

                if (audioDataSizeBytesWithHeader > Int32.MaxValue)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // A separate buffer is allocated only when it adds at least 100 ms of space, and
                // only then does the stream become writable.
                if (maxSizeBytesRaw > audioDataSizeBytesWithHeader &&
                    (
                         (
                            (maxSizeBytesRaw - audioDataSizeBytesWithHeader) >= minSizeBytes
                         )
                    )
                )
                {
                    // a different buffer should be used
                    byte[] newData = new byte[(int) maxSizeBytesRaw];

                    // block-align this copy for consistency
                    int alignedFrames = audioData.Length / audioFmt.BlockAlignment;
                    int alignedBytes = alignedFrames * audioFmt.BlockAlignment;

                    // Only whole frames are copied; the rest of the new buffer stays zero and is
                    // available for later growth.
                    Array.Copy(
                        audioData,
                            newData,
                            alignedBytes
                    );

                    streamData = newData;
                    copyAudioData = true;
                }

                _stream = new System.IO.MemoryStream(
                    streamData,
                    copyAudioData // writable only when using own buffer
                );

                // audio data source
                _streamType = AudioStreamType.AudioDataSource;
                _audioFormat = audioFmt;


                // will only take block-aligned audio data length
                int audioLenFrames = audioData.Length / audioFmt.BlockAlignment;

                // _audioDataSizeBytes counts the real data only, not the spare capacity of a
                // larger buffer.
                _audioDataSizeBytes = audioFmt.BlockAlignment * audioLenFrames;
            }
            catch (Exception)
            {
                Dispose( true );

                throw;
            }
        }

        /// <summary>
        /// Constructs a memory-based audio stream using the specified parameters
        /// </summary>
        /// <param name="audioFmt">audio format</param>
        /// <param name="maxSizeMs">maximum size of this audio stream in milliseconds</param>
        /// 
        /// <remarks>
        /// The stream is an empty audio data sink
        /// </remarks>
        public MemoryBasedAudioStream(
            WaveFormatEx audioFmt,
            int maxSizeMs
        )
        {
            try
            {
                AudioAPI.CheckAudioFormat(audioFmt);
                AudioAPI.CheckAudioDuration(maxSizeMs, false);

                long sizeBytes = audioFmt.EstimateAudioLengthBytes(maxSizeMs);

                // make sure that length is at least 1 frame in size
                if (sizeBytes < audioFmt.BlockAlignment)
                {
                    // A duration too short to hold a single frame is refused.
                    throw new ArgumentOutOfRangeException();
                }

                if (sizeBytes > Int32.MaxValue)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // The capacity is set ahead of time; the length starts at zero, and writes can
                // still grow past it.
                _stream = new System.IO.MemoryStream(
                    (int) sizeBytes
                );

                // allow for reads, writes, seeks and audio data sinks
                _streamType = AudioStreamType.AudioDataSink;
                _audioFormat = audioFmt;

                _audioDataSizeBytes = 0;
            }
            catch (Exception)
            {
                Dispose( true );

                throw;
            }
        }

        /// <summary>
        /// Implements Dispose
        /// </summary>
        /// <param name="isDisposing">true if called from Dispose(), false if from finalizer</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool isDisposing)
        {
            if ( isDisposing )
            {
                try
                {
                    // Release managed resources
                }
                finally
                {
                    // The base cleanup runs in the finally block so that it
                    // is guaranteed no matter what exceptions have been thrown.

                    base.Dispose( true );
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        #region Stream base class implementation

        #region Reader/Writer

        /// <summary>
        /// The length of the stream in bytes
        /// </summary>
        /// 
        /// <remarks>
        /// The stream needs to be open and has to have a valid audio data read in 
        /// before this value can be used
        /// </remarks>
        public override long Length
        {
            get
            {
                ThrowIfDisposedOrInvalid();

                return _audioDataSizeBytes; // return only the size of the audio data, not the length of the memory heap stream
            }
        }

        /// <summary>
        /// Sets the length of the stream
        /// </summary>
        /// <param name="value">new length of the stream in bytes</param>
        public override void SetLength(long value)
        {
            ThrowIfDisposedOrInvalid();

            // check that we can write and seek
            if (!CanWrite || !CanSeek)
            {
                throw new NotSupportedException();
            }
          
            // see if this is a legit size
            if ((value > Int32.MaxValue)
                )
            {
                // size may not be larger than this

                throw new ArgumentException();
            }

            // Zero is allowed; any other length must be a whole number of frames.
            if (value != 0 &&
                (value < _audioFormat.BlockAlignment ||  // less than 1 frame?
                (value % _audioFormat.BlockAlignment) != 0) // audio data size not block-aligned?
            )
            {
                // a non-zero length must be block-aligned

                throw new ArgumentException();
            }

            // An unchanged length returns early and leaves the position as it is.
            if (value == _audioDataSizeBytes)
            {
                return; // nothing to do
            }

            // set the length of the memory stream
            _stream.SetLength(value);

            // see if current stream position is beyond new end of the stream
            long pos = _stream.Position;

            // When truncating, the position is moved to the new end so that it never lies past the
            // data; a position already before the new end is left as it is.
            if (value < _audioDataSizeBytes)
            { // only seek and update the position if truncating

                if (pos > value)
                {
                    _stream.Seek(value, SeekOrigin.Begin);
                }
            }

            _audioDataSizeBytes = (int) value; // adjust the size of our audio data
        }

        /// <summary>
        /// The Position in bytes
        /// </summary>
        /// 
        /// <remarks>
        /// The stream needs to be open and has to have a valid audio data read in before
        /// this value can be used
        /// </remarks>
        public override long Position
        {
            get
            {
                return Seek( 0, SeekOrigin.Current );
            }
            set
            {
                Seek( value, SeekOrigin.Begin );
            }
        }

        /// <summary>
        /// Moves the position in the stream by the specified number of bytes
        /// according to the specified seek origin
        /// </summary>
        /// <param name="offset">number of bytes to move from the origin</param>
        /// <param name="origin">seek origin</param>
        /// <returns>new stream position</returns>
        public override long Seek(long offset, SeekOrigin origin)
        {
            ThrowIfDisposedOrInvalid();

            if (!CanSeek)
            {
                throw new NotSupportedException();
            }

            if (offset != 0)
            {
                // Only offsets that are whole frames are accepted, so with 4-byte frames an offset
                // of 6 throws.
                if (Math.Abs(offset) < _audioFormat.BlockAlignment || // less than 1 frame?
                    (Math.Abs(offset) % _audioFormat.BlockAlignment) != 0 // seek not block-aligned
                ) {
                  throw new ArgumentException();
                }
            }

            // determine where the new position should be
            long newPos = 0;

            switch ( origin)
            {
                case SeekOrigin.Current:
                    newPos = _stream.Position;
                    break;
                case SeekOrigin.End:
                    int len = _audioDataSizeBytes;

                    newPos = len;
                    break;
                    default:
                    {
                        // start seek

                        // don't do anything since we began with 0
                        break;
                    }
            }

            newPos += offset;

            // make sure the new position is not negative
            if (newPos < 0)
            {
                throw new ArgumentException();
            }

            // Seeking past the end of the data is allowed only on writable streams, and it extends
            // the data length.
            if (newPos > _audioDataSizeBytes)
            {
                // expand the stream

                if (!CanWrite)
                {
                    throw new NotSupportedException();
                }
            }

            // The cast assumes that positions fit in Int32, which SetLength enforces for lengths.
            int newPosInt32 = (int) newPos;

            // seek only if needed
            if (_stream.Position != newPosInt32)
            {
                _stream.Seek(
                    newPos,
                    SeekOrigin.Begin
                );

                // The length is extended only when a real seek takes place.
                if (newPos > _audioDataSizeBytes)
                {
                    // grow the stream now within the bounds of the memory heap stream
                    _audioDataSizeBytes = newPosInt32;
                }
            }

            return _stream.Position;
        }

        /// <summary>
        /// Reads the stream into the buffer
        /// </summary>
        /// <param name="buffer">buffer to receive the data</param>
        /// <param name="offset">start of the data in the buffer</param>
        /// <param name="count">maximum number of bytes to read</param>
        /// <returns>number of bytes read</returns>
        public override int Read([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] byte[] buffer, int offset, int count)
        {
            ThrowIfDisposedOrInvalid();

            if (!CanRead)
            {
                throw new NotSupportedException();
            }

            CheckReadWriteArgs(buffer, offset, count);

            if (count == 0)
            {
                return 0;
            }
    
            // see how much is there to read
            int posInt32 = (int) _stream.Position; // cast the position to Int32

            if (_audioDataSizeBytes - posInt32 <= 0)
            {
                // nothing to read
                return 0;
            }

            int newPos = (int) _stream.Position;

            int toRead = Math.Min(
                count,
                _audioDataSizeBytes - newPos
            );

            // the number of bytes read should now be block-aligned
            if (toRead > _audioFormat.BlockAlignment &&
                (toRead % _audioFormat.BlockAlignment) != 0
                )
            {
                int toReadFrames = toRead / _audioFormat.BlockAlignment;
                          toRead = _audioFormat.BlockAlignment * toReadFrames;
            }

            return _stream.Read( buffer, offset, toRead);
        }

        /// <summary>
        /// Writes a block of data to the stream at the file position
        /// </summary>
        /// <param name="buffer">data to be written to the stream</param>
        /// <param name="offset">start of the data in the buffer</param>
        /// <param name="count">number of bytes to be written</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            ThrowIfDisposedOrInvalid();

            // sanity check
            if (!CanWrite)
            {
                throw new NotSupportedException();
            }

            CheckReadWriteArgs( buffer, offset, count );

            if (count == 0)
            {
                return;
            }

            long audioDataSizeBytes = _audioDataSizeBytes;

            // drop the audio data past the current position before writing
            if (_stream.Position < audioDataSizeBytes)
            {
                SetLength(_stream.Position);
            }

            // write the data in the underlying stream
            _stream.Write( buffer, offset, count );

            // After the truncation above, the position is at the end of the data, so adding count
            // keeps the length equal to the end of the data.
            _audioDataSizeBytes += count;
        }

        /// <summary>
        /// Flushes this stream
        /// </summary>
        /// 
        /// <remarks>
        /// 
        /// this method does NOT throw exceptions with closed or invalid streams
        /// </remarks>
        public override void Flush()
        {
            // NOP
        }

        #endregion // end of Reader/Writer

        #region Configuration and control

        /// <summary>
        /// Stream type that determines which operations can be performed on the stream,
        /// per API contract
        /// </summary>
        public override AudioStreamType StreamType
        {
            get
            {
                return _streamType;
            }
        }

        /// <summary>
        /// true if this stream permits changing its type between audio data sink 
        /// and audio data source, false if this is prohibited
        /// (note that this stream should be valid and open for the stream
        /// type to change)
        /// </summary>
        public override bool CanChangeStreamType
        {
            get
            {
                ThrowIfDisposedOrInvalid();

                // Only writable, seekable streams can switch type, so a read-only stream over
                // caller data keeps its type.
                return (CanSeek && CanWrite);
            }
        }

        /// <summary>
        /// Changes type of this stream. Please see documentation for CanChangeStreamType
        /// method for more information
        /// </summary>
        /// <param name="newStreamType">new audio stream type</param>
        public override void ChangeStreamType(AudioStreamType newStreamType)
        {
            ThrowIfDisposedOrInvalid();

            if (!CanChangeStreamType)
            {
                throw new NotSupportedException();
            }

            if (newStreamType == AudioStreamType.Unknown)
            {
                throw new ArgumentException();
            }

            if (newStreamType != _streamType)
            {
                if (newStreamType == AudioStreamType.AudioDataSink)
                {
                    // The type is set before the seek to the end, and that seek with offset 0
                    // never needs write permission.
                    _streamType = AudioStreamType.AudioDataSink;

                    // seek to the end of the audio data for appending
                    Seek( 0, SeekOrigin.End );
                }
                else
                {
                    // Audio data source, no truncation but seek to the beginning

                    Seek( 0, SeekOrigin.Begin );

                    // For a source, the seek to the start happens first, so the type changes only
                    // if the seek succeeds.
                    _streamType = newStreamType;
                }
            }
        }

        #endregion // end of Configuration and control

        #endregion // end of Stream base class implementation
    }
}
