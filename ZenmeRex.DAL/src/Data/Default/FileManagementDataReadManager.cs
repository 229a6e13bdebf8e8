/*
 * Reads user folder rows and looks up measurement file paths and their creation times in SQLite
 * tables. Every method hands a lambda to the inherited QueryDatabaseWithNewConnection. The lambda
 * binds parameters and runs a scalar or reader query. For list and value results it writes into a
 * local captured from the enclosing method, which is returned afterwards whatever the lambda's
 * bool. Path lookups search the acoustic measurement tables first and the MeasurementDetails table
 * second, and prefix matching uses LIKE with a trailing %.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities.CloudSyncronization.Default;
using ZenmeRex.ModelEntities.FileManagement.Default;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;

namespace ZenmeRex.DAL.Data.Default
{
    public class FileManagementDataReadManager : DataReadManager, IFileManagementDataReadManager
    {
        public FileManagementDataReadManager(IEnumMappingService enumMappingService)
            : base(enumMappingService)
        {
        }
        public bool IsUsersFolderAvailable(string UserAccountId)
        {
            return QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@UserAccountId", UserAccountId));
                query.CommandText =
                  $"Select count(1) from {UserFolderAttributes.TableName} UF where UF.{UserFolderAttributes.UserAccountId} = @UserAccountId ";
                object readObject = ExecuteScalar(query);
                // count(1) comes back boxed as a long, so the cast unboxes it; a null scalar
                // counts as no folder.
                return readObject != null && (long)readObject != 0;
            });
        }

        public List<IUserFolder> GetUserFolderInformation()
        {
            List<IUserFolder> userFolderList = new List<IUserFolder>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.CommandText = $"SELECT * FROM {UserFolderAttributes.TableName}";
                DbDataReader reader = ExecuteReader(query);
                // Each row becomes one UserFolder with all four folder columns; an empty table
                // yields an empty list.
                while (reader.Read())
                {
                    IUserFolder userFolder = new UserFolder
                    {
                        UserId = SafelyGetString(reader, UserFolderAttributes.UserAccountId),
                        CloudFolder = SafelyGetString(reader, UserFolderAttributes.CloudFolder),
                        MailIdFolder = SafelyGetString(reader, UserFolderAttributes.MailIdFolder),
                        ParentFolder = SafelyGetString(reader, UserFolderAttributes.ParentFolder)
                    };
                    userFolderList.Add(userFolder);
                }
                return true;
            });
            return userFolderList;
        }

        public bool IsGivenPathAvailableInMeasurementDetailTable(string path)
        {
            return QueryDatabaseWithNewConnection(query =>
            {
                // Appending % makes this a prefix match: for path C:\Data\Site1, a stored path
                // C:\Data\Site1\a.wav counts as found.
                query.Parameters.Add(new SQLiteParameter("@PathPattern", path + "%"));
                query.CommandText =
                "Select count(1) from AcousticMeasurementDetail AMD WHERE AMD.LocalFilePath like @PathPattern";
                object readObject = ExecuteScalar(query);
                bool isFileExists = false;
                if (readObject != null)
                {
                    isFileExists = (long)readObject != 0;
                }
                if (isFileExists)
                    return true;

                // Reached only when no acoustic detail matched. The same @PathPattern parameter is
                // still attached to query and serves this second count.
                query.CommandText =
                "Select count(1) from MeasurementDetails MD WHERE MD.MeasurementFilePath like @PathPattern";
                readObject = ExecuteScalar(query);
                return readObject != null && (long)readObject != 0;
            });
        }

        public DateTime GetFileCreationTime(string path)
        {
            DateTime CreationTime = DateTime.MinValue;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementFilePath", path));
                // Paths ending in .AS2 are looked up in the acoustic tables through their group's
                // CreatedDate; the comparison ignores case, so .as2 matches too. All other
                // extensions go to MeasurementDetails.
                if (Path.GetExtension(path).Equals(".AS2", StringComparison.InvariantCultureIgnoreCase))
                {
                    query.CommandText =
                    $@"SELECT CreatedDate FROM AcousticMeasurementDetail AMD 
                        JOIN AcousticMeasurementGroup AMG ON AMD.AcousticMeasurementGroupId = AMG.AcousticMeasurementGroupId WHERE AMD.LocalFilePath=@MeasurementFilePath";
                }
                else
                {
                    query.CommandText =
                    $"SELECT CreatedDate FROM MeasurementDetails WHERE MeasurementFilePath=@MeasurementFilePath";
                }
                DbDataReader reader = ExecuteReader(query);
                // Only the first row is read; with no matching row CreationTime stays
                // DateTime.MinValue, which is what the method returns.
                while (reader.Read())
                {
                    CreationTime = SafelyGetDateTime(reader, AcousticMeasurementGroupAttributes.CreatedDate, DateTime.MinValue);
                    break;
                }
                return false;
            });
            return CreationTime;
        }

        public List<IFilePathAndCreationTimeModelEntity> GetChildFilePathAndCreationTIme(string path)
        {
            List<IFilePathAndCreationTimeModelEntity> filePathsList = new List<IFilePathAndCreationTimeModelEntity>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementFilePath", path));
                query.Parameters.Add(new SQLiteParameter("@PathPattern", path + "%"));
                // Inner joins drop acoustic details that lack a survey or group row, and a detail
                // with several survey rows yields one entry per survey row. Creation time and name
                // come from the group.
                query.CommandText =
                $@"Select LocalFilePath, CreatedDate, MeasurementName from AcousticMeasurementDetail AMD 
                    JOIN AcousticMeasurementSurvey AMS ON AMD.AcousticMeasurementDetailId = AMS.AcousticMeasurementDetailId  
                    JOIN AcousticMeasurementGroup AMG ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId 
                    WHERE LocalFilePath like @PathPattern";
                DbDataReader reader1 = ExecuteReader(query);
                while (reader1.Read())
                {
                    // Missing date, path or name values fall back to DateTime.MinValue or an empty
                    // string instead of failing the row.
                    IFilePathAndCreationTimeModelEntity filePathAndCreationTime = new FilePathAndCreationTimeModelEntity()
                    {
                        CreationTime = SafelyGetDateTime(reader1, AcousticMeasurementGroupAttributes.CreatedDate, DateTime.MinValue),
                        FilePath = SafelyGetString(reader1, AcousticMeasurementDetailAttributes.LocalFilePath, string.Empty),
                        OriginalName = SafelyGetString(reader1, AcousticMeasurementGroupAttributes.MeasurementName, string.Empty)
                    };
                    filePathsList.Add(filePathAndCreationTime);
                }
                // The first reader is closed before the same command runs its second query against
                // MeasurementDetails, so acoustic entries come before general ones in the returned
                // list.
                reader1.Close();

                query.CommandText =
                "Select MeasurementFilePath,CreatedDate,OriginalName from MeasurementDetails WHERE MeasurementFilePath like @PathPattern";
                var reader2 = ExecuteReader(query);
                while (reader2.Read())
                {
                    IFilePathAndCreationTimeModelEntity filePathAndCreationTime = new FilePathAndCreationTimeModelEntity()
                    {
                        CreationTime = SafelyGetDateTime(reader2, MeasurementDetailsAttributes.CreatedDate, DateTime.MinValue),
                        FilePath = SafelyGetString(reader2, MeasurementDetailsAttributes.MeasurementFilePath, string.Empty),
                        OriginalName = SafelyGetString(reader2, MeasurementDetailsAttributes.OriginalName, string.Empty)
                    };
                    filePathsList.Add(filePathAndCreationTime);
                }
                // The lambda returns false even after reading rows; the method ignores that value
                // and returns the filled list.
                return false;
            });
            return filePathsList;
        }

        public List<string> RetrieveMeasurementImportEntries()
        {
            List<string> measurements = new List<string>();
            // Reads the ImagePath of every row in the image download details table, the same rows
            // that DeleteMeasurementDownLoadDetails removes by path.
            QueryDatabaseWithNewConnection(query =>
            {
                query.CommandText =
                    $"SELECT ImagePath FROM {NonThermalImageDownloadDetailsAttributes.TableName} ";

                DbDataReader reader = ExecuteReader(query);
                string imagePath = string.Empty;
                while (reader.Read())
                {
                    imagePath = SafelyGetString(reader, NonThermalImageDownloadDetailsAttributes.ImagePath, string.Empty);
                    // Null or empty image paths are skipped, but repeated paths are kept, so the
                    // list can contain duplicates.
                    if (!string.IsNullOrEmpty(imagePath))
                    {
                        measurements.Add(imagePath);
                    }
                }
                return true;
            });
            return measurements;
        }
    }
}
