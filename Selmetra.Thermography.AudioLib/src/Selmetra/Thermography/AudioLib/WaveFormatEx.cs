/*
 * Describes a wave audio format as six fields set only by the constructor, compared by value over
 * all of them, with helpers that turn durations into byte counts and back. WaveFormatPCM derives
 * the block alignment and byte rate from the rate, channels and bits, so each instance with
 * positive arguments passes the PCM check in IsValid.
 */
using System;

namespace Selmetra.Thermography.AudioLib
{
    /// <summary>Audio format tags as stored in a wave format header.</summary>
    public enum AudioFormatTag
    {
        Unknown = 0,
        PCM = 1
    }

    /// <summary>Standard sampling frequencies in Hz.</summary>
    public enum AudioSamplingFrequency
    {
        _8KHz = 8000,
        _11KHz = 11025,
        _16KHz = 16000,
        _22KHz = 22050,
        _44KHz = 44100,
        _48KHz = 48000
    }

    /// <summary>
    /// Describes a wave audio format. Two formats are equal when all their fields are equal.
    /// </summary>
    public class WaveFormatEx : IEquatable<WaveFormatEx>
    {
        public WaveFormatEx(AudioFormatTag formatTag, int numChannels, int numSamplesPerSec, int avgBytesPerSec, int blockAlignment, int bitsPerSample)
        {
            FormatTag = formatTag;
            NumChannels = numChannels;
            NumSamplesPerSec = numSamplesPerSec;
            AvgBytesPerSec = avgBytesPerSec;
            BlockAlignment = blockAlignment;
            BitsPerSample = bitsPerSample;
        }

        public AudioFormatTag FormatTag { get; private set; }
        public int NumChannels { get; private set; }
        public int NumSamplesPerSec { get; private set; }
        public int AvgBytesPerSec { get; private set; }
        public int BlockAlignment { get; private set; }
        public int BitsPerSample { get; private set; }

        /// <summary>True when every field is positive and, for PCM, the sizes agree with each other.</summary>
        public bool IsValid
        {
            get
            {
                if (NumChannels <= 0 || NumSamplesPerSec <= 0 || BlockAlignment <= 0 || BitsPerSample <= 0 || AvgBytesPerSec <= 0)
                {
                    return false;
                }
                // Checks consistency only for PCM; for example, 44100 Hz stereo 16-bit needs a
                // block alignment of 4 and 176400 bytes a second. Other tags pass with positive
                // fields.
                return FormatTag != AudioFormatTag.PCM ||
                    (BlockAlignment == NumChannels * ((BitsPerSample + 7) / 8) && AvgBytesPerSec == NumSamplesPerSec * BlockAlignment);
            }
        }

        /// <summary>Bytes of whole frames that the given duration holds.</summary>
        public long EstimateAudioLengthBytes(int durationMs)
        {
            // The long product avoids int overflow, and the division truncates to whole frames: 10
            // ms at 22050 Hz gives 220 frames, not 220.5.
            long frames = (long)NumSamplesPerSec * durationMs / 1000;
            return frames * BlockAlignment;
        }

        /// <summary>Playing time in milliseconds of the given number of bytes.</summary>
        public int EstimatePlaybackTimeMs(long numBytes)
        {
            // Truncates: 176400 bytes at 176400 bytes a second give 1000 ms, and 100 bytes give 0.
            return (int)(numBytes * 1000 / AvgBytesPerSec);
        }

        public bool Equals(WaveFormatEx other)
        {
            return !ReferenceEquals(other, null) && FormatTag == other.FormatTag && NumChannels == other.NumChannels &&
                NumSamplesPerSec == other.NumSamplesPerSec && AvgBytesPerSec == other.AvgBytesPerSec &&
                BlockAlignment == other.BlockAlignment && BitsPerSample == other.BitsPerSample;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as WaveFormatEx);
        }

        public override int GetHashCode()
        {
            // Uses a subset of the fields Equals compares, so equal formats always hash alike.
            return ((int)FormatTag * 31 + NumChannels) * 31 + NumSamplesPerSec * 7 + BitsPerSample;
        }

        public static bool operator ==(WaveFormatEx a, WaveFormatEx b)
        {
            // Two nulls are equal; a null never equals a non-null format.
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(WaveFormatEx a, WaveFormatEx b)
        {
            return !(a == b);
        }
    }

    /// <summary>A PCM wave format.</summary>
    public class WaveFormatPCM : WaveFormatEx
    {
        /// <summary>
        /// Bytes per sample are rounded up: 12 bits take 2 bytes, so 8000 Hz mono 12-bit gets an
        /// alignment of 2 and 16000 bytes a second.
        /// </summary>
        public WaveFormatPCM(int numSamplesPerSec, int numChannels, int bitsPerSample)
            : base(AudioFormatTag.PCM, numChannels, numSamplesPerSec,
                   numSamplesPerSec * numChannels * ((bitsPerSample + 7) / 8), numChannels * ((bitsPerSample + 7) / 8), bitsPerSample)
        {
        }

        public static WaveFormatPCM CreateStdPCMFormat(AudioSamplingFrequency frequency, int numChannels, int bitsPerSample)
        {
            // The enum value is the sampling rate in Hz.
            return new WaveFormatPCM((int)frequency, numChannels, bitsPerSample);
        }
    }
}
