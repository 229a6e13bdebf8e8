/*
 * Handles one queued add or rename entity, also given the entity queued right after it.
 */
using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;
using System;

namespace MeasurementImportWcfService.FswRequestHandlers.Interface
{
    public interface IFswAddHandler:IDisposable
    {
        void ProcessRequests(IBaseFswEventEntity fswEntity, IBaseFswEventEntity ImmediateNextRequestOfCurrentProcessingRequest);
    }
}
