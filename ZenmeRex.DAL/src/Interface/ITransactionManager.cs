using System;
using System.Data.SQLite;

namespace ZenmeRex.DAL.Interface
{
    /// <summary>
    /// Provides the interface to handle transactions
    /// </summary>
    public interface ITransactionManager : IDisposable
    {
        /// <summary>
        /// Begins this instance.
        /// </summary>
        /// <returns> Returns the SQLiteCommand instance.</returns>
        SQLiteCommand BeginTransaction();

        /// <summary>
        /// Commits this instance.
        /// </summary>
        void CommitTransaction();

        /// <summary>
        /// Rollbacks the transaction.
        /// </summary>
        void RollbackTransaction();

        /// <summary>
        /// Gets the SQLite transaction.
        /// </summary>
        /// <value>
        /// The SQLite transaction.
        /// </value>
        SQLiteTransaction SQLiteTransaction { get; }

        /// <summary>
        /// Gets the SQLite command.
        /// </summary>
        /// <value>
        /// The SQLite command.
        /// </value>
        SQLiteCommand SQLiteCommand { get;  }
    }
}
