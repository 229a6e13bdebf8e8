/*
 * Declares a disposable helper that tracks available and USB-connected devices and raises events
 * on tool connect, tool disconnect and firmware status changes. Scanning can be paused and
 * restarted. The other operations act on a given ITool or on the helper itself: listing,
 * downloading and deleting files, reading and updating firmware, and activating the Wi-Fi radio.
 */
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.Tools;
using BriviFen.Models;
using BriviFen.Model.Files;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZenmeRex.ModelEntities;

namespace ThermalImaging.Plugin.Interfaces
{
    public interface IGeminiToolHelper : IDisposable
    {
        event ToolsConnect OnToolsConnect;
        event ToolsDisconnect OnToolsDisconnect;
        event EventHandler RaiseOnFirmwareStatusChanges;
    
        List<ISelmetraDevice> AvailableDevices { get; }
        bool IsFirmwareUpdateAvailable { get; }
        bool IsConnected { get; }

        void PauseNotifyToolScan();
        void StartToolScanAndNotify();

        /// <summary>
        /// The caller supplies a CancellationTokenSource rather than a token, a progress callback
        /// taking two integers and a string, and a dictionary that groups failures by
        /// AddMeasurementFailureReason.
        /// </summary>
        List<string> DownloadMeasurementData(ITool tool, string destFolderPath, CancellationTokenSource cancellationToken, IEnumerable<IToolFile> toolFiles, Action<int, int, string> onDownloadExecute, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures);
        List<ISelmetraFileInfo> GetAllFileAsync(ITool tool);
        void UpdateFirmware();
        /// <summary>
        /// ParallelOptions is passed in, so the caller controls how deletion work is parallelised,
        /// and progress is reported as two integers.
        /// </summary>
        void DeleteFiles(ITool tool, IEnumerable<IToolFile> toolFiles, ParallelOptions parallelOptions, Action<int, int> progressUpdate);
        bool ActivateRadio();
        bool GetWifiActiveRadioStatus();

        List<ISelmetraDevice> UsbConnectedDevices { get; }
        Task<string> GetToolFirmwareVersionAsync(ITool tool);
    }

}
