/*
 * Shows a live thermal view streamed from a GeminiCamera and forwards on-screen button presses to
 * the camera through a UsbVideoDialogHelper. The constructor passes the engine to the helper and
 * gives the engine the dialog's bitmap pool. It shows the camera-control radio buttons only when
 * the camera's serial number matches one of three patterns, then starts a listener thread that
 * receives frames. The listener callback swaps in new base-image and overlay bitmaps under a lock
 * on the pool. A 50 ms timer composites both into one of two alternating 640x480 buffers shown in
 * the picture box. The SmartView radio button switches the engine and listener between remote and
 * local mode, and closing the form stops the listener and returns the camera to local mode.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Text;

using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.Language;
using Selmetra.Thermography.IRAccess.Utilities;
using Selmetra.Thermography.SmartView.Components;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    public partial class USBVideoDialog_Orion : Form
    {
        /// <summary>
        /// Folder of the last successful save, used as the dialog's initial folder next time; it
        /// stays null until the first save is confirmed.
        /// </summary>
        private string lastSaveDirectory;
        /// <summary>
        /// Filter index chosen in the last confirmed save, restored into the next save dialog.
        /// </summary>
        private int lastFilterIndex;
        /// <summary>
        /// Receives the same engine as this form and the current control mode; every camera button
        /// handler below delegates to it.
        /// </summary>
        private UsbVideoDialogHelper _helper = new UsbVideoDialogHelper();

        /// <summary>
        /// Set only by the constructor's serial-number check; it decides whether the camera-control
        /// panel is shown.
        /// </summary>
        private bool _cameraSupportsCommandsFromSmartView;

        #region Public properties

        /// <summary>
        /// Current base frame without overlay. The listener thread replaces it under the pool lock,
        /// and RedrawScreen draws it first.
        /// </summary>
        public Bitmap OsdImage
        {
            get => _osdImage;
            set => _osdImage = value;
        }

        /// <summary>
        /// Current overlay frame, drawn over OsdImage while the checkbox is checked. It can be null
        /// after the checkbox is cleared, until the next overlay frame arrives.
        /// </summary>
        public Bitmap OsdText
        {
            get => _osdText;
            set => _osdText = value;
        }


        #endregion

        #region Fields
        /// <summary>
        /// Shared with the engine, and also used as the lock object for swapping and drawing
        /// OsdImage and OsdText, so both threads must lock this same instance.
        /// </summary>
        private BitmapPool MyBitmapPool = new BitmapPool(PixelFormat.Format32bppArgb);
        private GeminiCamera _engine;
        private int frameCounter = 0;
        /// <summary>
        /// Starts as a blank bitmap so RedrawScreen has something to draw before the first frame;
        /// the first real base frame returns this one to the pool.
        /// </summary>
        private Bitmap _osdImage = new Bitmap(240, 320);
        private Bitmap _osdText = new Bitmap(240, 320);
        /// <summary>
        /// Index of the buffer to draw into next; it alternates 0, 1, 0, so the bitmap just handed
        /// to the picture box is not drawn over on the following redraw.
        /// </summary>
        private int _bufferID = 0;
        /// <summary>
        /// Both sources are stretched to these fixed 640x480 buffers, whatever size the received
        /// bitmaps have.
        /// </summary>
        private Bitmap _buffer0 = new Bitmap(640, 480, PixelFormat.Format32bppArgb);
        private Bitmap _buffer1 = new Bitmap(640, 480, PixelFormat.Format32bppArgb);

        private ushort[,] imageBufferUShort = new ushort[120, 160];
        /// <summary>
        /// When false, incoming frames are dropped. It is toggled by play/pause, and saving sets it
        /// to false.
        /// </summary>
        private bool playing = true;
        /// <summary>
        /// Set at the start of closing, before the listener is unsubscribed; RedrawScreen and the
        /// frame callback return at once once it is true.
        /// </summary>
        private bool _stopping = false;
        private ImageFormat lastSaveFormat = ImageFormat.Jpeg;
        private int frameCounterOverlayModValue = 2;

        /// <summary>
        /// Frame counts since _firstFrameTimestamp; -1 marks a window to restart, and the next
        /// played frame sets both to 0 and takes a new timestamp.
        /// </summary>
        private int _receivedFrameCount_Fusion = -1;
        private int _receivedFrameCount_GUI = -1;
        private DateTime _firstFrameTimestamp;

        /// <summary>
        /// Either the UDP or the HTTP listener, chosen in StartListener; it runs on
        /// _listenerThread.
        /// </summary>
        private ILiveViewListener _listener;
        private Thread _listenerThread;
        #endregion

        /// <summary>
        /// With a null engine no pool or camera info is set, and StartListener's catch swallows the
        /// failure from reading SupportsUDPStreaming, so no listener is started.
        /// </summary>
        public USBVideoDialog_Orion(GeminiCamera engine)
        {
            _helper.Engine = _engine = engine;

            // Must run before UpdateTranslations, which sets text on the controls created here.
            InitializeComponent();
            UpdateTranslations();

            if (_engine != null)
            {
                // Gives the engine the same pool that the frame callback returns replaced bitmaps
                // to.
                _engine.BitmapPool = MyBitmapPool;
                JsonCameraInfo_Rev3 camInfo = _engine.GetCameraInfo_Rev3(null, null);
                // The serial is upper-cased before matching, and in each pattern the dot matches
                // any single character; a null camInfo leaves the panel hidden.
                if ((camInfo != null) &&
                    (StringUtilities.StringMatchesRegularExpression(
                        camInfo.camera_serial_number.ToUpperInvariant(), "T.X520\\-.*", "T.X560\\-.*" , "T.X580\\-.*")))
                {
                    _cameraSupportsCommandsFromSmartView = true;
                }
            }

            // Testing buttons. decides what is remote and what is smartview protocol
            radioButtonCamera.Checked = true;
            // SmartView starts unchecked, so neither assignment changes it. Its CheckedChanged
            // handler, which dereferences _listener, therefore does not run before StartListener
            // has created one.
            radioButtonSmartView.Checked = _helper.SmartViewControlMode = false;

            // Shows or hides the radio panel first; then, because SmartView is unchecked, the
            // button panel on the right is collapsed.
            setCameraControlProperties(_cameraSupportsCommandsFromSmartView);
            setButtonEnabledStatus(radioButtonSmartView.Checked);

            // forceNew is false because there is no earlier listener to stop.
            StartListener(false);

            // Replaces the designer's 10 ms interval, so the screen is recomposed every 50 ms
            // whatever the incoming frame rate.
            timer1.Interval = 50;
            timer1.Enabled = true;
        }

        public void UpdateTranslations()
        {
            this.Text = LanguageLookup.GetString("REMOTE_DISPLAY");
            this.saveToolStripButton.ToolTipText = LanguageLookup.GetString("SAVE");
            this.playToolStripButton.ToolTipText = LanguageLookup.GetString("PLAY");
            this.pauseToolStripButton.ToolTipText = LanguageLookup.GetString("PAUSE");
            this.onScreenDisplayCheckBox.Text = LanguageLookup.GetString("DISPLAY_GRAPHICS");
            this.lblCameraControl.Text = LanguageLookup.GetString("CAMERA_CONTROL");
            this.radioButtonCamera.Text = LanguageLookup.GetString("CAMERA_NO_COLON");
            this.button_Trigger.Text = LanguageLookup.GetString("TRIGGER");
            this.button_Laser.Text = LanguageLookup.GetString("LASER");
            // Also moves the hide/show button to the picture panel's corner and sets its icon.
            this.UpdateExpandCollapseIcon();
        }

        private void SaveToolStripButtonClick(object sender, EventArgs e)
        {
            // Pausing first stops the listener from replacing frames while the dialog is open;
            // playback stays paused after the save.
            playing = false;
            UpdatePlayPauseButton();

            // This is one of the two composite buffers, so the saved picture includes the overlay
            // whenever it was drawn.
            var bmp = pictureBox.Image as Bitmap;

            if (bmp == null)
            {
                // nothing displayed yet; use the last received frame
                bmp = OsdImage;
            }

            // The field is set to null after every save, so a new dialog is built each time and
            // its settings come from the last* fields.
            if (saveFileDialog == null)
            {
                saveFileDialog = new SaveFileDialog();
            }

            saveFileDialog.InitialDirectory = lastSaveDirectory;
            saveFileDialog.DefaultExt = "bmp";
            saveFileDialog.Filter = LanguageLookup.GetString("FILESPEC_DESCRIPTION_JPG_BMP");
            saveFileDialog.FilterIndex = lastFilterIndex;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                string saveFilePath = saveFileDialog.FileName;
                ImageFormat format = ImageFormat.Jpeg;

                // Only a ".bmp" extension, in any case, gives BMP; for example "scan.BMP" saves as
                // BMP, while "scan.png" gets JPEG content.
                if (System.IO.Path.GetExtension(saveFilePath.ToLower()).CompareTo(".bmp") == 0)
                {
                    format = ImageFormat.Bmp;
                }

                bmp.Save(saveFilePath, format);

                // Updated only on OK, so a cancelled dialog keeps the previous folder and filter.
                lastSaveDirectory = System.IO.Path.GetDirectoryName(saveFilePath);
                lastFilterIndex = saveFileDialog.FilterIndex;
            }

            saveFileDialog = null;
        }

        private void UsbVideoDialogLoad(object sender, EventArgs e)
        {
            // Matches the engine mode to the radio buttons; since the constructor leaves SmartView
            // unchecked, this sets local mode on load.
            if (_engine != null)
            {
                if (radioButtonSmartView.Checked)
                {
                    _engine.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
                }
                else
                {
                    _engine.CameraMode = GeminiCamera.CameraCommunicationMode.local;
                }
            }

            UpdateImage(false);
        }

        /// <summary>
        /// Closes the form when the engine reports canceled or redrawing throws. Before closing it
        /// tries to put the camera back in local mode and ignores any failure; with a null engine
        /// nothing happens.
        /// </summary>
        private void UpdateImage(bool immediateGUIRefresh)
        {
            bool doFormClose = false;

            try
            {
                if (_engine != null)
                {
                    if (_engine.EngineState == EngineState.canceled)
                    {
                        doFormClose = true;
                    }
                    else
                    {
                        RedrawScreen();
                    }

                }
            }
            catch (Exception)
            {
                doFormClose = true;
            }

            if (doFormClose)
            {
                try
                {
                    _engine.CameraMode = GeminiCamera.CameraCommunicationMode.local;
                }
                catch (Exception)
                {
                }
                finally
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// Formats the time of day with zero padding, for example 9:05:03.007 becomes
        /// "09:05:03.007".
        /// </summary>
        private string MakeTimeString(DateTime t)
        {
            StringBuilder bld = new StringBuilder();
            bld.Append(t.Hour.ToString("00") + ":");
            bld.Append(t.Minute.ToString("00") + ":");
            bld.Append(t.Second.ToString("00") + ".");
            bld.Append(t.Millisecond.ToString("000"));
            return bld.ToString();
        }

        private void RedrawScreen()
        {
            if (_stopping) { return; }

            // The timer, Load and the checkbox may call this from different threads, so off the UI
            // thread it re-enters itself through Invoke. Invoke errors, such as a disposed handle,
            // are ignored.
            if (InvokeRequired)
            {
                try
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        RedrawScreen();
                    });
                }
                catch
                {
                    // no problem
                }
            }
            else
            {
                if (OsdImage != null)
                {
                    Bitmap buffer = null;

                    switch (_bufferID)
                    {
                        case 0: buffer = _buffer0; _bufferID = 1; break;
                        case 1: buffer = _buffer1; _bufferID = 0; break;
                    }

                    // Each DrawImage is done under the pool lock, so the listener cannot replace
                    // and return a source bitmap while it is being drawn.
                    using (Graphics imgBufferGraph = Graphics.FromImage(buffer))
                    {
                        lock (MyBitmapPool)
                        {
                            imgBufferGraph.DrawImage(OsdImage, 0, 0, buffer.Width, buffer.Height);
                        }

                        // The overlay is stretched over the base image; when it is unchecked or
                        // null, the buffer holds only the base frame.
                        if (onScreenDisplayCheckBox.Checked && OsdText != null)
                        {
                            lock (MyBitmapPool)
                            {
                                imgBufferGraph.DrawImage(OsdText, 0, 0, buffer.Width, buffer.Height);
                            }
                        }
                    }

                    // Checked again because closing can begin while the buffer is being composed.
                    if (_stopping) { return; }
                    pictureBox.Image = buffer;
                    // The label is hidden on every redraw, though its text is still refreshed
                    // below.
                    lbl_FPS.Enabled = false;
                    lbl_FPS.Visible = false;

                    var timeElapsed = DateTime.Now - _firstFrameTimestamp;
                    // Both frame types count toward the average; for example 60 base and 60
                    // overlay frames in 4 s give "FPS: 30.0".
                    var avgFps = (_receivedFrameCount_Fusion + _receivedFrameCount_GUI) / (timeElapsed.TotalMilliseconds / 1000.0);
                    lbl_FPS.Text = "FPS: " + avgFps.ToString("0.0");
                    // After 5 s the counters go back to -1, so the next played frame starts a new
                    // averaging window.
                    if (timeElapsed.TotalSeconds > 5) { _receivedFrameCount_Fusion = _receivedFrameCount_GUI = -1; }
                }
            }
        }
        private void TimerTick(object sender, EventArgs e)
        {
            RedrawScreen();
        }

        private void PlayPauseToolStripButtonClick(object sender, EventArgs e)
        {
            playing = !playing;
            UpdatePlayPauseButton();
        }

        public void UpdatePlayPauseButton()
        {
            pauseToolStripButton.Visible = playing;
            playToolStripButton.Visible = !playing;

            // Overlay toggling is disabled while paused, because no new overlay frames arrive.
            onScreenDisplayCheckBox.Enabled = playing;

            // Forces an immediate repaint so the swapped play/pause button appears at once.
            this.Update();
        }

        public void UsbVideoDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_listener != null)
            {
                // Setting this before unsubscribing makes any callback or redraw already in
                // progress exit early.
                _stopping = true;
                _listener.ImageReceived -= _listener_ImageReceived;
                _listener.StopThread();
                // Waits at most 10 × 300 ms = 3 s for the listener thread to end, then continues
                // whether or not it has.
                for (int cnt = 10; _listenerThread.IsAlive && cnt > 0; cnt--)
                {
                    Thread.Sleep(300);
                }
                _listener = null;

                try
                {
                    // Failures are ignored so that closing always proceeds; this runs only when a
                    // listener was started.
                    _engine.CameraMode = GeminiCamera.CameraCommunicationMode.local;
                }
                catch
                {
                }
            }
        }

        public void button_HideShowControls_Click(object sender, EventArgs e)
        {
            splitContainer1.Panel2Collapsed = !splitContainer1.Panel2Collapsed;
            UpdateExpandCollapseIcon();
        }

        public void UpdateExpandCollapseIcon()
        {
            // Puts the button in the bottom-right corner of the picture panel with a 1 px gap; for
            // example, a 527 px high panel and a 17 px button give Top 509.
            button_HideShowControls.Top = splitContainer1.Panel1.Bottom - button_HideShowControls.Height - 1;
            button_HideShowControls.Left = splitContainer1.Panel1.Right - button_HideShowControls.Width - 1;

            Bitmap icon = null;
            string resourcePath = string.Empty;

            if (splitContainer1.Panel2Collapsed)
            {
                resourcePath = @"Selmetra.Thermography.SmartView.GeminiPlugIn.Resources.ExpandIcon.bmp";
            }
            else
            {
                resourcePath = @"Selmetra.Thermography.SmartView.GeminiPlugIn.Resources.CollapseIcon.bmp";
            }

            // Loads the expand or collapse icon from the assembly's embedded resources; if the
            // resource is missing, the button keeps its previous image.
            Stream resourceStream = this.GetType().Assembly.GetManifestResourceStream(resourcePath);

            if (resourceStream != null)
            {
                icon = new Bitmap(resourceStream);
                resourceStream.Close();
            }

            if (icon != null)
            {
                button_HideShowControls.Image = icon;
            }
        }

        public void UsbVideoDialog_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the button in the corner as the form resizes.
            UpdateExpandCollapseIcon();
        }

        private void button_TopMenu_Click_Orion(object sender, EventArgs e)
        {
            // The camera buttons below only forward their events to the helper, which holds the
            // engine and the current control mode.
            _helper.button_TopMenu_Click(sender, e);
        }

        private void button_Trigger_Click_Orion(object sender, EventArgs e)
        {
            _helper.button_Trigger_Click(sender, e);
        }

        private void button_F1_Click_Orion(object sender, EventArgs e)
        {
            _helper.button_F1_Click(sender, e);
        }

        private void buttonRightArrow_Click_Orion(object sender, EventArgs e)
        {
            _helper.buttonRightArrow_Click(sender, e);
        }

        private void buttonLeftArrow_Click_Orion(object sender, EventArgs e)
        {
            _helper.buttonLeftArrow_Click(sender, e);
        }

        private void buttonUpArrow_Click_Orion(object sender, EventArgs e)
        {
            _helper.buttonUpArrow_Click(sender, e);
        }

        private void buttonDownArrow_Click_Orion(object sender, EventArgs e)
        {
            _helper.buttonDownArrow_Click(sender, e);
        }

        private void button_F2_Click_Orion(object sender, EventArgs e)
        {
            _helper.button_F2_Click(sender, e);
        }

        private void button_F3_Click_Orion(object sender, EventArgs e)
        {
            _helper.button_F3_Click(sender, e);
        }

        private void button_Laser_MouseDown_Orion(object sender, MouseEventArgs e)
        {
            _helper.button_Laser_MouseDown(sender, e);
        }

        private void button_Laser_MouseUp_Orion(object sender, MouseEventArgs e)
        {
            _helper.button_Laser_MouseUp(sender, e);
        }
        private void button_AutoManual_Click(object sender, EventArgs e)
        {
            // Each of these buttons sends a single press of a fixed Qt key code; for example AUTO
            // MANUAL sends F11 and IR FUSION sends F8.
            _helper.SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_F11, false);
        }
        private void button_IRFusion_Click(object sender, EventArgs e)
        {
            _helper.SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_F8, false);
        }
        private void button_Zoom_Click(object sender, EventArgs e)
        {
            _helper.SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_X, false);
        }
        private void button_Memory_Click(object sender, EventArgs e)
        {
            _helper.SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_F12, false);
        }
        private void button_Rescale_Click(object sender, EventArgs e)
        {
            _helper.SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_F10, false);
        }
        private void button_Torch_Click(object sender, EventArgs e)
        {
            _helper.SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_O, false);
        }
        private void button_ZenmeRex_Click(object sender, EventArgs e)
        {
            _helper.SendButtonMessage(GeminiCamera.GUIAction.press, GeminiCamera.Qt_Keymapping.Qt_Key_F9, false);
        }

        public void setButtonEnabledStatus(bool enabledStatus)
        {
            // False collapses the button panel; true shows it and sets the splitter 480 px from
            // the right edge. For example, a width of 884 gives a distance of 404 and a button
            // panel of 884 − 404 − 8 = 472 px.
            if (enabledStatus == false)
            {
                splitContainer1.Panel2Collapsed = true;
            }
            else
            {
                this.splitContainer1.Panel2Collapsed = false;
                this.splitContainer1.SplitterDistance = this.splitContainer1.Width - 480;
            }
        }

        public void setCameraControlProperties(bool cameraSupportsCommandsFromSmartView)
        {
            if (cameraSupportsCommandsFromSmartView == true)
            {
                this.panelCameraControl.Show();
                this.lblCameraControl.Show();
                this.radioButtonCamera.Show();
                this.radioButtonSmartView.Show();
            }
            else
            {
                this.panelCameraControl.Hide();
                this.lblCameraControl.Hide();
                this.radioButtonCamera.Hide();
                this.radioButtonSmartView.Hide();
                // When unsupported, the hide/show button is hidden as well, so the collapsed
                // button panel cannot be reopened.
                this.button_HideShowControls.Visible = false;
            }
        }

        public void radioButtonSmartView_CheckedChanged(object sender, EventArgs e)
        {
            // Panel layout and helper mode are updated first; the listener and engine calls below
            // need both to be non-null.
            setButtonEnabledStatus(this.radioButtonSmartView.Checked);
            _helper.SmartViewControlMode = this.radioButtonSmartView.Checked;

            if (this.radioButtonSmartView.Checked == true)
            {
                _listener.InRemoteMode = true;
                _engine.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
                this.button_HideShowControls.Visible = true;
            }
            else //camera
            {
                _listener.InRemoteMode = false;
                _engine.CameraMode = GeminiCamera.CameraCommunicationMode.local;
                this.button_HideShowControls.Visible = false;
            }
        }

        private void StartListener(bool forceNew)
        {
            // Only when asked to replace a running listener: it stops that listener and spins
            // until its thread ends before a new one is made.
            if (forceNew && _listener != null)
            {
                _listener.StopThread();

                do
                {

                } while (_listenerThread.IsAlive);

                _listener = null;

                try
                {
                    if (_listenerThread.IsAlive)
                    {
                        _listenerThread.Abort();
                    }
                }
                catch
                {
                }
                _listenerThread = null;
            }

            try
            {
                // The transport is chosen from the engine's capability, UDP when supported and
                // HTTP otherwise.
                if (_engine.SupportsUDPStreaming)
                {
                    _listener = new LiveViewListener_UDP();
                }
                else
                {
                    _listener = new LiveViewListener_HTTP();
                }
                _listenerThread =
                    new Thread(
                               delegate ()
                               {
                                   _listener.StartListening(_engine);
                               }
                               );
                _listenerThread.Name = "GeminiPlugIn.UsbVideoDialog.ListenerThread";
                // Subscribing before Start ensures that frames delivered as soon as the thread
                // runs still reach the callback.
                _listener.ImageReceived += _listener_ImageReceived;
                _listenerThread.Start();

                // Returns only after the thread is running, polling every 50 ms.
                while (!_listenerThread.IsAlive)
                {
                    Thread.Sleep(50);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on the listener thread. Each received bitmap replaces the current frame of its type
        /// under the pool's lock, and the replaced bitmap goes back to the pool. While paused,
        /// incoming frames are dropped, so the last shown frame stays on screen and can still be
        /// saved.
        /// </summary>
        public void _listener_ImageReceived(object sender, int frameIndex, int imageType, Bitmap image)
        {
            if (_stopping) { return; }

            if (playing)
            {
                // Only the base-frame counter is checked; a value below 0 means a new FPS window
                // starts with this frame.
                if (_receivedFrameCount_Fusion < 0) { _firstFrameTimestamp = DateTime.Now; _receivedFrameCount_Fusion = _receivedFrameCount_GUI = 0; }
                switch (imageType)
                {
                    case 0: // image NO OVERLAY
                        // The lock is taken on the pool, and RedrawScreen locks the same object
                        // before drawing. The swap therefore cannot happen while the current
                        // bitmap is being drawn.
                        lock (MyBitmapPool)
                        {
                            Bitmap imgNotNeeded = OsdImage;

                            OsdImage = image;

                            MyBitmapPool.PutBitmap(imgNotNeeded);
                        }

                        _receivedFrameCount_Fusion++;

                        break;
                    case 1: // image WITH OVERLAY
                        lock (MyBitmapPool)
                        {
                            Bitmap imgNotNeeded = OsdText;

                            OsdText = image;

                            // OsdText can be null after the overlay checkbox is cleared, so only
                            // an existing bitmap is returned to the pool.
                            if (imgNotNeeded != null) MyBitmapPool.PutBitmap(imgNotNeeded);
                        }

                        _receivedFrameCount_GUI++;

                        break;
                    // Audio and drawing types are ignored and do not count toward FPS.
                    case 2: //audio
                        break;
                    case 3: //drawings
                        break;
                }
            }
        }
        /// <summary>
        /// Unchecking the box clears the overlay and redraws at once. RedrawScreen draws only the
        /// image while OsdText is null, and the overlay returns with the next overlay frame.
        /// </summary>
        public void onScreenDisplayCheckBox_Click(object sender, EventArgs e)
        {
            if (!onScreenDisplayCheckBox.Checked)
            {
                OsdText = null;
                RedrawScreen();
            }
        }

        public void pictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Mouse events on the picture are forwarded unchanged to the helper.
            _helper.pictureBox_MouseDown(sender, e);
        }

        public void pictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            _helper.pictureBox_MouseUp(sender, e);
        }

        public void pictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            _helper.pictureBox_MouseMove(sender, e);
        }
    }
}
