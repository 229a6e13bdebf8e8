/*
 * A playback control handed out by the PCM player. Every query and command except AudioLengthBytes
 * is forwarded to the owning player, so position, pause, resume, stop and seeking all act on that
 * player's current playback. The control keeps only two pieces of its own state: the byte length
 * captured by Init, and a disposed flag set from outside through SetDisposed. Init must run before
 * IsFunctional can report true, and Reset returns the control to its uninitialized state.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Selmetra.Thermography.AudioLib
{
    /// <summary>
    /// Represents the playback control object of a PCM audio player.
    /// </summary>
    internal class PCMAudioPlayerPlaybackControl : AudioPlaybackControl
    {
        /// <summary>Indicates whether or not Dispose() has been called.</summary>
        private bool _disposed;
        /// <summary>The player from which this control object was obtained.</summary>
        private PCMAudioPlayer _player;
        /// <summary>The audio content being played back.</summary>
        private AudioDataStream _audioStream;
        /// <summary>
        /// Bytes that remained in the stream when Init ran, counted from the stream's position at
        /// that moment, not from its start; -1 means no audio is attached, as set by the
        /// constructor and by Reset.
        /// </summary>
        private int _audioLengthBytes;

        internal PCMAudioPlayerPlaybackControl(PCMAudioPlayer player)
        {
            _player = player;
            _audioLengthBytes = -1;
        }

        /// <summary>Makes this instance aware of the audio data to be played back.</summary>
        /// <param name="audioStream">The audio to be played back.</param>
        internal void Init(AudioDataStream audioStream)
        {
            Debug.Assert(_player != null && audioStream != null);
            // The length is stored as an int, so a remaining span above Int32.MaxValue is rejected
            // before any state changes; for example, Length 10000 and Position 44 pass and store
            // 9956.
            if ((audioStream.Length - audioStream.Position) > Int32.MaxValue)
            {
                throw new ApplicationException();
            }
            _audioLengthBytes = (int)(audioStream.Length - audioStream.Position);
            GC.KeepAlive(this);
        }

        /// <summary>Resets this instance.</summary>
        internal void Reset()
        {
            _audioStream = null;
            _audioLengthBytes = -1;
        }

        /// <summary>
        /// Only raises the flag and releases nothing; from then on every public member below throws
        /// ObjectDisposedException instead of reaching the player.
        /// </summary>
        internal void SetDisposed()
        {
            _disposed = true;
        }

        public override bool IsFunctional
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException("PCMAudioPlayerPlaybackControl");
                }
                bool rv;
                // Locks this instance and then the player, so that IsPlaying and _audioLengthBytes
                // are read as a pair while neither lock is held by other code; the result is true
                // only while the player is playing and Init has run since the last Reset.
                lock (this)
                {
                    lock (_player)
                    {
                        GC.KeepAlive(this);
                        rv = _player.IsPlaying && _audioLengthBytes >= 0;
                    }
                }
                return rv;
            }
        }

        public override int EstimatedAudioLengthMs
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException("PCMAudioPlayerPlaybackControl");
                }
                // The length in milliseconds is taken from the player's estimate and is not
                // derived from _audioLengthBytes.
                int rv = _player.EstimatedAudioLengthMs;
                GC.KeepAlive(this);
                return rv;
            }
        }

        public override int AudioLengthBytes
        {
            get
            {
                ThrowIfDisposed();
                // Unlike IsFunctional, this takes no lock, and it returns -1 when Init has not run
                // since construction or the last Reset.
                return _audioLengthBytes;
            }
        }

        public override int ApproximateAudioPositionMs
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException("PCMAudioPlayerPlaybackControl");
                }
                int rv = _player.ApproximateAudioPositionMs;
                GC.KeepAlive(this);
                return rv;
            }
        }

        public override int ApproximateAudioPositionBytes
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException("PCMAudioPlayerPlaybackControl");
                }
                int rv = _player.ApproximateAudioPositionBytes;
                GC.KeepAlive(this);
                return rv;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Pause()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("PCMAudioPlayerPlaybackControl");
            }
            bool rv = _player.Pause();
            GC.KeepAlive(this);
            return rv;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Resume()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("PCMAudioPlayerPlaybackControl");
            }
            bool rv = _player.Resume();
            GC.KeepAlive(this);
            return rv;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("PCMAudioPlayerPlaybackControl");
            }
            bool rv = _player.Stop();
            GC.KeepAlive(this);
            return rv;
        }

        public override int AdjustAudioPositionMs(
            int numMs,
            [MarshalAs(UnmanagedType.U1)]bool positionIsAbsolute
        )
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("PCMAudioPlayerPlaybackControl");
            }
            // Passes both arguments through unchanged; the meaning of numMs, the relative or
            // absolute mode and the return value are defined by the player's
            // AdjustAudioPositionMs.
            int rv = _player.AdjustAudioPositionMs(numMs, positionIsAbsolute);
            GC.KeepAlive(this);
            return rv;
        }

        public override int AdjustAudioPositionBytes(
            int numBytes,
            [MarshalAs(UnmanagedType.U1)]bool positionIsAbsolute
        )
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("PCMAudioPlayerPlaybackControl");
            }
            int rv = _player.AdjustAudioPositionBytes(numBytes, positionIsAbsolute);
            GC.KeepAlive(this);
            return rv;
        }

        /// <summary>
        /// Performs the same check that the other members write out inline; only AudioLengthBytes
        /// calls it.
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("PCMAudioPlayerPlaybackControl");
            }
        }
    }
}
