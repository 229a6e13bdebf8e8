/*
 * Plays PCM audio through a wave-out device on a worker loop that other threads steer only through
 * wait handles and shared fields guarded by lock(this). The constructor creates every signal up
 * front: an auto-reset buffer-completion event, manual-reset stop, pause and resume events, and a
 * semaphore that starts at zero. DoAudioPlayback picks up the device handle and stream, keeps two
 * buffers cycling on the device, and adds each finished buffer's duration to the counter that the
 * position properties read. The nested format enumerator asks the device directly which PCM
 * formats it can open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using msclr;

namespace Selmetra.Thermography.AudioLib
{
    /// <summary>
    /// Plays PCM audio on a wave-out device. Playback runs on a thread of its own (DoAudioPlayback)
    /// that keeps two buffers queued on the device and answers pause, resume and stop requests.
    /// </summary>
    public partial class PCMAudioPlayer
    {
        /// <summary>Creates a player for the wave-out device with the given id (-1: the wave mapper).</summary>
        public PCMAudioPlayer(int waveDeviceId)
        {
            _waveDeviceId = waveDeviceId;
            _audioEvent = new AutoResetEventHandle();
            _audioEvent.reset(new AutoResetEvent(false));
            _audioControlEvent = new ManualResetEventHandle();
            _audioControlEvent.reset(new ManualResetEvent(false));
            _audioPauseEvent = new ManualResetEventHandle();
            _audioPauseEvent.reset(new ManualResetEvent(false));
            _audioResumeEvent = new ManualResetEventHandle();
            _audioResumeEvent.reset(new ManualResetEvent(false));
            _sync = new SemaphoreHandle();
            // The semaphore starts empty so that a waiter blocks until the playback loop releases
            // it, once after priming and once per pause or resume; the int.MaxValue ceiling means
            // those releases never hit a SemaphoreFullException.
            _sync.reset(new Semaphore(0, int.MaxValue));
            _buf0 = new PCMAudioPlaybackBufferHandle();
            _buf1 = new PCMAudioPlaybackBufferHandle();
            _posControl = new PCMAudioPlayerPlaybackControl(this);
        }

        public PCMAudioPlayer() : this(AudioAPI.WAVE_MAPPER)
        {
        }

        internal int EstimatedAudioLengthMs
        {
            get
            {
                lock (this)
                {
                    return _estimatedPlaybackTimeMs;
                }
            }
        }

        internal int ApproximateAudioPositionMs
        {
            get
            {
                lock (this)
                {
                    return _accumulatedPlaybackTimeMs;
                }
            }
        }

        internal int ApproximateAudioPositionBytes
        {
            get
            {
                lock (this)
                {
                    if (_audioStream == null)
                    {
                        return 0;
                    }
                    // The reported byte position is the start offset plus the byte length the
                    // stream's format estimates for the milliseconds played so far, so it moves
                    // only when a whole buffer finishes.
                    return _playbackStartupPos + (int)_audioStream.AudioDataFormat.EstimateAudioLengthBytes(_accumulatedPlaybackTimeMs);
                }
            }
        }

        /// <summary>
        /// The playback thread. Signals _sync once the buffers are queued and after every pause or
        /// resume it carries out; ends when the stream is played out or a stop is requested, then
        /// closes the device and raises AudioPlaybackCompleted.
        /// </summary>
        private int DoAudioPlayback()
        {
            Exception error = null;
            bool cancelled = false;
            IntPtr device;
            AudioDataStream stream;
            // The device handle and stream are copied under the lock, and the loop then works on
            // these copies even when the fields are cleared later.
            lock (this)
            {
                _prohibitedThreadId = Thread.CurrentThread.ManagedThreadId;
                device = _waveDeviceHandle;
                stream = _audioStream;
            }
            PCMAudioPlaybackBuffer[] buffers = { _buf0.get(), _buf1.get() };
            bool moreData = true;
            try
            {
                foreach (PCMAudioPlaybackBuffer buffer in buffers)
                {
                    // The short-circuit matters here: after Prepare returns false once, moreData
                    // stays false and no later buffer is prepared or submitted.
                    if (moreData && (moreData = buffer.Prepare(device, stream)))
                    {
                        buffer.SubmitForPlayback(device);
                    }
                }
                _sync.get().Release();

                WaitHandle[] waitHandles = { _audioEvent.get(), _audioControlEvent.get(), _audioPauseEvent.get(), _audioResumeEvent.get() };
                for (;;)
                {
                    // WaitAny returns the lowest signalled index, so a finished buffer (0) is
                    // handled before a stop (1), and a stop before a pause or resume.
                    int signalled = WaitHandle.WaitAny(waitHandles);
                    if (signalled == 1)
                    {
                        // waveOutReset halts playback so the loop can exit, and the completion
                        // event then reports the run as cancelled.
                        AudioAPI.waveOutReset(device);
                        cancelled = true;
                        break;
                    }
                    if (signalled == 2 || signalled == 3)
                    {
                        bool pause = signalled == 2;
                        (pause ? _audioPauseEvent : _audioResumeEvent).get().Reset();
                        int err = pause ? AudioAPI.waveOutPause(device) : AudioAPI.waveOutRestart(device);
                        if (err != AudioAPI.MMSYSERR_NOERROR)
                        {
                            // A failed pause or restart throws out of the loop, and playback ends
                            // with this error.
                            AudioAPI.ThrowMMException(err);
                        }
                        lock (this)
                        {
                            _pausedFlag = pause;
                        }
                        _sync.get().Release();
                        continue;
                    }

                    bool anyQueued = false;
                    foreach (PCMAudioPlaybackBuffer buffer in buffers)
                    {
                        // A buffer counts only when it is both done and holds prepared audio, so
                        // one that was unprepared earlier adds no time.
                        if (buffer.IsDone && buffer.PreparedDurationMs > 0)
                        {
                            int playedMs;
                            lock (this)
                            {
                                playedMs = _accumulatedPlaybackTimeMs += buffer.PreparedDurationMs;
                            }
                            RaiseProgress(playedMs);
                            if (moreData && (moreData = buffer.Prepare(device, stream)))
                            {
                                buffer.SubmitForPlayback(device);
                            }
                            else
                            {
                                // At end of data a finished buffer is released rather than
                                // requeued, and the loop stops once neither buffer is queued.
                                buffer.Unprepare(device);
                            }
                        }
                        anyQueued |= buffer.IsQueued;
                    }
                    if (!anyQueued && !moreData)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            finally
            {
                foreach (PCMAudioPlaybackBuffer buffer in buffers)
                {
                    // Errors from each buffer's cleanup are caught one at a time, so the second
                    // buffer and the device close still run when the first buffer fails.
                    try
                    {
                        buffer.ClearQueuedAndSetDoneFlags();
                        buffer.Unprepare(device);
                    }
                    catch (Exception)
                    {
                    }
                }
                lock (this)
                {
                    // The device is closed and the shared state is reset under the lock, so the
                    // position properties never see a closed handle next to stale fields.
                    AudioAPI.waveOutClose(device);
                    _waveDeviceHandle = IntPtr.Zero;
                    _prohibitedThreadId = 0;
                    _pausedFlag = false;
                }
            }

            AudioPlaybackCompletedEventHandler completed = _evtHandler;
            if (completed != null)
            {
                // The completion event is raised after cleanup and outside the lock, with the
                // caught error (or null) and the cancelled flag.
                completed(this, new AsyncCompletedEventArgs(error, cancelled, null));
            }
            return error == null ? 0 : -1;
        }

        private void RaiseProgress(int playedMs)
        {
            ProgressChangedEventHandler progress = _evtProgress;
            if (progress != null)
            {
                // The Math.Max guard keeps a zero estimate from dividing by zero. The long
                // multiply keeps 100 × playedMs from overflowing int. For example, 1500 ms played
                // of 6000 gives 25, and with no estimate (total 1) the result is clamped to 100.
                int total = Math.Max(1, _estimatedPlaybackTimeMs);
                int percent = Math.Min(100, (int)(100L * playedMs / total));
                progress(this, new AudioProgressChangedEventArgs(percent, playedMs, null));
            }
        }

        /// <summary>
        /// The PCM formats (8 to 48 kHz, mono or stereo, 8 or 16 bit) that a wave-out device
        /// accepts, found by asking the device about each.
        /// </summary>
        private sealed class WaveDeviceFormatsEnumerator : IEnumerable
        {
            private static readonly AudioSamplingFrequency[] Frequencies =
            {
                AudioSamplingFrequency._8KHz, AudioSamplingFrequency._11KHz, AudioSamplingFrequency._16KHz,
                AudioSamplingFrequency._22KHz, AudioSamplingFrequency._44KHz, AudioSamplingFrequency._48KHz
            };

            private readonly int _deviceId;

            public WaveDeviceFormatsEnumerator(int deviceId)
            {
                _deviceId = deviceId;
            }

            public IEnumerator GetEnumerator()
            {
                List<WaveFormatEx> formats = new List<WaveFormatEx>();
                // With no wave-out devices the list stays empty. Otherwise 6 frequencies × 2
                // channel counts × 2 bit depths gives 24 formats to check on each enumeration.
                if (AudioAPI.NumWaveOutDevices > 0)
                {
                    foreach (AudioSamplingFrequency frequency in Frequencies)
                    {
                        for (int channels = 1; channels <= 2; channels++)
                        {
                            foreach (int bits in new[] { 8, 16 })
                            {
                                WaveFormatEx format = WaveFormatPCM.CreateStdPCMFormat(frequency, channels, bits);
                                AudioAPI.WAVEFORMATEX wf = format;
                                IntPtr handle = IntPtr.Zero;
                                // WAVE_FORMAT_QUERY only asks whether the device could open this
                                // format and opens no device, so nothing needs closing afterward.
                                if (AudioAPI.waveOutOpen(ref handle, new IntPtr(_deviceId), ref wf, IntPtr.Zero, IntPtr.Zero, AudioAPI.WAVE_FORMAT_QUERY) == AudioAPI.MMSYSERR_NOERROR)
                                {
                                    formats.Add(format);
                                }
                            }
                        }
                    }
                }
                return formats.GetEnumerator();
            }
        }
    }
}
