/*
 * Applies one file system rename event to stored measurements. ProcessRenameRequests first checks
 * whether the old path was a per-user special folder and, if so, updates that user's stored folder
 * name. It then either imports the new path, when the event is marked for add, or renames the
 * stored measurement. A failed import or rename puts the event on the failed list shared through
 * the base class for a later retry. Every handled rename event's path is then dropped from the
 * add/rename list.
 */
using ZenmeRex.Logger;
using MeasurementImportWcfService.FileSystemMonitor.Interface;
using MeasurementImportWcfService.FileSystemMonitor.Models.Default;
using MeasurementImportWcfService.FileSystemMonitor.Models.Interface;
using MeasurementImportWcfService.FswRequestHandlers.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MeasurementImportWcfService.FswRequestHandlers.Default
{
    using ZenmeRex.MeasurementImport.Interface;
    using ZenmeRex.ModelEntities;
    using ZenmeRex.Utils;
    using WcfServiceHelpers.MeasurementImport.DataService.Interface;

    public class FswRenameHandler : BaseFswHandler, IFswRenameHandler
    {
        /// <summary>
        /// Used only for events not marked for add; events marked for add are imported through
        /// ImportMeasurement instead.
        /// </summary>
        private readonly IMeasurementRename _measRename;
        /// <summary>
        /// This method is to handle special folder which are shared among all users
        /// </summary>
        /// <param name="renameEntity"></param>
        private void HandleSpecailFolderRename(FswRenameEventEntity renameEntity)
        {
            // Errors here are logged and swallowed, so a failed folder-name update never stops the
            // import or rename that ProcessRenameRequests runs next.
            try
            {
                string oldPath = renameEntity.OldPath;
                string newPath = renameEntity.FullPath;
                // The folder paths are nested: the Personal (Documents) folder holds the parent
                // folder, which holds the mail id folder, which holds the cloud folder. With parts
                // P, M and C under D:\Docs, the cloud path is D:\Docs\P\M\C.
                string sparkViewFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string parentFolderPath = Path.Combine(sparkViewFolderPath, _dataService.ParentFolderPath);
                string mailIdFolderPath = Path.Combine(parentFolderPath, _dataService.MailIdFolderPath);
                string selvevoCloudFolderPath = Path.Combine(mailIdFolderPath, _dataService.SelmetraCloudFolderPath);
                var currentUserId = _dataService.CurrentUserId;

                // string.Equals is an exact, case-sensitive comparison, so an old path that
                // differs only in case or by a trailing separator falls through to the next
                // branch.
                if (oldPath.Equals(parentFolderPath))
                {
                    string projectFolderName = string.Empty;
                    if (newPath.Contains(sparkViewFolderPath))
                    {
                        // Skips the base path plus its separator: D:\Docs\Proj renamed to
                        // D:\Docs\NewProj gives NewProj, and a deeper target such as D:\Docs\a\b
                        // gives a\b. If the new path does not contain the base, the update still
                        // runs with an empty name.
                        projectFolderName = newPath.Substring(sparkViewFolderPath.Length + 1);
                    }

                    _dataService.UpdateUserFolderProperties("ParentFolder", currentUserId, projectFolderName);
                }
                else if (oldPath.Equals(mailIdFolderPath))
                {
                    string mailIdFolderName = string.Empty;
                    if (newPath.Contains(parentFolderPath))
                    {
                        mailIdFolderName = newPath.Substring(parentFolderPath.Length + 1);
                    }

                    _dataService.UpdateUserFolderProperties("MailIdFolder", currentUserId, mailIdFolderName);
                }
                else if (CheckIfAnyOtherUserMailIdFolderRenamed(oldPath))
                {
                    string mailIdFolderName = string.Empty;
                    if (newPath.Contains(parentFolderPath))
                    {
                        mailIdFolderName = newPath.Substring(parentFolderPath.Length + 1);
                    }

                    var otherUserId = GetUserIdCorrespondingToMailIdFolderFromPath(oldPath);
                    // An empty id means no user owns the old path, and no update is made.
                    if (!string.IsNullOrEmpty(otherUserId))
                    {
                        _dataService.UpdateUserFolderProperties("MailIdFolder", otherUserId, mailIdFolderName);
                    }
                }
                else if (oldPath.Equals(selvevoCloudFolderPath))
                {
                    string selvevoFolderName = string.Empty;
                    if (newPath.Contains(mailIdFolderPath))
                    {
                        selvevoFolderName = newPath.Substring(mailIdFolderPath.Length + 1);
                    }

                    _dataService.UpdateUserFolderProperties("CloudFolder", currentUserId, selvevoFolderName);
                }
                else if (CheckIfAnyOtherUserGalneVioFolderRenamed(oldPath))
                {
                    string selvevoFolderName = string.Empty;
                    var userFolder = GetUserFolderInformationCorrespondingToGalneVioFolderFromPath(oldPath);


                    // This is compared against the full mail id folder path under Documents.
                    if (newPath.Contains(Path.Combine(parentFolderPath, userFolder.MailIdFolder)))
                    {
                        // The new name is measured from the matched user's mail id folder placed
                        // under this machine's parent folder path. For example, with parent
                        // D:\Docs\P and mail folder M2, the new path D:\Docs\P\M2\Cloud2 yields
                        // Cloud2.
                        selvevoFolderName = newPath.Substring(Path.Combine(parentFolderPath, userFolder.MailIdFolder).Length + 1);
                    }


                    _dataService.UpdateUserFolderProperties("CloudFolder", userFolder.UserId, selvevoFolderName);
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("HandleSpecailFolderRename : ", e);
            }
        }

        /// <summary>
        /// To check if mail id folder for other user has been renamed
        /// </summary>
        /// <param name="oldPath"></param>
        /// <returns></returns>
        private bool CheckIfAnyOtherUserMailIdFolderRenamed(string oldPath)
        {
            // FirstOrDefault over key/value pairs returns a default pair with a null key and value
            // when nothing matches, and the IsNullOrEmpty checks below detect that; keys are user
            // ids and values are folder paths.
            var matchedUser = _dataService.GetAllUsersMailFolderPath().FirstOrDefault(x => x.Value == oldPath);
            if (!string.IsNullOrEmpty(matchedUser.Key) && !string.IsNullOrEmpty(matchedUser.Value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// To check if cloud folder for other user has been renamed
        /// </summary>
        /// <param name="oldPath"></param>
        /// <returns></returns>
        private bool CheckIfAnyOtherUserGalneVioFolderRenamed(string oldPath)
        {
            // Same lookup as for mail folders, but over each user's cloud folder path.
            var matchedUser = _dataService.GetAllUsersFcCloudFolderPath().FirstOrDefault(x => x.Value == oldPath);
            if (!string.IsNullOrEmpty(matchedUser.Key) && !string.IsNullOrEmpty(matchedUser.Value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// To get user by cloud folder
        /// </summary>
        /// <param name="oldPath"></param>
        /// <returns></returns>
        private ZenmeRex.ModelEntities.Membership.IUserFolder GetUserFolderInformationCorrespondingToGalneVioFolderFromPath(string oldPath)
        {
            var allUsersDict = _dataService.GetAllUsersFcCloudFolderPath();
            var matchedFolder = allUsersDict.FirstOrDefault(x => x.Value == oldPath);
            if (!string.IsNullOrEmpty(matchedFolder.Key) && !string.IsNullOrEmpty(matchedFolder.Value))
            {
                // Returns null when UserFoldersList has no entry for the matched user id.
                return _dataService.UserFoldersList.FirstOrDefault(x => x.UserId == matchedFolder.Key);
            }

            return null;
        }

        /// <summary>
        /// To get user Id for mail id folder path
        /// </summary>
        /// <param name="oldPath"></param>
        /// <returns></returns>
        private string GetUserIdCorrespondingToMailIdFolderFromPath(string oldPath)
        {
            var matchedFolder = _dataService.GetAllUsersMailFolderPath().FirstOrDefault(x => x.Value == oldPath);
            if (!string.IsNullOrEmpty(matchedFolder.Key) && !string.IsNullOrEmpty(matchedFolder.Value))
            {
                return matchedFolder.Key;
            }

            // An empty string rather than null signals that no user owns the path; the caller
            // skips the update in that case.
            return string.Empty;
        }

        /// <summary>
        /// The failed list is handed to the base class and is the caller's own list, so events
        /// added to it in ProcessRenameRequests stay visible for reprocessing.
        /// </summary>
        public FswRenameHandler(IMeasurementRename measRename,
                                IMeasurementImport measurementImport,
                                IFileSystemWatcherService fileSystemWatcherService,
                                List<IBaseFswEventEntity> failedFswRequestEntries,
                                IMeasurementImportDataService dataService)
                                : base(measurementImport, fileSystemWatcherService, failedFswRequestEntries, dataService)
        {
            _measRename = measRename;
        }

        public void Dispose()
        {
        }


        /// <summary>
        /// Rename processing: imports the measurement when the entry is marked for add, otherwise renames it
        /// </summary>
        /// <param name="fswEntity"></param>
        public void ProcessRenameRequests(IBaseFswEventEntity fswEntity)
        {
            // Events of any other type are ignored entirely, including the list cleanup in
            // finally.
            if (fswEntity is FswRenameEventEntity renameEntity)
            {
                try
                {
                    //If we are unable to rename the entry ,then we add the entry to failedFswRequestEntries
                    //for reprocessing it once again
                    var result = false;

                    // Runs before the import or rename, so folder-name settings are updated even
                    // when that later step fails.
                    HandleSpecailFolderRename(renameEntity);

                    var isFcCloud = _dataService.CheckIfPathBelongsToAnyofTheLoggedInUserFcCloudFolder(renameEntity.FullPath);

                    // Both names are computed before branching; the old one is used only by
                    // RenameMeasurement.
                    var newOriginalFileName = _dataService.PrepareOriginalFileName(renameEntity.FullPath);
                    var oldOriginalFileName = _dataService.PrepareOriginalFileName(renameEntity.OldPath);

                    if (renameEntity.IsMarkedForAdd)
                    {
                        var fcCloudMeasurement = isFcCloud ? FcCloudMeasurement.Yes : FcCloudMeasurement.No;
                        var userId = _dataService.GetUserIdOnPath(renameEntity.FullPath);
                        // Starts as Success, so an empty folder, where no file is imported, counts
                        // as a successful import.
                        ImportFileResult finalStatus = ImportFileResult.Success;
                        // For a folder, every file is imported under the folder's original name,
                        // and any failing file makes the whole import fail.
                        if (FileUtils.IsDirectory(renameEntity.FullPath))
                        {
                            // Lists files in all subfolders. If the folder no longer exists,
                            // GetFiles throws, the catch only logs it, and the event is not put on
                            // the failed list.
                            var files = Directory.GetFiles(renameEntity.FullPath, "*", SearchOption.AllDirectories).ToList();
                            foreach (var filePath in files)
                            {
                                var fileStatus = ImportMeasurement(filePath, newOriginalFileName, fcCloudMeasurement, userId);
                                if (fileStatus != ImportFileResult.Success)
                                {
                                    // A failure sticks, and a later success does not reset it.
                                    // With results Success, FailureX, Success, FailureY, the final
                                    // status is FailureY.
                                    finalStatus = fileStatus;
                                }
                            }
                        }
                        else
                        {
                            finalStatus = ImportMeasurement(renameEntity.FullPath, newOriginalFileName, fcCloudMeasurement, userId);
                        }

                        if (finalStatus == ImportFileResult.Success)
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = _measRename.RenameMeasurement(renameEntity.OldPath, renameEntity.FullPath, isFcCloud, newOriginalFileName, oldOriginalFileName);
                    }

                    // Only a false result queues the event for retry; an exception is logged by
                    // the catch and the event is not queued.
                    if (!result)
                    {
                        _failedFswRequestEntries.Add(fswEntity);
                    }
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("Exception in ProcessRenameRequests", e);
                }
                finally
                {
                    // Runs on success, failure and exception, and removes every add/rename entry
                    // with this path; a failed event survives only through the failed list.
                    _fileSystemWatcherService.FswAddRenameList.RemoveAll(x => x.FullPath.Equals(fswEntity.FullPath));
                }
            }
        }
    }
}
