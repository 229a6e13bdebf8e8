/*
 * Handles add-type file-system-watcher events: each event is dropped because its path is in the
 * skip table, treated as a move, or treated as a new file or folder to import. ProcessMove updates
 * or re-imports a moved measurement, and ProcessAdd imports a file, imports every file of a
 * folder, or matches the event to a later rename. After each add, the importer's latest asset info
 * is used to tag the measurement through a duplex WCF asset client, which is built on a background
 * task and rebuilt when its channel faults. Unhandled events go to the failed list shared with the
 * other handlers.
 */
using ZenmeRex.MeasurementImport.Interface;
using MeasurementImportWcfService.AssetClient;
using MeasurementImportWcfService.FileSystemMonitor.Interface;
using MeasurementImportWcfService.FileSystemMonitor.Models.Default;
using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.FileManagement.Default;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Utils;
using ZenmeRex.Logger;
using AssetWcfService;
using AssetWcfService.CallBack.Default;
using AssetWcfService.Default;
using MeasurementImportWcfService.FswRequestHandlers.Interface;
using WcfServiceHelpers.MeasurementImport.DataService.Interface;

namespace MeasurementImportWcfService.FswRequestHandlers.Default
{
    public class FswAddHandler : BaseFswHandler, IFswAddHandler, IDisposable
    {
        #region Private APIs
        /// <summary>
        /// Created on the task started by the constructor, so it is null until that task has run;
        /// CreateNewClientChannel replaces it when its channel faults.
        /// </summary>
        private AssetClient.AssetClient _assetClient;
        private IAssetDbService _assetDbService;
        private Task _assetServiceTask;

        /// <summary>
        /// Handles an add event flagged as a move from MoveOldPath to FullPath; a false outcome
        /// adds the event to the failed list, while an exception is only logged and the event is
        /// not added.
        /// </summary>
        private void ProcessMove(IFswAddEventEntity addEvent)
        {
            try
            {
                var updatedFileName = _dataService.PrepareOriginalFileName(addEvent.MoveOldPath);
                var orinalFileName = _dataService.PrepareOriginalFileName(addEvent.FullPath);
                var isFcCloud = _dataService.CheckIfPathBelongsToAnyofTheLoggedInUserFcCloudFolder(addEvent.FullPath);
                var IsOldPathTobeMarkedAsDelete = _dataService.IsMovedPathTobeMarkedAsDelete(addEvent.MoveOldPath, addEvent.FullPath);
                var isMoveRequestProccessed = false;
                // When both data-service checks on the old and new paths hold, the file is
                // imported afresh at its new path and only Success counts as processed; otherwise
                // the stored record is updated via UpdateMovedPath with the names, fc-cloud flag
                // and old-path delete decision computed above.
                if (_dataService.CheckIfPathIsMovedFromFcToNonFc(addEvent.MoveOldPath) &&
                    _dataService.IsOldPathMovedFromNonFcToFcCloudFolder(addEvent.MoveOldPath, addEvent.FullPath))
                {
                    var fcCloud = isFcCloud ? FcCloudMeasurement.Yes : FcCloudMeasurement.No;
                    var userId = _dataService.GetUserIdOnPath(addEvent.FullPath);
                    var result = ImportMeasurement(addEvent.FullPath, orinalFileName, fcCloud, userId);
                    if (result == ImportFileResult.Success)
                    {
                        isMoveRequestProccessed = true;
                    }
                    else
                    {
                        isMoveRequestProccessed = false;
                    }
                }
                else
                {
                    isMoveRequestProccessed = _measurementImport.UpdateMovedPath(addEvent.MoveOldPath, addEvent.FullPath, updatedFileName, orinalFileName, isFcCloud, IsOldPathTobeMarkedAsDelete);
                }
                if (!isMoveRequestProccessed)
                {
                    _failedFswRequestEntries.Add(addEvent);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(" Exception in ProcessMove", ex);
            }
            finally
            {
                // Runs even after an exception, so every pending add or rename entry for this path
                // leaves the shared watcher list whether or not the move succeeded.
                _fileSystemWatcherService.FswAddRenameList.RemoveAll(x =>
                                                  x.FullPath.Equals(addEvent.FullPath));
            }
        }
        /// <summary>
        /// Handles a plain add; ImmediateNextRequestOfCurrentProcessingRequest is the event queued
        /// right after this one and may be null.
        /// </summary>
        private void ProcessAdd(IFswAddEventEntity addEnttity, IBaseFswEventEntity ImmediateNextRequestOfCurrentProcessingRequest)
        {
            var result = ImportFileResult.Undefined;
            try
            {

                // A folder's files are imported here only when there is no next event or the next
                // event's path does not start with the folder path; e.g. an add of C:\d followed
                // by an event for C:\d\f.is3 skips this, leaving the file to its own event.
                if (FileUtils.IsDirectory(addEnttity.FullPath) && ((ImmediateNextRequestOfCurrentProcessingRequest == null) || (!ImmediateNextRequestOfCurrentProcessingRequest.FullPath.StartsWith(addEnttity.FullPath))))
                {
                    ProcessDirectoryFilesForUndo(addEnttity.FullPath);
                }
                // File.Exists is false for a folder as well as for a vanished file, so folders
                // also go on to rename matching after their files were imported.
                if (!File.Exists(addEnttity.FullPath))
                {
                    if (ProcessRenameRequests(addEnttity))
                    {
                        result = ImportFileResult.Success;
                    }
                    else
                    {
                        result = ImportFileResult.Failed;
                    }
                }
                else
                {
                    var originalName = _dataService.PrepareOriginalFileName(addEnttity.FullPath);
                    var fcCloud = _dataService.CheckIfPathBelongsToAnyofTheLoggedInUserFcCloudFolder(addEnttity.FullPath) ?
                                                      FcCloudMeasurement.Yes : FcCloudMeasurement.No;
                    var userId = _dataService.GetUserIdOnPath(addEnttity.FullPath);
                    result = ImportMeasurement(addEnttity.FullPath, originalName, fcCloud, userId);
                }
                // Called for every outcome, including rename matches where no import ran here, so
                // it acts on whatever ImportResultWithAssetInfo the importer currently holds.
                PerformAssetTagForImportedMeasurement();
                // Success and Failed end handling; any other result, such as Undefined, puts the
                // event into the shared failed list.
                switch (result)
                {
                    case ImportFileResult.Success:
                        break;

                    case ImportFileResult.Failed:
                        break;

                    default:
                        _failedFswRequestEntries.Add(addEnttity);
                        break;
                }

            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in ProcessAddRequests", ex);
            }
            finally
            {
                _fileSystemWatcherService.FswAddRenameList.RemoveAll(x =>
                                                  x.FullPath.Equals(addEnttity.FullPath));
            }
        }

        /// <summary>
        /// Treats an add whose path no longer exists as part of a later rename: the first rename
        /// entry whose OldPath is a prefix of the added path and whose creation time is strictly
        /// later wins. Example: an add of C:\a\x.is3 at time t matches a rename with OldPath C:\a
        /// at t+1 but not one also at t. The match is flagged IsMarkedForAdd and the add counts as
        /// successful; with no match it fails.
        /// </summary>
        private bool ProcessRenameRequests(IFswAddEventEntity addEntity)
        {
            var renameEntities = _fileSystemWatcherService.FswAddRenameList.Where(x => x is IFswRenameEventEntity).ToList();
            if (renameEntities != null && renameEntities.Any())
            {
                var result = renameEntities.FirstOrDefault(x => addEntity.FullPath.StartsWith((x as IFswRenameEventEntity).OldPath) && DateTime.Compare((x as IFswRenameEventEntity).EventCreationTime, addEntity.EventCreationTime) > 0) as IFswRenameEventEntity;
                if (result != null)
                {
                    result.IsMarkedForAdd = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Imports each file under the folder, at any depth, one at a time. Every non-successful
        /// import becomes a new add entity holding only the file path, and these are appended to
        /// the shared failed list together after the loop; an exception, such as from a folder that
        /// vanished, ends the loop and is caught by ProcessAdd, so entries collected so far are not
        /// appended.
        /// </summary>
        private void ProcessDirectoryFilesForUndo(string fullPath)
        {
            var fileNames = Directory.GetFiles(fullPath, "*", SearchOption.AllDirectories).ToList();
            if (fileNames.Any())
            {
                ZenmeRexLogger.Logger.LogDebug("File is considered for Undo");
            }
            var failedEntities = new List<IBaseFswEventEntity>();
            foreach (var filePath in fileNames)
            {
                var originalName = _dataService.PrepareOriginalFileName(filePath);
                var fcCloud = _dataService.CheckIfPathBelongsToAnyofTheLoggedInUserFcCloudFolder(filePath) ?
                       FcCloudMeasurement.Yes : FcCloudMeasurement.No;
                var userId = _dataService.GetUserIdOnPath(filePath);
                var resultImport = ImportMeasurement(filePath, originalName, fcCloud, userId);
                if (resultImport != ImportFileResult.Success)
                {
                    failedEntities.Add(CreateFailedImportEntity(filePath));
                }
            }
            _failedFswRequestEntries.AddRange(failedEntities);
        }

        private IBaseFswEventEntity CreateFailedImportEntity(string fullPath)
        {
            IBaseFswEventEntity entity = new FswAddEventEntity();
            entity.FullPath = fullPath;
            return entity;
        }

        /// <summary>
        /// Tags the measurement from the most recent import with an asset. Tagging is attempted
        /// only when the importer exposes asset info in Item4 and AssetTagProcess reports it is
        /// required; Item3 supplies the measurement id.
        /// </summary>
        private void PerformAssetTagForImportedMeasurement()
        {
            try
            {
                var assetInfoRequired = false;
                var serialNumber = string.Empty;
                var modelName = string.Empty;
                var assetID = string.Empty;
                var measurementId = string.Empty;
                if (_measurementImport.ImportResultWithAssetInfo != null && _measurementImport.ImportResultWithAssetInfo.Item4 != null)
                {
                    var imagesAssetInfo = new List<IImageAssetInfo>();
                    imagesAssetInfo.Add(_measurementImport.ImportResultWithAssetInfo.Item4);
                    assetInfoRequired = _assetDbService.AssetTagProcess(_measurementImport.ImportResultWithAssetInfo.Item4);
                    measurementId = _measurementImport.ImportResultWithAssetInfo.Item3;
                    serialNumber = _measurementImport.ImportResultWithAssetInfo.Item4.SerialNumber;
                    modelName = _measurementImport.ImportResultWithAssetInfo.Item4.ModelName;
                }
                if (assetInfoRequired)
                {
                    // The asset client is asked for an asset id by serial number and model; a null
                    // or empty answer stores a tag-detail entry in the asset database instead of
                    // assigning an asset.
                    assetID = _assetClient.PerformAssetTagOnDemand(serialNumber, modelName);
                    if (string.IsNullOrEmpty(assetID))
                    {
                        List<IAssetTagDetail> assetTagDetails = new List<IAssetTagDetail>();
                        var assetTagDetail = new AssetTagDetail()
                        {
                            MeasurementId = measurementId,
                            ModelName = modelName,
                            SerialNumber = serialNumber,
                            AssetName = _measurementImport.ImportResultWithAssetInfo.Item4.AssetName,
                            AssetType = _measurementImport.ImportResultWithAssetInfo.Item4.AssetType
                        };
                        assetTagDetails.Add(assetTagDetail);
                        _assetDbService.CreateAssetTagEntries(assetTagDetails);
                    }
                    else
                    {
                        // Model names are compared ignoring case; the seven listed models are
                        // assigned with the imported asset name and type under Thermometer, any
                        // other model with empty name and type under Unknown.
                        if (modelName.Equals("II900", System.StringComparison.InvariantCultureIgnoreCase) || modelName.Equals("II910", System.StringComparison.InvariantCultureIgnoreCase) ||
                            modelName.Equals("II905", System.StringComparison.InvariantCultureIgnoreCase) || modelName.Equals("II915", System.StringComparison.InvariantCultureIgnoreCase) ||
                            modelName.Equals("II500", System.StringComparison.InvariantCultureIgnoreCase) || modelName.Equals("II1030", System.StringComparison.InvariantCultureIgnoreCase) ||
                            modelName.Equals("II1050", System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            _assetDbService.AssignAssetToMeasurement(measurementId, assetID, _measurementImport.ImportResultWithAssetInfo.Item4.AssetName, _measurementImport.ImportResultWithAssetInfo.Item4.AssetType, MeasurementCategory.Thermometer);
                        }
                        else
                        {
                            _assetDbService.AssignAssetToMeasurement(measurementId, assetID, "", "", MeasurementCategory.Unknown);
                        }

                    }
                }
            }
            catch (EndpointNotFoundException ex)
            {
                // The asset endpoint was unreachable: the host process is started if none is
                // running and the client is rebuilt if its channel is faulted; tagging of the
                // current measurement is not retried here.
                ZenmeRexLogger.Logger.LogException("PerformAssetTagForImportedMeasurement: EndpointNotFoundException", ex);
                StartFcServiceHost();
                CreateNewClientChannel();

            }
            catch (CommunicationObjectFaultedException ex)
            {
                // A faulted channel cannot be reused, so the client is aborted and recreated for
                // the next call.
                ZenmeRexLogger.Logger.LogException("PerformAssetTagForImportedMeasurement: CommunicationObjectFaultedException", ex);
                CreateNewClientChannel();

            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in PerformAssetTagForImportedMeasurement", ex);
            }
        }
        /// <summary>
        /// Runs client creation on a separate task so the constructor returns without waiting for
        /// it.
        /// </summary>
        private void CreateAssetServiceClientInstance()
        {
            _assetServiceTask = Task.Factory.StartNew(() =>
            {
                CreateAssetClient();
            });
        }

        /// <summary>
        /// GetProcessesByName returns an empty array when no process has that name, so the host is
        /// launched only when no instance is running.
        /// </summary>
        private void StartFcServiceHost()
        {
            Process[] aProcess = Process.GetProcessesByName("FCServiceHost");
            if (aProcess != null && aProcess.Length == 0)
            {
                Process.Start(FileUtils.GetFcServiceHostFilePath());
            }
        }

        /// <summary>
        /// Only a client whose inner channel is Faulted is replaced; Abort tears it down without
        /// the graceful close a faulted channel cannot complete.
        /// </summary>
        private void CreateNewClientChannel()
        {
            if (_assetClient.InnerChannel.State == CommunicationState.Faulted)
            {
                _assetClient.Abort();
                CreateAssetClient();
            }
        }

        /// <summary>
        /// The InstanceContext wraps an AssetServiceCallBack, the object the duplex client uses to
        /// receive calls from the asset service.
        /// </summary>
        private void CreateAssetClient()
        {
            var instanceContext = new InstanceContext(new AssetServiceCallBack());
            _assetClient = new AssetClient.AssetClient(instanceContext);
        }

        /// <summary>
        /// Returns true when the event's path was listed in the skip table fetched from the data
        /// service; a null or empty table means nothing is skipped.
        /// </summary>
        private bool IsSkipTableProcessed(IBaseFswEventEntity entity)
        {
            var skipTableEntries = _dataService.FetchFswSkipTableList();
            if (skipTableEntries != null && skipTableEntries.Any())
            {
                if (ProcessSkipTableEntries(entity, skipTableEntries))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// On an exact path match the entry is deleted from the skip table as an AddQueue entry and
        /// every watcher-list entry for the path is removed, so a later event for the same path no
        /// longer finds it in the table.
        /// </summary>
        private bool ProcessSkipTableEntries(IBaseFswEventEntity addEntry, List<IFswSkipTable> skipTableEntries)
        {
            if (skipTableEntries.Exists(x => x.FilePath == addEntry.FullPath))
            {
                IFswSkipTable swTbleEnttity = new FswSkipTable();
                swTbleEnttity.FilePath = addEntry.FullPath;
                swTbleEnttity.SyncFilesListType = ZenmeRex.Utils.SyncFilesListType.AddQueue;
                _dataService.DeleteFromFswSkipTable(new List<IFswSkipTable>() { swTbleEnttity });
                _fileSystemWatcherService.FswAddRenameList.RemoveAll(x => x.FullPath == addEntry.FullPath);
                return true;
            }
            return false;
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Keeps the asset database service and starts creating the asset client in the background;
        /// the base constructor stores the other collaborators.
        /// </summary>
        public FswAddHandler(IMeasurementImport measImport, IFileSystemWatcherService fileSystemWatcherService, List<IBaseFswEventEntity> failedFswRequestEntries, IAssetDbService assetDbService, IMeasurementImportDataService measImportDataService) : base(measImport,
                        fileSystemWatcherService, failedFswRequestEntries, measImportDataService)
        {
            _assetDbService = assetDbService;
            CreateAssetServiceClientInstance();
        }

        #endregion

        public void Dispose()
        {
        }

        #region Public APIs
        /// <summary>
        /// Entry point for one queued event; events that are not add events are ignored.
        /// </summary>
        public void ProcessRequests(IBaseFswEventEntity fswEntity, IBaseFswEventEntity ImmediateNextRequestOfCurrentProcessingRequest)
        {
            // The skip-table check runs first and, on a match, also removes the path from the skip
            // table and the watcher list.
            if (!(fswEntity is IFswAddEventEntity entity) || IsSkipTableProcessed(entity))
            {
                return;
            }
            if (entity.IsMarkedForMove)
            {
                ProcessMove(entity);
            }
            else
            {
                ProcessAdd(entity, ImmediateNextRequestOfCurrentProcessingRequest);
            }
        }
        #endregion
    }
}
