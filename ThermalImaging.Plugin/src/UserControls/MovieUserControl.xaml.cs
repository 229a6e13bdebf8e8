/*
 * Plays an infrared movie's AVI stream in a MediaElement and lays an infrared overlay bitmap over
 * it, kept in step with the video position. Setting Movie writes the AVI to a temp file when the
 * movie has no file name of its own, then loads it; MediaOpened reads the duration, trims the
 * frame map to it and positions the player. While the timer runs it reads the player position,
 * binary-searches the frame map for the IR frame covering it and asks the movie for that frame's
 * overlays. Buttons and bound properties drive play, pause, stepping, seeking, speed and volume,
 * and report back through StateChange and the Frame, Speed and Volume commands. A capture path
 * renders the player to a bitmap and exports it as an IS2 file for the current frame.
 */
using System; using System.Collections.Generic; using System.Diagnostics; using System.IO; using System.Threading; using System.Threading.Tasks; using System.Windows; using System.Windows.Controls; using System.Windows.Data; using System.Windows.Media; using System.Windows.Media.Imaging; using ThermalImaging.Plugin.Views; using System.Runtime.InteropServices; using System.Windows.Input; using Selmetra.Thermography.IRAccess; using Catel.MVVM; using ZenmeRex.Logger; using Selmetra.Thermography.SmartView.Components; using System.Text; using ZenmeRex.Language; using System.Windows.Threading;
using Selmetra.Thermography.SmartView; using ZenmeRex.Utils; using ZenmeRex.UserControls;

namespace ThermalImaging.Plugin.UserControls
{
	/// <summary>
	/// Interaction logic for MovieUserControl.xaml
	/// </summary>
	public partial class MovieUserControl : UserControl
	{
		/// <summary>
		/// Play state that decides which transport buttons SetMovieButtons enables; unplayable
		/// turns off stepping, speed and end buttons and shows both play and pause.
		/// </summary>
		public enum moviePlayState
		{
			playing,
			pausedBeginning,
			pausedMiddle,
			pausedEnd,
			unplayable
		}
		/// <summary>
		/// Problem recorded through CurrentException; setting any value, noProblem included, forces
		/// the play state to unplayable until something sets a new state.
		/// </summary>
		public enum exceptionTypes
		{
			noProblem,
			notEnoughDsk,
			failedTempFile,
			corruptedFile,
			unplayableVideo
		}
		/// <summary>
		/// Result of the last media load: MediaOpened sets loadSuccessful and MediaFailed sets
		/// loadFailed. The transport and capture handlers go through HandleMovieLoadStatus and do
		/// nothing unless it is loadSuccessful.
		/// </summary>
		public enum movieLoadStatus
		{
			unknown,
			loadSuccessful,
			loadFailed
		}
		public static readonly DependencyProperty IsiImageProperty = DependencyProperty.Register("ISIImage", typeof(IsiImage), typeof(MovieUserControl));
		/// <summary>
		/// Changing Movie calls SetMovieValue, which stops playback and hands the new movie to
		/// ConvertAvItoFile.
		/// </summary>
		public static readonly DependencyProperty MovieProperty = DependencyProperty.Register("Movie", typeof(Selmetra.Thermography.IRAccess.IRMovie), typeof(MovieUserControl), new PropertyMetadata(OnSourceChanged));
		/// <summary>
		/// Bindable mirror of CurrentPlayState; its change callback copies an outside value into
		/// CurrentPlayState only when the control is neither playing nor paused in the middle.
		/// </summary>
		public static readonly DependencyProperty CurrentPlayingStateProperty = DependencyProperty.Register("CurrentPlayingState", typeof(moviePlayState), typeof(MovieUserControl), new PropertyMetadata(moviePlayState.pausedBeginning, OnCurrentPlayingStateChange));
		/// <summary>
		/// Registered under the name MovieDetailsChanged; any change redraws the overlay for the
		/// current frame, but only while nothing is playing.
		/// </summary>
		public static readonly DependencyProperty MovieDetailsProperty = DependencyProperty.Register("MovieDetailsChanged", typeof(bool), typeof(MovieUserControl), new PropertyMetadata(OnMovieDetailsChange));
		/// <summary>
		/// Lets a binding start or stop playback; the change callback decides whether PlayPauseAvi
		/// runs.
		/// </summary>
		public static readonly DependencyProperty IsVideoPlayingProperty = DependencyProperty.Register("IsVideoPlaying", typeof(bool), typeof(MovieUserControl), new PropertyMetadata(OnIsVideoPlayingChanged));
		/// <summary>
		/// Screen rotation in degrees; the capture path swaps width and height for it and turns the
		/// saved bitmap back.
		/// </summary>
		public static readonly DependencyProperty DegreesOfRotationProperty = DependencyProperty.Register("DegreesOfRotation", typeof(float), typeof(MovieUserControl));

		public enum controlToRotate
		{
			movie,
			IRpicture,
			markupPicture
		}
		public enum verticalMovement
		{
			noMovement,
			moveUp,
			moveDown
		}
		/// <summary>
		/// Only copies the index into _currentIrFrameNumber; it neither moves the player nor
		/// redraws the overlay.
		/// </summary>
		public static readonly DependencyProperty CurrentFrameIndexProperty = DependencyProperty.Register("CurrentFrameIndex", typeof(int), typeof(MovieUserControl), new PropertyMetadata(OnCurrentFrameIndexChange));
		/// <summary>
		/// Speed label such as "-2x" or "1.5x"; the change callback parses it and sets the player's
		/// SpeedRatio.
		/// </summary>
		public static readonly DependencyProperty CurrentSpeedProperty = DependencyProperty.Register("CurrentSpeed", typeof(string), typeof(MovieUserControl), new PropertyMetadata(OnCurrentSpeedChange));
		public static readonly DependencyProperty CurrentVolumeProperty = DependencyProperty.Register("CurrentVolume", typeof(double), typeof(MovieUserControl), new PropertyMetadata(OnCurrentVolumeChange));
		/// <summary>
		/// Seeking from outside: the change callback moves the player, then refreshes the time text
		/// and the slider.
		/// </summary>
		public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(TimeSpan), typeof(MovieUserControl), new PropertyMetadata(OnPositionChange));

		private moviePlayState _currentPlayState = moviePlayState.pausedBeginning;
		private exceptionTypes _currentException = exceptionTypes.noProblem;
		private movieLoadStatus _currentMovieLoadStatus = movieLoadStatus.unknown;
		/// <summary>
		/// Reload attempts made by MediaFailed for the current movie; ConvertAvItoFile resets it.
		/// </summary>
		private int _movieLoadRetryCount = 0;
		/// <summary>
		/// After 20 failed reloads of the same file MediaFailed stops reloading and handles the
		/// failure instead.
		/// </summary>
		private const int MaxMovieLoadRetries = 20;
		/// <summary>
		/// Keeps the final failure handling in MediaFailed to one run per ConvertAvItoFile call.
		/// </summary>
		private bool _movieLoadFailureHandled = false;

		private int _durationInMinutes;
		private int _durationInSeconds;
		private int _durationInMilleseconds;
		/// <summary>
		/// Natural duration minus 1 ms, set in MediaOpened; it is the slider maximum and the
		/// reference for every end-of-movie test.
		/// </summary>
		private int _totalDurationInMilleseconds;
		/// <summary>
		/// Last player position read by the timer or CalculateCurrentPosition, in milliseconds; the
		/// stepping handlers and the slider use it.
		/// </summary>
		private int _currentVideoPositionInMilleseconds;
		private bool _firstTimeOpen = true;
		private bool _movieOpenedOk = false;
		private DispatcherTimer _dispatcherTimer;
		private string _tempPathforAvi;
		/// <summary>
		/// Temp AVI written from the movie blob; null when the movie plays from its own file or
		/// after DeleteTempAvIfile removed it.
		/// </summary>
		private string _tempFullPathforAvi;
		private bool _atEndOfAvi = false;
		private bool _atStartOfAvi = false;
		private bool _aviIsPlaying = false;
		/// <summary>
		/// Start time in ms of each IR frame, read with GetMSReading; binary search needs the
		/// entries ascending. Null means the movie has no IR frames, so time-based stepping is used
		/// and no overlay is drawn.
		/// </summary>
		private Selmetra.Thermography.IRAccess.FrameMapEntry[] _frameMap = null;
		/// <summary>
		/// IR frame index matching the video; int.MaxValue means no frame yet, which
		/// SetInfraredFileSource treats as frame 0.
		/// </summary>
		private int _currentIrFrameNumber = 0;
		private double _originalAviWidth = 0;
		private double _originalAviHeight = 0;
		/// <summary>
		/// Top-left of the IR image inside the AVI frame, taken from the first overlay frame;
		/// IRRootRectangle starts its rectangle there.
		/// </summary>
		private Point IRLocWithinAVI;
		private System.Drawing.Size IRsize;
		private System.Drawing.Size MUsize;
		/// <summary>
		/// Player speed captured in MediaOpened; the timer and PlayPauseAvi fall back to it.
		/// </summary>
		private double _startingSpeedRatio = 1.0;
		/// <summary>
		/// Speed to restore when play starts; the speed buttons and the near-end slowdown in the
		/// timer update it.
		/// </summary>
		private double _savedSpeedRatio = 1.0;
		/// <summary>
		/// Start time of the last kept IR frame, or duration minus 100 ms without a frame map;
		/// shown as the duration text and used as the end seek target.
		/// </summary>
		private int _lastFrameTimeMs = 0;
		public const float XposAdjust = 0.96f;
		public const float YposAdjust = 0.9580838f;
		/// <summary>
		/// Last path passed to PrepareToPlay; reloads after a failure or a freeze use it, and
		/// MovieFileName falls back to it.
		/// </summary>
		private string _reloadFilePath = "";
		/// <summary>
		/// Set by HandleFrozenMediaElement so that MediaOpened restarts playback on the fresh
		/// player.
		/// </summary>
		private bool _reloadingMediaElement = false;
		private Rect _borderRootRectangle;
		private Rect _movieRootRectangle;
		private Rect _irRootRectangle;
		/// <summary>
		/// Reloads made for a frozen player, capped at reloadRetryMax; reset as soon as the
		/// position is seen advancing.
		/// </summary>
		private int _reloadRetryCount = 0;
		/// <summary>
		/// Frame last drawn with the full marker overlay, -1 before the first;
		/// SynchronizeOverlaysWithAvi compares against it to choose a lighter redraw.
		/// </summary>
		private int _mostRecentlyDisplayedMarkerOverlay = -1;
		/// <summary>
		/// Overlay frames filled by Movie.GetOverlays; allocated on the first draw and refilled in
		/// place afterwards. Element 0's OverlayImage is what the overlay image shows.
		/// </summary>
		private Selmetra.Thermography.IRAccess.IImageFrame[] _frameArray = null;
		private int _displayedIrFrameNumber = int.MaxValue; // need huge number so that initial display always happens
		/// <summary>
		/// Mirrors IsVideoPlaying; the button handlers also set it true while they work, which
		/// keeps OnMovieDetailsChange from redrawing midway.
		/// </summary>
		private bool _isVideoPlaying = false;
		/// <summary>
		/// Direction of the last speed change; SetSpeedRatio needs it because the label 1x maps to
		/// player speed 1.0 after speeding up and 2.0 after slowing down.
		/// </summary>
		private bool _isSpeedUp = true;
		private const double maxSpeedRatio = 4.0;
		/// <summary>
		/// Number shown in the speed label, which differs from the player speed: player 4.0 shows
		/// 2x, 2.0 shows 1.5x or 1x, 1.0 shows 1x or -1.5x, 0.5 shows -2x.
		/// </summary>
		private double _displaySpeedRatio;

		/// <summary>
		/// Length in ms of each sleep while waiting for the player to finish buffering.
		/// </summary>
		private const int aviFrameTime = 1000;
		private const int lastFrameRewind = 1;
		/// <summary>
		/// Used both as a 100 ms pause and as the distance from the end that counts as the last
		/// position of a movie without a frame map.
		/// </summary>
		private const int lastTimeBasedRewind = 100;
		/// <summary>
		/// Cap shared by the frozen-player reloads and the seek retries in setMoviePosition.
		/// </summary>
		private const int reloadRetryMax = 10;
		private TemperatureUnit displayTemperatureUnits = TemperatureUnit.Celcius;
		public double soundVolume;
		private string _currentSpeed;
		/// <summary>
		/// Set when play restarts from the last frame, so PlayPauseAvi skips its second overlay
		/// redraw for that start.
		/// </summary>
		bool _wasAtEndOfAvi = false;

		private const string Minus_2X = "-2x";
		private const string Minus_1_5X = "-1.5x";
		private const string Plus_1X = "1x";
		private const string Plus_1_5X = "1.5x";
		private const string Plus_2X = "2x";

		/// <summary>
		/// Raised by the AviIsPlaying setter with playing or pausedMiddle, and by MediaOpened with
		/// the current state.
		/// </summary>
		public event StateChangeHandler StateChange;
		public delegate void StateChangeHandler(moviePlayState playState);
		/// <summary>
		/// Appended to the Documents folder to form the default IS2 export folder.
		/// </summary>
		private const string FileFolder = @"\SELMETRA";

		/// <summary>
		/// Releases the GDI bitmap handles created in DeleteFrames.
		/// </summary>
		[DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// The slider's mouse-up handler is added with handledEventsToo set, so the release still
		/// arrives after the slider has marked it handled; the polling timer starts here and keeps
		/// ticking.
		/// </summary>
		public MovieUserControl()
		{
			InitializeComponent();
			movieProgressSlider.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(slider_MouseLeftButtonUp), true);
			InitializeDispatcherTimer();
		}

		/// <summary>
		/// Repeats the temp-file and overlay cleanup for a control that was never unloaded; each
		/// step checks its own field, so after Unloaded has run there is nothing left to do.
		/// </summary>
		~MovieUserControl()
		{
			DeleteTempAvIfile();

			if (_frameArray != null)
			{
				DeleteFrames(_frameArray);
				_frameArray = null;
			}
		}

		/// <summary>
		/// Detaches the media events before stopping and closing so no handler runs on a player
		/// being torn down. The field is then nulled, and the collect, finalizer wait and second
		/// collect run before the temp AVI delete below; afterwards the timer field is null too.
		/// </summary>
		private void SelmetraMovieUserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			if (SelmetraMediaPlayer != null)
			{
				SelmetraMediaPlayer.MediaOpened -= SelmetraMediaPlayer_MediaOpened;
				SelmetraMediaPlayer.MediaEnded -= SelmetraMediaPlayer_MediaEnded;
				SelmetraMediaPlayer.MediaFailed -= SelmetraMediaPlayer_MediaFailed;

				SelmetraMediaPlayer.Stop();
				SelmetraMediaPlayer.Source = null;
				SelmetraMediaPlayer.Close();
				SelmetraMediaPlayer = null;
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
			}

			DeleteTempAvIfile();

			if (_frameArray != null)
			{
				DeleteFrames(_frameArray);
				_frameArray = null;
			}

			if (_dispatcherTimer != null)
			{
				_dispatcherTimer.Stop();
				_dispatcherTimer = null;
			}
		}

		/// <summary>
		/// Stops the player and clears its source before deleting the temp AVI. Off the UI thread
		/// that work is only queued with BeginInvoke and the delete goes ahead at once; a failed
		/// delete is ignored and the path is cleared either way, so no second attempt is made.
		/// </summary>
		private void DeleteTempAvIfile()
		{
			if (SelmetraMediaPlayer != null)
			{
				if (SelmetraMediaPlayer.Dispatcher.CheckAccess())
				{
					SelmetraMediaPlayer.Stop();
					SelmetraMediaPlayer.Source = null;
					// Blocks the UI thread for half a second after the source is cleared, before
					// the file delete.
					System.Threading.Thread.Sleep(500);
				}
				else
				{
					SelmetraMediaPlayer.Dispatcher.BeginInvoke(
						DispatcherPriority.Normal, (() =>
						{
							SelmetraMediaPlayer.Stop();
							SelmetraMediaPlayer.Source = null;
							System.Threading.Thread.Sleep(500);
						})
					);
				}
			}

			if (_tempFullPathforAvi != null)
			{
				try
				{
					File.Delete(_tempFullPathforAvi);
				}
				catch
				{
					// ignore as file cleanup is not mission critical
				}
				_tempFullPathforAvi = null;
			}
		}

		/// <summary>
		/// Restarts the polling timer, creating it on first use.
		/// </summary>
		private void InitializeDispatcherTimer()
		{
			if (_dispatcherTimer != null)
				_dispatcherTimer.Stop();
			else
				_dispatcherTimer = new DispatcherTimer();
			// The Tick handler is removed before it is added, so the timer keeps one subscription.
			_dispatcherTimer.Tick -= dispatcherTimer_Tick;
			_dispatcherTimer.Tick += dispatcherTimer_Tick;
			// 5 ms interval; the dispatcher runs ticks no faster than it can serve them, so this
			// means poll as often as possible.
			_dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 5);
			_dispatcherTimer.Start();
		}

		/// <summary>
		/// The cast is null-checked so a callback on another object type does nothing.
		/// </summary>
		private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MovieUserControl c = d as MovieUserControl;
			c?.SetMovieValue();
		}

		private static void OnMovieDetailsChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MovieUserControl c = d as MovieUserControl;
			// Redraws only when the AVI is not playing and no button handler is busy.
			if (!c.AviIsPlaying && !c._isVideoPlaying)
				c.SetInfraredFileSource(c._currentIrFrameNumber, true);
		}

		/// <summary>
		/// Turns a bound play flag into a PlayPauseAvi call. Play is refused at the last IR frame:
		/// with 50 map entries and frame 49, 49 &lt; 49 fails and nothing starts. A false value
		/// pauses only if the AVI is playing.
		/// </summary>
		private static void OnIsVideoPlayingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MovieUserControl c = d as MovieUserControl;
			c._isVideoPlaying = c.IsVideoPlaying;

			if (c._isVideoPlaying && !c.AviIsPlaying)
			{
				int mapLastEntry = c._frameMap != null ? c._frameMap.Length - 1 : 0;
				if (c._frameMap == null || c._currentIrFrameNumber < mapLastEntry)
					c.PlayPauseAvi();
			}
			else if (!c._isVideoPlaying && c.AviIsPlaying)
			{
				c.PlayPauseAvi();
			}
		}

		private static void OnCurrentFrameIndexChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MovieUserControl c = d as MovieUserControl;
			c._currentIrFrameNumber = c.CurrentFrameIndex;
		}

		/// <summary>
		/// The CurrentPlayState setter writes back to CurrentPlayingState only when they differ.
		/// For pausedEnd the loop runs once: the setter mirrors it, this callback copies it back,
		/// and the setter finds them equal and stops.
		/// </summary>
		private static void OnCurrentPlayingStateChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MovieUserControl c = d as MovieUserControl;
			if (c.CurrentPlayState != moviePlayState.playing && c.CurrentPlayState != moviePlayState.pausedMiddle)
				c.CurrentPlayState = c.CurrentPlayingState;
		}

		private static void OnCurrentSpeedChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MovieUserControl c = d as MovieUserControl;
			c._currentSpeed = c.CurrentSpeed;

			double speedValue = Convert.ToDouble(c._currentSpeed.Replace("x", ""));
			c._displaySpeedRatio = speedValue;

			c.GetCurrentSpeedControls();
			c.SetSpeedRatio();
		}
		/// <summary>
		/// Setting the slider value also fires Change_MediaVolume, so VolumeCommand runs as well.
		/// </summary>
		private static void OnCurrentVolumeChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MovieUserControl c = d as MovieUserControl;
			c.soundVolume = c.CurrentVolume;
			c.SelmetraMediaPlayer.Volume = c.CurrentVolume;
			c.volumeSlider.Value = c.CurrentVolume;
			
		}

		/// <summary>
		/// Sets the position directly, then again through setMoviePosition, which retries until the
		/// player reports it; time text and slider follow.
		/// </summary>
		private static void OnPositionChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			MovieUserControl c = d as MovieUserControl;

			c.SelmetraMediaPlayer.Position = c.Position;
			c.setMoviePosition(c.Position);
			c.SelmetraMediaPlayer.UpdateLayout();
			c.CalculateCurrentPosition();
			c.SetProgressBarPosition(c._currentVideoPositionInMilleseconds);
		}

		/// <summary>
		/// Stops a playing AVI before loading; a null Movie leaves the old source in place.
		/// </summary>
		private void SetMovieValue()
		{
			if (AviIsPlaying)
			{
				SelmetraMediaPlayer.Stop();
			}

			if (Movie != null)
			{
				ConvertAvItoFile(Movie);
			}
		}

		/// <summary>
		/// True only after MediaOpened saw a known duration; ConvertAvItoFile sets it false once
		/// loading has started, and play requests before then mark the movie unplayable.
		/// </summary>
		public bool MovieOpenedOK
		{
			get { return _movieOpenedOk; }
			set { _movieOpenedOk = value; }
		}

		/// <summary>
		/// The temp AVI path when there is one, otherwise the last path passed to PrepareToPlay.
		/// </summary>
		public string MovieFileName
		{
			get
			{
				if (string.IsNullOrEmpty(_tempFullPathforAvi))
				{
					return _reloadFilePath;
				}
				return _tempFullPathforAvi;
			}
		}

		/// <summary>
		/// Set by ConvertAvItoFile from the file type or blob size, or by MediaOpened from the
		/// video's natural size when still 0.
		/// </summary>
		public System.Drawing.SizeF OriginalAVISize
		{
			get
			{
				return new System.Drawing.SizeF((float)_originalAviWidth, (float)_originalAviHeight);
			}
		}

		public moviePlayState CurrentPlayState
		{
			get { return _currentPlayState; }
			// Stores the state, mirrors it to the bound property and updates the buttons; every
			// play-state change goes through here.
			set
			{
				_currentPlayState = value;
				if (CurrentPlayingState != value)
					CurrentPlayingState = value;
				SetMovieButtons(_currentPlayState);
			}
		}
		public exceptionTypes CurrentException
		{
			get { return _currentException; }
			// Any value marks the movie unplayable, which also updates the buttons through
			// CurrentPlayState.
			set
			{
				_currentException = value;
				CurrentPlayState = moviePlayState.unplayable;
			}
		}

		public movieLoadStatus CurrentMovieLoadStatus
		{
			get { return _currentMovieLoadStatus; }
			set
			{
				_currentMovieLoadStatus = value;
			}
		}

		public bool AviIsPlaying
		{
			get { return _aviIsPlaying; }
			// StateChange is raised on every set, even when the value is unchanged.
			set
			{
				_aviIsPlaying = value;
				if (StateChange != null)
				{
					StateChange(_aviIsPlaying ? moviePlayState.playing : moviePlayState.pausedMiddle);
				}
			}
		}

		public IsiImage ISIImage
		{
			get { return (IsiImage)GetValue(IsiImageProperty); }
			set { SetValue(IsiImageProperty, value); }
		}

		public IRMovie Movie
		{
			get { return (IRMovie)GetValue(MovieProperty); }
			set { SetValue(MovieProperty, value); }
		}
		public moviePlayState CurrentPlayingState
		{
			get { return (moviePlayState)GetValue(CurrentPlayingStateProperty); }
			set { SetValue(CurrentPlayingStateProperty, value); }
		}

		public bool MovieDetailsChanged
		{
			get { return (bool)GetValue(MovieDetailsProperty); }
			set { SetValue(MovieDetailsProperty, value); }
		}

		public bool IsVideoPlaying
		{
			get { return (bool)GetValue(IsVideoPlayingProperty); }
			set { SetValue(IsVideoPlayingProperty, value); }
		}

		public float DegreesOfRotation
		{
			get { return (float)GetValue(DegreesOfRotationProperty); }
			set { SetValue(DegreesOfRotationProperty, value); }
		}

		public int CurrentFrameIndex
		{
			get { return (int)GetValue(CurrentFrameIndexProperty); }
			set { SetValue(CurrentFrameIndexProperty, value); }
		}

		public string CurrentSpeed
		{
			get { return (string)GetValue(CurrentSpeedProperty); }
			set { SetValue(CurrentSpeedProperty, value); }
		}

		public double CurrentVolume
		{
			get { return (double)GetValue(CurrentVolumeProperty); }
			set { SetValue(CurrentVolumeProperty, value); }
		}

		public TimeSpan Position
		{
			get { return (TimeSpan)GetValue(PositionProperty); }
			set { SetValue(PositionProperty, value); }
		}

		public TemperatureUnit DisplayTemperatureUnits
		{
			get { return displayTemperatureUnits; }
			// While paused with a frame map, a unit change redraws the current frame in the new
			// units.
			set
			{
				displayTemperatureUnits = value;
				if (_frameMap != null)
				{
					if (CurrentPlayState != moviePlayState.unplayable && CurrentPlayState != moviePlayState.playing)
					{
						SetInfraredFileSource(_currentIrFrameNumber, true);
					}
				}
			}
		}

		/// <summary>
		/// Maps the display unit to the unit enum of the IR access library; a value outside the
		/// three cases yields Celsius.
		/// </summary>
		public Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT IRAccessTemperatureUnits
		{
			get
			{
				Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT temperatureUnitsSetting = Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT.CEL;
				switch (displayTemperatureUnits)
				{
					case TemperatureUnit.Celcius:
						break;
					case TemperatureUnit.Fahrenheit:
						temperatureUnitsSetting = Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT.FAR;
						break;
					case TemperatureUnit.Kelvin:
						temperatureUnitsSetting = Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT.KEL;
						break;
				}
				return temperatureUnitsSetting;
			}
		}

		/// <summary>
		/// Player bounds in this control's coordinates; reading BorderRootRectangle also refreshes
		/// its cached rectangle.
		/// </summary>
		public Rect MovieRootRectangle
		{
			get
			{
				Rect parentRect = BorderRootRectangle;
				GeneralTransform gt = SelmetraMediaPlayer.TransformToAncestor(this);
				_movieRootRectangle = gt.TransformBounds(new Rect(new Point(0, 0), SelmetraMediaPlayer.RenderSize));
				return _movieRootRectangle;
			}
		}
		public Rect BorderRootRectangle
		{
			get
			{
				GeneralTransform gt = cntrlBorder.TransformToAncestor(this);
				_borderRootRectangle = gt.TransformBounds(new Rect(new Point(0, 0), cntrlBorder.RenderSize));
				return _borderRootRectangle;
			}
		}
		/// <summary>
		/// Rectangle that starts at the IR image's offset within the AVI, has the overlay image's
		/// render size and is mapped to this control's coordinates.
		/// </summary>
		public Rect IRRootRectangle
		{
			get
			{
				GeneralTransform gt = InfraRedImage.TransformToAncestor(this);
				_irRootRectangle = gt.TransformBounds(new Rect(IRLocWithinAVI, InfraRedImage.RenderSize));
				return _irRootRectangle;
			}
		}
		/// <summary>
		/// Executed after each overlay draw with object[] { IR frame index, player position }.
		/// </summary>
		private static DependencyProperty FrameCommandProperty = DependencyProperty.Register("FrameCommand", typeof(ICommand), typeof(MovieUserControl));
		public ICommand FrameCommand
		{
			get { return (ICommand)GetValue(FrameCommandProperty); }
			set { SetValue(FrameCommandProperty, value); }
		}

		/// <summary>
		/// Executed with the new speed label string after a speed button click.
		/// </summary>
		private static DependencyProperty SpeedCommandProperty = DependencyProperty.Register("SpeedCommand", typeof(ICommand), typeof(MovieUserControl));
		public ICommand SpeedCommand
		{
			get { return (ICommand)GetValue(SpeedCommandProperty); }
			set { SetValue(SpeedCommandProperty, value); }
		}

		/// <summary>
		/// Executed with the new volume as a double whenever the volume slider changes.
		/// </summary>
		private static DependencyProperty VolumeCommandProperty = DependencyProperty.Register("VolumeCommand", typeof(ICommand), typeof(MovieUserControl));
		public ICommand VolumeCommand
		{
			get { return (ICommand)GetValue(VolumeCommandProperty); }
			set { SetValue(VolumeCommandProperty, value); }
		}

		private static DependencyProperty ExpandScreenCommandProperty = DependencyProperty.Register("ExpandScreenCommand", typeof(ICommand), typeof(MovieUserControl));
		public ICommand ExpandScreenCommand
		{
			get { return (ICommand)GetValue(ExpandScreenCommandProperty); }
			set { SetValue(ExpandScreenCommandProperty, value); }
		}

		/// <summary>
		/// Keeps the overlay image the same size as the player, so overlay pixels line up with the
		/// video.
		/// </summary>
		private void SelmetraMediaPlayer_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			InfraRedImage.Width = SelmetraMediaPlayer.RenderSize.Width;
			InfraRedImage.Height = SelmetraMediaPlayer.RenderSize.Height;
		}

		/// <summary>
		/// Resets all per-movie state and loads the movie's AVI. The size comes from the file type
		/// or the blob, the frame map is fetched, the player is paused and stopped and the old temp
		/// file deleted. A movie without a file name has its blob written to a new temp .AVI. Setup
		/// finishes later in MediaOpened or MediaFailed.
		/// </summary>
		public void ConvertAvItoFile(IRMovie IRmovieObject)
		{
			_movieLoadFailureHandled = false;
			_movieLoadRetryCount = 0;

			if (IRmovieObject == null)
				return;


			System.Drawing.Size sz = new System.Drawing.Size(-1, -1);
			Selmetra.Thermography.IRAccess.FILE_TYPE isSplitScreen = IRmovieObject.GetFileType();
			// IS2 movies are 480 wide and 640 tall, IS3 640 by 480; other types keep the size
			// fields as they are until the blob or MediaOpened supplies one.
			if (isSplitScreen == Selmetra.Thermography.IRAccess.FILE_TYPE.IS2)
			{
				_originalAviWidth = 480;
				_originalAviHeight = 640;
			}
			else if (isSplitScreen == Selmetra.Thermography.IRAccess.FILE_TYPE.IS3)
			{
				_originalAviWidth = 640;
				_originalAviHeight = 480;
			}
			else if (sz.Width != -1)
			{
				_originalAviWidth = sz.Width;
				_originalAviHeight = sz.Height;
			}

			IRsize.Width = 0;
			IRsize.Height = 0;
			MUsize.Width = 0;
			MUsize.Height = 0;
			_movieRootRectangle.X = 0;
			_frameMap = IRmovieObject.GetFrameMap();
			// int.MaxValue in both fields means no frame yet and makes the first draw happen
			// whatever index it targets.
			_currentIrFrameNumber = int.MaxValue;
			_displayedIrFrameNumber = int.MaxValue;
			// The timer stops before the player pauses, so no tick reads a player in the middle of
			// a reload.
			_dispatcherTimer.Stop();
			SelmetraMediaPlayer.Pause();
			System.Threading.Thread.Sleep(lastTimeBasedRewind);
			SelmetraMediaPlayer.Stop();
			
			_firstTimeOpen = true;
			DeleteTempAvIfile();

			bool fileWriteSucceeded = true;
			string fileToPlayFrom = IRmovieObject.GetMovieFileName();
			if (string.IsNullOrEmpty(fileToPlayFrom))
			{
				DateTime saveStartTime = DateTime.Now;
				// GetMovieBlob also fills sz with the video size, which replaces the size set
				// above.
				byte[] buffIn = IRmovieObject.GetMovieBlob(ref sz);
				if (buffIn != null)
				{
					_originalAviWidth = sz.Width;
					_originalAviHeight = sz.Height;
					// Whatever extension the generated name has is cut at its last occurrence and
					// .AVI added, so for example x.tmp becomes x.AVI.
					_tempPathforAvi = FileUtils.CreateTempFileName();
					string extension = Path.GetExtension(_tempPathforAvi);
					int j = _tempPathforAvi.LastIndexOf(extension);
					_tempPathforAvi = _tempPathforAvi.Remove(j);
					_tempFullPathforAvi = _tempPathforAvi + ".AVI";
					fileWriteSucceeded = WriteByteArrayToFile(buffIn, _tempFullPathforAvi);
					if (!fileWriteSucceeded)
					{
						// A failed write marks the movie unplayable and returns before
						// PrepareToPlay, so no load is attempted.
						CurrentException = exceptionTypes.failedTempFile;
						return;
					}
					fileToPlayFrom = _tempFullPathforAvi;
					TimeSpan saveTime = DateTime.Now - saveStartTime;
				}
			}

			// With no frame map there is nothing to draw, so the overlay image is switched off.
			if (_frameMap == null)
			{
				InfraRedImage.IsEnabled = false;
			}

			_firstTimeOpen = true;
			PrepareToPlay(fileToPlayFrom);
			// Cleared after the source is set; MediaOpened sets it true once the file has opened.
			MovieOpenedOK = false;
		}

		/// <summary>
		/// Reloads the last temp AVI if the player is not loaded, then redraws the overlay for the
		/// given frame; int.MaxValue draws frame 0.
		/// </summary>
		public void InvalidateFrame(int frameNumber)
		{
			if (!SelmetraMediaPlayer.IsLoaded)
			{
				PrepareToPlay(_tempFullPathforAvi);
			}
			SelmetraMediaPlayer.InvalidateVisual();
			SetInfraredFileSource(frameNumber, true);
		}

		/// <summary>
		/// Finds the IR frame under the given video time and redraws its overlay. A full marker
		/// redraw happens unless the frame is within one of the last marker frame: last 10, now 11
		/// gives the analysis overlay only; now 12 gives a full redraw. While playing,
		/// SetInfraredFileSource ignores the call once frames exist.
		/// </summary>
		private void SynchronizeOverlaysWithAvi(int totalMilliseconds)
		{
			if (_frameMap == null)
			{
				_currentIrFrameNumber = int.MaxValue;
				return; // do nothing with presumably a plain jpg file
			}

			int found = 0;
			int key = totalMilliseconds;
			int foundAsInt = BinarySearchOnFrameMap(key);
			found = foundAsInt;

			_currentIrFrameNumber = found;

			bool fullRefreshRequired = true;
			if (-1 == _mostRecentlyDisplayedMarkerOverlay)
			{
			}
			else
			{
				if (Math.Abs(_mostRecentlyDisplayedMarkerOverlay - _currentIrFrameNumber) < 2)
				{
					fullRefreshRequired = false;
				}
				else
				{

				}
			}

			if (_frameMap != null)
				SetInfraredFileSource(_currentIrFrameNumber, fullRefreshRequired);
			
		}

		/// <summary>
		/// Frame under the current position shifted by the given count and clamped to the map: with
		/// 50 entries, frame 49 shifted by +1 stays 49, and frame 0 shifted by -1 stays 0.
		/// </summary>
		private int GetNextFrameIndexForOverlayShift(int numberOfIRFramesToShift)
		{
			CalculateCurrentPosition();
			int key = _currentVideoPositionInMilleseconds;
			int currentFrame = BinarySearchOnFrameMap(key);
			int targetFrame = currentFrame + numberOfIRFramesToShift;
			if (targetFrame >= _frameMap.Length)
				targetFrame = _frameMap.Length - 1;
			if (targetFrame < 0)
				targetFrame = 0;
			return targetFrame;
		}

		/// <summary>
		/// Start time of the target frame; callers add 1 ms so the seek lands inside the frame and
		/// the search finds it rather than the one before.
		/// </summary>
		private int GetAvIpositionForOverlayShift(int targetIRFrame)
		{
			if (targetIRFrame < 0)
				targetIRFrame = 0;
			int position = _frameMap[targetIRFrame].GetMSReading();
			return position;
		}

		/// <summary>
		/// Returns the index i with start[i] &lt;= key &lt; start[i+1]; a key past the last start
		/// returns the last index. With starts 0, 100, 200, 300 and key 250, guess 1 fails since
		/// 250 &gt;= 200, so low becomes 2; guess 2 holds 200 &lt;= 250 &lt; 300 and is returned. A
		/// key before the first start keeps moving high down and ends on guess 0.
		/// </summary>
		private int BinarySearchOnFrameMap(int key)
		{
			int low;
			int high;
			int guess = 0;
			int guessMS = 0;
			int guessMSplus1 = 0;
			int size = _frameMap.Length;
			bool found = false;

			if (key > _frameMap[_frameMap.Length - 1].GetMSReading())
			{
				return _frameMap.Length - 1;
			}

			low = 0;
			high = size - 1;

			while (!found && low <= high)
			{
				guess = low + ((high - low) / 2);
				int guessIndexPlus1 = guess + 1;
				guessMS = _frameMap[guess].GetMSReading();
				if (guessIndexPlus1 >= size)
				{
					guessIndexPlus1 = guess;
				}
				guessMSplus1 = _frameMap[guessIndexPlus1].GetMSReading();
				if (guessMS == key)
					found = true;
				else if ((guessMS <= key) && (key < guessMSplus1))
					found = true;
				else if ((low == high) && (guessMS <= key) && (key <= _totalDurationInMilleseconds))
					found = true;

				else if (key < guessMS)
					high = guess - 1;
				else if (key > guessMS)
					low = guess + 1;
			}
			return guess;
		}

		/// <summary>
		/// Polls the player position: slows the player near the end, moves the slider, syncs the
		/// overlay and refreshes the time text. Exceptions are logged rather than thrown, so the
		/// timer keeps running.
		/// </summary>
		private void dispatcherTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				if (SelmetraMediaPlayer == null) return;
				TimeSpan tm = SelmetraMediaPlayer.Position;
				// The near-end window is 8000 ms before any overlay frames exist and 2000 ms
				// after; for a 60000 ms movie with frames it starts at 58000 ms.
				int endTimeData = _frameArray == null ? 8000 : 2000;
				_currentVideoPositionInMilleseconds = (int)tm.TotalMilliseconds;

				if (_currentVideoPositionInMilleseconds > (_totalDurationInMilleseconds - endTimeData))
				{
					// Inside the window a speed above 1.0 is saved and the starting speed
					// restored, so the next play resumes the saved speed.
					if (SelmetraMediaPlayer.SpeedRatio > 1.0)
					{
						_savedSpeedRatio = SelmetraMediaPlayer.SpeedRatio;
						SelmetraMediaPlayer.SpeedRatio = _startingSpeedRatio;
					}
				}
				SetProgressBarPosition(_currentVideoPositionInMilleseconds);
				SynchronizeOverlaysWithAvi(_currentVideoPositionInMilleseconds);
				CalculateCurrentPosition();
			}
			catch (Exception ex)
			{
				ZenmeRexLogger.Logger.LogException("dispatcherTimer_Tick:", ex);
			}
		}
		/// <summary>
		/// MediaElement.Stop returns to the start, so the player is then moved to the last frame's
		/// time and the end state applied, keeping the final frame on screen.
		/// </summary>
		private void SelmetraMediaPlayer_MediaEnded(object sender, RoutedEventArgs e)
		{
			SelmetraMediaPlayer.Stop();
			_dispatcherTimer.Stop();
			SelmetraMediaPlayer.InvalidateVisual();
			setMoviePosition(_lastFrameTimeMs);
			AtEndOfAvIproc();
		}

		private void btnPlay_Click(object sender, RoutedEventArgs e)
		{
			InvokePlayPauseMethod();
		}

		private void btnPause_Click(object sender, RoutedEventArgs e)
		{
			InvokePlayPauseMethod();
		}

		/// <summary>
		/// Refuses until the load succeeded; a loaded but not yet opened movie is marked
		/// unplayable, otherwise play or pause toggles.
		/// </summary>
		private void InvokePlayPauseMethod()
		{
			if (!HandleMovieLoadStatus())
				return;
			if (!MovieOpenedOK)
			{
				CurrentException = exceptionTypes.unplayableVideo;
			}
			else
			{
				CurrentException = exceptionTypes.noProblem;
				PlayPauseAvi();
			}
			
		}

		/// <summary>
		/// Counts as frozen when the player is not loaded or its position has not moved after a
		/// blocking 500 ms wait; a moving position resets the reload counter.
		/// </summary>
		private bool IsMediaElementFrozen()
		{
			if (!SelmetraMediaPlayer.IsLoaded)
			{
				return true;
			}

			double startpos = SelmetraMediaPlayer.Position.TotalMilliseconds;
			System.Threading.Thread.Sleep(500);

			// if position is not advancing then it must be frozen
			if (SelmetraMediaPlayer.Position.TotalMilliseconds <= startpos)
			{
				return true;
			}
			_reloadRetryCount = 0;
			return false;
		}

		/// <summary>
		/// Replaces the player and reloads the same file, up to reloadRetryMax times and only when
		/// a source is set; MediaOpened restarts playback because of _reloadingMediaElement.
		/// </summary>
		private void HandleFrozenMediaElement()
		{
			if (_reloadRetryCount < reloadRetryMax)
			{

				if (SelmetraMediaPlayer.Source != null && SelmetraMediaPlayer.Source.AbsolutePath.Length > 0)
				{
					_reloadRetryCount++;
					_reloadingMediaElement = true;
					string AviSource = _reloadFilePath;
					ResetMediaElement();
					PrepareToPlay(AviSource);
				}
			}
		}

		/// <summary>
		/// Enables transport buttons for the state: at the start, back-step and stop are off; at
		/// the end, forward-step and end are off; unplayable turns off everything except the play
		/// and pause buttons, which both show.
		/// </summary>
		private void SetMovieButtons(moviePlayState playState)
		{
			switch (playState)
			{
				case moviePlayState.playing:
					Btn_Stop.IsEnabled = true;
					BtnSlowDown.IsEnabled = true;
					Btn_1FrameDown.IsEnabled = true;
					btn_Play.Visibility = Visibility.Collapsed;
					btn_Pause.Visibility = Visibility.Visible;
					Btn_1FrameUp.IsEnabled = true;
					Btn_SpeedUp.IsEnabled = true;
					Btn_End.IsEnabled = true;
					break;
				case moviePlayState.pausedBeginning:
					Btn_Stop.IsEnabled = false;
					BtnSlowDown.IsEnabled = true;
					Btn_1FrameDown.IsEnabled = false;
					btn_Play.Visibility = Visibility.Visible;
					btn_Pause.Visibility = Visibility.Collapsed;
					Btn_1FrameUp.IsEnabled = true;
					Btn_SpeedUp.IsEnabled = true;
					Btn_End.IsEnabled = true;
					break;
				case moviePlayState.pausedMiddle:
					Btn_Stop.IsEnabled = true;
					BtnSlowDown.IsEnabled = true;
					Btn_1FrameDown.IsEnabled = true;
					btn_Play.Visibility = Visibility.Visible;
					btn_Pause.Visibility = Visibility.Collapsed;
					Btn_1FrameUp.IsEnabled = true;
					Btn_SpeedUp.IsEnabled = true;
					Btn_End.IsEnabled = true;
					break;
				case moviePlayState.pausedEnd:
					Btn_Stop.IsEnabled = true;
					BtnSlowDown.IsEnabled = true;
					Btn_1FrameDown.IsEnabled = true;
					btn_Play.Visibility = Visibility.Visible;
					btn_Pause.Visibility = Visibility.Collapsed;
					Btn_1FrameUp.IsEnabled = false;
					Btn_SpeedUp.IsEnabled = true;
					Btn_End.IsEnabled = false;
					break;
				case moviePlayState.unplayable:
					Btn_Stop.IsEnabled = false;
					BtnSlowDown.IsEnabled = false;
					Btn_1FrameDown.IsEnabled = false;
					btn_Play.Visibility = Visibility.Visible;
					btn_Pause.Visibility = Visibility.Visible;
					Btn_1FrameUp.IsEnabled = false;
					Btn_SpeedUp.IsEnabled = false;
					Btn_End.IsEnabled = false;
					break;
			}
		}

		/// <summary>
		/// Builds a new MediaElement in place of the old one with the same events, stretch and
		/// manual control. Inserting at index 0 puts it first in the grid, so later children such
		/// as the overlay draw on top of it.
		/// </summary>
		private void ResetMediaElement()
		{
			if (SelmetraMediaPlayer != null)
			{
				SelmetraMediaPlayer.Stop();
				SelmetraMediaPlayer.Close();
				SelmetraMediaPlayer.Source = null;
				movieGrid.Children.Remove(SelmetraMediaPlayer);

				SelmetraMediaPlayer = null;
				_firstTimeOpen = true;

				SelmetraMediaPlayer = new System.Windows.Controls.MediaElement();
				SelmetraMediaPlayer.Focusable = true;
				SelmetraMediaPlayer.Stretch = System.Windows.Media.Stretch.Uniform;
				SelmetraMediaPlayer.MediaOpened += new System.Windows.RoutedEventHandler(SelmetraMediaPlayer_MediaOpened);
				SelmetraMediaPlayer.MediaEnded += new System.Windows.RoutedEventHandler(SelmetraMediaPlayer_MediaEnded);
				SelmetraMediaPlayer.MediaFailed += SelmetraMediaPlayer_MediaFailed;
				SelmetraMediaPlayer.ScrubbingEnabled = true;
				SelmetraMediaPlayer.LoadedBehavior = System.Windows.Controls.MediaState.Manual;
				Grid.SetColumn(SelmetraMediaPlayer, 0);
				Grid.SetColumn(SelmetraMediaPlayer, 0);
				movieGrid.Children.Insert(0, SelmetraMediaPlayer);
			}
		}

		/// <summary>
		/// Points the player at the file and marks the movie unplayable until MediaOpened; an empty
		/// path does nothing. A first open also clears the overlay image.
		/// </summary>
		private void PrepareToPlay(string AVIfileName)
		{
			if (string.IsNullOrEmpty(AVIfileName))
			{
				return;
			}
			_reloadFilePath = AVIfileName;
			SelmetraMediaPlayer.Stop();
			SelmetraMediaPlayer.Source = new Uri(AVIfileName);
			SelmetraMediaPlayer.InvalidateVisual();
			SelmetraMediaPlayer.Volume = 100;
			if (_firstTimeOpen)
			{
				InfraRedImage.Source = null;
				SelmetraMediaPlayer.InvalidateVisual();
			}
			soundVolume = 100;

			CurrentPlayState = moviePlayState.unplayable;
			SetProgressBarPosition(0);
			_atEndOfAvi = false;
		}

		/// <summary>
		/// The slider works in milliseconds; its maximum is set to the duration in MediaOpened.
		/// </summary>
		private void SetProgressBarPosition(int progressBarPosition)
		{
			movieProgressSlider.SetValue(Slider.ValueProperty, (double)progressBarPosition);
		}

		/// <summary>
		/// Toggles playback. Starting at the last IR frame rewinds to 0 first. Before play it waits
		/// for buffering, after play it checks for a freeze and reloads if needed, and otherwise
		/// restores the saved speed. Pausing stops the timer and syncs the overlay to where the
		/// player stopped.
		/// </summary>
		private void PlayPauseAvi()
		{
			_atStartOfAvi = false;
			if (!AviIsPlaying)
			{
				int mapLastEntry = _frameMap != null ? _frameMap.Length - 1 : 0;
				// At or past the last map entry a play request restarts from the beginning,
				// drawing frame 0 before the player starts.
				if (_frameMap != null && _currentIrFrameNumber >= mapLastEntry)
				{
					AviIsPlaying = true;
					_wasAtEndOfAvi = true;
					_atEndOfAvi = false;
					setMoviePosition(0);
					SelmetraMediaPlayer.UpdateLayout();
					CalculateCurrentPosition();
					SetProgressBarPosition(0);

					SetInfraredFileSource(0, true);
				}

				_firstTimeOpen = false;
				if (_frameMap != null)
				{
					if (!_wasAtEndOfAvi)
					{
						AviIsPlaying = true;
						SetInfraredFileSource(_currentIrFrameNumber, true);
					}
					else
						_wasAtEndOfAvi = false;
				}

				InitializeDispatcherTimer();
				if (SelmetraMediaPlayer.IsLoaded && SelmetraMediaPlayer.IsInitialized && SelmetraMediaPlayer.NaturalDuration.HasTimeSpan)
					{
					// Waits up to the duration in seconds plus 5 one-second sleeps while buffering
					// is under 100%: a 30 s movie waits at most 35 s.
					int initTimer = (int)(SelmetraMediaPlayer.NaturalDuration.TimeSpan.TotalMilliseconds / 1000) + 5;
					while (SelmetraMediaPlayer.IsBuffering
									&& (SelmetraMediaPlayer.BufferingProgress < 1)
									&& (initTimer-- > 0))
					{
						System.Threading.Thread.Sleep(aviFrameTime);
					}
				}
				SelmetraMediaPlayer.Play();
				if (IsMediaElementFrozen())
				{
					_dispatcherTimer.Stop();
					HandleFrozenMediaElement();
				}
				else
				{
					// From 4x the player drops to the starting speed for 100 ms before the saved
					// speed is applied.
					if (SelmetraMediaPlayer.SpeedRatio == maxSpeedRatio)
					{
						SelmetraMediaPlayer.SpeedRatio = _startingSpeedRatio;
						System.Threading.Thread.Sleep(lastTimeBasedRewind);
					}
					SelmetraMediaPlayer.SpeedRatio = _savedSpeedRatio;
					CurrentPlayState = moviePlayState.playing;
					AviIsPlaying = true;
				}
			}
			else
			{
				SelmetraMediaPlayer.Pause();
				// A short sleep after pausing before the timer stops and the position is read for
				// the overlay.
				System.Threading.Thread.Sleep(50);
				_dispatcherTimer.Stop();
				CurrentPlayState = moviePlayState.pausedMiddle;
				AviIsPlaying = false;
				SynchronizeOverlaysWithAvi((int)SelmetraMediaPlayer.Position.TotalMilliseconds);
				CalculateCurrentPosition();
			}
		}

		/// <summary>
		/// True if at least one overlay frame is present; an all-null array blocks the in-place
		/// refill in SetInfraredFileSource.
		/// </summary>
		private bool HasValidFrames(Selmetra.Thermography.IRAccess.IImageFrame[] frameArray)
		{
			foreach(var frame in frameArray)
			{
				if (frame != null)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Fetches and shows the overlay for a frame, then runs FrameCommand. Once frames exist it
		/// returns early while playing or when that frame is already shown. A full refresh asks for
		/// the marker overlay and records the frame as the last marker frame; otherwise only the
		/// analysis overlay is requested.
		/// </summary>
		private void SetInfraredFileSource(int currentFrameNumber, bool fullOverlayRefresh)
		{
			if (int.MaxValue == currentFrameNumber)
			{
				currentFrameNumber = 0;
			}

			if ( (_frameArray != null) &&
				    ( (CurrentPlayState == moviePlayState.playing) ||
					   (_displayedIrFrameNumber == currentFrameNumber))
			   )
			{
				return;
			}

			DateTime startTime = DateTime.Now;
			
			var options = OverlayFrameChoice.MarkerOverlay;
			if (!fullOverlayRefresh)
			{
				options = OverlayFrameChoice.OnlyAnalysisOverlay;
			}
			else
			{
				_mostRecentlyDisplayedMarkerOverlay = currentFrameNumber;
			}

			// Overlays are requested for the player's current on-screen rectangle, truncated to
			// whole pixels.
			Rect frameSourceRectangle = MovieRootRectangle;
			System.Drawing.Rectangle movieScreenRectangle = new System.Drawing.Rectangle((int)frameSourceRectangle.X,
												   (int)frameSourceRectangle.Y,
												   (int)frameSourceRectangle.Width,
												   (int)frameSourceRectangle.Height);
															   
			// The thread runs at highest priority only around the overlay fetch and is restored
			// afterwards.
			ThreadPriority previousPriority = System.Threading.Thread.CurrentThread.Priority;
			System.Threading.Thread.CurrentThread.Priority = ThreadPriority.Highest;
			if (_frameArray == null)
			{
				// The first fetch allocates the array; later fetches refill it in place through
				// the ref overload, with errors logged and the old frames kept.
				_frameArray = Movie.GetOverlays(currentFrameNumber, options, movieScreenRectangle, IRAccessTemperatureUnits);
			}
			else
			{
				try
				{
					// Fix for when an Images Available preview plugin is running and refreshing the movie
					if (HasValidFrames(_frameArray))
						Movie?.GetOverlays(currentFrameNumber, options, movieScreenRectangle, ref _frameArray, IRAccessTemperatureUnits);
				}
				catch (Exception ex)
				{
						ZenmeRexLogger.Logger.LogException("SetInfraredFileSource", ex);
				}
			}
			System.Threading.Thread.CurrentThread.Priority = previousPriority;

			if (_frameArray != null)
			{
				_displayedIrFrameNumber = currentFrameNumber;
				
				int numberToCheck = _frameArray.Length;
				_currentIrFrameNumber = currentFrameNumber;
				// An empty array still records the frame as shown, but there is nothing to draw or
				// report.
				if (numberToCheck == 0)
					return;
				// A zero movie height, as after a new movie, takes the AVI height.
				if (_movieRootRectangle.Height == 0)
					_movieRootRectangle.Height = _originalAviHeight;
				if (_frameArray[0] != null)
				{
					IRLocWithinAVI.X = _frameArray[0].ImageLocationWithinAVI.X;
					IRLocWithinAVI.Y = _frameArray[0].ImageLocationWithinAVI.Y;

					InfraRedImage.Width = SelmetraMediaPlayer.RenderSize.Width;
					InfraRedImage.Height = SelmetraMediaPlayer.RenderSize.Height;

					System.Drawing.Bitmap b = _frameArray[0].OverlayImage as System.Drawing.Bitmap;
					BitmapSource bmapS = CreateBitmapSource(b);
					InfraRedImage.Source = bmapS;
				}

				object[] args = new object[2];
				args[0] = _currentIrFrameNumber;
				args[1] = SelmetraMediaPlayer.Position;

				if (FrameCommand != null)
					FrameCommand.Execute(args);
			}
		}

		/// <summary>
		/// For each overlay bitmap, creates a GDI handle with GetHbitmap and deletes it, ignoring
		/// failures, then forces a generation-0 collection.
		/// </summary>
		private static void DeleteFrames(Selmetra.Thermography.IRAccess.IImageFrame[] frameArray)
		{
			foreach (var frame in frameArray)
			{
				if (frame != null)
				{
					System.Drawing.Bitmap b = frame.OverlayImage as System.Drawing.Bitmap;
					if (b != null)
					{
						try
						{
							IntPtr bmp = b.GetHbitmap();	// unmanaged - this is the "hello dolly" handle, "don't delete me til i tell you to"
							DeleteObject(bmp);
						}
						catch
						{
							// deleting GDI objects is not mission critical.
						}
					}
				}
			}
			GC.Collect(0, GCCollectionMode.Forced);
		}

		/// <summary>
		/// Wraps the bitmap's pixels as a 32-bit BGRA image; Create copies the locked buffer of
		/// stride times height bytes, so unlocking afterwards leaves the result intact.
		/// </summary>
		private static BitmapSource CreateBitmapSource(System.Drawing.Bitmap bitmap)
		{
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
			
			System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);
			BitmapSource returnBitmap =  BitmapSource.Create(
							  bitmap.Width, bitmap.Height,
							  bitmap.HorizontalResolution, bitmap.VerticalResolution,
							  PixelFormats.Bgra32, null,
							  bitmapData.Scan0 ,bitmapData.Stride * bitmap.Height, bitmapData.Stride);
			
			bitmap.UnlockBits(bitmapData);
			return returnBitmap;
		}

		/// <summary>
		/// Shows hh:mm when the duration is an hour or more, otherwise mm:ss, so 75 s shows
		/// "01:15". Both branches also refresh the speed label from _displaySpeedRatio.
		/// </summary>
		private void FormatCurrentPosition(TimeSpan current, TimeSpan duration)
		{
			if (duration.Hours > 0)
			{
				StringBuilder sbCurrent = new StringBuilder(current.Hours.ToString("00") + ":" + current.Minutes.ToString("00"));
				txtMediaTimeFrame.Text = sbCurrent.ToString();

				StringBuilder sbDuration = new StringBuilder(duration.Hours.ToString("00") + ":" + duration.Minutes.ToString("00"));
				txtMediaDurationFrame.Text = sbDuration.ToString();
				_currentSpeed = new StringBuilder(_displaySpeedRatio.ToString() + "x").ToString();
				GetCurrentSpeedControls(); // Set Current Speed Control
			}
			else
			{
				StringBuilder sbCurrent = new StringBuilder(current.Minutes.ToString("00") + ":" + current.Seconds.ToString("00"));
				txtMediaTimeFrame.Text = sbCurrent.ToString();
				StringBuilder sbDuration = new StringBuilder(duration.Minutes.ToString("00") + ":" + duration.Seconds.ToString("00"));
				txtMediaDurationFrame.Text = sbDuration.ToString();
				_currentSpeed = new StringBuilder(_displaySpeedRatio.ToString() + "x").ToString(); 
				GetCurrentSpeedControls(); // Set Current Speed Control
			}
		}

		private void setMoviePosition(int positionInMS)
		{
			TimeSpan newTime = TimeSpan.FromMilliseconds(positionInMS);
			setMoviePosition(newTime);
		}

		/// <summary>
		/// Sets the position and re-sets it while the player reports more than 1 ms away. The
		/// counter steps twice per pass, so with reloadRetryMax 10 there are at most 5 retries,
		/// each followed by a 500 ms sleep while still off.
		/// </summary>
		private void setMoviePosition(TimeSpan newTime)
		{
			SelmetraMediaPlayer.Position = newTime;
			System.Diagnostics.Debug.Write("(setting position to " + newTime.TotalMilliseconds.ToString() + ")");
			double pmin = newTime.TotalMilliseconds - 1;
			double pmax = newTime.TotalMilliseconds + 1;
			double readerPosition = SelmetraMediaPlayer.Position.TotalMilliseconds;
			for (int n = 0; (n++ < reloadRetryMax) && ((readerPosition < pmin) || (readerPosition > pmax)); n++)
			{
				SelmetraMediaPlayer.Position = newTime;
				readerPosition = SelmetraMediaPlayer.Position.TotalMilliseconds;
				if ((readerPosition < pmin) || (readerPosition > pmax)) {
					SelmetraMediaPlayer.InvalidateVisual();
					System.Threading.Thread.Sleep(500);
				}
			}
		}

		/// <summary>
		/// The busy flag keeps bound-property callbacks from redrawing while the handler runs.
		/// </summary>
		private void btnFirst_Click(object sender, RoutedEventArgs e)
		{
			_isVideoPlaying = true;
			if (!HandleMovieLoadStatus())
				return;
			AtBeginningOfAvIproc();
			_isVideoPlaying = false;
		}

		/// <summary>
		/// Seeks to 0 and shows frame 0. If it was playing, playback restarts with the same
		/// buffering wait and freeze check as PlayPauseAvi; otherwise it settles paused at the
		/// beginning.
		/// </summary>
		private void AtBeginningOfAvIproc()
		{
			if (_atEndOfAvi)
			{
				_atEndOfAvi = false;
			}
			_dispatcherTimer.Stop();
			SelmetraMediaPlayer.Pause();
			setMoviePosition(0);
			SelmetraMediaPlayer.UpdateLayout();
			CalculateCurrentPosition();
			SetProgressBarPosition(0);
			if (_frameMap != null)
				SetInfraredFileSource(0, true);
			_atStartOfAvi = true;
			if (CurrentPlayState == moviePlayState.playing)
			{
				if (SelmetraMediaPlayer.IsLoaded && SelmetraMediaPlayer.IsInitialized)
					{
					// Same wait as in PlayPauseAvi: up to the duration in seconds plus 5
					// one-second sleeps.
					int playTimer = (int)(SelmetraMediaPlayer.NaturalDuration.TimeSpan.TotalMilliseconds / 1000) + 5;
					while (SelmetraMediaPlayer.IsBuffering
									&& (SelmetraMediaPlayer.BufferingProgress < 1)
									&& (playTimer-- > 0))
					{
						System.Threading.Thread.Sleep(aviFrameTime);
					}
				}

				SelmetraMediaPlayer.Play();
				if (IsMediaElementFrozen())
				{
					HandleFrozenMediaElement();
				}
				else
				{
					_dispatcherTimer.Start();
					AviIsPlaying = true;
				}
			}
			else
			{
				CurrentPlayState = moviePlayState.pausedBeginning;
				AviIsPlaying = false;
			}
		}

		/// <summary>
		/// Jumps to the last frame's start time, or 100 ms before the end without a frame map,
		/// applies the end state and redraws the last overlay; the slider ends at full duration.
		/// </summary>
		private void btnLast_Click(object sender, RoutedEventArgs e)
		{
			_isVideoPlaying = true;
			if (!HandleMovieLoadStatus())
				return;
			_dispatcherTimer.Stop();
			SelmetraMediaPlayer.Pause();
			// Leaving the start restarts the timer, which AtEndOfAvIproc stops again below.
			if (_atStartOfAvi)
			{
				_atStartOfAvi = false;
				_dispatcherTimer.Start();
			}
			int newTimeForPlayer = 0;
			if (_frameMap == null)
			{
				newTimeForPlayer = _totalDurationInMilleseconds - lastTimeBasedRewind;
			}
			else
			{
				int mapLastEntry = _frameMap.Length - 1;
				if (mapLastEntry < 0)
					mapLastEntry = 0;
				newTimeForPlayer = _frameMap[mapLastEntry].GetMSReading();
			}
			if (newTimeForPlayer < 0)
			{
				newTimeForPlayer = 0;
			}
			setMoviePosition(newTimeForPlayer);
			SelmetraMediaPlayer.InvalidateVisual();
			AtEndOfAvIproc();
			if (_frameMap != null)
			{
			    InvalidateFrame(_frameMap.Length - 1);
			}
			else
			{
			    InvalidateFrame(int.MaxValue);
			}
			CalculateCurrentPosition(_lastFrameTimeMs);
			SetProgressBarPosition(_totalDurationInMilleseconds);
			_isVideoPlaying = false;
		}

		/// <summary>
		/// Marks the end: not playing, slider at full duration, time text at the last frame's time,
		/// timer stopped and state pausedEnd.
		/// </summary>
		private void AtEndOfAvIproc()
		{
			AviIsPlaying = false;
			_atEndOfAvi = true;
			SetProgressBarPosition(_totalDurationInMilleseconds);
			CalculateCurrentPosition(_lastFrameTimeMs);
			_dispatcherTimer.Stop();
			CurrentPlayState = moviePlayState.pausedEnd;
		}

		/// <summary>
		/// Steps forward one IR frame, or 1000 ms without a frame map, leaving the player paused.
		/// With starts 0, 40, 80 and position 50, the current frame is 1, the target 2, and the
		/// player seeks to 81.
		/// </summary>
		private void btnMoveForward_Click(object sender, RoutedEventArgs e)
		{
			_isVideoPlaying = true;

			// Re-seeks the player to the last polled position before stepping, so the step starts
			// from where the display was.
			TimeSpan ts = TimeSpan.FromMilliseconds(_currentVideoPositionInMilleseconds);
			setMoviePosition(ts);

			if (!HandleMovieLoadStatus())
				return;

			_dispatcherTimer.Stop();

			if (CurrentPlayState == moviePlayState.playing)
			{
				SelmetraMediaPlayer.Pause();
			}

			// Buttons stay off while the step runs; the state set below turns them back on.
			SetMovieButtons(moviePlayState.unplayable);
			CalculateCurrentPosition();
			int targetFrame = 0;
			if (_frameMap == null)
			{
				// Without a map a step that would pass duration minus 100 ms clamps there and
				// ends: duration 10000 at 8950 gives 9950, not under 9900, so it stops at 9900.
				if (SelmetraMediaPlayer.Position.TotalMilliseconds + 1000 < _totalDurationInMilleseconds - lastTimeBasedRewind)
				{
					SelmetraMediaPlayer.Position = SelmetraMediaPlayer.Position + TimeSpan.FromMilliseconds(1000);
					CalculateCurrentPosition();
				}
				else
				{
					SelmetraMediaPlayer.Position = TimeSpan.FromMilliseconds(_totalDurationInMilleseconds - lastTimeBasedRewind);
					AtEndOfAvIproc();
				}
			}
			else
			{
			    int newPositionInAVI = 0;
			    // Before the first frame's start the step goes to that frame, 1 ms in.
			    if ((_frameMap.Length > 0) && (SelmetraMediaPlayer.Position.TotalMilliseconds < _frameMap[0].GetMSReading()))
				{
					newPositionInAVI = _frameMap[0].GetMSReading() + 1;
				}
				else
				{
					targetFrame = GetNextFrameIndexForOverlayShift(1);
					newPositionInAVI = GetAvIpositionForOverlayShift(targetFrame) + 1;
				}

				setMoviePosition(newPositionInAVI);
				CalculateCurrentPosition();
			}

			if (_frameMap == null)
			{
				if (SelmetraMediaPlayer.Position >= TimeSpan.FromMilliseconds(_totalDurationInMilleseconds - lastTimeBasedRewind))
				{
					AtEndOfAvIproc();
					_currentVideoPositionInMilleseconds = _totalDurationInMilleseconds;
				}
				else if (SelmetraMediaPlayer.Position == TimeSpan.Zero)
				{
					CurrentPlayState = moviePlayState.pausedBeginning;
				}
				else
				{
					CurrentPlayState = moviePlayState.pausedMiddle;
				}
			}
			else
			{
				// Reaching the last frame applies the end state and reports the position as the
				// full duration.
				if (targetFrame >= (_frameMap.Length - 1))
			    {
					AtEndOfAvIproc();
					_currentVideoPositionInMilleseconds = _totalDurationInMilleseconds;
				}
				else if (SelmetraMediaPlayer.Position == TimeSpan.Zero)
				{
					CurrentPlayState = moviePlayState.pausedBeginning;
				}
				else
				{
					CurrentPlayState = moviePlayState.pausedMiddle;
				}
			}

			SetProgressBarPosition(_currentVideoPositionInMilleseconds);
			AviIsPlaying = false;
			SynchronizeOverlaysWithAvi(_currentVideoPositionInMilleseconds);
			_isVideoPlaying = false;
		}

		/// <summary>
		/// Steps back one IR frame, or 1000 ms without a frame map, leaving the player paused;
		/// stepping from the end restarts the timer, which is stopped again below.
		/// </summary>
		private void btnMoveBackward_Click(object sender, RoutedEventArgs e)
		{
			_isVideoPlaying = true;

			TimeSpan ts = TimeSpan.FromMilliseconds(_currentVideoPositionInMilleseconds);
			setMoviePosition(ts);

			if (!HandleMovieLoadStatus())
				return;

			_dispatcherTimer.Stop();

			if (CurrentPlayState == moviePlayState.playing)
			{
				SelmetraMediaPlayer.Pause();
			}

			SetMovieButtons(moviePlayState.unplayable);
			if (_atEndOfAvi)
			{
				_atEndOfAvi = false;
				_dispatcherTimer.Start();
			}
			int foundFrame = 0;
			if (_frameMap == null)
			{
				if (SelmetraMediaPlayer.Position.TotalMilliseconds - 1000 >= 0)
					SelmetraMediaPlayer.Position = SelmetraMediaPlayer.Position - TimeSpan.FromMilliseconds(1000);
				else
				{
					setMoviePosition(0);
					AtBeginningOfAvIproc();
				}
			}
			else
			{
			    int newPositionInAVI = 0;
			    // Inside frame 0, before frame 1's start, the step goes to 0; otherwise it seeks 1
			    // ms into the previous frame.
			    if ((_frameMap.Length > 1) && (SelmetraMediaPlayer.Position.TotalMilliseconds < _frameMap[1].GetMSReading()))
				{
					newPositionInAVI = 0;
				}
				else
				{
					foundFrame = GetNextFrameIndexForOverlayShift(-1);
					newPositionInAVI = GetAvIpositionForOverlayShift(foundFrame) + 1;
				}

				setMoviePosition(newPositionInAVI);
			}

			if (SelmetraMediaPlayer.Position < TimeSpan.FromMilliseconds(0))
			{
				SelmetraMediaPlayer.Position = TimeSpan.Zero;
				AtBeginningOfAvIproc();
			}

			SelmetraMediaPlayer.InvalidateVisual();

			_dispatcherTimer.Stop();
			CalculateCurrentPosition();
			SetProgressBarPosition(_currentVideoPositionInMilleseconds);
			SynchronizeOverlaysWithAvi(_currentVideoPositionInMilleseconds);

			if (_frameMap == null)
			{
				if (SelmetraMediaPlayer.Position >= TimeSpan.FromMilliseconds(_totalDurationInMilleseconds - lastTimeBasedRewind))
				{
					CurrentPlayState = moviePlayState.pausedEnd;
				}
				else if (SelmetraMediaPlayer.Position == TimeSpan.Zero)
				{
					CurrentPlayState = moviePlayState.pausedBeginning;
				}
				else
				{
					CurrentPlayState = moviePlayState.pausedMiddle;
				}
			}
			else
			{
				if (foundFrame >= (_frameMap.Length - 1))
					{
					CurrentPlayState = moviePlayState.pausedEnd;
				}
				else if (SelmetraMediaPlayer.Position == TimeSpan.Zero)
				{
					CurrentPlayState = moviePlayState.pausedBeginning;
				}
				else
				{
					CurrentPlayState = moviePlayState.pausedMiddle;
				}
			}
			AviIsPlaying = false;
			_isVideoPlaying = false;
		}

		/// <summary>
		/// Any exception while writing marks the movie unplayable through CurrentException and
		/// returns false; the caller then records failedTempFile.
		/// </summary>
		private bool WriteByteArrayToFile(byte[] buff, string fileName)
		{
			bool writeSucceeded = false;
			try
			{
				FileStream fileStreamObject = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
				BinaryWriter wr = new BinaryWriter(fileStreamObject);
				wr.Write(buff);
				wr.Flush();
				fileStreamObject.Flush(true);
				wr.Close();
				// Half-second pause after the write before the file is used.
				System.Threading.Thread.Sleep(500);

				writeSucceeded = true;
			}
			catch (Exception e)
			{
				CurrentException = exceptionTypes.notEnoughDsk;
				System.Console.WriteLine(e.Message);
			}
			return writeSucceeded;
		}


		private void SelmetraMediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
		{
			MediaOpened();
		}

		/// <summary>
		/// Runs once the player has opened the file. With a known duration it stores it, trims the
		/// frame map, sets the slider range, marks the movie as opened and positions the player. It
		/// also restarts playback after a freeze reload and resets the volume.
		/// </summary>
		private void MediaOpened()
		{
			CurrentMovieLoadStatus = movieLoadStatus.loadSuccessful;
			Duration d = SelmetraMediaPlayer.NaturalDuration;
			if (d.HasTimeSpan)
			{
				if (_originalAviWidth == 0)
				{
					_originalAviWidth = SelmetraMediaPlayer.NaturalVideoWidth;
					_originalAviHeight = SelmetraMediaPlayer.NaturalVideoHeight;
				}

				_durationInMinutes = d.TimeSpan.Minutes;
				_durationInSeconds = d.TimeSpan.Seconds;
				// Only the millisecond component of the duration, minus 1.
				_durationInMilleseconds = d.TimeSpan.Milliseconds - 1;
				_totalDurationInMilleseconds = (int)SelmetraMediaPlayer.NaturalDuration.TimeSpan.TotalMilliseconds - 1;
				if (_frameMap != null)
				{
					int mapLastEntry = _frameMap.Length - 1;
					// Drops map entries that start after the duration, keeping at least entry 0:
					// duration 9999 with starts ending 9960, 10000, 10040 keeps up to 9960, which
					// becomes _lastFrameTimeMs.
					while (mapLastEntry > 0)
					{
						if (_frameMap[mapLastEntry].GetMSReading() > _totalDurationInMilleseconds)
						{
							mapLastEntry--;
						}
						else
							break;
					}
					FrameMapEntry[] trimmedFrameMap = new FrameMapEntry[mapLastEntry + 1];
					for (int n = 0; n <= mapLastEntry; n++)
					{
						trimmedFrameMap[n] = _frameMap[n];
					}
					_frameMap = trimmedFrameMap;
					_lastFrameTimeMs = _frameMap[mapLastEntry - 1 + 1].GetMSReading();
				}
				else
				{
					_lastFrameTimeMs = _totalDurationInMilleseconds - lastTimeBasedRewind;
				}
				CalculateCurrentPosition();
				movieProgressSlider.Maximum = _totalDurationInMilleseconds;

				_firstTimeOpen = false;
				MovieOpenedOK = true;
				// A later request for frame 1 is skipped while overlay frames exist; other frames
				// draw.
				_displayedIrFrameNumber = 1;

				// minimum frame decoding for infrared image
				if (_frameMap == null)
				{
					IRLocWithinAVI.X = 0;
					IRLocWithinAVI.Y = 0;
					IRsize.Width = 480;
					IRsize.Height = 640;
					InfraRedImage.Width = IRsize.Width;
					InfraRedImage.Height = IRsize.Height;
					System.Drawing.Bitmap b = new System.Drawing.Bitmap(480, 640);
					BitmapSource bmapS = CreateBitmapSource(b);
					InfraRedImage.Source = bmapS;
				}

				// A fresh load leaves the frame at int.MaxValue and takes the else branch: the
				// player seeks to Position and frame 0 is drawn. Only an explicit frame index of 0
				// goes through the start procedure.
				if (_currentIrFrameNumber == 0)
					AtBeginningOfAvIproc();
				else
				{
					setMoviePosition(this.Position);
					SelmetraMediaPlayer.UpdateLayout();
					CalculateCurrentPosition();
					SetProgressBarPosition(_currentVideoPositionInMilleseconds);
					SetInfraredFileSource(_currentIrFrameNumber, true);
					if (IsVideoPlaying)
						AviIsPlaying = true;
				}

				if (StateChange != null)
					StateChange(CurrentPlayState);
				_startingSpeedRatio = SelmetraMediaPlayer.SpeedRatio;
				_savedSpeedRatio = SelmetraMediaPlayer.SpeedRatio;

				// After a freeze reload the player is reset to paused at the beginning and played
				// again.
				if (_reloadingMediaElement)
				{
					_reloadingMediaElement = false;
					_atEndOfAvi = false;
					AviIsPlaying = false;
					CurrentPlayState = moviePlayState.pausedBeginning;
					SelmetraMediaPlayer.Pause();
					PlayPauseAvi();
				}

				// source audio seems to be a fixed volume while avi load set to 0
				SelmetraMediaPlayer.Volume = 100;
				SelmetraMediaPlayer.IsMuted = false;
				movieProgressSlider.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Reloads the same file after half a second, up to MaxMovieLoadRetries times; after that
		/// the failure goes once to HandleMovieLoadStatus.
		/// </summary>
		private void SelmetraMediaPlayer_MediaFailed(object sender, RoutedEventArgs e)
		{
			CurrentMovieLoadStatus = movieLoadStatus.loadFailed;

			if (_movieLoadRetryCount < MaxMovieLoadRetries)
			{
				_movieLoadRetryCount++;
				SelmetraMediaPlayer.Stop();
				SelmetraMediaPlayer.Close();
				SelmetraMediaPlayer.Source = null;
				System.Threading.Thread.Sleep(500);
				PrepareToPlay(_reloadFilePath);
			}
			else if (!_movieLoadFailureHandled)
			{
				_movieLoadFailureHandled = true;
				HandleMovieLoadStatus();
			}

		}

		/// <summary>
		/// Reads the player position into _currentVideoPositionInMilleseconds; with a frame map the
		/// text shows the start of the frame under it rather than the raw time.
		/// </summary>
		private void CalculateCurrentPosition()
		{
			TimeSpan current = SelmetraMediaPlayer.Position;
			_currentVideoPositionInMilleseconds = (int)current.TotalMilliseconds;
			TimeSpan duration = TimeSpan.FromMilliseconds(_lastFrameTimeMs);
			if (_frameMap != null)
			{
				current = GetStartTimeOfCurrentFrame();
			}
			FormatCurrentPosition(current, duration);
		}

		/// <summary>
		/// Shows a fixed time rather than the player's, as at the end of the movie.
		/// </summary>
		private void CalculateCurrentPosition(int timeInMS)
		{
			TimeSpan current = TimeSpan.FromMilliseconds(timeInMS);
			TimeSpan duration = TimeSpan.FromMilliseconds(_lastFrameTimeMs);
			FormatCurrentPosition(current, duration);
		}

		/// <summary>
		/// Start time of the IR frame under the player position, 0 before the first frame. Past
		/// frame 0 it also sets pausedMiddle unless playing.
		/// </summary>
		private TimeSpan GetStartTimeOfCurrentFrame()
		{
			long startTimeOfFrame;
			TimeSpan current = SelmetraMediaPlayer.Position;
			if ((_frameMap.Length > 0) && (current.TotalMilliseconds < _frameMap[0].GetMSReading()))
			{
				startTimeOfFrame = 0;
			}
			else
			{
				int frameNumber = BinarySearchOnFrameMap((int)(current.TotalMilliseconds));
				startTimeOfFrame = _frameMap[frameNumber].GetMSReading();
				if (frameNumber > 0)
				{
					if (CurrentPlayState != moviePlayState.playing)
						CurrentPlayState = moviePlayState.pausedMiddle;
				}
			}

			// new TimeSpan takes ticks of 100 nanoseconds for the initialization
			TimeSpan newTS = new TimeSpan(startTimeOfFrame * 10000);
			return newTS;
		}

		/// <summary>
		/// Seeks only when the released slider value differs from the player position, then syncs
		/// overlay and text. While paused the state follows the value: at or past duration minus
		/// 100 ms is the end, 0 is the beginning, anything else is the middle.
		/// </summary>
		private void slider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (((int)SelmetraMediaPlayer.Position.TotalMilliseconds) != movieProgressSlider.Value)
			{
				setMoviePosition(Convert.ToInt32(movieProgressSlider.Value));
				SelmetraMediaPlayer.UpdateLayout();
				SynchronizeOverlaysWithAvi(Convert.ToInt32(movieProgressSlider.Value));
				CalculateCurrentPosition();

				if (!AviIsPlaying)
				{
					if (movieProgressSlider.Value >= _totalDurationInMilleseconds - lastTimeBasedRewind)
					{
						_atEndOfAvi = true;
						CurrentPlayState = moviePlayState.pausedEnd;
					}
					else if (movieProgressSlider.Value == 0)
					{
						_atEndOfAvi = false;
						CurrentPlayState = moviePlayState.pausedBeginning;
					}
					else
					{
						_atEndOfAvi = false;
						CurrentPlayState = moviePlayState.pausedMiddle;
					}
				}
			}
		}

		private void movieProgressSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
		}

		/// <summary>
		/// Doubles the player speed, capped at 4: 1.0 becomes 2.0 shown as 1.5x, 2.0 becomes 4.0
		/// shown as 2x, 0.5 becomes 1.0 shown as 1x. At 4.0 the speed stays and the label is
		/// unchanged.
		/// </summary>
		private void btnSpeedUp_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			_isSpeedUp = true;
			if (!HandleMovieLoadStatus())
				return;

			SelmetraMediaPlayer.SpeedRatio = SelmetraMediaPlayer.SpeedRatio * 2;
			if (SelmetraMediaPlayer.SpeedRatio > maxSpeedRatio)
			{
				SelmetraMediaPlayer.SpeedRatio = maxSpeedRatio;
			}
			_savedSpeedRatio = SelmetraMediaPlayer.SpeedRatio;

			if (SelmetraMediaPlayer.SpeedRatio == 1.0)
				_displaySpeedRatio = 1.0;
			else if (SelmetraMediaPlayer.SpeedRatio == 2.0)
				_displaySpeedRatio = 1.5;
			else if (SelmetraMediaPlayer.SpeedRatio == 4.0)
				_displaySpeedRatio = 2.0;
			_currentSpeed = new StringBuilder(_displaySpeedRatio.ToString() + "x").ToString();
			GetCurrentSpeedControls(); // Set Current Speed control
			

			// A playing movie picks up the new speed through ResumeAvi.
			if (CurrentPlayState == moviePlayState.playing)
			{
				ResumeAvi();
			}

			// Drives Set Current Speed Control 
			object speedValue = _currentSpeed;

			if (SpeedCommand != null)
				SpeedCommand.Execute(speedValue);
		}

		/// <summary>
		/// Halves the player speed only while it is 1.0 or more: 4.0 becomes 2.0 shown as 1x, 2.0
		/// becomes 1.0 shown as -1.5x, 1.0 becomes 0.5 shown as -2x. At 0.5 the click does nothing.
		/// </summary>
		private void btnSlowDown_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			_isSpeedUp = false;
			if (!HandleMovieLoadStatus())
				return;

			if (SelmetraMediaPlayer.SpeedRatio >= 1.0)
			{
				SelmetraMediaPlayer.SpeedRatio = SelmetraMediaPlayer.SpeedRatio / 2;
				_savedSpeedRatio = SelmetraMediaPlayer.SpeedRatio;

				if (SelmetraMediaPlayer.SpeedRatio == 2.0)
					_displaySpeedRatio = 1.0; // 1x
				else if (SelmetraMediaPlayer.SpeedRatio == 1.0)
					_displaySpeedRatio = -1.5; // -1.5x
				else if (SelmetraMediaPlayer.SpeedRatio == 0.5)
					_displaySpeedRatio = -2.0; // -2x

				_currentSpeed = new StringBuilder(_displaySpeedRatio.ToString() + "x").ToString();
				GetCurrentSpeedControls(); // Set Current Speed control

				if (CurrentPlayState == moviePlayState.playing)
				{
					ResumeAvi();
				}

				object speedValue = _currentSpeed;

				if (SpeedCommand != null)
					SpeedCommand.Execute(speedValue);
			}
		}

		// Sets the media playback speed from the displayed speed value.
		private void SetSpeedRatio()
		{
			// Up Functionality
			if (_displaySpeedRatio == 1.0)
			{
				// The label 1x stands for two player speeds: 1.0 after speeding up and 2.0 after
				// slowing down.
				if (_isSpeedUp)
					SelmetraMediaPlayer.SpeedRatio = 1.0;
				else
					SelmetraMediaPlayer.SpeedRatio = 2.0;
			}
			else if (_displaySpeedRatio == 1.5)
				SelmetraMediaPlayer.SpeedRatio = 2.0;
			else if (_displaySpeedRatio == 2.0)
				SelmetraMediaPlayer.SpeedRatio = 4.0;

			// Down Functionality
			else if (_displaySpeedRatio == -1.5)
				SelmetraMediaPlayer.SpeedRatio = 1.0;
			else if (_displaySpeedRatio == -2.0)
				SelmetraMediaPlayer.SpeedRatio = 0.5;
		}

		/// <summary>
		/// True only after MediaOpened reported success; a pending or failed load returns false.
		/// </summary>
		private bool HandleMovieLoadStatus()
		{
			if (CurrentMovieLoadStatus != movieLoadStatus.loadSuccessful)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Playing again applies the new speed and marks the state playing.
		/// </summary>
		private void ResumeAvi()
		{
			CurrentPlayState = moviePlayState.playing;
			SelmetraMediaPlayer.Play();
		}

		/// <summary>
		/// Toggles between mute and full volume; the slider change fires Change_MediaVolume, which
		/// sets the player and runs VolumeCommand.
		/// </summary>
		private void btnSpeaker_Click(object sender, RoutedEventArgs e)
		{
			if (volumeSlider.Value == 0)
			{
				volumeSlider.Value = soundVolume = 100;
			}
			else
			{
				volumeSlider.Value = soundVolume = 0;
			}
		}

		private void Change_MediaVolume(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			soundVolume = volumeSlider.Value;
			SelmetraMediaPlayer.Volume = soundVolume;
			object valuevolume = soundVolume;

			if (VolumeCommand != null)
				VolumeCommand.Execute(valuevolume);
		}

		/// <summary>
		/// Shows only the button for the current speed label; -2x disables slowing down and 2x
		/// disables speeding up. An unmatched label leaves the buttons as they are.
		/// </summary>
		private void GetCurrentSpeedControls()
		{
			switch (_currentSpeed)
			{
				case Minus_2X:
					btn_Speed_Neg1_5x.Visibility = Visibility.Collapsed;
					btn_Speed_1x.Visibility = Visibility.Collapsed;
					btn_Speed_1_5x.Visibility = Visibility.Collapsed;
					btn_Speed_2x.Visibility = Visibility.Collapsed;
					btn_Speed_Neg2x.Visibility = Visibility.Visible;
					BtnSlowDown.IsEnabled = false;
					Btn_SpeedUp.IsEnabled = true;
					break;

				case "-1.5x":
					btn_Speed_1x.Visibility = Visibility.Collapsed;
					btn_Speed_1_5x.Visibility = Visibility.Collapsed;
					btn_Speed_2x.Visibility = Visibility.Collapsed;
					btn_Speed_Neg2x.Visibility = Visibility.Collapsed;
					btn_Speed_Neg1_5x.Visibility = Visibility.Visible;
					BtnSlowDown.IsEnabled = true;
					Btn_SpeedUp.IsEnabled = true;
					break;

				case "1x":
					btn_Speed_1_5x.Visibility = Visibility.Collapsed;
					btn_Speed_2x.Visibility = Visibility.Collapsed;
					btn_Speed_Neg2x.Visibility = Visibility.Collapsed;
					btn_Speed_Neg1_5x.Visibility = Visibility.Collapsed;
					btn_Speed_1x.Visibility = Visibility.Visible;
					BtnSlowDown.IsEnabled = true;
					Btn_SpeedUp.IsEnabled = true;
					break;

				case "1.5x":
					btn_Speed_2x.Visibility = Visibility.Collapsed;
					btn_Speed_Neg2x.Visibility = Visibility.Collapsed;
					btn_Speed_Neg1_5x.Visibility = Visibility.Collapsed;
					btn_Speed_1x.Visibility = Visibility.Collapsed;
					btn_Speed_1_5x.Visibility = Visibility.Visible;
					BtnSlowDown.IsEnabled = true;
					Btn_SpeedUp.IsEnabled = true;
					break;

				case "2x":
					btn_Speed_Neg2x.Visibility = Visibility.Collapsed;
					btn_Speed_Neg1_5x.Visibility = Visibility.Collapsed;
					btn_Speed_1x.Visibility = Visibility.Collapsed;
					btn_Speed_1_5x.Visibility = Visibility.Collapsed;
					btn_Speed_2x.Visibility = Visibility.Visible;
					BtnSlowDown.IsEnabled = true;
					Btn_SpeedUp.IsEnabled = false;
					break;
			}
		}

		/// <summary>
		/// Each speed label button opens its tooltip on click, and the matching LostFocus handler
		/// below closes it.
		/// </summary>
		private void btn_Speed_Neg2x_Click(object sender, RoutedEventArgs e)
		{
			toolTip_Neg2x.IsOpen = true;
		}

		private void btn_Speed_Neg1_5x_Click(object sender, RoutedEventArgs e)
		{
			toolTip_Neg1_5x.IsOpen = true;
		}

		private void btn_Speed_1x_Click(object sender, RoutedEventArgs e)
		{
			toolTip_1x.IsOpen = true;
		}

		private void btn_Speed_1_5x_Click(object sender, RoutedEventArgs e)
		{
			toolTip_1_5x.IsOpen = true;
		}

		private void btn_Speed_2x_Click(object sender, RoutedEventArgs e)
		{
			toolTip_2x.IsOpen = true;
		}

		private void btn_Speed_Neg2x_LostFocus(object sender, RoutedEventArgs e)
		{
			if (toolTip_Neg2x.IsOpen)
				toolTip_Neg2x.IsOpen = false;
		}

		private void btn_Speed_Neg1_5x_LostFocus(object sender, RoutedEventArgs e)
		{
			if (toolTip_Neg1_5x.IsOpen)
				toolTip_Neg1_5x.IsOpen = false;
		}

		private void btn_Speed_1x_LostFocus(object sender, RoutedEventArgs e)
		{
			if (toolTip_1x.IsOpen)
				toolTip_1x.IsOpen = false;
		}

		private void btn_Speed_1_5x_LostFocus(object sender, RoutedEventArgs e)
		{
			if (toolTip_1_5x.IsOpen)
				toolTip_1_5x.IsOpen = false;
		}

		private void btn_Speed_2x_LostFocus(object sender, RoutedEventArgs e)
		{
			if (toolTip_2x.IsOpen)
				toolTip_2x.IsOpen = false;
		}

		/// <summary>
		/// Captures the current frame only after a successful load.
		/// </summary>
		private void btnCapture_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			if (!HandleMovieLoadStatus())
				return;

			MovieFrameRequestHandlerMethod();
		}

		/// <summary>
		/// Pauses a playing movie while the save dialog and export run, then resumes it if it is
		/// still paused afterwards. Nothing happens when the image is not both a file and a movie
		/// object.
		/// </summary>
		private void MovieFrameRequestHandlerMethod()
		{
			IRMovieObject _Movie = ISIImage.LoadableObject as IRMovieObject;
			IIsiImageFile _openFile = ISIImage as IIsiImageFile;
			if ((_openFile != null) && (_Movie != null))
			{
				bool needToResumeMovie = false;
				if (CurrentPlayState == moviePlayState.playing)
				{
					if (CurrentPlayState == moviePlayState.playing)
					{
						PlayPauseAvi();
					}
					needToResumeMovie = true;
				}
				ExportIS2FromIS3(_openFile.FileName, _Movie);

				if (needToResumeMovie)
				{
					if (((CurrentPlayState == moviePlayState.pausedBeginning)
						   || (CurrentPlayState == moviePlayState.pausedEnd)
						   || (CurrentPlayState == moviePlayState.pausedMiddle))
					   )
					{
						PlayPauseAvi();
					}

				}
			}
		}

		public void ExportIS2FromIS3(string originalFilename, IRMovieObject movie)
		{
			if (movie != null)
			{
				string tempFileName = Path.GetFileNameWithoutExtension(originalFilename);
				// The default save folder is the user's Documents folder plus the SELMETRA subfolder.
				string FilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + FileFolder;
				int frameNumber = _currentIrFrameNumber;
				string fileNameToBeSaved = tempFileName + "_" + frameNumber.ToString("0000") + ".IS2";
				bool hasUniqueFileName = false;
				string uniqueFilePath = string.Empty;
				int counter = 0;
				// Tries name_0042.IS2 first, then name_0042_0.IS2, name_0042_1.IS2 and so on until
				// a name is free in the Documents\SELMETRA folder.
				while (!hasUniqueFileName)
				{
					uniqueFilePath = FilePath + @"\" + fileNameToBeSaved;
					if (!File.Exists(uniqueFilePath))
					{
						break;
					}
					fileNameToBeSaved = tempFileName + "_" + frameNumber.ToString("0000") + "_" + counter.ToString() + ".IS2";
					counter++;
				}

				System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
				saveFileDialog.FileName = uniqueFilePath;
				saveFileDialog.CreatePrompt = false;
				saveFileDialog.DefaultExt = "IS2";
				saveFileDialog.Filter = "IS2 files(*.is2)|*.is2";
				saveFileDialog.AddExtension = true;
				System.Windows.Forms.DialogResult result = saveFileDialog.ShowDialog();

				if (System.Windows.Forms.DialogResult.OK == result)
				{
					// The frame is a render of the player at scale 1. A rotated display is turned
					// back by the opposite rotation, so 90 uses Rotate270; angles other than 90,
					// 180 and 270 are left as rendered.
					System.Drawing.Bitmap b = ExtractBitmapFrameFromAVIAsBitmap(1);

					int rotationInDegrees = Convert.ToInt32(DegreesOfRotation);

					if (rotationInDegrees != 0)
					{

						switch (rotationInDegrees)
						{
							case 90:
								b.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
								break;
							case 180:
								b.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
								break;
							case 270:
								b.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
								break;
						}
					}
					
					// The export is tagged with the IR frame index read when the dialog was
					// prepared.
					movie.ExportIS2(frameNumber, b, saveFileDialog.FileName, false);
					ShowFileSavedPathMessage(saveFileDialog.FileName);
				}
			}
		}

		/// <summary>
		/// Shows the saved path in an OK/Cancel box; nothing else follows from the choice.
		/// </summary>
		private void ShowFileSavedPathMessage(string filename)
		{
			bool retFlag = false;

			ZenmeRex.UserControls.MessageBox confirm = new ZenmeRex.UserControls.MessageBox();

			confirm.Title = LanguageLookup.GetString("APPLICATION");

			string msg = LanguageLookup.GetString("IMAGE_SAVED_IN") + ": " + filename;

			confirm.Message = msg;
			confirm.MessageButton = Catel.Services.MessageButton.OKCancel;
			confirm.MessageIcon = Catel.Services.MessageImage.Information;
			confirm.ShowDialog();
			retFlag = confirm.MessageResult == Catel.Services.MessageResult.OK;
		}

		private System.Drawing.Bitmap ExtractBitmapFrameFromAVIAsBitmap(double scale)
		{
			System.Drawing.Bitmap bmp = GetAVIScreenShotAsBitmap(scale);
			return bmp;
		}

		/// <summary>
		/// Decodes the BMP stream, then copies its pixels into a new bitmap of the same size and
		/// format, so the result does not depend on the stream disposed here.
		/// </summary>
		private System.Drawing.Bitmap GetAVIScreenShotAsBitmap(double scale = 1)
		{
			System.Drawing.Bitmap bmp = null;
			using (MemoryStream outputStream = GetAVIScreenShotAsOutputStream(scale))
			{
				using (System.Drawing.Bitmap originalBitmap = new System.Drawing.Bitmap(outputStream))
				{
					bmp = new System.Drawing.Bitmap(originalBitmap.Width, originalBitmap.Height, originalBitmap.PixelFormat);
					System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, originalBitmap.Width, originalBitmap.Height);
					System.Drawing.Imaging.BitmapData bmpData = originalBitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, originalBitmap.PixelFormat);
					System.Drawing.Imaging.BitmapData targetBmpData = bmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, originalBitmap.PixelFormat);
					// Buffer size is the absolute stride times the height, covering padded rows
					// and bottom-up layouts alike.
					int bytes = Math.Abs(bmpData.Stride) * originalBitmap.Height;
					byte[] sourcePixels = new byte[bytes];
					IntPtr dataArraysPointer = targetBmpData.Scan0;
					System.Runtime.InteropServices.Marshal.Copy(bmpData.Scan0, sourcePixels, 0, bytes);
					System.Runtime.InteropServices.Marshal.Copy(sourcePixels, 0, targetBmpData.Scan0, bytes);
					originalBitmap.UnlockBits(bmpData);
					bmp.UnlockBits(targetBmpData);
					originalBitmap.Dispose();
				}
			}
			return bmp;
		}

		/// <summary>
		/// Renders the player through a VisualBrush into a 96 dpi Pbgra32 bitmap and encodes it as
		/// BMP. At 90 or 270 degrees width and height are swapped, so a 640 by 480 render gives a
		/// 480 by 640 target.
		/// </summary>
		private MemoryStream GetAVIScreenShotAsOutputStream(double scale = 1)
		{
			double screenShotHeight = 0;
			double screenShotWidth = 0;
			if ((DegreesOfRotation == 0) || (DegreesOfRotation == 180))
			{
				screenShotHeight = SelmetraMediaPlayer.RenderSize.Height;
				screenShotWidth = SelmetraMediaPlayer.RenderSize.Width;
			}
			else
			{
				screenShotHeight = SelmetraMediaPlayer.RenderSize.Width;
				screenShotWidth = SelmetraMediaPlayer.RenderSize.Height;
			}
			double aviHeight = screenShotHeight * scale;
			double aviWidth = screenShotWidth * scale;

			RenderTargetBitmap _target = new RenderTargetBitmap((int)aviWidth, (int)aviHeight, 96, 96, PixelFormats.Pbgra32);
			VisualBrush _source = new VisualBrush(SelmetraMediaPlayer);
			DrawingVisual drawingVisual = new DrawingVisual();
			using (DrawingContext drawingContext = drawingVisual.RenderOpen())
			{
				drawingContext.PushTransform(new ScaleTransform(scale, scale));
				drawingContext.DrawRectangle(_source, null, new Rect(new System.Windows.Point(0, 0), new System.Windows.Point(screenShotWidth, screenShotHeight)));
			}
			_target.Render(drawingVisual);
			MemoryStream outputStream = new MemoryStream();
			BitmapEncoder encoder = new BmpBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(_target));
			encoder.Save(outputStream);
			return outputStream;
		}
	}
}
