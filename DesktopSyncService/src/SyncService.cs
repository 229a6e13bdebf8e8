/*
 * Keeps local data in step with a cloud backend as a Windows service, through cloud,
 * series-reading and report sync wrappers plus an asset sync wrapper. OnStart copies any staged
 * update over the executable's folder, sets the log path, registers services in the Catel default
 * ServiceLocator and hands the rest to a background thread. That thread waits for the database
 * path, builds the wrappers and a 120 s timer, starts the asset tasks and runs one sync pass. Each
 * tick repeats the pass and rebuilds everything when the configured database path changes. Passes
 * run only while the client process is found.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Factory;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Logger;
using ZenmeRex.MeasurementSyncronizeService.Assets.Default;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;
using ZenmeRex.MeasurementSyncronizeService.DevExpressReport.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Analytics.Default;
using ZenmeRex.Services.DataAccess;
using ZenmeRex.Services.DataAccess.Default;
using ZenmeRex.Services.Emails;
using ZenmeRex.Services.Factory.Default;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.FeatureToggle.Default;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using ZenmeRex.UserControls.Helpers;
using ZenmeRex.Utils;



namespace DesktopSyncService
{

    public class SyncService : ServiceBase
    {
        /// <summary>
        /// Created in SetUserProperties once the database path is ready and disposed by
        /// UnSetPropertiesOnSessionChnage, so it stays null until then and is replaced on each
        /// database path change.
        /// </summary>
        private System.Timers.Timer _syncTimer;
        /// <summary>
        /// The three sync wrappers share one CloudSynchronizeWrapperDataService and are rebuilt
        /// together; their IsSyncInProgress and RequestCancelOperation flags are how this class
        /// coordinates with a running sync.
        /// </summary>
        private ICloudSynchronizeWrapper _cloudSynchronizeWrapper;
        private ISeriesReadingCloudSyncronizerWrapper _seriesReadingWrapper;
        /// <summary>
        /// Created once on the DoWork thread after SetUserProperties returns; on a path change only
        /// its facade instances are recreated, not the wrapper itself.
        /// </summary>
        private AssetSynchronizeWrapper _assetSyncWrapper;
        private ReportSyncWrapper _reportSyncWrapper;
        /// <summary>
        /// Path parts: staged updates live under
        /// CommonDocuments\SELMETRA\ZENMEREX\SLIM_UPDATES\SLIM_UPDATE, and SLIM_UPDATE_DAT names a
        /// marker file in the ZENMEREX folder that exists only while ApplySlimUpdate is copying.
        /// </summary>
        private const string SLIM_UPDATES = "SlimUpdates";
        private const string SLIM_UPDATE = "SlimUpdate";
        private const string SELMETRA = "Selmetra";
        private const string ZENMEREX = "ZenmeRex";
        private const string SLIM_UPDATE_DAT = "slimupdate.dat";
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;

        /// <summary>
        /// These flags make the service control manager deliver shutdown, power and session
        /// notifications, which is what causes OnShutdown and OnPowerEvent to be called.
        /// </summary>
        public SyncService()
        {
            CanPauseAndContinue = true;
            CanHandleSessionChangeEvent = true;
            CanHandlePowerEvent = true;
            CanShutdown = true;
            InitializeComponent();
        }

        /// <summary>
        /// Clears each existing wrapper's progress flag without requesting cancellation or waiting,
        /// then lets the base class finish; wrappers not yet built are skipped by the null checks.
        /// </summary>
        protected override void OnShutdown()
        {
            if (_cloudSynchronizeWrapper != null)
            {
                _cloudSynchronizeWrapper.IsSyncInProgress = false;
            }
            if (_seriesReadingWrapper != null)
            {
                _seriesReadingWrapper.IsSyncInProgress = false;
            }

            if (_reportSyncWrapper != null)
            {
                _reportSyncWrapper.IsSyncInProgress = false;
            }
            base.OnShutdown();
        }


        /// <summary>
        /// Slow work goes to a background thread so OnStart returns quickly, since
        /// SetUserProperties on that thread can poll for the database path indefinitely.
        /// IsBackground keeps that thread from holding the process open. Exceptions are logged and
        /// swallowed, so the service still reports as started.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            try
            {
                ApplySlimUpdate();
                ZenmeRexLogger.Logger.SetLogPath(FCLogType.FCSyncService);
                RegisterType();
                var newThread = new Thread(DoWork);
                newThread.IsBackground = true;
                newThread.Start();
                base.OnStart(args);
                ZenmeRexLogger.Logger.LogDebug("Service OnStart");
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in Onstart:", ex);
            }
        }

        /// <summary>
        /// Applies a staged update by copying the SlimUpdate tree over the executable's folder,
        /// overwriting files of the same name, then deletes the whole SlimUpdates folder so the
        /// next start returns early. If either folder is missing nothing is done. A copy failure is
        /// logged and leaves SlimUpdates in place, so the next start tries again. The marker is
        /// removed in finally whichever way the method exits.
        /// </summary>
        private void ApplySlimUpdate()
        {
            var slimUpdateFile = Path.Combine(GetSelmetraCommonProgramDataFolder(), SLIM_UPDATE_DAT);
            try
            {
                var updatePath = Path.Combine(GetSelmetraCommonProgramDataFolder(), SLIM_UPDATES, SLIM_UPDATE);
                var assemblyFolder = GetGetApplicationAssemblyFolder();
                if (!Directory.Exists(updatePath) || !Directory.Exists(assemblyFolder))
                {
                    return;
                }
                // Marks that a copy is under way; Dispose closes the handle File.Create opens so
                // the finally block can delete the file.
                File.Create(slimUpdateFile).Dispose();
                DirectoryCopy(updatePath, assemblyFolder);
                Directory.Delete(Path.Combine(GetSelmetraCommonProgramDataFolder(), SLIM_UPDATES), true);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in ApplySlimUpdate:", ex);
            }
            finally
            {
                if (File.Exists(slimUpdateFile)) File.Delete(slimUpdateFile);
            }
        }

        /// <summary>
        /// Runs on the background thread from OnStart. SetUserProperties must come first: it blocks
        /// until the database path is ready and creates the three sync wrappers that the sync calls
        /// below dereference. The asset tasks start even when no client process is found; the three
        /// syncs then wait for the next timer tick.
        /// </summary>
        private void DoWork()
        {
            SetUserProperties();
            _assetSyncWrapper = new AssetSynchronizeWrapper();
            _assetSyncWrapper.StartAssetTasks();
            ZenmeRexLogger.Logger.LogDebug("DoWork: _assetSyncWrapper.StartAssetTasks");

            if (CheckIfClientApplicationIsRunning())
            {
                CloudSyncWrapperSyncData();
                ZenmeRexLogger.Logger.LogDebug("DoWork: CloudSyncWrapperSyncData");

                SeriesReadingWrapperSyncData();
                ZenmeRexLogger.Logger.LogDebug("DoWork: SeriesReadingWrapperSyncData");

                ReportWrapperSyncData();
                ZenmeRexLogger.Logger.LogDebug("DoWork: ReportWrapperSyncData");
            }
        }

        /// <summary>
        /// Copies every file in sourceDirName into destDirName with overwrite, then recurses into
        /// each subdirectory with the matching destination path. It creates no directories itself,
        /// so each destination subfolder must already exist for its files to copy; any IO error
        /// propagates to ApplySlimUpdate.
        /// </summary>
        private void DirectoryCopy(string sourceDirName, string destDirName)
        {
            try
            {

                var dir = new DirectoryInfo(sourceDirName);
                var dirs = dir.GetDirectories();
                var files = dir.GetFiles();
                foreach (var file in files)
                {
                    var temppath = Path.Combine(destDirName, file.Name);
                    file.CopyTo(temppath, true);
                }
                foreach (var subdir in dirs)
                {
                    var temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds CommonDocuments\SELMETRA\ZENMEREX, a machine-wide folder rather than a per-user
        /// one; both the staged update and the marker file are located under it.
        /// </summary>
        private string GetSelmetraCommonProgramDataFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), SELMETRA, ZENMEREX);
        }

        /// <summary>
        /// Directory of the process's entry assembly, which for this service is the running service
        /// executable; staged files are copied here.
        /// </summary>
        private string GetGetApplicationAssemblyFolder()
        {
            return Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
        }

        /// <summary>
        /// Order matters: assets are disposed first, then each sync wrapper is asked to cancel and
        /// waited on before disposal and the timer is detached, and only then are registrations
        /// removed, so no running sync is left using removed types. Any exception is logged, not
        /// rethrown.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                ZenmeRexLogger.Logger.LogDebug("Service OnStop");
                DisposeAssets();
                UnSetPropertiesOnSessionChnage();
                UnRegisterType();
                base.OnStop();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in OnStop", ex);
            }
        }

        private void DisposeAssets()
        {
            _assetSyncWrapper.Dispose();
        }

        /// <summary>
        /// For any power status, suspend and resume alike, resets the progress flags as OnShutdown
        /// does, so the next pass starts a new sync instead of treating an interrupted one as still
        /// running; the base result is returned unchanged.
        /// </summary>
        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            if (_cloudSynchronizeWrapper != null)
            {
                _cloudSynchronizeWrapper.IsSyncInProgress = false;
            }
            if (_seriesReadingWrapper != null)
            {
                _seriesReadingWrapper.IsSyncInProgress = false;
            }

            if (_reportSyncWrapper != null)
            {
                _reportSyncWrapper.IsSyncInProgress = false;
            }
            return base.OnPowerEvent(powerStatus);
        }

        /// <summary>
        /// Runs on a thread-pool thread every 120 s; AutoReset is left at its default, so ticks
        /// keep coming whether or not a previous handler has returned. Every exception is caught
        /// and logged so it never reaches the timer.
        /// </summary>
        private void SyncTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                ZenmeRexLogger.Logger.LogDebug(string.Format("SyncTimer was raised at {0:HH:mm:ss.fff}",e.SignalTime));
                // Skips the whole tick, including the path check, while IsDMInProgress reports
                // true; the next tick tries again.
                if (FileUtilInstance.Instance.IsDMInProgress())
                {
                    return;
                }
                string dbPath = FileUtils.ReadPathConfig();
                ZenmeRexLogger.Logger.LogDebug("dbPath:"+dbPath);
                // Any difference between the configured path and FileUtils.DataBasePath triggers a
                // full rebuild: wrappers and timer are cancelled and disposed, services
                // re-registered, wrappers and a new timer built, and asset facades recreated.
                // SetUserProperties can block this timer thread until the new path is ready.
                if (string.Compare(dbPath, FileUtils.DataBasePath, StringComparison.InvariantCulture) != 0)
                {
                    ZenmeRexLogger.Logger.SetLogPath(FCLogType.FCSyncService);
                    // This disposes the timer that raised the current tick; the handler keeps
                    // running and SetUserProperties then creates a replacement.
                    UnSetPropertiesOnSessionChnage();
                    UnRegisterType();
                    RegisterType();
                    SetUserProperties();
                    _assetSyncWrapper.CreateAllFacadeInstances();
                }
                
                if (CheckIfClientApplicationIsRunning())
                {
                    CloudSyncWrapperSyncData();
                    SeriesReadingWrapperSyncData();
                    ReportWrapperSyncData();
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in _syncTimer_Elapsed:",ex);
            }

        }

        /// <summary>
        /// Three cases: no sync running, start one; a sync running for the same user, log and leave
        /// it alone; a sync running and IsCurrentUserChanged true, set the cancel flag, poll once a
        /// second until the wrapper clears IsSyncInProgress, then start over for the new user.
        /// Example: a tick at 120 s while the first sync still runs for the same user only logs.
        /// </summary>
        private void CloudSyncWrapperSyncData()
        {
            if (_cloudSynchronizeWrapper.IsSyncInProgress)
            {
                if (_cloudSynchronizeWrapper.IsCurrentUserChanged())
                {
                    _cloudSynchronizeWrapper.RequestCancelOperation = true;
                    //Wait till sync get's cancelled
                    while (_cloudSynchronizeWrapper.IsSyncInProgress)
                    {
                        Thread.Sleep(1000);
                    }
                    // Cleared before restarting so the new sync does not see the old cancel
                    // request.
                    _cloudSynchronizeWrapper.RequestCancelOperation = false;
                    _cloudSynchronizeWrapper.SyncronizeData();
                }

                ZenmeRexLogger.Logger.LogDebug("CloudSyncWrapperSyncData");
                return;
            }

            _cloudSynchronizeWrapper.SyncronizeData();
        }

        /// <summary>
        /// Same three-way logic as CloudSyncWrapperSyncData, applied to the series-reading wrapper.
        /// </summary>
        private void SeriesReadingWrapperSyncData()
        {
            if (_seriesReadingWrapper.IsSyncInProgress)
            {
                if (_seriesReadingWrapper.IsCurrentUserChanged())
                {
                    _seriesReadingWrapper.RequestCancelOperation = true;
                    //Wait till sync get's cancelled
                    while (_seriesReadingWrapper.IsSyncInProgress)
                    {
                        Thread.Sleep(1000);
                    }
                    _seriesReadingWrapper.RequestCancelOperation = false;
                    _seriesReadingWrapper.SyncronizeData();
                }
                ZenmeRexLogger.Logger.LogDebug("SeriesReadingWrapperSyncData");

                return;
            }

            _seriesReadingWrapper.SyncronizeData();
        }

        /// <summary>
        /// Same logic for the report wrapper; the three calls run one after another on the calling
        /// thread, so a long cancel wait in one delays the next.
        /// </summary>
        private void ReportWrapperSyncData()
        {
            if (_reportSyncWrapper.IsSyncInProgress)
            {
                if (_reportSyncWrapper.IsCurrentUserChanged())
                {
                    _reportSyncWrapper.RequestCancelOperation = true;
                    //Wait till sync get's cancelled
                    while (_reportSyncWrapper.IsSyncInProgress)
                    {
                        Thread.Sleep(1000);
                    }
                    _reportSyncWrapper.RequestCancelOperation = false;
                    _reportSyncWrapper.SyncronizeData();
                }
                ZenmeRexLogger.Logger.LogDebug("_reportSyncWrapperSync Data");

                return;
            }

            _reportSyncWrapper.SyncronizeData();
        }

        /// <summary>
        /// Registers implementations in Catel's ServiceLocator.Default, some through
        /// ServiceLocatorUtils.RegisterDefaultFor and some with explicit types; IMixPanelAnalytics
        /// and IAnalyticsSync both map to MixPanelAnalyticsManager. IAnalyticIdentify is transient,
        /// a new instance per resolve; the rest use the locator's default registration type. One
        /// try covers all, so a failure midway is logged and leaves earlier registrations in place
        /// and later ones absent.
        /// </summary>
        private static void RegisterType()
        {
            try{
            var serviceLocator = ServiceLocator.Default;

            ServiceLocatorUtils.RegisterDefaultFor<IZenmeRexClient>(serviceLocator);
            ServiceLocatorUtils.RegisterDefaultFor<IApplicationAuthenticationProvider>(serviceLocator);
            ServiceLocatorUtils.RegisterDefaultFor<IMembershipService>(serviceLocator);
            ServiceLocatorUtils.RegisterDefaultFor<IToolManager>(serviceLocator);
            ServiceLocatorUtils.RegisterDefaultFor<IEnumMappingService>(serviceLocator);
            ServiceLocatorUtils.RegisterDefaultFor<IMeasurementService>(serviceLocator);
            ServiceLocatorUtils.RegisterDefaultFor<IAmazonS3Plugin>(serviceLocator);
            ServiceLocatorUtils.RegisterDefaultFor<IEmailService>(serviceLocator);
            ServiceLocatorUtils.RegisterDefaultFor<ISoftwareUpdateManager>(serviceLocator);
            ServiceLocatorUtils.RegisterDefaultFor<IWirelessConnectionManager>(serviceLocator);
            serviceLocator.RegisterType<IImportService, ImportService>();
            serviceLocator.RegisterType<IApplicationMessageService, ApplicationMessageService>();
            serviceLocator.RegisterType<IUserSettingsManager, UserSettingsManager>();
            ServiceLocatorUtils.RegisterDefaultFor<IDatabaseAccessFactory>(serviceLocator);
            ServiceLocatorUtils.RegisterDefaultFor<ISettingsManager>(serviceLocator);
            serviceLocator.RegisterType<IReportAccessController<ZenmeRex.ModelEntities.ReportGeneration.IReport>, ReportAccessController >();
            serviceLocator.RegisterType<ITemplateAccessController<ZenmeRex.ModelEntities.ReportGeneration.ITemplate>, TemplateAccessController>();
            serviceLocator.RegisterType<IDataFilter<ZenmeRex.ModelEntities.ReportGeneration.IReport>, ReportFilter>();
            serviceLocator.RegisterType<IReportGenerationService, FcReportGenerationService>();
            serviceLocator.RegisterType<IFeatureToggleService, FeatureToggleService >();
            serviceLocator.RegisterType<ISampleDataService, TemplateSampleData>();
            serviceLocator.RegisterType<ITemplateGroupWidgetService, TemplateGroupWidgetService>();
            serviceLocator.RegisterType<IMixPanelAnalytics, MixPanelAnalyticsManager>();
            serviceLocator.RegisterType<IAnalyticsSync, MixPanelAnalyticsManager>();
            serviceLocator.RegisterType<INetworkInterface, NetworkInterfaceManager>();
            serviceLocator.RegisterType<IAnalyticIdentify, AnalyticUserIdentify>(RegistrationType.Transient);
            serviceLocator.RegisterType<IAnalyticsTypeResolver, AnalyticsTypeResolver>();
            serviceLocator.RegisterType<IFcServicesFactory, FcServicesFactory>();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in RegisterType", ex);
            }
        }

        /// <summary>
        /// Removes 16 of the 28 registrations made by RegisterType; IImportService,
        /// IApplicationMessageService, IUserSettingsManager, the report, template, filter, feature
        /// toggle, sample data, widget and both analytics-manager registrations stay in the locator
        /// across a rebuild. There is no try here, so a failure reaches the caller, which logs it.
        /// </summary>
        private static void UnRegisterType()
        {
            var serviceLocator = ServiceLocator.Default;
                serviceLocator.RemoveTypeSafe<ISettingsManager>();
                serviceLocator.RemoveTypeSafe<IZenmeRexClient>();
                serviceLocator.RemoveTypeSafe<IApplicationAuthenticationProvider>();
                serviceLocator.RemoveTypeSafe<IMembershipService>();
                serviceLocator.RemoveTypeSafe<IToolManager>();
                serviceLocator.RemoveTypeSafe<IEnumMappingService>();
                serviceLocator.RemoveTypeSafe<IMeasurementService>();
                serviceLocator.RemoveTypeSafe<IAmazonS3Plugin>();
                serviceLocator.RemoveTypeSafe<IEmailService>();
                serviceLocator.RemoveTypeSafe<ISoftwareUpdateManager>();
                serviceLocator.RemoveTypeSafe<IWirelessConnectionManager>();
                serviceLocator.RemoveTypeSafe<IDatabaseAccessFactory>();
                serviceLocator.RemoveTypeSafe<INetworkInterface>();
                serviceLocator.RemoveTypeSafe<IAnalyticIdentify>();
                serviceLocator.RemoveTypeSafe<IAnalyticsTypeResolver>();
                serviceLocator.RemoveTypeSafe<IFcServicesFactory>();
        }

        /// <summary>
        /// Checks every 10 s until FileUtils.CheckIfDbPathUpdated reports true, then builds one
        /// shared CloudSynchronizeWrapperDataService, a separate WebApiClient for each of the three
        /// wrappers, and a fresh timer. An exception is logged and swallowed, leaving the later
        /// steps undone.
        /// </summary>
        private void SetUserProperties()
        {
            try
            {

                while (!FileUtils.CheckIfDbPathUpdated())
                {
                    Thread.Sleep(10000);
                }
                ZenmeRexLogger.Logger.LogDebug("DB file is available. Continuing execution");
                var cloudSynchronizeWrapperDataService = new CloudSynchronizeWrapperDataService();
                var cloudSyncWrapperClient = new ZenmeRexServiceClient(new WebApiClient());
                _cloudSynchronizeWrapper = new CloudSynchronizeWrapper(cloudSynchronizeWrapperDataService,
                    cloudSyncWrapperClient);
                ICnxZenmeRexServiceClient seriesClient = new CnxZenmeRexServiceClient(new WebApiClient());
                _seriesReadingWrapper = new SeriesReadingCloudSyncronizerWrapper(seriesClient, cloudSynchronizeWrapperDataService);

                IReportServiceClient reportClient = new ReportServiceClient (new WebApiClient ());
                _reportSyncWrapper = new ReportSyncWrapper (reportClient, cloudSynchronizeWrapperDataService);

                _syncTimer = new System.Timers.Timer();
                _syncTimer.Elapsed += new ElapsedEventHandler(SyncTimer_Elapsed);
                // 120000 ms is 2 minutes; the first tick comes one full interval after the timer
                // is enabled, not immediately.
                _syncTimer.Interval = 120000; 
                _syncTimer.Enabled = true;
                _syncTimer.Start();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in SetUserProperties", ex);
            }
        }

        /// <summary>
        /// Shuts down in a fixed order: for each non-null wrapper, request cancellation, poll once
        /// a second until it is no longer in progress, then dispose it; then wait for the asset
        /// tasks and dispose their instances; finally stop, unhook and dispose the timer. The
        /// fields keep their disposed references until SetUserProperties replaces them.
        /// </summary>
        private void UnSetPropertiesOnSessionChnage()
        {
            if (_cloudSynchronizeWrapper != null)
            {
                _cloudSynchronizeWrapper.RequestCancelOperation = true;
                //Wait till sync get's cancelled
                while (_cloudSynchronizeWrapper.IsSyncInProgress)
                {
                    Thread.Sleep(1000);
                }
                _cloudSynchronizeWrapper.Dispose();
            }

            if (_seriesReadingWrapper != null)
            {
                _seriesReadingWrapper.RequestCancelOperation = true;
                //Wait till sync get's cancelled
                while (_seriesReadingWrapper.IsSyncInProgress)
                {
                    Thread.Sleep(1000);
                }
                _seriesReadingWrapper.Dispose();
            }

            if (_reportSyncWrapper != null)
            {
                _reportSyncWrapper.RequestCancelOperation = true;
                //Wait till sync get's cancelled
                while (_reportSyncWrapper.IsSyncInProgress)
                {
                    Thread.Sleep(1000);
                }
                _reportSyncWrapper.Dispose();
            }

            // The asset wrapper itself is kept; only its inner instances go, and the timer's
            // rebuild path recreates them with CreateAllFacadeInstances.
            _assetSyncWrapper.WaitForInnerAssetTasksToFinish();
            _assetSyncWrapper.DisposeAssetInstances();

            if (_syncTimer != null)
            {
                _syncTimer.Enabled = false;
                _syncTimer.Elapsed -= SyncTimer_Elapsed;
                _syncTimer.Dispose();
            }
        }

        /// <summary>
        /// True when at least one running process has a name exactly equal, case-sensitively, to
        /// the client name; ProcessName carries no .exe extension.
        /// </summary>
        private bool CheckIfClientApplicationIsRunning()
        {

            var allRunningProcesses = Process.GetProcesses().ToList();
            var clientApplicationInstances =
                allRunningProcesses.FindAll(i => i.ProcessName.Equals("ZenmeRex"));
            if (clientApplicationInstances == null || !clientApplicationInstances.Any())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Disposes the designer container, which owns timer1; the sync timer and wrappers are
        /// released through OnStop, not here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: creates the container that owns timer1 and sets the ServiceBase name
        /// property.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.ServiceName = "Service1";
        }
    }
}
