/*
 * Collects an error description and sends a crash report. It zips the five newest .json logs from
 * the application log folder and five from its background-application subfolder, uploads the zip
 * through the S3 plugin under a per-user key, and rewrites the returned link. It then requests an
 * error-report email carrying that link. Sending needs a non-empty description, and a connectivity
 * flag kept current by the connectivity service decides whether to send or show a lost-connection
 * message. After a send attempt the temp files are deleted, the view closes, a success or failure
 * message is shown, and App.ExitSingleInstance is awaited; cancelling closes and calls that too.
 */
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;
using ZenmeRex.Utils.Interface;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    public class CrashReportViewModel : ZenmeRexCatelViewModelBase
    {
        private readonly IAmazonS3Plugin _amazonS3Plugin;

        private readonly ISoftwareUpdateManager _softwareUpdateManager;
        private readonly IZenmeRexClient _zenmeRexClient;
        private readonly IApplicationAuthenticationProvider _autherAuthenticationProvider;
        private readonly IApplicationMessageService _messageService;
        private readonly IInternetConnectivityService _internetConnectivityService;
        private readonly IFileUtilInstance _fileUtilInstance;

        /// <summary>
        /// Both settings feed ModifyURL, which swaps the first text for the second inside the
        /// uploaded file's link.
        /// </summary>
        private readonly string _crashURL = ConfigurationManager.AppSettings["CrashReportAWSURL"];
        private readonly string _selmetraURL = ConfigurationManager.AppSettings["CrashReportSelmetraURL"];
        /// <summary>
        /// Root of the Windows system directory, such as C:\, used as the base of the per-user log
        /// path.
        /// </summary>
        private readonly string _oSdrive = Path.GetPathRoot(Environment.SystemDirectory);

        private readonly IFcServicesFactory _fcServicesFactory;
        private string _appVersion;
        private string _windowsOs;
        private string _errorDescription;
        /// <summary>
        /// Set from a connectivity check at construction, then kept current by
        /// InternetConnectionChanged; read only when a send starts.
        /// </summary>
        private bool _canSendErrorReport;
        /// <summary>
        /// Array returned by the upload; only its first entry is rewritten, and the whole array is
        /// sent as the download link.
        /// </summary>
        private string[] _link;
        private string _tempFolderPath;
        private string _zipFolderPath;
        private string _fileName;

        public CrashReportViewModel(IAmazonS3Plugin plugin, IFileUtilInstance fileUtilInstance)
        {
            _softwareUpdateManager = ServiceLocator.ResolveType<ISoftwareUpdateManager>();
            _fcServicesFactory = ServiceLocator.ResolveType<IFcServicesFactory>();
            _zenmeRexClient = ServiceLocator.ResolveType<IZenmeRexClient>();
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            _autherAuthenticationProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _internetConnectivityService = _fcServicesFactory.GetFcService<IInternetConnectivityService>();
            _fileUtilInstance = fileUtilInstance;
            _canSendErrorReport = _internetConnectivityService.CheckForInternetConnection();
            _internetConnectivityService.InternetConnectionChanged += InternetConnectivityService_ConnectionChangedEvent;

            _amazonS3Plugin = plugin;

            // The send command is enabled only while ErrorDescription is non-empty, and always
            // uploads through the injected plugin field.
            SendErrorReport = new RelayCommand(param => OnSendErrorReportExecute(_amazonS3Plugin), param => CanSendErrorReport());
            CancelSend = new RelayCommand(param => OnCancelExecute());
        }

        /// <summary>
        /// Closes the view model before awaiting App.ExitSingleInstance, the same final step a
        /// completed send takes.
        /// </summary>
        private async void OnCancelExecute()
        {
            await CloseViewModel(false);
            await App.ExitSingleInstance();
        }

        public string ErrorDescription
        {
            get
            {
                return _errorDescription;
            }
            set
            {
                _errorDescription = value;
                RaisePropertyChanged("ErrorDescription");
            }
        }

        public ICommand CancelSend { get; }

        public ICommand SendErrorReport { get; }

        /// <summary>
        /// Uses IsNullOrEmpty, so a description of only spaces still enables sending.
        /// </summary>
        private bool CanSendErrorReport()
        {
            if (!String.IsNullOrEmpty(ErrorDescription))
            {
                return true;
            }

            return false;
        }

        // Zips the latest log files, uploads them and sends the download link to the Selmetra Crash report Team.
        private async void OnSendErrorReportExecute(IAmazonS3Plugin plugin)
        {
            // When offline only a message is shown; the view stays open and no files are created.
            if (!_canSendErrorReport)
            {
                _messageService?.ShowInformation(LanguageLookup.GetString("CONNECTION_LOST_MESSAGE"), LanguageLookup.GetString("CONNECTIVITY_LOST"));
            }
            else
            {
                // A fresh GUID string names both the temp folder and the zip: GUID g gives folder
                // g and file g.zip, and the S3 key becomes userId/g.zip.
                _tempFolderPath = Guid.NewGuid().ToString();
                _zipFolderPath = _tempFolderPath + ".zip";

                // Get Current Machine/Application Details
                _appVersion = _softwareUpdateManager.CurrentInstalledVersion();
                _windowsOs = App.Os;

                // Generate .zip file path in S3 Bucket
                _fileName = _autherAuthenticationProvider.CurrentUser.UserId + Path.AltDirectorySeparatorChar + _tempFolderPath + ".zip";

                // Generating temporary Application Folder file names and zipping Application log and Msig
                _link = plugin.UploadFileWithURLReturn(_autherAuthenticationProvider.CurrentUser.UserId, _fileName, GenerateTempZipFilePath());

                // Only a non-null array whose first entry is non-empty is passed through
                // ModifyURL.
                if (!string.IsNullOrEmpty(_link?[0]))
                    _link[0] = ModifyURL(_link[0]);
                // Failure text is the default; it is replaced with confirmation text only inside
                // ComposeEmail, which runs when the upload returned an array.
                var message = LanguageLookup.GetString("ERROR_REPORT_FAILED_MESSAGE");
                var messageTitle = LanguageLookup.GetString("ERROR_REPORT_FAILED_TITLE");

                if (_link != null)
                {
                    ComposeEmail(_link, ref message, ref messageTitle);
                }

                // Runs whether or not the upload returned a link, removing the temp folder that
                // holds both the copied logs and the zip.
                ClearTempFiles();

                // Order is close, then show the result, then exit, so the message appears after
                // the view is gone.
                await CloseViewModel(false);
                await _messageService?.ShowInformation(message, messageTitle);
                await App.ExitSingleInstance();
            }
        }

        /// <summary>
        /// Cuts the link at the first '?', dropping the query string, then replaces the _crashURL
        /// text with _selmetraURL. Example: base/u/g.zip?x=1 becomes base/u/g.zip with its base
        /// swapped. A null link returns null.
        /// </summary>
        private string ModifyURL(string link)
        {
            string modifiedLink = link?.Substring(0, link.IndexOf("?"));
            if (modifiedLink == null)
            {
                return null;
            }
            else
            {
                return modifiedLink.Replace(_crashURL, _selmetraURL);
            }
        }

        /// <summary>
        /// Composes/Sends mail with S3 object URL until which the zip file remains.
        /// </summary>
        /// <param name="link">Pre-signed URL for retrieving the files using GET method</param>
        /// <param name="message"></param>
        /// <param name="messageTitle"></param>
        private void ComposeEmail(string[] link, ref string message, ref string messageTitle)
        {
            // Compose Email for Selmetra
            ErrorReportDetailsDTO errorReportDetailsDto = new ErrorReportDetailsDTO()
            {
                emailAddr = _autherAuthenticationProvider.CurrentUser.Email,
                issueType = "CRASH",
                appVersion = _appVersion,
                osVersion = _windowsOs,
                copyToUser = false,
                detailInfo = ErrorDescription,
                reportType = "CRASH",
                downloadlink = link
            };

            // The DTO carries the whole link array as downloadlink; afterwards the ref parameters
            // receive the confirmation strings the caller displays.
            _zenmeRexClient.SendErrorReportEmailAsync(errorReportDetailsDto);

            message = LanguageLookup.GetString("ERROR_REPORT_CONFIRMATION_MESSAGE");
            messageTitle = LanguageLookup.GetString("ERROR_REPORT_CONFIRMATION_TITLE");
        }

        /// <summary>
        /// Clearing all the temporary files created for compressing to zip and uploading to S3 Bucket
        /// </summary>
        private void ClearTempFiles()
        {
            // Same logs\temp path that GenerateTempZipFilePath writes into, so the whole temp tree
            // is removed, including folders left by earlier sends.
            string tempFolderPath = _fileUtilInstance.Combine(_oSdrive, "Users", _fileUtilInstance.GetWindowsUserAccountName(), "AppData", "Roaming", "Selmetra", "ZenmeRex", "logs", "temp");
            if (_fileUtilInstance.DirectoryExists(tempFolderPath))
            {
                _fileUtilInstance.DeleteFolder(tempFolderPath, true);
            }
        }

        private void InternetConnectivityService_ConnectionChangedEvent(bool connection)
        {
            // Only stores the new state; the command's enabled state depends on the description,
            // not on this flag.
            _canSendErrorReport = connection;
        }

        /// <summary>
        /// Method to create a temporary zip folder path with the five latest json files of the log folder and the five latest json files of the background application log folder
        /// </summary>
        /// <returns>Temp zip file path</returns>
        private string GenerateTempZipFilePath()
        {
            string Logs = _fileUtilInstance.Combine(_oSdrive, "Users", _fileUtilInstance.GetWindowsUserAccountName(), "AppData", "Roaming", "Selmetra", "ZenmeRex", "logs");
            string backgroundLogs = _fileUtilInstance.Combine(Logs, "ZenmeRex Background Application");
            // Copies go into logs\temp\<guid> while the zip is written beside it as
            // logs\temp\<guid>.zip, so the zip never lands inside the folder it compresses.
            string tempFolderPath = _fileUtilInstance.Combine(Logs, "temp", _tempFolderPath);
            string zipFile = _fileUtilInstance.Combine(Logs, "temp", _zipFolderPath);
            _fileUtilInstance.CreateDirectory(tempFolderPath);

            // Newest five .json files by last write time, matched case-sensitively on the name;
            // fewer files just give a shorter list. The next line does the same for the background
            // application folder.
            var allJsonFiles = _fileUtilInstance.GetFiles(Logs).Select(x => new FileInfo(x)).Where(file => file.Name.EndsWith(".json")).OrderByDescending(x => x.LastWriteTime).Take(5).ToList();
            var allMsigFiles = _fileUtilInstance.GetFiles(backgroundLogs).Select(x => new FileInfo(x)).Where(file => file.Name.EndsWith(".json")).OrderByDescending(x => x.LastWriteTime).Take(5).ToList();
            // Both lists copy into one flat folder, so a file name found in both folders targets
            // the same destination path.
            foreach (var item in allJsonFiles)
            {
                var filename = _fileUtilInstance.GetFileName(item.FullName);
                var destinationFile = _fileUtilInstance.Combine(tempFolderPath, filename);
                _fileUtilInstance.Copy(item.FullName, destinationFile);
            }
            foreach (var item in allMsigFiles)
            {
                var filename = _fileUtilInstance.GetFileName(item.FullName);
                var destinationFile = _fileUtilInstance.Combine(tempFolderPath, filename);
                _fileUtilInstance.Copy(item.FullName, destinationFile);
            }

            // The returned zip path is the file the S3 plugin uploads.
            _fileUtilInstance.CreateZipFile(zipFile, tempFolderPath, true);
            return zipFile;
        }
    }
}
