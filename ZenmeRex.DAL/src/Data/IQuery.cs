using System.Data.Common;

namespace ZenmeRex.DAL.Data
{
    /// <summary>
    /// The IQuery class
    /// </summary>
    public interface IQuery
    {
        /// <summary>
        /// Queries the database.
        /// </summary>
        /// <param name="queryFunction">The query function.</param>
        /// <returns>
        /// Boolean value of the call.
        /// </returns>
        bool QueryDatabase(System.Func<DbCommand, bool>queryFunction);
    }
}
