/*
 * Runs SQLite reads and writes on top of the DataManager base class. Each public method passes a
 * callback either to QueryDatabase, along with a caller-supplied SQLiteCommand, or to
 * QueryDatabaseWithNewConnection, which takes no command from the caller. Inside the callback, the
 * method binds SQLiteParameter values named "@" plus a column key, gets the SQL text from
 * CommonQueries or writes it inline, and executes it. Write methods turn the callback's outcome
 * into an int or bool code. Read methods return the DbDataReader and hand it to an optional caller
 * delegate while the callback is still running.
 */
using ZenmeRex.CommonServices.EnumMapping;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ZenmeRex.Utils;
using ZenmeRex.Logger;

namespace ZenmeRex.DAL.Data.Default
{
    public class SqliteDataManager : DataManager, IDbDataManager
    {
        /// <summary>
        /// Forwards to DatabaseActions so that the read callbacks below can call ExecuteReader
        /// directly.
        /// </summary>
        private DbDataReader ExecuteReader(DbCommand query)
        {
            return DatabaseActions.ExecuteReader(query);
        }

        /// <summary>
        /// Forwards to DatabaseActions. GetCount is the only caller in this class.
        /// </summary>
        private object ExecuteScalar(DbCommand query)
        {
            return DatabaseActions.ExecuteScalar(query);
        }

        /// <summary>
        /// Adds no state of its own. The enum mapping service goes straight to the DataManager
        /// constructor.
        /// </summary>
        public SqliteDataManager(IEnumMappingService enumMappingService) : base(enumMappingService)
        {

        }

        public int DeleteAll(string tableName)
        {
            throw new NotImplementedException();
        }

        public int DeleteById(SQLiteCommand cmd, string tableName, string columnName, string id)
        {
            // Starts at -1 and is overwritten only if the callback runs, so -1 comes back to the
            // caller when no delete was attempted.
            int noOfRowsAffected = -1;

            QueryDatabase(cmd, ((query) =>
            {
                // The parameter name is built from the column name, so the text that
                // CommonQueries.DeleteFrom builds must use the same "@"+columnName placeholder for
                // the id to bind.
                query.Parameters.Add(new SQLiteParameter() { ParameterName = "@" + columnName, Value = id });


                query.CommandText = CommonQueries.DeleteFrom(tableName, id, columnName);
                noOfRowsAffected = ExecuteNonQueryWithRecordInfo(query);
                // The callback reports success only when at least one row was removed. The row
                // count itself is returned through the captured variable.
                return noOfRowsAffected > 0;
            }
            ));

            return noOfRowsAffected;
        }

        public int DeleteById(SQLiteCommand cmd, string tableName, string columnName, IEnumerable<int> ids)
        {
            int noOfRowsAffected = -1;

            QueryDatabase(cmd, ((query) =>
            {
                // No parameters are bound in this overload. The integer ids go to
                // CommonQueries.DeleteFrom, which builds them into the command text.
                query.CommandText = CommonQueries.DeleteFrom(tableName, ids, columnName);
                noOfRowsAffected = ExecuteNonQueryWithRecordInfo(query);
                return noOfRowsAffected > 0;
            }
            ));

            return noOfRowsAffected;
        }

        public int Insert(SQLiteCommand cmd, string tableName, Dictionary<string, object> data)
        {
            if (data != null)
            {
                QueryDatabase(cmd, ((query) =>
                {
                    foreach (var pair in data)
                    {
                        // Each dictionary key becomes both a column name and a parameter name. For
                        // example, {"Name": "Pump"} binds @Name = "Pump", which InsertItemsTo's
                        // text is expected to reference.
                        query.Parameters.Add(new SQLiteParameter() { ParameterName = "@" + pair.Key, Value = pair.Value });
                    }

                    query.CommandText = CommonQueries.InsertItemsTo(tableName, data);
                    return ExecuteNonQuery(query);
                }
                ));
                // Returns 1 whenever data is non-null, whatever the callback reported. Only a null
                // dictionary yields -1, and then nothing is executed.
                return 1;
            }
            else
            {
                return -1;
            }
        }

        public int InsertOrReplace(SQLiteCommand cmd, string tableName, Dictionary<string, object> data)
        {
            if (data != null)
            {
                QueryDatabase(cmd, ((query) =>
                {
                    foreach (var pair in data)
                    {
                        query.Parameters.Add(new SQLiteParameter() { ParameterName = "@" + pair.Key, Value = pair.Value });
                    }

                    // Same binding as Insert. SQLite's INSERT OR REPLACE form overwrites a row
                    // that conflicts on a unique key instead of failing.
                    query.CommandText = CommonQueries.InsertOrReplaceItems(tableName, data);
                    return ExecuteNonQuery(query);
                }
                ));
                return 1;
            }
            else
            {
                return -1;
            }
        }

        public int DeleteThermalDefaultTemplates(SQLiteCommand cmd, string title)
        {
            // A null or empty title returns -1 without touching the database. Otherwise the method
            // returns 1 whatever the delete reports.
            if (!string.IsNullOrEmpty(title))
            {
                QueryDatabase(cmd, ((query) =>
                {
                    // Binding 1 limits the delete to rows flagged as default templates, so a user
                    // template with the same title is kept.
                    query.Parameters.Add(new SQLiteParameter() { ParameterName = "@IsDefaultTemplate", Value = 1 });
                    query.Parameters.Add(new SQLiteParameter() { ParameterName = "@Title", Value = title });
                    query.CommandText = $"DELETE FROM Templates where IsDefaultTemplate=@IsDefaultTemplate and Title=@Title";
                    return ExecuteNonQuery(query);
                }
                ));
                return 1;
            }
            else
            {
                return -1;
            }
        }

        public int Update(SQLiteCommand cmd, string tableName, Dictionary<string, object> data, string columnName, string id)
        {
            if (data != null)
            {
                QueryDatabase(cmd, ((query) =>
                {
                    foreach (var pair in data)
                    {
                        // Binds every data value. The id and columnName that select the row are
                        // handed to UpdateItemV1sTo rather than bound here.
                        query.Parameters.Add(new SQLiteParameter() { ParameterName = "@" + pair.Key, Value = pair.Value });
                    }
                    query.CommandText = CommonQueries.UpdateItemV1sTo(tableName, data, columnName, id);
                    return ExecuteNonQuery(query);
                }
                ));
                return 1;
            }
            else
            {
                return -1;
            }
        }

        public DbDataReader FetchAll(string tableName, Action<DbDataReader> reportBackDelegete)
        {
            // Remains null if the callback does not run. Callers that pass a delegate receive rows
            // through it before this method returns.
            DbDataReader dataReader = null;

            QueryDatabaseWithNewConnection(((query) =>
            {
                query.CommandText = CommonQueries.SelectAllFrom(tableName);
                dataReader = ExecuteReader(query);

                if (reportBackDelegete != null)
                    reportBackDelegete(dataReader);

                return true;
            }
            ));
            return dataReader;
        }

        public DbDataReader FetchById(string tableName, string whereClause, Action<DbDataReader> reportBackDelegete)
        {
            DbDataReader dataReader = null;

            QueryDatabaseWithNewConnection(((query) =>
            {
                query.CommandText = CommonQueries.SelectPerticular(tableName, whereClause);
                // The same whereClause string is passed to SelectPerticular and bound as @Id, so
                // the generated text must use @Id for the value to apply.
                query.Parameters.Add(new SQLiteParameter() { ParameterName = "@Id", Value = whereClause });
                dataReader = ExecuteReader(query);

                if (reportBackDelegete != null)
                    reportBackDelegete(dataReader);

                return true;
            }
            ));
            return dataReader;
        }

        public Task<IEnumerable<T>> RawQuery<T>(string tableName1, string table2, string[] selectionColumns, string whereClause, string whereValue, string joinClause, Func<DbDataReader, IEnumerable<T>> reportBackDelegete = null, string orderby = "")
        {
            DbDataReader dataReader = null;
            IEnumerable<T> items = null;

            // Runs the whole query on a thread-pool task, so the new-connection call and the
            // delegate both run off the caller's thread. The task result is null when no delegate
            // is given.
            return Task.Factory.StartNew(() =>
            {
                QueryDatabaseWithNewConnection(((query) =>
                {
                    StringBuilder sbQuery = CommonQueries.JoinFrom(tableName1, table2, selectionColumns, joinClause);

                    // The space keeps orderby from running into the join text. With the default
                    // empty orderby, only a trailing space is added.
                    sbQuery.Append(" ");
                    sbQuery.Append(orderby);

                    query.CommandText = sbQuery.ToString();
                    dataReader = ExecuteReader(query);

                    items = reportBackDelegete?.Invoke(dataReader);

                    return true;
                }
                ));
                return items;
            });
        }

        public IEnumerable<T> RawQueryWithScope<T>(
            string tableName1, 
            string table2, 
            string joinClause, 
            string[] selectionColumns, 
            Dictionary<string, KeyValuePair<string, object>> whereClause, 
            Func<DbDataReader, IEnumerable<T>> reportBackDelegete = null, 
            string orderby = "")
        {
            Dictionary<string, object> where = new Dictionary<string, object>();

            // Copies the inner key/value pairs into a flat dictionary, which is used only to
            // decide whether a WHERE section is appended. Dictionary.Add throws ArgumentException
            // if two entries share an inner key, and this happens before any query runs.
            if (whereClause != null && !string.IsNullOrEmpty(whereClause.Keys.FirstOrDefault()))
            {
                var values = whereClause.Values;
                foreach (var val in values)
                {
                    where.Add(val.Key, val.Value);
                }
            }

            DbDataReader dataReader = null;
            IEnumerable<T> items = null;

            QueryDatabaseWithNewConnection(((query) =>
            {
                if (whereClause != null)
                {
                    foreach (var temp in whereClause)
                    {
                        KeyValuePair<string, object> kpti = temp.Value;
                        // Entries whose value is null, or equals the NullCheck or NotNullCheck
                        // marker, get no parameter. Any placeholder PrepareWhereClause emits for
                        // them is therefore left unbound.
                        if (kpti.Value != null && !kpti.Value.Equals(CommonQueries.NullCheck) && !kpti.Value.Equals(CommonQueries.NotNullCheck))
                            query.Parameters.Add(new SQLiteParameter() { ParameterName = "@" + kpti.Key, Value = kpti.Value });
                    }
                }

                StringBuilder sbQuery = CommonQueries.JoinFrom(tableName1, table2, selectionColumns, joinClause);
                // Example: {"a": ("Id", 5)} binds @Id = 5 and appends " WHERE " followed by
                // PrepareWhereClause's text. A null dictionary, or one whose first key is empty,
                // appends no WHERE at all.
                if (where.Count > 0)
                {
                    sbQuery.Append(" WHERE ");
                    sbQuery.Append(CommonQueries.PrepareWhereClause(whereClause));
                }

                sbQuery.Append(" ");
                sbQuery.Append(orderby);

                query.CommandText = sbQuery.ToString();
                dataReader = ExecuteReader(query);

                items = reportBackDelegete?.Invoke(dataReader);

                return true;
            }
            ));
            return items;
        }

        public IEnumerable<T> RetriveDataFromMultipleTables<T>(KeyValuePair<string, string> tableWithPrefix, IDictionary<string, KeyValuePair<string, string>> tableJoinPair, string typeOfJoin, IDictionary<string, string> columns, KeyValuePair<string, IEnumerable<string>> whereClause, Func<DbDataReader, IEnumerable<T>> OnDataAvialable, string orderby)
        {
            DbDataReader dataReader = null;
            IEnumerable<T> items = null;

            QueryDatabaseWithNewConnection(((query) =>
            {
                StringBuilder sbQuery = CommonQueries.JoinFrom(tableWithPrefix, tableJoinPair, columns, typeOfJoin);

                sbQuery.Append(" WHERE ");
                
                // Builds a parameterised IN list. For ids ["x", "y"], this appends "col IN
                // (@inId0,@inId1) " with @inId0 = "x" and @inId1 = "y".
                sbQuery.Append(whereClause.Key + " IN (");

                var idlist = whereClause.Value;
                int idIndex = 0;
                foreach (var id in idlist)
                {
                    string paramName = "@inId" + idIndex++;
                    sbQuery.Append(paramName);
                    sbQuery.Append(",");
                    query.Parameters.Add(new SQLiteParameter() { ParameterName = paramName, Value = id });
                }

                // Drops the trailing comma only when at least one id was added. An empty list
                // leaves "IN () ".
                if (idlist.Any())
                {
                    sbQuery.Remove(sbQuery.Length - 1, 1);
                }

                sbQuery.Append(") ");

                query.CommandText = sbQuery.ToString();
                dataReader = ExecuteReader(query);

                items = OnDataAvialable?.Invoke(dataReader);

                return true;
            }
            ));
            return items;
        }

        public DbDataReader FetchTableBy(string tableName, Dictionary<string, object> whereClause, Action<DbDataReader> reportBackDelegete = null)
        {
            DbDataReader dataReader = null;

            QueryDatabaseWithNewConnection(((query) =>
            {
                try
                {
                    // A null whereClause makes this foreach throw. The exception is caught below,
                    // logged, and rethrown to the caller.
                    foreach (var item in whereClause)
                    {
                        if (item.Value != null)
                        {
                            // Values are compared to the marker constants through their ToString
                            // form, so a non-string value whose text equals a marker also gets no
                            // parameter.
                            string val = item.Value.ToString();

                            if (!val.Equals(CommonQueries.NullCheck) && !val.Equals(CommonQueries.NotNullCheck))
                            {
                                query.Parameters.Add(new SQLiteParameter() { ParameterName = "@" + item.Key, Value = item.Value });
                            }
                        }
                    }
                    // Always uses " = " as the comparison operator, while GetCount and FetchLimit
                    // let the caller choose one.
                    query.CommandText = CommonQueries.SelectTableBy(tableName, whereClause, " = ");
                    dataReader = ExecuteReader(query);

                    if (reportBackDelegete != null)
                        reportBackDelegete(dataReader);

                    return true;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FetchTableBy", ex);
                    // The bare throw rethrows the original exception with its stack trace after
                    // logging.
                    throw;
                }
            }
            ));
            return dataReader;
        }

        /// <summary>
        /// Returns 0 when the scalar is null. The default operator " &gt; " is passed to
        /// SelectTableBy for every where entry.
        /// </summary>
        public long GetCount(string tableName, Dictionary<string, object> whereClause, string oper = " > ")
        {
            long count = 0;

            QueryDatabaseWithNewConnection(((query) =>
            {
                try
                {
                    foreach (var item in whereClause)
                    {
                        if (item.Value != null)
                        {
                            string val = item.Value.ToString();

                            if (!val.Equals(CommonQueries.NullCheck) && !val.Equals(CommonQueries.NotNullCheck))
                            {
                                query.Parameters.Add(new SQLiteParameter() { ParameterName = "@" + item.Key, Value = item.Value });
                            }
                        }
                    }
                    query.CommandText = CommonQueries.SelectTableBy(tableName, whereClause, oper);
                    var temp = ExecuteScalar(query);

                    if (temp != null)
                    {
                        // Unboxing with (long) succeeds only if the scalar is a boxed Int64. Any
                        // other boxed type throws InvalidCastException, which is logged under the
                        // "FetchTableBy" label and rethrown.
                        count = (long)temp;
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FetchTableBy", ex);
                    throw;
                }
            }
            ));
            return count;
        }

        public DbDataReader FetchLimit(string tableName, Dictionary<string, object> whereClause, Action<DbDataReader> reportBackDelegete, string oper, int limit)
        {
            DbDataReader dataReader = null;

            QueryDatabaseWithNewConnection(((query) =>
            {
                // Uses the same parameter-binding rules as FetchTableBy. Unlike FetchTableBy, this
                // method has no try/catch, so failures propagate without being logged.
                foreach (var item in whereClause)
                {
                    if (item.Value != null)
                    {
                        string val = item.Value.ToString();

                        if (!val.Equals(CommonQueries.NullCheck) && !val.Equals(CommonQueries.NotNullCheck))
                        {
                            query.Parameters.Add(new SQLiteParameter("@" + item.Key, item.Value));
                        }
                    }
                }
                // The limit is appended as literal text rather than bound. For example, limit 10
                // yields "... limit 10".
                query.CommandText = CommonQueries.SelectTableBy(tableName, whereClause, oper) + " limit " + limit.ToString();
                dataReader = ExecuteReader(query);

                if (reportBackDelegete != null)
                    reportBackDelegete(dataReader);

                return true;
            }
            ));
            return dataReader;
        }

        public int InsertDefaultFeatureToggles(SQLiteCommand cmd, string featureToggles)
        {
            QueryDatabase(cmd, ((query) =>
            {
                query.Parameters.Add(new SQLiteParameter() { ParameterName = "@key", Value = "defaultFeatureToggles" });
                query.Parameters.Add(new SQLiteParameter() { ParameterName = "@value", Value = featureToggles });
                // Tags the row with the BUILD app setting. ConfigurationManager.AppSettings
                // returns null when that key is absent.
                query.Parameters.Add(new SQLiteParameter() { ParameterName = "@deployment", Value = ConfigurationManager.AppSettings["BUILD"] });

                // INSERT OR REPLACE lets a second call with the same key overwrite the cached
                // value instead of failing on a unique constraint.
                query.CommandText = "INSERT OR REPLACE INTO Cache (Key, Value, Deployment) VALUES (@key, @value, @deployment)";

                return ExecuteNonQuery(query);
            }
            ));
            // Returns 1 regardless of the statement's outcome.
            return 1;
        }

        public int InsertDefaultMeasurementTypes(SQLiteCommand cmd, string measurementTypes)
        {
            QueryDatabase(cmd, ((query) =>
            {
                query.Parameters.Add(new SQLiteParameter() { ParameterName = "@key", Value = "measurementtype" });
                query.Parameters.Add(new SQLiteParameter() { ParameterName = "@value", Value = measurementTypes });
                // Unlike the feature toggles row, the deployment here is a fixed literal rather
                // than a configuration value.
                query.Parameters.Add(new SQLiteParameter() { ParameterName = "@deployment", Value = "ALLDEPLOPYMENT" });

                query.CommandText = "INSERT OR REPLACE INTO Cache (Key, Value, Deployment) VALUES (@key, @value, @deployment)";

                return ExecuteNonQuery(query);
            }
            ));
            return 1;
        }

        public bool UpdateLeakQScale(SQLiteCommand cmd, double leakQScaleAtSource, string measurementId)
        {
            // The only write method in this class that returns QueryDatabase's own result instead
            // of a fixed code.
            return QueryDatabase(cmd, ((query) =>
            {
                query.Parameters.Add(new SQLiteParameter() { ParameterName = "@leakQScaleAtSource", Value = leakQScaleAtSource });
                query.Parameters.Add(new SQLiteParameter() { ParameterName = "@measurementId", Value = measurementId });
                query.CommandText = "UPDATE AcousticMeasurementLeaQ SET LeakQScaleAtSource=@leakQScaleAtSource WHERE AcousticMeasurementDetailId =@measurementId";
                return ExecuteNonQuery(query);
            }
            ));
        }
    }
}
