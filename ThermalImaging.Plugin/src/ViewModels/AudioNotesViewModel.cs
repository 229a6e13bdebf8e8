/*
 * View-model for one voice annotation on a thermal image: it plays, pauses, stops, deletes,
 * imports and exports a WAV note through an IAudioAnnotation model. The constructors take the
 * annotation container from the image wrapper and wrap it in a model. SetVisibilityAndAudioLength
 * then subscribes to the model's progress events and sizes the position range. Each progress event
 * sets PlaybackPosition, which pushes the value back into the model, detects the end of the clip
 * and refreshes AudioStatus. AudioStatus in turn splits into PlayedDuration and TotalDuration.
 * Delete and import set HasPendingChanges so the owner knows to save, and Dispose detaches the
 * event and releases the model.
 */
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Interface;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using Selmetra.Thermography.AudioLib;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ThermalImaging.Plugin.ViewModels
{
    /// <summary>
    /// IPendingChanges lets the host ask, through HasPendingChanges, whether the image must be
    /// saved after a delete or import.
    /// </summary>
    public class AudioNotesViewModel : ZenmeRexCatelViewModelBase, Interface.IPendingChanges
    {
        #region Fields

        private bool _isPlaying = false;

        /// <summary>
        /// Dialog filter string in the Description|pattern form, so both the open and save dialogs
        /// offer only .wav files.
        /// </summary>
        private const string ExtensionFilter = "Media File (*.wav)|*.wav";

        private const string DURATION = "00:00 ";

        private IAudioAnnotationContainerWrapper _audioContainer;

        private readonly IApplicationMessageService _messageService;

        private IAudioAnnotation _audioAnnotationModel;

        /// <summary>
        /// Upper bound of PlaybackPosition, derived from the container's DurationMs in
        /// SetVisibilityAndAudioLength; reaching it marks the end of the clip.
        /// </summary>
        private int _audioLength;

        private string _playedDuration;

        private string _totalDuration;

        private bool _isAudioAnnotaionSupported;

        private string _audioStatus;

        private bool _isEnabled;

        private bool _hasPendingChanges;

        #endregion // Fields
        #region constructor
        /// <summary>
        /// Commands are created here, and both other constructors chain to this one, so the
        /// commands exist even when the image has no audio container.
        /// </summary>
        public AudioNotesViewModel() : base(null)
        {
            PlayPauseCommand = new RelayCommand(param => PlayPauseCommandMethod());
            StopPlaybackCommand = new RelayCommand(param => StopPlaybackCommandMethod());
            DeleteCommand = new RelayCommand(param => DeleteCommandMethod());
            ExportCommand = new RelayCommand(param => ExportCommandMethod());
            ImportCommand = new RelayCommand(param => ImportCommandMethod());
        }

        /// <summary>
        /// When the image has no AudioAnnotationContainerWrapper, the model stays null and every
        /// command path that checks for null does nothing.
        /// </summary>
        public AudioNotesViewModel(IIsiImageWrapper isiImage) : this()
        {
            _messageService = this.ServiceLocator.ResolveType<IApplicationMessageService>();
            _audioContainer = isiImage.AudioAnnotationContainerWrapper;
            if (_audioContainer != null)
            {
                _audioAnnotationModel = new AudioAnnotation(_audioContainer.AudioAnnotationContainer);
                SetVisibilityAndAudioLength();
                IsAudioAnnotaionSupported = isiImage.OANemesisImageWrapper.AreAudioAnnotationsSupported;
                AudioStatus = _audioAnnotationModel.GetAudioDurationAndPosInfo(false);
            }
        }

        /// <summary>
        /// Same as the single-argument constructor, except that it uses the supplied annotation
        /// instead of building one from the container, and it forces support on for one specific
        /// ImageInfoWrapper.Model string.
        /// </summary>
        public AudioNotesViewModel(IIsiImageWrapper isiImage, IAudioAnnotation audioAnnotation) : this()
        {
            _messageService = this.ServiceLocator.ResolveType<IApplicationMessageService>();
            _audioContainer = isiImage.AudioAnnotationContainerWrapper;

            if (_audioContainer != null)
            {
                _audioAnnotationModel = audioAnnotation;
                SetVisibilityAndAudioLength();
                IsAudioAnnotaionSupported = isiImage.OANemesisImageWrapper.AreAudioAnnotationsSupported;
                if(isiImage.ImageInfoWrapper.Model=="PTi120" )
                    IsAudioAnnotaionSupported = true;
                AudioStatus = _audioAnnotationModel.GetAudioDurationAndPosInfo(false);
            }
        }

        /// <summary>
        /// Setting PlaybackPosition to 0 goes through its setter, so the model's position and the
        /// status text are reset before playback is stopped.
        /// </summary>
        private void StopPlaybackCommandMethod()
        {
            if (_audioAnnotationModel != null)
            {
                try
                {
                    PlaybackPosition = 0;
                    AudioStatus = _audioAnnotationModel.GetAudioDurationAndPosInfo(false);
                    _audioAnnotationModel.StopPlayback();
                    IsAnnotationPlaying = false;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The confirmation dialog is awaited; only OK deletes. SetVisibilityAndAudioLength runs in
        /// both cases and recomputes the length from the container.
        /// </summary>
        private async void DeleteCommandMethod()
        {
            try
            {
                var result = await _messageService.Show(LanguageLookup.GetString("PROMPT_ARE_YOU_SURE_YOU_WANT_TO_DELETE_VOICE_ANNOTATION"), "", MessageButton.OKCancel, MessageImage.Error);
                if (result == MessageResult.OK)
                {
                    PlaybackPosition = 0;
                    // Position is zeroed first so the slider and status no longer point past the
                    // end of the removed audio.
                    _audioAnnotationModel.DeleteAudioFile();
                    IsEnabled = false;
                    HasPendingChanges = true;
                }
                SetVisibilityAndAudioLength();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                throw;
            }
        }

        private void ExportCommandMethod()
        {
            // The default folder comes from FileUtils for the "ANNOTATION" document kind, and the
            // dialog opens there with the container's default export name.
            string directoryPath = FileUtils.GetDocumentSavePath("ANNOTATION");

            try
            {
                string fileName = _messageService.ShowSaveFileDialog(directoryPath, ExtensionFilter, _audioContainer.DefaultAudioAnnotationExportFileName);

                if (!string.IsNullOrEmpty(fileName))
                {
                    
                    // If the dialog returns a rooted path, Path.Combine returns that path
                    // unchanged. Only a relative name is appended to the default folder.
                    directoryPath = Path.Combine(directoryPath, fileName);
                    _audioAnnotationModel.ExportToAudioFile(directoryPath);
                }

            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Example: DurationMs 5000 gives 5000/100 - 2 = 48, so IsEnabled is true and AudioLength
        /// is 48. DurationMs 150 gives 1 - 2 = -1, so the view is disabled and AudioLength falls
        /// back to 100. Each call adds another OnProgressChanged subscription.
        /// </summary>
        private void SetVisibilityAndAudioLength()
        {
            if (_audioAnnotationModel != null)
            {
                _audioAnnotationModel.OnProgressChanged += _audioAnnotationModel_OnProgressChanged;
                AudioLength = (_audioContainer.DurationMs / 100) - 2;
                IsEnabled = AudioLength > 0;
                AudioLength = AudioLength > 0 ? AudioLength : 100;
                AudioStatus = _audioAnnotationModel.GetAudioDurationAndPosInfo(false);
            }
        }

        /// <summary>
        /// Routes every progress tick through the PlaybackPosition setter, which also handles
        /// end-of-clip detection and status text.
        /// </summary>
        private void _audioAnnotationModel_OnProgressChanged(object sender, int position)
        {
            PlaybackPosition = position;
        }

        /// <summary>
        /// The file is first opened as a WaveFile only to check it parses. If that throws, the
        /// error is logged, a message is shown without awaiting it, and the import is skipped.
        /// </summary>
        private void ImportCommandMethod()
        {
            try
            {
                string fileName = _messageService.OpenFileDialog(ExtensionFilter);
                if (!string.IsNullOrEmpty(fileName))
                {
                    try
                    {
                        WaveFile testFile = new WaveFile(fileName);
                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException("ImportCommandMethod ", ex);
                        Task<MessageResult> messageResult = _messageService.Show(LanguageLookup.GetString("VOICE_ANNOTATION_CAN_NOT_BE_IMPORTED_FROM_THE_SELECTED_AUDIO_FILE"), string.Empty, MessageButton.OK, MessageImage.None);
                        return;
                    }
                    _audioAnnotationModel.ImportAudioFile(fileName);

                    HasPendingChanges = true;
                }
                // Runs also when the dialog was cancelled, so length and status always reflect the
                // container's current audio.
                SetVisibilityAndAudioLength();
                AudioStatus = _audioAnnotationModel.GetAudioDurationAndPosInfo(false);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                throw ex;
            }
        }

        /// <summary>
        /// At the end of the clip with the state back at Initialized, the state is first set to
        /// paused so PlayPause acts on a paused clip. Afterwards the resulting model state decides
        /// IsAnnotationPlaying; any other state leaves the flag unchanged.
        /// </summary>
        private void PlayPauseCommandMethod()
        {
            try
            {
                if (_audioAnnotationModel != null)
                {
                    if (_audioAnnotationModel.InternalControlState == AudioAnnotation.InternalState.Initialized && PlaybackPosition == AudioLength)
                        _audioAnnotationModel.InternalControlState = AudioAnnotation.InternalState.AudioPlaybackPaused;
                    _audioAnnotationModel.PlayPause();
                    if (_audioAnnotationModel.InternalControlState == AudioAnnotation.InternalState.AudioPlaybackPaused || _audioAnnotationModel.InternalControlState == AudioAnnotation.InternalState.Initialized)
                        IsAnnotationPlaying = false;
                    else if (_audioAnnotationModel.InternalControlState == AudioAnnotation.InternalState.AudioPlayback)
                        IsAnnotationPlaying = true;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                throw ex;
            }
        }
        #endregion

        #region Properties

        public string TotalDuration
        {
            get { return _totalDuration; }
            set
            {
                _totalDuration = value;
                RaisePropertyChanged("TotalDuration");
            }
        }

        public string PlayedDuration
        {
            get { return _playedDuration; }
            set
            {
                _playedDuration = value;
                RaisePropertyChanged("PlayedDuration");
            }
        }

        public bool IsAnnotationPlaying
        {
            get
            {
                return _isPlaying;
            }
            set
            {
                _isPlaying = value;
                RaisePropertyChanged("IsAnnotationPlaying");

            }
        }

        public bool IsAudioAnnotaionSupported
        {
            get { return _isAudioAnnotaionSupported; }
            set
            {
                _isAudioAnnotaionSupported = value;
                RaisePropertyChanged("IsAudioAnnotaionSupported");
            }
        }

        /// <summary>
        /// Expects a non-null value containing '/'. Example: "[00:03/00:10]" loses its brackets and
        /// splits into PlayedDuration "00:03" and TotalDuration "00:10". A value with no '/' makes
        /// the second index throw. Equal values are ignored, so unchanged status raises no events.
        /// </summary>
        public string AudioStatus
        {
            get { return _audioStatus; }
            set
            {
                if (_audioStatus != value)
                {
                    _audioStatus = value;
                    string tempString = _audioStatus.Replace("[", "").Replace("]", "");
                    string[] durations = tempString.Split('/');
                    PlayedDuration = durations[0];
                    TotalDuration = durations[1];
                }
            }
        }

        /// <summary>
        /// Writes straight through to the model. When the model's position equals AudioLength, the
        /// state is reset to Initialized and playing is cleared, then the status text is refreshed
        /// with the true flag.
        /// </summary>
        public int PlaybackPosition
        {
            get
            {
                return _audioAnnotationModel.PlaybackPosition;
            }
            set
            {
                if (_audioAnnotationModel != null)
                {
                    _audioAnnotationModel.PlaybackPosition = value;
                    if (_audioAnnotationModel.PlaybackPosition == AudioLength)
                    {
                        _audioAnnotationModel.InternalControlState = AudioAnnotation.InternalState.Initialized;
                        IsAnnotationPlaying = false;
                    }
                    AudioStatus = _audioAnnotationModel.GetAudioDurationAndPosInfo(true);
                    RaisePropertyChanged("PlaybackPosition");
                }
            }
        }

        /// <summary>
        /// Bound as the maximum of the position range; PlayPause and the PlaybackPosition setter
        /// compare against it to detect the end of the clip.
        /// </summary>
        public int AudioLength
        {
            get { return _audioLength; }
            set
            {
                _audioLength = value;
                RaisePropertyChanged("AudioLength");
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        public ICommand PlayPauseCommand { get; private set; }
        public ICommand StopPlaybackCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }
        public ICommand ExportCommand { get; private set; }
        public ICommand ImportCommand { get; private set; }

        /// <summary>
        /// This value returns true if the viewmodel has to be saved.
        /// </summary>
        public bool HasPendingChanges
        {
            get { return _hasPendingChanges; }
            // Only DeleteCommandMethod and ImportCommandMethod set this to true, and nothing in
            // this class sets it back; the setter raises no change notification.
            set {
                    _hasPendingChanges = value;
                }
        }
        #endregion // Properties

        /// <summary>
        /// Unsubscribes before disposing so no progress event reaches this view-model afterwards.
        /// Both references are then cleared.
        /// </summary>
        public void Dispose()
        {
            if (_audioAnnotationModel != null)
            {
                _audioAnnotationModel.OnProgressChanged -= _audioAnnotationModel_OnProgressChanged;
                _audioAnnotationModel.Dispose();
            }
            _audioAnnotationModel = null;
            _audioContainer = null;
        }
    }
}
