/*
 * Runs DbCommands on whatever connection they carry: reader and scalar calls pass straight
 * through, while both non-query forms share ExecuteQuery's affected-row count, which
 * ExecuteNonQuery turns into true only when at least one row changed, for example false for an
 * UPDATE matching nothing.
 */
using System.Data.Common;
using Veracode.Attributes;

namespace ZenmeRex.DAL.Data.Default
{
    internal static class DatabaseActions
    {
        [SqlQueryCleanser]
        static int ExecuteQuery(DbCommand query)
        {
            return query.ExecuteNonQuery();
        }

        [SqlQueryCleanser]
        internal static DbDataReader ExecuteReader(DbCommand query)
        {
            return query.ExecuteReader();
        }

        [SqlQueryCleanser]
        internal static object ExecuteScalar(DbCommand query)
        {
            return query.ExecuteScalar();
        }

        internal static bool ExecuteNonQuery(DbCommand query)
        {
            return ExecuteQuery(query) > 0;
        }

        internal static int ExecuteNonQueryWithRecordInfo(DbCommand query)
        {
            return ExecuteQuery(query);
        }
    }
}
