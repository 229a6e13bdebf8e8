/*
 * Groups one connection, one transaction and one command into a unit of work. BeginTransaction
 * opens the connection, starts the transaction and returns a command already bound to both;
 * callers run their statements through that command and then call CommitTransaction or
 * RollbackTransaction, which end the transaction, close the connection and clear the fields.
 * Dispose releases whatever is still held if neither was called, and because every step uses
 * null-conditional calls, finishing twice or disposing after finishing does nothing more.
 */
using ZenmeRex.DAL.Interface;
using System;
using System.Data.SQLite;
using ZenmeRex.Logger;

namespace ZenmeRex.DAL.Default
{
    internal class TransactionManager : ITransactionManager
    {
        private SQLiteConnection _sqliteConnection;
        private SQLiteTransaction _sqlitetransaction;
        private SQLiteCommand _sqliteCommand;
        private bool _disposedValue = false;
        private readonly IConnection _sqlLiteDbConnection;
        public TransactionManager()
        {
            // Each manager owns its own connection object, so transactions from separate managers
            // use separate connections.
            _sqlLiteDbConnection = new SqlLiteDbConnection();
        }

        /// <summary>
        /// Null before BeginTransaction and again after CommitTransaction or RollbackTransaction.
        /// </summary>
        public SQLiteTransaction SQLiteTransaction
        {
            get
            {
                return _sqlitetransaction;
            }
        }

        public SQLiteCommand SQLiteCommand
        {
            get
            {
                return _sqliteCommand;
            }
        }

        public SQLiteCommand BeginTransaction()
        {
            try
            {
                _sqliteConnection = _sqlLiteDbConnection.OpenConnection();
                _sqlitetransaction = _sqliteConnection.BeginTransaction();
                // The command comes from the same connection and is given the transaction
                // explicitly, so statements issued through it belong to this transaction.
                _sqliteCommand = _sqliteConnection.CreateCommand();
                _sqliteCommand.Connection = _sqliteConnection;
                _sqliteCommand.Transaction = _sqlitetransaction;
                return _sqliteCommand;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("BeginTransaction", ex);
                // Logged and rethrown; fields assigned before the failure stay set until a
                // completion call or Dispose clears them.
                throw;
            }
        }

        public void CommitTransaction()
        {
            // The commit comes before the connection is closed; closing first would end the
            // connection with the work still uncommitted.
            _sqlitetransaction?.Commit();
            _sqlitetransaction?.Dispose();
            _sqlitetransaction = null;
            _sqlLiteDbConnection?.CloseConnection();
            _sqliteCommand?.Dispose();
            _sqliteCommand = null;
            _sqliteConnection = null;
        }

        public void RollbackTransaction()
        {
            // Same order as CommitTransaction: the transaction ends before the connection closes,
            // then the command is released.
            _sqlitetransaction?.Rollback();
            _sqlitetransaction?.Dispose();
            _sqlitetransaction = null;
            _sqlLiteDbConnection?.CloseConnection();
            _sqliteCommand?.Dispose();
            _sqliteCommand = null;
            _sqliteConnection = null;
        }

        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            // Covers the case where an exception skipped both completion calls: the open
            // transaction is disposed without being committed and the connection is closed.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _sqlitetransaction?.Dispose();
                    _sqlitetransaction = null;
                    _sqlLiteDbConnection?.CloseConnection();
                    _sqliteCommand?.Dispose();
                    _sqliteConnection = null;
                    _sqlitetransaction = null;
                }

                _disposedValue = true;
            }
        }
        #endregion

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
