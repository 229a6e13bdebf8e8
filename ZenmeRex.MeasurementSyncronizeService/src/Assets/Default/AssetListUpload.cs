/*
 * Uploads the current organization's locally new and locally modified assets to the cloud.
 * StartUpload runs the same user, deployment, idle and token checks as the download side, logs in,
 * then starts two tasks, one per LocalDataStatus, and blocks until both have finished. Each task
 * gets an upload handler bound to the shared cancellation source and passes it the assets fetched
 * for its status. CancelTask raises that source and waits for both tasks, and
 * CreateNewCancellationTokenInstance must then be called before the handlers can get an
 * uncancelled token again.
 */
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.CommonServices;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Logger;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    public class AssetListUpload : AssetSynchronizerBase
    {
        /// <summary>
        /// Shared by both upload tasks and replaced only by CreateNewCancellationTokenInstance.
        /// </summary>
        private CancellationTokenSource _cancellationToken = new CancellationTokenSource();

        private Task<bool> _modifiedAssetUploadTask;
        private Task<bool> _newAssetUploadTask;

        /// <summary>
        /// Written by both tasks, each just before it uses the handler.
        /// </summary>
        private ICloudDataUploadHandler<object, IAsset> _assetUploadHandler;

        /// <summary>
        /// The task returns true when the handler call returns without throwing. Its return value
        /// is not kept, so true says nothing about whether the upload itself succeeded.
        /// </summary>
        private void ProcessNewAssetsUpload()
        {
            _newAssetUploadTask = Task.Factory.StartNew(() =>
            {
                try
                {
                    _assetUploadHandler = _syncronizationHandlerFactory.GetAssetUploadHandler(_cancellationToken.Token);
                    // Only assets with status New for the current organization are fetched.
                    var assetList = _assetDBController.FetchAssetsOnDataStatus(LocalDataStatus.New, _zenmeRexClient.CurrentUserOrganizationId);
                    _assetUploadHandler.ProcessUploadAsync(null, assetList);
                    return true;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("Exception in ProcessNewAssetsUpload", ex);
                    return false;
                }
            }
                );
        }

        private void ProcessModifiedAssetsUpload()
        {
            _modifiedAssetUploadTask = Task.Factory.StartNew(
                () =>
                {
                    try
                    {
                        _assetUploadHandler = _syncronizationHandlerFactory.GetAssetUploadHandler(_cancellationToken.Token);
                        // Only assets with status Modified for the current organization are
                        // fetched.
                        var assetList = _assetDBController.FetchAssetsOnDataStatus(LocalDataStatus.Modified, _zenmeRexClient.CurrentUserOrganizationId);
                        _assetUploadHandler.ProcessUploadAsync(null, assetList);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException("Exception in ProcessModifiedAssetsUpload", ex);
                        return false;
                    }
                });
        }

        public AssetListUpload(IAssetZenmeRexServiceClient serviceClient, IAssetDBController assetDbController, IAssetSyncronizationHandlerFactory syncFactory , IAssetDataService dataService):base(serviceClient, assetDbController, syncFactory, dataService)
        {

        }
        public bool IsUploadInProgress { get; set; }
        public void StartUpload()
        {
            try
            {
                // Set before the checks; the finally block clears it on every early return as
                // well.
                IsUploadInProgress = true;
                var currentUserDetails = GetCurrentLoggedUser();

                if(currentUserDetails==null)
                    return;
                var deploymentFromUserDetails = currentUserDetails.Item1.Deployment;
                bool isUserBelongsToHost = _zenmeRexClient.IsUserBelongsToHostDeployment(deploymentFromUserDetails);

                if (!isUserBelongsToHost)
                    return;

                var isFeedIdle = CheckIfClientApplicationIsRunning();
                var isApplicationIdle = IsApplicationIdle(currentUserDetails.Item1.UserId);

                if (isFeedIdle == false || isApplicationIdle)
                {
                    ZenmeRexLogger.Logger.LogDebug("App is idle: AssetListUpload > StartUpload");
                    return;
                }

                var requireTokenUpdate = _zenmeRexClient.IsTokenUpdateRequired(GetLoginDto(currentUserDetails), currentUserDetails.Item1);

                if (currentUserDetails.Item1.Token == null)
                    return;

                if (requireTokenUpdate)
                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(currentUserDetails.Item1.UserId, currentUserDetails.Item1.Token, currentUserDetails.Item1.TokenTime);

                // The service client is logged in before either upload task is started.
                _zenmeRexClient.Login_SC(currentUserDetails.Item1);
                ProcessNewAssetsUpload();
                ProcessModifiedAssetsUpload();
                // Both tasks catch their own exceptions and return false, so these waits return
                // once both finish; the bool results are not read.
                _newAssetUploadTask.Wait();
                _modifiedAssetUploadTask.Wait();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in StartUpload", ex);
            }
            finally 
            {
                IsUploadInProgress = false;
            }
        }

        /// <summary>
        /// Cancels before waiting, so both tasks can see the request while the waits run.
        /// </summary>
        public void CancelTask()
        {
            RaiseCancellationToken(_cancellationToken);
            WaitForTaskToComplete(_modifiedAssetUploadTask);
            WaitForTaskToComplete(_newAssetUploadTask);
        }

        /// <summary>
        /// Must run after a cancel and before the next StartUpload, since both tasks read the token
        /// from this field when they start.
        /// </summary>
        public void CreateNewCancellationTokenInstance()
        {
            _cancellationToken = new CancellationTokenSource();
        }
    }
}
