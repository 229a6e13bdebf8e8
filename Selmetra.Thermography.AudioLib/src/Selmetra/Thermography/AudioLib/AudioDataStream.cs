using System;
using System.ComponentModel;
using System.IO;

namespace Selmetra.Thermography.AudioLib
{
    /// <summary>Which operations a stream allows: a source is read, a sink is written.</summary>
    public enum AudioStreamType
    {
        Unknown = 0,
        AudioDataSource,
        AudioDataSink,
        STREAM_WAV,
        FULL_AUDIO_STREAM
    }

    /// <summary>Raised when a playback has ended, normally, by a stop or by an error.</summary>
    public delegate void AudioPlaybackCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    /// <summary>Raised for errors of the audio device API.</summary>
    [Serializable]
    public class AudioException : Exception
    {
        public AudioException(string message) : base(message) { }
    }

    /// <summary>
    /// A stream of audio data of one wave format. Derived classes keep the underlying stream in
    /// _stream; disposing this stream disposes it.
    /// </summary>
    public abstract class AudioDataStream : Stream
    {
        protected Stream _stream;
        protected AudioStreamType _streamType;
        protected WaveFormatEx _audioFormat;
        private bool _disposed;

        /// <summary>The wave format of the audio data.</summary>
        public WaveFormatEx AudioDataFormat
        {
            get
            {
                ThrowIfDisposedOrInvalid();
                return _audioFormat;
            }
        }

        /// <summary>True while the stream is open and has a valid format.</summary>
        public bool IsValid
        {
            get { return !_disposed && _stream != null && _audioFormat != null && _audioFormat.IsValid; }
        }

        public abstract AudioStreamType StreamType { get; }

        public abstract bool CanChangeStreamType { get; }

        public abstract void ChangeStreamType(AudioStreamType newStreamType);

        public virtual void ExtendFromWaveFile(string waveFileName)
        {
            throw new NotSupportedException();
        }

        public virtual void ExportToWaveFile(string waveFileName)
        {
            throw new NotSupportedException();
        }

        /// <summary>Sets the format of the data; allowed only while the stream holds no data or
        /// when the format does not change.</summary>
        public virtual void AssignNewAudioFormat(WaveFormatEx newFormat)
        {
            ThrowIfDisposedOrInvalid();
            AudioAPI.CheckAudioFormat(newFormat);
            if (newFormat != _audioFormat && Length != 0)
            {
                throw new InvalidOperationException();
            }
            _audioFormat = newFormat;
        }

        public override bool CanRead
        {
            get { return IsValid && _stream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return IsValid && _stream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return IsValid && _stream.CanWrite; }
        }

        protected void ThrowIfDisposedOrInvalid()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            if (_stream == null || _audioFormat == null)
            {
                throw new InvalidOperationException();
            }
        }

        protected static void CheckReadWriteArgs(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0 || count < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (buffer.Length - offset < count)
            {
                throw new ArgumentException();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _stream != null)
            {
                _stream.Dispose();
            }
            _stream = null;
            _disposed = true;
            base.Dispose(disposing);
        }
    }
}
