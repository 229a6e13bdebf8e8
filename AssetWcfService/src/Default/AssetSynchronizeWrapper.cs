using AssetWcfService.AssetContainer.Base.Interface;
using AssetWcfService.Assets.Base.Interface;
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Threading;

namespace AssetWcfService.Default
{
    /// <summary>
    /// The asset synchronize service.
    /// </summary>
    public class AssetSynchronizeWrapper : IAssetSynchronizeWrapper, IDisposable
    {
        private AssetFacade _assetFacade;
        private CancellationToken _cancellationToken;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetSynchronizeWrapper"/> class.
        /// </summary>
        /// <param name="serviceClient">The service client.</param>
        /// <param name="assetDbController">The asset database controller.</param>
        /// <param name="syncFactory">The synchronize factory.</param>
        /// <param name="assetDataService">The asset data service.</param>
        /// <param name="assetContainerDownload">The asset container download.</param>
        /// <param name="assetDownload">The asset download.</param>
        public AssetSynchronizeWrapper(IAssetZenmeRexServiceClient serviceClient, IAssetDBController assetDbController, IAssetSyncronizationHandlerFactory syncFactory, IAssetDataService assetDataService, IAssetContainerDownload assetContainerDownload, IAssetDownload assetDownload, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor, IUser user)
        {
            _assetFacade = new AssetFacade(serviceClient, assetDbController, syncFactory, assetDataService, assetContainerDownload, assetDownload, cloudSyncDatabaseControllor, user);
        }

        /// <summary>
        /// Starts the asset tasks.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        public void StartAssetTasks(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
            // Returns at once, because the facade runs its work on its own task.
            _assetFacade.SyncronizeData(_cancellationToken);
        }

        public void UpdateCurrentUser(IUser currentUser)
        {
            _assetFacade.UpdateCurrentUser(currentUser);
        }

        /// <summary>
        /// Does nothing, so the facade's task is not waited on or disposed here.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
