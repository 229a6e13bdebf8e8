using ZenmeRex.MeasurementSyncronizeService.Base.Interface;
using System.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using ZenmeRex.Logger;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils.Interface;
using Catel.IoC;

namespace ZenmeRex.MeasurementSyncronizeService.Base.Default
{
    /// <summary>
    /// Shared plumbing for cloud sync wrappers: picks the current user, checks the token and reads
    /// the sync and idle flags. Derived classes override SyncronizeData.
    /// </summary>
    public partial class BaseCloudSyncronizerWrapper : IBaseCloudSynchronizeWrapper
    {
        #region Dependency Injection

        private readonly ICloudSynchronizeWrapperDataService _cloudSynchronizeWrapperDataService;
        private readonly IBaseZenmeRexServiceClient _zenmeRexServiceClient;

        /// <summary>
        /// Gets or sets the current logged user identifier.
        /// </summary>
        /// <value>The current logged user identifier.</value>
        protected string _currentLoggedUserID;

        #endregion

        /// <summary>
        /// Determines whether this instance is login token update successful.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <returns>
        ///   <c>true</c> if this instance is login token update successful; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsLoginTokenUpdateSuccessful(IUser user, string password)
        {
            // The token check runs before the null test below, because it may fill in user.Token
            // and user.TokenTime, which are then persisted.
            var isTokenUpdateRequired = _zenmeRexServiceClient.IsTokenUpdateRequired(GetLoginDto(user.Email, password), user);

            // A null token after the check means login could not be refreshed, so sync is skipped
            // for this user.
            if (user.Token == null)
            {
                return false;
            }

            if (isTokenUpdateRequired)
            {
                // Only a refreshed token is written back, so an unchanged token costs no database
                // write.
                _cloudSynchronizeWrapperDataService.UpdateUserTokenProperties(user.UserId, user.Token, user.TokenTime);
            }

            return true;
        }

        /// <summary>
        /// Determines whether [is user belongs to host deployment] [the specified deployment].
        /// </summary>
        /// <param name="deployment">The deployment.</param>
        /// <returns>
        ///   <c>true</c> if [is user belongs to host deployment] [the specified deployment]; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsUserBelongsToHostDeployment(UserDeployment deployment)
        {
            return _zenmeRexServiceClient.IsUserBelongsToHostDeployment(deployment);
        }

        /// <summary>
        /// Changes sync priority to current logged user
        /// </summary>
        /// <param name="allUsers"></param>
        protected string ChangePriorityToCurrentLoggedUser(
            IList<Tuple<IUser, string>> allUsers)
        {
            // Any failure, including a logged user absent from the list, is logged and reported as
            // null, which callers treat as nothing to sync.
            try
            { 
                //Check whether sync needs to be performed or not.
                if (allUsers == null || allUsers.Count == 0)
                {
                    return null;
                }

                var currentLoggedUserID = RetrieveCurrentUser(); 
                if (string.IsNullOrEmpty(currentLoggedUserID))
                {
                    return null;
                }

                // Remembered so IsCurrentUserChanged can later compare against the setting.
                _currentLoggedUserID = currentLoggedUserID;

                //Change syncrhonization priority to current logged user.
                var index =
                    allUsers.ToList()
                        .FindIndex(x => x?.Item1?.UserId == currentLoggedUserID);

                //Swapping with first element
                var currentUserInfo = allUsers[index];
                // The current user moves to index 0 and the former first entry takes its old slot;
                // the order of the other users is kept. Example: [A, B, C] with current C becomes
                // [C, B, A].
                allUsers[index] = allUsers[0];
                allUsers[0] = currentUserInfo;

                ZenmeRexLogger.Logger.LogDebug("ChangePriorityToCurrentLoggedUser:Sync Priority changed to :" + currentLoggedUserID);

                return currentLoggedUserID;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in ChangePriorityToCurrentLoggedUser:", ex);
                return null;
            }
        }

        /// <summary>
        /// Gets the id of the user for whom SQLite data should be synchronized to cloud database.
        /// </summary>
        /// <param name="xml">The xml.</param>
        /// <returns>The user identifier.</returns>
        protected string GetCurrentUserIdFromLoggedUserXml(
            string xml)
        {
            // The setting stores the user as serialized XML; an undeserializable value yields an
            // empty id, which callers read as no logged user.
            var loggedUser = SerializationUtils.Deserialize<ModelEntities.Membership.Default.User>(xml);
            if (loggedUser == null)
            {
                return string.Empty;
            }
          
            return loggedUser.UserId;
        }

        /// <summary>
        /// Determines whether sync to cloud database is setted for user or not.
        /// </summary>
        /// <param name="userID">User identifier.</param>
        /// <returns>True if setted for user else returns false.</returns>
        protected bool IsSyncSetForUser(string userID)
        {
            return _cloudSynchronizeWrapperDataService.RetrieveSyncStatus(userID);
        }

        /// <summary>
        /// Returns login DTO object.
        /// </summary>
        /// <param name="userEmail">The user email.</param>
        /// <param name="password">The user password.</param>
        /// <returns>
        /// The login DTO.
        /// </returns>
        protected LoginDto GetLoginDto(string userEmail, string password)
        {
            var loginDto = new LoginDto()
            {
                email = userEmail,
                password = password
            };

            return loginDto;
        }

        /// <summary>
        /// Gets the users who has already logged in.
        /// </summary>
        /// <returns>The earlier logged in users.</returns>
        protected IList<Tuple<IUser, string>> GetAllUsers()
        {
            return _cloudSynchronizeWrapperDataService.GetAllUserDetails();
        }

        /// <summary>
        /// Retrieve the current logged user id.
        /// </summary>
        protected string RetrieveCurrentUser()
        {
            //Get the current logged user information.
            var loggedUser =
                _cloudSynchronizeWrapperDataService.GetCurrentLoggedUser(
                    "LoggedUser");

            // Skips deserialization when the setting is empty.
            if (string.IsNullOrEmpty(loggedUser))
                return string.Empty;

            //Get current logged user id.
            return GetCurrentUserIdFromLoggedUserXml(loggedUser);
        }

        /// <summary>
        /// Determines whether [is application idle] [the specified user identifier].
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>
        ///   <c>true</c> if [is application idle] [the specified user identifier]; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsApplicationIdle(string userId)
        {
            return _cloudSynchronizeWrapperDataService.GetApplicationIdleStatus(userId);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public BaseCloudSyncronizerWrapper(ICloudSynchronizeWrapperDataService cloudSynchronizeWrapperDataService, IBaseZenmeRexServiceClient zenmeRexServiceClient)
        {
            _cloudSynchronizeWrapperDataService = cloudSynchronizeWrapperDataService;
            _zenmeRexServiceClient = zenmeRexServiceClient;
            // A real sleeper is the default; the property setter lets tests substitute one.
            ThreadSleeper = new ThreadSleeper();
        }
        public IThreadSleeper ThreadSleeper { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is synchronize in progress.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is synchronize in progress; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsSyncInProgress { get; set; }

        /// <summary>
        /// Syncronizes the data for series reading measurements.
        /// </summary>
        public virtual void SyncronizeData()
        {
        }
        /// <summary>
        /// Token-aware overload; the base does nothing, so a derived class must override whichever
        /// overload its caller uses.
        /// </summary>
        public virtual void SyncronizeData(CancellationToken token)
        {
        }
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            OnDispose();

            // Suppresses finalization once OnDispose has released the derived class's resources.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When overridden in a derived class, calls .Dispose() for all objects in the object graph implementing IDisposable
        /// </summary>
        protected virtual void OnDispose()
        {
        }
    }
}
