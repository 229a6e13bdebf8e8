/*
 * Keeps camera-engine state for a streaming thermal image source. It copies emissivity,
 * transmission, background temperature and the range label from the engine, sets default palette,
 * saturation and alarm choices, and manages recording file names and stopping. The constructor
 * stores the engine and then runs Initialize, which calls SetCalibration only when an engine is
 * present. _startRecordingTime tracks whether a recording is active. StopRecording(bool) closes
 * the recorder and either clears the continuous-series state or, in continuous mode, calls
 * StartRecording again; StartRecording is empty here and meant for subclasses. Parts of a
 * continuous series share one base name from GetNextSaveFilename and get an increasing suffix.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Catel.Data;

using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.Streaming;
using Selmetra.Thermography.IRAccess.Utilities;
using ZenmeRex.Base;
using ZenmeRex.Logger;
using ZenmeRex.Utils;
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using System.Windows;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models
{
    /// <summary>
    /// Engine streaming model
    /// </summary>
    public class BaseStreamingImageSourceModel : IrImageSourceModel
    {
        #region Constants

        private const long MAXIMUM_IS3_RECORDING_FILESIZE = 3000000000;         // 3GB
        #endregion

        #region Propeties

        private readonly Camera_Interface _engine;

        protected string _calibrationRange;
        protected double _emissivity;
        protected double _backgroundTemp;
        protected double _transmission;
        protected bool _isCalibrated;

        protected int _fps;
        protected bool _shouldStop;
        protected RecordingSettings _recordingSettings;

        /// <summary>
        /// DateTime.MinValue means not recording, and IsRecording compares against it, so every
        /// stop path must reset it to this value.
        /// </summary>
        protected DateTime _startRecordingTime = DateTime.MinValue;
        protected DateTime _lastFrameDateTime = DateTime.MinValue;
        protected VideoRecorder _videoRecorder;
        /// <summary>
        /// The index is incremented before use, so the first part of a series gets "_001".
        /// </summary>
        protected int _continuousRecordingIndex = 0;
        /// <summary>
        /// This is the base name shared by every part of one continuous series, and it is cleared
        /// only when the user stops the recording.
        /// </summary>
        protected string _continousRecordingFile;
        protected string _videoRecordingFileName;
        protected byte[] _temporaryVLData;
        /// <summary>
        /// This is set by OnCalibrationRangeChanged and exposed read-only through RangeChanged.
        /// </summary>
        protected bool _rangeChanged;
        protected bool _markersChanged;

        protected ImageTemperatureSource _temperatureSource;
        protected ColorEngine_Implementation _colorEngine;
        protected IRPalette _palette;
        protected TemperatureUnit _temperatureUnit;

        public EmissivityBGTempTransmission EBT { get { return _engine.EBT; } }
        public bool RangeChanged { get { return _rangeChanged; } }
        public FrameEventController FrameEventController { get; set; }
        #endregion

        #region Events

        public event EventHandler StopRecordingEvent;
        public event EventHandler StopSequencingEvent;
        public event EventHandler CalibrationRangeChanged;
        #endregion

        #region Constructors

        public BaseStreamingImageSourceModel(Camera_Interface camera_Interface, Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT tempUnit)
            : base(null, null, tempUnit)
        {
            ZenmeRexLogger.Logger.LogDebug("BaseStreamingImageSourceModel ctor enter");
            _engine = camera_Interface;
            Initialize();
            ZenmeRexLogger.Logger.LogDebug("BaseStreamingImageSourceModel ctor exit");
        }
        #endregion

        #region Methods

        #region private initialization
        private void Initialize()
        {
            FrameEventController = new FrameEventController();

            Palettes = AllPalettes;

            // Single throws unless exactly one palette in Palettes has the Arctic_50 scheme.
            Palette = Palettes.Single(p => p.PaletteScheme == Selmetra.Thermography.IRAccess.ProtocolBuffers.PaletteSchemes.Arctic_50);

            // First throws if the list is empty, so Saturations and TemperatureAlarms must have
            // entries when this runs.
            Saturation = Saturations.First();
            TemperatureAlarm = TemperatureAlarms.First();
            AlarmColor = System.Windows.Media.Colors.Red;

            // With no engine, BlendingLevel and the calibration values keep their defaults, which
            // avoids reading EBT, because EBT dereferences _engine.
            if (_engine != null)
            {
                BlendingLevel = _engine.ImageRendering.BlendingLevel;              
                SetCalibration();
            }

            // This runs after TemperatureAlarm was picked at 94, so the selected alarm came from
            // the list that existed before it was narrowed here.
            SetTemperatureAlarms();

            TemperatureAlarmRange = TemperatureAlarmRanges.First();
        }

        private void SetTemperatureAlarms()
        {
            // Take keeps at most the first two alarms, or fewer if the source list is shorter.
            TemperatureAlarms = AllTemperatureAlarms.Take(2);
        }
        #endregion

        #region Color Palettes

        protected override System.Windows.Media.Color GetColor()
        {
            // This returns the default Color struct, with all channels zero, which is transparent
            // black.
            return new System.Windows.Media.Color();
        }
        #endregion

        #region Events
        protected virtual void OnCalibrationRangeChanged()
        {
            // The flag is set before the handlers run, so they already see RangeChanged as true.
            _rangeChanged = true;
            if (CalibrationRangeChanged != null)
            {
                CalibrationRangeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Recording length has been exceeded, time to stop.
        /// </summary>
        protected virtual void OnStopRecording()
        {
            // Continuous mode suppresses this event. When a handler is attached,
            // _recordingSettings must be set, because it is read only after the null check on the
            // event passes.
            if (StopRecordingEvent != null && !_recordingSettings.RecordContinuously)
                StopRecordingEvent(this, EventArgs.Empty);
        }

        protected virtual void OnStopSequencing()
        {
            if (StopSequencingEvent != null)
            {
                StopSequencingEvent(this, EventArgs.Empty);
            }
        }
        #endregion

        protected void SetTempVL()
        {
            // The file is read once and then cached. If the read fails, the exception is logged,
            // the field stays null, and the next call tries again.
            if (_temporaryVLData == null)
            {
                try
                {
                    var path = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                    _temporaryVLData = File.ReadAllBytes(path + @"\TemporaryVisualLightData.BIN");
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(SetTempVL), ex);
                }
            }
        }

        protected string GetNextSaveFilename()
        {
            try
            {
                // CreateDirectory does nothing if the folder already exists. Any failure makes the
                // method return an empty string.
                Directory.CreateDirectory(_recordingSettings.SaveLocation);
            }
            catch
            {
                return string.Empty;
            }

            var i = 1;
            string fileName;

            // The match is by prefix, so every file whose name starts with the candidate counts,
            // continuous parts included. For example, if "OnlineMovies_0001..." and
            // "OnlineMovies_0002..." exist, the result is "OnlineMovies_0003".
            do
            {
                fileName = _recordingSettings.FilePrefix + "_" + i.ToString("0000");
                i++;
            }
            while (Directory.GetFiles(_recordingSettings.SaveLocation, fileName + "*").Any());
            return fileName;
        }

        protected string GetNextContinuousFileName()
        {
            // An empty result from a failed directory creation leaves the base empty, so the next
            // call tries again.
            if (string.IsNullOrEmpty(_continousRecordingFile))
                _continousRecordingFile = GetNextSaveFilename();

            // With the base "OnlineMovies_0003", successive calls return "OnlineMovies_0003_001",
            // then "OnlineMovies_0003_002".
            return _continousRecordingFile + "_" + (++_continuousRecordingIndex).ToString("000");
        }

        /// <summary>
        /// Stops all recordings
        /// </summary>
        protected virtual void StopRecording(bool isStoppedByUser)
        {
            // This does nothing unless a recorder exists and is recording. Attachments are written
            // after the stop and before the file is closed.
            if (_videoRecorder != null && _videoRecorder.IsRecording)
            {
                _videoRecorder.StopRecording(DateTime.Now);
                var attachments = GetAttachmentsData();
                _videoRecorder.WriteAttachmentsData(attachments);
                _videoRecorder.CloseMatroskaFile();
                _startRecordingTime = DateTime.MinValue;

                // Clear the continuous file name if user press stop button
                if (isStoppedByUser)
                {
                    _continuousRecordingIndex = 0;
                    _continousRecordingFile = null;
                }
                // dont auto restarting recording if stop button is pressed by user
                if (!isStoppedByUser)
                {
                    // The recording restarts on its own only when the stop did not come from the
                    // user, and it reuses the same settings. The series index is kept, so
                    // numbering continues with the next part.
                    if (_recordingSettings.RecordContinuously)
                    {
                        StartRecording(_recordingSettings);
                    }
                }
            }
        }

        public virtual void StartRecording(RecordingSettings recordingSettings)
        {
        }

        #region VideoRecorder

        /// <summary>
        /// This returns null here; subclasses supply the attachment bytes written when a recording
        /// stops.
        /// </summary>
        protected virtual byte[] GetAttachmentsData()
        {
                return null;
        }

        /// <summary>
        /// Edit temperature value so saved blue and green images to file are identical to standard images in SmartView
        /// </summary>
        protected double AdjustKelvinTemperature(double kelvinTemp)
        {
            // Whole Kelvin values get 0.15 added, so 300.0 becomes 300.15, while 300.15 has a
            // fractional part and stays unchanged.
            if (CommonUtils.NearlyEqual(kelvinTemp % 1, 0)) 
            {
                kelvinTemp += 0.15;
            }
            return kelvinTemp;
        }
        #endregion

        #region Calibration Settings

        public override bool IsCalibrated
        {
            get { return _isCalibrated; }
            set
            {
                // A change notification is raised only when the value differs.
                if (_isCalibrated != value)
                {
                    _isCalibrated = value;
                    RaisePropertyChanged("IsCalibrated");
                }
            }
        }

        /// <summary>
        /// Sets internal calibration properties to match those of the camera engine
        /// </summary>
        public void SetCalibration()
        {
            Emissivity = EBT.GetEmissivity();
            // The coefficient is scaled to percent and truncated by the int cast, so 0.955 becomes
            // 95.
            Transmission = (int) (EBT.GetTransmissionCorrectionCoefficient() * 100);
            BackgroundTemp = EBT.GetBackgroundTemp(_tempUnit);
            // The label is updated only for these two engine types, with Phantom checked first;
            // any other engine type keeps the previous label.
            if (_engine is PhantomCamera_Interface)
            {
                _calibrationRange = ((PhantomCamera_Interface) _engine).CurrentRangeInfo.GetDisplayLabel(_tempUnit);
            }
            else if (_engine is StreamingCamera_Interface)
            {
                _calibrationRange = ((StreamingCamera_Interface) _engine).CurrentRangeInfo.GetDisplayLabel(_tempUnit);
            }
            IsCalibrated = true;
        }
        #endregion

        #region Misc. Settings

        #region Recording
        public bool IsRecording
        {
            get { return _startRecordingTime != DateTime.MinValue; }
        }

        /// <summary>
        /// Stops recording
        /// </summary>
        public void StopRecording()
        {
            // This only sets a flag. Unlike StopRecording(bool), it touches no recorder or file.
            _shouldStop = true;
        }
        #endregion
        #region Image Rendering Info

        /// <summary>
        /// Image rendering information that is tied to the color engine
        /// </summary>
        public IRImageRenderingInfo ImageRendering { get { return _engine.ImageRendering; } }
        #endregion

        /// <summary>
        /// Temperature unit used by the model
        /// </summary>
        protected TemperatureUnit TemperatureUnit
        {
            get => _temperatureUnit;
            set => _temperatureUnit = value;
        }

        #region Framerate Settings

        /// <summary>
        /// Frames per second at which the image is streaming
        /// </summary>
        public virtual int Fps
        {
            get { return _fps; }
            set
            {
                // A change notification is raised only when the value differs.
                if (value != _fps)
                {
                    _fps = value;
                    RaisePropertyChanged("Fps");
                }
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
