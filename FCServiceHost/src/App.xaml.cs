/*
 * Hosts three WCF services (asset, measurement import and data migration) inside a WPF
 * application, and sets them up on a task started at launch. That task sets the log path and waits
 * until the current user's SQLite file exists. It then registers service-locator types, makes sure
 * measurement reference data is loaded, and opens the hosts. On exit, every host that is still set
 * is closed and cleared, the types are unregistered and the application shuts down.
 */
using AssetWcfService;
using Catel.IoC;
using DataMigrationWCFService;
using ZenmeRex.Logger;
using ZenmeRex.Services.BaseService.Interface;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Utils.ServiceLoactor;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using MeasurementImportWcfService;
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;

namespace FCServiceHost
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        internal ServiceHost WcfServiceHost;
        internal ServiceHost AssetServiceHost;
        ServiceHost DataMigrationServiceHost;
        Task DoWork;
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // ExecuteAsync receives the initialisation and its task is kept in DoWork; OnStartup
            // does not wait for it, so startup returns while the hosts may still be unopened.
            this.DoWork = AsyncUtilsSingleton.Instance.ExecuteAsync(() => InitialiseServiceHosts());
        }

        protected override void OnExit(ExitEventArgs e)
        {
            try
            {
                // If ExitApplication throws, the exception is logged and base.OnExit still runs in
                // the catch block.
                ExitApplication();
                base.OnExit(e);
            }
            catch (Exception exp)
            {
                ZenmeRexLogger.Logger.LogException("Exception in OnExit", exp);
                base.OnExit(e);
            }
        }

        private void InitialiseServiceHosts()
        {
            try
            {
                IFileUtilInstance fileUtilInstance = FileUtilInstance.Instance;
                ZenmeRexLogger.Logger.SetLogPath(FCLogType.FcService);
                ZenmeRexLogger.Logger.LogDebug($"Current Directory Path:{Environment.CurrentDirectory}");

                // SetDMConfig is called once, only when the file is missing, before the polling
                // loop begins.
                if (!fileUtilInstance.CheckIfSqliteFileCreatedForTheCurrentWindowsLoggedInuser())
                {
                    FileUtilInstance.Instance.SetDMConfig(true, 3, false);
                }

                // Blocks this thread and checks again every 10000 ms with no timeout, so
                // initialisation never continues if the file never appears.
                while (!fileUtilInstance.CheckIfSqliteFileCreatedForTheCurrentWindowsLoggedInuser())
                {
                    System.Threading.Thread.Sleep(10000);
                }

                ZenmeRexLogger.Logger.LogDebug("DB file is available. Continuing execution");
                // Registration has to happen before ResolveType below, which resolves
                // IMeasurementService through the locator.
                ServiceLocatorUtil.RegisterTypes();

                // is there a value in measurement type?
                // If not, load it
                IMeasurementService measurementSvc =
                    Catel.IoC.ServiceLocator.Default.ResolveType<IMeasurementService>();

                // When loading from the database returns false, the refresh is waited on
                // synchronously, so no host opens before it finishes.
                if (!measurementSvc.LoadReferenceDataFromDataBase())
                {
                    measurementSvc.RefreshReferenceData().Wait();
                }

                // Close the existing one so that the handle can be released
                WcfServiceHost?.Close();
                AssetServiceHost?.Close();

                // Hosts open in order asset, measurement import, data migration; if one Open
                // throws, the later hosts are skipped and the exception is logged below.
                AssetServiceHost = new ServiceHost(typeof(AssetService));
                AssetServiceHost.Open();

                ZenmeRexLogger.Logger.LogDebug("AssetServiceHost opened for communication.");

                WcfServiceHost = new ServiceHost(typeof(MeasurementImportService));
                WcfServiceHost.Open();

                ZenmeRexLogger.Logger.LogDebug("MeasurementImportServiceHost opened for communication.");

                // Close the existing one so that the handle can be released
                DataMigrationServiceHost?.Close();
                DataMigrationServiceHost = new ServiceHost(typeof(DataMigrationService));
                DataMigrationServiceHost.Open();

                ZenmeRexLogger.Logger.LogDebug("DataMigrationServiceHost opened for communication.");
            }
            catch (Exception exp)
            {
                // Any host opened before a failure stays open.
                ZenmeRexLogger.Logger.LogException("Exception in OnStartup:", exp);
            }
        }

        /// <summary>
        /// The null checks skip hosts that never opened because initialisation failed or is still
        /// running.
        /// </summary>
        private void ExitApplication()
        {
            if (this.WcfServiceHost != null)
            {
                this.WcfServiceHost.Close();
                this.WcfServiceHost = null;
            }

            if (this.AssetServiceHost != null)
            {
                this.AssetServiceHost.Close();
                this.AssetServiceHost = null;
            }

            if (DataMigrationServiceHost != null)
            {
                this.DataMigrationServiceHost.Close();
                this.DataMigrationServiceHost = null;
            }

            ServiceLocatorUtil.UnRegisterTypes();
            Application.Current.Shutdown();
        }
    }
}
