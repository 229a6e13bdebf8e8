/*
 * Pulls asset containers from the web service in pages of 50 and hands them to a download handler,
 * tracking progress in a per-organization sync information record. SyncronizeAssetContainer checks
 * for a logged user, host deployment, a running non-idle client application, a token and the
 * user's sync setting, then runs one page of the initial download and waits for it. Once the
 * downloaded count matches the total, later changes come through a 15-minute timer and an
 * on-demand event. Both fetch containers modified since a stored timestamp, paging with a stored
 * offset. The timer and the event subscription are created and removed together, and both handlers
 * read the user cached in _user, which is set only when an initial download page runs.
 */
using System;
using System.Timers;
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    /// <summary>
    /// The service client, database controllers, handler factory and data service fields used below
    /// are not declared in this non-partial class, so they come from AssetSynchronizerBase.
    /// </summary>
    public class AssetContainerDownload : AssetSynchronizerBase
    {
        /// <summary>
        /// Page size for every web service request; in the update path, a page shorter than this
        /// marks the last page of changes.
        /// </summary>
        private const int PER_CALL_COUNT = 50;

        #region Private Members

        /// <summary>
        /// Null means no timer exists and the on-demand event is not subscribed, because both are
        /// set up and torn down under the same null check.
        /// </summary>
        private System.Timers.Timer _timer;
        /// <summary>
        /// Cached by the initial download so the timer and on-demand handlers, which receive no
        /// user, know whom to sync for; until then both return early.
        /// </summary>
        private IUser _user;

        /// <summary>
        /// The download cancellation token source
        /// </summary>
        private readonly CancellationTokenSource downloadCancellationTokenSource = new CancellationTokenSource();

        #endregion

        #region Constructor

        /// <summary>
        /// AssetContainerDownload Constructor
        /// </summary>
        /// <param name="serviceClient"></param>
        /// <param name="dbController"></param>
        /// <param name="syncFactory"></param>
        public AssetContainerDownload(IAssetZenmeRexServiceClient serviceClient,
            IAssetDBController dbController, IAssetSyncronizationHandlerFactory syncFactory, IAssetDataService dataService)
            : base(serviceClient, dbController, syncFactory, dataService)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Syncronizes the asset container.
        /// </summary>
        /// <returns>Returns true if container download was success, otherwise false.</returns>
        public bool SyncronizeAssetContainer()
        {
            // Any exception from the checks or the download is logged and reported as false.
            try
            {
                var user = GetCurrentLoggedUser();

                if (user == null)
                {
                    // With no logged user the background triggers are removed, so periodic updates
                    // stop until a later call finds a user.
                    DisposeTimerAndUnsubscribe();
                    return false;
                }

                // Started before the deployment, idle and token checks, so periodic updates stay
                // scheduled even when this run returns early; the null check inside makes repeat
                // calls do nothing.
                StartTimerAndSubscribe();

                var isUserBelongToHostDeployment = _zenmeRexClient.IsUserBelongsToHostDeployment(user.Item1.Deployment);
                if (!isUserBelongToHostDeployment)
                {
                    return false;
                }

                if (!CheckIfClientApplicationIsRunning() || IsApplicationIdle(user.Item1.UserId))
                {
                    ZenmeRexLogger.Logger.LogDebug("App is idle: AssetContainerDownload > SyncronizeAssetContainer");
                    return false;
                }

                // The null-token check and the database update that follow read Token and
                // TokenTime from user.Item1 after this call; a null token ends the run without
                // downloading.
                bool isTokenUpdateRequired = _zenmeRexClient.IsTokenUpdateRequired(GetLoginDto(user), user.Item1);

                if (user.Item1.Token == null)
                {
                    return false;
                }

                if (isTokenUpdateRequired)
                {
                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(user.Item1.UserId, user.Item1.Token, user.Item1.TokenTime);
                }
                // Containers are downloaded only when the stored sync setting for this user is on.
                if (IsSyncSetForUser(user?.Item1.UserId))
                {
                   
                    _zenmeRexClient.Login_SC(user.Item1);
                    // Wait blocks until the page is handled, and the task's bool result is
                    // discarded, so true means a page was attempted, not that it was stored.
                    DownloadContainers(downloadCancellationTokenSource.Token, user.Item1).Wait();
                    return true;

                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("SyncronizeAssetData:", ex);
                return false;
            }
            
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Method to download the container.
        /// </summary>
        /// <param name="token"></param>
        private Task<bool> DownloadContainers(CancellationToken token,
            IUser user)
        {
            // A cancellation requested before the delegate runs makes the task return false, and
            // exceptions inside are logged and turned into false instead of faulting the task.
            return AsyncUtils.ExecuteAsync(() =>
            {
                try
                {
                    if (token.IsCancellationRequested)
                    {
                        ZenmeRexLogger.Logger.LogDebug("Task Cancellation requested for DownloadContainers");
                        return false;
                    }

                    return DownloadAssetContainers(user);
                }
                catch (Exception ex)
                {

                    ZenmeRexLogger.Logger.LogException("Exception in  AssetDownload()", ex);
                    return false;
                }
            });

        }
        private bool DownloadAssetContainers(IUser user)
        {
            _user = user;

            // The handler gets the same token that CancelAllTask cancels.
            ICloudDataDownloadHandler<object, ContainerDto, IAssetContainer> downloadHandler =
                _syncronizationHandlerFactory.GetAssetConatinerDownloadHandler(downloadCancellationTokenSource.Token);

            IAssetSyncInformation information = GetAssetSyncStatusInformation(user?.OrganizationId, SyncStatusInfoDataType.AssetContainer);
            
            // The initial download continues while the downloaded count is below the total, or
            // when the record Id is negative. Example: total 120 and downloaded 100 request offset
            // 100 with count 50; if 20 come back, downloaded becomes 120 and the next call takes
            // the else branch.
            if (information?.TotalAssetConatinerCount != information?.DownloadedAssetConatinerCount || (information != null && information.Id < 0))
            {
                ZenmeRexLogger.Logger.LogDebug("AssetContainerDownload: Download Started");
                // The downloaded count serves as the offset, so each successful page continues
                // where the last one stopped.
                var responseDto = _dataService.GetAssetContainerFromWebService(information.DownloadedAssetConatinerCount,PER_CALL_COUNT);
                // An invalid-token status invalidates the user's token but does not stop
                // processing of any list the response carries.
                if (responseDto != null && responseDto.status == StatusCode.InvalidToken)
                {
                    InvalidateToken(user?.UserId);
                }
                if (responseDto != null)
                {
                    if (responseDto?.ContainerList?.Count > 0)
                    {

                        // Counters advance only when the report has no error, so a failed page is
                        // requested again at the same offset on the next run.
                        var syncReportContainer = downloadHandler?.ProcessDownload(null, responseDto?.ContainerList);
                        if (syncReportContainer != null)
                        {
                            if (!syncReportContainer.HasError)
                            {
                                // On the first page, the response's LastModified becomes the
                                // if-modified-since baseline for later update requests, both on
                                // the record and in the database, and the root container
                                // organization row is created or updated.
                                if (information.DownloadedAssetConatinerCount == 0)
                                {
                                    information.IfModifiedSince = ApplicationUtils.ConvertFromUnixTime(responseDto.LastModified.Value);
                                    _assetDBController.SetIfModifiedSinceInAssetSyncInformation(_zenmeRexClient.CurrentUserOrganizationId, ApplicationUtils.ConvertFromUnixTime(responseDto.LastModified.Value));
                                    UpdateAssetRootContainerOrganizationInformationTable(responseDto, user?.OrganizationId);
                                }
                                // The total is refreshed from each response, so a changed server
                                // count moves the completion target.
                                information.TotalAssetConatinerCount = responseDto.Count.Value;
                                information.DownloadedAssetConatinerCount += responseDto.ContainerList.Count;
                                ZenmeRexLogger.Logger.LogDebug("Asset container count recieved from web service:" + responseDto.Count); 

                                UpdateSyncStatusInformation(information);
                            }

                        }
                    }
                }
            }
            else
            {
                // The initial download is complete here, so the periodic update triggers are
                // created if they do not exist yet.
                StartTimerAndSubscribe();
            }
            return true;
        }

        /// <summary>
        /// Acts only when the downloaded and total counts match or the record Id is negative, so
        /// on-demand updates are not mixed into an initial download that is still in progress.
        /// </summary>
        private void AssetOnDemandFacade_GetContainersOnRequest(object sender, EventArgs e)
        {
            IAssetSyncInformation information = GetAssetSyncStatusInformation(_user?.OrganizationId, SyncStatusInfoDataType.AssetContainer);

            if (information?.TotalAssetConatinerCount == information?.DownloadedAssetConatinerCount || (information != null && information.Id < 0))
            {
                ZenmeRexLogger.Logger.LogDebug("AssetContainerDownload: GetContainersOnRequest > DownloadNewAssetContainersIfAny");

                if (_user == null || !CheckIfClientApplicationIsRunning() || IsApplicationIdle(_user.UserId))
                {
                    ZenmeRexLogger.Logger.LogDebug("App is idle: AssetContainerDownload: GetContainersOnRequest > AssetOnDemandFacade_GetContainersOnRequest" );
                    return;
                }

                DownloadNewAssetContainersIfAny(_user);
            }
        }

        /// <summary>
        /// Fires every 15 minutes. Unlike the on-demand handler, it does not check whether the
        /// initial download has finished.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ZenmeRexLogger.Logger.LogDebug("AssetContainerDownload: Timer_Elapsed > DownloadNewAssetContainersIfAny");

            if (_user == null || !CheckIfClientApplicationIsRunning() || IsApplicationIdle(_user.UserId))
            {
                ZenmeRexLogger.Logger.LogDebug("App is idle: AssetContainerDownload: Timer_Elapsed > DownloadNewAssetContainersIfAny" );
                return;
            }

            DownloadNewAssetContainersIfAny(_user);
        }

        /// <summary>
        /// Fetches one page of containers changed since the stored timestamp, starting at the
        /// stored offset. A full page moves the offset forward by 50 for the next trigger. A short
        /// page resets the offset to 0 and moves the timestamp to the response's LastModified.
        /// Example: offset 50 with 50 returned stores 100; offset 100 with 12 returned stores 0 and
        /// the new timestamp.
        /// </summary>
        private void DownloadNewAssetContainersIfAny(IUser user)
        {
            ICloudDataDownloadHandler<object, ContainerDto, IAssetContainer> downloadHandler =
               _syncronizationHandlerFactory.GetAssetConatinerDownloadHandler(downloadCancellationTokenSource.Token);

            DateTime ifModifiedSince = _assetDBController.GetIfModifiedSinceFromAssetSyncInformation(user?.OrganizationId);

            var offset = 0;
            _assetDBController.GetUpdatedAssetConatinerOffset(user?.OrganizationId, out offset);

            var responseDto = _dataService.GetUpdatedAssetContainerFromWebService(ifModifiedSince.ConvertToUnixUniversalTime(), offset, PER_CALL_COUNT);
            if (responseDto != null && responseDto.status == StatusCode.InvalidToken)
            {
                InvalidateToken(user?.UserId);
            }
            if (responseDto != null)
            {
                // An empty or missing list leaves the offset and timestamp unchanged, so the next
                // trigger repeats the same query.
                if (responseDto.ContainerList?.Count > 0)
                {

                    var syncReportContainer = downloadHandler?.ProcessDownload(null, responseDto?.ContainerList);
                    if (syncReportContainer != null)
                    {
                        if (!syncReportContainer.HasError)
                        {
                            if (responseDto.ContainerList.Count < PER_CALL_COUNT)
                            {
                                ZenmeRexLogger.Logger.LogDebug("DownloadNewAssetContainersIfAny: ContainerList.Count: " + responseDto.ContainerList.Count);
                                _assetDBController.UpdateUpdatedAssetConatinerOffset(0, _zenmeRexClient.CurrentUserOrganizationId);
                                _assetDBController.SetIfModifiedSinceInAssetSyncInformation(_zenmeRexClient?.CurrentUserOrganizationId, ApplicationUtils.ConvertFromUnixTime(responseDto.LastModified.Value));
                            }
                            else
                            {
                                offset += PER_CALL_COUNT;
                                ZenmeRexLogger.Logger.LogDebug("DownloadNewAssetContainersIfAny: offSet: " + offset);
                                _assetDBController.UpdateUpdatedAssetConatinerOffset(offset, _zenmeRexClient.CurrentUserOrganizationId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the root container organization row on first sight of the organization and
        /// updates it afterwards.
        /// </summary>
        private void UpdateAssetRootContainerOrganizationInformationTable(ContainerListResponseDto responseDTO, string orgID)
        {
            if (_assetDBController.GetAssetRootContainerOrganizationInformation(orgID) == null)
            {
                _assetDBController.CreateAssetRootContainerOrganizationInformation(responseDTO, orgID);
            }
            else
            {
                _assetDBController.UpdateAssetRootContainerOrganizationInformation(responseDTO, orgID);
            }
        }


        /// <summary>
        /// The timer and the event subscription share one null check, so the handler is added once
        /// per timer. System.Timers.Timer defaults AutoReset to true, so it keeps firing until
        /// disposed.
        /// </summary>
        private void StartTimerAndSubscribe()
        {
            //Background download triggers after every 15mins
            if (_timer == null)
            {
                _timer = new System.Timers.Timer();
                _timer.Elapsed += Timer_Elapsed;
                _timer.Interval = 900000; //900000 Means 15 mins; Unit is in MilliSeconds.
                _timer.Enabled = true;
                _timer.Start();

                AssetOnDemandFacade.GetContainersOnRequest += AssetOnDemandFacade_GetContainersOnRequest;
            }
        }

        /// <summary>
        /// Reverses StartTimerAndSubscribe. Setting _timer to null lets the next successful run
        /// create a fresh timer and subscribe again.
        /// </summary>
        public void DisposeTimerAndUnsubscribe()
        {
            //Stop and dispose the timer
            if (_timer != null)
            {
                _timer.Enabled = false;
                _timer.Elapsed -= Timer_Elapsed;
                _timer.Dispose();
                _timer = null;

                AssetOnDemandFacade.GetContainersOnRequest -= AssetOnDemandFacade_GetContainersOnRequest;
            }
        }

        /// <summary>
        /// Cancels all Asset tasks and its activities performed.
        /// </summary>
        public void CancelAllTask()
        {
            // The source is readonly and never replaced, so once it is cancelled, every later
            // DownloadContainers call on this instance returns false at once.
            RaiseCancellationToken(downloadCancellationTokenSource);
        }
        #endregion
    }
}
