/*
 * Presents a SLIM software update and drives its download and install from a dialog. The
 * constructor reads the version, update file name and byte size from the release XML held by the
 * update manager, then fetches release notes from the web, then fixes the local folder and zip
 * paths. Download streams the zip asynchronously, reporting percentage progress. On completion the
 * zip is extracted into a SlimUpdates folder under the common program data folder, and Install
 * restarts the machine. UpdateStatus moves from UpdateNeeded to DownloadingUpdate and then to
 * UpdateDownloaded or ErrorRetrievevingUpdate, returning to UpdateNeeded on cancel, while each
 * stage is also recorded through UpdateSlimUpdateStatusDetails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Input;
using System.Xml;
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.ProcessExecutor.Interface;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using ICSharpCode.SharpZipLib.Zip;

namespace ZenmeRex.Desktop.ViewModels
{
    public class SlimUpdateViewModel : ZenmeRexCatelViewModelBase
    {
        #region Private Fields

        private readonly ISoftwareUpdateManager _softwareUpdateManager;
        private readonly IBasicWebClient _basicWebClinet;
        private readonly IFileUtilInstance _fileUtilInstance;
        private readonly IProcessExecutor _processExecutor;
        private readonly XmlDocument _xmlDocument;
        /// <summary>
        /// Base address for both the release notes XML and the update zip; names are appended by
        /// plain concatenation, so the configured value must already end with a path separator.
        /// </summary>
        private readonly string _webUpdateURL = ConfigurationManager.AppSettings["SlimUpdateWebURL"];
        private SoftwareUpdateStatus _updateStatus;
        private UpdateType _updateType;
        private int _progress;
        private string _fileSize;
        private string _version;
        private List<string> _releaseNotes;
        private string _releaseNotesURL;
        private bool _isRelaseNoteURLPresent;
        private string _fileName;
        /// <summary>
        /// Expected size of the update file as declared in the release XML; used for the displayed
        /// megabytes and as the denominator of download progress.
        /// </summary>
        private double _sizeBytes;
        private string _zipFilePath;
        /// <summary>
        /// Stays empty until SetSlimUpdateStatus runs at the end of the constructor.
        /// </summary>
        private string _slimFolderPath = string.Empty;
        #endregion Private Fields

        #region Constructor

        public SlimUpdateViewModel(IProcessExecutor processExecutor)
        {
            CancelCommand = new RelayCommand(param => OnCancel());
            Download = new RelayCommand(param => OnDownload());
            Install = new RelayCommand(param => OnInstall());
            CloseKeyCommand = new RelayCommand(param => OnCancel());
            OpenReleaseNotesCommand = new RelayCommand(param => OpenReleaseNotesCommandMethod(param));
            _softwareUpdateManager = ServiceLocator.ResolveType<ISoftwareUpdateManager>();
            _basicWebClinet = ServiceLocator.ResolveType<IBasicWebClient>();
            _processExecutor = processExecutor;
            _fileUtilInstance = FileUtilInstance.Instance;
            // Order matters: ParseSlimXmlNode sets _fileName, which SetSlimUpdateStatus needs to
            // build _zipFilePath, and SetSlimUpdateStatus is what finally enables Download by
            // setting UpdateNeeded.
            UpdateType = _softwareUpdateManager.UpdateType;
            _xmlDocument = _softwareUpdateManager.SlimUpdateReleaseXml;
            ParseSlimXmlNode();
            LoadSlimReleaseNotes();
            SetSlimUpdateStatus();
        }

        #endregion Constructor

        #region Public members

        public ICommand CancelCommand { get; set; }
        public ICommand CloseKeyCommand { get; set; }
        public ICommand Download { get; set; }
        public ICommand Install { get; set; }
        public ICommand OpenReleaseNotesCommand { get; }
        public string ReleaseNotesURL
        {
            get { return _releaseNotesURL; }
            set
            {
                _releaseNotesURL = value;
                RaisePropertyChanged("ReleaseNotesURL");
            }
        }

        public bool IsRelaseNoteURLPresent
        {
            get { return _isRelaseNoteURLPresent; }
            set
            {
                _isRelaseNoteURLPresent = value;
                RaisePropertyChanged("IsRelaseNoteURLPresent");
            }
        }

        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                RaisePropertyChanged("Progress");
            }
        }

        public string Version
        {
            get { return _version; }
            set
            {
                _version = value;
                RaisePropertyChanged("Version");
            }
        }

        public string FileSize
        {
            get { return _fileSize; }
            set
            {
                _fileSize = value;
                RaisePropertyChanged("FileSize");
            }
        }

        public SoftwareUpdateStatus UpdateStatus
        {
            get { return _updateStatus; }
            set
            {
                _updateStatus = value;
                RaisePropertyChanged("UpdateStatus");
            }
        }

        public UpdateType UpdateType
        {
            get { return _updateType; }
            set
            {
                _updateType = value;
                RaisePropertyChanged("UpdateType");
            }
        }

        public List<string> ReleaseNotes
        {
            get { return _releaseNotes; }
            set
            {
                _releaseNotes = value;
                RaisePropertyChanged("ReleaseNotes");
            }
        }

        #endregion Public members
        #region Button Commands

        public void OnCancel()
        {
            // Only an active download is cancelled and its partial zip removed; in any other state
            // the dialog just closes, leaving extracted files in place.
            if (_updateStatus == SoftwareUpdateStatus.DownloadingUpdate)
            {
                _basicWebClinet.CancelAsync();
                try
                {
                    _fileUtilInstance.DeleteFile(_zipFilePath);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CancelDownload", ex);
                }
            }
            OnClosed(true);
            CloseViewModel(false);
        }

        public void OnDownload()
        {
            try
            {
                // Download only starts from UpdateNeeded, so repeated clicks while downloading, or
                // after a finished or failed download, do nothing.
                if (UpdateStatus != SoftwareUpdateStatus.UpdateNeeded)
                {
                    return;
                }
                if (!_fileUtilInstance.DirectoryExists(_slimFolderPath))
                {
                    _fileUtilInstance.CreateDirectory(_slimFolderPath);
                }
                // The persisted status is marked Downloading before the transfer is started; it
                // advances to Downloaded and Extracted in the completion path, or is reset to None
                // on failure.
                _softwareUpdateManager.UpdateSlimUpdateStatusDetails(Version, SlimUpdateStatus.Downloading);
                _basicWebClinet.DownloadFileAsync(_webUpdateURL + _fileName, _zipFilePath,
                  new AsyncCompletedEventHandler(WebClient_SlimDownloadFileCompleted), new DownloadProgressChangedEventHandler(WebClient_SlimDownloadProgressChanged));
                // Set after DownloadFileAsync returns, so if starting the download throws, the
                // catch below leaves the status at ErrorRetrievevingUpdate instead.
                UpdateStatus = SoftwareUpdateStatus.DownloadingUpdate;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("DownloadLatestUpdate", ex);
                UpdateStatus = SoftwareUpdateStatus.ErrorRetrievevingUpdate;
            }
        }

        private void OpenReleaseNotesCommandMethod(object param)
        {
            if (!string.IsNullOrEmpty(Convert.ToString(param)))
            {
                string url = Convert.ToString(param);

                // Validate URL before opening to prevent protocol handler attacks
                if (!SecurityValidationUtils.IsValidReleaseNotesUrl(url))
                {
                    ZenmeRexLogger.Logger.LogDebug($"OpenReleaseNotesCommandMethod - Invalid release notes URL: {url}");
                    return;
                }

                ProcessStartInfo startInfo = new ProcessStartInfo(url);
                _processExecutor.StartProcess(startInfo);
            }
        }

        public void OnInstall()
        {
            // Runs the Windows shutdown command with restart and a zero-second delay, so the
            // machine reboots immediately; this method itself does not check UpdateStatus.
            ProcessStartInfo startInfo = new ProcessStartInfo("shutdown", "/r /t 0")
            {
                CreateNoWindow = true,
                UseShellExecute = false
            };
            _processExecutor.StartProcess(startInfo);
        }

        #endregion Button Commands
        #region Private Methods
        /// <summary>
        /// Rounds the converted value to two decimals and formats it with the current culture, so a
        /// conversion result of 12.3456 becomes "12.35"; any failure is logged and shown as "0".
        /// </summary>
        private string GetSizeInMegaBytes(double bytes)
        {
            try
            {
                double megaByte = Math.Round(_fileUtilInstance.ConvertByteToMegaByte(bytes), 2);
                return megaByte.ToString();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetSizeInBytes", ex);
                return "0";
            }
        }

        private void ParseSlimXmlNode()
        {
            // The release XML must contain ZenmeRexRelease/SLIM with Version, UpdateFile and Size
            // children; none are null-checked, so a missing node fails the constructor.
            XmlNode versionList = _xmlDocument.SelectSingleNode("ZenmeRexRelease").SelectSingleNode("SLIM");
            Version = versionList.SelectSingleNode("Version").InnerText;
            _fileName = versionList.SelectSingleNode("UpdateFile").InnerText;
            _sizeBytes = Convert.ToDouble(versionList.SelectSingleNode("Size").InnerText);
            FileSize = GetSizeInMegaBytes(_sizeBytes);
        }

        private void LoadSlimReleaseNotes()
        {
            try
            {
                XmlDocument newVersionReleaseXmlFile = new XmlDocument();
                // A blocking download on the constructor's thread, made before the dialog is
                // usable.
                byte[] fileContent = _basicWebClinet.DownloadData(_webUpdateURL + "SlimReleaseNote.xml");
                using (MemoryStream fileStream = new MemoryStream(fileContent))
                {
                    SerializationUtils.Load(newVersionReleaseXmlFile, fileStream);
                }
                
                XmlNode versionListNode = newVersionReleaseXmlFile.SelectSingleNode("ZenmeRexRelease");
                if (versionListNode != null)
                {
                    XmlNode slimReleaseNotesNode = versionListNode.SelectSingleNode("SLIM");
                    if (slimReleaseNotesNode != null)
                    {
                        ParseReleaseNotesXmlNode(slimReleaseNotesNode);
                    }
                }
            }
            catch (WebException ex)
            {
                ZenmeRexLogger.Logger.LogException("WebException : LoadSlimReleaseNotes", ex);
            }
        }

        private void ParseReleaseNotesXmlNode(XmlNode node)
        {
            // A fresh list is assigned before filling; items added afterwards do not raise a
            // property change, because List raises none and the setter is not called again.
            ReleaseNotes = new List<string>();
            XmlNodeList releaseNotesNodeList = node.SelectNodes("ReleaseNotes");

            if (releaseNotesNodeList != null && releaseNotesNodeList.Count > 0)
            {
                if (releaseNotesNodeList[0].ChildNodes != null && releaseNotesNodeList[0].ChildNodes.Count > 0)
                {
                    // Only the children of the first ReleaseNotes element are read; entries that
                    // are blank after trimming are skipped.
                    foreach (XmlNode childNode in releaseNotesNodeList[0].ChildNodes)
                    {
                        string addedChange = childNode.InnerText.Trim();
                        if (!string.IsNullOrEmpty(addedChange))
                        {
                            ReleaseNotes.Add(addedChange);
                        }
                    }
                }
            }

            // A missing ReleaseNotesURL node yields null through the null-conditional chain.
            ReleaseNotesURL = node.SelectSingleNode("ReleaseNotesURL")?.InnerText.Trim();

            if (!string.IsNullOrEmpty(ReleaseNotesURL))
            {
                // Only ever set to true here, never cleared, so it reflects the last loaded notes
                // only if a URL was present.
                IsRelaseNoteURLPresent = true;
            }
        }

        private void SetSlimUpdateStatus()
        {
            _slimFolderPath = _fileUtilInstance.Combine(_fileUtilInstance.GetSelmetraCommonProgramDataFolder(), "SlimUpdates");
            _zipFilePath = _fileUtilInstance.Combine(_slimFolderPath, _fileName);
            // Enables the Download command, since OnDownload refuses to run in any other state.
            UpdateStatus = SoftwareUpdateStatus.UpdateNeeded;
        }

        private void WebClient_SlimDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // After a cancel the whole SlimUpdates folder is removed and the status returns to
                // UpdateNeeded, so a fresh download can be started.
                if (e.Cancelled)
                {
                    UpdateStatus = SoftwareUpdateStatus.UpdateNeeded;
                    if (_fileUtilInstance.DirectoryExists(_slimFolderPath))
                    {
                        _fileUtilInstance.DeleteFolder(_slimFolderPath, true);
                    }
                    return;
                }
                // A download error sets ErrorRetrievevingUpdate, which blocks further OnDownload
                // calls for this dialog.
                if (e.Error != null)
                {
                    UpdateStatus = SoftwareUpdateStatus.ErrorRetrievevingUpdate;
                }
                else
                {
                    _softwareUpdateManager.UpdateSlimUpdateStatusDetails(Version, SlimUpdateStatus.Downloaded);
                    // Extraction runs on the completion callback; its boolean result picks the
                    // final status.
                    UpdateStatus = ExtractFromZipFolder() ? SoftwareUpdateStatus.UpdateDownloaded : SoftwareUpdateStatus.ErrorRetrievevingUpdate;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("WebClient_SlimDownloadFileCompleted", ex);
                // Cleanup repeats the folder path from SetSlimUpdateStatus instead of using
                // _slimFolderPath, and resets the persisted status to None; UpdateStatus is not
                // changed here.
                _fileUtilInstance.DeleteFolder(_fileUtilInstance.Combine(_fileUtilInstance.GetSelmetraCommonProgramDataFolder(), "SlimUpdates"), true);
                _softwareUpdateManager.UpdateSlimUpdateStatusDetails(Version, SlimUpdateStatus.None);
            }
        }

        private bool ExtractFromZipFolder()
        {
            try
            {
                FastZip extractor = new FastZip();
                // A null file filter extracts every entry of the zip into the SlimUpdates folder,
                // overlaying what is already there.
                extractor.ExtractZip(_zipFilePath, _slimFolderPath, null);
                
                string slimUpdateFile = _fileUtilInstance.Combine(_slimFolderPath, "SlimUpdate");
                string[] slimUpdatefileNames = _fileUtilInstance.GetFiles(slimUpdateFile);
                _softwareUpdateManager.UpdateSlimUpdateStatusDetails(Version, SlimUpdateStatus.Extracted);
                // The zip is removed only after extraction succeeded and the Extracted status was
                // recorded; on failure the catch deletes the whole folder, zip included.
                _fileUtilInstance.DeleteFile(_zipFilePath);
                return true;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ExtractFromZipFolder", ex);
                _fileUtilInstance.DeleteFolder(_fileUtilInstance.Combine(_fileUtilInstance.GetSelmetraCommonProgramDataFolder(), "SlimUpdates"), true);
                _softwareUpdateManager.UpdateSlimUpdateStatusDetails(Version, SlimUpdateStatus.None);
                return false;
            }
        }

        private void WebClient_SlimDownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            double bytesIn = 0;
            // With a zero or negative size the percentage stays 0 instead of dividing by zero.
            if (_sizeBytes > 0)
            {
                // Percentage of the declared size received so far, for example 500000 bytes of
                // 2000000 gives 100 * 500000 / 2000000 = 25.
                bytesIn = (100 * e.BytesReceived) / _sizeBytes;
            }
            UpdateStatus = SoftwareUpdateStatus.DownloadingUpdate;
            // The cast truncates toward zero, so 24.9 shows as 24; the value can exceed 100 if
            // more bytes arrive than the XML declared.
            Progress = (int)bytesIn;
        }
        #endregion

    }
}
