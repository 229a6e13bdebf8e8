/*
 * Polls serial ports on a timer, keeps one ICnxDevice per port that appears, and turns that
 * device's events into its own tool connect, disconnect and firmware update events. Each timer
 * tick lists the ports, creates and subscribes a device for each new port, asks known devices for
 * their status, and then drops tools whose port has gone. Connected tools are tracked separately
 * by serial number, and a newly connected tool triggers a background firmware check. Callers'
 * download, live data and firmware requests go to the device whose port name matches the tool's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CnxTool.Plugin.Delegates;
using CnxTool.Plugin.Interface;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Delegates;
using ZenmeRex.Utils.Interface;

namespace CnxTool.Plugin.Default
{
    public class CnxToolDetectHelper : ICnxToolDetectHelper
    {
        #region Private Fields

        /// <summary>
        /// Holds one device per port name. A device is added the first time its port is seen and is
        /// never removed while the helper lives, so a port that comes back later reuses the same
        /// object.
        /// </summary>
        private readonly List<ICnxDevice> _connectedEeVeeDevices = new List<ICnxDevice>();
        /// <summary>
        /// Tools reported by devices, unique by serial number. A tool is removed when its port
        /// disappears or when its device reports a disconnect.
        /// </summary>
        private readonly List<ITool> _connectedTools = new List<ITool>();
        private readonly IToolType _toolType;
        private readonly ISerialPortProvider _serialPortProvider;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        private readonly ITimerWrapper _timerWrapper;
        private readonly IThreadSleeper _threadSleeper;
        /// <summary>
        /// Holds the firmware check task from the most recent new connection; Dispose waits on it.
        /// </summary>
        private Task _checkDeviceStatusTask;
        private bool _isDeviceScanInProgress;
        /// <summary>
        /// Set by PauseNotifyToolScan and read only by StartToolScanAndNotify; timer ticks keep
        /// scanning while it is set.
        /// </summary>
        private bool _isPauseScan;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        /// Wires in the concrete port provider, timer and sleeper, passing interval straight to the
        /// timer.
        /// </summary>
        public CnxToolDetectHelper(IToolType toolType, IAsyncUtilsSingleton asyncUtilsSingleton, double interval)
            : this(toolType, new SerialPortProvider(), asyncUtilsSingleton, new TimerWrapper(interval), new ThreadSleeper())
        {
        }

        /// <summary>
        /// Subscribes to the timer but does not start it; StartToolScanAndNotify does that.
        /// </summary>
        public CnxToolDetectHelper(IToolType toolType, ISerialPortProvider serialPortProvider, IAsyncUtilsSingleton asyncUtilsSingleton, ITimerWrapper timerWrapper, IThreadSleeper threadSleeper)
        {
            _toolType = toolType;
            _serialPortProvider = serialPortProvider;
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _timerWrapper = timerWrapper;
            _timerWrapper.TimerElapsed += TimerWrapper_TimerElapsed;
            _threadSleeper = threadSleeper;
        }

        #endregion Constructor

        #region Interface Implementation

        /// <summary>
        /// Invokes when EeVee device connected
        /// </summary>
        public event ToolConnect OnToolConnect;

        /// <summary>
        /// Invokes when EeVee device disconnect
        /// </summary>
        public event ToolDisconnect OnToolDisconnect;

        /// <summary>
        /// Invokes when EeVee device firmware update started
        /// </summary>
        public event EventHandler OnFirmwareUpdateStart;

        /// <summary>
        /// Invokes when EeVee firmware update is in progress
        /// </summary>
        public event EventHandler<Tuple<string, int>> OnFirmwareUpdateInProgress;

        /// <summary>
        /// Invokes when EeVee firmware update is completed
        /// </summary>
        public event EventHandler<bool> OnFirmwareUpdateComplete;

        /// <summary>
        /// Only sets the pause flag. The next StartToolScanAndNotify call then re-announces a tool
        /// instead of starting the timer.
        /// </summary>
        public void PauseNotifyToolScan()
        {
            _isPauseScan = true;
        }

        /// <summary>
        /// RaiseTool scanning API calls this API to notify Tool connection in other COM ports
        /// </summary>
        public void StartToolScanAndNotify()
        {
            // When not paused, starting the timer is the whole job. When paused, the flag is
            // cleared and the first tracked tool is raised again through OnToolConnect, leaving
            // the timer as it is.
            if (!_isPauseScan)
            {
                _timerWrapper.StartTimer();
                return;
            }
            _isPauseScan = false;
            if (_connectedTools.Any())
            {
                //RM3236: Raise Tool Scan is en route: to fix RaiseTool scan is stopped
                OnToolConnect?.Invoke(_connectedTools[0]);
            }
        }

        public void UpdateDeviceFirmware(ITool tool)
        {
            // Devices are matched to tools by COM port name, not by serial number.
            _connectedEeVeeDevices.FirstOrDefault(item => item.ComPortName.Equals(tool.ComPortName)).CheckAndUpdateFirmware();
        }

        public List<string> DownloadMeasurementData(ITool tool, CancellationTokenSource cancellationToken)
        {
            ICnxDevice eeVeeDevice = _connectedEeVeeDevices.FirstOrDefault(item => item.ComPortName.Equals(tool.ComPortName));
            // The fetch call runs first and the data is then read back with a separate retrieve
            // call, so the two steps stay in this order.
            eeVeeDevice.DownloadMeasurementData(cancellationToken);
            return eeVeeDevice.RetrieveDownloadedData();
        }

        public string GetCnxLiveDataFromTool(ITool tool, CancellationTokenSource cancellationToken)
        {
            ICnxDevice eeVeeDevice = _connectedEeVeeDevices.FirstOrDefault(item => item.ComPortName.Equals(tool.ComPortName));
            eeVeeDevice.GetLiveCnxDataFromTool(cancellationToken);
            return eeVeeDevice.RetrieveCnxLiveData();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Interface Implementation

        #region Private Methods

        /// <summary>
        /// The flag is a plain bool with no lock; it is cleared even when the scan throws, so
        /// later ticks still scan.
        /// </summary>
        private void TimerWrapper_TimerElapsed()
        {
            //Skip If Any Execution is in Progress
            if (_isDeviceScanInProgress)
            {
                return;
            }

            _isDeviceScanInProgress = true;
            try
            {
                CheckForEeVeeDevice();
            }
            finally
            {
                _isDeviceScanInProgress = false;
            }
        }

        private void CheckForEeVeeDevice()
        {
            List<string> availablePorts = _serialPortProvider.RetrieveAvailablePorts();
            // Example: with ports A and B present and only A known, A gets CheckDeviceStatus and B
            // gets a new subscribed device. Nothing else is done to B on this tick.
            foreach (string port in availablePorts)
            {
                ICnxDevice cnxDeviceInstance = _connectedEeVeeDevices.FirstOrDefault(item => item.ComPortName.Equals(port));
                if (cnxDeviceInstance == null)
                {
                    ICnxDevice eeVeeDevice = _serialPortProvider.CreateDevice(port, _toolType);
                    eeVeeDevice.OnToolConnect += EeVeeDevice_OnToolConnect;
                    eeVeeDevice.OnToolDisconnect += EeVeeDevice_OnToolDisconnect;
                    eeVeeDevice.OnFirmwareUpdateStart += EeVeeDevice_OnFirmwareUpdateStart;
                    eeVeeDevice.OnFirmwareUpdateInProgress += EeVeeDevice_OnFirmwareUpdateInProgress;
                    eeVeeDevice.OnFirmwareUpdateComplete += EeVeeDevice_OnFirmwareUpdateComplete;
                    _connectedEeVeeDevices.Add(eeVeeDevice);
                }
                else
                {
                    cnxDeviceInstance.CheckDeviceStatus();
                }
            }

            //handle device disconnect
            for (int iCount = _connectedTools.Count - 1; iCount >= 0; iCount--)
            {
                // Walking backwards keeps RemoveAt from shifting tools that have not been visited
                // yet. With three tools, removing index 2 leaves indices 0 and 1 unchanged.
                ITool tool = _connectedTools[iCount];
                if (!availablePorts.Exists(x => x.Equals(tool.ComPortName)))
                {
                    //Notify device disconnect
                    _connectedEeVeeDevices.FirstOrDefault(x => x.ComPortName.Equals(tool.ComPortName)).UpdateDisconnectedDeviceStatus();
                    // The device's status is updated before subscribers hear of the disconnect,
                    // and the tool leaves the list only after that.
                    OnToolDisconnect?.Invoke(tool.SerialNumber);
                    _connectedTools.RemoveAt(iCount);
                }
            }
        }

        private void EeVeeDevice_OnToolDisconnect(string toolSerialNumber)
        {
            // A serial number that is not in the list raises nothing.
            if (_connectedTools.Exists(x => x.SerialNumber.Equals(toolSerialNumber)))
            {
                _connectedTools.Remove(_connectedTools.FirstOrDefault(x => x.SerialNumber.Equals(toolSerialNumber)));
                OnToolDisconnect?.Invoke(toolSerialNumber);
            }
        }

        private void EeVeeDevice_OnToolConnect(ITool tool)
        {
            // Repeated connect reports for the same serial number are ignored until that tool is
            // removed, so subscribers and the firmware check see it once per connection.
            if (!_connectedTools.Exists(x => x.SerialNumber.Equals(tool.SerialNumber)))
            {
                _connectedTools.Add(tool);
                OnToolConnect?.Invoke(tool);
                // The sleep and the firmware check run through the async utility instead of on the
                // caller's thread. The check is skipped for devices already marked as checked.
                _checkDeviceStatusTask = _asyncUtilsSingleton.ExecuteAsync(() =>
                {
                    ICnxDevice cnxDevice = _connectedEeVeeDevices.FirstOrDefault(x => x.ComPortName.Equals(tool.ComPortName));
                    if (!cnxDevice.IsFirmwareChecked)
                    {
                        _threadSleeper.Sleep(2000); //Minor delay fix before Firmware check; If any Serial response pending will be cleared instead we get wrong response
                        cnxDevice.CheckAndUpdateFirmware();
                    }
                });
            }
        }

        private void EeVeeDevice_OnFirmwareUpdateStart(object sender, EventArgs e)
        {
            OnFirmwareUpdateStart?.Invoke(sender, e);
        }

        private void EeVeeDevice_OnFirmwareUpdateComplete(object sender, bool e)
        {
            OnFirmwareUpdateComplete?.Invoke(sender, e);
        }

        private void EeVeeDevice_OnFirmwareUpdateInProgress(object sender, Tuple<string, int> progress)
        {
            // Progress is forwarded with a null sender, while the start and complete events pass
            // the device's sender through.
            OnFirmwareUpdateInProgress?.Invoke(null, progress);
        }

        #endregion Private Methods

        #region Dispose

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooking first stops further timer ticks from starting a scan during teardown.
                _timerWrapper.TimerElapsed -= TimerWrapper_TimerElapsed;
                _timerWrapper.Dispose();

                _connectedEeVeeDevices.ForEach(eeVeeDevice =>
                {
                    eeVeeDevice.OnToolConnect -= EeVeeDevice_OnToolConnect;
                    eeVeeDevice.OnToolDisconnect -= EeVeeDevice_OnToolDisconnect;
                    eeVeeDevice.OnFirmwareUpdateStart -= EeVeeDevice_OnFirmwareUpdateStart;
                    eeVeeDevice.OnFirmwareUpdateInProgress -= EeVeeDevice_OnFirmwareUpdateInProgress;
                    eeVeeDevice.OnFirmwareUpdateComplete -= EeVeeDevice_OnFirmwareUpdateComplete;
                    eeVeeDevice.Dispose();
                });

                // Waits for the last background firmware check, after its device has already been
                // disposed.
                _checkDeviceStatusTask?.Wait();
            }
        }

        #endregion Dispose
    }

    public enum SerialCommandType
    {
        DeviceStatus,
        DeviceSerialNumber,
        Download,
        LiveData,
        FirmwareUpdate
    }
}
