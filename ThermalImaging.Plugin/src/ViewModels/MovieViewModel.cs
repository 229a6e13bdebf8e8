/*
 * Runs the full-screen player for an infrared movie and its measurement markers, working on the
 * same movie, image and image source model as the analysis window that created it. The view
 * reports frame changes, speed, volume and the player's size through relay commands. Each frame
 * change tells a streaming source the new frame and rebuilds or moves the markers. Changes to the
 * Markers collection are mirrored into the image source model and into a matching collection of
 * marker controls. On close the playback state is written back to the analysis window.
 */
using Catel.IoC;
using Catel.MVVM;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models.Interface;
using ZenmeRex.Services.Settings;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using ThermalImaging.Plugin.Controls;
using ThermalImaging.Plugin.ViewModels.Interface;
using Marker = ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers.Marker;

namespace ThermalImaging.Plugin.ViewModels
{
    public class MovieViewModel : ThermalImagingPluginViewModelBase
    {
        #region VAriables

        /// <summary>
        /// Width given to the analysis window's player controls when leaving full screen; the
        /// full-screen value is the starting value of playerControlWidth.
        /// </summary>
        private const double FULLSCREEN_CONTROLS_WIDTH = 1275;
        private const double NORMALSCREEN_CONTROLS_WIDTH = 550;

        private int _currentFrameIndex;
        private readonly ISettingsManager _settingsManager;
        private IRMovie _irMovieDisplay;
        private IsiImage _image;
        private IIrAnalysisWindowViewModel _irAnalysisViewModelInstance;
        private double _width;
        private double _height;
        private bool _isFullScreen;
        private string _currentSpeed;
        private double _currentVolume;
        private bool _isVideoPlaying = false;
        /// <summary>
        /// Set only by the frame-change command and raises no change notification; it is the
        /// position handed back to the analysis window on exit.
        /// </summary>
        private TimeSpan _currentPosition;
        private ObservableCollection<MarkerControl> _markerControls;
        private IIrImageSourceModel _irImageSourceModel;
        private ObservableCollection<MarkerViewModel> _markers;
        private moviePlayState _currentPlayState;
        /// <summary>
        /// Last size reported by the VideoLoaded command; LoadMarkers copies these into Width,
        /// Height and the image source model on every frame, and they stay 0 until a size arrives.
        /// </summary>
        private double  ImageCtrlActualWidth;
        private double ImageCtrlActualHeight;
        /// <summary>
        /// Passed to GetMarkersFromIsi when markers are reloaded.
        /// </summary>
        private float _rotateAngle;
        private TimeSpan _position;
        private double playerControlWidth=FULLSCREEN_CONTROLS_WIDTH;

        #endregion

        #region Commands

        /// <summary>
        /// Expects an object[] holding the frame index (anything Convert.ToInt32 accepts) at [0]
        /// and a boxed TimeSpan at [1].
        /// </summary>
        public ICommand OnVideoFrameChage { get; set; }
        public ICommand OnSpeedChange { get; set; }
        public ICommand OnVolumeChange { get; set; }
        /// <summary>
        /// Expects an object[] holding the image control's width at [0] and height at [1], or null.
        /// </summary>
        public ICommand VideoLoaded { get; set; }
        public ICommand ExitExpandScreenCommand { get; set; }
        public ICommand VideoPlayingTrueCommand { get; set; }
        public ICommand VideoPlayingFalseCommand { get; set; }
        /// <summary>
        /// Hands playback state back to the analysis window without closing this view model;
        /// ExitExpandScreenCommand is the one that closes it.
        /// </summary>
        public ICommand OnClose { get; set; }
        #endregion

        #region properties
        public double PlayerControlWidth
        {
            get
            {
                return playerControlWidth;
            }
            set
            {
                playerControlWidth = value;
                RaisePropertyChanged(nameof(PlayerControlWidth));
            }
        }
        public moviePlayState CurrentPlayState
        {
            get
            {
                return _currentPlayState;
            }
            set
            {
                _currentPlayState = value;
                RaisePropertyChanged(nameof(CurrentPlayState));
            }
        }

        public int CurrentFrameIndex
        {
            get { return _currentFrameIndex; }
            set
            {
                _currentFrameIndex = value;
                RaisePropertyChanged(nameof(CurrentFrameIndex));
            }
        }

        public string CurrentSpeed
        {
            get
            {
                return (_currentSpeed);
            }
            set
            {
                _currentSpeed = value;
                RaisePropertyChanged(nameof(CurrentSpeed));
            }
        }
        public double CurrentVolume
        {
            get
            {
                return (_currentVolume);
            }
            set
            {
                _currentVolume = value;
                RaisePropertyChanged(nameof(CurrentVolume));
            }
        }

        public float RotationAngle
        {
            get { return _rotateAngle; }
            set
            {
                _rotateAngle = value;
                RaisePropertyChanged(nameof(RotationAngle));
            }
        }
        public VerticalAlignment MarkerCanvasVerticalAlignment => VerticalAlignment.Top;


        public IIrAnalysisWindowViewModel IrAnalysisWindowViewModelInstance
        {
            get
            {
                return _irAnalysisViewModelInstance;
            }
            set
            {
                _irAnalysisViewModelInstance = value;
                RaisePropertyChanged(nameof(IrAnalysisWindowViewModelInstance));
            }
        }

        public ObservableCollection<MarkerViewModel> Markers
        {
            get { return _markers; }
            set
            {
                _markers = value;
                RaisePropertyChanged(nameof(Markers));
            }
        }


        /// <summary>
        /// Unlike most properties here, this setter and those of Image and IrMovieDisplay raise no
        /// change notification, so bindings only see the values set in the constructor.
        /// </summary>
        public IIrImageSourceModel ImageSourceModel
        {
            get
            {
                return _irImageSourceModel;
            }
            set
            {
                _irImageSourceModel = value;
            }
        }

        public bool IsFullScreen
        {
            get { return _isFullScreen; }
            set
            {
                _isFullScreen = value;
                RaisePropertyChanged(nameof(IsFullScreen));
            }
        }

        public Point MarkerCanvasRenderTransformOrigin => new Point(0.5, 0.5);

        public ObservableCollection<MarkerControl> MarkerControls
        {
            get { return _markerControls; }
            set
            {
                _markerControls = value;
                RaisePropertyChanged(nameof(MarkerControls));
            }
        }
        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
                RaisePropertyChanged(nameof(Height));
            }
        }
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                RaisePropertyChanged(nameof(Width));
            }
        }
        public bool IsVideoPlaying
        {
            get
            {
                return _isVideoPlaying;
            }
            set
            {
                _isVideoPlaying = value;
                RaisePropertyChanged(nameof(IsVideoPlaying));
            }
        }

        public IsiImage Image
        {
            get { return _image; }
            set
            {
                _image = value;
            }
        }

        public IRMovie IrMovieDisplay
        {
            get
            {
                return _irMovieDisplay;
            }
            set
            {
                _irMovieDisplay = value;
            }
        }
        public TimeSpan Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
                RaisePropertyChanged(nameof(Position));
            }
        }
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public MovieViewModel(IIrAnalysisWindowViewModel irAnalysisWindowViewModel, IIrImageSourceModel imageSourceModel)
        {
            IsFullScreen = true;
            ExitExpandScreenCommand = new Command(CloseCommand);
            OnVideoFrameChage = new RelayCommand(ExecuteOnVideoFrameChage);
            OnSpeedChange = new RelayCommand(ExeceuteOnSpeedChange);
            OnVolumeChange = new RelayCommand(ExecuteOnVolumeChange);
            VideoLoaded = new RelayCommand(VideoExecuteControlLoaded);
            VideoPlayingTrueCommand = new Command(VideoPlayingTrueCommandMethod);
            VideoPlayingFalseCommand = new Command(VideoPlayingFalseCommandMethod);
            OnClose = new Command(VideoFullScreenCloseCommandMethod);
            ImageSourceModel = imageSourceModel;
            // The field must be set before the next two lines, which read the movie and image from
            // it; a null argument throws there.
            _irAnalysisViewModelInstance = irAnalysisWindowViewModel;
            IrMovieDisplay = _irAnalysisViewModelInstance.IrMovieDisplay;
            Image = _irAnalysisViewModelInstance.Image;
            // Both collections start empty and non-null, because LoadMarkers dereferences Markers
            // and reaches its rebuild branch when either collection is empty.
            MarkerControls = new ObservableCollection<MarkerControl>();
            Markers = new ObservableCollection<MarkerViewModel>();
            // Resolved from Catel's service locator; only read for the temperature unit when a new
            // marker is added.
            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();

        }

        private void CloseCommand()
        {
            CloseViewModel(true);
        }

        private void VideoPlayingTrueCommandMethod()
        {
            IsVideoPlaying = true;
        }

        private void VideoPlayingFalseCommandMethod()
        {
            IsVideoPlaying = false;
        }

        private void VideoFullScreenCloseCommandMethod()
        {
            ExitExpandScreenCommandMethod();
        }

        /// <summary>
        /// The casts throw if the parameter is not an object[] or [1] is not a TimeSpan. A
        /// streaming source model is told the frame before markers are reloaded; other source
        /// models only get the reload.
        /// </summary>
        private void ExecuteOnVideoFrameChage(object param)
        {
            var obj = (object[])param;
            CurrentFrameIndex = Convert.ToInt32(obj[0]);
            _currentPosition = (TimeSpan)obj[1];
            if (ImageSourceModel is StreamingImageSourceModel)
                ((StreamingImageSourceModel)ImageSourceModel)?.OnFrameChage(CurrentFrameIndex);
            LoadMarkers();
        }

        private void ExeceuteOnSpeedChange(object param)
        {
            // A cast to string accepts null, so a null parameter just clears the speed.
            CurrentSpeed = (string)param;
        }

        private void ExecuteOnVolumeChange(object param)
        {
            // Unboxing needs a boxed double: null throws NullReferenceException and a boxed int
            // throws InvalidCastException.
            CurrentVolume = (double)param;
        }

        /// <summary>
        /// The playing flag is always taken from the analysis window. With a size array, Markers is
        /// replaced by an empty collection, so the next LoadMarkers goes to its rebuild branch.
        /// With obj = {1275.0, 720.0}, the stored size, the image source model and Width/Height all
        /// become 1275 × 720.
        /// </summary>
        private void VideoExecuteControlLoaded(object imageControlSize)
        {
            IsVideoPlaying = _irAnalysisViewModelInstance.ShouldVideoPlayinFullScreen;
            var obj = (object[])imageControlSize;
            if (obj != null)
            {
                Markers = new ObservableCollection<MarkerViewModel>();
                ImageCtrlActualWidth = ImageSourceModel.Width = Width = Convert.ToDouble(obj[0]);
                ImageCtrlActualHeight = ImageSourceModel.Height = Height = Convert.ToDouble(obj[1]);

            }
        }
        /// <summary>
        /// If the movie is playing here, this view model stops and the analysis window is switched
        /// to playing; otherwise the window takes this view model's play state. Frame, position,
        /// speed, volume, the full-screen flag and the control width are then set, and
        /// ChangeMovieDetailsToInvokeEvent is called only after all of them are assigned.
        /// </summary>
        private void ExitExpandScreenCommandMethod()
        {
            if (IsVideoPlaying)
            {
                IsVideoPlaying = false;
                _irAnalysisViewModelInstance.IsVideoPlaying = true;
                _irAnalysisViewModelInstance.CurrentPlayState = moviePlayState.playing;
            }
            else
            {
                _irAnalysisViewModelInstance.CurrentPlayState = CurrentPlayState;
            }
            _irAnalysisViewModelInstance.CurrentFrameIndex = CurrentFrameIndex;
            _irAnalysisViewModelInstance.Position = _currentPosition;
            _irAnalysisViewModelInstance.CurrentSpeed = CurrentSpeed;
            _irAnalysisViewModelInstance.CurrentVolume = CurrentVolume;
            _irAnalysisViewModelInstance.IsFullScreenVideoOpen = false;
            _irAnalysisViewModelInstance.PlayerControlWidth = NORMALSCREEN_CONTROLS_WIDTH;
            _irAnalysisViewModelInstance.ChangeMovieDetailsToInvokeEvent();
        }

        /// <summary>
        /// After reapplying the stored size and reading markers from the image at RotationAngle,
        /// one of two paths runs. If both Markers and MarkerControls have items, only hot- and
        /// cold-point markers are moved through their controls and the rest are left as they are.
        /// Otherwise every model marker is wrapped in a new MarkerViewModel and added, which builds
        /// the controls through MarkersVm_CollectionChanged.
        /// </summary>
        public void LoadMarkers()
        {
            Width = ImageSourceModel.Width = ImageCtrlActualWidth;
            Height = ImageSourceModel.Height = ImageCtrlActualHeight;

            // A null or empty marker list is replaced with a fresh collection before
            // GetMarkersFromIsi is called.
            if (ImageSourceModel.Markers == null || ImageSourceModel.Markers.Count == 0)
            {
                ImageSourceModel.Markers = new ObservableCollection<Marker>();
            }
            ImageSourceModel.GetMarkersFromIsi(RotationAngle);

            if (Markers != null && Markers?.Count() > 0 && MarkerControls != null && MarkerControls?.Count() > 0)
            {
                foreach (MarkerViewModel marker in Markers)
                {
                    if ((marker.Marker is HotPointMarker) || (marker.Marker is ColdPointMarker))
                    {
                        // The control is found by comparing its view model's marker name, so the
                        // first control with the same name is the one moved.
                        var markerControl = MarkerControls.Where(x => ((MarkerViewModel)x.DataContext).Marker.Name == marker.Marker.Name).FirstOrDefault();
                        markerControl.ModifyExistingMarkerLocation();
                    }
                }
            }
            else
            {
                // The handler is attached each time this branch runs. Markers is replaced with a
                // new collection in VideoExecuteControlLoaded, so a handler stays on the old
                // collection. It is detached before each attach and in Dispose.
                Markers.CollectionChanged -= MarkersVm_CollectionChanged;
                Markers.CollectionChanged += MarkersVm_CollectionChanged;
                // Select is lazy, so the view models are created one by one in the loop. Each Add
                // raises CollectionChanged with a single new item. These markers already sit in
                // ImageSourceModel.Markers, so the handler skips the IR-marker lookup and only
                // builds a control for each.
                var viewModels = ImageSourceModel.Markers.Select(x => new MarkerViewModel(x));
                foreach (var item in viewModels)
                {
                    Markers.Add(item);
                }
            }
        }

        /// <summary>
        /// Keeps ImageSourceModel.Markers and MarkerControls in step with Markers.
        /// ObservableCollection.Clear raises Reset with no OldItems, so a clear removes every
        /// control but leaves the model's marker list unchanged.
        /// </summary>
        private void MarkersVm_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                MarkerControls.Clear();
            }

            if (e.OldItems != null)
            {
                // Each removed view model loses its marker from the model list, if present, and
                // its control is found by comparing the control's DataContext with that view
                // model.
                foreach (MarkerViewModel marker in e.OldItems.Cast<MarkerViewModel>())
                {
                    if (ImageSourceModel.Markers.Contains(marker.Marker))
                    {
                        ImageSourceModel.Markers.Remove(marker.Marker);
                    }

                    var ctrl = MarkerControls.FirstOrDefault(m => m.DataContext is MarkerViewModel && (MarkerViewModel)m.DataContext == marker);
                    if (ctrl != null)
                        MarkerControls.Remove(ctrl);
                }
            }

            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems.Cast<MarkerViewModel>())
                {
                    MarkerControl markerControl;
                    // Only markers not yet in the model list take this path. After the add, the
                    // user-defined IR marker at the last index is read (with 3 user markers, index
                    // 2), the model marker with the same name is found, and the IR marker is
                    // attached to it.
                    if (!ImageSourceModel.Markers.Contains(newItem.Marker))
                    {
                        ImageSourceModel.Markers.Add(newItem.Marker);
                        var markersCollection = ImageSourceModel.GetMarkersCollection();
                        if (markersCollection != null)
                        {
                            IRMarker irMarker = markersCollection.GetUserDefinedMarkerByIndex(markersCollection.GetUserDefinedMarkerCount() - 1);

                            var iriMarker = irMarker as IRMarker2;
                            var marker = ImageSourceModel.Markers.FirstOrDefault(item => item.Name == iriMarker.Name);
                            marker.IrMarker = iriMarker;
                            // Three separate checks map the settings unit to the protocol unit;
                            // any other setting leaves TempUnit as it was.
                            if (_settingsManager.SpecifiedTemparatureUnit == TemparatureUnit.Fahrenheit)
                            {
                                marker.TempUnit = Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT.TU_FAHRENHEIT;
                            }
                            if (_settingsManager.SpecifiedTemparatureUnit == TemparatureUnit.Celsius)
                            {
                                marker.TempUnit = Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT.TU_CELSIUS;
                            }
                            if (_settingsManager.SpecifiedTemparatureUnit == TemparatureUnit.Default)
                            {
                                marker.TempUnit = Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT.TU_DEFAULT;
                            }

                            // Runs after IrMarker and TempUnit are assigned, since both are passed
                            // in.
                            ImageSourceModel.GetDetailsOfUserDefinedMarker(marker.IrMarker, marker, 0, marker.TempUnit);
                            // The background temperature is copied from the first hot-point
                            // marker. If there is none, the background temperature is left as it
                            // is.
                            Marker HotMarker = ImageSourceModel.Markers.ToList().Find(ma => ma is HotPointMarker);

                            if (HotMarker != null)
                                marker.BackgroundTemperature = HotMarker.BackgroundTemperature;
                        }
                    }
                    // The runtime type picks the control, testing point, line, rectangle, marquee,
                    // ellipse, then polygon; the first match wins. Any other type throws
                    // NotImplementedException, which adds no control and skips the remaining new
                    // items of this event.
                    if (newItem.Marker is PointMarker)
                    {
                        markerControl = new PointMarkerControl();
                    }
                    else if (newItem.Marker is LineMarker)
                    {
                        markerControl = new LineMarkerControl();
                    }
                    else if (newItem.Marker is RectangleMarker)
                    {
                        markerControl = new RectangleMarkerControl();
                    }
                    else if (newItem.Marker is MarqueeMarker)
                    {
                        markerControl = new MarqueeMarkerControl();
                    }
                    else if (newItem.Marker is EllipseMarker)
                    {
                        markerControl = new EllipseMarkerControl();
                    }
                    else if (newItem.Marker is PolygonMarker)
                    {
                        markerControl = new PolygonMarkerControl();
                    }
                    else
                    {
                        throw new NotImplementedException();
                    }

                    // The parent size is copied once when the control is built; later size changes
                    // reach only the image source model and Width/Height.
                    newItem.Marker.ParentWidth = ImageSourceModel.Width;
                    newItem.Marker.ParentHeight = ImageSourceModel.Height;
                    markerControl.DataContext = newItem;
                    markerControl.SetBinding(MarkerControl.ColorProperty, new Binding
                    {
                        Source = newItem,
                        Mode = BindingMode.TwoWay,
                        Path = new PropertyPath(nameof(newItem.Color))
                    });

                    // OneWayToSource: the control writes its selection into the view model and
                    // never reads it back. Color and visibility are two-way.
                    markerControl.SetBinding(MarkerControl.IsSelectedProperty, new Binding
                    {
                        Source = newItem,
                        Mode = BindingMode.OneWayToSource,
                        Path = new PropertyPath(nameof(newItem.IsSelected))
                    });
                    markerControl.SetBinding(MarkerControl.IsMarkerVisibleProperty, new Binding
                    {
                        Source = newItem,
                        Mode = BindingMode.TwoWay,
                        Path = new PropertyPath(nameof(newItem.IsVisible))
                    });
                    MarkerControls.Add(markerControl);
                }
            }
        }
        /// <summary>
        /// Disposes each view model, then detaches the handler before clearing Markers, so the
        /// Reset from the clear is not handled; that is why MarkerControls is cleared here too.
        /// </summary>
        public void Dispose()
        {
            foreach (MarkerViewModel marker in Markers)
            {
                marker.Dispose();
            }
            Markers.CollectionChanged -= MarkersVm_CollectionChanged;
            Markers?.Clear();
            MarkerControls.Clear();

        }
    }
}
