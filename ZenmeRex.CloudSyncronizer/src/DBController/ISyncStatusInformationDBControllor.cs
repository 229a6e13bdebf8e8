using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.Utils;

namespace ZenmeRex.CloudSyncronizer.DBController
{
    /// <summary>
    /// Sync Status Entry point to access the status info from Database
    /// </summary>
    public interface ISyncStatusInformationDBControllor
    {
        #region FenlaZaConnect
        /// <summary>
        /// This Method will Retrieve the Sync Status Information from Database
        /// </summary>
        /// <param name="userID">User Id</param>
        /// <param name="dataType">else measurement will be included</param>
        /// <returns>Sync Status Information(Local object)</returns>
        ISyncStatusInformation GetSyncStatusInformation(string userID, SyncStatusInfoDataType dataType);

        /// <summary>
        /// This Method will Update the Sync Status Information to Database
        /// </summary>
        /// <param name="data">Sync Status Information</param>
        /// <returns>Returns True for Success and False if Fails</returns>
        bool UpdateSyncStatusInformation(ISyncStatusInformation data);

        /// <summary>
        /// This Method will Add the Sync Status Information to Database
        /// </summary>
        /// <param name="data">Sync Status Information</param>
        /// <returns>Returns True for Success and False if Fails</returns>
        bool AddSyncStatusInformation(ISyncStatusInformation data);
        #endregion

        #region FC Cloud Connect
        /// <summary>
        /// This Method will Retrieve the Sync Status Information from Database
        /// </summary>
        /// <param name="userID">User Id</param>
        /// <param name="dataType">else measurement will be included</param>
        /// <param name="taskType">Task Type</param>
        /// <param name="dataStatusType">Data Status Type</param>
        /// <returns>Sync Status Information(Local object)</returns>
        ISyncStatusInformation RetrieveCnxSyncStatusInformation(string userID, SyncStatusInfoDataType dataType, TaskType taskType, DataStatusType dataStatusType);

        /// <summary>
        /// This Method will Add the Sync Status Information to Database
        /// </summary>
        /// <param name="data">Sync Status Information</param>
        /// <returns>Returns True for Success and False if Fails</returns>
        bool AddCnxSyncStatusInformation(ISyncStatusInformation data);

        /// <summary>
        /// This Method will Update the Sync Status Information to Database
        /// </summary>
        /// <param name="data">Sync Status Information</param>
        /// <returns>Returns True for Success and False if Fails</returns>
        bool UpdateCnxSyncStatusInformation(ISyncStatusInformation data);
        #endregion
        #region Acoustic
        /// <summary>
        /// This Method will Retrieve the Acoustic Sync Status Information from Database
        /// </summary>
        /// <param name="userID">User Id</param>
        /// <param name="dataType">Data Type</param>
        /// <param name="taskType">Task Type</param>
        /// <param name="dataStatusType">Data Status Type</param>
        /// <returns>Sync Status Information(Local object)</returns>
        ISyncStatusInformation GetAcousticSyncStatusInformation(string userID, SyncStatusInfoDataType dataType, TaskType taskType, DataStatusType dataStatusType);

        /// <summary>
        /// This Method will Add the Acoustic Sync Status Information to Database
        /// </summary>
        /// <param name="data">Sync Status Information</param>
        /// <returns>Returns True for Success and False if Fails</returns>
        bool AddAcousticSyncStatusInformation(ISyncStatusInformation data);

        /// <summary>
        /// This Method will Update the Acoustic Sync Status Information to Database
        /// </summary>
        /// <param name="data">Sync Status Information</param>
        /// <returns>Returns True for Success and False if Fails</returns>
        bool UpdateAcousticSyncStatusInformation(ISyncStatusInformation data);
        #endregion
    }
}
