/*
 * Synchronizes reports in both directions for one organization and user. The constructor resolves
 * the cloud sync database controller and the analytics service from the service locator and keeps
 * the injected report client, database controller, data service and handler factory.
 * SyncronizeData starts Upload and Download, then polls them. It restarts either side whenever
 * that side has finished and more reports are pending, until both finish in the same pass or the
 * token is cancelled. The availability checks and transfer methods are virtual and do no transfer
 * work in this class. The remaining helpers read the logged-in user and the per-user sync status
 * from the database.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CloudSyncronizer.DevExpressReport.Interface;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.MeasurementSyncronizeService.DevExpressReport.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using Newtonsoft.Json;
using IUser = ZenmeRex.ModelEntities.Membership.IUser;
using User = ZenmeRex.ModelEntities.Membership.Default.User;

namespace ZenmeRex.MeasurementSyncronizeService.DevExpressReport.Default
{
    public class ReportSyncronizerBase
    {
        #region Private Variables

        private const string LOGGED_USER = "LoggedUser";

        #endregion

        #region Protected Variables

        protected readonly IReportSyncronizationHandlerFactory _reportSyncHandlerFactory;
        protected readonly IReportServiceClient _reportServiceClient;
        protected readonly IReportDataService _reportDataService;
        protected readonly IAnalyticsSync _analyticSyncService;
        protected IReportSyncDBController _reportSyncStatusInfoDbController;
        protected IReportDBController _reportDBController;
        protected CloudSyncDatabaseControllor _cloudSyncDatabaseControllor;

        /// <summary>
        /// Used for the two-minute pause between polling passes. Because the property is settable,
        /// it can be replaced to change how that wait happens.
        /// </summary>
        public IThreadSleeper ThreadSleeper { get; set; }

        #endregion

        #region Private Variables

        /// <summary>
        /// These hold the most recently started upload and download, so the final waits in
        /// SyncronizeData cover restarted tasks and not just the first ones.
        /// </summary>
        private Task _upLoadTask;
        private Task _downLoadTask;

        #endregion

        #region Constructor
        public ReportSyncronizerBase(IReportServiceClient reportserviceClient, IReportDBController reportDbController, IReportSyncronizationHandlerFactory reportSyncFactory, IReportDataService reportDataService)
        {
            _cloudSyncDatabaseControllor = GetDatabaseControllor();
            _reportDBController = reportDbController;
            _reportServiceClient = reportserviceClient;
            // The as cast leaves this field null when the given controller does not implement
            // IReportSyncDBController.
            _reportSyncStatusInfoDbController = _reportDBController as IReportSyncDBController;
            _reportDataService = reportDataService;
            _reportSyncHandlerFactory = reportSyncFactory;
            _analyticSyncService = this.GetServiceLocator().ResolveType<IAnalyticsSync>();
            ThreadSleeper = new ThreadSleeper();
        }

        private CloudSyncDatabaseControllor GetDatabaseControllor()
        {
            return new CloudSyncDatabaseControllor(this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>().GetDataAccessLayer<IDataAccessLayer>());
        }

        #endregion

        /// <summary>
        /// Returns null, after logging, when there are no users, when no LoggedUser XML is stored,
        /// when the XML has no user id, or when any step throws.
        /// </summary>
        protected Tuple<ZenmeRex.ModelEntities.Membership.IUser, string> GetCurrentLoggedUser()
        {
            try
            {
                var users = _cloudSyncDatabaseControllor.GetAllUserDetails();

                if (users == null || users.Count == 0)
                {
                    return null;
                }

                var xml = _cloudSyncDatabaseControllor.GetCurrentLoggedUser(LOGGED_USER);

                if (string.IsNullOrEmpty(xml))
                {
                    return null;
                }

                var currentLoggedUserID = GetCurrentUserIdFromLoggedUserXml(xml);

                if (string.IsNullOrEmpty(currentLoggedUserID))
                {
                    return null;
                }

                // Matches on UserId and tolerates null entries or null users. When nothing
                // matches, FindIndex yields -1.
                var index = users.ToList().FindIndex(x => x?.Item1?.UserId == currentLoggedUserID);

                return users[index];
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in ChangePriorityToCurrentLoggedUser:", ex);
                return null;
            }
        }

        /// <summary>
        /// XML that deserializes to null gives an empty id, which GetCurrentLoggedUser treats as no
        /// logged user.
        /// </summary>
        private string GetCurrentUserIdFromLoggedUserXml(string xml)
        {
            var user = SerializationUtils.Deserialize<User>(xml);

            if (user == null)
            {
                return string.Empty;
            }

            return user.UserId;

        }

        /// <summary>
        /// A null tuple or null user produces a DTO with a null email and password instead of
        /// throwing.
        /// </summary>
        protected LoginDto GetLoginDto(Tuple<IUser, string> user )
        {
            var loginDto = new LoginDto();
            loginDto.email = user?.Item1?.Email;
            loginDto.password = user?.Item2;
            return loginDto;
        }

        /// <summary>
        /// Rebuilds the shared database controller on each call, replacing the one held in
        /// _cloudSyncDatabaseControllor. Returns true only when the stored status is InProgress.
        /// </summary>
        protected bool IsSyncSetForUser(string userID)
        {
            _cloudSyncDatabaseControllor = GetDatabaseControllor();
            int SyncStatus = (int) BaseCloudSyncronizerWrapper.SyncState.Complete;

            _cloudSyncDatabaseControllor.RetrieveSyncStatus(userID, out SyncStatus);

            if (SyncStatus == (int) BaseCloudSyncronizerWrapper.SyncState.InProgress)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The base availability checks report nothing pending, so without overrides SyncronizeData
        /// never restarts a transfer.
        /// </summary>
        protected virtual bool IsReportsAvailableToUpload(string orgId)
        {
            return false;
        }

        protected virtual bool IsReportsAvailableToDownload(string orgId)
        {
            return false;
        }

        public bool IsMeasurementsAvailableToSync(string orgId)
        {

            if (IsReportsAvailableToUpload(orgId) || IsReportsAvailableToDownload(orgId))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// The base transfers do no work and yield true. Cancellation reaches overriding transfers
        /// only through the token passed in.
        /// </summary>
        public virtual Task<bool> Upload(CancellationToken token, string orgId)
        {
            return AsyncUtils.ExecuteAsync(() => true);
        }

        public virtual Task<bool> Download(CancellationToken token, string userId, string orgId)
        {
            return AsyncUtils.ExecuteAsync(() => true);
        }

        /// <summary>
        /// Blocks the calling thread until both tasks have finished in the same pass, or until
        /// cancellation, then pushes pending analytics; reports still pending then wait for the
        /// next run.
        /// </summary>
        public virtual void SyncronizeData(string userId, string orgId, CancellationToken cancellationToken)
        {
            try
            {
                _upLoadTask = Upload(cancellationToken, orgId);
                _downLoadTask = Download(cancellationToken, userId, orgId);

                // Completion is checked at the top of each pass, so a task restarted below is not
                // examined until after the sleep. For example, if the upload has finished, the
                // download is still running and reports are still queued, a new upload starts, the
                // thread sleeps 120000 ms, and then both tasks are checked again.
                while (!cancellationToken.IsCancellationRequested)
                {
                    if (_upLoadTask.IsCompleted && _downLoadTask.IsCompleted)
                    {
                        break;
                    }

                    if ((_upLoadTask.IsCompleted) && !cancellationToken.IsCancellationRequested)
                    {
                        if (IsReportsAvailableToUpload(orgId))
                        {
                            _upLoadTask = Upload(cancellationToken, orgId);
                        }
                    }

                    if ((_downLoadTask.IsCompleted) && !cancellationToken.IsCancellationRequested)
                    {
                        if (IsReportsAvailableToDownload(orgId))
                        {
                            _downLoadTask = Download(cancellationToken, userId, orgId);
                        }
                    }

                    // 2 * 60 * 1000 = 120000 ms. The loop condition sees a cancellation only once
                    // this call returns.
                    ThreadSleeper.Sleep(2 * 60 * 1000);
                }
                
                try
                {
                    // Runs after the loop whether it ended by completion or by cancellation. A
                    // failure here is logged locally so it does not reach the outer handler.
                    _analyticSyncService?.SyncPending().Wait();
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("SyncronizeData:_analyticSyncService", ex);
                }
                
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("SynchronizeData:", ex);
            }
            finally
            {
                // Waiting on both tasks keeps any transfer from outliving this call, even after a
                // cancellation or an exception in the loop.
                _upLoadTask.Wait();
                _downLoadTask.Wait();
            }
                
        }

    }
}
