/*
 * Event surface of a file-system watcher, letting consumers subscribe without holding a
 * FileSystemWatcher itself.
 */
using System.IO;

namespace MeasurementImportWcfService.FileSystemMonitor.Interface
{
    public interface IFileSystemWatcherWrapper
    {
        event FileSystemEventHandler OnChanged;
        event FileSystemEventHandler OnCreated;
        event RenamedEventHandler OnRenamed;
        event FileSystemEventHandler OnDeleted;
        event ErrorEventHandler OnError;
    }
}
