using ZenmeRex.ModelEntities.FileManagement.Interface;
using System.Collections.Generic;

namespace ZenmeRex.Services.BaseService.Interface
{
    /// <summary>
    /// Base Interface for Measurements
    /// </summary>
    public interface IBaseMeasurementService
    {
        /// <summary>
        /// Asynchronous message to Load all super type for particular measurement type measurements
        /// </summary>
        /// <returns>true, upon successful insertion</returns>
        System.Threading.Tasks.Task<bool> RefreshReferenceData();

        /// <summary>
        /// Method to Load all super types for particular measurement type measurements from database
        /// </summary>
        /// <returns></returns>
        bool LoadReferenceDataFromDataBase();

        /// <summary>
        /// Method to insert the list of fsw skip files in database
        /// </summary>
        /// <param name="fswSkipLists"></param>
        bool InsertIntoFswSkipTable(List<IFswSkipTable> fswSkipLists);
    }
}
