/*
 * Edits recording settings through bindable properties and writes the confirmed values back to the
 * settings object passed in. The constructor copies each value from that object, so edits stay
 * local until Save runs. The auto-stop length is kept in milliseconds, and AutoStopLengthDt also
 * exposes it as a DateTime offset from a fixed base, for a time editor. That setter snaps and
 * clamps the value. Save writes back the continuous flag, prefix and length, then closes with
 * true. Cancel closes with false and writes nothing back.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ThermalImaging.Plugin.ViewModels
{
    public class RecordingSettingsViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// Target that SaveCommandExecute writes to. Nothing here changes it before Save runs.
        /// </summary>
        private readonly RecordingSettings _recordingSettings;

        //Constant values for limit setup - 15 minutes - 1 sec
        private const int MAX_VIDEO_LENGTH = 900000;
        /// <summary>
        /// Bounds in milliseconds: 1000 is one second and 900000 is fifteen minutes. The
        /// AutoStopLengthDt setter enforces them, but the plain AutoStopLength setter does not.
        /// </summary>
        private const int MIN_VIDEO_LENGTH = 1000;

        //intenger constant value position for the recording length calculating
        private const int INTEGER_ONE = 1;
        private const int INTEGER_NINE = 9;
        private const int INTEGER_TEN = 10;

        //BASE DATE TIME
        private static readonly DateTime DEFAULT_DATE_TIME = new DateTime(2000, 1, 1, 1, 00, 00, 000);

        private readonly ICommand _saveCommand;
        private readonly ICommand _cancelCommand;

        private string _saveLocation;
        private string _filePrefix;
        private int _autoStopLength;
        private bool _recordContinuously;

        public RecordingSettingsViewModel(RecordingSettings recordingSettings)
            : base(null)
        {
            _recordingSettings = recordingSettings;

            //Initialize the recording setting item
            RecordContinuously = recordingSettings.RecordContinuously;
            FilePrefix = recordingSettings.FilePrefix;
            AutoStopLength = recordingSettings.AutoStopLength;
            SaveLocation = recordingSettings.SaveLocation;

            _saveCommand = new RelayCommand(param => SaveCommandExecute());
            _cancelCommand = new RelayCommand(param => CancelCommandExecute());
        }

        public ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        public string SaveLocation
        {
            get
            {
                return _saveLocation;
            }
            set
            {
                _saveLocation = value;
                RaisePropertyChanged("SaveLocation");
            }
        }

        public string FilePrefix
        {
            get
            {
                return _filePrefix;
            }
            set
            {
                _filePrefix = value;
                RaisePropertyChanged("FilePrefix");
            }
        }

        public int AutoStopLength
        {
            get
            {
                return _autoStopLength;
            }
            set
            {
                _autoStopLength = value;
                RaisePropertyChanged("AutoStopLength");
            }
        }

        public bool RecordContinuously
        {
            get
            {
                return _recordContinuously;
            }
            set
            {
                _recordContinuously = value;
                RaisePropertyChanged("RecordContinuously");
            }
        }

        //Handle time editor values
        public DateTime AutoStopLengthDt
        {
            get
            {
                // Maps milliseconds to a time of day on the base date. For example, 90000 ms gives
                // 01:01:30.
                return DEFAULT_DATE_TIME.AddMilliseconds(_autoStopLength);
            }
            set
            {
                // The cast to int drops any fractional milliseconds from the span.
                var delta = (int)(value - DEFAULT_DATE_TIME).TotalMilliseconds;
                // With a negative delta, C# % gives a negative remainder, so the else branch takes
                // it and the minimum clamp then raises it to 1000.
                var lastDigit = delta % INTEGER_TEN;
                if (lastDigit == INTEGER_ONE)
                {
                    // A delta ending in 1 is moved up to the next multiple of ten, so 5001 becomes
                    // 5010. One ending in 9 is moved down by nine, so 4999 becomes 4990.
                    _autoStopLength = delta + INTEGER_NINE;
                }
                else if (lastDigit == INTEGER_NINE)
                {
                    _autoStopLength = delta - INTEGER_NINE;
                }
                else
                {
                    _autoStopLength = delta;
                }

                // Clamping comes after snapping, so the stored value always ends between 1000 and
                // 900000.
                if (_autoStopLength > MAX_VIDEO_LENGTH)
                    _autoStopLength = MAX_VIDEO_LENGTH;
                
                if (_autoStopLength < MIN_VIDEO_LENGTH)
                    _autoStopLength = MIN_VIDEO_LENGTH;

                // The backing field is set directly, so only AutoStopLengthDt change is announced
                // here, not AutoStopLength.
                RaisePropertyChanged("AutoStopLengthDt");
            }
        }

        //Bind the const datetime value to viewmodel
        public DateTime DefaultDateTimeDt
        {
            get { return DEFAULT_DATE_TIME; }
        }

        //Bind the min and max value to the viewmodel
        public DateTime MinVideoLengthDt
        {
            // Gives the editor's lower and upper limits as times: 01:00:01 for the minimum and
            // 01:15:00 for the maximum.
            get { return DEFAULT_DATE_TIME.AddMilliseconds(MIN_VIDEO_LENGTH); }
        }

        public DateTime MaxVideoLengthDt
        {
            get { return DEFAULT_DATE_TIME.AddMilliseconds(MAX_VIDEO_LENGTH); }
        }

        //Save Button on Click
        private async Task SaveCommandExecute()
        {
            _recordingSettings.RecordContinuously = RecordContinuously;
            _recordingSettings.FilePrefix = FilePrefix;
            _recordingSettings.AutoStopLength = AutoStopLength;
            // Saving closes the view model with true. Cancel closes it with false.
            await CloseViewModel(true);
        }

        //Cancel Button on Click
        private async Task CancelCommandExecute()
        {
            await CloseViewModel(false);
        }
    }
}
