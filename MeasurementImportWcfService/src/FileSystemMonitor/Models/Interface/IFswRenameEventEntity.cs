/*
 * Renamed-item entity holding the previous full path and name, plus an add-marking flag.
 */
using System;

namespace MeasurementImportWcfService.FileSystemMonitor.Models.Interface
{
    public interface IFswRenameEventEntity:IBaseFswEventEntity,IDisposable
    {
        String OldPath { get; set; }
        String OldFileName { get; set; }
        Boolean IsMarkedForAdd { get; set; }
    }
}
