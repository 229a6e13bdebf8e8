#region Using Directives

using System;
using System.Collections.Generic;

using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.ModelEntities.ReportGeneration;
using ISelectedMeasurements = ZenmeRex.ModelEntities.BaseMeasurementData.ISelectedMeasurements;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.Utils;

#endregion

namespace ZenmeRex.DAL.Data
{
    /// <summary>
    /// This interface is to have definitions for reading the measurement information from database.
    /// </summary>
    public interface IDataReadManager
    {
        #region GetDbVersion

        /// <summary>
        /// Method to get the local database version
        /// </summary>
        /// <returns>int local database version</returns>
        int GetDbVersion();

        #endregion

        #region ReadSetting

        /// <summary>
        /// To read setting value from given key
        /// </summary>
        /// <param name="key">unique key to save the setting value</param>
        /// <param name="value">setting value required</param>
        /// <returns>true setting read success, otherwise false</returns>
        bool ReadSetting(string key, out string value);

        #endregion

        #region GetUserDetailsById

        /// <summary>
        /// To read User details from user id
        /// </summary>
        /// <param name="userAccountId">user account id</param>
        /// <returns>user details of the user</returns>
        IUser GetUserDetailsById(string userAccountId);

        #endregion

        #region Cache

        /// <summary>
        /// This method is to get cache details of the application.
        /// </summary>
        /// <param name="key">unique key to get cached details</param>
        /// <param name="value">out parameter to get cache value</param>
        /// <param name="lastUpdate">last updated time to get cache value</param>
        /// <returns>true if cache retrieved, otherwise false</returns>
        bool CacheGet(string key, out string value, out DateTime lastUpdate);

        /// <summary>
        /// This method is to get cache details of the application.
        /// </summary>
        /// <param name="key">unique key to get cached details</param>
        /// <param name="value">out parameter to get cache value</param>
        /// <returns>true if cache retrieved, otherwise false</returns>
        bool CacheGet(string key, out string value);

        /// <summary>
        /// This is used to read the cache time from storage.
        /// </summary>
        /// <param name="keys">keys array</param>
        /// <returns>list of key date pair</returns>
        IList<KeyValuePair<string, DateTime>> GetCacheUpdatedDate(string[] keys);

        #endregion
        #region GetMeasurementPreviewById

        /// <summary>
        /// Get measurement preview bytes from id
        /// </summary>
        /// <param name="detailId">measurement preview id</param>
        /// <param name="previewBytes">preview bytes for target measurement</param>
        /// <param name="temparatureUnit">unit for temparature</param>
        /// <returns>true on success otherwise exception</returns>
        bool GetMeasurementDetailPreviewById(string detailId, out byte[] previewBytes, TemparatureUnit temparatureUnit);

        #endregion

        #region GetNumberOfMeasurementDetailsByUserId

        /// <summary>
        /// Method to retrieve number of measurement details by user id
        /// </summary>
        /// <param name="userAccountId">user account id</param>
        /// <returns>number of measurement details by user id</returns>
        int GetNumberOfMeasurementDetailsByUserId(string userAccountId);

        #endregion

        #region RetrieveListData

        /// <summary>
        /// This method is used to retrieve list of relevant data to show in UI
        /// </summary>
        /// <typeparam name="T">generic parameter of IBaseVirtualizationFrameworkModelEntity</typeparam>
        /// <param name="model">model type of IBaseVirtualizationFrameworkModelEntity</param>
        /// <param name="startElement">start table element/row to retrieve</param>
        /// <param name="pageSize">max rows to retrieve</param>
        /// <returns>list of IBaseVirtualizationFrameworkModelEntity</returns>
        IList<T> RetrieveData<T>(IBaseVirtualizationFrameworkModelEntity model, int startElement, int pageSize) where T : class;

        #endregion

        #region GetMeasurementHeaderById

        /// <summary>
        /// Get measurement header by header id
        /// </summary>
        /// <param name="headerId">header id to get the details of a measurement gorup</param>
        /// <returns>measurement header</returns>
        IMeasurementHeader GetMeasurementHeaderById(string headerId);

        #endregion

        #region GetMeasurementGroupByGroupId

        /// <summary>
        /// Get measurement group by group id
        /// </summary>
        /// <param name="measurementGroupId">measurement group id to get the details of a measurement gorup</param>
        /// <returns>measurement group</returns>
        IMeasurement GetMeasurementGroupByGroupId(string measurementGroupId);
        #endregion

        #region GetMeasurementGroupByDetailId

        /// <summary>
        /// Get measurement group by detail id
        /// </summary>
        /// <param name="detailId">measurement detail id to get the details of a measurement gorup</param>
        /// <returns>measurement group</returns>
        IMeasurement GetMeasurementGroupByDetailId(string detailId);
        #endregion

        #region GetMeasurementGroupIdByDetailId

        /// <summary>
        /// Method to retrieve measurement groupId by detailId
        /// </summary>
        /// <param name="detailId">measurement detail id</param>
        /// <returns>measurement group id</returns>
        string GetMeasurementGroupIdByDetailId(string detailId);

        #endregion

        #region GetAllMeasurementGroupsByUserId

        /// <summary>
        /// Get all the measurement groups by user id
        /// </summary>
        /// <param name="userAccountId">user account id to get measurement groups from database</param>
        /// <param name="showActiveOnly">flag to retreive only active records</param>
        /// <param name="sortOrder">enum sorting order</param>
        /// <param name="searchText">Text Box filter parameter</param>
        /// <param name="startElement">start element to retreive</param>
        /// <param name="pageSize">number of records required</param>
        /// <param name="measGroupId">group id for the retrieval when the user is on the storage management screen</param>
        /// <returns>all the measurement groups related to the particular user</returns>
        IList<IMeasurement> GetAllMeasurementGroupsByUserId(string userAccountId, bool showActiveOnly, SortType sortOrder, string searchText, int startElement, int pageSize, string measGroupId = null);

        #endregion

        #region GetMeasurementGroupsByUserIdAndStatus

        /// <summary>
        /// Get all the measurement groups by user id and status
        /// </summary>
        /// <param name="userAccountId">user account id to get measurement groups from database</param>
        /// <param name="showActiveOnly">indicates wheather inactive records are need to be shown in list or not</param>
        /// <param name="sortOrder">sort order enum represents how records should be grouped</param>
        /// <param name="status">Local data status represents header status New,Dirty or Uptodate</param>
        /// <param name="startElement">start element of the page</param>
        /// <param name="pageSize">number of records required</param>
        /// <param name="measGroupId">optional parameter for group id for the retrieval when the user is on the storage management screen</param>
        /// <returns>all the measurement groups related to the particular user</returns>
        IList<IMeasurement> GetAllMeasurementGroupsByUserIdAndStatus(string userAccountId, bool showActiveOnly, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, string measGroupId = null);
        #endregion

        #region GetAllMeasurementHeadersByUser

        /// <summary>
        /// Get all measurement headers by user
        /// </summary>
        /// <param name="userId">user account id</param>
        /// <returns>list of measurement headers</returns>
        IEnumerable<IMeasurementHeader> GetAllMeasurementHeadersByUser(string userId);

        #endregion
        #region GetAllMeasurementHeadersByGroupId

        /// <summary>
        /// Get all measurement headers by measurement group id
        /// </summary>
        /// <param name="measGroupId">measurement group id</param>
        /// <returns>list of measurement headers</returns>
        IList<IMeasurementHeader> GetAllMeasurementHeadersByGroupId(string measGroupId);

        #endregion

        #region GetAllMeasurementHeadersByGroupIdAndStatus

        /// <summary>
        /// Get all the measurement headers by measurement group id and status
        /// </summary>
        /// <param name="measGroupId">measurement group id to get all the headers related to a group</param>
        /// <param name="status">LocalDataStatus represents the local data status</param>
        /// <returns>all the measurement headers related to the particular group</returns>
        IList<IMeasurementHeader> GetAllMeasurementHeadersByGroupIdAndStatus(string measGroupId, LocalDataStatus status);

        #endregion
        #region GetAllMeasurementDetailsByHeader
        /// <summary>
        /// Get all measurement detaisl using headerr id
        /// </summary>
        /// <param name="headerId">measurement header id</param>
        /// <returns>list of measurement details</returns>
        IList<IMeasurementDetail> GetAllMeasurementDetailsByHeader(string headerId);

        /// <summary>
        /// Get measurement model names from detail ids
        /// </summary>
        /// <param name="detailIds">measurement detail ids</param>
        /// <returns>lsit of tuples with measurement id and model name</returns>
        IList<Tuple<string, string>> GetMeasurementDetailModelNameDeviceType(IList<string> detailIds);

        #endregion

        #region GetAllMeasurementDetailsByHeaderAndStatus
        /// <summary>
        /// Method to retreive measurement details by header and status
        /// </summary>
        /// <param name="headerId">Measurement header Id</param>
        /// <param name="status">local data status</param>
        /// <returns>List of measurement details</returns>
        IList<IMeasurementDetail> GetAllMeasurementDetailsByHeaderAndStatus(string headerId, LocalDataStatus status);

        #endregion

        #region GetAllMeasurementDetailsByUserAndHashes

        /// <summary>
        /// Get measurement details based on user id and hashes
        /// </summary>
        /// <param name="userId">target user id</param>
        /// <param name="hashes">list of hashes to be verified</param>
        /// <returns>list of measurement details</returns>
        IList<IMeasurementDetail> GetAllMeasurementDetailsByUserAndHashes(string userId, List<string> hashes);

        #endregion

        #region GetNewMeasurementsToSyncronize

        /// <summary>
        /// This method is to get measurement group detais with dirty headers where local data status is dirty.
        /// </summary>
        /// <param name="userAccountId">user account id of current logged in user</param>
        /// <param name="sortOrder">sort order enum represents how records should be grouped</param>
        /// <param name="startElement">start element to query load data</param>
        /// <param name="pageSize">page size number which needs to query results</param>
        /// <returns>measurement group list found from database</returns>
        IList<IMeasurement> GetNewMeasurementsToSyncronize(string userAccountId, SortType sortOrder, int startElement, int pageSize);

        #endregion
        #region GetMeasurementDetailById

        /// <summary>
        /// Get measurement details with out text notes
        /// </summary>
        /// <param name="detailId">detail id to get measurement details witout textnotes</param>
        /// <returns>measurement detail</returns>
        IMeasurementDetail GetMeasurementDetailById(string detailId);

        #endregion

        #region GetDirtyMeasurementsCountByUser
        /// <summary>
        /// get dirty measurements count
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>dirty measurements count</returns>
        int GetDirtyMeasurementsCountByUser(string userId);
        #endregion

        #region GetVoiceNoteById
        /// <summary>
        /// Method to retrieve the voice note details using the voice note id
        /// </summary>
        /// <param name="voiceNoteId">noteId of the voice note record</param>
        /// <param name="serializedObject">serialized object of a voice note</param>
        /// <param name="measurementGroupId">measurement group id</param>
        /// <returns>boolean ,true if found</returns>
        bool GetVoiceNoteById(string voiceNoteId, out string serializedObject, out string measurementGroupId);
        #endregion

        #region GetAllVoiceNotesByGroup

        /// <summary>
        /// To get all voice notes realted to a group
        /// </summary>
        /// <param name="groupId">group id</param>
        /// <param name="serializedObjects">list of voice notes serialized</param>
        /// <returns>true on successfull retreival, otherwise false</returns>
        bool GetAllVoiceNotesByGroup(string groupId, out IList<string> serializedObjects);

        #endregion

        #region GetAllTextNotesByGroup
        /// <summary>
        /// Method to retrieve all the text notes by group
        /// </summary>
        /// <param name="groupId">measurement group id of the target headers</param>
        /// <returns>List of Text notes of all the headers(Detail notes also) belong to the group</returns>
        IList<ITextNote> GetAllTextNotesByGroup(string groupId);

        #endregion
        #region IsMeasurementTextNoteAvailable

        /// <summary>
        /// Check the availability of measurement text note
        /// </summary>
        /// <param name="textNoteId">text note id</param>
        /// <returns>Returns true or false based on text note is available or not</returns>
        bool IsMeasurementTextNoteAvailable(string textNoteId);
        #endregion

        #region GetTextNoteById
        /// <summary>
        /// Method to retrieve text note by note id
        /// </summary>
        /// <param name="textNoteId">text note id of target text note</param>
        /// <returns>target text note object</returns>
        ITextNote GetTextNoteById(string textNoteId);

        #endregion
        #region GetDisplayTextNotesByGroup
        /// <summary>
        /// Method to retrieve display text notes by group
        /// </summary>
        /// <param name="groupId">measurement group id</param>
        /// <returns>LIst of text notes(list of text notes of group headers)</returns>
        IList<ITextNoteData> GetDisplayTextNotesByGroup(string groupId);
        #endregion
        #region GetAcousticTextNotesByDetailId
        /// <summary>
        /// Method to get all acoustic text notes by detail id
        /// </summary>
        /// <param name="detailId">measurement detail id</param>
        /// <returns>list of acoustic text notes</returns>
        IList<ITextNoteData> GetAcousticTextNotesByDetailId(string detailId);
        #endregion

        #region GetAcousticPhotoNotesByDetailId
        /// <summary>
        /// Method to get all acoustic photo notes by detail id
        /// </summary>
        /// <param name="detailId">measurement detail id</param>
        /// <returns>list of acoustic photo notes</returns>
        IList<IPhotoNote> GetAcousticPhotoNotesByDetailId(string detailId);
        #endregion

        #region CheckIfDefaultMeasurementTypesPresent
        /// <summary>
        /// Method to check for the existance of the default measurement types in the database
        /// </summary>
        /// <returns>true if default measurement types exist, otherwise false</returns>
        bool CheckIfDefaultMeasurementTypesPresent();
        #endregion

        #region GetAllMeasurementTestsByGroup
        /// <summary>
        /// To get all measurement tests related to a group
        /// </summary>
        /// <param name="groupId">group id</param>
        /// <param name="serializedObjects">serialized objects, sets null on failure</param>
        /// <returns>true on success, otherwise false</returns>
        bool GetAllMeasurementTestsByGroup(string groupId, out IList<string> serializedObjects);

        #endregion

        #region GetUserIdByEmail
        /// <summary>
        /// Method to retrieve user id by e-mail id
        /// </summary>
        /// <param name="email">email id to get user id</param>
        /// <param name="deployment">enum for database deployment type</param>
        /// <returns>userid for the e-mail</returns>
        string GetUserIdByEmail(string email, UserDeployment deployment);
        #endregion
        #region GetUserDetailsByUserId

        /// <summary>
        /// Method to get User details against userAccountId and password
        /// </summary>
        /// <param name="userId">requesting userId</param>
        /// <param name="password">password</param>
        /// <returns>returns user</returns>
        IUser GetUserDetailsByUserId(string userId, string password);

        #endregion

        #region GetSyncLastRunTime

        /// <summary>
        /// To read sync last run time details
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="lastRunTime">last run time value or null</param>
        /// <returns>true on success otherwise false</returns>
        bool GetSyncLastRunTime(string userId, out DateTime? lastRunTime);

        #endregion

        #region GetServiceLastModifiedTime

        /// <summary>
        /// To read service last modified time details
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="time">service last modified time value or default</param>
        /// <returns>true on success otherwise false</returns>
        bool GetServiceLastModifiedTime(string userId, out long time);

        #endregion

        #region GetUserMeasurementsFolder

        /// <summary>
        /// Method to get user measurement folder details
        /// </summary>
        /// <param name="userId">requesting userId</param>
        /// <param name="measurementsFolder">measurement folder</param>
        /// <returns>returns measurement folder details</returns>
        bool GetUserMeasurementsFolder(string userId, out string measurementsFolder);

        #endregion

        #region GetUserTemperatureUnit

        /// <summary>
        /// Method to get User Temperature details
        /// </summary>
        /// <param name="userId">requesting userId</param>
        /// <param name="temperatureUnit">temperature unit</param>
        /// <returns>returns temperature details</returns>
        bool GetUserTemperatureUnit(string userId, out int temperatureUnit);

        /// <summary>
        /// Method to get user length unit
        /// </summary>
        /// <param name="userId">target user id</param>
        /// <param name="lengthUnit">user length unit</param>
        /// <returns>true on success otherwise false</returns>
        bool GetUserLengthUnit(string userId, out int lengthUnit);

        #endregion

        #region GetUserMoveRequested

        /// <summary>
        /// Method to get user move requested details
        /// </summary>
        /// <param name="userId">requesting userId</param>
        /// <param name="moveRequested">user move requested flag</param>
        /// <returns>returns move requested details</returns>
        bool GetUserMoveRequested(string userId, out bool moveRequested);

        #endregion

        #region GetUserSettings
        /// <summary>
        /// Method to get user settings details
        /// </summary>
        /// <param name="userId">requesting userid</param>
        /// <param name="userSettings">serialized user setting object</param>
        /// <returns>returns user settings json object</returns>
        bool GetUserSettings(string userId, out string userSettings);

        #endregion

        #region GetService Password details
        /// <summary>
        /// Method to get Service PWD details
        /// </summary>
        /// <param name="userID">requesting userID</param>
        /// <param name="servicePWD">Service Password as out parameter</param>
        /// <returns>returns bool value if success or else exception</returns>
        bool GetServicePwd(string userID, out string servicePWD);

        #endregion


        #region GetKnownTools

        /// <summary>
        /// Method to get likliest tools for logged in user.
        /// </summary>
        /// <param name="userId">target user id</param>
        /// <param name="serializedObjects">known paired tools</param>
        /// <returns>true on exceution otherwise false and exception for any internal issues</returns>
        bool GetKnownTools(string userId, out IList<string> serializedObjects);

        #endregion

        #region GetMeasurementGroupId
        /// <summary>
        /// Method to get measurement group id of a meaasurement header
        /// </summary>
        /// <param name="measurementHeaderId">Measurement header Id of the target header</param>
        /// <param name="measurementGroupId">measurement group Id as out parameter</param>
        /// <returns>Return bool value(true) if success</returns>
        bool GetMeasurementGroupId(string measurementHeaderId, out string measurementGroupId);

        #endregion

        #region  IDs Availability check
        /// <summary>
        /// Method to check the Measurement detail availability in DB
        /// </summary>
        /// <param name="userid">user Id</param>
        /// <param name="detailId">measurement Detail Id</param>
        /// <returns>Returns true or false based on availability of measurement Detail</returns>
        bool IsMeasurementDetailAvailable(string userid, string detailId);

        /// <summary>
        /// Method to check the Measurement group availability in DB
        /// </summary>
        /// <param name="userid">user Id</param>
        /// <param name="groupId">Measurement group id</param>
        /// <returns>Returns true or false based on availability of Measurement group</returns>
        bool IsMeasurementGroupAvailable(string userid, string groupId);

        /// <summary>
        /// Method to check the Measurement header availability in DB
        /// </summary>
        /// <param name="userid">user Id</param>
        /// <param name="headerId">measurement header id</param>
        /// <returns>Returns true or false based on availability of measurement header</returns>
        bool IsMeasurementHeaderAvailable(string userid, string headerId);
        #endregion

        #region Get Feature toggle

        /// <summary>
        /// Method to get feature toggle data
        /// </summary>
        /// <returns>returns feature toggle details</returns>
        IList<ModelEntities.FeatureToggle.IFeature> GetAllFeatureToggle();

        #endregion Get FEature toggle

        #region Retrieve Filtered Measurement Details

        /// <summary>
        /// Method to retrieve measurement detailids from measurement details table by modified date
        /// </summary>;
        /// <param name="userAccountId">User account ID of the current logged in user</param>
        /// <param name="modifiedDate">filter for modified date</param>
        /// <param name="searchText">Text Box filter parameter</param>
        /// <returns>measurement detail ids</returns>       
        IList<string> RetrieveMeasurementDetailIdsByModifiedDate(string userAccountId, string modifiedDate, string searchText);

        /// <summary>
        /// Method to retrieve measurement detailids from measurement details table by created date
        /// </summary>;
        /// <param name="userAccountId">User account ID of the current logged in user</param>
        /// <param name="createdDate">filter for created date</param>
        /// <param name="searchText">Text Box filter parameter</param>
        /// <returns>measurement detail ids</returns>       
        IList<string> RetrieveMeasurementDetailIdsByCreatedDate(string userAccountId, string createdDate, string searchText);

        /// <summary>
        /// Method to retrieve measurement detailids from measurement details table by captured date
        /// </summary>;
        /// <param name="userAccountId">User account ID of the current logged in user</param>
        /// <param name="capturedDate">filter for acquired date</param>
        /// <param name="searchText">Text box filter</param>
        /// <param name="sortOrder">sort order value from the ui</param>
        /// <param name="measTypes">list of measurement types</param>
        /// <returns>list of key value pairs with detail id and its model name</returns>       
        IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByCapturedDate(string userAccountId, string capturedDate, string searchText, SortType sortOrder, List<string> measTypes);

        /// <summary>
        /// Method to retrieve measurement detailids from measurement details table by asset id
        /// </summary>;
        /// <param name="userAccountId">User account ID of the current logged in user</param>
        /// <param name="assetId">filter for asset id</param>
        /// <param name="searchText">Text Box filter parameter</param>
        /// <param name="sortOrder">sort order value from the ui</param>
        /// <param name="measTypes">list of measurement types</param>
        /// <returns>list of key value pairs with detail id and its type</returns>
        IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByAssetId(string userAccountId, string assetId, string searchText, SortType sortOrder, List<string> measTypes);


        #endregion

        #region RetrieveMeasurementDetailIdandTypesByAssetContainerId

        /// <summary>
        /// Method to retrieve measurement detailids from measurement details table by asset container id
        /// </summary>;
        /// <param name="userAccountId">User account ID of the current logged in user</param>
        /// <param name="containerId">filter for asset container id</param>
        /// <param name="searchText">Text Box filter parameter</param>
        /// <param name="sortOrder">sort order value from the ui</param>
        /// <param name="measTypes">list of measurement types</param>
        /// <returns>list of key value pairs with detail id and its type</returns>        
        IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByAssetContainerId(string userAccountId, string containerId, string searchText, SortType sortOrder, List<string> measTypes);

        #endregion

        #region RetrieveMeasurementDetailsByDetailIds
        /// <summary>
        /// Method to retrieve list of measurement details from measurement details table by list of detail ids
        /// </summary>;        
        /// <param name="detailIds">Measurement Detail Ids for retrieving measurement Detail</param>
        /// <returns>measurement detail list</returns>        
        IList<IMeasurementDetail> RetrieveMeasurementDetailsByDetailIds(IList<string> detailIds);

        #endregion

        #region RetrieveLimitedMeasurementDetailsByDetailIds

        /// <summary>
        /// Method to retrieve list of thermal report measurement data by list of detail ids
        /// </summary>
        /// <param name="detailIds">Measurement Detail IDs to retrieve</param>
        /// <param name="temparatureUnit">temparature unit to store spot reading values</param>
        /// <returns>thermal report measurement data list</returns>
        IList<IThermalReportMeasurementData> RetrieveLimitedMeasurementDetailsByDetailIds(List<string> detailIds, TemparatureUnit temparatureUnit);

        /// <summary>
        /// Method to retrieve measurement data of eevee by detail ids
        /// </summary>
        /// <param name="detailIds">list of detail ids</param>
        /// <param name="temparatureUnit">temparature unit</param>
        /// <returns>list of measurement objects</returns>
        IList<ISelectedMeasurements> RetrieveLimitedThermoCnxMeasurementByDetailIds(List<string> detailIds, TemparatureUnit temparatureUnit);

        #endregion
        #region RetrieveMeasurementStepDetailsByDetailId
        /// <summary>
        /// Method to retrieve cnx measurement details by detail id
        /// </summary>
        /// <param name="detailId">detail id of target measurement</param>
        /// <returns>target measurement</returns>
        IEeVeeMeasurementRequiredOnly RetrieveCnxMeasurementByDetailIds(string detailId);

        #endregion
        #region RetrieveMeasurementDetailById

        /// <summary>
        /// Method to retrieve measurement detail by detail id(only required attributes)
        /// </summary>
        /// <param name="measurementDetailId">detail id</param>
        /// <returns>measurement required detail</returns>
        IMeasurementRequiredOnly RetrieveMeasurementDetailById(string measurementDetailId);

        #endregion

        #region RetrieveThermalMeasurementDetailsByDetailIds
        /// <summary>
        /// Method to retrieve list of thermal measurement details from measurement details table by list of detail ids
        /// </summary>;        
        /// <param name="detailIds">Measurement Detail Ids</param>
        /// <param name="measurementTypeId">measurement type id</param>
        /// <returns>measurement detail list</returns>        
        IList<IMeasurementDetail> RetrieveThermalMeasurementDetailsByDetailIds(IList<string> detailIds, string measurementTypeId);
        #endregion
        #region RetrieveNonThermalMeasurementDetailsByDetailIds
        /// <summary>
        /// Method to retrieve list of non thermal measurement details from measurement details table by list of detail ids
        /// </summary>;        
        /// <param name="detailIds">Measurement Detail Ids</param>
        /// <param name="measurementTypeId">measurement type id</param>
        /// <returns>measurement detail list</returns>        
        IList<IMeasurementDetail> RetrieveNonThermalMeasurementDetailsByDetailIds(IList<string> detailIds, string measurementTypeId);


        #endregion

        #region ThermalMeasurementDetailIdsFromDetailIds
        /// <summary>
        /// Method to retrieve list of thermal detail ids from measurement details table by list of detail ids
        /// </summary>;        
        /// <param name="detailIds">Measurement Detail Ids</param>
        /// <param name="measurementTypeId">measurement type id</param>
        /// <returns>measurement detail id list</returns>          
        IList<string> ThermalMeasurementDetailIdsFromDetailIds(IList<string> detailIds, string measurementTypeId);

        #endregion

        #region NonThermalMeasurementDetailIdsFromDetailIds
        /// <summary>
        /// Method to retrieve list of non thermal detail ids from measurement details table by list of detail ids
        /// </summary>;        
        /// <param name="detailIds">Measurement Detail Ids</param>
        /// <param name="measurementTypeId">measurement type id</param>
        /// <returns>measurement detail id list</returns>          
        IList<string> NonThermalMeasurementDetailIdsFromDetailIds(IList<string> detailIds, string measurementTypeId);

        #endregion

        #region RetrieveMeasurementNamesByMeasdurementDetailIds

        /// <summary>
        ///  Method to retrieve measurement names  by list of detail id
        ///  Methode is defined to achive the performance couse of large data reterieval
        /// </summary>
        /// <param name="detailIds">Measurement detail Ids to retrieval Measurement Names</param>
        /// <returns>IList  of names</returns>
        IDictionary<string, string> RetrieveMeasurementNamesByMeasdurementDetailIds(IList<string> detailIds);
        #endregion

        #region RetrieveMeasurementHeadersByDetailIds
        /// <summary>
        /// Method to retrieve list of measurement headers from measurement headers table by list of detail ids
        /// </summary>;        
        /// <param name="detailIds">Measurement Detail Ids</param>
        /// <returns>measurement header list</returns>        
        IList<IMeasurementHeader> RetrieveMeasurementHeadersByDetailIds(IList<string> detailIds);

        #endregion

        #region RetrieveMeasurementDetailsById

        /// <summary>
        /// Method to get one measurement details from measurement details table by measurement id
        /// </summary>;        
        /// <param name="measurementId">measurement id</param>
        /// <returns>measurement details</returns>        
        IMeasurementDetail RetrieveMeasurementDetailsById(string measurementId);
        #endregion

        #region RetrieveMeasurementFilePathByDetailId

        /// <summary>
        /// Method to get the measurement file path of the measurement id
        /// </summary>
        /// <param name="measurementId">measurement id</param>
        /// <returns>measurement file path</returns>
        string RetrieveMeasurementFilePathByDetailId(string measurementId);

        #endregion

        #region RetrieveMeasurementDetailsByGroupId

        /// <summary>
        /// Method to get one measurement details from measurement details table by measurement group id
        /// </summary>;        
        /// <param name="groupId">measurement group id</param>
        /// <returns>measurement details</returns>        
        IMeasurementDetail RetrieveMeasurementDetailsByGroupId(string groupId);
        #endregion

        #region RetrieveMeasurementHeaderByDetailId                       

        /// <summary>
        /// Method to get one measurement header from measurement header table by measurement detail id
        /// </summary>;        
        /// <param name="detailId">measurement detail id</param>
        /// <returns>measurement header</returns>        
        IMeasurementHeader RetrieveMeasurementHeaderByDetailId(string detailId);

        #endregion

        #region RetrieveMeasurementHeaderAndGroupIdIdByDetailId

        /// <summary>
        /// Method to get one measurement header from measurement header table by measurement detail id
        /// </summary>;        
        /// <param name="detailId">measurement detail id</param>
        /// <returns>partial measurement header</returns>        
        IMeasurementHeader RetrieveMeasurementHeaderAndGroupIdIdByDetailId(string detailId);


        #endregion


        #region GetMeasurementDetailPreviewByIds

        /// <summary>
        /// Get all measurement details for given ids
        /// </summary>
        /// <param name="detailIds">detail ids</param>
        /// <param name="temparatureUnit">unit for temparature</param>
        /// <returns>measurement details</returns>
        IList<IMeasurementDetail> GetMeasurementDetailPreviewByIds(IList<string> detailIds, TemparatureUnit temparatureUnit);

        #endregion

        #region ISyncStatusInformation

        /// <summary>
        ///     This method is to get sync status data.
        /// </summary>
        /// <param name="userID">user id</param>
        /// <param name="dataType">sync status data type</param>
        /// <returns>id</returns>
        int GetSyncStatusInformationId(string userID, SyncStatusInfoDataType dataType);

        /// <summary>
        ///     This method is to get sync status data.
        /// </summary>
        /// <param name="ID">ID</param>
        /// <returns>sync status information</returns>
        ISyncStatusInformation GetSyncStatusInformation(int ID);
        
        /// <summary>
        ///     This method is to get sync status data.
        /// </summary>
        /// <param name="userID">user id</param>
        /// <param name="dataType">sync status data type</param>
        /// <returns>sync status information</returns>
        ISyncStatusInformation GetSyncStatusInformation(string userID, SyncStatusInfoDataType dataType);

        #endregion

        #region GetSyncMeasurementsUpdatedOffset

        /// <summary>
        /// This method is to get sync measurements updated offset from database.
        /// </summary>
        /// <param name="userId">ID</param>
        /// <param name="syncStatusInfoDataType">Sync Status Info Data Type</param>
        /// <param name="_offset">last offeset value</param>
        /// <returns>sync status updated offset</returns>
        bool GetSyncMeasurementsUpdatedOffset(string userId, SyncStatusInfoDataType syncStatusInfoDataType, out int _offset);

        #endregion

        #region RetrieveTemplateNames

        /// <summary>
        ///     This method is used to retrieve template Names list.
        /// </summary>
        /// <returns>retrieve template names list</returns>
        IList<string> RetrieveTemplateNames();

        #endregion

        #region RetrieveTemplateContent

        /// <summary>
        ///     This method is used to retreive template blob.
        /// </summary>
        /// <param name="templateTitle">template title</param>
        /// <returns>template blob as byte[]</returns>
        byte[] RetrieveTemplateContent(string templateTitle);

        #endregion

        #region GetDefaultReportTemplateIdByName        

        /// <summary>
        /// This method is used to get default report template id
        /// </summary>
        /// <param name="templateTitle">template title</param>
        /// <returns>default report template id</returns>
        string GetDefaultReportTemplateIdByName(string templateTitle);

        #endregion

        #region GetAllMeasurementDetailHashDataByUserAndHashes
        /// <summary>
        /// This method is used to get all measurement details hash data based on user id and hash
        /// </summary>
        /// <param name="userId">userid</param>
        /// <param name="hashes">list of hashes</param>
        /// <returns>Dictionary with hash as a key and list of matched measurements details data</returns>
        IDictionary<string, List<IMeasurementDetailHashData>> GetAllMeasurementDetailHashDataByUserAndHashes(string userId, List<string> hashes);

        #endregion
        #region GetAllUsers
        /// <summary>
        /// This method is used to get all the users which are loged in the IR application
        /// </summary>
        /// <param name="fromService">flag indicating whether the users are read for the service</param>
        /// <returns>list of tuples with users and usernames</returns>
        IList<Tuple<IUser, string>> GetAllUsers(bool fromService);

        #endregion GetAllUsers

        #region GetSyncStatus
        /// <summary>
        /// GetSyncStatus
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="_syncStatus">sync status of the user</param>
        /// <returns>true on success</returns>
        bool GetSyncStatus(string userId, out int _syncStatus);
        #endregion

        #region RetrieveMeasurementTypesByDetailIds

        /// <summary>
        /// Method to get all measurement types by detail ids
        /// </summary>
        /// <param name="detailIds">list of measurement detail ids</param>
        /// <returns>list of measurement types</returns>
        IList<string> RetrieveMeasurementTypesByDetailIds(IList<string> detailIds);

        #endregion

        #region GetServiceLastSyncOffSet

        /// <summary>
        /// Method to get service last sync off set value
        /// </summary>
        /// <param name="userId">userId</param>  
        /// <returns>service last sync offset</returns>
        int GetServiceLastSyncOffSet(string userId);

        #endregion

        #region GetActiveMeasurementDetailIds

        /// <summary>
        /// This method is to get list of Active measurement detail ids
        /// </summary>
        /// <param name="measurementDetialIds">List of Measurement Detail Ids</param>
        /// <returns>List of Active detail ids.</returns>
        List<string> GetActiveMeasurementDetailIds(List<string> measurementDetialIds);

        #endregion
        #region GetUsernameByUserId
        /// <summary>
        /// This method is used  to get Full Name By UserId
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>full name of the user</returns>
        string GetUserFullNameByUserId(string userId);
        #endregion GetUsernameById

        #region GetSyncLoadDataStatus
        /// <summary>
        /// Method to get user load data Status
        /// </summary>
        /// <param name="userId">userId</param>
        /// <param name="_loadData">user load Data</param>
        /// <returns>True</returns>
        bool GetSyncLoadDataStatus(string userId, out int _loadData);
        #endregion

        #region GetSyncProgressStatus
        /// <summary>
        /// To get sync status for a user
        /// </summary>
        /// <param name="userId">target user id</param>
        /// <param name="syncInProgress">out parameter to get sync status for user</param>
        /// <returns>true on success execution, otherwise exceptiopn on failure</returns>
        bool GetSyncProgressStatus(string userId, out int syncInProgress);
        #endregion
        #region GetCurrentLoggedInUserPassword
        /// <summary>
        /// This method is used to get current logged user password
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>password of the user</returns>
        string GetCurrentLoggedInUserPassword(string userId);
        #endregion

        #region GetCurrentRefreshToken
        /// <summary>
        /// Method to get user refresh token used for token refreshing
        /// </summary>
        /// <param name="userId">target user id</param>
        /// <returns>refresh token</returns>
        string GetCurrentRefreshToken(string userId);
        #endregion

        #region GetAssetLicenseStatus

        /// <summary>
        /// Method to get asset license status 
        /// </summary>
        /// <param name="userId">target user id</param>
        /// <returns>asset license status</returns>
        int GetAssetLicenseStatus(string userId);
        #endregion


        #region GetIDStatus

        /// <summary>
        /// This method is to get local data status using the given id.
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="tableName">measurement table name</param>
        /// <returns>local data status using given id</returns>
        LocalDataStatus GetLocalDataStatusById(string id, MeasurementTables tableName);

        /// <summary>
        /// This method is to get text note local data status using the given id.
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>local data status using given id</returns>
        LocalDataStatus GetTextNoteLocalDataStatusById(string id);

        /// <summary>
        /// This method is to get modified date using the given id.
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="tableName">measurement table name</param>
        /// <returns>modified date using given id</returns>
        DateTime GetModifiedDateById(string id, MeasurementTables tableName);

        /// <summary>
        /// This method is to get text note modified date using the given id.
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>modified date using given id</returns>
        DateTime GetTextNoteModifiedDateById(string id);

        #endregion

        #region RetrieveModifiedCnxMeasurementGroupsByUserIdAndStatus

        /// <summary>
        /// Method to Retrieve modified cnx measurement groups from measurement group table by user id and status
        /// </summary>
        /// <param name="userAccountId">User account ID of the current logged in user</param>
        /// <param name="sortOrder">Sort Order enum </param>
        /// <param name="status">Header status</param>
        /// <param name="startElement">Start element to query load data</param>
        /// <param name="pageSize">Page size number which needs to query results</param>
        /// <returns>List of cnx measurement groups from measurement group table</returns>
        IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveModifiedCnxMeasurementGroupsByUserIdAndStatus(
            string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize);

        #endregion

        #region RetrieveCnxMeasurementHeadersByGroupIdAndStatus

        /// <summary>
        /// Method to Retrieve cnx measurement headers from measurement header table by measurement group id
        /// </summary>
        /// <param name="measurementGroupId">Measurement Group Id of the logged user</param>
        /// <returns>List of cnx measurement headers of the group</returns>                
        IList<IMeasurementHeader<IEeVeeMeasurementDetail>> RetrieveCnxMeasurementHeadersByGroupIdAndStatus(
            string measurementGroupId); 

        #endregion

        #region RetrieveCnxMeasurementDetailsByHeaderIdAndStatus

        /// <summary>
        /// Method to Retrieve modified cnx measurement detail from measurement detail table by header id and status
        /// </summary>
        /// <param name="measurementHeaderId">measurement header id of a measurment. one-to-one relation on measurement header and measurement detail</param>
        /// <returns>Cnx measurementd detail from measurement detail table</returns>                
        IEeVeeMeasurementDetail RetrieveCnxMeasurementDetailsByHeaderIdAndStatus(
            string measurementHeaderId);

        #endregion

        #region IsMeasurementDetailAvailableLoadData

        /// <summary>
        /// Method to check the Measurement detail availability in DB
        /// </summary>
        /// <param name="userid">user Id</param>
        /// <param name="detailId">measurement Detail Id</param>
        /// <returns>Returns true or false based on availability of measurement Detail</returns>        
        bool IsCnxMeasurementDetailAvailable(string userid, string detailId);

        #endregion

        #region RetrieveCnxSyncStatusInformation

        /// <summary>
        /// Method to get SyncStatusInformation with specified data status type
        /// </summary>
        /// <param name="userID">ID</param>
        /// <param name="dataType">Sync Status Info Data Type</param>
        /// <param name="taskType">Sync status Task type</param>
        /// <param name="dataStatusType">Measurmeent type DirtyNewSucess column</param>
        /// <returns>(ISyncStatusInformation) object</returns>
        ISyncStatusInformation RetrieveCnxSyncStatusInformation(string userID, SyncStatusInfoDataType dataType,
            TaskType taskType, DataStatusType dataStatusType);

        #endregion

        #region RetrieveUpdateModifiedMeasurementOffset

        /// <summary>
        /// Method to get modified measurements updated offset from sync status information
        /// </summary>
        /// <param name="userId">user account id to get SyncInfo</param>
        /// <param name="syncStatusInfoDataType">Type of SyncStatusInfo is NonFleet or CloudMeasurements</param>
        /// <param name="taskType">Load / Save Data</param>
        /// <param name="dataStatusType">Measurement type (Dirty / New / Success / Download)</param>
        /// <param name="isModifiedSinceTime">last time modified in long</param>
        /// <returns>updated offset</returns>
        int RetrieveUpdateModifiedMeasurementOffset(string userId, SyncStatusInfoDataType syncStatusInfoDataType,
            TaskType taskType, DataStatusType dataStatusType, out long isModifiedSinceTime);

        #endregion

        #region RetrieveCnxLocalDataStatusByGroupIdHeaderIdDetailId

        /// <summary>
        /// Method to retrieve cnx local data status by group id, header id and detail id
        /// </summary>
        /// <param name="groupid">measurement group id</param>
        /// <param name="headerId">measurement header id</param>
        /// <param name="detailId">measurement detail id</param>
        /// <returns>local data status type</returns>
        LocalDataStatus RetrieveCnxLocalDataStatusByGroupIdHeaderIdDetailId(string groupid, string headerId, string detailId);
        #endregion

        /// <summary>
        /// To get header ids of target measurements without asset id
        /// </summary>
        /// <param name="userId">target user id</param>
        /// <returns>list of measurement header ids</returns>
        IList<string> RetrieveMeasurementHeaderIdsWhoseAssetIdIsNull(string userId);

        #region GetAssetIdFromMeasurementDetail

        /// <summary>
        /// Method to get the asset id from measurement detail
        /// </summary>
        /// <param name="id">measurement detail id</param>
        /// <returns>Asset Id from measurement detail</returns>
        string GetAssetIdFromMeasurementDetail(string id);

        #endregion

        #region ReadFenlaZaPatchTableEntries

        /// <summary>
        ///  This helper method reads the fc db fenlaza patch file entries
        /// </summary>
        /// <param name="userId">user id</param>
        /// <param name="patchType">patch type</param>
        /// <returns>list of fc desktop patch model fenlaza patch entries</returns>
        IList<IFenlaZaAssetMappingPatchModel> ReadFenlaZaPatchTableEntries(string userId, FenlaZaPatchType patchType);

        #endregion

        #region CheckIfUserExists

        /// <summary>
        ///     This method checks if the user exits in the database.
        /// </summary>
        /// <param name="userId">user Id</param>
        /// <returns>Returns true if the user exits</returns>
        bool CheckIfUserExists(string userId);
        #endregion CheckIfUserExits

        #region CheckIfUserExitsinRefreshTokenTable

        /// <summary>
        ///     This method checks if the user exits in RefreshTokenTable database.
        /// </summary>
        /// <param name="userId">user Id</param>
        /// <returns>Returns true if the user exits</returns>
        bool CheckIfUserExistsinRefreshTokenTable(string userId);
        #endregion CheckIfUserExits

        #region GetIdsBasedOnLocalDataStatus
        /// <summary>
        ///   Method to retrieve Ids based on local data status from the given table
        /// </summary>
        /// <param name="dataStatus">local data status</param>
        /// <param name="tableName">measurement table name</param>
        /// <returns>id list</returns>
        IList<string> GetIdsBasedOnLocalDataStatus(LocalDataStatus dataStatus, MeasurementTables tableName);

        #endregion

        #region GetMeasurementGroupIdsFromHeaderBasedOnLocalDataStatus
        /// <summary>
        ///   Method to retrieve Ids based on local data status from headers table
        /// </summary>
        /// <param name="dataStatus">local data status</param>
        /// <returns>measurement group id list</returns>
        IList<string> GetMeasurementGroupIdsFromHeaderBasedOnLocalDataStatus(LocalDataStatus dataStatus);

        #endregion

        #region IsNewMeasurementsAvailableToUpload

        /// <summary>
        /// Method to check is New Measurement/ all new meas is uploaded
        /// </summary>
        /// <param name="userAccountId">current logged user id</param>
        /// <param name="syncStatusInfoDataType">type of data</param>
        /// <returns>IsNewMeasurementsAvailable</returns>
        bool IsNewMeasurementsAvailableToUpload(string userAccountId, SyncStatusInfoDataType syncStatusInfoDataType);
        #endregion

        #region IsModifiedMeasurementsAvailableToUpload

        /// <summary>
        /// Method to check is modified Measurement/ all modified meas is uploaded
        /// </summary>
        /// <param name="userAccountId">current logged user id</param>
        /// <param name="syncStatusInfoDataType">type of data</param>
        /// <returns>IsModifiedMeasurementsAvailable</returns>
        bool IsModifiedMeasurementsAvailableToUpload(string userAccountId, SyncStatusInfoDataType syncStatusInfoDataType);

        #endregion

        #region IsGivenCnxSeriesReadingAvailable

        /// <summary>
        ///     This method checks wheater given cnx series reading is available or not.
        /// </summary>
        /// <param name="measurementDetailId">measurement detail id</param>
        /// <returns>true if available otherwise return false.</returns>
        bool IsGivenCnxSeriesReadingAvailable(string measurementDetailId);

        #endregion

        #region GetCnxReadingDownloadedCount

        /// <summary>
        ///     This method gets the count of cnx series reading of given ids which are downloaded.
        /// </summary>
        /// <param name="measurementHeaderId">measurement header id</param>
        /// <returns>return count.</returns>
        int GetCnxReadingDownloadedCount(string measurementHeaderId);

        #endregion

        #region GetTotalCnxSeriesReadingCount

        /// <summary>
        ///     This method gets the count of cnx series reading of given ids
        /// </summary>
        /// <param name="measurementHeaderId">measurement header id</param>
        /// <returns>return count</returns>
        int GetTotalCnxSeriesReadingCount(string measurementHeaderId);

        #endregion

        #region GetCnxMeasurementDetailId

        /// <summary>
        /// This method is used to get cnx measurement detail id from measurement header id, beceuse only one detail id will be there for single header id in cnx measurements.
        /// </summary>
        /// <param name="measurementHeaderId">measurement header id</param>
        /// <returns>measurement detail id</returns>
        string GetCnxMeasurementDetailId(string measurementHeaderId);

        #endregion

        #region GetCnxInfoMeasurementData

        /// <summary>
        ///     This method is used to get cnx info data based on cnx measurement detail id.
        /// </summary>
        /// <param name="cnxMeasurementDetailId">cnx measurement detail id</param>
        /// <returns>cnx info data</returns>
        ICnxInfoMeasurementData GetCnxInfoMeasurementData(string cnxMeasurementDetailId);

        #endregion

        #region GetSeriesReadingFromCnxMeasurementDetailId

        /// <summary>
        ///     This method is used to get series reading data from cnx measurement detail id.
        /// </summary>
        /// <param name="cnxMeasurementDetailId">cnx measurement detail id</param>
        /// <returns>series reading data</returns>
        IEnumerable<ISeriesReadingComplexData> GetSeriesReadingFromCnxMeasurementDetailId(string cnxMeasurementDetailId);

        #endregion

        #region GetHeaderIdListFromUserId

        /// <summary>
        /// To get list of all cnx measurement header ids from user id
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>list of measurement header ids</returns>
        List<string> GetHeaderIdListFromUserId(string userId);

        #endregion

        #region GetReadingDownloadedCount

        /// <summary>
        ///     This method gets the count of series reading of given cnx measurement detail id which are downloaded.
        /// </summary>
        /// <param name="cnxMeasurementDetailId">cnx measurement detail id</param>
        /// <returns>downloaded readings count</returns>
        int GetDownloadedSeriesReadingCount(string cnxMeasurementDetailId);

        #endregion

        #region GetTemplateTypeBasedOnId        

        /// <summary>
        /// To get template type based on template id
        /// </summary>
        /// <param name="templateId">template id</param>
        /// <returns>template type</returns>
        int GetTemplateTypeBasedOnId(string templateId);

        #endregion

        #region GetTestResultsReportDataForEeeve
        /// <summary>
        /// Method to get testresults for reports for eevee
        /// </summary>
        /// <param name="detailIds">eevee measuremen detail ids</param>
        /// <returns>list of test result tables</returns>
        IList<IEeveeTestResultsTableReportData> GetTestResultsReportDataForEeeve(List<string> detailIds);

        #endregion

        #region GetResistanceGraphModel
        /// <summary>
        /// Method to get resistance graph model
        /// </summary>
        /// <param name="detailIds">eevee measurement detail ids</param>
        /// <returns>list of resistance graph models</returns>
        List<IResistanceGraphModel> GetResistanceGraphModel(List<string> detailIds);

        #endregion

        #region CheckIfDefaultInsulaltionPresent
        /// <summary>
        /// This methos is used to check if default insulation measurement present or not
        /// </summary>
        /// <returns>true if defualt insulation present otherwise return false</returns>
        bool CheckIfDefualtInsulaltionPresent();
        #endregion
        #region GetMeasurementDetailIdsByModifiedDate

        /// <summary>
        /// Method to retrieve measurement detailids from measurement details table by modified date
        /// </summary>;
        /// <param name="userAccountId">User account ID of the current logged in user</param>
        /// <param name="modifiedDate">filter for modified date</param>
        /// <param name="searchText">Text Box filter parameter</param>
        /// <param name="_measurementTypeIds">list of measurement type ids</param>
        /// <param name="category">measurement category as an enum</param>
        /// <returns>measurement detail ids</returns>       
        IList<string> GetMeasurementDetailIdsByModifiedDate(string userAccountId, string modifiedDate,
        string searchText, List<string> _measurementTypeIds, MeasurementCategory category);


        #endregion
        #region GetContainerIdForAsset 

        /// <summary>
        /// Method to retreive container id from asset
        /// </summary>
        /// <param name="assetId">target asset id</param>
        /// <returns>container id for asset</returns>
        string GetContainerIdForAsset(string assetId);

        #endregion
        #region GetDeviceTypeByMeasurementDetailId
        /// <summary>
        /// Method to get device type by measurement detail id
        /// </summary>
        /// <param name="measurementDetailId">measurement detail id</param>
        /// <returns>device type</returns>
        string GetDeviceTypeByMeasurementDetailId(string measurementDetailId);
        #endregion

        #region GetAssetDescriptionByAssetId

        /// <summary>
        /// Method to get asset description from asset id
        /// </summary>
        /// <param name="assetId">target asset id</param>
        /// <returns>asset description</returns>
        string GetAssetDescriptionByAssetId(string assetId);

        #endregion

        #region GetContainerNameBasedOnId
        /// <summary>
        /// Method to get container name from container id
        /// </summary>
        /// <param name="containerId">Container id</param>
        /// <returns>container name</returns>
        string GetContainerNameBasedOnId(string containerId);


        /// <summary>
        /// Method to check prepare container path
        /// </summary>
        /// <param name="containerId">Container id</param>
        /// <param name="currentNodeName">current node name</param>
        /// <returns>container path</returns>
        string PrepareContainerPath(string containerId, string currentNodeName);
        #endregion

        #region PrepareParentAssetPath

        /// <summary>
        /// Prepare Asset Path as string
        /// </summary>
        /// <param name="assetId">Asset Id selected from Mapping Screen</param>
        /// <param name="currentNodeName">Asset Description</param>
        /// <returns>Asset Path</returns>
        string PrepareParentAssetPath(string assetId, string currentNodeName);
        #endregion

        #region GetLanguages
        /// <summary>
        /// This Method is used to get all languages available in IRApp.
        /// </summary>
        /// <returns>List of IRApp languages</returns>
        IList<ILanguage> GetLanguages();

        #endregion

        #region RetrieveAvailableMeasurementCount

        /// <summary>
        /// The method is used to get the available measurement Count
        /// </summary>
        /// <param name="searchText">text to search</param>
        /// <param name="userAccountId">logged in user account id</param>
        /// <param name="measurementTypes">search with specific measurement types</param>
        /// <returns>measurements count</returns>
        int RetrieveAvailableMeasurementCount(string searchText, string userAccountId, List<string> measurementTypes);
        #endregion

        #region GetCoachmarkDetails
        /// <summary>
        /// This Method is used to check whether user has access to view coachmarks or not.
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>Dictionary with the required coachmark visibility status.</returns>
        Dictionary <Coachmarks,bool> GetCoachmarkDetails(string userId);

        #endregion

        #region RetrieveModifiedMeasurementsByUserIdAndStatus

        /// <summary>
        /// Method to retrieve modified measurement groups by user id and status
        /// </summary>
        /// <param name="userAccountId">current logged user id</param>
        /// <param name="sortOrder">sort order</param>
        /// <param name="status">status</param>
        /// <param name="startElement">page start</param>
        /// <param name="pageSize">page max element</param>
        /// <param name="supportedMeasurementTypes">list of supported measurement types</param>
        /// <returns>measurement group list</returns>
        IList<IMeasurement> RetrieveModifiedMeasurementsByUserIdAndStatus(string userAccountId,
            SortType sortOrder, LocalDataStatus status, int startElement, int pageSize,
            IEnumerable<string> supportedMeasurementTypes);

        #endregion

        #region RetrieveNewMeasurementsByUserIdAndStatus

        /// <summary>
        /// Method to retrieve new measurement groups by user id and status
        /// </summary>
        /// <param name="userAccountId">current logged user id</param>
        /// <param name="sortOrder">sort order</param>
        /// <param name="status">status</param>
        /// <param name="startElement">page start</param>
        /// <param name="pageSize">page max element</param>
        /// <param name="supportedMeasurementTypes">list of supported measurement types</param>
        /// <returns>measurement group list</returns>
        IList<IMeasurement> RetrieveNewMeasurementsByUserIdAndStatus(string userAccountId,
            SortType sortOrder, LocalDataStatus status, int startElement, int pageSize,
            IEnumerable<string> supportedMeasurementTypes);

        #endregion

        #region RetrieveNewCnxMeasurementsByUserIdAndStatus

        /// <summary>
        /// Method to retrieve new cnx measurement groups by user id and status
        /// </summary>
        /// <param name="userAccountId">User account ID of the current logged in user</param>
        /// <param name="sortOrder">Sort Order enum </param>
        /// <param name="status">Header status</param>
        /// <param name="startElement">Start element to query load data</param>
        /// <param name="pageSize">Page size number which needs to query results</param>
        /// <returns>List of cnx measurement groups</returns>
        IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveNewCnxMeasurementsByUserIdAndStatus(
            string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize);

        #endregion

        #region GetCoachmarkDetailsCount
		
        /// <summary>
        /// This Method is used to get coachmarks count
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>coachmarks count</returns>
        Dictionary<Coachmarks,int> GetCoachmarkDetailsCount(string userId);

        #endregion GetCoachmarkDetailsCount

        #region CacheGet
        /// <summary>
        /// This method is to get cache details of the application based on the deployment type.
        /// </summary>
        /// <param name="key">unique key to get cached details</param>
        /// <param name="deployment">deployment type</param>
        /// <returns>value</returns> 
        string CacheGet(string key, string deployment);
        #endregion

        #region CheckIfDefaultFeatureTogglesPresent
        /// <summary>
        ///     This method is used to check the existence of default Feature toggles in the database.
        /// </summary>
        /// <returns>True if present otherwise False</returns>
        bool CheckIfDefaultFeatureTogglesPresent();
        #endregion Check if Default FeatureToggles are present

        #region GetAssetsLicenseNotificationCount

        /// <summary>
        /// This method is used to get Asset license notification count
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>int</returns>
        int GetAssetsLicenseNotificationCount(string userId); 

        #endregion

        #region CheckThermalImageDetailsExits

        /// <summary>
        /// This method is used to check thermal image details exits or not
        /// </summary>
        /// <param name="measuremnetDetailId">measurementDetailId</param>
        /// <returns>true if present otherwise false</returns>
        bool CheckThermalImageDetailsExits(string measuremnetDetailId);
        #endregion

        #region GetMeasurementDetailByFilePath
        /// <summary>
        /// This method is used to get measurement details
        /// </summary>
        /// <param name="filePath">file path of the measurement</param>
        /// <returns>measurement details</returns>
        IMeasurementDetail GetMeasurementDetailByFilePath(string filePath);
        #endregion

        #region GetUserDetailsByUserId
        /// <summary>
        /// This method is to get users by user id
        /// </summary>
        /// <param name="userId">user id of user</param>
        /// <returns>user based on user id</returns>
        IUser GetUserDetailsByUserId(string userId);

        #endregion

        #region GetMeasurementData
        /// <summary>
        /// This method is used to get measurement details based on path
        /// </summary>
        /// <param name="path">path of measurement</param>
        /// <param name="temparatureUnit">temparature unit of measurement</param>
        /// <returns>measurement data</returns>
        IMeasurementRequiredOnly GetMeasurementData(string path, TemparatureUnit temparatureUnit);
        #endregion
        #region RetrieveMeasurementIdsByFilePaths
        /// <summary>
        /// Method to retrieve list of measurement ids from measurement details table by list of file paths
        /// </summary>;        
        /// <param name="detailIds">measurementfileppaths</param>
        /// <returns>measurementids</returns>        
        IList<string> RetrieveMeasurementIdsByFilePaths(IList<string> detailIds);

        #endregion

        #region RetrieveMeasurementHeirarchyIdsListBasedOnPath
        /// <summary>
        /// Method to retrieve measurement group,header,detail and asset id form file paths
        /// </summary>
        /// <param name="filePaths">File paths</param>
        /// <returns>list of IMeasurementHeirarchyIds</returns>
        List<IMeasurementHeirarchyId> RetrieveMeasurementHeirarchyIdsListBasedOnPath(List<string> filePaths);
        #endregion

        #region FetchFswSkipTable()

        /// <summary>
        /// This method will fetch the entries of the skip table
        /// </summary>
        List<ModelEntities.FileManagement.Interface.IFswSkipTable> FetchFswSkipTable();

        #endregion FetchFswSkipTable()

        #region GetOriginalName
        /// <summary>
        /// This method will returns the originalname if given the detail id
        /// </summary>
        /// <param name="detailId">Measurement Detail ID</param>
        /// <returns>File Name</returns>
        string GetOriginalName(string detailId);
        #endregion GetOriginalName

        #region CheckIfPathIsMovedFromFcToNonFc

        /// <summary>
        /// This ie the method to check the given File Path is which was on service prior and the path is recisitonned as given path
        /// </summary>
        /// <param name="filePath">File path for the move</param>
        /// <returns>True or False</returns>
        bool CheckIfPathIsMovedFromFcToNonFc(string filePath);

        #endregion

        #region CheckIfGivenPathWithGivenIdAvailable
        /// <summary>
        /// This method is to check whether given path with given detail id is available or not
        /// </summary>
        /// <param name="measDetailId">measurement detail id</param>
        /// <param name="filePath">file path</param>
        /// <returns>return bool based on availability</returns>
        bool CheckIfGivenPathWithGivenIdAvailable(string measDetailId, string filePath);

        #endregion

        #region CheckIfGIivenMeasFileFilePathAndOrignalNameIsPresent
        /// <summary>
        /// This method is to check whether given path with given original name is available or not
        /// </summary>
        /// <param name="filePath">file path</param>
        /// <param name="originalName">original name</param>
        /// <returns>return bool based on availability</returns>
        bool CheckIfGIivenMeasFileFilePathAndOrignalNameIsPresent(string filePath, string originalName);
        #endregion

        #region RetrieveAcousticMeasurementIdByPath

        /// <summary>
        /// This method is to get acoustic measurement id from path
        /// </summary>
        /// <param name="filePath">measurement file path</param>
        /// <returns>measurement id</returns>
        string RetrieveAcousticMeasurementIdByPath(string filePath);
        #endregion

        #region RetrieveAcousticMeasurementDetailIdsByPath

        /// <summary>
        /// This method is to get list of measurement detail ids based on file path
        /// </summary>
        /// <param name="filePath">measurement path</param>
        /// <returns>list of measurement detail ids</returns>
        IList<string> RetrieveAcousticMeasurementDetailIdsByPath(string filePath);
        #endregion

        #region RetrieveAcousticMeasurementGroupId

        /// <summary>
        /// This methos is used to get acoustic measurement group id from measurement headers table
        /// </summary>
        /// <param name="detailId">detail id of a measurement</param>
        /// <returns>measurement group id</returns>
        string RetrieveAcousticMeasurementGroupId(string detailId);


        #endregion

        #region RetrieveMeasurementPathByDetailId

        /// <summary>
        /// Method to get the non thermal measurement path of the measurement id
        /// </summary>
        /// <param name="detailId">measurement id</param>
        /// <returns>measurement path</returns>
        string RetrieveMeasurementPathByDetailId(string detailId);

        #endregion

        #region IsAnyMeasurementInNonCloud
        /// <summary>
        /// Method to Check whether any measurement in a Measurement Group is inItcLoud
        /// </summary>
        /// <param name="measurementIds">List of Measurement Ids</param>
        /// <returns>true if  any Measurement in LocalStorage Patrh</returns>
        bool IsAnyMeasurementInNonCloud(IEnumerable<string> measurementIds);
        #endregion

        #region GetAcousticMeasurementData

        /// <summary>
        /// This method is to get acoustic measurement data based on path
        /// </summary>
        /// <param name="path">measurement path</param>
        /// <returns>acoustic measurement data</returns>
        IAcousticMeasurementTileData GetAcousticMeasurementData(string path);
        #endregion

        #region GetAcousticImageInfo

        /// <summary>
        /// Method to retrieve acoustic image from detail id
        /// </summary>
        /// <param name="detailId">measurement detail id</param>
        /// <returns>acoustic image info</returns>
        IAcousticImageInfo GetAcousticImageInfo(string detailId);
        #endregion

        #region GetThermalMeasurementData

        /// <summary>
        /// This method is to get thermal measurement  data
        /// </summary>
        /// <param name="detailIds">List of Measurement Detail Ids for generting report</param>
        /// <param name="temparatureUnit">Temperature unit</param>
        /// <param name="isComparisonReport">true if comparison report</param>
        /// <returns>measurement data</returns>
        IList<IThermalMeasurementData> GetThermalMeasurementData(IList<string> detailIds, TemparatureUnit temparatureUnit, bool isComparisonReport = false);
        #endregion

        #region GetNonThermalMeasurementData

        /// <summary>
        /// This method is to get non thermal measurement data
        /// </summary>
        /// <param name="detailIds">List of Measurement Detail Ids for generting report</param>
        /// <returns>measurement data</returns>
        IList<INonThermalMeasurementData> GetNonThermalMeasurementData(IList<string> detailIds);
        #endregion

        #region GetAcousticMeasurementData

        /// <summary>
        /// This method is to get acoustic measurement data
        /// </summary>
        /// <param name="detailIds">List of Measurement Detail Ids for generting report</param>
        /// <param name="temparatureUnit">Temparature Unit</param>
        /// <param name="lengthUnit">Length Unit</param>
        /// <returns>Acoustic measurement data</returns>
        IList<IAcousticMeasurementData> GetAcousticMeasurementData(IList<string> detailIds, TemparatureUnit temparatureUnit, LengthUnit lengthUnit);

        #endregion

        #region GetInsulationMeasurementData

        /// <summary>
        /// This method is to get the  measurement data and unit details
        /// </summary>
        /// <param name="detailIds">List of Measurement Detail Ids for generting report</param>
        /// <returns>measurement data and unit details</returns>
        IList<IInsulationMeasurementData> GetInsulationMeasurementData(IList<string> detailIds);

        #endregion

        #region ReportTemplate Versions Mangement

        /// <summary>
        /// This method is to get default template versions
        /// </summary>
        /// <returns>report tempate service versions against templates</returns>
        IDictionary<ReportType, Version> GetDefaultTemplateVersions();

        #endregion

        #region RetrieveActiveReportsForUser 

        /// <summary>
        /// Method to retrieve active reports for user
        /// </summary>
        /// <param name="userId">target user id</param>
        /// <param name="userEmail">target user email</param>
        /// <returns>list of report data where template is not deleted</returns>
        IEnumerable<IDevExpressTemplateReportCommonData> RetrieveActiveReportsForUser(string userId, string userEmail);

        /// <summary>
        /// Method to retrieve active reports for user
        /// </summary>
        /// <param name="userId">target user id</param>
        /// <param name="userEmail">target user email</param>
        /// <returns>list of report data where template is not deleted</returns>
        IEnumerable<IDevExpressTemplateReportCommonData> RetrieveActiveNonDevExpressReportsForUser(string userId, string userEmail);

        #endregion

        #region GetReportData
        /// <summary>
        /// Method to get dev express report data
        /// </summary>
        /// <param name="reportId">report id</param>
        /// <returns>dev express report object</returns>
        IDevExpressReportData GetReportData(string reportId);
        #endregion

        #region GetTemplateData
        /// <summary>
        /// Method to get dev expres template data
        /// </summary>
        /// <param name="templateId">templateId</param>
        /// <returns>dev express template object</returns>
        IDevExpressTemplateData GetTemplateData(string templateId);
        #endregion

        #region RetreiveMeasurementCategoryForMeasurements
        /// <summary>
        /// Method to get Measuremnt category based on list of detailids
        /// </summary>
        /// <param name="measurements">list of detail ids</param>
        /// <returns>dictionary containing the detail id's and its category</returns>
        Dictionary<string, MeasurementCategory> RetreiveMeasurementCategoryForMeasurements(IList<string> measurements);
        #endregion

        #region CheckIfDefualtAcousticTemplatePresent

        /// <summary>
        /// Method to check for the existance of the default acoustic report template in the database
        /// </summary>
        /// <returns>true if default acoustic template exist, otherwise false</returns>
        bool CheckIfDefualtAcousticTemplatePresent();

        #endregion

        #region CheckIfDefaultNonThermalTemplatePresent

        /// <summary>
        ///     This method is used to check the existence of default non thermal report templates in the database.
        /// </summary>
        /// <returns>True if present otherwise False</returns>
        bool CheckIfDefaultNonThermalTemplatePresent();
        #endregion  CheckIfDefaultNonThermalTemplateIsPresent method

        #region RetrieveReportMeasurementIdsByFilePaths

        /// <summary>
        /// This method is used to retreive report measurement ids by file path
        /// </summary>
        /// <param name="measurementPaths">list of measurement paths</param>
        /// <returns>list of measurement ids</returns>
        IList<string> RetrieveReportMeasurementIdsByFilePaths(IList<string> measurementPaths);

        #endregion

        /// <summary>
        /// to check the Measurement detail availability in DB on file path
        /// </summary>
        /// <param name="measurementFilePath">measurement File Path</param>
        /// <returns>Returns true or false based on availability of measurement Detail</returns>
        bool IsMeasurementDetailAvailable(string measurementFilePath);

        #region GetNonThermalImageDownLoadDetails

        /// <summary>
        /// This method is to get non thermal image download details based on path
        /// </summary>
        /// <param name="imagePath">image path</param>
        /// <returns>image download time</returns>
        DateTime? GetNonThermalImageDownLoadDetails(string imagePath);
        #endregion

        #region GetReportContent

        /// <summary>
        /// This method is used to get report content
        /// </summary>
        /// <param name="reportId">report id</param>
        /// <returns>byte array content</returns>
        byte[] GetReportContent(string reportId);

        #endregion

        #region GetSlimUpdateStatusDetails
        /// <summary>
        /// Method to Get Slim Update Status Details 
        /// </summary>
        /// <param name="slimVersion">Slim version to get from the slim datato compare with Information Repoting Version number</param>
        /// <returns>Returns Details like Required Version, Oldest Suported version and Is latest Supported Version</returns>
        SlimUpdateStatus GetSlimUpdateStatusDetails(string slimVersion);
        #endregion

        #region GetReportUnitSystem
        /// <summary>
        /// Method to get report unit system 
        /// </summary>
        /// <param name="reportId">report id</param>
        /// <returns>unit system</returns>
        string GetReportUnitSystem(string reportId);
        #endregion

        #region CheckThermalImagePhotoNotesExits

        /// <summary>
        /// This method is to check thermal PhotoNotes exits
        /// </summary>
        /// <param name="measuremnetDetailId">measurementDetailId</param>
        /// <returns>true if exits otherwise false</returns>
        bool CheckThermalImagePhotoNotesExits(string measuremnetDetailId);
        #endregion CheckThermalImagePhotoNotesExits

        #region CheckThermalImageIRPhotoNotesExits
        /// <summary>
        /// This method is to check thermal IRPhotoNotes exits
        /// </summary>
        /// <param name="measuremnetDetailId">measurementDetailId</param>
        /// <returns>true if exits otherwise false</returns>
        bool CheckThermalImageIRPhotoNotesExits(string measuremnetDetailId);
        #endregion CheckThermalImageIRPhotoNotesExits

        #region GetReportCoverPageVisibility

        /// <summary>
        ///     This Method is used to get ReportCoverPage visibility option from dataBase
        /// </summary>
        /// <param name="reportId">ReportId</param>
        /// <returns>True if VisiblityStatus is true otherwise false</returns>
        bool GetReportCoverPageVisibility(string reportId);
        #endregion CheckreportCoverPageStatus 
        
        #region PrepareAssetPathContiner

        /// <summary>
        /// This method is to dataAssetPathContainer
        /// </summary>
        /// <param name="measId">Measurement detail Id</param>
        /// <returns>entier Asste Hierarchy as Path Container</returns>
        ModelEntities.Assets.IAssetPathContainer PrepareAssetPathContiner(string measId);

        #endregion

        #region IsReportEditMeasurementExist

        /// <summary>
        /// Method to Check Is Report id Available or not report bank
        /// </summary>
        /// <param name="id">report id</param>
        /// <returns>True or False</returns>
        bool IsReportEditMeasurementExist(string id);

        #endregion

        #region GetAcousticSyncStatusInformation

        /// <summary>
        /// Method to get sync status info for acoustic data updown
        /// </summary>
        /// <param name="userID">user id</param>
        /// <param name="dataType">sync status type</param>
        /// <param name="taskType">data up and down</param>
        /// <param name="dataStatusType">data status type</param>
        /// <returns>sync status info</returns>
        ISyncStatusInformation GetAcousticSyncStatusInformation(string userID,
            SyncStatusInfoDataType dataType, TaskType taskType, DataStatusType dataStatusType);

        #endregion

        #region IsNewAcousticMeasurementsAvailableToUpload

        /// <summary>
        /// Method to check is New Acoustic Measurement/ all new meas is uploaded
        /// </summary>
        /// <param name="userAccountId">current logged user id</param>
        /// <param name="syncStatusInfoDataType">data type</param>
        /// <returns>true if all new measurments are uploaded</returns>
        bool IsNewAcousticMeasurementsAvailableToUpload(string userAccountId,
            SyncStatusInfoDataType syncStatusInfoDataType);

        #endregion

        #region IsModifiedAcousticMeasurementsAvailableToUpload

        /// <summary>
        /// Method to check is modified Measurement/ all modified meas is uploaded
        /// </summary>
        /// <param name="userAccountId">current logged user id</param>
        /// <param name="syncStatusInfoDataType">data type</param>
        /// <returns>true if all modified measurments are uploaded</returns>
        bool IsModifiedAcousticMeasurementsAvailableToUpload(string userAccountId,
            SyncStatusInfoDataType syncStatusInfoDataType);

        #endregion

        #region GetNewAcousticMeasurementsByUserIdAndStatus

        /// <summary>
        /// Method to get All new acoustic measurement groups
        /// </summary>
        /// <param name="userAccountId">current logged user id</param>
        /// <param name="sortOrder">sort order</param>
        /// <param name="status">status</param>
        /// <param name="startElement">page start</param>
        /// <param name="pageSize">page max element</param>
        /// <param name="supportedMeasurementTypes">list of supported measurement types</param>
        /// <returns>acoustic measurement group list</returns>
        IList<IAcousticMeasurementGroup> GetNewAcousticMeasurementsByUserIdAndStatus(string userAccountId,
            SortType sortOrder, LocalDataStatus status, int startElement, int pageSize,
            IEnumerable<string> supportedMeasurementTypes);

        #endregion

        #region GetModifiedAcousticMeasurementsByUserIdAndStatus

        /// <summary>
        /// Method to get All modified acoustic measurement groups
        /// </summary>
        /// <param name="userAccountId">current logged user id</param>
        /// <param name="sortOrder">sort order</param>
        /// <param name="status">status</param>
        /// <param name="startElement">page start</param>
        /// <param name="pageSize">page max element</param>
        /// <param name="supportedMeasurementTypes">list of supported measurement types</param>
        /// <returns>acoustic measurement group list</returns>
        IList<IAcousticMeasurementGroup> GetModifiedAcousticMeasurementsByUserIdAndStatus(string userAccountId,
            SortType sortOrder, LocalDataStatus status, int startElement, int pageSize,
            IEnumerable<string> supportedMeasurementTypes);

        #endregion GetModifiedAcousticMeasurementsByUserIdAndStatus

        #region GetAcousticMeasurementDetailPreviewByDetailId

        /// <summary>
        /// This method is for getting Waveform data by given detail id.
        /// </summary>
        /// <param name="detailId">Detail id to get waveform.(Detail id matches witht Acquired detail id column)</param>
        /// <param name="previewBytes">waveform bytes as output parameter</param>
        /// <returns>true if value found else false.</returns>
        bool GetAcousticMeasurementDetailPreviewByDetailId(string detailId, out byte[] previewBytes);
        
        #endregion

        #region IsAcousticMeasurementGroupAvailable
        /// <summary>
        /// Method to check the Measurement group availability in DB
        /// </summary>
        /// <param name="userId">user Id</param>
        /// <param name="groupId">Measurement group id</param>
        /// <returns>Returns true or false based on availability of Measurement group</returns>
        bool IsAcousticMeasurementGroupAvailable(string userId, string groupId);

        #endregion

        #region IsAcousticMeasurementDetailAvailable
        /// <summary>
        /// Method to check the Measurement detail availability in DB
        /// </summary>
        /// <param name="userId">user Id</param>
        /// <param name="detailId">measurement Detail Id</param>
        /// <returns>Returns true or false based on availability of measurement Detail</returns>
        bool IsAcousticMeasurementDetailAvailable(string userId, string detailId);

        #endregion

        #region GetAcousticTextNotes

        /// <summary>
        /// Method to get acoustic text notes by detail id
        /// </summary>
        /// <param name="detailId">acoustic measurement detail id</param>
        /// <returns>list of ackustic text notes</returns>
        IList<ITextNote> GetAcousticTextNotes(string detailId);
        #endregion

        #region GetAcousticTextNoteModifiedDateById

        /// <summary>
        /// This method is to get text note modified date using the given id.
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>modified date using given id</returns>
        DateTime GetAcousticTextNoteModifiedDateById(string id);
        #endregion

        #region GetAcousticTextNoteById
        /// <summary>
        /// Method to retrieve acoustic text note by note id
        /// </summary>
        /// <param name="textNoteId">text note id of target text note</param>
        /// <returns>target text note object</returns>
        ITextNote GetAcousticTextNoteById(string textNoteId);

        #endregion

        #region GetAcousticMeasurementHeirarchyIdsListBasedOnPath

        /// <summary>
        /// Method to get acoustic measurement heirarchy IS's list
        /// </summary>
        /// <param name="filePaths">list of file paths</param>
        /// <returns>List of media ids</returns>
        List<IMeasurementHeirarchyId> GetAcousticMeasurementHeirarchyIdsListBasedOnPath(List<string> filePaths);
        #endregion

        #region GetAcousticPhotoNoteById
        /// <summary>
        /// This method is to get photo note using the given photo note id
        /// </summary>
        /// <param name="photoNoteId">photo note id</param>
        /// <returns>Priont Note</returns>
        IPhotoNote GetAcousticPhotoNoteById(string photoNoteId);

        #endregion

        #region GetModifiedDateFromAcousticMediaMetaDataById

        /// <summary>
        /// This method is to get photonote modified date using the given id.
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>modified date using given id</returns>
        DateTime GetAcousticPhotoNoteModifiedDateById(string id);

        #endregion

        #region GetAcousticMeasurementOriginalName

        /// <summary>
        /// This method will returns the originalname if given the detail id
        /// </summary>
        /// <param name="detailId">detail id</param>
        /// <returns>original name</returns>
        string GetAcousticMeasurementOriginalName(string detailId);
        #endregion

        #region CheckIfGivenAcousticMeasFileFilePathAndOrignalNameIsPresent
        /// <summary>
        /// This method is to check whether given path with given original name is available or not
        /// </summary>
        /// <param name="filePath">file path</param>
        /// <returns>return bool based on availability</returns>
        bool CheckIfGivenAcousticMeasFileFilePathAndOrignalNameIsPresent(string filePath);
        #endregion

        #region RetrieveDevExpressTemplates

        /// <summary>
        /// Method to retrieve Dev Express reports and Legacy reports report data
        /// </summary>
        /// <param name="userId">target user id</param>
        /// <param name="userEmail">target user email</param>
        /// <returns>List of report data where template is available</returns>
        IList<IDevExpressTemplateReportCommonData> RetrieveDevExpressTemplates(string userId, string userEmail);


        #endregion

        #region RetrieveAcousticMeasurementIdsByFilePaths

        /// <summary>
        /// This method is to get list of acoustic meas ids based on the list of file paths
        /// </summary>
        /// <param name="detailIds">list of file paths</param>
        /// <returns>list of measurement ids</returns>
        IList<string> RetrieveAcousticMeasurementIdsByFilePaths(IList<string> detailIds);
        #endregion

        #region IsAnyAcousticMeasurementInNonCloud
        /// <summary>
        /// This method is to check whether any acoustic measurement in a Measurement Group is inItcLoud
        /// </summary>
        /// <param name="measurementIds">List of Measurement Ids</param>
        /// <returns>true if  any Measurement in LocalStorage Patrh</returns>
        bool IsAnyAcousticMeasurementInNonCloud(IEnumerable<string> measurementIds);
        #endregion

        #region IsAcousticTagsAvailable

        /// <summary>
        /// This method is to check whether given acoustic measurement has global or local tags or not
        /// </summary>
        /// <param name="measurementDetailId">measurement detail id</param>
        /// <returns>true if has tags, otherwise false</returns>
        bool IsAcousticTagsAvailable(string measurementDetailId);

        #endregion

        #region GetSelectedMeasurementsForAsset

        /// <summary>
        /// This method is to get selected measurements for asset
        /// </summary>
        /// <param name="assetId">asset id</param>
        /// <param name="temparatureUnit">temperature unit</param>
        /// <returns>selected measurements</returns>
        IList<ModelEntities.Assets.ISelectedMeasurement> GetSelectedMeasurementsForAsset(string assetId, TemparatureUnit temparatureUnit);

        #endregion

        #region GetApplicationIdleStatus

        /// <summary>
        /// Method to get application idle time notification status
        /// </summary>
        /// <param name="userId">current user id</param>
        /// <param name="status">application idle time notification status</param>
        /// <returns>returns true on successful retreival of application idle time</returns>
        bool GetApplicationIdleStatus(string userId, out int status);

        #endregion

        #region GetToolAuthenticationData

        /// <summary>
        /// This method is to get tool authentication information
        /// </summary>
        /// <param name="serialNumber">tool serial number</param>
        /// <param name="userAccountId">user account id</param>
        /// <returns>tool authentication information</returns>
        IList<IToolAuthentication> GetToolAuthenticationData(string serialNumber, string userAccountId);

        #endregion
    }
}
