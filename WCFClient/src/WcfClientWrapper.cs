/*
 * Owns three duplex clients (measurement import, data migration and asset) behind one object. The
 * constructor builds them in that order with one shared guid, and the callback objects' progress
 * events are re-raised as this class's own events. When a client cannot reach its endpoint, the
 * host process is started if it is not already running. The client is then rebuilt through
 * CreateNewClientChannel, which calls the same creation method again. Failures during creation and
 * in NotifyUserChange are logged and not rethrown.
 */
using System;
using System.Diagnostics;
using ZenmeRex.Logger;
using ZenmeRex.Utils;
using MeasurementImportWcfService.CallBack.Default;
using MeasurementImportWcfService.CallBack.Interface;
using System.ServiceModel;
using WCFClient.Interfaces;
using DataMigrationWCFService.CallBack;
using DataMigrationWCFService.CallBack.Interface;

namespace WCFClient
{
    public class WcfClientWrapper : IWcfClientWrapper
    {
        /// <summary>
        /// One retry budget, shared by both creation methods for the wrapper's lifetime. Starting
        /// at 1, the first EndpointNotFoundException in either method drops it to 0, so any later
        /// one, in the same method or the other, is only logged.
        /// </summary>
        private int _retryCount = 1;
        /// <summary>
        /// Keys for CreateNewClientChannel; any other string makes it do nothing.
        /// </summary>
        public const string IMPORT_SERVICE_CLIENT = "ImportServiceClient";
        public const string ASSET_SERVICE_CLIENT = "AssetServiceClient";
        public const string DATAMIGRATION_SERVICE_CLIENT = "DataMigrationServiceClient";

        public WcfClientWrapper(string guid)
        {
            // Set before the clients are created, because the import and data migration
            // constructors register this guid with their services.
            _importServiceClientGuid = guid;
            CreateMeasurementImportServiceClient();
            DataMigrationServiceClient();
            CreateAssetServiceClient();
        }

        public event EventHandler<MeasurementImportCallBackEntity> ImportProgressEvent;
        public event EventHandler<DataMigrationCallBackEntity> DataMigrationProgressEvent;

        private WcfClientClass _importServiceClient;
        private AssetClient _assetClient;
        private string _importServiceClientGuid;
        private DataMigrationClient _dataMigrationClient;

        private void CallBack_ImportProgressEvent(object sender, MeasurementImportCallBackEntity e)
        {
            // Re-raises the event with the callback's own sender; with no subscribers, the
            // null-conditional makes this a no-op.
            ImportProgressEvent?.Invoke(sender, e);
        }
        private void CallBack_DataMigrationProgressEvent(object sender, DataMigrationCallBackEntity e)
        {
            DataMigrationProgressEvent?.Invoke(sender, e);
        }

        private void CreateAssetServiceClient()
        {
            ZenmeRexLogger.Logger.LogDebug("Start " + nameof(CreateAssetServiceClient));
            InstanceContext instanceContext = new InstanceContext(new AssetWcfService.CallBack.Default.AssetServiceCallBack());
            _assetClient = new AssetClient(instanceContext);
            ZenmeRexLogger.Logger.LogDebug(nameof(CreateAssetServiceClient) + " Complete");
        }

        private void DataMigrationServiceClient()
        {
            ZenmeRexLogger.Logger.LogDebug("Start " + nameof(DataMigrationServiceClient));
            // The handler is attached before the client is constructed, so any callback arriving
            // once registration succeeds is already relayed.
            DataMigrationWCFService.CallBack.DataMigrationServiceCallBack dataMigrationServiceCallBack = new DataMigrationWCFService.CallBack.DataMigrationServiceCallBack();
            ((IDataMigrationServiceCallBack)dataMigrationServiceCallBack).DataMigrationProgressEvent += CallBack_DataMigrationProgressEvent;
            InstanceContext instanceContext = new InstanceContext(dataMigrationServiceCallBack);
            try
            {
                _dataMigrationClient = new DataMigrationClient(instanceContext, _importServiceClientGuid);
            }
            catch (EndpointNotFoundException ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(DataMigrationServiceClient) + ": EndpointNotFoundException", ex);
                // Traced with _retryCount = 1: the count drops to 0, the host is started if
                // absent, and CreateNewClientChannel aborts the old client and re-enters this
                // method. If that attempt also fails, the loop there sees 0 and only logs, and
                // then this loop exits.
                while (_retryCount > 0)
                {
                    _retryCount--;
                    ZenmeRexLogger.Logger.LogDebug(nameof(DataMigrationServiceClient) + ": Retry count: " + _retryCount.ToString());
                    StartFcServiceHost();
                    CreateNewClientChannel(DATAMIGRATION_SERVICE_CLIENT);
                }
            }
            catch (CommunicationObjectFaultedException ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(DataMigrationServiceClient) + ": CommunicationObjectFaultedException", ex);
                // A faulted channel cannot be reused, so the client is aborted and rebuilt; this
                // branch does not consume _retryCount.
                CreateNewClientChannel(DATAMIGRATION_SERVICE_CLIENT);
            }
            catch (Exception ex)
            {
                // Any other failure is only logged, leaving _dataMigrationClient as it was, which
                // is null on first creation.
                ZenmeRexLogger.Logger.LogException(DATAMIGRATION_SERVICE_CLIENT, ex);
            }
            ZenmeRexLogger.Logger.LogDebug(nameof(DataMigrationServiceClient) + " Complete");
        }

        private void StartFcServiceHost()
        {
            Process[] myProcess = Process.GetProcessesByName("FCServiceHost");
            // Launches the host only when no process with that name is running; the executable
            // path comes from FileUtils.
            if (myProcess != null && myProcess.Length == 0)
            {
                Process.Start(FileUtils.GetFcServiceHostFilePath());
            }
        }

        private void CreateNewClientChannel(string serviceClient)
        {
            // Each case aborts the existing client, if any, before creating a new one, since a
            // failed or faulted client cannot be reopened; the creation method then overwrites the
            // field.
            switch (serviceClient)
            {
                case IMPORT_SERVICE_CLIENT:
                {
                    _importServiceClient?.Abort();
                    CreateMeasurementImportServiceClient();
                    break;
                }
                case ASSET_SERVICE_CLIENT:
                {
                    _assetClient?.Abort();
                    CreateAssetServiceClient();
                    break;
                }
                case DATAMIGRATION_SERVICE_CLIENT:
                {
                    _dataMigrationClient?.Abort();
                    DataMigrationServiceClient();
                    break;
                }
            }
        }

        private void CreateMeasurementImportServiceClient()
        {
            ZenmeRexLogger.Logger.LogDebug("Start " + nameof(CreateMeasurementImportServiceClient));
            // The callback object that the InstanceContext built below wraps.
            MeasurementImportServiceCallBack callBack = new MeasurementImportServiceCallBack();
            ((IMeasurementImportServiceCallBack)callBack).ImportProgressEvent += CallBack_ImportProgressEvent;
            InstanceContext instanceContext = new InstanceContext(callBack);
            try
            {
                _importServiceClient = new WcfClientClass(instanceContext, _importServiceClientGuid);
            }
            catch (EndpointNotFoundException ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(CreateMeasurementImportServiceClient) + ": EndpointNotFoundException", ex);
                // Same single-retry pattern as the data migration client, drawing on the same
                // _retryCount.
                while (_retryCount > 0)
                {
                    _retryCount--;
                    ZenmeRexLogger.Logger.LogDebug(nameof(CreateMeasurementImportServiceClient) + ": Retry count: " + _retryCount.ToString());
                    StartFcServiceHost();
                    CreateNewClientChannel(IMPORT_SERVICE_CLIENT);
                }
            }
            catch (CommunicationObjectFaultedException ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(CreateMeasurementImportServiceClient) + ": CommunicationObjectFaultedException", ex);
                CreateNewClientChannel(IMPORT_SERVICE_CLIENT);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(CreateMeasurementImportServiceClient), ex);
            }
            ZenmeRexLogger.Logger.LogDebug(nameof(CreateMeasurementImportServiceClient) + " Complete");
        }

        public int Add(int x, int y)
        {
            // No error handling here: exceptions from the service call reach the caller.
            return _importServiceClient.Sum(x, y);
        }

        public void NotifyUserChange(bool isUserChanged)
        {
            try
            {
                _assetClient.NotifyUserChange(isUserChanged);
            }
            catch (EndpointNotFoundException ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(NotifyUserChange) + ": EndpointNotFoundException", ex);
                // The host is started and the asset client rebuilt, but this notification is not
                // resent; only later calls use the new client. Creating the asset client makes no
                // service call, so this is where its endpoint failures appear.
                StartFcServiceHost();
                CreateNewClientChannel(ASSET_SERVICE_CLIENT);
            }
            catch (CommunicationObjectFaultedException ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(NotifyUserChange) +": CommunicationObjectFaultedException", ex);
                CreateNewClientChannel(ASSET_SERVICE_CLIENT);
            }
            catch (Exception ex)
            {
                // Any other failure is logged and not rethrown.
                ZenmeRexLogger.Logger.LogException(nameof(NotifyUserChange), ex);
            }
        }

        public void CloseAndDisposeClient(string guid)
        {
            // Data migration is closed before import. Each client catches its own failures, so the
            // second close still runs when the first fails, and the null checks skip a client
            // whose creation failed.
            _dataMigrationClient?.CloseAndDisposeClient(guid);
            _importServiceClient?.CloseAndDisposeClient(guid);
        }

        public void ReRunDataMigration()
        {
            // Does nothing if the data migration client was never created; exceptions from the
            // call reach the caller.
            _dataMigrationClient?.ReRunDataMigration();
        }
    }
}
