/*
 * Converts PCM audio as it is read. Read steps through output frames one at a time and maps each
 * to a source frame by the ratio of the sampling rates. EnsureFrame makes sure that source frame
 * is in the buffer, and ReadChannel with SourceSample builds each output channel. All samples pass
 * through a signed 16-bit form, so 8-bit and 16-bit sources and targets can be mixed. The
 * converter only moves forward: _outFrame and the buffer window advance and are never reset.
 */
using System;
using System.IO;

namespace Selmetra.Thermography.AudioLib
{
    /// <summary>
    /// Reads PCM audio from a source stream converted to another PCM format: the sampling rate is
    /// changed by taking the nearest earlier source frame, channels are averaged or repeated, and
    /// 8-bit (unsigned) and 16-bit (signed) samples are converted into each other.
    /// </summary>
    public sealed class PCMAudioConverter : IDisposable
    {
        private AudioDataStream _source;
        private readonly WaveFormatEx _srcFormat;
        private readonly WaveFormatEx _dstFormat;
        private byte[] _srcBuffer;
        /// <summary>
        /// Source frame index of the first frame held in _srcBuffer; with _bufferFrames it bounds
        /// the window EnsureFrame keeps.
        /// </summary>
        private long _bufferFirstFrame;
        private int _bufferFrames;
        /// <summary>
        /// Count of output frames produced so far; the source frame for the next output frame is
        /// derived from it.
        /// </summary>
        private long _outFrame;
        /// <summary>
        /// Set once the source returns no more bytes; frames still in the buffer stay usable after
        /// that.
        /// </summary>
        private bool _sourceDone;

        private PCMAudioConverter(AudioDataStream source, WaveFormatEx target, int bufferSizeMs)
        {
            _source = source;
            _srcFormat = source.AudioDataFormat;
            _dstFormat = target;
            // At least one source frame, so a zero buffer duration still works; for example, 100
            // ms of 44100 Hz stereo 16-bit audio is 4410 frames, or 17640 bytes.
            int bytes = (int)Math.Max(_srcFormat.EstimateAudioLengthBytes(bufferSizeMs), _srcFormat.BlockAlignment);
            // Rounded down to whole frames so that a refill never splits a frame.
            _srcBuffer = new byte[bytes - bytes % _srcFormat.BlockAlignment];
        }

        public static bool CanConvertFromTo(WaveFormatEx from, WaveFormatEx to)
        {
            // Accepts only PCM with 8 or 16 bits per sample on both sides; channel counts and
            // rates may differ.
            return from != null && to != null && from.IsValid && to.IsValid &&
                from.FormatTag == AudioFormatTag.PCM && to.FormatTag == AudioFormatTag.PCM &&
                (from.BitsPerSample == 8 || from.BitsPerSample == 16) && (to.BitsPerSample == 8 || to.BitsPerSample == 16);
        }

        public static PCMAudioConverter CreateReadingConverter(AudioDataStream source, WaveFormatEx target, int bufferSizeMs)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (!CanConvertFromTo(source.AudioDataFormat, target))
            {
                throw new ArgumentException();
            }
            return new PCMAudioConverter(source, target, bufferSizeMs);
        }

        /// <summary>Fills the buffer with whole converted frames; returns 0 at the end of the source.</summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (_source == null)
            {
                throw new ObjectDisposedException("PCMAudioConverter");
            }
            int dstBlock = _dstFormat.BlockAlignment;
            int written = 0;
            // Writes only whole output frames; leftover space smaller than one frame is left
            // untouched.
            while (count - written >= dstBlock)
            {
                // Takes the nearest earlier source frame: from 44100 to 22050 Hz, output frame 3
                // takes source frame 6; from 8000 to 44100 Hz, output frame 10 takes 80000 / 44100
                // = source frame 1.
                long srcFrame = _outFrame * _srcFormat.NumSamplesPerSec / _dstFormat.NumSamplesPerSec;
                if (!EnsureFrame(srcFrame))
                {
                    break;
                }
                int srcPos = (int)(srcFrame - _bufferFirstFrame) * _srcFormat.BlockAlignment;
                for (int c = 0; c < _dstFormat.NumChannels; c++)
                {
                    int sample = ReadChannel(srcPos, c);
                    int at = offset + written + c * (_dstFormat.BitsPerSample / 8);
                    if (_dstFormat.BitsPerSample == 16)
                    {
                        // Little-endian signed 16-bit.
                        buffer[at] = (byte)sample;
                        buffer[at + 1] = (byte)(sample >> 8);
                    }
                    else
                    {
                        // Keeps the high byte and shifts it to unsigned: -32768 gives 0, 0 gives
                        // 128 and 32767 gives 255.
                        buffer[at] = (byte)((sample >> 8) + 128);
                    }
                }
                written += dstBlock;
                _outFrame++;
            }
            return written;
        }

        /// <summary>One 16-bit sample of the given target channel from the source frame at srcPos.</summary>
        private int ReadChannel(int srcPos, int dstChannel)
        {
            int srcChannels = _srcFormat.NumChannels;
            // Down-mixing to mono averages all source channels; for example, left 1000 and right
            // -3000 give -1000.
            if (_dstFormat.NumChannels == 1 && srcChannels > 1)
            {
                int sum = 0;
                for (int c = 0; c < srcChannels; c++)
                {
                    sum += SourceSample(srcPos, c);
                }
                return sum / srcChannels;
            }
            // Otherwise each target channel takes the same source channel, and extra target
            // channels repeat the last source channel, so mono to stereo copies the one channel to
            // both.
            return SourceSample(srcPos, Math.Min(dstChannel, srcChannels - 1));
        }

        private int SourceSample(int srcPos, int channel)
        {
            if (_srcFormat.BitsPerSample == 16)
            {
                int at = srcPos + channel * 2;
                return (short)(_srcBuffer[at] | (_srcBuffer[at + 1] << 8));
            }
            // Unsigned 8-bit samples centred on 128 become signed 16-bit: 255 gives 32512 and 0
            // gives -32768.
            return (_srcBuffer[srcPos + channel] - 128) << 8;
        }

        private bool EnsureFrame(long srcFrame)
        {
            // Refills until the window reaches srcFrame; when downsampling with a small buffer,
            // whole buffers may be passed over.
            while (srcFrame >= _bufferFirstFrame + _bufferFrames)
            {
                if (_sourceDone)
                {
                    return false;
                }
                _bufferFirstFrame += _bufferFrames;
                int read = 0;
                // Loops because one source Read may return fewer bytes than asked.
                while (read < _srcBuffer.Length)
                {
                    int n = _source.Read(_srcBuffer, read, _srcBuffer.Length - read);
                    if (n <= 0)
                    {
                        _sourceDone = true;
                        break;
                    }
                    read += n;
                }
                // A trailing partial frame at the end of the source is dropped by this division.
                _bufferFrames = read / _srcFormat.BlockAlignment;
            }
            return true;
        }

        public void Dispose()
        {
            // Drops the references without disposing the source; any later Read throws
            // ObjectDisposedException.
            _source = null;
            _srcBuffer = null;
        }
    }
}
