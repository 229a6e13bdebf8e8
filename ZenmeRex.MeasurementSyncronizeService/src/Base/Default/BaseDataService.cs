/*
 * A thin data service: the cloud-sync database controller is injected, and the list of user and
 * string pairs it returns is passed on unchanged.
 */
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;
using System;
using System.Collections.Generic;

namespace ZenmeRex.MeasurementSyncronizeService.Base.Default
{
    public class BaseDataService : IBaseDataService
    {
        #region Data members

        protected readonly ICloudSyncDatabaseControllor _cloudSyncDatabaseControllor;

        #endregion

        #region Constructor

        /// <summary>
        /// The controller is stored as given with no null check, so a null argument only fails
        /// later, when GetAllUserDetails is called.
        /// </summary>
        public BaseDataService(ICloudSyncDatabaseControllor cloudSyncDatabaseControllor)
        {
            _cloudSyncDatabaseControllor = cloudSyncDatabaseControllor;
        }

        #endregion

        /// <summary>
        /// This function gets the Details Of Users from the Local DB
        /// </summary>
        /// <returns></returns>
        public IList<Tuple<IUser, string>> GetAllUserDetails()
        {
            return _cloudSyncDatabaseControllor.GetAllUserDetails();
        }
    }
}
