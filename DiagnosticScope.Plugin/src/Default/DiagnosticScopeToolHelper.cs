/*
 * Turns devices reported by a scanner into tools, raises connect and disconnect events for them,
 * and runs file listing, download and delete against the device behind a tool. The scanner's
 * connect event adds each new non-serial ROVER device to the device list and wraps it in a Tool
 * added to the connected tools, and the disconnect event removes them again. PauseNotifyToolScan
 * and StartToolScanAndNotify form a pair: while paused, tools are still recorded but not
 * announced, and the next start replays them all. The file operations find the device by the
 * tool's SerialNumber and block on the device's async calls. Download and delete log exceptions
 * instead of throwing. Dispose unhooks the handlers and disposes the scanner and the devices.
 */
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using BriviFen.Model.Files;
using BriviFen.Models;
using BriviFen.Scanner;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DiagnosticScope.Plugin.Interfaces;

namespace DiagnosticScope.Plugin.Default
{
    public class DiagnosticScopeToolHelper : IDiagnosticScopeToolHelper
    {
        /// <summary>
        /// Filled by the connect handler and emptied by the disconnect handler; IsConnected is true
        /// while it holds any entry.
        /// </summary>
        private readonly List<ITool> _connectedTools = new List<ITool>();
        /// <summary>
        /// File operations look up devices here by SerialNumber, while the connect and disconnect
        /// handlers match on DeviceId.
        /// </summary>
        private readonly List<ISelmetraDevice> _availableDevices = new List<ISelmetraDevice>();
        /// <summary>
        /// Prefix that GetWirelessId joins to each device's serial number.
        /// </summary>
        private const string WIRELESS_ID = "SELMETRA-DS703FC";
        private readonly IToolType _toolType;
        private readonly IScanner<ISelmetraDevice> _selmetraDeviceScanner;

        public event ToolsConnect OnToolsConnect;
        public event ToolsDisconnect OnToolsDisconnect;

        /// <summary>
        /// While true, newly connected tools are kept but not announced.
        /// StartToolScanAndNotify clears it and replays every connected tool.
        /// </summary>
        protected bool _isPauseScan = false;
        /// <summary>
        /// Returns the helper's own list, so a caller's changes alter what the file operations can
        /// find.
        /// </summary>
        public List<ISelmetraDevice> AvailableDevices => _availableDevices;
        public bool IsConnected => _connectedTools.Any();

        /// <summary>
        /// Only subscribes to the scanner here; the scanner is started later by
        /// StartToolScanAndNotify when it is called while not paused.
        /// </summary>
        public DiagnosticScopeToolHelper(IToolType toolType, IScanner<ISelmetraDevice> selmetraDeviceScanner)
        {
            _toolType = toolType;
            _selmetraDeviceScanner = selmetraDeviceScanner;
            _selmetraDeviceScanner.OnDeviceConnected += SelmetraDeviceScanner_OnDeviceConnected;
            _selmetraDeviceScanner.OnDeviceDisConnected += SelmetraDeviceScanner_OnDeviceDisConnected;
        }

        /// <summary>
        /// The chained constructor runs first and hooks the handlers; then the caller's list
        /// replaces the empty one and becomes the live device store.
        /// </summary>
        public DiagnosticScopeToolHelper(IToolType toolType, IScanner<ISelmetraDevice> selmetraDeviceScanner, List<ISelmetraDevice> availableDevices) : this(toolType, selmetraDeviceScanner)
        {
            _availableDevices = availableDevices;
        }
        /// <summary>
        /// Only sets the flag: the scanner keeps running and the connect handler keeps recording
        /// tools.
        /// </summary>
        public void PauseNotifyToolScan()
        {
            _isPauseScan = true;
        }

        /// <summary>
        /// Example: after PauseNotifyToolScan, with two tools connected, a call clears the flag and
        /// raises OnToolsConnect with both tools without touching the scanner; a call while not
        /// paused starts the scanner if needed and raises nothing.
        /// </summary>
        public void StartToolScanAndNotify()
        {
            if (!_isPauseScan)
            {
                if (!_selmetraDeviceScanner.IsStarted)
                    _selmetraDeviceScanner.Start();
                return;
            }

            _isPauseScan = false;
            if (_connectedTools.Any())
                OnToolsConnect?.Invoke(_connectedTools, null);
        }

        /// <summary>
        /// Handled to Download the seleced files from hardware 
        /// </summary>
        /// <param name="tool">Hardware</param>
        /// <param name="destFolderPath">Destination folder where data needs to be downloaded</param>
        /// <param name="cancellationToken">To Identify the Cancellation token</param>
        /// <param name="toolFiles">Files to be downloaded</param>
        /// <param name="onDownloadExecute">To give the progress status</param>
        /// <param name="addMeasurementFailures">List of files which failed to download</param>
        /// <returns></returns>
        public List<string> DownloadMeasurementData(ITool tool, string destFolderPath, CancellationTokenSource cancellationToken, IEnumerable<IToolFile> toolFiles, Action<int, int, string> onDownloadExecute, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures)
        {
            // Returned in every case; it stays empty when no device matches or when the download
            // throws before any results are added.
            List<string> downloadedFiles = new List<string>();
            try
            {
                // Files whose Tag is not an ISelmetraFileInfo become null entries in the sequence
                // passed to the device.
                var files = toolFiles.Select(x => x.Tag as ISelmetraFileInfo);
                // The caller's token source cancels the device's work, and parallelism is capped
                // at the processor count.
                var parallelOptions = new ParallelOptions();
                parallelOptions.CancellationToken = cancellationToken.Token;
                parallelOptions.MaxDegreeOfParallelism = Environment.ProcessorCount;
                // When no device has the tool's serial number, nothing is downloaded and no
                // failures are recorded.
                var device = _availableDevices.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
                if (device != null)
                {
                    // Result blocks until the device finishes; each progress report passes the
                    // device's two numbers plus the localized DOWNLOAD_PROGRESS text.
                    var results = device.DownloadAsync(destFolderPath, files, parallelOptions, (arg1, arg2) => { onDownloadExecute.Invoke(arg1, arg2, LanguageLookup.GetString("DOWNLOAD_PROGRESS")); }).Result;
                    if (results != null && results.Item1.Any())
                    {
                        downloadedFiles.AddRange(results.Item1);
                    }
                    // Each failed name goes under DownloadFailed, so the caller's dictionary
                    // must already hold a list for that key, or the indexer throws.
                    if (results.Item2 != null)
                    {
                        results.Item2.ToList().ForEach(fileName =>
                        {
                            addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(fileName);
                            ZenmeRexLogger.Logger.LogDebug("DiagnosticScopeTool Download Failed: " + fileName);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller sees only the list of downloaded
                // files.
                ZenmeRexLogger.Logger.LogException("DiagnosticScopeToolHelper: DownloadMeasurementData", ex);
            }
            return downloadedFiles;
        }

        /// <summary>
        /// To Get all Files from the Tool
        /// </summary>
        /// <param name="tool">Tool</param>
        /// <returns></returns>
        public List<ISelmetraFileInfo> GetAllFileAsync(ITool tool)
        {
            // Despite the name, this blocks until the device returns and has no try block, so
            // device errors reach the caller wrapped by Result.
            List<ISelmetraFileInfo> measurementTreeFiles = new List<ISelmetraFileInfo>();
            // This token source is never cancelled here, so the listing runs to completion.
            CancellationTokenSource cancellationToken = new CancellationTokenSource();
            var parallelOptions = new ParallelOptions();
            parallelOptions.CancellationToken = cancellationToken.Token;
            parallelOptions.MaxDegreeOfParallelism = Environment.ProcessorCount;
            var device = _availableDevices.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
            if (device != null)
            {
                var result = device.GetAllFileAsync(parallelOptions).Result;
                if (result != null && (result.Item1.Any())) measurementTreeFiles.AddRange(result.Item1);
            }
            return measurementTreeFiles;
        }

        /// <summary>
        /// To Create the Tool for the Device 
        /// </summary>
        /// <param name="availableCamera">Hardware Device</param>
        /// <returns><see cref="Tool"/></returns>
        private Tool CreateTool(ISelmetraDevice availableCamera)
        {
            // The tool's display name falls back to the device Model when Name is null.
            return new Tool(_toolType, availableCamera.Name == null ? availableCamera.Model : availableCamera.Name,
                availableCamera.SerialNumber, availableCamera, GetCommunicationChannel(availableCamera.ConnectionType),
                GetWirelessId(availableCamera), availableCamera.Model, availableCamera.FirmwareVersion, string.Empty);
        }

        /// <summary>
        /// Does nothing unless called with disposing set to true, as Dispose() does.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _selmetraDeviceScanner.OnDeviceConnected -= SelmetraDeviceScanner_OnDeviceConnected;
                _selmetraDeviceScanner.OnDeviceDisConnected -= SelmetraDeviceScanner_OnDeviceDisConnected;
                // The scanner is disposed only when it implements IDisposable.
                if (_selmetraDeviceScanner is IDisposable deviceScanner)
                    deviceScanner.Dispose();
                // Disposes every held device, including those in a list passed to the second
                // constructor.
                _availableDevices.ForEach(x => x.Dispose());
                _availableDevices.Clear();
            }
        }

        private void SelmetraDeviceScanner_OnDeviceConnected(object sender, IEnumerable<ISelmetraDevice> e)
        {
            if (e == null)
                return;

            List<ITool> newDevices = new List<ITool>();

            foreach (var device in e)
            {
                // Serial-connected devices are ignored here and in the disconnect handler.
                if (device.ConnectionType == ConnectionType.Serial) continue;

                // Exists checks the list as it grows inside this loop, so a DeviceId repeated in
                // one event or across events is added only once.
                if (device.Type.Equals(BriviFen.Models.DeviceType.ROVER)
                    && !_availableDevices.Exists(x => x.DeviceId.Equals(device.DeviceId)))
                {
                    _availableDevices.Add(device);
                    var newTool = CreateTool(device);
                    newDevices.Add(newTool);
                }
            }
            // Empty batches raise no event.
            if (!newDevices.Any()) return;

            _connectedTools.AddRange(newDevices);
            // While paused, the new tools stay in _connectedTools so StartToolScanAndNotify can
            // replay them.
            if (!_isPauseScan)
                OnToolsConnect?.Invoke(newDevices, null);
        }

        private void SelmetraDeviceScanner_OnDeviceDisConnected(object sender, IEnumerable<ISelmetraDevice> e)
        {
            if (e == null)
                return;
            List<string> listOfDissconnectedTools = new List<string>();
            foreach (var device in e)
            {
                if (device.ConnectionType == ConnectionType.Serial) continue;

                try
                {
                    // A reported device is matched to the held one by DeviceId, and its tool by
                    // the wrapped device's DeviceId.
                    var existingDevice = _availableDevices.FirstOrDefault(x => x.DeviceId.Equals(device.DeviceId));
                    if (existingDevice != null)
                    {
                        // The cast assumes every connected tool wraps an ISelmetraDevice, which
                        // CreateTool always does.
                        var toolIndex = _connectedTools.FindIndex(x => (x.Device as ISelmetraDevice).DeviceId.Equals(existingDevice.DeviceId));
                        if (toolIndex >= 0)
                            _connectedTools.RemoveAt(toolIndex);
                        _availableDevices.Remove(existingDevice);
                        listOfDissconnectedTools.Add(device.SerialNumber);
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one device is logged and the loop continues with the next one.
                    ZenmeRexLogger.Logger.LogException($"SelmetraDeviceScanner_OnDeviceDisConnected", ex);
                }
                finally
                {
                    // Runs whether or not a held device matched, removing the reported instance
                    // from the list.
                    _availableDevices.Remove(device);
                    listOfDissconnectedTools.Add(device.SerialNumber);

                }
            }
            // Listeners receive serial numbers, not tools.
            if (listOfDissconnectedTools.Any()) OnToolsDisconnect?.Invoke(listOfDissconnectedTools);
        }

        public void Dispose()
        {
            // The same teardown as Dispose(true); suppressing finalization keeps the pattern
            // standard for subclasses.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only WIFI maps to WiFi_AccessPoint; every other connection type, including ones added
        /// later, maps to USB.
        /// </summary>
        private CommunicationChannel GetCommunicationChannel(ConnectionType commChannel)
        {
            switch (commChannel)
            {
                case ConnectionType.WIFI:
                    return CommunicationChannel.WiFi_AccessPoint;
                default:
                    return CommunicationChannel.USB;
            }
        }

        private string GetWirelessId(ISelmetraDevice device)
        {
            // Example: serial number "123" gives "SELMETRA-DS703FC123".
            return WIRELESS_ID + device.SerialNumber;
        }
        /// <summary>
        /// Used to Delete the files from Hardware
        /// </summary>
        /// <param name="tool">Hardware</param>
        /// <param name="toolFiles">Files to deleted</param>
        /// <param name="parallelOptions">Parallel options</param>
        /// <param name="progressUpdate">To update the Progress</param>
        public void DeleteFiles(ITool tool, IEnumerable<IToolFile> toolFiles, ParallelOptions parallelOptions, Action<int, int> progressUpdate)
        {
            try
            {
                var files = toolFiles.Select(x => x.Tag as ISelmetraFileInfo);
                // Used only when the caller passes null parallelOptions; this token source is
                // never cancelled.
                var cancellationToken = new CancellationTokenSource();
                var parallelOptionsLocal = new ParallelOptions();
                parallelOptionsLocal.CancellationToken = cancellationToken.Token;
                parallelOptionsLocal.MaxDegreeOfParallelism = Environment.ProcessorCount;
                var device = _availableDevices.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
                // A tool with no matching device is skipped silently, with no progress callback.
                if (device == null)
                {
                    return;
                }
                // Blocks until the deletes finish, so their errors are caught here. The caller's
                // parallelOptions are used; the local set only when none are passed.
                device.DeleteFilesAsync(files, parallelOptions ?? parallelOptionsLocal, progressUpdate).Wait();
            }
            catch (Exception ex)
            {
                // Delete errors are logged and swallowed; the caller gets no signal of failure.
                ZenmeRexLogger.Logger.LogException("DiagnosticScopeToolHelper: DeleteFiles", ex);
            }
        }
    }
}
