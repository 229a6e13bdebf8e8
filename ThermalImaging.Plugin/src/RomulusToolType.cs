/*
 * Connects a USB thermal camera to the host's tool framework: it reports the attached camera as a
 * tool, lists and downloads image files from its SD card, shows live frames, and checks for and
 * installs firmware. Device calls go through the engine manager wrapper and the device engine and
 * device information wrappers taken from it; most public members first check that the engine state
 * is Active and otherwise return an empty or default result. SD card listing starts at the root
 * but follows only the DCIM folder, and the listing, the emptiness check and the download paths
 * all use it. Firmware work runs in a fixed order: read the update locations file, read the
 * available versions from server XML, compare them with the camera in UpdateAvailable (cached in a
 * tri-state field), ask the user, fetch binaries and language files, then hand them to
 * UpdateFirmware on the UI thread. Live view keeps the last composed frame in a field that Save
 * writes out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Catel.IoC;
using Catel.Services;
using Selmetra.Thermography.SmartView.RomulusPlugIn;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.OpenAccessWrapper.Romulus.Default;
using ZenmeRex.OpenAccessWrapper.Romulus.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using ICSharpCode.SharpZipLib.Zip;
using Raylib.IO.USB.Romulus;

// ReSharper disable once CheckNamespace

namespace ThermalImaging.Plugin {
    /// <summary>
    ///     This class exposes the underlying plug-in object of the camera.
    ///     It is also the object with which Gemini interacts to get information about the tool type.
    /// </summary>
    public class RomulusToolType : ThermalImagingToolTypeBase<RomulusPlugIn> {
        /// <summary>
        /// Root path on the card; directory paths are built by appending entry names and a
        /// backslash, so every directory string passed to the recursive walkers ends with a
        /// backslash.
        /// </summary>
        private const string ROOT_DIRECTORY = "\\";
        private const string DCIM = "DCIM";
        private const string NO_FILE_1 = ".";
        private const string NO_FILE_2 = "..";
        /// <summary>
        /// A file with exactly this name, compared against the name part of a path, is hidden from
        /// listings and ignored by the emptiness check.
        /// </summary>
        private const string FILE_NAME_TO_SKIP = "FA000001.JPG";
        /// <summary>
        /// The tool's serial number is the device serial with everything up to and including the
        /// first occurrence of this separator removed.
        /// </summary>
        private static readonly string SerialSeparator = "-";
        private readonly IUIVisualizerService _uiVisualizerService;
        /// <summary>
        /// Last video frame, with the GUI layer drawn on it when graphics are shown; returned while
        /// paused and written by Save.
        /// </summary>
        private Bitmap osdImage;
        private Bitmap osdText;
        private ushort[,] imageBufferUShort;
        private bool playing;
        private ImageFormat lastSaveFormat;
        private VersionInfo availableFirmwareVersion;
        private VersionInfo availableFwcsFirmwareVersion;
        private VersionInfo cameraFirmwareVersion;
        private VersionInfo cameraFwcsFirmwareVersion;
        private string[] romulusUpdateLocations;
        private bool latestFirmwareRevsFound;
        /// <summary>
        /// Compares the server versions with the camera's and caches the answer in
        /// dbUpdateAvailable, so later reads return at once until latestFirmwareRevsFound is false,
        /// which resets the cache to Null. Any exception, and an inactive engine, end at the bottom
        /// and cache false.
        /// </summary>
        private bool UpdateAvailable {
            get {
                try {
                    if (!latestFirmwareRevsFound) {
                        dbUpdateAvailable = TriBool.Null;
                        return false;
                    }
                    // Test if the state already has a value.
                    if (!dbUpdateAvailable.IsNull)
                        return dbUpdateAvailable;

                    // Cameras below 1.0.11 never get an update offer: 0.x.x fails on Major, and
                    // 1.0.10 fails on the Minor test, while 1.1.0 passes because Mid is not 0.
                    if (_romulusEngineManagerWrapper.State == EngineState.Active) {
                        cameraFirmwareVersion = _deviceInformation.FirmwareRev;
                        if ((cameraFirmwareVersion.Major < 1)
                            || ((1 == cameraFirmwareVersion.Major) && (cameraFirmwareVersion.Mid == 0)
                                                                   && (cameraFirmwareVersion.Minor < 11))) {
                            dbUpdateAvailable = false;
                            return false;
                        }
                        // Versions compare field by field, Minor only when Major and Mid are
                        // equal. With camera 1.2.5, server 1.3.0 gives true at Mid and server
                        // 1.2.6 at Minor; server 1.2.5 falls through to the radio check.
                        if (availableFirmwareVersion.Major > cameraFirmwareVersion.Major) {
                            dbUpdateAvailable = true;
                            return true;
                        }
                        if (availableFirmwareVersion.Major == cameraFirmwareVersion.Major) {
                            if (availableFirmwareVersion.Mid > cameraFirmwareVersion.Mid) {
                                dbUpdateAvailable = true;
                                return true;
                            }
                            if (availableFirmwareVersion.Mid == cameraFirmwareVersion.Mid) {
                                if (availableFirmwareVersion.Minor > cameraFirmwareVersion.Minor) {
                                    dbUpdateAvailable = true;
                                    return true;
                                }
                            }
                        }

                        // Now check rad version
                        if (RadioAvailable && RomulusCnxUpgrade.AllowUpgrades) {
                            // CONTACT CAMERA TO VERIFY CONNECTIVITY
                            uint[] args = _romDeviceEngineWrapper.Args;
                            // Polls the radio version up to 12 times, 500 ms apart (about 6
                            // seconds), while it reads back as 0.0; a failed send throws, which
                            // the outer catch turns into a cached false.
                            for (int idx = 0; idx < 12; idx++) {
                                if (!_romDeviceEngineWrapper.SendRFGetFwcsVersion(ref args)) {
                                    throw new Exception();
                                }
                                if (args[0] == 0 && args[1] == 0) {
                                    Thread.Sleep(500);
                                }
                                else {
                                    break;
                                }
                            }
                            // The radio version has only two parts, so Minor is 0 and the
                            // comparison below looks at Major and Mid alone.
                            cameraFwcsFirmwareVersion = new VersionInfo((byte)args[0], (byte)args[1], 0);
                            if (availableFwcsFirmwareVersion.Major > cameraFwcsFirmwareVersion.Major) {
                                dbUpdateAvailable = true;
                                return true;
                            }
                            if ((availableFwcsFirmwareVersion.Major == cameraFwcsFirmwareVersion.Major)
                                && (availableFwcsFirmwareVersion.Mid > cameraFwcsFirmwareVersion.Mid)) {
                                dbUpdateAvailable = true;
                                return true;
                            }
                        }
                        else {
                            // Without a radio the camera radio version is recorded as 0.0.0.
                            cameraFwcsFirmwareVersion = new VersionInfo(0, 0, 0);
                        }
                    }
                }
                catch { }

                dbUpdateAvailable = false;
                return false;
            }
        }

        /// <summary>
        /// True when the engine is active and the device flags have bit 0x40000000 or bit 0x10 set;
        /// an inactive engine or any exception gives false.
        /// </summary>
        private bool RadioAvailable {
            get {
                try {
                    if (_romulusEngineManagerWrapper.State == EngineState.Active) {
                        uint flags = _deviceInformation.Flags;
                        if (0x40000000u == (flags & 0x40000000u))
                            return true;
                        if (0x10u == (flags & 0x10u))
                            return true;
                    }
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// Default construction makes its own engine manager wrapper, uses a 2000 interval for the
        /// base and the shared async singleton.
        /// </summary>
        public RomulusToolType() : base(new RomulusPlugIn(), 2000) {
            _romulusEngineManagerWrapper = new RomulusEngineManagerWrapper();
            _uiVisualizerService = this.ServiceLocator.ResolveType<IUIVisualizerService>();
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            Name = LegacyToolPlugin.Name + " " + LegacyToolPlugin.Version;
            // These two wrappers are read from the manager just assigned, so the manager must be
            // set first.
            _romDeviceEngineWrapper = _romulusEngineManagerWrapper.RomDeviceEngineWrapper;
            _deviceInformation = _romulusEngineManagerWrapper.DeviceInformation;
            _asyncSingleton = AsyncUtilsSingleton.Instance;
        }

        /// <summary>
        /// Lets a caller supply the engine manager, the async helper and the interval, for example
        /// in tests; services still come from the service locator.
        /// </summary>
        public RomulusToolType(
            IRomulusEngineManagerWrapper romulusEngineManagerWrapper,
            IAsyncUtilsSingleton asyncUtilInstance,
            double interval)
            : base(new RomulusPlugIn(), interval) {
            _romulusEngineManagerWrapper = romulusEngineManagerWrapper;
            _uiVisualizerService = this.ServiceLocator.ResolveType<IUIVisualizerService>();
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            Name = LegacyToolPlugin.Name + " " + LegacyToolPlugin.Version;
            _romDeviceEngineWrapper = _romulusEngineManagerWrapper.RomDeviceEngineWrapper;
            _deviceInformation = _romulusEngineManagerWrapper.DeviceInformation;
            _asyncSingleton = asyncUtilInstance;
        }

        public override string Name { get; protected set; }
        public override string Firmware {
            get { return _firmwareVersion; }
        }

        /// <summary>
        /// Flattens the DCIM tree into a list of file paths with their modified times, starting
        /// from the root.
        /// </summary>
        private IEnumerable<Item> GetAllFileToDownload()
        {
            var listOfFiles = new List<Item>();
            AddFileEntryRecursive(ROOT_DIRECTORY, listOfFiles);
            return listOfFiles;
        }

        /// <summary>
        /// Depth-first walk. Entries named "." or "..", or with attribute bit 0x80, are skipped; at
        /// the root only DCIM passes; entries with bit 0x40 are descended into with a trailing
        /// backslash, and other entries are kept only when their name is a recognised image name.
        /// Any device error is logged and ends the walk of that directory, keeping what was
        /// gathered so far.
        /// </summary>
        private void AddFileEntryRecursive(string directory, List<Item> listOfFiles) {
            try {
                List<ISdCardEntryWrapper> entries = _romDeviceEngineWrapper.SDcardGetDirEntries(directory);
                foreach (ISdCardEntryWrapper entry in entries) {
                    if (entry.FileName == NO_FILE_1 || entry.FileName == NO_FILE_2 || (entry.Attributes & 0x80u) == 0x80u)
                        continue;
                    if (directory == ROOT_DIRECTORY && entry.FileName != DCIM)
                        continue;
                    if ((entry.Attributes & 0x40u) != 0x40u && !FileUtils.IsRecognizedImageFilename(entry.FileName))
                        continue;

                    string path = directory + entry.FileName;
                    if ((entry.Attributes & 0x40u) == 0x40u) {
                        AddFileEntryRecursive(path + "\\", listOfFiles);
                    }
                    else if (FileUtils.IsRecognizedImageFilename(path)) {
                        listOfFiles.Add(new Item(path, entry.Modified));
                    }
                }
            }
            catch (Exception ex) {
                ZenmeRexLogger.Logger.LogException("AddFileEntryRecursive", ex);
            }
        }

        /// <summary>
        /// True unless the name part of the path equals FILE_NAME_TO_SKIP, for example
        /// "\\DCIM\\100\\FA000001.JPG" gives false.
        /// </summary>
        private bool IsSDCardMemoryFile(string fileNamePath) {
            string fileName = Path.GetFileName(fileNamePath);
            return fileName != FILE_NAME_TO_SKIP;
        }

        private bool HasFiles() {
            return HasAnyFile(ROOT_DIRECTORY);
        }

        /// <summary>
        /// Answers whether the tree under this directory holds at least one listable image,
        /// stopping at the first one found. The directory is read on a separate thread with a 30
        /// second limit; if that passes, an error message is shown on the UI thread and the loop
        /// runs over the empty list, so this directory reports no files. Each level of recursion
        /// gets its own thread and limit.
        /// </summary>
        private bool HasAnyFile(string directory) {
            try {
                List<ISdCardEntryWrapper> dirEntries = new List<ISdCardEntryWrapper>();
                Thread readThread = new Thread(() => {
                    try {
                        dirEntries = _romDeviceEngineWrapper.SDcardGetDirEntries(directory);
                    }
                    catch { }
                });
                readThread.Start();
                if (!readThread.Join(30000)) {
                    readThread.Abort();
                    readThread.Join();
                    string text = LanguageLookup.GetString("MESSAGE_THERE_IS_A_PROBLEM_COMMUNICATING_WITH_THE_CAMERA") + Environment.NewLine +
                                  LanguageLookup.GetString("MESSAGE_PLEASE_CHECK_THE_SD_CARD") + Environment.NewLine +
                                  LanguageLookup.GetString("MESSAGE_PLEASE_RESTART_CAMERA");
                    string caption = LanguageLookup.GetString("STR_ERROR");
                    AsyncUtils.ExecuteOnUIThread(() => _messageService.ShowError(text, caption));
                }

                foreach (ISdCardEntryWrapper entry in dirEntries) {
                    if (entry.FileName == NO_FILE_1 || entry.FileName == NO_FILE_2 || (entry.Attributes & 0x80u) == 0x80u)
                        continue;
                    if (directory == ROOT_DIRECTORY && entry.FileName != DCIM)
                        continue;
                    if ((entry.Attributes & 0x40u) != 0x40u && !FileUtils.IsRecognizedImageFilename(entry.FileName))
                        continue;

                    string path = directory + entry.FileName;
                    // A listable image here returns true at once without looking at the remaining
                    // entries.
                    if (FileUtils.IsRecognizedImageFilename(path) && IsSDCardMemoryFile(path))
                        return true;
                    if ((entry.Attributes & 0x40u) == 0x40u && HasAnyFile(path + "\\"))
                        return true;
                }
                // Also reached when the read timed out or failed inside the thread, as dirEntries
                // then stays empty.
                return false;
            }
            catch (Exception ex) {
                ZenmeRexLogger.Logger.LogException("HasAnyFile", ex);
                return false;
            }
        }

        /// <summary>
        /// Keeps at most one connected tool in sync with the engine state: an active engine adds
        /// the camera once, keyed by serial, and raises connect; an inactive engine with a tool
        /// raises disconnect for the first tool and clears the list.
        /// </summary>
        internal override void GetAvailableTools() {
            if (_romulusEngineManagerWrapper.State == EngineState.Active) {
                string deviceName = _deviceInformation.DeviceName;
                string fullSerialNo = _deviceInformation.SerialNo;
                // The part before the first separator is dropped: "AB-12345" becomes "12345".
                // Without a separator IndexOf gives -1, so zero characters are removed and the
                // whole serial is kept.
                string serialNo = fullSerialNo?.Remove(0, fullSerialNo.IndexOf(SerialSeparator) + 1);
                // Already known serial: nothing is added or raised, so repeated polling does not
                // report the same camera again.
                if (_connectedTools.Exists(x => x.SerialNumber.Equals(serialNo)))
                    return;

                ITool tool = new Tool(this, deviceName, serialNo, CommunicationChannel.USB, _romDeviceEngineWrapper.Engine,
                    GetModel(fullSerialNo), _romDeviceEngineWrapper.GetFirmwareVersioninfo());
                _connectedTools.Add(tool);
                RaiseOnToolsConnect(new List<ITool> { tool });
            }
            else if (_connectedTools.Any()) {
                RaiseOnToolsDisconnect(new List<string> { _connectedTools[0].SerialNumber });
                _connectedTools.Clear();
            }
        }

        public override IEnumerable<IToolFile> GetDirectoryContents(ITool tool, string path = null) {
            if (_romulusEngineManagerWrapper.State == EngineState.Active) {
                // Walks the whole DCIM tree on each call and leaves out the file named
                // FILE_NAME_TO_SKIP.
                var result = GetAllFileToDownload().Where(x => IsSDCardMemoryFile(x.FileName)).Select(x => new ToolFile(x.FileName, x.Modified)).ToArray();
                return result;
            }
            else
                return Enumerable.Empty<IToolFile>();
        }

        /// <summary>
        /// Opens the live view dialog modally; the view model is disposed when the dialog closes.
        /// </summary>
        public override void LaunchRemoteStreaming(ITool tool) {
            if (_romDeviceEngineWrapper.IsEngineAvailable) {
                using (var viewmModel = new ViewModels.RemoteDisplayRomulusViewModel(this, tool?.Model)) {
                    _uiVisualizerService.ShowDialog(viewmModel);
                }
            }
        }

        /// <summary>
        /// An inactive engine counts as empty memory.
        /// </summary>
        public override bool IsMemoryEmpty(ITool tool) {
            if (_romulusEngineManagerWrapper.State == EngineState.Active) {
                return !HasFiles();
            }
            return true;
        }

        public override string GetRegistrationLink(ITool tool, string baseUrl, string language,
            EnableType feature = EnableType.RadioConnect) {
            return null;
        }

        public override bool SupportsRegistration(ITool tool) {
            return false;
        }

        /// <summary>
        /// The only radio type offered is RadioConnect.
        /// </summary>
        public override IEnumerable<EnableType> GetRadioTypes(ITool tool) {
            return new List<EnableType> { EnableType.RadioConnect };
        }

        public override bool VerifyAuthCode(ITool tool, string codeToTest, EnableType feature = EnableType.RadioConnect) {
            return true;
        }

        public override bool ActivateTool(ITool tool, string authCode, EnableType feature = EnableType.RadioConnect) {
            return true;
        }

        /// <summary>
        /// Downloads each name into a temp file for the measurement folder and returns the temp
        /// paths that succeeded. A name is skipped without being recorded when the engine is not
        /// active. The failures dictionary must already hold a list under DownloadFailed, as
        /// failures are added to it by index.
        /// </summary>
        public override List<string> DownloadFile_Ex(ITool tool, List<string> fileNames, string newMeasDetailFolderId,
            Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, CancellationTokenSource cancellationToken,
            Action<int, int, string> onDownloadExecute, string customMessage = null) {
            List<string> downloadedFiles = new List<string>();
            int totalNumber = fileNames.Count;
            int index = 0;

            // Clears any cursor override on the UI thread before the loop, which then runs on the
            // calling thread.
            _asyncSingleton.ExecuteOnUIThread(() => { System.Windows.Input.Mouse.OverrideCursor = null; });

            foreach (string filename in fileNames) {
                if (_romulusEngineManagerWrapper.State == EngineState.Active) {
                    // A cancelled token throws here, so the caller gets the exception and not the
                    // list built so far.
                    cancellationToken.Token.ThrowIfCancellationRequested();
                    if (!cancellationToken.Token.IsCancellationRequested) {
                        string tempFileName = FileUtils.GetTempFileName(filename,newMeasDetailFolderId);
                        try {
                            // If a file with the temp name already exists, a different name is
                            // chosen for the measurement folder, so earlier downloads are not
                            // overwritten.
                            if (File.Exists(tempFileName))
                                tempFileName = FileUtils.ChangeNameForDuplicateFile(newMeasDetailFolderId, tempFileName, 2);

                            // Get the file
                            bool result = _romDeviceEngineWrapper.SDcardDownloadFile(filename, tempFileName);
                            if (result) {
                                downloadedFiles.Add(tempFileName);
                                // Progress counts successes only: with 5 files and one failure the
                                // last report is 4 of 5.
                                index++;
                                if (!cancellationToken.Token.IsCancellationRequested) {
                                    // A custom message, when given, replaces the default progress
                                    // text.
                                    if (!string.IsNullOrEmpty(customMessage))
                                        onDownloadExecute.Invoke(index, totalNumber, customMessage);
                                    else
                                        onDownloadExecute.Invoke(index, totalNumber, LanguageLookup.GetString("DOWNLOAD_PROGRESS"));
                                }
                            }
                            else {
                                // A false return and an exception are both recorded as
                                // DownloadFailed and the loop goes on with the next file.
                                addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(filename);
                                ZenmeRexLogger.Logger.LogDebug("Romulus Download Failed: " + filename);
                            }
                        }
                        catch (Exception ex) {
                            addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(filename);
                            ZenmeRexLogger.Logger.LogException("Romulus Download Failed: " + filename, ex);
                        }
                    }
                }
            }
            return downloadedFiles;
        }

        /// <summary>
        /// Does nothing when the engine is inactive; any error from the device is discarded.
        /// </summary>
        public override void DeleteFile(ITool tool, string fileName) {
            try {
                if (_romulusEngineManagerWrapper.State == EngineState.Active) {
                    _romDeviceEngineWrapper.SDcardDeleteFile(fileName);
                }
            }
            catch { }
        }

        /// <summary>
        /// The engine manager is disposed before the base class unloads.
        /// </summary>
        public override void Unload() {
            _romulusEngineManagerWrapper.Dispose();
            base.Unload();
        }

        public override bool IsConnected() {
            if(_romulusEngineManagerWrapper.State == EngineState.Active)
                return true;

            return false;
        }

        public override bool CanRemoteControl => false;

        /// <summary>
        /// Fetches and composes one frame; no continuous listening is started.
        /// </summary>
        public override void ListenForFrames() {
            UpdateImage();
        }
        public override void StopListeneing() { }
        public override void SetToRemoteControl(bool isRemoteControl) { }
        public override bool CheckingForFirmware { get; set; }
        /// <summary>
        /// Each set raises a change notification, even when the value is unchanged.
        /// </summary>
        public override bool EnableUpdateFromMenu {
            get { return _enableUpdateFromMenu; }
            set {
                _enableUpdateFromMenu = value;
                RaisePropertyChanged(nameof(EnableUpdateFromMenu));
            }
        }

        #region Firmware
        private bool _romulusCameraFamily;
        private bool isupdatedFirmwareDownloaded = false;
        private string _firmwareVersion;
        private bool _enableUpdateFromMenu;
        /// <summary>
        /// Picks which firmware set is used: true selects the Ti125 files, false the Ti90 files.
        /// </summary>
        public bool RomulusCameraFamily => _deviceInformation.RomulusCameraFamily;
        /// <summary>
        /// Tri-state cache for UpdateAvailable: Null means not computed yet.
        /// </summary>
        private TriBool dbUpdateAvailable = TriBool.Null;
        private TriBool dbRadioAvailable = TriBool.Null;
        private Rom_DeviceInfo _deviceInfo = new Rom_DeviceInfo();
        private byte[][] languageFiles;
        private string appFile, spiFile, radioFile;
        private readonly IApplicationMessageService _messageService;
        private readonly IRomulusEngineManagerWrapper _romulusEngineManagerWrapper;
        private readonly IRomDeviceInfoWrapper _deviceInformation;
        private readonly IRomulusEngineWrapper _romDeviceEngineWrapper;
        private readonly IAsyncUtilsSingleton _asyncSingleton;
        public override void CheckForFirmwareUpdates(object device) {
            try {
                if (!_romDeviceEngineWrapper.IsEngineAvailable) {
                    return;
                }
                if (!FindRomulusUpdateLocations()) {
                    return;
                }
                string address = romulusUpdateLocations[1];
                if (RomulusCameraFamily) {
                    address += "Ti125FW.xml";
                }
                else {
                    address += "Ti90FW.xml";
                }
                availableFirmwareVersion = GetVersionFromServer(address);
                availableFwcsFirmwareVersion = GetFwcsVersionFromServer(address);
                // The shown firmware text is the radio version string, and UpdateVersionInfo then
                // appends an up-to-date or not-up-to-date line to it.
                _firmwareVersion = GetVersionString(availableFwcsFirmwareVersion);
                // Set before reading UpdateAvailable; a stale cached value from an earlier check
                // is still returned, since only a false flag resets the cache.
                latestFirmwareRevsFound = true;
                bool check = UpdateAvailable;
                UpdateVersionInfo(check, ref _firmwareVersion);
                // The menu update entry follows the result, so it is turned off when no update is
                // found.
                EnableUpdateFromMenu = check;
                if (!check) {
                    return;
                }

                bool buttonReceived = false;
                MessageResult results = MessageResult.No;
                string message = LanguageLookup.GetString("FIRMWARE_AVAILABLE") + Environment.NewLine + "v " +
                                    availableFirmwareVersion.Major + "." + availableFirmwareVersion.Mid + "." +
                                    availableFirmwareVersion.Minor + Environment.NewLine + "-" +
                                    LanguageLookup.GetString("BLUETOOTH_PROTOCOL_UPDATE") + Environment.NewLine + "-" +
                                    LanguageLookup.GetString("BLUETOOTH_FIRMWARE_UPDATE_SETTINGS");
                string caption = LanguageLookup.GetString("SELMETRA_FIRMWARE");

                // The question is shown on the UI thread; the callback stores the answer and then
                // sets buttonReceived.
                _asyncSingleton.ExecuteOnUIThread(async () => {
                    results = await _messageService.Show(message, caption, MessageButton.YesNo, MessageImage.None);
                    buttonReceived = true;
                    if (results != MessageResult.Yes)
                        return;
                });

                // The calling thread waits here until the UI-thread callback has set
                // buttonReceived.
                while (!buttonReceived) { }

                if (results != MessageResult.Yes) {
                    return;
                }

                // Downloads the binaries and language files into fields; radio firmware is fetched
                // only if the device reports a radio.
                if (!RetrieveFirmwareBinaries(RomulusCameraFamily, false)) {
                    return;
                }

                // The camera may have been unplugged while the user answered or the files
                // downloaded.
                if (!(_romulusEngineManagerWrapper.State == EngineState.Active)) {
                    return;
                }

                // The update itself runs on the UI thread with the files just fetched, and the
                // menu entry is then turned off.
                _asyncSingleton.ExecuteOnUIThread(() => {
                    _romulusEngineManagerWrapper.UpdateFirmware(appFile, spiFile, radioFile, languageFiles,
                                                        availableFirmwareVersion, cameraFirmwareVersion);
                    EnableUpdateFromMenu = false;
                });
            }
            catch (Exception ex) {
                ZenmeRexLogger.Logger.LogException("CheckForFirmwareUpdates", ex);
            }

        }

        /// <summary>
        /// Pairs a camera language ID with the name of its language file in the firmware package.
        /// </summary>
        private class LanguageID_Filename_MapEntry {
            public int languageID;
            public string languageFilename;

            public LanguageID_Filename_MapEntry(int lID, string lFilename) {
                languageID = lID;
                languageFilename = lFilename;
            }
        }

        /// <summary>
        /// Nineteen entries, IDs 0x00 to 0x12; GetLanguageFilenames returns names in this table
        /// order.
        /// </summary>
        private LanguageID_Filename_MapEntry[] languageFilenames =
        {
        new LanguageID_Filename_MapEntry(0x0000, "English.lng"),
        new LanguageID_Filename_MapEntry(0x0001, "French.lng"),
        new LanguageID_Filename_MapEntry(0x0002, "German.lng"),
        new LanguageID_Filename_MapEntry(0x0003, "Danish.lng"),
        new LanguageID_Filename_MapEntry(0x0004, "Italian.lng"),
        new LanguageID_Filename_MapEntry(0x0005, "Japanese.lng"),
        new LanguageID_Filename_MapEntry(0x0006, "Dutch.lng"),
        new LanguageID_Filename_MapEntry(0x0007, "Norwegian.lng"),
        new LanguageID_Filename_MapEntry(0x0008, "Portuguese.lng"),
        new LanguageID_Filename_MapEntry(0x0009, "Swedish.lng"),
        new LanguageID_Filename_MapEntry(0x000A, "Polish.lng"),
        new LanguageID_Filename_MapEntry(0x000B, "Finnish.lng"),
        new LanguageID_Filename_MapEntry(0x000C, "Turkish.lng"),
        new LanguageID_Filename_MapEntry(0x000D,"Russian.lng" ),
        new LanguageID_Filename_MapEntry(0x000E,"Korean.lng" ),
        new LanguageID_Filename_MapEntry(0x000F,"SimplifiedChinese.lng" ),
        new LanguageID_Filename_MapEntry(0x0010,"TraditionalChinese.lng" ),
        new LanguageID_Filename_MapEntry(0x0011,"Spanish.lng" ),
        new LanguageID_Filename_MapEntry(0x0012,"Catalan.lng" )

        };

        private bool FindRomulusUpdateLocations() {
            if (romulusUpdateLocations == null) {
                string romulusUpdateLocationsFile = _romulusEngineManagerWrapper.UpdateLocationFile;

                if (!File.Exists(romulusUpdateLocationsFile))
                    return false;

                romulusUpdateLocations = File.ReadAllLines(romulusUpdateLocationsFile);

                if (romulusUpdateLocations == null || romulusUpdateLocations.Length == 0 ||
                    string.IsNullOrEmpty(romulusUpdateLocations[0])) {
                    ZenmeRexLogger.Logger.LogWarning("The firmware URL file is not formated correctly.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Downloads to a new temp path and returns that path even when the download throws, so
        /// callers get a name whether or not the content arrived.
        /// </summary>
        private static string GetFirmwareFilesFromServer(string address) {
            WebClient client = new WebClient();
            string tempFileName = FileUtils.CreateTempFileName();
            try {
                client.DownloadFile(new Uri(address), tempFileName);
            }
            catch (Exception ex) {
            }
            return tempFileName;
        }

        /// <summary>
        /// Fills appFile, spiFile, radioFile and languageFiles and reports whether the set is
        /// complete. It first tries a single zip per family; if the zip cannot be found it falls
        /// back to fetching each file from the family folder on the server.
        /// </summary>
        private bool RetrieveFirmwareBinaries(bool romulusCameraFamily, bool forceRadioGet) {
            ArrayList languageIDs = new ArrayList();
            string[] languages = null;
            // Asks the camera for its language list with indices 16 and 17 and uses the first
            // non-empty answer.
            for (int i = 16; i < 18; i++) // Just going to look for english and Chinese
            {
                bool success = _romDeviceEngineWrapper.GetLanguageList(i, ref languageIDs);
                if (success && languageIDs != null && 0 < languageIDs.Count) // We are found the right language set
                {
                    languages = GetLanguageFilenames(languageIDs);
                    break;
                }
            }
            // When neither query gives IDs, every language file in the table is requested.
            if (languages == null) // Opps, grab null, get all language
            {
                languages = GetLanguageFilenames(null);
            }

            byte[][] lang = new byte[languages.Length][];
            int langIndex = 0;
            bool didnotRetrive = false;

            if (!FindRomulusUpdateLocations())
                return false;

            string firmwareAddress;
            if (romulusCameraFamily) {
                firmwareAddress = romulusUpdateLocations[0] + "Ti125FW.zip";
            }
            else {
                firmwareAddress = romulusUpdateLocations[0] + "Ti90FW.zip";
            }

            string zipFile = GetFirmwareFilesFromServer(firmwareAddress);
            if(zipFile == null || !File.Exists(zipFile)) {
                didnotRetrive = true;
            }
            else {
                using (ZipFile package = new ZipFile(zipFile)) {
                    if (package == null) {
                        didnotRetrive = true;
                    }
                    else {
                        if (romulusCameraFamily) {
                            // A missing entry makes GetFileFromZip return an empty string, which
                            // the result check below treats as failure; the fallback to single
                            // files is not used in that case.
                            appFile = GetFileFromZip(package, "Romulus App.bin");
                        }
                        else {
                            appFile = GetFileFromZip(package, "Mulish App.bin");
                        }
                        spiFile = GetFileFromZip(package, "SPI_UBL.bin");
                        if (romulusCameraFamily && (RadioAvailable || forceRadioGet)) {
                            radioFile = GetFileFromZip(package, "FWCS.bin");
                        }
                        // Language files that are missing or fail to read are skipped without
                        // moving langIndex, which leaves the count short.
                        foreach (string lFilename in languages) {
                            try {
                                byte[] languageData = GetFileContentsFromZip(package, "Languages/" + lFilename);
                                if (languageData != null) {
                                    lang[langIndex] = languageData;
                                    langIndex++;
                                }
                            }
                            catch (Exception ex) {
                            }
                        }
                    }
                }
            }
            if (didnotRetrive) {
                // The zip file is either not there, or it is empty - let's see if the component files are there
                string familyFolder = romulusCameraFamily ? "Ti125FW" : "Ti90FW";
                // Fallback paths are base + family folder + file name, with backslash separators.
                appFile = GetFirmwareFilesFromServer(romulusUpdateLocations[0] + familyFolder + "\\" + (romulusCameraFamily ? "Romulus App.bin" : "Mulish App.bin"));
                spiFile = GetFirmwareFilesFromServer(romulusUpdateLocations[0] + familyFolder + "\\SPI_UBL.bin");
                if (romulusCameraFamily && (RadioAvailable || forceRadioGet)) {
                    radioFile = GetFirmwareFilesFromServer(romulusUpdateLocations[0] + familyFolder + "\\FWCS.bin");
                }

                foreach (string filename in languages) {
                    try {
                        byte[] languageData = GetDataFileFromServer(romulusUpdateLocations[0] + familyFolder + "\\Languages\\" + filename);
                        if (languageData != null) {
                            lang[langIndex] = languageData;
                            langIndex++;
                        }
                    }
                    catch (Exception ex) {
                    }
                }
            }
            // The language set is all or nothing: with 3 names and 2 retrieved, langIndex 2 is
            // below 3, languageFiles becomes null and the method returns false.
            if (langIndex < languages.Length) {
                languageFiles = null;
            }
            else {
                languageFiles = lang;
            }

            // Basic binaries okay?
            bool resultCode = (!string.IsNullOrEmpty(appFile) && !string.IsNullOrEmpty(spiFile) && languageFiles != null);
            // Looking for radio too?
            resultCode &= (!string.IsNullOrEmpty(radioFile) || (string.IsNullOrEmpty(radioFile) && !forceRadioGet && !RadioAvailable));

            return resultCode;
        }

        /// <summary>
        /// Maps camera language IDs to file names. A null or empty list gives all nineteen names;
        /// otherwise names come in table order, not input order, so IDs {2, 0} give {"English.lng",
        /// "German.lng"}. Each element must be a boxed byte for the unboxing cast, and an ID with
        /// no table entry leaves a null at the end of the array.
        /// </summary>
        public string[] GetLanguageFilenames(ArrayList languageIDs) {
            string[] filenames = null;
            if (languageIDs == null || languageIDs.Count == 0) {
                filenames = new string[languageFilenames.Length];
                int index = 0;
                foreach (LanguageID_Filename_MapEntry map in languageFilenames) {
                    filenames[index++] = map.languageFilename;
                }
            }
            else {
                filenames = new string[languageIDs.Count];
                int i = 0;
                foreach (LanguageID_Filename_MapEntry map in languageFilenames) {
                    foreach (object languageIDData in languageIDs) {
                        byte languageID = (byte)languageIDData;
                        if (languageID == (byte)map.languageID) {
                            filenames[i++] = map.languageFilename;
                        }
                    }
                }
            }
            return filenames;
        }

        /// <summary>
        /// Returns the downloaded bytes, or null after logging when the request throws.
        /// </summary>
        private static byte[] GetDataFileFromServer(string address) {
            byte[] dataFile = null;
            WebClient client = new WebClient();
            try {
                dataFile = client.DownloadData(new Uri(address));
            }
            catch (Exception ex) {
                ZenmeRexLogger.Logger.LogException("GetDataFileFromServer", ex);

            }
            return dataFile;
        }

        /// <summary>
        /// Extracts an entry to a new temp file and returns its path. A missing entry gives null
        /// data, which makes the write throw; the temp file is then deleted and an empty string
        /// returned.
        /// </summary>
        private static string GetFileFromZip(ZipFile package, string absoluteAddressWithinZip) {
            string tempFileName = FileUtils.CreateTempFileName();
            try {
                byte[] fileData = GetFileContentsFromZip(package, absoluteAddressWithinZip);
                File.WriteAllBytes(tempFileName, fileData);
            }
            catch (Exception ex) {
                try {
                    File.Delete(tempFileName);
                }
                catch { }
                tempFileName = string.Empty;
            }

            return tempFileName;
        }

        /// <summary>
        /// Returns null when the entry is missing or reading throws; the buffer is sized from the
        /// entry's Size.
        /// </summary>
        private static byte[] GetFileContentsFromZip(ZipFile package, string absoluteAddressWithinZip) {
            byte[] fileData = null;
            try {
                ZipEntry entry = package.GetEntry(absoluteAddressWithinZip);
                if (entry != null) {
                    Stream stream = package.GetInputStream(entry);
                    if (stream != null) {
                        fileData = new byte[entry.Size];
                        int bytesRead = stream.Read(fileData, 0, (int)entry.Size);
                    }
                }
            }
            catch (Exception ex) {
                fileData = null;
            }
            return fileData;
        }

        /// <summary>
        /// One card file found by the walk: its full card path and its modified time.
        /// </summary>
        private class Item {
            public Item(string fileName, DateTime modified) {
                FileName = fileName;
                Modified = modified;
            }

            public string FileName { get; set; }
            public DateTime Modified { get; set; }
        }
        /// <summary>
        /// Formats as "v" + Major.Mid.Minor, for example "v1.2.5"; an exception gives an empty
        /// string.
        /// </summary>
        private string GetVersionString(VersionInfo versionInfo) {
            try {
                return "v" + versionInfo.Major + "." + versionInfo.Mid + "." + versionInfo.Minor;
            }
            catch (Exception ex) {
                ZenmeRexLogger.Logger.LogException("GetVersionString", ex);

            }
            return "";
        }
        /// <summary>
        /// Appends a line saying whether the firmware is up to date to the version text passed by
        /// reference.
        /// </summary>
        private void UpdateVersionInfo(bool updateAvailable, ref string firmwareVersion) {
            string romulus = LanguageLookup.GetString("YOUR_FIRMWARE_IS_NOT_UP_TO_DATE");
            firmwareVersion += updateAvailable ? Environment.NewLine + LanguageLookup.GetString("YOUR_FIRMWARE_IS_NOT_UP_TO_DATE") : Environment.NewLine + LanguageLookup.GetString("YOUR_FIRMWARE_IS_UP_TO_DATE");
        }
        /// <summary>
        /// Expects Product, then Version, then major, middle and minor elements in that order, each
        /// parsed as Int16 and cast to byte. Any read or parse error gives 0.0.0, which is never
        /// newer than a camera that passed the 1.0.11 floor, so no update is offered.
        /// </summary>
        private static VersionInfo GetVersionFromServer(string address) {
            VersionInfo result;
            try {
                XmlTextReader reader = new XmlTextReader(address);
                // External entities are not resolved and DTDs are refused while reading the remote
                // XML.
                reader.XmlResolver = null;
                reader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                reader.MoveToContent();
                reader.ReadStartElement("Product");
                reader.ReadStartElement("Version");
                short major = Int16.Parse(reader.ReadElementString("major"));
                short mid = Int16.Parse(reader.ReadElementString("middle"));
                short minor = Int16.Parse(reader.ReadElementString("minor"));
                VersionInfo newVersion = new VersionInfo((byte)major, (byte)mid, (byte)minor);
                return newVersion;
            }
            catch (Exception ex) {
                result = new VersionInfo(0, 0, 0);
            }
            return result;
        }

        /// <summary>
        /// Reads the same XML but looks for an FwcsVersion element after Version; a missing element
        /// throws and, like any other error, gives 0.0.0.
        /// </summary>
        private static VersionInfo GetFwcsVersionFromServer(string address) {
            VersionInfo result;
            try {
                XmlTextReader reader = new XmlTextReader(address);
                reader.XmlResolver = null;
                reader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                reader.MoveToContent();
                reader.ReadStartElement("Product");
                reader.ReadStartElement("Version");
                if (reader.ReadToFollowing("FwcsVersion")) {
                    reader.ReadStartElement("FwcsVersion");
                    short major = Int16.Parse(reader.ReadElementString("major"));
                    short mid = Int16.Parse(reader.ReadElementString("middle"));
                    short minor = Int16.Parse(reader.ReadElementString("minor"));
                    VersionInfo newVersion = new VersionInfo((byte)major, (byte)mid, (byte)minor);
                    return newVersion;
                }
                else {
                    throw new Exception();
                }
            }
            catch (Exception ex) {
                result = new VersionInfo(0, 0, 0);
            }
            return result;
        }

        #endregion
        #region
        /// <summary>
        /// While playing, each call fetches a new frame; when paused it returns the last frame,
        /// which may be null before the first fetch.
        /// </summary>
        public override Bitmap GetReDrwanBitmap() {
            if (playing == true)
                return UpdateImage();

            return osdImage;
        }

        /// <summary>
        /// Stops playback so the frame is not replaced, then writes the last frame. The format is
        /// BMP for a .bmp extension, in any letter case, and JPEG for anything else. Returns false
        /// when no frame has been fetched yet.
        /// </summary>
        public override bool Save(string fileName) {
            playing = false;
            if (osdImage != null) {
                ImageFormat format = ImageFormat.Jpeg;
                if (Path.GetExtension(fileName.ToLower()) == ".bmp") {
                    format = ImageFormat.Bmp;
                }
                osdImage.Save(fileName, format);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the assigned value, so it always returns false.
        /// </summary>
        public override bool Pause() {
            return playing = false;
        }

        #endregion
        #region Private Members

        /// <summary>
        /// Grabs the video frame and, when graphics are shown, draws the GUI layer over it with
        /// pure black made transparent; the result is rotated 270 degrees and kept in osdImage. An
        /// unavailable engine returns null without changing osdImage; an exception pauses playback
        /// and also returns null.
        /// </summary>
        private Bitmap UpdateImage() {
            Bitmap retImage = null;
            try {
                if (_romDeviceEngineWrapper.IsEngineAvailable) {
                    osdImage = _romDeviceEngineWrapper.GetVideoBitmap(VideoBuffer.Video);
                    if (ShouldShowGraphics) {
                        osdText = _romDeviceEngineWrapper.GetGUIBitmap(VideoBuffer.GUI);
                        osdText.MakeTransparent(Color.FromArgb(0, 0, 0));
                        using (Graphics graph = Graphics.FromImage(osdImage)) {
                            graph.DrawImage(osdText, 0, 0);
                        }
                    }
                    osdImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    retImage = osdImage;
                }
            }
            catch (Exception ex) {
                Pause();
            }
            return retImage;
        }

        /// <summary>
        /// Returns the assigned value, so it always returns true; frames are then pulled through
        /// GetReDrwanBitmap.
        /// </summary>
        public override bool Play() {
            return playing = true;
        }

        /// <summary>
        /// Camera buttons, mouse input and mode keys are not forwarded by this tool, matching
        /// CanRemoteControl being false.
        /// </summary>
        public override void SetToHome() { }
        public override void SetToF1() { }
        public override void SetToF2() { }
        public override void SetToF3() { }
        public override void SetToRightArrow() { }
        public override void SetToLeftArrow() { }
        public override void SetToTopArrow() { }
        public override void SetToDownArrow() { }
        public override void SetTrigger() { }
        public override void SetLaserPress() { }
        public override void SetLaserRelease() { }
        public override void SendMouseDownEvents(MouseEventArgs eventArgs) { }
        public override void SendMouseMoveEvents(MouseEventArgs eventArgs) { }
        public override void SendMouseUpEvents(MouseEventArgs eventArgs) { }
        public override void SetToTorch() { }
        public override void SetToZenmeRex() { }
        public override void SetToMemory() { }
        public override void SetToZoom() { }
        public override void SetToIrFusion() { }
        public override void SetToAutoManual() { }
        public override void SetToReScale() { }
        public override void SetToPower() { }

        #endregion // Private Members
    }
}
