/*
 * Drives the window for editing one thermal image or IS3 video measurement, binding the image's
 * palette, range, alarm, emissivity, fusion and rotation settings to the view through an image
 * source model. Each setter forwards to the model, raises notifications for the values that depend
 * on it, and sets HasPendingChanges. Markers are kept as an ObservableCollection of view models
 * whose CollectionChanged handler keeps the model's marker list, the on-image marker controls and
 * the chart series in step. New markers arrive through static marker-control events and then open
 * a modal edit dialog. Saving writes the edited settings into the image file and records the
 * modified time, and closing after a save stores fresh previews and marker details on the
 * measurement record. LoadMarkers needs the control size supplied by the Loaded or VideoLoaded
 * command, and Dispose detaches the static handlers the constructor attached.
 */
using Catel.Collections;
using Catel.Data;
using Catel.IO;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.FileManagement.Default;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Interface;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models.Interface;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Assets.Default;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Services.Tools;
using ZenmeRex.UserControls;
using ZenmeRex.CommonServices;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;
using Newtonsoft.Json;
using SciChart.Charting.Visuals.RenderableSeries;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ThermalImaging.Plugin.Controls;
using ThermalImaging.Plugin.Model;
using ThermalImaging.Plugin.ViewModels.Interface;
using ThermalImaging.Plugin.Views;
using System.Windows.Threading;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using Marker = Selmetra.Thermography.SmartView.Components.Marker;
using MarkerModel = ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker;
using MeasurementCategory = ZenmeRex.ModelEntities.MeasurementCategory;

namespace ThermalImaging.Plugin.ViewModels
{
    public partial class IrAnalysisWindowViewModel : ThermalImagingPluginViewModelBase, IPendingChanges,
        Interface.IIrAnalysisWindowViewModel
    {
        /// <summary>
        /// Obtained from the database access factory in the constructor rather than from the
        /// service locator. Here it is used only after an IS3 save, to write the new modified date
        /// for the measurement detail.
        /// </summary>
        private readonly IDataAccessLayer _dataAccessLayer;
        private readonly IFeatureToggleService _featureToggleService;
        /// <summary>
        /// Resolved through the services factory. GetLogTrack asks it for the property groups that
        /// are merged into the edit-measurement analytics event.
        /// </summary>
        private readonly IMixPanelAnalyticsService _mixPanelService;

        /// <summary>
        /// These bounds are checked by the RelativeHumidity and AmbientTemperature setters, and a
        /// value outside them is dropped. The ambient pair starts at -20..50 and is passed through
        /// a unit conversion in the constructor when the image unit is Fahrenheit or Kelvin.
        /// </summary>
        private double _relativeHumidityMinValue = 0;
        private double _relativeHumidityMaxValue = 100;
        private double _ambientTemperatureMinValue = -20;
        private double _ambientTemperatureMaxValue = 50;
        /// <summary>
        /// The plain fields hold what the user typed. The backups hold the last pair that the model
        /// accepted when the dew point values were applied, and UpdateDewPointValues puts the
        /// backups back when a new pair is rejected.
        /// </summary>
        private double _relativeHumidity = 0;
        private double _ambientTemperature = 0;
        private double _relativeHumidityBackup = 0;
        private double _ambientTemperatureBackup = 0;
        private bool _graphAutoTemperatureRange;

        #region Video Plugin Members
        /// <summary>
        /// While this is true on an IS3 image, the line, rectangle, marquee, ellipse and polygon
        /// handlers ignore newly drawn markers. The point handler does not check it.
        /// </summary>
        private bool _isVideoPlaying = false;
        #endregion

        private IrStreamingControl _irStreamingControl;
        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly IMeasurementDetail _measurementDetail;

        private ICommand _saveCommand;

        private ICommand _emailMeasurement;

        #region Zoom Level Selection Region

        /// <summary>
        /// State of the zoom combo: the header text, the three preset labels, and the label
        /// currently chosen. SetZoomLeval maps the chosen label to ZoomScale.
        /// </summary>
        private string _zoomLevelHeader;
        private IEnumerable<string> _zoomLevels;
        private string _selectedZoomLevel;

        #endregion

        /// <summary>
        /// Holds whether every marker is visible. UpdateShowAllMarkers recomputes it from the
        /// marker list, and the toggle command writes the opposite way, pushing one value to every
        /// marker.
        /// </summary>
        private bool _isShowAllMarkers;
        private MarkerViewModel _selectedMarker;
        private ICommand _editMarkerCommand;
        private ICommand _deleteMarkerCommand;
        /// <summary>
        /// The edit dialog currently open, if any. A new one is created each time a marker is drawn
        /// or edited. The cancel and save paths close it, and the save path reads its annotation
        /// data context.
        /// </summary>
        private EditMarker _markerInfoWindow;
        private readonly IIsiImageWrapper _isiImage;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        /// <summary>
        /// Current display rotation in degrees. The rotate commands keep it at a multiple of 90,
        /// and SaveChanges writes it into the image.
        /// </summary>
        private float _rotateAngle;
        private NoteViewModel _noteViewModelInstance;
        private PhotoNoteViewModel _photoNoteViewModelInstance;
        private AudioNotesViewModel _audioNotesInstance;
        private List<KeyValueModel> _imageInfoDetail;
        
        private readonly IMeasurementService _measurementService;

        /// <summary>
        /// Thirteen zoom steps in ascending order, from 0.25 up to 3.0. SetZoomScaleValue moves
        /// exactly one position along this list per zoom click.
        /// </summary>
        private readonly List<double> lstScaleValues = new List<double>
        {
            0.25, 0.33, 0.5, 0.67, 0.75, 0.90, 1.0, 1.1, 1.25, 1.5, 1.75, 
            2.0, 3.0
        };

        /// <summary>
        /// Playback position of the last frame reported by the frame-change command. It is handed
        /// to the full-screen player when that player opens.
        /// </summary>
        private TimeSpan _currentPosition = new TimeSpan();
        private ICommand _emissivityChangeCommand;
        private bool _isMarkerSelectedFromGrid;
        /// <summary>
        /// These fields form a snapshot of the selected marker, taken by CopySelectedMarkerDetails
        /// before the edit dialog opens. RevertChangesMadeToMarker writes them back when an edit is
        /// cancelled.
        /// </summary>
        private Color _selectedMarkerColor;
        private string _selectedMarkerName;
        private string _selectedPointMarkerLabel;
        private List<SelectedPointMarkerProperties> _selectedPointMarkers = new List<SelectedPointMarkerProperties>();
        private double _selectedMarkerEmissivity;
        private double _selectedMarkerBackgroundTemp;
        private bool _isDisplayTemperature;
        private bool _isDisplayName;
        private bool _isDisplayAvg;
        private bool _isDisplayMax;
        private bool _isDisplayMin;
        /// <summary>
        /// True only for the short moment in which the save or cancel path closes the dialog
        /// itself. Any close while it is false is treated by OnEditMarkerWindowClosed as a cancel.
        /// </summary>
        private bool _closeEditMarkerOnSave;
        private readonly ISettingsManager _settingsManager;
        /// <summary>
        /// Callback supplied by the caller. The email command calls it with no arguments, so this
        /// class does no email work of its own.
        /// </summary>
        private readonly Action _onEmailMeasurementExecute;
        private IApplicationMessageService _messageService;
        /// <summary>
        /// Marker view models shown in the grid and on the image. LoadMarkers replaces this
        /// collection and attaches MarkersVm_CollectionChanged to the new one, so adding or
        /// removing entries drives the controls and series.
        /// </summary>
        private ObservableCollection<MarkerViewModel> _markers = new ObservableCollection<MarkerViewModel>();
        /// <summary>
        /// Angle saved with the image and passed to the constructor. It is used only for the first
        /// marker load and the first RotationAngle assignment.
        /// </summary>
        private float _existingRotationAngle;
        /// <summary>
        /// _isLoadingFirstTime is cleared by the first LoadMarkers call. _onLoad is cleared by the
        /// first video frame change, which starts the video with an empty marker list.
        /// </summary>
        private bool _isLoadingFirstTime = true;
        private bool _onLoad = true;
        private ContentAlignment _markerLabelPlacment;
        /// <summary>
        /// Set once a save has written the image file. On close it decides whether stored previews
        /// are rebuilt, and a dismissed save dialog clears it.
        /// </summary>
        private bool _isImageSaveRequested = false;
        private bool _photoNotesLoaded = false;
        private bool _isNotesMainTabSelected;
        private bool _isPhotoNotesTabSelected;
        private bool _isDewPointSelected;
        private bool _revertChangesOnClose = false;
        /// <summary>
        /// Unit of the image's own temperature values, taken from the constructor's tempUnit
        /// argument. Alarm thresholds, palette range and background temperature are written to the
        /// file in this unit.
        /// </summary>
        private readonly TemperatureUnit _tempImageUnit;

        #region IS3AnalysisWindow Related Code

        /// <summary>
        /// Backing field for IsIs3Image. That flag switches many handlers between still-image and
        /// video behaviour.
        /// </summary>
        private bool isIs3Image;
        /// <summary>
        /// Starts at 1.0, the unzoomed step, which matches the first zoom label selected in the
        /// constructor.
        /// </summary>
        private double _zoomscale = 1;
        /// <summary>
        /// Control size recorded when the video view loads, alongside the current control size.
        /// </summary>
        private double _imageCtrlExitScreenActualWidth;
        private double _imageCtrlExitScreenActualHeight;
        /// <summary>
        /// The image source cast to StreamingImageSourceModel, assigned only for IS3 images. For
        /// still images it stays null, so IrMovieDisplay and frame changes reach it through
        /// null-conditional access.
        /// </summary>
        private StreamingImageSourceModel _imageSourceModel;
        #endregion IS3AnalysisWindow Related Code

        /// <summary>
        /// Resolves services, creates commands and note view models, subscribes to marker and image
        /// events, and reads the dew point inputs. It then clears the pending flags set along the
        /// way. measurementDetail and measurementBaseData are dereferenced without null checks, so
        /// callers pass both. A null asyncUtilsSingleton falls back to the shared instance.
        /// </summary>
        public IrAnalysisWindowViewModel(IIsiImageWrapper isiImage, IMeasurementDetail measurementDetail,
            IMeasurementType measurementType, IIrImageSourceModel imageSourceModel, bool isIs3Image,
            Action onEmailMeasurementExecute, IMeasurementBaseData measurementBaseData,
            EditWindowTabSelection editWindowTabSelection, float savedIsiImageAngle = 0,
            TEMP_UNIT tempUnit = TEMP_UNIT.CELSIUS, IAsyncUtilsSingleton asyncUtilsSingleton = null)
        {
            if (asyncUtilsSingleton == null)
            {
                asyncUtilsSingleton = AsyncUtilsSingleton.Instance;
            }

            _asyncUtilsSingleton = asyncUtilsSingleton;

            _isiImage = isiImage;
            IsIs3Image = isIs3Image;
            // ImageInfo is assigned before CalRange because the calibration text is formatted from
            // it in the image unit. With no info object, CalRange stays null.
            ImageInfo = isiImage.ImageInfoWrapper;
            _authProvider = this.GetServiceLocator()
                .ResolveType<IApplicationAuthenticationProvider>(); 
            _toolManager = this.GetServiceLocator().ResolveType<IToolManager>();
            _settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
            _measurementService = this.GetServiceLocator().ResolveType<IMeasurementService>();
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _featureToggleService = this.GetServiceLocator().ResolveType<IFeatureToggleService>();
            var servicesFactory = this.GetServiceLocator().ResolveType<IFcServicesFactory>();
            _mixPanelService = servicesFactory.GetFcService<IMixPanelAnalyticsService>();
            _measurementService = this.GetServiceLocator().ResolveType<IMeasurementService>();
            _measurementDetail = measurementDetail;
            // Email capability is decided once here from the measurement type. The email command's
            // CanExecute reads this stored value and never asks the tool manager again.
            _canEmailMeasurements = _toolManager.HasEmailCapability(measurementType);
            _onEmailMeasurementExecute = onEmailMeasurementExecute;
            _tempImageUnit = tempUnit.ToTemperatureUnit();
            if (ImageInfo != null)
            {
                CalRange = ImageInfo.GetFormattedCalRange(_tempImageUnit);
            }

            GraphAutoTemperatureRange = true;

            // These subscriptions are to static events on the marker control types, so they are
            // shared by type, not tied to one control instance. Dispose removes each one.
            MarkerControl.RaiseMarkerSelectedEvent += MarkerControl_RaiseMarkerSelectedEvent;

            MarkerControls = new ObservableCollection<MarkerControl>();

            PointMarkerControl.MarkerAdded += PointMarkerControl_MarkerAdded;
            LineMarkerControl.MarkerAdded += LineMarkerControl_MarkerAdded;
            LineMarkerControl.MarkerMoved += LineMarkerControl_MarkerMovedOrDeleted;
            RectangleMarkerControl.MarkerAdded += RectangleMarkerControl_MarkerAdded;
            EllipseMarkerControl.MarkerAdded += EllipseMarkerControl_MarkerAdded;
            PolygonMarkerControl.MarkerAdded += PolygonMarkerControl_MarkerAdded;
            MarqueeMarkerControl.MarkerAdded += MarqueeMarkerControl_MarkerAdded;

            // Chart series for the marker temperature curves. MarkersVm_CollectionChanged fills it
            // for still images only.
            MarkerRenderableSeries = new ObservableCollection<IRenderableSeries>();

            ZoomIn = new RelayCommand(ExecuteZoomIn);
            ZoomOut = new RelayCommand(ExecuteZoomOut);

            Align = new RelayCommand(ExecuteAlign);
            ZoomLevelHeader = LanguageLookup.GetString("ZOOM_LEVEL") + ":";
            _zoomLevels = new List<string> {ZOOM1X, ZOOM2X, ZOOM3X};
            // Selecting the first label goes through the setter, which calls SetZoomLeval and so
            // sets ZoomScale to 1.0 at start-up.
            SelectedZoomLevel = ZoomLevels.FirstOrDefault();
            ToggleMarkers = new RelayCommand(ExecuteToggleMarkers);

            RotateRight = new RelayCommand(ExecuteRotateRight);
            RotateLeft = new RelayCommand(ExecuteRotateLeft);
            // SizeChanged and Loaded share one handler, so every resize of the image control
            // reloads the markers against the new size.
            SizeChanged = new RelayCommand(ExecuteControlLoaded);
            Loaded = new RelayCommand(ExecuteControlLoaded);
            OnClose = new RelayCommand(param => OnCloseCommandMethod());

            #region Video Player Commands
            VideoLoaded = new RelayCommand(VideoExecuteControlLoaded);
            OnVideoFrameChage = new RelayCommand(ExecuteOnVideoFrameChage);
            OnSpeedChange = new RelayCommand(ExeceuteOnSpeedChange);
            OnVolumeChange = new RelayCommand(ExecuteOnVolumeChange);
            ExpandScreenCommand = new RelayCommand(ExpandScreenCommandMethod);
            VideoPlayingTrueCommand = new RelayCommand(VideoPlayingTrueCommandMethod);
            VideoPlayingFalseCommand = new RelayCommand(VideoPlayingFalseCommandMethod);
            #endregion Video Player Commands

            OpenPhotoNotesCommand = new RelayCommand(OpenPhotoNotesMethod);

            IntermediateSaveCommand = new RelayCommand(param => IntermediateSaveCommandMethod(param));

            // The annotations tab flag is set before the notes block below, which creates the
            // annotations view model only while the flag is true.
            ThermalAnnotationsTabVisible = true;

            // Audio, note and annotation view models are created only when an image wrapper is
            // given. The note and annotation ones also need a measurement detail.
            if (_isiImage != null)
            {
                AudioNotesVisibility = false;

                if (IsImageSupportsAudioAnnotation())
                {
                    AudioNotesVisibility = true;

                    // Audio notes are built only for images that pass
                    // IsImageSupportsAudioAnnotation, and then wrap the image's audio annotation
                    // container.
                    AudioNoteViewModelInstance = new AudioNotesViewModel(_isiImage,
                        new AudioAnnotation(_isiImage.AudioAnnotationContainerWrapper.AudioAnnotationContainer));
                }

                if (_measurementDetail != null)
                {
                    NoteViewModelInstance = new NoteViewModel(_measurementDetail.MeasDetailId);
                    NoteViewModelInstance.MeasurementCategory = measurementType.MeasurementCategory;

                    if (ThermalAnnotationsTabVisible)
                    {
                        AnnotationsViewModelInstance = new AnnotationsViewModel(_measurementDetail, _isiImage);
                    }
                }
            }

            _existingRotationAngle = savedIsiImageAngle;
            ImageSourceModel = imageSourceModel;

            var deviceType = _measurementService.GetDeviceTypeByMeasurementDetailId(_measurementDetail.MeasDetailId);

            // Rows for the image info panel are read from the source model once, at construction.
            ImageInfoDetail = ImageSourceModel.GetImagInfo();

            // IS3 images subscribe to the streaming model's range, alarm-range and movie events.
            // Every image subscribes to the background temperature and emissivity events. Dispose
            // removes the same two sets.
            if (IsIs3Image)
            {
                _imageSourceModel = ImageSourceModel as StreamingImageSourceModel;
                ImageSourceModel.RaiseHighRangeChangedEvent += StreamingImageSource_RaiseHighRangeChangedEvent;
                ImageSourceModel.RaiseLowRangeChangedEvent += StreamingImageSource_RaiseLowRangeChangedEvent;
                _imageSourceModel.RaiseMovieChangedEvent += StreamingImageSource_RaiseMovieChangedEvent;
                _imageSourceModel.RaiseAlarmHighRangeChangedEvent += StreamingImageSource_RaiseAlarmHighRangeChangedEvent;
                _imageSourceModel.RaiseAlarmLowRangeChangedEvent += StreamingImageSource_RaiseAlarmLowRangeChangedEvent;
            }
            ImageSourceModel.RaiseBackgroundTempChangedEvent += ImageSource_RaiseBackgroundTempChangedEvent;
            ImageSourceModel.RaiseEmissivityChangedEvent += ImageSource_RaiseEmissivityChangedEvent;

            var fusionWrapper = isiImage.FusionWrapper;
            // Fusion is hidden for IS3 images and for images that report no fusion support. A null
            // wrapper leaves it shown.
            if ((fusionWrapper != null && fusionWrapper.SupportsFusion == false) || IsIs3Image)
            {
                FusionVisibility = false;
            }
            else
            {
                FusionVisibility = true;
            }

            // Visual images have no temperature data, so the colour alarm option is switched off
            // for them.
            if (isiImage.ImageType == ImageTypes.VISUAL)
                IsEnableColorAlarm = false;

            // The header shows the stored modified date and the signed-in user's full name. The
            // name is null when no user or provider is available.
            ModifiedDateTime =  CommonUtils.GetFormattedDateString(_measurementDetail.ModifiedDate);
            CurrentUserName = this._authProvider?.CurrentUser?.FullName;
            var cameraTypeWrapper = isiImage.CameraTypeWrapper;
            // For one camera type, background temperature and emissivity editing is switched off.
            if (cameraTypeWrapper.CameraType == Selmetra.Thermography.SmartView.Interfaces.CameraTypes.CameraType_enum.ePKM2400Micro)
                IsEnableBackgroundEmissivity = false;

            // resolve _dataAccessLayer via IDatabaseAccessFactory.GetDataAccessLayer().
            // Don't resolve via DI (this.GetServiceLocator().ResolveType()), as such approach
            // increments a reference count (of DataAccessWrapper) that causes leak as we never
            // call DataAccessWrapper.CloseAllConnections() because of bug in OA.
            var databaseAccessFactory = this.GetServiceLocator()
                .ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = databaseAccessFactory.GetDataAccessLayer<IDataAccessLayer>();
            _softwareUpdateManager = (ISoftwareUpdateManager) this.GetServiceLocator()
                .ResolveType(typeof(ISoftwareUpdateManager));
            _membershipService = (IMembershipService) this.GetServiceLocator().ResolveType(typeof(IMembershipService));
            // Of the services resolved here, the analytics one receives the edit event in
            // LogEditMeasurements.
            _analyticsService = (IMixPanelAnalytics) this.GetServiceLocator().ResolveType(typeof(IMixPanelAnalytics));
            _authenticationProvider = (IApplicationAuthenticationProvider) this.GetServiceLocator()
                .ResolveType(typeof(IApplicationAuthenticationProvider));
            // Assigning LastSaved also writes the same date into the measurement detail through
            // its setter.
            LastSaved = _measurementDetail.ModifiedDate;
            // For Fahrenheit and Kelvin images, the default ambient bounds are passed through
            // Is2Utils.ConvertTemperatureUnits before any input is checked against them.
            if (_tempImageUnit == TemperatureUnit.Fahrenheit)
            {
                _ambientTemperatureMinValue = Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Fahrenheit,
                    TemperatureUnit.Celsius, _ambientTemperatureMinValue);
                _ambientTemperatureMaxValue = Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Fahrenheit,
                    TemperatureUnit.Celsius, _ambientTemperatureMaxValue);
            }else if (_tempImageUnit == TemperatureUnit.Kelvin)
            {
                _ambientTemperatureMinValue = Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Kelvin, 
                    TemperatureUnit.Celsius, _ambientTemperatureMinValue);
                _ambientTemperatureMaxValue = Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Kelvin,
                    TemperatureUnit.Celsius, _ambientTemperatureMaxValue);
            }

            ApplyDewPointColorAlarm = new RelayCommand(ApplyDewPointColorAlarmExecute);
            // The typed dew point inputs and their backups all start from the values stored in the
            // model. CheckAndDisplayDewPointValues is then told that no change is pending, so
            // opening a dew point image only recalculates.
            _relativeHumidity = ImageSourceModel.RelativeHumidity;
            _relativeHumidityBackup = _relativeHumidity;
            _ambientTemperature = ImageSourceModel.AmbientTemperature;
            _ambientTemperatureBackup = _ambientTemperature;
            CheckAndDisplayDewPointValues(ImageSourceModel.TemperatureAlarm, 
                ImageSourceModel.TemperatureAlarmRange, false);

            // Property setters used during construction set the pending flags. These resets make a
            // freshly opened window start with nothing to save.
            if (HasPendingChanges)
                HasPendingChanges = false;

            // The image's own Dirty flag is cleared for the same reason, so the save prompt
            // appears only after user edits.
            if (Image.Dirty)
                Image.Dirty = false;

            // The asset assignment view model and the asset visibility flag are both derived from
            // the base measurement data.
            AssetAssignControlViewModel = new AssetAssignControlViewModel(measurementBaseData);

            AssetVisibility = GetAssetVisibility(measurementBaseData.MeasurementFileName, measurementBaseData.FcCloudMeasurement);

            // Open window to the requested tab
            if (editWindowTabSelection == EditWindowTabSelection.Notes)
            {
                IsNotesMainTabSelected = true;
            }
            else if (editWindowTabSelection == EditWindowTabSelection.PhotoNotes)
            {
                // Photo notes are created before their tab is selected, so the tab binds to an
                // existing view model.
                OpenPhotoNotesMethod();
                IsNotesMainTabSelected = true;
                IsNotesTabSelected = false;
                IsPhotoNotesTabSelected = true;
            }
        }

        public bool IsImageSaveRequested
        {
            get { return _isImageSaveRequested; }
            set
            {
                _isImageSaveRequested = value;
                RaisePropertyChanged("IsImageSaveRequested");
            }
        }
        /// <summary>
        /// True while both the alarm mode and the range selection are dew point. While it is true,
        /// the HighRange setter also notifies DewPointValue.
        /// </summary>
        public bool IsDewPointSelected
        {
            get { return _isDewPointSelected; }
            set
            {
                _isDewPointSelected = value;
                RaisePropertyChanged(nameof(IsDewPointSelected));
            }
        }
        public bool IsPhotoNotesTabSelected
        {
            get { return _isPhotoNotesTabSelected; }
            set
            {
                _isPhotoNotesTabSelected = value;
                RaisePropertyChanged(nameof(IsPhotoNotesTabSelected));
            }
        }

        public bool IsNotesMainTabSelected
        {
            get { return _isNotesMainTabSelected; }
            set
            {
                _isNotesMainTabSelected = value;
                RaisePropertyChanged(nameof(IsNotesMainTabSelected));
            }
        }

        public ICommand ApplyDewPointColorAlarm { get; }
        /// <summary>
        /// The typed humidity is held here only. It reaches the image model when
        /// UpdateDewPointValues runs, and until then the image rendering is unaffected.
        /// </summary>
        public double RelativeHumidity
        {
            get { return _relativeHumidity; }
            set
            {
                // A humidity outside 0..100 is silently ignored. PropertyChanged is still raised
                // so the bound field shows the kept value again.
                if (value >= _relativeHumidityMinValue
                    && value <= _relativeHumidityMaxValue)
                    _relativeHumidity = value;
                RaisePropertyChanged("RelativeHumidity");
            }
        }
        /// <summary>
        /// Held locally, like RelativeHumidity, until the dew point alarm is applied. The accepted
        /// range depends on the image unit after the constructor's conversion.
        /// </summary>
        public double AmbientTemperature
        {
            get { return _ambientTemperature; }
            set
            {
                // An ambient temperature outside the stored bounds is ignored in the same way, and
                // the notification pushes the kept value back to the view.
                if (value >= _ambientTemperatureMinValue
                    && value <= _ambientTemperatureMaxValue)
                    _ambientTemperature = value;
                RaisePropertyChanged("AmbientTemperature");
            }
        }

        public bool IsNotesTabSelected
        {
            get { return _isNotesTabSelected; }
            set
            {
                _isNotesTabSelected = value;
                RaisePropertyChanged(nameof(IsNotesTabSelected));
            }
        }

        /// <summary>
        /// Width of the player controls. The inline view starts with the normal-screen width, and
        /// the full-screen player is given the wider constant.
        /// </summary>
        private double playerControlWidth = NORMALSCREEN_CONTROLS_WIDTH;
        public double PlayerControlWidth
        {
            get { return playerControlWidth; }
            set { playerControlWidth = value; RaisePropertyChanged(nameof(PlayerControlWidth)); }
        }

        /// <summary>
        /// Play state, position, volume, speed and frame index track the inline player.
        /// ExpandScreenCommandMethod copies them into the full-screen player when it opens.
        /// </summary>
        private moviePlayState _currentPlayState = moviePlayState.pausedBeginning;
        public moviePlayState CurrentPlayState
        {
            get { return _currentPlayState; }
            set { _currentPlayState = value; RaisePropertyChanged(nameof(CurrentPlayState)); }
        }

        private TimeSpan _position = TimeSpan.FromMilliseconds(0);
        public TimeSpan Position
        {
            get { return _position; }
            set { _position = value; RaisePropertyChanged(nameof(Position)); }
        }

        private double _currentVolume = 1.0;
        public double CurrentVolume
        {
            get { return _currentVolume; }
            set { _currentVolume = value; RaisePropertyChanged(nameof(CurrentVolume)); }
        }

        private string _currentSpeed = Plus_1X;
        public string CurrentSpeed
        {
            get { return _currentSpeed; }
            set { _currentSpeed = value; RaisePropertyChanged(nameof(CurrentSpeed)); }
        }

        private int _currentFrameIndex;
        public int CurrentFrameIndex
        {
            get { return _currentFrameIndex; }
            set { _currentFrameIndex = value; RaisePropertyChanged(nameof(CurrentFrameIndex)); }
        }

        /// <summary>
        /// Measured size of the image control. LoadMarkers copies it into the model's Width and
        /// Height before the markers are built, so marker positions scale to the size shown.
        /// </summary>
        private double _imageCtrlActualWidth;
        public double ImageCtrlActualWidth
        {
            get { return _imageCtrlActualWidth; }
            set { _imageCtrlActualWidth = value; RaisePropertyChanged(nameof(ImageCtrlActualWidth)); }
        }

        private double _imageCtrlActualHeight;
        public double ImageCtrlActualHeight
        {
            get { return _imageCtrlActualHeight; }
            set { _imageCtrlActualHeight = value; RaisePropertyChanged(nameof(ImageCtrlActualHeight)); }
        }

        public double ImageCtrlExitScreenActualWidth
        {
            get { return _imageCtrlExitScreenActualWidth; }
            set { _imageCtrlExitScreenActualWidth = value; RaisePropertyChanged(nameof(ImageCtrlExitScreenActualWidth)); }
        }

        public double ImageCtrlExitScreenActualHeight
        {
            get { return _imageCtrlExitScreenActualHeight; }
            set { _imageCtrlExitScreenActualHeight = value; RaisePropertyChanged(nameof(ImageCtrlExitScreenActualHeight)); }
        }

        private bool _movieDetailsChanged = false;
        public bool MovieDetailsChanged
        {
            get { return _movieDetailsChanged; }
            set { _movieDetailsChanged = value; RaisePropertyChanged(nameof(MovieDetailsChanged)); }
        }

        public bool IsVideoPlaying
        {
            get { return _isVideoPlaying; }
            set { _isVideoPlaying = value; RaisePropertyChanged(nameof(IsVideoPlaying)); }
        }

        private bool _isFullScreen = false;
        public bool IsFullScreen
        {
            get { return _isFullScreen; }
            set { _isFullScreen = value; RaisePropertyChanged(nameof(IsFullScreen)); }
        }

        /// <summary>
        /// Null for still images, because _imageSourceModel is assigned only for IS3 images.
        /// </summary>
        public IRMovie IrMovieDisplay => _imageSourceModel?.IrMovieDisplay;

        public List<KeyValueModel> ImageInfoDetail
        {
            get
            {
                return _imageInfoDetail;
            }
            set
            {
                _imageInfoDetail = value;
                RaisePropertyChanged("ImageInfoDetail");
            }
        }
        #region Notes Implementation

        public NoteViewModel NoteViewModelInstance
        {
            get
            {
                return _noteViewModelInstance;
            }
            set
            {
                _noteViewModelInstance = value;
                RaisePropertyChanged("NoteViewModelInstance");
            }
        }

        private DateTime _lastSaved;
        /// <summary>
        /// Writes through to the measurement detail, so after each assignment both hold the same
        /// modified date.
        /// </summary>
        public DateTime LastSaved
        {
            get
            {
                return _lastSaved;
            }
            set
            {
                _measurementDetail.ModifiedDate = _lastSaved = value;
                RaisePropertyChanged("LastSaved");
            }
        }

        public PhotoNoteViewModel PhotoNoteViewModelInstance
        {
            get
            {
                return _photoNoteViewModelInstance;
            }
            set
            {
                _photoNoteViewModelInstance = value;
                RaisePropertyChanged("PhotoNoteViewModelInstance");
            }
        }

        public AudioNotesViewModel AudioNoteViewModelInstance
        {
            get
            {
                return _audioNotesInstance;
            }
            set
            {
                _audioNotesInstance = value;
                RaisePropertyChanged("AudioNoteViewModelInstance");
            }
        }

        private IAnnotationsViewModel _annotationsViewModelInstance;
        public IAnnotationsViewModel AnnotationsViewModelInstance
        {
            get
            {
                return _annotationsViewModelInstance;
            }
            set
            {
                _annotationsViewModelInstance = value;
                RaisePropertyChanged("AnnotationsViewModelInstance");
            }
        }

        #endregion Notes Implementation

        #region Histogarm Related Code

        private IHistogramViewModel _histogramViewModelInastance;
        public IHistogramViewModel HistogramViewModelInstance
        {
            get { return _histogramViewModelInastance; }
            set
            {
                _histogramViewModelInastance = value;
                RaisePropertyChanged(nameof(HistogramViewModelInstance));
            }
        }
        private bool _isSelectedOptimizeTab;
        /// <summary>
        /// The histogram view model is built the first time the optimize tab is selected. Until
        /// then, histogram refresh calls elsewhere find it null and do nothing.
        /// </summary>
        public bool IsSelectedOptimizeTab
        {
            get { return _isSelectedOptimizeTab; }
            set
            {
                _isSelectedOptimizeTab = value;
                RaisePropertyChanged(nameof(IsSelectedOptimizeTab));
                if (IsSelectedOptimizeTab && HistogramViewModelInstance == null)
                    HistogramViewModelInstance = new HistogramViewModel(_isiImage,
                        new Histogram());
            }
        }
        #endregion Histogarm Related Code

        /// <summary>
        /// Set once in the constructor from the fusion support check and the IS3 flag.
        /// </summary>
        public bool FusionVisibility { get; }

        private bool _isAudioNotesSupported;

        public bool AudioNotesVisibility
        {
            get { return _isAudioNotesSupported; }
            set
            {
                _isAudioNotesSupported = value;
                RaisePropertyChanged("AudioNotesVisibility");
            }
        }

        /// <summary>
        /// Audio notes need a loaded image and the audio-annotation capability flag. If either is
        /// missing, the result is false.
        /// </summary>
        private bool IsImageSupportsAudioAnnotation()
        {
            if (_isiImage.IsiImage == null) return false;

            if (!_isiImage.ImageCapabilitiesWrapper.AreAudioAnnotationsSupported)
            {
                return false;
            }

            return true;
        }
        private IImageInfoWrapper _imageInfo;

        public IImageInfoWrapper ImageInfo
        {
            get { return _imageInfo; }
            set { _imageInfo = value; }
        }

        /// <summary>
        /// Formatted calibration range in the image unit, set only in the constructor.
        /// </summary>
        public string CalRange { get; }

        /// <summary>
        /// The equality check means UpdateShowAllMarkers raises no notification when it writes the
        /// value the flag already has.
        /// </summary>
        public bool IsShowAllMarkers
        {
            get { return _isShowAllMarkers; }
            set
            {
                if (_isShowAllMarkers == value) return;
                _isShowAllMarkers = value;
                RaisePropertyChanged("IsShowAllMarkers");
            }
        }

        private readonly bool _canEmailMeasurements;
        public bool CanEmailMeasurements
        {
            get { return _canEmailMeasurements; }
        }

        #region Properties for the view

        public IUser CurrentUser
        {
            get { return _authProvider.CurrentUser; }
        }

        public IMeasurementDetail MeasurementDetail
        {
            get { return _measurementDetail; }
        }


        /// <summary>
        /// The option lists for palettes, saturations and alarms come straight from the image
        /// source model, with no copy kept here.
        /// </summary>
        public IEnumerable<ImageSourcePaletteModel> Palettes
        {
            get
            {
                return ImageSourceModel.Palettes;
            }
        }

        public IEnumerable<string> ZoomLevels
        {
            get
            {
                return _zoomLevels;
            }
        }

        /// <summary>
        /// An unchanged value returns early, so choosing the same label again does not undo a zoom
        /// reached with the zoom buttons.
        /// </summary>
        public string SelectedZoomLevel
        {
            get
            {
                return _selectedZoomLevel;
            }
            set
            {
                if (value == _selectedZoomLevel)
                    return;
                _selectedZoomLevel = value;
                RaisePropertyChanged("SelectedZoomLevel");
                SetZoomLeval();
            }
        }
        public IEnumerable<Saturation> Saturations
        {
            get
            {
                return ImageSourceModel.Saturations;
            }
        }

        public IEnumerable<TemperatureAlarm> TemperatureAlarms
        {
            get
            {
                return ImageSourceModel.TemperatureAlarms;
            }
        }

        public IEnumerable<TemperatureAlarmRange> TemperatureAlarmRanges
        {
            get
            {
                return ImageSourceModel.TemperatureAlarmRanges;
            }
        }

        public IEnumerable<KeyValuePair<string, double>> Materials
        {
            get
            {
                // A new array is built on every read. A material name with no parentheses gives a
                // negative length, and Substring then throws.
                return Selmetra.Thermography.SmartView.Components.Emissivity.Materials.Select(
                    x =>
                    {
                        var name = x.ToString();
                        // The material value is the text between the parentheses. For example,
                        // "Water (0.96)" gives 0.96. It is parsed with the current culture.
                        var start = name.IndexOf("(", StringComparison.InvariantCultureIgnoreCase) + 1;
                        var length = name.IndexOf(")", StringComparison.InvariantCultureIgnoreCase) - start;
                        var numberText = name.Substring(start, length);
                        var number = double.Parse(numberText, System.Globalization.CultureInfo.CurrentCulture);
                        return new KeyValuePair<string, double>(name, number);
                    }).ToArray();
            }
        }

        public bool GraphAutoTemperatureRange
        {
            get { return _graphAutoTemperatureRange; }
            set { _graphAutoTemperatureRange = value; RaisePropertyChanged("GraphAutoTemperatureRange"); }
        }

        /// <summary>
        /// Replacing the collection here does not move the CollectionChanged handler. LoadMarkers
        /// detaches it from the old collection and attaches it to the new one itself.
        /// </summary>
        public ObservableCollection<MarkerViewModel> Markers
        {
            get { return _markers; }
            set
            {
                _markers = value;
                RaisePropertyChanged("Markers");
            }
        }

        /// <summary>
        /// On-image controls, one per marker view model. Lookups elsewhere match a control to its
        /// marker by the view model in its DataContext, or by marker name.
        /// </summary>
        public ObservableCollection<MarkerControl> MarkerControls { get; private set; }

        public ObservableCollection<IRenderableSeries> MarkerRenderableSeries { get; private set; }

        public string ZoomLevelHeader
        {
            get { return _zoomLevelHeader; }
            set
            {
                _zoomLevelHeader = value;
                RaisePropertyChanged("ZoomLevelHeader");
            }
        }

        /// <summary>
        /// Assigning null clears every selection. Assigning a view model selects only that one.
        /// Either way, the show-all flag is recomputed afterwards.
        /// </summary>
        public MarkerViewModel SelectedMarker
        {
            get { return _selectedMarker; }

            set
            {
                _selectedMarker = value;
                // This flag stays set while selection is pushed to the markers. It makes
                // MarkerControl_RaiseMarkerSelectedEvent ignore the selection events this setter
                // causes itself.
                _isMarkerSelectedFromGrid = true;
                UnselectMarkers();
                if (_selectedMarker != null)
                    _selectedMarker.IsSelected = true;
                _isMarkerSelectedFromGrid = false;
                RaisePropertyChanged("SelectedMarker");
                RaisePropertyChanged("Markers");
                UpdateShowAllMarkers();

                if (_selectedMarker != null)
                {
                    // The selected marker's index in the file is remembered so a later save can
                    // find the file marker even if the edit dialog renames it. -1 means save falls
                    // back to a name match.
                    IMarkers markeritem = ImageSourceModel.Image as IMarkers;
                    // The image is expected to implement IMarkers. The file marker is matched by
                    // the view model's current name.
                    List<Marker> markers = markeritem.Markers;
                    var marker = markers.FirstOrDefault(x => x.Name == _selectedMarker.Marker.Name);
                    if (marker != null)
                        _markerIndex = marker.IndexInFile;
                    else
                        _markerIndex = -1;
                }
            }
        }

        #region IS3AnalysisWindow Related code

        int _markerIndex = -1; // Index in file of selected marker

        /// <summary>
        /// Changing the angle notifies Source and the layout properties that depend on it, so the
        /// image and the marker canvas redraw together.
        /// </summary>
        public float RotationAngle
        {
            get { return _rotateAngle; }
            set
            {
                _rotateAngle = value;
                RaisePropertyChanged("RotationAngle");
                RaisePropertyChanged("Source");
                RaisePropertyChanged("IsImageVertical");
                RaisePropertyChanged("MarkerCanvasVerticalAlignment");
            }
        }
        bool _isImageVertical;
        public bool IsImageVertical
        {
            get
            {
                // This covers -90 as well as 90 and 270 so a vertical angle counts however it was
                // reached. 0, 180 and 360 all read as horizontal.
                if(RotationAngle == 90 || RotationAngle == 270 || RotationAngle == -90)
                {
                    _isImageVertical = true;
                }
                else
                {
                    _isImageVertical = false;
                }
                return _isImageVertical;
            }
            set
            {
                RaisePropertyChanged("IsImageVertical");
            }
        }

        /// <summary>
        /// Top alignment applies to super-resolution images outside picture-in-picture mode and to
        /// IS3 images shown horizontally. All other cases are centred.
        /// </summary>
        public VerticalAlignment MarkerCanvasVerticalAlignment
        {
            get
            {
                if ((CheckIfSuperResolutionImage() && !ImageSourceModel.IsPipModeSet) || 
                (IsIs3Image && !IsImageVertical))
                    return VerticalAlignment.Top;
                else
                    return VerticalAlignment.Center;
            }
        }

        /// <summary>
        /// Left alignment applies only to super-resolution images without picture-in-picture mode.
        /// All others are centred.
        /// </summary>
        public HorizontalAlignment MarkerCanvasHorizontalAlignment
        {
            get
            {
                if (CheckIfSuperResolutionImage() && !ImageSourceModel.IsPipModeSet)
                    return HorizontalAlignment.Left;
                else
                    return HorizontalAlignment.Center;
            }
        }
        /// <summary>
        /// The marker canvas rotates about its own centre.
        /// </summary>
        public Point MarkerCanvasRenderTransformOrigin
        {
            get
            {
                return new Point(0.5, 0.5);
            }
        }

        /// <summary>
        /// The model behind every pass-through property below. It is set in the constructor before
        /// any of them is read.
        /// </summary>
        public IIrImageSourceModel ImageSourceModel { get; set; }

        public ICommand ToggleMarkers { get; set; }

        public IrStreamingControl IrStreamingControl
        {
            get { return _irStreamingControl; }
            set
            {
                _irStreamingControl = value;
                RaisePropertyChanged(nameof(IrStreamingControl));
            }
        }

        private bool _isParentSelected = false;
        private bool _isChildSelected = false;
        void ExecuteToggleMarkers(object param)
        {
            // The parent and child flags stop the show-all toggle and the per-marker checkboxes
            // from re-entering each other while visibility is applied in bulk.
            if (!_isChildSelected)
            {
                _isParentSelected = true;
                // The command parameter is unboxed to bool, so the bound value must be a boolean.
                var Value = (bool)param;
                foreach (MarkerViewModel item in Markers)
                {
                    item.IsVisible = Value;
                }
                _isParentSelected = false;
            }
        }

        public ICommand ZoomIn { get; set; }
        public ICommand Align { get; set; }
        /// <summary>
        /// Zooming steps only from a positive scale. The step itself is chosen in
        /// SetZoomScaleValue.
        /// </summary>
        void ExecuteZoomIn(object param)
        {
            try
            {
                if (ZoomScale > 0.0)
                    SetZoomScaleValue(true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public ICommand ZoomOut { get; set; }

        public ICommand RotateRight { get; set; }

        public ICommand RotateLeft { get; set; }

        /// <summary>
        /// Created on first read. Its parameter is the closing window's CancelEventArgs, which
        /// SaveCommandMethod uses to keep the window open.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new RelayCommand(param => SaveCommandMethod(param));
                }
                return _saveCommand;
            }
        }

        public ICommand IntermediateSaveCommand { get; set; }

        #endregion IS3AnalysisWindow Related code

        private ICommand _childSelectedCommand;
        /// <summary>
        /// Created on first read. Each marker checkbox raises it so the show-all flag can be
        /// recomputed.
        /// </summary>
        public ICommand ChildSelectedCommand
        {
            get
            {
                if (_childSelectedCommand == null)
                {
                    _childSelectedCommand = new RelayCommand(param => ChildSelectedCommandMethod(param));
                }
                return _childSelectedCommand;
            }
        }

        #region Email

        /// <summary>
        /// Created on first read. Its CanExecute reads the capability fixed in the constructor, so
        /// the button never changes state while the window is open.
        /// </summary>
        public ICommand EmailMeasurement
        {
            get
            {
                if (_emailMeasurement == null)
                {
                    _emailMeasurement = new RelayCommand(param => EmailCommandMethod(param), param => _canEmailMeasurements);
                }
                return _emailMeasurement;
            }
        }

        #endregion Email
        /// <summary>
        /// Enabled only while a marker is selected.
        /// </summary>
        public ICommand EditMarkerCommand
        {
            get
            {
                if (_editMarkerCommand == null)
                {
                    _editMarkerCommand = new RelayCommand(param => EditMarkerCommandMethod(param), ce => CanEditMarker());
                }
                return _editMarkerCommand;
            }
        }
        /// <summary>
        /// Disabled for the fixed hot point, cold point, centre point and centre box markers, which
        /// can only be hidden.
        /// </summary>
        public ICommand DeleteMarkerCommand
        {
            get
            {
                if (_deleteMarkerCommand == null)
                {
                    _deleteMarkerCommand = new RelayCommand(param => DeleteMarkerCommandMethod(param), ce => CanDeleteMarker());
                }
                return _deleteMarkerCommand;
            }
        }
        /// <summary>
        /// The handler ignores a null selection and otherwise goes through the Emissivity setter.
        /// </summary>
        public ICommand EmissivityChangeCommand
        {
            get
            {
                if (_emissivityChangeCommand == null)
                {
                    _emissivityChangeCommand =
                        new RelayCommand(param => EmissivityChangeCommandMethod(param));
                }
                return _emissivityChangeCommand;
            }
        }

        public ICommand SizeChanged { get; set; }
        public ICommand Loaded { get; set; }

        public ICommand OnClose { get; set; }

        public ICommand VideoLoaded { get; set; }
        public ICommand OnVideoFrameChage { get; set; }
        public ICommand OnSpeedChange { get; set; }
        public ICommand OnVolumeChange { get; set; }

        public ICommand ExpandScreenCommand { get; set; }

        public ICommand VideoPlayingTrueCommand { get; set; }

        public ICommand VideoPlayingFalseCommand { get; set; }

        public ICommand OpenPhotoNotesCommand { get; set; }

        #endregion

        #region Pass through to and from view-model

        public string TempSymbol
        {
            get { return ImageSourceModel.TempSymbol; }
        }

        /// <summary>
        /// Emissivity, background temperature and transmission all change the computed
        /// temperatures, so each setter also renotifies every range and limit value.
        /// </summary>
        public double Emissivity
        {
            get
            {
                return ImageSourceModel.Emissivity;
            }
            set
            {
                ImageSourceModel.Emissivity = (double)value;
                RaisePropertyChanged("Emissivity");
                RaisePropertyChangedForRangeValues();
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

        public double BackgroundTemp
        {
            get
            {
                return ImageSourceModel.BackgroundTemp;
            }
            set
            {
                ImageSourceModel.BackgroundTemp = (double)value;
                RaisePropertyChanged("BackgroundTemp");
                RaisePropertyChangedForRangeValues();
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }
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
                RaisePropertyChangedForRangeValues();
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

        public double AverageTemp
        {
            get
            {
                return ImageSourceModel.AverageTemp;
            }
        }

        /// <summary>
        /// Writing Source only forwards to the model. It raises no notification and sets no pending
        /// flag.
        /// </summary>
        public ImageSource Source
        {
            get
            {
                return ImageSourceModel.Source;
            }
            set
            {
                ImageSourceModel.Source = value;
            }
        }

        /// <summary>
        /// Width and Height read from the model, which LoadMarkers sets from the control size.
        /// </summary>
        public double Width
        {
            get
            {
                return ImageSourceModel.Width;
            }
        }

        public double Height
        {
            get
            {
                return ImageSourceModel.Height;
            }
        }


        /// <summary>
        /// The raw image object. Save and preview code cast it to several interfaces to reach its
        /// palette, emissivity, fusion and markers.
        /// </summary>
        public IsiImage Image
        {
            get
            {
                return ImageSourceModel.Image;
            }
        }

        public bool IsPipModeSet
        {
            get
            {
                return ImageSourceModel.IsPipModeSet;
            }
            set
            {
                ImageSourceModel.IsPipModeSet = value;
                RaisePropertyChanged("IsPipModeSet");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

        public SeverityType SelectedSeverity
        {
            get
            {
                return ImageSourceModel.SelectedSeverity;
            }
            set
            {
                ImageSourceModel.SelectedSeverity = value;
                RaisePropertyChanged("SelectedSeverity");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

        public bool ShouldEnablePip
        {
            get
            {
                return ImageSourceModel.ShouldEnablePip;
            }
            set
            {
                ImageSourceModel.ShouldEnablePip = value;
                RaisePropertyChanged("ShouldEnablePip");
            }
        }

        /// <summary>
        /// Changing the palette also regenerates the histogram when the histogram graph is shown.
        /// </summary>
        public ImageSourcePaletteModel Palette
        {
            get
            {
                return ImageSourceModel.Palette;
            }
            set
            {
                ImageSourceModel.Palette = value;
                HistogarmGeneration();
                RaisePropertyChanged("Palette");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

        public Saturation Saturation
        {
            get
            {
                return ImageSourceModel.Saturation;
            }
            set
            {
                ImageSourceModel.Saturation = value;
                RaisePropertyChanged("Saturation");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

        /// <summary>
        /// The check runs with hasPendingChanges true, so choosing dew point mode applies the
        /// values straight away.
        /// </summary>
        public TemperatureAlarm TemperatureAlarm
        {
            get
            {
                return ImageSourceModel.TemperatureAlarm;
            }
            set
            {
                // The dew point check runs before the new alarm is stored. It is given the new
                // alarm explicitly, while the range still comes from the model.
                CheckAndDisplayDewPointValues(value, 
                    ImageSourceModel.TemperatureAlarmRange, true);
                ImageSourceModel.TemperatureAlarm = value;
                RaisePropertyChanged("TemperatureAlarm");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

        public TemperatureAlarmRange TemperatureAlarmRange
        {
            get
            {
                return ImageSourceModel.TemperatureAlarmRange;
            }
            set
            {
                // Here the new range is stored first and then checked, together with the current
                // alarm.
                ImageSourceModel.TemperatureAlarmRange = value;
                CheckAndDisplayDewPointValues(TemperatureAlarm, value, true);
                RaisePropertyChanged("TemperatureAlarmRange");
                RaisePropertyChanged("AlarmHighRange");
                RaisePropertyChanged("AlarmLowRange");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

        public Color AlarmColor
        {
            get
            {
                return ImageSourceModel.AlarmColor;
            }
            set
            {
                ImageSourceModel.AlarmColor = value;
                RaisePropertyChanged("AlarmColor");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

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
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

        public double AlarmLowRange
        {
            get
            {
                return ImageSourceModel.AlarmLowRange;
            }
            set
            {
                ImageSourceModel.AlarmLowRange = value;
                RaisePropertyChanged("AlarmLowRange");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

        /// <summary>
        /// Unlike the other alarm setters, this one does not set HasPendingChanges.
        /// </summary>
        public double DewPointValue
        {
            get
            {
                return ImageSourceModel.DewPointValue;
            }
            set
            {
                ImageSourceModel.DewPointValue = value;
                RaisePropertyChanged("DewPointValue");
            }
        }

        public double AlarmHighRange
        {
            get
            {
                return ImageSourceModel.AlarmHighRange;
            }
            set
            {
                ImageSourceModel.AlarmHighRange = value;
                RaisePropertyChanged("AlarmHighRange");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }


        /// <summary>
        /// Every range, limit and alarm range property is renotified after the switch, along with
        /// Source.
        /// </summary>
        public bool IsAutoScale
        {
            get
            {
                return ImageSourceModel.IsAutoScale;
            }
            set
            {
                ImageSourceModel.IsAutoScale = value;
                RaisePropertyChanged("IsAutoScale");
                RaisePropertyChanged("LowRangeHigherLimit");
                RaisePropertyChanged("HighRangeLowerLimit");
                RaisePropertyChanged("LowRange");
                RaisePropertyChanged("HighRange");
                RaisePropertyChanged("AlarmLowRange");
                RaisePropertyChanged("AlarmHighRange");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

        #region IS3AnalysisWindow Related code
        /// <summary>
        /// Set by the zoom buttons and by the zoom combo. The setter itself applies no bounds
        /// check.
        /// </summary>
        public double ZoomScale
        {
            get { return _zoomscale; }
            set
            {
                _zoomscale = value;
                RaisePropertyChanged("ZoomScale");
            }
        }
        #endregion IS3AnalysisWindow Related code

        /// <summary>
        /// The setter turns autoscale off through IsAutoScale, so that setter's notifications
        /// follow. When autoscale is already off, nothing extra is raised.
        /// </summary>
        public double LowRange
        {
            get
            {
                return ImageSourceModel.LowRange;
            }
            set
            {
                ImageSourceModel.LowRange = value;
                HistogarmGeneration();
                RaisePropertyChanged("LowRangeHigherLimit");
                RaisePropertyChanged("LowRange");
                RaisePropertyChanged("AlarmLowRange");
                RaisePropertyChanged("AlarmHighRange");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
                // Setting the range by hand switches autoscale off.
                if (IsAutoScale)
                    IsAutoScale = false;
            }
        }

        /// <summary>
        /// Same as LowRange for the upper end. DewPointValue is renotified only while the dew point
        /// alarm is selected.
        /// </summary>
        public double HighRange
        {
            get
            {
                return ImageSourceModel.HighRange;
            }
            set
            {
                ImageSourceModel.HighRange = value;
                HistogarmGeneration();
                RaisePropertyChanged("HighRangeLowerLimit");
                RaisePropertyChanged("HighRange");
                RaisePropertyChanged("AlarmHighRange");
                if (IsDewPointSelected)
                    RaisePropertyChanged("DewPointValue");
                RaisePropertyChanged("AlarmLowRange");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
                if (IsAutoScale)
                    IsAutoScale = false;
            }
        }

        /// <summary>
        /// Min and max range change only the image. They raise no range notifications and leave
        /// autoscale as it is.
        /// </summary>
        public double MinRange
        {
            get
            {
                return ImageSourceModel.MinRange;
            }
            set
            {
                ImageSourceModel.MinRange = value;
                RaisePropertyChanged("MinRange");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

        public double MaxRange
        {
            get
            {
                return ImageSourceModel.MaxRange;
            }
            set
            {
                ImageSourceModel.MaxRange = value;
                RaisePropertyChanged("MaxRange");
                RaisePropertyChanged("Source");
                HasPendingChanges = true;
            }
        }

        /// <summary>
        /// The limit setters forward to the model and mark pending changes, but do not refresh
        /// Source.
        /// </summary>
        public double HighRangeLowerLimit
        {
            get
            {
                return ImageSourceModel.HighRangeLowerLimit;
            }
            set
            {
                ImageSourceModel.HighRangeLowerLimit = value;
                RaisePropertyChanged("HighRangeLowerLimit");
                HasPendingChanges = true;
            }
        }

        public double LowRangeHigherLimit
        {
            get
            {
                return ImageSourceModel.LowRangeHigherLimit;
            }
            set
            {
                ImageSourceModel.LowRangeHigherLimit = value;
                RaisePropertyChanged("LowRangeHigherLimit");
                HasPendingChanges = true;
            }
        }

        #endregion

        #region IS3AnalysisWindow Related code (Taken from IRAnalysisWindowViewModel.cs)

        /// <summary>
        /// Set once in the constructor. Many handlers below branch on it.
        /// </summary>
        public bool IsIs3Image
        {
            get { return isIs3Image; }
            set
            {
                isIs3Image = value;
                RaisePropertyChanged("IsIs3Image");
            }
        }

        private bool _isEnableColorAlarm = true;
        public bool IsEnableColorAlarm
        {
            get { return _isEnableColorAlarm; }
            set
            {
                _isEnableColorAlarm = value;
                RaisePropertyChanged(nameof(IsEnableColorAlarm));
            }
        }

        private bool _isEnableBackgroundEmissivity = true;
        public bool IsEnableBackgroundEmissivity
        {
            get { return _isEnableBackgroundEmissivity; }
            set
            {
                _isEnableBackgroundEmissivity = value;
                RaisePropertyChanged("IsEnableBackgroundEmissivity");
            }
        }

        #endregion

        #region Thermal Annotation Support

        private bool _thermalAnnotationsTabVisible;
        public bool ThermalAnnotationsTabVisible
        {
            get { return _thermalAnnotationsTabVisible; }
            set
            {
                _thermalAnnotationsTabVisible = value;
                RaisePropertyChanged(nameof(ThermalAnnotationsTabVisible));
            }
        }

        #endregion

        #region IPendingChanges interface

        private bool _hasPendingChanges;
        private readonly ISoftwareUpdateManager _softwareUpdateManager;
        private readonly IMembershipService _membershipService;
        private readonly IMixPanelAnalytics _analyticsService;
        private readonly IApplicationAuthenticationProvider _authenticationProvider;
        private readonly IToolManager _toolManager;
        private bool _isNotesTabSelected = true;

        /// <summary>
        /// The window's own change flag. Before prompting, SaveCommandMethod also folds in the
        /// note, audio, photo and annotation flags through SetPendingChangesFlag.
        /// </summary>
        public bool HasPendingChanges
        {
            get { return _hasPendingChanges; }
            set
            {
                _hasPendingChanges = value;
                RaisePropertyChanged("HasPendingChanges");
            }
        }

        private string _modifiedDateTime;
        public string ModifiedDateTime
        {
            get { return _modifiedDateTime; }
            set
            {
                _modifiedDateTime = value;
                RaisePropertyChanged("ModifiedDateTime");
            }
        }

        private string _currentUserName;
        public string CurrentUserName
        {
            get { return _currentUserName; }
            set
            {
                _currentUserName = value;
                RaisePropertyChanged("CurrentUserName");
            }
        }

        /// <summary>
        /// Fixed values: this view model always reports loaded, calibrated and not recording.
        /// </summary>
        public bool IsFirstFrameLoaded { get { return true; } }

        public bool IsCalibrated { get { return true; } }

        public bool IsRecording { get { return false; } }

        /// <summary>
        /// When set, the save prompt appears even with nothing changed.
        /// </summary>
        public bool IsDirtyForTestPurpose { get; set; }
        #endregion

        public AssetAssignControlViewModel AssetAssignControlViewModel { get; set; }

        public bool AssetVisibility { get; }

        /// <summary>
        /// Records whether playback was running when the full-screen player opened.
        /// </summary>
        public bool ShouldVideoPlayinFullScreen { get; set; }

        /// <summary>
        /// While true, movie change notifications are suppressed by
        /// ChangeMovieDetailsToInvokeEvent.
        /// </summary>
        public bool IsFullScreenVideoOpen { get; set; }

        #region Data Members

        readonly string IMAGE_INFO = LanguageLookup.GetString("IMAGE_INFO");
        readonly string MARKER_DATA = LanguageLookup.GetString("MARKER_DATA");
        readonly string GRAPH = LanguageLookup.GetString("GRAPH");
        readonly string IR_PHOTO_NOTES = LanguageLookup.GetString("IR_PHOTO_NOTES");
        #endregion

        #region Constant Fileds
        /// <summary>
        /// Suffixes added to an IS3 file name to form the save and temporary paths put into the
        /// skip table.
        /// </summary>
        private const string SAVE_EXT = "_save.IS3";
        private const string TEMP_EXT = "_new.IS3-tmp";
        private const string Plus_1X = "1x";
        #region ZoomLevels
        /// <summary>
        /// Labels shown in the zoom combo, matched by SetZoomLeval to the scale values below.
        /// </summary>
        private const string ZOOM1X = "Zoom: 1x";
        private const string ZOOM2X = "Zoom: 2x";
        private const string ZOOM3X = "Zoom: 3x";

        private const double ZOOM1XVALUE = 1.0;
        private const double ZOOM2XVALUE = 2.0;
        private const double ZOOM3XVALUE = 3.0;
        #endregion

        /// <summary>
        /// Player control widths in layout units, for full-screen and inline use.
        /// </summary>
        private const double FULLSCREEN_CONTROLS_WIDTH = 1275;
        private const double NORMALSCREEN_CONTROLS_WIDTH = 550;
        #endregion

        /// <summary>
        /// The dew point path runs only when the alarm and the range are both non-null and both
        /// select dew point. Any other combination only clears IsDewPointSelected.
        /// </summary>
        void CheckAndDisplayDewPointValues(TemperatureAlarm temperatureAlarm, 
            TemperatureAlarmRange temperatureAlarmRange, bool hasPendingChanges)
        {
            if (temperatureAlarm != null
                && temperatureAlarm.Mode == ColorAlarmMode.eModeDewpoint
                && temperatureAlarmRange != null
                && temperatureAlarmRange.Range == ColorAlarmRangeSelection.eSelectionDewpoint)
            {
                // During construction the values are only recalculated and no change is flagged. A
                // user change goes through the apply path, which also marks pending changes.
                IsDewPointSelected = true;
                if (hasPendingChanges)
                    ApplyDewPointColorAlarmExecute(null);
                else
                    UpdateDewPointValues();
                if (IsAutoScale) IsAutoScale = false;
                // In dew point mode the display range is widened to include the dew point. For
                // example, a range of 20..30 with a dew point of 12 becomes 12..30. Autoscale is
                // switched off first so the widened range is kept.
                if (LowRange > DewPointValue) LowRange = DewPointValue;
                if (HighRange < DewPointValue) HighRange = DewPointValue;
            }
            else
            {
                IsDewPointSelected = false;
            }
        }

        /// <summary>
        /// Recalculates and marks the window changed. The window is marked changed even when the
        /// inputs are rejected and the backups restored.
        /// </summary>
        void ApplyDewPointColorAlarmExecute(object param)
        {
            UpdateDewPointValues();
            HasPendingChanges = true;
        }

        /// <summary>
        /// Get correct dew point values and display it
        /// </summary>
        void UpdateDewPointValues()
        {
            // ApplyDewPointValues takes no arguments, so the inputs are placed on the model before
            // it runs.
            ImageSourceModel.RelativeHumidity = _relativeHumidity;
            ImageSourceModel.AmbientTemperature = _ambientTemperature;
            // On success the entered humidity and ambient values become the new fallback. The
            // alarm high limit follows the display high range.
            if (ImageSourceModel.ApplyDewPointValues())
            {
                _relativeHumidityBackup = _relativeHumidity;
                _ambientTemperatureBackup = _ambientTemperature;
                // AlarmHighRange is set through its setter, which also marks a pending change and
                // refreshes Source.
                AlarmHighRange = HighRange;
                RaisePropertyChanged(nameof(TemperatureAlarmRange));
                RaisePropertyChanged(nameof(AlarmHighRange));
                RaisePropertyChanged(nameof(DewPointValue));
                RaisePropertyChanged(nameof(AlarmLowRange));
                RaisePropertyChanged(nameof(LowRange));
                RaisePropertyChanged(nameof(HighRange));
                RaisePropertyChanged(nameof(Source));
            }
            else
            {
                // If the inputs fall outside the allowed range, the last accepted values are
                // restored and applied again before the warning. This keeps the model and the
                // fields in step.
                _relativeHumidity = ImageSourceModel.RelativeHumidity = _relativeHumidityBackup;
                _ambientTemperature = ImageSourceModel.AmbientTemperature = _ambientTemperatureBackup;

                ImageSourceModel.ApplyDewPointValues();
                _messageService.ShowWarning(
                    LanguageLookup.GetString("DEWPOINT_ALARM_OUTSIDE_RANGE_INPUT_VALUES"),
                    LanguageLookup.GetString("DEWPOINT_ALARM"));
                RaisePropertyChanged(nameof(RelativeHumidity));
                RaisePropertyChanged(nameof(AmbientTemperature));
            }
        }

        /// <summary>
        /// Assets are shown only for thermal images that are also cloud measurements.
        /// </summary>
        bool GetAssetVisibility(string measurementFileName, FcCloudMeasurement fcCloudMeasurement)
        {
            var category = _measurementService.GetMeasurementCategory(measurementFileName);
            return category == MeasurementCategory.ThermalImage && fcCloudMeasurement == FcCloudMeasurement.Yes;
        }

        #region Markers

        /// <summary>
        /// The sender is the marker name as a string. A name with no match assigns null, which
        /// clears the selection.
        /// </summary>
        private void MarkerControl_RaiseMarkerSelectedEvent(object sender, EventArgs e)
        {
            // Selection coming from the grid is already handled in SelectedMarker, and this return
            // stops the two paths from triggering each other.
            if (_isMarkerSelectedFromGrid)
                return;

            var name = sender as string;
            UnselectMarkers();
            var markerViewModel = Markers.Where(m => m.Marker.Name == name).FirstOrDefault();
            SelectedMarker = markerViewModel;
        }

        /// <summary>
        /// Keeps three things in step with the view model collection: the model's marker list, the
        /// on-image controls and, for still images, the chart series.
        /// </summary>
        private void MarkersVm_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // On Reset, OldItems is null, so controls and chart series are cleared here.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                MarkerControls.Clear();
                MarkerRenderableSeries.Clear();
            }

            // Removed markers leave the model and lose their control. Their chart series are found
            // through the binding source on the Stroke property, which is the removed view model.
            if (e.OldItems != null)
            {
                foreach (var marker in e.OldItems.Cast<MarkerViewModel>())
                {
                    if (ImageSourceModel.Markers.Contains(marker.Marker))
                    {
                        ImageSourceModel.Markers.Remove(marker.Marker);
                    }

                    var markerControl = MarkerControls.FirstOrDefault(m =>
                        m.DataContext is MarkerViewModel && (MarkerViewModel)m.DataContext == marker);
                    if (markerControl != null)
                        MarkerControls.Remove(markerControl);

                    var seriesToRemove = MarkerRenderableSeries.Where(s => s is DependencyObject
                        && ReferenceEquals(BindingOperations.GetBinding((DependencyObject)s,
                            BaseRenderableSeries.StrokeProperty)?.Source, marker)).ToList();
                    foreach (var series in seriesToRemove)
                        MarkerRenderableSeries.Remove(series);
                }
            }

            if (e.NewItems == null)
                return;

            foreach (var markerViewModel in e.NewItems.Cast<MarkerViewModel>())
            {
                // Only a marker not yet in the model is added there and linked to its image
                // marker. A view model for a marker the model already holds just gets a control
                // and series.
                if (!ImageSourceModel.Markers.Contains(markerViewModel.Marker))
                {
                    ImageSourceModel.Markers.Add(markerViewModel.Marker);
                    var markersCollection = ImageSourceModel.GetMarkersCollection();
                    if (markersCollection != null)
                    {
                        // This takes the last user-defined marker in the image collection, relying
                        // on the marker just added to the model being appended at the end. The
                        // following name check confirms the match.
                        var irMarker2 = markersCollection.GetUserDefinedMarkerByIndex(
                            markersCollection.GetUserDefinedMarkerCount() - 1) as IRMarker2;
                        if (irMarker2 != null)
                        {
                            var addedMarker = ImageSourceModel.Markers.FirstOrDefault(item => item.Name == irMarker2.Name);
                            if (addedMarker != null)
                            {
                                addedMarker.IrMarker = irMarker2;
                                // The new marker takes its unit from the user's setting, not from
                                // the image unit.
                                if (_settingsManager.SpecifiedTemparatureUnit == TemparatureUnit.Celsius)
                                {
                                    addedMarker.TempUnit = TEMP_UNIT.CELSIUS;
                                }
                                else if (_settingsManager.SpecifiedTemparatureUnit == TemparatureUnit.Fahrenheit)
                                {
                                    addedMarker.TempUnit = TEMP_UNIT.FAHRENHEIT;
                                }
                                else if (_settingsManager.SpecifiedTemparatureUnit == TemparatureUnit.Kelvin)
                                {
                                    addedMarker.TempUnit = TEMP_UNIT.KELVIN;
                                }

                                // Readings for the newly linked marker are filled in, using the
                                // unit just chosen from the user setting.
                                ImageSourceModel.GetDetailsOfUserDefinedMarker(addedMarker.IrMarker, addedMarker, 0, addedMarker.TempUnit);
                                // A newly drawn marker starts with the hot point's background
                                // temperature when a hot point exists.
                                var hotPointMarker = ImageSourceModel.Markers.ToList().Find(ma => ma is HotPointMarker);
                                if (hotPointMarker != null)
                                    addedMarker.BackgroundTemperature = hotPointMarker.BackgroundTemperature;
                            }
                        }
                    }
                }

                // Each supported marker type gets its own control class. The marker is checked
                // against the types in the order listed.
                MarkerControl markerControl;
                if (markerViewModel.Marker is PointMarker)
                {
                    markerControl = new PointMarkerControl();
                }
                else if (markerViewModel.Marker is LineMarker)
                {
                    markerControl = new LineMarkerControl();
                }
                else if (markerViewModel.Marker is RectangleMarker)
                {
                    markerControl = new RectangleMarkerControl();
                }
                else if (markerViewModel.Marker is MarqueeMarker)
                {
                    markerControl = new MarqueeMarkerControl();
                }
                else if (markerViewModel.Marker is EllipseMarker)
                {
                    markerControl = new EllipseMarkerControl();
                }
                else if (markerViewModel.Marker is PolygonMarker)
                {
                    markerControl = new PolygonMarkerControl();
                }
                else
                {
                    // Any marker type without a matching control stops the add with an exception.
                    throw new NotSupportedException();
                }

                // The marker gets the current model size to place itself against. The bindings
                // then keep colour and visibility in step both ways, while selection flows only
                // from control to view model.
                markerViewModel.Marker.ParentWidth = ImageSourceModel.Width;
                markerViewModel.Marker.ParentHeight = ImageSourceModel.Height;
                markerControl.DataContext = markerViewModel;
                markerControl.SetBinding(MarkerControl.ColorProperty,
                    new Binding { Source = markerViewModel, Mode = BindingMode.TwoWay, Path = new PropertyPath("Color") });
                markerControl.SetBinding(MarkerControl.IsSelectedProperty,
                    new Binding { Source = markerViewModel, Mode = BindingMode.OneWayToSource, Path = new PropertyPath("IsSelected") });
                markerControl.SetBinding(MarkerControl.IsMarkerVisibleProperty,
                    new Binding { Source = markerViewModel, Mode = BindingMode.TwoWay, Path = new PropertyPath("IsVisible") });
                MarkerControls.Add(markerControl);

                // IS3 images get no chart series, only on-image controls.
                if (IsIs3Image)
                    continue;

                // Every series binds to the marker's data and takes its colour and visibility from
                // the view model, so hiding a marker hides its curves too.
                var avgSeries = new FastLineRenderableSeries();
                avgSeries.SetBinding(BaseRenderableSeries.DataSeriesProperty, new Binding { Source = markerViewModel.Marker.AvgTemperaturesData });
                avgSeries.SetBinding(BaseRenderableSeries.StrokeProperty, new Binding { Path = new PropertyPath("Color"), Source = markerViewModel });
                avgSeries.SetBinding(BaseRenderableSeries.IsVisibleProperty, new Binding { Path = new PropertyPath("IsVisible"), Source = markerViewModel });
                // Area markers draw their average dashed, with separate min, max and a band. Point
                // markers have a single solid line.
                if (!(markerViewModel.Marker is PointMarker))
                {
                    avgSeries.StrokeDashArray = new double[] { 3, 3 };
                }
                MarkerRenderableSeries.Add(avgSeries);

                if (!(markerViewModel.Marker is PointMarker))
                {
                    var minSeries = new FastLineRenderableSeries();
                    minSeries.SetBinding(BaseRenderableSeries.DataSeriesProperty, new Binding { Source = markerViewModel.Marker.MinTemperaturesData });
                    minSeries.SetBinding(BaseRenderableSeries.StrokeProperty, new Binding { Path = new PropertyPath("Color"), Source = markerViewModel });
                    minSeries.SetBinding(BaseRenderableSeries.IsVisibleProperty, new Binding { Path = new PropertyPath("IsVisible"), Source = markerViewModel });
                    MarkerRenderableSeries.Add(minSeries);

                    var maxSeries = new FastLineRenderableSeries();
                    maxSeries.SetBinding(BaseRenderableSeries.DataSeriesProperty, new Binding { Source = markerViewModel.Marker.MaxTemperaturesData });
                    maxSeries.SetBinding(BaseRenderableSeries.StrokeProperty, new Binding { Path = new PropertyPath("Color"), Source = markerViewModel });
                    maxSeries.SetBinding(BaseRenderableSeries.IsVisibleProperty, new Binding { Path = new PropertyPath("IsVisible"), Source = markerViewModel });
                    MarkerRenderableSeries.Add(maxSeries);
                }

                if (!(markerViewModel.Marker is PointMarker))
                {
                    var bandSeries = new FastBandRenderableSeries();
                    bandSeries.SetBinding(BaseRenderableSeries.DataSeriesProperty, new Binding { Source = markerViewModel.Marker.MinMaxTemperaturesData });
                    bandSeries.SetBinding(BaseRenderableSeries.StrokeProperty, new Binding { Path = new PropertyPath("Color"), Source = markerViewModel });
                    // The band is drawn at a fixed opacity of 0.2 through a binding to that
                    // constant.
                    bandSeries.SetBinding(UIElement.OpacityProperty, new Binding { Source = "0.2" });
                    bandSeries.SetBinding(BaseRenderableSeries.IsVisibleProperty, new Binding { Path = new PropertyPath("IsVisible"), Source = markerViewModel });
                    MarkerRenderableSeries.Add(bandSeries);
                }
            }
        }

        /// <summary>
        /// Builds a point marker at the clicked spot, adds it, refreshes its label and opens the
        /// edit dialog. Unlike the shape handlers, it does not check video playback.
        /// </summary>
        private void PointMarkerControl_MarkerAdded(object sender, IsiImageLocation location)
        {
            // The marker is created with an empty name and then given a generated one by the
            // model, so names do not clash with existing markers.
            var pointMarker = new PointMarker(string.Empty);
            pointMarker.Name = ImageSourceModel.GenerateNewNameForMarker(pointMarker);
            // CenterPixel takes the click's relative position, not a pixel count.
            pointMarker.CenterPixel = new PointF(location.LocationRel.X, location.LocationRel.Y);
            pointMarker.Location = location;
            pointMarker.IsVisible = true;
            pointMarker.RotationAngle = RotationAngle;
            pointMarker.MarkerLabelAlignment = ContentAlignment.MiddleCenter;
            using (var markerViewModel = new MarkerViewModel(pointMarker, false))
            {
                markerViewModel.Color = Colors.White;
                Markers.Add(markerViewModel);
            }

            // The label refresh names the new marker and carries the current reference marker's
            // name and average. ShouldNotifyAllMarkers is false here, unlike in the refresh in
            // LoadMarkers.
            var notificationArgs = new MarkerNotificationHelperEventArgs();
            notificationArgs.FcMarkerName = pointMarker.Name;
            notificationArgs.RefernceMarkerAvgTemp = MarkerNotificationHelper.CurrentRefernceMarkerAvgTemp;
            notificationArgs.RefernceMarkerName = MarkerNotificationHelper.CurrentRefernceMarkerName;
            notificationArgs.ShouldNotifyAllMarkers = false;
            ImageSourceModel.UpdateAllMarkerLabel(notificationArgs);
            UnselectMarkers();
            HasPendingChanges = true;
            // EditNewlyDrawnMarker opens a modal dialog, so this handler returns only after the
            // dialog closes.
            EditNewlyDrawnMarker(pointMarker);
        }

        private void LineMarkerControl_MarkerAdded(object sender, IsiImageLocation location)
        {
            // On IS3 videos, new markers are accepted only while playback is paused.
            if (!IsIs3Image || (IsIs3Image && !IsVideoPlaying))
            {
                var lineMarker = new LineMarker(string.Empty);
                lineMarker.Name = ImageSourceModel.GenerateNewNameForMarker(lineMarker);
                lineMarker.Location = location;
                lineMarker.IsVisible = true;
                lineMarker.MarkerLabelAlignment = ContentAlignment.MiddleCenter;
                lineMarker.RotationAngle = RotationAngle;
                using (var markerViewModel = new MarkerViewModel(lineMarker, false))
                {
                    markerViewModel.Color = Colors.White;
                    Markers.Add(markerViewModel);
                }
                UnselectMarkers();
                // Setting the graph type to its own value makes the histogram view model rebuild
                // for the new line.
                if (HistogramViewModelInstance != null)
                {
                    if (IsSelectedOptimizeTab)
                        HistogramViewModelInstance.SelectedGraphType = HistogramViewModelInstance.SelectedGraphType;
                }
                // The pending flag is set before the dialog opens. Cancelling the dialog of a new
                // marker therefore still leaves the marker to be saved.
                HasPendingChanges = true;
                EditNewlyDrawnMarker(lineMarker);
            }
        }

        private void RectangleMarkerControl_MarkerAdded(object sender, IsiImageLocation location)
        {
            if (!IsIs3Image || (IsIs3Image && !IsVideoPlaying))
            {
                var rectangleMarker = new RectangleMarker(string.Empty);
                rectangleMarker.Name = ImageSourceModel.GenerateNewNameForMarker(rectangleMarker);
                rectangleMarker.Location = location;
                rectangleMarker.IsVisible = true;
                rectangleMarker.RotationAngle = RotationAngle;
                rectangleMarker.MarkerLabelAlignment = ContentAlignment.MiddleCenter;
                using (var markerViewModel = new MarkerViewModel(rectangleMarker, false))
                {
                    markerViewModel.Color = Colors.White;
                    Markers.Add(markerViewModel);
                }
                UnselectMarkers();
                HasPendingChanges = true;
                EditNewlyDrawnMarker(rectangleMarker);
            }
        }

        private void MarqueeMarkerControl_MarkerAdded(object sender, IsiImageLocation location)
        {
            if (!IsIs3Image || (IsIs3Image && !IsVideoPlaying))
            {
                var marqueeMarker = new MarqueeMarker(string.Empty);
                marqueeMarker.Name = ImageSourceModel.GenerateNewNameForMarker(marqueeMarker);
                marqueeMarker.Location = location;
                marqueeMarker.IsVisible = true;
                marqueeMarker.MarkerLabelAlignment = ContentAlignment.MiddleCenter;
                marqueeMarker.RotationAngle = RotationAngle;
                // A marquee starts with its average, max and min labels switched off.
                marqueeMarker.IsDisplayAvg = marqueeMarker.IsDisplayMax = marqueeMarker.IsDisplayMin = false;
                using (var markerViewModel = new MarkerViewModel(marqueeMarker, false))
                {
                    markerViewModel.Color = Colors.White;
                    Markers.Add(markerViewModel);
                }
                UnselectMarkers();
                HasPendingChanges = true;
                EditNewlyDrawnMarker(marqueeMarker);
            }
        }

        private void EllipseMarkerControl_MarkerAdded(object sender, IsiImageLocation location)
        {
            if (!IsIs3Image || (IsIs3Image && !IsVideoPlaying))
            {
                var ellipseMarker = new EllipseMarker(string.Empty);
                ellipseMarker.Name = ImageSourceModel.GenerateNewNameForMarker(ellipseMarker);
                ellipseMarker.IsVisible = true;
                ellipseMarker.Location = location;
                ellipseMarker.MarkerLabelAlignment = ContentAlignment.MiddleCenter;
                ellipseMarker.RotationAngle = RotationAngle;
                using (var markerViewModel = new MarkerViewModel(ellipseMarker, false))
                {
                    markerViewModel.Color = Colors.White;
                    Markers.Add(markerViewModel);
                }
                UnselectMarkers();
                HasPendingChanges = true;
                EditNewlyDrawnMarker(ellipseMarker);
            }
        }

        private void PolygonMarkerControl_MarkerAdded(object sender, PointFCollection points)
        {
            if (!IsIs3Image || (IsIs3Image && !IsVideoPlaying))
            {
                var polygonMarker = new PolygonMarker(string.Empty);
                // The polygon's location is derived by building a MarkerPolygon from the drawn
                // points in Celsius. The markers are then reloaded so it gets its place in the
                // image model.
                polygonMarker.Name = ImageSourceModel.GenerateNewNameForMarker(polygonMarker);
                polygonMarker.IsVisible = true;
                polygonMarker.Points = points;
                polygonMarker.CompletePolygon = true;
                polygonMarker.RotationAngle = RotationAngle;
                // The image is used as IRadiometric for the three temperature ranges that
                // MarkerPolygon needs.
                var radiometricImage = Image as IRadiometric;
                var markerPolygon = new MarkerPolygon(radiometricImage.AccurateRange, radiometricImage.ApproximateRange,
                    radiometricImage.CalculationsRange, TemperatureUnit.Celsius);
                foreach (PointF point in points)
                {
                    markerPolygon.Points.Add(point);
                }
                polygonMarker.Location = markerPolygon.Location;
                polygonMarker.MarkerLabelAlignment = ContentAlignment.MiddleCenter;
                using (var markerViewModel = new MarkerViewModel(polygonMarker, false))
                {
                    markerViewModel.Color = Colors.White;
                    Markers.Add(markerViewModel);
                }
                UnselectMarkers();
                // LoadMarkers rebuilds the view model collection from the model. The edit dialog
                // below then finds the polygon again by name.
                LoadMarkers();
                HasPendingChanges = true;
                EditNewlyDrawnMarker(polygonMarker);
            }
        }

        /// <summary>
        /// Opens the modal edit dialog for a marker just added, found by name in Markers. Unlike
        /// EditMarkerCommandMethod, it takes no snapshot and sets no owner window.
        /// </summary>
        private void EditNewlyDrawnMarker(MarkerModel newlyDrawnMarker)
        {
            // A newly drawn marker is not reverted on cancel. The edit path sets this to true so
            // cancel restores the copied values.
            _revertChangesOnClose = false;
            _markerInfoWindow = new EditMarker();
            var markerViewModel = Markers.FirstOrDefault(i => i.Marker != null && i.Marker.Name != null
                && i.Marker.Name.Equals(newlyDrawnMarker.Name));
            // The dialog edits a second MarkerViewModel that wraps the same Marker object, so
            // field edits apply to the marker directly.
            _markerInfoWindow.DataContext = new MarkerViewModel(markerViewModel.Marker, true) { TemperatureSymbol = TempSymbol };
            // Selecting the marker also records its file index for the later save.
            SelectedMarker = markerViewModel;
            if (ThermalAnnotationsTabVisible)
                _markerInfoWindow.MarkerAnnotationControl.DataContext = new AnnotationsViewModel(SelectedMarker.Marker);
            var editMarkerViewModel = (MarkerViewModel)_markerInfoWindow.DataContext;
            editMarkerViewModel.CancelCommand = new RelayCommand(p => CancelCommandMethod(_revertChangesOnClose));
            editMarkerViewModel.SaveCommand = new RelayCommand(p => SaveMarkerDetailsCommandMethod(), p => CanSaveMarkerDetailsCommandExecute());
            // SetMarkerLabelSelected turns the stored alignment into the dialog's option flag. The
            // placement event then moves the on-image label while the dialog is open.
            SetMarkerLabelSelected();
            SelectedMarker.Marker.MakerLabelPlacementChanged += Marker_MakerLabelPlacementChanged;
            _markerInfoWindow.Closed += OnEditMarkerWindowClosed;
            _markerInfoWindow.ShowDialog();
        }

        /// <summary>
        /// The sender carries the new background temperature. Only the fixed hot, cold, centre
        /// point and centre box markers follow it, and user-drawn markers keep their own value.
        /// Errors are logged and rethrown.
        /// </summary>
        private void ImageSource_RaiseBackgroundTempChangedEvent(object sender, EventArgs e)
        {
            try
            {
                if (Image.ImageType == ImageTypes.VISUAL)
                    return;

                var backgroundTemp = Convert.ToDouble(sender);
                if (Markers != null && Markers.Count > 0)
                {
                    foreach (var markerViewModel in Markers)
                    {
                        if (markerViewModel.Marker is HotPointMarker || markerViewModel.Marker is CenterPointMarker
                            || markerViewModel.Marker is ColdPointMarker || markerViewModel.Marker is CenterBoxMarker)
                        {
                            markerViewModel.Marker.BackgroundTemperature = backgroundTemp;
                            ImageSourceModel.GetDetailsOfUserDefinedMarker(markerViewModel.Marker.IrMarker,
                                markerViewModel.Marker, 0, markerViewModel.Marker.TempUnit);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Marker is not updated properly", ex);
                throw;
            }
        }

        /// <summary>
        /// Mirrors the background handler for emissivity: only the fixed markers take the
        /// image-wide value and have their readings recalculated.
        /// </summary>
        private void ImageSource_RaiseEmissivityChangedEvent(object sender, EventArgs e)
        {
            try
            {
                if (Image.ImageType == ImageTypes.VISUAL)
                    return;

                var emissivity = Convert.ToDouble(sender);
                if (Markers != null && Markers.Count > 0)
                {
                    foreach (var markerViewModel in Markers)
                    {
                        if (markerViewModel.Marker is HotPointMarker || markerViewModel.Marker is CenterPointMarker
                            || markerViewModel.Marker is ColdPointMarker || markerViewModel.Marker is CenterBoxMarker)
                        {
                            markerViewModel.Marker.Emissivity = emissivity;
                            ImageSourceModel.GetDetailsOfUserDefinedMarker(markerViewModel.Marker.IrMarker,
                                markerViewModel.Marker, 0, markerViewModel.Marker.TempUnit);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Marker is not updated properly", ex);
                throw;
            }
        }

        #endregion Markers

        #region Streaming image events

        /// <summary>
        /// Streaming model events during playback. Each one refreshes the bound range properties
        /// and Source, and the low and high range events also regenerate the histogram. None of
        /// them sets HasPendingChanges.
        /// </summary>
        private void StreamingImageSource_RaiseHighRangeChangedEvent(object sender, EventArgs e)
        {
            HistogarmGeneration();
            RaisePropertyChanged("HighRangeLowerLimit");
            RaisePropertyChanged("HighRange");
            RaisePropertyChanged("AlarmHighRange");
            RaisePropertyChanged("AlarmLowRange");
            RaisePropertyChanged("Source");
        }

        private void StreamingImageSource_RaiseAlarmHighRangeChangedEvent(object sender, EventArgs e)
        {
            RaisePropertyChanged("AlarmHighRange");
            RaisePropertyChanged("Source");
        }

        private void StreamingImageSource_RaiseAlarmLowRangeChangedEvent(object sender, EventArgs e)
        {
            RaisePropertyChanged("AlarmLowRange");
            RaisePropertyChanged("Source");
        }

        private void StreamingImageSource_RaiseLowRangeChangedEvent(object sender, EventArgs e)
        {
            HistogarmGeneration();
            RaisePropertyChanged("LowRangeHigherLimit");
            RaisePropertyChanged("LowRange");
            RaisePropertyChanged("AlarmLowRange");
            RaisePropertyChanged("AlarmHighRange");
            RaisePropertyChanged("Source");
        }

        private void StreamingImageSource_RaiseMovieChangedEvent(object sender, EventArgs e)
        {
            // Movie changes become a MovieDetailsChanged toggle that the view observes.
            ChangeMovieDetailsToInvokeEvent();
        }

        #endregion Streaming image events

        public void SetZoomScaleValue(bool zoomIn)
        {
            // IndexOf compares doubles exactly, so ZoomScale must equal a listed value to be
            // found.
            var index = lstScaleValues.IndexOf(ZoomScale);
            // A scale that is not one of the preset steps is treated as index 6, the 1.0 step. For
            // example, a ZoomScale of 1.2 then zooms in to 1.1 or out to 0.9. The combo values 2.0
            // and 3.0 are in the list, so from 2.0 zooming in goes to 3.0.
            index = index < 0 ? 6 : index;
            // At either end of the list the scale stays put: 3.0 never grows and 0.25 never
            // shrinks.
            if (zoomIn && index != lstScaleValues.Count - 1)
                ZoomScale = lstScaleValues[index + 1];
            else if (!zoomIn && index != 0)
                ZoomScale = lstScaleValues[index - 1];
        }

        /// <summary>
        /// Detaches every handler the constructor attached, disposes the model and the note view
        /// models, cleans each marker view model, and then closes the view model.
        /// NoteViewModelInstance is expected to exist here.
        /// </summary>
        public void Dispose()
        {
            MarkerControl.RaiseMarkerSelectedEvent -= MarkerControl_RaiseMarkerSelectedEvent;
            PointMarkerControl.MarkerAdded -= PointMarkerControl_MarkerAdded;
            LineMarkerControl.MarkerAdded -= LineMarkerControl_MarkerAdded;
            LineMarkerControl.MarkerMoved -= LineMarkerControl_MarkerMovedOrDeleted;
            RectangleMarkerControl.MarkerAdded -= RectangleMarkerControl_MarkerAdded;
            EllipseMarkerControl.MarkerAdded -= EllipseMarkerControl_MarkerAdded;
            PolygonMarkerControl.MarkerAdded -= PolygonMarkerControl_MarkerAdded;
            MarqueeMarkerControl.MarkerAdded -= MarqueeMarkerControl_MarkerAdded;

            if (IsIs3Image)
            {
                ImageSourceModel.RaiseHighRangeChangedEvent -= StreamingImageSource_RaiseHighRangeChangedEvent;
                ImageSourceModel.RaiseLowRangeChangedEvent -= StreamingImageSource_RaiseLowRangeChangedEvent;
                // The cast is done again and checked, so the streaming-only events are removed
                // only when the model really is a streaming one.
                _imageSourceModel = ImageSourceModel as StreamingImageSourceModel;
                if (_imageSourceModel != null)
                {
                    _imageSourceModel.RaiseMovieChangedEvent -= StreamingImageSource_RaiseMovieChangedEvent;
                    _imageSourceModel.RaiseAlarmHighRangeChangedEvent -= StreamingImageSource_RaiseAlarmHighRangeChangedEvent;
                    _imageSourceModel.RaiseAlarmLowRangeChangedEvent -= StreamingImageSource_RaiseAlarmLowRangeChangedEvent;
                }
            }
            ImageSourceModel.RaiseBackgroundTempChangedEvent -= ImageSource_RaiseBackgroundTempChangedEvent;
            ImageSourceModel.RaiseEmissivityChangedEvent -= ImageSource_RaiseEmissivityChangedEvent;
            ImageSourceModel.Dispose();
            NoteViewModelInstance.Dispose();
            PhotoNoteViewModelInstance?.Dispose();

            if (Markers != null)
            {
                foreach (var markerViewModel in Markers)
                {
                    markerViewModel.Clean();
                }
            }

            if (AudioNoteViewModelInstance != null)
            {
                AudioNoteViewModelInstance.Dispose();
                AudioNoteViewModelInstance = null;
            }

            // The view model is closed last, after all handlers and child view models are
            // released.
            CloseViewModel(true);
            OnClosed(false);
        }

        /// <summary>
        /// Unknown or null labels reset the scale to 1.0.
        /// </summary>
        public void SetZoomLeval()
        {
            switch (SelectedZoomLevel)
            {
                case ZOOM1X:
                    ZoomScale = ZOOM1XVALUE;
                    break;
                case ZOOM2X:
                    ZoomScale = ZOOM2XVALUE;
                    break;
                case ZOOM3X:
                    ZoomScale = ZOOM3XVALUE;
                    break;
                default:
                    ZoomScale = ZOOM1XVALUE;
                    break;
            }
        }

        /// <summary>
        /// param must be the analysis window, which becomes the dialog's owner. Anything else
        /// returns without opening the dialog. Cancelling this dialog reverts the marker from the
        /// snapshot.
        /// </summary>
        public void EditMarkerCommandMethod(object param)
        {
            _revertChangesOnClose = true;
            var analysisWindow = param as IrAnalysisWindow;
            if (analysisWindow == null)
                return;

            _markerInfoWindow = new EditMarker();
            // The marker's values are copied before the dialog opens because the dialog edits the
            // live marker. RevertChangesMadeToMarker restores from this copy.
            CopySelectedMarkerDetails();
            _markerInfoWindow.DataContext = new MarkerViewModel(SelectedMarker.Marker, true) { TemperatureSymbol = TempSymbol };
            _markerInfoWindow.Owner = analysisWindow;
            AnnotationsViewModel annotationsViewModel = null;
            if (ThermalAnnotationsTabVisible)
                _markerInfoWindow.MarkerAnnotationControl.DataContext = annotationsViewModel = new AnnotationsViewModel(SelectedMarker.Marker);
            var editMarkerViewModel = (MarkerViewModel)_markerInfoWindow.DataContext;
            editMarkerViewModel.CancelCommand = new RelayCommand(p => CancelCommandMethod(_revertChangesOnClose));
            editMarkerViewModel.SaveCommand = new RelayCommand(p => SaveMarkerDetailsCommandMethod(), p => CanSaveMarkerDetailsCommandExecute());
            SetMarkerLabelSelected();
            SelectedMarker.Marker.MakerLabelPlacementChanged += Marker_MakerLabelPlacementChanged;
            _markerInfoWindow.Closed += OnEditMarkerWindowClosed;
            // ShowDialog is modal, so the code below runs only after the dialog has closed.
            _markerInfoWindow.ShowDialog();

            // The annotation view model made for the dialog is disposed once the dialog has
            // closed.
            if (ThermalAnnotationsTabVisible)
                annotationsViewModel?.Dispose();

            // The pending flag is raised only if the dialog reports that the marker changed.
            if (((MarkerViewModel)_markerInfoWindow.DataContext).Marker.IsMarkerChanged)
                HasPendingChanges = true;
        }

        public void ChangeMovieDetailsToInvokeEvent()
        {
            if (IsFullScreenVideoOpen)
                return;

            // The flag is toggled rather than set so every change raises a notification. Nothing
            // is raised while the full-screen player is open.
            MovieDetailsChanged = !MovieDetailsChanged;
        }

        /// <summary>
        /// Rebuilds the marker view models from the image. For IS3 videos whose markers are already
        /// on screen, it only moves the hot and cold point controls. The control size must be set
        /// first, because it becomes the model size that markers are placed against.
        /// </summary>
        public void LoadMarkers()
        {
            ImageSourceModel.Width = ImageCtrlActualWidth;
            ImageSourceModel.Height = ImageCtrlActualHeight;
            RaisePropertyChanged("Width");
            RaisePropertyChanged("Height");

            // A missing or empty model list is replaced by a new collection before
            // GetMarkersFromIsi fills it.
            if (ImageSourceModel.Markers == null || ImageSourceModel.Markers.Count == 0)
            {
                ImageSourceModel.Markers = new ObservableCollection<MarkerModel>();
            }

            // The first load uses the angle saved with the image, because RotationAngle is not
            // applied until the markers exist. Later loads use the current angle.
            ImageSourceModel.GetMarkersFromIsi(_isLoadingFirstTime
                ? Convert.ToInt32(_existingRotationAngle)
                : Convert.ToInt32(RotationAngle));

            // For IS3 videos whose markers are already built, each frame only moves the hot and
            // cold point controls instead of rebuilding every marker.
            var updateExistingMarkers = IsIs3Image && Markers != null && Markers.Count > 0
                && MarkerControls != null && MarkerControls.Count > 0;

            if (updateExistingMarkers)
            {
                foreach (var marker in Markers)
                {
                    if (marker.Marker is HotPointMarker || marker.Marker is ColdPointMarker)
                    {
                        var markerControl = MarkerControls
                            .Where(x => ((MarkerViewModel)x.DataContext).Marker.Name == marker.Marker.Name)
                            .FirstOrDefault();
                        markerControl?.ModifyExistingMarkerLocation();
                    }
                }
            }
            else
            {
                if (Markers != null)
                {
                    // When the handler is attached, clearing raises a Reset that empties the
                    // controls and series. IS3 images clear them directly as well.
                    Markers.Clear();
                    if (IsIs3Image)
                    {
                        MarkerControls.Clear();
                        MarkerRenderableSeries.Clear();
                    }
                }

                // The handler is detached from the old collection before it is replaced, so later
                // changes to the old one cannot touch the controls or the image model.
                if (Markers != null)
                    Markers.CollectionChanged -= MarkersVm_CollectionChanged;
                Markers = new ObservableCollection<MarkerViewModel>();
                Markers.CollectionChanged += MarkersVm_CollectionChanged;

                // Each model marker gets a new view model. Adding it fires the handler, which
                // creates its control and series.
                var markerViewModels = ImageSourceModel.Markers.Select(x => new MarkerViewModel(x, false));
                foreach (var markerViewModel in markerViewModels)
                {
                    // Markers whose names start with "BATCH" are loaded with average, max and min
                    // labels turned off.
                    if (markerViewModel.Marker.Name.StartsWith("BATCH"))
                    {
                        markerViewModel.Marker.IsDisplayAvg = markerViewModel.Marker.IsDisplayMax = markerViewModel.Marker.IsDisplayMin = false;
                    }
                    Markers.Add(markerViewModel);
                }
            }

            // The saved angle is applied only once. After that, RotationAngle is driven by the
            // rotate commands.
            if (_isLoadingFirstTime)
            {
                RotationAngle = _existingRotationAngle;
                _isLoadingFirstTime = false;
            }

            // After loading, the show-all flag is recomputed and every marker label is refreshed
            // with the current reference marker.
            UpdateShowAllMarkers();
            var notificationArgs = new MarkerNotificationHelperEventArgs
            {
                RefernceMarkerAvgTemp = MarkerNotificationHelper.CurrentRefernceMarkerAvgTemp,
                RefernceMarkerName = MarkerNotificationHelper.CurrentRefernceMarkerName,
                ShouldNotifyAllMarkers = true
            };
            ImageSourceModel.UpdateAllMarkerLabel(notificationArgs);
        }

        /// <summary>
        /// Only the histogram graph type is regenerated here. Other graph types are left as they
        /// are.
        /// </summary>
        private void HistogarmGeneration()
        {
            if (HistogramViewModelInstance != null && HistogramViewModelInstance.SelectedGraphType == GraphType.Histogram)
                HistogramViewModelInstance.GenerateHistogram();
        }

        /// <summary>
        /// Renotifies all range, limit and alarm range values without touching Source.
        /// </summary>
        private void RaisePropertyChangedForRangeValues()
        {
            RaisePropertyChanged("LowRangeHigherLimit");
            RaisePropertyChanged("HighRangeLowerLimit");
            RaisePropertyChanged("LowRange");
            RaisePropertyChanged("HighRange");
            RaisePropertyChanged("AlarmLowRange");
            RaisePropertyChanged("AlarmHighRange");
        }

        #region Save

        private void SaveCommandMethod(object param)
        {
            try
            {
                // The parameter is the closing window's CancelEventArgs. Only the dismissed-dialog
                // path uses it. The dialog task is read through Result, which blocks until the
                // user answers.
                var cancelEventArgs = param as CancelEventArgs;
                SetPendingChangesFlag();
                // A save is offered if this view model, any of its notes or annotations, or the
                // image itself has changes.
                if (IsDirtyForTestPurpose || HasPendingChanges || Image.Dirty)
                {
                    var result = _messageService.ShowCloseDialog(
                        LanguageLookup.GetString("DO_YOU_WANT_TO_SAVE_CHANGES"),
                        LanguageLookup.GetString("SAVE_CHANGES"),
                        MessageButton.YesNo, MessageImage.Question).Result;
                    // Answering Yes saves notes first, then the image, then clears the flags.
                    // Answering No closes without saving and leaves the flags as they are.
                    if (result == MessageResult.Yes)
                    {
                        SavePendingNotesChanges();
                        SaveChanges();
                        ResetPendingChangesFlag();
                    }
                    else if (result == MessageResult.None)
                    {
                        // Dismissing the dialog without answering cancels the window close and
                        // clears the save request.
                        _isImageSaveRequested = false;
                        cancelEventArgs.Cancel = true;
                    }
                }
            }
            catch (IOException)
            {
                // I/O failures show a retry warning and are not rethrown, so the window stays
                // usable. Other errors are logged and rethrown.
                _messageService.ShowWarning("There was an error while saving. Please retry...",
                    LanguageLookup.GetString("SAVE_CHANGES"));
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("SaveCommandMethod", ex);
                throw;
            }
        }

        /// <summary>
        /// Raises the window flag when any child view model reports changes. It never clears the
        /// flag.
        /// </summary>
        private void SetPendingChangesFlag()
        {
            if ((AnnotationsViewModelInstance != null && AnnotationsViewModelInstance.HasPendingChanges)
                || (NoteViewModelInstance != null && NoteViewModelInstance.HasPendingChanges)
                || (AudioNoteViewModelInstance != null && AudioNoteViewModelInstance.HasPendingChanges)
                || (PhotoNoteViewModelInstance != null && PhotoNoteViewModelInstance.HasPendingChanges))
            {
                HasPendingChanges = true;
            }
        }

        /// <summary>
        /// Saves text notes and annotations, then marks the modified text notes clean. Both the
        /// note and annotation view models are expected to exist.
        /// </summary>
        private void SavePendingNotesChanges()
        {
            if (NoteViewModelInstance.HasPendingChanges)
                NoteViewModelInstance.SavePendingChangesForTextNotes();

            if (AnnotationsViewModelInstance.HasPendingChanges)
            {
                AnnotationsViewModelInstance.UndoPendingChangesIfAny();
                AnnotationsViewModelInstance.SaveMethod();
            }

            foreach (ITextNote textNote in NoteViewModelInstance.NotesListToSave)
            {
                if (textNote.DataStatus == LocalDataStatus.Modified)
                {
                    textNote.DataStatus = LocalDataStatus.Clean;
                }
            }
        }

        /// <summary>
        /// Clears the window flag and every child flag after a successful save, so the next close
        /// does not prompt again.
        /// </summary>
        private void ResetPendingChangesFlag()
        {
            if (NoteViewModelInstance != null && NoteViewModelInstance.HasPendingChanges)
                NoteViewModelInstance.HasPendingChanges = false;
            if (PhotoNoteViewModelInstance != null && PhotoNoteViewModelInstance.HasPendingChanges)
                PhotoNoteViewModelInstance.HasPendingChanges = false;
            if (AudioNoteViewModelInstance != null && AudioNoteViewModelInstance.HasPendingChanges)
                AudioNoteViewModelInstance.HasPendingChanges = false;
            if (AnnotationsViewModelInstance != null && AnnotationsViewModelInstance.HasPendingChanges)
                AnnotationsViewModelInstance.HasPendingChanges = false;
            HasPendingChanges = false;
        }

        /// <summary>
        /// Saves without asking and without closing the window. Errors are handled as in
        /// SaveCommandMethod.
        /// </summary>
        private void IntermediateSaveCommandMethod(object param)
        {
            try
            {
                SetPendingChangesFlag();
                SavePendingNotesChanges();
                SaveChanges();
                ResetPendingChangesFlag();
            }
            catch (IOException)
            {
                _messageService.ShowWarning("There was an error while saving. Please retry...",
                    LanguageLookup.GetString("SAVE_CHANGES"));
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IntermediateSaveCommandMethod", ex);
                throw;
            }
        }

        /// <summary>
        /// Model deltas are written into the image, then severity and angle are stored, the skip
        /// table is filled and the file is saved. Afterwards the in-memory image attributes are
        /// synced and the image's dirty flag is cleared.
        /// </summary>
        private void SaveChanges()
        {
            // The timestamp is set before the image is written, so the file, the measurement and
            // LastSaved share one UTC time.
            MeasurementDetail.ModifiedDate = LastSaved = DateTime.UtcNow;
            ImageSourceModel.SaveDeltaChangesToImage();
            // Severity is stored on the measurement detail as the enum value's name.
            _measurementDetail.Severity = ImageSourceModel.SelectedSeverity.ToString();
            ImageSourceModel.SetImageAngle(RotationAngle);
            // The skip table must be filled before SaveImage so the file watcher ignores the
            // writes this save makes.
            FillSkipTableForIS3(MeasurementDetail.MeasFilePath);
            ImageSourceModel.SaveImage();
            // Records that a save happened, so OnCloseCommandMethod later rebuilds the stored
            // previews.
            _isImageSaveRequested = true;
            // Analytics are logged only when this view model itself has pending changes.
            if (HasPendingChanges)
                LogEditMeasurements();
            // UltraContrast is read back from the saved rendering settings so the model matches
            // the file.
            ImageSourceModel.UltraContrastEnabled = ((IRImageRenderingInfo)(Image.LoadableObject as IRImageCommonAttributes))
                .Palette.Settings.UltraContrastMode;
            UpdatePreviewImage();

            // For IS3 images, the modified date is also written directly through the data access
            // layer.
            if (IsIs3Image)
            {
                try
                {
                    // A failed date update is logged and does not stop the save.
                    _dataAccessLayer.UpdateMeasurementModifiedDateByDetailId(MeasurementDetail.MeasDetailId, LastSaved);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("Failed to update modified date for the measurement", ex);
                }
            }
        }

        /// <summary>
        /// Writes the palette, emissivity and fusion settings into the image object and then clears
        /// its Dirty flag. A later close therefore does not prompt because of these writes.
        /// </summary>
        private void UpdatePreviewImage()
        {
            PaletteUpdates();
            EBTImageUpdates();
            FusionImageUpdates();
            Image.Dirty = false;
        }

        /// <summary>
        /// Each attribute is compared with the view value and written only when it differs. The
        /// image is expected to be an OANemesisImage.
        /// </summary>
        private void PaletteUpdates()
        {
            var nemesisImage = Image as OANemesisImage;
            var imageAttributes = Image.LoadableObject as IRImageCommonAttributes;

            if (Palette != null)
            {
                // The colour scheme is compared by key and replaced only when it differs.
                if (nemesisImage.ColorScheme.key != nemesisImage.AllowedColorSchemes[(int)Palette.PaletteScheme].key)
                {
                    nemesisImage.ColorScheme = nemesisImage.AllowedColorSchemes[(int)Palette.PaletteScheme];
                }
            }

            if (nemesisImage.Palette.SaturationColorType != Saturation.Type)
            {
                nemesisImage.Palette.SaturationColorType = Saturation.Type;
            }

            // The WPF alarm colour is converted to a System.Drawing colour for the comparison and
            // the write.
            var alarmColor = System.Drawing.Color.FromArgb(AlarmColor.A, AlarmColor.R, AlarmColor.G, AlarmColor.B);
            if (nemesisImage.ColorAlarm.AlarmMode != TemperatureAlarm.Mode)
            {
                nemesisImage.ColorAlarm.AlarmMode = TemperatureAlarm.Mode;
            }
            if (nemesisImage.ColorAlarm.AlarmRange != TemperatureAlarmRange.Range)
            {
                nemesisImage.ColorAlarm.AlarmRange = TemperatureAlarmRange.Range;
            }
            if (nemesisImage.ColorAlarm.IsothermColor != alarmColor)
            {
                nemesisImage.ColorAlarm.IsothermColor = alarmColor;
            }

            // Thresholds are written in the image's own unit and followed by the alarm mode
            // switch.
            if (nemesisImage.ColorAlarm.ThresholdValues != new TemperatureRange(_tempImageUnit, AlarmLowRange, AlarmHighRange))
            {
                if (_tempImageUnit == TemperatureUnit.Celsius)
                {
                    nemesisImage.ColorAlarm.MinThreshold.Celsius = AlarmLowRange;
                    nemesisImage.ColorAlarm.MaxThreshold.Celsius = AlarmHighRange;
                }
                else if (_tempImageUnit == TemperatureUnit.Kelvin)
                {
                    nemesisImage.ColorAlarm.MinThreshold.Kelvin = AlarmLowRange;
                    nemesisImage.ColorAlarm.MaxThreshold.Kelvin = AlarmHighRange;
                }
                else if (_tempImageUnit == TemperatureUnit.Fahrenheit)
                {
                    nemesisImage.ColorAlarm.MinThreshold.Fahrenheit = AlarmLowRange;
                    nemesisImage.ColorAlarm.MaxThreshold.Fahrenheit = AlarmHighRange;
                }
                ColorAlarmUpdateAfterAlarmRangeChange();
            }

            ((IRImageRenderingInfo)imageAttributes).Palette.Settings.AutoscaleMode = IsAutoScale;
            // The palette range is also written in the image unit. For example, on a Fahrenheit
            // image, LowRange 68 and HighRange 95 are set as 68..95 in Fahrenheit.
            if (nemesisImage.Palette.Range != new TemperatureRange(_tempImageUnit, LowRange, HighRange))
            {
                nemesisImage.Palette.Range.SetMinMaxValues(_tempImageUnit, LowRange, HighRange);
            }

            // Saturation colours are copied from the model's palette only when a palette is
            // selected.
            if (Palette != null)
            {
                var lowColor = ImageSourceModel.Palette.StandardSaturationLowColor;
                var highColor = ImageSourceModel.Palette.StandardSaturationHighColor;
                var saturationColorLow = System.Drawing.Color.FromArgb(lowColor.A, lowColor.R, lowColor.G, lowColor.B);
                var saturationColorHigh = System.Drawing.Color.FromArgb(highColor.A, highColor.R, highColor.G, highColor.B);
                if (!nemesisImage.Palette.SaturationColorLow.Equals(saturationColorLow))
                {
                    nemesisImage.Palette.SaturationColorLow = saturationColorLow;
                }
                if (!nemesisImage.Palette.SaturationColorHigh.Equals(saturationColorHigh))
                {
                    nemesisImage.Palette.SaturationColorHigh = saturationColorHigh;
                }
            }

            foreach (var marker in nemesisImage.Markers)
            {
                // A file marker is visible only if a view model with the same name is visible.
                // Unmatched markers are hidden.
                marker.Visible = Markers.Any(x => x.Marker.Name == marker.Name && x.IsVisible);
            }
        }

        /// <summary>
        /// Writes emissivity, background temperature and transmission into the image. Each is
        /// compared first, except the background temperature, which is always written.
        /// </summary>
        private void EBTImageUpdates()
        {
            var emissivityImage = Image as IEmissivity;
            if (emissivityImage.Emissivity != Emissivity)
            {
                emissivityImage.Emissivity = Emissivity;
            }

            // The background value goes through the property for the image unit, without
            // conversion. For example, 25 on a Celsius image sets Celsius to 25.
            if (_tempImageUnit == TemperatureUnit.Celsius)
            {
                emissivityImage.BackgroundTemp.Celsius = BackgroundTemp;
            }
            else if (_tempImageUnit == TemperatureUnit.Fahrenheit)
            {
                emissivityImage.BackgroundTemp.Fahrenheit = BackgroundTemp;
            }
            else if (_tempImageUnit == TemperatureUnit.Kelvin)
            {
                emissivityImage.BackgroundTemp.Kelvin = BackgroundTemp;
            }

            // Transmission is edited as a percentage and stored as a fraction. For example, 85
            // becomes 0.85.
            if (emissivityImage.Transmission != Transmission / 100)
            {
                emissivityImage.Transmission = Transmission / 100;
            }
        }

        private void FusionImageUpdates()
        {
            // Alpha is compared after the same truncation, so a level of 62.2 against a stored 62
            // writes nothing.
            var fusionImage = Image as IFusion;
            // The blending level is truncated to an int. For example, 62.7 becomes 62.
            if (fusionImage.Alpha != (int)BlendingLevel)
            {
                fusionImage.Alpha = (int)BlendingLevel;
            }
        }

        private void FillSkipTableForIS3(string localPath)
        {
            // The skip table applies only to infrared video files.
            if (_measurementService.GetMeasurementCategory(localPath) != MeasurementCategory.Video)
                return;

            var fileName = System.IO.Path.GetFileNameWithoutExtension(localPath);
            var directory = System.IO.Path.GetDirectoryName(localPath);
            // For example, "dir\a.IS3" adds "dir\a_save.IS3" and "dir\a_new.IS3-tmp" as well as
            // the file itself.
            var savePath = System.IO.Path.Combine(directory, fileName + SAVE_EXT);
            var tempPath = System.IO.Path.Combine(directory, fileName + TEMP_EXT);
            // The source file is skipped for both creation and change, the save copy likewise, and
            // the temp file only for change.
            var skipTable = new List<IFswSkipTable>
            {
                new FswSkipTable { FilePath = localPath, SyncFilesListType = SyncFilesListType.Created },
                new FswSkipTable { FilePath = localPath, SyncFilesListType = SyncFilesListType.Changed },
                new FswSkipTable { FilePath = savePath, SyncFilesListType = SyncFilesListType.Created },
                new FswSkipTable { FilePath = savePath, SyncFilesListType = SyncFilesListType.Changed },
                new FswSkipTable { FilePath = tempPath, SyncFilesListType = SyncFilesListType.Changed }
            };
            _measurementService.InsertIntoFswSkipTable(skipTable);
        }

        #endregion Save

        /// <summary>
        /// Delegates to the callback given in the constructor.
        /// </summary>
        private void EmailCommandMethod(object param)
        {
            _onEmailMeasurementExecute();
        }

        private bool CanEditMarker()
        {
            return SelectedMarker != null;
        }

        /// <summary>
        /// Sets the one flag that matches the current alignment. Flags for other alignments are not
        /// cleared here, and an alignment outside the nine listed sets nothing.
        /// </summary>
        private void SetMarkerLabelSelected()
        {
            switch (SelectedMarker.Marker.MarkerLabelAlignment)
            {
                case ContentAlignment.BottomCenter:
                    SelectedMarker.Marker.IsBottomCenterAlign = true;
                    break;
                case ContentAlignment.BottomLeft:
                    SelectedMarker.Marker.IsBottomLeftAlign = true;
                    break;
                case ContentAlignment.BottomRight:
                    SelectedMarker.Marker.IsBottomRightAlign = true;
                    break;
                case ContentAlignment.MiddleLeft:
                    SelectedMarker.Marker.IsCenterLeftAlign = true;
                    break;
                case ContentAlignment.MiddleCenter:
                    SelectedMarker.Marker.IsCenterMiddleAlign = true;
                    break;
                case ContentAlignment.MiddleRight:
                    SelectedMarker.Marker.IsCenterRightAlign = true;
                    break;
                case ContentAlignment.TopCenter:
                    SelectedMarker.Marker.IsTopCenterAlign = true;
                    break;
                case ContentAlignment.TopLeft:
                    SelectedMarker.Marker.IsTopLeftAlign = true;
                    break;
                case ContentAlignment.TopRight:
                    SelectedMarker.Marker.IsTopRightAlign = true;
                    break;
            }
        }

        private void Marker_MakerLabelPlacementChanged(object sender, EventArgs e)
        {
            // The event sender carries the new label alignment.
            var labelPlacement = (ContentAlignment)sender;
            // The control is found by the selected marker's name, and its label is repositioned
            // using the current rotation angle.
            var markerControl = MarkerControls
                .Where(x => ((MarkerViewModel)x.DataContext).Marker.Name == SelectedMarker.Marker.Name)
                .FirstOrDefault();
            markerControl?.ModifyMarkerLabelPlacement(labelPlacement, RotationAngle);
        }

        /// <summary>
        /// param is the revert choice as a boxed bool. The dialog is closed with
        /// _closeEditMarkerOnSave set, so OnEditMarkerWindowClosed does not call cancel a second
        /// time.
        /// </summary>
        private void CancelCommandMethod(object param)
        {
            var revertChanges = (bool)param;
            if (revertChanges)
                RevertChangesMadeToMarker();

            if (SelectedMarker != null)
            {
                SelectedMarker.Marker.MakerLabelPlacementChanged -= Marker_MakerLabelPlacementChanged;
                _closeEditMarkerOnSave = true;
                _markerInfoWindow.Close();
                _closeEditMarkerOnSave = false;
            }
        }

        /// <summary>
        /// Copies the edited marker into the matching file marker: name, colour, label flags,
        /// annotations, emissivity and background temperature. Any exception is logged and
        /// swallowed, leaving the dialog open.
        /// </summary>
        private void SaveMarkerDetailsCommandMethod()
        {
            try
            {
                SelectedMarker.Marker.MakerLabelPlacementChanged -= Marker_MakerLabelPlacementChanged;
                var imageMarkers = ImageSourceModel.Image as IMarkers;
                var annotationsViewModel = (AnnotationsViewModel)_markerInfoWindow.MarkerAnnotationControl.DataContext;
                annotationsViewModel.UndoPendingChangesIfAny();
                SelectedMarker.Marker.MarkerAnnotations = annotationsViewModel?.XmlAnnotationData;

                var markers = imageMarkers.Markers;
                Marker currentMarker;
                // An index from selection is preferred over the name, because the name may have
                // just been changed in the edit dialog.
                if (_markerIndex > -1)
                {
                    currentMarker = markers.FirstOrDefault(x => x.IndexInFile == _markerIndex);
                }
                else
                {
                    currentMarker = markers.FirstOrDefault(x => x.Name == SelectedMarker.Marker.Name);
                }

                if (currentMarker != null)
                {
                    currentMarker.Name = SelectedMarker.Marker.Name;
                    // The WPF colour is converted to System.Drawing for the file marker.
                    currentMarker.Color = System.Drawing.Color.FromArgb(SelectedMarker.Color.A, SelectedMarker.Color.R,
                        SelectedMarker.Color.G, SelectedMarker.Color.B);
                    currentMarker.DisplayNameOnLabel = SelectedMarker.Marker.IsDisplayName;
                    currentMarker.AnnotationText = SelectedMarker.Marker.MarkerAnnotations;
                    UpdateEmissivityAndBackgroundTempForUserDefinedMarkers(currentMarker);
                    HistogramViewModelInstance?.GenerateGraphAndData();
                }

                if (currentMarker is MarkerPoint)
                {
                    ((MarkerPoint)currentMarker).DisplayTemperatureOnLabel = ((PointMarker)SelectedMarker.Marker).IsDisplayTemperature;
                    foreach (var markerViewModel in Markers)
                    {
                        var pointMarker = markerViewModel.Marker as PointMarker;
                        // Only the marker just saved may stay the reference marker. The others are
                        // cleared with notifications suppressed.
                        if (pointMarker != null && pointMarker.IsReferenceMarker
                            && pointMarker.Name != SelectedMarker.Marker.Name)
                        {
                            pointMarker.SkipNotifyClient = true;
                            pointMarker.IsReferenceMarker = false;
                        }
                    }
                }
                else
                {
                    // Any marker that is not a point is treated as a MarkerShape for its label
                    // statistics.
                    var markerShape = (MarkerShape)currentMarker;
                    markerShape.DisplayAverageOnLabel = SelectedMarker.Marker.IsDisplayAvg;
                    markerShape.DisplayMaxOnLabel = SelectedMarker.Marker.IsDisplayMax;
                    markerShape.DisplayMinOnLabel = SelectedMarker.Marker.IsDisplayMin;
                }

                // The first alignment flag found set wins, in the order listed.
                if (SelectedMarker.Marker.IsBottomCenterAlign)
                    currentMarker.LabelAlignment = ContentAlignment.BottomCenter;
                else if (SelectedMarker.Marker.IsBottomLeftAlign)
                    currentMarker.LabelAlignment = ContentAlignment.BottomLeft;
                else if (SelectedMarker.Marker.IsBottomRightAlign)
                    currentMarker.LabelAlignment = ContentAlignment.BottomRight;
                else if (SelectedMarker.Marker.IsCenterLeftAlign)
                    currentMarker.LabelAlignment = ContentAlignment.MiddleLeft;
                else if (SelectedMarker.Marker.IsCenterMiddleAlign)
                    currentMarker.LabelAlignment = ContentAlignment.MiddleCenter;
                else if (SelectedMarker.Marker.IsCenterRightAlign)
                    currentMarker.LabelAlignment = ContentAlignment.MiddleRight;
                else if (SelectedMarker.Marker.IsTopCenterAlign)
                    currentMarker.LabelAlignment = ContentAlignment.TopCenter;
                else if (SelectedMarker.Marker.IsTopLeftAlign)
                    currentMarker.LabelAlignment = ContentAlignment.TopLeft;
                else if (SelectedMarker.Marker.IsTopRightAlign)
                    currentMarker.LabelAlignment = ContentAlignment.TopRight;

                RaisePropertyChanged("SelectedMarker");
                RaisePropertyChanged("Markers");
                // This flag tells OnEditMarkerWindowClosed that the close is deliberate, so it
                // does not run cancel and revert a saved edit.
                _closeEditMarkerOnSave = true;
                _markerInfoWindow.Close();
                _closeEditMarkerOnSave = false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("SaveMarkerDetailsCommandMethod", ex);
            }
        }

        /// <summary>
        /// Only user-drawn marker kinds take the edited values, and the background temperature is
        /// set in the image unit. Other file marker types are left unchanged.
        /// </summary>
        private void UpdateEmissivityAndBackgroundTempForUserDefinedMarkers(Marker currentMarker)
        {
            if (currentMarker is MarkerPoint || currentMarker is MarkerLine || currentMarker is MarkerRectangle
                || currentMarker is MarkerEllipse || currentMarker is MarkerPolygon)
            {
                var radiometricMarker = (MarkerRadiometric)currentMarker;
                radiometricMarker.BackgroundTemp.SetAs(_tempImageUnit, SelectedMarker.Marker.BackgroundTemperature);
                radiometricMarker.Emissivity = SelectedMarker.Marker.Emissivity;
            }
        }

        /// <summary>
        /// Save is enabled only when the dialog's name passes HasValidName against the current
        /// markers.
        /// </summary>
        private bool CanSaveMarkerDetailsCommandExecute()
        {
            if (Markers == null)
                return false;

            return ((MarkerViewModel)_markerInfoWindow.DataContext).HasValidName(Markers);
        }

        private bool CanDeleteMarker()
        {
            return SelectedMarker != null
                && !(SelectedMarker.Marker is HotPointMarker)
                && !(SelectedMarker.Marker is CenterPointMarker)
                && !(SelectedMarker.Marker is ColdPointMarker)
                && !(SelectedMarker.Marker is CenterBoxMarker);
        }

        /// <summary>
        /// Asks for confirmation in a fixed-size modal box owned by the window. Any answer other
        /// than Yes leaves everything unchanged.
        /// </summary>
        private void DeleteMarkerCommandMethod(object param)
        {
            var analysisWindow = param as IrAnalysisWindow;
            var messageBox = new ZenmeRex.UserControls.MessageBox();
            messageBox.Title = LanguageLookup.GetString("DELETE_MARKER");
            messageBox.Message = LanguageLookup.GetString("DELETE_CONFIRMATION");
            messageBox.MessageButton = MessageButton.YesNo;
            messageBox.Owner = analysisWindow;
            messageBox.MessageIcon = MessageImage.Warning;
            messageBox.Height = 200;
            messageBox.Width = 350;
            messageBox.ShowDialog();

            if (messageBox.MessageResult != MessageResult.Yes)
                return;

            var markerToDelete = SelectedMarker;
            // Deleting a marquee also acts on the markers it encloses. Fixed markers (hot, cold,
            // centre point and centre box) are only hidden, while user-drawn ones are removed.
            if (SelectedMarker.Marker is MarqueeMarker)
            {
                // The loop iterates over a copy because Markers is modified inside it.
                var markersCopy = Markers.ToList().ConvertAll(x => new MarkerViewModel(x.Marker, false));
                var marqueeLocation = SelectedMarker.Marker.Location;
                foreach (var item in markersCopy)
                {
                    if (item.Marker is HotPointMarker || item.Marker is CenterPointMarker || item.Marker is ColdPointMarker)
                    {
                        if (CheckIsMarkerInsideMarquee(marqueeLocation, item.Marker.Location))
                        {
                            var markerViewModel = Markers.Where(x => x.Marker.Name == item.Marker.Name).FirstOrDefault();
                            if (markerViewModel != null)
                                markerViewModel.IsVisible = false;
                        }
                    }
                    else if (item.Marker is CenterBoxMarker)
                    {
                        if (CheckIsMarkerInsideMarquee(marqueeLocation, item.Marker.Location))
                        {
                            var markerViewModel = Markers.Where(x => x.Marker.Name == item.Marker.Name).FirstOrDefault();
                            if (markerViewModel != null)
                                markerViewModel.IsVisible = false;
                        }
                    }
                    else if (item.Marker is PointMarker)
                    {
                        if (CheckIsMarkerInsideMarquee(marqueeLocation, item.Marker.Location))
                        {
                            var markerViewModel = Markers.Where(x => x.Marker.Name == item.Marker.Name).FirstOrDefault();
                            Markers.Remove(markerViewModel);
                        }
                    }
                    else if (item.Marker is LineMarker || item.Marker is RectangleMarker || item.Marker is EllipseMarker)
                    {
                        if (CheckIsMarkerInsideMarquee(marqueeLocation, item.Marker.Location))
                        {
                            var markerViewModel = Markers.Where(x => x.Marker.Name == item.Marker.Name).FirstOrDefault();
                            Markers.Remove(markerViewModel);
                            // Removing a line also refreshes the line profile graph.
                            if (item.Marker is LineMarker)
                                LineMarkerControl_MarkerMovedOrDeleted();
                        }
                    }
                    else if (item.Marker is PolygonMarker)
                    {
                        var isInsideMarquee = false;
                        var points = ((PolygonMarker)item.Marker).Points;
                        // A polygon counts as inside only if every vertex is inside. The loop
                        // stops at the first vertex outside, and a polygon with no points stays
                        // outside.
                        for (int index = 0; index < points.Count; index++)
                        {
                            var point = points.Item(index);
                            var pointLocation = new IsiImageLocation(new RectangleF(point.X, point.Y, 0f, 0f),
                                new RectangleF(point.X, point.Y, 0f, 0f));
                            if (CheckIsMarkerInsideMarquee(marqueeLocation, pointLocation))
                            {
                                isInsideMarquee = true;
                            }
                            else
                            {
                                isInsideMarquee = false;
                                break;
                            }
                        }

                        if (isInsideMarquee)
                        {
                            var markerViewModel = Markers.Where(x => x.Marker.Name == item.Marker.Name).FirstOrDefault();
                            Markers.Remove(markerViewModel);
                        }
                    }
                }
            }

            // The marquee or selected marker itself is removed last. markerToDelete keeps a
            // reference because SelectedMarker is cleared afterwards.
            Markers.Remove(SelectedMarker);
            // markerToDelete is checked because SelectedMarker may already point elsewhere once
            // removal has updated the grid.
            if (markerToDelete.Marker is LineMarker)
                LineMarkerControl_MarkerMovedOrDeleted();
            SelectedMarker = null;
            HasPendingChanges = true;
        }

        private bool CheckIsMarkerInsideMarquee(IsiImageLocation marqueeLocation, IsiImageLocation markerLocation)
        {
            // The marquee's relative corners are scaled to control pixels and rounded away from
            // zero. For example, 0.25 x 402 = 100.5 becomes 101.
            var left = (int)Math.Round(marqueeLocation.LocationRel.Left * (float)ImageSourceModel.Width, MidpointRounding.AwayFromZero);
            var top = (int)Math.Round(marqueeLocation.LocationRel.Top * (float)ImageSourceModel.Height, MidpointRounding.AwayFromZero);
            var right = (int)Math.Round(marqueeLocation.LocationRel.Right * (float)ImageSourceModel.Width, MidpointRounding.AwayFromZero);
            var bottom = (int)Math.Round(marqueeLocation.LocationRel.Bottom * (float)ImageSourceModel.Height, MidpointRounding.AwayFromZero);
            // The marker's top-left relative position is scaled but not rounded until
            // Convert.ToInt32, which rounds half to even, so 100.5 becomes 100.
            var markerX = markerLocation.LocationRel.Left * ImageSourceModel.Width;
            var markerY = markerLocation.LocationRel.Top * ImageSourceModel.Height;

            // The marquee may have been dragged in any direction, so the corners are normalised to
            // a positive width and height before building the rectangle.
            var width = right > left ? right - left : left - right;
            var height = bottom > top ? bottom - top : top - bottom;
            var x = left < right ? left : right;
            var y = top < bottom ? top : bottom;

            var marqueeRectangle = new Rectangle(x, y, width, height);
            var markerPoint = new System.Drawing.Point(Convert.ToInt32(markerX), Convert.ToInt32(markerY));
            // Rectangle.Contains excludes the right and bottom edges, so a marker exactly on those
            // edges is not inside.
            return marqueeRectangle.Contains(markerPoint);
        }

        /// <summary>
        /// selectedValue must be a boxed double. The Emissivity setter then marks pending changes.
        /// </summary>
        private void EmissivityChangeCommandMethod(object selectedValue)
        {
            if (selectedValue != null)
                Emissivity = (double)selectedValue;
        }

        /// <summary>
        /// Mirror of zoom in, stepping down the list instead.
        /// </summary>
        private void ExecuteZoomOut(object param)
        {
            try
            {
                if (ZoomScale > 0.0)
                    SetZoomScaleValue(false);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void ExecuteAlign(object param)
        {
            // The parameter must exactly match a FusionAdjustmentDirection name. Any other value
            // throws.
            var direction = (FusionAdjustmentDirection)Enum.Parse(typeof(FusionAdjustmentDirection), param as string, false);
            // After the model shifts the fusion alignment, the image is redrawn and marked
            // changed.
            ImageSourceModel.Align(direction);
            RaisePropertyChanged("Source");
            HasPendingChanges = true;
        }

        private void ExecuteRotateRight(object objImageLoad)
        {
            try
            {
                // The angle cycles 0→90→180→270→360→90. Once past zero it lands on 360 rather than
                // 0, so both 0 and 360 can mean upright.
                RotationAngle = RotationAngle >= 360 ? 90 : RotationAngle + 90;
                HasPendingChanges = true;
                if (HistogramViewModelInstance == null)
                    return;
                // When a histogram exists, its angle follows the rotation and its graph is
                // rebuilt.
                HistogramViewModelInstance.Angle = RotationAngle;
                HistogramViewModelInstance.GenerateGraphAndData();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ExecuteRotateRight ", ex);
                throw;
            }
        }

        private void ExecuteRotateLeft(object objImageLoad)
        {
            try
            {
                // Left rotation steps down by 90, and the next line wraps a negative result. For
                // example, 0 becomes -90 and then 270, while 90 becomes 0.
                RotationAngle = RotationAngle >= 0 ? RotationAngle - 90 : RotationAngle;
                // A negative angle is left as is by the first step and wrapped by the second. For
                // example, -90 becomes 270.
                RotationAngle = RotationAngle < 0 ? 360 + RotationAngle : RotationAngle;
                HasPendingChanges = true;
                if (HistogramViewModelInstance == null)
                    return;
                HistogramViewModelInstance.Angle = RotationAngle;
                HistogramViewModelInstance.GenerateGraphAndData();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ExecuteRotateLeft ", ex);
                throw;
            }
        }

        /// <summary>
        /// Clears selection on view models and controls alike. The ToList copies let the IsSelected
        /// changes run while the collections are being walked.
        /// </summary>
        private void UnselectMarkers()
        {
            Markers?.Where(m => m.IsSelected).ToList().ForEach(m => m.IsSelected = false);
            MarkerControls?.Where(mc => mc.IsSelected).ToList().ForEach(m => m.IsSelected = false);
        }

        private void OnEditMarkerWindowClosed(object sender, EventArgs e)
        {
            // Closing with the window's own close button counts as cancel, with the revert choice
            // made when the dialog opened.
            if (!_closeEditMarkerOnSave)
                CancelCommandMethod(_revertChangesOnClose);
        }

        /// <summary>
        /// Snapshots the selected marker for a later cancel. For a point marker, it also records
        /// the label, reference flag, delta and average of every point marker, because saving one
        /// point can clear the reference flag on others.
        /// </summary>
        private void CopySelectedMarkerDetails()
        {
            _selectedMarkerName = SelectedMarker.Marker.Name;
            _selectedMarkerColor = SelectedMarker.Color;
            _selectedMarkerEmissivity = SelectedMarker.Marker.Emissivity;
            _selectedMarkerBackgroundTemp = SelectedMarker.Marker.BackgroundTemperature;
            _isDisplayName = SelectedMarker.Marker.IsDisplayName;
            var selectedPointMarker = SelectedMarker.Marker as PointMarker;
            _selectedPointMarkers.Clear();

            if (selectedPointMarker != null)
            {
                _isDisplayTemperature = selectedPointMarker.IsDisplayTemperature;
                var pointMarkerViewModels = Markers.Where(x => x.Marker is PointMarker).ToList();
                if (pointMarkerViewModels.Any())
                {
                    // Only point markers that already have an average reading are captured for
                    // restore.
                    foreach (var markerViewModel in pointMarkerViewModels)
                    {
                        var pointMarker = markerViewModel.Marker as PointMarker;
                        if (pointMarker.LatestAvg.HasValue)
                        {
                            _selectedPointMarkers.Add(new SelectedPointMarkerProperties
                            {
                                PointMarkerName = pointMarker.Name,
                                Label = pointMarker.Label,
                                IsRefernceMarker = pointMarker.IsReferenceMarker,
                                AvgTemp = pointMarker.LatestAvg.Value,
                                DeltaTValue = pointMarker.DeltaTValue
                            });
                        }
                    }
                }
            }
            else
            {
                _isDisplayAvg = SelectedMarker.Marker.IsDisplayAvg;
                _isDisplayMax = SelectedMarker.Marker.IsDisplayMax;
                _isDisplayMin = SelectedMarker.Marker.IsDisplayMin;
            }

            _markerLabelPlacment = SelectedMarker.Marker.MarkerLabelAlignment;
        }

        /// <summary>
        /// Writes the snapshot back. Point markers found by name get their label, delta and
        /// reference flag restored with client notification skipped.
        /// </summary>
        private void RevertChangesMadeToMarker()
        {
            if (SelectedMarker == null)
                return;

            SelectedMarker.Marker.Name = _selectedMarkerName;
            SelectedMarker.Color = _selectedMarkerColor;
            SelectedMarker.Marker.Emissivity = _selectedMarkerEmissivity;
            SelectedMarker.Marker.BackgroundTemperature = _selectedMarkerBackgroundTemp;
            SelectedMarker.Marker.IsDisplayName = _isDisplayName;

            if (SelectedMarker.Marker is PointMarker)
            {
                var selectedPointMarker = (PointMarker)SelectedMarker.Marker;
                selectedPointMarker.IsDisplayTemperature = _isDisplayTemperature;
                foreach (var item in _selectedPointMarkers)
                {
                    var pointMarker = Markers.FirstOrDefault(x => x.Marker.Name == item.PointMarkerName)?.Marker as PointMarker;
                    if (pointMarker != null)
                    {
                        pointMarker.Label = item.Label;
                        pointMarker.DeltaTValue = item.DeltaTValue;
                        pointMarker.SkipNotifyClient = true;
                        pointMarker.IsReferenceMarker = item.IsRefernceMarker;
                    }
                }

                // Restoring also resets the shared reference marker. With none captured, the name
                // becomes empty and the average becomes 0.
                var referenceMarker = _selectedPointMarkers.FirstOrDefault(x => x.IsRefernceMarker);
                var referenceMarkerName = string.Empty;
                double referenceMarkerAvgTemp = 0;
                if (referenceMarker != null)
                {
                    referenceMarkerName = referenceMarker.PointMarkerName;
                    referenceMarkerAvgTemp = referenceMarker.AvgTemp;
                }
                MarkerNotificationHelper.CurrentRefernceMarkerAvgTemp = referenceMarkerAvgTemp;
                MarkerNotificationHelper.CurrentRefernceMarkerName = referenceMarkerName;
            }
            else
            {
                SelectedMarker.Marker.IsDisplayAvg = _isDisplayAvg;
                SelectedMarker.Marker.IsDisplayMax = _isDisplayMax;
                SelectedMarker.Marker.IsDisplayMin = _isDisplayMin;
            }

            // The on-image label is moved back to the restored alignment.
            SelectedMarker.Marker.MarkerLabelAlignment = _markerLabelPlacment;
            var markerControl = MarkerControls
                .Where(x => ((MarkerViewModel)x.DataContext).Marker.Name == SelectedMarker.Marker.Name)
                .FirstOrDefault();
            markerControl?.ModifyMarkerLabelPlacement(SelectedMarker.Marker.MarkerLabelAlignment, RotationAngle);
        }

        private void ExecuteControlLoaded(object imageControlSize)
        {
            // This runs at background priority so the window can render first. The wait cursor is
            // reset on both paths.
            _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
            {
                // IS3 images load their markers through VideoLoaded instead, so here they only
                // reset the cursor.
                if (!IsIs3Image)
                {
                    _asyncUtilsSingleton.ExecuteOnUIThread(() => { Mouse.OverrideCursor = Cursors.Wait; });
                    try
                    {
                        // The command parameter carries the control's width and height as an
                        // object array.
                        var controlSize = (object[])imageControlSize;
                        if (controlSize != null)
                        {
                            ImageCtrlActualWidth = Convert.ToDouble(controlSize[0]);
                            ImageCtrlActualHeight = Convert.ToDouble(controlSize[1]);
                            RaisePropertyChanged("Width");
                            RaisePropertyChanged("Height");
                            LoadMarkers();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure is logged with the file path and model, and a warning is
                        // shown. The cursor is reset before the warning.
                        _asyncUtilsSingleton.ExecuteOnUIThread(() => { Mouse.OverrideCursor = null; });
                        ZenmeRexLogger.Logger.LogException("Unable to edit file " + _measurementDetail.MeasFilePath
                            + " of model " + _measurementDetail.ModelName, ex);
                        _messageService.ShowWarning(LanguageLookup.GetString("UNABLE_TO_EDIT_FILE"),
                            LanguageLookup.GetString("STR_ERROR"));
                    }
                }
                _asyncUtilsSingleton.ExecuteOnUIThread(() => { Mouse.OverrideCursor = null; });
            }, DispatcherPriority.Background);
        }

        #region Implemented for Video Player

        private MovieViewModel _movieViewModel;

        /// <summary>
        /// Runs for IS3 images only. It starts with an empty marker list, records the control size
        /// as both the current and the exit-screen size, and then loads markers.
        /// </summary>
        private void VideoExecuteControlLoaded(object imageControlSize)
        {
            if (!IsIs3Image)
                return;

            var controlSize = (object[])imageControlSize;
            if (controlSize != null)
            {
                Markers = new ObservableCollection<MarkerViewModel>();
                ImageCtrlActualWidth = ImageCtrlExitScreenActualWidth = Convert.ToDouble(controlSize[0]);
                ImageCtrlActualHeight = ImageCtrlExitScreenActualHeight = Convert.ToDouble(controlSize[1]);
                RaisePropertyChanged("Width");
                RaisePropertyChanged("Height");
                LoadMarkers();
            }
        }

        /// <summary>
        /// param is an array holding the frame index and the position. The streaming model moves to
        /// the frame before LoadMarkers runs, so the markers come from the new frame.
        /// </summary>
        private void ExecuteOnVideoFrameChage(object param)
        {
            var frameInfo = (object[])param;
            CurrentFrameIndex = Convert.ToInt32(frameInfo[0]);
            // The first frame starts from an empty marker list so markers are built fresh for the
            // video.
            if (_onLoad)
            {
                Markers = new ObservableCollection<MarkerViewModel>();
                _onLoad = false;
            }
            _currentPosition = (TimeSpan)frameInfo[1];
            _imageSourceModel?.OnFrameChage(Convert.ToInt32(frameInfo[0]));
            LoadMarkers();
        }

        private void ExeceuteOnSpeedChange(object param)
        {
            CurrentSpeed = (string)param;
        }

        private void ExecuteOnVolumeChange(object param)
        {
            CurrentVolume = (double)param;
        }

        private void VideoPlayingTrueCommandMethod(object obj)
        {
            IsVideoPlaying = true;
        }

        private void VideoPlayingFalseCommandMethod(object obj)
        {
            IsVideoPlaying = false;
        }

        /// <summary>
        /// Pauses inline playback, copies the player state into a new full-screen view model and
        /// shows it modally. That view model is disposed after the dialog returns.
        /// </summary>
        private void ExpandScreenCommandMethod(object obj)
        {
            IsFullScreenVideoOpen = true;
            ShouldVideoPlayinFullScreen = IsVideoPlaying;
            IsVideoPlaying = false;
            _movieViewModel = new MovieViewModel(this, ImageSourceModel as IrImageSourceModel);
            _movieViewModel.CurrentFrameIndex = CurrentFrameIndex;
            _movieViewModel.Position = _currentPosition;
            _movieViewModel.CurrentSpeed = CurrentSpeed;
            _movieViewModel.CurrentVolume = CurrentVolume;
            _movieViewModel.CurrentPlayState = CurrentPlayState;
            _movieViewModel.RotationAngle = RotationAngle;
            _movieViewModel.PlayerControlWidth = FULLSCREEN_CONTROLS_WIDTH;
            // Inline audio is muted while the full-screen player is open. ShowDialog blocks until
            // that player closes.
            CurrentVolume = 0;
            this.GetServiceLocator().ResolveType<IUIVisualizerService>().ShowDialog(_movieViewModel, null);
            _movieViewModel.Dispose();
            _movieViewModel = null;
        }

        #endregion

        private void OpenPhotoNotesMethod(object obj = null)
        {
            // Photo notes are created once, on first use.
            if (!_photoNotesLoaded && _isiImage != null)
            {
                PhotoNoteViewModelInstance = new PhotoNoteViewModel(_isiImage);
                _photoNotesLoaded = true;
            }
        }

        #region Preview

        private void OnCloseCommandMethod()
        {
            // Previews are rebuilt on close only after a save, and never for IS3 videos.
            if (_isImageSaveRequested && !IsIs3Image)
            {
                UpdatePreview();
            }
        }

        /// <summary>
        /// Builds marker and info details, photo note previews and thermal previews. It then writes
        /// them, together with a JPEG of the current image, to the measurement record in one call.
        /// </summary>
        private void UpdatePreview()
        {
            if (ImageSourceModel == null)
                return;

            var thermalImageDetails = UpdateThermalImageDetails();
            var photoNotes = CreatePhotoNotes();
            var irPhotoNotes = CreateIRPhotoNotes();
            var previewDetails = CreateThermalImagePreviewDetails();
            // The preview is captured after the save, so stored previews reflect the saved state.
            var thermalImage = ImageSourceModel.SaveThermalImage(true, false, _isiImage.IsiImage);
            var imageBytes = GetByteArrayFromImage(thermalImage);
            var isFcCloudMeasurement = _measurementDetail.FcCloudMeasurement == FcCloudMeasurement.Yes;
            _measurementService.UpdateMeasurementDetailsByDetailId(_measurementDetail.MeasDetailId, imageBytes,
                isFcCloudMeasurement, ImageSourceModel.MeasurementDetail.ModifiedDate,
                ImageSourceModel.SelectedSeverity.ToString(), thermalImageDetails, photoNotes, irPhotoNotes, previewDetails);
        }

        private Bitmap DrawImageIntoBitmap(Bitmap sourceImage, System.Drawing.Size destSize)
        {
            var destImage = new Bitmap(destSize.Width, destSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // With no source bitmap the result is an empty transparent 32bpp canvas of the target
            // size.
            if (sourceImage != null)
            {
                var sourceRectangle = new Rectangle(0, 0, sourceImage.Width, sourceImage.Height);
                var maxSourceSide = Math.Max(sourceImage.Width, sourceImage.Height);
                var minDestSide = Math.Min(destSize.Width, destSize.Height);
                // The image is scaled so its longer side fits the shorter target side, keeping the
                // aspect ratio with integer division. For example, 320x240 into 140x120 gives max
                // 320 and min 120, so the result is 120x90, placed at (10,15) to centre it.
                var width = sourceImage.Width * minDestSide / maxSourceSide;
                var height = sourceImage.Height * minDestSide / maxSourceSide;
                var x = (destSize.Width - width) / 2;
                var y = (destSize.Height - height) / 2;
                var destRectangle = new Rectangle(x, y, width, height);
                using (var graphics = Graphics.FromImage(destImage))
                {
                    graphics.DrawImage(sourceImage, destRectangle, sourceRectangle, GraphicsUnit.Pixel);
                }
            }
            return destImage;
        }

        /// <summary>
        /// Each visible-light reference image that has a main image becomes a 140x120 JPEG
        /// thumbnail with a new id and its label. References without an image are skipped.
        /// </summary>
        private List<IThermalImagePhotoNotes> CreatePhotoNotes()
        {
            var photoNotes = new List<IThermalImagePhotoNotes>();
            var previewSize = new System.Drawing.Size(140, 120);
            var referenceImages = _isiImage.OANemesisImageWrapper.VisibleReferenceImages;
            if (referenceImages != null)
            {
                foreach (var referenceImage in referenceImages)
                {
                    var mainImage = referenceImage?.IsiImage?.MainImage;
                    if (mainImage == null)
                        continue;

                    var preview = DrawImageIntoBitmap(mainImage as Bitmap, previewSize);
                    byte[] previewBytes;
                    using (var stream = new MemoryStream())
                    {
                        preview.Save(stream, ImageFormat.Jpeg);
                        previewBytes = stream.ToByteArray();
                    }
                    photoNotes.Add(new ThermalImagePhotoNotes
                    {
                        PhotoNoteId = Guid.NewGuid().ToString(),
                        MeasurementDetailId = _measurementDetail.MeasDetailId,
                        PhotoNoteName = referenceImage.Label,
                        PhotoNotePreview = previewBytes
                    });
                }
            }
            return photoNotes;
        }

        /// <summary>
        /// Same as CreatePhotoNotes, but for the infrared reference images.
        /// </summary>
        private List<IThermalImageIRPhotoNotes> CreateIRPhotoNotes()
        {
            var irPhotoNotes = new List<IThermalImageIRPhotoNotes>();
            var previewSize = new System.Drawing.Size(140, 120);
            var referenceImages = _isiImage.OANemesisImageWrapper.InfraredReferenceImages;
            if (referenceImages != null)
            {
                foreach (var referenceImage in referenceImages)
                {
                    var mainImage = referenceImage?.IsiImage?.MainImage;
                    if (mainImage == null)
                        continue;

                    var preview = DrawImageIntoBitmap(mainImage as Bitmap, previewSize);
                    byte[] previewBytes;
                    using (var stream = new MemoryStream())
                    {
                        preview.Save(stream, ImageFormat.Jpeg);
                        previewBytes = stream.ToByteArray();
                    }
                    irPhotoNotes.Add(new ThermalImageIRPhotoNotes
                    {
                        PhotoNoteId = Guid.NewGuid().ToString(),
                        MeasurementDetailId = _measurementDetail.MeasDetailId,
                        PhotoNoteName = referenceImage.Label,
                        PhotoNotePreview = previewBytes
                    });
                }
            }
            return irPhotoNotes;
        }

        private string CreateThermalImageInfoDetails(TEMP_UNIT tempUnit)
        {
            try
            {
                var imageInfoDetails = _isiImage.ImageInfoWrapper.GetThermalImageInfoDetails(tempUnit);
                return JsonConvert.SerializeObject(imageInfoDetails);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IrAnalysisWindowViewModel CreateThermalImageInfoDetails", ex);
                // A failure yields an empty string, and the preview update still goes ahead
                // without that detail.
                return string.Empty;
            }
        }

        /// <summary>
        /// Marker and image info details are produced in all three units as JSON. A failed
        /// conversion leaves that field as an empty string.
        /// </summary>
        private IThermalImageDetails UpdateThermalImageDetails()
        {
            IThermalImageDetails thermalImageDetails = new ThermalImageDetails();
            thermalImageDetails.MeasurementDetailId = MeasurementDetail.MeasDetailId;
            thermalImageDetails.CelsiusMarkerDetails = GetMarkerDetails(TEMP_UNIT.CELSIUS);
            thermalImageDetails.FahrenheitMarkerDetails = GetMarkerDetails(TEMP_UNIT.FAHRENHEIT);
            thermalImageDetails.KelvinMarkerDetails = GetMarkerDetails(TEMP_UNIT.KELVIN);
            thermalImageDetails.Annotations = _isiImage.AnnotationsContainerWrapper.Annotations.Xml;
            thermalImageDetails.CelsiusImageInfoDetails = CreateThermalImageInfoDetails(TEMP_UNIT.CELSIUS);
            thermalImageDetails.FahrenheitImageInfoDetails = CreateThermalImageInfoDetails(TEMP_UNIT.FAHRENHEIT);
            thermalImageDetails.KelvinImageInfoDetails = CreateThermalImageInfoDetails(TEMP_UNIT.KELVIN);
            thermalImageDetails.ImageDetailId = Guid.NewGuid().ToString();
            return thermalImageDetails;
        }

        /// <summary>
        /// Serialises the marker readings in the given unit to JSON. On failure the error is logged
        /// and an empty string is returned.
        /// </summary>
        private string GetMarkerDetails(TEMP_UNIT tempUnit)
        {
            try
            {
                var markerDetails = _isiImage.MarkersWrapper.GetMarkerDetails(tempUnit,
                    _isiImage.OANemesisImageWrapper.MarkersCollection);
                return JsonConvert.SerializeObject(markerDetails);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IrAnalysisWindowViewModel GetMarkerDetails", ex);
                return string.Empty;
            }
        }

        private IThermalImagePreviewDetails CreateThermalImagePreviewDetails()
        {
            IThermalImagePreviewDetails previewDetails = new ThermalImagePreviewDetails();
            previewDetails.PreviewDetailId = Guid.NewGuid().ToString();
            previewDetails.MeasurementDetailId = MeasurementDetail.MeasDetailId;
            // Previews are made in all three units, with and without the scale, so the view can
            // switch units without reopening the file.
            previewDetails.CelsiusPreview = GenerateThermalImagePreview(false, TEMP_UNIT.CELSIUS);
            previewDetails.FahrenheitPreview = GenerateThermalImagePreview(false, TEMP_UNIT.FAHRENHEIT);
            previewDetails.KelvinPreview = GenerateThermalImagePreview(false, TEMP_UNIT.KELVIN);
            previewDetails.CelsiusPreviewWithScale = GenerateThermalImagePreview(true, TEMP_UNIT.CELSIUS);
            previewDetails.FahrenheitPreviewWithScale = GenerateThermalImagePreview(true, TEMP_UNIT.FAHRENHEIT);
            previewDetails.KelvinPreviewWithScale = GenerateThermalImagePreview(true, TEMP_UNIT.KELVIN);
            previewDetails.VisibleLightImage = GenerateVisibleLightImage();
            return previewDetails;
        }

        /// <summary>
        /// Renders the image as a JPEG in the requested unit, with or without the temperature
        /// scale.
        /// </summary>
        private byte[] GenerateThermalImagePreview(bool isIncludeTempScale, TEMP_UNIT tempUnit)
        {
            var model = _isiImage.ImageInfoWrapper.Model;
            // The model prefix is matched case-insensitively, so "TI100" and "Ti100" both count.
            var isTi100 = model.ToLower().StartsWith("ti100");
            var bitmap = Is2Utils.GetIs2BitmapForEditWindow(_isiImage.IsiImage, isIncludeTempScale, tempUnit, isTi100, true);
            byte[] previewBytes;
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                previewBytes = stream.ToByteArray();
            }
            return previewBytes;
        }

        /// <summary>
        /// Encodes a single frame of the WPF bitmap as JPEG with the encoder's default settings.
        /// </summary>
        private byte[] GetByteArrayFromImage(BitmapSource bitmap)
        {
            byte[] imageBytes;
            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                imageBytes = stream.ToArray();
            }
            return imageBytes;
        }

        #endregion Preview

        private bool CheckIfSuperResolutionImage()
        {
            var isSuperResolution = false;
            // Each call reads and deserialises the measurement file, so the alignment getters
            // using it cost a file read.
            var secureLoader = new SecureLoader(System.IO.Path.GetDirectoryName(_measurementDetail.MeasFilePath));
            var imageData = secureLoader.SecureDeserialize(_measurementDetail.MeasFilePath, null, false);
            // A null result from the loader counts as not super-resolution.
            if (imageData != null)
                isSuperResolution = DictionaryBufferHelpers.SuperResDatasetForSingleFrameExists_Gemini(-1, imageData);
            return isSuperResolution;
        }

        private void UpdateShowAllMarkers()
        {
            if (Markers == null)
                return;

            // Show-all is on only when every marker is visible. An empty list counts as all
            // visible.
            if (Markers.ToList().Any(x => !x.IsVisible))
            {
                IsShowAllMarkers = false;
            }
            else
            {
                IsShowAllMarkers = true;
            }
        }

        private void ChildSelectedCommandMethod(object param)
        {
            // While the show-all toggle is writing visibility, child notifications are ignored so
            // IsShowAllMarkers is not recalculated halfway through.
            if (!_isParentSelected)
            {
                _isChildSelected = true;
                UpdateShowAllMarkers();
                _isChildSelected = false;
            }
        }

        /// <summary>
        /// Points the histogram at the selected line by name, or at null when nothing is selected,
        /// and rebuilds it. The window is marked changed either way.
        /// </summary>
        private void LineMarkerControl_MarkerMovedOrDeleted()
        {
            if (HistogramViewModelInstance != null)
            {
                HistogramViewModelInstance.SelectedLineMarkerName = SelectedMarker?.Marker?.Name;
                HistogramViewModelInstance.GenerateGraphAndData();
            }
            HasPendingChanges = true;
        }

        /// <summary>
        /// Analytics failures are logged and not rethrown, so they do not interrupt the save.
        /// </summary>
        private void LogEditMeasurements()
        {
            try
            {
                var logTrack = GetLogTrack();
                _analyticsService.LogAsync(LogTypes.EDIT_MEASUREMENTS, logTrack);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("LogEditMeasurements", ex);
            }
        }

        /// <summary>
        /// Merges several property groups into one dictionary. The measurement group records
        /// whether text or audio notes had pending changes.
        /// </summary>
        private LogTrack GetLogTrack()
        {
            var logTrack = new LogTrack { Event = "Modify Measurement" };
            var properties = new Dictionary<string, object>();
            properties.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            properties.AddRange(_mixPanelService.GetProductInformation(), true);
            properties.AddRange(_mixPanelService.GetMeasurementInformation(
                NoteViewModelInstance.HasPendingChanges,
                _audioNotesInstance != null && _audioNotesInstance.HasPendingChanges), true);
            properties.AddRange(_mixPanelService.GetToolsInformation(
                new List<Tuple<string, string>> { new Tuple<string, string>(ImageInfo?.Model, string.Empty) }), true);
            logTrack.Properties = properties;
            return logTrack;
        }

        /// <summary>
        /// Switches the renderer to isotherm mode, dew point colour alarm, or neither, based on the
        /// alarm mode. Only dew point mode also copies the range selection.
        /// </summary>
        private void ColorAlarmUpdateAfterAlarmRangeChange()
        {
            var renderingInfo = (IRImageRenderingInfo)(Image.LoadableObject as IRImageCommonAttributes);
            if (TemperatureAlarm.Mode == ColorAlarmMode.eModeIsotherm)
            {
                renderingInfo.Palette.EnableColorAlarms(false);
                renderingInfo.Palette.EnableIsotherms(true);
            }
            else if (TemperatureAlarm.Mode == ColorAlarmMode.eModeDewpoint)
            {
                renderingInfo.Palette.EnableColorAlarms(true);
                renderingInfo.Palette.EnableIsotherms(false);
                renderingInfo.Palette.ColorAlarmSettings.AlarmRange = TemperatureAlarmRange.Range;
            }
            else
            {
                renderingInfo.Palette.EnableColorAlarms(false);
                renderingInfo.Palette.EnableIsotherms(false);
            }
        }
    }
}
