/*
 * Declares the contract for a disposable helper that lists, downloads and deletes a tool's files,
 * checks and applies firmware updates, controls the wifi radio, and scans for tools while raising
 * connect and disconnect events.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.Services;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.Tools;
using BriviFen.Model.Files;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RexTool.Plugin.Interfaces
{
public interface IRexToolHelper : IDisposable
{
  List<string> DownloadMeasurementData(ITool tool, string destFolderPath, CancellationTokenSource cancellationToken, IEnumerable<IToolFile> toolFiles, Action<int, int, string> onDownloadExecute, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures);
  /// <summary>
  /// Returns a plain list rather than a Task, so callers receive the result synchronously.
  /// </summary>
  List<ISelmetraFileInfo> GetAllFileAsync(ITool tool);
  void UpdateFirmware();
  /// <summary>
  /// The caller's ParallelOptions set the parallel limits and cancellation for the deletions.
  /// </summary>
  void DeleteFiles(ITool tool, IEnumerable<IToolFile> toolFiles, ParallelOptions parallelOptions, Action<int, int> progressUpdate);
  bool IsFirmwareUpdateAvailable { get; }
  event EventHandler RaiseOnFirmwareStatusChanges;
  bool ActivateRadio();
  bool GetWifiActiveRadioStatus();
  void StartToolScanAndNotify();
  event ToolsConnect OnToolsConnect;
  event ToolsDisconnect OnToolsDisconnect;
  bool IsConnected { get; }
  void PauseNotifyToolScan();
}
}
