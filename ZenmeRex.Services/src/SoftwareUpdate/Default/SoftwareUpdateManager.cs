/*
 * Checks web-hosted XML manifests for full installer updates and slim updates, downloads the
 * installer into a per-version temp folder and launches it. CheckIfNewerVersionExistsAsync parses
 * the manifest's MSI node into shared fields and sets _updateStatus. DownloadLatestUpdate,
 * CancelDownload and StartInstalation act only when _updateStatus holds the state each expects, so
 * they must follow a successful check in that order. Status changes and download progress reach
 * listeners through OnWebUpdateStatusChanged. Slim update progress per version is kept in the data
 * access layer, and it is cleared when an uninstall marker file appears or a full install starts.
 */
using Catel.IoC;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.ProcessExecutor.Default;
using ZenmeRex.Services.ProcessExecutor.Interface;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.XPath;

namespace ZenmeRex.Services.SoftwareUpdate.Default
{
    /// <summary>
    /// Manages the Software updates for the application
    /// </summary>
    internal class SoftwareUpdateManager : ISoftwareUpdateManager, IDisposable
    {
        /// <summary>
        /// Manifest and installer file names are appended to this value directly, so any separator
        /// must already be part of the setting.
        /// </summary>
        readonly string _webUpdateURL = ConfigurationManager.AppSettings["WebUpdateURL"];
        readonly string _slimUpdateURL = ConfigurationManager.AppSettings["SlimUpdateWebURL"];
        /// <summary>
        /// A value of "DEBUG" or "RELEASE" makes CheckIfUpdateCanProceed require the update test
        /// file. Any other value, including a missing setting, allows the update to proceed.
        /// </summary>
        readonly string _build = ConfigurationManager.AppSettings["BUILD"];

        readonly Settings.ISettingsManager _settingsMgr;
        readonly IBasicWebClient _basicWebClinet;
        readonly IDataAccessLayer _dataAccessLayer;
        readonly IFileUtilInstance _fileUtilInstance;
        readonly IAssemblyUtilsInstance _assemblyUtilsInstance;
        readonly IFeatureToggleService _featureToggleService;
        /// <summary>
        /// Installer size in bytes, from the manifest's Size text in megabytes. It is 0 when Size
        /// is empty or cannot be parsed, which turns off percentage progress.
        /// </summary>
        double _sizeBytes;
        /// <summary>
        /// Both are set by SetUpdateStatus. The download, cancel and install steps all build the
        /// local installer path from them, so they stay empty until a check finds an update.
        /// </summary>
        string _downloadFileName = string.Empty, _tempFolder = string.Empty;
        readonly string TEMPPATH = Path.GetTempPath();
        /// <summary>
        /// Gates the later steps: UpdateNeeded allows a download, DownloadingUpdate allows a
        /// cancel, and UpdateDownloaded allows an install.
        /// </summary>
        private SoftwareUpdateStatus _updateStatus = SoftwareUpdateStatus.UpToDate;
        System.Version _requiredVersion;
        System.Version _forceUpdateVersion;
        string _file;
        /// <summary>
        /// Stays true until a manifest says otherwise. An MSI node without IsReadyForDeployment
        /// keeps whatever value the previous check left here.
        /// </summary>
        bool _isReadyForDeployment = true;

        /// <summary>
        /// Written by IsSlimUpdateAllowed and then stored by CheckForSlimUpdates when it offers a
        /// slim update.
        /// </summary>
        SlimUpdateStatus status;
        const string UPDATECONFIGURATIONNAME = "update.xml";

        const string SLIMUPDATECONFIGURATIONNAME = "slimUpdate.xml";

        const string ACCEPTABLEFILENAME_MSI = "ZenmeRexSetup.Installer.msi";

        const string ACCEPTABLEFILENAME = "ZenmeRexSetup.exe";
        const string ARGUMENTS = "-update";

        const string REQUIRED_VERSION_NODE = "RequiredVersion";
        const string NOTES_NODE_NAME = "Notes";
        const string FORCE_UPDATE_VERSION = "ForceUpdateVersion";
        const string IS_READY_FOR_DEPLOYMENT = "IsReadyForDeployment";

        private const string FENLAZA_UPDATE_FOLDER = "FenlaZaUpdates";
        const string MSINSTALLER_FILENAME = "msiexec.exe";
        const string CMD = "cmd";
        const string CLOSE_COMMAND = "/c ";
        const string MSI = "MSI";
        const string EXE = ".exe";
        const string SLIM = "SLIM";
        const string RUN_AS = "runas";
        /// <summary>
        /// This file lives under Documents\ZenmeRex. When it is present, updates that are not yet
        /// ready for deployment are still offered. On DEBUG and RELEASE builds it is required
        /// before any update check.
        /// </summary>
        const string UPDATE_TEST_FILE_NAME = "08711507-4f8b-4c1d-a045-354bf6b26fad.txt";
        const string RELEASE_NOTES_CONFIGURATION = "ReleaseNotes.xml";

        /// <summary>
        /// Occurs when [on web update status changed].
        /// </summary>
        public event WebUpdateStatusEvenetHandler OnWebUpdateStatusChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoftwareUpdateManager" /> class.
        /// </summary>
        /// <param name="settingsMgr">The settings MGR.</param>
        /// <param name="basicWebClinet">The basic web clinet.</param>
        public SoftwareUpdateManager(Settings.ISettingsManager settingsMgr, IBasicWebClient basicWebClinet, IDatabaseAccessFactory databaseAccessFactory)
        {
            _settingsMgr = settingsMgr;
            _basicWebClinet = basicWebClinet;
            _dataAccessLayer = databaseAccessFactory.GetDataAccessLayer<IDataAccessLayer>();
            // Resolved from the Catel service locator, not passed in like the other dependencies.
            _featureToggleService = Catel.IoC.ServiceLocator.Default.ResolveType<IFeatureToggleService>();
            // These singletons are the defaults. The internal constructor replaces them.
            _fileUtilInstance = FileUtilInstance.Instance;
            _assemblyUtilsInstance = AssemblyUtilsInstance.Instance;
        }

        /// <summary>
        /// Chains to the public constructor first, so the default file and assembly helpers set
        /// there are overwritten by the instances passed in here.
        /// </summary>
        internal SoftwareUpdateManager(Settings.ISettingsManager settingsMgr, IBasicWebClient basicWebClinet, IDatabaseAccessFactory databaseAccessFactory, IFileUtilInstance fileUtilInstance, IAssemblyUtilsInstance assemblyUtilsInstance) : this(settingsMgr, basicWebClinet, databaseAccessFactory)
        {
            _fileUtilInstance = fileUtilInstance;
            _assemblyUtilsInstance = assemblyUtilsInstance;
        }

        /// <summary>
        /// Gets the slim update release XML.
        /// </summary>
        public System.Xml.XmlDocument SlimUpdateReleaseXml
        {
            get;

            // Assigned by CheckForSlimUpdates only when it offers a slim update, and set to null
            // by Dispose.
            internal set;
        }

        /// <summary>
        /// Gets the required version.
        /// </summary>
        /// <value>The required version.</value>
        public string RequiredVersion
        {
            // Filled by ParseXmlNode from the MSI Version node. It also names the temp subfolder
            // and is part of the installer path that StartInstalation expects.
            get;

            internal set;
        }

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>The size.</value>
        public string Size
        {
            // Raw megabyte text from the manifest. GetSizeInBytes converts it into _sizeBytes.
            get;

            internal set;
        }

        /// <summary>
        /// Gets the notes.
        /// </summary>
        /// <value>The notes.</value>
        public string Notes
        {
            get;

            internal set;
        }

        /// <summary>
        /// Gets the type of the update.
        /// </summary>
        /// <value>The type of the update.</value>
        public UpdateType UpdateType
        {
            // Each check resets this to None and returns the value it leaves here.
            get;

            internal set;
        }

        /// <summary>
        /// Gets the release notes
        /// </summary>
        /// <value>Release Notes</value>
        public List<string> ReleaseNotes { get; set; }

        /// <summary>
        /// Gets the release notes. URL
        /// </summary>
        /// <value>Release Notes. URL</value>
        public string ReleaseNotesURL { get; set; }

        /// <summary>
        /// Checks for new updates.
        /// </summary>
        /// <returns>
        /// Type of UpdateType
        /// </returns>
        public UpdateType CheckForNewUpdates()
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // Reset before the try block, so any exception logged below makes the method return
            // None.
            UpdateType = UpdateType.None;

            try
            {
                // On a DEBUG or RELEASE build without the test file, nothing is downloaded.
                if (!CheckIfUpdateCanProceed())
                {
                    return UpdateType = UpdateType.None;
                }

                // A synchronous download. A WebException is logged and the method returns None.
                byte[] byteData = _basicWebClinet.DownloadData(_webUpdateURL + UPDATECONFIGURATIONNAME);
                using (MemoryStream stream = new MemoryStream(byteData))
                {
                    SerializationUtils.Load(doc, stream);
                }

                // If a node is missing, SelectSingleNode returns null and the chained call throws.
                // The general catch logs it and the method returns None.
                _isReadyForDeployment = System.Convert.ToBoolean(doc.SelectSingleNode("ZenmeRexRelease").
                        SelectSingleNode(MSI).SelectSingleNode(IS_READY_FOR_DEPLOYMENT).InnerText);

                // A manifest that is not ready for deployment is followed further only on machines
                // that have the update test file.
                if (!_isReadyForDeployment && !_fileUtilInstance.FileExists(GetUpdateTestFilePath()))
                {
                    return UpdateType = UpdateType.None;
                }

                System.Version requiredVersion = new System.Version(doc.SelectSingleNode("ZenmeRexRelease").
                        SelectSingleNode(MSI).SelectSingleNode("Version").InnerText);

                System.Version forceupdateVersion = new System.Version(doc.SelectSingleNode("ZenmeRexRelease").
                        SelectSingleNode(MSI).SelectSingleNode(FORCE_UPDATE_VERSION).InnerText);


                if (forceupdateVersion > new System.Version(CurrentInstalledVersion()))
                {
                    return UpdateType = UpdateType.ForceUpdate;
                }

                // A newer Version also gives ForceUpdate, so this method only ever returns None or
                // ForceUpdate.
                if (requiredVersion > new System.Version(CurrentInstalledVersion()))
                {
                    return UpdateType = UpdateType.ForceUpdate;
                }
            }
            catch (WebException webE)
            {
                ZenmeRexLogger.Logger.LogException("WebException : CheckForNewUpdates", webE);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("CheckForNewUpdates : ", e);
            }

            // Reached when neither version is newer, or after a logged exception. In both cases
            // UpdateType is still None here.
            return UpdateType;
        }

        /// <summary>
        /// Checks for slim updates.
        /// </summary>
        /// <returns>
        /// Type of UpdateType
        /// </returns>
        public UpdateType CheckForSlimUpdates()
        {
            // When the "SlimUpdate" feature is toggled, slim updates are off. This check runs
            // before the uninstall marker check, so no records are cleared in that case.
            if (_featureToggleService.IsFeatureToBeToggled("SlimUpdate") ||
                !CheckIfUpdateCanProceed())
            {
                return UpdateType = UpdateType.None;
            }

            // Runs outside the try block, so an exception from the data layer or the file helper
            // reaches the caller.
            CheckForUninstallDatFile();
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            UpdateType = UpdateType.None;

            try
            {
                // Reads a separate manifest whose data sits under the SLIM node, not the MSI node.
                byte[] byteData = _basicWebClinet.DownloadData(_slimUpdateURL + SLIMUPDATECONFIGURATIONNAME);
                using (MemoryStream stream = new MemoryStream(byteData))
                {
                    SerializationUtils.Load(doc, stream);
                }

                _isReadyForDeployment = System.Convert.ToBoolean(doc.SelectSingleNode("ZenmeRexRelease").
                        SelectSingleNode(SLIM).SelectSingleNode(IS_READY_FOR_DEPLOYMENT).InnerText);
                // Unlike the full update check, the update test file does not override a slim
                // release that is not ready.
                if (!_isReadyForDeployment)
                {
                    return UpdateType = UpdateType.None;
                }
                string requiredVersionString = doc.SelectSingleNode("ZenmeRexRelease").
                        SelectSingleNode(SLIM).SelectSingleNode(REQUIRED_VERSION_NODE).InnerText;
                string version = doc.SelectSingleNode("ZenmeRexRelease").
                    SelectSingleNode(SLIM).SelectSingleNode("Version").InnerText;
                if (new System.Version(requiredVersionString) == new System.Version(CurrentInstalledVersion()) && IsSlimUpdateAllowed(version))
                {
                    SlimUpdateReleaseXml = doc;
                    // Stores the status that IsSlimUpdateAllowed just read for this slim version.
                    // The boolean result is ignored.
                    SetSlimUpdateStatusDetails(version, status, requiredVersionString);
                    return UpdateType = UpdateType.SlimUpdate;
                }
            }
            catch (WebException webE)
            {
                ZenmeRexLogger.Logger.LogException("WebException : CheckForSlimUpdates", webE);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("CheckForSlimUpdates : ", e);
            }

            return UpdateType;
        }
        
        private bool IsSlimUpdateAllowed(string version)
        {
            // A blank version returns NotCompleted without querying the store, so the update is
            // allowed.
            status = GetSlimUpdateStatusDetails(version);
            // The SlimUpdates folder under common program data marks a slim update that is still
            // running.
            string updateProgressFolder = _fileUtilInstance.Combine(_fileUtilInstance.GetSelmetraCommonProgramDataFolder(), "SlimUpdates");
            // A Started record with no progress folder means the run stopped. It is stored as
            // Interrupted, and the in-memory status changes only if the store reports success.
            if(status == SlimUpdateStatus.Started && !_fileUtilInstance.IsDirectory(updateProgressFolder) && UpdateSlimUpdateStatusDetails(version,SlimUpdateStatus.Interrupted))
            {
                status = SlimUpdateStatus.Interrupted;
            }
            // Started and Interrupted block the slim update. Every other status allows it.
            if (status == SlimUpdateStatus.Interrupted || status == SlimUpdateStatus.Started)
            {
                return false;
            }
            return true;
        }

        private void CheckForUninstallDatFile()
        {
            // uninstall.dat marks an uninstall. Slim update records are wiped before the marker is
            // deleted, so a failed wipe leaves the marker to trigger the wipe again next time.
            string uninstallDatFile = _fileUtilInstance.Combine(_fileUtilInstance.GetSelmetraCommonProgramDataFolder(), "uninstall.dat");
            if (_fileUtilInstance.FileExists(uninstallDatFile))
            {
                _dataAccessLayer.DeleteAllFromSlimUpdateStatus();
                _fileUtilInstance.DeleteFile(uninstallDatFile);
            }
        }

        /// <summary>
        /// Checks if newer version exists asynchronous.
        /// </summary>
        public Task<bool> CheckIfNewerVersionExistsAsync()
        {
            // Runs through AsyncUtils.ExecuteAsync. Unlike CheckForNewUpdates it skips
            // CheckIfUpdateCanProceed. The result is true only when SetUpdateStatus has run.
            return AsyncUtils.ExecuteAsync(() =>
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // Listeners first receive CheckingForUpdates. Every path except a missing root
                // node then fires a final status.
                FireWebUpdateStatusChanged(SoftwareUpdateStatus.CheckingForUpdates);
                UpdateType = UpdateType.None;

                try
                {
                    // Download failures are caught here and parse failures in the outer catch.
                    // Both report ErrorRetrievevingUpdate.
                    try
                    {
                        byte[] byteData = _basicWebClinet.DownloadData(_webUpdateURL + UPDATECONFIGURATIONNAME);
                        using (MemoryStream stream = new MemoryStream(byteData))
                        {
                            SerializationUtils.Load(doc, stream);
                        }
                    }
                    catch (WebException webE)
                    {
                        ZenmeRexLogger.Logger.LogException("WebException : CheckIfNewerVersionExistsAsync", webE);
                        _updateStatus = SoftwareUpdateStatus.ErrorRetrievevingUpdate;
                        FireWebUpdateStatusChanged(_updateStatus);
                        return false;
                    }

                    var rootNode = doc.SelectSingleNode("ZenmeRexRelease");
                    // A manifest without the root node falls through to return false, with no
                    // status event after CheckingForUpdates.
                    if (rootNode != null)
                    {
                        var node = rootNode.SelectSingleNode(MSI);
                        // A missing MSI node, or a missing required child, throws inside
                        // ParseXmlNode and ends in the outer catch.
                        ParseXmlNode(node);
                        // Release notes load before the readiness check, so ReleaseNotes is filled
                        // even when the method reports UpToDate. Only WebException is caught
                        // inside, so other errors from it lead to the error status.
                        LoadReleaseNotes();
                        if (!_isReadyForDeployment && !_fileUtilInstance.FileExists(GetUpdateTestFilePath()))
                        {
                            _updateStatus = SoftwareUpdateStatus.UpToDate;
                            FireWebUpdateStatusChanged(_updateStatus);
                            return false;
                        }

                        System.Version currentVersion = new System.Version(CurrentInstalledVersion());

                        // Same thresholds as CheckForNewUpdates, now taken from the fields
                        // ParseXmlNode filled.
                        if (_forceUpdateVersion > currentVersion)
                        {
                            UpdateType = UpdateType.ForceUpdate;
                        }
                        else if (_requiredVersion > currentVersion)
                        {
                            UpdateType = UpdateType.ForceUpdate;
                        }
                        else
                        {
                            _updateStatus = SoftwareUpdateStatus.UpToDate;
                            FireWebUpdateStatusChanged(_updateStatus);
                            return false;
                        }

                        // Chooses between UpdateNeeded and UpdateDownloaded based on whether a
                        // complete installer already sits in the temp folder.
                        SetUpdateStatus();
                        return true;
                    }
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("CheckIfNewerVersionExistsAsync", e);
                    _updateStatus = SoftwareUpdateStatus.ErrorRetrievevingUpdate;
                    FireWebUpdateStatusChanged(_updateStatus);
                }

                return false;
            });
        }

        /// <summary>
        /// Downloads ReleaseNotes.xml from the same base URL as the update manifest and fills
        /// ReleaseNotes and ReleaseNotesURL from its MSI node. If the root or MSI node is missing,
        /// the previous values are kept.
        /// </summary>
        private void LoadReleaseNotes()
        {
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                byte[] byteData = _basicWebClinet.DownloadData(_webUpdateURL + RELEASE_NOTES_CONFIGURATION);
                using (MemoryStream stream = new MemoryStream(byteData))
                {
                    SerializationUtils.Load(doc, stream);
                }

                var rootNode = doc.SelectSingleNode("ZenmeRexRelease");
                if (rootNode != null)
                {
                    var node = rootNode.SelectSingleNode(MSI);

                    if (node != null)
                    {
                        ParseReleaseNotesXmlNode(node);
                    }
                }
            }
            catch (WebException webE)
            {
                ZenmeRexLogger.Logger.LogException("WebException occured while loading Release notes", webE);
            }
        }

        /// <summary>
        /// Downloads the latest update.
        /// </summary>
        public Task DownloadLatestUpdate()
        {
            return AsyncUtils.ExecuteAsync(() =>
            {
                try
                {
                    // Acts only after a check set UpdateNeeded. A second call during a download
                    // does nothing, because the status is then DownloadingUpdate.
                    if (_updateStatus != SoftwareUpdateStatus.UpdateNeeded)
                    {
                        return;
                    }

                    // The version-specific folder comes from SetUpdateStatus. It is created before
                    // the download writes into it.
                    if (!_fileUtilInstance.DirectoryExists(_tempFolder))
                    {
                        _fileUtilInstance.CreateDirectory(_tempFolder);
                    }

                    // Returns while the transfer continues. Progress and completion arrive through
                    // the two callbacks, which update _updateStatus.
                    _basicWebClinet.DownloadFileAsync(_webUpdateURL + _downloadFileName, _fileUtilInstance.Combine(_tempFolder, _downloadFileName), _webClient_DownloadFileCompleted, _webClient_DownloadProgressChanged);
                    _updateStatus = SoftwareUpdateStatus.DownloadingUpdate;
                    FireWebUpdateStatusChanged(_updateStatus);
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("DownloadLatestUpdate", e);
                    _updateStatus = SoftwareUpdateStatus.ErrorRetrievevingUpdate;
                    FireWebUpdateStatusChanged(_updateStatus);
                }
            });
        }

        /// <summary>
        /// Cancels the download.
        /// </summary>
        public Task CancelDownload()
        {
            return AsyncUtils.ExecuteAsync(() =>
            {
                if (_updateStatus == SoftwareUpdateStatus.DownloadingUpdate)
                {
                    // Cancelling leads to the completed callback with Cancelled set. That callback
                    // resets the status to UpdateNeeded and deletes the whole version folder.
                    _basicWebClinet.CancelAsync();
                    try
                    {
                        // Deleting the partial file right after cancelling can fail. The error is
                        // only logged, and the callback's folder delete also covers it.
                        _fileUtilInstance.DeleteFile(_fileUtilInstance.Combine(_tempFolder, _downloadFileName));
                    }
                    catch (Exception e)
                    {
                        ZenmeRexLogger.Logger.LogException("CancelDownload", e);
                    }
                }
                return;
            });
        }

        /// <summary>
        /// starts the instalation.
        /// </summary>
        public void StartInstalation()
        {
            // Only an installer whose download finished, or that was found complete by
            // SetUpdateStatus, is launched.
            if (_updateStatus != SoftwareUpdateStatus.UpdateDownloaded)
            {
                return;
            }

            try
            {
                var fileName = Path.GetFullPath(_fileUtilInstance.Combine(_tempFolder, _downloadFileName));
                StringBuilder sb = new StringBuilder();
                sb.Append(TEMPPATH);
                sb.Append(FENLAZA_UPDATE_FOLDER);
                sb.Append("\\");
                sb.Append(RequiredVersion);
                sb.Append("\\");

                // Any name that contains ".exe" takes the exe path. Everything else, including an
                // empty name, is treated as an MSI.
                if (!string.IsNullOrEmpty(_downloadFileName) && _downloadFileName.Contains(EXE))
                {
                    sb.Append(ACCEPTABLEFILENAME);
                    InstallExeFile(fileName, sb);
                }
                else
                {
                    sb.Append(ACCEPTABLEFILENAME_MSI);
                    InstallMsiFile(fileName, sb);
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("StartInstalation : failed", e);
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            _basicWebClinet.Dispose();
            // The web client is disposed, so this instance cannot download again afterwards.
            SlimUpdateReleaseXml = null;
        }

        /// <summary>
        /// Currents the installed version.
        /// </summary>
        public string CurrentInstalledVersion()
        {
            // Callers parse this with System.Version, so a non-numeric value throws inside their
            // try blocks and is treated as no update.
            return _assemblyUtilsInstance.GetVersion();
        }

        #region private methods

        private bool CheckIfUpdateCanProceed()
        {
            // if we encounter a debug or release type of build, we should check for Update Test File location
            // this check will be forcefully done only on Debug or Release build else user will not know the
            // update test file location.
            if (_build == "DEBUG" || _build == "RELEASE")
            {
                if (!_fileUtilInstance.FileExists(GetUpdateTestFilePath()))
                {
                    return false;
                }
            }
            // Other build values, including a missing setting, always allow the update.
            return true;
        }

        private bool SetUpdateStatus()
        {
            // Copies the UpdateFile name that ParseXmlNode read into the field the download and
            // install steps use.
            _downloadFileName = _file;
            // A separate folder per version keeps an older partial download from being treated as
            // the new installer.
            _tempFolder = _fileUtilInstance.Combine(Path.GetTempPath(), FENLAZA_UPDATE_FOLDER, RequiredVersion);

            // The file counts as downloaded only if its length equals _sizeBytes exactly. When
            // Size is missing, _sizeBytes is 0, so only an empty file matches.
            if (File.Exists(_fileUtilInstance.Combine(_tempFolder, _downloadFileName)) && (new FileInfo(_fileUtilInstance.Combine(_tempFolder, _downloadFileName)).Length) == _sizeBytes)
            {
                _updateStatus = SoftwareUpdateStatus.UpdateDownloaded;
            }
            else
            {
                _updateStatus = SoftwareUpdateStatus.UpdateNeeded;
            }

            FireWebUpdateStatusChanged(_updateStatus);

            // Always returns true, and the caller ignores the result.
            return true;
        }

        private string GetUpdateTestFilePath()
        {
            // Personal is the user's Documents folder.
            string myDocs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string selmetraConectDir = _fileUtilInstance.Combine(myDocs, "ZenmeRex");
            return _fileUtilInstance.Combine(selmetraConectDir, UPDATE_TEST_FILE_NAME);
        }

        /// <summary>
        /// Converts the manifest's megabyte text to bytes. Empty text returns 0, and text that
        /// cannot be parsed is logged and also returns 0, so callers never see an exception.
        /// </summary>
        private double GetSizeInBytes(string megabyte)
        {
            if (string.IsNullOrEmpty(megabyte))
            {
                return 0;
            }

            try
            {
                return _fileUtilInstance.ConvertMegaByteToBytes(Convert.ToDouble(megabyte));
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GetSizeInBytes", e);
                return 0;
            }
        }

        /// <summary>
        /// Progress defaults to 0 for every event except download progress.
        /// </summary>
        private void FireWebUpdateStatusChanged(SoftwareUpdateStatus statusToFire, int progress = 0)
        {
            if (OnWebUpdateStatusChanged != null)
            {
                OnWebUpdateStatusChanged(statusToFire, progress);
            }
        }

        private void _webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            double percentage = 0.0;

            if (_sizeBytes > 0)
            {
                // Example: 2,500,000 bytes received of 10,000,000 gives 25, and the cast to int
                // drops any fraction. With an unknown size, every event reports 0.
                percentage = (100L * e.BytesReceived) / _sizeBytes;
            }

            FireWebUpdateStatusChanged(SoftwareUpdateStatus.DownloadingUpdate, (int)percentage);
        }

        void _webClient_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Cancellation is checked first, so a cancelled transfer is handled as a cancel even
            // if Error is also set. The folder is removed so the next download starts fresh.
            if (e.Cancelled)
            {
                _updateStatus = SoftwareUpdateStatus.UpdateNeeded;
                try
                {
                    if (_fileUtilInstance.DirectoryExists(_tempFolder))
                    {
                        _fileUtilInstance.DeleteFolder(_tempFolder, true);
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("WebClient_DownloadFileCompleted", ex);
                }
            }
            else if (e.Error != null)
            {
                // After an error, the status is no longer UpdateNeeded, so DownloadLatestUpdate
                // does nothing until a new check runs.
                _updateStatus = SoftwareUpdateStatus.ErrorRetrievevingUpdate;
            }
            else
            {
                _updateStatus = SoftwareUpdateStatus.UpdateDownloaded;
            }

            FireWebUpdateStatusChanged(_updateStatus);
        }

        /// <summary>
        /// Version, UpdateFile, Size, Notes and ForceUpdateVersion are required, and a missing one
        /// throws. IsReadyForDeployment is optional.
        /// </summary>
        private void ParseXmlNode(System.Xml.XmlNode node)
        {
            RequiredVersion = node.SelectSingleNode("Version").InnerText;
            _requiredVersion = new System.Version(RequiredVersion);
            _file = node.SelectSingleNode("UpdateFile").InnerText;
            Size = node.SelectSingleNode("Size").InnerText;
            _sizeBytes = GetSizeInBytes(Size);
            Notes = node.SelectSingleNode(NOTES_NODE_NAME).InnerText;
            if (node.SelectSingleNode(IS_READY_FOR_DEPLOYMENT) != null)
                _isReadyForDeployment = System.Convert.ToBoolean(node.SelectSingleNode(IS_READY_FOR_DEPLOYMENT).InnerText);
            string forceupdate = node.SelectSingleNode(FORCE_UPDATE_VERSION).InnerText;
            _forceUpdateVersion = new System.Version(forceupdate);
        }

        private void ParseReleaseNotesXmlNode(System.Xml.XmlNode node)
        {
            // A new list is created on each call, so notes from an earlier load never accumulate.
            ReleaseNotes = new List<string>();

            // Only the children of the first ReleaseNotes element are read. Each is trimmed, and
            // blank entries are skipped.
            var releaseNotesXmlNodeList = node.SelectNodes("ReleaseNotes");

            if (releaseNotesXmlNodeList != null && releaseNotesXmlNodeList.Count > 0
                && releaseNotesXmlNodeList[0].ChildNodes != null && releaseNotesXmlNodeList[0].ChildNodes.Count > 0)
            {
                foreach (System.Xml.XmlNode releaseNote in releaseNotesXmlNodeList[0].ChildNodes)
                {
                    string releaseNoteItem = releaseNote.InnerText.Trim();
                    if (!string.IsNullOrEmpty(releaseNoteItem))
                    {
                        ReleaseNotes.Add(releaseNoteItem);
                    }
                }
            }

            // Null when the ReleaseNotesURL node is absent.
            ReleaseNotesURL = node.SelectSingleNode("ReleaseNotesURL")?.InnerText.Trim();
        }

        private void InstallExeFile(string fileName, StringBuilder sb)
        {
            string updateProgressFolder = _fileUtilInstance.Combine(_fileUtilInstance.GetSelmetraCommonProgramDataFolder(), "SlimUpdates");
            // Slim update records and the slim progress folder are cleared before the launch
            // conditions are checked, so they are cleared even when nothing is launched.
            _dataAccessLayer.DeleteAllFromSlimUpdateStatus();
            if (_fileUtilInstance.DirectoryExists(updateProgressFolder))
            {
                _fileUtilInstance.DeleteFolder(updateProgressFolder, true);
            }
            // Launches with "-update" only when the file exists and its full path equals the
            // expected path exactly. Equals is case-sensitive.
            if (ARGUMENTS.Equals(ARGUMENTS) && !string.IsNullOrEmpty(fileName) && File.Exists(fileName) && fileName.Equals(sb.ToString()))
            {
                System.Diagnostics.ProcessStartInfo process = new System.Diagnostics.ProcessStartInfo();
                process.FileName = fileName;
                process.Arguments = ARGUMENTS;
                IProcessExecutor processExecutor = new ProcessExecutor.Default.ProcessExecutor();
                processExecutor.StartProcess(process);
            }
        }

        private void InstallMsiFile(string fileName, StringBuilder sb)
        {
            string updateProgressFolder = _fileUtilInstance.Combine(_fileUtilInstance.GetSelmetraCommonProgramDataFolder(), "SlimUpdates");
            _dataAccessLayer.DeleteAllFromSlimUpdateStatus();
            if (_fileUtilInstance.DirectoryExists(updateProgressFolder))
            {
                _fileUtilInstance.DeleteFolder(updateProgressFolder, true);
            }
            // Runs msiexec with /i on the quoted installer path, through cmd /c.
            string command = string.Format("{0} /i \"{1}\"", MSINSTALLER_FILENAME, fileName);
            // As with the exe, the launch needs an existing file whose full path equals the
            // expected path.
            if (command.Equals(string.Format("{0} /i \"{1}\"", MSINSTALLER_FILENAME, fileName)) && !string.IsNullOrEmpty(fileName) && File.Exists(fileName) && fileName.Equals(sb.ToString()))
            {
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(CMD, CLOSE_COMMAND + command);
                startInfo.Verb = RUN_AS;
                startInfo.UseShellExecute = false;
                IProcessExecutor processExecutor = new ProcessExecutor.Default.ProcessExecutor();
                processExecutor.StartProcess(startInfo);
            }
        }

        private SlimUpdateStatus GetSlimUpdateStatusDetails(string slimVersion)
        {
            // A blank version returns NotCompleted without querying the data access layer.
            if (!string.IsNullOrWhiteSpace(slimVersion))
            {
                return _dataAccessLayer.GetSlimUpdateStatusDetails(slimVersion);
            }
            return SlimUpdateStatus.NotCompleted;
        }
        
        private bool SetSlimUpdateStatusDetails(string slimVersion, ZenmeRex.Utils.SlimUpdateStatus updateStatus, string requiredAppVersion)
        {
            // The && operator stops early, so blank versions return false without creating a
            // record.
            return (!string.IsNullOrWhiteSpace(slimVersion) && !string.IsNullOrWhiteSpace(requiredAppVersion) && _dataAccessLayer.CreateSlimUpdateStatus(slimVersion, updateStatus, requiredAppVersion));
        }

        public bool UpdateSlimUpdateStatusDetails(string slimVersion, ZenmeRex.Utils.SlimUpdateStatus updateStatus)
        {
            // Public so callers can update a slim version's status. A blank version returns false
            // without touching the store.
            return (!string.IsNullOrWhiteSpace(slimVersion) && _dataAccessLayer.UpdateSlimUpdateStatus(slimVersion, updateStatus));
        }
        #endregion
    }
}
