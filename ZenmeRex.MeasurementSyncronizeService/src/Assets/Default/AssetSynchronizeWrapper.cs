/*
 * Runs the container and asset facades as a pair. StartAssetTasks creates new facades and calls
 * SyncronizeData on the container facade first, then on the asset facade. The other methods
 * forward cancel, dispose-instance, create-instances and dispose calls to both in the same order.
 * The facade fields are null until StartAssetTasks has run.
 */
using ZenmeRex.Logger;
using System;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    public class AssetSynchronizeWrapper : IAssetSynchronizeWrapper, IDisposable
    {
        public AssetSynchronizeWrapper()
        {

        }
        ContainerFacade _containerFacade;
        AssetFacade _assetFacade;
        public void StartAssetTasks()
        {
            // Each start builds new facades, replacing any created by an earlier call.
            _containerFacade = new ContainerFacade();
            _assetFacade = new AssetFacade();
            
            _containerFacade.SyncronizeData();
            _assetFacade.SyncronizeData();
        }

        public void WaitForInnerAssetTasksToFinish()
        {
            try
            {
                // If the container facade throws, the asset facade's CancelTask is skipped; the
                // exception is only logged.
                _containerFacade.CancelTask();
                _assetFacade.CancelTask();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in WaitForInnerAssetTasksToFinish:", ex);
            }
        }
        public void DisposeAssetInstances()
        {
            // No try/catch here: an exception from the first call propagates and skips the second.
            _containerFacade.DisposeInstance();
            _assetFacade.DisposeInstance();
        }
        public void CreateAllFacadeInstances()
        {
            // Rebuilds the collaborators of both facades, container first.
            _containerFacade.CreateInstances();
            _assetFacade.CreateInstances();
        }

        public void Dispose()
        {
            try
            {
                // Both facades are disposed inside one try; a throw from the first leaves the
                // second undisposed and is only logged.
                _containerFacade.Dispose();
                _assetFacade.Dispose();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in DisposeAssets", ex);
            }
        }
    }
  

}
