/*
 * Runs the existing-measurement patch sync across all users. The constructor builds one facade
 * together with its handler factory, its data service and a database controller over the data
 * access layer taken from the Catel service locator. SyncronizeData walks the user list and skips
 * users outside the host deployment, users whose login token update fails and users without sync
 * enabled. For each remaining user it logs the client in and runs the facade. IsSyncInProgress
 * stays true for the whole pass.
 */
using System;
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CloudSyncronizer.ExistingMeasurementSync.Default;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;
using ZenmeRex.Services.WebApiClients;
using System.Threading;

namespace ZenmeRex.MeasurementSyncronizeService.ExistingMeasurentSync.Default
{
    public class ExistingMeasurementSyncWrapper : BaseCloudSyncronizerWrapper
    {
        private readonly IExistingMeasurementSyncZenmeRexServiceClient _selmetraServiceClient;
        private ExistingMeasurementCloudSyncronizerFacade _facade;

        private void InitialzeData()
        {
            // The same client instance goes to the handler factory, the data service and the
            // facade, so the Login_SC call in SyncronizeData is made on the object all three hold.
            var handlerFactory = new ExistingMeasurementSyncronizationHandlerFactory(_selmetraServiceClient);
            var dbController = new CloudSyncDatabaseControllor(this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>().GetDataAccessLayer<IDataAccessLayer>());
            var dataService = new ExistingMeasurementSyncDataService(_selmetraServiceClient, dbController);
            _facade = new ExistingMeasurementCloudSyncronizerFacade(_selmetraServiceClient, handlerFactory, dataService);
        }

        public ExistingMeasurementSyncWrapper(ICloudSynchronizeWrapperDataService cloudSynchronizeWrapperDataService, IExistingMeasurementSyncZenmeRexServiceClient serviceClient) : base(cloudSynchronizeWrapperDataService, serviceClient)
        {
            _selmetraServiceClient = serviceClient;
            // Must run after _selmetraServiceClient is assigned; called earlier, the factory, data
            // service and facade would receive null.
            InitialzeData();
        }

        public override void SyncronizeData(CancellationToken token)
        {
            ZenmeRexLogger.Logger.LogDebug("[FCPatch]SyncData");
            IsSyncInProgress = true;
            string userId = string.Empty;
            try
            {
                var users = GetAllUsers();
                ChangePriorityToCurrentLoggedUser(users);

                foreach (var userInfo in users)
                {
                    // Checked once per user, so a stop takes effect after the current user's sync.
                    if (token.IsCancellationRequested) //if stop button is clicked, then also we didnot wanted to wait for whole cycle to complete
                        break;

                    if (userInfo != null && IsUserBelongsToHostDeployment(userInfo.Item1.Deployment))
                    {
                        userId = userInfo.Item1.UserId;
                        if (IsLoginTokenUpdateSuccessful(userInfo.Item1, userInfo.Item2))
                        {
                            // A failure for one user is logged here so the loop continues with the
                            // rest.
                            try
                            {
                                if (IsSyncSetForUser(userId))
                                {
                                    _selmetraServiceClient.Login_SC(userInfo.Item1);
                                    _facade.SyncronizeData(userInfo.Item1.UserId, token);
                                }
                            }
                            catch(Exception ex)
                            {
                                ZenmeRexLogger.Logger.LogException("Exception in while iterating through users", ex);
                            }

                        }
                    }
                }
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in Existing measurement:SyncronizeData", ex);
            }
            finally
            {
                // Cleared even after an exception or a cancellation break.
                IsSyncInProgress = false;
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
