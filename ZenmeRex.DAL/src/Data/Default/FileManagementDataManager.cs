/*
 * Writes user folder rows and removes image download entries through SQLite commands. Each public
 * method takes a caller-supplied SQLiteCommand and passes it with a lambda to the inherited
 * QueryDatabase. The lambda binds named parameters, sets CommandText and reports whether rows were
 * affected. Table and column names come from attribute constants interpolated into the SQL, while
 * every caller value goes in as a parameter.
 */
using System.Data.Common;
using System.Data.SQLite;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities.Membership;

namespace ZenmeRex.DAL.Data.Default
{
    public class FileManagementDataManager : DataManager, IFileManagementDataManager
    {
        public FileManagementDataManager(IEnumMappingService enumMappingService)
            : base(enumMappingService)
        {
        }
        public bool AddUsersFolder(SQLiteCommand cmd, IUserFolder userFolder)
        {
            // Only the user account id and mail id folder columns are inserted; parent and cloud
            // folders are left for UpdateUserFolderProperties. The result is true when at least
            // one row was inserted.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@UserAccountId", userFolder.UserId));
                query.Parameters.Add(new SQLiteParameter("@MailIdFolder", userFolder.MailIdFolder));
                query.CommandText =
             $@"INSERT INTO {UserFolderAttributes.TableName} 
                        ({UserFolderAttributes.UserAccountId}, 
                        {UserFolderAttributes.MailIdFolder}) VALUES
                        (@UserAccountId, @MailIdFolder)";
                return query.ExecuteNonQuery() > 0;
            });
        }

        public bool UpdateUserFolderProperties(SQLiteCommand cmd, string columnName, string userAccountId, object value)
        {
            return QueryDatabase(cmd, query =>
            {
                var pCommand = string.Empty;
                query.Parameters.Add(new SQLiteParameter("@UserAccountId", userAccountId));
                // Only the parent, mail id and cloud folder columns have a case; any other column
                // name leaves pCommand empty. In every case value is cast to string, so a
                // non-string value throws InvalidCastException, while null passes through.
                switch (columnName)
                {
                    case UserFolderAttributes.ParentFolder:
                        query.Parameters.Add(new SQLiteParameter($"@{UserFolderAttributes.ParentFolder}", (string)value));
                        pCommand = $"Update {UserFolderAttributes.TableName} SET {UserFolderAttributes.ParentFolder}=@ParentFolder WHERE UserAccountId=@UserAccountId";
                        break;
                    case UserFolderAttributes.MailIdFolder:
                        query.Parameters.Add(new SQLiteParameter($"@{UserFolderAttributes.MailIdFolder}", (string)value));
                        pCommand = $"Update {UserFolderAttributes.TableName} SET {UserFolderAttributes.MailIdFolder}=@MailIdFolder WHERE UserAccountId=@UserAccountId";
                        break;
                    case UserFolderAttributes.CloudFolder:
                        query.Parameters.Add(new SQLiteParameter($"@{UserFolderAttributes.CloudFolder}", (string)value));
                        pCommand = $"Update {UserFolderAttributes.TableName} SET {UserFolderAttributes.CloudFolder}=@CloudFolder WHERE UserAccountId=@UserAccountId";
                        break;
                    
                }
                query.CommandText = pCommand;
                // True when at least one row matched the account id; an account with no folder row
                // gives false.
                return query.ExecuteNonQuery()>0;
            });
        }

        public bool DeleteMeasurementDownLoadDetails(SQLiteCommand cmd, string imagePath)
        {
            return QueryDatabase(cmd, query =>
            {
                // Rows are matched on the exact image path, so every entry stored under that path
                // is removed together.
                query.Parameters.Add(new SQLiteParameter("@ImagePath", imagePath));
                query.CommandText =
                $"DELETE FROM {NonThermalImageDownloadDetailsAttributes.TableName} WHERE {NonThermalImageDownloadDetailsAttributes.ImagePath}=@ImagePath";
                return ExecuteNonQuery(query);
            });
        }
    }
}
