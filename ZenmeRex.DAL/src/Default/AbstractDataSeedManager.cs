namespace ZenmeRex.DAL.Default {
    using System;
    using System.Data.SQLite;

    /// <summary>
    /// Base class for a seeding manager.
    /// </summary>
    public abstract class AbstractDataSeedManager : IDataSeedManager {
  
        /// <summary>
        /// Each concrete seeder inserts its records into the given schema version using the
        /// supplied command.
        /// </summary>
        public abstract void ExecuteDataInsertCommand(Int32 schemaIndex, SQLiteCommand cmd);

        public AbstractDataSeedManager() {
        }
    }
}
