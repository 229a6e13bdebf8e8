/*
 * Provides a base for SQLite read managers: the constructor builds one connection string for the
 * local database file and resolves the active object-status id, and derived classes either run
 * commands through ExecuteReader and ExecuteScalar or get a fresh open connection from
 * QueryDatabaseWithNewConnection. Column values are pulled from readers through the SafelyGet
 * helpers, each of which forwards to DataManagerUtils, so default and null handling lives there.
 * The fields set in the constructor are read-only afterwards and shared by every query the
 * instance runs.
 */
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using ZenmeRex.Logger;

namespace ZenmeRex.DAL.Data.Default
{
    public class BaseDataReadManager : IBaseDataReadManager
    {
        /// <summary>
        /// Appended as raw text after the builder output in the constructor, so it becomes part of
        /// the connection string text rather than a builder property.
        /// </summary>
        private const string DB_LOCK_STRATEGY = "; PRAGMA locking_mode=SHARED;";

        protected readonly string _dbConnectionString;
        protected readonly IEnumMappingService _enumMappingService;

        /// <summary>
        /// Status id looked up once at construction for ObjectStatus.Active, so derived queries can
        /// filter active rows without calling the mapping service each time.
        /// </summary>
        protected readonly string _activeObjectStatus;
        protected readonly IFileUtilInstance _fileUtilInstance;

        /// <summary>
        /// The command must already belong to an open connection, such as the one created in
        /// QueryDatabaseWithNewConnection; the caller owns the returned reader and must finish with
        /// it before that connection is disposed.
        /// </summary>
        protected DbDataReader ExecuteReader(DbCommand query)
        {
            return DatabaseActions.ExecuteReader(query);
        }

        protected object ExecuteScalar(DbCommand query)
        {
            return DatabaseActions.ExecuteScalar(query);
        }


        /// <summary>
        /// Opens a new connection per call and hands its command to queryFunction; the using block
        /// closes the connection once the function returns, so all reading must happen inside it.
        /// Failures are logged and rethrown, so the false start value only reaches the caller when
        /// queryFunction itself returns false.
        /// </summary>
        protected bool QueryDatabaseWithNewConnection(Func<DbCommand, bool> queryFunction)
        {
            var result = false;
            using (var connection = new SQLiteConnection(_dbConnectionString))
            {
                try
                {
                    connection.Open();

                    var cmd = connection.CreateCommand();
                    result = queryFunction(cmd);
                }
                catch (Exception exception)
                {
                    ZenmeRexLogger.Logger.LogException("QueryDatabaseWithNewConnection ", exception);
                    throw;
                }
            }

            return result;
        }

        // Good reference: http://www.sqlite.org/tempfiles.html
        // The database is opened in WAL journal mode with a shared locking mode so that
        // concurrent readers and writers on different threads can work with it.
        public BaseDataReadManager(IEnumMappingService enumMappingService)
        {
            _enumMappingService = enumMappingService;
            // Data source, version 3 and WAL journal mode are set through the builder so its
            // string form carries them as key/value pairs.
            SQLiteConnectionStringBuilder sqliteBuilder = new SQLiteConnectionStringBuilder
            {
                DataSource = FileUtils.GetLocalDbFilePath(),
                Version = 3,
                JournalMode = SQLiteJournalModeEnum.Wal
            };
            _dbConnectionString = $"{sqliteBuilder}{DB_LOCK_STRATEGY}";
            _activeObjectStatus = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active);
            _fileUtilInstance = FileUtilInstance.Instance;
        }

        /// <summary>
        /// Strips any directory part from the stored value, so a stored C:\docs\scan.pdf comes back
        /// as scan.pdf; the default is passed through the same step.
        /// </summary>
        protected string SafelyGetFileName(DbDataReader reader, string columnName, string defaultValue = "")
        {
            return Path.GetFileName(SafelyGetString(reader, columnName, defaultValue));
        }

        #region Data Reader Checks
        protected string SafelyGetString(DbDataReader reader, string columnName, string defaultValue)
        {
            return DataManagerUtils.SafelyGetString(reader, columnName, defaultValue);
        }

        protected string SafelyGetString(DbDataReader reader, string columnName)
        {
            return DataManagerUtils.SafelyGetString(reader, columnName);
        }

        protected double SafelyGetDouble(DbDataReader reader, string columnName, double defaultValue)
        {
            return DataManagerUtils.SafelyGetDouble(reader, columnName, defaultValue);
        }

        protected double? SafelyGetDoubleNullable(DbDataReader reader, string columnName, double? defaultValue = null)
        {
            return DataManagerUtils.SafelyGetDoubleNullable(reader, columnName, defaultValue);
        }

        protected double SafelyGetDouble(DbDataReader reader, string columnName)
        {
            return DataManagerUtils.SafelyGetDouble(reader, columnName, 0);
        }

        protected DateTime SafelyGetDateTime(DbDataReader reader, string columnName, DateTime defaultValue)
        {
            return DataManagerUtils.SafelyGetDateTime(reader, columnName, defaultValue);
        }

        protected DateTime SafelyGetLocalDateTime(DbDataReader reader, string columnName, DateTime defaultValue)
        {
            return DataManagerUtils.SafelyGetLocalDateTime(reader, columnName, defaultValue);
        }

        protected int SafelyGetInt(DbDataReader reader, string columnName, int defaultValue)
        {
            return DataManagerUtils.SafelyGetInt(reader, columnName, defaultValue);
        }

        protected int SafelyGetInt(DbDataReader reader, string columnName)
        {
            return DataManagerUtils.SafelyGetInt(reader, columnName, 0);
        }

        protected int? SafelyGetIntNullable(DbDataReader reader, string columnName)
        {
            return DataManagerUtils.SafelyGetIntNullable(reader, columnName);
        }

        protected bool SafelyGetBoolean(DbDataReader reader, string columnName)
        {
            return DataManagerUtils.SafelyGetBoolean(reader, columnName, false);
        }

        protected decimal SafelyGetDecimal(DbDataReader reader, string columnName)
        {
            return DataManagerUtils.SafelyGetDecimal(reader, columnName, decimal.Zero);
        }

        protected decimal? SafelyGetDecimalNullable(DbDataReader reader, string columnName)
        {
            return DataManagerUtils.SafelyGetDecimalNullable(reader, columnName);
        }
        #endregion

    }
}
