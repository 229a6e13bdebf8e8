/*
 * Imports measurement files into the measurements folder and database from three sources: files
 * downloaded from a tool (DownloadFromTool), files copied from a tool to a plain folder
 * (DownloadFromToolToLocalDrive), and files picked on disk (ImportFiles). Each run first resets
 * shared per-run state: the cancellation token source, the failure dictionary and the status
 * flags. It then brings the files into a new GUID folder, hashes them with
 * GetImportedInDbMeasurementDetailIDByHash and sorts them into per-command lists, asking the user
 * about each duplicate. Files in the import lists go through ImportMeasurement_Ex and the rest are
 * deleted. Asset info gathered from the imports feeds AssetTagProcess, which assigns measurements
 * to existing assets or creates tags and then waits on server events. Progress and completion
 * reach the UI only through the DownloadExecuting, DownloadCompleted and CancelationTaskStatus
 * events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Catel.Collections;
using Catel.IoC;
using CnxTool.Plugin.ToolTypes.Interface;
using ZenmeRex.Base;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.CnxMeasurementService.Interface;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using BriviFen.Model.Files;
using Catel.Services;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.UserControls.ViewModels;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using SystemImage = System.Windows.Controls.Image;
using System.Threading.Tasks;
using System.Linq.Expressions;

namespace ZenmeRex.Desktop.Services.Default
{
    public class ImportService : IImportService
    {
        #region Constants

        /// <summary>
        /// Event name put on every analytics record built by GetLogTrack.
        /// </summary>
        private const string SAVE_MEASUREMENT = "Save Measurement";

        #endregion

        #region Member variables

        private readonly IMixPanelAnalytics _analyticsService;
        private readonly IApplicationAuthenticationProvider _authenticationProvider;
        private readonly IMeasurementService _measurementService;
        private readonly ISettingsManager _settingsManager;
        private readonly IUIVisualizerService _iUiVisualizerService;
        private readonly IApplicationMessageService _applicationMessageService;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        private readonly IAssetService _assetService;
        private readonly IInternetConnectivityService _internetConnectivityService;
        private readonly IFeatureToggleService _featureToggleService;
        /// <summary>
        /// Replaced at the start of every run, by SetDownloadPreConditions or by ImportFiles. It is
        /// handed to the tool download calls and to CNX processing, and CancelDownload cancels
        /// whichever source is current.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Rebuilt by InitMeasurementFailures with one list per reason, so indexing by any of those
        /// five reasons does not throw. The tool download calls fill it, and the same instance is
        /// passed to DownloadCompleted subscribers.
        /// </summary>
        private Dictionary<AddMeasurementFailureReason, List<string>> _addMeasurementFailures;
        /// <summary>
        /// Set from the duplicate dialog. While it is true, each later duplicate skips the dialog
        /// and goes to the list of _commandType. Both fields are reset before every duplicate loop.
        /// </summary>
        private bool _applyToRemainingDuplicates;
        private MeasurementAlreadyExistsCommand _commandType;
        /// <summary>
        /// Set by SetDownloadPreConditions for the listed models, then read and cleared by
        /// PerformDownload to choose DownloadFiles over DownloadFile_Ex.
        /// </summary>
        private bool _isDiagnosticScopeOrPocketThermalImager;
        /// <summary>
        /// Set by CheckIfThumbFilesAreNeededForPreview. Once true it stays true for later
        /// ImportFiles calls on the same instance, so .thumb entries are filtered out from then on.
        /// </summary>
        private bool _thumbFilesAdded = false;
        /// <summary>
        /// Keyed by bare file name. A hit in ImportMeasurement_Ex sets the capture date before the
        /// creation-time fallback is tried.
        /// </summary>
        private Dictionary<string, DateTime> _filesWithCaptureDate = new Dictionary<string, DateTime>();
        /// <summary>
        /// Marked volatile so that the polling loop in AssetTagProcess re-reads the value each time
        /// round, after the server response handler clears it.
        /// </summary>
        private volatile bool _isAssignAssetInProgress;
        /// <summary>
        /// Denominator and numerator of the "Asset Assignment" progress. The current count grows
        /// when measurements are assigned to existing assets and again with each server progress
        /// event.
        /// </summary>
        private int _totalAssetsAssignedCount;
        private int _currentAssetsCount;
        /// <summary>
        /// Result of OpenServerConnection in CreateAssetTags. The wait loop in AssetTagProcess runs
        /// only when it is true, and the flag is cleared once that wait ends.
        /// </summary>
        private bool _assetAssignServerConnectionSuccess;
        /// <summary>
        /// Counts server progress events, which are treated as new assets.
        /// ShowConfirmationOnImportFiles reads it to pick its message, and it is reset in
        /// ImportFiles' finally block and in AssignDownloadedMesurementToAssets.
        /// </summary>
        private int _newAssetsCreated;
        /// <summary>
        /// Set by AssignAssetToMeasurement when a serial number matches an existing asset. It picks
        /// the second confirmation message.
        /// </summary>
        private bool _isMeasurementsAssignedToAssets;
        private AssetTagClientCommunicationChannel _assetTagClientCommunicationChannel;
        /// <summary>
        /// Filled at the end of a non-CNX DownloadFromTool and read later by
        /// AssignDownloadedMesurementToAssets, so assets are assigned in a separate step after a
        /// tool download.
        /// </summary>
        private List<IImageAssetInfo> _lstDownloadedImageAssetInfo;
        /// <summary>
        /// Count of distinct serial numbers that CreateAssetTags sent as tags, or zero when the
        /// server connection failed. It is exposed through NewAssetsCount.
        /// </summary>
        private int _newAssetsToCreate = 0;
        /// <summary>
        /// Delete progress dialog. It is non-null only between InitProgressBar and the close in
        /// DeleteFromTool, and UpdateProgress forwards nothing while it is null.
        /// </summary>
        private ProgressDialogViewModel _progressbar;
        protected readonly string API_TOKEN = "<MIXPANEL_API_TOKEN>";
        protected readonly string API_SECRET = "<MIXPANEL_API_SECRET>";
        #endregion

        #region Constructor

        /// <summary>
        /// Resolves every dependency from the Catel service locator, so those registrations must
        /// exist before this constructor runs. ThreadSleeper gets a default here but can be
        /// replaced through its public setter, which changes how AssetTagProcess waits between
        /// polls.
        /// </summary>
        public ImportService()
        {
            // Two services come through the factory rather than straight from the locator.
            var fcServicesFactory = ServiceLocator.Default.ResolveType<IFcServicesFactory>();
            _mixPanelService = fcServicesFactory.GetFcService<IMixPanelAnalyticsService>();
            _measurementService = ServiceLocator.Default.ResolveType<IMeasurementService>();
            _settingsManager = ServiceLocator.Default.ResolveType<ISettingsManager>();
            _analyticsService = (IMixPanelAnalytics)ServiceLocator.Default.ResolveType(typeof(IMixPanelAnalytics));
            _authenticationProvider = (IApplicationAuthenticationProvider)ServiceLocator.Default.ResolveType(typeof(IApplicationAuthenticationProvider));
            _iUiVisualizerService = ServiceLocator.Default.ResolveType<IUIVisualizerService>();
            _applicationMessageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _assetService = this.GetServiceLocator().ResolveType<IAssetService>();
            _internetConnectivityService = fcServicesFactory.GetFcService<IInternetConnectivityService>();
            _featureToggleService = ServiceLocator.Default.ResolveType<IFeatureToggleService>();
            _assetTagClientCommunicationChannel = AssetTagClientCommunicationChannel.ClientCommunicationChanelInstance;
            ThreadSleeper = new ThreadSleeper();

            API_TOKEN = "<MIXPANEL_API_TOKEN>";
            API_SECRET = "<MIXPANEL_API_SECRET>";
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets number of rows written to DB use for Unit Test validation.
        /// </summary>
        public int RecordsWritten { get; private set; }

        /// <summary>
        /// Value to show whether New Assest Created
        /// </summary>
        public bool IsNewAssetsCreated { get; private set; }

        /// <summary>
        /// Set true by SetDownloadPreConditions and by every progress report, and set false by
        /// every completion report.
        /// </summary>
        public bool IsDownloading { get; private set; }

        /// <summary>
        /// Set when an OperationCanceledException is caught, or when every selected file of a tool
        /// download ended up in a list that is deleted.
        /// </summary>
        public bool DownloadCancelled { get; private set; }

        /// <summary>
        /// Rebuilt only by DownloadFromTool when duplicate checking is on. It holds the tool files
        /// whose downloaded copies were not found as duplicates.
        /// </summary>
        public List<IToolFile> NewFiles { get; set; }

        /// <summary>
        /// Set true only after the non-CNX path of DownloadFromTool or ImportFiles has raised
        /// DownloadCompleted. Their finally blocks read it to decide whether to raise the event
        /// again.
        /// </summary>
        public bool DownloadSuccess { get; set; }

        #endregion

        #region Methods

        /// <summary> 
        /// Gets live data from a CNX tool and returns the path of the measurement image file.
        /// </summary>
        public virtual string ImportLiveData(ITool tool, CancellationTokenSource cancellationTokenSource)
        {
            IsDownloading = true;
            string measImgFilePath = string.Empty;
            // For a non-CNX tool nothing is fetched and the empty string is returned.
            if (tool.IsCnxTool)
            {
                // IsCnxTool is what allows this cast of ToolType to ICnxToolType.
                measImgFilePath = ((ICnxToolType)tool.ToolType).GetCnxLiveDataFromTool(tool, cancellationTokenSource);

            }
            IsDownloading = false;
            return measImgFilePath;
        }

        /// <summary>
        /// Downloads into a fresh temp folder, copies the files to downloadLocation and returns the
        /// tool files that were matched to copies. It does not hash files, ask about duplicates or
        /// write to the database. On cancellation or any other failure it returns whatever list it
        /// holds at that point, which is empty when the failure came before the move.
        /// </summary>
        public async Task<IList<IToolFile>> DownloadFromToolToLocalDrive(
            ITool tool,
            IList<IToolFile> files,
            string downloadLocation)
        {
            // Startup - Unhandled exception - When mouse pointer is busy and if any exceptions occurs   
            // Cursor is not getting restored.
            SetDownloadPreConditions(tool);
            IList<IToolFile> downloadMeas = new List<IToolFile>();
            try
            {
                // Raises CancelationTaskStatus with true before the transfer starts. This method
                // does not raise it with false afterwards.
                CancelationTaskStatus?.Invoke(this, true);
                var tempLocation = "";
                // A new GUID folder under the app temp path, so each call starts from an empty
                // folder that MoveDownloadedFiles deletes once every copy has succeeded.
                tempLocation = GetTempLocation();
                var downloadedMeasurements = await PerformDownload(tool, files, tempLocation);
                ZenmeRexLogger.Logger.LogDebug("Files downloaded to temp location is " + downloadedMeasurements.Count());
                //move files to zenmerex directory.
                downloadMeas = MoveDownloadedFiles(downloadLocation, tempLocation, downloadedMeasurements, tool, files);
                ZenmeRexLogger.Logger.LogDebug("Files moved to downloaded location is " + downloadMeas.Count());
                // Log User tracking details
                LogImportActions(tool.Model);
            }
            catch (OperationCanceledException e)
            {
                DownloadCancelled = true;
                ZenmeRexLogger.Logger.LogException("DownloadFromToolToLocalDrive OperationCanceledException : ", e);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("DownloadFromToolToLocalDrive", ex);
                Mouse.OverrideCursor = null;
                // The failure message uses the DOWNLOAD_FAILED text with an empty caption. No
                // exception leaves this method.
                _applicationMessageService.ShowInformation(LanguageLookup.GetString("DOWNLOAD_FAILED"), "");
            }
            finally
            {
                // Always raises DownloadCompleted and clears the wait cursor, even after a failure
                // or cancellation.
                OnDownloadCompleted(_addMeasurementFailures);
                Mouse.OverrideCursor = null;
                _measurementService.ModelName = string.Empty;
            }
            return downloadMeas;
        }

        /// <summary>
        /// Two paths. A CNX tool goes through ProcessCnxMeasurementDownload. Any other tool
        /// downloads into a new measurement folder, sorts duplicates, imports new files and deletes
        /// skipped ones. With checkDuplicateMeasurement on, duplicates skip the dialog and NewFiles
        /// is filled. With localDrive on, copies also land in downloadLocation. Exceptions other
        /// than cancellation are logged and rethrown after the finally block runs.
        /// </summary>
        public async Task DownloadFromTool(ITool tool, IEnumerable<IToolFile> files, bool checkDuplicateMeasurement
            = false, bool localDrive = false, String downloadLocation = "")
        {
            // Startup - Unhandled exception - When mouse pointer is busy and if any exceptions occurs   
            // Cursor is not getting restored.
            IsNewAssetsCreated = false;
            SetDownloadPreConditions(tool);

            try
            {
                List<string> downloadedMeasurements = new List<string>();
                if (tool.IsCnxTool)
                {
                    downloadedMeasurements = await ProcessCnxMeasurementDownload(tool);
                }
                else
                {
                    // Count of the files the user selected. It is compared with the size of each
                    // deleted list to decide whether the whole download counts as cancelled.
                    var filesCount = files.ToList().Count;
                    // One GUID names both the local folder for this batch and the storage path
                    // built by Gets3BucketPath.
                    var newMeasDetailFolderId = Guid.NewGuid().ToString();
                    string newImportFolder = Path.Combine(_settingsManager.MeasurementsFolder, newMeasDetailFolderId);
                    //measurement files download from tool to local.
                    CancelationTaskStatus?.Invoke(this, true);
                    downloadedMeasurements = await PerformDownload(tool, files, newImportFolder, downloadedMeasurements, checkDuplicateMeasurement);

                    // Cancellation is signalled as no longer available before duplicate sorting
                    // and database import begin.
                    CancelationTaskStatus?.Invoke(this, false);

                    string s3BucketPath = Gets3BucketPath(_authenticationProvider.CurrentUser.UserId, newMeasDetailFolderId);

                    if (localDrive)
                    {
                        // files are downloaded to the sd card.  Add in the download location and new folder id, copy files to local download location from sd card and then delete files from sd card.
                        FileUtils.CreateDirectory(downloadLocation);
                        // Every file in the import folder is copied to downloadLocation under its
                        // bare name.
                        var files1 = FileUtils.GetFiles(newImportFolder);
                        foreach (var file in files1)
                        {
                            string path = GetFileName(downloadLocation, file);
                            FileUtils.Copy(file, path);
                        }
                    }
                    // return measurement with hash that already exists in db.
                    var hashes = await GetImportedInDbMeasurementDetailIDByHash(downloadedMeasurements);
                    Dictionary<MeasurementAlreadyExistsCommand, IList<string>> importStrategy = new Dictionary
                        <MeasurementAlreadyExistsCommand, IList<string>>();

                    // Three lists keyed by command. SkipAndApply and CreateNewAndApply start empty
                    // and collect duplicates, and NewFile is downloadedMeasurements itself. For
                    // example, with a, b and c downloaded and b matched in the database, NewFile
                    // becomes [a, c] and b goes to whichever list the user picks.
                    importStrategy.Add(MeasurementAlreadyExistsCommand.SkipAndApply, new List<string>());
                    importStrategy.Add(MeasurementAlreadyExistsCommand.CreateNewAndApply, new List<string>());
                    //remove files (hes already been uploaded)
                    downloadedMeasurements.RemoveAll(hashes.Keys.Contains);
                    importStrategy.Add(MeasurementAlreadyExistsCommand.NewFile, downloadedMeasurements);

                    //detect new files - they're already filtered in server, but we want to know about here, for showing correct message in UI
                    if (checkDuplicateMeasurement)
                    {
                        // Rebuilt on each duplicate-checking download, so it reflects only this
                        // batch.
                        NewFiles = new List<IToolFile>();
                        // Matches local paths to tool files by the name after the last backslash
                        // versus the name after the last slash, so a tool file counts as new only
                        // when its bare name was downloaded and not found as a duplicate.
                        files = files.ToList().FindAll(f => 
                                                            downloadedMeasurements.Exists(r => 
                                                            r.Substring(r.LastIndexOf('\\') + 1)
                                                            .Equals(f.FileName.Substring(f.FileName.LastIndexOf('/') + 1))));
                        foreach (var item in files)
                        {
                            NewFiles.Add(item);
                        }
                    }

                    _applyToRemainingDuplicates = false;
                    _commandType = MeasurementAlreadyExistsCommand.SkipAndApply;
                    int currentIndex = 0;
                    // totalCount is used only to hide the "apply to remaining" checkbox on the
                    // last duplicate.
                    int totalCount = hashes.Count;

                    if (totalCount > 0)
                    {
                        // Measurements already exists
                        foreach (var item in hashes)
                        {
                            currentIndex++;
                            // Once the user ticks "apply to remaining", every later duplicate
                            // skips the dialog and goes to the list of the last chosen command.
                            if (!_applyToRemainingDuplicates && item.Value != null && item.Value.Count > 0)
                            {
                                // Without duplicate checking, the user is asked about each
                                // duplicate. With it, each duplicate is put straight in the
                                // SkipAndApply list, and is therefore deleted.
                                if (!checkDuplicateMeasurement)
                                {
                                    //if all items are selected and apply to all UI should has been skipped
                                    var previewBytes =
                                       _measurementService.GetMeasurementDetailPreviewById(item.Value[0].MeasDetailId);
                                    var duplicateMeasurementViewModel = new MeasurementAlreadyExistsViewModel
                                    {
                                        ImageName = Path.GetFileName(item.Key),
                                        ApplyToRemainingDuplicatesVisible = currentIndex != totalCount, //don't show checkbox when evaluating last one
                                        ImageSource = GetImageSourceFromByteArray(previewBytes)
                                    };
                                    var buttonResult = _iUiVisualizerService.ShowDialog(duplicateMeasurementViewModel);
                                    // A dialog closed without a button (false) leaves the
                                    // duplicate out of every strategy list, so the file is neither
                                    // imported nor deleted.
                                    if (buttonResult != false)
                                    {
                                        _commandType = duplicateMeasurementViewModel.CommandType;
                                        _applyToRemainingDuplicates = duplicateMeasurementViewModel.ApplyToRemainingDuplicates;
                                        importStrategy[_commandType].Add(item.Key);
                                    }
                                }
                                else
                                {
                                    _commandType = MeasurementAlreadyExistsCommand.SkipAndApply;
                                    importStrategy[_commandType].Add(item.Key);
                                }
                            }
                            else
                            {
                                importStrategy[_commandType].Add(item.Key);
                            }

                        }
                    }

                    // In check mode only new files are written. For example, 2 files sent to
                    // CreateNewAndApply and 5 new files give 7 without checking and 5 with it.
                    int totalRecordsToWrite = 0;
                    if (!checkDuplicateMeasurement)
                        totalRecordsToWrite = importStrategy[MeasurementAlreadyExistsCommand.CreateNewAndApply].Count +
                                                         importStrategy[MeasurementAlreadyExistsCommand.NewFile].Count;
                    else
                    {
                        totalRecordsToWrite = importStrategy[MeasurementAlreadyExistsCommand.NewFile].Count;
                    }

                    int recordsWritten = 0;
                    // The first progress report, at 0 of the total, is raised only when something
                    // will be written.
                    if (totalRecordsToWrite > 0)
                    {
                        OnDownloadExecuting(recordsWritten, totalRecordsToWrite, LanguageLookup.GetString("PROCESSING_IMAGES"));
                    }

                    // Collects asset info for files whose import returned it. The list is kept in
                    // _lstDownloadedImageAssetInfo for the later asset assignment step.
                    List<IImageAssetInfo> lstImageAssetInfo = new List<IImageAssetInfo>();

                    foreach (var process in importStrategy)

                    {
                        // With duplicate checking on, only CreateNew files are imported;
                        // duplicates sent to CreateNewAndApply are then deleted like skipped ones.
                        if ((!checkDuplicateMeasurement && (process.Key == MeasurementAlreadyExistsCommand.CreateNewAndApply ||
                            process.Key == MeasurementAlreadyExistsCommand.NewFile)) || (checkDuplicateMeasurement && process.Key == MeasurementAlreadyExistsCommand.NewFile))
                        {
                            foreach (var filePath in process.Value)
                            {
                                // Each file is imported and awaited one at a time, so the shared
                                // image wrapper and the measurement service fields are used by one
                                // file at a time. Because the task is already awaited, reading
                                // Result does not block.
                                var importResult = ImportMeasurement_Ex(filePath, s3BucketPath, _addMeasurementFailures);
                                await importResult;
                                if (importResult != null && importResult.Result != null && importResult.Result.Item4 != null)
                                {
                                    lstImageAssetInfo.Add(
                                        new ImageAssetInfo
                                        {
                                            MeasurementId = importResult.Result.Item4.MeasurementId,
                                            ModelName = importResult.Result.Item4.ModelName,
                                            SerialNumber = importResult.Result.Item4.SerialNumber

                                        });
                                }
                                // Counts every file attempted, including those that returned no
                                // result, so progress always reaches the total.
                                recordsWritten++;
                                OnDownloadExecuting(recordsWritten, totalRecordsToWrite, LanguageLookup.GetString("PROCESSING_IMAGES"));
                            }
                        }
                        else
                        {
                            // Skipped files are removed from the measurement folder and, in
                            // localDrive mode, from downloadLocation too, found there by the same
                            // bare name.
                            foreach (var filePath in process.Value)
                            {
                                // remove failed file to import.
                                File.Delete(filePath);
                                if (localDrive)
                                {
                                    File.Delete(GetFileName(downloadLocation, filePath));
                                }
                            }
                            // If every file the user picked went to a skip list, the whole
                            // download is reported as cancelled.
                            if (process.Value.Count == filesCount)
                            {
                                DownloadCancelled = true;
                            }
                        }
                    }
                    // Exposes the number of files attempted in this run.
                    RecordsWritten = recordsWritten;
                    _lstDownloadedImageAssetInfo = lstImageAssetInfo;
                    OnDownloadCompleted(_addMeasurementFailures);
                    DownloadSuccess = true;
                }

                // Logs the analytics record for both the CNX path and the file path.
                LogImportActions(tool.Model);
            }
            catch (OperationCanceledException)
            {
                DownloadCancelled = true;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("DownloadFromTool", e);
                // The exception is rethrown as it is, after the finally block has reset the cursor
                // and the model name.
                throw;
            }
            finally
            {
                // DownloadCompleted was already raised on success, so it is raised here only on
                // failure or cancellation to avoid firing twice.
                if (!DownloadSuccess)
                {
                    OnDownloadCompleted(_addMeasurementFailures);
                }
                Mouse.OverrideCursor = null;
                _measurementService.ModelName = string.Empty;
            }
        }
        #region download
        private static string GetFileName(string downloadLocation, string filename)
        {
            // Takes the text after the last backslash, so a path with forward slashes only is
            // combined as a whole.
            var index = filename.LastIndexOf('\\') + 1;
            string fileNameOnly = filename.Substring(index); //filename without path
            // For example, "C:\t\a.is2" with "D:\out" gives "D:\out\a.is2".
            return Path.Combine(downloadLocation, fileNameOnly);
        }

        /// <summary>
        /// Deletes only after confirmation, or when the caller skips the prompt. The model text
        /// picks the path. One family of models deletes with no progress. The listed WiFi-capable
        /// models delete without progress over USB and with a progress dialog otherwise. All other
        /// models call DeleteFiles with a progress dialog and turn any exception into a
        /// device-disconnected message.
        /// </summary>
        public async Task DeleteFromTool(ITool tool, IEnumerable<IToolFile> files, bool skipConfirmationDialog = false,
            String location = "", bool zenmeRex = false, bool localDrive = false)
        {
            // Stays None unless the dialog is shown, and None does not match Yes below.
            MessageResult confirmResult = MessageResult.None;
            // When the tool is disconnected and no skip is asked for, nothing is confirmed and so
            // nothing is deleted.
            if (!skipConfirmationDialog && (tool.ToolType.IsConnected()))
            {

                confirmResult =
                    await _applicationMessageService.ShowDeleteConfirmationMessage(SaveCancelMessageButton.Yes, files.Count(), location);
            }

            if (skipConfirmationDialog || confirmResult == MessageResult.Yes)
            {
                var toolFiles = files.ToList();
                var model = tool.Model;
                // These checks match substrings, so any model string that contains the text takes
                // the same path.
                if (model.Contains("DS70"))
                {
                    await tool.DeleteFilesAsync(files, null, null);
                }
                else if (model.Contains("PTi120") || model.Contains("TiS20+") || model.Contains("TiS55+") || model.Contains("TiS75+"))
                {
                    //Progressbar UI for delete isnt displaying for PTi120 & Tis* over WiFi
                    if (tool.Channel == CommunicationChannel.USB)
                    {
                        await tool.DeleteFilesAsync(files, null, null);
                    }
                    else
                    {
                        // This token source belongs to the progress dialog. DeleteFilesAsync only
                        // receives UpdateProgress as its progress callback.
                        var progressCts = new CancellationTokenSource();
                        InitProgressBar(progressCts);
                        try
                        {
                            await tool.DeleteFilesAsync(files, null, UpdateProgress);
                        }
                        finally
                        {
                            // Runs even when the delete throws. The exception then still leaves
                            // the method, but the dialog is closed and the field is cleared so
                            // UpdateProgress stops forwarding.
                            await _progressbar?.CancelAndCloseViewModel();
                            _progressbar = null;
                        }
                    }
                }
                else
                {
                    //Progressbar UI for delete isnt displaying for PTi120 & Tis* over WiFi
                    var progressCts = new CancellationTokenSource();
                    InitProgressBar(progressCts);

                    try
                    {
                        // Any failure while deleting is reported as a disconnected device.
                        await tool.DeleteFiles(toolFiles, UpdateProgress, progressCts);
                    }
                    catch (Exception ex)
                    {
                        ShowDeviceDisconnectedMessage();
                    }
                    // The dialog is closed after success or after the disconnected message.
                    await _progressbar?.CancelAndCloseViewModel();
                    _progressbar = null;
                }
            }

        }

        private void ShowDeviceDisconnectedMessage()
        {
            var message = LanguageLookup.GetString("DEVICE_DISCONNECTED_MESSAGE");
            var caption = LanguageLookup.GetString("DEVICE_DISCONNECTED_TITLE");
            _applicationMessageService.ShowCloseDialog(message, caption, MessageButton.OK, MessageImage.Information);
        }
        #region progressBar

        private void UpdateProgress(int currentCount, int totalCount)
        {
            // Progress only reaches a dialog that InitProgressBar opened; other calls are ignored.
            if (_progressbar == null)
            {
                return;
            }
            // The values are posted to the UI thread. A failure while setting them is logged and
            // does not reach the tool's delete call.
            AsyncUtils.ExecuteOnAsyncUIThread(() =>
            {

                try
                {
                    _progressbar.TotalCount = totalCount;
                    _progressbar.CurrentCount = currentCount;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateProgress : ", ex);
                }
            });


        }

        /// <summary>
        /// The view model is assigned before the dialog is queued on the UI thread, so
        /// UpdateProgress can write to it as soon as the delete starts. The wait cursor is cleared
        /// so that it does not sit over the dialog.
        /// </summary>
        private void InitProgressBar(CancellationTokenSource cts)
        {
            var caption = LanguageLookup.GetString("DELETETING_MEASUREMENTS");
            _progressbar = new ProgressDialogViewModel(cts, caption, true, true);

            AsyncUtils.ExecuteOnAsyncUIThread(() =>
            {

                Mouse.OverrideCursor = null;
                _iUiVisualizerService.ShowDialog(_progressbar);
            });


        }
        #endregion
        #endregion


        /// <summary>
        /// Imports the given measurement files into the measurements folder and database.
        /// </summary>
        /// <param name="files"></param>
        public async void ImportFiles(IEnumerable<string> files)
        {
            // A null or empty input returns before any state is reset or any event is raised.
            if (files == null || !files.Any())
                return;
            #region download
            IsNewAssetsCreated = false;
            // Does the reset that SetDownloadPreConditions does for tool downloads, minus the
            // tool-specific parts and the wait cursor.
            _cancellationTokenSource = new CancellationTokenSource();
            DownloadCancelled = false;
            DownloadSuccess = false;
            InitMeasurementFailures();
            var downloadedMeasurements = new List<string>();
            #endregion

            try
            {
                // A copy of the input. Thumbnail paths are appended to this copy and not to the
                // caller's sequence.
                var measurementFiles = files.ToList();

                var destinationFolder = _settingsManager.MeasurementsFolder;
                var guid = Guid.NewGuid().ToString();
                // Every file of this import goes into one GUID folder under the measurements
                // folder. The same GUID forms the storage path.
                var measDetailsFolder = Path.Combine(destinationFolder, guid);
                FileUtils.CreateDirectory(measDetailsFolder);
                // Read by GetOriginalFilePathForCurrentFile to find the source file whose creation
                // time becomes the capture date.
                _measurementService.OriginalFilePaths = measurementFiles;
                string s3BucketPath = Gets3BucketPath(_authenticationProvider.CurrentUser.UserId, guid);

                CheckIfThumbFilesAreNeededForPreview(files, measurementFiles);

                // Copy measurements to measurement folder for all import files.
                // and add to importFiles .
                foreach (var importFile in measurementFiles)
                {
                    var destinationFile = Path.Combine(measDetailsFolder, Path.GetFileName(importFile));
                    // Checking the .IS2 name as well catches an .irb and an .is2 with the same
                    // base name, because the .irb is stored as .IS2.
                    if (File.Exists(destinationFile) || File.Exists(Path.ChangeExtension(destinationFile, ".IS2")))
                    {
                        // A file of the same name was already copied; keep both by using a separate subfolder.
                        var subFolder = Path.Combine(measDetailsFolder, Guid.NewGuid().ToString());
                        FileUtils.CreateDirectory(subFolder);
                        destinationFile = Path.Combine(subFolder, Path.GetFileName(importFile));
                    }

                    try
                    {
                        // If extension is .irb, then convert irb file to IS2 file format
                        if (Path.GetExtension(importFile).ToUpper() == ".IRB")
                        {
                            // The target name is set to .IS2 before the conversion. It is passed
                            // by ref, so the path added to the list is whatever the converter
                            // leaves in it.
                            destinationFile = Path.ChangeExtension(destinationFile, ".IS2");
                            // IRB files are converted to IS2 instead of being copied; if
                            // conversion fails the file is silently left out.
                            bool isConvertFileFormat = ImageLoader.ImportIRBFile(importFile, ref destinationFile, null, false);
                            if (isConvertFileFormat)
                            {
                                FileUtils.RemoveReadOnlyAttribute(destinationFile);
                                downloadedMeasurements.Add(destinationFile);
                            }
                        }
                        else
                        {
                            FileUtils.CopyAndOverwrite(importFile, destinationFile, true);
                            // Copies only TextNote.txt from the source's MetaData folder, one
                            // level up, and never overwrites an existing note.
                            CreateMetaDataDirectory(destinationFile, importFile);
                            // defect measurement call to MetaData\Voice.Wav fails
                            FileUtils.RemoveReadOnlyAttribute(destinationFile);
                            downloadedMeasurements.Add(destinationFile);

                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed copy or conversion removes any partial destination file. Only
                        // that file is skipped, and the loop goes on to the next one.
                        FileUtils.DeleteFile(destinationFile);
                        ZenmeRexLogger.Logger.LogException("ImportFiles_1", ex);
                    }
                }

                // remove unnessasary thumb files name.
                if (_thumbFilesAdded)
                {
                    // Thumbnail files are copied along with their .avi for previews but are not
                    // imported as measurements themselves.
                    downloadedMeasurements.RemoveAll(x => x.EndsWith(".thumb"));
                }

                var hashes = await GetImportedInDbMeasurementDetailIDByHash(downloadedMeasurements);

                Dictionary<MeasurementAlreadyExistsCommand, IList<string>> importStrategy = new Dictionary
                    <MeasurementAlreadyExistsCommand, IList<string>>();

                importStrategy.Add(MeasurementAlreadyExistsCommand.SkipAndApply, new List<string>());
                importStrategy.Add(MeasurementAlreadyExistsCommand.CreateNewAndApply, new List<string>());

                //remove files (he's already been uploaded)
                downloadedMeasurements.RemoveAll(hashes.Keys.Contains);
                importStrategy.Add(MeasurementAlreadyExistsCommand.NewFile, downloadedMeasurements);

                _applyToRemainingDuplicates = false;
                _commandType = MeasurementAlreadyExistsCommand.SkipAndApply;
                int currentIndex = 0;
                int totalCount = hashes.Count;

                if (totalCount > 0)
                {
                    // Measurements already exists
                    foreach (var item in hashes)
                    {
                        currentIndex++;
                        // Unlike DownloadFromTool, there is no check mode here. Each duplicate
                        // gets the dialog unless "apply to remaining" was ticked earlier.
                        if (!this._applyToRemainingDuplicates && item.Value != null && item.Value.Count > 0)
                        {
                            //if all items are selected and apply to all UI should has been skipped
                            var previewBytes =
                                _measurementService.GetMeasurementDetailPreviewById(item.Value[0].MeasDetailId);
                            // The duplicate dialog must run on the UI thread because this method
                            // continues after awaits on worker threads.
                            AsyncUtils.ExecuteOnUIThread(() =>
                            {
                                var duplicateMeasurementViewModel = new MeasurementAlreadyExistsViewModel
                                                                    {
                                        ImageName = Path.GetFileName(item.Key),
                                        ApplyToRemainingDuplicatesVisible = currentIndex != totalCount, //don't show checkbox when evaluating last one
                                        ImageSource = GetImageSourceFromByteArray(previewBytes)
                                    };

                                var buttonResult = _iUiVisualizerService.ShowDialog(duplicateMeasurementViewModel);
                                if (buttonResult != false)
                                {

                                    _commandType = duplicateMeasurementViewModel.CommandType;
                                    _applyToRemainingDuplicates = duplicateMeasurementViewModel.ApplyToRemainingDuplicates;
                                    importStrategy[_commandType].Add(item.Key);
                                }
                            });
                        }
                        else
                        {
                            importStrategy[_commandType].Add(item.Key);
                        }

                    }
                }

                // For example, 1 file sent to CreateNewAndApply plus 4 new files gives 5 records,
                // with progress reported from 0 to 5.
                int totalRecordsToWrite = importStrategy[MeasurementAlreadyExistsCommand.CreateNewAndApply].Count +
                                          importStrategy[MeasurementAlreadyExistsCommand.NewFile].Count;


                int recordsWritten = 0;
                if (totalRecordsToWrite > 0)
                {
                    OnDownloadExecuting(recordsWritten, totalRecordsToWrite, LanguageLookup.GetString("UPDATING_DATABASE"));
                }

                List<IImageAssetInfo> lstImageAssetInfo = new List<IImageAssetInfo>();

                foreach (var process in importStrategy)

                {
                    if (process.Key == MeasurementAlreadyExistsCommand.CreateNewAndApply ||
                        process.Key == MeasurementAlreadyExistsCommand.NewFile)
                    {
                        foreach (var filePath in process.Value)
                        {
                            // Cancelling stops before the next file and returns at once; the
                            // finally block still raises DownloadCompleted because DownloadSuccess
                            // is false.
                            if (_cancellationTokenSource.IsCancellationRequested)
                              return;
                            var importResult = ImportMeasurement_Ex(filePath, s3BucketPath, _addMeasurementFailures);
                            await importResult;
                            if (importResult != null && importResult.Result != null && importResult.Result.Item4 != null)
                            {
                                lstImageAssetInfo.Add(
                                    new ImageAssetInfo
                                    {
                                        MeasurementId = importResult.Result.Item4.MeasurementId,
                                        ModelName = importResult.Result.Item4.ModelName,
                                        SerialNumber = importResult.Result.Item4.SerialNumber

                                    });
                            }
                            recordsWritten++;
                            OnDownloadExecuting(recordsWritten, totalRecordsToWrite, LanguageLookup.GetString("UPDATING_DATABASE"));
                        }
                    }
                    else
                    {
                        // Only the copies in the measurement folder are deleted. The user's source
                        // files are left in place.
                        foreach (var filePath in process.Value)
                        {
                            // remove failed file to import.
                            File.Delete(filePath);
                        }
                    }
                }
                // Runs before the completion event and the confirmation. It can block in
                // AssetTagProcess's polling wait while the server works through the tags.
                AssetTagProcess(lstImageAssetInfo);
                OnDownloadCompleted(_addMeasurementFailures);
                DownloadSuccess = true;
                // Failures of every reason are summed, and the dialog shows written minus failed,
                // e.g. 10 written and 2 failed shows 8 imported.
                int totalCount1 = _addMeasurementFailures.Values.Sum((List<string> list) => list.Count);
                // The third argument is the number of measurements that produced asset info.
                // ShowConfirmationOnImportFiles prints it in the asset lines.
                ShowConfirmationOnImportFiles(recordsWritten, totalCount1, lstImageAssetInfo.Count);
                // ModelName holds the value set by the last image loaded in ImportMeasurement_Ex,
                // so the analytics record carries that model.
                LogImportActions(_measurementService.ModelName);

            }
            catch (OperationCanceledException)
            {
                DownloadCancelled = true;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("ImportFiles", e);
            }
            finally
            {
                // Clears the asset counters used by the confirmation, so the next import starts
                // from zero.
                _newAssetsCreated = 0;
                _isMeasurementsAssignedToAssets = false;
                if (!DownloadSuccess)
                {
                    OnDownloadCompleted(_addMeasurementFailures);
                }
            }


        }


        /// <summary>
        /// Cancel download.
        /// </summary>
        public void CancelDownload()
        {
            // DownloadCompleted is raised at once, even while the import loop is still finishing
            // the current file.
            _cancellationTokenSource?.Cancel();
            // The token is observed by the ImportFiles loop and by the tool download calls that
            // received it.
            OnDownloadCompleted(_addMeasurementFailures);
        }


        /// <summary>
        /// Used only for the 5-second waits in AssetTagProcess.
        /// </summary>
        public IThreadSleeper ThreadSleeper { get; set; }
        #region Assets

        public void AssignDownloadedMesurementToAssets()
        {
            // Requires a completed DownloadFromTool; the list is null until one has set it.
            OnDownloadExecuting(0, _lstDownloadedImageAssetInfo.Count, "Asset Assignment");
            // With an empty list, no asset work is done, but progress, NewAssetsCount and
            // DownloadCompleted are still set and raised.
            if (_lstDownloadedImageAssetInfo.Any())
            {
                AssetTagProcess(_lstDownloadedImageAssetInfo);
            }
            // Copies the distinct-serial count that CreateAssetTags computed.
            NewAssetsCount = _newAssetsToCreate;
            OnDownloadCompleted(_addMeasurementFailures);
            _newAssetsCreated = 0;
        }

        public int NewAssetsCount { get; private set; }

        #endregion
        #region Events

        /// <summary>
        /// Carries the current count, the total count and an operation label such as "Asset
        /// Assignment".
        /// </summary>
        public event EventHandler<Tuple<int, int, string>> DownloadExecuting;

        /// <summary>
        /// Subscribers receive the live failure dictionary held by the service. A later run
        /// replaces that field with a new dictionary rather than clearing this one.
        /// </summary>
        public event EventHandler<Dictionary<AddMeasurementFailureReason, List<string>>> DownloadCompleted;

        /// <summary>
        /// True while a transfer can be cancelled and false once it cannot.
        /// </summary>
        public event EventHandler<bool> CancelationTaskStatus;

        #endregion

        #region Event invokation

        protected virtual void OnDownloadExecuting(int currentDownloadIndex, int totalDownloadCount, string operation)
        {
            // Every progress report also marks the service as downloading, including the asset
            // assignment reports.
            IsDownloading = true;
            DownloadExecuting?.Invoke(this, new Tuple<int, int, string>(currentDownloadIndex, totalDownloadCount, operation));
        }

        protected virtual void OnDownloadCompleted(Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures)
        {
            IsDownloading = false;
            DownloadCompleted?.Invoke(this, addMeasurementFailures);
        }
        #endregion
        /// <summary>
        /// Display result box according to completed task, New asset has been to created or not. 
        /// Assigned to existing asset.
        /// </summary>
        /// <param name="recordsWritten"></param>
        /// <param name="importFailed"></param>
        private void ShowConfirmationOnImportFiles(int recordsWritten, int importFailed, int measurementsCount)
        {
            if (_newAssetsCreated > 0)
            {
                AsyncUtils.ExecuteOnUIThread(()
                   =>
                {
                    var assigneAssetText = measurementsCount.ToString() + " " + LanguageLookup.GetString("MEASUREMENTS_ASSIGNED_ASSSETS") + " " + LanguageLookup.GetString("AND")
                       + " " + _newAssetsCreated.ToString() + " " + LanguageLookup.GetString("NEW_ASSSETS_CREATED");
                    _applicationMessageService.Show((recordsWritten - importFailed).ToString() + " " + LanguageLookup.GetString("FILES_IMPORTED") + "\n" + assigneAssetText, LanguageLookup.GetString("MEASUREMENTS_IMPORTED"), MessageButton.OK, MessageImage.Information);
                });
            }
            else if (_isMeasurementsAssignedToAssets)
            {
                AsyncUtils.ExecuteOnUIThread(()
                 =>
                {
                    var assigneAssetText = measurementsCount.ToString() + " " + LanguageLookup.GetString("MEASUREMENTS_ASSIGNED_ASSSETS");
                    _applicationMessageService.Show((recordsWritten - importFailed).ToString() + " " + LanguageLookup.GetString("FILES_IMPORTED") + "\n" + assigneAssetText, LanguageLookup.GetString("MEASUREMENTS_IMPORTED"), MessageButton.OK, MessageImage.Information);
                });
            }
            else
            {
                AsyncUtils.ExecuteOnUIThread(()
                 =>
                {
                    _applicationMessageService.Show((recordsWritten - importFailed).ToString() + " " + LanguageLookup.GetString("FILES_IMPORTED"), LanguageLookup.GetString("MEASUREMENTS_IMPORTED"), MessageButton.OK, MessageImage.Information);
                });

            }
        }


        /// <summary>
        /// Looks for the original's note under MetaData\&lt;name without extension&gt; in the
        /// folder returned for the original's grandparent. It writes the note under the same
        /// relative path beside the copy. The name match is case-insensitive, and the destination
        /// is always named TextNote.txt.
        /// </summary>
        private void CreateMetaDataDirectory(string destinationFile, string originalFile)
        {
            var parentFolder = FileUtils.GetParentFolderFullPath(destinationFile);
            var gParentFolder = FileUtils.GetGrandParentFullPath(originalFile);
            var originalFileNameWithoutExt = Path.GetFileNameWithoutExtension(originalFile);
            var originalMetaDataDir = Path.Combine(gParentFolder, "MetaData", originalFileNameWithoutExt);
            string[] metaDataFiles = null;
            if (Directory.Exists(originalMetaDataDir))
            {
                metaDataFiles = Directory.GetFiles(originalMetaDataDir);
            }

            if (metaDataFiles != null && metaDataFiles.Any())
            {
                foreach (var metaData in metaDataFiles)
                {
                    if (Path.GetFileName(metaData).ToLower() == "textnote.txt")
                    {
                        var metaDataDirectory = Path.Combine(parentFolder, "MetaData", originalFileNameWithoutExt);
                        if (!Directory.Exists(metaDataDirectory))
                        {
                            Directory.CreateDirectory(metaDataDirectory);
                        }
                        var destPath = Path.Combine(metaDataDirectory, "TextNote.txt");
                        if (!File.Exists(destPath))
                        {
                            FileUtils.CopyAndOverwrite(metaData, destPath, true);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Assignment of asset by existing asset tags on imported measurements list.
        /// </summary>
        private void AssetTagProcess(List<IImageAssetInfo> lstImageAssetInfo)
        {
            try
            {
                // Handlers are attached before the server connection opens so no response is
                // missed, and removed in finally so repeated imports don't stack handlers.
                _assetTagClientCommunicationChannel.ServerResponseEvent += ClientCommunicationChanelInstance_ServerResponseEvent;
                _assetTagClientCommunicationChannel.ServerProgressResponseEvent += ClientCommunicationChanelInstance_ServerProgressResponseEvent;
                if (lstImageAssetInfo.Any() && _internetConnectivityService.CheckForInternetConnection())
                {
                    _totalAssetsAssignedCount = lstImageAssetInfo.Count;
                    _currentAssetsCount = 0;
                    _isAssignAssetInProgress = true;
                    // Measurements whose serial already has an asset are assigned inside this
                    // call. Only the others come back as tags to create.
                    List<ZenmeRex.ModelEntities.Assets.IAssetTagDetail> assetTags = AssignAssetToMeasurement(lstImageAssetInfo);
                    CreateAssetTags(assetTags);
                    if (_assetAssignServerConnectionSuccess)
                    {
                        OnDownloadExecuting(_currentAssetsCount, _totalAssetsAssignedCount, "Asset Assignment");
                        // Polls every 5 seconds until the server response event clears the flag,
                        // and stops waiting after a minute with no response or progress.
                        int lastAssetsCount = -1, idlePolls = 0;
                        // For example, if the count stays at 4 across twelve consecutive polls,
                        // idlePolls reaches 12 and the loop exits after about 60 seconds. Any
                        // change in the count resets idlePolls to 0.
                        while (_isAssignAssetInProgress && idlePolls < 12)
                        {
                            ThreadSleeper.Sleep(5000);
                            idlePolls = _currentAssetsCount == lastAssetsCount ? idlePolls + 1 : 0;
                            lastAssetsCount = _currentAssetsCount;
                        }
                        // Both flags are cleared so that a later run starts waiting afresh.
                        _isAssignAssetInProgress = false;
                        _assetAssignServerConnectionSuccess = false;
                    }
                }
            }
            finally
            {
                _assetTagClientCommunicationChannel.ServerResponseEvent -= ClientCommunicationChanelInstance_ServerResponseEvent;
                _assetTagClientCommunicationChannel.ServerProgressResponseEvent -= ClientCommunicationChanelInstance_ServerProgressResponseEvent;
            }
        }
        private void ClientCommunicationChanelInstance_ServerResponseEvent(object sender, EventArgs e)
        {
            // Ends the polling wait in AssetTagProcess.
            _isAssignAssetInProgress = false;
        }
        private void ClientCommunicationChanelInstance_ServerProgressResponseEvent(object sender, EventArgs e)
        {
            // Each server progress event counts as one new asset and one more processed
            // measurement. A progress report is raised only while the wait is still running.
            _newAssetsCreated++;
            IsNewAssetsCreated = true;
            _currentAssetsCount++;
            if (_isAssignAssetInProgress)
            {
                OnDownloadExecuting(_currentAssetsCount, _totalAssetsAssignedCount, "Asset Assignment");
            }
        }

        #region Private methods

        /// <summary>
        /// Shows a CNX progress dialog, lets the tool choose what to download, and passes the
        /// result to the CNX measurement service. It then shows a success or failure message and
        /// raises DownloadCompleted. A cancelled run closes the dialog and returns without a
        /// message or a completion event.
        /// </summary>
        private async Task<List<string>> ProcessCnxMeasurementDownload(ITool tool)
        {
            CnxDownloadProgressViewModel cnxDownloadProgressViewModel = new CnxDownloadProgressViewModel(string.Format(LanguageLookup.GetString("CNX_TOOL_DOWNLOAD_PROGRESS_HEADER"), tool.Model));
            AsyncUtils.ExecuteOnAsyncUIThread(() => _iUiVisualizerService.ShowDialog(cnxDownloadProgressViewModel));
            // An empty file list and an empty folder are passed, so the tool call itself decides
            // which data to fetch and where to put it.
            var downloadedMeasurements = await tool.DownloadFile_Ex(new List<string>(), "", _addMeasurementFailures, _cancellationTokenSource, OnDownloadExecuting);

            if (_cancellationTokenSource.IsCancellationRequested)
            {
                cnxDownloadProgressViewModel.CloseViewModel(false);
                return downloadedMeasurements;
            }

            bool isSuccess = false;


            // The second downloaded entry must exist and be non-empty before CNX data is
            // processed; otherwise the download counts as failed.
            if (downloadedMeasurements.Count > 1 && !string.IsNullOrEmpty(downloadedMeasurements[1]))
            {
                isSuccess = ServiceLocator.Default.ResolveType<IFcServicesFactory>().GetFcService<ICnxMeasurementService>().ProcessEeVeeData(downloadedMeasurements, _cancellationTokenSource);
            }

            IsDownloading = false;
            cnxDownloadProgressViewModel.CloseViewModel(false);
            cnxDownloadProgressViewModel = null;
            // The message caption uses tool.Name, whereas the progress dialog header uses
            // tool.Model.
            var toolHeader = string.Format(LanguageLookup.GetString("CNX_TOOL_DOWNLOAD_PROGRESS_HEADER"), tool.Name);

            if (isSuccess)
            {
                await AsyncUtils.ExecuteOnAsyncUIThread(() =>
                {
                    Mouse.OverrideCursor = null;
                    _applicationMessageService.ShowInformation(LanguageLookup.GetString("DOWNLOAD_SUCCESSFUL"), toolHeader);
                });
            }
            else
            {
                await AsyncUtils.ExecuteOnAsyncUIThread(() =>
                {
                    Mouse.OverrideCursor = null;
                    _applicationMessageService.ShowInformation(LanguageLookup.GetString("DOWNLOAD_FAILED"), toolHeader);
                });
            }
            OnDownloadCompleted(_addMeasurementFailures);
            return downloadedMeasurements;
        }

        private void LogImportActions(string CameraModel)
        {
            // The record is handed to LogAsync without being awaited here.
            LogTrack logTrack = GetLogTrack(CameraModel);

            // Save to mix panel log
            _analyticsService.LogAsync(LogTypes.UserTracking, logTrack);
        }

        /// <summary>
        /// Merges the super, product and tool properties with a set of flags. The flags are fixed
        /// values and do not reflect per-file results.
        /// </summary>
        private LogTrack GetLogTrack(string CameraModel)
        {
            LogTrack logTrack = new LogTrack
            {
                Event = SAVE_MEASUREMENT
            };

            // Setting Properties
            Dictionary<string, object> superProps = new Dictionary<string, object>();

            superProps.AddRange(_mixPanelService.GetSuperSetInformation(), true);
            superProps.AddRange(_mixPanelService.GetProductInformation(), true);
            superProps.AddRange(_mixPanelService.GetToolsInformation(new List<Tuple<string, string>> { new Tuple<string, string>(CameraModel, string.Empty) }), true);
            superProps.Add("Successfully Saved", true);
            superProps.Add("Save Error", false);
            superProps.Add("Added Notes", false);
            superProps.Add("Added Voicenote", false);
            superProps.Add("Added Work Order", false);
            superProps.Add("Added Asset", false);
            logTrack.Properties = superProps;

            return logTrack;
        }

        /// <summary>
        /// Runs on the thread pool. It sets the capture date and model name on the shared
        /// measurement service, loads the file into the shared image wrapper, and then unloads and
        /// disposes it. Callers await each call before starting the next.
        /// </summary>
        private async Task<Tuple<string, string, string, IImageAssetInfo>> ImportMeasurement_Ex(string filePath, string s3BucketPath,
            Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures)
        {
            return await Task.Run(() =>
            {
                Tuple<string, string, string, IImageAssetInfo> returnValue = null;
                IImageAssetInfo assetInfo = null;

                // The bare name after the last backslash is the key into _filesWithCaptureDate.
                string fileName = filePath.Substring(filePath.LastIndexOf('\\') + 1);
                string extn = Path.GetExtension(filePath).ToUpper();

                DateTime capturedTime;
                // Capture dates taken from the tool's file list win; otherwise, for these formats,
                // the original file's creation time is used.
                if (_filesWithCaptureDate.TryGetValue(fileName, out capturedTime))
                {
                    _measurementService.MeasurementCaptureDate = capturedTime;
                }
                else if (extn == ".JPG" || extn == ".BMP" || extn == ".AVI" || extn == ".MP4" || extn == ".PNG")
                {
                    // Uses the creation time of the source file that
                    // GetOriginalFilePathForCurrentFile finds by bare name, not the time of the
                    // copied file.
                    _measurementService.MeasurementCaptureDate = File.GetCreationTime(GetOriginalFilePathForCurrentFile(filePath));
                }

                var accessWrapper = IsiImageWrapper.Instance;
                accessWrapper.LoadImage(filePath);
                if (accessWrapper.IsiImage != null)
                {
                    // Stays null when the image has no info wrapper.
                    _measurementService.ModelName = accessWrapper.ImageInfoWrapper?.Model;
                }


                var resCode = ImportFileResult.Success;
                var fileName1 = Path.GetFileName(filePath);
                // resCode is fixed to Success just above, so only the Success branch runs here and
                // no failure reason is recorded by this switch as written.
                switch (resCode)
                {
                    case ImportFileResult.NewerFileVersion:
                        addMeasurementFailures[AddMeasurementFailureReason.FailedNewFile].Add(fileName1);
                        break;
                    case ImportFileResult.FailedReadingCameraSerialNumber:
                        addMeasurementFailures[AddMeasurementFailureReason.FailedToReadSerial].Add(fileName1);
                        break;
                    case ImportFileResult.Success:
                        break;
                    default:
                        if (!File.Exists(filePath))
                        {
                            addMeasurementFailures[AddMeasurementFailureReason.ImportFailedFileDoesNotExist].Add(fileName1);
                        }
                        else
                        {
                            addMeasurementFailures[AddMeasurementFailureReason.ImportFailedFileCorrupted].Add(fileName1);
                        }

                        break;
                }

                // returnValue starts as null and nothing above assigns it, so this block is
                // skipped and the method returns null; callers then add no asset info for the
                // file.
                if (returnValue != null)
                {
                    if (!_featureToggleService.IsFeatureToBeToggled("Asset Tagging"))
                    {
                        assetInfo = accessWrapper.AssetInfo;
                    }
                    // Measurements (SVA)Unable to assign same asset to another if the images are similar 
                    if (assetInfo != null && !string.IsNullOrEmpty(assetInfo.SerialNumber))
                    {
                        assetInfo.MeasurementId = returnValue.Item3;
                        returnValue = new Tuple<string, string, string, IImageAssetInfo>(returnValue.Item1,
                            returnValue.Item2, returnValue.Item3, assetInfo);

                    }
                    else
                    {
                        returnValue = new Tuple<string, string, string, IImageAssetInfo>(returnValue.Item1,
                            returnValue.Item2, returnValue.Item3, null);

                    }
                }
                // The wrapper is a shared instance, so the image is unloaded before disposal so
                // the next file starts clean.
                accessWrapper.UnLoadImage();
                accessWrapper.Dispose();

                return returnValue;
            });
        }

        /// <summary>
        /// Gets the already imported measurement details of the given files, matched by file hash.
        /// </summary>
        /// <param name="fileNames">Files to look up</param>
        private async Task<IDictionary<string, List<ZenmeRex.ModelEntities.Measurements.IMeasurementDetailHashData>>> GetImportedInDbMeasurementDetailIDByHash(IList<string> fileNames)
        {
            return await Task.Run(() =>
            {
                IDictionary<string, List<ZenmeRex.ModelEntities.Measurements.IMeasurementDetailHashData>> result = new ConcurrentDictionary<string, List<ZenmeRex.ModelEntities.Measurements.IMeasurementDetailHashData>>();
                IDictionary<string, string> filenameToHash = new Dictionary<string, string>();
                foreach (var fileName in fileNames)
                {
                    // Files that no longer exist are not hashed and so never reported as
                    // duplicates.
                    if (File.Exists(fileName))
                    {
                        filenameToHash.Add(fileName, FileUtils.ComputeMD5Hash(fileName));
                    }
                }
                var measurementDetailHashData = _measurementService.GetAllMeasurementDetailHashDataByUserAndHashes(ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>().CurrentUser.UserId, filenameToHash.Values.ToList());
                foreach (KeyValuePair<string, string> filenameFileHash in filenameToHash)
                {
                    List<ZenmeRex.ModelEntities.Measurements.IMeasurementDetailHashData> list = null;
                    // NotApproved records are dropped, so a file whose only matches are unapproved
                    // is treated as new.
                    if (measurementDetailHashData.TryGetValue(filenameFileHash.Value, out list) && list != null)
                    {
                        // The list returned by the service is filtered in place.
                        list.RemoveAll((ZenmeRex.ModelEntities.Measurements.IMeasurementDetailHashData d) => d.ObjectStatus == ZenmeRex.ModelEntities.ObjectStatus.NotApproved);
                        if (list.Count > 0)
                        {
                            if (!result.ContainsKey(filenameFileHash.Key))
                            {
                                result.Add(filenameFileHash.Key, list);
                            }
                            else
                            {
                                result[filenameFileHash.Key].AddRange(list);
                            }
                        }
                    }
                }
                return result;
            });
        }


        /// <summary>
        /// Returns null when the bytes cannot be decoded, including when previewBytes is null,
        /// because the MemoryStream constructor throws and the exception is caught. The dialog then
        /// shows no image.
        /// </summary>
        private System.Windows.Media.ImageSource GetImageSourceFromByteArray(byte[] previewBytes)
        {
            try
            {
                using (var ms = new MemoryStream(previewBytes))
                {
                    var image = new System.Windows.Media.Imaging.BitmapImage();
                    image.BeginInit();
                    image.StreamSource = ms;
                    // OnLoad reads the whole image before the using block disposes the stream;
                    // without it the returned bitmap would hold a closed stream.
                    image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    image.EndInit();
                    return image;
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GetImageSourceFromByteArray", e);
                return null;
            }
        }

        private void InitMeasurementFailures()
        {
            // A new dictionary replaces the old one, so handlers that kept an earlier
            // DownloadCompleted argument still hold the previous run's lists.
            _addMeasurementFailures = new Dictionary<AddMeasurementFailureReason, List<string>>
                                         {
                                             { AddMeasurementFailureReason.None, new List<string>() },
                                             { AddMeasurementFailureReason.ImportFailedFileCorrupted, new List<string>() },
                                             { AddMeasurementFailureReason.FailedToReadSerial, new List<string>() },
                                             { AddMeasurementFailureReason.ImportFailedFileDoesNotExist, new List<string>() },
                                             { AddMeasurementFailureReason.FailedNewFile, new List<string>() }
                                         };
        }

        private string Gets3BucketPath(string userID, string newFolderID)
        {
            // The key is user ID then folder GUID, e.g. "u1/3f2a...".
            return userID + "/" + newFolderID;
        }


        /// <summary>
        /// For example, "C:\v\clip.avi" looks for "C:\v\clip.thumb". Replace changes every ".avi"
        /// in the path, so a folder name containing ".avi" changes too.
        /// </summary>
        private void CheckIfThumbFilesAreNeededForPreview(IEnumerable<string> files, List<string> filenames)
        {
            foreach (var file in files)
            {
                if (file.EndsWith(".avi"))
                {
                    // The thumb file sits next to the .avi with the same name; only a lowercase
                    // ".avi" ending is matched.
                    var thumnailFile = file.Replace(".avi", ".thumb");
                    if (File.Exists(thumnailFile))
                    {
                        filenames.Add(thumnailFile);
                        _thumbFilesAdded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the bare names of .avi, .jpg and .bmp tool files, matched case-insensitively, to
        /// the files' modified dates.
        /// </summary>
        private Dictionary<string, DateTime> GetFilesWithCaptureDate(IEnumerable<IToolFile> files)
        {
            Dictionary<string, DateTime> filesCapturedDate = new Dictionary<string, DateTime>();
            foreach (var file in files)
            {
                var currentFile = file.FileName;
                var isMatchedToSupportedFiles = currentFile.ToLower().EndsWith(".avi") ||
                    currentFile.ToLower().EndsWith(".jpg") ||
                    currentFile.ToLower().EndsWith(".bmp");

                if (isMatchedToSupportedFiles)
                {
                    var key = Path.GetFileName(file.FileName);
                    // Two tool files with the same bare name make Add throw a duplicate-key
                    // exception.
                    filesCapturedDate.Add(key, file.ModifiedDate);
                }
            }
            return filesCapturedDate;
        }

        /// <summary>
        /// Returns the first original path whose bare name matches the copy. It returns an empty
        /// string when a list exists but nothing matches, and the destination path itself when no
        /// originals were recorded. For example, "M\g\a.jpg" finds "C:\pics\a.jpg".
        /// </summary>
        private string GetOriginalFilePathForCurrentFile(string destinationFilePath)
        {
            var originalFilePath = string.Empty;
            var fileNameFromDestFilePath = destinationFilePath.Substring(destinationFilePath.LastIndexOf('\\') + 1);

            if (_measurementService.OriginalFilePaths != null && _measurementService.OriginalFilePaths.Any())
            {
                foreach (var currentFilePAth in _measurementService.OriginalFilePaths)
                {
                    var computedFileName = currentFilePAth.Substring(currentFilePAth.LastIndexOf('\\') + 1);
                    if (computedFileName == fileNameFromDestFilePath)
                    {
                        originalFilePath = currentFilePAth;
                        break;
                    }
                }

                return originalFilePath;
            }

            return destinationFilePath;
        }

        /// <summary>
        /// The res argument is always replaced by the tool call's result. In check mode, the
        /// DownloadFile_Ex call shows the CHECKING_NEWFILES label, and otherwise an empty label.
        /// </summary>
        private async Task<List<string>> PerformDownload(
            ITool tool,
            IEnumerable<IToolFile> files,
            string newImportFolder,
            List<string> res = null,
            bool checkDuplicateMeasurement = false)
        {
            var filesList = files.ToList();
            FileUtils.CreateDirectory(newImportFolder);
            var fileNames = filesList.Select(f => f.FileName).ToList();

            // Latency is slow for PocketThermalImager.
            //get the latest image files for pocket thermal imager..
            if (checkDuplicateMeasurement)
            {
                if (_isDiagnosticScopeOrPocketThermalImager)
                {
                    // The flag is cleared after one use, so SetDownloadPreConditions must run
                    // before each download to set it again.
                    _isDiagnosticScopeOrPocketThermalImager = false;

                    // DownloadFiles takes the IToolFile objects, while DownloadFile_Ex takes only
                    // their names.
                    res = await tool.DownloadFiles(files, newImportFolder, _addMeasurementFailures, _cancellationTokenSource, OnDownloadExecuting);
                }
                else
                {
                    res = await tool.DownloadFile_Ex(fileNames, newImportFolder, _addMeasurementFailures, _cancellationTokenSource, OnDownloadExecuting, LanguageLookup.GetString("CHECKING_NEWFILES"));
                }
            }
            else
            {
                if (_isDiagnosticScopeOrPocketThermalImager)
                {
                    _isDiagnosticScopeOrPocketThermalImager = false;

                    res = await tool.DownloadFiles(files, newImportFolder, _addMeasurementFailures, _cancellationTokenSource, OnDownloadExecuting);
                }
                else
                {
                    res = await tool.DownloadFile_Ex(fileNames, newImportFolder, _addMeasurementFailures, _cancellationTokenSource, OnDownloadExecuting,string.Empty);
                }
            }

            return res;

        }

        private void SetDownloadPreConditions(ITool tool)
        {
            // Sets per-download state; the wait cursor is reset in the callers' finally blocks.
            Mouse.OverrideCursor = Cursors.Wait;
            DownloadSuccess = false;
            IsDownloading = true;
            // A fresh token source for each download, so a cancelled earlier run does not cancel
            // this one.
            _cancellationTokenSource = new CancellationTokenSource();
            DownloadCancelled = false;
            _measurementService.ModelName = tool.Model;
            InitMeasurementFailures();
            // These models get the DownloadFiles path in PerformDownload rather than
            // DownloadFile_Ex.
            if ((tool.Model.Contains("DS70")) || tool.Model.Contains("PTi120") || tool.Model.Contains("TiS20+") || tool.Model.Contains("TiS55+") || tool.Model.Contains("TiS75+"))
            {
                _isDiagnosticScopeOrPocketThermalImager = true;
            }
        }
        /// <summary>
        /// Create asset tag.
        /// </summary>
        /// <param name="imageAssetInfoList"></param>
        private void CreateAssetTags(List<ZenmeRex.ModelEntities.Assets.IAssetTagDetail> imageAssetInfoList)
        {
            if (imageAssetInfoList.Any())
            {
                _assetService.CreateAssetTag(imageAssetInfoList, _authenticationProvider.CurrentUser.OrganizationId, true);
                _assetAssignServerConnectionSuccess = _assetTagClientCommunicationChannel.OpenServerConnection();
                if (_assetAssignServerConnectionSuccess)
                {
                    // Counts distinct serial numbers, e.g. tags for serials A, A, B give 2 assets
                    // to create.
                    _newAssetsToCreate = imageAssetInfoList.GroupBy(x => x.SerialNumber).Select(x => x.FirstOrDefault()).Count();

                }
                else
                {
                    _newAssetsToCreate = 0;
                }

            }
        }

        /// <summary>
        /// Raises CancelationTaskStatus with false, since cancellation is not offered during
        /// assignment. For example, with serial A on m1 and m2 and serial B on m3, if A has an
        /// asset then m1 and m2 are assigned and the count rises by 2. If B has none, one tag is
        /// returned for m3.
        /// </summary>
        private List<ZenmeRex.ModelEntities.Assets.IAssetTagDetail> AssignAssetToMeasurement(List<IImageAssetInfo> imageAssetInfoList)
        {

            CancelationTaskStatus?.Invoke(this, false);

            List<ZenmeRex.ModelEntities.Assets.IAssetTagDetail> assetTagDetails = new List<ZenmeRex.ModelEntities.Assets.IAssetTagDetail>();
            // Looks up each serial number once; all measurements sharing that serial are assigned
            // or tagged together.
            foreach (var imageAssetInfo in imageAssetInfoList.GroupBy(x => x.SerialNumber).Select(x => x.FirstOrDefault()))
            {
                Tuple<string, string> tuple = _assetService.GetAssetDetailsBasedOnSerialNumber(_authenticationProvider.CurrentUser.OrganizationId, imageAssetInfo.SerialNumber);
                if (tuple != null)
                {
                    _isMeasurementsAssignedToAssets = true;
                    var measurementIds = imageAssetInfoList.Where(x => x.SerialNumber == imageAssetInfo.SerialNumber).Select(x => x.MeasurementId);
                    var updateList = new List<KeyValuePair<string, ZenmeRex.ModelEntities.MeasurementCategory>>();
                    foreach (var measurementId in measurementIds)
                    {
                        updateList.Add(new KeyValuePair<string, ZenmeRex.ModelEntities.MeasurementCategory>(measurementId, ZenmeRex.ModelEntities.MeasurementCategory.Image));
                    }
                    // Item1 and Item2 of the lookup result are passed as the asset details, with
                    // the current UTC time.
                    _measurementService.AssignAssetToMeasurementList(updateList, tuple.Item1, tuple.Item2, string.Empty, DateTime.UtcNow);
                    _currentAssetsCount += measurementIds.Count();
                    OnDownloadExecuting(_currentAssetsCount, _totalAssetsAssignedCount, "Asset Assignment");
                }
                else
                {
                    var remainingAssets = imageAssetInfoList.Where(x => x.SerialNumber == imageAssetInfo.SerialNumber);
                    foreach (var asset in remainingAssets)
                    {
                        assetTagDetails.Add(new ZenmeRex.ModelEntities.Assets.Defualt.AssetTagDetail
                        {
                            ModelName = asset.ModelName,
                            SerialNumber = asset.SerialNumber,
                            MeasurementId = asset.MeasurementId
                        });
                    }
                }


            }
            return assetTagDetails;
        }

        /// <summary>
        /// Listed models go through MoveDaytonaMeasurements. Other models match each downloaded
        /// file to a tool file whose name contains its bare name and recreate the tool's
        /// DirectoryName under downloadLocation. Name clashes are renamed, the file is copied, and
        /// non-thermal download details are recorded. The whole loop shares one try, so the first
        /// failure stops the remaining copies.
        /// </summary>
        private IList<IToolFile> MoveDownloadedFiles(string downloadLocation, string tempLocation, List<string> downloadedMeasurements,
            ITool tool, IList<IToolFile> files)
        {
            IList<IToolFile> result = new List<IToolFile>();
            try
            {
                string fileName;
                IToolFile fileToRemove;
                // Path of the tool's source image folder. MoveDaytonaMeasurements uses it to cut
                // the media folder out of USB paths.
                string sourceImage = @"DCIM\GCamera\SourceImage";
                String model = tool.Model.ToUpper();
                if (model.Equals("TIS55+", StringComparison.InvariantCultureIgnoreCase)||
                    model.Equals("TIS75+", StringComparison.InvariantCultureIgnoreCase)|| model.Equals("TiS20+", StringComparison.InvariantCultureIgnoreCase))
                {
                    result = MoveDaytonaMeasurements(downloadLocation, downloadedMeasurements, tool, files, sourceImage);
                }
                else
                {
                    foreach (var file in downloadedMeasurements)
                    {
                        fileName = Path.GetFileName(file);
                        // The match is a substring test, so the first tool file whose name
                        // contains the bare name is taken.
                        fileToRemove = files.FirstOrDefault(x => x.FileName.Contains(fileName));

                        string destinationFilename = string.Empty;

                        if (fileToRemove != null && !String.IsNullOrEmpty(fileToRemove.DirectoryName))
                        {
                            string fullSubPath = Path.Combine(downloadLocation, fileToRemove.DirectoryName);
                            destinationFilename = Path.Combine(fullSubPath, fileName);
                            if (!Directory.Exists(fullSubPath))
                            {
                                Directory.CreateDirectory(fullSubPath);
                            }
                        }
                        else
                        {
                            destinationFilename = Path.Combine(downloadLocation, fileName);
                        }

                        if (FileUtils.FileExists(destinationFilename))
                        {
                            // Duplicate names get a numbered suffix starting at (2) rather than
                            // overwriting an earlier import.
                            destinationFilename = FileUtils.ChangeNameForDuplicateFile(downloadLocation, destinationFilename, 2); // start with (2)
                        }
                        File.Copy(file, destinationFilename, true);

                        // The matched tool file is added even when it is null, so the result holds
                        // one entry per copied file.
                        result.Add(fileToRemove);
                        // reading capture date time from file details of the ir file.
                        if (fileToRemove != null)
                        {
                            _measurementService.CreateNonThermalImageDownLoadDetails(tool.Model, destinationFilename, fileToRemove.ModifiedDate);
                        }
                    }
                }
                // The temp folder is deleted only when every copy succeeded; any exception skips
                // this and leaves the temp files behind.
                Directory.Delete(tempLocation, true);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("MoveDownloadedFiles : ", e);
            }
            return result;
        }

        /// <summary>
        /// Each file has its own try, so one failure is logged and the rest still copy. Unmatched
        /// files are skipped over USB. Over other channels the tool file is looked up again through
        /// the UpdatedFileName held in its Tag.
        /// </summary>
        private IList<IToolFile> MoveDaytonaMeasurements(string downloadLocation, List<string> downloadedMeasurements, ITool tool, IList<IToolFile > files,
            string sourceImage)
        {
            string fileName = string.Empty;
            IList<IToolFile> result = new List<IToolFile>();
            foreach (var file in downloadedMeasurements)
            {
                try
                {
                    fileName = Path.GetFileName(file);
                    var filesToRemove = files.FirstOrDefault(x => x.UpdatedFileName.Contains(fileName));
                    // if filestoremove is null means that tool is connected via wifi
                    // Recorded image preview are shown and we are unable to delete them.
                    //                Continue is causing this preview file get remained in temp path
                    if (filesToRemove == null)
                    {
                        // Recorded preview is got saved in the folder on downloading.
                        //                So dont worry for failure in finding preview file and continue
                        if (tool.Channel == CommunicationChannel.USB)
                        {
                            continue;
                        }
                        else
                        {
                            //TiS20+ measurements not downloading over wifi
                            // the file not found could be due to the wrong image being deleted, this means the file is modified.
                            filesToRemove = files.FirstOrDefault(x => (x.Tag as ISelmetraFileInfo).UpdatedFileName.Contains(fileName));
                            if (filesToRemove == null)
                            {
                                continue;
                            }
                        }
                    }
                    string mediaFolder = string.Empty;
                    string filePath = filesToRemove.FileName;

                    if (tool.Channel == CommunicationChannel.USB)
                    {
                        // USB paths hold the media folder between the SourceImage folder and the
                        // file name; the length drops the file name, the prefix up to SourceImage
                        // and both separators.
                        int charLocation = filePath.Length - Path.GetFileName(filePath).Length - filePath.IndexOf(sourceImage) - sourceImage.Length - 2;
                        // For example, "R\DCIM\GCamera\SourceImage\Media\a.is2" has length 38, so
                        // 38 - 5 - 2 - 24 - 2 = 5, and "Media" is taken from index 27. A file
                        // directly in SourceImage gives -1 and no media folder.
                        if (charLocation > 0)
                        {
                            mediaFolder = filePath.Substring(filePath.IndexOf(sourceImage) + sourceImage.Length + 1, charLocation);
                        }
                    }
                    else
                    {
                        // Over WiFi the media folder is everything before the separator that
                        // precedes the file name; a file at the root gives an empty folder.
                        int charLocation = filePath.IndexOf(Path.GetFileName(filePath)) - 1;
                        // For example, "Media\a.is2" gives 6 - 1 = 5, and the folder is "Media".
                        if (charLocation > 0)
                        {
                            mediaFolder = filePath.Substring(0, charLocation);
                        }
                    }
                    // With an empty media folder, this creates downloadLocation itself.
                    FileUtils.CreateDirectory(Path.Combine(downloadLocation, mediaFolder));

                    var destinationFilename = Path.Combine(downloadLocation, mediaFolder, fileName);
                    if (FileUtils.FileExists(destinationFilename))
                    {
                        //Not able to import same image multiple times from Daytona.  
                        //Reason :  Able to import the same image multiple times but unable to rename the image as  ‘Start with (1)’  created folder with name Images
                        destinationFilename = FileUtils.ChangeNameForDuplicateFile(Path.Combine(downloadLocation, mediaFolder), destinationFilename, 2); // start with (2)
                    }

                    // Copy file to the image folder.  The temp location gets deleted
                    File.Copy(file, destinationFilename, true);

                    result.Add(filesToRemove);

                    if (filesToRemove != null)
                    {
                        _measurementService.CreateNonThermalImageDownLoadDetails(tool.Model, destinationFilename, filesToRemove.ModifiedDate);
                    }
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("MoveDaytonaMeasurements failed for  : " + fileName, e);
                }
            }
            return result;
        }

        /// <summary>
        /// Each call returns a new, unique folder path under the app temp path. The folder itself
        /// is created later by PerformDownload.
        /// </summary>
        private static string GetTempLocation()
        {
            var id = Guid.NewGuid().ToString();
            return Path.Combine(FileUtils.GetAppTempPath(), id);
        }
        #endregion
        #endregion
    }
}
