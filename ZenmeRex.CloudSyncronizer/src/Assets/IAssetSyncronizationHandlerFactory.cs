/*
 * Declares how sync code obtains handlers. There are three download handlers that map web API DTOs
 * to local container, asset and feed entities, and two upload handlers for containers and assets.
 * Each handler is bound to the given cancellation token.
 */
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.WebApiClients;
using System.Threading;
using ZenmeRex.Utils;

namespace ZenmeRex.CloudSyncronizer.Assets
{
    public interface IAssetSyncronizationHandlerFactory
    {
        ICloudDataDownloadHandler<object, ContainerDto, IAssetContainer> GetAssetConatinerDownloadHandler(CancellationToken cancellationToken);

        ICloudDataDownloadHandler<object, AssetDto, IAsset> GetAssetDownloadHandler(CancellationToken cancellationToken);

        ICloudDataDownloadHandler<object, AssetFeedDto, IAssetFeed> GetAssetFeedDownloadHandler(CancellationToken cancellationToken);

        /// <summary>
        /// Upload handlers are typed only by the local entity, with no DTO type argument.
        /// </summary>
        ICloudDataUploadHandler<object, IAssetContainer> GetAssetContainerUploadHandler(CancellationToken cancellationToken);

        ICloudDataUploadHandler<object, IAsset> GetAssetUploadHandler(CancellationToken cancellationToken);
       
    }
}
