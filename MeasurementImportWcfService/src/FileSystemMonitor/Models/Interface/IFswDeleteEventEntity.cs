using System;

namespace MeasurementImportWcfService.FileSystemMonitor.Models.Interface
{
    /// <summary>
    /// A delete event; it carries only the fields of the shared base.
    /// </summary>
    public interface IFswDeleteEventEntity : IBaseFswEventEntity, IDisposable
    {
    }
}
