using ZenmeRex.ModelEntities.Measurements;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZenmeRex.Services.BaseService.Interface
{
    /// <summary>
    /// To provide measurement type instantly whenever required
    /// </summary>
    public interface IMeasurementTypeProvider
    {
        /// <summary>
        /// To provide all the measurement types supported by FC Desktop
        /// </summary>
        IEnumerable<IMeasurementType> MeasurementTypes { get; }

        /// <summary>
        /// Refresh the data from the database
        /// </summary>
        Task<bool> RefreshReferenceData();

        /// <summary>
        /// Load the reference data from database
        /// </summary>
        bool LoadReferenceDataFromDataBase();

        /// <summary>
        /// Update the database with any new measurement types
        /// </summary>
        /// <returns></returns>
        Task<bool> UpdateDatabaseWithNewMeasurementTypes();
    }
}
