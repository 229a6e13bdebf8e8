using Catel.IoC;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Factory;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.WebApiClients;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Default
{
    /// <summary>
    /// A Generic factory extended for specific Factory implementations
    /// </summary>
    public class BaseHandlerFactory : IBaseHandlerFactory
    {
        #region private member
        /// <summary>
        /// Only used to supply the current user's e-mail to the data converter.
        /// </summary>
        private readonly IBaseZenmeRexServiceClient _baseZenmeRexServiceClient;
        #endregion private member

        #region Functions
        /// <summary>
        /// Returns <see cref="ICloudSyncDatabaseControllor" /> Common Sync database controllor to all providers
        /// </summary>
        protected virtual CloudSyncDatabaseControllor GetDatabaseControllor()
        {
            // Resolves the data access layer from the Catel service locator, so the database
            // access factory must be registered before this runs. A new controllor is built on
            // every call.
            var serviceLocator = this.GetServiceLocator();     
            var databaseAccessFactory = serviceLocator.ResolveType<IDatabaseAccessFactory>();
            var dataAccessLayer = databaseAccessFactory.GetDataAccessLayer<DAL.Interface.IDataAccessLayer>();
            return new CloudSyncDatabaseControllor(dataAccessLayer);
        }

        /// <summary>
        /// Returns <see cref="IDataConverter" /> Common data converter which handles all conversions for
        /// Entity to Dto and Dto to entity
        /// </summary>
        protected IDataConverter GetDataConverter()
        {
            var serviceLocator = this.GetServiceLocator();
            var settingsManager = serviceLocator.ResolveType<ISettingsManager>();
            var enummappingService = serviceLocator.ResolveType<IEnumMappingService>();
            var measurementService = serviceLocator.ResolveType<IMeasurementService>();
            // The user e-mail is read when the converter is created, so a converter made before a
            // login change keeps the old e-mail.
            return new DataConverters(settingsManager, enummappingService, measurementService, _baseZenmeRexServiceClient.CurrentUserEmail);
        }

        /// <summary>
        /// Provider specific operation to create download handler 
        /// </summary>
        protected virtual IBaseDownloadHandler OnCreateDownloadHandler(CancellationToken cancellationToken)
        {
            // Returns null by default, so CreateDownloadHandler gives null unless a provider
            // overrides this.
            return null;
        }

        /// <summary>
        /// Clean resources and objects
        /// </summary>
        protected virtual void OnDispose()
        {
        }
        #endregion Functions

        public BaseHandlerFactory(IBaseZenmeRexServiceClient baseZenmeRexServiceClient)
        {
            _baseZenmeRexServiceClient = baseZenmeRexServiceClient;
        }
        /// <summary>
        /// Method to create download handler
        /// </summary>
        public IBaseDownloadHandler CreateDownloadHandler(CancellationToken cancellationToken)
        {
            return OnCreateDownloadHandler(cancellationToken);
        }

        /// <summary>
        /// Dispose all resources
        /// </summary>
        public void Dispose()
        {
            OnDispose();
        }
    }
}
