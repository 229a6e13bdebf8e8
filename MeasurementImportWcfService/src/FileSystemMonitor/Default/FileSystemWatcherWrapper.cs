/*
 * Owns one FileSystemWatcher on a given folder, creating the folder first if missing, and
 * re-raises its events through its own events so FileSystemWatcherService depends only on
 * IFileSystemWatcherWrapper. Created, Changed and Deleted share RaiseCommonEvent, which dispatches
 * on ChangeType, while renames and errors have their own relays. Watching covers subfolders and
 * starts inside the constructor.
 */
using ZenmeRex.Logger;
using ZenmeRex.Utils.Interface;
using MeasurementImportWcfService.FileSystemMonitor.Interface;
using System.IO;

namespace MeasurementImportWcfService.FileSystemMonitor.Default
{
    public class FileSystemWatcherWrapper : IFileSystemWatcherWrapper
    {
        /// <summary>
        /// 64 KB is the largest buffer FileSystemWatcher accepts; a fuller buffer overflows and is
        /// reported through the Error event.
        /// </summary>
        const int BUFFER_SIZE = 65536;
        FileSystemWatcher _watcher;
        IFileUtilInstance _fileUtilInstance;
        public FileSystemWatcherWrapper(string watcherPath, IFileUtilInstance fileUtilInstance)
        {
            _fileUtilInstance = fileUtilInstance;
            _watcher = new FileSystemWatcher();
            // Must run before Path is set, since assigning a folder that does not exist throws; a
            // failed creation is only logged, so that assignment then throws.
            CheckAndCreateWatcherPathIfNotExists(watcherPath);
            _watcher.Path = watcherPath;
            _watcher.InternalBufferSize = BUFFER_SIZE;
            _watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;
            // "*" matches every name, so filtering by extension is left to the consumer.
            _watcher.Filter = "*";
            //This line is always required for accurite working fine please DO NOT remove
            _watcher.Changed += new FileSystemEventHandler(RaiseCommonEvent);
            _watcher.Created += new FileSystemEventHandler(RaiseCommonEvent);
            _watcher.Renamed += new RenamedEventHandler(RaiseRenameEvent);
            _watcher.Deleted += new FileSystemEventHandler(RaiseCommonEvent);
            _watcher.Error += new ErrorEventHandler(RaiseErrorEvent);
            // Events from every subfolder are reported, and their Name is relative to the watched
            // path.
            _watcher.IncludeSubdirectories = true;
            // Set last, so no event fires before the handlers and filters are in place.
            _watcher.EnableRaisingEvents = true;
        }
        private void CheckAndCreateWatcherPathIfNotExists(string watcherPath)
        {
            if (!_fileUtilInstance.DirectoryExists(watcherPath))
            {
                bool isCreated = _fileUtilInstance.CreateDirectory(watcherPath);
                if (isCreated)
                {
                    ZenmeRexLogger.Logger.LogDebug("Created Selmetra Connect folder inside document");
                }
                else
                {
                    ZenmeRexLogger.Logger.LogDebug("Selmetra connect folder creation failed");
                }
            }
        }

        /// <summary>
        /// Any other change type falls through without raising anything; renames arrive through
        /// RaiseRenameEvent instead.
        /// </summary>
        private void RaiseCommonEvent(object sender, FileSystemEventArgs e)
        {
            switch (e.ChangeType)
            {
                case WatcherChangeTypes.Created:
                    OnCreated?.Invoke(this, e);
                    break;
                case WatcherChangeTypes.Changed:
                    OnChanged?.Invoke(this, e);
                    break;
                case WatcherChangeTypes.Deleted:
                    OnDeleted?.Invoke(this, e);
                    break;
            }
        }
        private void RaiseRenameEvent(object sender, RenamedEventArgs e)
        {
            OnRenamed?.Invoke(this, e);
        }
        private void RaiseErrorEvent(object sender, ErrorEventArgs e)
        {
            OnError?.Invoke(this, e);
        }
        /// <summary>
        /// These stay null until subscribed, which is why every relay uses ?.Invoke.
        /// </summary>
        public event FileSystemEventHandler OnChanged;
        public event FileSystemEventHandler OnCreated;
        public event RenamedEventHandler OnRenamed;
        public event FileSystemEventHandler OnDeleted;
        public event ErrorEventHandler OnError;
    }
}
