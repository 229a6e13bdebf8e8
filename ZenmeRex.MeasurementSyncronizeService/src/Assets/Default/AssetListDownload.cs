/*
 * Pulls asset lists from the cloud into the local asset database, one page of up to 20 assets per
 * web call. It works in two ways: a repeating background sweep over the current organization's
 * containers that have new assets, or a single on-demand download for one container, which can be
 * started directly or after a refresh check. Both ways first check the logged-in user, the host
 * deployment, the idle state and the token. They then request pages from the stored offset and
 * last-modified mark, pass each page to the download handler, and save the per-container counts
 * after each page. The on-demand path raises onDemandFlag and records its container in
 * assetContainerId. The background sweep polls that flag before moving to the next container, and
 * BatchDownload stops early when it reaches the recorded container.
 */
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.CommonServices;
using ZenmeRex.MeasurementSyncronizeService.Assets.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Logger;

using System;
using System.Threading;
using System.Threading.Tasks;



namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    public class AssetListDownload : AssetSynchronizerBase
    {
        /// <summary>
        /// Cancels the background sweep; BatchDownload also hands its token to the download
        /// handler. It is readonly and never renewed here, so a fresh instance is needed to sweep
        /// again once it has been cancelled.
        /// </summary>
        private readonly CancellationTokenSource _backgroundAssetDownloadCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Cancels the on-demand list download. Each caller cancels it, waits for AssetListTask,
        /// then swaps in a new source before starting another download, so the new task never sees
        /// an already-cancelled token.
        /// </summary>
        private CancellationTokenSource _assetListDownloadCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Page size for every list request; the offset sent is the stored downloaded count, so
        /// successive requests ask for offsets 0, 20, 40 and so on.
        /// </summary>
        private const int ASSET_LIST_DOWNLOAD_PER_CALL_COUNT = 20;
        /// <summary>
        /// Raised by IsRefreshRequired and DownloadAssetLists and read by the background sweep on
        /// another thread; while it is true the sweep holds on the current container.
        /// </summary>
        private bool onDemandFlag = false;
        /// <summary>
        /// The container DownloadAssetLists is working on; BatchDownload compares it with its own
        /// container, then clears it and stops after one page.
        /// </summary>
        private string assetContainerId;

        /// <summary>
        /// Value passed to every Facade_notifyClient call; AssetOnDemandFacade copies it in before
        /// each on-demand operation.
        /// </summary>
        public int ResponeseNotification { get; set; }

        /// <summary>
        /// Last task started by AssetListSync; it is waited on before any restart and checked in
        /// IsRefreshRequired's finally block.
        /// </summary>
        private Task AssetListTask;
        private Task BackgroundAssetDownloadTask;

        /// <summary>
        /// True from the start of the background task until its loop ends by cancellation or
        /// exception; AssetOnDemandFacade exposes it.
        /// </summary>
        public bool IsDownloadInProgress { get; set; }

        public AssetListDownload(IAssetZenmeRexServiceClient serviceClient, IAssetDBController dbController, IAssetSyncronizationHandlerFactory syncFactory, IAssetDataService dataService) : base(serviceClient, dbController, syncFactory, dataService)
        {

        }

 
        /// <summary>
        /// Runs the user, deployment, idle and token checks on the calling thread, then returns as
        /// soon as the sweep task starts. Exceptions raised before Task.Run are logged here; inside
        /// the task only the finally block runs.
        /// </summary>
        public void BackgroundAssetsDownload()
        {

            try
            {
                var currentUserDetails = GetCurrentLoggedUser();

                if (currentUserDetails == null)
                    return;

                var deploymentFromUserDetails = currentUserDetails.Item1.Deployment;
                bool isUserBelongsToHost = _zenmeRexClient.IsUserBelongsToHostDeployment(deploymentFromUserDetails);
                if (!isUserBelongsToHost)
                    return;

                var isFeedIdle = CheckIfClientApplicationIsRunning();
                var isApplicationIdle = IsApplicationIdle(currentUserDetails.Item1.UserId);

                // Stops when CheckIfClientApplicationIsRunning returns false or IsApplicationIdle
                // returns true.
                if (isFeedIdle == false || isApplicationIdle)
                {
                    ZenmeRexLogger.Logger.LogDebug("App is idle: AssetListDownload > BackgroundAssetsDownload");
                    return;
                }

                var requireTokenUpdate = _zenmeRexClient.IsTokenUpdateRequired(GetLoginDto(currentUserDetails), currentUserDetails.Item1);

                if (currentUserDetails.Item1.Token == null)
                    return;               

                // Stores the token and its time for this user before logging in with them.
                if (requireTokenUpdate)
                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(currentUserDetails.Item1.UserId, currentUserDetails.Item1.Token, currentUserDetails.Item1.TokenTime);

                // The service client is logged in with this user before the task makes any web
                // call.
                _zenmeRexClient.Login_SC(currentUserDetails.Item1);

                IsDownloadInProgress = true;
                BackgroundAssetDownloadTask = Task.Run(() => 
                {
                    try
                    {
                        do
                        {
                            // The container query is re-run on every pass with the current
                            // organization id, so the set can change between passes.
                            foreach (var assetContainer in _assetDBController.GetAssetContainerOnOrgIdBasedNewAssetAvailabilityStatus(_zenmeRexClient.CurrentUserOrganizationId))
                            {                                
                                BatchDownload(_dataService, assetContainer.ContainerId, "asc");
                                while (onDemandFlag)
                                {
                                    //lock lastModifiedSince value for ondemand for certain contariner Id, Once lock is released it shall move to the next container
                                    Thread.Sleep(10 * 1000);
                                }
                              

                                // Cancellation is checked after each container, so a container's
                                // BatchDownload call always finishes first.
                                if (_backgroundAssetDownloadCancellationTokenSource.Token.IsCancellationRequested)
                                {
                                    break;
                                }
                            }

                            if (_backgroundAssetDownloadCancellationTokenSource.Token.IsCancellationRequested)
                                return;

                            // Ten-second pause between full passes over the container list.
                            Thread.Sleep(10 * 1000);
                        }
                        while (!_backgroundAssetDownloadCancellationTokenSource.Token.IsCancellationRequested);
                    }
                    finally
                    {
                        // Clears the flag however the loop ends, including when an exception
                        // leaves the task.
                        IsDownloadInProgress = false;
                    }
                }
                );
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in DownloadInitialAsstes", ex);
            }
        }       

        /// <summary>
        /// Starts DownloadAssetLists on a background task once the same gates pass and sync is
        /// enabled for the user; otherwise it only notifies the client. It does not wait for the
        /// task, and both callers swap in a fresh token source before calling it.
        /// </summary>
        private void AssetListSync(string containerID, string direction)
        {
            try
            {
                ZenmeRexLogger.Logger.LogDebug("AssetListSync");

                var currentUserDetails = GetCurrentLoggedUser();

                if (currentUserDetails == null)
                    return;

                var deploymentFromUserDetails = currentUserDetails.Item1.Deployment;
                bool isUserBelongsToHost = _zenmeRexClient.IsUserBelongsToHostDeployment(deploymentFromUserDetails);
                if (!isUserBelongsToHost)
                    return;

                var isFeedIdle = CheckIfClientApplicationIsRunning();
                var isApplicationIdle = IsApplicationIdle(currentUserDetails.Item1.UserId);

                if (isFeedIdle == false || isApplicationIdle)
                {
                    ZenmeRexLogger.Logger.LogDebug("App is idle: AssetListDownload > AssetListSync");
                    return;
                }

                var requireTokenUpdate = _zenmeRexClient.IsTokenUpdateRequired(GetLoginDto(currentUserDetails), currentUserDetails.Item1);

                if (currentUserDetails.Item1.Token == null)
                    return;

                if (requireTokenUpdate)
                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(currentUserDetails.Item1.UserId, currentUserDetails.Item1.Token, currentUserDetails.Item1.TokenTime);

                if (IsSyncSetForUser(currentUserDetails?.Item1.UserId))
                {
                    _zenmeRexClient.Login_SC(currentUserDetails?.Item1);
                    AssetListTask = Task.Run(() =>
                    {
                        // The lambda reads the token field when the task runs, so it uses
                        // whichever source is in the field at that moment.
                        DownloadAssetLists(_assetListDownloadCancellationTokenSource.Token, containerID, direction , _dataService);
                    });
                }
                else
                {
                    // Sync is not enabled for this user, so the client is notified without any
                    // download.
                    Facade_notifyClient(ResponeseNotification);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("SynchronizeData:", ex);
            }
        }

        /// <summary>
        /// Asks the cloud for one asset (offset 0, count 1) only to read the container's
        /// LastModified, then compares it with the local mark. When the cloud is newer, it resets
        /// the container's progress, stops any running list download and restarts it from the
        /// beginning. The client is notified in every case that reaches the end of the try block.
        /// </summary>
        public void IsRefreshRequired(string containerID , string currentUserId)
        {
            AssetListAPIResponse webAssetListResponse = null;
            try
            {
                // Raised first so the background sweep pauses during the compare; the finally
                // block clears it unless a running list download owns it.
                onDemandFlag = true;
                // The local mark is read before the idle checks.
                DateTime LastModifiedLocalDate = _assetDBController.ReadAssetIfModifiedSince(containerID);

                var isFeedIdle = CheckIfClientApplicationIsRunning();
                var isApplicationIdle = IsApplicationIdle(currentUserId);

                if (isFeedIdle == false || isApplicationIdle)
                {
                    ZenmeRexLogger.Logger.LogDebug("App is idle: AssetListDownload > IsRefreshRequired");
                    return;
                }

                if (IsUserCanLogin())
                {
                    // Arguments: container, since-time 0, ascending order, offset 0, one item,
                    // false.
                    webAssetListResponse = _dataService.GetAssetsListFromWebService(containerID, 0, "asc", 0, 1, false);
                    if (webAssetListResponse == null)
                        ZenmeRexLogger.Logger.LogDebug("[Asset] IsRefreshRequired:WebResponse is NULL");
                    else if (webAssetListResponse != null && webAssetListResponse.status == StatusCode.TokenExpired)
                    {
                        var currentUserDetails = GetCurrentLoggedUser();
                        // An expired-token status invalidates the stored token for the current
                        // user.
                        InvalidateToken(currentUserDetails.Item1.UserId);
                    }
                }
                else
                {
                    Facade_notifyClient(ResponeseNotification);
                }
                // LastModified arrives as Unix time and is converted so it can be compared with
                // the local DateTime.
                var dateTimeFromService = ApplicationUtils.ConvertFromUnixTime((long)webAssetListResponse.LastModified);

                // A negative result means the local mark is older. For example, local 10:00
                // against cloud 10:05 triggers a reload; equal or later times only notify the
                // client.
                if (DateTime.Compare(LastModifiedLocalDate, dateTimeFromService) < 0)
                {
                    // Zero counts and a MinValue mark make the next download start at offset 0 and
                    // fetch everything since 1970.
                    _assetDBController.UpdateTotalAssetCount(containerID, 0);
                    _assetDBController.UpdateAssetDownloadedCount(containerID, 0);
                    _assetDBController.UpdateAssetIfModifiedSince(containerID, DateTime.MinValue);
                    // Cancel first so a running DownloadAssetLists leaves its loop at the next
                    // page boundary; waiting without cancelling could block until the whole list
                    // is done.
                    RaiseCancellationToken(_assetListDownloadCancellationTokenSource);
                    ZenmeRexLogger.Logger.LogDebug("Waiting for assetTask to complete");
                    WaitForTaskToComplete(AssetListTask);
                    ZenmeRexLogger.Logger.LogDebug("asset task is finished");
                    // Renewed only after the old task has ended, so the restarted download gets an
                    // uncancelled token.
                    _assetListDownloadCancellationTokenSource = CreateNewCancellationtoken(_assetListDownloadCancellationTokenSource);
                    // The new DownloadAssetLists task raises onDemandFlag again, and because it is
                    // still running, the finally below leaves the flag set.
                    AssetListSync(containerID, "asc");
                }

                Facade_notifyClient(ResponeseNotification);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in IsRefreshRequired", ex);
            }
            finally 
            {
                // A running list download owns the flag and clears it when it ends.
                if (AssetListTask == null || AssetListTask.IsCompleted)
                    onDemandFlag = false;
            }

        }

        /// <summary>
        /// Cancels both tokens before waiting on either task, so neither wait depends on the other
        /// loop ending by itself.
        /// </summary>
        public void CancelAllTask()
        {
            RaiseCancellationToken(_backgroundAssetDownloadCancellationTokenSource);
            RaiseCancellationToken(_assetListDownloadCancellationTokenSource);
            WaitForTaskToComplete(AssetListTask);
            WaitForTaskToComplete(BackgroundAssetDownloadTask);
        }

        /// <summary>
        /// Cancel, wait, renew, start: this order keeps at most one list download from this
        /// instance running at a time.
        /// </summary>
        public void StartOnDemandAssetListTask(string id)
        {
            RaiseCancellationToken(_assetListDownloadCancellationTokenSource);
            WaitForTaskToComplete(AssetListTask);
            _assetListDownloadCancellationTokenSource = CreateNewCancellationtoken(_assetListDownloadCancellationTokenSource);
            AssetListSync(id, "asc");
        }
        /// <summary>
        /// Blocks until the current on-demand list task ends; it does nothing when no task has been
        /// started.
        /// </summary>
        public void WaitForTaskToComplete()
        {
            if (AssetListTask != null)
            {
                AssetListTask.Wait();
            }
        }

        

        /// <summary>
        /// Downloads for one container during the background sweep, starting at the stored offset
        /// and saving progress after each page. The do/while repeats only while onDemandFlag is
        /// set, so normally one page is fetched per container per pass; the stored offset lets the
        /// next pass continue from there.
        /// </summary>
        private void BatchDownload(IAssetDataService dataService, string containerId , string direction)
        {
            try
            {
                var assetDownloaded = 0;
                var totalAssetCount = 0;
                // The handler uses the background token, so CancelAllTask also reaches the page
                // processing.
                var assetSyncronizerHandler = _syncronizationHandlerFactory.GetAssetDownloadHandler(_backgroundAssetDownloadCancellationTokenSource.Token);
                var lastModifiedDateTime = _assetDBController.ReadAssetIfModifiedSince(containerId);
                // MinValue means the container was never synced, so the request starts from the
                // Unix epoch and covers the whole list.
                if (lastModifiedDateTime == DateTime.MinValue)
                {
                    lastModifiedDateTime = new DateTime(1970, 1, 1, 00, 00, 00, DateTimeKind.Utc);
                }
                long uploadDateTimevalue = ApplicationUtils.ConvertToUnixUniversalTime(lastModifiedDateTime); 

                do
                {
                    // Counts are re-read from the database on each iteration, so progress saved by
                    // an on-demand download of the same container is picked up.
                    assetDownloaded = _assetDBController.GetAssetDownloadedCount(containerId);
                    totalAssetCount = _assetDBController.GetTotalAssetCount(containerId);
                    if (_backgroundAssetDownloadCancellationTokenSource.Token.IsCancellationRequested)      //Place this validation here to avoid more web service call with cancellation command
                        break;

                    var currentUserDetails = GetCurrentLoggedUser();

                    var isFeedIdle = CheckIfClientApplicationIsRunning();
                    var isApplicationIdle = IsApplicationIdle(currentUserDetails?.Item1?.UserId);

                    if (isFeedIdle == false || isApplicationIdle)
                    {
                        ZenmeRexLogger.Logger.LogDebug("App is idle: AssetListDownload > BatchDownload");
                        return;
                    }

                    var assetListFromService = dataService.GetAssetsListFromWebService(containerId, uploadDateTimevalue, direction, assetDownloaded, ASSET_LIST_DOWNLOAD_PER_CALL_COUNT, false);
                    if (assetListFromService == null)
                    {
                        break;
                    }
                    if (assetListFromService != null && assetListFromService.status == StatusCode.TokenExpired)
                    {
                        InvalidateToken(currentUserDetails?.Item1?.UserId);
                        break;
                    }

                    // The total is taken from the first page of a fresh download.
                    if (assetDownloaded == 0)
                    {
                        totalAssetCount = (int)assetListFromService.Count;
                        _assetDBController.UpdateTotalAssetCount(containerId, totalAssetCount);
                    }
                    // A null Asset list gives a null count, so `> 0` is false and it is treated
                    // like an empty page, which marks the container synced.
                    if (assetListFromService.Asset?.Count > 0)
                    {
                        ZenmeRexLogger.Logger.LogDebug(string.Format("Batch download: Asset count is: {0}", assetListFromService.Asset?.Count));
                        var syncronizeHandlerResponse = assetSyncronizerHandler?.ProcessDownload(null, assetListFromService?.Asset);
                        // Only a successful save advances the offset, for example 20 + 20 = 40. On
                        // failure the same page is requested again next time.
                        if (syncronizeHandlerResponse != null && !syncronizeHandlerResponse.HasError)
                        {
                            totalAssetCount = (int)assetListFromService.Count;
                            assetDownloaded = assetListFromService.Asset.Count + assetDownloaded;

                            _assetDBController.UpdateTotalAssetCount(containerId, totalAssetCount);
                            _assetDBController.UpdateAssetDownloadedCount(containerId, assetDownloaded);
                        }
                    }
                    else
                    {
                        // An empty page means the list is complete: the container's status is
                        // updated, the offset goes back to 0 and the mark becomes now (UTC), so
                        // later requests ask only for newer assets.
                        _assetDBController.UpdateContainerWithNewAssetAvailablityStatus(containerId);
                        _assetDBController.UpdateAssetDownloadedCount(containerId, 0);
                        _assetDBController.UpdateAssetIfModifiedSince(containerId, DateTime.UtcNow);
                        break;
                    }

                    // An on-demand download owns this container, so the sweep stops after this
                    // page and clears the marker.
                    if (containerId == assetContainerId)
                    {
                        assetContainerId = string.Empty;
                        break;
                    }

                    // Ten-second pause between pages when the loop repeats.
                    Thread.Sleep(10000);
                } while (onDemandFlag);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Execption in BatchDownload", ex);
            }
        }

        /// <summary>
        /// Downloads every page of one container until the cloud returns an empty page,
        /// cancellation is requested, the session expires or a page fails to save; only the empty
        /// page marks the container synced.
        /// </summary>
        private void DownloadAssetLists(CancellationToken token , string containerId , string direction , IAssetDataService dataService)
        {
            try
            {
                // Recording the container and raising the flag first lets the background sweep
                // step aside before any page is fetched.
                assetContainerId = containerId;
                 onDemandFlag = true;

                int assetsCount = 0;
                var assetSyncronizerHandler = _syncronizationHandlerFactory.GetAssetDownloadHandler(token);
                var lastModifiedDateTime = _assetDBController.ReadAssetIfModifiedSince(containerId);
                // Resumes from the saved offset left by an earlier interrupted download.
                var assetDownloaded = _assetDBController.GetAssetDownloadedCount(containerId);
                var totalAssetCount = _assetDBController.GetTotalAssetCount(containerId);

                if (lastModifiedDateTime == DateTime.MinValue)
                {
                    lastModifiedDateTime = new DateTime(1970, 1, 1, 00, 00, 00, DateTimeKind.Utc);
                }
                long uploadDateTimevalue = ApplicationUtils.ConvertToUnixUniversalTime(lastModifiedDateTime);
                bool listCompleted = false;
                while (true)
                {
                    // Cancellation is only seen at page boundaries; a page already being processed
                    // finishes first.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    var currentUserDetails = GetCurrentLoggedUser();

                    var isFeedIdle = CheckIfClientApplicationIsRunning();
                    var isApplicationIdle = IsApplicationIdle(currentUserDetails?.Item1?.UserId);

                    if (isFeedIdle == false || isApplicationIdle)
                    {
                        ZenmeRexLogger.Logger.LogDebug("App is idle: AssetListDownload > DownloadAssetLists");
                        // This return skips the completion block and the final notification, but
                        // the finally block still clears onDemandFlag.
                        return;
                    }

                    var assetListFromService = dataService.GetAssetsListFromWebService(containerId, uploadDateTimevalue, direction, assetDownloaded, ASSET_LIST_DOWNLOAD_PER_CALL_COUNT, false);

                    if (assetListFromService == null)
                    {
                        break;
                    }
                    if (assetListFromService != null && assetListFromService.status == StatusCode.TokenExpired)
                    {
                        InvalidateToken(currentUserDetails?.Item1?.UserId);
                        break;
                    }

                    // The total is taken from the first page, when the offset is 0.
                    if (assetDownloaded == 0)
                    {
                        totalAssetCount = (int)assetListFromService.Count;
                        _assetDBController.UpdateTotalAssetCount(containerId, totalAssetCount);
                        ZenmeRexLogger.Logger.LogDebug("Total asset count for container Id: " + containerId + " is: " + totalAssetCount); 
                    }
                    // True only for a non-null, empty Asset list; a null list gives null and so
                    // false.
                    listCompleted = assetListFromService.Asset?.Count <= 0;
                    if (assetListFromService == null || assetListFromService.Asset?.Count <= 0)
                    {                        
                        break; 
                    }

                    ZenmeRexLogger.Logger.LogDebug("Total assets count: " + assetListFromService?.Asset?.Count);
                    var syncronizeHandlerResponse = assetSyncronizerHandler?.ProcessDownload(null, assetListFromService?.Asset);
                    // A failed or missing handler result stops the loop without advancing the
                    // saved offset.
                    if (syncronizeHandlerResponse == null || syncronizeHandlerResponse.HasError)
                    {
                        break;
                    }

                    if (syncronizeHandlerResponse != null && !syncronizeHandlerResponse.HasError)
                    {
                        totalAssetCount = (int)assetListFromService.Count;
                        assetDownloaded = assetListFromService.Asset.Count + assetDownloaded;

                        _assetDBController.UpdateTotalAssetCount(containerId, totalAssetCount);
                        _assetDBController.UpdateAssetDownloadedCount(containerId, assetDownloaded);
                    }
                   
                    // Starting from offset 0 with full pages, the count is 20 after the first
                    // page, so the client is notified early once; at 40 and above it is not.
                    if (assetDownloaded <= ASSET_LIST_DOWNLOAD_PER_CALL_COUNT)
                    {
                        Facade_notifyClient(ResponeseNotification);
                    }
                }
                // Only an empty page marks the container synced; any other stop keeps the saved
                // offset and mark so the download can resume.
                if (listCompleted)
                {
                    _assetDBController.UpdateContainerWithNewAssetAvailablityStatus(containerId);
                    _assetDBController.UpdateAssetDownloadedCount(containerId, 0);
                    _assetDBController.UpdateAssetIfModifiedSince(containerId, DateTime.UtcNow);
                }
                // Reached by every break, whether the list is complete or not.
                Facade_notifyClient(ResponeseNotification);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in AssetListDownload", ex);
            }
            finally
            {
                // Cleared on every exit, including the idle return; IsRefreshRequired's finally
                // depends on this when a task owns the flag.
                onDemandFlag = false;
            }
        }
    }
}
