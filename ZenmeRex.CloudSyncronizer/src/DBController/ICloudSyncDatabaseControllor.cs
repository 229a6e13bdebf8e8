using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;

namespace ZenmeRex.CloudSyncronizer.DBController
{
    /// <summary>
    /// This Interface is used to Abstracted the DataBase Actions With The Cloud Syncronizer
    /// </summary>
    public interface ICloudSyncDatabaseControllor
    {
        #region Measurement Data Upload
        /// <summary>
        /// This Method will Retrieve the Meaurement Data Which are newly added from the Scalable Database and store in a Record Set
        /// </summary>
        /// <param name="userAccountId">userAccountId</param>
        /// <param name="sortOrder">sortOrder</param>
        /// <param name="status">status</param>
        /// <param name="startElement">startElement</param>
        /// <param name="pageSize">pageSize</param>
        /// <returns>List Of Measurements</returns>
        IList<IMeasurement> RetrieveNewMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes);

        /// <summary>
        /// This Method will Retrieve the Meaurement Data Which are modified from the Scalable Database and store in a Record Set
        /// </summary>
        /// <param name="userAccountId">userAccountId</param>
        /// <param name="sortOrder">sortOrder</param>
        /// <param name="status">status</param>
        /// <param name="startElement">startElement</param>
        /// <param name="pageSize">pageSize</param>
        /// <returns>List Of Measurements</returns>
        IList<IMeasurement> RetrieveModifiedMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes);

        /// <summary>
        /// This Method will Retrieve the Meaurement Data Which are newly added from the Scalable Database and store in a Record Set
        /// </summary>
        /// <param name="userAccountId">userAccountId</param>
        /// <param name="sortOrder">sortOrder</param>
        /// <param name="status">status</param>
        /// <param name="startElement">startElement</param>
        /// <param name="pageSize">pageSize</param>
        /// <returns>List Of Measurements</returns>
        IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveNewCnxMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize);

        /// <summary>
        /// This Method will Retrieve the Meaurement Data Which are modified from the Scalable Database and store in a Record Set
        /// </summary>
        /// <param name="userAccountId">userAccountId</param>
        /// <param name="sortOrder">sortOrder</param>
        /// <param name="status">status</param>
        /// <param name="startElement">startElement</param>
        /// <param name="pageSize">pageSize</param>
        /// <returns>List Of Measurements</returns>
        IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveModifiedCnxMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize);

        /// <summary>
        /// Update the Local Data Status
        /// </summary>
        /// <param name="localDataStatus">Local Data Status</param>
        /// <param name="groupId">Group Id</param>
        /// <param name="headerId">Header Id</param>
        /// <param name="detailId">Detail Id</param>
        /// <returns>Returns True for Sucess or False if Fails</returns>
        bool UpdateLocalDataStatus(int localDataStatus, string groupId, string headerId, string detailId);

        /// <summary>
        /// Update the Local Data Status
        /// </summary>
        /// <param name="localDataStatus">Local Data Status</param>
        /// <param name="groupId">Group Id</param>
        /// <param name="headerId">Header Id</param>
        /// <param name="detailId">Detail Id</param>
        /// <returns>Returns True for Sucess or False if Fails</returns>
        bool UpdateCnxGroupHeaderDetailLocalDatastatus(LocalDataStatus localDataStatus, string groupId, string headerId, string detailId);

        /// <summary>
        /// This Method will Retrieve the Local Data Status based on CNX Measurement Data
        /// </summary>
        /// <param name="groupid">Group Id</param>
        /// <param name="headerId">Header Id</param>
        /// <param name="detailId">Detail Id</param>
        /// <returns>Returns Local Data Status</returns>
        LocalDataStatus RetrieveCnxLocalDataStatusByGroupIdHeaderIdDetailId(string groupid, string headerId, string detailId);

        /// <summary>
        /// Update the Cnx Measurement Group
        /// </summary>
        /// <param name="measurementGroup">Measurement Group</param>
        /// <returns>Returns True for Sucess or False if Fails</returns>
        bool UpdateCnxMeasurementGroup(IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> measurementGroup);

        /// <summary>
        /// Delete CNX measurement 
        /// </summary>
        /// <param name="groupId">Group Id</param>
        /// <param name="headerId">Header Id</param>
        /// <param name="detailId">Detail Id</param>
        bool DeleteEeVeeMeasurement(string groupId, string headerId, string detailId);

        /// <summary>
        /// Update the Measurement Group
        /// </summary>
        /// <param name="data">Measurement Group</param>
        /// <param name="lstThermalImageDetails">Thermal Image Details</param>
        /// <param name="lstPhotoNotes">Photo Notes</param>
        /// <param name="iRPhotoNotes">IR Photo Notes</param>
        /// <param name="thermalImagePreviewDetails">Thermal Image Preview Details</param>
        /// <returns>Returns True for Sucess or False if Fails</returns>
        bool UpdateMeasurementGroup(IMeasurement data, List<IThermalImageDetails> lstThermalImageDetails, List<IThermalImagePhotoNotes> lstPhotoNotes, IList<IThermalImageIRPhotoNotes> iRPhotoNotes, IList<IThermalImagePreviewDetails> thermalImagePreviewDetails);

        /// <summary>
        /// Update the Measurement Text Note
        /// </summary>
        /// <param name="textNote">Text Note</param>
        /// <returns>Returns True for Sucess or False if Fails</returns>
        bool UpdateMeasurementTextNote(ITextNote textNote);

        /// <summary>
        /// Create the Cnx Measurement Group
        /// </summary>
        /// <param name="measurementGroup">Measurement Group</param>
        /// <returns>Returns True for Sucess or False if Fails</returns>
        bool CreateCnxMeasurementGroup(IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> measurementGroup);

        /// <summary>
        /// Create the Measurement Group
        /// </summary>
        /// <param name="data">Measurement Group</param>
        /// <param name="lstThermalImageDetails">Thermal Image Details</param>
        /// <param name="lstPhotoNotes">Photo Notes</param>
        /// <param name="iRPhotoNotes">IR Photo Notes</param>
        /// <param name="thermalImagePreviewDetails">Thermal Image Preview Details</param>
        /// <returns>Returns True for Sucess or False if Fails</returns>
        bool CreateMeasurementGroup(IMeasurement data, List<IThermalImageDetails> lstThermalImageDetails, List<IThermalImagePhotoNotes> lstPhotoNotes, IList<IThermalImageIRPhotoNotes> iRPhotoNotes, IList<IThermalImagePreviewDetails> thermalImagePreviewDetails);

        /// <summary>
        /// Create the Measurement Text Note
        /// </summary>
        /// <param name="textNote">Text Note</param>
        /// <returns>Returns True for Sucess or False if Fails</returns>
        bool CreateMeasurementTextNote(ITextNote textNote);

        /// <summary>
        /// This Method will Update the Upload Retry Count
        /// </summary>
        /// <param name="measurementDetailId">Measurement Detail Id</param>
        /// <param name="count">Upload Retry Count</param>
        /// <returns>Returns True for Success or False if Fails</returns>
        bool UpdateUploadRetryCount(string measurementDetailId, int count);

        /// <summary>
        /// This Method will Update the Cnx Upload Retry Count
        /// </summary>
        /// <param name="measurementDetailId">Measurement Detail Id</param>
        /// <param name="count">Upload Retry Count</param>
        /// <returns>Returns True for Success or False if Fails</returns>
        bool UpdateCnxMeasurementUploadRetryCount(string measurementDetailId, int count);

        /// <summary>
        /// This Method will Update the flag to indicate whether the measurement should be uploaded to S3 bucket
        /// </summary>
        /// <param name="isS3UploadRequired">S3 upload Required for this Measurement file</param>
        /// <param name="id">detail measurement Id</param>
        /// <returns>Returns True for Success or False if Fails</returns>
        bool UpdateIsS3UploadRequired(bool isS3UploadRequired, string id);

        /// <summary>
        /// Set the Service Last Modified Time to Database
        /// </summary>
        /// <param name="userid">User Identifier</param>
        /// <param name="lastModified">Last Modified Time</param>
        /// <returns>Retruns True for Success or False if Fails</returns>
        bool SetServiceLastModifiedTime(string userid, long? lastModified);

        /// <summary>
        /// Get the Service Last Modified Time from Database
        /// </summary>
        /// <param name="userid">User Identifier</param>
        /// <returns>Retruns Last Modified Time for Success or 0 if Fails</returns>
        long GetServiceLastModifiedTime(string userid);

        /// <summary>
        /// Delete the Measurement Group from the Local Database by Group Id
        /// </summary>
        /// <param name="groupId">Group ID</param>
        /// <param name="headerId">Header ID</param>
        /// <param name="measuremenDetailId">Measurement Detail Id</param>
        /// <returns>Return True for Success or False if Fails</returns>
        bool DeleteMeasurementFromDbByGroupId(string groupId, string headerId, string measuremenDetailId);

        /// <summary>
        /// Updates the Delete Status to Hard Delete for the Deleted Measurements
        /// </summary>
        /// <param name="groupId">Group ID</param>
        /// <param name="headerId">Header ID</param>
        /// <param name="measurementDetaiId">Measurement Detail ID</param>
        bool UpdateDeleteStatusInLocalDbByGroupId(string groupId, string headerId, string measurementDetaiId);
        #endregion

        #region Mapped Asset Upload
        /// <summary>
        /// This Method will Update the Mapped Asset Measurement Details in the Database
        /// </summary>
        /// <param name="mappedAssetDetail">Mapped Asset Detail</param>
        /// <returns>Returns True for Success or False if Fail</returns>
        bool UpdateMappedAssetDetails(IMappedAssetDetail mappedAssetDetail);
        #endregion

        #region Data Synchronization Support
        /// <summary>
        /// This Method will Update the Modified Meausrement Offset
        /// </summary>
        /// <param name="offset">Offset</param>
        /// <param name="userID">User Id</param>
        /// <returns>Returns True for Success and False if Failed</returns>
        bool UpdateModifiedMeasurementOffset(int offset, string userID);

        /// <summary>
        /// This Method will Get the Modified Meausrement Offset
        /// </summary>
        /// <param name="userID">User Id</param>
        /// <param name="offset">Offset</param>
        /// <returns>Returns True for Success and False if Failed</returns>
        bool GetUpdateModifiedMeasurementOffset(string userID, SyncStatusInfoDataType syncStatusInfoDataType, out int offset);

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

        /// <summary>
        /// This Method will Check if New Measurements are Available to Upload for the Logged In User
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="syncStatusInfoDataType">else measurement will be included</param>
        /// <returns>Returns True if Measurements Available to Upload and else False</returns>
        bool IsNewMeasurementsAvailableToUpload(string userId, SyncStatusInfoDataType syncStatusInfoDataType);

        /// <summary>
        /// This Method will Check if Modfied Measurements are Available to Upload for the Logged In User
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <returns>Returns True if Measurements Available to Upload and else False</returns>
        /// <param name="syncStatusInfoDataType">else measurement will be included</param>
        bool IsModifiedMeasurementsAvailableToUpload(string userId, SyncStatusInfoDataType syncStatusInfoDataType);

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
        /// Retrieve the sync status
        /// </summary>
        /// <param name="userID">user ID</param>
        /// <param name="status">status</param>
        void RetrieveSyncStatus(string userID, out int status);

        /// <summary>
        /// Update the Sync Status to table
        /// </summary>
        /// <param name="userID">user ID</param>
        /// <param name="syncStatus">entity</param>
        /// <returns>status</returns>
        bool UpdateSyncInProgress(string userID, int syncStatus);

        /// <summary>
        /// Update the Load Data Status
        /// </summary>
        /// <param name="loadDataStatus">Load Data Status</param>
        /// <param name="userID">User ID</param>
        bool UpdateLoadDataStatus(int loadDataStatus, string userID);

        /// <summary>
        /// This Method will Get the Current Logged In User
        /// </summary>
        /// <param name="key">User Key</param>
        /// <returns>Returns User Name</returns>
        string GetCurrentLoggedUser(string key);

        /// <summary>
        /// This Method will Get the Measurement Detail Preview by Measurement Detail Identifier
        /// </summary>
        /// <param name="measDetailId">Measurement Detail Identifier</param>
        /// <param name="temparatureUnit">Temperature Unit</param>
        /// <returns>Returns Measurement Detail Preview</returns>
        byte[] GetMeasurementDetailPreviewById(string measDetailId, TemparatureUnit temparatureUnit);

        /// <summary>
        /// This Method will Get the Temperature Unit based on the Logged In User Name
        /// </summary>
        /// <param name="userId">User Name</param>
        /// <returns>Retruns Temperature Unit</returns>
        TemparatureUnit GetTempUnit(string userId);

        /// <summary>
        /// This Method will Get the User Temperature based on the Logged User Name
        /// </summary>
        /// <param name="userId">User Name</param>
        /// <param name="temperature">User Temperature</param>
        bool GetUserTemperature(string userId, out int temperature);

        /// <summary>
        /// This Method will Update the Measurement Detail Preivew By Measurement Detail Identifier
        /// </summary>
        /// <param name="detailId">Measurement Detail Identifier</param>
        /// <param name="previewBytes">Preview Blob Information</param>
        /// <returns>Returns True for Success or False if Fails</returns>
        bool UpdateMeasurementDetailPreviewById(string detailId, byte[] previewBytes);

        /// <summary>
        /// This Method will Retrieve the Local Date Time based on Id and Table Name
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="tableName">Table Name</param>
        /// <returns>Returns Local Date Time</returns>
        DateTime GetLocalDateTime(string id, MeasurementTables tableName);

        /// <summary>
        /// This Method will Insert the Measurement into the Measurements Related Asset Table
        /// </summary>
        /// <param name="id">Measurement Identifier</param>
        /// <param name="measurementVariant">Measurement Variant</param>
        /// <param name="orgId">Organization Id</param>
        /// <returns>Returns True for Success or False if Fails</returns>
        bool InsertIntoMeasurementsRelatedAssetTable(string id, MeasurementTypeVariants measurementVariant, string orgId);
        #endregion

        #region Measurement Text Note Synchronization
        /// <summary>
        /// This Method will Check if the Measurement Text Note is Available in the Database
        /// </summary>
        /// <param name="TextNoteId">Text Note Id</param>
        /// <returns>Returns True if Available and False if Not Available</returns>
        bool IsMeasurementTextNoteAvailable(string TextNoteId);

        /// <summary>
        /// This Method will Check if the Measurement Group is Available in the Database
        /// </summary>
        /// <param name="userid">User Id</param>
        /// <param name="groupID">Group Id</param>
        /// <returns>Returns True if Available and False if Not Available</returns>
        bool IsMeasurementGroupAvailable(string userid, string groupID);
        #endregion

        #region Text Note

        /// <summary>
        /// Delete the Text Note From the Local DB
        /// </summary>
        /// <param name="id">Text Note Id</param>
        /// <returns>Returns True for Success or False Otherwise</returns>
        bool DeleteTextNoteFromDb(string id);

        /// <summary>
        /// Get Text Note Local Data Status by Id
        /// </summary>
        /// <param name="id">Text Note Id</param>
        /// <returns>Returns Local Data Status</returns>
        LocalDataStatus GetTextNoteLocalDataStatusById(string id);

        /// <summary>
        /// Get the Text Note Modified Date by Id
        /// </summary>
        /// <param name="id">Text Note Id</param>
        /// <returns>Returns Date Time</returns>
        DateTime GetTextNoteModifiedDateById(string id);

        /// <summary>
        /// Update the Text Note Local Data Status
        /// </summary>
        /// <param name="localDataStatus">Local Data Status</param>
        /// <param name="id">Text Note Id</param>
        /// <returns>Returns True or False</returns>
        bool UpdateTextNoteLocalDataStatus(int localDataStatus, string id);
        #endregion

        #region FC Desktop Connect Patch Table Operations

        /// <summary>
        /// This Method will Read the FC Desktop Conenct Patch Table Contents
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="patchType">Patch Type</param>
        /// <returns>Retruns List of FC Desktop Connect Asset Mapping Patch Models</returns>
        IList<IFenlaZaAssetMappingPatchModel> ReadFenlaZaPatchTableContent(string userId, FenlaZaPatchType patchType);

        /// <summary>
        /// This Method will Delete a Patch from FC Desktop Connect Patch table
        /// </summary>
        /// <param name="id">Measurement Identity</param>
        /// <returns>Returns True if Success or False if Not</returns>
        bool DeleteFenlaZaPatchTableContent(int id);
        #endregion

        #region User Based Operations
        /// <summary>
        /// This Method will Update the User Token Related Properties
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="token">New Token</param>
        /// <param name="tokenTime">New Token Time</param>
        bool UpdateUserTokenRelatedProperties(string userId, string token, DateTime tokenTime);

        /// <summary>
        /// This Method will Retrive the List of User Details
        /// </summary>
        /// <returns>Returns List of Users</returns>
        IList<Tuple<IUser, string>> GetAllUserDetails();
        #endregion

        #region Measurement Detail Preview
        /// <summary>
        /// This Method will Fetch the Asset ID from Measurement Detail Identifier
        /// </summary>
        /// <param name="id">Measurement Detail Identifier</param>
        /// <returns>Returns the Asset Identifier</returns>
        string GetAssetIdFromMeasurementDetail(string id);

        /// <summary>
        /// This Method will Fetch the Local Data Status Id base on Measurement Identifier
        /// </summary>
        /// <param name="id">Measurement Identifier</param>
        /// <param name="tableName">Table Name</param>
        /// <returns>Returns Local Data Status</returns>
        LocalDataStatus GetLocalDataStatusId(string id, MeasurementTables tableName);
        #endregion

        #region FSW delete logic
        /// <summary>
        /// This Method will Insert into Fsw Skip Table
        /// </summary>
        /// <param name="fswSkipLists">Fsw Skip Lists</param>
        /// <returns>Returns True if Success or False if Fails</returns>
        bool InsertIntoFswSkipTable(List<IFswSkipTable> fswSkipLists);

        /// <summary>
        /// This Method will Delete Vales from FWS Skip Table
        /// </summary>
        /// <param name="fswSkipLists">Fsw Parameters</param>
        /// <returns>Returns True if Success and False if Fails</returns>
        bool DeleteFromFswSkipTable(List<IFswSkipTable> fswSkipLists);
        #endregion
        #region Meas skip file
        /// <summary>
        /// This Method will Fetch the Original File Name of Measurement Detail from Local DB
        /// </summary>
        /// <param name="detailId">Meas Detail ID</param>
        /// <returns>Returns the Original File Name</returns>
        string GetOriginalName(string detailId);

        /// <summary>
        /// This Method will Check if FileName with extension for a given Measurement is presents in Local DB for deletion
        /// </summary>
        /// <param name="measDetailId">Measurement Detail ID</param>
        /// <param name="filePath">File Path for specified measurement detail</param>
        /// <returns>Returns True if the file is present or else False</returns>
        bool CheckIfGivenPathWithGivenIdAvailable(string measDetailId, string filePath);

        /// <summary>
        /// This Method will Check if Measurement Detail is Available in Local Database
        /// </summary>
        /// <param name="userId">UserID</param>
        /// <param name="detailId">detail id </param>
        /// <returns>Returns True if Measurement Detail is Available or else False</returns>
        bool IsMeasurementDetailAvailable(string userId, string detailId);

        /// <summary>
        ///  This Method will Check if Filepath with OriginalName in Local Database
        /// </summary>
        /// <param name="filePath">Filepath</param>
        /// <param name="originalName">OriginalName</param>
        /// <returns>Returns True if with same FilePath and OriginalName is Available or else False</returns>
        bool CheckIfGIivenMeasFileFilePathAndOrignalNameIsPresent(string filePath, string originalName);
        #endregion


        #region Acoustic Methods
        /// <summary>
        /// This Method will Retrieve the Acoustic Measurement Data Which are newly added from the Scalable Database and store in a Record Set
        /// </summary>
        /// <param name="userAccountId">userAccountId</param>
        /// <param name="sortOrder">sortOrder</param>
        /// <param name="status">status</param>
        /// <param name="startElement">startElement</param>
        /// <param name="pageSize">pageSize</param>
        /// <returns>List Of Measurements</returns>
        IList<IAcousticMeasurementGroup> GetNewAcousticMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes);

        /// <summary>
        /// This Method will Retrieve the Acoustic Measurement Data Which are modified from the Scalable Database and store in a Record Set
        /// </summary>
        /// <param name="userAccountId">userAccountId</param>
        /// <param name="sortOrder">sortOrder</param>
        /// <param name="status">status</param>
        /// <param name="startElement">startElement</param>
        /// <param name="pageSize">pageSize</param>
        /// <returns>List Of Measurements</returns>
        IList<IAcousticMeasurementGroup> GetModifiedAcousticMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes);

        /// <summary>
        /// This Method will Update the Upload Retry Count
        /// </summary>
        /// <param name="measurementDetailId">Measurement Detail Id</param>
        /// <param name="count">Upload Retry Count</param>
        /// <returns>Returns True for Success or False if Fails</returns>
        bool UpdateAcousticMeasurementUploadRetryCount(string measurementDetailId, int count);


        /// <summary>
        /// This Method will Update the flag to indicate whether the measurement should be uploaded to S3 bucket
        /// </summary>
        /// <param name="isS3UploadRequired">S3 upload Required for this Measurement file</param>
        /// <param name="id">detail measurement Id</param>
        /// <returns>Returns True for Success or False if Fails</returns>
        bool UpdateIsAcousticMeasurementS3UploadRequired(bool isS3UploadRequired, string id);

        /// <summary>
        /// Update the Local Data Status
        /// </summary>
        /// <param name="localDataStatus">Local Data Status</param>
        /// <param name="groupId">Group Id</param>
        /// <returns>Returns True for Sucess or False if Fails</returns>
        bool UpdateLocalDataStatusForAcoustic(int localDataStatus, string groupId);

        /// <summary>
        /// This Method will Get the Measurement Detail Preview by Measurement Detail Identifier
        /// </summary>
        /// <param name="measDetailId">Measurement Detail Identifier</param>
        /// <returns>Returns Measurement Detail Preview</returns>
        byte[] GetAcousticMeasurementDetailPreviewById(string measDetailId);

        /// <summary>
        /// This Method will Check if the Measurement Group is Available in the Database
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="groupId">Group Id</param>
        /// <returns>Returns True if Available and False if Not Available</returns>
        bool IsAcousticMeasurementGroupAvailable(string userId, string groupId);

        /// <summary>
        /// This Method will Check if the Measurement Detail is Available in the Database
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="detailId">Detail Id</param>
        /// <returns>Returns True if Available and False if Not Available</returns>
        bool IsAcousticMeasurementDetailAvailable(string userId, string detailId);

        /// <summary>
        /// Create the Measurement Group for Acoustic
        /// </summary>
        /// <param name="data">Measurement Group</param>
        /// <returns>Returns True for Sucess or False if Fails</returns>
        bool CreateMeasurementGroupForAcoustic(IAcousticMeasurementGroup data);

        /// <summary>
        /// Update the Measurement Group for Acoustic
        /// </summary>
        /// <param name="data">Measurement Group</param>
        /// <param name="fileRenamed">File Renamed</param>
        /// <returns>Returns True for Sucess or False if Fails</returns>
        bool UpdateMeasurementGroupForAcoustic(IAcousticMeasurementGroup data, bool fileRenamed);

        /// <summary>
        /// This Method will Update the Measurement Detail Preivew By Measurement Detail Identifier for Acoustic
        /// </summary>
        /// <param name="detailId">Measurement Detail Identifier</param>
        /// <param name="previewBytes">Preview Blob Information</param>
        /// <returns>Returns True for Success or False if Fails</returns>
        bool UpdateMeasurementDetailPreviewByIdForAcoustic(string detailId, byte[] previewBytes);

        /// <summary>
        /// Delete the Acoustic Measurement Group from the Local Database by Group Id
        /// </summary>
        /// <param name="groupId">Group ID</param>
        /// <param name="measuremenDetailId">Measurement Detail Id</param>
        /// <returns>Return True for Success or False if Fails</returns>
        bool DeleteAcousticMeasurementFromDbByGroupId(string groupId, string measuremenDetailId);

        /// <summary>
        /// Updates the Delete Status to Hard Delete for the Deleted Acoustic Measurements
        /// </summary>
        /// <param name="groupId">Group ID</param>
        bool UpdateDeleteStatusInLocalDbByGroupIdForAcoustic(string groupId);

        /// <summary>
        /// Delete the Acoustic Text Note From the Local DB
        /// </summary>
        /// <param name="id">Text Note Id</param>
        /// <returns>Returns True for Success or False Otherwise</returns>
        bool DeleteAcousticTextNoteFromDb(string id);

        /// <summary>
        /// Get the Acoustic Text Note Modified Date by Id
        /// </summary>
        /// <param name="id">Text Note Id</param>
        /// <returns>Returns Date Time</returns>
        DateTime GetAcousticTextNoteModifiedDateById(string id);

        /// <summary>
        /// Update the Acoustic Text Note Local Data Status
        /// </summary>
        /// <param name="localDataStatus">Local Data Status</param>
        /// <param name="id">Text Note Id</param>
        /// <returns>Returns True or False</returns>
        bool UpdateAcousticTextNoteLocalDataStatus(int localDataStatus, string id);

        /// <summary>
        /// Delete the Acoustic Photo Note From the Local DB
        /// </summary>
        /// <param name="id">Photo Note Id</param>
        /// <returns>Returns True for Success or False Otherwise</returns>
        bool DeleteAcousticPhotoNoteFromDb(string id);

        /// <summary>
        /// Get the Acoustic Photo Note Modified Date by Id
        /// </summary>
        /// <param name="id">Photo Note Id</param>
        /// <returns>Returns Date Time</returns>
        DateTime GetAcousticPhotoNoteModifiedDateById(string id);

        /// <summary>
        /// Update the Acoustic Photo Note Local Data Status
        /// </summary>
        /// <param name="localDataStatus">Local Data Status</param>
        /// <param name="id">Photo Note Id</param>
        /// <returns>Returns True or False</returns>
        bool UpdateAcousticPhotoNoteLocalDataStatus(int localDataStatus, string id);


        /// <summary>
        /// This Method will Fetch the Original File Name of Measurement Detail from Local DB
        /// </summary>
        /// <param name="detailId">Meas Detail ID</param>
        /// <returns>Returns the Original File Name</returns>
        string GetAcousticMeasurementOriginalName(string detailId);

        /// <summary>
        /// This Method will Check if the given File Path of an Acoustic Measurement is present in Local DB
        /// </summary>
        /// <param name="filePath">File Path for specified measurement detail</param>
        /// <returns>Returns True if the file is present or else False</returns>
        bool CheckIfGivenAcousticMeasFileFilePathAndOrignalNameIsPresent(string filePath);
        #endregion
    }
}
