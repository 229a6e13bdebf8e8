/*
 * Created-item entity: UTC creation and modified times, left default for folders, plus
 * move-marking fields.
 */
using System;

namespace MeasurementImportWcfService.FileSystemMonitor.Models.Interface
{
    public interface IFswAddEventEntity : IBaseFswEventEntity,IDisposable
    {
        DateTime CreationTime { get; set; }
        DateTime ModifiedTime { get; set; }
        Boolean IsMarkedForMove { get; set; }
        String MoveOldPath { get; set; }
    }
}
