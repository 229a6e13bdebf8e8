using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.Tools;
using BriviFen.Models.Response;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Delegates;
using ZenmeRex.Utils.Interface;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriviFen.Models.Response;
using BriviFen.Models;
using ZenmeRex.Base.Interface;

namespace ThermalImaging.Plugin
{
    /// <summary>
    /// Default base for thermal camera tool types. Every operation here is a no-op or returns
    /// false, null or empty, so a derived type only overrides what its camera supports. Only tool
    /// polling, pause handling and the delete loop carry real behaviour.
    /// </summary>
    public abstract class ThermalImagingToolTypeBase<T> : ZenmeRexCatelViewModelBase, IActivateRadio, IRemoteToolType, IRemoteDisplayToolType where T : Selmetra.Thermography.SmartView.Components.ICameraConnection
    {
        /// <summary>
        /// Owned by this instance and disposed in Unload.
        /// </summary>
        private readonly ITimerWrapper _timerWrapper;
        /// <summary>
        /// Guards TimerWrapper_TimerElapsed against re-entering GetAvailableTools while a scan is
        /// still running.
        /// </summary>
        private bool _isToolsCheckInProgress;
        /// <summary>
        /// Guards reads and writes of _isToolsCheckInProgress across timer threads.
        /// </summary>
        private readonly object _toolsCheckLock = new object();

        /// <summary>
        /// Used for controlling interactions with the externally provided SDK.
        /// Is intentionally non-public to enforce a common interface and preserve the ability to swap out the plugin or lower levels of implementation.
        /// </summary>
        protected readonly T LegacyToolPlugin;

        /// <summary>
        /// Holds cached tools from looking for changes in ports and the plugin SDK.
        /// </summary>
        protected readonly List<ITool> _connectedTools = new List<ITool>();

        /// <summary>
        /// Holds the value of which tool we should show graphic before POC
        /// </summary>
        public bool ShouldShowGraphics { get; set; } = true;

        /// <summary>
        /// True between PauseNotifyToolScanData and the next StartToolScanAndNotify. Derived
        /// classes read it to hold back connect notifications while paused.
        /// </summary>
        protected bool _isPauseScan = false;

        /// <summary>
        /// The base view model is given no savable model.
        /// </summary>
        protected ThermalImagingToolTypeBase(T legacyToolPlugin, double interval) : base(null)
        {
            // The SDK connection is only stored, not opened here.
            LegacyToolPlugin = legacyToolPlugin;
            // Polling does not begin until StartToolScanAndNotify starts the timer.
            _timerWrapper = new TimerWrapper(interval);
            _timerWrapper.TimerElapsed += TimerWrapper_TimerElapsed;
        }

        /// <summary>
        /// This constructor leaves LegacyToolPlugin null and ignores interval, because the supplied
        /// timer already carries its own. Derived code using it must not rely on the SDK
        /// connection.
        /// </summary>
        protected ThermalImagingToolTypeBase(ITimerWrapper timerWrapper, double interval) : base(null)
        {
            _timerWrapper = timerWrapper;
            _timerWrapper.TimerElapsed += TimerWrapper_TimerElapsed;
        }

        /// <summary>
        ///  Event handler for firmware update availability notification.
        /// </summary>
        public event FirmwareAvailable OnFirmwareAvailable;

#pragma warning disable 67
        /// <summary>
        /// Event handler for tools connection notification.
        /// </summary>
        public event ToolsConnect OnToolsConnect;

        /// <summary>
        /// Event handler for tools disconnection notification.
        /// </summary>
        public event ToolsDisconnect OnToolsDisconnect;
#pragma warning restore 67

        /// <summary>
        /// Event to notify that Update processing mode has started
        /// </summary>
        public event EventHandler<KeyValuePair<int, int>> OnFirmwareUpdateStart;

        /// <summary>
        /// Event to notify that Update processing mode has ended (note: this event may not indicate a success, get details from the status)
        /// </summary>
        public event EventHandler<KeyValuePair<int, string>> OnFirmwareUpdateComplete;

        /// <summary>
        /// Event to track progres while sending the file to the tool
        /// Expected values: bytesTransfered, totalBytes, batchNo
        /// </summary>
        public event EventHandler<Tuple<long, long, int>> OnFirmwareUpdateInProgress;

        /// <summary>
        /// Identity information displayed to the user
        /// </summary>
        public virtual string Name { get; protected set; }

        /// <summary>
        /// The version of the firmware for the tool we are communicating with
        /// </summary>
        public virtual string Firmware { get; }

        // This static readonly holds the string that connects Model name and Serial number together
        private static readonly string SerialSeparator = "-";

        /// <summary>
        /// Used to decorate the UI and further describe extent of support within the solution.
        /// </summary>
        public virtual bool SupportsDelete => true;

        /// <summary>
        /// Used to decorate the UI to show whether firmware updates can be started from the menu.
        /// </summary>
        public virtual bool EnableUpdateFromMenu { get; set; }

        /// <summary>
        /// Used to decorate the UI and to inform the rest of the system that we are in the progress of checking for new firmware.
        /// </summary>
        public virtual bool CheckingForFirmware { get; set; }

        /// <summary>
        /// Used to decorate the UI and further describe extent of support within the solution.
        /// </summary>
        public virtual bool CanRemoteControl { get; }

        /// <summary>
        /// Frame rate text, stored as given for display.
        /// </summary>
        public string FPS { get; set; }
        #region Common Tool Methods

        /// <summary>
        /// Used to determine if the tool has stored content on it that would be displayed on a directory request
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        public virtual bool IsMemoryEmpty(ITool tool)
        {
            // Reports empty by default, so callers treat an unsupported camera as having nothing
            // to list.
            return true;
        }

        /// <summary>
        /// Used to get the files on the tool
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public virtual IEnumerable<IToolFile> GetDirectoryContents(ITool tool, string path = null)
        {
            // Returns null rather than an empty sequence, so callers must check for null before
            // enumerating.
            return null;
        }

        /// <summary>
        /// Used to get the directories on the tool
        /// </summary>
        public virtual IEnumerable<IToolFile> GetDirectories(ITool tool, string path = null)
        {
            return null;
        }
    
        /// <summary>
        /// Used to get the GROW registration base URL and parameters for the tool based on language and other data provided
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="baseUrl"></param>
        /// <param name="language"></param>
        /// <param name="feature"> </param>
        /// <returns></returns>
        public virtual string GetRegistrationLink(ITool tool, string baseUrl, string language, EnableType feature)
        {
            // An empty string means no registration link is available.
            return string.Empty;
        }

        /// <summary>
        /// Used to determine if support for registration process is enabled on the tool
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        public virtual bool SupportsRegistration(ITool tool)
        {
            return false;
        }

        /// <summary>
        /// Used to get the Radio type for the tool which requires registration to be enabled
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        public virtual IEnumerable<EnableType> GetRadioTypes(ITool tool)
        {
            // Returns null, not an empty sequence, when the camera has no radio types.
            return null;
        }

        /// <summary>
        /// Used to verify the code supplied by the web site.  
        /// For most toolsets we expect the website to verify this code (not make sense for us to
        /// contact back to the web), and for this to be a pass-through the 'codeToTest' parameter
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="codeToTest"></param>
        /// <param name="feature"></param>
        /// <returns></returns>
        public virtual bool VerifyAuthCode(ITool tool, string codeToTest, EnableType feature)
        {
            return false;
        }

        /// <summary>
        /// Used to activate the tool and set its radio as enabled.
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="authCode"></param>
        /// <param name="feature"></param>
        /// <returns></returns>
        public virtual bool ActivateTool(ITool tool, string authCode, EnableType feature)
        {
            return false;
        }

        /// <summary>
        /// Used to delete a file on the tool.  If this method is supported please make changes to the SupportsDelete property as well.
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public virtual void DeleteFile(ITool tool, string fileName)
        {
        }

        /// <summary>
        /// Used for removing event handlers, and other such things, when we are unloading the
        /// solution that we are working in.
        /// </summary>
        public virtual void Unload()
        {
            // The handler is detached before disposing so that a tick arriving during disposal
            // does not start another scan. After Unload the instance cannot poll again, because
            // the timer is not recreated.
            _timerWrapper.TimerElapsed -= TimerWrapper_TimerElapsed;
            _timerWrapper.Dispose();
        }

        /// <summary>
        /// Validates serial number and returns Model name.
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public string GetModel(string serialNumber)
        {
            // A serial without the separator yields an empty model. Otherwise the text before the
            // first separator is returned in upper case, so "ti401-12345" gives "TI401". A null
            // serial throws.
            if (!serialNumber.Contains(SerialSeparator)) return string.Empty;
            return serialNumber.Substring(0, serialNumber.IndexOf(SerialSeparator)).ToUpper();
        }

        /// <summary>
        /// We determine if we are connected through the use of the public API.
        /// We try to make it super lightweight, and try to not actually do 
        /// something that is costly.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsConnected()
        {
            // Returns false by default, which makes the base delete loop throw on the first file.
            return false;
        }

        /// <summary>
        /// This method attempts to see if we can or should have images, anywhere returned.
        /// For non-support tool types we should not do anything here, but for supported tool types
        /// we should try to grab images and send them through the base.RaiseOnFirmwareAvailable method
        /// </summary>
        public virtual void CheckForFirmwareUpdates(object device)
        {
        }

        /// <summary>
        /// This method is an overload, please see the summary for the base overload
        /// </summary>
        /// <param name="device"></param>
        /// <param name="token"></param>
        public void CheckForFirmwareUpdates(object device, CancellationToken token)
        {
        }

        /// <summary>
        /// For thermal camera we can ask the SDK to start a
        /// frame listen.
        /// </summary>
        public virtual void ListenForFrames()
        {
            return;
        }

        /// <summary>
        /// For thermal cameras we can turn off the display while still continuing
        /// the connection to the SDK.
        /// </summary>
        public virtual void StopListeneing()
        {
        }

        /// <summary>
        /// Returns a bitmap from the SDK if we are in a remote state and
        /// the cache is non-existent or dirty
        /// </summary>
        public virtual System.Drawing.Bitmap GetReDrwanBitmap()
        {
            return null;
        }

        /// <summary>
        /// We need support for pausing a store and forward of the imagery when
        /// in a remote connection.
        /// </summary>
        /// <returns></returns>
        public virtual bool Pause()
        {
            return false;
        }

        /// <summary>
        /// When in a capture state (and not pause state), we can use the SDK to save a single frame
        /// of imagery to disk.
        /// </summary>
        /// <param name="file">Required full path to a jpeg file</param>
        /// <returns></returns>
        public virtual bool Save(string file)
        {
            return false;
        }

        /// <summary>
        /// The symbol of the kitchen sync was chosen for many reasons, but namely the use case that
        /// we would want to force remote display here is very narrow in scope.
        /// Essentially at call this signals that we are going into
        /// a streaming mode, much like the mjpeg post process that is setup
        /// in the base control system for remote imagery.
        /// In add to this, we no longer will bother showing the bitmaps
        /// stored in the image repo.  If on arrival here we do not see
        /// any imagery, it does not show.
        /// </summary>
        /// <param name="tool"></param>
        public virtual void LaunchRemoteStreaming(ITool tool)
        {
        }

        /// <summary>
        /// We need support to continue streaming data, as we would want
        /// when in a remote mode.
        /// </summary>
        /// <returns></returns>
        public virtual bool Play()
        {
            return false;
        }

        /// <summary>
        /// When in a remote control state we use this to setup the
        /// command being sent to the camera.
        /// </summary>
        public virtual void SetToHome() { }

        /// <summary>
        /// When in a remote control state we use this to setup the
        /// command being sent to the camera.
        /// </summary>
        public virtual void SetToF1() { }

        /// <summary>
        /// When in a remote control state we use this to setup the
        /// command being sent to the camera.
        /// </summary>
        public virtual void SetToF2() { }
        /// <summary>
        /// When in a remote control state we use this to setup the
        /// command being sent to the camera.
        /// </summary>
        public virtual void SetToF3() { }

        /// <summary>
        /// When in a remote control state we use this to setup the
        /// command being sent to the camera.
        /// </summary>
        public virtual void SetToRightArrow() { }

        /// <summary>
        /// When in a remote control state we use this to setup the
        /// command being sent to the camera.
        /// </summary>
        public virtual void SetToLeftArrow() { }

        /// <summary>
        /// When in a remote control state we use this to setup the
        /// command being sent to the camera.
        /// </summary>
        public virtual void SetToTopArrow() { }

        /// <summary>
        /// When in a remote control state we use this to setup the
        /// command being sent to the camera.
        /// </summary>
        public virtual void SetToDownArrow() { }

        /// <summary>
        /// Not implemented in first release
        /// </summary>
        public virtual void SetTrigger() { }

        /// <summary>
        /// When in a remote display state we can command the
        /// camera to turn on the laser.
        /// </summary>
        public virtual void SetLaserPress()
        {
        }

        /// <summary>
        /// When in a remote display state we can command the
        /// camera to turn off the laser.
        /// </summary>
        public virtual void SetLaserRelease()
        {
        }
        /// <summary>
        /// When in a remote display state we can send a mouse position
        /// that needs to be converted to pixel data, and the command
        /// sent to the camera.
        /// </summary>
        /// <param name="eventArgs"></param>
        public virtual void SendMouseMoveEvents(MouseEventArgs eventArgs) { }

        /// <summary>
        /// Remote-display mouse press; does nothing unless a derived type overrides it.
        /// </summary>
        public virtual void SendMouseDownEvents(MouseEventArgs eventArgs) { }

        /// <summary>
        /// Remote-display mouse release; does nothing unless a derived type overrides it.
        /// </summary>
        public virtual void SendMouseUpEvents(MouseEventArgs eventArgs) { }

        /// <summary>
        /// When in a remote state we can command a camera to toggle the torch.
        /// NOTE: We'll declare the torch now to simplify the next release.
        /// </summary>
        public virtual void SetToTorch() { }

        /// <summary>
        /// When in a remote state we can command a camera to toggle the
        /// connect button.
        /// </summary>
        public virtual void SetToZenmeRex() { }

        /// <summary>
        /// When in a remote state we can command a camera to toggle the
        /// memory button.
        /// </summary>
        public virtual void SetToMemory() { }

        /// <summary>
        ///  * When in a remote state we can command a camera to toggle the
        /// zoom button.
        /// </summary>
        public virtual void SetToZoom() { }

        /// <summary>
        /// When in a remote state we can command a camera to toggle the
        /// display function.
        /// </summary>
        public virtual void SetToIrFusion() { }

        /// <summary>
        ///  * When in a remote state we can command a camera to toggle the
        /// focus function type (fixed, manual or automatic).
        /// </summary>
        public virtual void SetToAutoManual() { }

        /// <summary>
        /// When in a remote state we can command a camera to toggle the
        /// rescale function.
        /// </summary>
        public virtual void SetToReScale() { }

        /// <summary>
        /// Chnages button to stop recording or start recording
        /// </summary>
        /// <param name="isRemoteControl"></param>
        public virtual void SetToRemoteControl(bool isRemoteControl) { }

        /// <summary>
        /// Set the camera into a low power mode
        /// </summary>
        public virtual void SetToPower() { }

        /// <summary>
        /// This method is intended to take the grouping of the tool and all the string paths for the selected
        /// images, and start the download process.
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public virtual List<string> DownloadFile_Ex(ITool tool, List<string> fileName, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, System.Threading.CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute, string customMessage = null)
        {
            // Returns null when downloading is not supported, so callers must check for null.
            return null;
        }

        /// <summary>
        /// This method is intended to take the grouping of the tool and all the IToolFiles for the selected images and start the download process.
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="toolFiles"></param>
        /// <param name="newMeasDetailFolderId"></param>
        /// <param name="addMeasurementFailures"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="onDownloadExecute"></param>
        /// <returns></returns>
        public virtual List<string> DownloadFiles( ITool tool, IEnumerable<IToolFile> toolFiles, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, System.Threading.CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute)
        {
            // Returns null when downloading is not supported; same null check applies as for
            // DownloadFile_Ex.
            return null;
        }

        /// <summary>
        /// Get the tool the web socket that we need to start listening to a
        /// remote device with.
        /// </summary>
        public virtual void LaunchRemoteDisplay() { }

        #endregion Common Tool Methods
        /// <summary>
        /// Used to delete a set of files on the tool.
        /// </summary>
        /// <param name="tool">The tool</param>
        /// <param name="files">The list of files to be deleted</param>
        /// <param name="progressUpdate">Action to report progress</param>
        /// <param name="cancellationToken">CancellationTokenSource</param>
        public void DeleteFiles(ITool tool, IList<IToolFile> files, Action<int, int> progressUpdate, CancellationTokenSource cancellationToken)
        {
            OnDeleteFiles(tool, files, progressUpdate, cancellationToken);
        }

        /// <summary>
        /// Derived classes may replace the whole sequential loop. The public DeleteFiles only
        /// forwards here. cancellationToken must not be null when the list is non-empty.
        /// </summary>
        protected virtual void OnDeleteFiles(ITool tool, IList<IToolFile> files, Action<int, int> progressUpdate, CancellationTokenSource cancellationToken)
        {
            // Progress is reported as (done, total), starting at (0, total) before any deletion.
            // For 3 files the calls are (0,3), (1,3), (2,3), (3,3). For an empty list only (0,0)
            // is reported. A null list throws here.
            var count = files.Count;
            var currentCount = 0;
            progressUpdate?.Invoke(currentCount, count);
            foreach (var file in files)
            {
                // Cancellation is checked before each file and ends the loop without an exception.
                // Files already deleted stay deleted, and the last progress value reported stays
                // below the total.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                // Connection is checked again before every file, so a camera that drops partway
                // through stops the batch with an exception rather than silently skipping files.
                // With the base IsConnected, which always returns false, any non-empty list throws
                // on the first file.
                if (!IsConnected())
                {
                    throw new NotSupportedException();
                }
                // Deletes by file name only. The base DeleteFile does nothing, so a derived class
                // must override it for deletions to take effect.
                DeleteFile(tool, file.FileName);
                currentCount += 1;
                progressUpdate?.Invoke(currentCount, count);
            }
        }

        /// <summary>
        /// After registration has been called and we have the device radio targets
        /// we can call this last step to activate radio.
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="wifiEnable"></param>
        /// <param name="bleEnable"></param>
        /// <param name="cnxEnable"></param>
        /// <returns></returns>
        public virtual bool ActivateRadio(ITool tool, bool wifiEnable, bool bleEnable, bool btcEnable, bool cnxEnable)
        {
            // Returns false when radio activation is not supported.
            return false;
        }

        /// <summary>
        /// Get the state of the accesspoint within the wifi management wrapper, not as important in backup SDK
        /// mode, and may be returned as false always.
        /// </summary>
        /// <returns></returns>
        public bool GetWifiActiveRadioStatus()
        {
            return false;
        }

        /// <summary>
        /// In order to know what the registration options are in the system
        /// this method needs to be called.
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        public bool GetWifiRadioActivationStatus(ITool tool)
        {
            // Forwards to the overridable CurrentWiFiRadioActivationStatus, so the public entry
            // point stays fixed while derived types supply the answer.
            return CurrentWiFiRadioActivationStatus(tool);
        }

        /// <summary>
        /// Derived types override this to report the real Wi-Fi radio activation status; the base
        /// reports not activated.
        /// </summary>
        protected virtual bool CurrentWiFiRadioActivationStatus(ITool tool)
        {
            return false;
        }

        /// <summary>
        /// Used for checking for changes and publishing the collective cached list of tools.  
        /// THIS SHOULD BE LEFT VIRTUAL AS IT IS CALLED ON BACKGROUND THREADS THAT MAY NOT BE SETUP CORRECTLY
        /// </summary>
        public virtual void StartToolScanAndNotify()
        {
            // When not paused this starts the polling timer. When paused it does not start the
            // timer; it clears the pause and re-announces the cached tools instead. Listeners that
            // missed notifications during the pause thereby receive the current list again.
            // Nothing is raised if the cache is empty.
            if (_isPauseScan == false)
                _timerWrapper.StartTimer();
            else
            {
                _isPauseScan = false;
                // Passes the live cached list itself, so listeners see later changes made by the
                // scan.
                if (_connectedTools.Any()) RaiseOnToolsConnect(_connectedTools);
            }
        }

        public virtual void PauseNotifyToolScanData()
        {
            // Only sets the flag; the timer keeps running and scanning. The flag is cleared by the
            // next StartToolScanAndNotify call, which then republishes the cache.
            _isPauseScan = true;
        }
        /// <summary>
        /// Used for getting the tool count and tool configuration by checking serial ports, talking to APIs, and any other means.
        /// A test will be performed when populating the name of the tool to make sure that the specified tool type is supported on this platform.
        /// </summary>
        internal virtual void GetAvailableTools() { }

        /// <summary>
        /// Used for publishing tools connected event by raising the event and inserting the parameters
        /// </summary>
        /// <param name="tools"></param>
        protected void RaiseOnToolsConnect(IList<ITool> tools)
        {
            // The second argument is always null. Nothing is raised when there are no subscribers.
            OnToolsConnect?.Invoke(tools, null);
        }

        /// <summary>
        /// Used for publishing the tools disconnect event by raising the event and inserting the parameters
        /// </summary>
        /// <param name="tools"></param>
        protected void RaiseOnToolsDisconnect(IEnumerable<string> tools)
        {
            // Passes the identifiers of departed tools as strings, not ITool objects.
            OnToolsDisconnect?.Invoke(tools);
        }

        /// <summary>
        /// Runs on each timer tick. The in-progress flag skips a tick while an earlier scan is
        /// still inside GetAvailableTools, so a slow scan is not entered twice. The flag is read
        /// and written under a lock, so concurrent ticks cannot overlap. If GetAvailableTools
        /// throws, the flag is still reset to false so later ticks can scan.
        /// </summary>
        private void TimerWrapper_TimerElapsed()
        {
            lock (_toolsCheckLock)
            {
                if (_isToolsCheckInProgress) return;
                // Set before the scan and cleared after it, so the next tick can scan again only
                // once this one has returned.
                _isToolsCheckInProgress = true;
            }
            try
            {
                GetAvailableTools();
            }
            finally
            {
                lock (_toolsCheckLock)
                {
                    _isToolsCheckInProgress = false;
                }
            }
        }
        /// <summary>
        /// Used to stop the fetching of refresh on available cameras
        /// </summary>
        public void StopRefreshingAvailableCamera()
        {
            // Public entry point; the work is in the overridable
            // StopRefreshingAvailableCameraList, which does nothing in the base.
            StopRefreshingAvailableCameraList();
        }
        /// <summary>
        /// Used to start the fetch of refresh on available cameras
        /// </summary>
        public void StartRefreshingAvailableCamera()
        {

            // Public entry point; the work is in the overridable
            // StartRefreshingAvailableCameraList, which does nothing in the base.
            StartRefreshingAvailableCameraList();
        }

        /// <summary>
        /// Override to stop code in the tooltype from re-fetching the camera info
        /// </summary>
        protected virtual void StopRefreshingAvailableCameraList()
        {
        }
        /// <summary>
        /// Override to re-strt code in the tooltype to fetch camera info.
        /// </summary>
        protected virtual void StartRefreshingAvailableCameraList()
        {
        }

        /// <summary>
        /// Pair tool to access the ip address for the tool
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="cameraPin"></param>
        /// <returns></returns>
        public virtual AuthenticateResponse ToolAuthenticate(ITool tool, string cameraPin)
        {
            // Returns null when pairing is not supported, so callers must check for null.
            return null;
        }

        /// <summary>
        /// Delete selected files from tool
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="toolFiles"></param>
        /// <param name="parallelOptions"></param>
        /// <param name="progressUpdate"></param>
        public virtual void DeleteFilesAsync(ITool tool, IEnumerable<IToolFile> toolFiles, ParallelOptions parallelOptions, Action<int, int> progressUpdate)
        {
        }

        /// <summary>
        /// Callers can use this to decide whether to ask for a PIN before calling ToolAuthenticate.
        /// </summary>
        public virtual bool IsPINCodeRequired { get; set; }
    }
}
