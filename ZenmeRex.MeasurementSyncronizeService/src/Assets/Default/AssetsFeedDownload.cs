/*
 * Downloads the feed entries of one asset on demand and stores them through the feed download
 * handler, 10 entries per request. StartOnDemandAssetFeed cancels and waits for any running
 * download, installs a new cancellation source, and runs the base-class user gate. If sync is
 * enabled for the user, it starts DownloadAssetFeeds on a background task. The page offset
 * advances only by entries that were saved. The loop ends on cancellation, at the server's total,
 * or after a pass that saves nothing. The client is notified once, on the first response received.
 */
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    public class AssetsFeedDownload : AssetSynchronizerBase
    {
        private const int PER_CALL_COUNT = 10;
        private Task _assetFeedDownloadTask;
        /// <summary>
        /// Kept across pages and calls; a page with no entries leaves the previous result in place.
        /// </summary>
        private ISyncronizeHandlerResponseWrapper<IAssetFeed> dbResponseData;
        private CancellationTokenSource _assetFeedCancellationTokenSource = new CancellationTokenSource();
        
        public AssetsFeedDownload(IAssetZenmeRexServiceClient serviceClient,
                                  IAssetDBController dbController,
                                  IAssetSyncronizationHandlerFactory syncFactory,
                                  IAssetDataService dataService)
                                  : base(serviceClient, dbController, syncFactory, dataService)
        {
        }

        #region Properties
        /// <summary>
        /// Passed to Facade_notifyClient; only the NewMeasurement value releases the client
        /// semaphore.
        /// </summary>
        public int ResponseToBeNotified { get; set; }
        #endregion

        #region Public Methods
        public void StartOnDemandAssetFeed(string assetID)
        {
            // Stops and waits for the earlier download before its source is replaced, so two
            // downloads never run at once through this instance.
            CancelAllTask();
            // Assigned from the return value because CreateNewCancellationtoken ignores its
            // argument.
            _assetFeedCancellationTokenSource = CreateNewCancellationtoken(_assetFeedCancellationTokenSource);
            this.StartAssetFeedDownload(assetID);
        }

        public void CancelAllTask()
        {
            RaiseCancellationToken(_assetFeedCancellationTokenSource);
            WaitForTaskToComplete(_assetFeedDownloadTask);
        }

        /// <summary>
        /// Waits without cancelling; returns at once if no download was ever started.
        /// </summary>
        public void WaitForTaskToComplete()
        {
            WaitForTaskToComplete(_assetFeedDownloadTask);
        }
        #endregion

        #region Private Methods

        #region Download
        /// <summary>
        /// Downloads asset feeds page by page and saves on DB for each iteration
        /// </summary>
        private void DownloadAssetFeeds(CancellationToken token, string assetID)
        {
            try
            {
                AssetFeedListAPIResponse assetFeedResponse = null;
                int fetchedAssetFeeds = 0;
                int totalAssetFeedCount = 0;

                // The handler takes the field's token while the loop checks the token parameter;
                // both come from the same source when started by StartAssetFeedDownload.
                var syncHandler = _syncronizationHandlerFactory.GetAssetFeedDownloadHandler(_assetFeedCancellationTokenSource.Token);
                do
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                    int previousFetchedAssetFeeds = fetchedAssetFeeds;
                    // Requests up to PER_CALL_COUNT entries starting at the number already saved.
                    assetFeedResponse = _dataService.GetAssetFeed(assetID, fetchedAssetFeeds, PER_CALL_COUNT);
                    if (assetFeedResponse != null)
                    {
                        totalAssetFeedCount = assetFeedResponse.count;

                        // An invalid-token status clears the stored token, but the loop goes on
                        // with this response.
                        if (assetFeedResponse.status == StatusCode.InvalidToken)
                        {
                            _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(_zenmeRexClient.CurrentUserId, null, DateTime.MinValue);
                        }

                        if (assetFeedResponse.assetFeeds.Count > 0)
                            dbResponseData = syncHandler.ProcessDownload(null, assetFeedResponse.assetFeeds, false);

                        // The offset is still 0 only on the first received page, so the client is
                        // notified once, before that page's save result is checked.
                        if (fetchedAssetFeeds==0 || assetFeedResponse==null)
                        {
                            Facade_notifyClient(this.ResponseToBeNotified);
 
                        }

                        if (dbResponseData != null)
                        {
                            if (!dbResponseData.HasError)
                            {
                                // The offset moves only after a successful save; a pass that
                                // saves nothing ends the loop.
                                fetchedAssetFeeds += assetFeedResponse.assetFeeds.Count;
                                
                            }
                           
                        }
                    }
                    // Example with a count of 25: passes save 10, 10 and 5, and the offset goes to
                    // 10, 20, 25, so the while test ends the loop. A null response or a failed
                    // save leaves the offset unchanged and breaks here.
                    if (fetchedAssetFeeds == previousFetchedAssetFeeds)
                    {
                        break;
                    }
                }
                while (fetchedAssetFeeds < totalAssetFeedCount);

            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("exception in DownloadAssetFeeds", ex);
                
            }
          
        }
        #endregion

        #region Starts
        private void StartAssetFeedDownload(string assetID) 
        {
            try 
            {
                Tuple<IUser, string> loggedUserDetails = GetCurrentLoggedUser();
                
                if (loggedUserDetails == null)
                    return;

                if (!_zenmeRexClient.IsUserBelongsToHostDeployment(loggedUserDetails.Item1.Deployment))
                    return;

                // Like the upload path, feeds are fetched only while the client process runs and
                // the user is not idle.
                if (this.CheckIfClientApplicationIsRunning() == false || IsApplicationIdle(loggedUserDetails.Item1.UserId) == true)
                {
                    ZenmeRexLogger.Logger.LogDebug("App is idle: AssetsFeedDownload > StartAssetFeedDownload");
                    return;
                }

                bool tokenUpdateRequired = _zenmeRexClient.IsTokenUpdateRequired(GetLoginDto(loggedUserDetails), loggedUserDetails.Item1);
                if (loggedUserDetails.Item1.Token == null)
                    return;


                if (tokenUpdateRequired)
                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(loggedUserDetails.Item1.UserId, loggedUserDetails.Item1.Token, loggedUserDetails.Item1.TokenTime);

                // Login and the download run only when sync is enabled for this user.
                if (IsSyncSetForUser(loggedUserDetails?.Item1.UserId))
                {
                    _zenmeRexClient.Login_SC(loggedUserDetails?.Item1);
                    // The lambda reads the field's Token when the task runs, after
                    // StartOnDemandAssetFeed has installed the new source.
                    _assetFeedDownloadTask = Task.Factory.StartNew(() => { DownloadAssetFeeds(_assetFeedCancellationTokenSource.Token, assetID); });
                }
            }
            catch (Exception ex) 
            {   
                ZenmeRexLogger.Logger.LogException("Exception in StartAssetFeedDownload", ex);
            }
        }
        #endregion
        #endregion
    }

}
