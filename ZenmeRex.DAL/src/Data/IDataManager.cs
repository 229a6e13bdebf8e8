using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface;
using ZenmeRex.ModelEntities.FeatureToggle;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO.IsolatedStorage;
using SQLite = System.Data.SQLite;


namespace ZenmeRex.DAL.Data
{
    #region Interface

    /// <summary>
    ///     Defines the interface of data manager.
    /// </summary>
    public interface IDataManager
    {
        /// <summary>
        ///     Gets or sets the command.
        /// </summary>
        /// <value>
        ///     The command.
        /// </value>
        SQLite.SQLiteCommand Command { get; set; }

        /// <summary>
        ///     Writes the setting.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        bool WriteSetting(SQLite.SQLiteCommand cmd, string key, string value);

        /// <summary>
        ///     Caches the set.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        bool CacheSet(SQLite.SQLiteCommand cmd, string key, string value);

        /// <summary>
        ///     Updates the assets license notification count.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="count">The count.</param>
        /// <returns></returns>
        bool UpdateAssetsLicenseNotificationCount(SQLite.SQLiteCommand cmd, string userId, int count);

        /// <summary>
        ///     Creates the measurement header.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="header">The header.</param>
        /// <returns></returns>
        bool CreateMeasurementHeader(SQLite.SQLiteCommand cmd, IMeasurementHeader header);

        /// <summary>
        ///     Updates the measurement header.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="header">The header.</param>
        /// <returns></returns>
        bool UpdateMeasurementHeader(SQLite.SQLiteCommand cmd, IMeasurementHeader header);

        /// <summary>
        ///     Creates the measurement detail.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="detail">The detail.</param>
        /// <returns></returns>
        bool CreateMeasurementDetail(SQLite.SQLiteCommand cmd, IMeasurementDetail detail);

        /// <summary>
        ///     Updates the measurement detail.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="detail">The detail.</param>
        /// <returns></returns>
        bool UpdateMeasurementDetail(SQLite.SQLiteCommand cmd, IMeasurementDetail detail);

        /// <summary>
        ///     Deletes the measurement full.
        /// </summary>
        /// <param name="groupID">The group ID.</param>
        bool DeleteMeasurementByDetail(SQLite.SQLiteCommand cmd, string groupID, IMeasurementDetail detail);

        /// <summary>
        /// Deletes the measurement locally.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="headerId">The header identifier.</param>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <returns></returns>
        bool UpdateDeleteStatusInLocalDb(SQLite.SQLiteCommand cmd, string groupId, string headerId, string measurementDetailId);

        /// <summary>
        ///     Updates the measurement detail preivew.
        /// </summary>
        /// <param name="detailId">The detail identifier.</param>
        /// <param name="previewBytes">The preview bytes.</param>
        /// <returns></returns>
        bool UpdateMeasurementDetailPreviewById(string detailId, byte[] previewBytes);

        /// <summary>
        ///  Updates the measurement detail meta data.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="detailId">The detail identifier.</param>
        /// <param name="metaData">The meta data.</param>
        /// <returns></returns>
        bool UpdateMeasurementDetailMetaDataById(SQLite.SQLiteCommand cmd, string detailId, string metaData);

        /// <summary>
        ///  Updates the measurement detail preivew.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="detailId">The detail identifier.</param>
        /// <param name="previewBytes">The preview bytes.</param>
        /// <returns></returns>
        bool UpdateMeasurementDetailPreviewById(SQLite.SQLiteCommand cmd, string detailId, byte[] previewBytes);

        /// <summary>
        ///     Creates the Group of measurements.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="measurement">The measurement.</param>
        /// <returns></returns>
        bool CreateMeasurementGroup(SQLite.SQLiteCommand cmd, IMeasurement measurement);

        /// <summary>
        ///     Updates the Group of measurements.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="measurement">The measurement.</param>
        /// <returns></returns>
        bool UpdateMeasurementGroup(SQLite.SQLiteCommand cmd, IMeasurement measurement);

        /// <summary>
        ///     Creates the voice note.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="voiceNoteId">The voice note identifier.</param>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="serializedObject">The serialized object.</param>
        /// <returns></returns>
        bool CreateVoiceNote(SQLite.SQLiteCommand cmd, string voiceNoteId, string groupId, string serializedObject);

        /// <summary>
        ///     Updates the voice note.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="voiceNoteId">The voice note identifier.</param>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="serializedObject">The serialized object.</param>
        /// <returns></returns>
        bool UpdateVoiceNote(SQLite.SQLiteCommand cmd, string voiceNoteId, string groupId, string serializedObject);

        /// <summary>
        ///     Creates the text note.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="textNote">The text note.</param>
        /// <returns></returns>
        bool CreateTextNote(SQLite.SQLiteCommand cmd, ITextNote textNote);

        /// <summary>
        ///     Updates the text note.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="textNote">The text note.</param>
        /// <returns></returns>
        bool UpdateTextNote(SQLite.SQLiteCommand cmd, ITextNote textNote);

        /// <summary>
        /// Create Acoustic TextNote in Local Db.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="textNote">The textnote.</param>
        /// <returns></returns>
        bool CreateAcousticTextNote(SQLite.SQLiteCommand cmd, ITextNote textNote);

        /// <summary>
        /// Update Acoustic TextNote in Local DB.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="textNote">The textnote.</param>
        /// <returns>If the update is success return true.</returns>
        bool UpdateAcousticTextNote(SQLite.SQLiteCommand cmd, ITextNote textNote);

        /// <summary>
        ///     Creates the measurement test.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="measurementTestId">The measurement test identifier.</param>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="serializedObject">The serialized object.</param>
        /// <returns></returns>
        bool CreateMeasurementTest(SQLite.SQLiteCommand cmd, string measurementTestId, string groupId, string serializedObject);

        /// <summary>
        ///     Updates the measurement test.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="measurementTestId">The measurement test identifier.</param>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="serializedObject">The serialized object.</param>
        /// <returns></returns>
        bool UpdateMeasurementTest(SQLite.SQLiteCommand cmd, string measurementTestId, string groupId, string serializedObject);

        /// <summary>
        ///     Create user if its not exist
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="user"></param>
        /// <returns>status of the operation</returns>
        bool CreateUserIfNotExist(SQLite.SQLiteCommand cmd, User user);

        /// <summary>
        /// Create the refresh token if it does not exist
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="refreshtoken">The refreshtoken.</param>
        /// <returns>status of the operation</returns>
        bool CreateRefreshTokenIfNotExist(SQLite.SQLiteCommand cmd, string userId, string refreshtoken);

        /// <summary>
        ///     Create user if its not exist
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="userAccountId"></param>
        /// <param name="username"></param>
        /// <param name="roleId"></param>
        /// <param name="jobRoleId"></param>
        /// <param name="measurementsFolder"></param>
        /// <param name="password"></param>
        /// <param name="fullName"></param>
        /// <param name="phoneNumber"></param>
        /// <param name="countryId"></param>
        /// <param name="deployment"></param>
        /// <param name="organizationID"></param>
        /// <param name="temperatureUnit"></param>
        /// <param name="lastSyncTime"></param>
        /// <returns></returns>
        bool CreateUserIfNotExist(
            SQLite.SQLiteCommand cmd,
            string userAccountId,
            string username,
            string roleId,
            string jobRoleId,
            string measurementsFolder,
            string password,
            string fullName,
            string phoneNumber,
            string countryId,
            UserDeployment deployment,
            string organizationID,
            int temperatureUnit,
            DateTime? lastSyncTime);

        /// <summary>
        ///     Updates the user.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="userAccountId"></param>
        /// <param name="username"></param>
        /// <param name="roleId"></param>
        /// <param name="fisrtName"></param>
        /// <param name="lastName"></param>
        /// <param name="phoneNumber"></param>
        /// <param name="countryId"></param>
        /// <param name="languageId"></param>
        /// <returns>status of the operation</returns>
        bool UpdateUser(
            SQLite.SQLiteCommand cmd,
            string userAccountId,
            string username,
            string roleId,
            string fisrtName,
            string lastName,
            string phoneNumber,
            string countryId,
            string languageId);

        /// <summary>
        ///     Sets the sync last run time.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The userid.</param>
        bool SetSyncLastRunTime(SQLite.SQLiteCommand cmd, string userId);

        /// <summary>
        ///     Sets the service last modified time.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The userid.</param>
        bool SetServiceLastModifiedTime(SQLite.SQLiteCommand cmd, string userId, long time);

        /// <summary>
        ///     Updates the user measurements folder.
        /// </summary>
        /// <param name="cmd">The command button.</param>
        /// <param name="userId">The id of the user</param>
        /// <param name="measurementsFolder">The database file path</param>
        /// <returns></returns>
        bool UpdateUserMeasurementsFolder(SQLite.SQLiteCommand cmd, string userId, string measurementsFolder);

        /// <summary>
        /// Updates the user temperature.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="temperatureUnit">The temperature unit.</param>
        /// <returns>status of the operation</returns>
        bool UpdateUserTemperature(SQLite.SQLiteCommand cmd, string userId, int temperatureUnit);

        /// <summary>
        /// Updates the user move requested.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="moveRequested">if set to <c>true</c> [move requested].</param>
        /// <returns>status of the operation</returns>
        bool UpdateUserMoveRequested(SQLite.SQLiteCommand cmd, string userId, bool moveRequested);

        /// <summary>
        /// Updates the user settings.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="userSettings">The user settings.</param>
        /// <returns>status of the operation</returns>
        bool UpdateUserSettings(SQLite.SQLiteCommand cmd, string userId, string userSettings);

        /// <summary>
        /// Creates the know tool.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="serializedObject">The serialized object.</param>
        /// <returns>status of the operation</returns>
        bool CreateKnownTool(SQLite.SQLiteCommand cmd, string userId, string serializedObject);

        /// <summary>
        ///     Initializes the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        void Initialize(IQuery query);

        /// <summary>
        /// Updates the measurement synchronize status.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userid">The userid.</param>
        /// <param name="groupID">The group identifier.</param>
        /// <param name="isDataSynced">if set to <c>true</c> [is data synchronized].</param>
        /// <returns></returns>
        bool UpdateMeasurementGroupSyncStatus(SQLite.SQLiteCommand cmd, string userid, string groupID, bool isDataSynced);

        /// <summary>
        /// Updates the feature.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="feature">The feature.</param>
        /// <returns></returns>
        bool UpdateFeature(SQLite.SQLiteCommand cmd, IFeature feature);

        /// <summary>
        /// Clears the feature toggle.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <returns></returns>
        bool ClearFeatureToggle(SQLite.SQLiteCommand cmd);

        /// <summary>
        /// Updates the data status.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="detailId">The detail identifier.</param>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="objectStatusId">The object status identifier.</param>
        /// <returns>Status of the Operation as Boolean</returns>
        bool UpdateMeasurementDetailStatus(SQLite.SQLiteCommand cmd, string detailId, LocalDataStatus dataStatus, string objectStatusId = null);

        /// <summary>
        /// Updates the measurement header datastatus in local db
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="headerId">The header identifier.</param>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="objectStatusId">The object status identifier.</param>
        /// <returns>Status of the Operation as Boolean</returns>
        bool UpdateMeasurementHeaderStatus(SQLite.SQLiteCommand cmd, string headerId, LocalDataStatus dataStatus, string objectStatusId = null);

        /// <summary>
        /// Updates the measurement group status.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="objectStatusId">The object status identifier.</param>
        /// <param name="isSyncronizedWithCloud">if set to <c>true</c> [is syncronized with cloud].</param>
        /// <returns></returns>
        bool UpdateMeasurementGroupStatus(SQLite.SQLiteCommand cmd, string groupId, LocalDataStatus dataStatus, string objectStatusId, bool isSyncronizedWithCloud);

        /// <summary>
        ///     Updates the sync status information.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="id">The standard identifier.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="totalDataCount">The total data count.</param>
        /// <param name="downloadedDataCount">The downloaded data count.</param>
        DateTime? UpdateSyncStatusInformation(SQLite.SQLiteCommand cmd, int id, string userId, int totalDataCount, int downloadedDataCount);

        /// <summary>
        ///     Updates the total data count.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="ID">The standard identifier.</param>
        /// <returns>Returns the update time.</returns>
        DateTime? UpdateSyncStatusInformationTotalDataCount(SQLite.SQLiteCommand cmd, int ID, int totalDataCount);

        /// <summary>
        /// Adds the synchronize status information.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="data">The data.</param>
        bool AddSyncStatusInformation(SQLite.SQLiteCommand cmd, ISyncStatusInformation data);

        /// <summary>
        ///     Updates the upload and download status
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="syncStaus">The synchronize staus.</param>
        bool UpdateSyncStatus(SQLite.SQLiteCommand cmd, string userId, int syncStaus);

        /// <summary>
        ///     Updates the synchronize measurements updated status.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="userID">The userid.</param>
        /// <returns></returns>
        bool UpdateSyncMeasurementsUpdatedStatus(SQLite.SQLiteCommand cmd, int offset, string userID);

        /// <summary>
        ///     Updates the service password.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        bool UpdateServicePassword(SQLite.SQLiteCommand cmd, string userId, string password);

        /// <summary>
        /// Updates the load data for synchronize.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="loadData">The load data.</param>
        /// <param name="userID">The userid.</param>
        /// <returns></returns>
        bool UpdateLoadDataForSync(SQLite.SQLiteCommand cmd, int loadData, string userID);

        /// <summary>
        /// Updates the synchronize in progress.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="syncInProgress">The synchronize in progress.</param>
        /// <param name="userID">The userid.</param>
        /// <returns></returns>
        bool UpdateSyncInProgress(SQLite.SQLiteCommand cmd, int syncInProgress, string userID);

        /// <summary>
        /// Updates the asset in measurement local db.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <param name="assetId">The asset identifier.</param>
        /// <param name="assetDescription">The asset description.</param>
        /// <param name="containerPath">The container path.</param>
        /// <param name="modifiedDate">The modified date.</param>
        /// <param name="measurementCategory">The measurement category.</param>
        /// <returns></returns>
        bool AssignAssetToMeasurement(SQLite.SQLiteCommand cmd, string measurementDetailId, string assetId, string assetDescription, string containerPath, DateTime modifiedDate, MeasurementCategory measurementCategory);

        /// <summary>
        /// Updates the asset in measurement local db.
        /// </summary>
        bool AssignAssetToMeasurementList(SQLite.SQLiteCommand cmd, IList<string> measurementDetailId, string assetId, string assetDescription, string containerPath, DateTime modifiedDateTime, MeasurementCategory measurementCategory);

        /// <summary>
        /// Unassign Asset to Measurement.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <param name="modifiedDateTime">The modified date time.</param>
        /// <param name="measurementCategory">The measurement category.</param>
        /// <returns></returns>
        bool UnAssignAssetToMeasurement(SQLite.SQLiteCommand cmd, string measurementDetailId, DateTime modifiedDateTime, MeasurementCategory measurementCategory);

        /// <summary>
        ///     Updates the measurement header data status based on measurement category
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <param name="modifiedDateTime">The modified date time.</param>
        /// <param name="measurementCategory">Category of the measurement.</param>
        /// <returns></returns>
        bool UpdateMeasurementHeaderDataStatus(SQLite.SQLiteCommand cmd, string measurementDetailId, DateTime modifiedDateTime, MeasurementCategory measurementCategory);

        /// <summary>
        /// Updates the measurement header data Status Itemwise based on measurement category.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <param name="modifiedDateTime">The modified date time.</param>
        /// <param name="measurementCategory">Category of the measurement.</param>
        /// <returns></returns>
        bool UpdateMeasurementHeaderListDataStatus(SQLite.SQLiteCommand cmd, IList<string> measurementDetailId, DateTime modifiedDateTime, MeasurementCategory measurementCategory);

        /// <summary>
        /// Updates the text note local data status.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="status">The status.</param>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        bool UpdateTextNoteLocalDataStatus(SQLite.SQLiteCommand cmd, int status, string id);

        /// <summary>
        /// Deletes the text note from database.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        bool DeleteTextNoteFromDb(SQLite.SQLiteCommand cmd, string id);

        /// <summary>
        /// Updates the measurement group local data status and last modified date
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="id">The identifier.</param>
        /// <returns>Return true if records are successfully updated</returns>
        bool UpdateMeasurementGroupLocalDataStatusAndModifiedDate(SQLite.SQLiteCommand cmd, string id);

        /// <summary>
        /// Updates the acoustic measurement group local data status and last modified date.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="groupid">The measurement group identifier.</param>
        /// <returns></returns>
        bool UpdateAcousticMeasurementGroupDataStatusAndModifiedDate(SQLite.SQLiteCommand cmd, string groupid);

        /// <summary>
        /// Update the user token and token Time.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="token">The token.</param>
        /// <param name="tokenTime">The token time.</param>
        /// <returns>Success Status. True if row update successful else false</returns>
        bool UpdateUserTokenProperties(SQLite.SQLiteCommand cmd, string userId, string token, DateTime tokenTime);

        /// <summary>
        ///     Updates the mapped asset details.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="mappedAssetDetail">The mapped asset details.</param>
        /// <returns></returns>
        bool UpdateMappedAssetDetails(SQLite.SQLiteCommand cmd, IMappedAssetDetail mappedAssetDetail);

        /// <summary>
        /// Creates the fc desktop patch table.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="patchModel">The path model.</param>
        /// <returns></returns>
        bool CreateFenlaZaPatchTable(SQLite.SQLiteCommand cmd, IFenlaZaAssetMappingPatchModel patchModel);

        /// <summary>
        /// Deletes the fc desktop patch table entry.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        bool DeleteFenlaZaPatchTableEntry(SQLite.SQLiteCommand cmd, int id);

        /// <summary>
        /// Updates the user table.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        bool UpdateUserTable(SQLite.SQLiteCommand cmd, User user);

        /// <summary>
        /// Updates the stored refresh token for a user. It is the update counterpart of
        /// CreateRefreshTokenIfNotExist, which takes the same user and token arguments. Like the
        /// other writers here, it runs on the command the caller passes in rather than on the
        /// Command property, and it reports the outcome as a bool instead of throwing.
        /// </summary>
        bool UpdateRefreshTokenTable(SQLite.SQLiteCommand cmd, string userId, string refreshtoken);

        /// <summary>
        /// Sets one local data status on every ID in the list, within the single table chosen by
        /// the MeasurementTables value. All IDs in one call must belong to that table, so mixed
        /// detail, header and group IDs need separate calls. The status is a raw int here, unlike
        /// the LocalDataStatus enum taken by UpdateMeasurementDetailStatus and its siblings, so the
        /// caller must pass the numeric value that the table column expects.
        /// </summary>
        bool UpdateLocalDataStatus(SQLite.SQLiteCommand cmd, int status, IList<string> ids, MeasurementTables tableName);

        /// <summary>
        /// Takes a general DbCommand rather than an SQLiteCommand. SQLiteCommand derives from
        /// DbCommand, so the same command a caller uses for the other writers can be passed here.
        /// The target table is given by name as a string, so one method can serve more than one
        /// series reading table. The reading is linked to its parent through
        /// cnxMeasurementDetailId.
        /// </summary>
        bool CreateSeriesReadingComplexReading(DbCommand query, ISeriesReadingComplexData cnxComplexData, string cnxMeasurementDetailId, string tableName);

        /// <summary>
        /// Stores a detail count on a measurement header. The count comes from the caller and is
        /// not derived here from the detail rows, so it stays correct only if the caller recomputes
        /// it after adding or removing details under that header.
        /// </summary>
        bool UpdateTotalMeasurementDetailCount(SQLite.SQLiteCommand cmd, string measurementHeaderId, int totalMeasurementDetailCount);

        /// <summary>
        /// Seeds the default insulation template using the supplied data seed manager instance. The
        /// caller passes that instance in instead of the method creating one.
        /// InsertDefaultNonThermalTemplate follows the same pattern for the non-thermal template.
        /// </summary>
        bool InsertDefaultInsulationTemplate(SQLite.SQLiteCommand cmd, DAL.Default.DataSeedManager dataSeedManagerInstance);

        /// <summary>
        /// Records that a measurement of the given type variant, within the given organization,
        /// relates to an asset. It accepts any DbCommand, as CreateSeriesReadingComplexReading
        /// does. The organization ID stored here is what
        /// GetAllAssetIdsFromMeasurementRelatedToAssetsTable filters on when reading these rows
        /// back.
        /// </summary>
        bool InsertIntoMeasurementsRelatedAssetTable(DbCommand query, string id, MeasurementTypeVariants measurementVariant, string orgId);

        /// <summary>
        /// Inserts the default noninsulation template.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="dataSeedManagerInstance">The data seed manager instance.</param>
        /// <returns></returns>
        bool InsertDefaultNonThermalTemplate(SQLite.SQLiteCommand cmd, DAL.Default.DataSeedManager dataSeedManagerInstance);

        /// <summary>
        /// Creates the thermal image detail.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="thermalImageDetails">The thermal image details.</param>
        /// <returns></returns>
        bool CreateThermalImageDetail(SQLite.SQLiteCommand cmd, IThermalImageDetails thermalImageDetails);

        /// <summary>
        /// Creates the thermal image photo notes.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="thermalImagePhotoNotes">The thermal image photo notes.</param>
        /// <returns></returns>
        bool CreateThermalImagePhotNotes(SQLite.SQLiteCommand cmd, IThermalImagePhotoNotes thermalImagePhotoNotes);

        /// <summary>
        /// Updates the thermal image detail.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="thermalImageDetails">The thermal image details.</param>
        /// <returns></returns>
        bool UpdateThermalImageDetail(SQLite.SQLiteCommand cmd, IThermalImageDetails thermalImageDetails);

        /// <summary>
        /// Deletes the thermal image photo notes.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <returns></returns>
        bool DeleteThermalImagePhotNotes(SQLite.SQLiteCommand cmd, string measurementDetailId);

        /// <summary>
        /// Deletes the thermal image ir photo notes.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <returns></returns>
        bool DeleteThermalImageIRPhotNotes(SQLite.SQLiteCommand cmd, string measurementDetailId);

        /// <summary>
        /// Updates the delete status in bulk.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="pathList">The path list.</param>
        /// <returns></returns>
        bool UpdateDeleteStatusInBulk(SQLite.SQLiteCommand cmd, List<IMeasurementHeirarchyId> pathList, bool isFcCloudEntry);

        /// <summary>
        /// Renames the measurement.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="oldPath">The old path.</param>
        /// <param name="newPath">The new path.</param>
        /// <returns></returns>
        bool RenameMeasurement(SQLite.SQLiteCommand cmd, string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName, string oldOriginalName);

        /// <summary>
        /// Updates the moved path.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="oldPath">The old path.</param>
        /// <param name="newPath">The new path.</param>
        /// <param name="oldOriginalFileName">Name of the old original file.</param>
        /// <param name="newOriginalFileName">Name of the new original file.</param>
        /// <param name="isFcCloudEntry">if set to <c>true</c> [is fc cloud entry].</param>
        /// <param name="isMarkedForDelete">if set to <c>true</c> [is marked for delete].</param>
        /// <param name="idList">The identifier list.</param>
        /// <returns></returns>
        bool UpdateMovedPath(SQLite.SQLiteCommand cmd, string oldPath, string newPath, string oldOriginalFileName, string newOriginalFileName, bool isFcCloudEntry, bool isMarkedForDelete, List<IMeasurementHeirarchyId> idList);

        /// <summary>
        /// Deletes the bulk measurements heirarchy.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="list">The list.</param>
        /// <returns></returns>
        bool DeleteBulkMeasurementsHeirarchy(SQLite.SQLiteCommand cmd, List<IMeasurementHeirarchyId> list);

        /// <summary>
        /// Inserts the skip table.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="fswSkipLists">The fsw skip lists.</param>
        /// <returns></returns>
        bool InsertIntoFswSkipTable(SQLite.SQLiteCommand cmd, List<IFswSkipTable> fswSkipLists);

        /// <summary>
        /// Deletes from fsw skip table.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="fswSkipLists">The fsw skip lists.</param>
        /// <returns></returns>
        bool DeleteFromFswSkipTable(SQLite.SQLiteCommand cmd, List<IFswSkipTable> fswSkipLists);

        /// <summary>
        /// Updates the measurement details.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="sourceFilePath">The source file path.</param>
        /// <param name="targetFilePath">The target file path.</param>
        /// <param name="isImageFile">if set to <c>true</c> [is image file].</param>
        /// <returns></returns>
        bool UpdateMeasurementDetails(SQLite.SQLiteCommand cmd, string sourceFilePath, string targetFilePath, bool isImageFile);

        /// <summary>
        /// Updates the delete status.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="detailId">The detail identifier.</param>
        /// <returns></returns>
        bool UpdateDeleteStatus(SQLite.SQLiteCommand cmd, string detailId);

        /// <summary>
        /// Create and append measurement to Acoustic Measurement container.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="acousticMeasurementGroup">The acoustic measurement group.</param>
        /// <returns></returns>
        bool CreateAcousticMeasurement(SQLite.SQLiteCommand cmd, IAcousticMeasurementGroup acousticMeasurementGroup);

        /// <summary>
        /// Updates the file path of Acoustic Measurement.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="oldPath">The old path.</param>
        /// <param name="newPath">The new path.</param>
        /// <param name="isFcCloudEntry">if set to <c>true</c> [is fc cloud entry].</param>
        /// <returns></returns>
        bool UpdateAcousticMeasurementMovedPath(SQLite.SQLiteCommand cmd, string oldPath, string newPath, bool isFcCloudEntry);

        /// <summary>
        /// Renames the filename of Acoustic Measurement.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="oldPath">The old path.</param>
        /// <param name="newPath">The new path.</param>
        /// <param name="isFcCloudEntry">if set to <c>true</c> [is fc cloud entry].</param>
        /// <param name="newOriginalName">New name of the original.</param>
        /// <param name="measurementId">The measurement identifier.</param>
        /// <returns></returns>
        bool RenameAcousticMeasurement(SQLite.SQLiteCommand cmd, string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName, string measurementId);

        /// <summary>
        /// Deletes the acoustic measurement.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="acousticMeasurementGroupId">The acoustic measurement group identifier.</param>
        /// <returns></returns>
        bool DeleteAcousticMeasurement(SQLite.SQLiteCommand cmd, string acousticMeasurementGroupId);

        /// <summary>
        /// Delete Acoustic Textnote in Local DB.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="textNoteId">The identifier.</param>
        /// <returns>If the delete is success return true.</returns>
        bool DeleteAcousticTextNote(SQLite.SQLiteCommand cmd, string textNoteId);

        /// <summary>
        /// Delete Specific Acoustic Photonote.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="photoNoteId">The Id.</param>
        /// <returns>If the delete is success return true.</returns>
        bool DeleteAcousticPhotoNote(SQLite.SQLiteCommand cmd, string photoNoteId);

        /// <summary>
        /// Create Acoustic PhotoNote in Local Db.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="photoNote">The photonote.</param>
        /// <returns></returns>
        bool CreateAcousticPhotoNote(SQLite.SQLiteCommand cmd, IPhotoNote photoNote);

        /// <summary>
        /// Create Non Thermal image download  details
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="modelName"></param>
        /// <param name="imagePath"></param>
        /// <param name="captureDate"></param>
        /// <returns></returns>
        bool CreateNonThermalImageDownLoadDetails(SQLite.SQLiteCommand cmd, string modelName, string imagePath, DateTime captureDate);

        /// <summary>
        ///     Updates the slim update status.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="slimVersion">The slim version.</param>
        /// <param name="updateStatus">The update status.</param>
        /// <returns></returns>
        bool UpdateSlimUpdateStatus(SQLite.SQLiteCommand cmd, string slimVersion, SlimUpdateStatus updateStatus);

        /// <summary>
        ///     Creates the slim update status.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="slimVersion">The slim version.</param>
        /// <param name="updateStatus">The update status.</param>
        /// <param name="appVersion">The application version.</param>
        /// <returns></returns>
        bool CreateSlimUpdateStatus(SQLite.SQLiteCommand cmd, string slimVersion, SlimUpdateStatus updateStatus, string appVersion);

        /// <summary>
        /// Takes no slim version argument, unlike CreateSlimUpdateStatus and
        /// UpdateSlimUpdateStatus. It therefore cannot target a single version's row, and clears
        /// slim update status regardless of version. Create a fresh status after calling it if one
        /// is still needed.
        /// </summary>
        bool DeleteAllFromSlimUpdateStatus(SQLite.SQLiteCommand cmd);

        /// <summary>
        /// Creates the thermal image preview details.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="thermalImagePreviewDetails">The thermal image preview details.</param>
        /// <returns></returns>
        bool CreateThermalImagePreviewDetails(SQLite.SQLiteCommand cmd, IThermalImagePreviewDetails thermalImagePreviewDetails);

        /// <summary>
        /// Updates the thermal image preview details.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="thermalImagePreviewDetails">The thermal image preview details.</param>
        /// <returns></returns>
        bool UpdateThermalImagePreviewDetails(SQLite.SQLiteCommand cmd, IThermalImagePreviewDetails thermalImagePreviewDetails);

        /// <summary>
        /// Updates the user length unit.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="lengthUnit">The length unit.</param>
        /// <returns></returns>
        bool UpdateUserLengthUnit(SQLite.SQLiteCommand cmd, string userId, int lengthUnit);

        /// <summary>
        /// Delete Acoustic Textnote in Local DB.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="id">The identifier.</param>
        /// <returns>If the delete is success return true.</returns>
        bool DeleteAcousticTextNoteFromDb(SQLite.SQLiteCommand cmd, string id);

        /// <summary>
        /// update acoustic text note local data status.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="status">The status.</param>
        /// <param name="id">The identifier.</param>
        /// <returns>if success returns true</returns>
        bool UpdateAcousticTextNoteLocalDataStatus(SQLite.SQLiteCommand cmd, int status, string id);

        /// <summary>
        ///  Update Acoustic PhotoNote in Local DB.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="photoNote">The photonote</param>
        /// <returns>If the update success true</returns>
        bool UpdateAcousticPhotoNote(SQLite.SQLiteCommand cmd, IPhotoNote photoNote);

        /// <summary>
        /// Update datastatus for id
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="status">The status.</param>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        bool UpdateAcousticPhotoNoteLocalDataStatus(SQLite.SQLiteCommand cmd, int status, string id);

        /// <summary>
        ///     Deletes the  acoustic text notes.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="measurementDetailId"></param>
        /// <returns></returns>
        bool DeleteAcousticTextNotes(SQLite.SQLiteCommand cmd, string measurementDetailId);

        /// <summary>
        ///     Deletes the  acoustic photo notes.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="measurementDetailId"></param>
        /// <returns></returns>
        bool DeleteAcousticPhotoNotes(SQLite.SQLiteCommand cmd, string measurementDetailId);

        /// <summary>
        /// Used to update the current application idle status
        /// </summary>
        /// <param name="cmd">Command object instance</param>
        /// <param name="userId">Userid of the logged in user</param>
        /// <param name="isAppIdle">Boolean to determine whether application is idle or not</param>
        /// <returns>true if the record is updated successfully.</returns>
        bool UpdateApplicationIdleStatus(SQLite.SQLiteCommand cmd, string userId, bool isAppIdle);

        /// <summary>
        ///     Store Tool Authentication information in Local DB
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="serialNumber">Serial Number of the Tool</param>
        /// <param name="token">Authentication Token</param>
        /// <param name="tokenValidity">Token Validity</param>
        /// <param name="pin">Authentication Pin</param>
        /// <param name="userAccountId">userAccount Identifier</param>
        bool CreateToolAuthenticationData(SQLite.SQLiteCommand cmd, string serialNumber, string token, long tokenValidity, string pin, string userAccountId);
    }
    #endregion
}
