/*
 * Declares write operations for user folders and measurement download details, each run on a
 * caller-supplied SQLiteCommand and reporting its outcome as a bool.
 */
using ZenmeRex.ModelEntities.Membership;
using System.Data.SQLite;

namespace ZenmeRex.DAL.Data
{
    public interface IFileManagementDataManager
    {
        bool AddUsersFolder(SQLiteCommand cmd, IUserFolder userFolder);

        bool UpdateUserFolderProperties(SQLiteCommand cmd, string columnName, string userAccountId, object value);

        bool DeleteMeasurementDownLoadDetails(SQLiteCommand cmd, string imagePath);
    }
}
