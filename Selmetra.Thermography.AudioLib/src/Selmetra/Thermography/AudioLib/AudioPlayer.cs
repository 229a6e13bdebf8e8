using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Selmetra.Thermography.AudioLib
{
    /// <summary>
    /// Represents the audio player interface.
    /// </summary>
    public abstract class AudioPlayer : IDisposable
    {
        /// <summary>Indicates the minimum allowable buffer size in seconds.</summary>
        /// <remarks>This value MUST be less than or equal to the value of <see cref="AudioPlayer.MaxBufferSizeSecs"/></remarks>
        public abstract int MinBufferSizeSecs { get; }

        /// <summary>Indicates the maximum allowable buffer size in seconds.</summary>
        /// <remarks>This value MUST be greater than or equal to the value of <see cref="AudioPlayer.MinBufferSizeSecs"/></remarks>
        public abstract int MaxBufferSizeSecs { get; }

        /// <summary>Gets an object that permits control of the playback process.</summary>
        /// <remarks>Will be set to NULL if playback has been stopped.</remarks>
        /// <value>An object that permits control of the playback process (NULL see remarks).</value>
        public abstract AudioPlaybackControl PlaybackControl { get; }

        /// <summary>Indicates whether or not this object is playing something.</summary>
        /// <value>TRUE if this object is playing something, FALSE otherwise</value>
        public abstract bool IsPlaying { [return: MarshalAs(UnmanagedType.U1)] get; }

        /// <summary>Indicates whether or not playback has been paused.</summary>
        /// <value>TRUE when playback has been paused (only valid when <see cref="IsPlaying"/> is TRUE),
        /// FALSE when playback is in progress or playback is not taking place.</value>
        /// <remarks>WARNING - Not all audio player objects can be paused and then restarted while
        /// preserving the state.</remarks>
        public abstract bool IsPaused { [return: MarshalAs(UnmanagedType.U1)] get; }

        /// <summary>Indicates the set of audio formats supported by the player.</summary>
        /// <value>An enumerable list of supported formats.</value>
        public abstract IEnumerable SupportedFormats { get; }
        /// <summary>Pauses playback without losing the playback state.</summary>
        /// <remarks>This method has no effect if this object is not playing. </remarks>
        /// <returns>TRUE if playback was paused or FALSE otherwise. WARNING not all audio
        /// player objects can be paused and then subsequently restarted while preserving
        /// the playback state. As such, they should be stopped instead of paused.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool Pause();

        /// <summary>Resumes audio playback after the call to <see cref="AudioPlayer.Pause"/>.</summary>
        /// <remarks>Will have no impact if playback is in progress or not taking place.<p>
        /// If the audio player object does not support pause playback followed by
        /// resumption of playback, this object's state will not change and false
        /// will be returned.</p></remarks>
        /// <returns>True if playback was resumed or false otherwise.
        /// WARNING not all audio player objects support restarting playback
        /// after a playback pause operation.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool Resume();

        /// <summary>Stops audio playback.</summary>
        /// <returns>True if this object is playing something (or paused, and stops playback)
        /// or false otherwise.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool Stop();

        /// <summary>Plays back the given audio content in a blocking manner (i.e. synchronously).</summary>
        /// <param name="audio">The audio content to be played back.</param>
        /// <param name="bufferSizeSecs">The buffer size for audio playback in seconds.</param>
        /// <remarks>This method blocks until playback has completed or an error occurs.</remarks>
        public abstract void Play(AudioDataStream audio, int bufferSizeSecs);

        /// <summary>
        /// Plays back the given audio bytes in an asynchronous manner with the
        /// specified buffer size for playback.
        /// </summary>
        /// <param name="audio">The audio content to be played back.</param>
        /// <param name="bufferSizeSecs">The buffer size for audio playback in seconds.</param>
        /// <returns>An object that supports playback progress/completion monitoring
        /// through the use of events.</returns>
        public abstract AudioPlaybackControl PlayAsync(AudioDataStream audio, int bufferSizeSecs);

        /// <summary>Indicates that audio playback has been completed.</summary>
        public virtual event AudioPlaybackCompletedEventHandler AudioPlaybackCompleted
        {
            // Adds a handler under the instance lock, since MethodImplOptions.Synchronized on an
            // instance method locks on this, so concurrent add and remove calls cannot lose a
            // handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Delegate.Combine returns a new delegate, so a raise already holding the old list
                // is not affected; a null value leaves the list unchanged.
                m_AudioPlaybackCompletedDelegate = (AudioPlaybackCompletedEventHandler)Delegate.Combine(m_AudioPlaybackCompletedDelegate, value);
                GC.KeepAlive(this);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Removes the last matching registration only; removing a handler that was never
                // added leaves the list unchanged.
                m_AudioPlaybackCompletedDelegate = (AudioPlaybackCompletedEventHandler)Delegate.Remove(m_AudioPlaybackCompletedDelegate, value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>Raises the AudioPlaybackCompleted event.</summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_AudioPlaybackCompleted(
            object sender,
        System.ComponentModel.AsyncCompletedEventArgs e
        )
        {
            // Copies the field first so that a concurrent remove that sets the field to null
            // between the test and the call cannot cause a NullReferenceException.
            AudioPlaybackCompletedEventHandler handler = m_AudioPlaybackCompletedDelegate;
            if (handler != null)
                handler(sender, e);
        }
        private AudioPlaybackCompletedEventHandler m_AudioPlaybackCompletedDelegate;

        /// <summary>
        /// Same pattern as AudioPlaybackCompleted: add and remove are serialized on the instance,
        /// and raising reads a snapshot.
        /// </summary>
        public virtual event ProgressChangedEventHandler ProgressChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ProgressChangedDelegate = (ProgressChangedEventHandler)Delegate.Combine(m_ProgressChangedDelegate, value);
                GC.KeepAlive(this);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ProgressChangedDelegate = (ProgressChangedEventHandler)Delegate.Remove(m_ProgressChangedDelegate, value);
                GC.KeepAlive(this);
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_ProgressChanged(
            object sender,
        ProgressChangedEventArgs e
        )
        {
            // Snapshot read, for the same reason as in raise_AudioPlaybackCompleted.
            ProgressChangedEventHandler handler = m_ProgressChangedDelegate;
            if (handler != null)
                handler(sender, e);
        }
        private ProgressChangedEventHandler m_ProgressChangedDelegate;

        /// <summary>Indicates whether or not this player can play back an audio source having the
        /// given audio format.</summary>
        /// <param name="player">The extended audio player object.</param>
        /// <param name="fmt">The wave audio format to check for.</param>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool SupportsAudioFormat(AudioPlayer player, WaveFormatEx fmt)
        {
            // Null player and null format are both rejected before the format is inspected; an
            // invalid format is reported as ArgumentException rather than as "not supported".
            if (player == null)
                throw new ArgumentNullException();
            if (fmt == null)
                throw new ArgumentNullException();
            if (!fmt.IsValid)
                throw new ArgumentException();
            // Linear search; each element of SupportedFormats is cast to WaveFormatEx, so a player
            // listing any other type makes this throw InvalidCastException.
            foreach (WaveFormatEx playerFmt in player.SupportedFormats)
            {
                // Uses the == operator on WaveFormatEx, so the result depends on whether that type
                // overloads equality; without an overload this compares references.
                if (playerFmt == fmt)
                    return true;
            }
            return false;
        }
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }
        /// <summary>
        /// Standard dispose pattern: derived classes release resources in Dispose(bool), and
        /// SuppressFinalize skips finalization after an explicit dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
