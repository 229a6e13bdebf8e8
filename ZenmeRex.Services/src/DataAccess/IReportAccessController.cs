using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.ReportGeneration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZenmeRex.Services.DataAccess
{
    /// <summary>
    /// Provide's the contract for the object scopes
    /// assets and measurements to return back in their base format
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IReportAccessController<T> : IDataAccessController<T>
    {
        /// <summary>
        /// Event raised when a particular report added from the panel based on the call
        /// </summary>
        event EventHandler<T> OnReportAddedEvent;

        /// <summary>
        /// Event raised when a particluar report is deleted 
        /// </summary>
        event EventHandler<T> OnReportDeledEvent;

        /// <summary>
        /// Event raised when a particular report file has been updated
        /// </summary>
        event EventHandler<T> OnReportUpdatedEvent;
        
        /// <summary>
        /// To delete a particular report from the database which has not been sync
        /// with the cloud and marked as added locally
        /// </summary>
        /// <param name="data"></param>
        int Delete(T data); 

        /// <summary>
        /// Used to Insert the report into the database
        /// </summary>
        /// <param name="data"></param>
        int Insert(T data);

        /// <summary>
        /// Update a row against the measurement in the database based on the report Id
        /// </summary>
        int Update(T data);

        /// <summary>
        /// For updating a report in the database
        /// </summary>
        int UpdateReport(T data);

        /// <summary>
        /// Clear all the report from the database
        /// </summary>
        void ClearAllReports();

        /// <summary>
        /// Update the Object Status as modified
        /// </summary>
        /// <param name="data"></param>
        int UpdateObjectStatus(T data);

        /// <summary>
        /// Get all the records from the database according to the Corresponding Object Scope
        /// </summary>
        Task<IEnumerable<T>> GetRecordsWithObjScope();

        /// <summary>
        /// To fetch archived reports of user
        /// </summary>
        Task<IEnumerable<IReport>> GetArchivedUserReports();

        /// <summary>
        /// Retrieve measurements folder for a particular user id
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="measurementsFolder"></param>
        void RetrieveUserMeasurementsFolder(string userId, out string measurementsFolder);

        /// <summary>
        /// Retrieve measurement names of linked measurements based on detail ids
        /// </summary>
        /// <param name="detailIds"></param>
        IDictionary<string, string> RetrieveMeasurementNamesByMeasdurementDetailIds(IList<string> detailIds);

        /// <summary>
        /// Retrieve available DevExpress template names
        /// </summary>
        /// <returns>DevExpress template names</returns>
        IList<string> RetrieveTemplateNames();

        /// <summary>
        /// Retrieve a DevExpress template content by template name
        /// </summary>
        /// <param name="templateTitle"></param>
        /// <returns></returns>
        byte[] RetrieveTemplateContent(string templateTitle);

        /// <summary>
        /// get active measurement detail IDs from the given detail ID list
        /// </summary>
        /// <param name="measurementDetialIds"></param>
        /// <returns></returns>
        List<string> GetActiveMeasurementDetailIds(List<string> measurementDetialIds);
    }
}
