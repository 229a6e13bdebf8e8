/*
 * Creates the download and upload handlers for asset containers, assets and asset feeds. Each
 * request builds new collaborators: a fresh AssetDBController; a fresh DataConverters whose
 * settings, enum-mapping and measurement services come from the Catel service locator; and an S3
 * plugin resolved the same way. The web API client injected at construction is shared by all
 * handlers, and the caller's cancellation token is handed to each handler unchanged.
 */
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.Assets;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.WebApiClients;
using Catel.IoC;
using System.Threading;
using ZenmeRex.Utils;
using ZenmeRex.Services.S3Plugin;

namespace ZenmeRex.CloudSyncronizer.Assets.Default
{
    /// <summary>
    /// Holds no state besides the client, so one instance can hand out any number of handlers.
    /// </summary>
    public class AssetSyncronizationHandlerFactory: IAssetSyncronizationHandlerFactory
    {
        public AssetSyncronizationHandlerFactory(IAssetZenmeRexServiceClient zenmeRexClient)       
        {
            _zenmeRexClient = zenmeRexClient;             
        }

        /// <summary>
        /// A new controller for each handler means handlers share no controller instance. Each
        /// controller still resolves its own DALs through the service locator.
        /// </summary>
        private AssetDBController GetDatabaseControllor()
        {
            return new AssetDBController();
        }

        private IAmazonS3Plugin GetAmazonS3Plugin()
        {
            return this.GetServiceLocator().ResolveType<IAmazonS3Plugin>();
        }

        /// <summary>
        /// Reads the client's CurrentUserEmail at the moment a handler is built, so the converter
        /// gets the user current at that time rather than at factory construction.
        /// </summary>
        private IDataConverter GetDataConverter()
        {                       
            return new DataConverters(this.GetServiceLocator().ResolveType<ISettingsManager>(),
                                   this.GetServiceLocator().ResolveType<IEnumMappingService>(), this.GetServiceLocator().ResolveType<IMeasurementService>(),_zenmeRexClient.CurrentUserEmail);
        }

        private readonly IAssetZenmeRexServiceClient _zenmeRexClient;

        /// <summary>
        /// Explicit interface implementation. The container and asset download handlers can be
        /// reached only through an IAssetSyncronizationHandlerFactory reference, unlike the three
        /// public methods.
        /// </summary>
        ICloudDataDownloadHandler<object, ContainerDto, IAssetContainer> IAssetSyncronizationHandlerFactory.GetAssetConatinerDownloadHandler(CancellationToken cancellationToken)
        {
            var assetController = GetDatabaseControllor();
           
            return new AssetContainerDownloadHandler(cancellationToken, _zenmeRexClient, assetController, GetDataConverter(),GetAmazonS3Plugin());

        }

        ICloudDataDownloadHandler<object, AssetDto, IAsset> IAssetSyncronizationHandlerFactory.GetAssetDownloadHandler(CancellationToken cancellationToken)
        {
            var assetController = GetDatabaseControllor();

            return new AssetDownloadHandler(cancellationToken, _zenmeRexClient, assetController, GetDataConverter(),GetAmazonS3Plugin());
        }

        public ICloudDataDownloadHandler<object, AssetFeedDto, IAssetFeed> GetAssetFeedDownloadHandler(CancellationToken cancellationToken)
        {
            var assetController = GetDatabaseControllor();

            return new AssetFeedDownloadHandler(cancellationToken, _zenmeRexClient, assetController, GetDataConverter(),GetAmazonS3Plugin());
        }

        public ICloudDataUploadHandler<object, IAssetContainer> GetAssetContainerUploadHandler(CancellationToken cancellationToken)
        {
            var assetController = GetDatabaseControllor();

            return new AssetContainerUploadHandler(cancellationToken, _zenmeRexClient, assetController, GetDataConverter(),GetAmazonS3Plugin());
        }

        /// <summary>
        /// Only the asset list upload handler also receives the shared AsyncUtilsSingleton
        /// instance.
        /// </summary>
        public ICloudDataUploadHandler<object, IAsset> GetAssetUploadHandler(CancellationToken cancellationToken)
        {
            var assetController = GetDatabaseControllor();

            return new AssetListUploadHandler(cancellationToken, _zenmeRexClient, assetController, GetDataConverter(),GetAmazonS3Plugin(), AsyncUtilsSingleton.Instance);
        }
    }
}
