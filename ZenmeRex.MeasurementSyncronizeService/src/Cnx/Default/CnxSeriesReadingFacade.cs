/*
 * Downloads Cnx series-reading measurements from the web service into the local database, in pages
 * of up to 200, along two paths. The scheduled path, started by Download, walks every measurement
 * header of the user every two minutes. The on-demand path is a background task started by the
 * constructor. It waits on a named machine-wide semaphore, and on each release it downloads the
 * header id read from the client service channel. The two paths coordinate through
 * _isOnDemandRequested: while it is set, the scheduled loop and SyncronizeData sleep, and the
 * on-demand task clears it when done. Both paths read the token and user id stored by Download.
 */
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.Assets.Default;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.Cnx.Default;
using ZenmeRex.CloudSyncronizer.Cnx.Interface;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Cnx.Interface;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.MeasurementSyncronizeService.Cnx.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.CnxModelEntities;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Logger;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZenmeRex.CloudSyncronizer.DBController;
using System.Linq;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using Catel.IoC;
using System.Security.Principal;
using System.Security.AccessControl;

namespace ZenmeRex.MeasurementSyncronizeService.Cnx.Default
{
    /// <summary>
    /// This Facade class for series reading measurements on Cnx series
    /// </summary>
    public class CnxSeriesReadingFacade : BaseCloudSyncronizerFacade
    {
        #region Declaration
        /// <summary>
        /// Page size sent to the web service. A successful page advances the downloaded count by
        /// the number of items actually returned, not by this constant.
        /// </summary>
        private const int SERIES_READING_DOWNLOAD_PER_CALL_COUNT = 200;
        /// <summary>
        /// Key passed to GetCurrentLoggedUser to read the stored logged-user record, which is
        /// deserialized from XML.
        /// </summary>
        private const string LOGGED_USER = "LoggedUser";

        private readonly ICnxSeriesReadingDBController _cnxSeriesReadingDBController;
        private readonly ICnxZenmeRexServiceClient _cnxSeriesReadingServiceClient;
        private readonly ICnxSyncronizationHandlerFactory _cnxSeriesReadingSyncFactory;
        private readonly ICnxDataService _cnxSeriesReadingDataService;
        /// <summary>
        /// Holds the token passed to Download. Every download loop here, and the handler from the
        /// sync factory, read it.
        /// </summary>
        private CancellationToken _cnxSeriesReadingCancellationTokenSource;
        private Task _cnxSeriesReadingTask;
        private Task<bool> _cnxSeriesReadingInitialTask;
        private readonly IAssetDBController _assetDBController;
        /// <summary>
        /// Named semaphore that another process releases to request an on-demand download.
        /// WaitForTaskToComplete releases it once so the waiting listener wakes and can see
        /// cancellation.
        /// </summary>
        private Semaphore _cnxSeriesReadingSemaphore;
        /// <summary>
        /// Shared between the listener, the on-demand task and the scheduled download. It is set
        /// before an on-demand sync starts and cleared when that sync ends, and while it is true
        /// the scheduled paths sleep.
        /// </summary>
        private bool _isOnDemandRequested;
        private string _userId;
        /// <summary>
        /// Copied from the client service channel before each on-demand sync. A value of 1 makes
        /// Facade_notifyClient release the client semaphore when the sync ends.
        /// </summary>
        public int ResponeseNotification { get; set; }
        #endregion

        #region Download related methods
        /// <summary>
        /// Downloads the readings of each header stored for the current user, one header at a time;
        /// a null or empty list does nothing. After each header it sleeps in one-minute steps while
        /// an on-demand sync runs, so the scheduled pass yields to it.
        /// </summary>
        private void DownloadCnxSeriesReading()
        {
            var headerIdList = _cnxSeriesReadingDBController.GetHeaderIdListFromUserId(_userId);
            if (headerIdList != null && headerIdList.Count > 0)
            {
                foreach (var headerId in headerIdList)
                {
                    CnxSeriesReadingListDownload(headerId);
                    while (_isOnDemandRequested)
                    {
                        ThreadSleeper.Sleep(60000);
                    }
                }
            }
        }

        /// <summary>
        /// This function used to get the MeasurementList from the web service and save to local DB
        /// </summary>
        /// <param name="measurementHeaderId"></param>
        /// <param name="seriesReadingdownloadHandler"></param>
        /// <param name="cnxSeriesReadingDownloadedCount"></param>
        /// <param name="cnxSeriesReadingTotalCount"></param>
        private void CnxSeriesReadingInividualDownload(string measurementHeaderId,
            ICloudDataDownloadHandler<object, MeasurementDetailDto, ISeriesReadingComplexData> seriesReadingdownloadHandler,
            out int cnxSeriesReadingDownloadedCount, out int cnxSeriesReadingTotalCount)
        {

            MeasurementDetailListResponseDto downloadResponseDTO = null;
            ISyncronizeHandlerResponseWrapper<ISeriesReadingComplexData> measurementdownloadresult = null;

            // Both out values come from the database before any early return. The offset sent
            // below is the locally stored count, so an interrupted download resumes where the
            // database left off.
            cnxSeriesReadingTotalCount = _cnxSeriesReadingDBController.GetTotalCnxSeriesReadingCount(measurementHeaderId);
            cnxSeriesReadingDownloadedCount = _cnxSeriesReadingDBController.GetCnxReadingDownloadedCount(measurementHeaderId);
            // When every reading is already stored (for example total 450, downloaded 450), no web
            // call is made and the caller sees no progress.
            if (cnxSeriesReadingDownloadedCount == cnxSeriesReadingTotalCount)
                return;
            ZenmeRexLogger.Logger.LogDebug($"CNX: _cnxSeriesReadingDataService.GetSeriesReadingListFromWebService");
            // Example: with 400 of 450 stored, this asks for up to 200 readings starting at offset
            // 400.
            downloadResponseDTO = _cnxSeriesReadingDataService.GetSeriesReadingListFromWebService(measurementHeaderId, cnxSeriesReadingDownloadedCount,
                    SERIES_READING_DOWNLOAD_PER_CALL_COUNT,true);

            if (downloadResponseDTO == null)
                ZenmeRexLogger.Logger.LogDebug("[Cnx Series Reading Measurement Detail]responseDTO is null");
            ZenmeRexLogger.Logger.LogDebug($"CNX: _cnxSeriesReadingDataService.GetSeriesReadingListFromWebService2");
            // With an invalid session the counts stay unchanged; the caller's loop then ends, and
            // the same offset is asked for again on a later pass.
            if (downloadResponseDTO != null && downloadResponseDTO.status == StatusCode.InvalidToken)
            {
                return; // We no need to proceed the sync in case of the invalid user session, so the sync process will get halt.
            }

            // A null response, a null list or an empty list skips processing. The count stays the
            // same, so the caller's loop stops.
            if (downloadResponseDTO?.MeasurementDetail?.Count > 0)
            {
                // The page is saved against the header's measurement detail id. Without that id
                // the page is dropped and the count is not advanced.
                var seriesReadingMeasurementDetailId = _cnxSeriesReadingDBController.GetCnxMeasurementDetailId(measurementHeaderId);
                ZenmeRexLogger.Logger.LogDebug($"CNX: _cnxSeriesReadingDataService.GetSeriesReadingListFromWebService3");
                if (seriesReadingMeasurementDetailId != null)
                {
                    ZenmeRexLogger.Logger.LogDebug("CNX: Before ProcessDownload");
                    measurementdownloadresult = seriesReadingdownloadHandler?.ProcessDownload(seriesReadingMeasurementDetailId, downloadResponseDTO?.MeasurementDetail);
                    ZenmeRexLogger.Logger.LogDebug($"CNX: After Process Download");
                     if (measurementdownloadresult != null && !measurementdownloadresult.HasError)
                    {
                        // Only an error-free result advances the count. For example, 400 stored
                        // plus a page of 50 gives 450, which equals the total and ends the
                        // caller's loop.
                        cnxSeriesReadingDownloadedCount = downloadResponseDTO.MeasurementDetail.Count + cnxSeriesReadingDownloadedCount;
                    }
                    ZenmeRexLogger.Logger.LogDebug($"CNX: _cnxSeriesReadingDownloadedCount======> " +
                        $"{cnxSeriesReadingDownloadedCount}");
                }
                else 
                {
                    ZenmeRexLogger.Logger.LogDebug($"CNX: _CnxSeriesReadingMeasurementDetail Id is Null");
                }
            }
        }

        /// <summary>
        /// This function used to get the MeasurementList from the web service and save to local DB
        /// </summary>
        /// <param name="measurementHeaderId"></param>
        private void CnxSeriesReadingListDownload(string measurementHeaderId)
        {
            try
            {
                int cnxSeriesReadingDownloadedCount = 0;
                int cnxSeriesReadingTotalCount = 0;
                // One handler is made per header and reused for every page, bound to the stored
                // token.
                ICloudDataDownloadHandler<object, MeasurementDetailDto, ISeriesReadingComplexData> seriesReadingdownloadHandler =
                _cnxSeriesReadingSyncFactory.GetCnxSeriesReadingDownloadHandler(_cnxSeriesReadingCancellationTokenSource);
                // Page by page until the header is complete, cancellation is requested, an
                // on-demand sync starts, or a page makes no progress.
                do
                {
                    if (_cnxSeriesReadingCancellationTokenSource.IsCancellationRequested)
                    {
                        ZenmeRexLogger.Logger.LogDebug("[CnxSeriesReadingListDownload]Task cancellation requested. breaking loop...");
                        break;
                    }
                    // If the count after a call equals the count before it, the loop breaks. This
                    // covers a failed call, an invalid token, an empty page and a processing
                    // error, each of which would otherwise repeat the same request.
                    int previousDownloadedCount = cnxSeriesReadingDownloadedCount;
                    CnxSeriesReadingInividualDownload(measurementHeaderId, seriesReadingdownloadHandler, out cnxSeriesReadingDownloadedCount, out cnxSeriesReadingTotalCount);
                    if (cnxSeriesReadingDownloadedCount == previousDownloadedCount)
                    {
                        break;
                    }
                }
                while (!_isOnDemandRequested && (cnxSeriesReadingDownloadedCount < cnxSeriesReadingTotalCount));
            }
            catch (Exception ex)
            {
                // An exception ends only this header; DownloadCnxSeriesReading goes on to the next
                // one.
                ZenmeRexLogger.Logger.LogException("Exception in CnxSeriesReadingListDownload", ex);
            }
        }
        /// <summary>
        /// The listener runs on a background task for the facade's lifetime. The semaphore starts
        /// at count 0 with maximum 1, so the first WaitOne blocks until another process releases
        /// it.
        /// </summary>
        private void StartSeriesReadingSemaphore()
        {

            Task.Factory.StartNew(() =>
            {
                try
                {
                    bool mutexWasCreated = false;
                    // Grants the world SID synchronize and modify rights, so processes under other
                    // accounts can open and release the semaphore; the Global prefix puts it in
                    // the namespace shared across sessions.
                    var allowEveryoneRule =
                  new SemaphoreAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                          SemaphoreRights.Synchronize | SemaphoreRights.Modify, AccessControlType.Allow);


                    var semaphoreSecurity = new SemaphoreSecurity();
                    semaphoreSecurity.AddAccessRule(allowEveryoneRule);

                    _cnxSeriesReadingSemaphore = new Semaphore(0, 1, "Global\\CnxServerSemaphore", out mutexWasCreated, semaphoreSecurity);
                    _cnxSeriesReadingSemaphore.WaitOne();
                    // If Download has not yet stored a user id, the logged-in user is read from
                    // the local database. With no logged-in user the task returns and no on-demand
                    // requests are served afterward.
                    if (string.IsNullOrEmpty(_userId))
                    {
                        _userId = GetCurrentLoggedUserId();
                        if (_userId == null)
                            return;
                    }

                    // Each pass serves one request, then blocks in WaitOne for the next release. A
                    // release made after cancellation wakes the wait, and the check at the start
                    // of the body then breaks.
                    do
                    {
                        try
                        {
                            if (_cnxSeriesReadingCancellationTokenSource.IsCancellationRequested)
                            {
                                break;
                            }
                            // The flag is set before the sync starts so the scheduled paths pause.
                            // The inner loop then polls every 5 seconds until the on-demand task
                            // clears the flag.
                            _isOnDemandRequested = true;
                            StartOnDemandThread();

                            while (_isOnDemandRequested)
                            {
                                ThreadSleeper.Sleep(5000);
                            }
                            ZenmeRexLogger.Logger.LogDebug("[CnxServerSemaphore]Signal recieved from client");
                        }
                        catch (Exception ex)
                        {
                            // If starting the on-demand sync throws, the flag is cleared here so
                            // neither this listener nor the scheduled paths wait on it forever.
                            _isOnDemandRequested = false;
                            ZenmeRexLogger.Logger.LogException("[CnxServerSemaphore]Exception happened:", ex);
                        }
                    }
                    while (!_cnxSeriesReadingCancellationTokenSource.IsCancellationRequested && _cnxSeriesReadingSemaphore.WaitOne());
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("Exception in StartCnxSemaPhoreChanelForCommunication", ex);
                }
            });
        }
        /// <summary>
        /// This function gets the Current Logged User from the LocalDB
        /// </summary>
        /// <returns></returns>
        protected string GetCurrentLoggedUserId()
        {
            // Returns null when the stored record is missing or empty, or when reading it throws;
            // otherwise it returns the user id parsed from the record.
            try
            {
                string currentLoggedUserId = _cloudSyncDatabaseControllor.GetCurrentLoggedUser(LOGGED_USER);
                if (String.IsNullOrEmpty(currentLoggedUserId))
                {
                    return null;
                }
                else
                {
                    return GetCurrentUserIdFromLoggedUserXml(currentLoggedUserId);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CurrentLoggedUser:", ex);
            }
            return null;
        }

        /// <summary>
        /// Gets the current user id from logged user xml.
        /// </summary>
        /// <param name="xml">The logged user xml.</param>
        /// <returns></returns>
        private string GetCurrentUserIdFromLoggedUserXml(string xml)
        {
            // Returns an empty string, not null, when the XML yields no user.
            var user = SerializationUtils.Deserialize<ModelEntities.Membership.Default.User>(xml);
            if (user == null) return string.Empty;

            return user.UserId;
        }
        #endregion

        /// <summary>
        /// Used to initialize the CnxFacade
        /// </summary>
        /// <param name="serviceClient"></param>
        /// <param name="syncFactory"></param>
        /// <param name="dataservice"></param>
        public CnxSeriesReadingFacade(ICnxZenmeRexServiceClient serviceClient,
            ICnxSyncronizationHandlerFactory syncFactory,
            ICnxDataService dataservice) :
            base(serviceClient, syncFactory)
        {
            // Both database controllers are created directly here, not taken from the constructor
            // arguments.
            _assetDBController = new AssetDBController();
            _cnxSeriesReadingDBController = new CnxSeriesReadingDBController();
            _cnxSeriesReadingServiceClient = serviceClient;
            _cnxSeriesReadingSyncFactory = syncFactory;
            _cnxSeriesReadingDataService = dataservice;
            // The listener starts as soon as the facade is built, before Download has stored a
            // token or user id.
            StartSeriesReadingSemaphore();
        }

        #region Public methods
        /// <summary>
        /// Replaces the base polling of upload and download. It waits in 20-second steps for any
        /// on-demand sync to finish, then blocks on Download, which runs until the token is
        /// cancelled.
        /// </summary>
        public override void SyncronizeData(string userId, CancellationToken cancellationToken)
        {
            while (_isOnDemandRequested)
            {
                ThreadSleeper.Sleep(20000);
            }
            Download(cancellationToken, userId).Wait();
        }

        /// <summary>
        /// Download List of CnxMeasurements
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public override Task<bool> Download(CancellationToken token, string userId)
        {
            // Runs a scheduled pass, then sleeps two minutes, until cancellation. The token is
            // checked only after the sleep, so cancellation is noticed after the current pass and
            // sleep end. Any exception that escapes a pass ends the loop, and the task returns
            // false.
            _cnxSeriesReadingInitialTask = AsyncUtils.ExecuteAsync(() =>
             {
                 try
                 {
                     // Stores the user id and token on the instance, where the on-demand task
                     // reads them.
                     _userId = userId;
                     _cnxSeriesReadingCancellationTokenSource = token;
                     do
                     {
                         DownloadCnxSeriesReading();
                         ThreadSleeper.Sleep(120000);
                     }
                     while (!_cnxSeriesReadingCancellationTokenSource.IsCancellationRequested);
                     return true;
                 }
                 catch (Exception ex)
                 {
                     ZenmeRexLogger.Logger.LogException("CnxCloudSyncronizerFacade Download()", ex);
                     return false;
                 }
             });
            return _cnxSeriesReadingInitialTask;
        }

        public void StartOnDemandThread()
        {
            // The channel's OperationId is used as the header id to download, and its notification
            // setting is copied before the download starts.
            IClientServiceChanel clientServiceChanel = _assetDBController.GetClientServiceChanelValue(_userId);
            ResponeseNotification = clientServiceChanel.IsResponseToBeNotifiedFromService;
            CnxSeriesReadingListOnDemandSync(clientServiceChanel.OperationId);
        }

        public void CancelAllTask()
        {
            WaitForTaskToComplete();
        }

        public void WaitForTaskToComplete()
        {
            // Releasing first wakes the listener blocked in WaitOne. The scheduled task completes
            // only once the token given to Download is cancelled, so the last wait blocks until
            // then.
            _cnxSeriesReadingSemaphore?.Release();
            _cnxSeriesReadingTask?.Wait();
            _cnxSeriesReadingInitialTask?.Wait();
            
        }
        /// <summary>
        /// Waits on one task only: true waits for the on-demand download, false for the scheduled
        /// one.
        /// </summary>
        public void WaitForReadingTasksToComplete(bool isReadingTask)
        {
            if (isReadingTask)
                _cnxSeriesReadingTask?.Wait();
            else
                _cnxSeriesReadingInitialTask?.Wait();
            
        }
        #endregion

        /// <summary>
        /// This function used to get the MeasurementList from the web service and save to local DB
        /// </summary>
        /// <param name="measurementHeaderId"></param>
        private void CnxSeriesReadingListOnDemandSync(string measurementHeaderId)
        {
            try
            {

                // The on-demand download follows the same page loop as
                // CnxSeriesReadingListDownload, but does not stop on _isOnDemandRequested, because
                // that flag marks this very request. The task is stored so the wait methods can
                // join it.
                _cnxSeriesReadingTask = Task.Run(() =>
                {
                    try
                    {
                        int cnxSeriesReadingDownloadedCount = 0;
                        int cnxSeriesReadingTotalCount = 0;
                        ICloudDataDownloadHandler<object, MeasurementDetailDto, ISeriesReadingComplexData> seriesReadingdownloadHandler =
                        _cnxSeriesReadingSyncFactory.GetCnxSeriesReadingDownloadHandler(_cnxSeriesReadingCancellationTokenSource);
                        do
                        {
                            if (_cnxSeriesReadingCancellationTokenSource.IsCancellationRequested)
                            {
                                ZenmeRexLogger.Logger.LogDebug("[CnxSeriesReadingListDownload]Task cancellation requested. breaking loop...");
                                break;
                            }
                            int previousDownloadedCount = cnxSeriesReadingDownloadedCount;
                            CnxSeriesReadingInividualDownload(measurementHeaderId, seriesReadingdownloadHandler, out cnxSeriesReadingDownloadedCount, out cnxSeriesReadingTotalCount);
                            if (cnxSeriesReadingDownloadedCount == previousDownloadedCount)
                            {
                                break;
                            }

                        } while (cnxSeriesReadingDownloadedCount < cnxSeriesReadingTotalCount);

                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException("Exception in CnxSeriesReadingListDownload", ex);
                    }
                    finally
                    {
                        // Runs whether the download finished, stopped early or threw. The client
                        // is notified first, then the flag is cleared so the listener and the
                        // scheduled download resume.
                        Facade_notifyClient(ResponeseNotification);
                        _isOnDemandRequested = false;
                    }
                });
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("SynchronizeData:", ex);
            }
        }

        private void Facade_notifyClient(int responseNotification)
        {
            try
            {
                // Only a value of 1 opens the client-side named semaphore and releases it once. If
                // that semaphore does not exist, OpenExisting throws and the error is logged.
                if (responseNotification == 1)
                    Semaphore.OpenExisting("Global\\CnxCleintSemaphore").Release();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Facade_notifyClient", ex);
            }
        }
    }
}
