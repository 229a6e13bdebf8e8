/*
 * Builds the acoustic download and upload handlers. Each is wired with the database controller and
 * data converter from the base factory, the acoustic service client given to the constructor, an
 * S3 plugin from the Catel service locator, and the shared FileUtilInstance. Every call creates a
 * new handler bound to the cancellation token it is given. Only the download handler also gets a
 * new ServiceHelperUtils.
 */
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Acoustic.Interface;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Acoustic.Default
{
    public class AcousticHandlerFactory : BaseHandlerFactory, IAcousticHandlerFactory
    {
        private IAcousticZenmeRexServiceClient _acousticZenmeRexServiceClient;
        private IAmazonS3Plugin GetAmazonS3Plugin()
        {
            // The plugin is resolved on every handler creation, so each handler receives whatever
            // instance the locator registers at that moment.
            return this.GetServiceLocator().ResolveType<IAmazonS3Plugin>();
        }

        protected override IBaseDownloadHandler OnCreateDownloadHandler(System.Threading.CancellationToken cancellationToken)
        {
            return new AcousticDownloadHandler(cancellationToken, GetDatabaseControllor(), GetDataConverter(),
                _acousticZenmeRexServiceClient, GetAmazonS3Plugin(), new ServiceHelperUtils(), FileUtilInstance.Instance);
        }

        /// <summary>
        /// The client goes to the base class and is also kept here under its acoustic interface,
        /// because the handlers need acoustic-specific service calls.
        /// </summary>
        public AcousticHandlerFactory(IAcousticZenmeRexServiceClient acousticZenmeRexServiceClient) : base(acousticZenmeRexServiceClient)
        {
            _acousticZenmeRexServiceClient = acousticZenmeRexServiceClient;           
        }

        public IAcousticUploadHandler<ModelEntities.AcousticMeasurements.Interface.IAcousticMeasurementGroup> CreateUploadHandler(System.Threading.CancellationToken cancellationToken)
        {
            return new AcousticUploadHandler(cancellationToken, GetDatabaseControllor(), GetDataConverter(), _acousticZenmeRexServiceClient,
                GetAmazonS3Plugin(), FileUtilInstance.Instance);
        }
    }
}
