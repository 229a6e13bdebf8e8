/*
 * Adds to the base data service a per-user folder layout under Documents\ZenmeRex, plus
 * pass-through calls to the two data access layers for measurement files, moved paths and the skip
 * table. FillCurrentUserFolderInformation loads UserFoldersList, fills CurrentUserId and the
 * provider's current user while the id is empty, and picks the current user's entry as
 * CurrentLoggedInUserFolder. FillPath then derives MailIdFolderPath and SelmetraCloudFolderPath
 * from that entry. The path tests build dictionaries from UserFoldersList keyed by user id and
 * compare paths by prefix, so they reflect the list as last loaded. Dispose clears the list and
 * sets it to null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WcfServiceHelpers.BaseService.DataService.Default;
using WcfServiceHelpers.MeasurementImport.DataService.Interface;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.Logger;

namespace WcfServiceHelpers.MeasurementImport.DataService.Default
{
    public class MeasurementImportDataService : WcfDataService, IMeasurementImportDataService
    {
        /// <summary>
        /// Does nothing while CurrentLoggedInUserFolder is null, so the two paths keep their
        /// earlier values. The cloud path is built from the mail path, so the order of the two
        /// assignments matters. An exception such as ArgumentNullException from a null folder name
        /// is logged and swallowed, which can leave the mail path updated and the cloud path not.
        /// Example: parent ...\ZenmeRex, MailIdFolder m1 and CloudFolder cloud give ...\ZenmeRex\m1
        /// and ...\ZenmeRex\m1\cloud.
        /// </summary>
        public void FillPath()
        {
            try
            {
                if (CurrentLoggedInUserFolder != null)
                {
                    MailIdFolderPath = Path.Combine(ParentFolderPath,
                                           CurrentLoggedInUserFolder.MailIdFolder);

                    SelmetraCloudFolderPath = Path.Combine(MailIdFolderPath,
                                              CurrentLoggedInUserFolder.CloudFolder);
                }
            }

            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in FillPath", ex);
            }
        }

        public string MyDocument { get; set; }

        public string SelmetraCloudFolderPath { get; set; }

        public string MailIdFolderPath { get; set; }

        public string ParentFolderPath { get; set; }

        /// <summary>
        /// Set only by FillCurrentUserFolderInformation when the list is non-empty; null when no
        /// entry matches the provider's current user.
        /// </summary>
        public IUserFolder CurrentLoggedInUserFolder { get; set; }

        public string CurrentUserId { get; set; }

        /// <summary>
        /// Replaced as a whole by each FillCurrentUserFolderInformation call; every folder
        /// dictionary is built from it.
        /// </summary>
        public List<IUserFolder> UserFoldersList { get; set; }

        /// <summary>
        /// With My Documents at C:\Users\a\Documents, ParentFolderPath becomes
        /// C:\Users\a\Documents\ZenmeRex.
        /// </summary>
        public MeasurementImportDataService()
        {
            // Starting empty makes the first GetAllUsersMailFolderPath call load the list.
            UserFoldersList = new List<IUserFolder>();
            MyDocument = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            ParentFolderPath = Path.Combine(MyDocument, "ZenmeRex");
        }

        public override void Dispose()
        {
            UserFoldersList.Clear();
            UserFoldersList = null;
        }

        /// <summary>
        /// Does not load the folder list, so FillPath only produces paths if
        /// FillCurrentUserFolderInformation has already set CurrentLoggedInUserFolder. FillPath
        /// runs even when no user id was found.
        /// </summary>
        public void FillCurrentUser()
        {
            CurrentUserId = RetrieveCurrentUser();
            if (!string.IsNullOrEmpty(CurrentUserId))
            {
                _authProvider.CurrentUser = GetGivenUserInformation(CurrentUserId);
            }

            FillPath();
        }

        public void UpdateUserFolderProperties(string columnName, string userAccountId, object value)
        {
            _fileManagementDal.UpdateUserFolderProperties(columnName, userAccountId, value);
        }

        public bool IsGivenPathAvailableInMeasurementDetailTable(string path)
        {
            return _fileManagementDal.IsGivenPathAvailableInMeasurementDetailTable(path);
        }

        public DateTime GetFileCreationTime(string path)
        {
            return _fileManagementDal.GetFileCreationTime(path);
        }

        public List<IFilePathAndCreationTimeModelEntity> GetChildFilePathAndCreationTIme(string path)
        {
            return _fileManagementDal.GetChildFilePathAndCreationTIme(path);
        }

        public bool UpdateMovedPath(
            string oldPath, string newPath, string oldOriginalFileName,
            string newOriginalFileName, bool isFcCoudEntry, bool isMarkedForDelete)
        {
            // The extension test ignores case, so both b.AS2 and b.as2 take the acoustic branch,
            // which receives neither the original file names nor the delete flag.
            if (Path.GetExtension(newPath).Equals(
                ".AS2", StringComparison.InvariantCultureIgnoreCase))
            {
                return _dataAccessLayer.UpdateAcousticMeasurementMovedPath(oldPath, newPath, isFcCoudEntry);
            }

            return _dataAccessLayer.UpdateMovedPath(oldPath, newPath, oldOriginalFileName, newOriginalFileName,
                                                    isFcCoudEntry, isMarkedForDelete);
        }

        /// <summary>
        /// Loads the folder list only when it is empty, then maps each UserId to
        /// ParentFolderPath\MailIdFolder, for example m1 to ...\ZenmeRex\m1. A repeated UserId
        /// makes Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, string> GetAllUsersMailFolderPath()
        {
            var userIdAndMailIdFolderDictionary = new Dictionary<string, string>();
            if (!UserFoldersList.Any())
            {
                FillCurrentUserFolderInformation();
            }
            foreach (var userInformation in UserFoldersList)
            {               
                userIdAndMailIdFolderDictionary.Add(userInformation.UserId,
                                                    Path.Combine(ParentFolderPath,
                                                                 userInformation.MailIdFolder));
            }

            return userIdAndMailIdFolderDictionary;
        }

        /// <summary>
        /// Unlike the mail-folder version, this never loads the list, so before any load the
        /// dictionary is empty and every cloud-folder test answers false.
        /// </summary>
        public Dictionary<string, string> GetAllUsersFcCloudFolderPath()
        {
            var userIdAndCloudFolderPathDictionary = new Dictionary<string, string>();
            foreach (var userInformation in UserFoldersList)
            {
                // Each value is Parent\MailIdFolder\CloudFolder, for example ...\Selmetra
                // Connect\m1\cloud for MailIdFolder m1 and CloudFolder cloud.
                userIdAndCloudFolderPathDictionary.Add(userInformation.UserId,
                                                       Path.Combine(ParentFolderPath,
                                                                    userInformation.MailIdFolder,
                                                                    userInformation.CloudFolder));
            }

            return userIdAndCloudFolderPathDictionary;
        }

        /// <summary>
        /// Reloads the folder list from the data layer on every call, so the following
        /// GetAllUsersMailFolderPath sees a non-empty list unless the layer returned none. The test
        /// is a plain string prefix with no separator check.
        /// </summary>
        public bool CheckIfPathBelongsToAnyofTheLoggedInUserMailIdFolder(string path)
        {
            FillCurrentUserFolderInformation();
            if (GetAllUsersMailFolderPath().Values.Any(x => path.StartsWith(x)))
            {
                return true;
            }

            return false;
        }

        public bool CheckIfPathBelongsToAnyofTheLoggedInUserFcCloudFolder(string path)
        {
            if (GetAllUsersFcCloudFolderPath().Values.Any(x => path.StartsWith(x)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Constructs the file name relative to the user's cloud folder.
        /// </summary>
        /// <param name="fullPath">Full path of the file</param>
        /// <returns>Path relative to the cloud folder, or the file name</returns>
        public string PrepareOriginalFileName(string fullPath)
        {
            // Takes the first cloud folder that prefixes the path and cuts off that folder plus
            // one separator character: with folder ...\m1\cloud, the path ...\m1\cloud\a\b.AS2
            // gives a\b.AS2. A path outside every cloud folder falls back to
            // FileUtils.GetFileName.
            var mainPath = GetAllUsersFcCloudFolderPath().Values.FirstOrDefault(x => fullPath.StartsWith(x));
            if (!string.IsNullOrEmpty(mainPath))
            {
                return fullPath.Substring(mainPath.Length + 1);
            }
            return ZenmeRex.Utils.FileUtils.GetFileName(fullPath);
        }

        public bool CheckIfPathBelongsToCurrentUserFcCloudPath(string path, string currentUserId)
        {
            var currentUserFcCloudFolderPath = GetAllUsersFcCloudFolderPath();
            if (string.IsNullOrEmpty(currentUserId))
            {
                return false;
            }
            // FirstOrDefault on a dictionary yields a default pair whose Value is null when no key
            // equals the id, and the null test below turns that into false.
            var svvUserDataMeasurementPathIdValue =
                currentUserFcCloudFolderPath.FirstOrDefault(x => x.Key.Equals(currentUserId));
            if (svvUserDataMeasurementPathIdValue.Value != null &&
                path.StartsWith(svvUserDataMeasurementPathIdValue.Value)) return true;
            return false;
        }

        /// <summary>
        /// True only for a move out of the cloud folders: the old path lies inside some user's
        /// cloud folder and the new path inside none. Moves within or between cloud folders give
        /// false.
        /// </summary>
        public bool IsMovedPathTobeMarkedAsDelete(string oldPath, string newPath)
        {
            if (CheckIfPathBelongsToAnyofTheLoggedInUserFcCloudFolder(oldPath))
            {
                if (!CheckIfPathBelongsToAnyofTheLoggedInUserFcCloudFolder(newPath))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// The reverse of IsMovedPathTobeMarkedAsDelete: true only when the old path lies in no
        /// cloud folder and the new path lies in one.
        /// </summary>
        public bool IsOldPathMovedFromNonFcToFcCloudFolder(string oldPath, string newPath)
        {
            if (!CheckIfPathBelongsToAnyofTheLoggedInUserFcCloudFolder(oldPath))
            {
                if (CheckIfPathBelongsToAnyofTheLoggedInUserFcCloudFolder(newPath))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public List<IFswSkipTable> FetchFswSkipTableList()
        {
            return _dataAccessLayer.FetchFswSkipTable();
        }

        public bool DeleteFromFswSkipTable(List<IFswSkipTable> list)
        {
            return _dataAccessLayer.DeleteFromFswSkipTable(list);
        }

        /// <summary>
        /// Matches whole folder names only: with mail folder ...\ZenmeRex\m1, both ...\m1 and
        /// ...\m1\a.txt give that user's id, but ...\m10\a.txt does not.
        /// </summary>
        public string GetUserIdOnPath(string fullPath)
        {
            var dictionary = GetAllUsersMailFolderPath();
            // Gives null when no mail folder contains the path, since the default pair's Key is null.
            return dictionary.FirstOrDefault(x => fullPath == x.Value ||
                                                  fullPath.StartsWith(x.Value + Path.DirectorySeparatorChar)).Key;
        }

        public bool CheckIfPathIsMovedFromFcToNonFc(string filePath)
        {
            return _dataAccessLayer.CheckIfPathIsMovedFromFcToNonFc(filePath);
        }

        /// <summary>
        /// Queries every user's folder entry on each call. CurrentUserId is read from the setting
        /// only while it is empty, so a later change of the stored user is not picked up here. An
        /// empty list leaves CurrentLoggedInUserFolder at its earlier value.
        /// </summary>
        public void FillCurrentUserFolderInformation()
        {
            UserFoldersList = _fileManagementDal.GetUserFolderInformation();
            if (string.IsNullOrEmpty(CurrentUserId))
            {
                CurrentUserId = RetrieveCurrentUser();
                if (!string.IsNullOrEmpty(CurrentUserId))
                {
                    _authProvider.CurrentUser = GetGivenUserInformation(CurrentUserId);
                }
            }

            if (UserFoldersList.Any())
                CurrentLoggedInUserFolder = UserFoldersList.FirstOrDefault(x => x.UserId == _authProvider?.CurrentUser?.UserId);
        }

        /// <summary>
        /// Uses UserFoldersList as last loaded, without reloading it. Compares against the user's
        /// mail-id folder, not its cloud subfolder, by an ordinal whole-segment prefix. Any
        /// exception is logged and answered with false.
        /// </summary>
        public bool CheckIfPathBelongsToCurrentUser(string path)
        {
            try
            {
                var currentUserId = _authProvider?.CurrentUser?.UserId;
                if (string.IsNullOrEmpty(currentUserId))
                {
                    return false;
                }

                var userFolder = UserFoldersList.FirstOrDefault(x => x.UserId == currentUserId);
                if (userFolder == null)
                {
                    return false;
                }

                string CurrentFCCloudPath = Path.Combine(ParentFolderPath, userFolder.MailIdFolder);

                return path == CurrentFCCloudPath ||
                       path.StartsWith(CurrentFCCloudPath + Path.DirectorySeparatorChar, StringComparison.Ordinal);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CheckIfPathBelongsToCurrentUser", e);
                return false;
            }
        }

        public List<string> RetrieveMeasurementImportEntries()
        {
            return _fileManagementDal.RetrieveMeasurementImportEntries();
        }
   
        public bool DeleteMeasurementDownLoadDetails(string imagePath)
        {
            return _fileManagementDal.DeleteMeasurementDownLoadDetails(imagePath);
        }
    }
}
