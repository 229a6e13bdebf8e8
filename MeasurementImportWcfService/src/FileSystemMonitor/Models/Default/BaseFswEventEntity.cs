/*
 * Holds the data of one file system watcher event: the path and name it concerns, the kind of
 * change, when the event was created, and two status flags. Dispose does nothing here, and
 * subclasses override it.
 */
using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;
using System;
using System.IO;

namespace MeasurementImportWcfService.FileSystemMonitor.Models.Default
{
    public class BaseFswEventEntity : IBaseFswEventEntity
    {
        public string FullPath { get; set; }
        public WatcherChangeTypes ChangeType { get; set; }
        public DateTime EventCreationTime { get; set; }
        public string FileOrFolderName { get; set; }
        public bool IsMarkedBySync { get; set; }
        public bool IsFailedEntryProcessed { get; set; }

        public BaseFswEventEntity()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
