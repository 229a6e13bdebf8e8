/*
 * Presents a Wi-Fi SD card to the host as a tool. A timer polls the card over HTTP and raises
 * connect or disconnect events keyed by the SSID the card reports. Listing walks the card from the
 * root, keeping recognized image files, and downloads fetch files to temp paths with one retry.
 * Calls to the card are spaced by 100 ms sleeps on the calling thread. IsMemoryEmpty shares the
 * _checkHasFiles and _hasFiles flags with the recursive walk, which switches it from collecting
 * files to stopping at the first image. Firmware, registration and delete members return fixed
 * values or throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using FlashAir.Plugin;
using Catel.Reflection;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Delegates;
using ZenmeRex.Utils.Interface;
using BriviFen.Models.Response;
using RestSharp;

namespace FlashAir.Plugin
{
    public class FlashAirToolType : IToolType
    {
        #region Fields

        /// <summary>
        /// Only the parameterless constructor attaches TimerWrapper_TimerElapsed. With the injected
        /// constructor, StartTimer runs the timer without polling the card.
        /// </summary>
        private readonly ITimerWrapper _timerWrapper;
        /// <summary>
        /// Listing lines are split on commas. CreateToolFile reads index 0 (directory), 1 (name), 4
        /// (date) and 5 (time), so shorter lines are dropped.
        /// </summary>
        private const int FILE_COLUMNS_COUNT = 6;
        /// <summary>
        /// Filled by GetAvailableTools. Disconnect events report only the first entry's serial
        /// number, then the whole list is cleared.
        /// </summary>
        private readonly List<ITool> _connectedTools = new List<ITool>();
        private const int TIME_BETWEEN_CALLS_MS = 100;
        /// <summary>
        /// Matched by IsSDCardMemoryFile against the bare file name with a case-sensitive compare,
        /// so the file is skipped in any directory.
        /// </summary>
        private const string FILE_NAME_TO_SKIP = "FA000001.JPG";
        /// <summary>
        /// The card's address, from the FlashAirAddress setting; by default the card's own name.
        /// </summary>
        private static readonly string FLASHAIR_URL = (ConfigurationManager.AppSettings["FlashAirAddress"] ?? "http://flashair").TrimEnd('/') + "/";
        private bool _hasFiles = false;
        private bool _checkHasFiles = false;
        private IApplicationMessageService _appMessageService;
        private readonly ICommunicator _commnicator;
        /// <summary>
        /// Skips a timer tick while a poll is still running. A poll can take several seconds, since
        /// each failed request waits up to 2500 ms and retries add 200 ms pauses.
        /// </summary>
        bool _isToolsCheckInProgress;
        /// <summary>
        /// Read only by StartToolScanAndNotify. GetAvailableTools ignores it, so connect and
        /// disconnect events still fire while it is set.
        /// </summary>
        protected bool _isPauseScan = false;
        #endregion

        #region Event Handlers

        public event FirmwareAvailable OnFirmwareAvailable;
        public event ToolsConnect OnToolsConnect;
        public event ToolsDisconnect OnToolsDisconnect;
        public event EventHandler<KeyValuePair<int, int>> OnFirmwareUpdateStart;
        public event EventHandler<KeyValuePair<int, string>> OnFirmwareUpdateComplete;
        public event EventHandler<Tuple<long, long, int>> OnFirmwareUpdateInProgress;
        #endregion
        #region Private Method(s)

        /// <summary>
        /// Both steps follow the same pattern: one request, and on a null or empty answer a 200 ms
        /// wait and one retry. A second failure disconnects any known tool and ends the poll. The
        /// SSID then becomes the tool's serial number, name and wireless id. A new SSID raises
        /// OnToolsConnect, and a known one raises nothing.
        /// </summary>
        private void GetAvailableTools()
        {
            string url = FLASHAIR_URL + "command.cgi?op=117";
            string status = _commnicator.SendRequest(url);
            string ssid;
            if (string.IsNullOrEmpty(status))
            {
                CoffeeBreak();
                CoffeeBreak();
                status = _commnicator.SendRequest(url);
                if (string.IsNullOrEmpty(status))
                {
                    if (_connectedTools.Any())
                    {
                        OnToolsDisconnect?.Invoke(new List<string> { _connectedTools[0].SerialNumber });
                        _connectedTools.Clear();
                    }
                    return;
                }
            }
            url = FLASHAIR_URL + "command.cgi?op=104"; // Get SSID
            CoffeeBreak();
            ssid = _commnicator.SendRequest(url);
            if (string.IsNullOrEmpty(ssid))
            {
                CoffeeBreak();
                CoffeeBreak();
                ssid = _commnicator.SendRequest(url);
                if (string.IsNullOrEmpty(ssid))
                {
                    if (_connectedTools.Any())
                    {
                        OnToolsDisconnect?.Invoke(new List<string> { _connectedTools[0].SerialNumber });
                        _connectedTools.Clear();
                    }
                    return;
                }
            }
            // A changed SSID adds a second entry without removing the first, and each later
            // disconnect reports only _connectedTools[0].
            if (!_connectedTools.Exists(x => x.SerialNumber.Equals(ssid)))
            {
                Tool newToolTd = new Tool(this, ssid, ssid, CommunicationChannel.WiFi_AccessPoint, new object(), "Infrared camera", null);
                newToolTd.WirelessId = ssid;
                _connectedTools.Add(newToolTd);
                OnToolsConnect?.Invoke(new List<ITool> { newToolTd }, null);
            }
            else
            {
                if (_connectedTools.Any() && string.IsNullOrEmpty(ssid))
                {
                    OnToolsDisconnect?.Invoke(new List<string> { _connectedTools[0].SerialNumber });
                    _connectedTools.Clear();
                }
            }
        }

        private void TimerWrapper_TimerElapsed()
        {
            if (!_isToolsCheckInProgress)
            {
                _isToolsCheckInProgress = true;
                GetAvailableTools();
                _isToolsCheckInProgress = false;
            }
        }
        #endregion
        #region ITool Member(s)
        public FlashAirToolType()
        {
            Name = "WiFi SD Card plugin " + Assembly.GetAssembly(typeof(FlashAirToolType)).Version(3);
            _commnicator = new FlashAirToolCommunicator();
            _timerWrapper = new TimerWrapper(4000);
            _timerWrapper.TimerElapsed += TimerWrapper_TimerElapsed;
        }

        public FlashAirToolType(ICommunicator communicator, ITimerWrapper timerWrapper, IApplicationMessageService appmessageSvc = null)
        {
            Name = "WiFi SD Card plugin " + Assembly.GetAssembly(typeof(FlashAirToolType)).Version(3);
            _commnicator = communicator;
            _timerWrapper = timerWrapper;
            _appMessageService = appmessageSvc;
        }

        public string Name { get; private set; }
        public string Firmware => "";
        public bool SupportsDelete => false;
        public bool EnableUpdateFromMenu => false;
        public bool CheckingForFirmware { get; set; } = false;

        /// <summary>
        /// Blocks until the card answers the /DCIM request with a non-empty body; the body itself
        /// is not used. The walk then runs with _checkHasFiles set, so it only looks for an image.
        /// The finally block clears the flag, so later listings collect files again even if the
        /// walk throws.
        /// </summary>
        public bool IsMemoryEmpty(ITool tool)
        {
            _hasFiles = false;
            _checkHasFiles = true;
            try
            {
                string dcimResponse = null;
                while (string.IsNullOrEmpty(dcimResponse))
                {
                    dcimResponse = _commnicator.SendRequest(FLASHAIR_URL + "command.cgi?op=101&DIR=/DCIM");
                }

                GetDirectoryContents(tool);
            }
            finally
            {
                _checkHasFiles = false;
            }

            return !_hasFiles;
        }


        /// <summary>
        /// Gets the directory contents
        /// </summary>
        /// <param name="tool">The tool asking.</param>
        /// <param name="path">The path.</param>
        /// <returns>IEnumerable&lt;IToolFile&gt;.</returns>
        public IEnumerable<IToolFile> GetDirectoryContents(ITool tool, string path = null)
        {
            List<IToolFile> toolFiles = new List<IToolFile>();
            // The walk always starts at the card's root.
            GetDirectoryContentsRecursive("/", toolFiles);
            return toolFiles;
        }

        /// <summary>
        /// fileName must contain '/'. The Substring keeps the leading slash, so
        /// "/DCIM/100/IMG1.JPG" passes "/IMG1.JPG" to GetTempFileName. Without a slash, LastIndexOf
        /// returns -1 and Substring throws.
        /// </summary>
        public string DownloadFile(ITool tool, string fileName, string newMeasDetailFolderId)
        {
            var url = Combine(FLASHAIR_URL, fileName);
            var destFile = FileUtils.GetTempFileName(fileName.Substring(fileName.LastIndexOf('/')), newMeasDetailFolderId);

            CoffeeBreak();
            // Each try comes after a 100 ms pause. There is one retry, and a second failure
            // returns null instead of a path.
            bool success = _commnicator.Download(url, destFile);
            if (!success)
            {
                CoffeeBreak();
                success = _commnicator.Download(url, destFile);
            }

            if (!success)
            {
                return null;
            }
            else
            {
                return destFile;
            }

        }
        /// <summary>
        /// Returns the link to be used to request a feature through the device registration website.
        /// </summary>
        /// <param name="tool">The tool to be requested.</param>
        /// <param name="feature">The feature to be requested.</param>
        /// <returns>A string representing the link.</returns>
        public string GetRegistrationLink(ITool tool, string baseUrl, string language, EnableType feature) => null;

        /// <summary>
        /// Queries the protocol to check if the device supports registration.
        /// </summary>
        /// <param name="tool">The tool to be queried.</param>
        /// <returns>A boolean flag indicating if the device supports registration.</returns>
        public bool SupportsRegistration(ITool tool) => false;

        /// <summary>
        /// Get all the activated feature types as EnableType
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        public IEnumerable<EnableType> GetRadioTypes(ITool tool) => null;

        public bool VerifyAuthCode(ITool tool, string codeToTest, EnableType feature) => true;

        public bool ActivateTool(ITool tool, string authCode, EnableType feature) => true;
        public void DeleteFile(ITool tool, string fileName) => throw new NotSupportedException();

        public void Unload()
        {
            _timerWrapper.TimerElapsed -= TimerWrapper_TimerElapsed;
            _timerWrapper.Dispose();
        }

        /// <summary>
        /// Always true; the polled connection state is reported only through the connect and
        /// disconnect events.
        /// </summary>
        public bool IsConnected()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Lines with fewer than FILE_COLUMNS_COUNT fields are filtered out first. Images in this
        /// directory are handled before any subdirectory is entered, with 100 ms before each
        /// recursion. An empty or failed listing returns at once.
        /// </summary>
        private void GetDirectoryContentsRecursive(string directory, IList<IToolFile> files)
        {
            string[] childrenRaw = GetChildren(directory);
            if (childrenRaw.Length == 0)
            {
                return;
            }

            List<string[]> children = new List<string[]>();
            foreach (string child in childrenRaw)
            {
                string[] data = child.Split(',');
                if (data.Count() >= FILE_COLUMNS_COUNT)
                {
                    children.Add(data);
                }
            }

            List<string> directoriesToProcess = new List<string>();
            foreach (string[] child in children)
            {
                if (child.Count() >= FILE_COLUMNS_COUNT)
                {
                    string innerFileName = child[1];
                    
                    // If the file is an image file... attempt to add to the list.
                    if (FileUtils.IsRecognizedImageFilename(innerFileName))
                    {
                        IToolFile file = CreateToolFile(child);
                        if (file != null && IsSDCardMemoryFile(file.FileName))
                        {
                            // If this is the initial call to see if the camera is "has files" - then return that it has files.
                            if (_checkHasFiles)
                            {
                                _hasFiles = true;
                                // This returns only from the current level. Parent levels still
                                // visit their remaining directories, and each of those stops at
                                // its own first image.
                                return;
                            }

                            files.Add(file);
                        }
                    }
                    // Otherwise it is a non-image.  If it doesn't have an extension (dot), then it may be a directory to process.
                    // We assume it is a directory here to save calling the service for each inner file to determine if it is a directory...
                    // The service will end up catching it if we are wrong.
                    else if (!System.IO.Path.HasExtension(innerFileName))
                    {
                        directoriesToProcess.Add(innerFileName);
                    }
                }
            }

            // Process the directories here...
            foreach (string dir in directoriesToProcess)
            {
                CoffeeBreak();
                GetDirectoryContentsRecursive(Combine(directory, dir), files);
            }
        }

        private string[] GetChildren(string directoryName)
        {
            string url = FLASHAIR_URL + "command.cgi?op=100&DIR=" + directoryName;
            string result = _commnicator.SendRequest(url);
            if (string.IsNullOrEmpty(result))
            {
                return new string[0];
            }

            // The body is split on CRLF, and empty lines and the "WLANSD_FILELIST" line are
            // removed. A null or empty body gives an empty array, which ends the walk at this
            // level.
            return result.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Where(x => x != "WLANSD_FILELIST").ToArray();
        }

        /// <summary>
        /// Creates the selmetra file.
        /// </summary>
        /// <param name="contentData">The content data.</param>
        /// <returns>IToolFile.</returns>
        private IToolFile CreateToolFile(string[] contentData)
        {
            string directory = contentData[0];
            string filename = contentData[1];
            // Combine("/DCIM/100", "IMG1.JPG") gives "/DCIM/100/IMG1.JPG", the path later passed
            // to DownloadFile.
            string fileName = Combine(directory, filename);
            int encodedDate = 0;
            // An unparsable date or time field returns null, and the walk skips the entry.
            // Out-of-range decoded values throw from FlashAirUtils or the DateTime constructor and
            // are not caught here.
            if (!int.TryParse(contentData[4], out encodedDate))
            {
                return null;
            }
            int encodedTime = 0;
            if (!int.TryParse(contentData[5], out encodedTime))
            {
                return null;
            }
            var date = FlashAirUtils.DecodeDate(encodedDate);
            var time = FlashAirUtils.DecodeTime(encodedTime);
            // DecodeTime fills in today's date, so only its hour, minute and second are used,
            // combined with the decoded date.
            DateTime dateTime = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
            return new ToolFile(fileName, dateTime);
        }

        /// <summary>
        /// Combines the path
        /// </summary>
        /// <param name="path1">to the path1.</param>
        /// <param name="path2">the path2.</param>
        /// <returns>System.String.</returns>
        private string Combine(string path1, string path2)
        {
            // Example: ("/", "DCIM") gives "/DCIM", because trimming "/" leaves an empty string.
            return path1.TrimEnd('/') + "/" + path2.TrimStart('/');
        }

        /// <summary>
        /// Take a break between calls to the camera
        /// </summary>
        private static void CoffeeBreak()
        {
            // Blocks the calling thread, whether that is the timer callback, a listing or a
            // download loop.
            System.Threading.Thread.Sleep(TIME_BETWEEN_CALLS_MS);
        }

        private bool IsSDCardMemoryFile(string fileNamePath)
        {
            var fileName =System.IO.Path.GetFileName(fileNamePath);
            return fileName != FILE_NAME_TO_SKIP;
        }
        public bool IsPINCodeRequired { get; set; } = false;
        public void CheckForFirmwareUpdates(object device) { }
        public void CheckForFirmwareUpdates(object device, System.Threading.CancellationToken token) { }
        /// <summary>
        /// Progress counts only successful downloads, so count can end lower than totalCount. A
        /// failure is recorded under DownloadFailed instead, and the loop goes on to the next file.
        /// Cancellation throws inside the try block, so each remaining file is also recorded as a
        /// failure.
        /// </summary>
        public List<string> DownloadFile_Ex(ITool tool, List<string> fileName, string newMeasDetailFolderId, System.Collections.Generic.Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, System.Threading.CancellationTokenSource cancellationToken, System.Action<int, int, string> onDownloadExecute, string customMessage = null)
        {
            List<string> localfilenames = new List<string>();
            int totalCount = fileName.Count;
            int count = 0;
            if (_appMessageService == null)
            {
                // Resets the busy cursor on the UI thread when no message service was injected.
                AsyncUtils.ExecuteOnUIThread(() => Mouse.OverrideCursor = null);
            }
            else
            {
                _appMessageService.SetCursor(null);
            }
            foreach (var file in fileName)
            {
                try
                {
                    cancellationToken.Token.ThrowIfCancellationRequested();
                    // ThrowIfCancellationRequested has already thrown when cancellation was
                    // requested, so this branch runs for every file that reaches it.
                    if (!cancellationToken.Token.IsCancellationRequested)
                    {
                        var url = Combine(FLASHAIR_URL, file);
                        // Here GetTempFileName receives the full URL, while DownloadFile passes
                        // only the slash-prefixed file name.
                        var destFile = FileUtils.GetTempFileName(url, newMeasDetailFolderId);

                        CoffeeBreak();
                        bool success = _commnicator.Download(url, destFile);
                        if (!success)
                        {
                            CoffeeBreak();
                            success = _commnicator.Download(url, destFile);
                        }

                        if (success)
                        {
                            localfilenames.Add(destFile);
                            count++;
                            // After cancellation, a download that succeeded is still returned but
                            // no progress is reported for it.
                            if (!cancellationToken.Token.IsCancellationRequested)
                            {
                                if (!string.IsNullOrEmpty(customMessage))
                                {
                                    onDownloadExecute.Invoke(count, totalCount, customMessage);
                                }
                                else
                                {
                                    onDownloadExecute.Invoke(count, totalCount, LanguageLookup.GetString("DOWNLOAD_PROGRESS"));
                                }
                            }
                            // Skips the failure recording below, so each file ends up either in
                            // the result or under DownloadFailed.
                            continue;
                        }
                        // The dictionary must already hold a DownloadFailed list. Otherwise this
                        // throws, the catch repeats the lookup, and the exception leaves the
                        // method.
                        addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(file);
                        ZenmeRexLogger.Logger.LogDebug("FlashAir Download Failed: " + file);
                    }
                }
                catch (Exception ex)
                {
                    addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(file);
                    ZenmeRexLogger.Logger.LogException("FlashAir Download Failed: " + file, ex);
                }
            }

            return localfilenames;
        }

        /// <summary>
        /// Returns null without contacting the card.
        /// </summary>
        public List<string> DownloadFiles(ITool tool, IEnumerable<IToolFile> toolFiles, string newMeasDetailFolderId, System.Collections.Generic.Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, System.Threading.CancellationTokenSource cancellationToken, System.Action<int, int, string> onDownloadExecute) => null;
        public void DeleteFiles(ITool tool, IList<IToolFile> files, Action<int, int> progressUpdate, System.Threading.CancellationTokenSource cancellationToken) => throw new NotSupportedException();
        public bool ActivateRadio(ITool tool, bool wifiEnable, bool bleEnable, bool btcEnable, bool cnxEnable) => false;
        public bool GetWifiActiveRadioStatus() => false;
        /// <summary>
        /// When paused, this clears the pause and re-announces the current tools instead of
        /// starting the timer. Otherwise it starts polling.
        /// </summary>
        public void StartToolScanAndNotify()
        {
            if (_isPauseScan)
            {
                _isPauseScan = false;
                // Check for any connected tool, i.e. WifiSD Card, and notify.
                if (_connectedTools.Any())
                    OnToolsConnect?.Invoke(_connectedTools, null);

            }
            else
            {
                _timerWrapper.StartTimer();
            }
        }
        /// <summary>
        /// Affects only the next StartToolScanAndNotify call.
        /// </summary>
        public void PauseNotifyToolScanData() => _isPauseScan = true;
        public void StopRefreshingAvailableCamera()
        {

        }
        public void StartRefreshingAvailableCamera()
        {

        }
        public IEnumerable<IToolFile> GetDirectories(ITool tool, string path = null) => throw new NotSupportedException();
        public AuthenticateResponse ToolAuthenticate(ITool tool, string cameraPin) => throw new NotSupportedException();
    }
}
