using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.Logger;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using System.Threading;
using System.Threading.Tasks;
using AssetWcfService.AssetContainer.Base.Interface;
using AssetWcfService.Assets.Base.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.ModelEntities.Membership;

namespace AssetWcfService.Default
{
    /// <summary>
    /// The asset facade.
    /// </summary>
    public class AssetFacade : AssetSyncOperationBaseFacade
    {
        /// <summary>
        /// The asset tag facade.
        /// </summary>
        private IAssetTagFacade _assetTagFacade;

        /// <summary>
        /// The assets tag download task.
        /// </summary>
        private Task _assetsTagDownloadTask;

        /// <summary>
        /// The cancellation token.
        /// </summary>
        private CancellationToken _cancellationToken;

        /// <summary>
        /// Starts the change request processing task.
        /// </summary>
        private void StartAssetTagRelatedToMeasurementsDownload()
        {
            // Any exception ends the loop for good. It is logged, and the task then completes
            // without retrying.
            try
            {
                while (!_cancellationToken.IsCancellationRequested)
                {
                    // While _assetTagFacade is null (after DisposeInstance), the loop spins
                    // without sleeping until it is cancelled.
                    if (_assetTagFacade != null)
                    {
                        // AssetTagFacade.SyncronizeData loops until cancelled, so this call
                        // normally returns only on cancellation or an exception, and the 60 s
                        // sleep is rarely reached.
                        _assetTagFacade.SyncronizeData(_cancellationToken);
                        ThreadSleeper.Sleep(60000);
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in StartAssetTagRelatedToMeasurementsDownload", ex);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetFacade"/> class.
        /// </summary>
        /// <param name="serviceClient">The service client.</param>
        /// <param name="assetDbController">The asset database controller.</param>
        /// <param name="syncFactory">The synchronize factory.</param>
        /// <param name="dataService">The data service.</param>
        /// <param name="assetContainerDownload">The asset container download.</param>
        /// <param name="assetDownload">The asset download.</param>
        /// <param name="cloudSyncDatabaseControllor"></param>
        public AssetFacade(IAssetZenmeRexServiceClient serviceClient, IAssetDBController assetDbController, IAssetSyncronizationHandlerFactory syncFactory, IAssetDataService dataService, IAssetContainerDownload assetContainerDownload, IAssetDownload assetDownload, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor, IUser user)
        {
            // Each instance gets its own sleeper. The tag facade receives this same instance.
            ThreadSleeper = new ThreadSleeper();
            _assetTagFacade = new AssetTagFacade(serviceClient, assetDbController, syncFactory, dataService, ThreadSleeper, assetContainerDownload, assetDownload, cloudSyncDatabaseControllor, user);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetFacade"/> class.
        /// </summary>
        /// <param name="assetTagFacade">The asset tag facade.</param>
        public AssetFacade(IAssetTagFacade assetTagFacade, IAssetZenmeRexServiceClient serviceClient, IAssetDBController assetDbController, IAssetSyncronizationHandlerFactory syncFactory, IAssetDataService dataService, IAssetContainerDownload assetContainerDownload, IAssetDownload assetDownload, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor, IUser user)
        {
            // The passed-in collaborators other than the tag facade are ignored.
            ThreadSleeper = new ThreadSleeper();
            _assetTagFacade = assetTagFacade;
        }

        /// <summary>
        /// Gets or sets the thread sleeper.
        /// </summary>
        /// <value>The thread sleeper.</value>
        public IThreadSleeper ThreadSleeper { get; set; }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            // Wait returns only after the loop has observed cancellation, so the token must be
            // cancelled before Dispose or this blocks.
            ZenmeRexLogger.Logger.LogDebug("_assetTagDownloadTaskCancellation cancel waiting.");
            _assetsTagDownloadTask?.Wait();
            ZenmeRexLogger.Logger.LogDebug("All tasks finished execution gracefully..");
            _assetsTagDownloadTask = null;
            DisposeInstance();
        }

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public override void DisposeInstance()
        {
            _assetTagFacade = null;
        }

        /// <summary>
        /// Processes the data.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        public override void SyncronizeData(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
            // Starts the loop on a new task and returns at once. Calling it again starts another
            // loop alongside the first.
            _assetsTagDownloadTask = Task.Factory.StartNew(StartAssetTagRelatedToMeasurementsDownload);
        }

        public void UpdateCurrentUser(IUser currentUser)
        {
            // Throws NullReferenceException after DisposeInstance has cleared the tag facade.
            _assetTagFacade.UpdateCurrentUser(currentUser);
        }
    }
}
