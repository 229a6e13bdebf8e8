/*
 * Plays PCM audio streams on a wave output device. PlayAsyncInternal checks the stream, sizes two
 * playback buffers from the format's byte rate, and opens the device with _audioEvent as its
 * callback event. It then runs DoAudioPlayback through an asynchronous delegate call, whose
 * IAsyncResult stands for "playback running". Pause, resume, stop and seeking raise the control,
 * pause and resume events, then wait on _sync or on the playback call finishing. Every member that
 * locks both objects takes _posControl first and this second; keeping that order keeps two threads
 * from deadlocking. A null _audioEvent marks the instance as disposed.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Runtime.ExceptionServices;
using msclr;

namespace Selmetra.Thermography.AudioLib
{
    public partial class PCMAudioPlayer : AudioPlayer
    {
        // These fields expose states about the instance of this class.
        private int _waveDeviceId;
        /// <summary>
        /// Filled by waveOutOpen; the failure path in PlayAsyncInternal closes it and sets it back
        /// to zero.
        /// </summary>
        private IntPtr _waveDeviceHandle;
        /// <summary>
        /// Set only while a playback session is set up; IsPlaying is false while it is null.
        /// </summary>
        private AudioDataStream _audioStream;
        /// <summary>
        /// PauseInternal reads it after its wait to report whether the pause took effect; each new
        /// playback clears it.
        /// </summary>
        private bool _pausedFlag;
        /// <summary>
        /// Compared with the calling thread's ManagedThreadId. On that thread Stop only signals,
        /// Pause signals without waiting, and Resume and seeking throw; PlayAsyncInternal refuses
        /// to start while it is nonzero.
        /// </summary>
        private int _prohibitedThreadId; // The serializer thread is unable to access object's sync methods.
        /// <summary>
        /// Relative seeks are measured from this value, and AdjustAudioPosInternal overwrites it
        /// with the seek target.
        /// </summary>
        private int _accumulatedPlaybackTimeMs; // Number of milliseconds elapsed since the playback was started;
        /// <summary>
        /// Upper bound for millisecond seeks; it is computed from the remaining stream length when
        /// playback starts.
        /// </summary>
        private int _estimatedPlaybackTimeMs; // Estimated playback time until the end of stream was reached.
        /// <summary>
        /// Taken from audioStream.Position at start. Seeks add it to data-relative byte offsets
        /// before calling Seek, and subtract it again to work out the returned time.
        /// </summary>
        private int _playbackStartupPos; // Start of actual stream data (excluding any headers);

        // Multi-threading stuff..
        private readonly AutoResetEventHandle _audioEvent;
        /// <summary>
        /// Set by StopInternal to request a stop; PauseInternal clears it when called on the
        /// prohibited thread.
        /// </summary>
        private readonly ManualResetEventHandle _audioControlEvent;
        private readonly ManualResetEventHandle _audioPauseEvent;
        private readonly ManualResetEventHandle _audioResumeEvent;
        /// <summary>
        /// Every wait in this class first drains this with a zero-timeout WaitOne, then waits on it
        /// at index 0 together with the playback call's handle at index 1.
        /// </summary>
        private readonly SemaphoreHandle _sync;

        /// <summary>
        /// Signature of DoAudioPlayback; it is invoked asynchronously so its IAsyncResult can serve
        /// as the handle that is signalled when playback finishes.
        /// </summary>
        delegate int AudioPlaybackThread();

        /// <summary>
        /// Handlers may change only while no playback runs, so a running session sees a fixed
        /// handler list. IsPlaying takes the same monitors again, which is allowed because Monitor
        /// locks are reentrant.
        /// </summary>
        public override event AudioPlaybackCompletedEventHandler AudioPlaybackCompleted
        {
            add
            {
                ThrowIfDisposed();
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                using (@lock _control = new @lock(_posControl))
                using (@lock _player = new @lock(this))
                {
                    if (IsPlaying)
                    {
                        throw new InvalidOperationException();
                    }
                    _evtHandler = (AudioPlaybackCompletedEventHandler)
                        System.Delegate.Combine(_evtHandler, value);
                }
                // Keeps the instance reachable until this point, so finalization cannot run while
                // its fields are still in use.
                GC.KeepAlive(this);
            }
            remove
            {
                ThrowIfDisposed();
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                using (@lock _control = new @lock(_posControl))
                using (@lock _player = new @lock(this))
                {
                    if (IsPlaying)
                    {
                        throw new InvalidOperationException();
                    }
                    _evtHandler = (AudioPlaybackCompletedEventHandler)
                        System.Delegate.Remove(_evtHandler, value);
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Same rules as AudioPlaybackCompleted: the arguments must not be null, and the handler
        /// list cannot change during playback.
        /// </summary>
        public override event ProgressChangedEventHandler ProgressChanged
        {
            add
            {
                ThrowIfDisposed();
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                using (@lock _control = new @lock(_posControl))
                using (@lock _player = new @lock(this))
                {
                    if (IsPlaying)
                    {
                        throw new InvalidOperationException();
                    }
                    _evtProgress = (ProgressChangedEventHandler)
                        System.Delegate.Combine(_evtProgress, value);
                }
                GC.KeepAlive(this);
            }
            remove
            {
                ThrowIfDisposed();
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                using (@lock _control = new @lock(_posControl))
                using (@lock _player = new @lock(this))
                {
                    if (IsPlaying)
                    {
                        throw new InvalidOperationException();
                    }
                    _evtProgress = (ProgressChangedEventHandler)
                        System.Delegate.Remove(_evtProgress, value);
                }
                GC.KeepAlive(this);
            }
        }

        public override int MinBufferSizeSecs
        {
            get
            {
                ThrowIfDisposed();

                // PlayAsyncInternal raises smaller requested buffer lengths to this value.
                return 2;
            }
        }

        public override int MaxBufferSizeSecs
        {
            get
            {
                ThrowIfDisposed();

                // PlayAsyncInternal caps larger requested buffer lengths at this value.
                return 10;
            }
        }

        public override AudioPlaybackControl PlaybackControl
        {
            get
            {
                ThrowIfDisposed();

                return _posControl;
            }
        }

        public override bool IsPlaying
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                ThrowIfDisposed();

                using (@lock _control = new @lock(_posControl))
                using (@lock _player = new @lock(this))
                {
                    GC.KeepAlive(this);

                    IAsyncResult _result = _playbackResult;

                    // _playbackResult can remain non-null after playback ends, so IsCompleted is
                    // what turns this false once the playback call returns.
                    return (_result != null && !_result.IsCompleted) && _audioStream != null ? true : false;
                }
            }
        }

        public override bool IsPaused
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                ThrowIfDisposed();

                using (@lock _control = new @lock(_posControl))
                using (@lock _player = new @lock(this))
                {
                    GC.KeepAlive(this);

                    // True only while playback runs and the last pause took effect.
                    return IsPlaying && _pausedFlag ? true : false;
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Pause()
        {
            ThrowIfDisposed();
            // An external call, so PauseInternal takes both locks itself.
            return PauseInternal(true);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Resume()
        {
            ThrowIfDisposed();
            return ResumeInternal(true);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            ThrowIfDisposed();
            // Returns false when no playback call has been started.
            return StopInternal(false);
        }

        public override IEnumerable SupportedFormats
        {
            get
            {
                ThrowIfDisposed();

                // A new enumerator is created for the device id on each read.
                return new WaveDeviceFormatsEnumerator(_waveDeviceId);
            }
        }

        public override void Play(AudioDataStream audioStream, int bufferSizeSecs)
        {
            ThrowIfDisposed();
            // Blocks until the playback started here has finished; it returns at once when the
            // stream has no bytes left.
            PlayAsyncInternal(audioStream, bufferSizeSecs, true);
        }

        public override AudioPlaybackControl PlayAsync(AudioDataStream audioStream, int bufferSizeSecs)
        {
            ThrowIfDisposed();
            // Returns the playback control once the playback side has signalled _sync or finished,
            // or null when the stream has no bytes left.
            return PlayAsyncInternal(audioStream, bufferSizeSecs, false);
        }

        public int WaveDeviceId
        {
            get
            {
                ThrowIfDisposed();

                return _waveDeviceId;
            }
        }

        internal int AdjustAudioPositionMs(int ms, [MarshalAs(UnmanagedType.U1)] bool posIsAbsolute)
        {
            // Returns the new position in milliseconds, or -1 when nothing is playing or the pause
            // needed for seeking fails.
            return AdjustAudioPosInternal(ms, posIsAbsolute, false);
        }

        internal int AdjustAudioPositionBytes(int bytesPos, [MarshalAs(UnmanagedType.U1)] bool posIsAbsolute)
        {
            // Returns a byte position, or -1 under the same conditions as AdjustAudioPositionMs.
            return AdjustAudioPosInternal(bytesPos, posIsAbsolute, true);
        }

        // ------------------------------------------------------------------------

        PCMAudioPlayerPlaybackControl _posControl;

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The finally chain makes each later handle get disposed even if an earlier step
            // throws. ds runs first so playback has stopped before anything is released.
            if (disposing)
            {
                // Deallocate resources here in order handles get invalid before Semaphore object is destroyed..

                try
                {
                    ds();
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        try
                        {
                            _buf1.Dispose();
                        }
                        finally
                        {
                            try
                            {
                                _buf0.Dispose();
                            }
                            finally
                            {
                                try
                                {
                                    _sync.Dispose();
                                }
                                finally
                                {
                                    try
                                    {
                                        _audioResumeEvent.Dispose();
                                    }
                                    finally
                                    {
                                        try
                                        {
                                            _audioPauseEvent.Dispose();
                                        }
                                        finally
                                        {
                                            try
                                            {
                                                _audioControlEvent.Dispose();
                                            }
                                            finally
                                            {
                                                _audioEvent.Dispose();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        private void ds()
        {
            // The null check makes repeated disposal do nothing. StopInternal(true) signals a stop
            // and waits for a running playback call before buffers, handlers and events are
            // cleared. _audioEvent is cleared last, so ThrowIfDisposed keeps passing until then.
            if (_audioEvent.get() != null)
            {
                // Stop playback, release buffers, dispose helper controls, etc.

                StopInternal(true);
                _playbackResult = null;
                _posControl.Reset();
                _posControl.SetDisposed();
                _posControl = null;
                _audioStream = null;
                _buf1.reset(null);
                _buf0.reset(null);
                _evtProgress = null;
                _evtHandler = null;
                _sync.reset(null);
                _audioResumeEvent.reset(null);
                _audioPauseEvent.reset(null);
                _audioControlEvent.reset(null);
                _audioEvent.reset(null);
            }
            GC.KeepAlive(this);
        }

        private void ThrowIfDisposed()
        {
            // Every public member calls this first; disposal is recognised only by _audioEvent
            // holding null.
            if (_audioEvent.get() == null)
            {
                throw new ObjectDisposedException(typeof(PCMAudioPlayer).Name);
            }
            GC.KeepAlive(this);
        }

        private AudioPlaybackControl PlayAsyncInternal(AudioDataStream audioStream, int bufferSizeSecs, [MarshalAs(UnmanagedType.U1)] bool playSynchronously)
        {
            if (audioStream == null)
            {
                throw new ArgumentNullException();
            }

            // The exception is held instead of propagating from the catch. That lets the finally
            // roll back the session state while both locks are still held, and rethrow only after
            // they are released.
            Exception exception = null;
            // Stays true when the call failed because a playback was already running, so the
            // rollback below leaves that session's state alone.
            bool wasPlaying = false;

            try
            {
                try
                {
                    Monitor.Enter(_posControl);
                    Monitor.Enter(this);

                    wasPlaying = IsPlaying;
                    if (wasPlaying || _prohibitedThreadId != 0)
                    {
                        throw new InvalidOperationException();
                    }

                    // Returns the bytes from the current position to the end. With zero bytes the
                    // method returns null before opening the device; the finally still releases
                    // both locks, and nothing is rolled back.
                    int streamLength = CheckAudioStream(audioStream);
                    WaveFormatEx format = audioStream.AudioDataFormat;

                    if (streamLength == 0)
                    {
                        return null;
                    }

                    int bufferSize;

                    // With AvgBytesPerSec 176400, a request for 1 second gives 2 × 176400 = 352800
                    // bytes. A request for 30 seconds is capped at 10, giving 1764000 bytes.
                    if (bufferSizeSecs < MinBufferSizeSecs)
                    {
                        bufferSize = format.AvgBytesPerSec * MinBufferSizeSecs;
                    }
                    else
                    {
                        bufferSize = Math.Min(MaxBufferSizeSecs, bufferSizeSecs) * format.AvgBytesPerSec;
                    }

                    WaitHandle[] waitHandles = new WaitHandle[2];
                    AudioPlaybackThread playbackThread = new AudioPlaybackThread(DoAudioPlayback);

                    // If anything throws before these are assigned to _buf0 and _buf1, the using
                    // blocks dispose the local handles.
                    using (PCMAudioPlaybackBufferHandle buffer0 = new PCMAudioPlaybackBufferHandle(new PCMAudioPlaybackBuffer(bufferSize)))
                    using (PCMAudioPlaybackBufferHandle buffer1 = new PCMAudioPlaybackBufferHandle(new PCMAudioPlaybackBuffer(bufferSize)))
                    {
                        IntPtr eventHandle = _audioEvent.get().Handle;
                        AudioAPI.WAVEFORMATEX waveFormat = format;

                        // CALLBACK_EVENT | WAVE_FORMAT_DIRECT
                        int mmResult = AudioAPI.waveOutOpen(ref _waveDeviceHandle, new IntPtr(_waveDeviceId), ref waveFormat, eventHandle, IntPtr.Zero, 0x00050008u);

                        // Any error code becomes an exception through ThrowMMException; the catch
                        // below records it, and the finally closes the opened device.
                        if (mmResult != AudioAPI.MMSYSERR_NOERROR)
                        {
                            AudioAPI.ThrowMMException(mmResult);
                        }
                        // All session state is set before BeginInvoke, so the playback call starts
                        // with a complete session.
                        _pausedFlag = false;
                        _prohibitedThreadId = 0;
                        _audioStream = audioStream;
                        _accumulatedPlaybackTimeMs = 0;
                        _estimatedPlaybackTimeMs = format.EstimatePlaybackTimeMs(streamLength);
                        _playbackStartupPos = (int)audioStream.Position;
                        _buf0.op_Assign(buffer0);
                        _buf1.op_Assign(buffer1);
                        _audioEvent.get().Reset();
                        _audioControlEvent.get().Reset();
                        _audioPauseEvent.get().Reset();
                        _audioResumeEvent.get().Reset();
                        _posControl.Init(_audioStream);
                        // Taking any leftover count here means the WaitAny below returns at index
                        // 0 only after a fresh release.
                        _sync.get().WaitOne(0 /* don't wait! */, false);
                        _playbackResult = playbackThread.BeginInvoke(null, null);

                        waitHandles[0] = _sync.get();
                        waitHandles[1] = _playbackResult.AsyncWaitHandle;

                        // Only this lock is released so the playback thread can take it;
                        // _posControl stays held until setup returns, except while a blocking
                        // call waits for playback to end.
                        Monitor.Exit(this);
                        // Index 0 means _sync was released; index 1 means the playback call
                        // already finished. Only a blocking call with index 0 goes on to wait for
                        // completion, and it releases _posControl so other threads can pause, stop
                        // or seek meanwhile.
                        if (WaitHandle.WaitAny(waitHandles) == 0 && playSynchronously)
                        {
                            IAsyncResult playbackResult = _playbackResult;

                            Monitor.Exit(_posControl);
                            playbackResult.AsyncWaitHandle.WaitOne();
                            Monitor.Enter(_posControl);
                            // While _posControl was released, another thread may have stopped this
                            // session and started a new one; the comparison keeps the newer
                            // session's result from being cleared.
                            if (_playbackResult == playbackResult)
                            {
                                _playbackResult = null;
                            }
                        }
                        // Taken again so the Monitor.Exit(this) in the finally is balanced.
                        Monitor.Enter(this);
                    }
                }
                catch (Exception e)
                {
                    exception = e;
                }
            }
            finally
            {
                // Rolls the instance back to its idle state after a failed start. It closes the
                // device if it was opened and clears the buffers and the position control.
                if (exception != null && !wasPlaying)
                {
                    if (_waveDeviceHandle != IntPtr.Zero)
                    {
                        AudioAPI.waveOutClose(_waveDeviceHandle);
                        _waveDeviceHandle = IntPtr.Zero;
                    }
                    _audioStream = null;
                    _pausedFlag = false;
                    _playbackResult = null;
                    _prohibitedThreadId = 0;
                    _estimatedPlaybackTimeMs = 0;
                    _accumulatedPlaybackTimeMs = 0;
                    _playbackStartupPos = 0;
                    _buf0.reset(null);
                    _buf1.reset(null);
                    _posControl.Reset();
                }
                Monitor.Exit(this);
                Monitor.Exit(_posControl);
            }

            if (exception != null)
            {
                throw exception;
            }
            GC.KeepAlive(this);

            // Play gets null because its playback has ended; PlayAsync gets the control for the
            // running session.
            return playSynchronously ? null : _posControl;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool StopInternal([MarshalAs(UnmanagedType.U1)] bool mandatoryJoin)
        {
            bool _retVal = true;

            using (@lock _control = new @lock(_posControl))
            using (@lock _player = new @lock(this))
            {
                // Pending pause and resume requests are cleared before the control event is set to
                // request the stop.
                _audioPauseEvent.get().Reset();
                _audioResumeEvent.get().Reset();
                _audioControlEvent.get().Set();
                // On the prohibited thread the stop is only signalled: there is no wait, and the
                // result stays true.
                if (_prohibitedThreadId == Thread.CurrentThread.ManagedThreadId)
                {
                }
                else if (_playbackResult == null)
                {
                    // No playback call was started, so there is nothing to stop.
                    _retVal = false;
                }
                else
                {
                    // Only the this lock is released during the wait, as in PlayAsyncInternal.
                    // _posControl stays held, so no other control call can run in between.
                    _player.release();
                    _playbackResult.AsyncWaitHandle.WaitOne();
                    _playbackResult = null;
                }
            }

            return _retVal;
        }

        private static int CheckAudioStreamCompliance(AudioDataStream audioStream)
        {
            if (audioStream == null)
            {
                throw new ArgumentNullException();
            }

            long _streamLen;

            // The stream must be valid, PCM, readable and seekable, or ArgumentException is
            // thrown.
            if (audioStream.IsValid && audioStream.AudioDataFormat.FormatTag == AudioFormatTag.PCM && audioStream.CanRead && audioStream.CanSeek)
            {
                // The bytes left from the current position: for example, a Length of 1000 and a
                // Position of 44 give 956.
                _streamLen = audioStream.Length - audioStream.Position;

                if (_streamLen >= 0 && _streamLen <= int.MaxValue)
                {
                    return unchecked((int)_streamLen);
                }
                throw new InvalidDataException();
            }

            throw new ArgumentException();
        }

        private int CheckAudioStream(AudioDataStream audioStream)
        {
            int retVal = CheckAudioStreamCompliance(audioStream);

            // Adds a check that the device supports the stream's format to the stream checks
            // above.
            if (SupportsAudioFormat(this, audioStream.AudioDataFormat) == false)
            {
                throw new InvalidDataException();
            }
            GC.KeepAlive(this); return retVal;
        }

        private void RequestPause()
        {
            // Drains any leftover count first, so the caller's later wait on _sync sees only the
            // answer to this request.
            _sync.get().WaitOne(0 /* don't wait! */, false);

            // Resume is cleared before pause is set, so both requests are never pending at once.
            _audioResumeEvent.get().Reset();
            _audioPauseEvent.get().Set();
            GC.KeepAlive(this);
        }

        private void RequestResume()
        {
            _sync.get().WaitOne(0 /* don't wait! */, false);

            // Mirrors RequestPause: pause is cleared before resume is set.
            _audioPauseEvent.get().Reset();
            _audioResumeEvent.get().Set();
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool PauseInternal([MarshalAs(UnmanagedType.U1)] bool externalCall)
        {
            bool retVal = false;

            try
            {
                Monitor.Enter(_posControl);
                if (externalCall)
                {
                    Monitor.Enter(this);
                }
                // On the prohibited thread the pause is signalled without waiting and reported as
                // successful, and the control event is cleared as well.
                if (_prohibitedThreadId == Thread.CurrentThread.ManagedThreadId)
                {
                    _audioControlEvent.get().Reset();
                    RequestPause();
                    retVal = true;
                }
                else
                {
                    WaitHandle[] waitHandles = new WaitHandle[2];

                    // Not playing gives false, and an already paused session gives true without a
                    // new request.
                    if (IsPlaying == false)
                    {
                        retVal = false;
                    }
                    else if (_pausedFlag)
                    {
                        retVal = true;
                    }
                    else
                    {
                        waitHandles[0] = _sync.get();
                        waitHandles[1] = _playbackResult.AsyncWaitHandle;

                        RequestPause();
                        // Releasing this lets the playback side proceed while the wait runs;
                        // _posControl stays held.
                        Monitor.Exit(this);

                        int waitRetVal = WaitHandle.WaitAny(waitHandles);

                        Monitor.Enter(this);
                        // The result depends on _pausedFlag after _sync is released. If playback
                        // finished first, index 1 leaves the result false.
                        if (waitRetVal == 0)
                        {
                            retVal = _pausedFlag;
                        }
                    }
                }
            }
            finally
            {
                if (externalCall)
                {
                    Monitor.Exit(this);
                }
                Monitor.Exit(_posControl);
            }
            GC.KeepAlive(this); return retVal;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool ResumeInternal([MarshalAs(UnmanagedType.U1)] bool externalCall)
        {
            bool retVal = false;

            try
            {
                Monitor.Enter(_posControl);
                if (externalCall)
                {
                    Monitor.Enter(this);
                }
                // Resume is refused on the prohibited thread whatever the device state.
                if (_prohibitedThreadId == Thread.CurrentThread.ManagedThreadId)
                {
                    if (_waveDeviceHandle == IntPtr.Zero)
                    {
                        throw new InvalidOperationException();
                    }

                    throw new InvalidOperationException();
                }
                else
                {
                    WaitHandle[] waitHandles = new WaitHandle[2];

                    // Not playing gives false, and playing without a pause gives true without a
                    // new request.
                    if (IsPlaying)
                    {
                        if (_pausedFlag == false)
                        {
                            retVal = true;
                        }
                        else
                        {
                            waitHandles[0] = _sync.get();
                            waitHandles[1] = _playbackResult.AsyncWaitHandle;

                            RequestResume();
                            Monitor.Exit(this);

                            int waitRetVal = WaitHandle.WaitAny(waitHandles);

                            Monitor.Enter(this);
                            // True when _sync was released; false when playback finished before
                            // answering. _pausedFlag is not checked afterwards.
                            retVal = waitRetVal == 0 ? true : retVal;
                        }
                    }
                }
            }
            finally
            {
                if (externalCall)
                {
                    Monitor.Exit(this);
                }
                Monitor.Exit(_posControl);
            }
            GC.KeepAlive(this); return retVal;
        }

        // Adjust audio position in milliseconds or bytes. Returns new absolute position in milliseconds or bytes.
        // The function returns -1 on failure.

        private int AdjustAudioPosInternal(int pos, [MarshalAs(UnmanagedType.U1)] bool posIsAbsolute, [MarshalAs(UnmanagedType.U1)] bool posIsBytes)
        {
            int retVal = -1;
            int posAbsMs;
            int oldPlaybackTimeMs;

            try
            {
                Monitor.Enter(_posControl);
                Monitor.Enter(this);

                // Returns -1 when nothing plays, and throws on the prohibited thread.
                if (!IsPlaying)
                {
                    return -1;
                }
                else if (_prohibitedThreadId == Thread.CurrentThread.ManagedThreadId)
                {
                    throw new InvalidOperationException();
                }

                bool pausedFlag;

                // The stream position is changed only while playback is paused. pausedFlag records
                // whether this method paused it, and so must resume it.
                if ((pausedFlag = IsPaused) == false && !PauseInternal(false))
                {
                    return -1;
                }

                int _posSetcurAbs = 0;

                if (!posIsBytes)
                {
                    if (posIsAbsolute)
                    {
                        posAbsMs = pos;
                    }
                    else
                    {
                        // Clamped to the range from 0 to _estimatedPlaybackTimeMs. For example,
                        // accumulated 5000 plus -7000 gives 0, and with an estimate of 60000, a
                        // relative +70000 gives 60000.
                        posAbsMs = _accumulatedPlaybackTimeMs + pos; // -> Absolute position
                    }
                    if (posAbsMs < 0)
                    {
                        posAbsMs = 0;
                    }
                    else if (posAbsMs > _estimatedPlaybackTimeMs)
                    {
                        posAbsMs = _estimatedPlaybackTimeMs;
                    }
                    _posSetcurAbs = unchecked((int)_audioStream.AudioDataFormat.EstimateAudioLengthBytes(posAbsMs));
                }
                else
                {
                    // This always yields EstimateAudioLengthBytes(_accumulatedPlaybackTimeMs)..

                    posAbsMs = unchecked((int)_audioStream.AudioDataFormat.EstimateAudioLengthBytes(_accumulatedPlaybackTimeMs));
                    if (posIsAbsolute)
                    {
                        _posSetcurAbs = pos;
                    }
                    else
                    {
                        _posSetcurAbs = pos + posAbsMs;
                    }
                    if (_posSetcurAbs < 0)
                    {
                        _posSetcurAbs = 0;
                    }
                    else if (_posSetcurAbs > _audioStream.Length)
                    {
                        _posSetcurAbs = unchecked((int)_audioStream.Length);
                    }
                }
                // Despite its name, this is the target time in milliseconds of the chosen byte
                // offset.
                oldPlaybackTimeMs = _audioStream.AudioDataFormat.EstimatePlaybackTimeMs(_posSetcurAbs);

                int newPlaybackTimeMs = _accumulatedPlaybackTimeMs;

                // The stream is moved only when the target time differs from the current one. The
                // time is converted back to bytes, offset by _playbackStartupPos, rounded down to
                // BlockAlignment and sought to. For example, start 44, 1001 bytes and alignment 4
                // give 1045 → 1044.
                if (oldPlaybackTimeMs != newPlaybackTimeMs)
                {
                    _accumulatedPlaybackTimeMs = oldPlaybackTimeMs;
                    posAbsMs = unchecked((int)_audioStream.AudioDataFormat.EstimateAudioLengthBytes(oldPlaybackTimeMs));

                    int posNewAbs = _playbackStartupPos + posAbsMs;

                    if (posNewAbs % _audioStream.AudioDataFormat.BlockAlignment != 0)
                    {
                        posNewAbs /= _audioStream.AudioDataFormat.BlockAlignment;
                        posNewAbs = _audioStream.AudioDataFormat.BlockAlignment * posNewAbs;
                    }

                    _audioStream.Seek(posNewAbs, SeekOrigin.Begin);
                    // The byte result is the absolute stream offset, including
                    // _playbackStartupPos; the millisecond result is computed from the offset
                    // after removing it.
                    retVal = posNewAbs;
                    if (posIsBytes == false)
                    {
                        int _byteDiffRelOldPos = posNewAbs - _playbackStartupPos;

                        retVal = _audioStream.AudioDataFormat.EstimatePlaybackTimeMs(_byteDiffRelOldPos);
                    }
                }
                else
                {
                    // When the position does not change, the target is returned as computed: bytes
                    // without _playbackStartupPos, or milliseconds.
                    retVal = posIsBytes ? _posSetcurAbs : oldPlaybackTimeMs;
                }

                // Resumes only a pause that this method made itself, so a caller's own pause is
                // left in place.
                if (pausedFlag == false)
                {
                    ResumeInternal(false);
                }
            }
            finally
            {
                Monitor.Exit(this);
                Monitor.Exit(_posControl);
            }
            GC.KeepAlive(this); return retVal;
        }

        /// <summary>
        /// Handler lists change only while no playback runs, and ds clears them on disposal.
        /// </summary>
        private AudioPlaybackCompletedEventHandler _evtHandler;
        private ProgressChangedEventHandler _evtProgress;
        /// <summary>
        /// Both are assigned at each start and reset on a failed start and on disposal.
        /// </summary>
        private readonly PCMAudioPlaybackBufferHandle _buf0, _buf1; // Playback buffers..
        /// <summary>
        /// Result of the asynchronous DoAudioPlayback call. It is null before any start and after a
        /// stop, a failed start or disposal; IsPlaying and every wait array use it.
        /// </summary>
        private IAsyncResult _playbackResult;
    }
}
