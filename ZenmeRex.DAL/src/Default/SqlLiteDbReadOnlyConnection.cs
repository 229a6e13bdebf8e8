/*
 * Keeps all of the base class's open, close and command behaviour but builds its connection string
 * with DB_LOCK_STRATEGY appended instead of the foreign-key suffix.
 */
using ZenmeRex.Utils;
using System.Data.SQLite;

namespace ZenmeRex.DAL.Default
{
    internal class SqlLiteDbReadOnlyConnection : SqlLiteDbConnection
    {
        private const string DB_LOCK_STRATEGY = ";PRAGMA locking_mode=SHARED;";

        #region properties

        private bool _disposedValue;
        #endregion

        #region Methods

        protected override string GetConnectionString()
        {
            return new SQLiteConnectionStringBuilder
            {
                DataSource = FileUtils.GetLocalDbFilePath(),
                Version = 3,
                JournalMode = SQLiteJournalModeEnum.Wal
            } + DB_LOCK_STRATEGY;
        }

        #endregion

        public SqlLiteDbReadOnlyConnection() : base()
        { }

        #region IDisposable Support

        protected override void Dispose(bool disposing)
        {
            // Sets its own flag, then always defers to the base class, whose own flag limits the
            // connection cleanup to one run.
            if (!_disposedValue)
            {
                _disposedValue = true;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
