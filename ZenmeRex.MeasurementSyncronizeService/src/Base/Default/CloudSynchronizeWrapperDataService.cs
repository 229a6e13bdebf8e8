using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Factory;
using System;
using System.Collections.Generic;
using Catel.IoC;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;

namespace ZenmeRex.MeasurementSyncronizeService.Base.Default
{
    /// <summary>
    /// CloudSynchronizeWrapperDataService
    /// </summary>
    public class CloudSynchronizeWrapperDataService : ICloudSynchronizeWrapperDataService
    {
        /// <summary>
        /// Gets the data access layer
        /// </summary>
        /// <value>The data access layer</value>
        private readonly IDataAccessLayer _dataAccessLayer;

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSynchronizeWrapperDataService" /> class.
        /// </summary>
        public CloudSynchronizeWrapperDataService()
        {
            // The data access layer is resolved once here through the Catel service locator, so a
            // factory must be registered before this service is constructed.
            var dbFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();

            _dataAccessLayer = dbFactory.GetDataAccessLayer<IDataAccessLayer>();
        }

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <returns>The user</returns>
        public IList<Tuple<IUser, string>> GetAllUserDetails()
        {
            // The flag passed to GetAllUsers is fixed to true; each entry pairs a user with a
            // string that callers use as that user's password.
            return _dataAccessLayer.GetAllUsers(true);
        }

        /// <summary>
        /// Checks whether sync data to cloud is enabled or not.
        /// </summary>
        /// <param name="userID">User identifier</param>
        /// <returns>True if sync data to cloud enabled else returns false.</returns>
        public bool RetrieveSyncStatus(string userID)
        {  
            // Any stored status other than 1 counts as sync disabled, so a missing or unexpected
            // value turns sync off rather than on.
            _dataAccessLayer.RetriveSyncStatus(userID, out int syncStatus);

            if (syncStatus == 1) return true;
            return false;
        }

        /// <summary>
        /// Retrieve current user
        /// </summary>
        public string GetCurrentLoggedUser(string key)
        {
            string loggedUser = string.Empty;
            // Returns whatever the setting holds; callers treat an empty result as no user logged
            // in.
            _dataAccessLayer.ReadSetting(key, out loggedUser);
            return loggedUser;
        }

        /// <summary>
        /// Update status (1-sync started, 0-stopped)
        /// </summary>
        public bool UpdateSyncInProgress(string userID, int syncStatus)
        {
            // Status is 1 while a sync runs and 0 once it stops. The data layer takes its
            // arguments in the reverse order from this method.
            return _dataAccessLayer.UpdateSyncInProgress(syncStatus, userID);
        }

        /// <summary>
        /// Sets last synchronize time.
        /// </summary>
        /// <param name="userid">User identifier.</param>
        /// <returns>True if last sync time is updated successfully. Otherwise returns false.</returns>
        public bool SetLastSyncTime(string userid)
        {
            // A null or empty id is refused here without touching the database.
            if (string.IsNullOrEmpty(userid))
                return false;

            return _dataAccessLayer.SetSyncLastRunTime(userid);
        }

        /// <summary>
        /// Updates the token related properties in database.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="token">The token.</param>
        /// <param name="tokenTime">The token time.</param>
        /// <returns>
        /// The token related properties are updated in database or not.
        /// </returns>
        public bool UpdateUserTokenProperties(string userId, string token, DateTime tokenTime)
        {
            return _dataAccessLayer.UpdateUserTokenProperties(userId, token, tokenTime);
        }

        /// <summary>
        /// Gets the application idle status.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>
        /// Returns true if application is idle, otherwise returns false
        /// </returns>
        public bool GetApplicationIdleStatus(string userId)
        {
            // Only a stored value of exactly 1 means idle; every other value, including an unset
            // one, is reported as not idle.
            _dataAccessLayer.GetApplicationIdleStatus(userId, out int idleStatus);

            if (idleStatus != 1)
            {
                return false;
            }

            return true;
        }
    }
}
