/*
 * Wraps a single SQLite connection to the local database file. The connection string is built once
 * per instance and cached, a connection is opened on demand, and callers either take it from
 * OpenConnection or get commands through CreateCommand. CloseConnection and Dispose both release
 * the held connection and clear the field, so a later CreateCommand opens a fresh one. Subclasses
 * change the connection settings by overriding GetConnectionString.
 */
using ZenmeRex.DAL.Interface;
using ZenmeRex.Utils;
using System;
using System.Data.SQLite;
using ZenmeRex.Logger;

namespace ZenmeRex.DAL.Default
{
    /// <summary>
    /// DB Connection manager class implementation
    /// </summary>
    internal class SqlLiteDbConnection : IConnection, IDisposable
    {
        private const string FORFIGN_KEY_SUPPORT = ";foreign keys=true;";
        private const string DB_LOCK_STRATEGY = " PRAGMA locking_mode=NORMAL;";

        private bool disposedValue;
        protected SQLiteConnection _sqlLiteConnection;
        protected string _connectionString;

        /// <summary>
        /// Get connection string
        /// </summary>
        /// <returns></returns>
        protected virtual string GetConnectionString()
        {
            // The builder's text for the file path, version 3 and WAL journaling is concatenated
            // with FORFIGN_KEY_SUPPORT, so this class's string always ends with that suffix.
            return new SQLiteConnectionStringBuilder
            {
                DataSource = FileUtils.GetLocalDbFilePath(),
                Version = 3,
                JournalMode = SQLiteJournalModeEnum.Wal
            } + FORFIGN_KEY_SUPPORT;
        }

        /// <summary>
        /// Get DB Connection string
        /// </summary>
        private string ConnectionString => _connectionString ?? (_connectionString = GetConnectionString());

        public SqlLiteDbConnection() : base() { }

        /// <summary>
        /// Open DB connection
        /// </summary>
        /// <returns> SQLite connection</returns>
        public SQLiteConnection OpenConnection()
        {
            // Each call creates a new connection and stores it in the field, replacing any earlier
            // reference.
            _sqlLiteConnection = new SQLiteConnection(ConnectionString);
            _sqlLiteConnection.Open();
            return _sqlLiteConnection;
        }

        public void CloseConnection()
        {
            // The null-conditional calls and the reset to null make repeated calls do nothing
            // further.
            _sqlLiteConnection?.Close();
            _sqlLiteConnection?.Dispose();
            _sqlLiteConnection = null;
        }

        public SQLiteCommand CreateCommand
        {
            get
            {
                // Opens lazily, so the first command on a new or closed instance also opens the
                // connection.
                if (_sqlLiteConnection == null)
                {
                    OpenConnection();
                }
                return _sqlLiteConnection?.CreateCommand();
            }
        }

        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            // The flag limits cleanup to one run; when disposing is false, only the flag is set.
            if (!disposedValue)
            {
                if (disposing)
                {
                    _sqlLiteConnection?.Dispose();
                    _sqlLiteConnection = null;
                }
                disposedValue = true;
            }
        }
        #endregion

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
