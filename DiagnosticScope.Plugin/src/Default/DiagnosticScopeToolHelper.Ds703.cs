/*
 * Turns DS703 devices reported by the Selmetra scanner into tools and runs file listing, download
 * and deletion on them. Construction subscribes to the scanner's connect and disconnect events,
 * whose handlers keep _availableDevices and _connectedTools in step and raise OnToolsConnect or
 * OnToolsDisconnect. Pausing holds back only connect notifications, and StartToolScanAndNotify
 * either replays the held tools or starts the scanner. The file operations find the device by the
 * tool's serial number and block on its async calls. Dispose detaches the handlers before
 * disposing the scanner and the devices.
 */
using DiagnosticScope.Plugin.Interfaces;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Language;
using ZenmeRex.Logger.ZenmeRexLogger;
using ZenmeRex.ModelEntities;
using BriviFen.Model.Files;
using BriviFen.Models;
using BriviFen.Scanner;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DiagnosticScope.Plugin.Default
{
    public class DiagnosticScopeToolHelper : IDiagnosticScopeToolHelper
    {
        /// <summary>
        /// Holds the tools built from connected devices; they stay here while paused so they can be
        /// replayed, and they are removed by DeviceId on disconnect.
        /// </summary>
        private readonly List<ITool> _connectedTools = new List<ITool>();
        private readonly List<ISelmetraDevice> _availableDevices = new List<ISelmetraDevice>();
        private readonly IToolType _toolType;
        private readonly IScanner<ISelmetraDevice> _selmetraDeviceScanner;
        private const string WIRELESS_ID = "SELMETRA-DS703FC";

        public DiagnosticScopeToolHelper(IToolType toolType, IScanner<ISelmetraDevice> selmetraDeviceScanner)
        {
            _toolType = toolType;
            _selmetraDeviceScanner = selmetraDeviceScanner;
            _selmetraDeviceScanner.OnDeviceConnected += SelmetraDeviceScanner_OnDeviceConnected;
            _selmetraDeviceScanner.OnDeviceDisConnected += SelmetraDeviceScanner_OnDeviceDisConnected;
        }

        /// <summary>
        /// Uses the caller's list itself as _availableDevices, so later adds, removes and the
        /// disposal in Dispose act on that list.
        /// </summary>
        public DiagnosticScopeToolHelper(IToolType toolType, IScanner<ISelmetraDevice> selmetraDeviceScanner, List<ISelmetraDevice> availableDevices) : this(toolType, selmetraDeviceScanner)
        {
            _availableDevices = availableDevices;
        }
        public event ToolsConnect OnToolsConnect;
        public event ToolsDisconnect OnToolsDisconnect;

        /// <summary>
        /// While this is true, connect events still update both lists but raise no OnToolsConnect;
        /// disconnect events are raised regardless.
        /// </summary>
        protected bool _isPauseScan = false;
        public List<ISelmetraDevice> AvailableDevices => _availableDevices;
        public bool IsConnected => _connectedTools.Any();

        #region Main APIs

        public void PauseNotifyToolScan()
        {
            _isPauseScan = true;
        }

        public void StartToolScanAndNotify()
        {
            if (_isPauseScan)
            {
                _isPauseScan = false;

                // Replays every tracked tool, not only those that connected during the pause; the
                // scanner is not started on this path.
                if (_connectedTools.Any())
                    OnToolsConnect?.Invoke(_connectedTools);
            }
            else
            {
                if (!_selmetraDeviceScanner.IsStarted)
                    _selmetraDeviceScanner.Start();
            }
        }

        /// <summary>
        /// Downloads the tool's files through its device and returns the paths the device reported.
        /// Files not among those paths are added under DeviceFailure, so that key must already hold
        /// a list; without it the indexer throws and the catch only logs. Any failure, including an
        /// exception wrapped by Result, is logged, and the paths gathered so far are returned.
        /// </summary>
        public List<string> DownloadMeasurementData(ITool tool, string destFolderPath, CancellationTokenSource cancellationToken, IEnumerable<IToolFile> toolFiles, Action<int, int, string> onDownloadExecute,
            Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures)
        {
            List<string> downloadedFiles = new List<string>();
            try
            {
                // A Tag that is not an ISelmetraFileInfo becomes a null entry.
                var fileinfos = toolFiles.Select(x => x.Tag as ISelmetraFileInfo);

                ParallelOptions parallelOptions = new ParallelOptions();
                parallelOptions.CancellationToken = cancellationToken.Token;
                parallelOptions.MaxDegreeOfParallelism = Environment.ProcessorCount;

                // An unknown serial number gives an empty list and records no failures.
                var device = _availableDevices.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));

                if (device != null)
                {
                    // The device's two progress ints are forwarded along with the localized
                    // DOWNLOAD_PROGRESS text. Result blocks until the device finishes, and
                    // cancelling the passed source cancels the work through the parallel options.
                    var result = device.DownloadAsync(destFolderPath, fileinfos, parallelOptions, (arg1, arg2) => { onDownloadExecute.Invoke(arg1, arg2, LanguageLookup.GetString("DOWNLOAD_PROGRESS")); }).Result;
                    if (result != null && result.Item1.Any())
                    {
                        downloadedFiles.AddRange(result.Item1);
                    }

                    // A null result marks every file as failed. Otherwise a file counts as
                    // downloaded only if destFolderPath combined with its FileName is among the
                    // returned paths; for example, C:\d with a.jpg must appear as C:\d\a.jpg.
                    var remainingToolFiles = (result == null)?toolFiles:
                                               toolFiles.Where(item => !result.Item1.Contains(Path.Combine(destFolderPath, item.FileName)));

                    remainingToolFiles.ToList().ForEach(item => {
                        addMeasurementFailures[AddMeasurementFailureReason.DeviceFailure].Add(item.FileName);
                        ZenmeRexLogger.Logger.LogDebug("DiagnosticScopeTool Download Failed: " + item.FileName);
                    });
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("DiagnosticScopeToolHelper: DownloadMeasurementData", ex);
            }
            return downloadedFiles;
        }

        /// <summary>
        /// Lists the tool's files using a private token source that is never cancelled. It blocks
        /// on Result, catches nothing, and gives an empty list for an unknown serial or a null or
        /// empty listing.
        /// </summary>
        public List<ISelmetraFileInfo> GetAllFileAsync(ITool tool)
        {
            List<ISelmetraFileInfo> toolFiles = new List<ISelmetraFileInfo>();
            CancellationTokenSource cancellationToken = new CancellationTokenSource();
            ParallelOptions parallelOptions = new ParallelOptions();
            parallelOptions.CancellationToken = cancellationToken.Token;
            parallelOptions.MaxDegreeOfParallelism = Environment.ProcessorCount;

            var device = _availableDevices.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
            if (device != null)
            {
                var fInfos = device.GetAllFileAsync(parallelOptions).Result;
                if (fInfos != null && fInfos.Any())
                    toolFiles.AddRange(fInfos);
            }

            return toolFiles;
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Adds each new DS703 device and a tool for it, then raises OnToolsConnect with only this
        /// batch.
        /// </summary>
        private void SelmetraDeviceScanner_OnDeviceConnected(object sender, IEnumerable<ISelmetraDevice> e)
        {
            if (e == null)
                return;

            List<ITool> connectedTools = new List<ITool>();
            foreach (var device in e)
            {
                // Devices with ConnectionType.Null are ignored by both handlers.
                if (device.ConnectionType == ConnectionType.Null)
                {
                    continue;
                }

                // Non-DS703 devices and DeviceIds already stored are skipped, so a repeated report
                // does not make a second tool.
                if (device.Type.Equals(DeviceType.Ds703) && !_availableDevices.Exists(x => x.DeviceId.Equals(device.DeviceId)))
                {
                    _availableDevices.Add(device);

                    var selmetraTool = CreateTool(device);
                    connectedTools.Add(selmetraTool);
                }
            }

            if (connectedTools.Any())
            {
                _connectedTools.AddRange(connectedTools);
                // Held tools are not lost, because they are already in _connectedTools for
                // StartToolScanAndNotify to replay.
                if (!_isPauseScan)
                    OnToolsConnect?.Invoke(connectedTools);
            }
        }

        /// <summary>
        /// For each non-Null device, removes the stored device and the first matching tool, then
        /// reports serial numbers through OnToolsDisconnect.
        /// </summary>
        private void SelmetraDeviceScanner_OnDeviceDisConnected(object sender, IEnumerable<ISelmetraDevice> e)
        {
            if (e == null)
                return;

            List<string> disconnectedDevices = new List<string>();
            foreach (var device in e)
            {
                if (device.ConnectionType == ConnectionType.Null)
                    continue;
                try
                {
                    var existDevice = _availableDevices.FirstOrDefault(x => x.DeviceId.Equals(device.DeviceId));
                    if (existDevice != null)
                    {
                        // Only the first tool with this DeviceId is removed. A tool whose Device
                        // is not an ISelmetraDevice throws here and is logged.
                        int index = _connectedTools.FindIndex(x => (x.Device as ISelmetraDevice).DeviceId.Equals(existDevice.DeviceId));
                        if (index >= 0)
                            _connectedTools.RemoveAt(index);

                        _availableDevices.Remove(existDevice);
                        disconnectedDevices.Add(device.SerialNumber);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("SelmetraDeviceScanner_OnDeviceDisConnected", ex);
                }
                finally
                {
                    // This runs for each non-Null device, so its serial is reported even when no
                    // stored device matched; for a matched device, the list receives the serial a
                    // second time here.
                    _availableDevices.Remove(device);
                    disconnectedDevices.Add(device.SerialNumber);
                }
            }

            if (disconnectedDevices.Any())
                OnToolsDisconnect?.Invoke(disconnectedDevices);
        }
        #endregion

        #region Helper methods

        private Tool CreateTool(ISelmetraDevice availableCamera)
        {
            // The tool name is the model when the device has no Name, and the Name otherwise.
            return new Tool(_toolType, availableCamera.Name == null ? availableCamera.Model : availableCamera.Name,
                                               availableCamera.SerialNumber, availableCamera, GetCommunicationChannel(availableCamera.ConnectionType), GetWirelessId(availableCamera),
                                               availableCamera.Model, availableCamera.FirmwareVersion);
        }

        /// <summary>
        /// Only WiFi maps to WiFi; TCPIP, Usb and any other value map to USB.
        /// </summary>
        private CommunicationChannel GetCommunicationChannel(ConnectionType commChannel)
        {
            switch (commChannel)
            {
                case ConnectionType.WiFi:
                    return CommunicationChannel.WiFi;

                case ConnectionType.TCPIP:
                case ConnectionType.Usb:
                default:
                    return CommunicationChannel.USB;
            }
        }

        private string GetWirelessId(ISelmetraDevice device)
        {
            // No separator is added, e.g. serial "123" gives "SELMETRA-DS703FC123".
            return WIRELESS_ID + device.SerialNumber;
        }
        /// <summary>
        /// Handlers are detached before anything is disposed, so no event reaches the lists while
        /// they are cleared. The scanner is disposed only if it implements IDisposable, and
        /// _connectedTools is left as it is.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _selmetraDeviceScanner.OnDeviceConnected -= SelmetraDeviceScanner_OnDeviceConnected;
                _selmetraDeviceScanner.OnDeviceDisConnected -= SelmetraDeviceScanner_OnDeviceDisConnected;
                (_selmetraDeviceScanner as IDisposable)?.Dispose();
                // Disposes every stored device, including those in a list passed to the second
                // constructor.
                _availableDevices.ForEach(x => x.Dispose());
                _availableDevices.Clear();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Deletes the tool's files through its device. An unknown serial returns without doing
        /// anything, and failures are logged rather than thrown.
        /// </summary>
        public void DeleteFiles(ITool tool, IEnumerable<IToolFile> toolFiles, ParallelOptions parallelOptions, Action<int, int> progressUpdate)
        {
            try
            {
                var fileinfos = toolFiles.Select(x => x.Tag as ISelmetraFileInfo);

                CancellationTokenSource cancellationToken = new CancellationTokenSource();
                ParallelOptions poptions = new ParallelOptions();
                poptions.CancellationToken = cancellationToken.Token;
                poptions.MaxDegreeOfParallelism = Environment.ProcessorCount;

                var device = _availableDevices.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
                if (device == null)
                    return;

                // Blocks until deletion finishes, so the catch covers failures raised by the task.
                // Callers may pass no options (the desktop does for DS70); the local set is used then.
                device.DeleteFilesAsync(fileinfos, parallelOptions ?? poptions, progressUpdate).Wait();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("DiagnosticScopeToolHelper: DeleteFiles", ex);
            }
        }
        #endregion
    }
}
