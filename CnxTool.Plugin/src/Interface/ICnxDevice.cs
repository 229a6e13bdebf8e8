/*
 * Represents one serial-port device as the detect helper uses it. It reports tool connect and
 * disconnect, runs firmware checks with progress events, and fetches measurement or live data.
 * Each fetch is split into a call that takes a cancellation source and a retrieve call that
 * returns the result afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CnxTool.Plugin.Delegates;
using ZenmeRex.Services.Tools;

namespace CnxTool.Plugin.Interface
{
    public interface ICnxDevice : IDisposable
    {
        string ComPortName { get; }
        bool IsFirmwareChecked { get; set; }
        ITool Tool { get; set; }
        bool IsDeviceAvailable { get; set; }

        void DownloadMeasurementData(CancellationTokenSource cancellationToken);

        List<string> RetrieveDownloadedData();

        void CheckDeviceStatus();

        void GetLiveCnxDataFromTool(CancellationTokenSource cancellationToken);

        string RetrieveCnxLiveData();

        void CheckAndUpdateFirmware();

        event EventHandler OnFirmwareUpdateStart;

        event EventHandler<Tuple<string, int>> OnFirmwareUpdateInProgress;

        event EventHandler<bool> OnFirmwareUpdateComplete;

        void UpdateDisconnectedDeviceStatus();

        event ToolConnect OnToolConnect;

        event ToolDisconnect OnToolDisconnect;
    }
}
