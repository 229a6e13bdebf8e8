using System.Collections.Generic;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;

namespace ZenmeRex.DAL.Interface
{
    /// <summary>
    /// Retrieve Measurement details
    /// </summary>
    public interface IReadDataAccessLayer
    {
        /// <summary>
        /// Retrieves the measurement detail ids by modified date.
        /// </summary>
        /// <param name="userAccountId">The user account id.</param>
        /// <param name="modifiedDate">The modified date.</param>
        /// <param name="searchText">The search text.</param>
        /// <param name="_measurementTypeIds"> measurement type ids</param>
        /// <param name="category">measurement category</param>
        /// <returns>Returns the selected calumns based on the modified time or search text.</returns>
        IList<string> RetrieveMeasurementDetailIdsByModifiedDate(string userAccountId, string modifiedDate, string searchText, List<string> _measurementTypeIds, MeasurementCategory category);

        /// <summary>
        /// Retrieves the measurement group instance by group id.
        /// </summary>
        /// <param name="measurementGroupId">The measurement group id.</param>
        /// <returns>Returns the measurement group instance.</returns>
        IMeasurement RetriveMeasurementGroupByGroupId(string measurementGroupId);

        /// <summary>
        /// Retrieves the meaurement group instance by detail identifier.
        /// </summary>
        /// <param name="detailId">The detail identifier.</param>
        /// <returns>Returns the measurement group instance.</returns>
        IMeasurement RetriveMeasurementGroupByDetailId(string detailId);

        /// <summary>
        /// Retrieves all the measurement group based on user id.
        /// </summary>
        /// <param name="userAccountId">The user account id.</param>
        /// <param name="showActiveOnly">if set to <c>true</c> [show active only].</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="searchText">The search text.</param>
        /// <param name="startElement">The start element.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="measGroupId">The measurement group identifier.</param>
        /// <returns>Returns the list of measurement group instance based on user id.</returns>
        IList<IMeasurement> RetriveAllMeasurementGroupsByUserId(string userAccountId, bool showActiveOnly, SortType sortOrder, string searchText, int startElement, int pageSize, string measGroupId=null);

        /// <summary>
        /// Retrieves the measurements with the status paramenter as mentioned.
        /// </summary>
        /// <param name="userAccountId">The user account id.</param>
        /// <param name="showActiveOnly">if set to <c>true</c> [show active only].</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="status">The status.</param>
        /// <param name="startElement">The start element.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="measGroupId">The meas group identifier.</param>
        IList<IMeasurement> RetriveAllMeasurementGroupsByUserIdAndStatus(string userAccountId, bool showActiveOnly,SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, string measGroupId = null);
    }
}
