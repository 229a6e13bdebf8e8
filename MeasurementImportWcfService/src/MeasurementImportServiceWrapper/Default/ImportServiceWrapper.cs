/*
 * Runs one import step each time the service loop calls PerformImport. When the file-system
 * watcher has pending add, rename or delete events, it reports status to clients, lets the delete
 * handler act, processes one add or rename event and reports status again. When nothing is pending
 * for six calls in a row, it asks the data service for stored measurement paths and queues them as
 * synthetic Created events. Status goes to clients through one shared
 * MeasurementImportCallBackEntity that each report overwrites. Clients whose channel has aborted
 * are dropped from the shared callback dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.Utils.Interface;
using MeasurementImportWcfService.CallBack.Default;
using MeasurementImportWcfService.CallBack.Interface;
using MeasurementImportWcfService.FileSystemMonitor.Interface;
using MeasurementImportWcfService.FileSystemMonitor.Models.Default;
using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;
using MeasurementImportWcfService.FswRequestHandlers.Interface;
using MeasurementImportWcfService.Helpers.ParameterHelper.Interface;
using MeasurementImportWcfService.MeasurementImportServiceWrapper.Interface;
using WcfServiceHelpers.MeasurementImport.DataService.Interface;
using ZenmeRex.MeasurementImport.Interface;

namespace MeasurementImportWcfService.MeasurementImportServiceWrapper.Default
{
    public class ImportServiceWrapper:IImportServiceWrapper, IDisposable
    {
        private readonly IFileUtilInstance _fileUtilInstance;

        private readonly IThreadSleeper _threadSleeper;

        /// <summary>
        /// One entity is reused for every report. Fields set in one pass stay until a later pass
        /// overwrites them, and it is sent to clients by reference on each callback.
        /// </summary>
        private MeasurementImportCallBackEntity entity = new MeasurementImportCallBackEntity();

        /// <summary>
        /// Counts consecutive PerformImport calls that found both watcher lists empty. Any pending
        /// event resets it to 0.
        /// </summary>
        private int _fallBackTimer;

        private IFileSystemWatcherService _watcherService;
        private IMeasurementDelete _measDelete;
        private IMeasurementImportDataService _dataService;
        private IFswAddHandler _fswAddHandler;
        private IFswDeleteHandler _fswDeleteHandler;
        private IFswRenameHandler _fswRenameHandler;
        /// <summary>
        /// Comes from the constructor parameter. Entries flagged IsFailedEntryProcessed are skipped
        /// when failures are reported, so each failed path is reported to clients only once.
        /// </summary>
        private List<IBaseFswEventEntity> _failedFswEntries;
        private Dictionary<string, IMeasurementImportServiceCallBack> _clientCallBackList;


        public ImportServiceWrapper(IMeasurementImportServiceConstructorParameter parameter,
            Dictionary<string, IMeasurementImportServiceCallBack> clientCallbackList,
            IFileUtilInstance fileUtilInstance,
            IThreadSleeper threadSleeper)
        {
            _fileUtilInstance = fileUtilInstance;
            _threadSleeper = threadSleeper;

            _watcherService = parameter.FileSystemWatcherService;
            _measDelete = parameter.MeasurementDelete;
            _dataService = parameter.MeasurementImportDataService;
            _fswAddHandler = parameter.FswAddHandler;
            _fswDeleteHandler = parameter.FswDeleteHandler;
            _fswRenameHandler = parameter.FswRenameHandler;
            _failedFswEntries = parameter.FailedFswEntries;
            _clientCallBackList = clientCallbackList;
        }

        public void PerformImport()
        {

            // Status is checked before and after the work, so clients see the pending counts both
            // before and after this pass.
            if (_watcherService.FswAddRenameList.Any() || _watcherService.FswDeleteList.Any())
            {
                _fallBackTimer = 0;
                try
                {
                    CheckEventStatusList();
                    FetchFswDeleteList();
                    FetchFswAddRename();
                    CheckEventStatusList();
                }
                catch (Exception ex)
                {
                    // Any exception from the handlers is logged and swallowed, so the polling loop
                    // keeps running and the same events are retried on a later call.
                    ZenmeRexLogger.Logger.LogException("Exception in FetchFswLists", ex);
                }
            }
            else
            {
                // Example: the counter starts at 0 and idle calls raise it to 1 through 5 and
                // return. On the sixth idle call it is 5, so it resets and runs the fallback. With
                // the one-second service loop, that is about every six idle seconds.
                if (_fallBackTimer < 5)
                {
                    _fallBackTimer++;
                    return;
                }

                _fallBackTimer = 0;

                // The watcher may have queued events since the check above, and those take
                // priority over the fallback scan.
                if (_watcherService.FswAddRenameList.Any() || _watcherService.FswDeleteList.Any())
                {
                    return;
                }

                var measurements = _dataService.RetrieveMeasurementImportEntries();
                if (measurements.Any())
                {
                    foreach (var measurement in measurements)
                    {
                        // To avoid duplicate measurement path to be processed.
                        var fswEntity = _watcherService.FswAddRenameList.FirstOrDefault(x => x.FullPath.Equals(measurement));
                        if (fswEntity == null)
                        {
                            // The fallback path is queued as a Created event, so it goes through
                            // the normal add handler on the next pass that finds events pending.
                            _watcherService.FswAddRenameList.Add(CreateFswEntity(measurement));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the status report and always sends it through HandleCallBack in the finally
        /// block. Clients get a report even when counting throws, with ImportStatus set to Error.
        /// failedAddEntityList starts empty, so HandleCallBack never gets null even if an exception
        /// comes first.
        /// </summary>
        private void CheckEventStatusList()
        {

            var failedAddEntityList = new List<IBaseFswEventEntity>();
            try
            {
                // The current user must be loaded first, because CheckIfPathBelongsToCurrentUser
                // is called below for every pending and failed entry.
                _dataService.FillCurrentUser();
                int pendingCount = 0;
                int addPendingCount = 0;
                int deletePendingCount = 0;
                int renamePendingCount = 0;

                if (_watcherService.FswAddRenameList.Any())
                {
                    var fswAddRenameEntities = _watcherService.FswAddRenameList;
                    pendingCount += fswAddRenameEntities.Count;

                    addPendingCount =
                        fswAddRenameEntities.Count(x => x.ChangeType == WatcherChangeTypes.Created);

                    renamePendingCount =
                        fswAddRenameEntities.Count(x => x.ChangeType == WatcherChangeTypes.Renamed);
                }
                if (_watcherService.FswDeleteList.Any())
                {
                    var fswDeleteEntity = _watcherService.FswDeleteList;

                    pendingCount = fswDeleteEntity.Count;
                    deletePendingCount = fswDeleteEntity.Count(x => x.ChangeType == WatcherChangeTypes.Deleted);
                }

                entity.AddRequestPendingCount = addPendingCount;
                entity.DeleteRequestPendingCount = deletePendingCount;
                entity.RenameRequestPendingCount = renamePendingCount;

                // Paths listed in the skip table are left out of the applicable totals, as are
                // paths that do not belong to the current user.
                var validWatcherAddEntries = _dataService.FetchFswSkipTableList();

                var validWatcherAddPaths = validWatcherAddEntries.Select(x => x.FilePath).ToList();

                var addApplicableCount = _watcherService.FswAddRenameList.Count(x => !validWatcherAddPaths.Contains(x.FullPath) && _dataService.CheckIfPathBelongsToCurrentUser(x.FullPath));
                var deleteApplicableCount = _watcherService.FswDeleteList.Count(x => !validWatcherAddPaths.Contains(x.FullPath) && _dataService.CheckIfPathBelongsToCurrentUser(x.FullPath));

                // Only this filtered total decides between Idle and InProgress. The per-type
                // pending counts above are reported but not filtered.
                entity.TotalCount = addApplicableCount + deleteApplicableCount;

                if (entity.TotalCount <= 0)
                {
                    try
                    {
                        entity.ImportStatus = ImportOperationStatus.Idle;

                        var failedImportPaths = new List<string>();
                        // Only add events that failed, are not yet reported and belong to the
                        // current user are collected. The same list goes to HandleCallBack, which
                        // flags them as processed.
                        failedAddEntityList = _failedFswEntries.Where(x => x is FswAddEventEntity && !x.IsFailedEntryProcessed && _dataService.CheckIfPathBelongsToCurrentUser(x.FullPath)).ToList();

                        if (failedAddEntityList != null && failedAddEntityList.Any())
                        {
                            failedAddEntityList.ForEach(x => failedImportPaths.Add(x.FullPath));
                        }

                        if (failedImportPaths.Any())
                        {
                            // Set only when there are failures. With none, the property keeps
                            // whatever list the previous report left in it.
                            entity.FailedFswEntries = failedImportPaths;
                        }
                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException("Exception while processing failedEntries", ex);
                    }
                }
                else
                {
                    entity.ImportStatus = ImportOperationStatus.InProgress;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CheckEventStatusList", ex);
                entity.ImportStatus = ImportOperationStatus.Error;
            }
            finally
            {
                HandleCallBack(failedAddEntityList);
            }
        }

        /// <summary>
        /// Work on the delete list is left entirely to the delete handler, which is called only
        /// when the watcher holds at least one delete event.
        /// </summary>
        private void FetchFswDeleteList()
        {
            if (_watcherService.FswDeleteList.Any())
            {
                _fswDeleteHandler.FetchFswDeleteList();
            }
        }

        /// <summary>
        /// Only the first queued add or rename event is handled per call. Any change to the list
        /// between calls is up to the handlers and the watcher.
        /// </summary>
        private void FetchFswAddRename()
        {
            if (_watcherService.FswAddRenameList.Any())
            {
                var fswEventEntity = _watcherService.FswAddRenameList[0];
                try
                {
                    IBaseFswEventEntity nextFswEventEntity = null;
                    switch (fswEventEntity.ChangeType)
                    {
                        // Handles add/move entries
                        case WatcherChangeTypes.Created:

                            if (_watcherService.FswAddRenameList.Count > 1)
                            {
                                // For a Created event the following queued entry, if any, is
                                // passed too, so the add handler can see the next event. With a
                                // single entry it receives null.
                                nextFswEventEntity = _watcherService.FswAddRenameList[1];
                            }

                            _fswAddHandler.ProcessRequests(fswEventEntity, nextFswEventEntity);
                            break;
                        // Handles rename entries
                        case WatcherChangeTypes.Renamed:
                            _fswRenameHandler.ProcessRenameRequests(fswEventEntity);
                            break;
                    }
                }
                finally
                {
                    // Runs even when the handler throws, so the download details for this path are
                    // always deleted. The exception then reaches the catch in PerformImport.
                    _dataService.DeleteMeasurementDownLoadDetails(fswEventEntity.FullPath);
                }
            }
        }

        private void HandleCallBack(List<IBaseFswEventEntity> failedAddEntityList)
        {
            try
            {
                var removeKeyArray = new List<string>();
                List<KeyValuePair<string, IMeasurementImportServiceCallBack>> callbacks;
                lock (_clientCallBackList)
                {
                    // The dictionary is copied under the lock, so callbacks run without holding
                    // it. A slow client does not block RegisterCallack or RemoveClientEntry, and
                    // the loop is not disturbed by entries changing.
                    callbacks = _clientCallBackList.ToList();
                }

                foreach (var kvp in callbacks)
                {
                    try
                    {
                        // A null channel is skipped without an exception, and the failed entries
                        // below are still flagged as processed.
                        kvp.Value?.OnCallback(entity);

                        if (failedAddEntityList.Any())
                        {
                            foreach (var fswAddEventEntityList in failedAddEntityList)
                            {
                                // Flagged after a client call returns without throwing, so the
                                // next CheckEventStatusList leaves these paths out.
                                fswAddEventEntityList.IsFailedEntryProcessed = true;
                            }

                            // The list is cleared after the first client that returns without
                            // throwing, so later clients in the same pass get the entity with the
                            // emptied list.
                            entity.FailedFswEntries.Clear();
                        }
                    }
                    catch (CommunicationObjectAbortedException failedAddEventEntity)
                    {

                        ZenmeRexLogger.Logger.LogException(
                            "CommunicationObjectAbortedException in sending callback", failedAddEventEntity);
                        // An aborted channel is queued for removal so that no later pass calls it
                        // again. Other exceptions are only logged and the client stays registered.
                        removeKeyArray.Add(kvp.Key);
                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException("Exception in sending callback", ex);

                    }
                }

                lock (_clientCallBackList)
                {
                    foreach (var key in removeKeyArray)
                    {
                        // The key is checked again under the lock because RemoveClientEntry may
                        // already have removed it since the snapshot was taken.
                        if (_clientCallBackList.ContainsKey(key))
                        {
                            _clientCallBackList.Remove(key);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in HandleCallBack", ex);
            }
        }

        /// <summary>
        /// Builds a Created add event for a path found by the fallback scan. File times come from
        /// the file helper in UTC, while EventCreationTime uses local DateTime.Now.
        /// </summary>
        private IBaseFswEventEntity CreateFswEntity(string fullPath)
        {
            var fileOrFolderName = ExtractFileName(fullPath);
            return new FswAddEventEntity
            {
                ChangeType = WatcherChangeTypes.Created,
                FullPath = fullPath,
                CreationTime = _fileUtilInstance.GetCreationTimeInUtc(fullPath),
                ModifiedTime = _fileUtilInstance.GetLastWriteTimeInUtc(fullPath),
                EventCreationTime = DateTime.Now,
                FileOrFolderName = fileOrFolderName
            };
        }

        private string ExtractFileName(string path)
        {
            try
            {
                // Starts just past the last backslash. For C:\data\m1.csv the last backslash is at
                // 7, so the start is 8, where m1.csv begins. With no backslash, -1 + 1 gives 0 and
                // the whole path.
                return _fileUtilInstance.Substring(path, (path.LastIndexOf(@"\") + 1));
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in ExtractFileName", ex);
            }

            // Reached only when the helper throws, so the entity is still created with an empty
            // name instead of failing.
            return string.Empty;
        }

        public void Dispose()
        {

            // Releases only the watcher and data services. The handlers and the shared callback
            // dictionary are left to their owners.
            _watcherService.Dispose();
            _dataService.Dispose();
        }
    }
}
