/*
 * Shared base for the asset synchronizers. It finds the logged-in user, runs the login and
 * sync-enabled checks, stores sync-status records, and provides cancellation, task-wait and
 * client-notification helpers. The current user is a serialized User stored under the "LoggedUser"
 * key. Its UserId is looked up in the stored list of (user, string) tuples, and GetLoginDto uses
 * the string as the password. Derived classes chain GetCurrentLoggedUser, the deployment, idle and
 * token checks, and Login_SC before starting background tasks. _currentLoggedUserID remembers the
 * last seen user so IsCurrentUserChanged can detect a switch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Catel.Data;
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CloudSyncronization.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using ZenmeRex.Utils;
using User = ZenmeRex.ModelEntities.Membership.Default.User;
using System.Threading;
using Task = System.Threading.Tasks.Task;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    public class AssetSynchronizerBase
    {
        #region Fields
        protected readonly IAssetSyncronizationHandlerFactory _syncronizationHandlerFactory;
        protected readonly IAssetZenmeRexServiceClient _zenmeRexClient;

        private const string LOGGED_USER = "LoggedUser";
        protected readonly IAssetDataService _dataService;
        /// <summary>
        /// Null when the injected DB controller does not also implement IAssetSyncDBController; the
        /// status-information methods dereference it without a check.
        /// </summary>
        protected IAssetSyncDBController _assetSyncStatusInformationDbControllor;
        protected IAssetDBController _assetDBController;
        protected CloudSyncDatabaseControllor _cloudSyncDatabaseControllor;
        private string _currentLoggedUserID;
        #endregion

        #region Constructors
        public AssetSynchronizerBase(IAssetZenmeRexServiceClient serviceClient,
                                     IAssetDBController assetDbController,
                                     IAssetSyncronizationHandlerFactory syncFactory,
                                     IAssetDataService dataService)
        {
            // Built at construction from the Catel service locator, so the IDatabaseAccessFactory
            // must already be registered.
            _cloudSyncDatabaseControllor = GetDatabaseControllor();
            _assetDBController = assetDbController;
            _zenmeRexClient = serviceClient;

            _assetSyncStatusInformationDbControllor = _assetDBController as IAssetSyncDBController;
            _dataService = dataService;
            _syncronizationHandlerFactory = syncFactory;
        }
        #endregion

        #region Common

        private CloudSyncDatabaseControllor GetDatabaseControllor()
        {
            var databaseAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            return (new CloudSyncDatabaseControllor(databaseAccessFactory.GetDataAccessLayer<IDataAccessLayer>()));
        }

        /// <summary>
        /// Moves the current user's entry to index 0 by swapping, in place; for example, [A, B, C]
        /// with C logged in becomes [C, B, A].
        /// </summary>
        protected void ChangePriorityToCurrentLoggedUser(IList<Tuple<IUser, string>> allUsers)
        {
            try
            {
                if (allUsers == null || allUsers.Count == 0)
                    return;

                var currentLoggedUserID = RetrieveCurrentUser();
                if (string.IsNullOrEmpty(currentLoggedUserID))
                    return;

                // Stored before the lookup, so it is updated even if the swap below fails.
                _currentLoggedUserID = currentLoggedUserID;

                // If no entry matches, FindIndex gives -1 and the indexing below throws, which the
                // catch logs, leaving the list unchanged.
                var currentUserIndex = allUsers.ToList().FindIndex(x => x?.Item1?.UserId == currentLoggedUserID);
                var currentUser = allUsers[currentUserIndex];

                allUsers[currentUserIndex] = allUsers[0];
                allUsers[0] = currentUser;
                
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in ChangePriorityToCurrentLoggedUser:", ex);
            }
        }

        /// <summary>
        /// Returns an empty string when there is no stored record or it deserializes to null.
        /// </summary>
        private string RetrieveCurrentUser()
        {
            var loggedUser = _cloudSyncDatabaseControllor.GetCurrentLoggedUser(LOGGED_USER);
            if (string.IsNullOrEmpty(loggedUser))
                return string.Empty;
            
            return GetCurrentUserIdFromLoggedUserXml(loggedUser);
        }
        /// <summary>
        /// Return user detail for current user
        /// </summary>
        protected Tuple<IUser, string> GetCurrentLoggedUser()
        {
            try
            {
                var allUsers = _cloudSyncDatabaseControllor.GetAllUserDetails();
                if (allUsers == null || allUsers.Count == 0)
                    return null;

                var loggedUser = _cloudSyncDatabaseControllor.GetCurrentLoggedUser(LOGGED_USER);

                if (string.IsNullOrEmpty(loggedUser))
                    return null;

                var currentLoggedUserID = GetCurrentUserIdFromLoggedUserXml(loggedUser);
                if (string.IsNullOrEmpty(currentLoggedUserID))
                    return null;

                // A missing match gives -1, the indexer throws, and the catch turns that into a
                // null result.
                var currentUserIndex = allUsers.ToList().FindIndex(x => x?.Item1?.UserId == currentLoggedUserID);
                return allUsers[currentUserIndex];
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in ChangePriorityToCurrentLoggedUser:", ex);
                return null;
            }
        }

        private string GetCurrentUserIdFromLoggedUserXml(string xml)
        {
            var loggedUser = SerializationUtils.Deserialize<User>(xml);
            if (loggedUser == null)
                return string.Empty;
            else
                return loggedUser.UserId;

        }

        /// <summary>
        /// Null-tolerant: a null tuple or user yields a request with null email and password.
        /// </summary>
        protected LoginDto GetLoginDto(Tuple<IUser, string> user)
        {
            LoginDto loginUserRequest = new LoginDto();
            loginUserRequest.email = user?.Item1?.Email;
            loginUserRequest.password = user?.Item2;
            return loginUserRequest;
        }

        /// <summary>
        /// Replaces the shared database controller field with a new one each time. The result is
        /// true only when the stored status equals 1.
        /// </summary>
        protected bool IsSyncSetForUser(string userID)
        {
            _cloudSyncDatabaseControllor = GetDatabaseControllor();
            int syncStatus = 1;
            _cloudSyncDatabaseControllor.RetrieveSyncStatus(userID, out syncStatus);

            if (syncStatus == 1)
                return true;
            else
                return false;
        }
        #endregion

        #region Status Informations



        protected IAssetSyncInformation GetAssetSyncStatusInformation(string orgID, SyncStatusInfoDataType dataType)
        {
            IAssetSyncInformation syncStatusInformation = _assetSyncStatusInformationDbControllor.GetAssetSyncStatusInformation(orgID, dataType);

            // The fallback record has Id -1 and type Asset whatever dataType was asked for; the Id
            // makes UpdateSyncStatusInformation insert it.
            if (syncStatusInformation == null)
                syncStatusInformation = new AssetSyncInformation(-1, SyncStatusInfoDataType.Asset);

            return syncStatusInformation;
        }

        protected void UpdateSyncStatusInformation(IAssetSyncInformation statusInformation)
        {
            // Id 0 or below means the record has not been stored yet, so it is added under the
            // current organization; otherwise the existing row is updated.
            if (statusInformation.Id <= 0)
                _assetSyncStatusInformationDbControllor.AddAssetSyncStatusInformation(statusInformation, _zenmeRexClient.CurrentUserOrganizationId);
            else
                _assetSyncStatusInformationDbControllor.UpdateAssetSyncStatusInformation(statusInformation);
        }
        #endregion

        #region Download Related

        /// <summary>
        /// Same gate as the upload and feed paths, without the process and idle check. It returns
        /// true only after logging in, and only when sync is enabled for that user.
        /// </summary>
        protected bool IsUserCanLogin()
        {
            ZenmeRexLogger.Logger.LogDebug("AssetListSync");
            var loggedUserDetails = GetCurrentLoggedUser();
            if (loggedUserDetails == null)
                return false;

            if (!_zenmeRexClient.IsUserBelongsToHostDeployment(loggedUserDetails.Item1.Deployment))
                return false;

            bool tokenUpdateRequired = _zenmeRexClient.IsTokenUpdateRequired(GetLoginDto(loggedUserDetails), loggedUserDetails.Item1);
            if (loggedUserDetails.Item1.Token == null)
                return false;

            if (tokenUpdateRequired)
                _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(loggedUserDetails.Item1.UserId, loggedUserDetails.Item1.Token, loggedUserDetails.Item1.TokenTime);

            
            _zenmeRexClient.Login_SC(loggedUserDetails.Item1);
            var issyncenabled = IsSyncSetForUser(loggedUserDetails?.Item1.UserId);
            if(issyncenabled)
            {
                return true;
            }
            else
            {
                return false;
            }
            

        }

        #endregion
        #region Task
        protected void RaiseCancellationToken(CancellationTokenSource token)
        {
            token.Cancel();
        }

        protected void WaitForTaskToComplete(Task task)
        {
            task?.Wait();
        }
        /// <summary>
        /// The incoming value is ignored; callers must assign the returned source to their own
        /// field.
        /// </summary>
        protected CancellationTokenSource CreateNewCancellationtoken (CancellationTokenSource token)
        {
            token = new CancellationTokenSource();
            return token;
        }




        /// <summary>
        /// Only the NewMeasurement value signals the client. Other values do nothing.
        /// </summary>
        protected void Facade_notifyClient(int responseNotification)
        {
            try
            {
                if (responseNotification == (int)NotifyMeasurementRealtimeClientState.NewMeasurement)
                {
                    // The Global\ prefix opens the semaphore in the machine-wide namespace; if
                    // none exists, OpenExisting throws and the catch logs it.
                    Semaphore semaphore = Semaphore.OpenExisting("Global\\CleintSemaphore");
                    semaphore.Release();
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Facade_notifyClient", ex);
            }

        }
        #endregion
        /// <summary>
        /// Clears the stored token and sets its time to DateTime.MinValue for that user.
        /// </summary>
        protected void InvalidateToken(string userId)
        {
            _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(userId, null, DateTime.MinValue);
        }

        protected bool CheckIfClientApplicationIsRunning()
        {
            // Exact, case-sensitive name match against every running process.
            List<Process> processlist = Process.GetProcesses().ToList().FindAll(i => i.ProcessName.Equals("ZenmeRex"));
            if (processlist == null || processlist.Any() != true)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        protected bool IsApplicationIdle(string userId)
        {
            return _cloudSyncDatabaseControllor.GetApplicationIdleStatus(userId);
        }

        /// <summary>
        /// The first call only records the user and returns false. After that, a logged-out state
        /// clears the record and returns true, so the next call starts again from the first case.
        /// </summary>
        public bool IsCurrentUserChanged()
        {
            try
            {
                if (string.IsNullOrEmpty(_currentLoggedUserID))
                {
                    _currentLoggedUserID = RetrieveCurrentUser();
                    return false;
                }

                var userID = RetrieveCurrentUser();

                if (string.IsNullOrEmpty(userID))
                {
                    _currentLoggedUserID = "";
                    return true;
                }

                // On a mismatch the stored ID is not updated, so every later call keeps returning
                // true until ChangePriorityToCurrentLoggedUser records the new user.
                return !(_currentLoggedUserID.Equals(userID));
                
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IsCurrentUserChanged", ex);
                return false;
            }
        }

    }
}
