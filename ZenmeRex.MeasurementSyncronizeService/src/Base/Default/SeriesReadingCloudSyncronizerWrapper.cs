/*
 * Runs one pass of series reading synchronization for the currently logged user on top of
 * BaseCloudSyncronizerWrapper. SyncronizeData moves the current user to the front of the stored
 * users and checks host deployment, idle state and token. It then logs in through the client,
 * starts the facade's SyncronizeData on a task and waits for it. A new cancellation token source
 * is created for each pass and disposed afterwards, and setting RequestCancelOperation cancels the
 * running pass. The first constructor builds its own web client, data service and facade, while
 * the second takes a ready facade.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;
using ZenmeRex.Logger;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.CloudSyncronizer.Cnx.Interface;
using ZenmeRex.CloudSyncronizer.Cnx.Default;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.MeasurementSyncronizeService.Cnx.Interface;
using ZenmeRex.MeasurementSyncronizeService.Cnx.Default;

namespace ZenmeRex.MeasurementSyncronizeService.Base.Default
{
    public class SeriesReadingCloudSyncronizerWrapper : BaseCloudSyncronizerWrapper, ISeriesReadingCloudSyncronizerWrapper
    {
        #region Dependency Injection

        private IBaseCloudSyncronizerFacade _cnxSeriesReadingFacade;
        private ICnxZenmeRexServiceClient _cnxZenmeRexServiceClient;
        /// <summary>
        /// This field is separate from the base class's private field of the same name;
        /// InitializeData fills it with a new instance, not the injected one.
        /// </summary>
        private CloudSynchronizeWrapperDataService _cloudSynchronizeWrapperDataService;

        #endregion

        /// <summary>
        /// Called to initialize data.
        /// </summary>
        private void InitializeData()
        {
            // Builds the facade's dependencies directly: one web client backs the service client,
            // which is shared by the handler factory, the data service and the facade.
            IWebApiClient webApiClient = new WebApiClient();
            _cloudSynchronizeWrapperDataService = new CloudSynchronizeWrapperDataService();
            _cnxZenmeRexServiceClient = new CnxZenmeRexServiceClient(webApiClient);

            ICnxSyncronizationHandlerFactory cnxSyncronizationHandlerFactory = new CnxSyncronizationHandlerFactory(_cnxZenmeRexServiceClient);

            CloudSyncDatabaseControllor cnxSeriesReadingDBController = new CnxSeriesReadingDBController();

            ICnxDataService cnxSeriesReadingDataService = new CnxDataService(_cnxZenmeRexServiceClient, cnxSeriesReadingDBController);
            
            _cnxSeriesReadingFacade = new CnxSeriesReadingFacade(_cnxZenmeRexServiceClient, cnxSyncronizationHandlerFactory, cnxSeriesReadingDataService);
        }

        /// <summary>
        /// Stays true until set back to false, and while true SyncronizeData returns before
        /// starting any work.
        /// </summary>
        private bool _requestCancelOperation;
        /// <summary>
        /// Exists only during SyncronizeData and is null between passes, so a cancel request made
        /// between passes has no token to cancel.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Disposes the token
        /// </summary>
        private void DisposeToken()
        {
            // Called from SyncronizeData's finally, which clears the source at the end of every
            // pass.
            _cancellationTokenSource.Dispose();
            _cancellationTokenSource = null;
        }

        /// <summary>
        /// called when Dispose is called
        /// </summary>
        protected override void OnDispose()
        {
            (_cnxSeriesReadingFacade as CnxSeriesReadingFacade)?.CancelAllTask();

            // Only a facade of type CnxSeriesReadingFacade has its tasks cancelled above; a facade
            // of another type passed to the second constructor is left running.
            base.OnDispose();
        }
        /// <summary>
        /// Set by ProcessCnxSynchronization and waited on in SyncronizeData, so the pass is not
        /// marked finished while the facade still runs.
        /// </summary>
        Task _seriesReadingMeasurementsTask;
        /// <summary>
        /// Processes cnx synchronization.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        private void ProcessCnxSynchronization(string userId, CancellationToken cancellationToken)
        {
            _seriesReadingMeasurementsTask = Task.Factory.StartNew(() =>
            {
                _cnxSeriesReadingFacade.SyncronizeData(userId, cancellationToken);
            });
        }

        /// <summary>
        /// CloudSynchronizer
        /// </summary>
        public SeriesReadingCloudSyncronizerWrapper(ICnxZenmeRexServiceClient cnxZenmeRexServiceClient, ICloudSynchronizeWrapperDataService cloudSynchronizeWrapperDataService) : base(cloudSynchronizeWrapperDataService, cnxZenmeRexServiceClient)
        {
            // The injected cloudSynchronizeWrapperDataService goes only to the base class;
            // InitializeData replaces the client and facade with new instances.
            InitializeData();
        }

        /// <summary>
        /// CloudSynchronizer
        /// </summary>
        /// Unit Test Code
        public SeriesReadingCloudSyncronizerWrapper(ICnxZenmeRexServiceClient cnxZenmeRexServiceClient, ICloudSynchronizeWrapperDataService cloudSynchronizeWrapperDataService, IBaseCloudSyncronizerFacade syncFacde)
            : base(cloudSynchronizeWrapperDataService, cnxZenmeRexServiceClient)
        {
            // This constructor skips InitializeData, so this class's
            // _cloudSynchronizeWrapperDataService field stays null.
            _cnxZenmeRexServiceClient = cnxZenmeRexServiceClient;
            _cnxSeriesReadingFacade = syncFacde;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [request cancel operation].
        /// </summary>
        public bool RequestCancelOperation
        {
            get
            {
                return _requestCancelOperation;

            }

            set
            {
                _requestCancelOperation = value;

                if (_requestCancelOperation)
                {
                    // Cancels the token of the pass in progress, if any; the flag also blocks
                    // later passes until it is reset.
                    _cancellationTokenSource?.Cancel();
                }
            }
        }

        /// <summary>
        /// Syncronizes the data.
        /// </summary>
        public override void SyncronizeData()
        {
            IsSyncInProgress = true;

            var currentUserId = string.Empty;
            try
            {
                var allUsers = GetAllUsers();

                // Moves the current user to index 0 of allUsers and stores its id in
                // _currentLoggedUserID; null or empty ends the pass.
                var currentUser = ChangePriorityToCurrentLoggedUser(allUsers);

                // Created before the early-return checks, so returns after this point still leave
                // a source for DisposeToken to dispose in finally.
                _cancellationTokenSource = new CancellationTokenSource();

                var token = _cancellationTokenSource.Token;

                if (string.IsNullOrEmpty(currentUser) || _requestCancelOperation)
                {
                    return;
                }

                // Finds the current user's tuple by id; Item2 is later passed as the password for
                // the token check.
                var user = allUsers.FirstOrDefault(x => x.Item1 != null && x.Item1.UserId.Equals(currentUser));

                var isUserBelongToHostDeployment = IsUserBelongsToHostDeployment(user.Item1.Deployment);

                if (!isUserBelongToHostDeployment)
                {
                    return;
                }

                currentUserId = user.Item1.UserId;

                if (IsApplicationIdle(currentUserId))
                {
                    ZenmeRexLogger.Logger.LogDebug("App is idle: SeriesReadingWrapper");
                    return;
                }

                // Login and synchronization run only when the token check reports a usable token.
                if (IsLoginTokenUpdateSuccessful(user.Item1, user.Item2))
                {
                    try
                    {
                        _cnxZenmeRexServiceClient.Login_SC(user.Item1);
                        
                        ProcessCnxSynchronization(currentUserId, token);
                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException("SyncronizeData issue for userId : " + currentUserId, ex);
                    }
                    finally
                    {
                        // Waiting here makes the pass end only after the facade's work has
                        // finished.
                        _seriesReadingMeasurementsTask?.Wait();
                    }
                }
                else
                {
                    Debug.WriteLine("SeriesReadingCloudSyncronizerWrapper: Token is in-valid");
                }
            }
            finally
            {
                // IsSyncInProgress is cleared and the token source disposed on every exit from the
                // try, including the early returns.
                IsSyncInProgress = false;
                DisposeToken();
            }
        }
        /// <summary>
        /// Is Current User Changed
        /// </summary>
        public bool IsCurrentUserChanged()
        {
            try
            {
                var currentLoggedUserID = RetrieveCurrentUser();
                // Compares the id stored by the last ChangePriorityToCurrentLoggedUser call with
                // the id now in settings; any exception is logged and reported as unchanged.
                return !_currentLoggedUserID.Equals(currentLoggedUserID);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsCurrentUserChanged", ex);
                return false;
            }
        }
    }
}
