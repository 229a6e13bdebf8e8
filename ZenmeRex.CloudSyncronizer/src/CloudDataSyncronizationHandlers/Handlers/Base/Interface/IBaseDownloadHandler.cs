/*
 * Handles a whole list of downloaded measurement DTOs. The handler is disposable, so holders
 * should dispose it after use.
 */
using ZenmeRex.Services.WebApiClients;
using System;
using System.Collections.Generic;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface
{
    public interface IBaseDownloadHandler : IDisposable
    {
        void ProcessDownloadMeasurements(IList<MeasurementDto> measurementDtos);
    }
}
