/*
 * Declares the lifecycle steps of asset sync: creating facades, starting tasks, waiting for them
 * and disposing instances.
 */
namespace ZenmeRex.MeasurementSyncronizeService.Assets
{
    public interface IAssetSynchronizeWrapper
    {
        void StartAssetTasks();
        void WaitForInnerAssetTasksToFinish();
        void DisposeAssetInstances();
        void CreateAllFacadeInstances();
    }
}
