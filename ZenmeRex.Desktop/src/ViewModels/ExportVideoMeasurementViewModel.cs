using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.ExportMeasurement;
using ZenmeRex.Services.Settings;
using ZenmeRex.UserControls.ViewModels;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using TemperatureUnit = Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT;

namespace ZenmeRex.Desktop.ViewModels
{
    #region Class ExportVideoMeasurementViewModel

    /// <summary>
    ///  Export video measurement view model.
    /// </summary>
    /// <seealso cref="T:ZenmeRex.Desktop.ViewModels.ExportMeasurementViewModel"/>
    /// <seealso cref="T:IDisposable"/>
    public class ExportVideoMeasurementViewModel : ExportMeasurementViewModel, IDisposable
    {

        #region Enum VIDEO_EXPORT_TYPE

        /// <summary>
        ///  Values that represent VIDEO_EXPORT_TYPE.
        /// </summary>
        private enum VIDEO_EXPORT_TYPE
        {
            /// <summary>
            /// Values map to the export branches; NONE is never passed by the code shown, so
            /// DoRangeExport's default case ignores it.
            /// </summary>
            VIDEO = 0,
            IMAGES = 1,
            DATA = 2,
            NONE = 3
        }

        #endregion

        #region Class variables

        /// <summary>
        ///  The settings manager
        /// </summary>
        private readonly ISettingsManager _settingsManager;

        /// <summary>
        /// One-based frame index; starts at 1 because FirstFrameIndex rejects zero and negatives.
        /// </summary>
        private int _firstFrameIndex = 1;

        /// <summary>
        ///  for VIDEO 
        /// </summary>
        private const string VIDEO = "Video";

        /// <summary>
        ///  first frame
        /// </summary>
        private BitmapSource _firstFrame;

        /// <summary>
        ///  time of first frame
        /// </summary>
        private string _firstFrameTime = "00:00:00:000";

        /// <summary>
        ///  last frame
        /// </summary>
        private BitmapSource _lastFrame;

        /// <summary>
        ///  zero-based index of the last frame
        /// </summary>
        private int _lastFrameIndex;

        /// <summary>
        ///  last time of frame
        /// </summary>
        private string _lastFrameTime;

        /// <summary>
        ///  Number of maximum frames
        /// </summary>
        private int _maximumFrameNumber;

        /// <summary>
        ///  Background worker for loading the data
        /// </summary>
        private readonly BackgroundWorker _initializeDataBgworker = new BackgroundWorker();

        /// <summary>
        ///  Text of frames added
        /// </summary>
        private readonly StringBuilder _addedFrames = new StringBuilder();

        /// <summary>
        ///  List of frames selected
        /// </summary>
        private readonly List<int> _selectedFrames = new List<int>();        

        /// <summary>
        ///  true if this object is enabled
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        ///  for VideoFormatItemSource 
        /// </summary>
        private IList<string> _videoFormatItemSource = new List<string> { "AVI(*.avi)" };

        /// <summary>
        ///  true to range of frame selected
        /// </summary>
        private bool _rangeOfFrameSelected = true;

        /// <summary>
        ///  true if this object is export as video
        /// </summary>
        private bool _isExportAsVideo = true;

        /// <summary>
        ///  for MeasurementVideoPrefix 
        /// </summary>
        private string _measurementVideoPrefix = VIDEO;

        /// <summary>
        ///  the export video measurement
        /// </summary>
        private IExportVideoMeasurement _exportVideoMeasurement;

        /// <summary>
        ///  true if this object is export as images
        /// </summary>
        private bool _isExportAsImages;

        /// <summary>
        ///  true if this object is export as temperature data
        /// </summary>
        private bool _isExportAsTemperatureData;

        /// <summary>
        ///  true if this object is individual frame enabled
        /// </summary>
        private bool _isIndividualFrameEnabled;

        /// <summary>
        /// BGWorker for export button.
        /// </summary>
        private BackgroundWorker _exportOkBgworker;

        /// <summary>
        /// flag to indicate the completion of background process
        /// </summary>
        private bool _isBackgroundProcessCompleted;

        /// <summary>
        /// Flag for background cancel
        /// </summary>
        private DoWorkEventArgs _eventArgs;

        /// <summary>
        /// measurement temperature unit
        /// </summary>
        private TemperatureUnit _tempUnit;

        /// <summary>
        /// Created only for range exports; UpdateProgress checks for null because individual-frame
        /// exports never create it.
        /// </summary>
        private ProgressDialogViewModel _progressVM;

        private readonly IUIVisualizerService _uiVisualizerService;
        private IAsyncUtilsSingleton _asyncUtilsSingleton;

        #endregion

        #region Constructor, destructor, and cleanup code

        /// <summary>
        ///  Initializes a new instance of the ExportVideoMeasurementViewModel class.
        /// </summary>
        /// <param name="measurementDetailId">Thermal video measurement Id</param>
        /// <param name="exportVideoMeasurement"></param>
        /// <param name="isForTestProcess">if a test process.</param>
        public ExportVideoMeasurementViewModel(string measurementDetailId, IExportVideoMeasurement exportVideoMeasurement, bool isForTestProcess = false)
        {
            // Commands are built before any data loads, so the can-execute checks see an empty
            // frame list and a zero maximum at first.
            FirstFrameSlider = new RelayCommand(param => OnFirstFrameSliderExecute());
            LastFrameSlider = new RelayCommand(param => OnLastFrameSliderExecute());
            AddFrame = new RelayCommand(param => OnAddFrameExecute());
            RemoveLastFrame = new RelayCommand(param => OnRemoveLastFrameExecute(), param => _selectedFrames.Count > 0);
            RemoveAllFrames = new RelayCommand(param => OnRemoveAllFramesExecute(), param => _selectedFrames.Count > 0);
            ExportVideoOkCommand = new RelayCommand(param => OnExportVideoOkCommand(), param => OnExportVideoOkCommandCanExecute());
            _exportVideoMeasurement = exportVideoMeasurement;
            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();
            // Resolved before initialization because both the background and the test path pass
            // _tempUnit to InitializeData.
            _tempUnit = PrepareTemperatureUnit();
            _uiVisualizerService = Catel.IoC.ServiceLocator.Default.ResolveType<IUIVisualizerService>();
            VideoFormatSelectedItem = _videoFormatItemSource[0];

            // Test runs load synchronously so frame data is ready when the constructor returns;
            // otherwise loading runs on a worker and IsEnabled stays false until it finishes.
            if (!isForTestProcess)
            {
                InitializeBackGroundProcess(measurementDetailId);
            }
            else
            {
                _exportVideoMeasurement.InitializeData(measurementDetailId, _tempUnit);
                InitializeData();
            }

            // Assigned last; the background load could reach UpdateProgress or the dialog helpers
            // only through an export, which needs IsEnabled, so it is not touched during
            // construction.
            _asyncUtilsSingleton = AsyncUtilsSingleton.Instance;
        }

        #endregion

        #region Properties

        /// <summary>
        ///  Gets or sets a value indicating whether this object is range of frame selected.
        /// </summary>
        /// <value>
        ///  true if range of frame selected, false if not.
        /// </value>
        public bool RangeOfFrameSelected
        {
            get { return _rangeOfFrameSelected; }
            set
            {
                _rangeOfFrameSelected = value;
                if (_rangeOfFrameSelected)
                {
                    // A first index equal to the maximum would leave no valid last index above it,
                    // because LastFrameIndex requires last > first; the first index is reset to 1
                    // before the last one is set.
                    if (_firstFrameIndex == _maximumFrameNumber)
                    {
                        FirstFrameIndex = "1";
                    }
                    // Goes through the setter so the range rule and the time lookup apply; with a
                    // maximum of 500 the range becomes 1 to 500.
                    LastFrameIndex = _maximumFrameNumber.ToString();
                }

                RaisePropertyChanged("RangeOfFrameSelected");
            }
        }

        /// <summary>
        ///  Gets or sets the ii export video include markers.
        /// </summary>
        /// <value>
        ///  The ii export video include markers.
        /// </value>
        public bool VideoExportIncludeMarkers { get; set; }

        /// <summary>
        ///  Gets or sets the ii export video include dt stamp.
        /// </summary>
        /// <value>
        ///  The ii export video include dt stamp.
        /// </value>
        public bool VideoExportIncludeDTStamp { get; set; }

        /// <summary>
        ///  Gets or sets the ii export video include scale.
        /// </summary>
        /// <value>
        ///  The ii export video include scale.
        /// </value>
        public bool VideoExportIncludeScale { get; set; }

        /// <summary>
        ///  Gets or sets the video format item source.
        /// </summary>
        /// <value>
        ///  The video format item source.
        /// </value>
        public IList<string> VideoFormatItemSource
        {
            get { return _videoFormatItemSource; }
            set { _videoFormatItemSource = value; }
        }

        /// <summary>
        ///  Gets or sets the video format selected item.
        /// </summary>
        /// <value>
        ///  The video format selected item.
        /// </value>
        public string VideoFormatSelectedItem { get; set; }

        /// <summary>
        ///  Gets or sets a value indicating whether this object is enabled.
        /// </summary>
        /// <value>
        ///  true if this object is enabled, false if not.
        /// </value>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the first frame slider.
        /// </summary>
        /// <value>
        /// The first frame slider.
        /// </value>
        public ICommand FirstFrameSlider { get; set; }

        /// <summary>
        /// Gets or sets the export video ok command.
        /// </summary>
        /// <value>
        /// The export video ok command.
        /// </value>
        public ICommand ExportVideoOkCommand { get; set; }

        /// <summary>
        /// Gets or sets the last frame slider.
        /// </summary>
        /// <value>
        /// The last frame slider.
        /// </value>
        public ICommand LastFrameSlider { get; set; }

        /// <summary>
        /// Gets or sets the add frame.
        /// </summary>
        /// <value>
        /// The add frame.
        /// </value>
        public ICommand AddFrame { get; set; }

        /// <summary>
        /// Gets or sets the remove last frame.
        /// </summary>
        /// <value>
        /// The remove last frame.
        /// </value>
        public ICommand RemoveLastFrame { get; set; }

        /// <summary>
        /// Gets or sets the remove all frames.
        /// </summary>
        /// <value>
        /// The remove all frames.
        /// </value>
        public ICommand RemoveAllFrames { get; set; }

        /// <summary>
        /// Gets or sets the first frame.
        /// </summary>
        /// <value>
        /// The first frame.
        /// </value>
        public BitmapSource FirstFrame
        {
            get { return _firstFrame; }
            set
            {
                _firstFrame = value;
                RaisePropertyChanged("FirstFrame");
            }
        }

        /// <summary>
        /// Gets or sets the last frame.
        /// </summary>
        /// <value>
        /// The last frame.
        /// </value>
        public BitmapSource LastFrame
        {
            get { return _lastFrame; }
            set
            {
                _lastFrame = value;
                RaisePropertyChanged("LastFrame");
            }
        }

        /// <summary>
        /// Gets or sets the first frame index.
        /// </summary>
        /// <value>
        /// The first frame index.
        /// </value>
        public string FirstFrameIndex
        {
            // Frame indexes are exposed as strings for text binding; input that fails to parse is
            // dropped without an error.
            get { return _firstFrameIndex.ToString(); }
            set
            {
                int i;
                if (!int.TryParse(value, out i))
                {
                    return;
                }
                // In range mode the first index must stay strictly below the last, for example 1
                // to 499 when the last is 500; in individual mode it may be any frame from 1 to
                // the maximum.
                if (i <= 0) return;
                if (_rangeOfFrameSelected)
                {
                    if (i >= _lastFrameIndex) return;
                    _firstFrameIndex = i;
                    FirstFrameTime = _exportVideoMeasurement.RetrieveFrameIndexTime(_firstFrameIndex);
                    RaisePropertyChanged("FirstFrameIndex");
                }
                else if (i <= _maximumFrameNumber)
                {
                    _firstFrameIndex = i;
                    FirstFrameTime = _exportVideoMeasurement.RetrieveFrameIndexTime(_firstFrameIndex);
                    RaisePropertyChanged("FirstFrameIndex");
                }
            }
        }

        /// <summary>
        /// Gets or sets the zero-based index of the last frame.
        /// </summary>
        /// <value>
        /// The zero-based index of the last frame.
        /// </value>
        public string LastFrameIndex
        {
            get { return _lastFrameIndex.ToString(); }
            set
            {
                int i;
                if (!int.TryParse(value, out i)) return;
                // The last index must be above the first and at most the maximum; a value equal to
                // the first is rejected, so a range always spans at least two frames.
                if (i <= _firstFrameIndex || i > _maximumFrameNumber) return;
                _lastFrameIndex = i;
                LastFrameTime = _exportVideoMeasurement.RetrieveFrameIndexTime(_lastFrameIndex);
                RaisePropertyChanged("LastFrameIndex");
            }
        }

        /// <summary>
        /// Gets or sets the time of the first frame.
        /// </summary>
        /// <value>
        /// The first frame time.
        /// </value>
        public string FirstFrameTime
        {
            get { return _firstFrameTime; }
            set
            {
                _firstFrameTime = value;
                RaisePropertyChanged("FirstFrameTime");
            }
        }

        /// <summary>
        /// Gets or sets the last time of the frame.
        /// </summary>
        /// <value>
        /// The last frame time.
        /// </value>
        public string LastFrameTime
        {
            get { return _lastFrameTime; }
            set
            {
                _lastFrameTime = value;
                RaisePropertyChanged("LastFrameTime");
            }
        }

        /// <summary>
        /// Gets or sets the maximum frame number.
        /// </summary>
        /// <value>
        /// The maximum frame number.
        /// </value>
        public int MaximumFrameNumber
        {
            get { return _maximumFrameNumber; }
            set
            {
                _maximumFrameNumber = value;
                RaisePropertyChanged("MaximumFrameNumber");
            }
        }

        /// <summary>
        /// Gets the added frames.
        /// </summary>
        /// <value>
        /// The added frames.
        /// </value>
        public string AddedFrames
        {
            get
            {
                return _addedFrames.ToString();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [ii export as video].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [ii export as video]; otherwise, <c>false</c>.
        /// </value>
        public bool IsExportAsVideo
        {
            get
            {
                return _isExportAsVideo;
            }
            set
            {
                _isExportAsVideo = value;
                if (_isExportAsVideo)
                {
                    // Video export only supports a frame range, so individual frame picking is
                    // turned off and range mode is forced.
                    IsIndividualFrameEnabled = false;
                    RangeOfFrameSelected = true;
                }

                RaisePropertyChanged("IsExportAsVideo");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [ii export as images].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [ii export as images]; otherwise, <c>false</c>.
        /// </value>
        public bool IsExportAsImages
        {
            get
            {
                return _isExportAsImages;
            }
            set
            {
                _isExportAsImages = value;
                if (_isExportAsImages)
                {
                    // Image and data exports allow picking individual frames; clearing this flag
                    // does not switch the mode back.
                    IsIndividualFrameEnabled = true;
                }

                RaisePropertyChanged("IsExportAsImages");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [ii export as temperature data].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [ii export as temperature data]; otherwise, <c>false</c>.
        /// </value>
        public bool IsExportAsTemperatureData
        {
            get
            {
                return _isExportAsTemperatureData;
            }
            set
            {
                _isExportAsTemperatureData = value;
                if (_isExportAsTemperatureData)
                {
                    IsIndividualFrameEnabled = true;
                }

                RaisePropertyChanged("IsExportAsTemperatureData");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [ii individual frame enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [ii individual frame enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool IsIndividualFrameEnabled
        {
            get { return _isIndividualFrameEnabled; }
            set
            {
                _isIndividualFrameEnabled = value;
                RaisePropertyChanged("IsIndividualFrameEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the measurement video prefix.
        /// </summary>
        /// <value>
        /// The measurement video prefix.
        /// </value>
        public string MeasurementVideoPrefix
        {
            get { return _measurementVideoPrefix; }
            set
            {
                _measurementVideoPrefix = value;
                RaisePropertyChanged("MeasurementVideoPrefix");
            }
        }

        #endregion

        #region Command handlers

        /// <summary>
        /// Executes the first frame slider action.
        /// </summary>
        private void OnFirstFrameSliderExecute()
        {
            (FirstFrame as BitmapImage)?.StreamSource.Dispose();

            // The old preview's stream is released before the bitmap is replaced, so previews do
            // not keep streams open while the slider moves.
            FirstFrame = _exportVideoMeasurement.CreateBitmapImage(_firstFrameIndex);
        }

        /// <summary>
        /// Executes the last frame slider action.
        /// </summary>
        private void OnLastFrameSliderExecute()
        {
            (LastFrame as BitmapImage)?.StreamSource.Dispose();

            LastFrame = _exportVideoMeasurement.CreateBitmapImage(_lastFrameIndex);
        }

        /// <summary>
        /// Executes the add frame action.
        /// </summary>
        private void OnAddFrameExecute()
        {
            // Duplicates are skipped so the comma list and the frame list stay in step; frames
            // stay in the order they were added.
            if (!_selectedFrames.Exists(x => x == _firstFrameIndex))
            {
                _selectedFrames.Add(_firstFrameIndex);
                if (_addedFrames.Length > 0)
                {
                    _addedFrames.Append(",");
                }
                _addedFrames.Append(_firstFrameIndex);
                RaisePropertyChanged("AddedFrames");
            }
        }

        /// <summary>
        /// Executes the remove last frame action.
        /// </summary>
        private void OnRemoveLastFrameExecute()
        {
            if (_selectedFrames.Count > 0)
            {
                // Remove drops the first matching value, which is the last one here because
                // duplicates are never added.
                var lastFrame = _selectedFrames.LastOrDefault();
                _selectedFrames.Remove(lastFrame);
                _addedFrames.Clear();
                // The text is rebuilt from the list rather than trimmed, which keeps it matching
                // after any removal.
                _addedFrames.Append(string.Join(",", _selectedFrames));
                RaisePropertyChanged("AddedFrames");
            }

        }

        /// <summary>
        /// Executes the remove all frames action.
        /// </summary>
        private void OnRemoveAllFramesExecute()
        {
            _selectedFrames.Clear();
            _addedFrames.Clear();
            RaisePropertyChanged("AddedFrames");
        }

        /// <summary>
        /// Executes the export video ok command action.
        /// </summary>
        private void OnExportVideoOkCommand()
        {
            var sb = new StringBuilder();
            sb.Append(MeasurementExportLocation);           
            // The folder is created before the name is appended, so the path holds only the folder
            // at that point.
            FileUtils.CreateDirectory(sb.ToString());
            sb.Append("\\");
            if (_isExportAsVideo)
            {
                sb.Append(_measurementVideoPrefix);
                sb.Append(".avi");
                var path = sb.ToString();
                if (File.Exists(path))
                {
                    // A negative result from ProcessOverWrite means the user declined, and no
                    // export is started. Only the video file is checked; image and data names are
                    // built later.
                    if (ProcessOverWrite(path) < 0)
                    {
                        return;
                    }
                }
            }

            // The builder is shared with the worker, which appends the image or data prefix to it.
            ExportBakgroundProcess(sb);
        }

        private void ExportBakgroundProcess(StringBuilder sb)
        {
            IsEnabled = false;
            _isBackgroundProcessCompleted = false;
            // Each export uses a new worker; the previous one is disposed so its handlers cannot
            // run again.
            _exportOkBgworker?.Dispose();
            _exportOkBgworker = null;
            // Background worker.
            _exportOkBgworker = new BackgroundWorker
            {
                WorkerSupportsCancellation = true
            };

            // For Export button
            _exportOkBgworker.DoWork += (s, e) =>
            {
                // Stored so Dispose can flag cancellation; the initialization worker writes the
                // same field, so only the latest worker's arguments are kept.
                _eventArgs = e;
                ExecuteExportVideoMeasurement(sb);
                _isBackgroundProcessCompleted = true;

            };

            _exportOkBgworker.RunWorkerCompleted += (s, e) =>
            {
                // On cancel IsEnabled stays false, because the view model is being disposed.
                if (e.Cancelled) return;
                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message);
                    IsEnabled = true;
                    return;
                }
                var exportTextMessage = new StringBuilder(LanguageLookup.GetString("EXPORT_SUCCESS"));
                _messageService.ShowContinueOpenFolderMessage(SaveCancelMessageButton.OkCancel, MeasurementExportLocation, exportTextMessage.ToString());
                IsEnabled = true;
            };

            _exportOkBgworker.RunWorkerAsync();
        }

        /// <summary>
        /// Exports the video measurement in the selected form.
        /// </summary>
        private void ExecuteExportVideoMeasurement(StringBuilder sb)
        {
            if (_rangeOfFrameSelected)
            {
                // Only range exports show progress; individual-frame exports run with no dialog.
                _progressVM = new ProgressDialogViewModel(null, LanguageLookup.GetString("VIDEO_FRAME_COUNT"), false, true);
            }

            if (_isExportAsVideo)
            {
                DoRangeExport(sb, VIDEO_EXPORT_TYPE.VIDEO);
            }
            else if (_isExportAsImages)
            {
                sb.Append(MeasurementImagePrefix);
                if (_rangeOfFrameSelected)
                {
                    DoRangeExport(sb, VIDEO_EXPORT_TYPE.IMAGES);
                }
                else
                {
                    _exportVideoMeasurement.ExportIndividualFramesAsImages(_selectedFrames, sb.ToString(),
                        VideoExportIncludeMarkers, VideoExportIncludeDTStamp, VideoExportIncludeScale,
                        _imageFormat.Substring(1), _standardImageFormat);
                }
            }
            else if (_isExportAsTemperatureData)
            {
                sb.Append(MeasurementDataPrefix);
                if (_rangeOfFrameSelected)
                {
                    DoRangeExport(sb, VIDEO_EXPORT_TYPE.DATA);
                }
                else
                {
                    _exportVideoMeasurement.ExportIndividualFramesAsTemperatureData(_selectedFrames, sb.ToString(),
                        IsInludeMarker, IsMarkersOnly, _temperatureFormatItemSource[TemperatureFormatSelectedItem]);
                }
            }
        }

        private void DoRangeExport(StringBuilder sb, VIDEO_EXPORT_TYPE export_type)
        {
            // Primes the dialog with the range before it opens, for example 1 of 500.
            UpdateProgress(_firstFrameIndex, _lastFrameIndex);

            ShowProgressDialogOnExport(true);

            switch (export_type)
            {
                case VIDEO_EXPORT_TYPE.VIDEO:
                    _exportVideoMeasurement.ExportIs3ToAvi(
                   _firstFrameIndex, _lastFrameIndex, sb.ToString(),
                   VideoExportIncludeMarkers, VideoExportIncludeDTStamp, VideoExportIncludeScale,
                   UpdateProgress);
                    break;
                case VIDEO_EXPORT_TYPE.IMAGES:                
                    _exportVideoMeasurement.ExportAsImage(_firstFrameIndex, _lastFrameIndex, sb.ToString(),
                       VideoExportIncludeMarkers, VideoExportIncludeDTStamp, VideoExportIncludeScale,
                       _imageFormat.Substring(1), _standardImageFormat,
                       UpdateProgress);
                    break;
                case VIDEO_EXPORT_TYPE.DATA:
                    _exportVideoMeasurement.ExportAsData
                        (_firstFrameIndex, _lastFrameIndex, sb.ToString(),
                        IsInludeMarker, IsMarkersOnly, _temperatureFormatItemSource[TemperatureFormatSelectedItem],
                        UpdateProgress);

                    break;
                default:
                    break;
            }

            // The dialog is closed once the export call returns, through the same UI-thread helper
            // that opened it.
            ShowProgressDialogOnExport(false);

        }


        private void ShowProgressDialogOnExport(bool isVisible)
        {
            if (isVisible)
            {
                _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                {
                    // ShowDialogAsync is not awaited, so the export goes on while the dialog is
                    // open.
                    _uiVisualizerService.ShowDialogAsync(_progressVM);
                });
            }
            else
            {
                _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                {
                    _progressVM.CancelAndCloseViewModel();
                });
            }
        }

        /// <summary>
        /// Progress callbacks come from the worker thread, so the dialog properties are set on the
        /// UI thread.
        /// </summary>
        private void UpdateProgress(int currentCount, int totalCount)
        {
            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                if (_progressVM == null) return;
                _progressVM.TotalCount = totalCount;
                _progressVM.CurrentCount = currentCount;
            });
        }

        /// <summary>
        /// Initialize data
        /// </summary>
        private void InitializeData()
        {
            // Cancellation is checked before each expensive bitmap load so Dispose does not wait
            // on work it has cancelled.
            if (_initializeDataBgworker.CancellationPending) return;
            FirstFrame = _exportVideoMeasurement.CreateBitmapImage(_firstFrameIndex);
            MaximumFrameNumber = _exportVideoMeasurement.MaximumFrameNumber;
            // The field is set directly because the setter would reject the maximum while
            // _firstFrameIndex and the old maximum disagree; the change is then raised by hand.
            _lastFrameIndex = _maximumFrameNumber;
            RaisePropertyChanged("LastFrameIndex");
            if (_initializeDataBgworker.CancellationPending) return;
            LastFrameTime = _exportVideoMeasurement.RetrieveFrameIndexTime(_lastFrameIndex);
            LastFrame = _exportVideoMeasurement.CreateBitmapImage(_lastFrameIndex);
        }

        /// <summary>
        /// Determines whether the export video ok command can execute.
        /// </summary>
        /// <returns></returns>
        private bool OnExportVideoOkCommandCanExecute()
        {
            if (_isExportAsVideo)
            {
                return !(String.IsNullOrEmpty(_measurementVideoPrefix));
            }
            // Image and data exports need either range mode or at least one picked frame, plus a
            // non-empty prefix for their kind.
            if ((_rangeOfFrameSelected || _selectedFrames.Count > 0) && (_isExportAsImages || _isExportAsTemperatureData))
            {
                if (_isExportAsImages)
                {
                    return !(String.IsNullOrEmpty(MeasurementImagePrefix));
                }

                if (_isExportAsTemperatureData)
                {
                    return !(String.IsNullOrEmpty(MeasurementDataPrefix));
                }
            }

            return false;
        }

        /// <summary>
        /// Initialize Background worker process
        /// </summary>
        /// <param name="measurementDetailId"></param>
        private void InitializeBackGroundProcess(string measurementDetailId)
        {
            _initializeDataBgworker.WorkerSupportsCancellation = true;

            _initializeDataBgworker.DoWork += (s, e) =>
            {
                _eventArgs = e;
                var isInitialLoadFinished = false;
                // The measurement is loaded on the UI thread; Invoke blocks until it returns.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    isInitialLoadFinished = _exportVideoMeasurement.InitializeData(measurementDetailId, _tempUnit);
                });

                // Invoke is synchronous, so the load result is known here; a failed load skips the
                // frame setup.
                if (isInitialLoadFinished == false)
                {
                    _isBackgroundProcessCompleted = true;
                    return;
                }

                InitializeData();

                _isBackgroundProcessCompleted = true;


            };

            _initializeDataBgworker.RunWorkerCompleted += (s, e) =>
            {
                if (e.Cancelled) return;
                IsEnabled = true;
                // Reset so that Dispose's wait on a later export is not skipped by a leftover true
                // value.
                _isBackgroundProcessCompleted = false;
            };

            _initializeDataBgworker.RunWorkerAsync();
        }

        /// <summary>
        /// Prepares the temperature unit.
        /// </summary>
        /// <returns></returns>
        private TemperatureUnit PrepareTemperatureUnit()
        {
            // Fahrenheit is the default when the setting matches none of the three units.
            var tempUnit = TemperatureUnit.TEMP_UNIT_FAHRENHEIT;
            if (_settingsManager.SpecifiedTemparatureUnit == ZenmeRex.ModelEntities.TemparatureUnit.Fahrenheit)
            {
                tempUnit = TemperatureUnit.TEMP_UNIT_FAHRENHEIT;
            }
            else if (_settingsManager.SpecifiedTemparatureUnit == ZenmeRex.ModelEntities.TemparatureUnit.Celsius)
            {
                tempUnit = TemperatureUnit.TEMP_UNIT_CELSIUS;
            }
            else if (_settingsManager.SpecifiedTemparatureUnit == ZenmeRex.ModelEntities.TemparatureUnit.Kelvin)
            {
                tempUnit = TemperatureUnit.TEMP_UNIT_KELVIN;
            }
            return tempUnit;
        }
        #endregion

        #region Implementation IDisposable

        /// <summary>
        ///  Clean up any resources being used
        /// </summary>
        public override void Dispose()
        {
            if (_initializeDataBgworker != null)
            {
                if (_initializeDataBgworker.IsBusy)
                {
                    // Cancels the worker and tells the export service to stop, then spins until
                    // the worker sets _isBackgroundProcessCompleted.
                    _initializeDataBgworker.CancelAsync();
                    _exportVideoMeasurement.CloseOnCancel = true;
                    _eventArgs.Cancel = true;
                }
                while (_initializeDataBgworker.CancellationPending && _isBackgroundProcessCompleted == false)
                {
                    // Lets a pending load call from the worker run on the UI thread while waiting.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                }
            }

            if (_exportOkBgworker != null)
            {
                if (_exportOkBgworker.IsBusy)
                {
                    _exportOkBgworker.CancelAsync();
                    _exportVideoMeasurement.CloseOnCancel = true;
                    _eventArgs.Cancel = true;
                }
                while (_exportOkBgworker.CancellationPending && _isBackgroundProcessCompleted == false)
                {
                    // Lets a pending progress call from the worker run on the UI thread while waiting.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                }
            }

            // Disposed only after both workers have stopped, so no export is still using it.
            _exportVideoMeasurement.Dispose();
            (FirstFrame as BitmapImage)?.StreamSource.Dispose();
            (LastFrame as BitmapImage)?.StreamSource.Dispose();
        }

        #endregion
    }

    #endregion
}
