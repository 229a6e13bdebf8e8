using System;
using System.Collections.Generic;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Membership;

namespace ZenmeRex.DAL.Interface
{
    /// <summary>
    /// Interface for File management DAL
    /// </summary>
    public interface IFileManagementDataAccessLayer
    {
        /// <summary>
        /// Functions to check whether the given user's foldeer is available
        /// </summary>
        /// <param name="userAccountId">The user account id.</param>
        /// <returns>is Availbale</returns>
        bool IsUsersFolderAvailable(string userAccountId);

        /// <summary>
        /// Add the user folder informaiton
        /// </summary>
        /// <param name="userfolder">information.</param>
        /// <returns>flag to indicate whether the information has been created.</returns>
        bool AddUsersFolder(IUserFolder userfolder);

        /// <summary>
        /// Retrieves the user's folder information.
        /// </summary>
        /// <returns>Collection of users folder</returns>
        List<IUserFolder> GetUserFolderInformation();

        /// <summary>
        /// Updates the user folder properties.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="userAccountId">The user account id.</param>
        /// <param name="value">The value.</param>
        /// <returns>flag to indicate whether the column informaiton is uppdated.</returns>
        bool UpdateUserFolderProperties(string columnName, string userAccountId, object value);

        /// <summary>
        /// Checks whether given path of image is available in Measurement details table.
        /// </summary>
        /// <param name="path">given path</param>
        bool IsGivenPathAvailableInMeasurementDetailTable(string path);

        /// <summary>
        /// Gets the file creation time.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>time of file creation</returns>
        DateTime GetFileCreationTime(string path);
 
        /// <summary>
        /// Gets the child file path and creation time based on the given path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>
        /// Returns the list of child files and directories creation information.
        /// </returns>
        List<IFilePathAndCreationTimeModelEntity> GetChildFilePathAndCreationTIme(string path);

        /// <summary>
        /// Retrieves the measurement import entries.
        /// </summary>
        /// <returns>Retrieved List of image path</returns>
        List<string> RetrieveMeasurementImportEntries();

        /// <summary>
        /// Deletes the measurement down load files based on image path
        /// </summary>
        /// <param name="imagePath"></param>
        /// <returns>Returns true if delete the measurement downloaded successfully.</returns>
        bool DeleteMeasurementDownLoadDetails(string imagePath);
    }
}
