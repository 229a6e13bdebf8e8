/*
 * Declares the per-user facade contract: sync one user's data under a CancellationToken, and check
 * whether that user has measurements to sync.
 */
#region Using Directives

using System.Threading;

#endregion

namespace ZenmeRex.MeasurementSyncronizeService.Base.Interface
{
    public interface IBaseCloudSyncronizerFacade
    {
        void SyncronizeData(string userId, CancellationToken cancellationToken);
        bool IsMeasurementsAvailableToSync(string userId);
    }
}
