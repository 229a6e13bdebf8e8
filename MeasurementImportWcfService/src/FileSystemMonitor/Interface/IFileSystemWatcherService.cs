/*
 * Exposes the two queues a watcher service fills, add/rename entities and delete entities, and a
 * Dispose to stop filling them.
 */
using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;
using System;
using System.Collections.Generic;

namespace MeasurementImportWcfService.FileSystemMonitor.Interface
{
    public interface IFileSystemWatcherService : IDisposable
    {
        List<IBaseFswEventEntity> FswAddRenameList { get; set; }
        List<IBaseFswEventEntity> FswDeleteList { get; set; }
    }
}
