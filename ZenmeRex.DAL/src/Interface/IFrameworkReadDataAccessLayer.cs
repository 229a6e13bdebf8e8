using System.Collections.Generic;
using ZenmeRex.ModelEntities.VirtualizationFramework;

namespace ZenmeRex.DAL.Interface
{
    /// <summary>
    /// Retrieves the data based on the data type
    /// </summary>
    public interface IFrameworkReadDataAccessLayer
    {
        /// <summary>
        /// Retrieve data based on the class data
        /// </summary>
        /// <typeparam name="T">The type of the records.</typeparam>
        /// <param name="model">The model.</param>
        /// <param name="recordsFrom">The first record.</param>
        /// <param name="noOfRecords">The number of records.</param>
        IList<T> RetrieveData<T>(IBaseVirtualizationFrameworkModelEntity model, int recordsFrom, int noOfRecords) where T : class;
    }
}
