/*
 * Hosts the application's top-level screen. SelectedViewModel switches between a StartViewModel
 * for sign-in and a MainViewModel once a user is signed in. The constructor picks the first screen
 * from isUserLoggedIn. The Loaded command then closes the splash screen, starts tool scanning and,
 * for a user who is already signed in, creates the WCF client and rechecks the login. Sign-in and
 * sign-out arrive as events from the child view models, and both handlers do their work on the UI
 * thread when it is idle, swapping in a fresh child and wiring or unwiring its events. The
 * data-migration and measurement-import callbacks share one progress dialog field.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using DataMigrationWCFService.CallBack;
using DevExpress.Xpf.Core;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Tools;
using ZenmeRex.ToolPluginsFactory.Interface;
using ZenmeRex.UserControls.ViewModels;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using MeasurementImportWcfService.CallBack.Default;
using Catel.IoC;
using Catel.Services;
using WCFClient;
using WCFClient.Interfaces;

namespace ZenmeRex.Desktop.ViewModels
{
    public class MasterViewModel : ZenmeRexCatelViewModelBase
    {
        private readonly IToolPluginServiceProvider _toolPluginServiceProvider;
        /// <summary>
        /// Static, so it holds for the whole process rather than per instance; only
        /// SetSignInAsCompleted writes it here, and nothing in this class sets it back to false on
        /// sign-out.
        /// </summary>
        public static bool SignInCompleted;
        private readonly IProductInfo _productInfo;
        private ZenmeRexCatelViewModelBase _selectedViewModel;
        private string _message;
        private StartViewModel _startViewModel;
        private MainViewModel _mainViewModel;
        private Visibility _isContentLoadingVisibility;
        private IAsyncUtilsSingleton _asyncUtilsSingleton;
        private IApplicationAuthenticationProvider _applicationAuthenticationProvider;
        private IToolManager _toolManager;
        private IApplicationMessageService _applicationMessageService;
        private readonly IUIVisualizerService _uiVisualizerService;
        /// <summary>
        /// Shared by the data-migration and import progress handlers: whichever callback arrives
        /// first creates the dialog, later callbacks only update its counts, and a finishing
        /// callback closes it and nulls the field so the next run opens a new one.
        /// </summary>
        private ProgressDialogViewModel _showInProgressVM;
        private IWcfClientWrapper _wcfWrapper;
        /// <summary>
        /// Generated once per instance in the constructor; the same value creates the WCF wrapper
        /// and is passed back when Dispose closes it.
        /// </summary>
        private readonly string _wcfClientGuid;
        private IFileUtilInstance _fileUtilInstance;
        private IMembershipService _membershipService;
        private IMeasurementService _measurementService;

        /// <summary>
        /// Runs from the constructor, so the first screen is chosen before the view is loaded;
        /// splash progress goes to 70 for the sign-in path, or 60 then 80 around plugin loading for
        /// a signed-in user, and LoadedCommandMethod later raises it to 90.
        /// </summary>
        private void InitializeViewModels(bool isUserLoggedIn)
        {
            if (!isUserLoggedIn)
            {
                //Splash Screen
                SplashScreenViewModel.Instance.Status =  LanguageLookup.GetString("SIGNING_IN");
                SplashScreenViewModel.Instance.Progress = 70;

                _startViewModel = new StartViewModel();
                _startViewModel.RaiseSignInCompletedEvent += StartViewModel_RaiseSignInCompletedEvent;
                _startViewModel.RaiseLoadedEvent += StartViewModel_RaiseLoadedEvent;
                SelectedViewModel = _startViewModel;
            }
            else
            {
                // CurrentUser is read without a null check, so this branch expects the
                // authentication provider to already hold the signed-in user when isUserLoggedIn
                // is true.
                LanguageLookup.UserLanguage = _applicationAuthenticationProvider.CurrentUser.LanguageId;
                ZenmeRexLogger.Logger.LogDebug("Application Language: " + LanguageLookup.UserLanguage);

                // Splash Screen
                SplashScreenViewModel.Instance.Status =  LanguageLookup.GetString("LOADING_PLUGINS");
                SplashScreenViewModel.Instance.Progress = 60;

                _toolManager.BeginLoadingPlugins();

                // Splash Screen
                SplashScreenViewModel.Instance.Progress = 80;

                // Plugins are now loading, so the sign-in handler must not start them again; the
                // field initializer has already set this to true by the time the constructor body
                // runs.
                _isLoadingPluginsRequired = false;

                _mainViewModel = new MainViewModel();
                _mainViewModel.RaiseSignoutEvent += MainViewModel_RaiseSignoutEvent;
                _mainViewModel.RaiseLoadedEvent += MainViewModel_RaiseLoadedEvent;
                SelectedViewModel = _mainViewModel;
            }
        }

        /// <summary>
        /// Also called directly by VerifyActualUserLogin with null sender and args, which this
        /// handler does not use; the please-wait message shown here is hidden only when the new
        /// StartViewModel raises its Loaded event.
        /// </summary>
        private void MainViewModel_RaiseSignoutEvent(object sender, EventArgs e)
        {
            Message =  LanguageLookup.GetString("SIGNING_OUT");
            _applicationMessageService.ShowPleaseWaitHelper(Message);

            // The teardown is queued on the UI thread for when it is idle, so it runs after the
            // please-wait message has had a chance to appear.
            _asyncUtilsSingleton.ExecuteOnAsyncUIThreadOnContextIdle(() =>
            {
                try
                {
                    ZenmeRexLogger.Logger.LogDebug("MainViewModel_RaiseSignoutEvent: Starting sign-out process");
                    
                    // Stop tool scanner first to prevent new tool additions during disposal
                    _toolManager.StopToolScan();
                    // Both scanners are stopped before any tool is disposed, so no new tool can be
                    // added to the collection that is being emptied below.
                    _toolPluginServiceProvider.GetUsbToolScanner().PauseNotifyToolScan();
                    
                    // Comprehensive tool disposal BEFORE disposing main view model to prevent threading issues
                    if (_mainViewModel != null)
                    {
                        ZenmeRexLogger.Logger.LogDebug("MainViewModel_RaiseSignoutEvent: Disposing MainViewModel and its tools");
                        
                        // Dispose tools tab view model first (contains all tools)
                        var toolsTabViewModel = _mainViewModel.ToolsTabViewModel;
                        if (toolsTabViewModel != null)
                        {
                            ZenmeRexLogger.Logger.LogDebug($"MainViewModel_RaiseSignoutEvent: Found {toolsTabViewModel.Tools?.Count ?? 0} tools to dispose");

                            // Each tool goes through the same steps: dispose its invalid-PIN
                            // dialog, disconnect it if the tab's Disconnect command allows it,
                            // then dispose the tool. Each tool has its own try/catch, so one
                            // failing tool is logged and the loop moves on to the rest.
                            if (toolsTabViewModel.Tools != null && toolsTabViewModel.Tools.Any())
                            {
                                // ToList copies the items first, so the loop does not enumerate
                                // Tools itself while Disconnect or Dispose might change it.
                                foreach (var tool in toolsTabViewModel.Tools.ToList())
                                {
                                    try
                                    {
                                        ZenmeRexLogger.Logger.LogDebug("MainViewModel_RaiseSignoutEvent: Disposing tool " + tool?.Tool?.SerialNumber);
                                        if (tool.InvalidPinDialogViewModelInstance != null)
                                        {
                                            ZenmeRexLogger.Logger.LogDebug("MainViewModel_RaiseSignoutEvent: Disposing InvalidPinDialog for tool " + tool.Tool?.SerialNumber);
                                            tool.InvalidPinDialogViewModelInstance.Dispose();
                                            tool.InvalidPinDialogViewModelInstance = null;
                                        }

                                        if (toolsTabViewModel.Disconnect != null && toolsTabViewModel.Disconnect.CanExecute(tool))
                                        {
                                            toolsTabViewModel.Disconnect.Execute(tool);
                                        }

                                        tool.Dispose();
                                    }
                                    catch (Exception ex)
                                    {
                                        ZenmeRexLogger.Logger.LogException("MainViewModel_RaiseSignoutEvent: Error disposing tool " + tool?.Tool?.SerialNumber, ex);
                                    }
                                }

                                toolsTabViewModel.Tools.Clear();
                                ZenmeRexLogger.Logger.LogDebug("MainViewModel_RaiseSignoutEvent: Tools collection cleared");
                            }

                            // Reset even when there were no tools, so tool additions are not left
                            // suppressed for the next session.
                            toolsTabViewModel.SuppressToolAdd = false;
                            ZenmeRexLogger.Logger.LogDebug("MainViewModel_RaiseSignoutEvent: SuppressToolAdd reset to false");
                        }
                        
                        // Now dispose main view model
                        _mainViewModel.RaiseSignoutEvent -= MainViewModel_RaiseSignoutEvent;
                        _mainViewModel.RaiseLoadedEvent -= MainViewModel_RaiseLoadedEvent;
                        _mainViewModel.Dispose();
                        _mainViewModel = null;
                        ZenmeRexLogger.Logger.LogDebug("MainViewModel_RaiseSignoutEvent: MainViewModel disposed and nulled");
                    }
                    
                    // Dispose selected view model
                    (SelectedViewModel as IDisposable)?.Dispose();
                    SelectedViewModel = null;
                    ZenmeRexLogger.Logger.LogDebug("MainViewModel_RaiseSignoutEvent: SelectedViewModel disposed");

                    // Create fresh start view model for sign-in
                    CreateStartViewModelForSignin();
                    ZenmeRexLogger.Logger.LogDebug("MainViewModel_RaiseSignoutEvent: Sign-out process completed successfully");
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("MainViewModel_RaiseSignoutEvent: Error during sign-out process", ex);
                    
                    // Ensure we still create the start view model even if cleanup fails
                    CreateStartViewModelForSignin();
                }
            });
        }

        /// <summary>
        /// Creates a fresh StartViewModel instance for sign-in to ensure clean state
        /// after comprehensive cleanup of other resources.
        /// </summary>
        private void CreateStartViewModelForSignin()
        {
            try
            {
                _startViewModel = new StartViewModel();
                _startViewModel.RaiseSignInCompletedEvent += StartViewModel_RaiseSignInCompletedEvent;
                _startViewModel.RaiseLoadedEvent += StartViewModel_RaiseLoadedEvent;

                // Set as selected view model to show sign-in screen
                SelectedViewModel = _startViewModel;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(CreateStartViewModelForSignin), ex);
            }
        }

        /// <summary>
        /// Shared by the start-up and post-sign-out StartViewModels; it is what hides the
        /// please-wait message shown by the sign-out handler.
        /// </summary>
        private void StartViewModel_RaiseLoadedEvent(object sender, EventArgs e)
        {
            _applicationMessageService.HidePleaseWaitHelper();
        }

        /// <summary>
        /// Runs when the StartViewModel reports a successful sign-in. Order matters: the language
        /// is set before MainViewModel is built, the old start screen is unwired and disposed
        /// before the main screen is selected, and the WCF client exists before NotifyUserChange is
        /// called.
        /// </summary>
        private void StartViewModel_RaiseSignInCompletedEvent(object sender, EventArgs e)
        {
            Message =  LanguageLookup.GetString("SIGNING_IN");
            _applicationMessageService.ShowPleaseWaitHelper(Message);

            _asyncUtilsSingleton.ExecuteOnAsyncUIThreadOnContextIdle(() =>
            {

                // The provider is resolved again here instead of using the field; it supplies the
                // newly signed-in user's language.
                var applicationAuthenticationProvider = this.ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
                LanguageLookup.UserLanguage = applicationAuthenticationProvider.CurrentUser.LanguageId;
                ZenmeRexLogger.Logger.LogDebug("Application Language: "+ LanguageLookup.UserLanguage);

                //Load plugins if it was not done in SplashWindow.
                if (_isLoadingPluginsRequired)
                {
                    this.ServiceLocator.ResolveType<IToolManager>().BeginLoadingPlugins();
                    _isLoadingPluginsRequired = false;
                }
                
                _mainViewModel = new MainViewModel();
                _mainViewModel.RaiseSignoutEvent += MainViewModel_RaiseSignoutEvent;
                _mainViewModel.RaiseLoadedEvent += MainViewModel_RaiseLoadedEvent;

                //Old VMs dispose.
                _startViewModel.RaiseSignInCompletedEvent -= StartViewModel_RaiseSignInCompletedEvent;
                _startViewModel.RaiseLoadedEvent -= StartViewModel_RaiseLoadedEvent;
                (SelectedViewModel as IDisposable)?.Dispose();
                SelectedViewModel = null;

                SelectedViewModel = _mainViewModel;
                
                // Create Wcf Service
                CreateWcfClientWrapper();
                _wcfWrapper?.NotifyUserChange(true);

                SetSignInAsCompleted();

                //Start scanning...
                _toolManager.StartToolScan();
                _toolPluginServiceProvider.GetUsbToolScanner().StartToolScanAndNotify();
            });
        }

        private static void SetSignInAsCompleted()
        {
            SignInCompleted = true;
        }

        /// <summary>
        /// Hides the please-wait message that the sign-in handler showed, once the main screen has
        /// loaded.
        /// </summary>
        private void MainViewModel_RaiseLoadedEvent(object sender, EventArgs e)
        {
            _applicationMessageService.HidePleaseWaitHelper();
        }

        private bool _isLoadingPluginsRequired = true;

        /// <summary>
        /// Service dependencies are resolved before InitializeViewModels runs, because that method
        /// uses the authentication provider and tool manager.
        /// </summary>
        public MasterViewModel(bool isUserLoggedIn, IAsyncUtilsSingleton asyncUtilsSingleton) : base()
        {
            _productInfo = new ProductInfo();
            ZenmeRexLogger.Logger.LogDebug("Current App Version: " + _productInfo.Assembly);
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _applicationAuthenticationProvider  = this.ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _toolManager = this.ServiceLocator.ResolveType<IToolManager>();
            _applicationMessageService = this.ServiceLocator.ResolveType<IApplicationMessageService>();
            _toolPluginServiceProvider = this.ServiceLocator.ResolveType<IToolPluginServiceProvider>();
            InitializeViewModels(isUserLoggedIn);

            // The command captures isUserLoggedIn from construction, so later sign-ins and
            // sign-outs do not change what it does when the view loads.
            LoadCommand = new RelayCommand(param =>
            {
                LoadedCommandMethod(isUserLoggedIn);
            });
            _wcfClientGuid = Guid.NewGuid().ToString();
            _uiVisualizerService = this.ServiceLocator.ResolveType<IUIVisualizerService>();
            _fileUtilInstance = FileUtilInstance.Instance;
            _membershipService = this.ServiceLocator.ResolveType<IMembershipService>();
            _measurementService = this.ServiceLocator.ResolveType<IMeasurementService>();
            ZenmeRexLogger.Logger.LogDebug($"[AppLaunch] MasterViewModel ctor End");
        }
        /// <summary>
        /// Creates WCF Client Instance and subscribes for Data Migration progress 
        /// </summary>
        private void CreateWcfClientWrapper()
        {
            ZenmeRexLogger.Logger.LogDebug("CreateWcfClientWrapper inside MasterViewModel");
            if (_wcfWrapper == null)
            {
                _wcfWrapper = new WcfClientWrapper(_wcfClientGuid);
                _wcfWrapper.DataMigrationProgressEvent += WCFWrapper_DataMigrationProgressEvent;
                _wcfWrapper.ImportProgressEvent += WCFWrapper_ImportProgressEvent;

                //if DM was in progress trigger once if it didn't complete.
                AsyncUtilsSingleton.Instance.ExecuteAsync(() =>
                {
                    // This polls once a second while a migration is in progress, so a rerun does
                    // not overlap a running migration.
                    while (_fileUtilInstance.IsDMInProgress())
                    {
                        Thread.Sleep(1000);
                    }

                    // The migration is rerun only when IsDMCompleted reports false for the
                    // directory from FileUtils.GetSelmetraDirectoryPath; the wrapper's callbacks
                    // then drive the progress dialog.
                    if (!_fileUtilInstance.IsDMCompleted(FileUtils.GetSelmetraDirectoryPath(), 3))
                    {
                        ZenmeRexLogger.Logger.LogDebug($"DM triggered from FenlaZa.");
                        _wcfWrapper.ReRunDataMigration();
                    }
                });
            }
        }

        /// <summary>
        /// Constructor for UI testing purpose.
        /// </summary>
        /// <param name="isUserLoggedIn"></param>
        /// <param name="asyncUtilsSingleton"></param>
        /// <param name="wcfClientWrapper"></param>
        public MasterViewModel(bool isUserLoggedIn, IAsyncUtilsSingleton asyncUtilsSingleton, IWcfClientWrapper wcfClientWrapper) : this(isUserLoggedIn, asyncUtilsSingleton)
        {
            // This runs after the chained constructor, which does not create a wrapper, so the
            // injected one is used and CreateWcfClientWrapper will not replace it or start the
            // migration check.
            _wcfWrapper = wcfClientWrapper;
        }

        public ICommand LoadCommand { get; }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        public ZenmeRexCatelViewModelBase SelectedViewModel
        {
            get => _selectedViewModel;
            set
            {
                _selectedViewModel = value;
                RaisePropertyChanged(nameof(SelectedViewModel));
            }
        }

        public Visibility IsContentLoadingVisibility
        {
            get => _isContentLoadingVisibility;
            set
            {
                _isContentLoadingVisibility = value;
                RaisePropertyChanged(nameof(IsContentLoadingVisibility));
            }
        }

        /// <summary>
        /// Releases only the WCF client registered under this instance's GUID; child view models
        /// are disposed by the sign-in and sign-out handlers instead.
        /// </summary>
        public void Dispose()
        {
            _wcfWrapper?.CloseAndDisposeClient(_wcfClientGuid);
        }

        /// <summary>
        /// Bound to the view's Loaded event. It closes every DevExpress splash screen and starts
        /// both tool scanners for either kind of user. The WCF client and login recheck wait until
        /// here only for a user who was already signed in; otherwise they happen in the sign-in
        /// handler.
        /// </summary>
        private void LoadedCommandMethod(bool isUserLoggedIn)
        {
            // Splash Screen
            SplashScreenViewModel.Instance.Progress = 90;
            DevExpress.Xpf.Core.SplashScreenManager.CloseAll();
            ZenmeRexLogger.Logger.LogDebug($"[AppLaunch] SplashScreen closed");

            ZenmeRexLogger.Logger.LogDebug($"[AppLaunch]StartToolScan Begin");
            _toolManager.StartToolScan();
            ZenmeRexLogger.Logger.LogDebug($"[AppLaunch]StartToolScan End");
            ZenmeRexLogger.Logger.LogDebug($"[AppLaunch]GetUsbToolScanner Begin");
            _toolPluginServiceProvider.GetUsbToolScanner().StartToolScanAndNotify();
            ZenmeRexLogger.Logger.LogDebug($"[AppLaunch]GetUsbToolScanner End");

            if (isUserLoggedIn)
            {
                CreateWcfClientWrapper();
                VerifyActualUserLogin();
            }
        }

        /// <summary>
        /// A Progress dialog display on Data Migration Checking ON Loading View Model.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="callBack"></param>
        private void WCFWrapper_DataMigrationProgressEvent(object sender, DataMigrationCallBackEntity callBack)
        {
            // A null callback or an Idle status closes the dialog; any other status shows it or
            // updates it. Dispatcher.Invoke runs both branches synchronously on the UI thread,
            // where the dialog field is read and written.
            if (callBack != null && callBack.OperationStatus != OperationStatus.Idle) //Show In progress.
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (_showInProgressVM == null)
                    {
                        _showInProgressVM = new ProgressDialogViewModel(LanguageLookup.GetString("MIGRATING_DATA"))
                        {
                            TotalCount = callBack.TotalCount,
                            CurrentCount = callBack.CurrentCount,
                            ShowCount = true
                        };
                        // The dialog is shown without awaiting it, so the Invoke returns and later
                        // callbacks can update CurrentCount and TotalCount on the same instance.
                        AsyncUtils.ExecuteOnUIThread(() => { _uiVisualizerService.ShowDialogAsync(_showInProgressVM); });
                    }

                    _showInProgressVM.CurrentCount = callBack.CurrentCount;
                    _showInProgressVM.TotalCount = callBack.TotalCount;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _showInProgressVM?.CloseViewModel(null);
                    _showInProgressVM = null;
                });
            }
        }

        private void WCFWrapper_ImportProgressEvent(object sender, MeasurementImportCallBackEntity callBack)
        {
            // Import callbacks are ignored when no user with an email is signed in, so no dialog
            // appears before sign-in or after sign-out.
            if ((_applicationAuthenticationProvider?.CurrentUser?.Email) == null)
            {
                return;
            }

            if (callBack?.ImportStatus == MeasurementImportWcfService.ImportOperationStatus.InProgress) //Show In progress.
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (_showInProgressVM == null)
                    {
                        // Import progress has no current count, so the dialog is indeterminate and
                        // only TotalCount is refreshed on later callbacks.
                        _showInProgressVM = new ProgressDialogViewModel(LanguageLookup.GetString("UPDATE_MEAS"))
                        {
                            IsIndeterminate = true,
                            ShowRemaining = true,
                            TotalCount = callBack.TotalCount
                        };
                        AsyncUtils.ExecuteOnUIThread(() => { _uiVisualizerService.ShowDialogAsync(_showInProgressVM); });
                    }

                    _showInProgressVM.TotalCount = callBack.TotalCount;
                });
            }
            else //Hide Progress Dialog.
            {
                if (_showInProgressVM != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        _showInProgressVM?.CloseViewModel(null);
                        _showInProgressVM = null;
                    });

                    // Failures are reported only when a progress dialog was open; a non-InProgress
                    // callback that arrives with no dialog showing is ignored, failures included.
                    if (callBack?.FailedFswEntries?.Any() == true)
                    {
                        var failureDialogVm = new AddMeasurementFailureViewModel(AddMeasurementFailureReason.UpdateMeasurementFailed, callBack.FailedFswEntries);
                        this.ServiceLocator.ResolveType<IUIVisualizerService>().ShowDialog(failureDialogVm);
                    }
                }
            }
        }
        /// <summary>
        /// async void, so the constructor path that calls it does not wait for it. If the
        /// membership service reports the login as not valid, the user is logged out and the normal
        /// sign-out teardown runs.
        /// </summary>
        private async void VerifyActualUserLogin()
        {
            var verifyResult = await _membershipService.VerifyActualUserLogin();
            if (!verifyResult)
            {
                ZenmeRexLogger.Logger.LogDebug($"Logged in failed.");
                _membershipService.Logout();
                MainViewModel_RaiseSignoutEvent(null, null);
            }
        }
    }
}
