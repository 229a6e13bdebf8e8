/*
 * Two simulated IToolType implementations serve tools and file listings from an in-memory
 * dictionary, which only their two-argument constructors fill, and "download" a file by copying an
 * embedded assembly resource to a temp path. SimulatedSdCard is read-only: its delete members
 * throw NotSupportedException, it offers no registration, and it accepts any auth code.
 * SimulatedToolType can also delete files by narrowing a tool's dictionary entry, builds
 * registration links from a format string, and checks auth codes by length. In both, a tool must
 * be registered before GetDirectoryContents or DeleteFile is called, because those index the
 * dictionary directly. Scanning, firmware and radio members do nothing or return constants.
 */
using Catel.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Threading;

using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Delegates;
using ZenmeRex.ModelEntities;
using ZenmeRex.Logger;
using ZenmeRex.Utils;
using BriviFen.Models.Response;

namespace SimulatedThermalImaging.Plugin
{
    /// <summary>
    /// Read-only simulated tool type: the listing and single-file download work as in
    /// SimulatedToolType, but delete, directory and authentication calls throw, and the
    /// registration and radio queries return null or false.
    /// </summary>
    public class SimulatedSdCard : IToolType
    {

        #region Public Fields and Properties

        // Code to access the test files
        private const string EmbedResourcePrefix = "SimulatedThermalImaging.Plugin.Images.";

        // IToolType stuff
        public event FirmwareAvailable OnFirmwareAvailable;
        public event ToolsConnect OnToolsConnect;
        public event ToolsDisconnect OnToolsDisconnect;
        public event EventHandler<KeyValuePair<int, int>> OnFirmwareUpdateStart;
        public event EventHandler<KeyValuePair<int, string>> OnFirmwareUpdateComplete;
        public event EventHandler<Tuple<long, long, int>> OnFirmwareUpdateInProgress;
        public string Name { get; protected set; }
        public string Firmware { get { return ""; } }
        public bool SupportsDelete { get { return false; } }

        public bool EnableUpdateFromMenu { get { return false; } }
        public bool CheckingForFirmware { get; set; }

        #endregion

        public SimulatedSdCard()
        {
            // Reads the version of the assembly holding this class through Catel's Version
            // extension with an argument of 3 and appends it to the display name.
            string cur = Assembly.GetAssembly(typeof(SimulatedSdCard)).Version(3);
            Name = string.Format("Simulated WiFi SD Card plugin {0}", cur);
        }

        #region Test methods

        /// <summary>
        /// Registers one tool and its files. The field initializer has already created the
        /// dictionary, and this() has set Name first.
        /// </summary>
        public SimulatedSdCard(ITool tool, IList<IToolFile> filesList) : this()
        {
            _toolsFiles.Add(tool, filesList);
        }

        #endregion

        public IEnumerable<ITool> GetAvailableTools()
        {
            return _toolsFiles.Keys;
        }

        public bool IsMemoryEmpty(ITool tool)
        {
            // Returns false for an unregistered tool rather than throwing. It is true only for a
            // registered tool whose list has zero entries.
            return _toolsFiles.ContainsKey(tool) && (_toolsFiles[tool].Count() == 0);
        }

        public string DownloadFile(ITool tool, string fileName, string newMeasDetailFolderId)
        {
            // Each call blocks the calling thread for one second before any copy starts.
            Thread.Sleep(1000);
            string localFileName = FileUtils.GetTempFileName(fileName, newMeasDetailFolderId);

            var assembly = Assembly.GetExecutingAssembly();

            // If no resource matches, GetManifestResourceStream yields null. The destination file
            // is then already created when s.CopyTo throws, so that exception is caught below, and
            // an empty file can remain at localFileName.
            try
            {
                // open the embedded resource as a stream
                using (Stream s = assembly.GetManifestResourceStream(EmbedResourcePrefix + fileName))

                // copy the Stream to a file
                using (Stream dest = File.Create(localFileName))
                    s.CopyTo(dest);

            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("SimulatedToolType: DownloadFile", e);
                // Null tells the caller the copy failed. The exception itself goes only to the
                // log.
                return null;
            }

            return localFileName;
        }

        public void DeleteFile(ITool tool, string fileName)
        {
            // Consistent with SupportsDelete returning false. Callers should check that property
            // before deleting.
            throw new NotSupportedException();
        }

        public string GetRegistrationLink(ITool tool, string baseUrl, string language, EnableType feature)
        {
            return null;
        }

        public bool SupportsRegistration(ITool tool)
        {
            return false;
        }

        public IEnumerable<EnableType> GetRadioTypes(ITool tool)
        {
            return null;
        }

        public bool VerifyAuthCode(ITool tool, string codeToTest, EnableType feature)
        {
            // Every code is accepted, whatever the tool or feature.
            return true;
        }

        public bool ActivateTool(ITool tool, string authCode, EnableType feature)
        {
            return true;
        }

        public IEnumerable<IToolFile> GetDirectoryContents(ITool tool, string path = null)
        {
            // Uses the indexer, so an unregistered tool raises KeyNotFoundException. The path
            // argument is ignored.
            return _toolsFiles[tool];
        }

        public void Unload()
        {
        }

        public bool IsConnected()
        {
            return false;
        }
        
        public void CheckForFirmwareUpdates(object device)
        {
        }

        public void CheckForFirmwareUpdates(object device, CancellationToken token)
        {
        }

        public List<string> DownloadFile_Ex(ITool tool, List<string> fileName, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute, string customMessage = null)
        {
            throw new NotSupportedException();
        }

        public List<string> DownloadFiles(ITool tool, IEnumerable<IToolFile> toolFiles, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute)
        {
            return null;
        }

        public void DeleteFiles(ITool tool, IList<IToolFile> files, Action<int, int> progressUpdate, CancellationTokenSource cancellationToken)
        {
            throw new NotSupportedException();
        }


        #region Dictionary to hold tools and their files that Unit tests will fill.

        /// <summary>
        /// Maps each tool to its current file list. GetAvailableTools exposes its keys, so an
        /// instance built with the parameterless constructor reports no tools.
        /// </summary>
        Dictionary<ITool, IEnumerable<IToolFile>> _toolsFiles = new Dictionary<ITool, IEnumerable<IToolFile>>();

        #endregion

        public bool ActivateRadio(ITool tool, bool wifiEnable, bool bleEnable, bool btcEnable, bool cnxEnable)
        {
            return false;
        }

        public bool GetWifiActiveRadioStatus()
        {
            return false;
        }

        public void StartToolScanAndNotify()
        { }

        public void PauseNotifyToolScanData()
        { }

        public void StopRefreshingAvailableCamera()
        { }

        public void StartRefreshingAvailableCamera()
        { }

        public IEnumerable<IToolFile> GetDirectories(ITool tool, string path = null)
        {
            throw new NotSupportedException();
        }

        public AuthenticateResponse ToolAuthenticate(ITool tool, string cameraPin)
        {
            throw new NotSupportedException();
        }

        public bool IsPINCodeRequired { get; set; }


    }



    /// <summary>
    /// Simulated tool type with working deletion and registration. Files live only in the
    /// dictionary, and downloads come from embedded resources.
    /// </summary>
    public class SimulatedToolType : IToolType
    {

        #region Public Fields and Properties

        // Code to access the test files
        private const string EmbedResourcePrefix = "SimulatedThermalImaging.Plugin.Images.";

        // IToolType stuff
        public event FirmwareAvailable OnFirmwareAvailable;
        public event ToolsConnect OnToolsConnect;
        public event ToolsDisconnect OnToolsDisconnect;
        public event EventHandler<KeyValuePair<int, int>> OnFirmwareUpdateStart;
        public event EventHandler<KeyValuePair<int, string>> OnFirmwareUpdateComplete;
        public event EventHandler<Tuple<long, long, int>> OnFirmwareUpdateInProgress;
        public string Name { get; protected set; }
        public string Firmware { get { return ""; } }
        public bool SupportsDelete { get { return true; } }

        public bool EnableUpdateFromMenu { get { return false; } }
        public bool CheckingForFirmware { get; set; }

        #endregion

        public SimulatedToolType()
        {
            // Both classes are declared in this file, so typeof(SimulatedSdCard) resolves to this
            // same assembly and its version.
            string cur = Assembly.GetAssembly(typeof(SimulatedSdCard)).Version(3);
            Name = string.Format("Simulated Thermal Imaging plugin {0}", cur);
        }

        #region Test methods

        public SimulatedToolType(ITool tool, IList<IToolFile> filesList) : this()
        {
            _toolsFiles.Add(tool, filesList);
        }

        #endregion

        public IEnumerable<ITool> GetAvailableTools()
        {
            return _toolsFiles.Keys;
        }

        public bool IsMemoryEmpty(ITool tool)
        {
            // Same rule as in SimulatedSdCard: false for an unknown tool, true only for a
            // registered, empty list.
            return _toolsFiles.ContainsKey(tool) && (_toolsFiles[tool].Count() == 0);
        }

        public string DownloadFile(ITool tool, string fileName, string newMeasDetailFolderId)
        {
            Thread.Sleep(1000);
            string localFileName = FileUtils.GetTempFileName(fileName, newMeasDetailFolderId);

            var assembly = Assembly.GetExecutingAssembly();

            try
            {
                // open the embedded resource as a stream
                using (Stream s = assembly.GetManifestResourceStream(EmbedResourcePrefix + fileName))

                // copy the Stream to a file
                using (Stream dest = File.Create(localFileName))
                    s.CopyTo(dest);

            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("SimulatedToolType: DownloadFile", e);
                return null;
            }

            return localFileName;
        }

        public string GetRegistrationLink(ITool tool, string baseUrl, string language, EnableType feature)
        {
            string type = "CNXWireless";
            // Maps the radio feature to a short code. Any other EnableType falls to "CNXWireless".
            switch (feature)
            {
                case EnableType.WiFi:     type = "Wifi";      break;
                case EnableType.BluetoothClassic:      type = "BTC";       break;
                case EnableType.BluetoothLowEnergy:      type = "BLE";       break;
                default:                  type = "CNXWireless"; break;
            }

            // baseUrl is a composite format string: {0} language, {1} serial number, {2} model,
            // {3} the fixed 30, {4} the feature code. For example, "{0}/{1}/{2}/{3}/{4}" with
            // "en", serial "S1", model "M2" and BluetoothClassic gives "en/S1/M2/30/BTC".
            return string.Format(baseUrl, language, tool.SerialNumber, tool.Model, 30, type);
        }

        public bool SupportsRegistration(ITool tool)
        {
            return true;
        }

        public IEnumerable<EnableType> GetRadioTypes(ITool tool)
        {
            return new List<EnableType> { EnableType.WiFi, EnableType.BluetoothClassic, EnableType.BluetoothLowEnergy };
        }

        public bool VerifyAuthCode(ITool tool, string codeToTest, EnableType feature)
        {
            // Only the trimmed length matters: " ABCDEFGHIJ " has 10 characters and passes, while
            // 9 or 11 fail. A null code throws NullReferenceException.
            return codeToTest.Trim().Length == 10;
        }

        public bool ActivateTool(ITool tool, string authCode, EnableType feature)
        {
            return true;

        }

        public void DeleteFile(ITool tool, string fileName)
        {
            Thread.Sleep(1000);
            // Replaces the entry with a lazy LINQ filter that drops every file with that exact
            // name. The caller's original list is not modified. Each delete wraps the previous
            // filter, so the query is re-evaluated whenever the list is enumerated, for instance
            // by Count() in IsMemoryEmpty.
            _toolsFiles[tool] = _toolsFiles[tool].Where((f) => { return f.FileName != fileName; });
        }

        public IEnumerable<IToolFile> GetDirectoryContents(ITool tool, string path = null)
        {
            return _toolsFiles[tool];
        }

        public void Unload()
        {
        }

        public bool IsConnected()
        {
            return false;
        }
        
        public void CheckForFirmwareUpdates(object device)
        {
        }

        public void CheckForFirmwareUpdates(object device, CancellationToken token)
        {
        }

        public List<string> DownloadFile_Ex(ITool tool, List<string> fileName, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute, string customMessage = null)
        {
            throw new NotSupportedException();
        }

        public List<string> DownloadFiles(ITool tool, IEnumerable<IToolFile> toolFiles, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute)
        {
            return null;
            
        }

        public void DeleteFiles(ITool tool, IList<IToolFile> files, Action<int, int> progressUpdate, CancellationTokenSource cancellationToken)
        {
            // Reports (0, total) before any work, then once after each file. For 3 files: (0,3),
            // (1,3), (2,3), (3,3). progressUpdate may be null, but cancellationToken must not be.
            int currentProgress = 0;
            int totalfiles = files.Count;
            progressUpdate?.Invoke(currentProgress, totalfiles);

            foreach (var f in files)
            {
                // Cancellation is checked before each file. Files already removed stay removed,
                // and no final progress report is sent.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                // Goes through DeleteFile, so each file costs one second and an unregistered tool
                // throws KeyNotFoundException.
                DeleteFile(tool, f.FileName);
                currentProgress++;
                progressUpdate?.Invoke(currentProgress, totalfiles);
            }
        }

        #region Dictionary to hold tools and their files that Unit tests will fill.

        /// <summary>
        /// Same role as in SimulatedSdCard. DeleteFile reassigns entries in place, so
        /// GetDirectoryContents sees the narrowed list.
        /// </summary>
        Dictionary<ITool, IEnumerable<IToolFile>> _toolsFiles = new Dictionary<ITool, IEnumerable<IToolFile>>();

        #endregion

        public bool ActivateRadio(ITool tool, bool wifiEnable, bool bleEnable, bool btcEnable, bool cnxEnable)
        {
            // Radio activation always reports failure, whatever flags are passed.
            return false;
        }

        public bool GetWifiActiveRadioStatus()
        {
            return false;
        }

        public void StartToolScanAndNotify()
        { }

        public void PauseNotifyToolScanData()
        { }

        public void StopRefreshingAvailableCamera()
        { }

        public void StartRefreshingAvailableCamera()
        { }

        public IEnumerable<IToolFile> GetDirectories(ITool tool, string path = null)
        {
            throw new NotSupportedException();
        }

        public AuthenticateResponse ToolAuthenticate(ITool tool, string cameraPin)
        {
            throw new NotSupportedException();
        }

        public bool IsPINCodeRequired { get; set; }


    }
}
