/*
 * Contract for an object that runs an import and can be disposed.
 */
using System;

namespace MeasurementImportWcfService.MeasurementImportServiceWrapper.Interface
{
    public interface IImportServiceWrapper: IDisposable
    {
        void PerformImport();
    }
}
