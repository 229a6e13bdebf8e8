/*
 * Uploads asset containers stored locally with status New or Modified to the cloud service for the
 * logged-in user. StartUpload runs the base-class gate: a logged user must exist and belong to the
 * host deployment, the client process must be running and not idle, and a token must be present.
 * It then saves a refreshed token if one was issued and logs in. After that it starts one
 * background task per status and blocks until both end. Both tasks read the shared cancellation
 * source and write the shared handler field. A cancelled source stays cancelled, so
 * CreateNewCancellationTokenInstance has to replace it before later runs.
 */
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using ZenmeRex.Services.WebApiClients;
using ZenmeRex.ModelEntities.Membership;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    public class AssetContainerUpload : AssetSynchronizerBase
    {
       

        public AssetContainerUpload(IAssetZenmeRexServiceClient serviceClient,
                                      IAssetDBController dbController,
                                      IAssetSyncronizationHandlerFactory syncFactory,
                                      IAssetDataService dataService)
                                      : base(serviceClient, dbController, syncFactory, dataService)
        {
            
            // The handler made here carries the constructor-time token; each upload task fetches a
            // new one with the token current at that moment, replacing this value.
            _containerUploadHandler = _syncronizationHandlerFactory.GetAssetContainerUploadHandler(_cancellationToken.Token);
        }

        #region Properties
        /// <summary>
        /// Shared by both upload tasks; CancelAllTasks cancels it and
        /// CreateNewCancellationTokenInstance swaps it out.
        /// </summary>
        CancellationTokenSource _cancellationToken = new CancellationTokenSource();

        /// <summary>
        /// Set true on entry to StartUpload and reset in its finally block, so it also drops back
        /// after an early return or an exception.
        /// </summary>
        public bool IsUploadOperationInprogress
        {
            get;
            set;
        }

        /// <summary>
        /// Null until the first StartUpload; WaitForTaskToComplete accepts null, so CancelAllTasks
        /// can run before any upload.
        /// </summary>
        Task<bool> _modifiedContainerUploadTask;
        Task<bool> _newContainerUploadTask;
        ICloudDataUploadHandler<object, IAssetContainer> _containerUploadHandler;
        #endregion
        #region Public Method

        public void StartUpload()
        {

            try
            {
                IsUploadOperationInprogress = true;
                // Null when no users are stored, no logged-user record exists, the record's user
                // is not in the stored list, or the lookup throws.
                Tuple<IUser, string> loggedUserDetails = GetCurrentLoggedUser();

                if (loggedUserDetails == null)
                    return;

                if (!_zenmeRexClient.IsUserBelongsToHostDeployment(loggedUserDetails.Item1.Deployment))
                    return;
                // Uploads only while a process named "ZenmeRex" is running and the database does
                // not mark this user as idle.
                if (this.CheckIfClientApplicationIsRunning() == false || IsApplicationIdle(loggedUserDetails.Item1.UserId) == true)
                {
                    ZenmeRexLogger.Logger.LogDebug("App is idle: AssetContainerUpload > StartUpload");
                    return;
                }

                // The user object is passed in, so the Token null check just below sees the state
                // left by this call.
                bool tokenUpdateRequired = _zenmeRexClient.IsTokenUpdateRequired(GetLoginDto(loggedUserDetails), loggedUserDetails.Item1);
                if (loggedUserDetails.Item1.Token == null)
                    return;

                // Persists the token and token time that are now on the user object.
                if (tokenUpdateRequired)
                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(loggedUserDetails.Item1.UserId, loggedUserDetails.Item1.Token, loggedUserDetails.Item1.TokenTime);

                _zenmeRexClient.Login_SC(loggedUserDetails.Item1);
                
                // Both tasks start before either Wait, so new and modified containers upload in
                // parallel; their bool results are not read here.
                ProcessNewContainersUpload();
                ProcessModifiedContainersUpload();
                // Blocks the caller until both uploads finish; an exception from Wait lands in the
                // catch below.
                _newContainerUploadTask.Wait();
                _modifiedContainerUploadTask.Wait();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers get no failure signal except the
                // log.
                ZenmeRexLogger.Logger.LogException("Exception in StartUpload:", ex);
                
            }
            finally
            {
                IsUploadOperationInprogress = false;
            }
            
        }

        /// <summary>
        /// Cancels first so running uploads can see the request, then blocks until each task ends.
        /// </summary>
        public void CancelAllTasks()
        {
            RaiseCancellationToken(_cancellationToken);
            WaitForTaskToComplete(_newContainerUploadTask);
            WaitForTaskToComplete(_modifiedContainerUploadTask);
        }

        /// <summary>
        /// Gives the next run an uncancelled source after CancelAllTasks.
        /// </summary>
        public void CreateNewCancellationTokenInstance()
        {
            _cancellationToken = new CancellationTokenSource();
        }

        #endregion

        #region Private methods
      
        private void ProcessNewContainersUpload()
        {
            _newContainerUploadTask = Task.Factory.StartNew(()=>
           { 

               try
               {

                   // Re-fetched inside the task so the handler gets the current token rather than
                   // the constructor-time one.
                   _containerUploadHandler = _syncronizationHandlerFactory.GetAssetContainerUploadHandler(_cancellationToken.Token);

                   // Only containers marked New for the current user's organization are selected.
                   IList<IAssetContainer> assetContainers = _assetDBController.FetchAssetContainersOnDataStatus(ModelEntities.LocalDataStatus.New, _zenmeRexClient.CurrentUserOrganizationId);

                   // ProcessUploadAsync runs synchronously, so the task reports true only after the
                   // upload ends.
                   _containerUploadHandler.ProcessUploadAsync(null, assetContainers, false);

                   return true;

               }
               catch (Exception ex)
               {

                   ZenmeRexLogger.Logger.LogException("Exception in ProcessNewContainersUpload", ex);
                   // Any exception fails only this task; the modified-container upload keeps
                   // running.
                   return false;
               }
           });

        }
        private void ProcessModifiedContainersUpload()
        {
            _modifiedContainerUploadTask = Task.Factory.StartNew(()=>
            { 
               
                try
                {

                    _containerUploadHandler = _syncronizationHandlerFactory.GetAssetContainerUploadHandler(_cancellationToken.Token);

                    // Same flow as the new-container upload, but it selects containers marked
                    // Modified.
                    IList<IAssetContainer> assetContainers = _assetDBController.FetchAssetContainersOnDataStatus(ModelEntities.LocalDataStatus.Modified, _zenmeRexClient.CurrentUserOrganizationId);

                    _containerUploadHandler.ProcessUploadAsync(null, assetContainers, false);

                    return true;

                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("Exception in ProcessModifiedContainersUpload", ex);
                    return false;
                }
            });

        }

       
        #endregion
    }

}
