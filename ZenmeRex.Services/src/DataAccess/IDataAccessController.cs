using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZenmeRex.Services.DataAccess
{
    /// <summary>
    /// Provide contract for the database operations to fetch
    /// data from the database and return back in its model format
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IDataAccessController<T>:IDisposable
    {
        /// <summary>
        /// Get a particular record from the database
        /// </summary>
        /// <param name="id"></param>
        Task<T> GetPerticular(string id);

        /// <summary>
        /// Get all the records from the database
        /// </summary>
        Task<IEnumerable<T>> GetAll();

        /// <summary>
        /// Get Records according to Current User
        /// </summary>
        Task<IEnumerable<T>> GetUserRecords();
    }
}
