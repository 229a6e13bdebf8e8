/*
 * Declares the general table access contract for SQLite tables. Read methods hand back a
 * DbDataReader and also accept a callback that receives a DbDataReader. Write and delete methods
 * mostly run on an SQLiteCommand the caller supplies and return an int. Two generic raw-query
 * methods turn a reader into a sequence of T through a caller-supplied mapping function.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Threading.Tasks;

namespace ZenmeRex.DAL.Data
{
    /// <summary>
    /// The DbDataManager interface is implemented by the manager classes, for example, the ZenmeRexDataManager.
    /// The DAL Layer calls the exposed methods when accessing Db queries.
    /// </summary>
    public interface IDbDataManager 
    {
        /// <summary>
        /// The callback defaults to null, so a caller may pass only the table name.
        /// </summary>
        DbDataReader FetchAll(string tableName, Action<DbDataReader> reportBackDelegete=null);
        /// <summary>
        /// Unlike FetchAll, this callback has no default, so every call must pass one, even if it
        /// is null.
        /// </summary>
        DbDataReader FetchById(string tableName, string whereClause, Action<DbDataReader> reportBackDelegete);
        int Insert(SQLiteCommand cmd, string tableName, Dictionary<string, object> data);
        int Update(SQLiteCommand cmd, string tableName, Dictionary<string, object> data, string columnName, string id);
        /// <summary>
        /// Takes no SQLiteCommand, unlike the other delete and write methods.
        /// </summary>
        int DeleteAll(string tableName);
        int DeleteById(SQLiteCommand cmd, string tableName, string columnName, string id);
        /// <summary>
        /// Overload that deletes by a sequence of integer ids instead of one string id.
        /// </summary>
        int DeleteById(SQLiteCommand cmd, string tableName, string columnName, IEnumerable<int> ids);
        /// <summary>
        /// Returns a long rather than an int, and takes the operator as a separate string next to
        /// the where dictionary.
        /// </summary>
        long GetCount(string tableName, Dictionary<string, object> whereClause, string oper);

        DbDataReader FetchLimit(string tableName, Dictionary<string, object> whereClause,
          Action<DbDataReader> reportBackDelegete, string oper, int limit);

        /// <summary>
        /// The only asynchronous member. Its joinClause comes after the where values, while
        /// RawQueryWithScope takes joinClause before selectionColumns.
        /// </summary>
        Task<IEnumerable<T>> RawQuery<T>(string tableName1, string table2,
           string[] selectionColumns, string whereClause, string whereValue, string joinClause, 
           Func<DbDataReader, IEnumerable<T>> reportBackDelegete = null, string orderby = "");

        /// <summary>
        /// Each where entry maps a string key to a KeyValuePair of string and object, unlike the
        /// flat dictionaries used by GetCount and FetchLimit.
        /// </summary>
        IEnumerable<T> RawQueryWithScope<T>(string tableName1, string table2, string joinClause,
           string[] selectionColumns, Dictionary<string, KeyValuePair<string, object>> whereClause, 
           Func<DbDataReader, IEnumerable<T>> reportBackDelegete = null, string orderby = "");

        DbDataReader FetchTableBy(string tableName, Dictionary<string, object> whereClause,
            Action<DbDataReader> reportBackDelegete = null);
        int InsertOrReplace(SQLiteCommand cmd, string tableName, Dictionary<string, object> data);
        int DeleteThermalDefaultTemplates(SQLiteCommand cmd, string title);
    }
}
