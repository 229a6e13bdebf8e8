/*
 * Contract for fetching a user by id and reading a stored setting by key, with disposal.
 */
using System;
using ZenmeRex.ModelEntities.Membership;

namespace WcfServiceHelpers.BaseService.DataService.Interfaces
{
    public interface IWcfDataService : IDisposable
    {
        IUser GetGivenUserInformation(string userId);

        string GetCurrentLoggedUser(string key);
    }
}
