/*
 * Declares a disposable helper contract that exposes tool connection state and connect/disconnect
 * events, lists, downloads and deletes tool files, and starts or pauses tool scanning.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.Tools;
using BriviFen.Model.Files;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DiagnosticScope.Plugin.Interfaces
{
    public interface IDiagnosticScopeToolHelper : IDisposable
    {
        bool IsConnected { get; }
        event ToolsConnect OnToolsConnect;
        event ToolsDisconnect OnToolsDisconnect;
        /// <summary>
        /// The caller supplies the failure dictionary, keyed by reason, and passes a
        /// CancellationTokenSource rather than a token.
        /// </summary>
        List<string> DownloadMeasurementData(ITool tool, string destFolderPath, CancellationTokenSource cancellationToken, IEnumerable<IToolFile> toolFiles, Action<int, int, string> onDownloadExecute, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures);
        List<ISelmetraFileInfo> GetAllFileAsync(ITool tool);
        /// <summary>
        /// ParallelOptions carries the caller's parallelism limit and cancellation token.
        /// </summary>
        void DeleteFiles(ITool tool, IEnumerable<IToolFile> toolFiles, ParallelOptions parallelOptions, Action<int, int> progressUpdate);
        void StartToolScanAndNotify();
        void PauseNotifyToolScan();
    }
}
