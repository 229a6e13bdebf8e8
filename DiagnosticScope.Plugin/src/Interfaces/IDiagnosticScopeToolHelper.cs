/*
 * Sets the contract for the plugin's tool helper: connection state, connect and disconnect events,
 * blocking file listing, download and delete on a tool, and the pause and resume pair for connect
 * notifications. It extends IDisposable, so its owner must dispose it to release the scanner
 * subscriptions and devices.
 */
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.Tools;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BriviFen.Model.Files;
using System.Threading;
using ZenmeRex.ModelEntities;
using BriviFen.Models;
using System.Net.NetworkInformation;

namespace DiagnosticScope.Plugin.Interfaces
{
    public interface IDiagnosticScopeToolHelper : IDisposable
    {
        bool IsConnected { get; }
        event ToolsConnect OnToolsConnect;
        event ToolsDisconnect OnToolsDisconnect;

        /// <summary>
        /// Failed file names are added to the caller's dictionary under their failure reason, and
        /// the returned list holds the downloaded file names.
        /// </summary>
        List<string> DownloadMeasurementData(ITool tool, string destFolderPath, CancellationTokenSource cancellationToken, IEnumerable<IToolFile> toolFiles, Action<int, int, string> onDownloadExecute,
            Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures);       
        List<ISelmetraFileInfo> GetAllFileAsync(ITool tool);
        void DeleteFiles(ITool tool, IEnumerable<IToolFile> toolFiles, ParallelOptions parallelOptions, Action<int, int> progressUpdate);
        /// <summary>
        /// Starts the tool scan and notify.
        /// </summary>
        void StartToolScanAndNotify();

        /// <summary>
        /// Pauses the tool scan and notify.
        /// </summary>
        void PauseNotifyToolScan();
    }
}
