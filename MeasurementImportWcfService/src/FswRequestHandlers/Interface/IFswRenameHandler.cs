/*
 * Contract for a handler that processes one queued rename entity.
 */
using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;
using System;

namespace MeasurementImportWcfService.FswRequestHandlers.Interface
{
    public interface IFswRenameHandler:IDisposable
    {
        void ProcessRenameRequests(IBaseFswEventEntity fswEntity);
    }
}
