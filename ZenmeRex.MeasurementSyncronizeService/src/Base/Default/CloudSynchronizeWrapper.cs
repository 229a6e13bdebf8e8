/*
 * Runs measurement sync for the thermal, Cnx and acoustic products side by side, each through its
 * own facade, for the user the base wrapper picks as current. The facades come either from the
 * caller or from IntializeData, which builds a separate web API client and service client for each
 * product. SyncronizeData checks the user, login token and sync setting, signs in all three
 * clients and starts one task per facade with a shared cancellation token. It then waits for all
 * three tasks before it clears the per-user in-progress flag and records the sync time.
 * RequestCancelOperation reaches the running sync through the token source field, which exists
 * only while SyncronizeData runs.
 */
using Catel.Data;
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Acoustic.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Cnx.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Thermal.Default;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.MeasurementSyncronizeService.Acoustic;
using ZenmeRex.MeasurementSyncronizeService.Acoustic.Default;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;
using ZenmeRex.MeasurementSyncronizeService.Cnx.Default;
using ZenmeRex.MeasurementSyncronizeService.Cnx.Interface;
using ZenmeRex.MeasurementSyncronizeService.Default;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tuple = System.Tuple;

namespace ZenmeRex.MeasurementSyncronizeService.Base.Default
{
    /// <summary>
    /// This class used to Synchronize multiple cloud synchronizers
    /// </summary>
    public class CloudSynchronizeWrapper : BaseCloudSyncronizerWrapper, ICloudSynchronizeWrapper
    {
        #region Initialization

        private IZenmeRexServiceClient _zenmeRexServiceClient;
        private IBaseCloudSyncronizerFacade _thermalCloudSyncronizerFacade;
        private IBaseCloudSyncronizerFacade _cnxCloudSyncronizerFacade;
        private IBaseCloudSyncronizerFacade _acousticCloudSyncronizerFacade;
        private ICnxZenmeRexServiceClient _cnxZenmeRexServiceClient;
        private ICloudSynchronizeWrapperDataService _cloudSynchronizeWrapperDataService;
        /// <summary>
        /// Only the property setter changes this, so once it is set to true every later
        /// SyncronizeData call returns before starting a task, until the property is set back to
        /// false.
        /// </summary>
        private bool _requestCancelOperation;
        /// <summary>
        /// Non-null only during SyncronizeData, which disposes it and sets it back to null at the
        /// end; the RequestCancelOperation setter depends on that null check.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Each of these is null until its first Process call and is replaced on every restart, so
        /// the finally block in SyncronizeData filters out nulls before waiting.
        /// </summary>
        private Task _thermalMeasurementsTask;
        private Task _cnxMeasurementsTask;
        private Task _acousticMeasurementsTask;
        private IAcousticZenmeRexServiceClient _acousticZenmeRexServiceClient;
        /// <summary>
        /// Intializes the data.
        /// </summary>
        private void IntializeData()
        {
            // Each product gets its own new WebApiClient, so the three service clients are signed
            // in separately in SyncronizeData.
            IWebApiClient webApiClient = new WebApiClient();
            _cloudSynchronizeWrapperDataService = new CloudSynchronizeWrapperDataService();
            _zenmeRexServiceClient = new ZenmeRexServiceClient(webApiClient);
            var thermalHandlerFactory = new ThermalHandlerFactory(_zenmeRexServiceClient);
            _thermalCloudSyncronizerFacade = new CloudSyncronizerFacade(_zenmeRexServiceClient, thermalHandlerFactory);

            IWebApiClient cnxWebApiClient = new WebApiClient();
            _cnxZenmeRexServiceClient = new CnxZenmeRexServiceClient(cnxWebApiClient);
            var cnxHandlerFactory = new CnxHandlerFactory(_cnxZenmeRexServiceClient);
            // This one database controller is shared by the Cnx and acoustic data services; the
            // thermal facade is built without one here.
            var databaseContolllor = new CloudSyncDatabaseControllor(this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>().GetDataAccessLayer<IDataAccessLayer>());
            ICnxDataService dataservice = new CnxDataService(_cnxZenmeRexServiceClient, databaseContolllor);

            _cnxCloudSyncronizerFacade = new CnxCloudSyncronizerFacade(_cnxZenmeRexServiceClient, dataservice, cnxHandlerFactory);

            IWebApiClient acousticWebApiClient = new WebApiClient();
            _acousticZenmeRexServiceClient = new AcousticZenmeRexServiceClient(acousticWebApiClient);
            var acousticHandlerFactory = new AcousticHandlerFactory(_acousticZenmeRexServiceClient);
            IAcousticDataService acousticDataService = new AcousticDataService(_acousticZenmeRexServiceClient, databaseContolllor);

            // Only the acoustic facade receives the async helper singleton.
            _acousticCloudSyncronizerFacade = new AcousticCloudSyncronizerFacade(_acousticZenmeRexServiceClient, acousticDataService, acousticHandlerFactory, AsyncUtilsSingleton.Instance
);

        }

        /// <summary>
        /// Each Process method replaces the stored task, so the main loop only ever checks the
        /// latest run of each kind.
        /// </summary>
        private void ProcessCnxSynchronization(string userId, CancellationToken cancellationToken)
        {
            // A facade's SyncronizeData blocks until its own loop ends, so it runs on a separate
            // task; an exception that escapes it is only seen when the finally block in
            // SyncronizeData waits on the task.
            _cnxMeasurementsTask = Task.Factory.StartNew(() =>
            {
                _cnxCloudSyncronizerFacade.SyncronizeData(userId, cancellationToken);
            });
        }

        private void ProcessThermalSynchronization(string userId, CancellationToken cancellationToken)
        {
            _thermalMeasurementsTask = Task.Factory.StartNew(() =>
            {
                _thermalCloudSyncronizerFacade.SyncronizeData(userId, cancellationToken);
            });
        }


        /// <summary>
        /// Clean up any of the resources currently used by this instance.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
        }

        /// <summary>
        /// Asked only after the thermal task has completed, to decide whether to start another run.
        /// </summary>
        private bool IsThermalMeasurementsAvailableToSync(string userId)
        {
            return _thermalCloudSyncronizerFacade.IsMeasurementsAvailableToSync(userId);
        }

        private bool IsCnxMeasurementsAvailableToSync(string userId)
        {
            return _cnxCloudSyncronizerFacade.IsMeasurementsAvailableToSync(userId);
        }

        private bool IsAcousticMeasurementsAvailableToSync(string userId)
        {
            return _acousticCloudSyncronizerFacade.IsMeasurementsAvailableToSync(userId);
        }

        private void ProcessAcousticSynchronization(string userId, CancellationToken cancellationToken)
        {
            _acousticMeasurementsTask = Task.Factory.StartNew(() =>
            {
                _acousticCloudSyncronizerFacade.SyncronizeData(userId, cancellationToken);
            });
        }

        #endregion

        #region New Initializartion methods
        /// <summary>
        /// The passed data service and client go only to the base class; IntializeData then stores
        /// newly built instances in this class's fields, so the two are not the same objects.
        /// </summary>
        public CloudSynchronizeWrapper(ICloudSynchronizeWrapperDataService cloudSynchronizeWrapperDataService, IZenmeRexServiceClient serviceClient) :
            base(cloudSynchronizeWrapperDataService, serviceClient)
        {
            IntializeData();
        }

        /// <summary>
        /// Takes every collaborator from the caller and builds none itself, so this constructor
        /// does no service locator lookup.
        /// </summary>
        public CloudSynchronizeWrapper(IBaseCloudSyncronizerFacade thermalCloudSyncronizerFacade,
     IBaseCloudSyncronizerFacade cnxCloudSyncronizerFacade,
     IZenmeRexServiceClient zenmeRexServiceClient,
     ICnxZenmeRexServiceClient cnxZenmeRexServiceClient,
     ICloudSynchronizeWrapperDataService cloudSynchronizeWrapperDataService,
     IAcousticZenmeRexServiceClient acousticZenmeRexServiceClient,
     IBaseCloudSyncronizerFacade acousticCloudSyncronizerFacade) :
     base(cloudSynchronizeWrapperDataService, zenmeRexServiceClient)
        {
            _thermalCloudSyncronizerFacade = thermalCloudSyncronizerFacade;
            _cnxCloudSyncronizerFacade = cnxCloudSyncronizerFacade;
            _zenmeRexServiceClient = zenmeRexServiceClient;
            _cnxZenmeRexServiceClient = cnxZenmeRexServiceClient;
            _cloudSynchronizeWrapperDataService = cloudSynchronizeWrapperDataService;
            _acousticZenmeRexServiceClient = acousticZenmeRexServiceClient;
            _acousticCloudSyncronizerFacade = acousticCloudSyncronizerFacade;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Register request cancel operation.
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

                // Setting true cancels the running sync; a cancel set before SyncronizeData
                // creates the token source is instead seen by the early return there.
                if (_requestCancelOperation)
                {
                    if (_cancellationTokenSource != null)
                    {
                        // Cancels the one token that the poll loop and all three facade tasks
                        // share; the poll loop sees it at its next check.
                        _cancellationTokenSource.Cancel();
                    }
                }
            }
        }

        /// <summary>
        /// synchronize_s this instance.
        /// </summary>
        public override void SyncronizeData()
        {
            // The outer finally resets this on every exit, including the early returns below.
            IsSyncInProgress = true;
            // Stays empty if the method returns before the user is resolved; it is used for the
            // per-user flag and in log messages.
            string currentLoggedUserId = string.Empty;

            try
            {
                var userDetails = GetAllUsers();
                // Returns the id of the user to sync; an empty or null id ends the method with
                // nothing started.
                var currentUserId = ChangePriorityToCurrentLoggedUser(userDetails);
                _cancellationTokenSource = new CancellationTokenSource();
                CancellationToken cancellationToken = _cancellationTokenSource.Token;
                // The token source is created before this check so the finally block always has
                // one to dispose.
                if (string.IsNullOrEmpty(currentUserId) || _requestCancelOperation)
                    return;
                // Entries whose user is null are skipped; the match is by exact UserId.
                var user = userDetails.FirstOrDefault(x => x.Item1 != null && x.Item1.UserId.Equals(currentUserId));
                // A user who belongs to a different deployment is not synced at all.
                if (!IsUserBelongsToHostDeployment(user.Item1.Deployment))
                {
                    return;
                }
                currentLoggedUserId = user.Item1.UserId;

                // When the application is reported idle for this user, no login or sync happens.
                if (IsApplicationIdle(currentLoggedUserId))
                {
                    ZenmeRexLogger.Logger.LogDebug("App is idle: CloudSynchronizeWrapper");
                    return;
                }

                // Nothing syncs unless the stored login token can be refreshed for this user.
                if (IsLoginTokenUpdateSuccessful(user.Item1, user.Item2))
                {
                    try
                    {
                        // If sync is off for the user, no task starts, but the finally below still
                        // writes 0 to the in-progress flag and skips the sync time.
                        if (IsSyncSetForUser(currentLoggedUserId))
                        {
                            // All three service clients are signed in before any sync task starts.
                            _zenmeRexServiceClient.Login_SC(user.Item1);
                            _cnxZenmeRexServiceClient.Login_SC(user.Item1);
                            _acousticZenmeRexServiceClient.Login_SC(user.Item1);

                            // Marks sync as in progress for the user; the finally block clears it
                            // even if a task fails.
                            _cloudSynchronizeWrapperDataService.UpdateSyncInProgress(currentLoggedUserId, 1);
                            // All three start at once with the same token, so a cancel reaches
                            // every product together.
                            ProcessThermalSynchronization(currentLoggedUserId, cancellationToken);
                            ProcessCnxSynchronization(currentLoggedUserId, cancellationToken);
                            ProcessAcousticSynchronization(currentLoggedUserId, cancellationToken);
                            // Polls once a minute, restarting each finished task while its facade
                            // reports more work, until all three finish or cancellation is
                            // requested.
                            while (!cancellationToken.IsCancellationRequested)
                            {

                                // The loop ends only once all three have completed; one finished
                                // product alone does not end the sync.
                                if (_thermalMeasurementsTask.IsCompleted && _cnxMeasurementsTask.IsCompleted && _acousticMeasurementsTask.IsCompleted)
                                {
                                    break;
                                }

                                // Example: if thermal has finished but its facade still reports
                                // pending work, a new thermal task replaces the finished one while
                                // Cnx and acoustic keep running.
                                if (_thermalMeasurementsTask.IsCompleted && !cancellationToken.IsCancellationRequested && IsThermalMeasurementsAvailableToSync(currentLoggedUserId))
                                {
                                    ProcessThermalSynchronization(currentLoggedUserId, cancellationToken);
                                }

                                if (_cnxMeasurementsTask.IsCompleted && !cancellationToken.IsCancellationRequested && IsCnxMeasurementsAvailableToSync(currentLoggedUserId))
                                {
                                    ProcessCnxSynchronization(currentLoggedUserId, cancellationToken);
                                }

                                if (_acousticMeasurementsTask.IsCompleted && !cancellationToken.IsCancellationRequested && IsAcousticMeasurementsAvailableToSync(currentLoggedUserId))
                                {
                                    ProcessAcousticSynchronization(currentLoggedUserId, cancellationToken);
                                }
                                ThreadSleeper.Sleep(60000);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException($"SyncronizeData issue for userId : {currentLoggedUserId} ", ex);
                    }
                    finally
                    {
                        // Waits for all three tasks before clearing the in-progress flag, so the
                        // flag is never cleared while a sync task still runs.
                        try
                        {
                            // If Login_SC throws on a first run, some task fields are still null,
                            // so only the non-null ones are waited on. WaitAll throws an
                            // AggregateException if any task faulted, and only that exception type
                            // is caught here.
                            Task.WaitAll(new[] { _thermalMeasurementsTask, _cnxMeasurementsTask, _acousticMeasurementsTask }.Where(t => t != null).ToArray());
                        }
                        catch (AggregateException ex)
                        {
                            ZenmeRexLogger.Logger.LogException($"SyncronizeData task issue for userId : {currentLoggedUserId} ", ex);
                        }

                        // Runs after every task has ended, so the in-progress value 1 set above is
                        // always returned to 0 on this path.
                        _cloudSynchronizeWrapperDataService.UpdateSyncInProgress(currentLoggedUserId, 0);
                        // The last sync time is recorded only while sync is still enabled for the
                        // user.
                        if (IsSyncSetForUser(currentLoggedUserId))
                        {
                            // The time is written after the tasks end, whether the loop ended by
                            // completion or by cancellation.
                            _cloudSynchronizeWrapperDataService.SetLastSyncTime(currentLoggedUserId);
                        }
                    }
                }
            }
            finally
            {
                IsSyncInProgress = false;
                // Setting the field back to null keeps a later RequestCancelOperation from calling
                // Cancel on a disposed source.
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Used to Check whether the Current LoginUser is Changed or not.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is current user changed]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsCurrentUserChanged()
        {
            try
            {
                // The comparison is with the id the base wrapper stores; any exception here,
                // including one from a null stored id, is logged and reported as no change.
                string currentLoggedUserId = RetrieveCurrentUser();
                // Compares against the user the base wrapper recorded, so it reports a change when
                // another user has signed in since.
                return !_currentLoggedUserID.Equals(currentLoggedUserId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsCurrentUserChanged", ex);
                return false;
            }
        }
        #endregion
    }
}
