using System.Data.SQLite;

namespace ZenmeRex.DAL.Interface
{
    /// <summary>
    /// The IConnection interface
    /// </summary>
    internal interface IConnection
    {
        /// <summary>
        /// OpenConnection
        /// <returns> connection </returns>
        /// </summary>
        SQLiteConnection OpenConnection();

        /// <summary>
        /// CloseConnection
        /// </summary>
        void CloseConnection();

        /// <summary>
        /// CreateCommand
        /// </summary>
        SQLiteCommand CreateCommand { get; }

    }
}
