/*
 * Contract for the measurement-import service: the per-user folder paths and folder list it keeps
 * as settable properties, the calls that load them, tests of which user's folders a path lies in,
 * and pass-through record operations on measurement files, moved paths and the skip table. It
 * extends only IDisposable, so GetGivenUserInformation and GetCurrentLoggedUser cannot be reached
 * through it.
 */
using System;
using System.Collections.Generic;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Membership;
using WcfServiceHelpers.BaseService.DataService.Interfaces;

namespace WcfServiceHelpers.MeasurementImport.DataService.Interface
{
    public interface IMeasurementImportDataService : IDisposable
    {
        /// <summary>
        /// In MeasurementImportDataService this reads the user id but not the folder list, so
        /// FillCurrentUserFolderInformation must run first for the folder paths to be set.
        /// </summary>
        void FillCurrentUser();

        string MyDocument { get; set; }

        string SelmetraCloudFolderPath { get; set; }
      
        string MailIdFolderPath { get; set; }
      
        string ParentFolderPath { get; set; }
      
        IUserFolder CurrentLoggedInUserFolder { get; set; }
      
        string CurrentUserId { get; set; }

        void UpdateUserFolderProperties(string columnName, string userAccountId, object value);

        /// <summary>
        /// Replaced by FillCurrentUserFolderInformation; the folder-path dictionaries read it as
        /// last loaded.
        /// </summary>
        List<IUserFolder> UserFoldersList { get; set; }

        bool IsGivenPathAvailableInMeasurementDetailTable(string path);
   
        DateTime GetFileCreationTime(string path);

        List<IFilePathAndCreationTimeModelEntity> GetChildFilePathAndCreationTIme(string path);

        /// <summary>
        /// MeasurementImportDataService ignores the original names and the delete flag when newPath
        /// ends in .AS2.
        /// </summary>
        bool UpdateMovedPath(string oldPath, string newPath, string oldOriginalFileName,
                             string newOriginalFileName, bool isFcCoudEntry, bool isMarkedForDelete);


        Dictionary<string, string> GetAllUsersMailFolderPath();

        Dictionary<string, string> GetAllUsersFcCloudFolderPath();
        
        bool CheckIfPathBelongsToAnyofTheLoggedInUserMailIdFolder(string path);
        
        bool CheckIfPathBelongsToAnyofTheLoggedInUserFcCloudFolder(string path);

        string PrepareOriginalFileName(string fullPath);

        bool IsMovedPathTobeMarkedAsDelete(string oldPath, string newPath);

        List<IFswSkipTable> FetchFswSkipTableList();

        bool DeleteFromFswSkipTable(List<IFswSkipTable> list);

        /// <summary>
        /// Returns null when no user's mail folder holds the path.
        /// </summary>
        string GetUserIdOnPath(string fullPath);

        bool IsOldPathMovedFromNonFcToFcCloudFolder(string oldPath, string newPath);

        bool CheckIfPathIsMovedFromFcToNonFc(string filePath);

        void FillCurrentUserFolderInformation();

        bool CheckIfPathBelongsToCurrentUserFcCloudPath(string path, string currentUserId);

        void FillPath();

        bool CheckIfPathBelongsToCurrentUser(string path);

        List<string> RetrieveMeasurementImportEntries();

        bool DeleteMeasurementDownLoadDetails(string imagePath);
    }
}
