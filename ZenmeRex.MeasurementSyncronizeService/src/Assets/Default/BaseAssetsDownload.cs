/*
 * Base for asset downloads. It holds helpers that run background tasks to store one asset, or to
 * page through all containers of an asset, using handlers from the factory. Both tasks take their
 * token from downloadCancellationTokenSource. CancelTask cancels that source and waits for both
 * tasks, and CreateNewCancellationTokenInstance gives later runs a fresh source. A task result is
 * false on an exception; for containers it is also false on a failed save or a download that ends
 * short of the reported total.
 */
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    public class BaseAssetsDownload : AssetSynchronizerBase
    {
        /// <summary>
        /// Public flag that derived classes and callers can read or set.
        /// </summary>
        public bool IsDownloadInProgress;
        protected CancellationTokenSource downloadCancellationTokenSource = new CancellationTokenSource();
        protected Task<bool> _assetDownloadTask;
        protected Task<bool> _containerDownloadTask;
        
        public BaseAssetsDownload(IAssetZenmeRexServiceClient serviceClient,
                                      IAssetDBController dbController,
                                      IAssetSyncronizationHandlerFactory syncFactory,
                                      IAssetDataService dataservice)
                                      : base(serviceClient,dbController,syncFactory,dataservice)
        {

        }
            
        #region Download 
        /// <summary>
        /// Saves a single asset; with a null handler nothing is saved and the task still returns
        /// true.
        /// </summary>
        protected void UpdateDbWithAssetHeirarchy(AssetDto asset)
        {
            _assetDownloadTask = Task.Factory.StartNew(() =>
            {
                try
                {
                    var syncHandler = _syncronizationHandlerFactory.GetAssetDownloadHandler(downloadCancellationTokenSource.Token);
                    syncHandler?.ProcessDownload(null, new List<AssetDto>() { asset }, false);
                    return true;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("Exception in UpdateDbWithAssetHeirarchy", ex);
                    return false;
                }
            });
 
        }
        protected void DownloadAllContainersHeirarchy(string assetId)
        {

                _containerDownloadTask= Task.Factory.StartNew(() =>
                {
                    try
                    {
                        int fetchedContainers = 0;
                        // Nullable so it can take the response's Count; a null Count makes the
                        // while test false and ends the loop.
                        int? totalContainer = 0;
                        var syncHandler = _syncronizationHandlerFactory.GetAssetConatinerDownloadHandler(downloadCancellationTokenSource.Token);
                        do
                        {
                            int previousFetchedContainers = fetchedContainers;
                            // Pages of 100 containers for the current organization, starting at
                            // the number already saved.
                            ContainerListResponseDto containerResponse = _zenmeRexClient.GetContainersRelatedToAsset(_zenmeRexClient.CurrentUserOrganizationId, new List<string>() { assetId }, fetchedContainers, 100);
                            if (containerResponse != null)
                            {
                                totalContainer = containerResponse.Count;

                                if (containerResponse.status == StatusCode.InvalidToken)
                                {
                                    // An invalid-token status clears the stored token, but this
                                    // page is still handed to the save step.
                                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(_zenmeRexClient.CurrentUserId, null, DateTime.MinValue);
                                }

                                // With a null handler the result is null, which the check below
                                // treats as a failed save.
                                ISyncronizeHandlerResponseWrapper <IAssetContainer> dbResponseData = syncHandler?.ProcessDownload(null, containerResponse.ContainerList, false);

                                // The offset moves only after a successful save; a failed save
                                // ends the download.
                                if (dbResponseData != null && !dbResponseData.HasError)
                                {
                                    fetchedContainers += containerResponse.ContainerList.Count;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            // A pass that adds nothing (no response or an empty page) ends the
                            // download; it succeeded only if nothing is missing.
                            if (fetchedContainers == previousFetchedContainers)
                            {
                                // Example with a total of 250: pages of 100, 100 and 50 bring the
                                // offset to 250 and the while test ends the loop with true. If the
                                // third page came back empty at 200, this returns 200 >= 250,
                                // which is false.
                                return fetchedContainers >= totalContainer;
                            }
                        }
                        while (fetchedContainers < totalContainer && !downloadCancellationTokenSource.IsCancellationRequested);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException("Exception in DownloadAllContainersHeirarchy", ex);
                        return false;
                    }

                });
            
        }
        #endregion


        /// <summary>
        /// Virtual so derived downloads can cancel and wait on extra tasks; null tasks are skipped.
        /// </summary>
        public virtual void CancelTask()
        {
            RaiseCancellationToken(downloadCancellationTokenSource);
            WaitForTaskToComplete(_assetDownloadTask);
            WaitForTaskToComplete(_containerDownloadTask);
        }
        /// <summary>
        /// Needed after CancelTask, because a cancelled source stays cancelled.
        /// </summary>
        public void CreateNewCancellationTokenInstance()
        {
            downloadCancellationTokenSource = new CancellationTokenSource();
        }
    }
}
