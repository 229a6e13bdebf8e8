/*
 * Declares read-only lookups for user folders, file creation times and measurement entries, keyed
 * by account id or path, without any caller-supplied command.
 */
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Membership;
using System;
using System.Collections.Generic;

namespace ZenmeRex.DAL.Data
{
    public interface IFileManagementDataReadManager
    {
       bool IsUsersFolderAvailable(string UserAccountId);

       List<IUserFolder> GetUserFolderInformation();

       bool IsGivenPathAvailableInMeasurementDetailTable(string path);

       DateTime GetFileCreationTime(string path);

       /// <summary>
       /// Returns pairs of file path and creation time for the entries under the given path.
       /// </summary>
       List<IFilePathAndCreationTimeModelEntity> GetChildFilePathAndCreationTIme(string path);

       List<string> RetrieveMeasurementImportEntries();

    }
}
