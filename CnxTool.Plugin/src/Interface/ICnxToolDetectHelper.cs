/*
 * The contract a host uses to detect tools. It offers events for connect, disconnect and firmware
 * update, calls to start or pause scanning, and per-tool download, live data and firmware update
 * calls, each keyed by an ITool.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CnxTool.Plugin.Delegates;
using ZenmeRex.Services.Tools;

namespace CnxTool.Plugin.Interface
{
    public interface ICnxToolDetectHelper : IDisposable
    {
        event ToolConnect OnToolConnect;
        event ToolDisconnect OnToolDisconnect;
        event EventHandler OnFirmwareUpdateStart;
        event EventHandler<Tuple<string, int>> OnFirmwareUpdateInProgress;
        event EventHandler<bool> OnFirmwareUpdateComplete;
        void StartToolScanAndNotify();
        void PauseNotifyToolScan();
        List<string> DownloadMeasurementData(ITool tool, CancellationTokenSource cancellationToken);
        string GetCnxLiveDataFromTool(ITool tool, CancellationTokenSource cancellationToken);
        void UpdateDeviceFirmware(ITool tool);
    }
}
