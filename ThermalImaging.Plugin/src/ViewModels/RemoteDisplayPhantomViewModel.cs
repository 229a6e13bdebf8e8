using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using Selmetra.Thermography.IRAccess.Phantom;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.IRAccess.Streaming;
using Selmetra.Thermography.IRAccess.Utilities;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.Tools;
using ZenmeRex.UserControls;
using ZenmeRex.Utils;
using Raylib.IO.USB.Romulus;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using ThermalImaging.Plugin.Controls.LiveStreamMarkerControls;
using ThermalImaging.Plugin.Controls;
using Catel.Data;
using Catel.IoC;
using Catel.Services;
using ThermalImaging.Plugin.Views;
using Xceed.Wpf.Toolkit.Zoombox;
using System.Collections.Specialized;
using System.Windows.Controls;
using Point = System.Windows.Point;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.Threading;

namespace ThermalImaging.Plugin.ViewModels
{
    public class RemoteDisplayPhantomViewModel : ThermalImagingPluginViewModelBase, IDisposable
    {
        #region Constants
        private const double ZOOM1XVALUE = 1.0;
        private const double ZOOM2XVALUE = 2.0;
        private const double ZOOM3XVALUE = 3.0;
        /// <summary>
        /// 900 * 1000 = 900000. It is used as the auto-stop length of movie recordings.
        /// </summary>
        public const int PHANTOM_MOVIE_AUTO_STOP_LENGTH = 900 * 1000;
        public const string PHANTOM_IMAGE_PREFIX = "LiveCapture";
        public const string IS2 = "IS2";
        public const string IS2_FILE_EXTENSION = ".IS2";
        public const string FILE_SEPARATOR = "_";
        /// <summary>
        /// This is a numeric format string, and it pads the file index to four digits.
        /// </summary>
        public const string FILE_NAME_INDEX = "0000";
        public const string IRB_FILE_EXTENSION = ".IRB";
        public const int INTEGER_ZERO = 0;
        public const int INTEGER_ONE = 1;
        /// <summary>
        /// 60 * 1000 = 60000. It is used as the default sequence length.
        /// </summary>
        public const int CREED_SEQUENCE_TIME = 60 * 1000;
        /// <summary>
        /// 1 * 1000 = 1000. It is used as the default interval between sequence captures.
        /// </summary>
        public const int CREED_INTERVAL_LENGTH = 1 * 1000;
        #endregion Constants

        #region Member
        private IrImageSourceModel _phantomImageSourceModel;
        private IrStreamingControl _irStreamingControl;
        private IrStreamingControl _irStreamingControl1;
        private bool _isFirstFrameLoaded;
        private moviePlayState _currentPlayState;
        private string _zoom1X = string.Empty;
        private string _zoom2X = string.Empty;
        private string _zoom3X = string.Empty;
        private IEnumerable<string> _zoomLevels;
        private string _selectedZoomLevel;
        private double _zoomscale = 1.0;
        private bool _isRecording;
        private readonly string _phantomMoviesFileSavePath = string.Empty;
        private RecordingSettings _movieRecordingSettings;
        private readonly string _moviesFileSavePath = string.Empty;
        private readonly string _creedFileSavePath = string.Empty;
        private AutoCaptureSettings _sequenceSettings;
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly ISettingsManager _settingsManager;
        private readonly IMeasurementService _measurementService;
        private readonly IApplicationMessageService _messageService;
        private bool _isEnableBackgroundEmissivity = true;
        private bool _isEnableColorAlarm = true;
        private string _capturedImageFileName = string.Empty;
        private bool _btnCaptureMultiSharpImageEnabled = true;
        private bool _enableControls = true;
        private bool _isCalibrationRangeChanged;
        private FullScreenViewModel _fullScreenViewModel;
        private double _emissivity;
        private double _backgroundTemp;
        private double _transmission;
        private ObservableCollection<MarkerViewModel> _markers = new ObservableCollection<MarkerViewModel>();
        private MarkerViewModel _selectedMarker;
        private int _markerIndex = -1;
        private bool _isMarkerSelectedFromGrid;
        private EditMarker _markerInfoWindow;
        private bool _isShowAllMarkers;
        private bool _isParentSelected;
        private bool _isChildSelected;
        private bool _isSequencing;
        private bool _closeEditMarkerOnSave;
        private System.Windows.Media.Color _selectedMarkerColor;
        private string _selectedMarkerName;
        private double _selectedMarkerEmissivity;
        private double _selectedMarkerBackgroundTemp;
        private string _calibrationRange = string.Empty;

        /// <summary>
        /// Raised when the calibration range of a Loop has changed.
        /// </summary>
        /// <param name="sender">The loop.</param>
        /// <param name="e">Event args</param>
        private void ViewModel_CalibrationRangeChanged(object sender, EventArgs e)
        {
            IsCalibrationRangeChanged = true;
        }

        /// <summary>
        /// Called when [emissivity change].
        /// </summary>
        /// <param name="selectedValue">selectedValue</param>
        private void EmissivityChangeCommandMethod(object selectedValue)
        {
            if (selectedValue != null)
            {
                // The parameter must be a boxed double. Null is ignored.
                Emissivity = (double)selectedValue;
            }
        }
        #endregion Member

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteDisplayPhantomViewModel" /> class.
        /// </summary>
        /// <param name="toolType">Type of the tool.</param>
        public RemoteDisplayPhantomViewModel(IRemoteToolType toolType)
        {
            _uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();
            _measurementService = ServiceLocator.ResolveType<IMeasurementService>();
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();

            AutoCaptureCommand = new RelayCommand((param) => AutoCaptureCommandMethod());
            RecordingSettingsCommand = new RelayCommand((param) => RecordingSettingsCommandMethod());
            VideoRecordingCommand = new RelayCommand((param) => VideoRecordingCommandMethod());
            ZoomInCommand = new RelayCommand((param) => ZoomInCommandMethod(param));
            ZoomOutCommand = new RelayCommand((param) => ZoomOutCommandMethod(param));
            EmissivityChangeCommand = new RelayCommand((param) => EmissivityChangeCommandMethod(param));
            AutoFocusCommand = new RelayCommand((param) => AutoFocusCommandMethod(param));
            ExpandScreenCommand = new RelayCommand((param) => ExpandScreenCommandMethod());
            CaptureImageCommand = new RelayCommand((param) => CaptureImageCommandMethod());
            ExitExpandScreenCommand = new RelayCommand((param) => ExitExpandScreenCommandMethod());
            EditMarkerCommand = new RelayCommand((param) => EditMarkerCommandMethod(param), (ce) => CanEditMarker());
            DeleteMarkerCommand = new RelayCommand((param) => DeleteMarkerCommandMethod(), (ce) => CanDeleteMarker());
            ToggleMarkers = new RelayCommand((param) => ExecuteToggleMarkers(param));
            ChildSelectedCommand = new RelayCommand((param) => ChildSelectedCommandMethod(param));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteDisplayPhantomViewModel"/> class.
        /// </summary>
        /// <param name="phantomImageSourceModel">The phantom image source model.</param>
        /// <param name="toolType">Type of the tool.</param>
        public RemoteDisplayPhantomViewModel(PhantomImageSourceModel phantomImageSourceModel, IRemoteToolType toolType) : this(toolType)
        {
            ImageSourceModel = phantomImageSourceModel;

            // ImageSourceModel must be assigned before InitialSetup, because the setup binds the
            // streaming controls to it and subscribes to its events.
            InitialSetup();

            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();

            if (ImageSourceModel is PhantomImageSourceModel sourceModel)
            {
                sourceModel.CalibrationRangeChanged += ViewModel_CalibrationRangeChanged;
            }

            _phantomMoviesFileSavePath = ZenmeRex.Utils.FileUtils.GetPhantomMoviesSavePath();
            MovieRecordingSettings = new RecordingSettings(_phantomMoviesFileSavePath, string.Empty, PHANTOM_MOVIE_AUTO_STOP_LENGTH, true);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteDisplayPhantomViewModel"/> class.
        /// </summary>
        /// <param name="streamingImageSourceModel">The streaming image source model.</param>
        /// <param name="toolType">Type of the tool.</param>
        public RemoteDisplayPhantomViewModel(LiveStreamingImageSourceModel streamingImageSourceModel, IRemoteToolType toolType) : this(toolType)
        {
            ImageSourceModel = streamingImageSourceModel;

            // ImageSourceModel must be assigned first here as well; InitialSetup binds to it and
            // adds the built-in markers to its Markers collection.
            InitialSetup();

            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();

            if (ImageSourceModel is LiveStreamingImageSourceModel sourceModel)
            {
                sourceModel.CalibrationRangeChanged += ViewModel_CalibrationRangeChanged;
                sourceModel.BlendingLevelChanged += RemoteDisplayPhantomViewModel_BlendingLevelChanged;
            }

            _moviesFileSavePath = ZenmeRex.Utils.FileUtils.GetPhantomMoviesSavePath();
            // The auto-stop length passed here is 900 * 1000 = 900000.
            MovieRecordingSettings = new RecordingSettings(_moviesFileSavePath, string.Empty, PHANTOM_MOVIE_AUTO_STOP_LENGTH, true);

            _creedFileSavePath = ZenmeRex.Utils.FileUtils.GetPhantomCapturedImagesSavePath();
            // The sequence defaults are 60000 and 1000, taken from CREED_SEQUENCE_TIME and
            // CREED_INTERVAL_LENGTH.
            SequenceSettings = new AutoCaptureSettings(_creedFileSavePath, string.Empty, CREED_SEQUENCE_TIME, CREED_INTERVAL_LENGTH);
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the is dew point selected.
        /// </summary>
        /// <value>
        /// The is dew point selected.
        /// </value>
        public bool IsDewPointSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the image source model.
        /// </summary>
        /// <value>The image source model.</value>
        public IrImageSourceModel ImageSourceModel
        {
            get
            {
                return _phantomImageSourceModel;
            }

            set
            {
                _phantomImageSourceModel = value;
                RaisePropertyChanged(("ImageSourceModel"));
            }
        }

        /// <summary>
        /// Gets or sets the  IrStreamingControl.
        /// </summary>
        /// <value>The IrStreaming control.</value>
        public IrStreamingControl IrStreamingControl
        {
            get
            {
                return _irStreamingControl;
            }

            set
            {
                _irStreamingControl = value;
                RaisePropertyChanged(("IrStreamingControl"));
            }
        }

        /// <summary>
        /// Gets or sets the  IrStreamingControl.
        /// </summary>
        /// <value>The IrStreaming control.</value>
        public IrStreamingControl IrStreamingControl1
        {
            get
            {
                return _irStreamingControl1;
            }

            set
            {
                _irStreamingControl1 = value;
                RaisePropertyChanged(("IrStreamingControl1"));
            }
        }

        /// <summary>
        /// Gets or sets the temperature symbol.
        /// </summary>
        /// <value>The temp symbol.</value>
        public string TempSymbol
        {
            get
            {
                return ImageSourceModel.TempSymbol;
            }
        }

        /// <summary>
        /// Gets the palettes.
        /// </summary>
        /// <value>The palettes.</value>
        public IEnumerable<ImageSourcePaletteModel> Palettes
        {
            get
            {
                return ImageSourceModel.Palettes;
            }
        }

        /// <summary>
        /// Gets or sets the palette.
        /// </summary>
        /// <value>The palette.</value>
        public ImageSourcePaletteModel Palette
        {
            get
            {
                return ImageSourceModel.Palette;
            }

            set
            {
                ImageSourceModel.Palette = value;
                RaisePropertyChanged("Palette");
            }
        }

        /// <summary>
        /// Gets or sets the emissivity.
        /// </summary>
        /// <value>The emissivity.</value>
        public double Emissivity
        {
            get
            {
                return ImageSourceModel.Emissivity;
            }

            set
            {
                ImageSourceModel.Emissivity = value;
                RaisePropertyChanged("Emissivity");
            }
        }

        /// <summary>
        /// Gets or sets the background temperature.
        /// </summary>
        /// <value>The background temperature.</value>
        public double BackgroundTemp
        {
            get
            {
                return ImageSourceModel.BackgroundTemp;
            }

            set
            {
                ImageSourceModel.BackgroundTemp = value;
                RaisePropertyChanged("BackgroundTemp");
            }
        }

        /// <summary>
        /// Gets or sets the transmission.
        /// </summary>
        /// <value>The transmission.</value>
        public double Transmission
        {
            get
            {
                return ImageSourceModel.Transmission;
            }

            set
            {
                ImageSourceModel.Transmission = value;
                RaisePropertyChanged("Transmission");
            }
        }

        /// <summary>
        /// Gets or sets the saturation.
        /// </summary>
        /// <value>The saturation.</value>
        public Saturation Saturation
        {
            get
            {
                return ImageSourceModel.Saturation;
            }

            set
            {
                ImageSourceModel.Saturation = value;
                RaisePropertyChanged(("Saturation"));
            }
        }

        /// <summary>
        /// Gets the saturations.
        /// </summary>
        /// <value>
        /// The saturations.
        /// </value>
        public IEnumerable<Saturation> Saturations
        {
            get
            {
                return ImageSourceModel.Saturations;
            }
        }

        /// <summary>
        /// Gets or sets the temperature alarm.
        /// </summary>
        /// <value>The temperature alarm.</value>
        public TemperatureAlarm TemperatureAlarm
        {
            get
            {
                return ImageSourceModel.TemperatureAlarm;
            }

            set
            {
                // The alarm choice changes which limits apply, so the dependent range properties
                // are re-read.
                ImageSourceModel.TemperatureAlarm = value;
                RaisePropertyChanged(("TemperatureAlarm"));
                RaisePropertyChanged(("LowRangeHigherLimit"));
                RaisePropertyChanged(("HighRangeLowerLimit"));
                RaisePropertyChanged(("AlarmLowRange"));
                RaisePropertyChanged(("AlarmHighRange"));
            }
        }

        /// <summary>
        /// Gets or sets the temperature alarm range.
        /// </summary>
        /// <value>The temperature alarm range.</value>
        public TemperatureAlarmRange TemperatureAlarmRange
        {
            get
            {
                return ImageSourceModel.TemperatureAlarmRange;
            }

            set
            {
                ImageSourceModel.TemperatureAlarmRange = value;
                RaisePropertyChanged(("TemperatureAlarmRange"));
                RaisePropertyChanged(("AlarmHighRange"));
                RaisePropertyChanged(("AlarmLowRange"));
            }
        }

        /// <summary>
        /// Gets or sets the color of the alarm.
        /// </summary>
        /// <value>
        /// The color of the alarm.
        /// </value>
        public System.Windows.Media.Color AlarmColor
        {
            get
            {
                return ImageSourceModel.AlarmColor;
            }

            set
            {
                ImageSourceModel.AlarmColor = value;
                RaisePropertyChanged("AlarmColor");
            }
        }

        /// <summary>
        /// Gets the temperature alarms.
        /// </summary>
        /// <value>The temperature alarms.</value>
        public IEnumerable<TemperatureAlarm> TemperatureAlarms
        {
            get
            {
                return ImageSourceModel.TemperatureAlarms;
            }
        }

        /// <summary>
        /// Gets the temperature alarm ranges.
        /// </summary>
        /// <value>The temperature alarm ranges.</value>
        public IEnumerable<TemperatureAlarmRange> TemperatureAlarmRanges
        {
            get
            {
                return ImageSourceModel.TemperatureAlarmRanges;
            }
        }

        /// <summary>
        /// Gets the materials.
        /// </summary>
        /// <value>The materials.</value>
        public IEnumerable<KeyValuePair<string, double>> Materials
        {
            get
            {
                return Selmetra.Thermography.SmartView.Components.Emissivity.Materials.Select(x =>
                {
                    var name = x.ToString();
                    // The emissivity is read from the first "(" to the first ")" of the material
                    // text. For example, "Paint (0.95)" gives start 7, length 4, text "0.95",
                    // value 0.95.
                    var start = name.IndexOf("(", StringComparison.InvariantCultureIgnoreCase) + 1;
                    // If a name has no parentheses, IndexOf returns -1, the length goes negative
                    // and Substring throws. The value is parsed with the current culture, so the
                    // decimal separator must match it.
                    var length = name.IndexOf(")", StringComparison.InvariantCultureIgnoreCase) - start;
                    var emissFromString = name.Substring(start, length);
                    var emiss = double.Parse(emissFromString, CultureInfo.CurrentCulture);
                    return new KeyValuePair<string, double>(name, emiss);
                }).ToArray();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is first frame loaded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is first frame loaded; otherwise, <c>false</c>.
        /// </value>
        public bool IsFirstFrameLoaded
        {
            get
            {
                return _isFirstFrameLoaded;
            }

            set
            {
                _isFirstFrameLoaded = value;
                RaisePropertyChanged(("IsFirstFrameLoaded"));
            }
        }

        /// <summary>
        /// Gets or sets the movie play state.
        /// </summary>
        /// <value>The movie play state.</value>
        public moviePlayState CurrentPlayState
        {
            get
            {
                return _currentPlayState;
            }

            set
            {
                _currentPlayState = value;
                RaisePropertyChanged(("CurrentPlayState"));
            }
        }

        /// <summary>
        /// Gets or sets the emissivity change command.
        /// </summary>
        /// <value>The emissivity change command.</value>
        public ICommand EmissivityChangeCommand
        {
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is auto scale.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is auto scale; otherwise, <c>false</c>.
        /// </value>
        public bool IsAutoScale
        {
            get
            {
                return ImageSourceModel.IsAutoScale;
            }

            set
            {
                // Toggling auto scale changes every range and limit derived from it, so all of
                // them are re-read.
                ImageSourceModel.IsAutoScale = value;
                RaisePropertyChanged(("IsAutoScale"));
                RaisePropertyChanged(("LowRangeHigherLimit"));
                RaisePropertyChanged(("HighRangeLowerLimit"));
                RaisePropertyChanged(("LowRange"));
                RaisePropertyChanged(("HighRange"));
                RaisePropertyChanged(("AlarmLowRange"));
                RaisePropertyChanged(("AlarmHighRange"));
            }
        }

        /// <summary>
        /// Gets or sets the low range.
        /// </summary>
        /// <value>The low range.</value>
        public double LowRange
        {
            get
            {
                return ImageSourceModel.LowRange;
            }

            set
            {
                // A new low range moves the upper limit of the low slider and can move the alarm
                // limits, so those are re-announced too.
                ImageSourceModel.LowRange = value;
                RaisePropertyChanged(("LowRangeHigherLimit"));
                RaisePropertyChanged(("LowRange"));
                RaisePropertyChanged(("AlarmLowRange"));
                RaisePropertyChanged(("AlarmHighRange"));
            }
        }

        /// <summary>
        /// Gets or sets the high range.
        /// </summary>
        /// <value>The high range.</value>
        public double HighRange
        {
            get
            {
                return ImageSourceModel.HighRange;
            }

            set
            {
                // A new high range moves the lower limit of the high slider and can move the alarm
                // limits.
                ImageSourceModel.HighRange = value;
                RaisePropertyChanged(("HighRangeLowerLimit"));
                RaisePropertyChanged(("HighRange"));
                RaisePropertyChanged(("AlarmHighRange"));
                RaisePropertyChanged(("AlarmLowRange")); 
            }
        }

        /// <summary>
        /// Gets or sets the low range.
        /// </summary>
        /// <value>The low range.</value>
        public double AlarmLowRange
        {
            get
            {
                return ImageSourceModel.AlarmLowRange;
            }

            set
            {
                ImageSourceModel.AlarmLowRange = value;
                RaisePropertyChanged(("AlarmLowRange"));
            }
        }

        /// <summary>
        /// Gets or sets the high range.
        /// </summary>
        /// <value>The high range.</value>
        public double AlarmHighRange
        {
            get
            {
                return ImageSourceModel.AlarmHighRange;
            }

            set
            {
                ImageSourceModel.AlarmHighRange = value;
                RaisePropertyChanged(("AlarmHighRange"));
            }
        }

        /// <summary>
        /// Gets or sets the minimum range.
        /// </summary>
        /// <value>The minimum range.</value>
        public double MinRange
        {
            get
            {
                return ImageSourceModel.MinRange;
            }

            set
            {
                ImageSourceModel.MinRange = value;
                RaisePropertyChanged(("MinRange"));
            }
        }

        /// <summary>
        /// Gets or sets the range of the maximum.
        /// </summary>
        /// <value>The range of the maximum.</value>
        public double MaxRange
        {
            get
            {
                return ImageSourceModel.MaxRange;
            }

            set
            {
                ImageSourceModel.MaxRange = value;
                RaisePropertyChanged(("MaxRange"));
            }
        }

        /// <summary>Gets or sets the low range higher limit.</summary>
        /// <value>The low range higher limit.</value>
        public double LowRangeHigherLimit
        {
            get
            {
                return ImageSourceModel.LowRangeHigherLimit;
            }

            set
            {
                ImageSourceModel.LowRangeHigherLimit = value;
                RaisePropertyChanged(("LowRangeHigherLimit"));
            }
        }

        /// <summary>Gets or sets the high range higher limit.</summary>
        /// <value>The high range higher limit.</value>
        public double HighRangeLowerLimit
        {
            get
            {
                return ImageSourceModel.HighRangeLowerLimit;
            }

            set
            {
                ImageSourceModel.HighRangeLowerLimit = value;
                RaisePropertyChanged(("HighRangeLowerLimit"));
            }
        }

        /// <summary>
        /// Gets the auto focus command.
        /// </summary>
        /// <value>The auto focus command.</value>
        public ICommand AutoFocusCommand
        {
            get;
        }

        /// <summary>
        /// Gets the calibration range changed indicator.
        /// </summary>
        /// <value>The calibration range changed indicator.</value>
        public bool IsCalibrated
        {
            get
            {
                return ImageSourceModel.IsCalibrated;
            }
        }

        /// <summary>
        /// Gets or sets the blending level.
        /// </summary>
        /// <value>The blending level.</value>
        public double BlendingLevel
        {
            get
            {
                return ImageSourceModel.BlendingLevel;
            }

            set
            {
                ImageSourceModel.BlendingLevel = value;
                RaisePropertyChanged("BlendingLevel");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [should enable blend level].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [should enable blend level]; otherwise, <c>false</c>.
        /// </value>
        public bool ShouldEnableBlendLevel
        {
            get
            {
                return ImageSourceModel.ShouldEnableBlendLevel;
            }

            set
            {
                ImageSourceModel.ShouldEnableBlendLevel = value;
                RaisePropertyChanged("ShouldEnableBlendLevel");
            }
        }

        /// <summary>
        /// Gets the zoom in command.
        /// </summary>
        /// <value>
        /// The zoom in command.
        /// </value>
        public ICommand ZoomInCommand
        {
            get;
        }

        /// <summary>
        /// Gets the zoom out command.
        /// </summary>
        /// <value>
        /// The zoom out command.
        /// </value>
        public ICommand ZoomOutCommand
        {
            get;
        }

        /// <summary>
        /// Gets the zoom levels.
        /// </summary>
        /// <value>
        /// The zoom levels.
        /// </value>
        public IEnumerable<string> ZoomLevels
        {
            get
            {
                return _zoomLevels;
            }
        }

        /// <summary>
        /// Gets or sets the selected zoom level.
        /// </summary>
        /// <value>
        /// The selected zoom level.
        /// </value>
        public string SelectedZoomLevel
        {
            get
            {
                return _selectedZoomLevel;
            }

            set
            {
                if (!Equals(value, _selectedZoomLevel))
                {
                    _selectedZoomLevel = value;
                    RaisePropertyChanged("SelectedZoomLevel");
                    SetZoomLeval();
                }
            }
        }

        /// <summary>
        /// Gets or sets the zoom scale.
        /// </summary>
        /// <value>
        /// The zoom scale.
        /// </value>
        public double ZoomScale
        {
            get
            {
                return _zoomscale;
            }

            set
            {
                _zoomscale = value;
                RaisePropertyChanged("ZoomScale");
            }
        }

        /// <summary>
        /// Gets the calibration ranges.
        /// </summary>
        /// <value>
        /// The calibration ranges.
        /// </value>
        public IEnumerable<string> CalibrationRanges
        {
            get
            {
                // Reading the list also resets the shown range to the first entry. This throws if
                // the model returns an empty sequence.
                _calibrationRange = ImageSourceModel.CalibrationRanges.ToList()[0]; //Shows current calibration range
                return ImageSourceModel.CalibrationRanges;
            }
        }

        /// <summary>
        /// Gets or sets the calibration range.
        /// </summary>
        /// <value>
        /// The calibration range.
        /// </value>
        public string CalibrationRange
        {
            get
            {
                return _calibrationRange;
            }

            // The first assignment, while the backing field is still empty, is stored without
            // asking the user and without being pushed to the model.
            set
            {
                if (!string.IsNullOrEmpty(_calibrationRange))
                {
                    ZenmeRex.UserControls.MessageBox messageBox = new ZenmeRex.UserControls.MessageBox();
                    messageBox.Message = LanguageLookup.GetString("CONFIRM_CALIBRATION_CHANGE");
                    messageBox.Title = LanguageLookup.GetString("CALIBRATION_RANGE");
                    messageBox.MessageButton = Catel.Services.MessageButton.YesNo;
                    messageBox.MessageIcon = Catel.Services.MessageImage.Question;
                    messageBox.Height = 200;
                    messageBox.Width = 350;
                    messageBox.ShowDialog();

                    if (messageBox.MessageResult == Catel.Services.MessageResult.Yes)
                    {
                        ImageSourceModel.CalibrationRange = value;
                        _calibrationRange = value;
                    }
                    else
                    {
                        // On "No" the field is cleared and the old value is posted back through
                        // the dispatcher. Because the field is then empty, the posted set takes
                        // the no-prompt branch, and the combo box bound to this property snaps
                        // back to the previous range.
                        var oldValue = _calibrationRange;
                        _calibrationRange = string.Empty;
                        System.Windows.Threading.Dispatcher.CurrentDispatcher
                           .BeginInvoke(new Action(() => { CalibrationRange = oldValue; }));

                    }
                }
                else
                {
                    _calibrationRange = value;
                }

                // Raised on every path, including a refused change, so the view re-reads the value
                // it shows.
                RaisePropertyChanged("CalibrationRange");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enable color alarm.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is enable color alarm; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnableColorAlarm
        {
            get
            {
                return _isEnableColorAlarm;
            }
            set
            {
                _isEnableColorAlarm = value;
                RaisePropertyChanged(("IsEnableColorAlarm"));
            }
        }

        /// <summary>
        /// Gets the video recording command.
        /// </summary>
        /// <value>The video recording command.</value>
        public ICommand VideoRecordingCommand
        {
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is recording.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is recording; otherwise, <c>false</c>.
        /// </value>
        public bool IsRecording
        {
            get
            {
                return _isRecording;
            }

            set
            {
                _isRecording = value;
                RaisePropertyChanged(("IsRecording"));
            }
        }

        /// <summary>
        /// Gets or sets the movie recording settings.
        /// </summary>
        /// <value>The movie recording settings.</value>
        public RecordingSettings MovieRecordingSettings
        {
            get
            {
                return _movieRecordingSettings;
            }

            set
            {
                _movieRecordingSettings = value;
                RaisePropertyChanged("MovieRecordingSettings");
            }
        }

        /// <summary>Gets or sets the auto capture settings.</summary>
        /// <value>
        /// The sequence settings.
        /// </value>
        public AutoCaptureSettings SequenceSettings
        {
            get
            {
                return _sequenceSettings;
            }

            set
            {
                _sequenceSettings = value;
                RaisePropertyChanged("SequenceSettings");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [sequencing].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [sequencing]; otherwise, <c>false</c>.
        /// </value>
        public bool IsSequencing
        {
            get
            {
                return _isSequencing;
            }

            set
            {
                _isSequencing = value;
                RaisePropertyChanged(("IsSequencing"));
            }
        }

        /// <summary>
        /// Gets or sets the recording settings command.
        /// </summary>
        /// <value>The recording settings command.</value>
        public ICommand RecordingSettingsCommand
        {
            get;
        }

        /// <summary>
        /// Gets or sets the auto sequence command.
        /// </summary>
        /// <value>The auto sequence command.</value>
        public ICommand AutoCaptureCommand
        {
            get;
        }

        /// <summary>
        /// Gets the capture image command.
        /// </summary>
        /// <value>The capture image command.</value>
        public ICommand CaptureImageCommand
        {
            get;
        }

        /// <summary>
        /// Gets the the max screen command.
        /// </summary>
        /// <value>The max screen command.</value>
        public ICommand ExpandScreenCommand
        {
            get;
        }

        /// <summary>
        /// Gets the exit full screen command.
        /// </summary>
        /// <value>The exit full screen command.</value>
        public ICommand ExitExpandScreenCommand
        {
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enable background emissivity.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is enable background emissivity; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnableBackgroundEmissivity
        {
            get
            {
                return _isEnableBackgroundEmissivity;
            }

            set
            {
                _isEnableBackgroundEmissivity = value;
                RaisePropertyChanged("IsEnableBackgroundEmissivity");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is is3 image.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is is3 image; otherwise, <c>false</c>.
        /// </value>
        public bool IsIs3Image
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is calibration range changed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is calibration range changed; otherwise, <c>false</c>.
        /// </value>
        public bool IsCalibrationRangeChanged
        {
            get
            {
                return _isCalibrationRangeChanged;
            }

            set
            {
                _isCalibrationRangeChanged = value;
                RaisePropertyChanged(("IsCalibrationRangeChanged"));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [enable controls].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enable controls]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableControls
        {
            get
            {
                return _enableControls;
            }

            set
            {
                _enableControls = value;
                RaisePropertyChanged(("EnableControls"));
            }
        }

        /// <summary>
        /// Gets or sets the markers.
        /// </summary>
        /// <value>
        /// The markers.
        /// </value>
        public ObservableCollection<MarkerViewModel> Markers
        {
            get
            {
                return _markers;
            }

            set
            {
                _markers = value;
                RaisePropertyChanged("Markers");
            }
        }

        /// <summary>
        /// Gets the marker controls.
        /// </summary>
        /// <value>
        /// The marker controls.
        /// </value>
        public ObservableCollection<MarkerControl> MarkerControls
        {
            get; private set;
        }
        
        /// <summary>
        /// Gets the live stream marker controls.
        /// </summary>
        /// <value>
        /// The live stream marker controls.
        /// </value>
        public ObservableCollection<LiveStreamMarkerControl> LiveStreamMarkerControls
        {
            get; private set;
        }

        /// <summary>
        /// Gets or sets the selected marker.
        /// </summary>
        /// <value>
        /// The selected marker.
        /// </value>
        public MarkerViewModel SelectedMarker
        {
            get
            {
                return _selectedMarker;
            }

            set
            {
                _selectedMarker = value;
                // The flag suppresses MarkerControl_RaiseMarkerSelectedEvent while IsSelected is
                // changed below. Otherwise the controls' selection events would re-enter this
                // setter.
                _isMarkerSelectedFromGrid = true;
                UnselectMarkers();

                if (_selectedMarker != null)
                {
                    _selectedMarker.IsSelected = true;
                }

                // The flag is cleared before the change notifications, so later clicks on a marker
                // control are handled again.
                _isMarkerSelectedFromGrid = false;
                RaisePropertyChanged("SelectedMarker");
                RaisePropertyChanged("Markers");
                UpdateShowAllMarkers();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is show all markers.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is show all markers; otherwise, <c>false</c>.
        /// </value>
        public bool IsShowAllMarkers
        {
            get
            {
                return _isShowAllMarkers;
            }

            set
            {
                if (_isShowAllMarkers != value)
                {
                    _isShowAllMarkers = value;
                    RaisePropertyChanged(("IsShowAllMarkers"));
                }
            }
        }

        /// <summary>
        /// Gets the toggle markers.
        /// </summary>
        /// <value>
        /// The toggle markers.
        /// </value>
        public ICommand ToggleMarkers
        {
            get;
        }

        /// <summary>
        /// Gets the child selected command.
        /// </summary>
        /// <value>
        /// The child selected command.
        /// </value>
        public ICommand ChildSelectedCommand
        {
            get;
        }

        /// <summary>
        /// Gets the delete marker command.
        /// </summary>
        /// <value>
        /// The delete marker command.
        /// </value>
        public ICommand DeleteMarkerCommand
        {
            get;
        }

        /// <summary>
        /// Gets the edit marker command.
        /// </summary>
        /// <value>
        /// The edit marker command.
        /// </value>
        public ICommand EditMarkerCommand
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether [polygon visible].
        /// </summary>
        /// <value>
        /// <c>true</c> if [polygon visible]; otherwise, <c>false</c>.
        /// </value>
        public bool PolygonVisible
        {
            get
            {
                return false;
            }
        }

        #endregion Properties

        #region IDisposable Support

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // Several handlers below are attached to static events on the marker control classes.
            // A static event keeps this instance alive, so each one must be detached here or the
            // view model outlives its view.
            ImageSourceModel.FirstFrameLoaded -= ImageSource_FirstFrameLoaded;
            ImageSourceModel.RenderFrameReceived -= ImageSourceModel_RenderFrameReceived;
            if (ImageSourceModel is BaseStreamingImageSourceModel sourceModel)
            {
                sourceModel.CalibrationRangeChanged -= ViewModel_CalibrationRangeChanged;
            }

            // These are static events, so every live view model receives them. Detaching here
            // stops a disposed instance from reacting to markers drawn in another view.
            LiveStreamMarkerControl.RaiseMarkerSelectedEvent -= MarkerControl_RaiseMarkerSelectedEvent;
            LiveStreamPointMarkerControl.MarkerAdded -= PointMarkerControl_MarkerAdded;
            LiveStreamRectangleMarkerControl.MarkerAdded -= RectangleMarkerControl_MarkerAdded;
            LiveStreamEllipseMarkerControl.MarkerAdded -= EllipseMarkerControl_MarkerAdded;
            LiveStreamLineMarkerControl.MarkerAdded -= LineMarkerControl_MarkerAdded;
            Markers.CollectionChanged -= MarkersVm_CollectionChanged;

            if (ImageSourceModel is LiveStreamingImageSourceModel liveStreamingImageSourceModel)
            {
                liveStreamingImageSourceModel.BlendingLevelChanged -= RemoteDisplayPhantomViewModel_BlendingLevelChanged;
                liveStreamingImageSourceModel.StopRecordingEvent -= ImageSourceModel_StopRecordingEvent;
                liveStreamingImageSourceModel.StopSequencingEvent -= ImageSource_StopSequencingEvent;
            }

            // The image source model is released last, after every handler on it and on its
            // markers has been detached.
            ImageSourceModel.Dispose();
        }

        #endregion IDisposable Support

        #region Private Methods

        /// <summary>
        /// Image the source first frame loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Event args.</param>
        private void ImageSource_FirstFrameLoaded(object sender, EventArgs e)
        {
            IsFirstFrameLoaded = true;
            CurrentPlayState = moviePlayState.streaming;
        }

        /// <summary>
        /// Images the source model render frame received.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="FrameEventArgs"/> instance containing the event data.</param>
        private void ImageSourceModel_RenderFrameReceived(object sender, FrameEventArgs args)
        {
            // The model can change these limits on every frame, for example under auto scale. They
            // are re-announced per frame so bound controls follow.
            RaisePropertyChanged("MinRange");
            RaisePropertyChanged("MaxRange");
            RaisePropertyChanged("LowRange");
            RaisePropertyChanged("HighRange");
            RaisePropertyChanged("AlarmLowRange");
            RaisePropertyChanged("AlarmHighRange");
            RaisePropertyChanged(("LowRangeHigherLimit"));
            RaisePropertyChanged(("HighRangeLowerLimit"));
        }

        /// <summary>
        /// Auto focus command execute method.
        /// </summary>
        /// <param name="param">The parameter.</param>
        private void AutoFocusCommandMethod(object param)
        {
            bool autoFocus = true;
            
            // With no parameter, auto focus is switched on. Otherwise the parameter must be a
            // boxed bool. The model receives 1 or 0.
            if (param != null)
            {
                autoFocus = (bool)param;
            }

            ImageSourceModel.AutoFocus = autoFocus ? 1 : 0;
        }

        /// <summary>
        /// Handles the Click event of the ZoomIn control.
        /// </summary>
        /// <param name="param">parameter</param>
        private void ZoomInCommandMethod(object param)
        {
            if (param is Zoombox zoombox)
            {
                // The zoom changes by whole steps of 1, for example 2.0 becomes 3.0. Any limits
                // are left to Zoombox.
                var newScale = zoombox.Scale + 1;
                zoombox.ZoomTo(newScale);
            }
        }

        /// <summary>
        /// Zooms the out command method.
        /// </summary>
        /// <param name="param">The param.</param>
        private void ZoomOutCommandMethod(object param)
        {
            if (param is Zoombox zoombox)
            {
                var newScale = zoombox.Scale - 1;
                zoombox.ZoomTo(newScale);
            }
        }

        /// <summary>
        /// Sets the zoom leval.
        /// </summary>
        private void SetZoomLeval()
        {
            // The selection is compared with the localized level texts. A text that matches none
            // of them leaves ZoomScale unchanged, but a change notice is still raised.
            if (SelectedZoomLevel == _zoom1X)
            {
                ZoomScale = ZOOM1XVALUE;
            }
            else if (SelectedZoomLevel == _zoom2X)
            {
                ZoomScale = ZOOM2XVALUE;
            }
            else if (SelectedZoomLevel == _zoom3X)
            {
                ZoomScale = ZOOM3XVALUE;
            }

            RaisePropertyChanged(("ZoomScale"));
        }

        /// <summary>
        /// Handles the Click event of the Recording() method.
        /// </summary>
        private void VideoRecordingCommandMethod()
        {
            if (ImageSourceModel is LiveStreamingImageSourceModel liveStreamingModel)
            {
                // Recording starts only when neither the model nor this view model reports it. Any
                // other combination is treated as a stop request, which brings the two flags back
                // in step.
                if (!liveStreamingModel.IsRecording && !IsRecording)
                {
                    liveStreamingModel.StartRecording(MovieRecordingSettings);
                    IsRecording = true;
                    // The stop handler is attached only while recording, so an automatic stop
                    // after the configured length clears IsRecording.
                    liveStreamingModel.StopRecordingEvent += ImageSourceModel_StopRecordingEvent;
                    CurrentPlayState = moviePlayState.recording;
                }
                else
                {
                    liveStreamingModel.StopRecording();
                    IsRecording = false;
                    liveStreamingModel.StopRecordingEvent -= ImageSourceModel_StopRecordingEvent;
                    CurrentPlayState = moviePlayState.streaming;
                }
            }
        }

        /// <summary>
        /// Handles the StopRecording event of the ImageSourceModel control.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args.</param>
        private void ImageSourceModel_StopRecordingEvent(object sender, EventArgs e)
        {
            IsRecording = false;
        }

        /// <summary>
        /// Handles the Click event of the RecordingSettings.
        /// </summary>
        private void RecordingSettingsCommandMethod()
        {
            RecordingSettingsViewModel recordingSettingsViewModel = new RecordingSettingsViewModel(MovieRecordingSettings);
            _uiVisualizerService.ShowDialog(recordingSettingsViewModel);
        }

        /// <summary>
        /// Handles the Click event of the AutoSequence.
        /// </summary>
        private void AutoCaptureCommandMethod()
        {
            if (ImageSourceModel is LiveStreamingImageSourceModel liveStreamingModel)
            {
                // The backing field decides the toggle. ImageSource_StopSequencingEvent clears it
                // when the model ends the sequence by itself.
                if (!_isSequencing)
                {
                    AutoCaptureViewModel autoSequenceViewModel = new AutoCaptureViewModel(SequenceSettings);
                    // Sequencing starts only if the settings dialog returns true. Cancel or close
                    // leaves it stopped.
                    if (_uiVisualizerService.ShowDialog(autoSequenceViewModel) is true)
                    {
                        liveStreamingModel.StartSequencing(SequenceSettings);
                        IsSequencing = true;
                        liveStreamingModel.StopSequencingEvent += ImageSource_StopSequencingEvent;
                    }
                }
                else
                {
                    liveStreamingModel.StopSequencing();
                    IsSequencing = false;
                    liveStreamingModel.StopSequencingEvent -= ImageSource_StopSequencingEvent;
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the StopSequencing.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event args</param>
        private void ImageSource_StopSequencingEvent(object sender, EventArgs e)
        {
            IsSequencing = false;
        }

        /// <summary>
        /// Handles the Click event of the CaptureImageBtn control.
        /// </summary>
        private void CaptureImageCommandMethod()
        {
            // Nothing is captured unless the user confirms with the save button.
            var result = _messageService.ShowContinueCancelMessage(SaveCancelMessageButton.SaveCancel, "");
            if (result == Catel.Services.MessageResult.Yes)
            {
                IRDataFrame[] irDataFrames = null;
                IRDataFrame[] irDataFramesMulti = null;
                VisibleDataFrame vlDataFrame = null;
                if (null != ImageSourceModel)
                {
                    // A multi-sharp capture takes several IR frames. Otherwise only the last saved
                    // frame is used, and a missing frame means no file is written.
                    if (ImageSourceModel.IsMultiSharpCapture)
                    {
                        irDataFramesMulti = ImageSourceModel.GetMultiSharpIRDataFrames();
                    }
                    else
                    {
                        var df = ImageSourceModel.SavedIrDataFrame;
                        if (df != null)
                        {
                            irDataFrames = new[] { df };
                        }
                    }

                    vlDataFrame = ImageSourceModel.SavedVisibleDataFrame;
                }

                string filename = PHANTOM_IMAGE_PREFIX;

                string fileSavePath = string.Empty;
                int index = 0;
                string fileNameWithIndex = string.Empty;
                if ((irDataFrames != null) || (irDataFramesMulti != null))
                {
                    do
                    {
                        // The first free name is used, for example LiveCapture_0000.IS2, then
                        // LiveCapture_0001.IS2. Format "0000" pads to four digits, and index 10000
                        // simply gets five.
                        fileNameWithIndex = filename + FILE_SEPARATOR + index.ToString(FILE_NAME_INDEX) + IS2_FILE_EXTENSION;
                        fileSavePath = Path.Combine(FileUtils.GetPhantomCapturedImagesSavePath(), fileNameWithIndex);
                        ++index;
                    }
                    while (File.Exists(fileSavePath));

                    _capturedImageFileName = fileSavePath;

                    // The live streaming source writes the file through SaveStreamingIs2 and the
                    // phantom source through SavePhantomIs2.
                    if (ImageSourceModel is LiveStreamingImageSourceModel)
                    {
                        if (irDataFramesMulti != null)
                        {
                            SaveStreamingIs2(
                            _capturedImageFileName,
                            ImageSourceModel as LiveStreamingImageSourceModel,
                            irDataFramesMulti,
                            vlDataFrame as VisibleDataFrame_Streaming);
                        }
                        else
                        {
                            SaveStreamingIs2(
                            _capturedImageFileName,
                            ImageSourceModel as LiveStreamingImageSourceModel,
                            irDataFrames,
                            vlDataFrame as VisibleDataFrame_Streaming);
                        }
                    }
                    else if (ImageSourceModel is PhantomImageSourceModel)
                    {
                        SavePhantomIs2((irDataFrames ?? irDataFramesMulti).FirstOrDefault() as IRDataFrame_Phantom);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the phantom is2.
        /// </summary>
        /// <param name="df">The df.</param>
        private void SavePhantomIs2(IRDataFrame_Phantom df)
        {
            if (df is null)
            {
                return;
            }

            TemporaryFileProxy irbFile = null;

            try
            {
                // The palette in the IRB header is replaced with the one currently selected in the
                // view before the frame is written.
                int paletteScheme = (Int32)ImageSourceModel.Palette.PaletteScheme;
                PaletteSchemes paletteType = (PaletteSchemes)paletteScheme;
                PhantomWrapper.VC_IRB_IRDATA_HEADER vC_IRB_IRDATA_HEADER = df.IrbIRHeader;
                vC_IRB_IRDATA_HEADER.Palette = PhantomWrapper.OpenAccessPaletteToPhantomPalette(paletteType);
                df.IrbIRHeader = vC_IRB_IRDATA_HEADER;
                
                // The path returned from CreateTempFileName adds a file extension
                // to the end of the file if you try to use it - which breaks
                // most libraries.  So, we delete the temporary file it made for us, leaving
                // the path we want to use.

                string temp = FileUtils.CreateTempFileName();
                irbFile = TemporaryFileProxy.New(temp + IRB_FILE_EXTENSION);
                try
                {
                    File.Delete(temp);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException(nameof(SavePhantomIs2) + @": File Delete", ex);
                }

                // The frame is written to a temporary IRB file and then converted into the
                // zip-based file at _capturedImageFileName. The converter may change the name
                // through the ref argument.
                df.WriteToFile(irbFile.Filename);
                var filenameToSave = _capturedImageFileName;
                var dict = ZipFileLoader.ImportIRBFile_static(irbFile.Filename, ref filenameToSave);
                ZipFileLoader.SaveToZip(filenameToSave, dict);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("SavePhantomIs2", ex);
                throw;
            }
            finally
            {
                // The temporary file is released even when the conversion throws. The exception is
                // logged and rethrown to the caller.
                irbFile?.ReleaseReference();
                irbFile?.Dispose();
            }
        }

        /// <summary>
        /// Opens the full screen.
        /// </summary>
        private void ExpandScreenCommandMethod()
        {
            // A new full-screen view model is created on each expand. The view is registered once,
            // on first use.
            _fullScreenViewModel = new FullScreenViewModel(this);

            if (!_uiVisualizerService.IsRegistered(typeof(FullScreenViewModel)))
                _uiVisualizerService.Register<FullScreenViewModel, UserControls.FullScreenUserControl>(true);

            _uiVisualizerService.ShowDialog(_fullScreenViewModel);
            return;
        }

        /// <summary>
        /// Exits the expand screen command method.
        /// </summary>
        private void ExitExpandScreenCommandMethod()
        {
            // This does nothing when full screen was never opened.
            _fullScreenViewModel?.CloseViewModel(true);
        }

        /// <summary>
        /// Auto import recorded files event method.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        private void AutoImportRecordedFilesEventMethod(object sender, EventArgs e)
        {
        }

        private string Gets3BucketPath(string userID, string newFolderID)
        {
            return string.Format("{0}/{1}", userID, newFolderID);
        }

        /// <summary>
        /// Fills the zoom levels.
        /// </summary>
        private void FillZoomLevels()
        {
            _zoom1X = LanguageLookup.GetString("ZOOM_1X");
            _zoom2X = LanguageLookup.GetString("ZOOM_2X");
            _zoom3X = LanguageLookup.GetString("ZOOM_3X");
            _zoomLevels = new List<string>()
            {
               _zoom1X, _zoom2X, _zoom3X
            };
        }

        /// <summary>
        /// Sets the environment values command method.
        /// </summary>
        private void SetEBTValuesCommandMethod()
        {
            ImageSourceModel.Emissivity = Emissivity;
            // Each value is written to the model with a 500 ms pause between writes, which blocks
            // the calling thread for about one second.
            Thread.Sleep(500);
            ImageSourceModel.BackgroundTemp = BackgroundTemp;
            Thread.Sleep(500);
            ImageSourceModel.Transmission = Transmission;
        }

        /// <summary>
        /// Saves the streaming is2.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="sis">The sis.</param>
        /// <param name="basicDFs">The basic d fs.</param>
        /// <param name="vl">The vl.</param>
        private void SaveStreamingIs2(
          string filename,
          LiveStreamingImageSourceModel sis,
          IRDataFrame[] basicDFs,
          VisibleDataFrame_Streaming vl)
        {
            IRDataFrame_Streaming[] streamingDFs = new IRDataFrame_Streaming[basicDFs.Length];
            for (int i = 0; i < basicDFs.Length; ++i)
            {
                streamingDFs[i] = basicDFs[i] as IRDataFrame_Streaming;
            }

            // Frames that are not IRDataFrame_Streaming become null entries in this array. The
            // code below reads entry 0, so it must be a streaming frame.
            if (sis == null || streamingDFs == null)
            {
                return;
            }

            Bitmap vlBmp = null;
            if (vl != null && vl.GetBitmap() != null)
            {
                vlBmp = vl.GetBitmap();
            }

            Dictionary<string, object> data = sis.CreateOnlineSourceData(streamingDFs);
            if (data.ContainsKey("Images"))
            {
                Dictionary<string, object> imagesDict = data["Images"] as Dictionary<string, object>;
                if (imagesDict.ContainsKey("Main"))
                {
                    var mainDict = imagesDict["Main"] as Dictionary<string, object>;

                    // update image info metadata
                    if (mainDict.ContainsKey("IRImageInfo.gpbenc"))
                    {
                        // The capture time and the current palette are stamped into the IR image
                        // info, replacing what the source supplied.
                        var metadataInfo = mainDict["IRImageInfo.gpbenc"] as THERMAL_IMAGE_INFO_DATA_VGPB;
                        if(metadataInfo.imageDateTime == null)
                        {
                            metadataInfo.imageDateTime = new THERMAL_IMAGE_DATE_TIME();
                        }
                        metadataInfo.irPaletteSetup.paletteScheme = ImageSourceModel.Palette.PaletteScheme;
                        var currentTime = DateTime.Now;
                        metadataInfo.imageDateTime.year4Digits = currentTime.Year;
                        metadataInfo.imageDateTime.month = currentTime.Month;
                        metadataInfo.imageDateTime.day = currentTime.Day;
                        // For example, 13:30:00.250 gives 48600250 milliseconds since the start of
                        // the day.
                        metadataInfo.imageDateTime.millisecondsSinceStartOfTheDay = (int)currentTime.TimeOfDay.TotalMilliseconds;
                    }

                    // visible image from the mobile app
                    if (vl?.GetBitmap() != null && vlBmp != null && sis.CurrentStreamMode != StreamMode.STRM_THERMAL_HIGH_SENS)
                    {
                        //Good VL for blended image
                        //nominal default
                        System.Drawing.Size vlImageSize = new System.Drawing.Size(vlBmp.Width, vlBmp.Height);

                        //if this were P20 VL image found then need to update style metadata to dimentions provided
                        VL_IMAGE_METADATA_VGPB vlMetadataInfo = mainDict["VLImageInfo.gpbenc"] as VL_IMAGE_METADATA_VGPB;
                        if (vlMetadataInfo != null)
                        {
                            vlImageSize = new System.Drawing.Size(vlMetadataInfo.vlDataWidth, vlMetadataInfo.vlDataHeight);

                            // crop VL image sent from mobile to match IR dimensions
                            Rectangle cropArea = new Rectangle(new System.Drawing.Point((vlBmp.Width - streamingDFs[0].IrHeader.IrWidth) / 2,
                                (vlBmp.Height - streamingDFs[0].IrHeader.IrHeight) / 2), new System.Drawing.Size(streamingDFs[0].IrHeader.IrWidth, streamingDFs[0].IrHeader.IrHeight));
                            Bitmap croppedVLImage = vlBmp.Clone(cropArea, vlBmp.PixelFormat);
                            vlBmp = croppedVLImage;

                            //we need to clear style data
                            vlMetadataInfo.pipModeAreaWidth = vlMetadataInfo.pipModeAreaHeight = -1;
                            vlMetadataInfo.pipModeFOVWindowWidth = vlMetadataInfo.pipModeFOVWindowHeight = -1;
                            vlMetadataInfo.fsModeFOVWindowWidth = streamingDFs[0].IrHeader.IrWidth;
                            vlMetadataInfo.fsModeFOVWindowHeight = streamingDFs[0].IrHeader.IrHeight;
                            vlMetadataInfo.fsModeFOVWindowY = vlMetadataInfo.fsModeFOVWindowX = 0;
                        }

                        // The stored entry name carries the image size taken from the metadata
                        // when it is present, or from the bitmap otherwise.
                        string imageTypeName = StringUtilities.EncodingSizeIntoFilename(vlImageSize, ".jpg");

                        //set as jpg when adding to map correctly
                        mainDict.Add(imageTypeName, vlBmp);
                    }
                    else
                    {
                        VL_IMAGE_METADATA_VGPB vlMetadataInfo = mainDict["VLImageInfo.gpbenc"] as VL_IMAGE_METADATA_VGPB;
                        if(vlMetadataInfo != null)
                        {
                            vlMetadataInfo = null;
                        }
                    }


                    // With several frames, the pixel bytes are concatenated in frame order under
                    // "IRFrames.data". A single frame goes under "IR.data". The header always
                    // comes from the first frame.
                    if (streamingDFs.Length > 1)
                    {
                        List<byte> allimages = new List<byte>();
                        // Add throws if any of these keys is already in the dictionary returned by
                        // CreateOnlineSourceData.
                        for (uint x = 0; x < streamingDFs.Length; x++)
                        {
                            allimages.AddRange(streamingDFs[x].PixelDataInBytes);
                        }
                        byte[] images = allimages.ToArray();
                        if (images != null)
                        {
                            mainDict.Add("IRFrames.data", images);
                            images = null;
                        }
                    }
                    else
                    {
                        if (streamingDFs[0].PixelDataInBytes != null)
                        {
                            mainDict.Add("IR.data", streamingDFs[0].PixelDataInBytes);
                        }
                    }

                    mainDict.Add("Streaming.Header", streamingDFs[0].IrHeader);
                }
            }

            bool ok = ZipFileLoader.SaveToZip(filename, data);
        }

        /// <summary>
        /// Marker control raised marker selected event.
        /// </summary>
        /// <param name="sender">The sender marker</param>
        /// <param name="e">The event args.</param>
        private void MarkerControl_RaiseMarkerSelectedEvent(object sender, EventArgs e)
        {
            // This only runs for selections that start on the image. Selections made from the grid
            // set the flag in SelectedMarker and are ignored here.
            if (_isMarkerSelectedFromGrid == false)
            {
                var name = sender as string;
                UnselectMarkers();
                // Markers are matched by name. If no name matches, the selection becomes null.
                var item = this.Markers.Where(m => m.Marker.Name == name).FirstOrDefault();
                SelectedMarker = item;
            }
        }

        /// <summary>
        /// Unselects the markers.
        /// </summary>
        private void UnselectMarkers()
        {
            // ToList takes a snapshot first, because clearing IsSelected travels through two-way
            // bindings while the sequence is being walked.
            Markers.Where(m => m.IsSelected == true).ToList().ForEach(m => m.IsSelected = false);
            LiveStreamMarkerControls.Where(mc => mc.IsSelected == true).ToList().ForEach(m => m.IsSelected = false);
        }

        /// <summary>
        /// Updates the show all markers.
        /// </summary>
        private void UpdateShowAllMarkers()
        {
            // Show-all is true only when no marker is hidden. An empty Markers collection also
            // yields true.
            if (this.Markers.ToList().Where(x => x.IsVisible == false).Count() > 0)
            {
                IsShowAllMarkers = false;
            }
            else
            {
                IsShowAllMarkers = true;
            }
        }

        /// <summary>
        /// Executes the toggle markers.
        /// </summary>
        /// <param name="param">if set to <c>true</c> [parameter].</param>
        private void ExecuteToggleMarkers(object param)
        {
            // The two flags keep the parent check box and the per-marker check boxes from driving
            // each other in a loop. Changing visibility here fires the child command, which must
            // not recompute show-all in the middle of the update.
            if (!_isChildSelected)
            {
                _isParentSelected = true;
                // The parameter must be a boxed bool. A null or another type throws on this cast.
                var isChecked = (bool)param;

                foreach (var marker in Markers)
                {
                    marker.IsVisible = isChecked;
                }

                foreach (var markerControl in LiveStreamMarkerControls)
                {
                    markerControl.IsDisplayed = isChecked;
                }

                _isParentSelected = false;
            }
        }

        /// <summary>
        /// Childs the selected command method.
        /// </summary>
        /// <param name="param">The parameter.</param>
        private void ChildSelectedCommandMethod(object param)
        {
            // This is skipped while ExecuteToggleMarkers is applying a bulk change, and it is
            // recomputed once per individual child change.
            if (!_isParentSelected)
            {
                _isChildSelected = true;
                UpdateShowAllMarkers();
                _isChildSelected = false;
            }
        }

        /// <summary>
        /// Points the marker control_ marker added.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="points">The points.</param>
        private void PointMarkerControl_MarkerAdded(object sender, params Point[] points)
        {
            // The next free name is taken from the model's marker list, which the
            // CollectionChanged handler keeps in step with Markers.
            var markerName = MarkerManager.UseNextFreeName(ImageSourceModel.Markers);
            var markerModel = new PointMarker(markerName);
            markerModel.IsVisible = true;
            // A point marker needs at least one point. The other three marker kinds below need at
            // least two: the first corner and the opposite corner.
            markerModel.CenterPixelPoint = points[0];
            Markers.Add(new MarkerViewModel(markerModel) { Color = Colors.White });
            // Newly drawn markers are left unselected, including the new one.
            UnselectMarkers();
        }

        /// <summary>
        /// Rectangles the marker control_ marker added.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="points">The points.</param>
        private void RectangleMarkerControl_MarkerAdded(object sender, params Point[] points)
        {
            var markerName = MarkerManager.UseNextFreeName(ImageSourceModel.Markers);
            var markerModel = new RectangleMarker(markerName);
            markerModel.IsVisible = true;
            markerModel.UpperLeftPixel = points[0];
            markerModel.LowerRightPixel = points[1];
            Markers.Add(new MarkerViewModel(markerModel) { Color = Colors.White });
            UnselectMarkers();
        }

        /// <summary>
        /// Ellipses the marker control_ marker added.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="points">The points.</param>
        private void EllipseMarkerControl_MarkerAdded(object sender, params Point[] points)
        {
            var markerName = MarkerManager.UseNextFreeName(ImageSourceModel.Markers);
            var markerModel = new EllipseMarker(markerName);
            markerModel.IsVisible = true;
            markerModel.UpperLeftPixel = points[0];
            markerModel.LowerRightPixel = points[1];
            Markers.Add(new MarkerViewModel(markerModel) { Color = Colors.White });
            UnselectMarkers();
        }

        /// <summary>
        /// Lines the marker control_ marker added.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="points">The points.</param>
        private void LineMarkerControl_MarkerAdded(object sender, params Point[] points)
        {
            var markerName = MarkerManager.UseNextFreeName(ImageSourceModel.Markers);
            var markerModel = new LineMarker(markerName);
            markerModel.IsVisible = true;
            markerModel.UpperLeftPixel = points[0];
            markerModel.LowerRightPixel = points[1];
            Markers.Add(new MarkerViewModel(markerModel) { Color = Colors.White });
            UnselectMarkers();
        }

        private void MarkersVm_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                LiveStreamMarkerControls.Clear();
            }

            // Removed view models are also removed from the model and their on-image control is
            // removed too. A Reset carries no OldItems, so only the controls are cleared and the
            // model's markers stay.
            if (e.OldItems != null)
            {
                foreach (var marker in e.OldItems.Cast<MarkerViewModel>())
                {
                    if (ImageSourceModel.Markers.Contains(marker.Marker))
                    {
                        ImageSourceModel.Markers.Remove(marker.Marker);
                    }

                    // Remove related marker control when marker is removed from Marker collection. 
                    var markerControl = LiveStreamMarkerControls.FirstOrDefault(m => m.DataContext is MarkerViewModel _marker && _marker == marker);
                    if (markerControl != null) LiveStreamMarkerControls.Remove(markerControl);
                }
            }

            if (e.NewItems != null)
            {
                foreach (var markerVM in e.NewItems.Cast<MarkerViewModel>())
                {
                    // Checking Contains first avoids adding a marker twice when it is already in
                    // the model.
                    if (!ImageSourceModel.Markers.Contains(markerVM.Marker))
                    {
                        ImageSourceModel.Markers.Add(markerVM.Marker);
                    }

                    LiveStreamMarkerControl markerControl = null;

                    // Create the associated Marker Control
                    if (markerVM.Marker is PointMarker)
                    {
                        markerControl = new LiveStreamPointMarkerControl();
                    }
                    else if (markerVM.Marker is LineMarker)
                    {
                        markerControl = new LiveStreamLineMarkerControl();
                    }
                    else if (markerVM.Marker is RectangleMarker)
                    {
                        markerControl = new LiveStreamRectangleMarkerControl();
                    }
                    else if (markerVM.Marker is EllipseMarker)
                    {
                        markerControl = new LiveStreamEllipseMarkerControl();
                    }
                    else
                    {
                        // Only point, line, rectangle and ellipse markers get a control. Any other
                        // marker kind added to Markers throws here.
                        throw new NotImplementedException();
                    }

                    // all the controls have the marker view model as the data context
                    // so the label will have the name and color information bound
                    markerControl.DataContext = markerVM;
                    // The two-way bindings keep color, selection and visibility in step between
                    // the grid entry and the drawn control.
                    markerControl.SetBinding(LiveStreamMarkerControl.ColorProperty, new Binding() { Source = markerVM, Mode = BindingMode.TwoWay, Path = new PropertyPath(nameof(markerVM.Color)) });
                    markerControl.SetBinding(LiveStreamMarkerControl.IsSelectedProperty, new Binding() { Source = markerVM, Mode = BindingMode.TwoWay, Path = new PropertyPath(nameof(markerVM.IsSelected)) });
                    markerControl.SetBinding(LiveStreamMarkerControl.IsDisplayedProperty, new Binding() { Source = markerVM, Mode = BindingMode.TwoWay, Path = new PropertyPath(nameof(markerVM.IsVisible)) });
                    LiveStreamMarkerControls.Add(markerControl);
                }
            }
        }

        private bool CanDeleteMarker()
        {
            // The hot, cold, center point and center box markers are built in and cannot be
            // deleted. Every other selected marker can be.
            if (SelectedMarker != null &&
                !(SelectedMarker.Marker is HotPointMarker) &&
                !(SelectedMarker.Marker is CenterPointMarker) &&
                !(SelectedMarker.Marker is ColdPointMarker) &&
                !(SelectedMarker.Marker is CenterBoxMarker))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Handles the delete marker command.
        /// </summary>
        private void DeleteMarkerCommandMethod()
        {
            var result = _messageService.Show(LanguageLookup.GetString("DELETE_CONFIRMATION"), LanguageLookup.GetString("DELETE_MARKER"), Catel.Services.MessageButton.YesNo, Catel.Services.MessageImage.Error);
            if (result.Result == Catel.Services.MessageResult.Yes)
            {
                // Removing the marker triggers MarkersVm_CollectionChanged, which also removes it
                // from the model and removes its control.
                Markers.Remove(SelectedMarker);
                SelectedMarker = null;
            }
        }

        private bool CanEditMarker()
        {
            if (SelectedMarker != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Edits the marker command method.
        /// </summary>
        /// <param name="param">The parameter.</param>
        private void EditMarkerCommandMethod(object param)
        {
            var parent = param as RemoteDisplayPhantomView;
            if (parent is null)
            {
                return;
            }

            _markerInfoWindow = new EditMarker();
            // The snapshot must be taken before the dialog opens, so that Cancel can restore name,
            // color, emissivity and background temperature.
            CopySelectedMarkerDetails();
            // The dialog edits a new MarkerViewModel that wraps the same Marker object. Changes to
            // the marker itself are live, while the color is reverted through SelectedMarker.
            _markerInfoWindow.DataContext = new MarkerViewModel(SelectedMarker.Marker)
            {
                TemperatureSymbol = this.TempSymbol,
                MarkerAnnotationsTabVisible = false,
                MarkerLabelDisplaySelection = false,
            };
            _markerInfoWindow.Owner = parent;
            ((MarkerViewModel)_markerInfoWindow.DataContext).CancelCommand = new RelayCommand(p => CancelCommandMethod());
            ((MarkerViewModel)_markerInfoWindow.DataContext).SaveCommand = new RelayCommand(p => SaveMarkerDetailsCommandMethod(), (p => CanSaveMarkerDetailsCommandExecute()));
            // ShowDialog blocks until Save or Cancel closes the window.
            _markerInfoWindow.ShowDialog();
        }

        /// <summary>
        /// Saves the marker details command method.
        /// </summary>
        private void SaveMarkerDetailsCommandMethod()
        {
			try
			{
				RaisePropertyChanged(nameof(SelectedMarker));
				RaisePropertyChanged(nameof(Markers));
				// The flag is true only while the window is closed from code, so a close handler
				// can tell a Save or Cancel close from the user closing the window.
				_closeEditMarkerOnSave = true;
				_markerInfoWindow.Close();
				_closeEditMarkerOnSave = false;
			}
			catch (Exception ex)
			{
				ZenmeRexLogger.Logger.LogException(nameof(SaveMarkerDetailsCommandMethod), ex);
			}
		}

        /// <summary>
        /// Determines whether this instance [can save marker details command execute].
        /// </summary>
        /// <returns></returns>
        private bool CanSaveMarkerDetailsCommandExecute()
        {
            // Saving is allowed only when the edited name is valid against the current markers.
            return ((MarkerViewModel)_markerInfoWindow.DataContext).HasValidName(Markers);
        }

        /// <summary>
        /// Cancels the Command method.
        /// </summary>
        private void CancelCommandMethod()
        {
            RevertChangesMadeToMarker();
            _closeEditMarkerOnSave = true;
            _markerInfoWindow.Close();
            _closeEditMarkerOnSave = false;
        }

        /// <summary>
        /// Reverts the changes made to marker.
        /// </summary>
        private void RevertChangesMadeToMarker()
        {
            SelectedMarker.Marker.Name = _selectedMarkerName;
            SelectedMarker.Color = _selectedMarkerColor;
            SelectedMarker.Marker.Emissivity = _selectedMarkerEmissivity;
            SelectedMarker.Marker.BackgroundTemperature = _selectedMarkerBackgroundTemp;
            PointMarker pointMarker = SelectedMarker.Marker as PointMarker;
            // Cancel always clears the reference flag on point markers. The flag is not part of
            // the snapshot.
            if (pointMarker != null) pointMarker.IsReferenceMarker = false;
        }

        /// <summary>
        /// Copies the selected marker details.
        /// </summary>
        private void CopySelectedMarkerDetails()
        {
            _selectedMarkerName = SelectedMarker.Marker.Name;
            _selectedMarkerColor = SelectedMarker.Color;
            _selectedMarkerEmissivity = SelectedMarker.Marker.Emissivity;
            _selectedMarkerBackgroundTemp = SelectedMarker.Marker.BackgroundTemperature;
        }

        /// <summary>
        /// Initials the setup.
        /// </summary>
        private void InitialSetup()
        {
            _irStreamingControl = new IrStreamingControl();
            IrStreamingControl.SetBinding(IrStreamingControl.ImageSourceProperty, new Binding() { Source = ImageSourceModel });

            IrStreamingControl1 = new IrStreamingControl();
            IrStreamingControl1.SetBinding(IrStreamingControl.ImageSourceProperty, new Binding() { Source = ImageSourceModel });

            FillZoomLevels();
            // The backing field is set directly, so SetZoomLeval does not run and ZoomScale keeps
            // its initial 1.0.
            _selectedZoomLevel = _zoomLevels.First();
            ImageSourceModel.FirstFrameLoaded += ImageSource_FirstFrameLoaded;
            ImageSourceModel.RenderFrameReceived += ImageSourceModel_RenderFrameReceived;
            LiveStreamMarkerControl.RaiseMarkerSelectedEvent += MarkerControl_RaiseMarkerSelectedEvent;
            // This collection must exist before any marker is added to Markers, because the
            // CollectionChanged handler adds one control per new marker into it.
            LiveStreamMarkerControls = new ObservableCollection<LiveStreamMarkerControl>();
            LiveStreamPointMarkerControl.MarkerAdded += PointMarkerControl_MarkerAdded;
            LiveStreamRectangleMarkerControl.MarkerAdded += RectangleMarkerControl_MarkerAdded;
            LiveStreamEllipseMarkerControl.MarkerAdded += EllipseMarkerControl_MarkerAdded;
            LiveStreamLineMarkerControl.MarkerAdded += LineMarkerControl_MarkerAdded;
            // The handler is attached before the built-in markers are added, so each of them gets
            // a marker control and is copied into ImageSourceModel.Markers.
            Markers.CollectionChanged += MarkersVm_CollectionChanged;

            // These four built-in markers are the ones CanDeleteMarker refuses to delete.
            Markers.Add(new MarkerViewModel(new HotPointMarker(LanguageLookup.GetString("HOT_POINT_MARKER"))) { Color = Colors.Red, IsVisible = true });
            Markers.Add(new MarkerViewModel(new ColdPointMarker(LanguageLookup.GetString("COLD_POINT_MARKER"))) { Color = Colors.Blue, IsVisible = true });
            Markers.Add(new MarkerViewModel(new CenterPointMarker(LanguageLookup.GetString("CENTER_POINT"))) { Color = System.Windows.Media.Color.FromRgb(0x00, 0x81, 0x00), IsVisible = true });
            Markers.Add(new MarkerViewModel(new CenterBoxMarker(LanguageLookup.GetString("CENTER_BOX"))) { Color = System.Windows.Media.Color.FromRgb(0x00, 0x81, 0x00), IsVisible = true });
            IsShowAllMarkers = true;
        }

        /// <summary>
        /// Raised when the image blend level changes
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments.</param>
        private void RemoteDisplayPhantomViewModel_BlendingLevelChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("BlendingLevel");
        }

        /// <summary>
        /// Gets the temp unit based on settings.
        /// </summary>
        /// <returns>Temprature Unit</returns>
        private TEMP_UNIT GetTempUnitBasedOnSettings()
        {
            // Celsius is the default when the setting matches none of the three known units.
            TEMP_UNIT tempUnit = TEMP_UNIT.VTU_UNIT_CELSIUS;
            if (_settingsManager.SpecifiedTemparatureUnit == ZenmeRex.ModelEntities.TemparatureUnit.Celsius)
            {
                tempUnit = TEMP_UNIT.VTU_UNIT_CELSIUS;
            }
            else if (_settingsManager.SpecifiedTemparatureUnit == ZenmeRex.ModelEntities.TemparatureUnit.Kelvin)
            {
                tempUnit = TEMP_UNIT.VTU_UNIT_KELVIN;
            }
            else if (_settingsManager.SpecifiedTemparatureUnit == ZenmeRex.ModelEntities.TemparatureUnit.Fahrenheit)
            {
                tempUnit = TEMP_UNIT.VTU_UNIT_FAHRENHEIT;
            }

            return tempUnit;
        }
        #endregion Private Methods
    }
}
