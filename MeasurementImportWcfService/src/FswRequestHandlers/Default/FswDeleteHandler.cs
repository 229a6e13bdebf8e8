using ZenmeRex.Logger;
using MeasurementImportWcfService.FileSystemMonitor.Interface;
using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;
using MeasurementImportWcfService.FswRequestHandlers.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeasurementImportWcfService.FswRequestHandlers.Default
{
    using ZenmeRex.MeasurementImport.Interface;
    using ZenmeRex.ModelEntities;
    using ZenmeRex.ModelEntities.FileManagement.Default;
    using ZenmeRex.ModelEntities.FileManagement.Interface;
    using ZenmeRex.Utils;
    using MeasurementImportWcfService.FileSystemMonitor.Models.Default;
    using System.IO;
    using WcfServiceHelpers.MeasurementImport.DataService.Interface;

    /// <summary>
    /// Turns queued file system delete events into database updates, telling true deletes apart
    /// from moves, skip-table entries and paths the measurement table never held.
    /// </summary>
    public class FswDeleteHandler : BaseFswHandler, IFswDeleteHandler
    {
        private readonly IMeasurementDelete _measurementDelete;

        public FswDeleteHandler(IMeasurementImport measImport,
                                IMeasurementDelete measurementDelete,
                                IFileSystemWatcherService fileSystemWatcherService,
                                List<IBaseFswEventEntity> failedFswRequestEntries,
                                IMeasurementImportDataService dataService)
                                : base(measImport, fileSystemWatcherService, failedFswRequestEntries, dataService)
        {
            _measurementDelete = measurementDelete;
        }

        /// <summary>
        /// Get delete and move entries based on the conditions
        /// 
        /// If an entry is present in the skip table then
        ///         add it to the skip table entries and delete it from the skip table
        /// else if an entry is not present in the measurement detail table then
        ///         add it to the non existing entries
        /// else
        ///         if the entry is present in _fileSystemWatcherService.FswAddRenameList with the same creation time and name
        ///             add the entry to the move entries
        ///         else
        ///             add the entry to the delete entries
        /// 
        /// </summary>
        /// <returns>Item1 - Delete entries , Item2 - Move entries , Item3 - Entries which are not present in Measurement table , Item4 - Skip table entries</returns>
        private Tuple<List<string>, List<string>, List<string>, List<string>> GetDeleteAndMoveEntries()
        {
            var result = Tuple.Create(new List<string>(), new List<string>(), new List<string>(), new List<string>());
            List<string> moveEntries = new List<string>();
            List<string> deleteEntriesExceptMove = new List<string>();
            List<string> nonExistEntries = new List<string>();
            List<string> skipTableEntries = new List<string>();
            try
            {
                // Iterates over a snapshot so the handlers can remove entries from FswDeleteList
                // without breaking enumeration.
                foreach (var deletedEntry in _fileSystemWatcherService.FswDeleteList.ToList())
                {
                    // The skip table is fetched again for each entry because
                    // ProcessSkipTableEntries deletes matching rows as it goes.
                    var skipTableList = _dataService.FetchFswSkipTableList();
                    // An entry found in the skip table is consumed there and gets no further
                    // delete or move handling.
                    if (skipTableList == null || !skipTableList.Any() || !ProcessSkipTableEntries(skipTableEntries, deletedEntry, skipTableList))
                    {
                        if (_dataService.IsGivenPathAvailableInMeasurementDetailTable(deletedEntry.FullPath))
                        {
                            ProcessMoveEntries(moveEntries, deleteEntriesExceptMove, deletedEntry);
                        }
                        else
                        {
                            nonExistEntries.Add(deletedEntry.FullPath);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception stops classification, and only the entries sorted before it are
                // returned, so the rest stay in FswDeleteList for a later pass.
                ZenmeRexLogger.Logger.LogException("Exception in MarkMoveEntries", e);
            }

            result.Item1.AddRange(deleteEntriesExceptMove);
            result.Item2.AddRange(moveEntries);
            result.Item3.AddRange(nonExistEntries);
            result.Item4.AddRange(skipTableEntries);
            return result;

        }

        /// <summary>
        /// In case if there are no entries where deleted files are renamed for moving
        /// we anyway need to delete those entries
        /// </summary>
        /// <param name="moveEntries"></param>
        /// <param name="deleteEntriesExceptMove"></param>
        /// <param name="deletedEntry"></param>
        private void ProcessMoveEntries(List<string> moveEntries, List<string> deleteEntriesExceptMove, IBaseFswEventEntity deletedEntry)
        {
            // Only the file-match branch sets this flag, so a folder match is still added to the
            // delete list too; FetchFswDeleteList later removes it again because it also sits in
            // the move list.
            var isMarkedForMove = false;
            // A snapshot is needed because HandleMovedFolder removes items from FswAddRenameList
            // during this loop.
            foreach (var addEntity in _fileSystemWatcherService.FswAddRenameList.ToList())
            {
                if (addEntity is IFswAddEventEntity fswAddEntity)
                {
                    //Below validation is done to handle folder rename
                    if (FileUtils.IsDirectory(fswAddEntity.FullPath) && fswAddEntity.FileOrFolderName == deletedEntry.FileOrFolderName)
                    {
                        HandleMovedFolder(deletedEntry, fswAddEntity);
                        moveEntries.Add(deletedEntry.FullPath);
                    }
                    else
                    {
                        // Creation time comes from the database record, since the deleted file can
                        // no longer be read on disk.
                        var fileCreationTime = _dataService.GetFileCreationTime(deletedEntry.FullPath);
                        // A file counts as moved only when both name and creation time match an
                        // add event. For example, a.csv created at 10:00 that is deleted and then
                        // added elsewhere with the same time is a move.
                        if (fswAddEntity.CreationTime == fileCreationTime && fswAddEntity.FileOrFolderName == deletedEntry.FileOrFolderName)
                        {
                            var entity = _fileSystemWatcherService.FswAddRenameList.FirstOrDefault(x => x is IFswAddEventEntity addEventEntity && addEventEntity.CreationTime == fileCreationTime && x.FileOrFolderName == deletedEntry.FileOrFolderName) as IFswAddEventEntity;
                            if (entity != null)
                            {
                                // The lookup above only confirms that a match exists; the entity
                                // actually flagged is the one in the current loop iteration.
                                entity = fswAddEntity;
                                entity.IsMarkedForMove = true;
                                entity.MoveOldPath = deletedEntry.FullPath;
                                moveEntries.Add(deletedEntry.FullPath);
                                isMarkedForMove = true;
                                //break is used to terminate foreach loop if condition is met
                                break;
                            }
                        }
                    }
                }
            }

            // The Exists check keeps a path from being listed twice when the same path appears in
            // several delete events.
            if (!isMarkedForMove && !deleteEntriesExceptMove.Exists(x => x.Equals(deletedEntry.FullPath)))
            {
                deleteEntriesExceptMove.Add(deletedEntry.FullPath);
            }
        }

        /// <summary>
        /// Returns true and deletes the skip-table row when the deleted path was recorded there, so
        /// each skip record suppresses one delete event.
        /// </summary>
        private bool ProcessSkipTableEntries(List<string> syncTableEntries, IBaseFswEventEntity deletedEntry, List<IFswSkipTable> skipTableEntries)
        {
            if (skipTableEntries.Exists(x => x.FilePath == deletedEntry.FullPath))
            {
                syncTableEntries.Add(deletedEntry.FullPath);
                IFswSkipTable file = new FswSkipTable();
                file.FilePath = deletedEntry.FullPath;
                file.SyncFilesListType = SyncFilesListType.DeleteQueue;
                _dataService.DeleteFromFswSkipTable(new List<IFswSkipTable> { file });
                return true;
            }

            return false;
        }

        /// <summary>
        /// While renaming folder ,we need to rename the folder path present in db
        /// Also we need to rename child file paths corresponding to renamed folder
        /// </summary>
        /// <param name="deletedEntry"></param>
        /// <param name="addEntity"></param>
        private void HandleMovedFolder(IBaseFswEventEntity deletedEntry, IFswAddEventEntity addEntity)
        {
            // The enumeration reads the new folder on disk and throws if it has already been
            // removed again; that exception propagates to GetDeleteAndMoveEntries.
            var filePathsList = Directory.GetFiles(addEntity.FullPath, "*", SearchOption.AllDirectories).ToList();
            var childFilePaths = _dataService.GetChildFilePathAndCreationTIme(deletedEntry.FullPath);
            List<IBaseFswEventEntity> failedImportFileList = new List<IBaseFswEventEntity>();
            if (childFilePaths.Any())
            {
                foreach (var childFilePath in childFilePaths)
                {
                    var fileName = FileUtils.GetFileName(childFilePath.FilePath);
                    // Matching uses only the end of the name, so one database child can match
                    // several files; creation time below narrows this down.
                    var tempFilePaths = filePathsList.Where(x => x.EndsWith(fileName)).ToList();
                    foreach (var filePath in tempFilePaths.ToList()) // use tolist here to avoid InvalidOperationException: Collection was modified; enumeration operation may not execute.
                    {
                        var creationTime = FileUtils.GetCreationTime(filePath);
                        if (childFilePath.CreationTime == creationTime)
                        {
                            var originalFileName = childFilePath.OriginalName;
                            var currentOriginalFileName = _dataService.PrepareOriginalFileName(filePath);
                            var isFcCloudPath = _dataService.CheckIfPathBelongsToAnyofTheLoggedInUserFcCloudFolder(filePath);
                            var isTobeMarkedAsDelete = _dataService.IsMovedPathTobeMarkedAsDelete(childFilePath.FilePath, filePath);
                            // A file moved out of a cloud folder into a non-cloud one and then
                            // back is imported again as new rather than having its path updated.
                            if (_dataService.CheckIfPathIsMovedFromFcToNonFc(childFilePath.FilePath)
                                && _dataService.IsOldPathMovedFromNonFcToFcCloudFolder(childFilePath.FilePath, filePath))
                            {
                                var fcCloudMeasurement = isFcCloudPath ? FcCloudMeasurement.Yes : FcCloudMeasurement.No;
                                var userId = _dataService.GetUserIdOnPath(filePath);
                                var result = ImportMeasurement(filePath, currentOriginalFileName, fcCloudMeasurement, userId);
                                if (result != ImportFileResult.Success)
                                {
                                    failedImportFileList.Add(CreateFailedImportEntity(filePath));
                                }
                            }
                            else
                            {
                                _dataService.UpdateMovedPath(childFilePath.FilePath, filePath, originalFileName, currentOriginalFileName, isFcCloudPath, isTobeMarkedAsDelete);
                            }

                            // The folder add event is consumed once any child matches, so the
                            // rename handler does not import it again.
                            _fileSystemWatcherService.FswAddRenameList.RemoveAll(x => x.FullPath == addEntity.FullPath);
                        }
                    }
                }
            }

            // Failed imports are queued on the shared retry list as add events that carry only the
            // path.
            _failedFswRequestEntries.AddRange(failedImportFileList);
        }

        private IBaseFswEventEntity CreateFailedImportEntity(string fullPath)
        {
            IBaseFswEventEntity createEntity = new FswAddEventEntity();
            createEntity.FullPath = fullPath;
            return createEntity;
        }

        /// <summary>
        /// Segregate the delete entries provided in the list 
        /// based on the user type(Fc cloud/non FC Cloud)
        /// </summary>
        /// <param name="deleteEntries"></param>
        /// <returns>Returns fc cloud and non fc cloud entries after segregation</returns>
        private Tuple<List<string>, List<string>> SegregateDeleteEntriesBasedOnFcCloud(List<string> deleteEntries)
        {
            List<string> FcCloudEntries = new List<string>();
            List<string> NonFcCloudEntries = new List<string>();
            var allUsersDict = _dataService.GetAllUsersFcCloudFolderPath();
            //Seggregating FC cloud and non FC cloud entries
            deleteEntries.ForEach(x =>
            {
                // A prefix match on any user's cloud folder path counts as cloud, so a sibling
                // folder whose name starts with the same text also matches.
                if (allUsersDict.Values.Any(y => x.StartsWith(y)))
                {
                    FcCloudEntries.Add(x);
                }
                else
                {
                    NonFcCloudEntries.Add(x);
                }
            });

            return Tuple.Create(FcCloudEntries, NonFcCloudEntries);
        }
        public void Dispose()
        {
        }

        /// <summary>
        /// After construction of delete list,this method process the entries in the delete list
        /// according to the conditions 
        /// </summary>
        public void FetchFswDeleteList()
        {
            var deleteAndMoveEntries = GetDeleteAndMoveEntries();
            var moveEntries = deleteAndMoveEntries.Item2;
            var deleteEntries = deleteAndMoveEntries.Item1;
            var nonExistEntries = deleteAndMoveEntries.Item3;
            var skipTableEntries = deleteAndMoveEntries.Item4;

            // Move entries leave the delete list before any delete status is written, so a moved
            // measurement is never marked deleted.
            _fileSystemWatcherService.FswDeleteList.RemoveAll(x => moveEntries.Exists(y => y.Equals(x.FullPath)));
            deleteEntries.RemoveAll(x => moveEntries.Exists(y => y.Equals(x)));

            try
            {
                // An early return still runs the finally block, so processed entries are always
                // cleared.
                if (!deleteEntries.Any())
                {
                    return;
                }

                var segregatedList = SegregateDeleteEntriesBasedOnFcCloud(deleteEntries);

                if (segregatedList.Item1.Any())
                {
                    //Fc cloud measurements to be marked for delete
                    _measurementDelete.UpdateDeleteStatus(segregatedList.Item1, true);
                }
                if (segregatedList.Item2.Any())
                {
                    //Non Fc cloud measurements to be marked for delete
                    _measurementDelete.UpdateDeleteStatus(segregatedList.Item2, false);
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Exception in FetchFswDeleteList", e);
                // Delete entries stay in FswDeleteList so the update is tried again on a later pass.
                deleteEntries.Clear();
            }
            finally
            {
                // Every classified path is cleared, except delete entries whose update calls threw;
                // those stay queued and are retried.
                _fileSystemWatcherService.FswDeleteList.RemoveAll(x => moveEntries.Contains(x.FullPath));
                _fileSystemWatcherService.FswDeleteList.RemoveAll(x => deleteEntries.Contains(x.FullPath));
                _fileSystemWatcherService.FswDeleteList.RemoveAll(x => nonExistEntries.Contains(x.FullPath));
                _fileSystemWatcherService.FswDeleteList.RemoveAll(x => skipTableEntries.Contains(x.FullPath));
            }
        }
    }
}
