/*
 * Declares the contract surface of the import service: a duplex service interface whose callbacks
 * go to IMeasurementImportServiceCallBack, and data-contract enums carried in callback entities,
 * such as CallBackParameterType and ImportOperationStatus in MeasurementImportCallBackEntity.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using MeasurementImportWcfService.CallBack.Default;
using MeasurementImportWcfService.CallBack.Interface;

namespace MeasurementImportWcfService
{
    [DataContract]
    public enum CallBackParameterType
    {
        [EnumMember]
        CancellationTokenStatusEvent = 0,
        [EnumMember]
        ImportProgressEvent = 1,
        [EnumMember]
        MeasurementImport_DownloadExecuting = 2,
        [EnumMember]
        MeasurementImport_DownloadCompleted = 3,
        [EnumMember]
        ShowMeasurementImportCompleteMessage = 4,
    }

    /// <summary>
    /// Duplex contract: calls on a session can be answered later through OnCallback on the client's
    /// callback object.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IMeasurementImportServiceCallBack))]
    public interface IMeasurementImportService:IDisposable
    {
        [OperationContract]
        int Sum(int x, int y);
        /// <summary>
        /// Clients register and remove themselves by a guid string, which pairs these two
        /// operations.
        /// </summary>
        [OperationContract]
        void RegisterCallack(string guid);

        [OperationContract]
        void RemoveClientEntry(string guid);
    }

    /// <summary>
    /// Sent as MeasurementImportCallBackEntity.ImportStatus.
    /// </summary>
    [DataContract]
    public enum ImportOperationStatus
    {
        [EnumMember]
        InProgress = 0,
        [EnumMember]
        Idle = 1,
        [EnumMember]
        Error = 2,
    }

    /// <summary>
    /// Same signature as OnCallback, so a callback object's OnCallback can be bound to this
    /// delegate.
    /// </summary>
    public delegate void RaiseCallBackDelegate(MeasurementImportCallBackEntity entity);

    [DataContract]
    public enum SyncFilesListType
    {
        [EnumMember]
        AddQueue = 0,
        [EnumMember]
        DeleteQueue = 1,
    }

    [DataContract]
    public enum WcfRequests
    {
        [EnumMember]
        MeasurementImport,
    }
}
