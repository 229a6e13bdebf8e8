/*
 * Code-behind for a video player built around the MediaElement SelmetraVideoPlayer, with play,
 * pause, speed, jump and step buttons, a seek slider and a volume slider. The timer keeps
 * movieProgressSlider in step with Position, while the drag handlers set userIsDraggingSlider so a
 * drag is not overwritten and then write the slider value back into Position. Volume flows from
 * volumeSlider into _soundVolume, the element's Volume and VolumeCommand. Unloaded releases the
 * element and clears the field; Loaded looks it up by name again and restarts the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ZenmeRex.Utils;

namespace ZenmeRex.UserControls.UserControls
{
    public partial class VideoPlayer : UserControl
    {
        /// <summary>
        /// Set on MediaOpened to the duration in milliseconds minus one; until then it is 0, so the
        /// end checks compare against -50 ms.
        /// </summary>
        private int _totalDurationInMilleseconds;
        private DispatcherTimer _timer;
        /// <summary>
        /// Step in milliseconds for the frame buttons, so each click moves one second.
        /// </summary>
        private const int videoFrameTime = 1000;
        /// <summary>
        /// Volume on a 0 to 100 scale; Change_MediaVolume divides it by 100 for the element.
        /// </summary>
        private double _soundVolume = 100;
        /// <summary>
        /// Speed only doubles or halves, and the checks are strict, so starting from 1 it reaches 2
        /// and 4, or 0.5 and 0.25, and stops there.
        /// </summary>
        private double _maxSpeed = 4;
        private double _minSpeed = 0.25;
        private bool userIsDraggingSlider = false;

        public VideoPlayer()
        {
            InitializeComponent();

            // Every 500 ms the seek bar is moved to the current position, except while the thumb
            // is dragged. The timer runs from construction until Unloaded or Dispose stops it;
            // Loaded starts it again.
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(500);
            _timer.Tick += timer_Tick;
            _timer.Start();
            Loaded += VideoPlayer_Loaded;
            HandlePlayButtonVisibility(true);
            volumeSlider.Value = _soundVolume;
            // Play, a 100 ms sleep on the constructing thread, then Pause leave the element
            // paused.
            SelmetraVideoPlayer.Play();
            System.Threading.Thread.Sleep(100);
            SelmetraVideoPlayer.Pause();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (SelmetraVideoPlayer.Source != null)
            {
                // Without a known duration, or during a drag, the slider is left alone; since
                // Maximum is reset each tick, the range is in seconds after the first tick,
                // replacing the milliseconds set on MediaOpened.
                if (SelmetraVideoPlayer.NaturalDuration.HasTimeSpan && !userIsDraggingSlider)
                {
                    movieProgressSlider.Minimum = 0;
                    movieProgressSlider.Maximum = SelmetraVideoPlayer.NaturalDuration.TimeSpan.TotalSeconds;
                    movieProgressSlider.Value = SelmetraVideoPlayer.Position.TotalSeconds;
                }
            }
        }

        private void SelmetraVideoPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            _totalDurationInMilleseconds = (int) SelmetraVideoPlayer.NaturalDuration.TimeSpan.TotalMilliseconds - 1; // last frame causes snapping to 0-second frame
            movieProgressSlider.Maximum = _totalDurationInMilleseconds;
            TimeSpan t = SelmetraVideoPlayer.NaturalDuration.TimeSpan;
            // Colons must be escaped in TimeSpan custom formats, otherwise ToString throws a
            // FormatException.
            txtMediaDurationFrame.Text = t.ToString(@"hh\:mm\:ss");
        }

        private void Btn_Play_Click(object sender, RoutedEventArgs e)
        {
            // At or within 50 ms of the end, Stop rewinds before Play: for a 10 s clip the total
            // is 9999 and the threshold is 9949 ms.
            if (SelmetraVideoPlayer.Position >= TimeSpan.FromMilliseconds(_totalDurationInMilleseconds - 50)) //last frame causes trouble
            {
                SelmetraVideoPlayer.Stop();
            }

            SelmetraVideoPlayer.Play();
            HandlePlayButtonVisibility(false);
        }

        private void Btn_Pause_Click(object sender, RoutedEventArgs e)
        {
            SelmetraVideoPlayer.Pause();
            HandlePlayButtonVisibility(true);
        }

        private void Btn_SpeedUp_Click(object sender, RoutedEventArgs e)
        {
            if (SelmetraVideoPlayer.SpeedRatio < _maxSpeed)
                SelmetraVideoPlayer.SpeedRatio = SelmetraVideoPlayer.SpeedRatio * 2; //faster x2
        }

        private void BtnSlowDown_Click(object sender, RoutedEventArgs e)
        {
            if (SelmetraVideoPlayer.SpeedRatio > _minSpeed)
                SelmetraVideoPlayer.SpeedRatio = SelmetraVideoPlayer.SpeedRatio / 2; //slower /2
        }

        private void Btn_End_Click(object sender, RoutedEventArgs e)
        {
            SelmetraVideoPlayer.Pause();
            // Parks the position 50 ms before the end, the same point the play check treats as
            // finished.
            SelmetraVideoPlayer.Position = TimeSpan.FromMilliseconds(_totalDurationInMilleseconds - 50);
            SelmetraVideoPlayer.InvalidateVisual(); //update player position

            HandlePlayButtonVisibility(true);
        }

        private void Btn_Begining_Click(object sender, RoutedEventArgs e)
        {
            SelmetraVideoPlayer.Position = TimeSpan.FromMilliseconds(0);
            SelmetraVideoPlayer.Pause();
            HandlePlayButtonVisibility(true);
        }


        private void Btn_1FrameUp_Click_1(object sender, RoutedEventArgs e)
        {
            SelmetraVideoPlayer.Play(); // fixes weird frame behaviour
            SelmetraVideoPlayer.Pause(); // fixes weird frame behaviour

            SelmetraVideoPlayer.Position += TimeSpan.FromMilliseconds(videoFrameTime);
            SelmetraVideoPlayer.InvalidateVisual(); //update player position

            HandlePlayButtonVisibility(true);
        }

        private void Btn_1FrameDown_Click(object sender, RoutedEventArgs e)
        {
            SelmetraVideoPlayer.Position -= TimeSpan.FromMilliseconds(videoFrameTime);
            SelmetraVideoPlayer.Pause();

            HandlePlayButtonVisibility(true);
        }

        #region Events

        private void movieProgressSlider_DragStarted(object sender, RoutedEventArgs e)
        {
            userIsDraggingSlider = true;
        }

        private void movieProgressSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            userIsDraggingSlider = false;
            // The slider value is read as seconds, matching the range the timer sets.
            SelmetraVideoPlayer.Position = TimeSpan.FromSeconds(movieProgressSlider.Value);
        }

        private void btnSpeaker_Click(object sender, RoutedEventArgs e)
        {
            // This only sets the slider and _soundVolume; the element's Volume is set in
            // Change_MediaVolume.
            if (CommonUtils.NearlyEqual(volumeSlider.Value, 0)) //is mute
            {
                _soundVolume = volumeSlider.Value = 100; //full volume
            }
            else // if a volume is there
            {
                _soundVolume = volumeSlider.Value = 0; //mute
            }
        }

        private void Change_MediaVolume(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            _soundVolume = volumeSlider.Value;
            // Scales 0 to 100 down to the element's 0 to 1 range, so 50 becomes 0.5; the command
            // gets the boxed 0 to 100 value and is skipped when none is bound.
            SelmetraVideoPlayer.Volume = _soundVolume / 100;

            object param = _soundVolume;
            VolumeCommand?.Execute(param);
        }

        public void Dispose()
        {
            _timer.Stop();
        }

        private static DependencyProperty VolumeCommandProperty =
            DependencyProperty.Register(
                "VolumeCommand",
                typeof(ICommand),
                typeof(VideoPlayer));

        public ICommand VolumeCommand
        {
            get { return (ICommand) GetValue(VolumeCommandProperty); }
            set { SetValue(VolumeCommandProperty, value); }
        }

        #endregion // Events

        private void movieProgressSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            txtMediaTimeFrame.Text = TimeSpan.FromSeconds(movieProgressSlider.Value).ToString(@"hh\:mm\:ss");
        }

        #region Private Methods

        private void HandlePlayButtonVisibility(bool visibility)
        {
            // true shows Play and hides Pause and false does the reverse, so exactly one of the
            // two is visible.
            if (visibility == true)
            {
                Btn_Play.Visibility = Visibility.Visible;
                Btn_Pause.Visibility = Visibility.Collapsed;
            }
            else
            {
                Btn_Play.Visibility = Visibility.Collapsed;
                Btn_Pause.Visibility = Visibility.Visible;
            }
        }

        private void SelmetraVideoPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            HandlePlayButtonVisibility(true);
        }

        private void VideoPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            // The field is null after Unloaded cleared it, so the element is found again by name
            // and its MediaOpened and MediaEnded handlers are attached again.
            if (SelmetraVideoPlayer == null)
            {
                SelmetraVideoPlayer = (MediaElement) FindName("SelmetraVideoPlayer");
                SelmetraVideoPlayer.MediaOpened += SelmetraVideoPlayer_MediaOpened;
                SelmetraVideoPlayer.MediaEnded += SelmetraVideoPlayer_MediaEnded;
            }

            _timer.Start();
        }

        private void SelmetraVideoPlayer_Unloaded(object sender, RoutedEventArgs e)
        {
            // The timer is stopped first because timer_Tick reads SelmetraVideoPlayer without a
            // null check, and the field is set to null below.
            if (_timer != null)
            {
                _timer.Stop();
            }

            if (SelmetraVideoPlayer != null)
            {
                SelmetraVideoPlayer.MediaOpened -= SelmetraVideoPlayer_MediaOpened;
                SelmetraVideoPlayer.MediaEnded -= SelmetraVideoPlayer_MediaEnded;

                SelmetraVideoPlayer.Stop();
                SelmetraVideoPlayer.Source = null;
                SelmetraVideoPlayer.Close();

                // Set to null to possibly signal GC it can be collected
                SelmetraVideoPlayer = null;

                // The second Collect reclaims objects whose finalizers ran during
                // WaitForPendingFinalizers.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        #endregion
    }
}
