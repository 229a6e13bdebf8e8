/*
 * Hosts the asset WCF service as one shared instance that serves concurrent calls, builds the web
 * API client, sync handler factory, database controllers and download helpers, and logs the
 * current user in. When a user id is found, either at construction or on a later login notice, it
 * starts one background task that builds an AssetSynchronizeWrapper and gives it the shared
 * cancellation token, which starts the periodic asset tag sync. On-demand requests build a fresh
 * AssetOnDemandFacade over the same collaborators and return the asset id it finds. All callers
 * share these fields, so the user set here is the one that new facades receive.
 */
using AssetWcfService.AssetContainer.Base.Interface;
using AssetWcfService.AssetContainer.Base.Default;
using AssetWcfService.Assets.Base.Interface;
using AssetWcfService.Assets.Base.Default;
using AssetWcfService.Default;
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.Assets.Default;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using System;
using System.Linq;
using ZenmeRex.DAL.Default;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using AssetWcfService.ErrorHandler.Default;
using WcfServiceHelpers.BaseService.DataService.Default;

namespace AssetWcfService
{
    /// <summary>
    /// The asset service.
    /// </summary>
    [ErrorHandler(typeof(AssetServiceErrorHandler))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AssetService : WcfDataService, IAssetService
    {
        private IAssetSynchronizeWrapper _assetSyncWrapper;
        private IAssetOnDemandFacade _assetOnDemandFacade;
        private IAssetZenmeRexServiceClient _serviceClient;
        private IAssetSyncronizationHandlerFactory _syncFactory;
        private ICloudSyncDatabaseControllor _cloudSyncDatabaseControllor;
        private IAssetDataService _assetDataService;
        private IAssetDBController _assetDbController;
        private IUser _currentUser;
        private Task _assetTagTask;
        private IAssetContainerDownload _assetContainerDownload;
        private IAssetDownload _assetDownload;
        private bool _isUserChanged;
        private string _userId;
        /// <summary>
        /// Shared by the background sync and every on-demand call, so its one token is handed to
        /// every facade created by this service.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        protected Tuple<IUser, string> _user;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetService"/> class.
        /// </summary>
        public AssetService()
        {
            // Built first because AssetContainerDownload and the background wrapper both take this
            // controller.
            _cloudSyncDatabaseControllor = GetDatabaseControllor();
            IWebApiClient webApiClient = new WebApiClient();
            // Every collaborator below receives this same client instance, so the client that
            // Login_SC is later called on is the one they all use.
            _serviceClient = new AssetZenmeRexServiceClient(webApiClient);
            _syncFactory = new AssetSyncronizationHandlerFactory(_serviceClient);
            _assetDbController = new AssetDBController();

            _assetDataService = new AssetDataService(_serviceClient);
            _assetContainerDownload = new AssetContainerDownload(_syncFactory, _serviceClient, _cloudSyncDatabaseControllor);
            _assetDownload = new AssetDownload(_syncFactory);
            // With no signed-in user, nothing logs in and no background task starts. A later
            // NotifyLoggedInUserChange logs in and starts the task.
            _userId = RetrieveCurrentUser();

            if (!string.IsNullOrEmpty(_userId))
            {
                _currentUser = GetGivenUserInformation(_userId);
                _serviceClient.Login_SC(_currentUser);
                StartAssetTagBackgroundTask();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetService"/> class.
        /// </summary>
        /// <param name="assetSynchronizeWrapper">The asset synchronize service.</param>
        /// <param name="assetZenmeRexServiceClient">The asset selmetra connect service client.</param>
        public AssetService(IAssetSynchronizeWrapper assetSynchronizeWrapper, IAssetZenmeRexServiceClient assetZenmeRexServiceClient)
        {
            // Takes the sync wrapper and client from the caller; the factory, database controllers
            // and download helpers stay null and no background task is started, so only the login
            // step runs here.
            _assetSyncWrapper = assetSynchronizeWrapper;
            _serviceClient = assetZenmeRexServiceClient;
            _userId = RetrieveCurrentUser();

            if (!string.IsNullOrEmpty(_userId))
            {
                _currentUser = GetGivenUserInformation(_userId);
                _serviceClient.Login_SC(_currentUser);
            }
        }

        /// <summary>
        /// Asset TAG Task Trigger
        /// </summary>
        private void StartAssetTagBackgroundTask()
        {
            // The wrapper is created inside the task, so it reads _currentUser when the task runs,
            // not when it is queued, and _assetSyncWrapper stays null until then. StartAssetTasks
            // only passes the token to AssetFacade, which starts its own long-running task and
            // returns, so _assetTagTask completes soon after it starts.
            _assetTagTask = Task.Factory.StartNew(() =>
            {
                _assetSyncWrapper = new AssetSynchronizeWrapper(_serviceClient, _assetDbController, _syncFactory, _assetDataService, _assetContainerDownload, _assetDownload, _cloudSyncDatabaseControllor, _currentUser);
                _assetSyncWrapper.StartAssetTasks(_cancellationTokenSource.Token);
            });
        }

        /// <summary>
        /// Retrieve the perform asset tag on demand using webservice.
        /// </summary>
        /// <param name="assetSerialNumber">The asset serial number.</param>
        /// <param name="modelName">Name of the model.</param>
        /// <returns>
        ///   The asset identifier, or an empty string.
        /// </returns>
        public string PerformAssetTagOnDemand(string assetSerialNumber, string modelName)
        {
            // A fresh facade on each call, so each request uses the _currentUser known at that
            // moment and the shared token; the result is the asset id or an empty string.
            _assetOnDemandFacade = new AssetOnDemandFacade(_syncFactory, _serviceClient, _assetContainerDownload, _assetDownload, _cloudSyncDatabaseControllor, _currentUser);
            return _assetOnDemandFacade.PerformAssetTagOnDemandSync(assetSerialNumber, modelName, _cancellationTokenSource.Token);
        }

        /// <summary>
        /// Services the is notified when user is logged in or out.
        /// </summary>
        /// <param name="isUserChanged">if set to <c>true</c> [logged in].</param>
        public void NotifyLoggedInUserChange(bool isUserChanged)
        {
            try
            {
                _isUserChanged = isUserChanged;
                _userId = RetrieveCurrentUser();
                // With no user id found, the previous user and any running sync are left
                // unchanged.
                if (!string.IsNullOrEmpty(_userId))
                {
                    _currentUser = GetGivenUserInformation(_userId);
                    _serviceClient.Login_SC(_currentUser);
                    //Sync Task
                    if (_assetTagTask == null && _assetSyncWrapper == null)
                    {
                        StartAssetTagBackgroundTask();
                    }
                    _assetSyncWrapper?.UpdateCurrentUser(_currentUser);
                }
            }
            catch (Exception ex)
            {
                // Errors from the user lookup or the login are logged and swallowed, so the
                // notification call returns normally.
                ZenmeRexLogger.Logger.LogException("Exception in NotifyLoggedInUserChange", ex);
            }
        }

        /// <summary>
        /// Gets the database controllor.
        /// </summary>
        /// <returns>CloudSyncDatabaseControllor.</returns>
        private CloudSyncDatabaseControllor GetDatabaseControllor()
        {
            // Resolved from the Catel service locator, so IDatabaseAccessFactory must be
            // registered before the service is constructed.
            var databaseFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            IDataAccessLayer retrievedDataAccessLayer = databaseFactory.GetDataAccessLayer<IDataAccessLayer>();
            return new CloudSyncDatabaseControllor(retrievedDataAccessLayer);
        }
    }
}
