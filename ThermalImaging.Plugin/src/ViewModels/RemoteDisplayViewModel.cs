/*
 * Shows a live picture from an IRemoteToolType and forwards remote-control input to it. Initialize
 * picks the frame source once: either a streamable device from GetWiFiStreamableDevice pushes
 * bitmaps into OnDataReceived, or the tool listens for frames and a 50 ms DispatcherTimer pulls
 * the newest one. Both paths set Source and CameraStatusMessage. Button commands call the tool
 * directly. Mouse commands are mapped from the displayed image into 640x480 camera coordinates,
 * using the size from ImageLoadedCommand, and are sent only in desktop-control mode. Closing stops
 * the active frame source and, unless the camera was powered off, turns remote control off again.
 */
using Catel.Collections;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Utils;
using ZenmeRex.UserControls;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Utils;
using BriviFen.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;

namespace ThermalImaging.Plugin.ViewModels
{
    /// <summary>
    /// Frame-source startup and shutdown hang on the overridden Initialize and OnClosing. Dispose
    /// also stops the timer, and it releases the streaming cancellation source, which OnClosing
    /// only cancels.
    /// </summary>
    public class RemoteDisplayViewModel : ThermalImagingPluginViewModelBase, IDisposable
    {
        /// <summary>
        /// Leaves the tool, services, timer handler and commands unset; only the constructor taking
        /// a tool wires them up. The timer object exists from the field initializer but is not
        /// started here.
        /// </summary>
        public RemoteDisplayViewModel()
        {
        }

        /// <summary>
        /// The camera that the device commands, the frame polling and the mode changes talk to; the
        /// main constructor refuses null.
        /// </summary>
        protected IRemoteToolType _toolType;
        private bool _isDesktopControl;
        /// <summary>
        /// Starts true, but the tool is only told through DisplayGraphics when the property is set,
        /// not at construction.
        /// </summary>
        private bool _displayGraphics = true;
        private ImageSource _source;

        private bool _isPlayVisible = false;

        private bool _isExpanded = false;
        /// <summary>
        /// Polls the tool for frames; created with the field, started in the main constructor,
        /// stopped in OnClosing and Dispose.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Size of the displayed image element as reported by ImageLoadedCommand. Both stay 0 until
        /// that command runs, and MouseToCameraCoordinates maps clicks against them.
        /// </summary>
        private double _imageHeight;
        private double _imageWidth;
        private string _fPS;
        private readonly IApplicationMessageService _messageService;
        private string _cameraStatusMessage;

        #region WiFi SDK Streaming Fields
        /// <summary>
        /// Created by StartWiFiSDKStreaming; OnClosing cancels it, and Dispose cancels and disposes
        /// it.
        /// </summary>
        private CancellationTokenSource _streamingCancellationTokenSource;
        /// <summary>
        /// The task returned by StartStreaming; Dispose releases it only once it has completed.
        /// </summary>
        private Task _streamingTask;
        #endregion
        private WindowState _remoteControlWindowState = WindowState.Normal;
        private int _remoteGridSpan = 1;
        /// <summary>
        /// Cleared by PowerCommandMethod so that OnClosed does not send SetToRemoteControl(false)
        /// to a camera that has been powered off.
        /// </summary>
        private bool _isCameraOn = true;
        /// <summary>
        /// Set once in Initialize. When true, Timer_Tick does nothing, and OnClosing cancels the
        /// stream instead of stopping the tool's listener.
        /// </summary>
        private bool _useWiFiSDKStreaming = false;
        private readonly IMembershipService _membershipService;
        private readonly ISoftwareUpdateManager _softwareUpdateManager;
        private readonly IMixPanelAnalytics _analyticsService;
        private readonly IApplicationAuthenticationProvider _authenticationProvider;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        /// <summary>
        /// Event names that GetLogTrack writes to analytics when desktop control is switched on or
        /// off.
        /// </summary>
        private const string REMOTE_CONTROL = "Remote Control";
        private const string DEVICE_MIRROR_MODE = "Device Mirror Mode";

        /// <summary>
        /// Wires the timer and commands to the tool, resolves the services, then sets the initial
        /// status and mode.
        /// </summary>
        public RemoteDisplayViewModel(IRemoteToolType toolType, string cameraModel = null)
        {
            // A null tool is refused here because the timer tick and the IsDesktopControl
            // assignment at the end both call into it.
            if (toolType == null) throw new InvalidOperationException();

            _toolType = toolType;
            // 50 ms gives about 20 polls per second. The timer runs from construction, so ticks
            // before Initialize use the polling path because _useWiFiSDKStreaming is still false.
            timer.Interval = TimeSpan.FromMilliseconds(50);
            timer.Tick += Timer_Tick;
            timer.Start();

            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();

            //Commands for the Paly Screen
            this.SaveCommand = new RelayCommand((object param) => SaveCommandMethod());
            this.PauseCommand = new RelayCommand((object param) => PauseCommandMethod());
            this.HomeCommand = new RelayCommand((object param) => HomeCommandMethod());
            this.LeftCommand = new RelayCommand((object param) => LeftCommandMethod());
            this.RightCommand = new RelayCommand((object param) => RightCommandMethod());
            this.TopCommand = new RelayCommand((object param) => TopCommandMethod());
            this.BottomCommand = new RelayCommand((object param) => BottomCommandMethod());
            this.LaserPressCommand = new RelayCommand((object Param) => LaserPressCommandMethod());
            this.LaserReleaseCommand = new RelayCommand((object param) => LaserReleaseCommandMethod());
            this.TriggerCommand = new RelayCommand((object param) => TriggerCommandMethod());
            this.PlayCommand = new RelayCommand((object param) => PlayCommandMethod());
            this.ExpandRemoteControlCommand = new RelayCommand((object param) => ExpandRemoteControlCommandMethod());
            this.CollapseRemoteControlCommand = new RelayCommand((object param) => CollapseRemoteControlCommandMethod());

            //Commands for the Remote control Screen
            this.F1Command = new RelayCommand((object Param) => F1CommandMethod());
            this.F2Command = new RelayCommand((object param) => F2CommandMethod());
            this.F3Command = new RelayCommand((object param) => F3CommandMethod());
            // Only the mouse and image-loaded commands pass their parameter on; the others ignore
            // it.
            this.MouseDownCommand = new RelayCommand((object param) => MouseDownCommandMethod(param));
            this.MouseUpCommand = new RelayCommand((object param) => MouseUpCommandMethod(param));
            this.MouseMoveCommand = new RelayCommand((object param) => MouseMoveCommandMethod(param));
            this.ImageLoadedCommand = new RelayCommand((object param) => ImageLoadedCommandMethod(param));

            this.TorchCommand = new RelayCommand((object param) => TorchCommandMethod());
            this.SelmetraConectCommand = new RelayCommand((object param) => SelmetraConectCommandMethod());
            this.MemoryCommand = new RelayCommand((object param) => MemoryCommandMethod());
            this.ZoomCommand = new RelayCommand((object param) => ZoomCommandMethod());
            this.IrfusionCommand = new RelayCommand((object param) => IrfusionCommandMethod());
            this.AutoManualCommand = new RelayCommand((object param) => AutoManualCommandMethod());
            this.RescaleCommand = new RelayCommand((object param) => RescaleCommandMethod());
            this.PowerCommand = new RelayCommand((object param) => PowerCommandMethod());
            // Shown until the first frame arrives and clears it.
            CameraStatusMessage = LanguageLookup.GetString("CAMERA_INITIALIZING_FRAME");
            // Read once here, so later changes on the tool are not reflected.
            CanRemoteControl = _toolType.CanRemoteControl;
            _softwareUpdateManager = (ISoftwareUpdateManager)this.ServiceLocator.ResolveType(typeof(ISoftwareUpdateManager));
            _membershipService = (IMembershipService)this.ServiceLocator.ResolveType(typeof(IMembershipService));
            _analyticsService = (IMixPanelAnalytics)this.ServiceLocator.ResolveType(typeof(IMixPanelAnalytics));
            var factory = (IFcServicesFactory)this.ServiceLocator.ResolveType(typeof(IFcServicesFactory));
            _mixPanelService = factory.GetFcService<IMixPanelAnalyticsService>();
            _authenticationProvider = (IApplicationAuthenticationProvider)this.ServiceLocator.ResolveType(typeof(IApplicationAuthenticationProvider));
            // CameraModel and the analytics services must be set before IsDesktopControl. Its
            // setter calls LogRemoteActions, which reads them, and also sends
            // SetToRemoteControl(false) to the tool.
            CameraModel = cameraModel;
            IsDesktopControl = false;
        }

        #region Start
        /// <summary>
        /// Chooses the frame source once per view model. SDK streaming is used when a streamable
        /// device is offered and reports CanLiveStream; otherwise the tool's own frame listener
        /// runs and Timer_Tick polls it.
        /// </summary>
        protected override Task Initialize()
        {
            var wifiSDKStreamableDevice = GetWiFiStreamableDevice();
            if (wifiSDKStreamableDevice != null && wifiSDKStreamableDevice.CanLiveStream)
            {
                _useWiFiSDKStreaming = true;
                StartWiFiSDKStreaming(wifiSDKStreamableDevice);
            }else
            {
                // Frames from this listener are picked up by Timer_Tick through GetReDrwanBitmap.
                _toolType?.ListenForFrames();
            }
            return base.Initialize();
        }

        /// <summary>
        /// Returns null here, so this class always uses the tool listener; an override can supply a
        /// device to switch to SDK streaming.
        /// </summary>
        protected virtual ISelmetraStreamableDevice GetWiFiStreamableDevice()
        {
            return null;
        }
        
        /// <summary>
        /// Starts a full-screen mirror stream that calls OnDataReceived for each bitmap and can be
        /// stopped through the token; the continuation only logs the outcome.
        /// TaskScheduler.FromCurrentSynchronizationContext needs a current synchronization context,
        /// such as the UI thread's, or it throws.
        /// </summary>
        private void StartWiFiSDKStreaming(ISelmetraStreamableDevice streamableDevice)
        {
            _streamingCancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _streamingCancellationTokenSource.Token;
            _streamingTask = streamableDevice.StartStreaming(OnDataReceived,MirrorMode.FullScreenview,cancellationToken);

            _streamingTask.ContinueWith(task =>
            {
                switch (task.Status)
                {
                    case TaskStatus.Canceled:
                        ZenmeRexLogger.Logger.LogDebug("Streaming has been stopped");
                        break;
                    case TaskStatus.RanToCompletion:
                        ZenmeRexLogger.Logger.LogDebug("Streaming completed successfully");
                        break;
                    case TaskStatus.Faulted:
                        if (task.Exception != null)
                        {
                            var exception = task.Exception;
                            // Inner exceptions are logged only when the aggregate holds exactly
                            // one; with two or more, nothing is logged.
                            if (exception?.InnerExceptions.Count == 1)
                            {
                                foreach (var ex in exception.InnerExceptions)
                                {
                                    ZenmeRexLogger.Logger.LogException("Streaming exception", ex);
                                }
                            }
                        }
                        break;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Streaming callback. A bitmap replaces Source and clears the status; a null bitmap clears
        /// Source and shows the initializing message.
        /// </summary>
        private void OnDataReceived(Bitmap bitmap)
        {
            if (bitmap != null)
            {
                var imageSource = bitmap.ConvertIsiImageToBitmapImage();
                // Freezing makes the image immutable so WPF can render it even when it was created
                // on another thread.
                imageSource.Freeze();
                Source = imageSource;
                CameraStatusMessage = string.Empty;
            }
            else
            {
                CameraStatusMessage = LanguageLookup.GetString("CAMERA_INITIALIZING_FRAME");
                Source = null;
            }
        }

        #endregion

        /// <summary>
        /// Passes the chosen path to the tool's Save. A null or empty name, or a missing tool, does
        /// nothing.
        /// </summary>
        void Save(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return;

            if (this._toolType == null)
                return;


            _toolType.Save(fileName);
        }


        /// <summary>
        /// Runs every 50 ms on the dispatcher thread in polling mode. It copies the tool's FPS,
        /// then shows the newest redrawn bitmap or, when none is ready, a status message.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (!_useWiFiSDKStreaming)
            {
                var bitmap = _toolType.GetReDrwanBitmap();
                FPS = _toolType.FPS;

                // When there is no bitmap, IsConnected decides the message: disconnected shows
                // CAMERA_DISCONNECTED, and connected but empty shows CAMERA_INITIALIZING_FRAME.
                // Both clear Source so no stale frame stays on screen.
                if (bitmap != null)
                {
                    var imageSource = bitmap.ConvertIsiImageToBitmapImage();
                    imageSource.Freeze();
                    Source = imageSource;
                    CameraStatusMessage = string.Empty;
                }
                else if (!_toolType.IsConnected())
                {
                    CameraStatusMessage = LanguageLookup.GetString("CAMERA_DISCONNECTED");
                    Source = null;
                }
                else
                {
                    CameraStatusMessage = LanguageLookup.GetString("CAMERA_INITIALIZING_FRAME");
                    Source = null;
                }
            }
        }


        /// <summary>
        /// Pushes the overlay choice to the tool; does nothing when there is no tool.
        /// </summary>
        private void UpdateGraphicsOption(bool showGraphics)
        {
            if (this._toolType == null)
                return;

            _toolType.ShouldShowGraphics = showGraphics;
        }

        /// <summary>
        /// Every set is forwarded to the tool, even when the value has not changed.
        /// </summary>
        public bool DisplayGraphics
        {
            get { return _displayGraphics; }
            set
            {
                _displayGraphics = value;

                UpdateGraphicsOption(_displayGraphics);

                RaisePropertyChanged("DisplayGraphics");
            }
        }




        /// <summary>
        /// Each set tells the tool whether desktop control is on and logs a Remote Control or
        /// Device Mirror Mode event, with no check for an unchanged value. Mouse commands are
        /// forwarded only while this is true.
        /// </summary>
        public bool IsDesktopControl
        {
            get { return _isDesktopControl; }
            set
            {
                _isDesktopControl = value;
                this._toolType.SetToRemoteControl(value);
                RaisePropertyChanged("IsDesktopControl");

                LogRemoteActions(value);
            }
        }

        public ImageSource Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
                RaisePropertyChanged("Source");
            }
        }

        public bool IsPlayVisible
        {
            get { return _isPlayVisible; }
            set
            {
                _isPlayVisible = value;
                RaisePropertyChanged("IsPlayVisible");
            }
        }


        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// After a Yes confirmation, pauses the tool, shows the play button and asks for a save
        /// path (bmp by default) whose callback calls Save; it then calls Play. Any other answer
        /// changes nothing.
        /// </summary>
        private void SaveCommandMethod()
        {
            var result = _messageService.ShowContinueCancelMessage(SaveCancelMessageButton.Save);

            if (result != MessageResult.Yes)
                return;


            if (this._toolType != null)
            {
                _toolType.Pause();
                IsPlayVisible = true;

                PersistanceUtilites.GetSavePath(LanguageLookup.GetString("FILESPEC_DESCRIPTION_JPG_BMP"),
                                                                                                        "bmp", "",
                                                        t => { Save(t); });

                _toolType.Play();
            }
        }

        public string FPS
        {
            get { return _fPS; }
            set
            {
                _fPS = value;
                RaisePropertyChanged("FPS");
            }
        }

        /// <summary>
        /// Pause Play screen
        /// </summary>
        private void PauseCommandMethod()
        {
            IsPlayVisible = true;
            _toolType.Pause();
        }

        /// <summary>
        /// Play screen
        /// </summary>
        private void PlayCommandMethod()
        {
            IsPlayVisible = false;
            _toolType.Play();
        }

        /// <summary>
        /// This and the following Home, arrow, laser, F-key and camera-button handlers each make
        /// one tool call, with no checks or confirmation.
        /// </summary>
        private void HomeCommandMethod()
        {
            this._toolType.SetToHome();
        }

        private void LeftCommandMethod()
        {
            _toolType.SetToLeftArrow();
        }

        private void RightCommandMethod()
        {
            _toolType.SetToRightArrow();
        }

        private void TopCommandMethod()
        {
            _toolType.SetToTopArrow();
        }

        private void BottomCommandMethod()
        {
            _toolType.SetToDownArrow();
        }

        private void LaserPressCommandMethod()
        {
            this._toolType.SetLaserPress();
        }

        private void LaserReleaseCommandMethod()
        {
            this._toolType.SetLaserRelease();
        }
        /// <summary>
        /// The trigger needs the same Yes confirmation as saving; any other answer sends nothing.
        /// </summary>
        private void TriggerCommandMethod()
        {
            var result = _messageService.ShowContinueCancelMessage(SaveCancelMessageButton.Save);

            if (result != MessageResult.Yes)
                return;

            _toolType.SetTrigger();
        }

        /// <summary>
        /// Stops only the active frame source: it cancels the SDK stream in streaming mode, and
        /// otherwise stops the tool listener. The timer is stopped in both cases before the base
        /// close runs.
        /// </summary>
        protected override void OnClosing()
        {
            if (_useWiFiSDKStreaming)
            {
                _streamingCancellationTokenSource?.Cancel();
            }else
            {
                if (this._toolType != null)
                {
                    _toolType.StopListeneing();
                }
            }
            timer.Stop();
            base.OnClosing();
        }

        public WindowState RemoteControlWindowState
        {
            get { return _remoteControlWindowState; }
            set
            {
                _remoteControlWindowState = value;
                RaisePropertyChanged("RemoteControlWindowState");
            }
        }

        public int RemoteGridSpan
        {
            get { return _remoteGridSpan; }
            set
            {
                _remoteGridSpan = value;
                RaisePropertyChanged("RemoteGridSpan");
            }
        }

        /// <summary>
        /// Maximizes the remote-control window and sets RemoteGridSpan to 2.
        /// CollapseRemoteControlCommandMethod restores the normal state and a span of 1.
        /// </summary>
        private void ExpandRemoteControlCommandMethod()
        {
            RemoteControlWindowState = WindowState.Maximized;

            RemoteGridSpan = 2;
            IsExpanded = true;
        }
        private void CollapseRemoteControlCommandMethod()
        {
            RemoteControlWindowState = WindowState.Normal;

            RemoteGridSpan = 1;
            IsExpanded = false;
        }

        private void F1CommandMethod()
        {
            _toolType.SetToF1();
        }

        private void F2CommandMethod()
        {
            _toolType.SetToF2();
        }

        private void F3CommandMethod()
        {
            _toolType.SetToF3();
        }

        private void TorchCommandMethod()
        {
            _toolType.SetToTorch();
        }
        private void SelmetraConectCommandMethod()
        {
            _toolType.SetToZenmeRex();
        }
        private void MemoryCommandMethod()
        {
            _toolType.SetToMemory();
        }
        private void ZoomCommandMethod()
        {
            _toolType.SetToZoom();
        }
        private void IrfusionCommandMethod()
        {
            _toolType.SetToIrFusion();
        }
        private void AutoManualCommandMethod()
        {
            _toolType.SetToAutoManual();
        }
        private void RescaleCommandMethod()
        {
            _toolType.SetToReScale();
        }

        /// <summary>
        /// Expects an object array holding the image width at index 0 and the height at index 1,
        /// both convertible to double. A null parameter keeps the previous size.
        /// </summary>
        private void ImageLoadedCommandMethod(object value)
        {
            if (value != null)
            {
                var arrayValue = (object[])value;
                _imageWidth = Convert.ToDouble(arrayValue[0]);
                _imageHeight = Convert.ToDouble(arrayValue[1]);
            }
        }

        /// <summary>
        /// Forwarded only in desktop-control mode, and only when the converted point lies inside
        /// the camera picture.
        /// </summary>
        private void MouseDownCommandMethod(object mouseEventArgs)
        {
            if (IsDesktopControl && mouseEventArgs != null)
            {
                var eventArgs = mouseEventArgs as MouseEventArgs;
                var mouseToCameraEventArgs = MouseToCameraCoordinates(eventArgs);
                // -1,-1 is the marker that MouseToCameraCoordinates returns for a point outside
                // the picture.
                if (mouseToCameraEventArgs.X != -1 && mouseToCameraEventArgs.Y != -1)
                {
                    _toolType.SendMouseDownEvents(mouseToCameraEventArgs);
                }
            }
        }

        private void MouseUpCommandMethod(object mouseEventArgs)
        {
            if (IsDesktopControl && mouseEventArgs != null)
            {
                var eventArgs = mouseEventArgs as MouseEventArgs;
                var mouseToCameraEventArgs = MouseToCameraCoordinates(eventArgs);
                if (mouseToCameraEventArgs.X != -1 && mouseToCameraEventArgs.Y != -1)
                {
                    _toolType.SendMouseUpEvents(mouseToCameraEventArgs);
                }
            }
        }

        /// <summary>
        /// Moves are sent only while the left button is held, so hovering produces no camera input.
        /// </summary>
        private void MouseMoveCommandMethod(object mouseEventArgs)
        {
            if (IsDesktopControl && mouseEventArgs != null)
            {
                var eventArgs = mouseEventArgs as MouseEventArgs;

                // Button is a flags value, so the AND tests the left bit even when other buttons
                // are also down.
                if ((eventArgs.Button & System.Windows.Forms.MouseButtons.Left) != 0)
                {
                    var mouseToCameraEventArgs = MouseToCameraCoordinates(eventArgs);

                    if (mouseToCameraEventArgs.X != -1 && mouseToCameraEventArgs.Y != -1)
                    {
                        _toolType.SendMouseMoveEvents(mouseToCameraEventArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Treats the image element as a 4:3 picture centered inside it with bars on two sides. It
        /// finds that picture's rectangle and rescales a point inside it to 640x480 camera pixels;
        /// points in the bars come back as -1,-1. Button, Clicks and Delta are copied unchanged.
        /// </summary>
        private MouseEventArgs MouseToCameraCoordinates(MouseEventArgs mouseEventArgs)
        {
            var imageSize = new Size();
            imageSize.Width = Convert.ToInt32(_imageWidth);
            imageSize.Height = Convert.ToInt32(_imageHeight);

            var aspectRatio = (double)imageSize.Width / imageSize.Height;

            var displayImageSize = new Size();
            var offset = new Point();

            // Wider than about 4:3 means bars on the left and right. For an 800x480 element the
            // picture is 480*640/480 = 640 wide and offset.X = (800-640)/2 = 80. An exactly 4:3
            // element also lands here, with offset 0.
            if (aspectRatio > 1.33)
            {
                displayImageSize.Width = (int)(imageSize.Height * 640.0 / 480.0);
                displayImageSize.Width = Math.Max(displayImageSize.Width, 0);
                displayImageSize.Width = Math.Min(displayImageSize.Width, imageSize.Width);
                displayImageSize.Height = imageSize.Height;
                offset.X = (int)((imageSize.Width - displayImageSize.Width) / 2.0);
                offset.X = Math.Max(offset.X, 0);
                offset.X = Math.Min(offset.X, imageSize.Width);
                offset.Y = 0;
            }
            else
            {
                // Narrower or taller means bars on the top and bottom. For a 640x600 element the
                // picture height is 640*480/640 = 480 and offset.Y = (600-480)/2 = 60.
                displayImageSize.Width = imageSize.Width;
                displayImageSize.Height = (int)(imageSize.Width * 480.0 / 640.0);
                displayImageSize.Height = Math.Max(displayImageSize.Height, 0);
                displayImageSize.Height = Math.Min(displayImageSize.Height, imageSize.Height);
                offset.X = 0;
                offset.Y = (int)((imageSize.Height - displayImageSize.Height) / 2.0);
                offset.Y = Math.Max(offset.Y, 0);
                offset.Y = Math.Min(offset.Y, imageSize.Height);
            }

            Point convertedPoint = new Point();

            // The edges themselves count as inside, so a point exactly on the right or bottom edge
            // is still converted.
            if (mouseEventArgs.X < offset.X ||
                mouseEventArgs.X > offset.X + displayImageSize.Width ||
                mouseEventArgs.Y < offset.Y ||
                mouseEventArgs.Y > offset.Y + displayImageSize.Height)
            {
                convertedPoint.X = -1;
                convertedPoint.Y = -1;
            }
            else
            {
                var masterPoint = new Point();
                masterPoint.X = mouseEventArgs.X - offset.X;
                masterPoint.X = Math.Max(masterPoint.X, 0);
                masterPoint.Y = mouseEventArgs.Y - offset.Y;
                masterPoint.Y = Math.Max(masterPoint.Y, 0);

                // Continuing the 800x480 case, a click at (400,240) becomes (320,240) inside the
                // picture and maps to (320/640*640, 240/480*480) = (320,240). A click at x 50 is
                // left of offset 80 and yields -1,-1.
                convertedPoint.X = (int)(masterPoint.X / (double)displayImageSize.Width * 640.0);
                convertedPoint.X = Math.Max(convertedPoint.X, 0);
                // The clamps to 639 and 479 keep edge clicks, which scale to 640 or 480, inside
                // the camera's pixel range.
                convertedPoint.X = Math.Min(convertedPoint.X, 639);
                convertedPoint.Y = (int)(masterPoint.Y / (double)displayImageSize.Height * 480.0);
                convertedPoint.Y = Math.Max(convertedPoint.Y, 0);
                convertedPoint.Y = Math.Min(convertedPoint.Y, 479);
            }

            var convertedMouseEventArgs = new MouseEventArgs(mouseEventArgs.Button, mouseEventArgs.Clicks, convertedPoint.X, convertedPoint.Y, mouseEventArgs.Delta);

            return convertedMouseEventArgs;
        }

        /// <summary>
        /// Powers the camera off, then closes this view model.
        /// </summary>
        private void PowerCommandMethod()
        {
            // Power OFF command 
            _toolType.SetToPower();
            // Must be cleared before CloseViewModel so that OnClosed skips turning off remote
            // control on the powered-off camera.
            _isCameraOn = false;

            // Close View Model

            this.CloseViewModel(true);
        }

        /// <summary>
        /// Any exception from building or sending the analytics event is logged and swallowed, so
        /// it does not escape the IsDesktopControl setter.
        /// </summary>
        private void LogRemoteActions(bool isRemote)
        {
            try
            {
                var logTrack = GetLogTrack(isRemote);
                _analyticsService.LogAsync(LogTypes.REMOTE_DISPLAY, logTrack);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("LogRemoteActions", ex);
            }
        }
        /// <summary>
        /// Builds the event named by the mode and merges super-set, product and tool properties.
        /// The tool list holds one entry pairing CameraModel, which may be null, with an empty
        /// string.
        /// </summary>
        private LogTrack GetLogTrack(bool isRemote)
        {
            var logTrack = new LogTrack { Event = isRemote ? REMOTE_CONTROL : DEVICE_MIRROR_MODE };

            var appVersion = _softwareUpdateManager.CurrentInstalledVersion();

            var properties = new Dictionary<string, object>();
            properties.AddRange(_mixPanelService.GetSuperSetInformation());
            properties.AddRange(_mixPanelService.GetProductInformation());
            properties.AddRange(_mixPanelService.GetToolsInformation(new List<Tuple<string, string>>
            {
                new Tuple<string, string>(this.CameraModel, string.Empty)
            }));

            logTrack.Properties = properties;
            return logTrack;
        }

        /// <summary>
        /// Takes the camera out of desktop control when the view closes, unless PowerCommandMethod
        /// marked it off; a null tool is skipped.
        /// </summary>
        protected override void OnClosed(bool? result)
        {
            if (_isCameraOn)
                _toolType?.SetToRemoteControl(false);

            base.OnClosed(result);
        }

        public System.Windows.Input.ICommand PowerCommand { get; }
        public System.Windows.Input.ICommand TorchCommand { get; }
        public System.Windows.Input.ICommand SelmetraConectCommand { get; }
        public System.Windows.Input.ICommand MemoryCommand { get; }
        public System.Windows.Input.ICommand ZoomCommand { get; }
        /// <summary>
        /// The Irfusion and Rescale commands have protected setters so a derived view model can
        /// replace them; the others are fixed after construction.
        /// </summary>
        public System.Windows.Input.ICommand IrfusionCommand { get; protected set; }
        public System.Windows.Input.ICommand AutoManualCommand { get; }
        public System.Windows.Input.ICommand RescaleCommand { get; protected set; }
        public System.Windows.Input.ICommand ImageLoadedCommand { get; }
        public System.Windows.Input.ICommand MouseDownCommand { get; }
        public System.Windows.Input.ICommand MouseUpCommand { get; }
        public System.Windows.Input.ICommand MouseMoveCommand { get; }
        public System.Windows.Input.ICommand F1Command { get; }
        public System.Windows.Input.ICommand F2Command { get; }
        public System.Windows.Input.ICommand F3Command { get; }
        public System.Windows.Input.ICommand CollapseRemoteControlCommand { get; }
        public System.Windows.Input.ICommand ExpandRemoteControlCommand { get; }
        public System.Windows.Input.ICommand PlayCommand { get; }
        public System.Windows.Input.ICommand SaveCommand { get; }
        public System.Windows.Input.ICommand PauseCommand { get; }
        public System.Windows.Input.ICommand HomeCommand { get; }
        public System.Windows.Input.ICommand LeftCommand { get; }
        public System.Windows.Input.ICommand RightCommand { get; }
        public System.Windows.Input.ICommand TopCommand { get; }
        public System.Windows.Input.ICommand BottomCommand { get; }
        public System.Windows.Input.ICommand LaserPressCommand { get; }
        public System.Windows.Input.ICommand LaserReleaseCommand { get; }
        public System.Windows.Input.ICommand TriggerCommand { get; }

        public string CameraStatusMessage
        {
            get { return _cameraStatusMessage; }
            set
            {
                _cameraStatusMessage = value;
                RaisePropertyChanged("CameraStatusMessage");
            }
        }

        /// <summary>
        /// Copied from the tool in the constructor.
        /// </summary>
        public bool CanRemoteControl { get; }
        public string CameraModel { get; set; }

        /// <summary>
        /// Stops the timer and releases streaming resources. The task is disposed only when
        /// completed, because Task.Dispose throws for a task that is still running; an unfinished
        /// task stays referenced. Fields are nulled so a second call skips them.
        /// </summary>
        public virtual void Dispose()
        {
            timer.Stop();
            if (_streamingTask != null && _streamingTask.IsCompleted)
            {
                _streamingTask.Dispose();
                _streamingTask = null;
            }
            // The source is cancelled before it is disposed, so a stream that is still running
            // sees the cancellation.
            if (_streamingCancellationTokenSource != null)
            {
                _streamingCancellationTokenSource.Cancel();
                _streamingCancellationTokenSource.Dispose();
                _streamingCancellationTokenSource = null;
            }
        }
    }
}
