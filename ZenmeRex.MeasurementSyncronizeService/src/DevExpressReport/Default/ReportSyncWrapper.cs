/*
 * Runs one report synchronization pass for the logged-in user. The constructor wires a new web
 * client, report client, database controller, data service and handler factory into a
 * ReportFacade. SyncronizeData picks the current user from the base class's user list and checks
 * their deployment, idle state and login token. It then logs the user in, runs the facade's sync
 * on a separate task and blocks until that task ends. A cancellation source lives for a single
 * pass, so RequestCancelOperation can stop a running facade sync through its token.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CloudSyncronizer.DevExpressReport.Default;
using ZenmeRex.CloudSyncronizer.DevExpressReport.Interface;
using ZenmeRex.Logger;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;
using ZenmeRex.MeasurementSyncronizeService.DevExpressReport.Interface;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;

namespace ZenmeRex.MeasurementSyncronizeService.DevExpressReport.Default
{

    public class ReportSyncWrapper : BaseCloudSyncronizerWrapper, IReportSyncWrapper
    {

        private ReportFacade _reportFacade;
        private IReportServiceClient _reportServiceClient;
        private bool _requestCancelOperation = false;
        private CancellationTokenSource _cancellationTokenSource;
        private Task _reportsTask;

        #region Private Methods

        /// <summary>
        /// The facade, factory and data service all share the one ReportServiceClient created here,
        /// which is the client SyncronizeData later logs in with Login_SC.
        /// </summary>
        private void InitializeData()
        {
            IWebApiClient webApiClient = new WebApiClient();
            _reportServiceClient = new ReportServiceClient(webApiClient);
            var reportSyncFactory = new ReportSyncronizationHandlerFactory(_reportServiceClient);
            IReportDBController reportDbController = new ReportDBController();
            IReportDataService reportDataService = new ReportDataService(_reportServiceClient,(IReportSyncDBController)reportDbController);
            _reportFacade = new ReportFacade(_reportServiceClient, reportDbController, reportSyncFactory,reportDataService);
        }

        /// <summary>
        /// Called from SyncronizeData's finally block. Nulling the field makes a later cancel
        /// request do nothing, through the null-conditional Cancel, until the next pass creates a
        /// new source.
        /// </summary>
        private void DisposeToken()
        {
            _cancellationTokenSource.Dispose();
            _cancellationTokenSource = null;
        }

        #endregion

        #region Protected Methods

        protected override void OnDispose()
        {
            base.OnDispose();
        }

        /// <summary>
        /// The facade sync runs on a thread-pool task. Storing it in _reportsTask lets
        /// SyncronizeData wait for it before the token is disposed.
        /// </summary>
        private void ProcessReportSynchronization(string userId, string orgId, CancellationToken cancellationToken)
        {
            _reportsTask = Task.Factory.StartNew(() => _reportFacade.SyncronizeData(userId, orgId, cancellationToken));
        }

        #endregion

        public ReportSyncWrapper(IReportServiceClient reportServiceClient, ICloudSynchronizeWrapperDataService cloudSynchronizeWrapperDataService)
      : base(cloudSynchronizeWrapperDataService, reportServiceClient)
        {
            InitializeData();
        }
        #region IReportSynchronizer implementation

        /// <summary>
        /// Setting this to true cancels the token of a pass in progress. The flag stays set until
        /// it is assigned false, and while it is set each new SyncronizeData call returns before
        /// logging in.
        /// </summary>
        public bool RequestCancelOperation
        {
            set
            {
                _requestCancelOperation = value;
                if (_requestCancelOperation)
                {
                    _cancellationTokenSource?.Cancel();
                }
            }
            get { return _requestCancelOperation; }
        }

        public override void SyncronizeData()
        {
            IsSyncInProgress = true;
            string currentUserId = string.Empty;

            try
            {
                var reportUsers = GetAllUsers();
                string loggedUserId = ChangePriorityToCurrentLoggedUser(reportUsers);
                // The source is created before the early returns so the finally block has one to
                // dispose on every path that reaches this line.
                _cancellationTokenSource = new CancellationTokenSource();
                CancellationToken cancellationToken = _cancellationTokenSource.Token;

                if (string.IsNullOrEmpty(loggedUserId))
                    return;

                if (_requestCancelOperation)
                {
                    return;
                }

                // Entries with a null user are skipped. Item2 is the string that
                // ReportSyncronizerBase.GetLoginDto uses as the password.
                var selectedUser = reportUsers.FirstOrDefault(x => x.Item1 != null && x.Item1.UserId.Equals(loggedUserId));

                if (!IsUserBelongsToHostDeployment(selectedUser.Item1.Deployment))
                    return;
               
                currentUserId = selectedUser.Item1.UserId;

                // An idle application ends the pass without contacting the report service.
                if (IsApplicationIdle(currentUserId))
                {
                    ZenmeRexLogger.Logger.LogDebug("App is idle: ReportSyncWrapper");
                    return;
                }

                if (IsLoginTokenUpdateSuccessful(selectedUser.Item1, selectedUser.Item2))
                {
                    try
                    {
                        _reportServiceClient.Login_SC(selectedUser.Item1);
                        ProcessReportSynchronization(currentUserId, selectedUser.Item1.OrganizationId, cancellationToken);
                    }
                    catch (Exception ex1)
                    {
                        ZenmeRexLogger.Logger.LogException($"SyncronizeData issue for userId : {currentUserId}", ex1);
                    }
                    finally
                    {
                        // Waiting here keeps SyncronizeData blocked until the facade finishes.
                        // This holds IsSyncInProgress true for the whole sync and keeps the token
                        // from being disposed while the task still uses it.
                        _reportsTask?.Wait();
                    }
                }

            }
            finally
            {
                IsSyncInProgress = false;
                DisposeToken();
            }
        }

        #endregion

        /// <summary>
        /// Compares the stored logged-in user id with a fresh read. Any exception is logged and
        /// reported as no change.
        /// </summary>
        public bool IsCurrentUserChanged()
        {
            try
            {
                string currentUser = RetrieveCurrentUser();
                return !_currentLoggedUserID.Equals(currentUser);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsCurrentUserChanged", ex);
                return false;
            }
        }
    }
}
