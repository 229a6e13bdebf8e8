/*
 * Runs one serial-port tool: it detects and identifies the device, downloads stored or live
 * measurement text, and updates the device firmware from a web server. Only one serial command
 * runs at a time. The _isSerialCommandInProgress flag blocks or defers other requests, and
 * _serialCommandType decides which handler gets each data-received notification from the port.
 * Each command starts a timer that acts as its timeout, and an expiry is handled as a lost device.
 * Download and live data are two-call operations: a start method writes the command, then the
 * matching Retrieve method polls until the reply is complete. A firmware update asks the user,
 * fetches the file, then runs a seven-step exchange driven by the device's replies.
 */
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using System.Xml;
using CnxTool.Plugin.Delegates;
using CnxTool.Plugin.Interface;

namespace CnxTool.Plugin.Default
{
    public class CnxDevice : ICnxDevice, IDisposable
    {
        #region Fields

        /// <summary>
        /// Used for both the version XML and the firmware file; each address is built as the update
        /// URL plus a file name from app settings.
        /// </summary>
        private readonly IBasicWebClient _basicWebClient;

        /// <summary>
        /// Runs blocking work on background tasks and shows the update dialog on the UI thread.
        /// </summary>
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;

        /// <summary>
        /// Its data-received event feeds SerialPortWrapper_SerialPortDataReceived, and every
        /// command in this class is written through it.
        /// </summary>
        private readonly ISerialPortWrapper _serialPortWrapper;

        private readonly string _comPortName;

        private readonly IToolType _toolType;

        /// <summary>
        /// Collects the raw reply of the download and live-data commands; cleared when each of
        /// those commands starts and read by the matching Retrieve method.
        /// </summary>
        private readonly StringBuilder _eeVeeStreamData = new StringBuilder();

        /// <summary>
        /// Each of these timers is a timeout: it is started when a command is written, and its
        /// Elapsed handler treats expiry as losing the device.
        /// </summary>
        private readonly System.Timers.Timer _downloadDataTimer;

        private readonly System.Timers.Timer _deviceStatusTimer;

        private readonly System.Timers.Timer _liveDataTimer;

        private readonly System.Timers.Timer _firmwareUpdateTimer;

        private readonly IApplicationMessageService _applicationMessageService;

        // Feature Toggle
        private readonly IFeatureToggleService _featureToggleService;

        /// <summary>
        /// Milliseconds allowed for the ID and XGS replies.
        /// </summary>
        private readonly int DEVICE_STATUS_TIME_EXPIRY = 4000;

        /// <summary>
        /// Milliseconds allowed for the QD download reply.
        /// </summary>
        private readonly int DOWNLOAD_DATA_TIME_EXPIRY = 25000;

        /// <summary>
        /// Milliseconds allowed for the XGE live-data reply.
        /// </summary>
        private readonly int LIVE_DATA_TIME_EXPIRY = 5000;

        private readonly string _firmwareUpdateURL = "https://updates.example/SmartView/TUpdates/EeVee/";

        /// <summary>
        /// The same name is used as the download address suffix and as the local file name in the
        /// common program data folder, so SendFirmwareData reads what
        /// DownloadFirmwareFileFromServer wrote.
        /// </summary>
        private readonly string _eeVeeFirmwareFileName = ConfigurationManager.AppSettings["Eevee_update_fc_txt"];

        /// <summary>
        /// Name of the server XML read by DownloadFirmwareVersionData.
        /// </summary>
        private readonly string _eeVeeFirmwareVersion = ConfigurationManager.AppSettings["Eevee_fw_version_xml"];

        /// <summary>
        /// Delay in milliseconds between the parts of multi-part commands and between firmware file
        /// lines.
        /// </summary>
        const int _waitTime = 100;

        /// <summary>
        /// Written as part of the D and E commands, searched for in the accumulated update reply,
        /// and expected as the first firmware file line after an '@'.
        /// </summary>
        const string _location = "2000";

        /// <summary>
        /// Set by DownloadMeasurementData or GetLiveCnxDataFromTool and read by the matching
        /// Retrieve method, so a Retrieve call must follow its start call.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Busy flag: set when a command is written and cleared when its reply is complete, when a
        /// timer expires, or when a flow ends; public methods wait on it or return early while it
        /// is set.
        /// </summary>
        private bool _isSerialCommandInProgress;

        /// <summary>
        /// Selects the handler for the next incoming data in
        /// SerialPortWrapper_SerialPortDataReceived; reset to DeviceStatus when a download,
        /// live-data or update flow ends.
        /// </summary>
        private SerialCommandType _serialCommandType;

        /// <summary>
        /// Text of the ID reply built up across several data events; parsed by
        /// PrepareDeviceNameAndFirmwareVersion.
        /// </summary>
        private string _deviceName = string.Empty;

        /// <summary>
        /// Text of the XGS reply built up across several data events.
        /// </summary>
        private string _deviceSerialNumber = string.Empty;

        /// <summary>
        /// Update step counter: ProcessFirmwareUpdate increments it on every reply, and the new
        /// value picks the next command to send.
        /// </summary>
        private int _firmwareUpdateProcessStep;

        private string _name;

        private string _model;

        /// <summary>
        /// Server version formatted as major.middle.minor for the update dialog title.
        /// </summary>
        private string _newVersion;

        /// <summary>
        /// Everything received during the current update, appended reply by reply; each step
        /// inspects its tail or searches it.
        /// </summary>
        private string _firmwareUpdateResult = string.Empty;

        /// <summary>
        /// Parsed from the ID reply and compared with the server version; cleared on disconnect.
        /// </summary>
        private string _currentFirmwareVersion = string.Empty;

        /// <summary>
        /// Value reported through OnFirmwareUpdateInProgress; it grows by 5 after the file
        /// download, by 5 when sending starts, and by 10 every 500 sent lines.
        /// </summary>
        private int _firmwareUpdateProgress;

        /// <summary>
        /// Expected checksum built from the second firmware file line and compared with the device
        /// reply at step 7.
        /// </summary>
        private string _checkSum;


        #endregion


        #region Constructor & Destructor


        /// <summary>
        /// CnxDevice initializer
        /// </summary>
        /// <param name="comPortName">Com Port Name</param>
        /// <param name="toolType">Device Type</param>
        /// <param name="serialPortWrapper">Serial Port Wrapper</param>
        /// <param name="asyncUtilsSingleton">Async Utils Singleton</param>
        /// <param name="basicWebClient">Basic Web Client</param>
        public CnxDevice(string comPortName, IToolType toolType, ISerialPortWrapper serialPortWrapper, IAsyncUtilsSingleton asyncUtilsSingleton, IBasicWebClient basicWebClient)
        {

            _comPortName = comPortName;

            _toolType = toolType;

            _asyncUtilsSingleton = asyncUtilsSingleton;

            _basicWebClient = basicWebClient;

            // Created before CheckDeviceStatus runs below, because that call may start this timer.
            _deviceStatusTimer = new System.Timers.Timer(DEVICE_STATUS_TIME_EXPIRY);

            _deviceStatusTimer.Elapsed += DeviceStatusTimer_Elapsed;



            _serialPortWrapper = serialPortWrapper;

            // Subscribed before the first probe so the reply to ID reaches PrepareDeviceName.
            _serialPortWrapper.SerialPortDataReceiver += SerialPortWrapper_SerialPortDataReceived;

            // Assigned before CheckDeviceStatus because every handler sleeps through it; the
            // public setter lets it be replaced.
            ThreadSleeper = new ThreadSleeper();

            // Initial probe: writes ID if the port is already open, otherwise only opens the port,
            // and a later CheckDeviceStatus call sends the ID.
            CheckDeviceStatus();

            _downloadDataTimer = new System.Timers.Timer(DOWNLOAD_DATA_TIME_EXPIRY);

            _downloadDataTimer.Elapsed += DownloadDataTimer_Elapsed;

            _liveDataTimer = new System.Timers.Timer(LIVE_DATA_TIME_EXPIRY);

            _liveDataTimer.Elapsed += LiveDataTimer_Elapsed;

            // 600000 ms is ten minutes. ProcessFirmwareUpdate stops this timer on each reply and
            // the step senders restart it, so it limits the wait for each single reply, not the
            // whole update.
            _firmwareUpdateTimer = new System.Timers.Timer(600000);

            _firmwareUpdateTimer.Elapsed += FirmwareUpdateTimer_Elapsed;


            // These services come from Catel's default service locator, not from constructor
            // parameters.
            _applicationMessageService = Catel.IoC.ServiceLocator.Default.ResolveType<IApplicationMessageService>();
            _featureToggleService = Catel.IoC.ServiceLocator.Default.ResolveType<IFeatureToggleService>();
        }

        #endregion

        #region ICnxDevice members

        /// <summary>
        /// Gets the thread sleeper.
        /// </summary>
        /// <value>
        /// The thread sleeper.
        /// </value>
        public IThreadSleeper ThreadSleeper { get; set; }

        /// <summary>
        /// Gets the name of the com port.
        /// </summary>
        /// <value>
        /// The name of the com port.
        /// </value>
        public string ComPortName
        {
            get
            {
                return _comPortName;
            }
        }

        /// <summary>
        /// Gets the connected tool type.
        /// </summary>
        /// <value>
        /// The connected tool type.
        /// </value>
        public ITool Tool { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is device available.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is device available; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeviceAvailable { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is firmware checked.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is firmware checked; otherwise, <c>false</c>.
        /// </value>
        public bool IsFirmwareChecked { get; set; }

        /// <summary>
        /// Occurs when a new device is connected. Connected Device is Passed.
        /// </summary>
        public event ToolConnect OnToolConnect;

        /// <summary>
        /// Occurs when [on tool disconnect].
        /// </summary>
        public event ToolDisconnect OnToolDisconnect;

        /// <summary>
        /// Occurs when [on firmware update start].
        /// </summary>
        public event EventHandler OnFirmwareUpdateStart;

        /// <summary>
        /// Occurs when device firmware update is complete.
        /// </summary>
        public event EventHandler<bool> OnFirmwareUpdateComplete;

        /// <summary>
        /// Occurs when [on firmware update in progress].
        /// </summary>
        public event EventHandler<Tuple<string, int>> OnFirmwareUpdateInProgress;

        /// <summary>
        /// Checks the and update firmware.
        /// </summary>
        public void CheckAndUpdateFirmware()
        {
            // Set before the early returns, so callers see the check as done even when it is
            // toggled off or an update is already running.
            IsFirmwareChecked = true;

            // When the feature toggle reports this feature, the update is skipped completely.
            if (_featureToggleService.IsFeatureToBeToggled("eeveeFirmwareUpgrade"))
            {
                return;
            }

            // Prevents a second update from starting while one is running.
            if (_serialCommandType == SerialCommandType.FirmwareUpdate)
                return;

            // The rest runs on a background task because it blocks on the busy flag, the user
            // dialog and the download.
            _asyncUtilsSingleton.ExecuteAsync(() =>
           {
               ZenmeRexLogger.Logger.LogWarning("CheckAndUpdateFirmware1");
               // Waits for any running command to finish, checking once a second.
               while (_isSerialCommandInProgress)
               {
                   ThreadSleeper.Sleep(1000);
               }

               // Resets the update state. Switching the type to FirmwareUpdate makes later replies
               // go to ProcessFirmwareUpdate, and the busy flag holds off status polls.
               _firmwareUpdateProcessStep = 0;
               _firmwareUpdateProgress = 0;
               _isSerialCommandInProgress = true;
               _firmwareUpdateResult = string.Empty;
               _serialCommandType = SerialCommandType.FirmwareUpdate;

               // The version check returns false when the firmware is up to date or the server is
               // unreachable, and that path has already reset the state; otherwise
               // DownloadFirmwareDataFromServer blocks until the user answers and the file is
               // fetched.
               ZenmeRexLogger.Logger.LogWarning("CheckAndUpdateFirmware2");

               // Download version info
               if (!IsNewFirmwareVersionAvailable())
                   return;

               // Download firmware data from server
               var messageResult = DownloadFirmwareDataFromServer();

               // Proceed or Cancel Firmware Update
               ProceedOrCancelFirmwareUpdate(messageResult);
           });
        }

        /// <summary>
        /// Checks the device status.
        /// </summary>
        public void CheckDeviceStatus()
        {
            // A status poll never interrupts a download, live-data or update command.
            if (_isSerialCommandInProgress)
                return;

            _serialCommandType = SerialCommandType.DeviceStatus;
            // Stays false until PrepareDeviceName receives any reply data.
            IsDeviceAvailable = false;

            try
            {
                if (_serialPortWrapper.IsOpen)
                {
                    // Clears the earlier ID reply so PrepareDeviceName's length checks apply to
                    // this reply only.
                    _deviceName = string.Empty;
                    _isSerialCommandInProgress = true;
                    // The reply is handled by PrepareDeviceName; if it is not complete within 4 s,
                    // the timer reports the device as gone.
                    _serialPortWrapper.Write("ID\r\n");
                    _deviceStatusTimer.Start();
                }
                else
                {
                    // Only opens the port; no ID is sent, so detection waits for the next call.
                    _serialPortWrapper.Open();
                }
            }
            catch (Exception ex)
            {
                // Clears the busy flag so the next poll can retry.
                _isSerialCommandInProgress = false;
                ZenmeRexLogger.Logger.LogException("In CheckDeviceStatus : ", ex);
            }
        }

        /// <summary>
        /// Waits until the port is idle, checking every 500 ms, then writes QD 2 and starts the 25
        /// s timeout; RetrieveDownloadedData collects the result.
        /// </summary>
        public void DownloadMeasurementData(CancellationTokenSource cancellationToken)
        {
            while (_isSerialCommandInProgress)
            {
                ThreadSleeper.Sleep(500);
            }

            // Cleared so that only this command's reply is collected.
            _eeVeeStreamData.Clear();
            _cancellationTokenSource = cancellationToken;
            _serialCommandType = SerialCommandType.Download;
            _isSerialCommandInProgress = true;

            try
            {
                _serialPortWrapper.Write("QD 2\r\n");
                _downloadDataTimer.Start();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("In DownloadMeasurementData : ", ex);
            }
        }

        /// <summary>
        /// Blocks until the Download handler sees no bytes left, the timeout clears the flag, or
        /// cancellation is requested. It returns an empty list on cancellation; otherwise it
        /// returns the two items [model, data], both empty when Tool is null.
        /// </summary>
        public List<string> RetrieveDownloadedData()
        {
            while (_isSerialCommandInProgress)
            {
                if (_cancellationTokenSource.IsCancellationRequested)
                {
                    break;
                }
                ThreadSleeper.Sleep(1000);
            }

            _serialCommandType = SerialCommandType.DeviceStatus;
            // Stopped here so a late expiry cannot report a disconnect after the data has already
            // arrived.
            _downloadDataTimer.Stop();
            _isSerialCommandInProgress = false;

            // Checked after the flag reset, so a cancelled download still leaves the port free for
            // the next command.
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                return new List<string>();
            }

            var toolModel = string.Empty;
            var data = string.Empty;

            try
            {
                if (Tool != null)
                {
                    // Drops the first 10 and last 2 characters of the reply: a 100-character reply
                    // gives characters 10 to 97, which is 88 characters. Under 12 characters,
                    // Remove throws, the exception is logged, and both items stay empty because
                    // they are assigned after the removals.
                    _eeVeeStreamData.Remove(0, 10);
                    var length = _eeVeeStreamData.Length;
                    _eeVeeStreamData.Remove(length - 2, 2);
                    toolModel = Tool.Model;
                    data = _eeVeeStreamData.ToString();
                }
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("In RetrieveDownloadedData ", ex);
            }
            return new List<string>() { toolModel, data };
        }

        /// <summary>
        /// Same pattern as DownloadMeasurementData, but writes XGE 3 with a 5 s timeout;
        /// RetrieveCnxLiveData collects the result.
        /// </summary>
        public void GetLiveCnxDataFromTool(CancellationTokenSource cancellationToken)
        {
            while (_isSerialCommandInProgress)
            {
                ThreadSleeper.Sleep(500);
            }

            _eeVeeStreamData.Clear();
            _cancellationTokenSource = cancellationToken;
            _serialCommandType = SerialCommandType.LiveData;
            _isSerialCommandInProgress = true;

            try
            {
                // Ends with a carriage return only, unlike the QD command.
                _serialPortWrapper.Write("XGE 3\r");
                _liveDataTimer.Start();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("In DownloadMeasurementData : ", ex);
            }
        }

        /// <summary>
        /// Same waiting rules as RetrieveDownloadedData; returns the reply unchanged, or an empty
        /// string when cancelled or when Tool is null.
        /// </summary>
        public string RetrieveCnxLiveData()
        {
            while (_isSerialCommandInProgress)
            {
                if (_cancellationTokenSource.IsCancellationRequested)
                {
                    break;
                }
                ThreadSleeper.Sleep(1000);
            }

            _serialCommandType = SerialCommandType.DeviceStatus;
            _liveDataTimer.Stop();
            _isSerialCommandInProgress = false;

            if (_cancellationTokenSource.IsCancellationRequested)
            {
                return string.Empty;
            }

            string data = string.Empty;

            if (Tool != null)
            {
                data = _eeVeeStreamData.ToString();
            }
            return data;
        }

        /// <summary>
        /// Updates the disconnected device status.
        /// </summary>
        public void UpdateDisconnectedDeviceStatus()
        {
            // Resets the device state without raising OnToolDisconnect; the next ID reply then
            // goes through the XGS path to build a new Tool, and the firmware check runs again.
            IsDeviceAvailable = false;
            IsFirmwareChecked = false;
            _currentFirmwareVersion = string.Empty;
            Tool = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Methods - EeVee Firmware Update

        private void SerialPortWrapper_SerialPortDataReceived()
        {
            // Any command type without a case here ignores incoming data.
            switch (_serialCommandType)
            {
                case SerialCommandType.DeviceStatus:
                    PrepareDeviceName();
                    break;
                case SerialCommandType.DeviceSerialNumber:
                    PrepareDeviceSerialNumber();
                    break;
                case SerialCommandType.LiveData:
                    // Waits 500 ms before reading so more of the reply is buffered; the reply
                    // counts as complete when nothing is left to read.
                    ThreadSleeper.Sleep(500);
                    _eeVeeStreamData.Append(_serialPortWrapper.ReadExisting());
                    if (_serialPortWrapper.BytesToRead == 0 && _isSerialCommandInProgress)
                    {
                        _isSerialCommandInProgress = false;
                    }
                    break;
                case SerialCommandType.Download:
                    _eeVeeStreamData.Append(_serialPortWrapper.ReadExisting());
                    // Reads first, then waits 1.5 s; if no bytes arrived during the wait, the
                    // reply is done, otherwise the next event appends more.
                    ThreadSleeper.Sleep(1500);
                    if (_serialPortWrapper.BytesToRead == 0 && _isSerialCommandInProgress)
                    {
                        _isSerialCommandInProgress = false;
                    }
                    break;
                case SerialCommandType.FirmwareUpdate:
                    ProcessFirmwareUpdate();
                    break;
            }
        }

        /// <summary>
        /// Each reply during an update advances one step: 1 reset with the second password, 2 D
        /// request, 3 erase, 4 U, 5 file data, 6 checksum request, 7 verify and start. Step values
        /// above 7 do nothing.
        /// </summary>
        private void ProcessFirmwareUpdate()
        {
            _firmwareUpdateTimer.Stop();

            ThreadSleeper.Sleep(1000);
            // Appended rather than replaced, because later steps search text from earlier replies;
            // for example, step 3 looks for _location anywhere in it.
            _firmwareUpdateResult += _serialPortWrapper.ReadExisting();
            // The first reply after the state reset makes this 1, which selects
            // SendResetCommandWithSecondPassword.
            _firmwareUpdateProcessStep++;

            try
            {
                switch (_firmwareUpdateProcessStep)
                {
                    case 1:
                        SendResetCommandWithSecondPassword();
                        break;

                    case 2:
                        SendPasswordRequestCommand();
                        break;

                    case 3:
                        SendEraseFirmwareCommand();
                        break;

                    case 4:
                        SendUCommand();
                        break;

                    case 5:
                        SendFirmwareData();
                        break;

                    case 6:
                        SendChecksumCommand();
                        break;
                    case 7:
                        SendApplicationStartCommand();
                        break;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ProcessFirmwareUpdate " + _firmwareUpdateProcessStep, ex);
                // Any exception in a step, such as an index or Substring error on a short reply,
                // ends up here and reports failure.
                OnFirmwareUpdateComplete?.Invoke("Failed", false);
            }

            ThreadSleeper.Sleep(1000);
        }

        /// <summary>
        /// The timer is started before the check, so when the last character is not '?' nothing is
        /// written, and the update ends on timeout unless more data arrives.
        /// </summary>
        private void SendUCommand()
        {
            _firmwareUpdateTimer.Start();

            ZenmeRexLogger.Logger.LogDebug("Send U Command");
            // Send U Command
            if (_firmwareUpdateResult[_firmwareUpdateResult.Length - 1].Equals('?'))
            {
                _serialPortWrapper.Write("U");
            }
        }

        /// <summary>
        /// Same rule as SendUCommand; step 7 reads the reply to C.
        /// </summary>
        private void SendChecksumCommand()
        {
            _firmwareUpdateTimer.Start();
            ZenmeRexLogger.Logger.LogDebug("Send C Command");

            if (_firmwareUpdateResult[_firmwareUpdateResult.Length - 1].Equals('?'))
            {
                _serialPortWrapper.Write("C\r\n");
            }
        }

        /// <summary>
        /// Takes the last space-separated token of the accumulated text and its first 4 characters.
        /// For example, text ending in " 3A1F\r\n" gives "3A1F". A match with _checkSum sends G and
        /// reports success; anything else reports failure. Both paths free the port.
        /// </summary>
        private void SendApplicationStartCommand()
        {
            ZenmeRexLogger.Logger.LogDebug("SendApplicationStartCommand1");
            var data = _firmwareUpdateResult.Split(' ');
            // A last token shorter than 4 characters makes Substring throw; ProcessFirmwareUpdate
            // catches it and reports failure.
            var responseChecksum = data[data.Length-1].Substring(0, 4);
            responseChecksum = responseChecksum.Trim();
            if (responseChecksum.Length == 4 && !responseChecksum.Contains('\\') && !responseChecksum.Contains('r') && responseChecksum.Equals(_checkSum))
            {
                ZenmeRexLogger.Logger.LogDebug("SendApplicationStartCommand2");
                _serialPortWrapper.Write("G\r\n");
                _serialCommandType = SerialCommandType.DeviceStatus;
                _isSerialCommandInProgress = false;
                OnFirmwareUpdateComplete?.Invoke("Success", true);
            }
            else
            {
                _serialCommandType = SerialCommandType.DeviceStatus;
                _isSerialCommandInProgress = false;
                OnFirmwareUpdateComplete?.Invoke("Failed", false);
            }
        }


        private void SendPasswordRequestCommand()
        {
            _firmwareUpdateTimer.Start();

            // If the device did not end with '?', the step counter is moved back and a reset is
            // sent, so the next reply runs step 2 again: the counter goes from 2 to 1 here, and
            // the next reply increments it to 2.
            if (!_firmwareUpdateResult[_firmwareUpdateResult.Length - 1].Equals('?'))
            {
                ZenmeRexLogger.Logger.LogDebug("SendPasswordRequestCommand1");
                _firmwareUpdateProcessStep--;
                SendResetCommand();
                return;
            }

            // The three parts are written separately, with _waitTime between them.
            _serialPortWrapper.Write("D");
            ThreadSleeper.Sleep(_waitTime);
            _serialPortWrapper.Write(_location);
            ThreadSleeper.Sleep(_waitTime);
            _serialPortWrapper.Write("2\r\n");
            ZenmeRexLogger.Logger.LogDebug("SendPasswordRequestCommand2");
        }

        /// <summary>
        /// Writes RI, then one raw byte, then the password line; it does not restart the update
        /// timer.
        /// </summary>
        private void SendResetCommand()
        {
            _serialPortWrapper.Write("RI\r");
            ThreadSleeper.Sleep(_waitTime);
            byte[] buff = new byte[] { 3 };
            _serialPortWrapper.Write(buff, 0, 1);
            _serialPortWrapper.Write("RESET_PASSWORD_PLACEHOLDER\r\n");
        }

        /// <summary>
        /// Step 1; restarts the update timer for the device's reply.
        /// </summary>
        private void SendResetCommandWithSecondPassword()
        {
            _firmwareUpdateTimer.Start();

            _serialPortWrapper.Write("RI\r");
            ThreadSleeper.Sleep(_waitTime);
            _serialPortWrapper.Write("SECOND_PASSWORD_PLACEHOLDER\r\n");
            ZenmeRexLogger.Logger.LogDebug("SendResetCommand2");
        }

        /// <summary>
        /// Needs _location at an index above 0, a 4-character start address 5 characters after it,
        /// and "FFFF" 10 characters after it. For example, "x2000 1C00 FFFF" gives the start
        /// address "1C00". If any check fails, nothing is written and the timer decides the
        /// outcome.
        /// </summary>
        private void SendEraseFirmwareCommand()
        {
            _firmwareUpdateTimer.Start();

            ZenmeRexLogger.Logger.LogDebug("SendEraseFirmwareCommand1");
            var location = _firmwareUpdateResult.IndexOf(_location);

            if (location <= 0)
            {
                return;
            }

            // Substring throws when the text is too short; ProcessFirmwareUpdate catches it and
            // reports failure.
            if (!_firmwareUpdateResult.Substring(location + 10, 4).Equals("FFFF"))
            {
                return;
            }

            var startAddress = _firmwareUpdateResult.Substring(location + 5, 4);
            startAddress = startAddress.Trim(' ');

            if (startAddress.Length < 4)
            {
                return;
            }
            ZenmeRexLogger.Logger.LogDebug("SendEraseFirmwareCommand2");
            // Writes E, the start address, _location and F7FF as separate parts, with _waitTime
            // between them.
            _serialPortWrapper.Write("E");
            ThreadSleeper.Sleep(_waitTime);
            _serialPortWrapper.Write(startAddress);
            ThreadSleeper.Sleep(_waitTime);
            _serialPortWrapper.Write(_location);
            ThreadSleeper.Sleep(_waitTime);
            _serialPortWrapper.Write("F7FF");
        }

        private void SendFirmwareData()
        {
            ZenmeRexLogger.Logger.LogDebug("SendFirmwareData1");
            var length = _firmwareUpdateResult.Length;

            // Both tail checks must pass, so the text must end with "@?"; otherwise nothing is
            // sent and the timer keeps running.
            if (!_firmwareUpdateResult[length - 2].Equals('@'))
            {
                return;
            }



            if (!_firmwareUpdateResult[length - 1].Equals('?'))
            {
                return;
            }

            _firmwareUpdateProgress += 5;
            OnFirmwareUpdateInProgress?.Invoke(null, new Tuple<string, int>(_comPortName, _firmwareUpdateProgress));
            _firmwareUpdateTimer.Start();
            ZenmeRexLogger.Logger.LogDebug("SendFirmwareData2");

            // Reads the file saved by DownloadFirmwareFileFromServer. An empty file passes the
            // first-line check below and sends nothing.
            var fileData = File.ReadAllLines(FileUtils.GetCommonProgramDataFolder() + "\\" + _eeVeeFirmwareFileName);
            // The first line must be "@" followed by _location; any other first line stops the
            // timer, frees the port and reports failure.
            if (fileData.Count() > 0 && !fileData[0].Equals("@" + _location))
            {
                _firmwareUpdateTimer.Stop();
                _serialCommandType = SerialCommandType.DeviceStatus;
                _isSerialCommandInProgress = false;
                OnFirmwareUpdateComplete?.Invoke("Failed", false);
                return;
            }
            var counter = 0;

            foreach (var data in fileData)
            {
                var dataBytes = Encoding.ASCII.GetBytes(data);
                var lineLength = dataBytes.Length + 2;
                var buff = new byte[lineLength];
                dataBytes.CopyTo(buff, 0);
                // Each line goes out as ASCII with bytes 13 and 10 appended as the CR LF
                // terminator.
                buff[lineLength - 2] = 13;
                buff[lineLength - 1] = 10;

                _serialPortWrapper.Write(buff, 0, buff.Count());
                counter++;
                ThreadSleeper.Sleep(_waitTime);

                if (counter % 500 == 0)
                {
                    _firmwareUpdateProgress += 10;
                    OnFirmwareUpdateInProgress?.Invoke(null, new Tuple<string, int>(_comPortName, _firmwareUpdateProgress));
                }
            }
            ZenmeRexLogger.Logger.LogDebug("SendFirmwareData3");
            if(fileData.Count()>1)
            {
                // The checksum swaps the first two tokens of the second line, so "1A 2B" gives
                // "2B1A". A line with one token makes checksum[1] throw, which is caught as a
                // failure.
                var checksum = fileData[1].Trim().Split(' ');
                _checkSum = checksum[1] + checksum[0];
            }
        }

        #endregion

        #region Private Methods - Common

        /// <summary>
        /// Handles the XGS reply. Once more than 14 characters have arrived and no Tool exists, it
        /// stops the status timer, parses the saved ID reply, builds the Tool, frees the port and
        /// raises OnToolConnect.
        /// </summary>
        private void PrepareDeviceSerialNumber()
        {
            ThreadSleeper.Sleep(500);
            try
            {
                _deviceSerialNumber += _serialPortWrapper.ReadExisting();
                if (_deviceSerialNumber.Length > 14 && Tool == null)
                {
                    _deviceStatusTimer.Stop();

                    // Runs before the Tool is built, because the Tool constructor takes _name and
                    // _model.
                    PrepareDeviceNameAndFirmwareVersion();
                    var index = _deviceSerialNumber.IndexOf(',');
                    string serialNumber;
                    // Takes 10 characters after the first comma when they exist: with the comma at
                    // index 5, the length must exceed 16. With no comma, the index is -1, and the
                    // first 10 characters are taken.
                    if (_deviceSerialNumber.Length > index + 11)
                    {
                        serialNumber = _deviceSerialNumber.Substring(index + 1, 10);
                    }
                    else
                    {
                        serialNumber = "0"; //due to serialnumber issue
                    }

                    //before Tool might be null and we don't have SN yet, so we create one
                    Tool = new Tool(_toolType, _name, _model, serialNumber, ZenmeRex.ModelEntities.CommunicationChannel.Cnx,
                        _comPortName, true);

                    _isSerialCommandInProgress = false;

                    OnToolConnect?.Invoke(Tool);
                }
            }
            catch(Exception ex)
            {
                _isSerialCommandInProgress = false;
                ZenmeRexLogger.Logger.LogException("PrepareDeviceSerialNumber", ex);
            }
        }

        /// <summary>
        /// Handles the ID reply. Any data marks the device available. Lengths from 11 to 27 do
        /// nothing, leaving the wait for more data or for the 4 s timer.
        /// </summary>
        private void PrepareDeviceName()
        {
            ThreadSleeper.Sleep(500);
            IsDeviceAvailable = true;

            _deviceName += _serialPortWrapper.ReadExisting();
            var length = _deviceName.Length;

            // With no Tool yet, XGS is sent and the status timer restarted for its reply; with a
            // Tool, only the name, model and firmware are refreshed.
            if (length >= 28) // fully connected
            {
                _deviceStatusTimer.Stop();

                if (Tool == null)
                {
                    _deviceSerialNumber = string.Empty;

                    _serialPortWrapper.Write("XGS\r");

                    _deviceStatusTimer.Start();
                    _serialCommandType = SerialCommandType.DeviceSerialNumber;
                }
                else
                {
                    _isSerialCommandInProgress = false;
                    PrepareDeviceNameAndFirmwareVersion();
                }
            }

            else if (length > 0 && length < 11) // we are waiting for Firmware Update command request (?)
            {
                // A short reply ending in '?' starts the update sequence at step 1 directly, with
                // no dialog and no download; later steps use the firmware file already stored
                // locally.
                if (_deviceName[_deviceName.Length - 1].Equals('?'))
                {
                    _deviceStatusTimer.Stop();

                    _serialCommandType = SerialCommandType.FirmwareUpdate;
                    _isSerialCommandInProgress = true;
                    _firmwareUpdateProcessStep = 0;
                    _firmwareUpdateResult = string.Empty;

                    ProcessFirmwareUpdate();
                }
            }
        }

        /// <summary>
        /// Trims 2 leading and 3 trailing characters, then splits on ',' and '/'. For example, "AAA
        /// UNIT, V2.10.3/XY12D9" gives firmware "2.10.3" and model "XY12D"; the fifth character is
        /// not B or C, so the model becomes "XY12" and the name "AAA XY12". A model such as "XY12B"
        /// keeps its 'B'.
        /// </summary>
        private void PrepareDeviceNameAndFirmwareVersion()
        {
            // Save the values of the ToolName, Model & Firmware if parsing fails
            var modelValue = _model;
            var nameValue = _name;
            var firmwareValue = _currentFirmwareVersion;

            try
            {
                // Changes _deviceName itself, so each ID reply must be parsed only once.
                _deviceName = _deviceName.Remove(0, 2);
                _deviceName = _deviceName.Remove(_deviceName.Length - 3, 3);

                string modelType;

                string[] PrimaryData = _deviceName.Split(',');
                string[] SecondaryData = PrimaryData[1].Split('/');
                // Trimming and removing the first character turns " V2.10.3" into "2.10.3", the
                // form that IsNewFirmwareVersionAvailable splits on '.'.
                _currentFirmwareVersion = SecondaryData[0].Trim().Remove(0, 1);
                modelType = SecondaryData[1];

                if (modelType.Length >= 5)
                {
                    modelType = modelType.Substring(0, 5);

                    if (modelType[4] != 'B' && modelType[4] != 'C')
                    {
                        modelType = modelType.Remove(4, 1);
                    }
                }

                _name = PrimaryData[0].Split()[0] + " " + modelType;
                _model = modelType;
            }
            catch (Exception e)
            {
                //restore previous Name, Model & Firmware due to server mode not parsing the fields properly
                _model = modelValue;
                // Any parse error restores all three earlier values, so a malformed reply never
                // leaves a partial result.
                _name = nameValue;
                _currentFirmwareVersion = firmwareValue;
                ZenmeRexLogger.Logger.LogException("PrepareDeviceNameAndFirmwareVersion", e);
            }
        }

        /// <summary>
        /// Firmware update timer elapsed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void FirmwareUpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // No reply arrived within ten minutes of the last step, so the device is treated as
            // gone and failure is reported.
            _firmwareUpdateTimer.Stop();

            UpdateDeviceStatusOnTimeExpire();
            OnFirmwareUpdateComplete?.Invoke("Failed", false);
        }

        private void DownloadDataTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Clearing the flag ends RetrieveDownloadedData's wait; with Tool now null, that
            // method returns two empty strings.
            _downloadDataTimer.Stop();

            UpdateDeviceStatusOnTimeExpire();
        }

        private void DeviceStatusTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The ID or XGS reply did not complete in time.
            _deviceStatusTimer.Stop();

            UpdateDeviceStatusOnTimeExpire();
        }

        private void UpdateDeviceStatusOnTimeExpire()
        {
            // Clearing IsFirmwareChecked makes the firmware check run again after reconnection;
            // OnToolDisconnect receives the serial number before Tool is dropped.
            IsDeviceAvailable = false;
            _isSerialCommandInProgress = false;
            IsFirmwareChecked = false;

            if (Tool != null)
            {
                OnToolDisconnect?.Invoke(Tool.SerialNumber);
                Tool = null;
            }
        }

        private void LiveDataTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Clears the partial reply too, so RetrieveCnxLiveData returns no stale data.
            _eeVeeStreamData.Clear();
            _liveDataTimer.Stop();

            UpdateDeviceStatusOnTimeExpire();
        }

        #endregion

        #region Private Methods - EeVee Firmware Update

        /// <summary>
        /// Called on a background task. It shows the dialog on the UI thread and polls
        /// isDownloadFinished each second, and it returns Yes after a successful download, Cancel
        /// if the download fails, or No for any other answer. The lambdas share the captured
        /// locals.
        /// </summary>
        private MessageResult DownloadFirmwareDataFromServer()
        {
            var isDownloadFinished = false;

            MessageResult messageResult = MessageResult.Cancel;
            _asyncUtilsSingleton.ExecuteOnUIThread(async () =>
            {
                string firmwareUpdateTitleConfirmation = new StringBuilder()
                    .Append(LanguageLookup.GetString("FIRMWARE_AVAILABLE"))
                    .Append(Environment.NewLine)
                    .Append("v ")
                    .Append(_newVersion).ToString();

                string firmwareUpdateMessage = LanguageLookup.GetString("SELMETRA_FC_FIRMWARE_INFORMATION", _model);

                // The close button is disabled while the dialog is shown and enabled again after
                // it returns.
                _applicationMessageService.IsCloseButtonEnabled = false;

                messageResult = await _applicationMessageService
                    .Show(firmwareUpdateTitleConfirmation, firmwareUpdateMessage, button: MessageButton.OKCancel);
                _applicationMessageService.IsCloseButtonEnabled = true;

                if (messageResult == MessageResult.OK || messageResult == MessageResult.Yes)
                {
                    // Back to default
                    messageResult = MessageResult.Yes;

                    // The download runs on another background task so the UI-thread callback
                    // returns; this task sets isDownloadFinished when it ends.
                    _asyncUtilsSingleton.ExecuteAsync(() =>
                    {
                        OnFirmwareUpdateStart?.Invoke(this, null);

                        if (!DownloadFirmwareFileFromServer())
                        {
                            messageResult = MessageResult.Cancel;
                        }

                        isDownloadFinished = true;
                        ZenmeRexLogger.Logger.LogWarning("finished downloading");
                    });
                }
                else
                {
                    // Back to default
                    messageResult = MessageResult.No;
                    // The loop below ends on this path without any download.
                    isDownloadFinished = true;
                }
            });

            while (!isDownloadFinished)
            {
                ThreadSleeper.Sleep(1000);
                ZenmeRexLogger.Logger.LogWarning("in loop");
            }

            return messageResult;
        }

        private bool DownloadFirmwareFileFromServer()
        {
            try
            {
                ZenmeRexLogger.Logger.LogWarning("DownloadFirmwareFileFromServer1");
                // Reports progress before fetching; in the update flow the value is still 0 here.
                OnFirmwareUpdateInProgress?.Invoke(null, new Tuple<string, int>(_comPortName, _firmwareUpdateProgress));

                var fileBytes = _basicWebClient.DownloadData(_firmwareUpdateURL + _eeVeeFirmwareFileName);
                var path = FileUtils.GetCommonProgramDataFolder() + "\\" + _eeVeeFirmwareFileName;

                ZenmeRexLogger.Logger.LogWarning("DownloadFirmwareFileFromServer2");
                // Overwrites any earlier file at the same path.
                File.WriteAllBytes(path, fileBytes);

                _firmwareUpdateProgress += 5;
                OnFirmwareUpdateInProgress?.Invoke(null, new Tuple<string, int>(_comPortName, _firmwareUpdateProgress));
                ZenmeRexLogger.Logger.LogWarning("DownloadFirmwareFileFromServer3");
                return true;
            }
            catch (Exception ex)
            {
                // Any download or write error gives false, which DownloadFirmwareDataFromServer
                // turns into Cancel.
                ZenmeRexLogger.Logger.LogException("DownloadFirmwareFileFromServer", ex);
                return false;
            }
        }

        private void ProceedOrCancelFirmwareUpdate(MessageResult messageResult)
        {
            // Yes starts the device exchange; No and Cancel free the port and report "No" or
            // "Failed".
            if (messageResult == MessageResult.Yes)
            {
                ZenmeRexLogger.Logger.LogWarning("Yes in ProceedOrCancelFirmwareUpdate");
                OnFirmwareUpdateInProgress?.Invoke(null, new Tuple<string, int>(_comPortName, _firmwareUpdateProgress));
                UpdateDeviceFirmware();
            }
            else if (messageResult == MessageResult.No)
            {
                ZenmeRexLogger.Logger.LogWarning("No in ProceedOrCancelFirmwareUpdate");
                _isSerialCommandInProgress = false;
                _serialCommandType = SerialCommandType.DeviceStatus;
                OnFirmwareUpdateComplete?.Invoke("No", false);
            }
            else if (messageResult == MessageResult.Cancel)
            {
                ZenmeRexLogger.Logger.LogWarning("Cancel in ProceedOrCancelFirmwareUpdate");
                _isSerialCommandInProgress = false;
                _serialCommandType = SerialCommandType.DeviceStatus;
                OnFirmwareUpdateComplete?.Invoke("Failed", false);
            }
        }

        /// <summary>
        /// The command type is still FirmwareUpdate, so the device's reply to ID goes to
        /// ProcessFirmwareUpdate and becomes step 1. When the port is closed, it is only opened:
        /// nothing is written and the timer is not started.
        /// </summary>
        private void UpdateDeviceFirmware()
        {
            try
            {
                if (_serialPortWrapper.IsOpen)
                {
                    ZenmeRexLogger.Logger.LogWarning("UpdateDeviceFirmware1");
                    _serialPortWrapper.Write("ID\r\n");
                    _firmwareUpdateTimer.Start();
                }
                else
                {
                    ZenmeRexLogger.Logger.LogWarning("UpdateDeviceFirmware2");
                    _serialPortWrapper.Open();
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("In UpdateDeviceFirmware : ", ex);
            }
        }

        /// <summary>
        /// Gets the firmware version data stored at server.
        /// </summary>
        private XmlNode DownloadFirmwareVersionData()
        {
            // Returns null when the download or the XML load fails; the node lookup returns null
            // when the path is missing.
            var xmlDocument = new XmlDocument();

            try
            {
                ZenmeRexLogger.Logger.LogWarning("DownloadFirmwareVersionData1");
                using (var stream = new MemoryStream(_basicWebClient.DownloadData(_firmwareUpdateURL + _eeVeeFirmwareVersion)))
                {
                    SerializationUtils.Load(xmlDocument, stream);
                }
                ZenmeRexLogger.Logger.LogWarning("DownloadFirmwareVersionData2");
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("DownloadFirmwareVersionData", ex);
                return null;
            }

            return xmlDocument.SelectSingleNode("units/unit/Firmware/Version");
        }

        /// <summary>
        /// Compares major, middle and minor in order; the first part that differs decides. For
        /// example, device 2.10.3 against server 2.11.0 gives true, and against 2.10.3 gives false.
        /// </summary>
        private bool IsNewFirmwareVersionAvailable()
        {
            var serverFirmwareInfo = DownloadFirmwareVersionData();
            if (serverFirmwareInfo == null)
            {
                return ReturnUptoDateInfo();
            }

            // An empty current version splits into one empty part, which parses to 0, so any
            // server version above 0.0.0 counts as newer.
            var currentFirmwareVersionArray = _currentFirmwareVersion.Split('.');

            // TryParse leaves 0 when the text does not parse.
            int.TryParse(serverFirmwareInfo.SelectSingleNode("major").InnerText, out int serverMajorVersion);
            int.TryParse(serverFirmwareInfo.SelectSingleNode("middle").InnerText, out int serverMinorVersion);
            int.TryParse(serverFirmwareInfo.SelectSingleNode("minor").InnerText, out int serverPatchVersion);

            int currentMajorVersion = 0;
            if (currentFirmwareVersionArray.Length > 0)
            {
                int.TryParse(currentFirmwareVersionArray[0], out currentMajorVersion);
            }

            int currentMinorVersion = 0;
            if (currentFirmwareVersionArray.Length > 1)
            {
                int.TryParse(currentFirmwareVersionArray[1], out currentMinorVersion);
            }

            int currentPatchVersion = 0;
            if (currentFirmwareVersionArray.Length > 2)
            {
                int.TryParse(currentFirmwareVersionArray[2], out currentPatchVersion);
            }

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(serverMajorVersion);
            stringBuilder.Append(".");
            stringBuilder.Append(serverMinorVersion);
            stringBuilder.Append(".");
            stringBuilder.Append(serverPatchVersion);
            _newVersion = stringBuilder.ToString();
            ZenmeRexLogger.Logger.LogWarning("IsNewFirmwareVersionAvailable");
            bool isServerVersionNewer = serverMajorVersion != currentMajorVersion
                    ? serverMajorVersion > currentMajorVersion
                    : serverMinorVersion != currentMinorVersion
                        ? serverMinorVersion > currentMinorVersion
                        : serverPatchVersion > currentPatchVersion;
            // Returns true only for a newer server version; otherwise ReturnUptoDateInfo reports
            // "Upto date" and returns false.
            return isServerVersionNewer || ReturnUptoDateInfo();
        }

        /// <summary>
        /// Also used when the server data cannot be read, so that case is reported as up to date
        /// with true. It frees the port and restores status mode.
        /// </summary>
        private bool ReturnUptoDateInfo()
        {
            ZenmeRexLogger.Logger.LogWarning("ReturnUptoDateInfo");
            _isSerialCommandInProgress = false;
            _serialCommandType = SerialCommandType.DeviceStatus;
            OnFirmwareUpdateComplete?.Invoke("Upto date", true);
            return false;
        }

        /// <summary>
        /// Unsubscribes every handler, then closes and disposes the port, ignoring any errors from
        /// either call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _downloadDataTimer.Elapsed -= DownloadDataTimer_Elapsed;
                _liveDataTimer.Elapsed -= LiveDataTimer_Elapsed;

                _deviceStatusTimer.Elapsed -= DeviceStatusTimer_Elapsed;
                _firmwareUpdateTimer.Elapsed -= FirmwareUpdateTimer_Elapsed;
                _serialPortWrapper.SerialPortDataReceiver -= SerialPortWrapper_SerialPortDataReceived;

                try
                {
                    _serialPortWrapper.Close();
                    _serialPortWrapper.Dispose();
                }
                catch (Exception)
                { }
            }
        }

        #endregion
    }
}
