/*
 * Declares the base data contract shared by the measurement data services: listing users, each
 * paired with a string.
 */
#region Using Directives

using System.Collections.Generic;
using ZenmeRex.ModelEntities.Membership;

#endregion

namespace ZenmeRex.MeasurementSyncronizeService.Base.Interface
{
    public interface IBaseDataService
    {
        IList<System.Tuple<IUser, string>> GetAllUserDetails();
    }
}
