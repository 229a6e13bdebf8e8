/*
 * Holds settings for a timed capture sequence: save folder, file name prefix, and the sequence
 * length and capture interval in milliseconds, raising property-changed notifications on set. The
 * DateTime properties present those millisecond durations as offsets from a fixed base date. Their
 * setters convert back, snap the value and clamp it against the other setting: the sequence may
 * not be shorter than the interval, and the interval may not be longer than the sequence nor under
 * one second.
 */
using System;
using Catel.Data;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin
{
    public class AutoCaptureSettings : ModelBase
    {
        public AutoCaptureSettings(string saveLocation, string filePrefix, int sequenceTime, int _intervalLength)
        {
            // The save location bypasses its setter, but the prefix goes through FilePrefix, so a
            // null or empty prefix becomes the default.
            _saveLocation = saveLocation;
            FilePrefix = filePrefix;
            _sequenceTime = sequenceTime;
            this._intervalLength = _intervalLength;
        }

        /// <summary>
        /// Copies through the target's property setters, so the target raises change notifications;
        /// the target's FilePrefix notifies only if the value differs.
        /// </summary>
        public void Copy(AutoCaptureSettings copyTo)
        {
            AutoCaptureSettings copyFrom = this;
            copyTo.SequenceTime = copyFrom.SequenceTime;
            copyTo.SaveLocation = copyFrom.SaveLocation;
            copyTo.FilePrefix = copyFrom.FilePrefix;
            copyTo.IntervalLength = copyFrom.IntervalLength;
        }

        public AutoCaptureSettings ShallowCopy()
        {
            return (AutoCaptureSettings)this.MemberwiseClone();
        }

        private int _sequenceTime = DEFAULT_STOP;

        private int _intervalLength = 1000;

        private string _saveLocation;

        private string _filePrefix;

        public int SequenceTime
        {
            get
            {
                // A stored zero reads as the one-minute default.
                if (_sequenceTime == 0)
                {
                    return DEFAULT_STOP;
                }
                return _sequenceTime;
            }
            set
            {
                _sequenceTime = value;
                RaisePropertyChanged("SequenceTime");
            }
        }

        public int IntervalLength
        {
            get
            {
                return _intervalLength;
            }

            set
            {
                _intervalLength = value;
                RaisePropertyChanged("IntervalLength");
            }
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
                // A null or empty prefix falls back to the default, and an unchanged value raises
                // no notification.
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

        public int MaxLength
        {
            get { return MAX_LENGTH; }
        }

        public string MaxLengthString
        {
            // Formats as hours, minutes, seconds and hundredths: the 86,399,999 ms maximum shows
            // as 23:59:59.99, one millisecond short of a day.
            get { return TimeSpan.FromMilliseconds(MAX_LENGTH).ToString("hh\\:mm\\:ss\\.ff"); }
        }

        public DateTime MaxLengthDT
        {
            get { return DEFAULT_DATE_TIME.AddMilliseconds(MAX_LENGTH); }
        }

        public DateTime MinLengthDT
        {
            get { return DEFAULT_DATE_TIME.AddMilliseconds(MIN_INTERVAL); }
        }

        public DateTime DefaultDateTimeDT
        {
            get { return DEFAULT_DATE_TIME; }
        }

        public DateTime DefaultStopTimeDT
        {
            get { return DEFAULT_DATE_TIME.AddMilliseconds(DEFAULT_STOP); }
        }

        public DateTime AutoStopLengthDT
        {
            get { return DEFAULT_DATE_TIME.AddMilliseconds(_sequenceTime); }
            set
            {
                int roundOut = (int)(value - DEFAULT_DATE_TIME).TotalMilliseconds;
                // Snaps a trailing digit of 1 up and a trailing digit of 9 down: 12,341 ms becomes
                // 12,350, 12,349 becomes 12,340, and other values are kept.
                int mod = roundOut % 10;
                if (mod == 1) { _sequenceTime = roundOut + 9; }
                else if (mod == 9) { _sequenceTime = roundOut - 9; }
                else { _sequenceTime = roundOut; }

                // The upper clamp comes before the interval check, so the interval wins: with a
                // 5,000 ms interval, an entry of 3,000 ms is stored as 5,000.
                if (_sequenceTime > MAX_LENGTH) { _sequenceTime = MAX_LENGTH; }
                //not allow the user to have sequence time less than the interval
                if (_sequenceTime < _intervalLength)
                {
                    _sequenceTime = _intervalLength;
                }

                RaisePropertyChanged("AutoStopLengthDT");
            }
        }

        public DateTime IntervalDT
        {
            get { return DEFAULT_DATE_TIME.AddMilliseconds(_intervalLength); }
            set
            {
                int roundOut = (int)(value - DEFAULT_DATE_TIME).TotalMilliseconds;
                int mod = roundOut % 10;
                if (mod == 1) { _intervalLength = roundOut + 9; }
                else if (mod == 9) { _intervalLength = roundOut - 9; }
                else { _intervalLength = roundOut; }

                //not allow the user to have an interval bigger than the sequence time.
                if (_intervalLength > _sequenceTime)
                {
                    _intervalLength = _sequenceTime;
                }
                // The one-second floor is applied last, so it overrides the sequence cap: with a
                // 600 ms sequence, any interval is stored as 1,000.
                if (_intervalLength < MIN_INTERVAL) { _intervalLength = MIN_INTERVAL; }
                RaisePropertyChanged("IntervalDT");
            }
        }

        private static readonly DateTime DEFAULT_DATE_TIME = new DateTime(2000, 1, 1);

        private const int DEFAULT_STOP = 60000; //1 minute

        private const string DEFAULT_FILE_PREFIX = "OnlineSequence";

        private const int MAX_LENGTH = 86399999;

        private const int MIN_INTERVAL = 1000; // 1 second
    }
}
