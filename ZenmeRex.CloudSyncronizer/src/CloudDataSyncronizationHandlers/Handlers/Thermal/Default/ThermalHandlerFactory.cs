/*
 * Builds the thermal download and upload handlers. Each time a handler is created, the S3 plugin,
 * tool manager and measurement service are resolved from the Catel service locator. The database
 * controller and data converter come from the base factory, and the service client is the one
 * given to the constructor.
 */
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Thermal.Interface;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using System.Threading;
using Catel.IoC;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.Measurements;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Thermal.Default
{
    public class ThermalHandlerFactory : BaseHandlerFactory, IThermalHandlerFactory
    {
        IZenmeRexServiceClient _zenmeRexServiceClient;

        protected override void OnDispose()
        {
        }

        private IAmazonS3Plugin GetAmazonS3Plugin()
        {
            return this.GetServiceLocator().ResolveType<IAmazonS3Plugin>();
        }

        private IToolManager GetToolManager()
        {
            return this.GetServiceLocator().ResolveType<IToolManager>();
        }

        private IMeasurementService GetMeasurementService()
        {
            return this.GetServiceLocator().ResolveType<IMeasurementService>();
        }

        /// <summary>
        /// Each download handler gets its own new ServiceHelperUtils, and freshly resolved services
        /// along with the caller's cancellation token.
        /// </summary>
        protected override IBaseDownloadHandler OnCreateDownloadHandler(CancellationToken cancellationToken)
        {
            return new ThermalDownloadHandler(cancellationToken, GetDatabaseControllor(), GetDataConverter(), _zenmeRexServiceClient, GetAmazonS3Plugin(), GetToolManager(), new ServiceHelperUtils(), this.GetMeasurementService());
        }

        public ThermalHandlerFactory(IZenmeRexServiceClient zenmeRexServiceClient) : base(zenmeRexServiceClient)
        {
            this._zenmeRexServiceClient = zenmeRexServiceClient;
        }

        /// <summary>
        /// The upload handler gets the S3 plugin and the shared FileUtilInstance, but not the tool
        /// manager or measurement service.
        /// </summary>
        public IThermalUploadHandler<IMeasurement> CreateUploadHandler(CancellationToken cancellationToken)
        {
            return new ThermalUploadHandler(cancellationToken, GetDatabaseControllor(), GetDataConverter(), _zenmeRexServiceClient, GetAmazonS3Plugin(), FileUtilInstance.Instance);
        }
    }
}
