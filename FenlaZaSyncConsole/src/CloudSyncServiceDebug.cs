/*
 * Sets up the cloud synchronisation services for a console run and starts one kind of sync, chosen
 * by a SynchronizeType value. The constructor first registers service types with Catel's default
 * service locator. It then builds the asset download and upload facades and the CNX series-reading
 * facade over shared web API clients, and resolves the database access factory from that locator,
 * so registration has to come before it. StartSyncronize branches on the type: some branches build
 * a new wrapper over a new web API client and call its SyncronizeData, while others reuse the
 * facades kept in fields. The asset download branch also reloads database and document paths from
 * config through static file utilities.
 */
using System;
using System.Threading;
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.Assets.Default;
using ZenmeRex.CloudSyncronizer.Cnx.Default;
using ZenmeRex.CloudSyncronizer.Cnx.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.DAL.Factory;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.MeasurementSyncronizeService.Assets.Default;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;
using ZenmeRex.MeasurementSyncronizeService.Cnx.Default;
using ZenmeRex.MeasurementSyncronizeService.Cnx.Interface;
using ZenmeRex.MeasurementSyncronizeService.DevExpressReport.Default;
using ZenmeRex.MeasurementSyncronizeService.ExistingMeasurentSync.Default;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Analytics.Default;
using ZenmeRex.Services.DataAccess;
using ZenmeRex.Services.DataAccess.Default;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.FeatureToggle.Default;
using ZenmeRex.Services.Factory.Default;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using System.Timers;
using Catel.IoC;
using ZenmeRex.UserControls.Helpers;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Membership;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.Emails;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Settings;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.DAL.Interface;

namespace FenlaZaSyncConsole
{
    class CloudSyncServiceDebug
    {
        /// <summary>
        /// The four asset facades are built once in the constructor, over the same client, database
        /// controller, handler factory and data service, and are reused by every StartSyncronize
        /// call.
        /// </summary>
        private AssetContainerDownload _containerFacade;

        private AssetContainerUpload _assetContainerUploadFacade;
        private AssetListUpload _assetListUploadFacade;

        private AssetListDownload _assetListFacade;

        /// <summary>
        /// Created unsignaled, so the Asset branch's loop condition is true on its first check.
        /// </summary>
        private ManualResetEvent _shutdownEvent = new ManualResetEvent(false);

        /// <summary>
        /// Resolved from the service locator in the constructor, so it depends on the
        /// IDatabaseAccessFactory registration made in RegisterType.
        /// </summary>
        private IDatabaseAccessFactory databaseAccessFactory;

        /// <summary>
        /// Built over the CNX client and a database controller wrapping the data access layer, and
        /// shared with the series-reading facade.
        /// </summary>
        private ICnxDataService _cnxdataService;

        private CnxSeriesReadingFacade _cnxfacade;
        private ReportSyncWrapper _reportSyncWrapper;



        /// <summary>
        /// Maps the service interfaces to concrete types in Catel's default locator, which is
        /// process-wide, so anything later resolved through ServiceLocator.Default or
        /// GetServiceLocator sees these mappings.
        /// </summary>
        private void RegisterType()
        {
            IServiceLocator serviceLocator = Catel.IoC.ServiceLocator.Default;
            serviceLocator.RegisterDefaultFor<IZenmeRexClient>();
            serviceLocator.RegisterDefaultFor<IApplicationAuthenticationProvider>();
            serviceLocator.RegisterDefaultFor<IMembershipService>();
            serviceLocator.RegisterDefaultFor<IToolManager>();
            serviceLocator.RegisterDefaultFor<IEnumMappingService>();
            serviceLocator.RegisterDefaultFor<IMeasurementService>();
            serviceLocator.RegisterDefaultFor<IAmazonS3Plugin>();
            serviceLocator.RegisterDefaultFor<IEmailService>();
            serviceLocator.RegisterDefaultFor<ISoftwareUpdateManager>();
            serviceLocator.RegisterDefaultFor<IWirelessConnectionManager>();

            serviceLocator.RegisterType<IImportService, ImportService>();
            serviceLocator.RegisterType<IApplicationMessageService, ApplicationMessageService>();
            serviceLocator.RegisterType<IUserSettingsManager, UserSettingsManager>();
            serviceLocator.RegisterDefaultFor<IDatabaseAccessFactory>();
            serviceLocator.RegisterDefaultFor<ISettingsManager>();
            serviceLocator.RegisterType<IReportAccessController<IReport>, ReportAccessController>();
            // The namespace-qualified name picks the ITemplateAccessController declared in
            // ZenmeRex.Services.DataAccess.Default.
            serviceLocator.RegisterType<ZenmeRex.Services.DataAccess.Default.ITemplateAccessController<ITemplate>, TemplateAccessController>();
            serviceLocator.RegisterType<IDataFilter<IReport>, ReportFilter>();
            serviceLocator.RegisterType<IReportGenerationService, FcReportGenerationService>();
            serviceLocator.RegisterType<IFeatureToggleService, FeatureToggleService>();
            serviceLocator.RegisterType<ISampleDataService, TemplateSampleData>();
            serviceLocator.RegisterType<ITemplateGroupWidgetService, TemplateGroupWidgetService>();
            // MixPanelAnalyticsManager is registered as the implementation for both
            // IMixPanelAnalytics and IAnalyticsSync.
            serviceLocator.RegisterType<IMixPanelAnalytics, MixPanelAnalyticsManager>();
            serviceLocator.RegisterType<IAnalyticsSync, MixPanelAnalyticsManager>();
            serviceLocator.RegisterType<IAnalyticsTypeResolver, AnalyticsTypeResolver>();
            serviceLocator.RegisterType<INetworkInterface, NetworkInterfaceManager>();
            serviceLocator.RegisterType<IAnalyticIdentify, AnalyticUserIdentify>();
            serviceLocator.RegisterType<IFcServicesFactory, FcServicesFactory>();
        }

        public CloudSyncServiceDebug()
        {
            // Must run first: the ResolveType call below only works once the database access
            // factory type has been registered.
            RegisterType();

            // One WebApiClient is shared by the asset client and the CNX client built in this
            // constructor; StartSyncronize makes its own clients instead.
            var webApiClientService = new WebApiClient();
            var assetZenmeRexServiceClient = new ZenmeRex.Services.WebApiClients.Default.AssetZenmeRexServiceClient(webApiClientService);
            IAssetDBController assetDBController = new ZenmeRex.CloudSyncronizer.Assets.Default.AssetDBController();
            // The handler factory, the database controller and the data service are each passed to
            // all four asset facades, so the upload and download paths work on the same instances.
            var assetSyncronizationHandlerFactory = new AssetSyncronizationHandlerFactory(assetZenmeRexServiceClient);
            var _dataService = new ZenmeRex.MeasurementSyncronizeService.Assets.Default.AssetDataService(assetZenmeRexServiceClient);
            _containerFacade = new AssetContainerDownload(assetZenmeRexServiceClient, assetDBController, assetSyncronizationHandlerFactory, _dataService);
            _assetListFacade = new AssetListDownload(assetZenmeRexServiceClient, assetDBController, assetSyncronizationHandlerFactory, _dataService);
            _assetContainerUploadFacade = new ZenmeRex.MeasurementSyncronizeService.Assets.Default.AssetContainerUpload(assetZenmeRexServiceClient, assetDBController, assetSyncronizationHandlerFactory, _dataService);
            _assetListUploadFacade = new ZenmeRex.MeasurementSyncronizeService.Assets.Default.AssetListUpload(assetZenmeRexServiceClient, assetDBController, assetSyncronizationHandlerFactory, _dataService);


            ICnxZenmeRexServiceClient cnxZenmeRexServiceClient = new CnxZenmeRexServiceClient(webApiClientService);
            databaseAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            ICnxSyncronizationHandlerFactory cnxsyncronizationHandlerFactory = new CnxSyncronizationHandlerFactory(cnxZenmeRexServiceClient);
            // The CNX database controller gets its data access layer from the resolved factory, so
            // a failed registration or resolution stops construction here.
            CloudSyncDatabaseControllor cloudSyncDatabaseControllor = new CloudSyncDatabaseControllor(databaseAccessFactory.GetDataAccessLayer<IDataAccessLayer>());
            _cnxdataService = new CnxDataService(cnxZenmeRexServiceClient, cloudSyncDatabaseControllor);

            _cnxfacade = new CnxSeriesReadingFacade(cnxZenmeRexServiceClient, cnxsyncronizationHandlerFactory, _cnxdataService);
        }


        /// <summary>
        /// Any exception thrown in any branch is caught below, so the method always returns to the
        /// caller, even when a sync has failed.
        /// </summary>
        public void StartSyncronize(SynchronizeType synchronizeType)
        {
            try
            {
                // A new WebApiClient for each call, separate from the one the constructor shares
                // between the facades.
                IWebApiClient webApiClientService = new WebApiClient();
                // Thermal and Cnx take the same path: both run the general
                // CloudSynchronizeWrapper, which is kept in a field instead of a local.
                if (synchronizeType == SynchronizeType.Cnx || synchronizeType == SynchronizeType.Thermal)
                {
                    System.Timers.Timer _syncTimer = new System.Timers.Timer();
                    ICloudSynchronizeWrapperDataService cloudSynchronizeWrapperDataService = new CloudSynchronizeWrapperDataService();
                    IZenmeRexServiceClient zenmeRexServiceClient = new ZenmeRexServiceClient(webApiClientService);
                    cloudSynchronizeWrapper = new ZenmeRex.MeasurementSyncronizeService.Base.Default.CloudSynchronizeWrapper(cloudSynchronizeWrapperDataService, zenmeRexServiceClient);
                    cloudSynchronizeWrapper.SyncronizeData();
                }

                else if (synchronizeType == SynchronizeType.Asset)
                {
                    // WaitOne(0) polls without blocking; each pass downloads asset containers,
                    // then the asset list, then reloads the configured paths.
                    while (!_shutdownEvent.WaitOne(0))
                    {
                        _shutdownEvent.Set();
                        _shutdownEvent.Reset();
                        _containerFacade.SyncronizeAssetContainer();
                        _assetListFacade.BackgroundAssetsDownload();
                        IsDbFileAvaialble();
                    }
                }
                else if (synchronizeType == SynchronizeType.MappedAsset)
                {
                    // The token source's Token is passed to the existing-measurement wrapper, and
                    // this method keeps no other reference to the source.
                    var token = new System.Threading.CancellationTokenSource();
                    ICloudSynchronizeWrapperDataService cloudSynchronizeWrapperDataService = new CloudSynchronizeWrapperDataService();
                    IExistingMeasurementSyncZenmeRexServiceClient zenmeRexServiceClient = new ExistingMeasurementSyncZenmeRexServiceClient(webApiClientService);
                    BaseCloudSyncronizerWrapper existingCloudSyncronizerWrapper = new ExistingMeasurementSyncWrapper(cloudSynchronizeWrapperDataService, zenmeRexServiceClient);
                    existingCloudSyncronizerWrapper.SyncronizeData(token.Token );
                }
                else if (synchronizeType == SynchronizeType.CNXReading)
                {
                    ICloudSynchronizeWrapperDataService cloudSynchronizeWrapperDataService = new CloudSynchronizeWrapperDataService();

                    ICnxZenmeRexServiceClient cnxZenmeRexServiceClient = new CnxZenmeRexServiceClient(webApiClientService);
                    BaseCloudSyncronizerWrapper _cnxDataWrapper = new ZenmeRex.MeasurementSyncronizeService.Base.Default.SeriesReadingCloudSyncronizerWrapper(cnxZenmeRexServiceClient, cloudSynchronizeWrapperDataService);
                    // The series-reading wrapper sync runs first, and only afterwards is the
                    // on-demand thread of the facade built in the constructor started.
                    _cnxDataWrapper.SyncronizeData();
                    _cnxfacade.StartOnDemandThread();
                }
                else if (synchronizeType == SynchronizeType.AssetContainerUpload)
                {
                    // The two upload branches only call StartUpload on the facades built in the
                    // constructor; nothing new is created for them.
                    _assetContainerUploadFacade.StartUpload();
                }
                else if (synchronizeType == SynchronizeType.AssetUpload)
                {
                    _assetListUploadFacade.StartUpload();
                }
                else if (synchronizeType == SynchronizeType.Report)
                {
                    ICloudSynchronizeWrapperDataService cloudSynchronizeWrapperDataService = new CloudSynchronizeWrapperDataService();

                    IReportServiceClient reportServiceClient = new ReportServiceClient(webApiClientService);
                    // A ReportSyncWrapper built over its own report client and a new data service,
                    // held in a local variable.
                    BaseCloudSyncronizerWrapper _reportSyncWrapper = new ReportSyncWrapper(reportServiceClient, cloudSynchronizeWrapperDataService);
                    _reportSyncWrapper.SyncronizeData();

                }

            }
            catch (Exception)
            {
                // Only the word "Error" is printed; the exception's type and message are not
                // shown.
                Console.WriteLine("Error");
            }
        }
        /// <summary>
        /// Assigned only in the Thermal/Cnx branch, so it stays null after any other sync type.
        /// </summary>
        private ZenmeRex.MeasurementSyncronizeService.Base.Interface.ICloudSynchronizeWrapper cloudSynchronizeWrapper;
        private void _syncTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            System.Threading.Thread.Sleep(10000);
            cloudSynchronizeWrapper.RequestCancelOperation = true;
            do
            {

            } while (cloudSynchronizeWrapper.IsSyncInProgress);
        }
        /// <summary>
        /// Sets the file utilities to service mode before reading the path config. When the
        /// configured database path is empty or null, neither path is changed and the earlier
        /// values stay in place.
        /// </summary>
        private static void IsDbFileAvaialble()
        {
            ZenmeRex.Utils.FileUtils.IsService = true;
            string pathstring = ZenmeRex.Utils.FileUtils.ReadPathConfig();
            if (!string.IsNullOrEmpty(pathstring))
            {
                // The document path is read from config only when a database path is present, so
                // the two are updated together.
                ZenmeRex.Utils.FileUtils.DataBasePath = pathstring;
                ZenmeRex.Utils.FileUtils.DocumentPath = ZenmeRex.Utils.FileUtils.ReadDocumentPathFromConfig();
            }
        }
    }
}
