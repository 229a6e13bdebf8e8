/*
 * Turns file-system watcher events into queued entities that other code drains: creates and
 * renames go to FswAddRenameList, deletes to FswDeleteList. The handlers attach in the
 * constructor, and each one drops its event while IsDMInProgress() is true, when the path is
 * outside the logged-in users' mail-id folders as judged by the data service, or when the
 * extension filters reject it. CreateFswEntity builds the subtype for the change type and stamps
 * the path, name and local queue time. Dispose detaches the handlers, then empties and nulls both
 * lists.
 */
using ZenmeRex.Logger;
using ZenmeRex.Utils.Interface;
using MeasurementImportWcfService.FileSystemMonitor.Interface;
using MeasurementImportWcfService.FileSystemMonitor.Models.Default;
using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WcfServiceHelpers.MeasurementImport.DataService.Interface;

namespace MeasurementImportWcfService.FileSystemMonitor.Default
{
    public class FileSystemWatcherService : IFileSystemWatcherService
    {
        /// <summary>
        /// Extensions a created file must have to be queued, compared in lower case.
        /// </summary>
        String[] extensions = { ".is2", ".is3", ".jpg", ".jpeg", ".bmp", ".png", ".mp4", ".avi", ".as2" };
        /// <summary>
        /// Extensions whose renames and deletes are ignored.
        /// </summary>
        String[] _specialExtension = { ".is2-sv", ".is2-tmp" };
        IFileSystemWatcherWrapper _fswWrapper;
        IMeasurementImportDataService _dataService;
        IFileUtilInstance _fileUtilInstance;
        /// <summary>
        /// StartWatching runs last, so both lists and the data service exist before any handler can
        /// fire.
        /// </summary>
        public FileSystemWatcherService(IMeasurementImportDataService dataService, IFileSystemWatcherWrapper fswWrapper, IFileUtilInstance fileUtilInstance)
        {
            _fileUtilInstance = fileUtilInstance;
            _fswWrapper = fswWrapper;
            FswAddRenameList = new List<IBaseFswEventEntity>();
            FswDeleteList = new List<IBaseFswEventEntity>();
            _dataService = dataService;
            StartWatching();
        }

        public List<IBaseFswEventEntity> FswAddRenameList { get; set; }
        public List<IBaseFswEventEntity> FswDeleteList { get; set; }

        private bool CheckIfEventIsFallingInValidLocation(String path)
        {
            return _dataService.CheckIfPathBelongsToAnyofTheLoggedInUserMailIdFolder(path);
        }
        private bool CheckIfExtensionIsSupported(String filePath)
        {
            // GetExtension keeps the dot and ToLower makes the check case-insensitive: "scan.IS2"
            // gives ".is2", while a name without an extension gives "" and never matches.
            string extension = (Path.GetExtension(filePath) ?? string.Empty).ToLower();
            if (extensions.Any(extension.Equals))
                return true;
            else
                return false;
        }
        private bool CheckIfExtensionFallsUnderSpecialExtensionIgnoreList(String filePath)
        {
            string extension = (Path.GetExtension(filePath) ?? string.Empty).ToLower();
            if (_specialExtension.Any(extension.Equals))
                return true;
            else
                return false;
        }
        private void OnError(object sender, ErrorEventArgs e)
        {
            ZenmeRexLogger.Logger.LogDebug("File System Watcher Error:" + e?.GetException()?.Message);
        }
        private void OnDeleted(object sender, FileSystemEventArgs e)
        {
            // Checks are ordered so the null and empty tests run before the path is passed to the
            // data service.
            if (_fileUtilInstance.IsDMInProgress() || e == null || string.IsNullOrEmpty(e.FullPath) || !CheckIfEventIsFallingInValidLocation(e.FullPath) || CheckIfExtensionFallsUnderSpecialExtensionIgnoreList(e.FullPath))
                return;
            IBaseFswEventEntity entity = CreateFswEntity(e);
            FswDeleteList.Add(entity);
        }

        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            // Unlike creates, renames are not checked against the supported-extension list, only
            // against the ignore list.
            if (_fileUtilInstance.IsDMInProgress() || !CheckIfEventIsFallingInValidLocation(e.FullPath) || CheckIfExtensionFallsUnderSpecialExtensionIgnoreList(e.FullPath))
                return;
            IBaseFswEventEntity entity = CreateFswEntity(e);
            FswAddRenameList.Add(entity);
        }

        /// <summary>
        /// Creates are not checked against the ignore list, but ".is2-sv" and ".is2-tmp" are not in
        /// the supported list either, so such files are dropped anyway.
        /// </summary>
        private void OnCreated(object sender, FileSystemEventArgs e)
        {
            if (_fileUtilInstance.IsDMInProgress() || e == null || String.IsNullOrEmpty(e.FullPath) || !CheckIfEventIsFallingInValidLocation(e.FullPath))
                return;

            // Files with an unsupported extension are ignored; folders always proceed
            if (!_fileUtilInstance.IsDirectory(e.FullPath) && !CheckIfExtensionIsSupported(e.FullPath))
                return;

            IBaseFswEventEntity entity = CreateFswEntity(e);
            FswAddRenameList.Add(entity);
        }

        private void StartWatching()
        {
            _fswWrapper.OnChanged += new FileSystemEventHandler(OnChanged);
            _fswWrapper.OnCreated += new FileSystemEventHandler(OnCreated);
            _fswWrapper.OnRenamed += new RenamedEventHandler(OnRenamed);
            _fswWrapper.OnDeleted += new FileSystemEventHandler(OnDeleted);
            _fswWrapper.OnError += new ErrorEventHandler(OnError);
        }
        /// <summary>
        /// Created entities get UTC creation and write times only for files, so folders keep
        /// default times; renames record the old path and name, and any other change type gets a
        /// plain BaseFswEventEntity.
        /// </summary>
        private IBaseFswEventEntity CreateFswEntity(FileSystemEventArgs e)
        {
            IBaseFswEventEntity entity = null;
            switch(e.ChangeType)
            {
                case WatcherChangeTypes.Created:
                    entity = new FswAddEventEntity();
                    if (!_fileUtilInstance.IsDirectory(e.FullPath))
                    {
                        (entity as FswAddEventEntity).CreationTime = _fileUtilInstance.GetCreationTimeInUtc(e.FullPath);
                        (entity as FswAddEventEntity).ModifiedTime = _fileUtilInstance.GetLastWriteTimeInUtc(e.FullPath);
                    }
                    break;
                case WatcherChangeTypes.Deleted:
                    entity = new FswDeleteEventEntity();
                    break;
                case WatcherChangeTypes.Renamed:
                    entity = new FswRenameEventEntity() { OldPath = (e as RenamedEventArgs).OldFullPath, OldFileName = (e as RenamedEventArgs).OldName };
                    break;
                default:
                    entity = new BaseFswEventEntity();
                    break;
            }
            entity.ChangeType = e.ChangeType;
            entity.FullPath = e.FullPath;
            entity.FileOrFolderName = ExtractFileName(e.Name);
            // Local time, unlike the UTC file times stored for created files.
            entity.EventCreationTime = DateTime.Now;
            return entity;
        }
        private String ExtractFileName(String path)
        {
            string itemName = String.Empty;
            try
            {
                // The start index is one past the last backslash: for "user\sub\a.is2" that is 9,
                // and with no backslash -1 + 1 gives 0; a null name throws here, and the catch
                // returns an empty string.
                itemName = _fileUtilInstance.Substring(path, path.LastIndexOf("\\") + 1);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Exception in ExtractFileName", e);
            }
            return itemName;
        }
        /// <summary>
        /// Attached so Changed events raised by the wrapper, from its LastWrite and LastAccess
        /// filters, are consumed and ignored.
        /// </summary>
        private void OnChanged(object sender, FileSystemEventArgs e)
        {
        }
        /// <summary>
        /// Removing handlers with fresh delegate instances works because delegates compare equal by
        /// target and method; after this the lists are null, so any later read of them throws.
        /// </summary>
        public void Dispose()
        {
            // Handlers are detached before the lists are set to null, so later events are not delivered here.
            _fswWrapper.OnChanged -= new FileSystemEventHandler(OnChanged);
            _fswWrapper.OnCreated -= new FileSystemEventHandler(OnCreated);
            _fswWrapper.OnRenamed -= new RenamedEventHandler(OnRenamed);
            _fswWrapper.OnDeleted -= new FileSystemEventHandler(OnDeleted);
            _fswWrapper.OnError -= new ErrorEventHandler(OnError);
            FswAddRenameList.Clear();
            FswDeleteList.Clear();
            FswAddRenameList = null;
            FswDeleteList = null;
        }
    }
}
