/*
 * Runs as a Windows service that keeps existing measurements synchronised, running each sync on a
 * 60-second timer. OnStart hands setup to a background task: it waits for the update marker file
 * to go away, then for the database path to be updated, then registers types in Catel's
 * ServiceLocator.Default, builds the sync wrapper and starts the timer. Each tick checks whether
 * the configured database path has changed. If it has, the tick cancels and drains the running
 * sync, re-registers the types and rebuilds the wrapper with a new cancellation source. The tick
 * then runs a sync unless one is already in progress. The timer threads and OnStop share _wrapper
 * and the cancellation source.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL;
using ZenmeRex.DAL.Factory;
using ZenmeRex.Logger;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;
using ZenmeRex.MeasurementSyncronizeService.ExistingMeasurentSync.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Analytics.Default;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.FeatureToggle.Default;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using ZenmeRex.UserControls.Helpers;
using ZenmeRex.Utils;
using ServiceLocatorExtensions = Catel.IoC.ServiceLocatorExtensions;

namespace ExistingMeasurementSyncService
{
    public partial class ExistingMeasurementSync : System.ServiceProcess.ServiceBase
    {
        /// <summary>
        /// Assigned in OnStart; nothing in this class waits on it.
        /// </summary>
        Task _existingMeasurementSyncTask;
        /// <summary>
        /// Elapsed fires on thread-pool threads and can fire again while an earlier tick is still
        /// running.
        /// </summary>
        System.Timers.Timer _syncTimer;
        /// <summary>
        /// These three parts build the marker path
        /// CommonDocuments\Selmetra\ZenmeRex\slimupdate.dat.
        /// </summary>
        private const string SELMETRA = "Selmetra";
        private const string ZENMEREX = "ZenmeRex";
        private const string SLIM_UPDATE_DAT = "slimupdate.dat";
        /// <summary>
        /// Null until StartMeasurementSync succeeds, and replaced whenever the database path
        /// changes.
        /// </summary>
        ExistingMeasurementSyncWrapper _wrapper;
        /// <summary>
        /// Cancelled by WaitForProcessToComplete and replaced only on a database path change. After
        /// OnStop it stays cancelled, so later waits give up at once.
        /// </summary>
        CancellationTokenSource _existingMeasurementSyncTaskCancellation = new CancellationTokenSource();
        public ExistingMeasurementSync()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            // This from the original slim action service to wait for slim process to complete, before starting fms connect service.
            string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), SELMETRA, ZENMEREX, SLIM_UPDATE_DAT);
            // Runs the update wait, the database wait and setup off the service thread so OnStart
            // can return.
            _existingMeasurementSyncTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // Waits while the update marker file exists, checking every 30 s. The sync does
                // not start until the file is gone.
                while (File.Exists(filePath))
                {
                    Thread.Sleep(30000);
                }

                // The log path is set only after the marker file is gone.
                ZenmeRexLogger.Logger.SetLogPath(FCLogType.FCSyncService);
                StartMeasurementSync();
            });
        }

        /// <summary>
        /// If the database wait is cancelled or an exception is thrown, no wrapper or timer is
        /// created, and the service keeps running with nothing scheduled.
        /// </summary>
        void StartMeasurementSync()
        {
            try
            {
                // Blocks the startup task, polling every 10 s.
                if (WaitForDbFileToBeAvailable())
                {
                    RegisterType();

                    CloudSynchronizeWrapperDataService existingMeasurementModelServiceSyncService = new CloudSynchronizeWrapperDataService();
                    IExistingMeasurementSyncZenmeRexServiceClient existingMeasurementSyncServiceClient = new ExistingMeasurementSyncZenmeRexServiceClient(new WebApiClient());
                    _wrapper = new ExistingMeasurementSyncWrapper(existingMeasurementModelServiceSyncService, existingMeasurementSyncServiceClient);

                    // Keeps the Elapsed handler from being attached to a second timer.
                    if (_syncTimer == null)
                    {
                        _syncTimer = new System.Timers.Timer();
                        _syncTimer.Elapsed += SyncTimer_Elapsed;
                        // Delegate to alert the time has elapsed            
                        _syncTimer.Interval = 60000; // 60s in miliseconds, the action for the tnterval            
                        _syncTimer.Enabled = true;
                        _syncTimer.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in StartMeasurementSync", ex);
            }
        }

        /// <summary>
        /// Polls FileUtils.CheckIfDbPathUpdated every 10 s. Returns true once it succeeds, or false
        /// if the shared token has been cancelled. Cancellation is checked only between polls, so
        /// the return can lag by up to 10 s.
        /// </summary>
        private bool WaitForDbFileToBeAvailable()
        {
            while (!FileUtils.CheckIfDbPathUpdated())
            {
                if (_existingMeasurementSyncTaskCancellation.Token.IsCancellationRequested)
                {
                    return false;
                }
                Thread.Sleep(10000);
            }

            return true;
        }

        /// <summary>
        /// Timer handler. All exceptions are logged, so a failing tick does not stop later ticks.
        /// </summary>
        void SyncTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                string oldPath = FileUtils.ReadPathConfig();
                ZenmeRexLogger.Logger.LogDebug($"dbPath:{oldPath}");
                // A culture-invariant, case-sensitive mismatch between the stored path and
                // FileUtils.DataBasePath means the database has moved, so the wrapper must be
                // rebuilt.
                if (string.Compare(oldPath, FileUtils.DataBasePath, StringComparison.InvariantCulture) != 0)
                {
                    ZenmeRexLogger.Logger.SetLogPath(FCLogType.FCSyncService);
                    ZenmeRexLogger.Logger.LogDebug($"String compare failed:oldpath:{oldPath}");

                    // If this returns false because the token was already cancelled, the old
                    // wrapper is kept and the tick goes on to sync with the cancelled token.
                    if (WaitForDbFileToBeAvailable())
                    {
                        ZenmeRexLogger.Logger.LogDebug($"DB File is available.Continuing execution");

                        // The old sync is cancelled and drained, and the types unregistered,
                        // before registering again. The new token source is made after that
                        // Cancel, so the new wrapper does not start out cancelled.
                        WaitForProcessToComplete();

                        RegisterType();
                        _existingMeasurementSyncTaskCancellation = new CancellationTokenSource();
                        CloudSynchronizeWrapperDataService cloudSynchronizeWrapperDataService = new CloudSynchronizeWrapperDataService();
                        IExistingMeasurementSyncZenmeRexServiceClient existingMeasurementSyncServiceClient = new ExistingMeasurementSyncZenmeRexServiceClient(new WebApiClient());
                        _wrapper = new ExistingMeasurementSyncWrapper(cloudSynchronizeWrapperDataService, existingMeasurementSyncServiceClient);
                    }
                }

                // Skips this tick while a sync is still running; the next tick retries 60 s later.
                if (_wrapper.IsSyncInProgress)
                {
                    return;
                }

                // Runs on the timer thread. The token lets WaitForProcessToComplete ask it to
                // stop.
                _wrapper.SyncronizeData(_existingMeasurementSyncTaskCancellation.Token);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in _syncTimer_Elapsed", ex);
            }
        }

        /// <summary>
        /// Registers default implementations plus explicit mappings; MixPanelAnalyticsManager is
        /// registered as a singleton for two interfaces. An exception is logged and leaves any
        /// registrations made before it in place.
        /// </summary>
        void RegisterType()
        {
            try
            {
                IServiceLocator dependancyResolver = ServiceLocator.Default;
                dependancyResolver.RegisterDefaultFor<IZenmeRexClient>();
                dependancyResolver.RegisterDefaultFor<IApplicationAuthenticationProvider>();
                dependancyResolver.RegisterDefaultFor<IMembershipService>();
                dependancyResolver.RegisterDefaultFor<IToolManager>();
                dependancyResolver.RegisterDefaultFor<IEnumMappingService>();
                dependancyResolver.RegisterDefaultFor<IMeasurementService>();
                dependancyResolver.RegisterDefaultFor<IAmazonS3Plugin>();
                dependancyResolver.RegisterDefaultFor<IDatabaseAccessFactory>();
                dependancyResolver.RegisterDefaultFor<ISettingsManager>();
                // The service clients read their feature toggles from it when they are built.
                ServiceLocatorExtensions.RegisterType<IFeatureToggleService, FeatureToggleService>(dependancyResolver);
                ServiceLocatorExtensions.RegisterType<IMixPanelAnalytics, MixPanelAnalyticsManager>(dependancyResolver, RegistrationType.Singleton, true);
                ServiceLocatorExtensions.RegisterType<IAnalyticsSync, MixPanelAnalyticsManager>(dependancyResolver, RegistrationType.Singleton, true);
                ServiceLocatorExtensions.RegisterType<INetworkInterface, NetworkInterfaceManager>(dependancyResolver, RegistrationType.Singleton, true);
                ServiceLocatorExtensions.RegisterType<IAnalyticIdentify, AnalyticUserIdentify>(dependancyResolver, RegistrationType.Transient, true);
                ServiceLocatorExtensions.RegisterType<IAnalyticsTypeResolver, AnalyticsTypeResolver>(dependancyResolver);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in RegisterType", ex);
            }
        }

        /// <summary>
        /// Removes most of RegisterType's entries. IFeatureToggleService, IMixPanelAnalytics and
        /// IAnalyticsSync stay registered.
        /// </summary>
        void UnRegisterType()
        {
            IServiceLocator dependancyResolver = ServiceLocator.Default;
            dependancyResolver.RemoveTypeSafe<ISettingsManager>();
            dependancyResolver.RemoveTypeSafe<IZenmeRexClient>();
            dependancyResolver.RemoveTypeSafe<IApplicationAuthenticationProvider>();
            dependancyResolver.RemoveTypeSafe<IMembershipService>();
            dependancyResolver.RemoveTypeSafe<IToolManager>();
            dependancyResolver.RemoveTypeSafe<IEnumMappingService>();
            dependancyResolver.RemoveTypeSafe<IMeasurementService>();
            dependancyResolver.RemoveTypeSafe<IAmazonS3Plugin>();
            dependancyResolver.RemoveTypeSafe<IDatabaseAccessFactory>();
            dependancyResolver.RemoveTypeSafe<INetworkInterface>();
            dependancyResolver.RemoveTypeSafe<IAnalyticIdentify>();
            dependancyResolver.RemoveTypeSafe<IAnalyticsTypeResolver>();
        }

        /// <summary>
        /// If WaitForProcessToComplete throws, the exception is logged and base.OnStop is not
        /// called.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                WaitForProcessToComplete();
                base.OnStop();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in OnStop", ex);
            }
        }

        /// <summary>
        /// Cancels the shared token, waits until the wrapper reports no sync in progress, then
        /// unregisters the types. With no wrapper it skips the wait.
        /// </summary>
        private void WaitForProcessToComplete()
        {
            // Wait for existing measurement sync to complete, not to corrupt the database  
            _existingMeasurementSyncTaskCancellation.Cancel();
            // Spins without any delay, so it uses a CPU core until the running sync notices the
            // cancellation.
            do
            {
                continue;
            } while (_wrapper != null && _wrapper.IsSyncInProgress);
            UnRegisterType();
        }
    }
}
