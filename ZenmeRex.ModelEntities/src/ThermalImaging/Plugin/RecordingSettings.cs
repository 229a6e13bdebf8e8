/*
 * Holds the user's recording choices: the target directory, the file name prefix, the auto-stop
 * length in seconds, and whether recording continues into new files. Every setter raises a
 * property change notification. FilePrefix notifies only when the value differs, while the other
 * setters notify on every set. The constructor writes the save location and stop length straight
 * to their fields, so those two raise no notification while the object is built, but it goes
 * through the FilePrefix and RecordContinuously setters, so the prefix default applies from the
 * start.
 */
using Catel.Data;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin
{
    public class RecordingSettings : ModelBase
    {
        public RecordingSettings(string saveLocation, string filePrefix, int autoStopLength, bool recordContinuously)
        {
            _saveLocation = saveLocation;
            FilePrefix = filePrefix;
            _autoStopLength = autoStopLength;
            RecordContinuously = recordContinuously;
        }

        private string _saveLocation;
        private string _filePrefix;
        private int _autoStopLength;
        private bool _recordContinuously;

        private const string DEFAULT_FILE_PREFIX = "OnlineMovies";

        /// <summary>
        /// Enable/disable continuous recording
        /// </summary>
        public bool RecordContinuously
        {
            get { return _recordContinuously; }
            set
            {
                _recordContinuously = value;
                RaisePropertyChanged("RecordContinuously");
            }
        }

        /// <summary>
        /// Length of a video in seconds
        /// </summary>
        public int AutoStopLength
        {
            get { return _autoStopLength; }
            set
            {
                _autoStopLength = value;
                RaisePropertyChanged("AutoStopLength");
            }
        }

        /// <summary>
        /// Directory where the videos will be saved
        /// </summary>
        public string SaveLocation
        {
            get { return _saveLocation; }
            set
            {
                _saveLocation = value;
                RaisePropertyChanged("SaveLocation");
            }
        }

        /// <summary>
        /// Value added to each video name
        /// </summary>
        public string FilePrefix
        {
            get
            {
                return _filePrefix;
            }
            set
            {
                // A null or empty prefix becomes "OnlineMovies", so a prefix of "" is stored as
                // "OnlineMovies".
                if (string.IsNullOrEmpty(value))
                {
                    value = DEFAULT_FILE_PREFIX;
                }

                if (_filePrefix != value)
                {
                    _filePrefix = value;
                    RaisePropertyChanged("FilePrefix");
                }
            }
        }
    }
}
