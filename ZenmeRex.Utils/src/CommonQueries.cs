using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZenmeRex.Utils
{
    /// <summary>
    /// Common queries for all tables
    /// </summary>
    public static class CommonQueries
    {
        /// <summary>
        /// First statement to fetch to list data
        /// </summary>
        private const string SELCT_ALL = "select * from {0}";

        /// <summary>
        /// Perticular
        /// </summary>
        private const string SELCT_PERTICULAR = "select * from {0}  where Id = @Id";

        /// <summary>
        /// First statement to fetch to list data
        /// </summary>
        private const string SELECT_TABLE_BY = "select * from {0}  where ( {1} )";

        /// <summary>
        /// holds Null check
        /// </summary>
        private const string NULLCHECK = "IS NULL";

        /// <summary>
        /// holds not-null check
        /// </summary>
        private const string NOTNULLCHECK = "IS NOT NULL";

        /// <summary>
        /// Opertator equal const string
        /// </summary>
        private const string Operator_Equal = " = ";

        /// <summary>
        /// Opertator not equal const string
        /// </summary>
        private const string Operator_Not_Equal = " <> ";

        /// <summary>
        /// Opertator > const string
        /// </summary>
        public const string GREATER_THAN = " > ";

        /// <summary>
        /// Opertator <= const string
        /// </summary>
        public const string LESS_THAN_EQUAL = " <= ";

        #region Private Methods

        /// <summary>
        /// Prepare where clause.
        /// </summary>
        /// <param name="whereClause">key/value pairs to be passed in where clause.</param>
        /// <param name="compareOperator">Opeartor need to pass in where clause.</param>
        /// <returns>where clause as string.</returns>
        private static string GetWhereClause(Dictionary<string, object> whereClause, string compareOperator)
        {
            // Builds conditions joined by " and ", in dictionary order. An empty dictionary gives
            // an empty string, so SelectTableBy would then produce "where (  )".
            StringBuilder builder = new StringBuilder();

            foreach (KeyValuePair<string, object> kvp in whereClause)
            {
                if (builder.Length > 0)
                {
                    builder.Append(" and ");
                }

                // A null value always becomes "Key Is NULL", whatever operator was passed.
                if (kvp.Value == null)
                {
                    builder.Append(kvp.Key + " Is NULL");
                }
                else if (kvp.Value.ToString().Equals(CommonQueries.NullCheck) || kvp.Value.ToString().Equals(CommonQueries.NotNullCheck))
                {
                    // A value whose text is exactly "IS NULL" or "IS NOT NULL" is appended as
                    // written, giving for example "Col IS NOT NULL". The operator is ignored.
                    builder.Append(kvp.Key);
                    builder.Append(" ");
                    builder.Append(kvp.Value);
                }
                else if (compareOperator.Equals(CommonQueries.Operator_Not_Equal) || compareOperator.Equals(CommonQueries.GREATER_THAN) || compareOperator.Equals(CommonQueries.LESS_THAN_EQUAL))
                {
                    // The operator constants already carry spaces, so the output is e.g. "Col  >
                    // '5'". The value is always written as a quoted text literal, with its single
                    // quotes doubled (O'Brien becomes 'O''Brien').
                    builder.Append(kvp.Key);
                    builder.Append(" ");
                    builder.Append(compareOperator);
                    builder.Append(" ");
                    builder.Append("'");
                    builder.Append(CommonQueries.EscapeSqlValue(kvp.Value.ToString()));
                    builder.Append("'");
                }
                else if (compareOperator.Equals(Operator_Equal))
                {
                    // Equality emits a placeholder named after the column, e.g. "Name = @Name".
                    // The caller must bind a parameter with that exact name.
                    builder.Append(kvp.Key + compareOperator);
                    builder.Append("@" + kvp.Key);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Prepare where clause.
        /// </summary>
        /// <param name="whereClause">key/value pairs to be passed in where clause.</param>
        /// <returns>where clause as string.</returns>
        private static string GetWhereClause(Dictionary<string, KeyValuePair<string, object>> whereClause)
        {
            StringBuilder builder = new StringBuilder();

            if (whereClause != null)
            {
                // The outer key is the operator text and the inner pair is column and value.
                // Because operators are dictionary keys, each operator can appear at most once per
                // call.
                foreach (KeyValuePair<string, KeyValuePair<string, object>> setOfKvPair in whereClause)
                {
                    string item = setOfKvPair.Key;
                    var kvp = setOfKvPair.Value;

                    if (builder.Length > 0)
                    {
                        builder.Append(" and ");
                    }

                    if (kvp.Value == null)
                    {
                        builder.Append(kvp.Key + " Is NULL");
                    }
                    else if (kvp.Value.ToString().Equals(CommonQueries.NullCheck) || kvp.Value.ToString().Equals(CommonQueries.NotNullCheck))
                    {
                        builder.Append(kvp.Key);
                        builder.Append(" ");
                        builder.Append(kvp.Value);
                    }
                    else if (item.Equals(CommonQueries.Operator_Not_Equal) || item.Equals(CommonQueries.GREATER_THAN) || item.Equals(CommonQueries.LESS_THAN_EQUAL))
                    {
                        builder.Append(kvp.Key);
                        builder.Append(" ");
                        builder.Append(item);
                        // Unlike the other overload, every operator here uses an @Column
                        // placeholder, so no values are placed in the query text.
                        builder.Append("@" + kvp.Key);
                    }
                    else if (item.Equals(Operator_Equal))
                    {
                        builder.Append(kvp.Key + item);
                        builder.Append("@" + kvp.Key);
                    }
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Doubles single quotes so that a value can be placed inside a quoted SQL literal.
        /// </summary>
        /// <param name="value">value to escape</param>
        /// <returns>escaped value</returns>
        private static string EscapeSqlValue(string value)
        {
            // A null input returns null instead of throwing. When that result is appended, it adds
            // nothing.
            return value?.Replace("'", "''");
        }

        #endregion

        /// <summary>
        /// Prepare where clause.
        /// </summary>
        /// <param name="whereClause">key/value pairs to be passed in where clause.</param>
        /// <param name="compareOperator">Opeartor need to pass in where clause.</param>
        /// <returns>where clause as string.</returns>
        public static string PrepareWhereClause(Dictionary<string, object> whereClause, string compareOperator)
        {
            return CommonQueries.GetWhereClause(whereClause, compareOperator);
        }

        /// <summary>
        /// Prepare where clause.
        /// </summary>
        /// <param name="whereClause">key/value pairs to be passed in where clause.</param>
        /// <returns>where clause as string.</returns>
        public static string PrepareWhereClause(Dictionary<string, KeyValuePair<string, object>> whereClause)
        {
            return CommonQueries.GetWhereClause(whereClause);
        }

        /// <summary>
        /// Gets NullCheck
        /// </summary>
        public static string NullCheck
        {
            get
            {
                return NULLCHECK;
            }
        }

        /// <summary>
        /// Gets NotNullCheck
        /// </summary>
        public static string NotNullCheck
        {
            get
            {
                return NOTNULLCHECK;
            }
        }

        /// <summary>
        /// Returns the query to select data based on the where clause
        /// </summary>
        public static string SelectTableBy(string tableName, Dictionary<string, object> whereClause, string oper = " = ")
        {
            // The default " = " must match Operator_Equal exactly, spaces included, because the
            // operator is compared with Equals.
            string query = CommonQueries.GetWhereClause(whereClause, oper);
            return string.Format(SELECT_TABLE_BY, tableName, query);
        }

        /// <summary>
        /// Returns the query to select everything from the table
        /// </summary>
        public static string SelectAllFrom(string tableName)
        {
            return string.Format(SELCT_ALL, tableName);
        }

        /// <summary>
        /// Returns the query to select Table by id
        /// </summary>
        public static string SelectPerticular(string tableName, string id)
        {
            // The query always uses the @Id placeholder, so the caller must bind @Id when
            // executing it.
            return string.Format(SELCT_PERTICULAR, tableName, id);
        }

        /// <summary>
        /// Returns the insert query.
        /// </summary>
        /// <param name="tableName">name of the report</param>
        /// <param name="values">values to be inserted</param>
        /// <returns>table based query</returns>
        public static string InsertItemsTo(string tableName, Dictionary<string, object> values)
        {
            string strValues;
            // Example: {Id, Name} on table T gives "INSERT INTO T(Id,Name) Values(@Id,@Name)".
            // Each value is then bound as a parameter named after its key.
            string key = CommonQueries.SqliteInsertFormat(CommonQueries.GetKeyString(values, out strValues));
            string value = CommonQueries.SqliteInsertFormat(strValues);
            return new StringBuilder("INSERT INTO " + tableName + key + " Values" + value).ToString();
        }

        /// <summary>
        /// Returns if the records exist already based on primary key will override.
        /// </summary>
        /// <param name="tableName">name of the report</param>
        /// <param name="values">values to be inserted</param>
        /// <returns>table based query</returns>
        public static string InsertOrReplaceItems(string tableName, Dictionary<string, object> values)
        {
            string strValues;
            string key = CommonQueries.SqliteInsertFormat(CommonQueries.GetKeyString(values, out strValues));
            string value = CommonQueries.SqliteInsertFormat(strValues);
            // SQLite's INSERT OR REPLACE deletes any row that conflicts on a primary or unique key
            // and then inserts the new row.
            return new StringBuilder("INSERT OR REPLACE INTO " + tableName + key + " Values" + value).ToString();
        }

        /// <summary>
        /// Returns the delete query.
        /// </summary>
        /// <param name="tableName">name of the report</param>
        /// <param name="id"> id of the entity</param>
        /// <returns>table based query</returns>
        public static string DeleteFrom(string tableName, string id, string columnName)
        {
            // The condition uses a placeholder named after columnName, so the caller binds "@" +
            // columnName. The id argument is not written into the query.
            return new StringBuilder("DELETE FROM " + tableName + " WHERE " + columnName + " = @" + columnName).ToString();
        }

        /// <summary>
        /// Returns the delete query.
        /// </summary>
        /// <param name="tableName">name of the report</param>
        /// <param name="ids"> ids of the entity</param>
        /// <returns>table based query</returns>
        public static string DeleteFrom(string tableName, IEnumerable<int> ids, string columnName)
        {
            // A null or empty id list returns an empty string, so callers must check for it before
            // executing.
            if (ids != null && ids.Count() > 0)
            {
                StringBuilder strIds = new StringBuilder();
                strIds.Append("(");
                foreach (int id in ids)
                {
                    strIds.Append(id);
                    strIds.Append(",");
                }

                // Drops the trailing comma. Example: ids 1,2,3 give "(1,2,3)".
                strIds.Remove(strIds.Length - 1, 1);
                strIds.Append(")");
                string query = strIds.ToString();
                return new StringBuilder("DELETE FROM " + tableName + " WHERE " + columnName + " IN  " + query).ToString();
            }

            return "";
        }

        /// <summary>
        /// Returns the key string
        /// </summary>
        /// <param name="values">all items to be inserted</param>
        /// <param name="valueStr">values out string</param>
        /// <returns>just values</returns>
        private static string GetKeyString(Dictionary<string, object> values, out string valueStr)
        {
            StringBuilder valueString = new StringBuilder();
            StringBuilder keyString = new StringBuilder();
            foreach (var item in values)
            {
                keyString.Append(item.Key + ",");
                valueString.Append("@" + item.Key + ",");
            }

            // An empty dictionary makes Remove(-1, 1) throw ArgumentOutOfRangeException.
            keyString = keyString.Remove(keyString.Length - 1, 1);
            valueString = valueString.Remove(valueString.Length - 1, 1);
            valueStr = valueString.ToString();
            return keyString.ToString();
        }

        /// <summary>
        /// Appends ending brackets
        /// </summary>
        /// <param name="keys">all the keys to be inserted</param>
        /// <returns>string keys between brackets</returns>
        private static string SqliteInsertFormat(string keys)
        {
            // string.Format is applied to text that already contains the keys. A key containing
            // '{' or '}' would throw FormatException.
            return string.Format("(" + keys + ")");
        }

        /// <summary>
        /// Builds the SET part of an update query with literal values.
        /// </summary>
        /// <param name="values"> Updates Key value pair to query string</param>
        /// <returns>sql qiery string</returns>
        private static string SqliteUpdateFormat(Dictionary<string, object> values)
        {
            StringBuilder valueString = new StringBuilder();

            foreach (var item in values)
            {
                // Every non-null value is written as a quoted text literal. A null value becomes
                // SQL NULL.
                valueString.Append(item.Key + " = " + (item.Value == null ? "NULL" : "'" + CommonQueries.EscapeSqlValue(item.Value.ToString()) + "'") + ",");
            }

            // An empty dictionary makes this Remove call throw ArgumentOutOfRangeException.
            valueString = valueString.Remove(valueString.Length - 1, 1);
            return valueString.ToString();
        }

        /// <summary>
        /// Simple joining operation with single entity, Result format <Table1.columnn1, Table2.column2... etc>
        /// </summary>
        /// <param name="table1">table1 name</param>
        /// <param name="table2">table2 name</param>
        /// <param name="selectionColumns">Returning colomns</param>
        /// <param name="joinCondition">Join contidtion</param>
        /// <returns>returns query string</returns>
        public static StringBuilder JoinFrom(string table1, string table2, string[] selectionColumns, string joinCondition)
        {
            string colums = GetColums(selectionColumns);
            // Example: "SELECT A.x,B.y FROM A INNER JOIN B ON A.id = B.id".
            return new StringBuilder("SELECT " + colums + " FROM " + table1 + " INNER JOIN " + table2 + " ON " + joinCondition);
        }

        /// <summary>
        /// Joining operation with multiple tables with alias names, below methods join combination is used for any purpose mostly for reports
        /// </summary>
        /// <param name="tableWithPrefix">main table name and it's alias key value pairs</param>
        /// <param name="joinTablePair">need to join with main table, key indicates columns, value indicates table name and it's alias</param>
        /// <param name="selectioncolumns">selection colmun names, key indicates column, value indicates new name to the return columns</param>
        /// <param name="typeOfJoin">type of join to use</param>
        /// <returns>returns joined query</returns>
        public static StringBuilder JoinFrom(KeyValuePair<string, string> tableWithPrefix, IDictionary<string, KeyValuePair<string, string>> joinTablePair, IDictionary<string, string> selectioncolumns, string typeOfJoin)
        {
            string colums = GetColums(selectioncolumns);
            StringBuilder builder = new StringBuilder("SELECT " + colums + " FROM ");
            builder.Append(tableWithPrefix.Key);
            builder.Append(" ");
            builder.Append(tableWithPrefix.Value);
            // For each entry, Value.Key is the table, Value.Value is its alias, and Key is the
            // full ON condition. The join type is repeated before every joined table.
            foreach (var item in joinTablePair)
            {
                builder.Append(" " + typeOfJoin + " ");
                builder.Append(item.Value.Key + "  " + item.Value.Value);
                builder.Append(" ON " + item.Key);
                builder.Append(" ");
            }

            return builder;
        }

        /// <summary>
        /// collects all the columns needs to be returned from query
        /// </summary>
        /// <param name="selectionColumns">selectionColumns</param>
        /// <returns>returns joined columns seperated by ,</returns>
        private static string GetColums(string[] selectionColumns)
        {
            StringBuilder colums = new StringBuilder();
            foreach (var item in selectionColumns)
            {
                colums.Append(item + ",");
            }

            // An empty column list makes this Remove call throw ArgumentOutOfRangeException.
            colums = colums.Remove(colums.Length - 1, 1);
            return colums.ToString();
        }

        /// <summary>
        /// collects all the columns needs to be returned from query
        /// </summary>
        /// <param name="selectionColumns">selectionColumns</param>
        /// <returns>returns joined columns seperated by ,</returns>
        private static string GetColums(IDictionary<string, string> selectionColumns)
        {
            StringBuilder colums = new StringBuilder();
            foreach (var item in selectionColumns)
            {
                colums.Append(item.Key + " AS " + item.Value + ",");
            }

            // Example: {"r.Id": "ReportId"} gives "r.Id AS ReportId".
            colums = colums.Remove(colums.Length - 1, 1);
            return colums.ToString();
        }

        /// <summary>
        ///  Returns the update query
        /// </summary>
        /// <param name="tableName">Report to be table</param>
        /// <param name="values">need to update values</param>
        /// <param name="columnName">colum name which is being updated</param>
        /// <param name="id">related id</param>
        /// <returns>table based query</returns>
        public static string UpdateItemsTo(string tableName, Dictionary<string, object> values, string columnName, string id)
        {
            string update = CommonQueries.SqliteUpdateFormat(values);

            // The id is quoted and has its quotes doubled. The SET values follow the literal rules
            // of SqliteUpdateFormat.
            return new StringBuilder("UPDATE " + tableName + " SET " + update + " WHERE " + columnName + " = '" + CommonQueries.EscapeSqlValue(id) + "'").ToString();
        }

        /// <summary>
        ///  Returns the update query
        /// </summary>
        /// <param name="tableName">Report to be table</param>
        /// <param name="values">need to update values</param>
        /// <param name="columnName">colum name which is being updated</param>
        /// <param name="id">related id</param>
        /// <returns>table based query</returns>
        public static string UpdateItemV1sTo(string tableName, Dictionary<string, object> values, string columnName, string id)
        {
            string update = CommonQueries.SqliteUpdateFormatv1(values);

            return new StringBuilder("UPDATE " + tableName + " SET " + update + " WHERE " + columnName + " = '" + CommonQueries.EscapeSqlValue(id) + "'").ToString();
        }

        /// <summary>
        /// Builds the SET part of an update query with parameter placeholders.
        /// </summary>
        /// <param name="values"> Updates Key value pair to query string</param>
        /// <returns>sql qiery string</returns>
        private static string SqliteUpdateFormatv1(Dictionary<string, object> values)
        {
            StringBuilder valueString = new StringBuilder();

            foreach (var item in values)
            {
                // Example: {Name, Type} gives "Name = @Name,Type = @Type". Each one must be bound
                // as a parameter.
                valueString.Append(item.Key + " = @" + item.Key + ",");
            }

            valueString = valueString.Remove(valueString.Length - 1, 1);
            return valueString.ToString();
        }
    }
}
