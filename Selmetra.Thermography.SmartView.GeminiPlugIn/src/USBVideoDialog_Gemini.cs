/*
 * Shows a live thermal picture streamed from a camera engine and, for some camera models, forwards
 * button and mouse input to the camera. The constructor starts a listener, UDP or HTTP, on its own
 * thread. Its ImageReceived callback swaps incoming thermal and overlay bitmaps into OsdImage and
 * OsdText under a lock on the bitmap pool, and hands replaced bitmaps back to the pool. A 50 ms UI
 * timer calls RedrawScreen, which draws the thermal picture and, when Display Graphics is checked,
 * the overlay into a 640x480 buffer shown in the picture box. The radio buttons switch the engine
 * between local and remote modes, and closing the form stops the listener and returns the camera
 * to local mode.
 */
using Selmetra.Thermography.IRAccess;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Selmetra.Thermography.IRAccess.Utilities;
using Selmetra.Thermography.SmartView.GeminiPlugIn.Properties;
using System.Reflection;
using Selmetra.Thermography.IRAccess.Language;
using Newtonsoft.Json;
using System.Drawing.Imaging;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    public class USBVideoDialog_Gemini : Form
    {
        /// <summary>
        /// Remembered across saves because the dialog object is thrown away after each use; null
        /// until the first successful save.
        /// </summary>
        private string lastSaveDirectory = null;
        private int lastFilterIndex;
        private GeminiCamera _engine;
        public USBVideoDialog_Gemini(GeminiCamera engine)
        {
            // _helper is created by its field initializer before this body runs, so it can receive
            // the engine here; the helper's button and mouse handlers use this engine.
            _helper.Engine = _engine = engine;
            InitializeComponent();
            UpdateTranslations();
            if (_engine != null)
            {
                // The engine gets this form's pool; FormClosing sets it back to null.
                _engine.BitmapPool = this.MyBitmapPool;

                JsonCameraInfo_Rev3 ci = _engine.GetCameraInfo_Rev3();
                if (ci != null)
                {
                    // The upper-cased serial number is matched against these patterns, where '.'
                    // stands for any single character and "2+" for one or more 2s; only a match
                    // turns on the camera-control panel.
                    if (StringUtilities.StringMatchesRegularExpression(ci.camera_serial_number.ToUpperInvariant(),
                        new string[]
                        {
                            @"T.400\-.*",
                            @"T.400P\-.*",
                            @"T.450\-.*",
                            @"T.450P\-.*",
                            @"T.450S\-.*",
                            @"T.480\-.*",
                            @"T.480P\-.*",
                            @"T.32+\-.*"
                        }))
                    {
                        this._cameraSupportsCommandsFromSmartView = true;
                    }
                }
            }
            radioButtonCamera.Checked = true;
            // Starts in camera-controlled mode: the SmartView radio is unchecked and the helper is
            // told it is not in SmartView control mode.
            radioButtonSmartView.Checked = _helper.SmartViewControlMode = false;
            setCameraControlProperties(_cameraSupportsCommandsFromSmartView);
            // False here, so the button panel below the picture starts collapsed.
            setButtonEnabledStatus(radioButtonSmartView.Checked);
            // Must run after the radio buttons are set, because
            // radioButtonSmartView_CheckedChanged dereferences _listener.
            StartListener(false);
            // Overrides the designer's 10 ms, giving about 20 redraws per second.
            this.timer1.Interval = 50;
            this.timer1.Enabled = true;
        } // constructor

        /// <summary>
        /// Reloads every visible caption from LanguageLookup, then repositions the hide/show button
        /// and reloads its icon.
        /// </summary>
        public void UpdateTranslations()
        {
            Text = LanguageLookup.GetString("REMOTE_DISPLAY");
            saveToolStripButton.ToolTipText = LanguageLookup.GetString("SAVE");
            playToolStripButton.ToolTipText = LanguageLookup.GetString("PLAY");
            pauseToolStripButton.ToolTipText = LanguageLookup.GetString("PAUSE");
            this.onScreenDisplayCheckBox.Text = LanguageLookup.GetString("DISPLAY_GRAPHICS");
            lblCameraControl.Text = LanguageLookup.GetString("CAMERA_CONTROL");
            radioButtonCamera.Text = LanguageLookup.GetString("CAMERA_NO_COLON");
            button_Trigger.Text = LanguageLookup.GetString("TRIGGER");
            button_Laser.Text = LanguageLookup.GetString("LASER");

            UpdateExpandCollapseIcon();
        }

        private void SaveToolStripButtonClick(object sender, EventArgs e)
        {
            // Pausing makes _listener_ImageReceived ignore new frames, so the picture being saved
            // stops changing; playback stays paused after the save.
            this.playing = false;
            UpdatePlayPauseButton();
            // The picture box holds the composed buffer from RedrawScreen; before the first redraw
            // it is empty and the raw thermal bitmap is saved instead.
            Bitmap saveImage = pictureBox.Image as Bitmap;
            if (saveImage == null)
            {
                saveImage = OsdImage;
            }
            // SaveFileDialog
            if (saveFileDialog == null)
            {
                saveFileDialog = new SaveFileDialog();
            }
            saveFileDialog.InitialDirectory = lastSaveDirectory;
            saveFileDialog.DefaultExt = "bmp";
            saveFileDialog.Filter = LanguageLookup.GetString("FILESPEC_DESCRIPTION_JPG_BMP");
            // lastFilterIndex starts at 0, so the first save uses the dialog's default filter
            // choice.
            saveFileDialog.FilterIndex = lastFilterIndex;

            DialogResult dr = saveFileDialog.ShowDialog();
            if (dr == DialogResult.OK)
            {
                string filename = saveFileDialog.FileName;
                ImageFormat format = ImageFormat.Jpeg;
                // Only a ".bmp" extension (any case) gives a bitmap file; every other name, for
                // example "shot.png", is written as JPEG data.
                if (Path.GetExtension(filename.ToLower()).CompareTo(".bmp") == 0)
                {
                    format = ImageFormat.Bmp;
                }
                saveImage.Save(filename, format);
                lastSaveDirectory = Path.GetDirectoryName(filename);
                lastFilterIndex = saveFileDialog.FilterIndex;
            }
            // The dialog is rebuilt on each save; the directory and filter index survive through
            // the two fields above.
            saveFileDialog = null;
        }

        private bool playing = true;
        private ImageFormat lastSaveFormat = ImageFormat.Jpeg;

        private bool _cameraSupportsCommandsFromSmartView = false;

        /// <summary>
        /// The constructor leaves SmartView unchecked, so on first load this puts the engine in
        /// local mode.
        /// </summary>
        private void UsbVideoDialogLoad(object sender, EventArgs e)
        {
            if (_engine != null)
            {
                if (this.radioButtonSmartView.Checked)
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

        int frameCounter = 0;
        int frameCounterOverlayModValue = 2;

        /// <summary>
        /// If the engine reports it is in local mode, or redrawing throws, the camera is set back
        /// to local mode and the form closes; the finally block closes it even when that mode
        /// change fails.
        /// </summary>
        private void UpdateImage(bool immediateGUIRefresh)
        {
            bool cameraInLocalMode = false;
            try
            {
                if (_engine != null)
                {
                    if (_engine.EngineState == EngineState.InLocalMode)
                    {
                        cameraInLocalMode = true;
                    }
                    else
                    {
                        RedrawScreen();
                    }
                }
            }
            catch (Exception)
            {
                cameraInLocalMode = true;
            }
            finally
            {
            }
            if (cameraInLocalMode)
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
        /// Formats with 24-hour fields, zero-padded; for 9:05:03.007 the result is "09:05:03.007".
        /// </summary>
        private string MakeTimeString(System.DateTime t)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(t.Hour.ToString("00") + ":");
            sb.Append(t.Minute.ToString("00") + ":");
            sb.Append(t.Second.ToString("00") + ".");
            sb.Append(t.Millisecond.ToString("000"));
            return sb.ToString();
        }

        /// <summary>
        /// Output buffers sized 640x480; the thermal and overlay bitmaps are stretched to this size
        /// when drawn.
        /// </summary>
        private Bitmap _buffer0 = new Bitmap(640, 480, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        private Bitmap _buffer1 = new Bitmap(640, 480, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        private int _bufferID;

        /// <summary>
        /// Frame counters for the FPS figure; -1 means counting has not started and makes the next
        /// received frame reset the timestamp and both counts.
        /// </summary>
        int _receivedFrameCount_Fusion = -1;
        int _receivedFrameCount_GUI = -1;
        DateTime _firstFrameTimestamp;

        private ushort[,] imageBufferUShort = new ushort[120, 160];

        /// <summary>
        /// Set in FormClosing so that redraws and frame callbacks stop at once.
        /// </summary>
        private bool _stopping;

        BitmapPool MyBitmapPool = new BitmapPool(System.Drawing.Imaging.PixelFormat.Format32bppArgb); // This is the pool for porting bitmaps from one thread to another.
        /// <summary>
        /// Created in StartListener and raises ImageReceived with each frame; _listenerThread runs
        /// its StartListening loop.
        /// </summary>
        ILiveViewListener _listener;
        Thread _listenerThread;

        /// <summary>
        /// Draws the newest thermal picture and, if enabled, the overlay into a buffer and shows
        /// it; also updates the FPS label text.
        /// </summary>
        private void RedrawScreen() // BITMAP POOL
        {
            if (_stopping) return;
            // Calls from a thread other than the UI thread are marshalled with Invoke; exceptions
            // are dropped, for example when the handle is already gone during closing.
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new MethodInvoker(() => RedrawScreen()));
                }
                catch
                {
                }
            }
            else
            {
                // Unchecking the graphics box sets the overlay to null, and after that only the
                // thermal picture is drawn until the listener delivers a new overlay frame.
                if (OsdImage != null)
                {
                    // Same lock the frame callback takes, so OsdImage and OsdText cannot be
                    // swapped or pooled while this draw uses them.
                    lock (MyBitmapPool)
                    {
                        Bitmap newBuffer = null;
                        // _bufferID toggles between 0 and 1 on each redraw.
                        switch (_bufferID)
                        {
                            case 0:
                                newBuffer = _buffer0;
                                _bufferID = 1;
                                break;
                            case 1:
                                newBuffer = _buffer0;
                                _bufferID = 0;
                                break;
                        }
                        using (Graphics g = Graphics.FromImage(newBuffer))
                        {
                            // The thermal bitmap is scaled to fill the buffer, for example a
                            // 240x320 frame stretched to 640x480.
                            lock (OsdImage) g.DrawImage(OsdImage, 0, 0, newBuffer.Width, newBuffer.Height);
                            if (onScreenDisplayCheckBox.Checked && OsdText != null)
                            {
                                lock (OsdText) g.DrawImage(OsdText, 0, 0, newBuffer.Width, newBuffer.Height);
                            }
                        }
                        pictureBox.Image = newBuffer;
                    }
                    // Re-checked because closing may have begun while the lock was held.
                    if (_stopping) return;
                    // The label stays hidden and disabled, but its text is still kept current
                    // below.
                    lbl_FPS.Enabled = false;
                    lbl_FPS.Visible = false;
                    TimeSpan timeElapsed = DateTime.Now - _firstFrameTimestamp;
                    {
                        // Counts both frame types together; for example 30 thermal plus 20 overlay
                        // frames over 2 seconds gives "FPS: 25.0".
                        double fr = ((double)_receivedFrameCount_Fusion + _receivedFrameCount_GUI) / ((double)timeElapsed.TotalMilliseconds / 1000.0);
                        lbl_FPS.Text = "FPS: " + fr.ToString("0.0");
                        // After 5 seconds the counts go back to -1, so the next received frame
                        // starts a new measuring window.
                        if (timeElapsed.TotalSeconds > 5)
                        {
                            _receivedFrameCount_GUI = -1;
                            _receivedFrameCount_Fusion = -1;
                        }
                    }
                }
                else
                {
                    // Only reached when no thermal frame is available; writes to the console which
                    // of the two bitmaps is null.
                    Console.WriteLine("null(osdImage,osdText) = (" + (OsdImage == null).ToString() + (OsdText == null).ToString() + ")");
                }
            }
        }

        /// <summary>
        /// Driven by timer1 on the UI thread every 50 ms once the constructor has enabled it.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            RedrawScreen();
        }

        private void PlayPauseToolStripButtonClick(object sender, EventArgs e)
        {
            // Toggles whether incoming frames are accepted; the timer keeps redrawing the last
            // accepted frame while paused.
            playing = !playing;
            UpdatePlayPauseButton();
        }

        public void UpdatePlayPauseButton()
        {
            // Only one of the two toolbar buttons is visible at a time, and Display Graphics can
            // only be toggled while playing.
            pauseToolStripButton.Visible = playing;
            playToolStripButton.Visible = !playing;
            onScreenDisplayCheckBox.Enabled = playing;
            // Forces an immediate repaint so the button swap shows before any long-running work
            // that follows, such as the save dialog.
            this.Update();
        }

        public void UsbVideoDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Nothing to stop if StartListener failed before creating a listener.
            if (_listener != null)
            {
                // Set first so RedrawScreen and the frame callback return early while shutdown
                // proceeds.
                _stopping = true;
                // A newly built delegate for the same target and method removes the subscription
                // made in StartListener.
                _listener.ImageReceived -= new ImageReceivedEventHandler(_listener_ImageReceived);
                _listener.StopThread();
                // Waits at most 10 × 300 ms = 3 seconds for the listener thread to end, then
                // continues either way.
                for (int i = 10; (_listenerThread.IsAlive && i > 0); i--)
                    Thread.Sleep(300);
                _listener = null;
                try
                {
                    // A failure to switch the camera back to local mode is ignored so closing is
                    // not blocked.
                    _engine.CameraMode = GeminiCamera.CameraCommunicationMode.local;
                }
                catch { }
                _engine.BitmapPool = null;

            }
        }

        public void button_HideShowControls_Click(object sender, EventArgs e)
        {
            // Flips the button panel under the picture, then moves the hide/show button and swaps
            // its icon to match.
            splitContainer1.Panel2Collapsed = !splitContainer1.Panel2Collapsed;
            UpdateExpandCollapseIcon();
        }

        public void UpdateExpandCollapseIcon()
        {
            // Pins the button to the bottom-right corner of the picture panel with a 1-pixel
            // margin; for a panel 588 wide and a button 39 wide, Left becomes 548.
            button_HideShowControls.Top = splitContainer1.Panel1.Bottom - button_HideShowControls.Height - 1;
            button_HideShowControls.Left = splitContainer1.Panel1.Right - button_HideShowControls.Width - 1;
            Bitmap icon = null;
            string filePath = string.Empty;
            if (splitContainer1.Panel2Collapsed)
            {
                // Embedded resource names; a collapsed panel shows the expand icon, an open one
                // the collapse icon.
                filePath = "Selmetra.Thermography.SmartView.GeminiPlugIn.Resources.ExpandIcon.bmp";
            }
            else
            {
                filePath = "Selmetra.Thermography.SmartView.GeminiPlugIn.Resources.CollapseIcon.bmp";
            }

            // When the resource is missing the stream is null and the button keeps its current
            // image.
            System.IO.Stream iconStream = this.GetType().Assembly.GetManifestResourceStream(filePath);
            if (iconStream != null)
            {
                icon = new Bitmap(iconStream);
                iconStream.Close();
            }

            if (icon != null)
            {
                button_HideShowControls.Image = icon;
            }
        }

        public void UsbVideoDialog_SizeChanged(object sender, EventArgs e)
        {
            UpdateExpandCollapseIcon();
        }

        /// <summary>
        /// These handlers forward each button press to _helper, which holds the engine and the
        /// SmartView control mode set in the constructor and the radio handler.
        /// </summary>
        private void button_TopMenu_Click_Gemini(object sender, EventArgs e)
        {
            _helper.button_TopMenu_Click(sender, e);
        }

        private void button_Trigger_Click_Gemini(object sender, EventArgs e)
        {
            _helper.button_Trigger_Click(sender, e);
        }

        private void button_F1_Click_Gemini(object sender, EventArgs e)
        {
            _helper.button_F1_Click(sender, e);
        }

        private void buttonRightArrow_Click_Gemini(object sender, EventArgs e)
        {
            _helper.buttonRightArrow_Click(sender, e);
        }

        private void buttonLeftArrow_Click_Gemini(object sender, EventArgs e)
        {
            _helper.buttonLeftArrow_Click(sender, e);
        }

        private void buttonUpArrow_Click_Gemini(object sender, EventArgs e)
        {
            _helper.buttonUpArrow_Click(sender, e);
        }

        private void buttonDownArrow_Click_Gemini(object sender, EventArgs e)
        {
            _helper.buttonDownArrow_Click(sender, e);
        }

        private void button_F2_Click_Gemini(object sender, EventArgs e)
        {
            _helper.button_F2_Click(sender, e);
        }

        private void button_F3_Click_Gemini(object sender, EventArgs e)
        {
            _helper.button_F3_Click(sender, e);
        }

        private void button_Laser_MouseDown_Gemini(object sender, MouseEventArgs e)
        {
            _helper.button_Laser_MouseDown(sender, e);
        }

        private void button_Laser_MouseUp_Gemini(object sender, MouseEventArgs e)
        {
            _helper.button_Laser_MouseUp(sender, e);
        }

        /// <summary>
        /// False collapses the button panel; true opens it and puts the splitter about 300 pixels
        /// above the bottom, for example at 141 when the container is 441 high.
        /// </summary>
        public void setButtonEnabledStatus(bool enabledStatus)
        {
            if (!enabledStatus)
            {
                this.splitContainer1.Panel2Collapsed = true;
            }
            else
            {
                this.splitContainer1.Panel2Collapsed = false;
                this.splitContainer1.SplitterDistance = this.splitContainer1.Height - 300;
            }
        }

        /// <summary>
        /// The hide/show button is only forced hidden here; when commands are supported, its
        /// visibility is set by radioButtonSmartView_CheckedChanged.
        /// </summary>
        public void setCameraControlProperties(bool cameraSupportsCommandsFromSmartView)
        {
            if (cameraSupportsCommandsFromSmartView)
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
                this.button_HideShowControls.Visible = false;
            }

        }

        /// <summary>
        /// Runs on both checking and unchecking, so each switch between the two radio buttons
        /// passes through here once.
        /// </summary>
        public void radioButtonSmartView_CheckedChanged(object sender, EventArgs e)
        {
            setButtonEnabledStatus(radioButtonSmartView.Checked);
            _helper.SmartViewControlMode = radioButtonSmartView.Checked;
            if (radioButtonSmartView.Checked)
            {
                // In SmartView mode the listener is told it is remote, the engine switches to
                // remote mode and the hide/show button appears; the else branch reverses all
                // three.
                this._listener.InRemoteMode = true;
                _engine.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
                button_HideShowControls.Visible = true;
            }
            else
            {
                this._listener.InRemoteMode = false;
                _engine.CameraMode = GeminiCamera.CameraCommunicationMode.local;
                button_HideShowControls.Visible = false;
            }
        }

        /// <summary>
        /// With forceNew true, any running listener is stopped first; with false, a new listener
        /// and thread are created without touching the old ones.
        /// </summary>
        private void StartListener(bool forceNew)
        {
            if (forceNew)
            {
                if (_listener != null)
                {
                    _listener.StopThread();
                    // Busy-waits until the old listener thread has exited.
                    do
                    {
                        // Wait for the LiveViewListener thread to shut down.
                    }
                    while (_listenerThread.IsAlive);
                    _listener = null;
                    try
                    {
                        if (_listenerThread.IsAlive)
                        {
                            _listenerThread.Abort();
                        }
                    } catch { }
                    _listenerThread = null;
                }
            }
            try
            {
                // UDP streaming is used when the engine supports it; otherwise frames come over
                // HTTP.
                if (_engine.SupportsUDPStreaming)
                {
                    _listener = new LiveViewListener_UDP();
                }
                else
                {
                    _listener = new LiveViewListener_HTTP();
                }
                // The lambda reads the _listener field when the thread starts running, after the
                // assignment above.
                _listenerThread = new Thread(() => _listener.StartListening(_engine));
                _listenerThread.Name = "GeminiPlugIn.UsbVideoDialog.ListenerThread";
                // Subscribed before Start so the handler is already attached when the thread
                // begins delivering frames.
                _listener.ImageReceived += new ImageReceivedEventHandler(_listener_ImageReceived);
                _listenerThread.Start();
                // Polls every 50 ms until the new thread reports it is running.
                while (!_listenerThread.IsAlive)
                {
                    System.Threading.Thread.Sleep(50);  // give the ListenerThread a chance to start up.
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts as a blank 240x320 bitmap so RedrawScreen has something non-null to draw before
        /// the first thermal frame.
        /// </summary>
        private Bitmap osdImage = new Bitmap(240, 320);

        public Bitmap OsdImage
        {
            get { return osdImage; }
            set { osdImage = value; }
        }

        /// <summary>
        /// Starts blank for the same reason; it becomes null when the user unchecks Display
        /// Graphics.
        /// </summary>
        private Bitmap osdText = new Bitmap(240, 320);

        public Bitmap OsdText
        {
            get { return osdText; }
            set { osdText = value; }
        }

        /// <summary>
        /// Called by the listener with each frame: type 0 replaces the thermal picture, type 1 the
        /// overlay, and types 2 and 3 are ignored.
        /// </summary>
        public void _listener_ImageReceived(object sender, int frameIndex, int imageType, Bitmap image) // RENDER BOILER PLATE  BITMAP POOL
        {
            if (_stopping)
                return;
            // While paused, incoming frames are dropped and the last accepted ones stay on screen.
            if (playing)
            {
                // True for the first frame after start or after RedrawScreen's 5-second reset;
                // both counts restart at zero here.
                if (_receivedFrameCount_Fusion < 0)
                {
                    _firstFrameTimestamp = DateTime.Now;
                    _receivedFrameCount_Fusion = _receivedFrameCount_GUI = 0;
                }

                switch (imageType)
                {
                    case 0: // thermal
                        {
                            // The lock is on the pool, which RedrawScreen holds while drawing.
                            // Swapping under it keeps a frame from being handed back to the pool
                            // while it is still being painted.
                            lock (MyBitmapPool)
                            {
                                Bitmap oldImage = OsdImage;
                                OsdImage = image;
                                MyBitmapPool.PutBitmap(oldImage);
                                _receivedFrameCount_Fusion++;
                            }
                            break;
                        }

                    case 1: // osd
                        {
                            lock (MyBitmapPool)
                            {
                                Bitmap oldImage = OsdText;
                                OsdText = image;
                                // The old overlay can be null after Display Graphics was
                                // unchecked, so it is only pooled when present.
                                if (oldImage != null) MyBitmapPool.PutBitmap(oldImage);
                                _receivedFrameCount_GUI++;
                            }
                            break;
                        }
                    case 2: // raw data
                        {
                            // not currently used
                        }
                        break;
                    case 3: // sync frame
                        {
                            // not currently used
                        }
                        break;
                }
            }
        }

        public void onScreenDisplayCheckBox_Click(object sender, EventArgs e)
        {
            // Unchecking clears the overlay and redraws at once; after re-checking, the overlay
            // returns with the next type-1 frame.
            if (!onScreenDisplayCheckBox.Checked)
            {
                this.OsdText = null;
                RedrawScreen();
            }
        }

        /// <summary>
        /// These three handlers pass picture-box mouse events to _helper.
        /// </summary>
        public void pictureBox_MouseDown(object sender, MouseEventArgs e)
        {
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

        /// <summary>
        /// The helper is disposed on both the disposing and the finalizer path, before the base
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            _helper.Dispose(disposing);
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout; timer1's 10 ms interval set here is replaced by 50 ms in the
        /// constructor, and the timer starts disabled until then.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.playToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.pauseToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.onScreenDisplayCheckBox = new Selmetra.Thermography.SmartView.Components.ToolStripCheckBox();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.button_HideShowControls = new System.Windows.Forms.Button();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.button_TopMenu = new System.Windows.Forms.Button();
            this.button_Laser = new System.Windows.Forms.Button();
            this.button_F2 = new System.Windows.Forms.Button();
            this.button_F3 = new System.Windows.Forms.Button();
            this.button_Trigger = new System.Windows.Forms.Button();
            this.button_F1 = new System.Windows.Forms.Button();
            this.buttonRightArrow = new System.Windows.Forms.Button();
            this.buttonLeftArrow = new System.Windows.Forms.Button();
            this.buttonUpArrow = new System.Windows.Forms.Button();
            this.buttonDownArrow = new System.Windows.Forms.Button();
            this.panelCameraControl = new System.Windows.Forms.Panel();
            this.radioButtonSmartView = new System.Windows.Forms.RadioButton();
            this.radioButtonCamera = new System.Windows.Forms.RadioButton();
            this.lblCameraControl = new System.Windows.Forms.Label();
            this.lbl_FPS = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panelCameraControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripButton,
            this.playToolStripButton,
            this.pauseToolStripButton,
            this.onScreenDisplayCheckBox});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.toolStrip1.Size = new System.Drawing.Size(588, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // saveToolStripButton
            // 
            this.saveToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.saveToolStripButton.Text = "&Save";
            this.saveToolStripButton.Click += new System.EventHandler(this.SaveToolStripButtonClick);
            // 
            // playToolStripButton
            // 
            this.playToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.playToolStripButton.Name = "playToolStripButton";
            this.playToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.playToolStripButton.Visible = false;
            this.playToolStripButton.Click += new System.EventHandler(this.PlayPauseToolStripButtonClick);
            // 
            // pauseToolStripButton
            // 
            this.pauseToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.pauseToolStripButton.Name = "pauseToolStripButton";
            this.pauseToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.pauseToolStripButton.Click += new System.EventHandler(this.PlayPauseToolStripButtonClick);
            // 
            // onScreenDisplayCheckBox
            // 
            this.onScreenDisplayCheckBox.Checked = true;
            this.onScreenDisplayCheckBox.Name = "onScreenDisplayCheckBox";
            this.onScreenDisplayCheckBox.Size = new System.Drawing.Size(113, 22);
            this.onScreenDisplayCheckBox.Text = "Display Graphics";
            this.onScreenDisplayCheckBox.Click += new System.EventHandler(this.onScreenDisplayCheckBox_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "bmp";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.button_HideShowControls);
            this.splitContainer1.Panel1.Controls.Add(this.pictureBox);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.splitContainer1.Panel2.Controls.Add(this.button_TopMenu);
            this.splitContainer1.Panel2.Controls.Add(this.button_Laser);
            this.splitContainer1.Panel2.Controls.Add(this.button_F2);
            this.splitContainer1.Panel2.Controls.Add(this.button_F3);
            this.splitContainer1.Panel2.Controls.Add(this.button_Trigger);
            this.splitContainer1.Panel2.Controls.Add(this.button_F1);
            this.splitContainer1.Panel2.Controls.Add(this.buttonRightArrow);
            this.splitContainer1.Panel2.Controls.Add(this.buttonLeftArrow);
            this.splitContainer1.Panel2.Controls.Add(this.buttonUpArrow);
            this.splitContainer1.Panel2.Controls.Add(this.buttonDownArrow);
            this.splitContainer1.Size = new System.Drawing.Size(588, 441);
            this.splitContainer1.SplitterDistance = 275;
            this.splitContainer1.TabIndex = 2;
            // 
            // button_HideShowControls
            // 
            this.button_HideShowControls.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.button_HideShowControls.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button_HideShowControls.Location = new System.Drawing.Point(546, 239);
            this.button_HideShowControls.Name = "button_HideShowControls";
            this.button_HideShowControls.Size = new System.Drawing.Size(39, 33);
            this.button_HideShowControls.TabIndex = 1;
            this.button_HideShowControls.UseVisualStyleBackColor = true;
            this.button_HideShowControls.Visible = false;
            this.button_HideShowControls.Click += new System.EventHandler(this.button_HideShowControls_Click);
            // 
            // pictureBox
            // 
            this.pictureBox.BackColor = System.Drawing.Color.Black;
            this.pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox.Location = new System.Drawing.Point(0, 0);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(588, 275);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox.TabIndex = 0;
            this.pictureBox.TabStop = false;
            this.pictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
            this.pictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseMove);
            this.pictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseUp);
            // 
            // button_TopMenu
            // 
            this.button_TopMenu.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.button_TopMenu.Image = global::Selmetra.Thermography.SmartView.GeminiPlugIn.Properties.Resources.TopMenuButton;
            this.button_TopMenu.BackColor = System.Drawing.SystemColors.Control;
            this.button_TopMenu.Location = new System.Drawing.Point(12, 93);
            this.button_TopMenu.Name = "button_TopMenu";
            this.button_TopMenu.Size = new System.Drawing.Size(69, 54);
            this.button_TopMenu.TabIndex = 11;
            this.button_TopMenu.UseVisualStyleBackColor = false;
            this.button_TopMenu.Click += new System.EventHandler(this.button_TopMenu_Click_Gemini);
            // 
            // button_Laser
            // 
            this.button_Laser.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.button_Laser.BackColor = System.Drawing.Color.Black;
            this.button_Laser.ForeColor = System.Drawing.Color.White;
            this.button_Laser.Location = new System.Drawing.Point(487, 30);
            this.button_Laser.Name = "button_Laser";
            this.button_Laser.Size = new System.Drawing.Size(54, 50);
            this.button_Laser.TabIndex = 10;
            this.button_Laser.Text = "Laser";
            this.button_Laser.UseVisualStyleBackColor = false;
            this.button_Laser.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_Laser_MouseDown_Gemini);
            this.button_Laser.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_Laser_MouseUp_Gemini);
            // 
            // button_F2
            // 
            this.button_F2.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.button_F2.BackColor = System.Drawing.SystemColors.Highlight;
            this.button_F2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.button_F2.ForeColor = System.Drawing.SystemColors.WindowText;
            this.button_F2.Location = new System.Drawing.Point(205, 29);
            this.button_F2.Name = "button_F2";
            this.button_F2.Size = new System.Drawing.Size(70, 34);
            this.button_F2.TabIndex = 9;
            this.button_F2.Text = "F2";
            this.button_F2.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.button_F2.UseVisualStyleBackColor = false;
            this.button_F2.Click += new System.EventHandler(this.button_F2_Click_Gemini);
            // 
            // button_F3
            // 
            this.button_F3.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.button_F3.BackColor = System.Drawing.SystemColors.Highlight;
            this.button_F3.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.button_F3.ForeColor = System.Drawing.SystemColors.WindowText;
            this.button_F3.Location = new System.Drawing.Point(302, 29);
            this.button_F3.Name = "button_F3";
            this.button_F3.Size = new System.Drawing.Size(70, 34);
            this.button_F3.TabIndex = 8;
            this.button_F3.Text = "F3";
            this.button_F3.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.button_F3.UseVisualStyleBackColor = false;
            this.button_F3.Click += new System.EventHandler(this.button_F3_Click_Gemini);
            // 
            // button_Trigger
            // 
            this.button_Trigger.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.button_Trigger.BackColor = System.Drawing.Color.DarkOliveGreen;
            this.button_Trigger.ForeColor = System.Drawing.Color.White;
            this.button_Trigger.Location = new System.Drawing.Point(476, 30);
            this.button_Trigger.Name = "button_Trigger";
            this.button_Trigger.Size = new System.Drawing.Size(75, 124);
            this.button_Trigger.TabIndex = 7;
            this.button_Trigger.Text = "Trigger";
            this.button_Trigger.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.button_Trigger.UseVisualStyleBackColor = false;
            this.button_Trigger.Click += new System.EventHandler(this.button_Trigger_Click_Gemini);
            // 
            // button_F1
            // 
            this.button_F1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.button_F1.BackColor = System.Drawing.SystemColors.Highlight;
            this.button_F1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.button_F1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.button_F1.Location = new System.Drawing.Point(108, 29);
            this.button_F1.Name = "button_F1";
            this.button_F1.Size = new System.Drawing.Size(70, 34);
            this.button_F1.TabIndex = 4;
            this.button_F1.Text = "F1";
            this.button_F1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.button_F1.UseVisualStyleBackColor = false;
            this.button_F1.Click += new System.EventHandler(this.button_F1_Click_Gemini);
            // 
            // buttonRightArrow
            // 
            this.buttonRightArrow.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonRightArrow.BackColor = System.Drawing.Color.Silver;
            this.buttonRightArrow.Image = global::Selmetra.Thermography.SmartView.GeminiPlugIn.Properties.Resources.RightArrowButton;
            this.buttonRightArrow.Location = new System.Drawing.Point(337, 93);
            this.buttonRightArrow.Name = "buttonRightArrow";
            this.buttonRightArrow.Size = new System.Drawing.Size(60, 30);
            this.buttonRightArrow.TabIndex = 3;
            this.buttonRightArrow.Text = " ";
            this.buttonRightArrow.UseVisualStyleBackColor = false;
            this.buttonRightArrow.Click += new System.EventHandler(this.buttonRightArrow_Click_Gemini);
            // 
            // buttonLeftArrow
            // 
            this.buttonLeftArrow.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonLeftArrow.BackColor = System.Drawing.Color.Silver;
            this.buttonLeftArrow.Image = global::Selmetra.Thermography.SmartView.GeminiPlugIn.Properties.Resources.LeftArrowButton;
            this.buttonLeftArrow.Location = new System.Drawing.Point(195, 93);
            this.buttonLeftArrow.Name = "buttonLeftArrow";
            this.buttonLeftArrow.Size = new System.Drawing.Size(60, 30);
            this.buttonLeftArrow.TabIndex = 2;
            this.buttonLeftArrow.Text = " ";
            this.buttonLeftArrow.UseVisualStyleBackColor = false;
            this.buttonLeftArrow.Click += new System.EventHandler(this.buttonLeftArrow_Click_Gemini);
            // 
            // buttonUpArrow
            // 
            this.buttonUpArrow.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonUpArrow.BackColor = System.Drawing.Color.Silver;
            this.buttonUpArrow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonUpArrow.Image = global::Selmetra.Thermography.SmartView.GeminiPlugIn.Properties.Resources.UpArrowButton;
            this.buttonUpArrow.Location = new System.Drawing.Point(265, 69);
            this.buttonUpArrow.Name = "buttonUpArrow";
            this.buttonUpArrow.Size = new System.Drawing.Size(60, 32);
            this.buttonUpArrow.TabIndex = 1;
            this.buttonUpArrow.Text = " ";
            this.buttonUpArrow.UseVisualStyleBackColor = false;
            this.buttonUpArrow.Click += new System.EventHandler(this.buttonUpArrow_Click_Gemini);
            // 
            // buttonDownArrow
            // 
            this.buttonDownArrow.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonDownArrow.BackColor = System.Drawing.Color.Silver;
            this.buttonDownArrow.Image = global::Selmetra.Thermography.SmartView.GeminiPlugIn.Properties.Resources.DownArrowButton;
            this.buttonDownArrow.Location = new System.Drawing.Point(265, 124);
            this.buttonDownArrow.Name = "buttonDownArrow";
            this.buttonDownArrow.Size = new System.Drawing.Size(60, 30);
            this.buttonDownArrow.TabIndex = 0;
            this.buttonDownArrow.Text = " ";
            this.buttonDownArrow.UseVisualStyleBackColor = false;
            this.buttonDownArrow.Click += new System.EventHandler(this.buttonDownArrow_Click_Gemini);
            // 
            // panelCameraControl
            // 
            this.panelCameraControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.panelCameraControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCameraControl.Controls.Add(this.radioButtonSmartView);
            this.panelCameraControl.Controls.Add(this.radioButtonCamera);
            this.panelCameraControl.Controls.Add(this.lblCameraControl);
            this.panelCameraControl.Location = new System.Drawing.Point(302, 0);
            this.panelCameraControl.Name = "panelCameraControl";
            this.panelCameraControl.Size = new System.Drawing.Size(274, 26);
            this.panelCameraControl.TabIndex = 2;
            // 
            // radioButtonSmartView
            // 
            this.radioButtonSmartView.AutoSize = true;
            this.radioButtonSmartView.Location = new System.Drawing.Point(184, 3);
            this.radioButtonSmartView.Name = "radioButtonSmartView";
            this.radioButtonSmartView.Size = new System.Drawing.Size(75, 17);
            this.radioButtonSmartView.TabIndex = 2;
            this.radioButtonSmartView.TabStop = true;
            this.radioButtonSmartView.Text = "SmartView";
            this.radioButtonSmartView.UseVisualStyleBackColor = true;
            this.radioButtonSmartView.CheckedChanged += new System.EventHandler(this.radioButtonSmartView_CheckedChanged);
            // 
            // radioButtonCamera
            // 
            this.radioButtonCamera.AutoSize = true;
            this.radioButtonCamera.Location = new System.Drawing.Point(103, 3);
            this.radioButtonCamera.Name = "radioButtonCamera";
            this.radioButtonCamera.Size = new System.Drawing.Size(61, 17);
            this.radioButtonCamera.TabIndex = 1;
            this.radioButtonCamera.TabStop = true;
            this.radioButtonCamera.Text = "Camera";
            this.radioButtonCamera.UseVisualStyleBackColor = true;
            // 
            // lblCameraControl
            // 
            this.lblCameraControl.AutoSize = true;
            this.lblCameraControl.Location = new System.Drawing.Point(15, 5);
            this.lblCameraControl.Name = "lblCameraControl";
            this.lblCameraControl.Size = new System.Drawing.Size(82, 13);
            this.lblCameraControl.TabIndex = 0;
            this.lblCameraControl.Text = "Camera Control:";
            // 
            // lbl_FPS
            // 
            this.lbl_FPS.AutoSize = true;
            this.lbl_FPS.Location = new System.Drawing.Point(245, 5);
            this.lbl_FPS.Name = "lbl_FPS";
            this.lbl_FPS.Size = new System.Drawing.Size(30, 13);
            this.lbl_FPS.TabIndex = 4;
            this.lbl_FPS.Text = "FPS:";
            // 
            // timer1
            // 
            this.timer1.Interval = 10;
            this.timer1.Tick += new System.EventHandler(this.TimerTick);
            // 
            // USBVideoDialog_Gemini
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(588, 466);
            this.Controls.Add(this.lbl_FPS);
            this.Controls.Add(this.panelCameraControl);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.MinimumSize = new System.Drawing.Size(535, 210);
            this.Name = "USBVideoDialog_Gemini";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Remote Display";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UsbVideoDialog_FormClosing);
            this.Load += new System.EventHandler(this.UsbVideoDialogLoad);
            this.SizeChanged += new System.EventHandler(this.UsbVideoDialog_SizeChanged);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panelCameraControl.ResumeLayout(false);
            this.panelCameraControl.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private void InitializeComponent_Gemini()
        {
        }

#region "Windows Form Designer generated code"

        private System.ComponentModel.IContainer components = null;



        private System.Windows.Forms.PictureBox pictureBox;



        private System.Windows.Forms.ToolStrip toolStrip1;

        private System.Windows.Forms.ToolStripButton saveToolStripButton;

        private System.Windows.Forms.ToolStripButton pauseToolStripButton;

        private System.Windows.Forms.SaveFileDialog saveFileDialog;

        private Selmetra.Thermography.SmartView.Components.ToolStripCheckBox onScreenDisplayCheckBox;
        private System.Windows.Forms.ToolStripButton playToolStripButton;

        protected System.Windows.Forms.Button button_HideShowControls;

        protected System.Windows.Forms.Button button_Trigger;

        protected System.Windows.Forms.Button button_F1;

        /// <summary>Right Arrow button</summary>
        protected System.Windows.Forms.Button buttonRightArrow;

        /// <summary>Left Arrow button</summary>
        protected System.Windows.Forms.Button buttonLeftArrow;

        /// <summary>Up Arrow button</summary>
        protected System.Windows.Forms.Button buttonUpArrow;

        /// <summary>Down Arrow button</summary>
        protected System.Windows.Forms.Button buttonDownArrow;

        protected System.Windows.Forms.Button button_F2;
        protected System.Windows.Forms.Button button_F3;
        protected System.Windows.Forms.Button button_Laser;
        protected System.Windows.Forms.Button button_TopMenu;
        private System.Windows.Forms.Panel panelCameraControl;
        private System.Windows.Forms.RadioButton radioButtonSmartView;
        private System.Windows.Forms.RadioButton radioButtonCamera;
        private System.Windows.Forms.Label lblCameraControl;
        private System.Windows.Forms.Label lbl_FPS;
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Public, so code outside the form can reach the picture and button panels.
        /// </summary>
        public System.Windows.Forms.SplitContainer splitContainer1;
        private UsbVideoDialogHelper _helper = new UsbVideoDialogHelper();

#endregion        
    }
}
