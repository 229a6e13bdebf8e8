/*
 * Contract for the wrapper that callers use: two progress events relayed from service callbacks,
 * plus user-change notification, shutdown by guid and a data migration rerun.
 */
using System;
using DataMigrationWCFService.CallBack;
using MeasurementImportWcfService.CallBack.Default;

namespace WCFClient.Interfaces
{
    public interface IWcfClientWrapper
    {
        event EventHandler<MeasurementImportCallBackEntity> ImportProgressEvent;
        event EventHandler<DataMigrationCallBackEntity> DataMigrationProgressEvent;
        void NotifyUserChange(bool isUserChanged);
        void CloseAndDisposeClient(string guid);
        void ReRunDataMigration();
    }
}
