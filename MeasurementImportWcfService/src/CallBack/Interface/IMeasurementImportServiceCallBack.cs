/*
 * Callback contract the service calls on the client, paired with an event so client code can
 * observe each pushed progress entity.
 */
using MeasurementImportWcfService.CallBack.Default;
using System;
using System.ServiceModel;

namespace MeasurementImportWcfService.CallBack.Interface
{
    public interface IMeasurementImportServiceCallBack:IDisposable
    {
        /// <summary>
        /// One-way, so the service does not wait for the client to handle the callback.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnCallback(MeasurementImportCallBackEntity entity);

        event EventHandler<MeasurementImportCallBackEntity> ImportProgressEvent;
    }
}
