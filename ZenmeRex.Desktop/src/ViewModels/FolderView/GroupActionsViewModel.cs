/*
 * Runs the group actions of a folder view on the paths in SelectedFilePath: it checks the request,
 * maps paths to measurement ids through the measurement services, and opens the dialog or editor
 * for batch edit, export, compare, email or asset assignment. The Execute methods chain
 * IsValidNoOfFiles, IsFileBelongsToCurrentUser on the first path and IsValidFiles, and stop at the
 * first check that shows a warning and returns false; batch edit calls IsValidFiles only when
 * several paths are selected. When no stored data exists for a file, single-file editing imports
 * it first and shows a wait cursor on the UI thread meanwhile. After a successful action,
 * UpdateCoachmarkGroupAction may record it and raise the static ActivityTrackerOnGroupAction
 * event. Feature toggles set asset visibility at construction and, through a change handler,
 * decide whether a report may mix two measurement types.
 */
using ZenmeRex.Desktop.ViewModels.FolderView;
using System;
using System.Linq;
using System.IO;
using ZenmeRex.Utils;
using ZenmeRex.Services;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Settings;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Messages;
using Catel;
using Catel.IoC;
using Catel.Services;
using Catel.MVVM;
using System.Collections.Generic;
using ZenmeRex.Logger;
using ZenmeRex.Utils.Interface;
using ZenmeRex.MeasurementImport.Interface;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper;
using ZenmeRex.Desktop.ViewModels.Interface;
using ZenmeRex.Desktop.ViewModels.Measurement.Default;
using ZenmeRex.Desktop.ViewModels.Measurement;
using ZenmeRex.Services.Tools;
using ZenmeRex.ModelEntities.Membership;
using System.Windows;
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.Services.ExportMeasurement.Default;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Desktop.Helpers;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Desktop.Services.Assets.Interface;
using ZenmeRex.Language;
using System.Globalization;
using WcfServiceHelpers.MeasurementImport.DataService.Interface;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.FeatureToggle.Default;

namespace ZenmeRex.Desktop.ViewModels.FolderView
{
    public class GroupActionsViewModel : ZenmeRexCatelViewModelBase
    {
        #region Fields

        protected readonly IMeasurementService _measurementService;
        protected readonly IMeasurementDeletionService _measurementDeletionService;
        protected readonly IApplicationAuthenticationProvider _authProvider;
        private readonly IToolManager _toolManager;
        protected readonly IApplicationMessageService _messageService;
        protected readonly IFeatureToggleService _featureToggleService;
        protected readonly IUIVisualizerService _uiVisualizerService;
        protected IAssetViewModelCreator _assetViewModelCreator;
        /// <summary>
        /// Set from the "DevExpressReports" toggle in the constructor and again in
        /// FeatureService_OnFeatureToggleChanged; only the REPORT branch of IsValidFiles reads it,
        /// to decide whether a two-type selection may pass.
        /// </summary>
        protected bool _isDevExpressReportsAccessible;
        private readonly ISettingsManager _settingsManager;
        protected readonly IMeasurementImportDataService _measImportDataService;
        protected readonly IAcousticMeasurementService _acousticMeasurementService;
        /// <summary>
        /// Cleared and refilled by the REPORT branch of IsValidFiles on each call; as a set it
        /// keeps each category once, so its Count is the number of distinct measurement types
        /// selected.
        /// </summary>
        protected readonly HashSet<MeasurementCategory>
                          _reportMeasurementTypes;
        /// <summary>
        /// Used for the folder listing in report validation and for the directory check in batch
        /// edit.
        /// </summary>
        protected IFileUtilInstance _fileUtilsInstance;

        private bool _showGroupActionLabel;
        private bool _cloudVisibility;
        private bool _assetVisibility;

        #endregion

        #region Ctor

        /// <summary>
        /// Every dependency except the asset creator comes from the service locator, so the locator
        /// must be configured before this view model is built. Folder information for the current
        /// user is filled here, before any cloud-path check in IsValidFiles or
        /// CreateMeasurementRelatedInfo can run.
        /// </summary>
        public GroupActionsViewModel(IAssetViewModelCreator assetViewModelCreator) : base(null) 
        {
            _assetViewModelCreator = assetViewModelCreator;

            _measurementService = ServiceLocator.ResolveType<IMeasurementService>();
            _measurementDeletionService = ServiceLocator.ResolveType<IMeasurementDeletionService>();
            _authProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _toolManager = ServiceLocator.ResolveType<IToolManager>();
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            _uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            _featureToggleService = ServiceLocator.ResolveType<IFeatureToggleService>();
            // Assets are shown when IsFeatureToBeToggled returns false for "Assets"; this is read
            // once, because the toggle handler below reacts to "DevExpressReports" alone.
            var flAssets = _featureToggleService.IsFeatureToBeToggled("Assets") == false;
            AssetVisibility = flAssets;
            _featureToggleService.OnFeatureToggleChanged += FeatureService_OnFeatureToggleChanged;
            _isDevExpressReportsAccessible = _featureToggleService.IsFeatureToBeToggled("DevExpressReports") == false;
            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();
            _measImportDataService = ServiceLocator.ResolveType<IMeasurementImportDataService>();
            _measImportDataService.FillCurrentUserFolderInformation();
            // The acoustic service comes from a factory resolved on this object's own locator, not
            // from ServiceLocator directly.
            var fcServicesFactory = this.GetServiceLocator().ResolveType<IFcServicesFactory>();
            _acousticMeasurementService = fcServicesFactory.GetFcService<IAcousticMeasurementService>();
            _fileUtilsInstance = FileUtilInstance.Instance;
            // Starts empty; only IsValidFiles fills it.
            _reportMeasurementTypes = new HashSet<MeasurementCategory>();
        }
        #endregion

        #region Property

        /// <summary>
        /// Paths chosen in the folder view. The Execute methods check ownership on the first entry
        /// only and pass the whole list to the id lookups; several IsValidFiles branches read this
        /// property rather than their list parameter.
        /// </summary>
        public List<string> SelectedFilePath { get; set; }
        public bool ShowGroupActionLabel
        {
            get { return _showGroupActionLabel; }
            set
            {
                _showGroupActionLabel = value;
                RaisePropertyChanged(nameof(ShowGroupActionLabel));
            }
        }
        public bool CloudVisibility
        { get { return _cloudVisibility; }
          set
            {
                _cloudVisibility = value;
                RaisePropertyChanged(nameof(CloudVisibility));
            }
        }
        public bool AssetVisibility
        {get { return _assetVisibility; }
            set
            {
                _assetVisibility = value;
                RaisePropertyChanged(nameof(AssetVisibility));
            }
        }
        #endregion

        #region Event

        public event EventHandler ShowMeasurementDetails;
        /// <summary>
        /// Static, so handlers attached through any instance receive the events raised by every
        /// instance.
        /// </summary>
        public static event EventHandler ActivityTrackerOnGroupAction;
        /// <summary>
        /// Raised after a successful asset assignment, with the assign dialog's view model as
        /// sender and null arguments.
        /// </summary>
        public event EventHandler UpdateTileViewAsset;
        #endregion

        #region Command
        public System.Windows.Input.ICommand ReportMeasurements { get; set;}
        public System.Windows.Input.ICommand GroupAssetLink { get; set; }
        public System.Windows.Input.ICommand BatchEdit { get; set; }
        public System.Windows.Input.ICommand Delete { get; set; }
        public System.Windows.Input.ICommand Email { get; set; }
        public System.Windows.Input.ICommand ExportMeasurements { get; set; }
        public System.Windows.Input.ICommand Compare { get; set; }
        public System.Windows.Input.ICommand CloudSync { get; set; }
        #endregion


        #region Method 

        /// <summary>
        /// Loads headers and details for the same ids and passes both lists to the tool manager's
        /// multi-measurement editor.
        /// </summary>
        protected void OnBatchEdit(IList<string> measurementIds)
        {
            try
            {
                var measurementHeader = _measurementService.RetrieveMeasurementHeadersByDetailIds(measurementIds);
                var measurementDetail = _measurementService.RetrieveMeasurementDetailsByDetailIds(measurementIds);

                _toolManager.EditMeasurements(measurementHeader.ToList(), measurementDetail.ToList());
            }
            catch (OutOfMemoryException exception)
            {
                // Running out of memory is reported to the user and then swallowed, so the caller
                // carries on normally; any other exception is logged and rethrown unchanged by the
                // bare throw.
                _messageService.Show(LanguageLookup.GetString(LanguageLookup.BATCH_OUT_OF_MEMEORY), LanguageLookup.GetString(LanguageLookup.BATCH_EDITING_MULTIPLE_IMAGES), MessageButton.OK, MessageImage.Warning);
                ZenmeRexLogger.Logger.LogException("OutOfMemoryException in OnBatchEdit:", exception);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in OnBatchEdit:", ex);
                throw;
            }
            finally
            {
                // Runs on every exit: it collects, waits for pending finalizers, then collects
                // again so that objects released by those finalizers are reclaimed too.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        /// <summary>
        /// Opens the modal export dialog for the selection; the category chooses between a
        /// single-video export and a list export.
        /// </summary>
        protected void OnBatchExport(MeasurementCategory exportCategory, Dictionary<string, MeasurementCategory> selectedItemsWithCategory)
        {
            try
            {
                ExportMeasurementViewModel exportMeasurementViewModel;
                if (exportCategory.Equals(MeasurementCategory.Video))
                {
                    // Export single video
                    var singleSelectedItem = selectedItemsWithCategory.Keys.First();
                    // Video export takes one item: only the key the dictionary enumerates first is
                    // used, and any other keys are left out.
                    exportMeasurementViewModel = new ExportVideoMeasurementViewModel(singleSelectedItem, new ExportVideoMeasurement(), false);
                }
                else
                {
                    exportMeasurementViewModel = new ExportMeasurementViewModel(selectedItemsWithCategory.Keys.ToList(), new ExportMeasurement());
                    // Non-video exports share one dialog type; the thermal flag is set only for
                    // ThermalImage, so a Document export keeps the default.
                    if (exportCategory == MeasurementCategory.ThermalImage)
                    {
                        exportMeasurementViewModel.IsThermalImage = true;
                    }
                }
                _uiVisualizerService.ShowDialog(exportMeasurementViewModel);
                // ShowDialog blocks until the dialog closes, so the view model is disposed only
                // after the user has finished with it.
                exportMeasurementViewModel.Dispose();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in OnBatchExport:", ex);
                throw;
            }
        }

        protected void OnCompare(IList<string> measurementIds)
        {
            // The comparison dialog gets the ids directly; OnCompareExecute lets this run only
            // when at least two ids were found.
            MeasurementComparisonViewModel measurementComparisonViewModel = new MeasurementComparisonViewModel(measurementIds);
            _uiVisualizerService.ShowDialog(measurementComparisonViewModel);
        }

        /// <summary>
        /// Being async void, this cannot be awaited: callers go on while the email statistics
        /// dialog is still pending.
        /// </summary>
        protected async void OnGroupActionEmail(IList<string> measurementIds)
        {
            var measurementHeader = _measurementService.RetrieveMeasurementHeadersByDetailIds(measurementIds);
            var measurementDetail = _measurementService.RetrieveMeasurementDetailsByDetailIds(measurementIds);
            var viewModelHelper = new EmailViewModelHelper(measurementHeader, measurementDetail);
            await viewModelHelper.InvokeEmailStatsDialogAsync();
        }

        protected void OnGroupAssetAssign(IList<KeyValuePair<string, MeasurementCategory>> measCategoryList)
        {
            // GeneratePath builds its result in this field across recursive calls, so the field is
            // cleared before each assignment.
            _selectedPath = string.Empty;

            IAssetAssignViewModel assetAssignViewModel = _assetViewModelCreator.CreateAssetAssignViewModel();

            // The dialog is modal; the chosen test point and container are read from its view
            // model only after it closes.
            this.GetServiceLocator().ResolveType<IUIVisualizerService>().ShowDialog(assetAssignViewModel as ZenmeRexCatelViewModelBase);

            var testPointViewModel = assetAssignViewModel.AssetsMainDisplayInstance.AssetListViewModel.SelectedTestPoint;
            var testPointPath = assetAssignViewModel.AssetsMainDisplayInstance.AssetListViewModel.SelectedTestPointPath;
            
            // Assignment needs both a test point and its path; if either is null nothing is stored
            // and only CleanUp runs.
            if (testPointViewModel != null && testPointPath != null)
            {
                var path = testPointPath;
                var containerPath = GeneratePath(assetAssignViewModel.AssetsMainDisplayInstance.AssetConatinerHeirarchyViewModel.SelectedContainer);

                // Thermal and acoustic ids go together in one call with the test point's asset id,
                // its path, the container path and the current UTC time.
                _measurementService.AssignAssetToMeasurementList(measCategoryList, testPointViewModel.AssetId, path, containerPath, DateTime.UtcNow);
                _messageService.Show(string.Format(LanguageLookup.GetString(Language.LanguageLookup.GROUP_ASSET_ASSIGN_SUCCESS), path), LanguageLookup.GetString(Language.LanguageLookup.SAVE_SUCCESSFUL), MessageButton.OK, MessageImage.Information);
                UpdateTileViewAsset?.Invoke(assetAssignViewModel, null);
            }

            // Runs whether or not an assignment happened.
            assetAssignViewModel.CleanUp();
        }

        /// <summary>
        /// Builds a "&gt;"-separated container path by walking toward the root and prepending each
        /// ancestor's name to _selectedPath. Example: Pump under Site under Plant under a
        /// parentless root gives "Pump", then "Site&gt;Pump", then "Plant&gt;Site&gt;Pump"; the
        /// root is left out because recursion stops at a node with no Parent. A node named
        /// "Ungrouped Assets" is skipped as an ancestor but kept when it is the first name.
        /// </summary>
        private string GeneratePath(AssetContainerViewModel viewModel)
        {
            if (viewModel != null && viewModel.Parent != null)
            {
                if (string.IsNullOrEmpty(_selectedPath))
                {
                    _selectedPath = viewModel.Name;
                }
                else if (viewModel.Name != "Ungrouped Assets")
                {
                    _selectedPath = viewModel.Name + ">" + _selectedPath;
                }

                // The recursive call's return value is ignored; the result builds up in
                // _selectedPath.
                GeneratePath(viewModel.Parent);
            }

            return _selectedPath;
        }

        protected void FeatureService_OnFeatureToggleChanged(object sender, EventArgs e)
        {
            // The sender is read as the name of the changed feature; any name other than
            // "DevExpressReports" leaves state unchanged.
            if ((sender as string).Equals("DevExpressReports"))
            {
                _isDevExpressReportsAccessible = _featureToggleService.IsFeatureToBeToggled("DevExpressReports") == false;
            }    
        }

        /// <summary>
        /// Checks only selection size: compare needs at least two paths, each other listed action
        /// at least one, and any action without a case, such as EDIT, passes.
        /// </summary>
        protected bool IsValidNoOfFiles(IList<string> selectedFilePath, string groupAction)
        {
            switch (groupAction)
            {
                case GroupActionConstants.COMPARE:
                    if (selectedFilePath.Count < 2)
                    {
                        _messageService.Show(LanguageLookup.GetString(LanguageLookup.SELECT_TWO_MEAS_MSG), LanguageLookup.GetString(Language.LanguageLookup.GROUP_ACTIONS), MessageButton.OK, MessageImage.Warning);
                        return false;
                    }
                    break;

                case GroupActionConstants.BATCH_EDIT:
                case GroupActionConstants.EXPORT:
                case GroupActionConstants.EMAIL:
                case GroupActionConstants.GROUP_ASSIGN_ASSET:
                case GroupActionConstants.DELETE:
                case GroupActionConstants.REPORT:
                case GroupActionConstants.CLOUD_SYNC:
                    if (!selectedFilePath.Any())
                    {
                        _messageService.Show(LanguageLookup.GetString(LanguageLookup.SELECT_ONE_MEAS_MSG), LanguageLookup.GetString(Language.LanguageLookup.GROUP_ACTIONS), MessageButton.OK, MessageImage.Warning);
                        return false;
                    }
                    break;
            }
            return true;
        }

        protected bool IsFileBelongsToCurrentUser(string filePath, string groupAction)
        {
            // Ownership is a case-insensitive prefix match against the configured measurements
            // folder or the folder FileUtils derives from the current user's email; callers pass
            // only the first selected path.
            if (filePath.StartsWith(_settingsManager.MeasurementsFolder, true, CultureInfo.InvariantCulture) ||
                filePath.StartsWith(FileUtils.GetSelmetraUserFolderPath(_authProvider.CurrentUser.Email), true, CultureInfo.InvariantCulture))
            {
                return true;
            }
            //If none of the above conditions are true then !
            ZenmeRexLogger.Logger.LogWarning(string.Format("File does not belong to current user, Path: {0}, MeasurementsFolder {1} ", filePath, _settingsManager.MeasurementsFolder));
            // The warning names the configured measurements folder, not the rejected path; the
            // path goes only to the log.
            string errorMessage = GetErrorMessageForNotCurrentUser(groupAction, _settingsManager.MeasurementsFolder);
            _messageService.Show(errorMessage, LanguageLookup.GetString(Language.LanguageLookup.STR_ERROR), MessageButton.OK, MessageImage.Warning);
            return false;
        }

        private string GetErrorMessageForNotCurrentUser(string groupAction, string path)
        {
            // EDIT has its own message; every other action name is also used as a language key to
            // get its display text.
            if(groupAction == GroupActionConstants.EDIT)
            {
                return LanguageLookup.GetString("FILE_NOT_CURRENT_USER", path);
            }

            // ToLower uses the current culture, so the localized action name appears in lower case
            // inside the sentence.
            var lowerCaseGroupActionValue = LanguageLookup.GetString(groupAction).ToLower();
            return LanguageLookup.GetString("FILES_CANNOT_OPEN", lowerCaseGroupActionValue, path);
        }

        /// <summary>
        /// Imports one file into the database for the user who owns its path and returns the import
        /// status. It sets the wait cursor on the UI thread but never clears it; both callers clear
        /// it in their finally blocks.
        /// </summary>
        private ImportFileResult CreateMeasurementRelatedInfo(string filePath, IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            asyncUtilsSingleton.ExecuteOnUIThread(
                                                    () =>
                                                    {
                                                        Mouse.OverrideCursor = Cursors.Wait;
                                                    });
            // One empty list per failure reason is handed to ImportMeasurement_Ex; this method
            // does not read them afterwards.
            var reEditMeasurements = new Dictionary<AddMeasurementFailureReason, List<string>>
                                        {
                                            { AddMeasurementFailureReason.NotAddMeasurementToDb, new List<string>()},
                                            { AddMeasurementFailureReason.NotAnalyzeIT_File, new List<string>()},
                                            { AddMeasurementFailureReason.NotProcessDevice_SetUp, new List<string>()},
                                            { AddMeasurementFailureReason.NotAddProcessMI, new List<string>()},
                                            { AddMeasurementFailureReason.NotAnalyzeEquipment_SetUp, new List<string>()}
                                        };

            var originalFileName = _measImportDataService.PrepareOriginalFileName(filePath);
            // The cloud flag passed to the import depends on whether the path is inside any cloud
            // folder of the signed-in user.
            var selmetra_Cloud = _measImportDataService.
                CheckIfPathBelongsToAnyofTheLoggedInUserFcCloudFolder(filePath) ? FcCloudMeasurement.Yes : FcCloudMeasurement.No;
            var currentUserId = _measImportDataService.GetUserIdOnPath(filePath);
            // Without an owner id the import is skipped and FileOutOfApp is returned, which
            // callers treat as a failure.
            if (string.IsNullOrEmpty(currentUserId))
            {
                ZenmeRexLogger.Logger.LogWarning("File info not in DB and UserId is Null : " + filePath);
                return ImportFileResult.FileOutOfApp;
            }
            IThreadSleeper ts = new ThreadSleeper();
            // A new importer, with its own thread sleeper, is built on each call.
            IMeasurementImport measurementImport = new MeasurementImport.MeasurementImport(FileUtilInstance.Instance, IsiImageWrapper.Instance, ts);

            return measurementImport.ImportMeasurement_Ex(currentUserId, filePath, originalFileName, reEditMeasurements, selmetra_Cloud);
        }

        /// <summary>
        /// Imports the file, then reads its acoustic data; the data is fetched before the status
        /// check but returned only when the status is Success. Any other status or any exception
        /// shows the corrupted-file message and returns null, and the finally block always clears
        /// the wait cursor.
        /// </summary>
        private IAcousticMeasurementTileData ProcessAcousticMeasurementEdit(string filePath, IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            try
            {
                ImportFileResult status = CreateMeasurementRelatedInfo(filePath, asyncUtilsSingleton);
                var acousticMeasurement = _acousticMeasurementService.GetAcousticMeasurementData(filePath);
                if (status != ImportFileResult.Success)
                {
                    ZenmeRexLogger.Logger.LogWarning("Measurement parsing failed during Edit measurement : " + filePath);
                    _messageService.Show(LanguageLookup.GetString(LanguageLookup.FILE_CORRUPTED), LanguageLookup.GetString(Language.LanguageLookup.STR_ERROR), MessageButton.OK, MessageImage.Warning);
                    return null;
                }
                return acousticMeasurement;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in parsing on Edit measurement : " + filePath, ex);
                _messageService.Show(LanguageLookup.GetString(LanguageLookup.FILE_CORRUPTED), LanguageLookup.GetString(Language.LanguageLookup.STR_ERROR), MessageButton.OK, MessageImage.Warning);
                return null;
            }
            finally
            {
                asyncUtilsSingleton.ExecuteOnUIThread(
                                                () =>
                                                {
                                                    Mouse.OverrideCursor = null;
                                                });
            }
        }

        /// <summary>
        /// Same flow as the acoustic version, except that a null measurement after a successful
        /// import also counts as a failure.
        /// </summary>
        private IMeasurementRequiredOnly ProcessThermalAndNonThermalMeasurementEdit(string filePath, IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            try
            {
                ImportFileResult importStatus = CreateMeasurementRelatedInfo(filePath, asyncUtilsSingleton);
                var measurement = _measurementService.GetMeasurementData(filePath);
                if (importStatus != ImportFileResult.Success || measurement == null)
                {
                    ZenmeRexLogger.Logger.LogWarning("Measurement parsing failed during Edit measurement : " + filePath);
                    _messageService.Show(LanguageLookup.GetString(LanguageLookup.FILE_CORRUPTED), LanguageLookup.GetString(Language.LanguageLookup.STR_ERROR), MessageButton.OK, MessageImage.Warning);
                    return null;
                }
                return measurement;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in parsing on Edit measurement : " + filePath , ex);
                _messageService.Show(LanguageLookup.GetString(LanguageLookup.FILE_CORRUPTED), LanguageLookup.GetString(Language.LanguageLookup.STR_ERROR), MessageButton.OK, MessageImage.Warning);
                return null;
            }
            finally
            {
                asyncUtilsSingleton.ExecuteOnUIThread(
                                                () =>
                                                {
                                                    Mouse.OverrideCursor = null;
                                                });
            }

        }

        /// <summary>
        /// Raises ShowMeasurementDetails with the given view model as sender, so the subscriber
        /// decides how to display it.
        /// </summary>
        protected void ShowDetailsMeasurement(BaseMeasurementViewModel baseMeasurementViewModel)
        {
            ShowMeasurementDetails?.Invoke(baseMeasurementViewModel, new EventArgs());
        }
        /// <summary>
        /// Opens one measurement for editing and imports it first when the service has no stored
        /// data for the path; Unknown categories return without a message. Example: an acoustic
        /// file with no stored data goes through ProcessAcousticMeasurementEdit, and if that
        /// returns null the user has already seen the error and nothing opens.
        /// </summary>
        protected void EditSingleMeasurement(string filePath)
        {
            var measCategory = _measurementService.GetMeasurementCategory(filePath);
            if(measCategory == MeasurementCategory.Unknown)
            {
                return;
            }
            IAsyncUtilsSingleton asyncUtilsSingleton = AsyncUtilsSingleton.Instance;

            if (measCategory == MeasurementCategory.AcousticMeasurement)
            {
                var acousticMeasurementData = _acousticMeasurementService.GetAcousticMeasurementData(filePath);
                if (acousticMeasurementData == null)
                {
                    acousticMeasurementData = ProcessAcousticMeasurementEdit(filePath, asyncUtilsSingleton);
                    if (acousticMeasurementData == null)
                    {
                        return;
                    }
                }
                ShowMeasurementDetails?.Invoke(new AcousticMeasurementViewModel(acousticMeasurementData), new EventArgs());
                return;

            }

            var measurementData = _measurementService.GetMeasurementData(filePath);
            if (measurementData == null)
            {
                measurementData = ProcessThermalAndNonThermalMeasurementEdit(filePath, asyncUtilsSingleton);
                if (measurementData == null)
                {
                    return;
                }
            }

            MeasurementViewModel measurementVM = new MeasurementViewModel(measurementData);

            // Thermal images and videos open straight in the editor's thermal tab; every other
            // category is handed to ShowMeasurementDetails.
            if (measCategory == MeasurementCategory.ThermalImage || measCategory == MeasurementCategory.Video)
            {
                measurementVM.OnEditMeasurementExecute(EditWindowTabSelection.ThermalView);
            }
            else
            {
                ShowMeasurementDetails?.Invoke(measurementVM, new EventArgs());
            }
        }

        /// <summary>
        /// Checks the category of each selected path for the given action and shows a warning for
        /// the first path that fails, returning false; actions without a case pass.
        /// </summary>
        protected bool IsValidFiles(IList<string> selectedFilePath, string groupAction)
        {
            switch (groupAction)
            {
                case GroupActionConstants.EXPORT:
                    foreach (var filePath in selectedFilePath)
                    {
                        var measCategory = _measurementService.GetMeasurementCategory(filePath);
                        // Export accepts thermal images, documents and videos only.
                        if (measCategory != MeasurementCategory.ThermalImage && measCategory != MeasurementCategory.Document && measCategory != MeasurementCategory.Video)
                        {
                            _messageService.Show(LanguageLookup.GetString(LanguageLookup.BATCH_EXPORT_SUPPORT_MSG), LanguageLookup.GetString(Language.LanguageLookup.GROUP_ACTIONS), MessageButton.OK, MessageImage.Warning);
                            return false;
                        }
                    }
                    break;

                case GroupActionConstants.BATCH_EDIT:
                case GroupActionConstants.COMPARE:
                    foreach (var filePath in selectedFilePath)
                    {
                        var measCategory = _measurementService.GetMeasurementCategory(filePath);
                        // Batch edit and compare need every path to be a thermal image.
                        if (measCategory != MeasurementCategory.ThermalImage)
                        {
                            _messageService.Show(LanguageLookup.GetString(LanguageLookup.THERMAL_IMAGE_SUPPORT_MSG), LanguageLookup.GetString(Language.LanguageLookup.GROUP_ACTIONS), MessageButton.OK, MessageImage.Warning);
                            return false;
                        }
                    }
                    break;
                case GroupActionConstants.EMAIL:
                    foreach (var filePath in selectedFilePath)
                    {
                        var measCategory = _measurementService.GetMeasurementCategory(filePath);
                        // Email accepts thermal images and documents only.
                        if (measCategory != MeasurementCategory.ThermalImage && measCategory != MeasurementCategory.Document)
                        {
                            _messageService.Show(LanguageLookup.GetString(LanguageLookup.BATCH_EMAIL_SUPPORT_MSG), LanguageLookup.GetString(Language.LanguageLookup.GROUP_ACTIONS), MessageButton.OK, MessageImage.Warning);
                            return false;
                        }
                    }
                    break;
                case GroupActionConstants.GROUP_ASSIGN_ASSET:
                    foreach (var filePath in SelectedFilePath)
                    {
                        var measCategory = _measurementService.GetMeasurementCategory(filePath);
                        // Asset assignment accepts thermal and acoustic measurements, and each
                        // path must also pass the import service's check against the current
                        // user's cloud path.
                        if (measCategory != MeasurementCategory.ThermalImage && measCategory != MeasurementCategory.AcousticMeasurement)
                        {
                            _messageService.Show(LanguageLookup.GetString(LanguageLookup.THERMAL_IMAGE_SUPPORT_MSG), LanguageLookup.GetString(Language.LanguageLookup.GROUP_ACTIONS), MessageButton.OK, MessageImage.Warning);
                            return false;
                        }

                        // The null-conditionals pass a null user id when there is no provider or
                        // no current user.
                        if (!_measImportDataService.CheckIfPathBelongsToCurrentUserFcCloudPath(filePath, _authProvider?.CurrentUser?.UserId))
                        {
                            _messageService.Show(LanguageLookup.GetString(LanguageLookup.GROUP_ASSET_ASSIGN_CLOUD), LanguageLookup.GetString(Language.LanguageLookup.GROUP_ACTIONS), MessageButton.OK, MessageImage.Warning);
                            return false;
                        }
                    }
                    break;
                case GroupActionConstants.DELETE:
                    // Delete is refused when a selected path exactly equals one of three roots:
                    // the directory from GetSelmetraDirectoryPath, the measurements folder, or its
                    // "FC Cloud" subfolder. The comparison is plain string equality.
                    var selmetraDirPath = FileUtils.GetSelmetraDirectoryPath();
                    var measurementPath = _settingsManager.MeasurementsFolder;
                    var cloudDirName = Path.Combine(measurementPath, "FC Cloud");
                    string selmetraFolder = null;
                    foreach (var path in SelectedFilePath)
                    {
                        if (path == selmetraDirPath || path == measurementPath || path == cloudDirName)
                        {
                            // The matched folder's last segment is named in the error; only the
                            // first match is reported.
                            selmetraFolder = Path.GetFileName(path);
                            break;
                        }
                    }
                    if (selmetraFolder != null)
                    {
                        _messageService.Show(LanguageLookup.GetString(Language.LanguageLookup.DONOT_DELETE_FOLDER, selmetraFolder), LanguageLookup.GetString(Language.LanguageLookup.GROUP_ACTIONS), MessageButton.OK, MessageImage.Error);
                        return false;
                    }
                    break;
                case GroupActionConstants.REPORT:
                    // Collects the distinct categories of the selection; a folder counts as
                    // acoustic only when it holds .AS2 files.
                    bool faultReportCreation = false;
                    _reportMeasurementTypes.Clear();
                    foreach (var path in SelectedFilePath)
                    {
                        if (Directory.Exists(path))
                        {
                            var files = _fileUtilsInstance.GetFiles(path);
                            // A folder with any .AS2 file counts as acoustic; if it also holds
                            // other files an informational note is shown but validation continues.
                            // A folder with no .AS2 file fails at once.
                            if (files.Any(x => x.EndsWith(".AS2", StringComparison.OrdinalIgnoreCase)))
                            {
                                if (files.Any(x => !x.EndsWith(".AS2", StringComparison.OrdinalIgnoreCase)))
                                    _messageService.Show(LanguageLookup.GetString(LanguageLookup.AS2_ONLY_REPORT_MSG), LanguageLookup.GetString(LanguageLookup.GROUP_ACTIONS), MessageButton.OK, MessageImage.None);
                                _reportMeasurementTypes.Add(MeasurementCategory.AcousticMeasurement);
                            }
                            else
                            {
                                _messageService.Show(LanguageLookup.GetString(LanguageLookup.BATCH_EMAIL_SUPPORT_MSG), LanguageLookup.GetString(Language.LanguageLookup.GROUP_ACTIONS), MessageButton.OK, MessageImage.Warning);
                                return false;
                            }
                        }
                        else
                        {
                            // A plain file adds its own category, Unknown included.
                            var measType = _measurementService.GetMeasurementCategory(path);
                            _reportMeasurementTypes.Add(measType);
                        }
                    }
                    var count = _reportMeasurementTypes.Count();
                    // One type passes only if it is one of the five listed categories. Two types
                    // pass only when _isDevExpressReportsAccessible is false and both are Acoustic
                    // or Document. Example: thermal images plus a document give two types;
                    // Document matches but ThermalImage does not, so the report is refused. Three
                    // or more types are always refused.
                    if (count == 1)
                    {
                        MeasurementCategory key = _reportMeasurementTypes.FirstOrDefault();
                        switch (key)
                        {
                            case MeasurementCategory.ThermalImage:
                            case MeasurementCategory.Document:
                            case MeasurementCategory.STATION_GAS:
                            case MeasurementCategory.DiscreteMeasurement:
                            case MeasurementCategory.AcousticMeasurement:
                                faultReportCreation = true;
                                break;
                        }
                    }
                    else if (count == 2 && !_isDevExpressReportsAccessible)
                    {
                        faultReportCreation = _reportMeasurementTypes.All(x => x.Equals(MeasurementCategory.AcousticMeasurement) || x.Equals(MeasurementCategory.Document));
                    }
                    if (!faultReportCreation)
                    {
                        _messageService.Show(LanguageLookup.GetString(LanguageLookup.BATCH_EMAIL_SUPPORT_MSG), LanguageLookup.GetString(Language.LanguageLookup.GROUP_ACTIONS), MessageButton.OK, MessageImage.Warning);
                        return false;
                    }
                    break;
                case GroupActionConstants.CLOUD_SYNC:
                    // A single Unknown-category path under the cloud folder is refused: the cloud
                    // root itself gets CLOUD_SYNC_FCCLOUD_NA, and any other such path gets the
                    // cloud-measurement warning.
                    if (selectedFilePath.Count == 1 && _measurementService.GetMeasurementCategory(selectedFilePath.First()) == MeasurementCategory.Unknown &&
                        selectedFilePath.First().StartsWith(_measImportDataService.SelmetraCloudFolderPath))
                    {
                        string directoryInPath = System.IO.Path.GetFileName(selectedFilePath.First());
                        string selmetra_cloud = System.IO.Path.GetFileName(_measImportDataService.SelmetraCloudFolderPath);

                        // Only the last path segments are compared.
                        if(directoryInPath.Equals(selmetra_cloud))
                        {
                            _messageService.Show(LanguageLookup.GetString(LanguageLookup.CLOUD_SYNC_FCCLOUD_NA),
                                                 LanguageLookup.GetString(LanguageLookup.GROUP_ACTIONS),
                                                 MessageButton.OK, MessageImage.Warning);
                            return false;
                        }  

                        _messageService.Show(LanguageLookup.GetString(LanguageLookup.CLOUD_SYNC_MESSAGE_FOR_CLOUD_MEASUREMENTS),
                                            LanguageLookup.GetString(LanguageLookup.GROUP_ACTIONS),
                                            MessageButton.OK, MessageImage.Warning);
                        return false;
                    }
                    // Otherwise sync passes as soon as one path lies outside the cloud folder, and
                    // fails with a warning when every path is inside it. Example: one cloud file
                    // plus one local file passes; two cloud files are refused. This StartsWith is
                    // case-sensitive, unlike the ownership check.
                    if (selectedFilePath.Any())
                    {
                        foreach (var filePath in SelectedFilePath)
                        {
                            if (!filePath.StartsWith(_measImportDataService.SelmetraCloudFolderPath))
                            {
                                return true;
                            }
                        }

                        _messageService.Show(LanguageLookup.GetString(LanguageLookup.CLOUD_SYNC_MESSAGE_FOR_CLOUD_MEASUREMENTS),
                                            LanguageLookup.GetString(LanguageLookup.GROUP_ACTIONS), 
                                            MessageButton.OK, MessageImage.Warning);
                        return false;
                    }
                    break;
            }
            return true;
        }
        protected void OnBatchEditExecute()
        {
            // The && short-circuits, so First is called only after the count check has confirmed
            // the list is not empty.
            if (!(IsValidNoOfFiles(SelectedFilePath, GroupActionConstants.BATCH_EDIT) &&
                    IsFileBelongsToCurrentUser(SelectedFilePath.First(), GroupActionConstants.BATCH_EDIT)))
            {
                return;
            }
            ZenmeRexLogger.Logger.LogDebug("Total Files Selected For Batch Edit:" + SelectedFilePath.Count);

            // A single file opens in the single-measurement editor; a single folder is refused
            // with the thermal-only message.
            if (SelectedFilePath.Count == 1)
            {
                if (!_fileUtilsInstance.DirectoryExists(SelectedFilePath.First()))
                {
                    EditSingleMeasurement(SelectedFilePath.First());
                }
                else
                {
                    _messageService.Show(LanguageLookup.GetString(LanguageLookup.THERMAL_IMAGE_SUPPORT_MSG), LanguageLookup.GetString(Language.LanguageLookup.GROUP_ACTIONS), MessageButton.OK, MessageImage.Warning);
                    return;
                }
            }
            else
            {
                if (!IsValidFiles(SelectedFilePath, GroupActionConstants.BATCH_EDIT))
                {
                    return;
                }

                var measurementIds = _measurementService.RetrieveMeasurementIdsByFilePaths(SelectedFilePath);
                // Ids exist only for files already in the database. Example: three paths with one
                // stored give one id and are refused; two stored give two ids and batch edit goes
                // ahead with those two.
                if (measurementIds.Count < 2)
                {
                    ZenmeRexLogger.Logger.LogWarning("File info not in DB");
                    _messageService.Show(LanguageLookup.GetString(LanguageLookup.UNABLE_TO_PROCESS_FILE), LanguageLookup.GetString(Language.LanguageLookup.STR_ERROR), MessageButton.OK, MessageImage.Warning);
                    return;
                }
                ZenmeRexLogger.Logger.LogDebug("Total Files Available in Db:" + measurementIds.Count);
                OnBatchEdit(measurementIds);
            }
            // Also reached after a single-file edit, even when EditSingleMeasurement returned
            // without opening anything.
            UpdateCoachmarkGroupAction();
        }

        protected void UpdateActivityTrackerForGroupAction(string userId)
        {
            // Stores, for this user, that the group-actions coachmark action was performed.
            _measurementService.InsertOrUpdateCoachmarkDetailsForActionPerformed(userId, Coachmarks.GroupActions, true);
        }

        protected void UpdateCoachmarkGroupAction()
        {
            // Recorded only while IsFeatureToBeToggled returns false for "New User Onboarding" and
            // the user's coach mark count is below five; the static event then fires with this
            // instance as sender.
            if (!_featureToggleService.IsFeatureToBeToggled("New User Onboarding") && _authProvider.CurrentUser.CoachMarkCount < 5)
            {
                UpdateActivityTrackerForGroupAction(_authProvider.CurrentUser.UserId);

                ActivityTrackerOnGroupAction?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Scratch buffer for GeneratePath, cleared by OnGroupAssetAssign before each use.
        /// </summary>
        private string _selectedPath = string.Empty;

        /// <summary>
        /// Asset assignment entry: after validation, every selected path must resolve to a stored
        /// id in either the measurement or the acoustic service.
        /// </summary>
        protected void OnAssetExecute()
        {
            if (!(IsValidNoOfFiles(SelectedFilePath, GroupActionConstants.GROUP_ASSIGN_ASSET) &&
                  IsFileBelongsToCurrentUser(SelectedFilePath.First(), GroupActionConstants.GROUP_ASSIGN_ASSET) &&
                  IsValidFiles(SelectedFilePath, GroupActionConstants.GROUP_ASSIGN_ASSET)))
            {
                return;
            }

            ZenmeRexLogger.Logger.LogDebug("Total Files Selected For Assign asset operation:" + SelectedFilePath.Count);

            List<KeyValuePair<string, MeasurementCategory>> measCategoryList = new List<KeyValuePair<string, MeasurementCategory>>();
            var measurementHeaderIds = _measurementService.RetrieveMeasurementIdsByFilePaths(SelectedFilePath);

            ZenmeRexLogger.Logger.LogDebug("Total Files Available in Db:" + measurementHeaderIds.Count);
            foreach (var measurementId in measurementHeaderIds)
            {
                // Ids from the measurement service are all tagged ThermalImage, matching the only
                // non-acoustic category IsValidFiles lets through.
                measCategoryList.Add(new KeyValuePair<string, MeasurementCategory>(measurementId, MeasurementCategory.ThermalImage));
            }
            var acousticMeasurementHeaderIds = _acousticMeasurementService.RetrieveMeasurementIdsByFilePaths(SelectedFilePath);
            foreach (var measurementId in acousticMeasurementHeaderIds)
            {
                measCategoryList.Add(new KeyValuePair<string, MeasurementCategory>(measurementId, MeasurementCategory.AcousticMeasurement));
            }
            // Example: three paths giving two thermal ids and one acoustic id match and go on; if
            // one file is missing from the database, 2 + 0 or similar totals differ from 3 and the
            // error is shown.
            if (SelectedFilePath.Count != (measurementHeaderIds.Count + acousticMeasurementHeaderIds.Count))
            {
                ZenmeRexLogger.Logger.LogWarning("File info not in DB");
                _messageService.Show(LanguageLookup.GetString(LanguageLookup.UNABLE_TO_PROCESS_FILE), LanguageLookup.GetString(Language.LanguageLookup.STR_ERROR), MessageButton.OK, MessageImage.Warning);
                return;
            }

            OnGroupAssetAssign(measCategoryList);
            UpdateCoachmarkGroupAction();
        }

        protected void OnCompareExecute()
        {
            if (!(IsValidNoOfFiles(SelectedFilePath, GroupActionConstants.COMPARE) &&
                  IsFileBelongsToCurrentUser(SelectedFilePath.First(), GroupActionConstants.COMPARE) &&
                  IsValidFiles(SelectedFilePath, GroupActionConstants.COMPARE)))
            {
                return;
            }

            ZenmeRexLogger.Logger.LogDebug("Total Files Selected For Compare operation:" + SelectedFilePath.Count);
            var measurementIds = _measurementService.RetrieveMeasurementIdsByFilePaths(SelectedFilePath);
            ZenmeRexLogger.Logger.LogDebug("Total Files Available in Db:" + measurementIds.Count);

            // Compare needs two stored ids even when more paths were selected: three paths with
            // only one stored are refused.
            if (measurementIds.Count < 2)
            {
                ZenmeRexLogger.Logger.LogWarning("File info not in DB");
                _messageService.Show(LanguageLookup.GetString(LanguageLookup.UNABLE_TO_PROCESS_FILE), LanguageLookup.GetString(Language.LanguageLookup.STR_ERROR), MessageButton.OK, MessageImage.Warning);
                return;
            }
            OnCompare(measurementIds);
            UpdateCoachmarkGroupAction();
        }

        protected void ActivityTrackerOnGroupActionInvoke(GroupActionsViewModel vm)
        {
            // Lets callers raise the static event with a chosen instance as sender.
            ActivityTrackerOnGroupAction?.Invoke(vm, new EventArgs());
        }
        #endregion
    }
}
