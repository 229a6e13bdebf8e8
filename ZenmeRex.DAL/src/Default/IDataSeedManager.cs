using System.Data.SQLite;

namespace ZenmeRex.DAL.Default
{
    /// <summary>
    /// The IDataSeedManager interface
    /// </summary>
    internal interface IDataSeedManager
    {
        /// <summary>
        /// schemaIndex picks which seed data set gets inserted through the caller's command.
        /// </summary>
        void ExecuteDataInsertCommand(int schemaIndex, SQLiteCommand cmd);
    }
}
