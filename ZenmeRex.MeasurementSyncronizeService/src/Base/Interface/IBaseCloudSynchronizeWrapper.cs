/*
 * Declares the cloud sync wrapper contracts: a disposable base exposing a thread sleeper, an
 * in-progress flag and a sync entry point, and two derived interfaces that each add a cancel
 * request flag and a current-user-changed check.
 */
#region Using Directives

using System;
using ZenmeRex.Utils.Interface;

#endregion

namespace ZenmeRex.MeasurementSyncronizeService.Base.Interface
{
    public interface ICloudSynchronizeWrapper : IBaseCloudSynchronizeWrapper
    {
        bool RequestCancelOperation { get; set; }
        bool IsCurrentUserChanged();
    }

    public interface ISeriesReadingCloudSyncronizerWrapper : IBaseCloudSynchronizeWrapper
    {
        bool RequestCancelOperation { get; set; }
        bool IsCurrentUserChanged();
    }
    

    public interface IBaseCloudSynchronizeWrapper : IDisposable
    {
        IThreadSleeper ThreadSleeper { get; set; }
        bool IsSyncInProgress { get; set; }
        void SyncronizeData();
    }
}
