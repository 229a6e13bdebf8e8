/*
 * Contract for a delete handler that reads the delete queue.
 */
using System;

namespace MeasurementImportWcfService.FswRequestHandlers.Interface
{
    public interface IFswDeleteHandler:IDisposable
    {
        void FetchFswDeleteList();
    }
}
