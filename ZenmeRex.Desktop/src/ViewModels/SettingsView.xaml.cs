/*
 * Backs the settings screen. The constructor loads the user's measurements folder, temperature
 * unit, length unit and sync status through the data access layer, and the update interval through
 * the settings manager. Each setting keeps a saved baseline next to the value the user selects,
 * and comparing the two yields HasPendingChangesExists. Two child view models, for the profile and
 * the password, take part in the save, cancel and close-prompt logic. When the view closes, the
 * close handler offers to save any pending changes. A separate command checks for regular and slim
 * software updates and shows the matching dialogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.DAL.Factory;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// SettingsView view model.
    /// </summary>
    public class SettingsViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// Shows the save-changes prompt when the view closes.
        /// </summary>
        private readonly IApplicationMessageService _messageService;
        private readonly IDatabaseAccessFactory _databaseAccessFactory;
        private readonly DAL.Interface.IDataAccessLayer _dataAccessLayer;
        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly ISettingsManager _settingsManager;
        private readonly ISelectDirectoryService _selectDirectoryService;
        private readonly ISoftwareUpdateManager _softwareUpdateManager;
        private readonly IUIVisualizerService _uIVisualizerService;
        /// <summary>
        /// Resolved from the same interface as _messageService and used only for the up-to-date
        /// notice in OnForceUpdateExecute.
        /// </summary>
        private readonly IApplicationMessageService _applicationMessageService;
        /// <summary>
        /// Child view models whose pending-change and cancel flags are read by the save, cancel and
        /// close logic here.
        /// </summary>
        private EditProfileViewModel _editProfileViewModelInstance;
        private ChangePasswordViewModel _changePasswordViewModelInstance;

        /// <summary>
        /// Has no baseline copy, unlike the other settings; a folder change is tracked through
        /// _isChangesSaved instead.
        /// </summary>
        private string _measurementsFolder;
        private AutomaticUpdateInterval _selectedUpdateInterval;
        private TemparatureUnit _selectedtemperatureUnit;
        private SyncStatus _selectedSyncStatus;
        private List<string> _syncStatusList;
        /// <summary>
        /// Once true, SavePendingChangesCommandMethod lets the view close without prompting.
        /// </summary>
        private bool _isChangesCanceled;
        /// <summary>
        /// Starts true, so on its own it never makes HasPendingChangesExists report changes. It is
        /// set to false when a different measurements folder is picked, and back to true by SaveChanges.
        /// </summary>
        private bool _isChangesSaved = true;
        /// <summary>
        /// Highlight flags set by NotifyPendingChanges when the user cancels the close prompt. Each
        /// is cleared again when its matching Selected property is assigned.
        /// </summary>
        private bool _hasSelectedUpdateIntervalChanges;
        private bool _hasSelectedtemperatureUnitChanges;
        private bool _hasSelectedSyncStatusChanges;
        /// <summary>
        /// Baselines loaded in the constructor and replaced by SaveChanges. A difference from the
        /// matching selected value counts as a pending change.
        /// </summary>
        private TemparatureUnit _oldTemperatureUnit;
        private AutomaticUpdateInterval _oldUpdateInterval;
        private SyncStatus _oldSyncStatus;
        private LengthUnit _selectedlengthUnit;
        private LengthUnit _oldLengthUnit;
        private bool _hasSelectedLengthUnitChanges;

        /// <summary>
        /// All three cancel flags are set before the view closes, so the close handler skips the
        /// save prompt for this view and both children.
        /// </summary>
        private void OnCancelExecute()
        {
            _isChangesCanceled = true;
            EditProfileViewModelInstance.IsChangesCanceled = true;
            ChangePasswordViewModelInstance.IsChangesCanceled = true;
            base.CloseViewModel(true);
        }

        #region Constructor
        /// <summary>
        /// The child view models are created before any property that reads them, because
        /// OnSaveCanExecute and NotifyPendingChanges dereference both.
        /// </summary>
        public SettingsViewModel() : base()
        {
            _authProvider = base.ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _settingsManager = base.ServiceLocator.ResolveType<ISettingsManager>();
            _selectDirectoryService = base.ServiceLocator.ResolveType<ISelectDirectoryService>();
            _databaseAccessFactory = base.ServiceLocator.ResolveType<IDatabaseAccessFactory>();
            // The data access layer comes from the factory rather than from the service locator
            // directly.
            _dataAccessLayer = _databaseAccessFactory.GetDataAccessLayer<DAL.Interface.IDataAccessLayer>();
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _softwareUpdateManager = base.ServiceLocator.ResolveType<ISoftwareUpdateManager>();
            _uIVisualizerService = base.ServiceLocator.ResolveType<IUIVisualizerService>();
            _applicationMessageService = base.ServiceLocator.ResolveType<IApplicationMessageService>();

            ChangePasswordViewModelInstance = new ChangePasswordViewModel();
            EditProfileViewModelInstance = new EditProfileViewModel();

            MeasurementsFolder = GetUserMeasurementsFolder();
            // Parses the stored interval text ignoring case. Text that names no
            // AutomaticUpdateInterval member makes Enum.Parse throw, and the constructor fails
            // with it.
            _oldUpdateInterval = (AutomaticUpdateInterval)Enum.Parse(typeof(AutomaticUpdateInterval),
                _settingsManager.AutomaticUpdateInterval, true);

            // Each baseline is assigned before its Selected property, so the view opens with no
            // pending change for that setting.
            SelectedUpdateInterval = _oldUpdateInterval;
            var retrivedTemperatureUnit = GetUserTemperatureUnit();

            // Syncs the settings manager with the stored unit. SaveChanges compares against the
            // settings manager, so this keeps an unchanged selection from being written again.
            _settingsManager.SpecifiedTemparatureUnit = (TemparatureUnit)retrivedTemperatureUnit;
            _oldTemperatureUnit = (TemparatureUnit)retrivedTemperatureUnit;
            SelectedtemperatureUnit = _oldTemperatureUnit;
            GetUserLengthUnit();
            
            ChangeMeasurementsFolder = new RelayCommand((param) => { OnChangeMeasurementsFolderExecute(); });
            ForceUpdate = new RelayCommand((param) => { OnForceUpdateExecute(); });
            // The save command is enabled only while this view or either child reports pending
            // changes.
            SaveSettings = new RelayCommand((param) => { OnSaveExecute(); }, OnSaveCanExecute);
            CancelSettings = new RelayCommand((param) => { OnCancelExecute(); });
            _oldSyncStatus = RetrieveSyncStatus();
            SelectedSyncStatus = _oldSyncStatus;
            // Display strings for the sync status choices.
            SyncStatusList = new List<string> { LanguageLookup.GetString("ON"), LanguageLookup.GetString(LanguageLookup.GetString("OFF")) };
            // The command parameter is expected to be the CancelEventArgs of the closing view.
            SavePendingChangesCommand = new RelayCommand((param) => { SavePendingChangesCommandMethod(param); });
            // Only users whose UserType is ZENMEREX_SIGN_IN see the change-password section.
            if (_authProvider.CurrentUser.UserType != SocialProviderOptions.ZENMEREX_SIGN_IN)
            {
                ChangePasswordViewModelInstance.ChangePasswordVisibility = false;
            }
            else
            {
                ChangePasswordViewModelInstance.ChangePasswordVisibility = true;
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Maps the stored value to the enum. Only a successful read of exactly 1 gives ON. Any
        /// other stored value, or a failed read, gives OFF.
        /// </summary>
        private SyncStatus RetrieveSyncStatus()
        {
            var synStatus = 0;
            if (_dataAccessLayer.RetriveSyncStatus(_authProvider?.CurrentUser.UserId, out synStatus))
            {
                if (synStatus == 1)
                {
                    return SyncStatus.ON;
                }
                else
                {
                    return SyncStatus.OFF;
                }
            }

            return SyncStatus.OFF;
        }

        /// <summary>
        /// Returns whatever the data layer writes into the out argument. Its return value is not
        /// checked.
        /// </summary>
        private string GetUserMeasurementsFolder()
        {
            var measurementFolder = "";
            _dataAccessLayer.GetUserMeasurementsFolder(_authProvider.CurrentUser.UserId, out measurementFolder);
            return measurementFolder;
        }

        /// <summary>
        /// Returns the raw stored index, which callers cast to TemparatureUnit.
        /// </summary>
        private int GetUserTemperatureUnit()
        {
            var temperatureUnitIndex = 0;
            _dataAccessLayer.GetUserTemperatureUnit(_authProvider.CurrentUser.UserId, out temperatureUnitIndex);
            return temperatureUnitIndex;
        }
        
        /// <summary>
        /// Sets the settings manager, the baseline and then the selection, in that order, so no
        /// pending length change exists on open.
        /// </summary>
        private void GetUserLengthUnit()
        {
            var lengthUnitIndex = 0;
            _dataAccessLayer.GetUserLengthUnit(_authProvider.CurrentUser.UserId, out lengthUnitIndex);
            _settingsManager.SpecifiedLengthUnit = (LengthUnit)lengthUnitIndex;
            
            _oldLengthUnit  = (LengthUnit)lengthUnitIndex;
            SelectedLengthUnit = _oldLengthUnit;
        }
        
        private bool OnSaveCanExecute(object param)
        {
            return HasPendingChangesExists || EditProfileViewModelInstance.HasPendingChangesExists
                                           || ChangePasswordViewModelInstance.HasPendingChangesExists;
        }

        /// <summary>
        /// Close handler. It does nothing if any cancel flag is set or if nothing is pending.
        /// Otherwise it cancels the close and waits on the Yes/No/Cancel prompt. Yes saves and then
        /// allows the close. No allows the close without saving. Cancel leaves the close blocked
        /// and highlights every pending field.
        /// </summary>
        private async void SavePendingChangesCommandMethod(object param)
        {
            if (!_isChangesCanceled && !ChangePasswordViewModelInstance.IsChangesCanceled &&
                  !EditProfileViewModelInstance.IsChangesCanceled)
            {
                if (HasPendingChangesExists || ChangePasswordViewModelInstance.HasPendingChangesExists ||
                    EditProfileViewModelInstance.HasPendingChangesExists)
                {
                    var closeArgs = param as CancelEventArgs;

                    // Blocks the close while the prompt is open. It is set back to false only on
                    // the Yes and No paths.
                    closeArgs.Cancel = true;

                    var result = _messageService.ShowCloseDialog
                            (LanguageLookup.GetString("DO_YOU_WANT_TO_SAVE_CHANGES"), LanguageLookup.GetString("SAVE_CHANGES"), MessageButton.YesNoCancel, MessageImage.Question)
                        .Result;
                   
                    if (result == MessageResult.Yes)
                    {

                        if (HasPendingChangesExists || EditProfileViewModelInstance.HasPendingChangesExists ||
                            ChangePasswordViewModelInstance.HasPendingChangesExists)
                        {
                            // OnSaveExecute may already close the view model itself once nothing
                            // is left pending.
                            await OnSaveExecute();
                        }
                    }
                    else if (result == MessageResult.Cancel)
                    {
                        NotifyPendingChanges();
                        return;
                    }

                    closeArgs.Cancel = false;
                }
            }
        }

        /// <summary>
        /// Turns pending differences into highlight flags, here and in the children. The
        /// measurements folder counts toward HasPendingChangesExists but has no flag of its own, so
        /// nothing is highlighted for it.
        /// </summary>
        private void NotifyPendingChanges()
        {
            if (HasPendingChangesExists)
            {
                    if (_oldUpdateInterval != _selectedUpdateInterval)
                    {
                        HasSelectedUpdateIntervalChanges = true;
                    }

                    if (_oldTemperatureUnit != _selectedtemperatureUnit)
                    {
                        HasSelectedtemperatureUnitChanges = true;
                    }

                    if (_oldSyncStatus != _selectedSyncStatus)
                    {
                        HasSelectedSyncStatusChanges = true;
                    }

                    if (_oldLengthUnit != _selectedlengthUnit)
                    {
                        HasSelectedLengthUnitChanges = true;
                    }
            }


            if (EditProfileViewModelInstance.HasPendingChangesExists)
            {
                    if (EditProfileViewModelInstance.IsFirstNameChanged)
                    {
                        EditProfileViewModelInstance.HasFirstNameChanges = true;
                    }


                    if (EditProfileViewModelInstance.IsLastNameChanged)
                    {
                        EditProfileViewModelInstance.HasLastNameChanges = true;
                    }

                    if (EditProfileViewModelInstance.IsPhoneNumberChanged)
                    {
                        EditProfileViewModelInstance.HasPhoneNumberChanges = true;
                    }

                    if (EditProfileViewModelInstance.IsLanguageChanged)
                    {
                        EditProfileViewModelInstance.HasLanguageChanges = true;
                    }
            }


            if (ChangePasswordViewModelInstance.HasPendingChangesExists)
            {
                    // The password child has no per-field checks; any pending password change
                    // raises its single flag.
                    ChangePasswordViewModelInstance.HasPassWordChanges = true;
            }
        }


        /// <summary>
        /// Opens the directory picker at the current folder and applies the choice only if the user
        /// confirms it.
        /// </summary>
        private void OnChangeMeasurementsFolderExecute()
        {
            _selectDirectoryService.InitialDirectory = MeasurementsFolder;
            if (_selectDirectoryService.DetermineDirectory())
            {
                // The AND keeps a pending folder change sticky. Picking folder B while A is shown
                // sets the flag to false. Picking A again afterwards leaves it false until
                // SaveChanges runs.
                _isChangesSaved &= MeasurementsFolder == _selectDirectoryService.DirectoryName;
                MeasurementsFolder = _selectDirectoryService.DirectoryName;
            }
        }

        /// <summary>
        /// Queries regular and slim updates first. A soft or force update opens the web update
        /// dialog. A true dialog result exits the app. A slim update then follows only if the
        /// dialog returned a value and download was not pressed. Only a slim update opens the slim
        /// dialog alone. No updates of either kind shows an up-to-date notice. Any other
        /// combination shows nothing.
        /// </summary>
        private async void OnForceUpdateExecute()
        {
            var result = _softwareUpdateManager.CheckForNewUpdates();
            var slimResult = _softwareUpdateManager.CheckForSlimUpdates();
            
            if (result == UpdateType.SoftUpdate || result == UpdateType.ForceUpdate)
            {
                var updateViewModel =
                    new WebUpdateViewModel(new ZenmeRex.Services.ProcessExecutor.Default.ProcessExecutor());
                // ShowDialog returns a nullable bool. Null skips both the exit and the slim-update
                // follow-up.
                var updateViewModelResult = _uIVisualizerService.ShowDialog(updateViewModel);

                if (updateViewModelResult != null)
                {
                    if (updateViewModelResult == true)
                    {
                        await App.ExitSingleInstance();
                    }

                    if (slimResult == UpdateType.SlimUpdate)
                    {
                        if (!updateViewModel.IsDownloadPressed)
                        {
                            _uIVisualizerService.ShowDialog(
                                new SlimUpdateViewModel(new ZenmeRex.Services.ProcessExecutor.Default.ProcessExecutor()));
                        }
                    }
                }
            }
            else if (slimResult == UpdateType.SlimUpdate)
            {
                _uIVisualizerService.ShowDialog(
                    new SlimUpdateViewModel(new ZenmeRex.Services.ProcessExecutor.Default.ProcessExecutor()));
            }
            else if (slimResult == UpdateType.None && result == UpdateType.None)
            {
                await _applicationMessageService.ShowInformation(LanguageLookup.GetString("UP_TO_DATE"), LanguageLookup.GetString("ZENMEREX_UPDATE"));
            }
        }

        /// <summary>
        /// Compares each selection with the settings manager's current value rather than with the
        /// baseline, and writes only the settings that differ. The update interval is kept only in
        /// the settings manager. The others also go to the data layer as their integer values.
        /// </summary>
        private void SaveChanges()
        {
            if (_settingsManager.AutomaticUpdateInterval != SelectedUpdateInterval.ToString())
            {
                _settingsManager.AutomaticUpdateInterval = SelectedUpdateInterval.ToString();
                _oldUpdateInterval = SelectedUpdateInterval;
            }

            if (_settingsManager.MeasurementsFolder != MeasurementsFolder)
            {
                _dataAccessLayer.UpdateUserMeasurementsFolder(_authProvider.CurrentUser.UserId, MeasurementsFolder);
                _settingsManager.MeasurementsFolder = MeasurementsFolder;
            }

            if (_settingsManager.SpecifiedTemparatureUnit != SelectedtemperatureUnit)
            {
                _dataAccessLayer.UpdateUserTemperature(_authProvider.CurrentUser.UserId, (int)SelectedtemperatureUnit);
                _settingsManager.SpecifiedTemparatureUnit = SelectedtemperatureUnit;
                _oldTemperatureUnit = SelectedtemperatureUnit;
            }
            
            if (_settingsManager.SpecifiedLengthUnit != SelectedLengthUnit)
            {
                _dataAccessLayer.UpdateUserLengthUnit(_authProvider.CurrentUser.UserId, (int)SelectedLengthUnit);
                _settingsManager.SpecifiedLengthUnit = SelectedLengthUnit;
                _oldLengthUnit = SelectedLengthUnit;
            }

            // Resolves the provider again and passes a null user id if there is no current user.
            // Sync status is written on every save as 1 for ON and 0 for OFF.
            var authProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            _dataAccessLayer.UpdateSyncStatus(authProvider?.CurrentUser?.UserId,
                SelectedSyncStatus == SyncStatus.OFF ? 0 : 1);
            _oldSyncStatus = SelectedSyncStatus;

            // Clears the pending folder change, so HasPendingChangesExists can become false again.
            _isChangesSaved = true;
        }

        /// <summary>
        /// Saves this view's settings first, then the profile, then the password. It closes only if
        /// all three then report no pending changes; for example, a password change that still
        /// reports pending keeps the view open. It returns true on every path.
        /// </summary>
        private async Task<bool> OnSaveExecute()
        {
            if (HasPendingChangesExists)
            {
                SaveChanges();
            }

            if (EditProfileViewModelInstance.HasPendingChangesExists)
            {
                await EditProfileViewModelInstance.OnSaveExecute();
            }

            if (ChangePasswordViewModelInstance.HasPendingChangesExists)
            {
                await ChangePasswordViewModelInstance.OnChangePasswordExecute();
            }

            if (!HasPendingChangesExists && !EditProfileViewModelInstance.HasPendingChangesExists &&
                !ChangePasswordViewModelInstance.HasPendingChangesExists)
            {
                    await base.CloseViewModel(true);
            }

            return true;
        }

        /// <summary>
        /// Adds nothing to the base close handling.
        /// </summary>
        protected override void OnClosed(bool? result)
        {
            
            base.OnClosed(result);
        }

        
        #endregion

        #region Properties

        public ChangePasswordViewModel ChangePasswordViewModelInstance
        {
            get => _changePasswordViewModelInstance;
            set
            {
                _changePasswordViewModelInstance = value;
                RaisePropertyChanged(nameof(ChangePasswordViewModelInstance));
            }
        }

        public EditProfileViewModel EditProfileViewModelInstance
        {
            get => _editProfileViewModelInstance;
            set
            {
                _editProfileViewModelInstance = value;
                RaisePropertyChanged(nameof(EditProfileViewModelInstance));
            }
        }

        /// <summary>
        /// True if any of the four selections differs from its baseline, or if the folder changed
        /// since the last save. Selecting a different temperature unit makes it true, and selecting
        /// the baseline unit again makes it false. A folder change stays pending until it is saved.
        /// </summary>
        public bool HasPendingChangesExists
        {
            get
            {
                return _oldTemperatureUnit != _selectedtemperatureUnit || _oldUpdateInterval != _selectedUpdateInterval ||
                       _oldSyncStatus != _selectedSyncStatus || _oldLengthUnit != _selectedlengthUnit || !_isChangesSaved;
            }
        }

        public bool HasSelectedUpdateIntervalChanges
        {
            get => _hasSelectedUpdateIntervalChanges;
            set
            {
                _hasSelectedUpdateIntervalChanges = value;
                RaisePropertyChanged(nameof(HasSelectedUpdateIntervalChanges));
            }
        }

        /// <summary>
        /// Any assignment, even of the same value, clears the highlight raised by
        /// NotifyPendingChanges.
        /// </summary>
        public SyncStatus SelectedSyncStatus
        {
            get => _selectedSyncStatus;
            set
            {
                _selectedSyncStatus = value;
                
                if (HasSelectedSyncStatusChanges)
                {
                    HasSelectedSyncStatusChanges = false;
                }

                RaisePropertyChanged(nameof(SelectedSyncStatus));
            }
        }

        public List<string> SyncStatusList
        {
            get => _syncStatusList;
            set
            {
                _syncStatusList = value;
                RaisePropertyChanged(nameof(SyncStatusList));
            }
        }

        /// <summary>
        /// Assigning this property does not mark a pending change; only the folder-picker command
        /// clears _isChangesSaved.
        /// </summary>
        public string MeasurementsFolder
        {
            get => _measurementsFolder;
            set
            {
                _measurementsFolder = value;
                RaisePropertyChanged(nameof(MeasurementsFolder));
            }
        }


        /// <summary>
        /// Like the other Selected setters, this clears its highlight flag before notifying the
        /// view.
        /// </summary>
        public AutomaticUpdateInterval SelectedUpdateInterval
        {
            get => _selectedUpdateInterval;
            set
            {
                _selectedUpdateInterval = value;
                
                if (HasSelectedUpdateIntervalChanges)
                {
                    HasSelectedUpdateIntervalChanges = false;
                }

                RaisePropertyChanged(nameof(SelectedUpdateInterval));
            }
        }

        /// <summary>
        /// Clears the temperature highlight on every assignment.
        /// </summary>
        public TemparatureUnit SelectedtemperatureUnit
        {
            get => _selectedtemperatureUnit;
            set
            {
                _selectedtemperatureUnit = value;
                if (HasSelectedtemperatureUnitChanges)
                {
                    HasSelectedtemperatureUnitChanges = false;
                }

                RaisePropertyChanged(nameof(SelectedtemperatureUnit));
            }
        }
        
        /// <summary>
        /// Clears the length highlight on every assignment.
        /// </summary>
        public LengthUnit SelectedLengthUnit
        {
            get => _selectedlengthUnit;
            set
            {
                _selectedlengthUnit = value;
                if (HasSelectedLengthUnitChanges)
                {
                    HasSelectedLengthUnitChanges = false;
                }

                RaisePropertyChanged(nameof(SelectedLengthUnit));
            }
        }

        
        /// <summary>
        /// Raises change notification so the view can show or hide the length highlight.
        /// </summary>
        public bool HasSelectedLengthUnitChanges
        {
            get => _hasSelectedLengthUnitChanges;
            set
            {
                _hasSelectedLengthUnitChanges = value;
                RaisePropertyChanged(nameof(HasSelectedLengthUnitChanges));
            }
        }

        public bool HasSelectedtemperatureUnitChanges
        {
            get => _hasSelectedtemperatureUnitChanges;
            set
            {
                _hasSelectedtemperatureUnitChanges = value;
                RaisePropertyChanged(nameof(HasSelectedtemperatureUnitChanges));
            }
        }

        /// <summary>
        /// Set by NotifyPendingChanges and cleared by the SelectedSyncStatus setter.
        /// </summary>
        public bool HasSelectedSyncStatusChanges
        {
            get => _hasSelectedSyncStatusChanges;
            set
            {
                _hasSelectedSyncStatusChanges = value;
                RaisePropertyChanged(nameof(HasSelectedSyncStatusChanges));
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Wired to the view's closing event. It cancels the close while the save prompt is
        /// unresolved.
        /// </summary>
        public System.Windows.Input.ICommand SavePendingChangesCommand { get; }

        public System.Windows.Input.ICommand ChangeMeasurementsFolder { get; }

        public System.Windows.Input.ICommand ForceUpdate { get; }

        public System.Windows.Input.ICommand SaveSettings { get; }

        public System.Windows.Input.ICommand CancelSettings { get; }
        
        public System.Windows.Input.ICommand RequestDataExport { get; }

        #endregion
    }
}
