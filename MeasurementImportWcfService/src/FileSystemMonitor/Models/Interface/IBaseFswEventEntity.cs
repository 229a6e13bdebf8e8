/*
 * Common shape of a queued watcher event: path, item name, change type and queue time, plus two
 * status flags that CreateFswEntity leaves false.
 */
using System;
using System.IO;

namespace MeasurementImportWcfService.FileSystemMonitor.Models.Interface
{
    public interface IBaseFswEventEntity: IDisposable
    {
        String FullPath { get; set; }
        WatcherChangeTypes ChangeType { get; set; }
        DateTime EventCreationTime { get; set; }
        String FileOrFolderName { get; set; }
        Boolean IsMarkedBySync { get; set; }
        Boolean IsFailedEntryProcessed { get; set; }
    }
}
