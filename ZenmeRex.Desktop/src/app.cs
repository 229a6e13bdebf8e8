/*
 * Boots and shuts down the desktop client on top of Catel's ServiceLocator. OnStartup starts an
 * idle timer, sets up splash progress, culture and exception handlers, then hands control to
 * LoginLoop. LoginLoop registers services, starts a helper process, fetches feature toggles in the
 * background, checks the login state and shows MasterViewModel as a modal dialog. When that dialog
 * closes, ExitApplication disposes the view models, removes registrations and shuts down. Because
 * ShutdownMode is explicit, closing windows alone never ends the process. The idle timer counts
 * 30-second ticks while the app is deactivated and reports idle state to the membership service.
 */
namespace ZenmeRex.Desktop
{
        using System;
        using System.ComponentModel;
        using System.Configuration;
        using System.Diagnostics;
        using System.Globalization;
        using System.Linq;
        using System.Runtime.Remoting.Messaging;
        using System.Runtime.Remoting.Metadata.W3cXsd2001;
        using System.Threading.Tasks;
        using System.Timers;
        using System.Windows;
        using System.Windows.Input;
        using System.Windows.Markup;
        using System.Windows.Threading;

        using Catel.IoC;
        using Catel.Logging;
        using Catel.MVVM;
        using Catel.Services;
        using Catel.Windows.Input;


        using CommonServices.EnumMapping;

        using DAL.Factory;
        using DAL.Factory.Default;

        using DevExpress.Xpf.Core;

        using ZenmeRex.Desktop.Services;
        using ZenmeRex.Desktop.Services.Default;
        using ZenmeRex.Desktop.ViewModels;
        using ZenmeRex.Desktop.Views;
        using ZenmeRex.Logger;
        using ZenmeRex.ModelEntities.Membership;
        using ZenmeRex.ModelEntities.ReportGeneration;
        using ZenmeRex.Services.Analytics;
        using ZenmeRex.Services.Analytics.Default;
        using ZenmeRex.Services.Assets;
        using ZenmeRex.Services.DataAccess;
        using ZenmeRex.Services.DataAccess.Default;
        using ZenmeRex.Services.Emails;
        using ZenmeRex.Services.ExportMeasurement;
        using ZenmeRex.Services.ExportMeasurement.Default;
        using ZenmeRex.Services.Factory.Interface;
        using ZenmeRex.Services.Factory.Default;
        using ZenmeRex.Services.FeatureToggle;
        using ZenmeRex.Services.FeatureToggle.Default;
        using ZenmeRex.Services.Measurements;
        using ZenmeRex.Services.Membership;
        using ZenmeRex.Services.Reports;
        using ZenmeRex.Services.S3Plugin;
        using ZenmeRex.Services.Settings;
        using ZenmeRex.Services.SoftwareUpdate;
        using ZenmeRex.Services.SyncService;
        using ZenmeRex.Services.Tools;
        using ZenmeRex.Services.WebApiClients;
        using ZenmeRex.Services.WebApiClients.Default;
        using ZenmeRex.UserControls.CustomControls;
        using ZenmeRex.UserControls.Helpers;
        using ZenmeRex.Utils;
        using ZenmeRex.Utils.Interface;
        using ZenmeRex.Services.Messages;

        using Microsoft.Win32;
        using ZenmeRex.Desktop.Services;
        using ZenmeRex.Desktop.Services.Default;
        using ZenmeRex.Services.WebApiClients.Default;
        using static Microsoft.Win32.RegistryKey;
        using ZenmeRex.Language;

    /// Interaction logic for App.xaml
        public partial class App : Application, INotifyPropertyChanged
        {
            /// <summary>
            /// Filled by OnStartup and exposed through the static Os property, so it is null until
            /// startup has run.
            /// </summary>
            private static string _os;
            /// <summary>
            /// System.Timers.Timer, so Elapsed runs on a thread-pool thread, not the WPF dispatcher
            /// thread.
            /// </summary>
            private Timer _appIdleTimer;
            /// <summary>
            /// Number of 30-second ticks since the app was last activated; it is reset to 0 in
            /// App_OnActivated.
            /// </summary>
            private long _appIdleTime;
            /// <summary>
            /// Tick count after which idle is reported, read from AppSettings "AppIdleTime" with a
            /// default of 30 ticks (about 15 minutes). It must be positive, because it is used as a
            /// modulus.
            /// </summary>
            private int _idleTime;
            /// <summary>
            /// Created by LoginLoop and used by ExitApplication, so ExitApplication needs LoginLoop
            /// to have reached that point first.
            /// </summary>
            MasterViewModel masterViewModel;

         /// <summary>
         /// Raised only by the AppIdleTime setter, and therefore usually on the timer's thread-pool
         /// thread.
         /// </summary>
         public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Ons the startup.
            /// </summary>
            /// <param name="e">The <see cref="StartupEventArgs" /> instance containing the event data.</param>
            protected override void OnStartup(StartupEventArgs e)
            {
                // The timer starts before anything else, so idle ticks can accumulate even while
                // startup is still running.
                StartAppIdleTimer();
                SplashScreenViewModel.Instance.Status = LanguageLookup.GetString("LOADING");
                // Splash progress moves through 24 here, then 30 and 50 in LoginLoop.
                SplashScreenViewModel.Instance.Progress = 24;
                SetupLogging();
                ZenmeRexLogger.Logger.LogDebug("Begin OnStartup");
                 _os = ApplicationUtils.GetOperatingSystemName();
                 ZenmeRexLogger.Logger.LogDebug($"OS version : {_os} Regional setting : {CultureInfo.CurrentCulture} OS Language : {CultureInfo.CurrentUICulture}");

                 var totalRAM = ApplicationUtils.GetTotalRAM();
                 ZenmeRexLogger.Logger.LogDebug($"Total RAM of the system: {totalRAM}");
                
                // Creates a Catel command named "About" bound to the F1 key, so views can bind to
                // it by name.
                IoCConfiguration.DefaultDependencyResolver.Resolve<ICommandManager>().CreateCommand("About", new Catel.Windows.Input.InputGesture(Key.F1));
                // Without this override, WPF formats bound numbers and dates as en-US. It runs at
                // startup, before any window or element is created.
                FrameworkElement.LanguageProperty.OverrideMetadata(
                    typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

                // Keeps the application alive when dialogs such as the MasterViewModel window
                // close. Only an explicit Shutdown call ends it.
                this.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                // Both handlers are detached again in OnExit.
                this.Dispatcher.UnhandledException += Dispatcher_UnhandledException;
                TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

                // LoginLoop is async void, so OnStartup returns at its first await. Any exception
                // it throws is rethrown on the dispatcher and reaches
                // Dispatcher_UnhandledException.
                LoginLoop();
            }

            /// <summary>
            /// Starts the FCServiceHost process only when none is running in the current user's
            /// session, and only if its executable exists on disk.
            /// </summary>
            private void StartFCServiceHost()
            {
                ZenmeRexLogger.Logger.LogDebug("Start StartFCServiceHost");
                // Matching on SessionId means an FCServiceHost run by another logged-on user does
                // not stop this session from starting its own.
                var currentSessionId = Process.GetCurrentProcess().SessionId;

                var service = Process.GetProcesses().FirstOrDefault(pp => pp.ProcessName == "FCServiceHost" && pp.SessionId == currentSessionId);
                if (service == null)
                {
                    ZenmeRexLogger.Logger.LogDebug("FCServiceHost not running for the current user session");

                    var fcHostExePath = FileUtils.GetFcServiceHostFilePath();

                    if (FileUtils.FileExists(fcHostExePath))
                    {
                        ZenmeRexLogger.Logger.LogDebug("Inside StartFCServiceHost, FCServiceHost.exe available and starting the process");
                        // Process.Start does not wait, so LoginLoop continues while the host is
                        // still starting.
                        Process.Start(fcHostExePath);
                        ZenmeRexLogger.Logger.LogDebug("Service host started");
                    }
                    else
                    {
                        ZenmeRexLogger.Logger.LogDebug("FCServiceHost.exe is not available");
                    }
                }
                ZenmeRexLogger.Logger.LogDebug("StartFCServiceHost Complete");
            }

            private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
            {
               
                // This is an exact, case-sensitive comparison. A missing key yields null, which
                // counts as a non-production build.
                if (ConfigurationManager.AppSettings["BUILD"] == "PRODUCTION")
                {
                    // Marking the exception observed keeps the runtime's unobserved-exception
                    // policy from acting on it. In other builds it is left unobserved, and it is
                    // logged either way.
                    e.SetObserved();
                }

                ZenmeRexLogger.Logger.LogException("TaskScheduler_UnobservedTaskException",e.Exception);
            }
            /// <summary>
            /// Catch unhandled exceptions from dispatcher
            /// Log exceptions and show crash report window
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
            {
                if (e.Exception != null)
                {
                    ZenmeRexLogger.Logger.LogException("Dispatcher_UnhandledException", e.Exception);
                }
                // Resolution depends on RegisterTypes having run and UnregisterTypes not yet
                // having removed these services.
                var amazonS3Plugin = ServiceLocator.Default.ResolveType<IAmazonS3Plugin>();
                var uiVisualizerService = ServiceLocator.Default.ResolveType<IUIVisualizerService>();
                // ShowDialog blocks the dispatcher until the crash report window is closed.
                uiVisualizerService.ShowDialog(new CrashReportViewModel(amazonS3Plugin, FileUtilInstance.Instance));
            }

            /// <summary>
            /// Runs the whole application session: it returns only after the master dialog closes
            /// and ExitApplication has completed.
            /// </summary>
            private async void LoginLoop()
            {
                ZenmeRexLogger.Logger.LogDebug("Start LoginLoop");
                SplashScreenViewModel.Instance.Status = LanguageLookup.GetString("REGISTERING_TYPES");
                SplashScreenViewModel.Instance.Progress = 30;
                // This must come before any ResolveType call below, since those services are
                // registered here.
                RegisterTypes(); 
                var serviceLocator = ServiceLocator.Default;
                StartFCServiceHost();
                // This task is neither awaited nor stored, so toggles may still be loading when
                // the login check finishes. If it faults, the exception surfaces through
                // TaskScheduler_UnobservedTaskException.
                Task.Run(() =>
                {
                    OverideFeature();
                });

                ZenmeRexLogger.Logger.LogDebug("Before serviceLocator.ResolveType<IMembershipService>();");
                SplashScreenViewModel.Instance.Status = LanguageLookup.GetString("AUTHENTICATING");
                SplashScreenViewModel.Instance.Progress = 50;
                // The await resumes on the UI thread through WPF's synchronization context, which
                // is needed to build and show the view model.
                var isLoggedIn = await serviceLocator.ResolveType<IMembershipService>().IsUserLoggedIn();
                masterViewModel = new MasterViewModel(isLoggedIn, AsyncUtilsSingleton.Instance);
                // Blocks until the master dialog closes; the exit sequence then follows.
                serviceLocator.ResolveType<IUIVisualizerService>().ShowDialog(masterViewModel);

                await ExitApplication();
            }

            private void SetupLogging()
            {
                // Suppresses Catel's own logging, so only ZenmeRexLogger output is produced.
                LogManager.IgnoreCatelLogging = true;
            }

            /// <summary>
            /// Runs on a thread-pool thread via Task.Run, so anything UpdateFeatureToggles touches
            /// is reached off the UI thread.
            /// </summary>
            private void OverideFeature()
            {
                ZenmeRexLogger.Logger.LogDebug("Start Feature toggle fetch");

                var toggleService = ServiceLocator.Default.ResolveType<IFeatureToggleService>();
                if (toggleService != null)
                {
                    toggleService.UpdateFeatureToggles();
                    ZenmeRexLogger.Logger.LogDebug("[AppLaunch] Feature toggle fetch - Applied");
                }
                ZenmeRexLogger.Logger.LogDebug("Feature toggle fetch complete");
            }

            /// <summary>
            /// Populates Catel's default ServiceLocator. Singleton registrations give one shared
            /// instance per interface, while the Transient ones (IAnalyticIdentify,
            /// IDynamicTemplateEditorService) give a new instance on each resolve.
            /// </summary>
            private void RegisterTypes()
            {
                ZenmeRexLogger.Logger.LogDebug("Start RegisterTypes");
                IServiceLocator serviceLocator = ServiceLocator.Default;

                serviceLocator.RegisterDefaultFor<IEnumMappingService>();

                // The factory is created now, at registration, instead of on first resolve.
                serviceLocator.RegisterInstance<IDatabaseAccessFactory>(new DatabaseAccessFactory());
                serviceLocator.RegisterDefaultFor<IGoogleClient>();
                serviceLocator.RegisterDefaultFor<IAppleClient>();
                serviceLocator.RegisterType<IViewModelCreatorFactory, Services.DevExpressReports.Default.ViewModelCreatorFactory>(RegistrationType.Singleton, true);
                serviceLocator.RegisterDefaultFor<ISettingsManager>();
                serviceLocator.RegisterDefaultFor<IZenmeRexClient>();
                serviceLocator.RegisterDefaultFor<IApplicationAuthenticationProvider>();
                serviceLocator.RegisterDefaultFor<IMembershipService>();
                serviceLocator.RegisterDefaultFor<IToolManager>();
                serviceLocator.RegisterDefaultFor<IMeasurementService>();
                serviceLocator.RegisterDefaultFor<IMeasurementSyncService>();
                serviceLocator.RegisterDefaultFor<IAmazonS3Plugin>();
                serviceLocator.RegisterDefaultFor<IEmailService>();
                serviceLocator.RegisterDefaultFor<ISoftwareUpdateManager>();
                serviceLocator.RegisterDefaultFor<IWirelessConnectionManager>();
                serviceLocator.RegisterType<IImportService, ImportService>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<IApplicationMessageService, ApplicationMessageService>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<IUserSettingsManager, UserSettingsManager>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<IReportAccessController<IReport>, ReportAccessController>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<ITemplateAccessController<ITemplate>, TemplateAccessController>(
                    RegistrationType.Singleton, true);
                serviceLocator.RegisterType<IDevExpressTemplateAccessController<ITemplate>, DevExpressTemplateAccessController>(
                    RegistrationType.Singleton, true);
                serviceLocator.RegisterType<IDataFilter<IReport>, ReportFilter>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<IReportGenerationService, FcReportGenerationService>(
                    RegistrationType.Singleton, true);
                serviceLocator.RegisterType<IFeatureToggleService, FeatureToggleService>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<ISampleDataService, TemplateSampleData>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<ITemplateGroupWidgetService, TemplateGroupWidgetService>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<IMixPanelAnalytics, MixPanelAnalyticsManager>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<IAnalyticsSync, MixPanelAnalyticsManager>(RegistrationType.Singleton, true);
                serviceLocator.RegisterDefaultFor<IAssetService>();
                serviceLocator.RegisterType<IMeasurementDeletionService, MeasurementDeletionService>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<ICnxExportService, CnxExportService>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<INetworkInterface, NetworkInterfaceManager>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<IAnalyticIdentify, AnalyticUserIdentify>(RegistrationType.Transient, true);
                serviceLocator.RegisterType<IAnalyticsTypeResolver, AnalyticsTypeResolver>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<IBasicWebClient, BasicWebClient>(RegistrationType.Singleton, true);
                serviceLocator.RegisterDefaultFor<IReportService>();
                serviceLocator.RegisterType<IDynamicTemplateEditorService, DynamicTemplateEditorService>(RegistrationType.Transient, true);
                serviceLocator.RegisterType<IFcServicesFactory, FcServicesFactory>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<IImportMeasurement, ImportMeasurement>(RegistrationType.Singleton, true);
                serviceLocator.RegisterType<IExportMeasurement, ExportMeasurement>(RegistrationType.Singleton, true);

                // Both provider instances here are built eagerly during startup, when
                // RegisterTypes runs.
                serviceLocator.RegisterInstance<ToolPluginsFactory.Interface.IToolPluginServiceProvider>(new ToolPluginsFactory.Default.ToolPluginServiceProvider());
                serviceLocator.RegisterInstance<WcfServiceHelpers.MeasurementImport.DataService.Interface.IMeasurementImportDataService>(new WcfServiceHelpers.MeasurementImport.DataService.Default.MeasurementImportDataService());

                ZenmeRexLogger.Logger.LogDebug("RegisterTypes Complete");
            }

            /// <summary>
            /// Called from ExitApplication just before Shutdown to remove the service
            /// registrations.
            /// </summary>
            private void UnregisterTypes()
            {
                var serviceLocator = ServiceLocator.Default;
                // Plugins are unloaded before IToolManager is removed, because once the
                // registration is gone the manager can no longer be reached to unload them. The
                // IsTypeRegistered check avoids resolving a manager that was never registered.
                if (serviceLocator.IsTypeRegistered<IToolManager>())
                {
                    serviceLocator.ResolveType<IToolManager>().UnloadPlugins();
                }

                serviceLocator.RemoveTypeSafe<ISettingsManager>();
                serviceLocator.RemoveTypeSafe<IZenmeRexClient>();
                serviceLocator.RemoveTypeSafe<IApplicationAuthenticationProvider>();
                serviceLocator.RemoveTypeSafe<IGoogleClient>();
                serviceLocator.RemoveTypeSafe<IAppleClient>();
                serviceLocator.RemoveTypeSafe<IMembershipService>();
                serviceLocator.RemoveTypeSafe<IToolManager>();
                serviceLocator.RemoveTypeSafe<IEnumMappingService>();
                serviceLocator.RemoveTypeSafe<IMeasurementService>();
                serviceLocator.RemoveTypeSafe<IMeasurementSyncService>();
                serviceLocator.RemoveTypeSafe<IAmazonS3Plugin>();
                serviceLocator.RemoveTypeSafe<IEmailService>();
                serviceLocator.RemoveTypeSafe<ISoftwareUpdateManager>();
                serviceLocator.RemoveTypeSafe<IWirelessConnectionManager>();
                serviceLocator.RemoveTypeSafe<IImportService>();
                serviceLocator.RemoveTypeSafe<IApplicationMessageService>();
                serviceLocator.RemoveTypeSafe<IUserSettingsManager>();
                serviceLocator.RemoveTypeSafe<IReportGenerationService>();
                serviceLocator.RemoveTypeSafe<IReportAccessController<IReport>>();
                serviceLocator.RemoveTypeSafe<ITemplateAccessController<ITemplate>>();
                serviceLocator.RemoveTypeSafe<IDevExpressTemplateAccessController<ITemplate>>();
                serviceLocator.RemoveTypeSafe<IDataFilter<IReport>>();

                serviceLocator.RemoveTypeSafe<ISampleDataService>();
                serviceLocator.RemoveTypeSafe<ITemplateGroupWidgetService>();
                serviceLocator.RemoveTypeSafe<IMixPanelAnalytics>();
                serviceLocator.RemoveTypeSafe<IAnalyticsSync>();
                serviceLocator.RemoveTypeSafe<IAssetService>();
                serviceLocator.RemoveTypeSafe<IDatabaseAccessFactory>();
                serviceLocator.RemoveTypeSafe<IMeasurementDeletionService>();
                serviceLocator.RemoveTypeSafe<ICnxExportService>();
                serviceLocator.RemoveTypeSafe<INetworkInterface>();
                serviceLocator.RemoveTypeSafe<IAnalyticIdentify>();
                serviceLocator.RemoveTypeSafe<IAnalyticsTypeResolver>();
                serviceLocator.RemoveTypeSafe<IBasicWebClient>();
                serviceLocator.RemoveTypeSafe<IReportService>();
                serviceLocator.RemoveTypeSafe<IViewModelCreatorFactory>();

                serviceLocator.RemoveTypeSafe<IFcServicesFactory>();
                serviceLocator.RemoveTypeSafe<IImportMeasurement>();
                serviceLocator.RemoveTypeSafe<ToolPluginsFactory.Interface.IToolPluginServiceProvider>();
                serviceLocator.RemoveTypeSafe<WcfServiceHelpers.MeasurementImport.DataService.Interface.IMeasurementImportDataService>();
            }

            /// <summary>
            /// Delegates to ApplicationThemeHelper to refresh the application theme name at
            /// startup.
            /// </summary>
            private void OnAppStartup_UpdateThemeName(object sender, StartupEventArgs e)
            {
                ApplicationThemeHelper.UpdateApplicationThemeName();
            }

            /// <summary>
            /// Ons the exit.
            /// </summary>
            /// <param name="e">The e.</param>
            protected override void OnExit(ExitEventArgs e)
            {
                // TaskScheduler.UnobservedTaskException is static, so it would otherwise keep a
                // reference to this App instance.
                this.Dispatcher.UnhandledException -= Dispatcher_UnhandledException;
                TaskScheduler.UnobservedTaskException -= TaskScheduler_UnobservedTaskException;
            }

        #region App Idle Status event handling
        
        /// <summary>
        /// With the default of 30 and a 30000 ms interval, idle is first reported 30 × 30 s = 900 s
        /// (15 minutes) after the timer starts counting.
        /// </summary>
        private void StartAppIdleTimer()
        {
            var appIdleTime = ConfigurationManager.AppSettings["AppIdleTime"];
            // Any unparsable or missing setting falls back to 30. A setting of "20" gives 20
            // ticks, which is 10 minutes.
            _idleTime = int.TryParse(appIdleTime, out _idleTime) ? _idleTime : 30;
            _appIdleTimer = new Timer();
            _appIdleTimer.Elapsed += AppIdleTimerOnElapsed;
            _appIdleTimer.Interval = 30000;
            // Setting Enabled to true already starts the timer, so the Start call that follows has
            // no further effect.
            _appIdleTimer.Enabled = true;
            _appIdleTimer.Start();
            ZenmeRexLogger.Logger.LogDebug($"App idle timer started");
        }

        private void AppIdleTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            // Goes through the property so that PropertyChanged fires on every tick.
            AppIdleTime++;
            // The modulus reports idle at every multiple of the threshold, not just once. With
            // _idleTime 30, it fires at ticks 30, 60, 90 and so on, meaning every 15 minutes while
            // the app stays inactive.
            if (AppIdleTime % _idleTime == 0)
            {
                ZenmeRexLogger.Logger.LogDebug($"Application Idle Status: true");
                SetApplicationIdleStatus(true);
            }
        }

        public long AppIdleTime
        {
            get => _appIdleTime;
            set
            {
                _appIdleTime = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AppIdleTime)));
            }
        }

        /// <summary>
        /// Activation stops counting and clears the count. As a result, idle time accumulates only
        /// while the application is deactivated.
        /// </summary>
        private void App_OnActivated(object sender, EventArgs e)
        {
            _appIdleTimer.Stop();
            AppIdleTime = 0;
            // Reports "not idle" on every activation, even if idle was never reported.
            SetApplicationIdleStatus(false);
            ZenmeRexLogger.Logger.LogDebug($"Application Idle Status: false");
        }

        private void App_OnDeactivated(object sender, EventArgs e)
        {
            // Restarts the timer without resetting it; the count was already cleared on the last
            // activation.
            _appIdleTimer.Start();
        }

        private void SetApplicationIdleStatus(bool isAppIdle)
        {
            // The service is resolved on each call, from the thread-pool thread when called from
            // the timer or from the UI thread when called on activation.
            ServiceLocator.Default.ResolveType<IMembershipService>().UpdateApplicationIdleStatus(isAppIdle);
        }
        #endregion

        public static string Os => _os;

        /// <summary>
        /// Brings the main window to the front. It shows the window only if it is loaded but
        /// hidden, and restores it if minimized. Any exception, such as a null MainWindow or a call
        /// from a non-UI thread, is caught and logged instead of propagating.
        /// </summary>
        public void ActivateApplication()
            {
                try
                {
                    ZenmeRexLogger.Logger.LogDebug("In ActivateApplication");
                bool isLoaded = MainWindow.IsLoaded;
                ZenmeRexLogger.Logger.LogDebug($"Main WindowLoaded: {isLoaded}" );
                // A window that has not loaded yet is left alone; only a loaded, hidden window is
                // shown.
                if (!MainWindow.IsVisible && isLoaded)
                    {
                        MainWindow.Show();
                    }
                    ZenmeRexLogger.Logger.LogDebug("Main WindowState: " + MainWindow.WindowState.ToString());
                    if (MainWindow.WindowState == WindowState.Minimized)
                    {
                        MainWindow.WindowState = WindowState.Normal;
                    }
                    ZenmeRexLogger.Logger.LogDebug("Main Activate() ");
                    MainWindow.Activate();
                    MainWindow.Focus();
                
                ZenmeRexLogger.Logger.LogDebug("DONE");
            }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("ActivateApplication", ex);
                }
            }

            /// <summary>
            /// Current is WPF's Application.Current, and the cast assumes it is this App type.
            /// </summary>
            public static void ActivateSingleInstance()
            {
                ZenmeRexLogger.Logger.LogDebug("In ActivateSingleInstance");
                if (Current != null)
                {
                    ((App)Current).ActivateApplication();
                    ZenmeRexLogger.Logger.LogDebug("Current\u00A0 is Not NULL");
                }
                else
                {
                    ZenmeRexLogger.Logger.LogDebug("Current\u00A0 Not Assigned");
                }
            }

            /// <summary>
            /// Order matters here: first the master view model is disposed, then the main window's
            /// view model is closed within a 20-second timeout via AsyncUtils.TimeoutAfter. After
            /// that, registrations are removed and Shutdown is requested. Last, the selected and
            /// master view models are closed.
            /// </summary>
            public async Task ExitApplication()
            {
                masterViewModel.Dispose();
                if (MainWindow is StyledWindow styledWindow)
                {
                    await Utils.AsyncUtils.TimeoutAfter(styledWindow.ViewModel.CloseViewModel(false), TimeSpan.FromSeconds(20));
                }
              
                UnregisterTypes();
                // Shutdown does not end this method, and the awaits below still run afterwards.
                Shutdown();

                // SelectedViewModel is disposed only when it is a MainViewModel, but it is closed
                // whatever its type.
                if (masterViewModel.SelectedViewModel != null)
                {
                    (masterViewModel.SelectedViewModel as MainViewModel)?.Dispose();
                    await masterViewModel.SelectedViewModel.CloseViewModel(true);
                }
                await masterViewModel.CloseViewModel(true);
            }

            /// <summary>
            /// Lets static callers reach the exit sequence of the running App instance.
            /// </summary>
            public static async Task ExitSingleInstance()
            {
                await ((App)Current).ExitApplication();
            }

            public event EventHandler CloseSplashScreen;
            /// <summary>Provides handlers for application events.</summary>
            /// <param name="sender">Source of the event.</param>
            /// <param name="e">Event arguments.</param>
            public void Application_Exit(object sender, System.Windows.ExitEventArgs e)
            {
                ((App)sender).Shutdown();
            }
        }
}
