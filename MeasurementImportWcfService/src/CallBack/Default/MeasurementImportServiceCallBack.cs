/*
 * Client-side callback object that forwards each entity received by OnCallback to
 * ImportProgressEvent subscribers; Dispose releases nothing.
 */
using ZenmeRex.Logger;
using MeasurementImportWcfService.CallBack.Interface;
using System;

namespace MeasurementImportWcfService.CallBack.Default
{
    public class MeasurementImportServiceCallBack:IMeasurementImportServiceCallBack
    {
        public MeasurementImportServiceCallBack()
        {
           
        }
        public event EventHandler<MeasurementImportCallBackEntity> ImportProgressEvent;
        public void OnCallback(MeasurementImportCallBackEntity entity)
        {
            // With no subscriber attached, the entity is simply dropped.
            ImportProgressEvent?.Invoke(this, entity);
        }
        public void Dispose()
        {
            
        }
    }
}
