using System;
using System.Linq;
using System.Text;
using ZenmeRex.Logger;
using Catel.Data;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin
{
    #region "Namespaces"

    using Selmetra.Thermography.AudioLib;
    using Selmetra.Thermography.SmartView;
    using Selmetra.Thermography.SmartView.Components;
    using Language;
    using Tools.Default;
    using System.ComponentModel;
    using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Interface;

    #endregion

    /// <summary>
    /// Class holds all the databind property of "Audio clip". Provide instance for this class inside a control for binding
    /// all the audio clip related properties. Implementation of "IAudioAnnotation".
    /// </summary>
    public class AudioAnnotation : ModelBase, IAudioAnnotation
    {
        /// <summary>
        /// The "InternalState".
        /// </summary>
        public enum InternalState : int
        {
            /// <summary>
            /// The numeric order of these values is not relied on; transitions are checked by
            /// explicit comparison.
            /// </summary>
            Uninitialized = 0,
            Initialized,
            AudioPlayback,
            AudioPlaybackPaused,
            AudioPlaybackUpdatePos
        };

        #region "Public Event"

        //
        // Summary:
        //     OnProgressChanged event.
        public event EventHandler<int> OnProgressChanged;

        #endregion

        #region "Private Variables"

        /// <summary>
        /// Holds the actual inter state.
        /// </summary>
        private InternalState _state;

        /// <summary>
        /// Variable contains the duration and posttion time of the playback.
        /// </summary>
        private string _durationAndPosInfo;

        /// <summary>
        /// To enable the position adjustement.
        /// </summary>
        private bool posAdjustmentEnabled = false;

        /// <summary>
        /// To enable the auto position adjustment.
        /// </summary>
        private bool autoStreamPosAdjustment = false;

        /// <summary>
        /// Instance of "IAudioAnnotationContainer".
        /// </summary>
        private IAudioAnnotationContainer _container;

        /// <summary>
        /// Instance of "AudioDataStream".
        /// </summary>
        private AudioDataStream _audioData;

        /// <summary>
        /// Instance of "AudioPlayer".
        /// </summary>
        private AudioPlayer _player;

        /// <summary>
        /// Holds the message status.
        /// </summary>
        string _statusMessage;

        /// <summary>
        /// Holds the playback position.
        /// </summary>
        private int _playBackPosition;

        /// <summary>
        /// Holds the audio posttion point.
        /// </summary>
        private int _audioPositionPoint;

        #endregion

        #region "Private Method"

        /// <summary>
        /// Handles the duration and posttion info of the playback.
        /// </summary>
        /// <param name="durationMs">duration passed.</param>
        /// <param name="posMs">position passed.</param>
        /// <returns>returns the string with duration and position.</returns>
        private String FormatDurationAndPosInfo(int durationMs, int posMs) 
        {                                               
            // Integer division truncates, so 125500 ms gives minutes 2 and seconds 5, shown as
            // "02:05".
            int iDurMin = durationMs / 60000;           
            int iDurSec     = (durationMs - iDurMin * 60000) / 1000;           
                                                        
            int iPosMin = posMs / 60000;                
            int iPosSec = (posMs - iPosMin * 60000) / 1000;           
                                                        
            // Shown as position/duration, for example " [00:30/02:05] ", including the leading and
            // trailing spaces.
            return String.Format(" [{0:d2}:{1:d2}/{2:d2}:{3:d2}] ",          
                        iPosMin, iPosSec, iDurMin, iDurSec);
        }

        /// <summary>
        /// Update the duration and position based on the internal state.
        /// </summary>
        /// <param name="actualState">Holds the acutla state.</param>
        private void UpdateDurationAndPosInfo(InternalState actualState)
        {
            // Without a container the text is left as it was; the playback branches below assume
            // _player is set.
            if (null != _container)
            {
                if (InternalState.Uninitialized == actualState)
                    return;

                if (InternalState.Initialized == actualState)
                {
                    if (!_container.HasAudioAnnotation)
                    {
                        _durationAndPosInfo = FormatDurationAndPosInfo(0, 0);
                        return;
                    }
                    _durationAndPosInfo = FormatDurationAndPosInfo(_container.DurationMs, 0);
                    return;
                }
                if (InternalState.AudioPlayback == actualState)
                {
                    _durationAndPosInfo = FormatDurationAndPosInfo(_container.DurationMs, _player.PlaybackControl.ApproximateAudioPositionMs);
                    return;
                }

                if (InternalState.AudioPlaybackPaused == actualState)
                {
                    _durationAndPosInfo = FormatDurationAndPosInfo(_container.DurationMs, _player.PlaybackControl.ApproximateAudioPositionMs);
                    return;
                }
                _durationAndPosInfo = FormatDurationAndPosInfo(_container.DurationMs, _player.PlaybackControl.ApproximateAudioPositionMs);
            }
        }

        /// <summary>
        /// Set the internal state. Accordingly handle the state of the "IAudioAnnotationContainer".
        /// </summary>
        /// <param name="value">Holds the value to set.</param>
        /// <returns>returns the handled state.</returns>
        private InternalState HandleSetInternalState(InternalState value)
        {
            // Uninitialized only sets the status message and performs no cleanup.
            if (InternalState.Uninitialized == value)
            {
                _statusMessage = "Audio Annotation Control is not yet initialized";
                return value;
            }

            if (InternalState.Initialized == value)
            {
                // Going to Initialized always stops and releases any current player first, so the
                // other states begin with no player attached.
                posAdjustmentEnabled = false;
                StopPlayback();
                if (AudioAPI.NumWaveOutDevices == 0)
                {
                   _statusMessage = LanguageLookup.GetString(LanguageLookup.NO_AUDIO_PLAYBACK_DEVICE_AVAILABLE);
                }
                UpdateDurationAndPosInfo(value);
                return value;
            }

            if (InternalState.AudioPlayback == value)
            {
                // Asking for playback again while already playing is ignored, so no second player
                // is created.
                if (_state == value)
                    return value; // nothing changed.

                // Coming from Initialized a new player and stream are created; coming from Paused
                // the existing player is resumed instead.
                if (_state != InternalState.AudioPlaybackPaused)
                {

                    try
                    {
                        _audioData = _container.AudioAnnotationStream;
                        _player = _container.CreateAudioAnnotationPlayer();
                        _player.ProgressChanged += AudioProgressChanged;
                        _player.PlayAsync(_audioData, _player.MaxBufferSizeSecs);
                    }
                    catch
                    {
                        // If creating or starting the player fails, everything acquired so far is
                        // released and the state falls back to Initialized instead of passing on
                        // the exception.
                        if (null != _player)
                        {
                            _player.ProgressChanged -= AudioProgressChanged;
                            _player.Dispose();
                            _player = null;
                        }
                        if (null != _audioData)
                        {
                            _audioData.Dispose();
                            _audioData = null;
                        }
                        HandleSetInternalState(InternalState.Initialized);
                        value = InternalState.Initialized;
                    }
                    // A fresh start returns before the position text is refreshed; progress events
                    // update the position after that.
                    return value;
                }
                else
                {
                    // from pause
                    _player.PlaybackControl.Resume();
                }

                UpdateDurationAndPosInfo(value);
                return value;
            }

            if (InternalState.AudioPlaybackPaused == value)
            {
                if (_state == value)
                    return value; // nothing changed.

                // Pause is allowed only from playback; any other source state is logged and
                // throws.
                if (_state != InternalState.AudioPlayback)
                {
                    ZenmeRexLogger.Logger.LogException("Invalid Operation", null);
                    throw new InvalidOperationException();
                }

                _player.Pause();
                // If the control stops working after pausing, the player and stream are released
                // and the state drops to Initialized, with position adjustment turned on.
                if (_player.PlaybackControl.IsFunctional)
                {
                    UpdateDurationAndPosInfo(value);
                    return value;
                }

                // fallback to Initialized in case the PlaybackControl is not functional any more
                _player.ProgressChanged -= AudioProgressChanged;
                _player.Dispose();
                _audioData.Dispose();
                _player = null;
                _audioData = null;
                HandleSetInternalState(InternalState.Initialized);
                posAdjustmentEnabled = true;
                return InternalState.Initialized;
            }


            if (InternalState.AudioPlaybackUpdatePos == value)
            {
                // Seeking is valid only while playing or paused.
                if (_state != InternalState.AudioPlayback && _state != InternalState.AudioPlaybackPaused)
                    throw new InvalidOperationException();

                if (_player == null)
                    return value; // nothing to do in this state

                // The position slider works in tenths of a second, so the value is multiplied by
                // 100 to get milliseconds; for example 25 gives 2500 ms.
                int iAdjusted = -1;
                // When the position change came from playback progress, the player is not sought
                // again, which prevents it seeking back into itself.
                if (!autoStreamPosAdjustment)
                {
                    iAdjusted = _player.PlaybackControl.AdjustAudioPositionMs(((this.PlaybackPosition) * 100), true);
                }
                else
                {
                    iAdjusted = _player.PlaybackControl.ApproximateAudioPositionMs;
                }
                // A negative result means the seek failed, and the control resets to Initialized.
                if (iAdjusted >= 0)
                {
                    UpdateDurationAndPosInfo(value);
                }
                else
                {
                    HandleSetInternalState(InternalState.Initialized);
                    return InternalState.Initialized;
                }
            }

            return value;
        }

        /// <summary>
        /// Event listener when progress changed.
        /// </summary>
        /// <param name="sender">Holds the sender object.</param>
        /// <param name="e">Holds the cancel event.</param>
        private void AudioProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (null == _player)
                return;

            // Progress is pushed to the UI only while audio is actually playing; the flag set
            // around the update marks it as automatic so it does not seek again.
            if (_player.IsPlaying && !(_player.IsPaused))
            {
                autoStreamPosAdjustment = true;
                // Milliseconds divided by 100 gives the slider unit; for example 2580 ms gives 25.
                PlaybackPosition = (_player.PlaybackControl.ApproximateAudioPositionMs/100);
                this.OnProgressChanged?.Invoke(this, PlaybackPosition);
                autoStreamPosAdjustment = false;
            }
        }

        #endregion

        #region "Pub. Method"

        /// <summary>
        /// Initializes the instance of a new "AudioAnnotation" control.
        /// </summary>
        /// <param name="container">Takes the instance of "IAudioAnnotationContainer".</param>
        public AudioAnnotation(IAudioAnnotationContainer container)
        {
            // The constructor enters Initialized, which stops any player and fills in the duration
            // text.
            _container = container;
            this.InternalControlState = InternalState.Initialized;
        }

        /// <summary>
        /// Get or set the intenal state.
        /// </summary>
        public InternalState InternalControlState
        {
            get
            {
                return _state;
            }
            set
            {
                // The stored state is the result of the handler, which can differ from the
                // requested value on failure or fallback.
                _state = HandleSetInternalState(value);
            }
        }

        /// <summary>
        /// Get or set the audio position point.
        /// </summary>
        public int AudioPositionPoint
        {
            get
            {
                return _audioPositionPoint;
            }
            set
            {
                _audioPositionPoint = value;
            }
        }

        /// <summary>
        /// Gets the duration and position info.
        /// </summary>
        public string DurationAndPosInfo
        {
            get
            {
                return _durationAndPosInfo;
            }
        }

        /// <summary>
        /// Gets or sets the playback posttion in ms.
        /// </summary>
        public int PlaybackPosition
        {
            get { return _playBackPosition; }
            set
            {               
                _playBackPosition = value;
                // Moving the slider with no player loaded starts playback and pauses it at once,
                // so a player exists to seek within.
                if (_player == null && _playBackPosition > 0)
                {
                    _state = InternalState.Initialized;
                    this.InternalControlState = InternalState.AudioPlayback;
                    HandleSetInternalState(InternalState.AudioPlaybackPaused);
                    _state = InternalState.AudioPlaybackPaused;
                    this.InternalControlState = InternalState.AudioPlaybackPaused;
                }
                // Seeks only for positions not set by playback progress, and only when the requested
                // position differs from the player's current position in milliseconds.
                if (!autoStreamPosAdjustment && _player != null && _player.PlaybackControl != null && (_playBackPosition * 100) != _player.PlaybackControl.ApproximateAudioPositionMs)
                {
                    _player.PlaybackControl.AdjustAudioPositionMs(this.PlaybackPosition * 100, true);
                }
            }
        }

        /// <summary>
        /// Method returns the duration and position info state specific.
        /// </summary>
        /// <param name="isPlayBack">"true" if in playback else "false".</param>
        /// <returns>Returns the audio duration and position info.</returns>
        public String GetAudioDurationAndPosInfo(Boolean isPlayBack)
        {
            if (isPlayBack && null != _player)
            {
                return FormatDurationAndPosInfo(_container.DurationMs, _player.PlaybackControl.ApproximateAudioPositionMs);
            }

            return FormatDurationAndPosInfo(_container.DurationMs,0);
        }

        /// <summary>
        /// Stop the audio playback.
        /// </summary>
        public void StopPlayback()
        {
            if ( null != _player)
            {
                _player.Stop();
                _player.ProgressChanged -= AudioProgressChanged;
                _player.Dispose();
                // _audioData is disposed without a null check; it is assumed to be set whenever
                // _player is.
                _audioData.Dispose();
                _player = null;
                _audioData = null;
                // Uses the property so the Initialized handling runs: the duration text is reset
                // and position adjustment is turned off.
                this.InternalControlState = InternalState.Initialized;
            }
        }

        /// <summary>
        /// Initiate the play and pause based on _state.
        /// </summary>
        public void PlayPause()
        {
            if (this.InternalControlState == InternalState.Uninitialized)
                return;

            if ((this.InternalControlState == InternalState.Initialized) || 
                (this.InternalControlState == InternalState.AudioPlaybackPaused))
            {
                // The property setter already runs the handler; the extra call then finds the
                // state unchanged and returns without doing anything.
                this.InternalControlState = InternalState.AudioPlayback;
                HandleSetInternalState(this.InternalControlState);
                return;
            }

            if (this.InternalControlState == InternalState.AudioPlayback)
            {   
                this.InternalControlState = InternalState.AudioPlaybackPaused;
                HandleSetInternalState(this.InternalControlState);
            }
        }

        /// <summary>
        /// Export the audio annotation to audio file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void ExportToAudioFile(String fileName)
        {
            if (null == _container)
                return;

            _container.ExportToAudioFile(fileName);
        }

        /// <summary>
        /// Import audio file to the container.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void ImportAudioFile(String fileName)
        {
            if (null == _container)
                return;

            _container.ImportFromAudioFile(fileName, false);
        }

        /// <summary>
        /// Notification on the position changed.
        /// </summary>
        public void playbackPosition_ValueChanged()
        {
            InternalState actualState = this.InternalControlState;

            // Position changes from the UI are ignored unless adjustment has been turned on, which
            // happens only after the pause fallback.
            if (!posAdjustmentEnabled)
                return;

            if ((actualState == InternalState.AudioPlayback) || (actualState == InternalState.AudioPlaybackPaused))
            {
                InternalControlState = InternalState.AudioPlaybackUpdatePos;
            }
        }

        /// <summary>
        /// Delete method for the audio.
        /// </summary>
        public void DeleteAudioFile()
        {
            // Playback is stopped before the clip is dropped from the container, even when there
            // is no container.
            this.InternalControlState = InternalState.Initialized;
            if (null == _container)
                return ;

            _container.DropAudioAnnotation();
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // Stops and releases any active player, then drops the container reference.
            StopPlayback();
            _container = null;
        }
        #endregion
    }
}
