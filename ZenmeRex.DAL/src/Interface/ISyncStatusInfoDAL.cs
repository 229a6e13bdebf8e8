using System;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.Utils;

namespace ZenmeRex.DAL.Interface
{
    /// <summary>
    /// Interface for Sync information
    /// </summary>
    public interface ISyncStatusInfoDAL
    {
        /// <summary>
        /// Function to Get the synchronization status information.
        /// </summary>
        /// <param name="userID">User account is</param>
        /// <param name="dataType">The sync information</param>
        /// <returns>The id of the row</returns>
        int GetSyncStatusInformationID(string userID, SyncStatusInfoDataType dataType);

        /// <summary>
        /// Function to Get the synchronization status information.
        /// </summary>
        /// <param name="ID">The row id to update.</param>
        /// <returns>The isnatnce of ISyncStatusInformation</returns>
        ISyncStatusInformation GetSyncStatusInformation(int ID);

        /// <summary>
        /// Function to Get the synchronization status information.
        /// </summary>
        /// <param name="userID">The user id.</param>
        /// <param name="dataType">The sync information.</param>
        /// <returns>Instiance of the interface containeing the information.</returns>
        ISyncStatusInformation GetSyncStatusInformation(string userID, SyncStatusInfoDataType dataType);

        /// <summary>
        /// Updates the synchronization status information.
        /// </summary>
        /// <param name="id">The row id to update.</param>
        /// <param name="userId">The user id to be updated.</param>
        /// <param name="totalDataCount">The sync information to be updated.</param>
        /// <param name="downloadedDataCount">The value to be updated</param>
        /// <returns>The DateTime in standard format</returns>
        DateTime? UpdateSyncStatusInformation(int id, string userId, int totalDataCount, int downloadedDataCount);

        /// <summary>
        /// Updates the synchronization status information.
        /// </summary>
        /// <param name="ID">The row id to update.</param>
        /// <param name="totalDataCount">The sync information to be updated.</param>
        /// <returns>The DateTime in standard format</returns>
        DateTime? UpdateSyncStatusInformationTotalDataCount(int ID, int totalDataCount);

        /// <summary>
        /// Used to add the synchronization status information.
        /// </summary>
        /// <param name="data">The sync information to be added.</param>
        /// <returns>True if successfully uploaded</returns>
        bool AddSyncStatusInformation(ISyncStatusInformation data);

        /// <summary>
        /// Updates the modified measurement offset.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="userID">The user id.</param>
        /// <returns>TRUE if Offset is successfully uploaded</returns>
        bool UpdateModifiedMeasurementOffset(int offset, string userID);

        /// <summary>
        /// Gets the update modified measurement offset.
        /// </summary>
        /// <param name="offset">The offset to be retrieved.</param>
        /// <param name="userID">The user id for getting the saved offset.</param>
        /// <param name="syncStatusInfoDataType">Sync status info data type.</param>
        /// <returns>True if successfully returned.</returns>
        bool GetUpdateModifiedMeasurementOffset(string userID, SyncStatusInfoDataType syncStatusInfoDataType, out int offset);


        /// <summary>
        /// Retrieves the cnx synchronization status information.
        /// </summary>
        /// <param name="userID">The user identifier.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="taskType">User for Upload or download </param>
        ///  /// <param name="dataStatusType">dataStatusType for the corresponding data status</param>
        ISyncStatusInformation RetrieveCnxSyncStatusInformation(string userID, SyncStatusInfoDataType dataType, TaskType taskType, DataStatusType dataStatusType);

        /// <summary>
        /// Adds the cnx synchronize status information.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>True if data added </returns>
        bool AddCnxSyncStatusInformation(ISyncStatusInformation data);

        /// <summary>
        /// Updates the cnx synchronize status information.
        /// </summary>
        /// <param name="data">The id for cnx information.</param>
        /// <returns>True If data updated</returns>
        bool UpdateCnxSyncStatusInformation(ISyncStatusInformation data);

        /// <summary>
        /// Updates the modified measurement offset.
        /// </summary>
        /// <param name="userID">USer identifier.</param>
        /// <param name="syncStatusInfoDataType">Sync status info data type.</param>
        /// <param name="taskType">Task that will be handled.For Upload or Download</param>
        /// <param name="dataStatusType">Data Status Type.</param>
        /// <param name="isModifiedSinceTime">Time last modified since.(OUT)</param>
        /// <returns>The offset to be used.</returns>
        int RetrieveUpdateModifiedMeasurementOffset(string userID, SyncStatusInfoDataType syncStatusInfoDataType, TaskType taskType, DataStatusType dataStatusType, out long isModifiedSinceTime);

        /// <summary>
        /// Updates the modified measurement offset and modified time on syncinformation table
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="count">The count of downloaded data in device.</param>
        /// <param name="modifiedTime">The cloud server "ifmodifiedsince" next time.</param>
        /// <param name="syncStatusInfoDataType">Sync status info data type.</param>
        /// <param name="taskType">Task that will be handled.For Upload or Download</param>
        /// <param name="dataStatusType">Data Status Type.</param>
        /// <returns>True if Offset is successfully uploaded</returns>
        bool UpdateModifiedMeasurementOffsetAndModifiedTime(string userId, int count, long modifiedTime, SyncStatusInfoDataType syncStatusInfoDataType, TaskType taskType, DataStatusType dataStatusType);

        /// <summary>
        /// Get acoustic synchronization data
        /// </summary>
        /// <param name="userID">The user identifier.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="taskType">User for Upload or download </param>
        /// <param name="dataStatusType">dataStatusType for the corresponding datastatus</param>
        /// <returns>ISyncStatusInformation isntance</returns>
        ISyncStatusInformation GetAcousticSyncStatusInformation(string userID, SyncStatusInfoDataType dataType, TaskType taskType, DataStatusType dataStatusType);

        /// <summary>
        /// Add the data sync information for the acoustics
        /// </summary>
        /// <param name="data">ISyncStatusInformation that contains the details of the information that need to be added in the syncinformation table.</param>
        /// <returns>TRUE if Offset is successfully uploaded</returns>
        bool AddAcousticSyncStatusInformation(ISyncStatusInformation data);

        /// <summary>
        /// Update the data sync information for the acoustics based on the userd id, productid, taskid and data status
        /// </summary>
        /// <param name="data">ISyncStatusInformation that contains the details of the information that need to be updated in the syncinformation table.</param>
        /// <returns>TRUE if Offset is successfully uploaded</returns>
        bool UpdateAcousticSyncStatusInformation(ISyncStatusInformation data);
    }
}
