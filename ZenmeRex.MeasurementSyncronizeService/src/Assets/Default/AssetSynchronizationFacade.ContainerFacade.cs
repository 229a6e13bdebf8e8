/*
 * Runs two background loops for asset containers, one that downloads and one that uploads, each
 * pausing one minute per round until it is stopped. SyncronizeData starts both loops, and each
 * loop first creates its own worker object. Dispose stops the download loop through an event and a
 * token, waits for it, and cancels the workers' own tasks. It then stops and waits for the upload
 * loop before dropping the workers.
 */
using ZenmeRex.CloudSyncronizer;
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    public class ContainerFacade : AssetSyncOperationBaseFacade
    {
        /// <summary>
        /// Set by Dispose as a second stop signal for the download loop, alongside its token.
        /// </summary>
        private readonly ManualResetEvent _assetContainerEvent =
            new ManualResetEvent(false);

        private Task _assetContainerDownloadTask;
        private CancellationTokenSource _assetDownloadContainerFacadeTaskCancellation =
            new CancellationTokenSource();
        private AssetContainerDownload _assetContainerDownload;
        private Task _assetContainerUploadTask;
        private AssetContainerUpload _assetContainerUpload;
        private CancellationTokenSource _assetuploadFacadeTaskCancellation =
            new CancellationTokenSource();

        public ContainerFacade()
        {
        }

        public override void Dispose()
        {
            // Thread.Sleep in the loops is not interrupted by these signals, so each Wait below
            // can block for up to about a minute while a loop finishes its pause.
            _assetContainerEvent?.Set();
            _assetDownloadContainerFacadeTaskCancellation?.Cancel();
            ZenmeRexLogger.Logger.LogDebug("AssetContainerFacadeTask cancel waiting.");
            _assetContainerDownloadTask?.Wait();
            // Runs after the download loop has ended, so a container sync already in progress
            // finishes on its own; the upload worker's tasks are cancelled before its loop is told
            // to stop.
            CancelTask();
            _assetuploadFacadeTaskCancellation?.Cancel();
            _assetContainerUploadTask?.Wait();
            _assetDownloadContainerFacadeTaskCancellation?.Dispose();
            _assetDownloadContainerFacadeTaskCancellation = null;
            _assetContainerDownloadTask = null;
            DisposeInstance();
        }

        public override void CancelTask()
        {
            _assetContainerDownload?.CancelAllTask();
            _assetContainerUpload?.CancelAllTasks();
        }

        public override void DisposeInstance()
        {
            _assetContainerDownload = null;
            _assetContainerUpload = null;
        }

        public override void SyncronizeData()
        {
            _assetContainerDownloadTask = Task.Factory.StartNew(() =>
            {
                StartAssetContainerDownloadWork();
            });
            _assetContainerUploadTask = Task.Factory.StartNew(() =>
            {
                StartContainerUploadWork();
            });
        }

        private void StartAssetContainerDownloadWork()
        {
            try
            {
                CreateContainerDownloadInstance();
                // Clears any earlier signal so the loop can start.
                _assetContainerEvent.Reset();
                while (!_assetDownloadContainerFacadeTaskCancellation.Token.IsCancellationRequested && !_assetContainerEvent.WaitOne(0))
                {
                    // The pause comes first, so the first container sync happens a minute after
                    // start. The token is checked again after the pause, so cancellation during it
                    // skips the sync, but only while a worker exists.
                    Thread.Sleep(60000);
                    if (_assetContainerDownload != null)
                    {
                        if (_assetDownloadContainerFacadeTaskCancellation.Token.IsCancellationRequested)
                        {
                            ZenmeRexLogger.Logger.LogDebug("StartAssetContainerDownloadWork: Task cancellation requested");
                            break;
                        }
                    }
                    _assetContainerDownload?.SyncronizeAssetContainer();
                }
            }
            catch (Exception exception)
            {
                ZenmeRexLogger.Logger.LogException("Exception in StartAssetContainerDownloadWork", exception);
            }
        }

        private void CreateContainerUploadInstance()
        {
            _assetContainerUpload = new AssetContainerUpload(serviceClient, assetDbController,
                syncFactory, dataService);
        }

        private void CreateContainerDownloadInstance()
        {
            _assetContainerDownload = new AssetContainerDownload(serviceClient,
                assetDbController, syncFactory, dataService);
        }

        protected override void CreateSyncInstance()
        {
            CreateContainerDownloadInstance();
            CreateContainerUploadInstance();
        }

        private void StartContainerUploadWork()
        {
            try
            {
                CreateContainerUploadInstance();
                while (!_assetuploadFacadeTaskCancellation.Token.IsCancellationRequested)
                {
                    // The local copy keeps the checks and calls on one object even if
                    // DisposeInstance clears the field meanwhile.
                    var assetContainerUpload = _assetContainerUpload;
                    if (assetContainerUpload != null && assetContainerUpload.IsCurrentUserChanged())
                    {
                        assetContainerUpload.CancelAllTasks();
                        assetContainerUpload.CreateNewCancellationTokenInstance();
                    }
                    // A new upload starts only when none is in progress, so a long upload can span
                    // several rounds without overlapping itself.
                    if (assetContainerUpload != null && !assetContainerUpload.IsUploadOperationInprogress)
                    {
                        assetContainerUpload.StartUpload();
                    }
                    Thread.Sleep(60000);
                }
            }
            catch (Exception exception)
            {
                ZenmeRexLogger.Logger.LogException("Exception in StartAssetUploadWork", exception);
            }
        }
    }
}
