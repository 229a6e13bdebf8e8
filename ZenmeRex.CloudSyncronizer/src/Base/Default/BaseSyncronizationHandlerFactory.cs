/*
 * Builds the collaborators that synchronization handlers need by resolving services from Catel's
 * service locator on each call: a database controller over a data access layer, the S3 plugin, the
 * tool manager and a data converter. The only stored state is the injected service client, which
 * is read when a converter is built.
 */
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.Base.Interface;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Services.Measurements;

namespace ZenmeRex.CloudSyncronizer.Base.Default
{ 
    public class BaseSyncronizationHandlerFactory : IBaseSyncronizationHandlerFactory
    {
        private readonly IBaseZenmeRexServiceClient _baseZenmeRexServiceClient;

        /// <summary>
        /// Virtual, so a derived factory can supply its own controller; each call resolves a fresh
        /// data access layer and wraps it in a new controller.
        /// </summary>
        protected virtual CloudSyncDatabaseControllor GetDatabaseControllor()
        {
            IDataAccessLayer dal = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>().GetDataAccessLayer<IDataAccessLayer>();
            return new CloudSyncDatabaseControllor(dal);
        }

        protected IAmazonS3Plugin GetAmazonS3Plugin() => this.GetServiceLocator().ResolveType<IAmazonS3Plugin>();

        protected IToolManager GetToolManager() => this.GetServiceLocator().ResolveType<IToolManager>();

        protected BaseEntities.IDataConverter GetDataConverter()
        {
            var settingsManager = this.GetServiceLocator().ResolveType<ISettingsManager>();
            var enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
            var measurementservice = this.GetServiceLocator().ResolveType<IMeasurementService>();
            // The current user email is read at call time, so each converter keeps the email as it
            // was when that converter was built.
            return new DataConverters(settingsManager, enumMappingService,measurementservice,_baseZenmeRexServiceClient.CurrentUserEmail);
        }

        public BaseSyncronizationHandlerFactory(IBaseZenmeRexServiceClient baseZenmeRexServiceClient)
        {
            _baseZenmeRexServiceClient = baseZenmeRexServiceClient;
        }
    }
}
