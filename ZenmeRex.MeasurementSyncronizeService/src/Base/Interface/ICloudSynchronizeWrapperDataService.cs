/*
 * Declares the per-user data access a sync wrapper relies on: listing users, reading and updating
 * sync status, recording the last sync time, storing a token with its time, and reading idle
 * status and the logged-in user by key.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;

#endregion

namespace ZenmeRex.MeasurementSyncronizeService.Base.Interface
{
    public interface ICloudSynchronizeWrapperDataService
    {
        IList<Tuple<IUser, string>> GetAllUserDetails();
        bool RetrieveSyncStatus(string userID);
        string GetCurrentLoggedUser(string key);
        bool UpdateSyncInProgress(string userID, int syncStatus);
        bool SetLastSyncTime(string userid);
        bool UpdateUserTokenProperties(string userId, string token, DateTime tokenTime);
        bool GetApplicationIdleStatus(string userId);
    }
}
