namespace ZenmeRex.Services.Tools.Default
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using ZenmeRex.ModelEntities;
    using BriviFen.Models.Response;

    using Delegates;

  /// <summary>
  /// Base for tool types: every hook is a no-op or returns false, null or empty so a subclass
  /// overrides only what its tool supports.
  /// </summary>
  public abstract class BaseToolType : IToolType
    {
        /// <summary>
        /// Set by PauseNotifyToolScan; nothing in this base clears it, so a subclass that resumes
        /// scanning must reset it.
        /// </summary>
        protected bool _isPauseScan = false;

        public event FirmwareAvailable OnFirmwareAvailable;

        public event ToolsConnect OnToolsConnect;

        public event ToolsDisconnect OnToolsDisconnect;

        public event EventHandler<KeyValuePair<int, int>> OnFirmwareUpdateStart;

        public event EventHandler<KeyValuePair<int, string>> OnFirmwareUpdateComplete;

        public event EventHandler<Tuple<long, long, int>> OnFirmwareUpdateInProgress;

        protected void OnFirmwareDownloadStarted(KeyValuePair<int, int> param)
        {
            // Handlers run on a thread-pool thread and this returns at once; handlers must marshal
            // to the UI thread themselves.
            var handler = this.OnFirmwareUpdateStart;
            if (handler != null) { Task.Run(() => handler(this, param)); }
        }

        protected void OnFirmwareDownloadComplete(KeyValuePair<int, string> param)
        {
            // Invoke, unlike start and progress, so completion handlers run synchronously on the
            // caller's thread before this returns.
            this.OnFirmwareUpdateComplete?.Invoke(this, param);
        }

        protected void OnFirmwareDownloadInProgress(Tuple<long, long, int> param)
        {
            // Fired asynchronously, so progress handlers may run out of order with each other and
            // with completion.
            var handler = this.OnFirmwareUpdateInProgress;
            if (handler != null) { Task.Run(() => handler(this, param)); }
        }

        public virtual void DeleteFilesAsync(
            ITool tool,
            IEnumerable<IToolFile> toolFiles,
            ParallelOptions parallelOptions,
            Action<int, int> progressUpdate)
        {
        }

        /// <summary>
        /// Gets ot sets a value that indicates whether the tool is currently checking for firmware
        /// updates.
        /// </summary>
        public bool CheckingForFirmware { get; set; }

        public virtual bool EnableUpdateFromMenu { get; set; }

        /// <summary>
        /// Always empty in this base and not virtual, so subclasses cannot supply a value through
        /// it.
        /// </summary>
        public string Firmware
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Getter-only with no assignment here, so Name is always null for these types.
        /// </summary>
        public string Name { get; }

        public virtual bool SupportsDelete
        {
            get { return false; }
        }

        public bool IsPINCodeRequired { get; set; }

        public virtual bool ActivateTool(
            ITool tool,
            string authCode,
            EnableType feature = EnableType.None)
        {
            return false;
        }

        public virtual void CheckForFirmwareUpdates(object device)
        {
        }

        public virtual void CheckForFirmwareUpdates(
            object device,
            CancellationToken token)
        {
        }

        public virtual void DeleteFile(ITool tool, string fileName)
        {
        }

        public virtual string DownloadFile(
            ITool tool,
            string fileName,
            string newMeasDetailFolderId)
        {
            return string.Empty;
        }

        public virtual List<string> DownloadFile_Ex(
            ITool tool,
            List<string> fileName,
            string newMeasDetailFolderId,
            Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures,
            CancellationTokenSource cancellationToken,
            Action<int, int, string> onDownloadExecute,
            string cusomMessage = null)
        {
            // Null rather than an empty list; callers must check before enumerating.
            return null;
        }

        public virtual List<string> DownloadFiles(ITool tool, IEnumerable<IToolFile> toolFiles, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute)
        {
            return null;
        }

        public virtual IEnumerable<IToolFile> GetDirectoryContents(ITool tool, string path)
        {
            return null;
        }

        public virtual IEnumerable<EnableType> GetRadioTypes(ITool tool)
        {
            return null;
        }

        public virtual string GetRegistrationLink(
            ITool tool,
            string baseUrl,
            string language,
            EnableType feature = EnableType.None)
        {
            return string.Empty;
        }

        public virtual bool IsConnected()
        {
            return false;
        }

        public virtual bool IsMemoryEmpty(ITool tool)
        {
            return false;
        }

        public virtual bool SupportsRegistration(ITool tool)
        {
            return false;
        }

        /// <summary>
        /// Unload disposes the tool type; it should not be used afterwards.
        /// </summary>
        public virtual void Unload()
        {
            this.Dispose();
        }

        public virtual bool VerifyAuthCode(
            ITool tool,
            string codeToTest,
            EnableType feature = EnableType.None)
        {
            return false;
        }

        public virtual bool ActivateRadio(
            ITool tool,
            bool wifiEnable,
            bool bleEnable,
            bool btcEnable,
            bool cnxEnable)
        {
            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Standard dispose pattern; subclasses release resources in Dispose(bool), not here.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Deletes a list of files from the tool, notifying the UI about which file is being
        /// deleted.
        /// </summary>
        /// <param name="tool">
        /// The Tool containing the files.
        /// </param>
        /// <param name="files">
        /// The list of files to delete.
        /// </param>
        /// <param name="progressUpdate">
        /// A delegate executed after each file is deleted to notify the UI.
        /// </param>
        public void DeleteFiles(
            ITool tool,
            IList<IToolFile> files,
            Action<int, int> progressUpdate,
            CancellationTokenSource cancellationToken)
        {
            // Public entry point that forwards to the overridable OnDeleteFiles, which does
            // nothing unless a subclass overrides it.
            this.OnDeleteFiles(tool, files, progressUpdate, cancellationToken);
        }

        /// <summary>
        /// Handles the actual deletion of the files.
        /// </summary>
        /// <param name="tool">
        /// The Tool containing the files.
        /// </param>
        /// <param name="files">
        /// The list of files to delete.
        /// </param>
        /// <param name="progressUpdate">
        /// A delegate executed after each file is deleted to notify the UI.
        /// </param>
        protected virtual void OnDeleteFiles(
            ITool tool,
            IList<IToolFile> files,
            Action<int, int> progressUpdate,
            CancellationTokenSource cancellationToken)
        {
        }

        public virtual bool GetWifiActiveRadioStatus()
        {
            return false;
        }

        protected virtual void PauseNotifyToolScan()
        {
            _isPauseScan = true;
        }

        /// <summary>
        /// Asks the Tool Manager to scan for tools and raise OnToolsConnect events when tools are
        /// detected.
        /// </summary>
        public virtual void StartToolScanAndNotify()
        {
        }

        /// <summary>
        /// Public wrapper so callers can trigger the protected, overridable pause.
        /// </summary>
        public void PauseNotifyToolScanData()
        {
            this.PauseNotifyToolScan();
        }

        public void StopRefreshingAvailableCamera()
        {
        }

        public void StartRefreshingAvailableCamera()
        {
        }

        protected void RaiseOnToolsConnect(IList<ITool> tools, IList<BriviFen.Models.ISelmetraDevice> selmetraDevices = null)
        {
            // Invoked synchronously; selmetraDevices may be null when a caller passes only tools.
            this.OnToolsConnect?.Invoke(tools, selmetraDevices);
        }

        protected void RaiseOnToolsDisconnect(IEnumerable<string> tools)
        {
            this.OnToolsDisconnect?.Invoke(tools);
        }

        protected void RaiseOnFirmwareAvailable(string serialNumber)
        {
            this.OnFirmwareAvailable?.Invoke(serialNumber);
        }

        public virtual IEnumerable<IToolFile> GetDirectories(ITool tool, string path = null)
        {
            return null;
        }

        public virtual AuthenticateResponse ToolAuthenticate(ITool tool, string cameraPin)
        {
            return null;
        }
    }
}
