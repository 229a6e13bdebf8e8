/*
 * Declares the data-access contract that the rest of the program calls for local storage. It
 * offers two styles of call. Generic calls take a table name with column-value dictionaries, or
 * return a DbDataReader. Typed calls read and write measurement groups, headers and details
 * (thermal, non-thermal, acoustic and Cnx/EeVee), notes, users, settings, cache entries, sync
 * state, asset links, reports and templates. Records are addressed by string ids, file paths or
 * user ids, and many lists are paged by a start element, a page size and a sort order. Many
 * getters return a bool and hand their value back through out parameters.
 */
using System;
using System.Threading.Tasks;
using System.Data.Common;
using System.Collections.Generic;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities.FeatureToggle;
using ZenmeRex.ModelEntities.Membership.Default;
using System.Collections;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CnxModelEntities.Default;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.BaseMeasurementData;

namespace ZenmeRex.DAL.Interface
{
    /// <summary>
    /// Any class that implements this interface must provide every member, the generic table calls
    /// as well as the typed ones. Default parameter values declared here are the ones a compiler
    /// inserts when a call goes through an IDataAccessLayer reference, whatever defaults an
    /// implementing class declares.
    /// </summary>
    public interface IDataAccessLayer
    {
        /// <summary>
        /// The measurement and its headers, details and thermal-image data arrive as separate
        /// collections. photoNotes must be a concrete List&lt;IThermalImagePhotoNotes&gt;, while
        /// the other collections accept any IList, so a caller holding another IList implementation
        /// has to copy the notes into a List first.
        /// </summary>
        bool CreateMeasurement(IMeasurement measurement, IList<IMeasurementHeader> measurementHeader, 
            IList<IMeasurementDetail> measurementDetail, IList<IThermalImageDetails> thermalImageDetails, List<IThermalImagePhotoNotes> photoNotes, IList<IThermalImageIRPhotoNotes> iRPhotoNotes, IList<IThermalImagePreviewDetails> thermalImagePreviewDetails);

        /// <summary>
        /// Takes the same parameter shape as CreateMeasurement, so one set of collections can be
        /// passed to either call. photoNotes is again a concrete List.
        /// </summary>
        bool UpdateMeasurement(IMeasurement measurement, IList<IMeasurementHeader> measurementHeaders, IList<IMeasurementDetail> measurementDetails, IList<IThermalImageDetails> thermalImageDetails, List<IThermalImagePhotoNotes> photoNotes, IList<IThermalImageIRPhotoNotes> iRPhotoNotes, IList<IThermalImagePreviewDetails> thermalImagePreviewDetails);
        
        bool CreateReport(string tableName, Dictionary<string, object> sqlParams);

        int InsertData(string tableName, Dictionary<string, object> sqlParams);

        /// <summary>
        /// The row filter is one column name and one value, both strings, so a caller with a
        /// numeric or date key must format it as text before calling.
        /// </summary>
        int UpdateData(string tableName, Dictionary<string, object> sqlParams, string constraintColumnName, string constraintValue);

        /// <summary>
        /// Uses the same single string column-and-value filter as UpdateData.
        /// </summary>
        int DeleteData(string tableName, string constraintColumnName, string constraintValue);

        /// <summary>
        /// Unlike the string-keyed delete above, the ids here are integers, and several can be
        /// given in one call through the enumerable.
        /// </summary>
        int DeleteById(string tableName, string columnName, IEnumerable<int> ids);

        /// <summary>
        /// The where dictionary and the oper string are passed together. FetchLimit takes the same
        /// pair, so the same filter can be used to count rows and then fetch them.
        /// </summary>
        long GetCount(string tableName, Dictionary<string, object> whereClause, string oper);

        /// <summary>
        /// Results are reachable through the returned DbDataReader and also through the callback.
        /// DbDataReader is IDisposable, and an undisposed reader keeps its result set open, so
        /// whoever ends up holding it must dispose it.
        /// </summary>
        DbDataReader FetchLimit(string tableName, Dictionary<string, object> whereClause, Action<DbDataReader> reportBackDelegete, string oper, int limit);

        /// <summary>
        /// Joins two tables named separately, with the join written as a raw clause string. Each
        /// where entry maps a key to a string-object pair. The OnDataAvialable function turns the
        /// reader into the typed results that are returned.
        /// </summary>
        IEnumerable<T> RetriveDataFromMultipleTables<T>(string tableName1, string table2,
            string joinClause, string[] columns,
            Dictionary<string, KeyValuePair<string, object>> whereClause,
            Func<DbDataReader, IEnumerable<T>> OnDataAvialable,
            string orderby);

        /// <summary>
        /// This overload describes tables structurally instead: the main table comes with its
        /// prefix as a pair, each joined table maps to a pair of strings, and the join kind is a
        /// separate string. Columns come as a string-to-string dictionary, and the where clause is
        /// one key paired with a set of string values.
        /// </summary>
        IEnumerable<T> RetriveDataFromMultipleTables<T>(KeyValuePair<string, string> tableWithPrefix, IDictionary<string, KeyValuePair<string, string>> tableJoinPair, string typeOfJoin,
          IDictionary<string, string> columns,
          KeyValuePair<string, IEnumerable<string>> whereClause,
          Func<DbDataReader, IEnumerable<T>> OnDataAvialable,
          string orderby);

        /// <summary>
        /// The only member returning a Task. Callers must await it to get the reader, and the
        /// callback receives a reader as well.
        /// </summary>
        Task<DbDataReader> RetriveSpecificDataById(string tableName, string Id, Action<DbDataReader> OnDataAvailable);

        /// <summary>
        /// The callback defaults to null, so a caller may ignore it and read only the returned
        /// DbDataReader.
        /// </summary>
        DbDataReader FetchTableBy(string tableName, Dictionary<string, object> whereClause, Action<DbDataReader> reportBackDelegete = null);

        /// <summary>
        /// The callback is optional, as in FetchTableBy, and the call takes no filter at all.
        /// </summary>
        DbDataReader FetchAll(string tableName, Action<DbDataReader> reportBackDelegete = null);

        bool UpdateMeasurementDetailPreviewById(string detailId, byte[] previewBytes);

        /// <summary>
        /// Besides the new name and path, the caller supplies the modified date, the
        /// LocalDataStatus to store and a flag for S3 upload, so none of these values are derived
        /// by the call from its other arguments.
        /// </summary>
        bool UpdateMeasurementDetailPreviewByName(string detailId, string headerId, string newName, string measurementFilePath, DateTime modifiedDate, LocalDataStatus dataStatusId, bool isS3uploadRequired);

        bool UpdateLeakQScale(double leakQScaleAtSource, string measurementId);

        /// <summary>
        /// Paged by startElement and pageSize in the given sort order. A caller walking all pages
        /// advances startElement by pageSize until a call returns fewer items than pageSize.
        /// </summary>
        IList<IMeasurement> RetriveNewMeasurementsToSyncronize(string userAccountId, SortType sortOrder, int startElement, int pageSize);

        IMeasurement RetriveMeasurementGroupByGroupId(string measurementGroupId);

        IMeasurement RetriveMeasurementGroupByDetailId(string detailId);

        string RetriveMeasurementGroupIdByDetailId(string detailId);

        /// <summary>
        /// measGroupId defaults to null, so callers that do not narrow by group can omit it.
        /// Because the default lives on the interface, calls through it always pass null when it is
        /// left out.
        /// </summary>
        IList<IMeasurement> RetriveAllMeasurementGroupsByUserId(string userAccountId, bool showActiveOnly, SortType sortOrder, string searchText, int startElement, int pageSize, string measGroupId = null);

        /// <summary>
        /// Has the same paging and optional group id as the method above, plus a LocalDataStatus
        /// filter in place of the search text.
        /// </summary>
        IList<IMeasurement> RetriveAllMeasurementGroupsByUserIdAndStatus(string userAccountId, bool showActiveOnly, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, string measGroupId = null);

        bool UpdateMeasurementGroupSyncStatus(string userid, string groupID, bool isDataSynced);

        bool UpdateUserMeasurementsFolder(string userId, string measurementsFolder);
        
        bool UpdateMeasurementDetail(IMeasurementDetail detail);

        bool UpdateMeasurementModifiedDateByDetailId(string detailId, DateTime modifiedDate);

        bool DeleteMeasurementByDetail(string measurementID, IMeasurementDetail detail);

        bool DeleteMeasurementFromDb(string measurementDetailId);

        bool DeleteMeasurementFromDb(string groupId, string headerId, string measurementDetailId);

        bool UpdateDeleteStatusInDb(string groupId, string headerId, string measurementDetailId);

		/// <summary>
		/// The status comes in as a LocalDataStatus enum, and MeasurementCategory selects the kind
		/// of measurement. Some later status updates take a plain int instead.
		/// </summary>
		bool UpdateMeasurementDetailWithDeletedStatus(string measurementId, LocalDataStatus dataStatus, MeasurementCategory measurementCategory);
        
        IEnumerable<IMeasurementHeader> RetriveMeasurementHeadersByGroupIdAndStaus(string measurementGroupId, LocalDataStatus status);

        IEnumerable<IMeasurementHeader> RetriveMeasurementHeadersByUserId(string userId);

        IMeasurementHeader RetriveMeasurementHeaderByHeaderId(string headerId);

        IMeasurementHeader RetriveMeasurementHeaderByDetailId(string detailId);

        IMeasurementHeader RetriveMeasurementHeaderAndGroupIdsByDetailId(string detailId);

        IList<IMeasurementHeader> RetriveMeasurementHeadersByGroupId(string measGroupId);

        IList<IMeasurementHeader> RetrieveMeasurementHeadersByDetailIds(IList<string> detailIds);

        /// <summary>
        /// Each result is an unnamed Tuple&lt;string, string&gt;, so the meaning of Item1 and Item2
        /// has to be agreed with the implementing class rather than read from the type.
        /// </summary>
        IList<Tuple<string, string>> GetMeasurementDetailModelNameDeviceType(IList<string> detailIds);

        bool IsMeasurementDetailAvailable(string userid, string detailID);

        bool IsMeasurementGroupAvailable(string userid, string groupID);

        bool IsMeasurementHeaderAvailable(string userid, string headerID);

        IList<IMeasurementDetail> RetriveMeasurementDetailsByHeaderAndStatus(string measurementHeaderId, LocalDataStatus status);

        IMeasurementDetail RetriveMeasurementDetailByDetailId(string measurementDetailId);

        IList<IMeasurementDetail> RetriveMeasurementDetailsByHeaderId(string measurementHeaderId);

        IList<IMeasurementDetail> RetriveMeasurementDetailsByUserIdAndHashes(string userId, List<string> hashes);

        IList<IMeasurementDetail> RetrieveMeasurementDetailsByDetailIds(IList<string> detailIds);

        IList<IThermalReportMeasurementData> RetrieveLimitedMeasurementDetailsByDetailIds(List<string> detailIds, TemparatureUnit temparatureUnit);

        IList<ISelectedMeasurements> RetrieveLimitedThemalCnxByDetailIds(List<string> detailIds, TemparatureUnit temparatureUnit);

        IEeVeeMeasurementRequiredOnly RetrieveCnxMeasurementByDetailIds(string detailIds);

        IMeasurementRequiredOnly RetrieveMeasurementDetailById(string measurementDetailId);

        IList<IMeasurementDetail> RetrieveThermalMeasurementDetailsByDetailIds(IList<string> detailIds, string measurementTypeId);

        IList<IMeasurementDetail> RetrieveNonThermalMeasurementDetailsByDetailIds(IList<string> detailIds, string measurementTypeId);

        IList<string> ThermalMeasurementDetailIdsFromDetailIds(IList<string> detailIds, string measurementTypeId);

        IList<string> NonThermalMeasurementDetailIdsFromDetailIds(IList<string> detailIds, string measurementTypeId);

        IDictionary<string, string> RetrieveMeasurementNamesByMeasdurementDetailIds(IList<string> detailIds);

        byte[] RetriveMeasurementDetailPreviewByDetailId(string measurementDetailId, TemparatureUnit temparatureUnit);

        IList<IMeasurementDetail> RetriveMeasurementDetailPreviewByDetailIds(List<string> measurementDetailIds, TemparatureUnit temparatureUnit);

        IMeasurementDetail RetriveMeasurementDetailById(string measurementId);

        string RetriveMeasurementFilePathByMeasurementDetailId(string measurementId);

        /// <summary>
        /// The date filter is a string, so the caller is responsible for formatting it the way the
        /// stored values are compared.
        /// </summary>
        IList<string> RetrieveMeasurementDetailIdsByCreatedDate(string userAccountId, string createdDate, string searchText);

        IList<string> RetrieveMeasurementDetailIdsByModifiedDate(string userAccountId, string modifiedDate, string searchText);
        
        /// <summary>
        /// This method and the two after it share searchText, sort order and a concrete List of
        /// measurement types. They differ only in the filter they use: capture date, asset id or
        /// container id. Each returns string pairs rather than entities.
        /// </summary>
        IList<KeyValuePair<string,string>> RetrieveMeasurementDetailIdandTypesByCapturedDate(string userAccountId, string capturedDate, string searchText, SortType sortOrder, List<string> measTypes);
        
        IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByAssetId(string userAccountId, string assetId, string searchText, SortType sortOrder, List<string> measTypes);
        
        IList<KeyValuePair<string, string>> RetrieveMeasurementDetailIdandTypesByAssetContainerId(string userAccountId, string containerId, string searchText, SortType sortOrder, List<string> measTypes);
        
        /// <summary>
        /// No time is passed, so the stored run time is decided by the implementing class.
        /// RetriveSyncLastRunTime reads it back as a nullable DateTime.
        /// </summary>
        bool SetSyncLastRunTime(string userId);

        /// <summary>
        /// Unlike the sync run time, the caller supplies this time as a long.
        /// RetriveServiceLastModifiedTime returns it through an out long.
        /// </summary>
        bool SetServiceLastModifiedTime(string userId,long time);

        int RetriveDirtyMeasurementsCountByUserId(string userId);

        /// <summary>
        /// The run time comes back through a nullable out parameter, separate from the bool result,
        /// so callers must handle a null time even when the call returns true.
        /// </summary>
        bool RetriveSyncLastRunTime(string userId, out DateTime? lastRunTime);

        bool RetriveServiceLastModifiedTime(string userId,out long time);

        bool CreateTextNote(ITextNote textNote);

        /// <summary>
        /// measurementType defaults to default(MeasurementTypeVariants), the enum's zero value,
        /// when the caller leaves it out. The same default applies to the other text-note methods
        /// that take it.
        /// </summary>
        bool CreateTextNoteAndUpdateMeasurementGroup(ITextNote textNote, string measurementDetailId, MeasurementTypeVariants measurementType = default(MeasurementTypeVariants));

        IList<ITextNote> RetriveAllTextNotesByGroupId(string groupId);
        
        ITextNote GetTextNoteById(string textNoteId);

        IList<ITextNoteData> RetriveDisplayTextNotesByGroupId(string groupId);

        IList<ITextNoteData> RetriveAcousticTextNotesByDetailId(string detailId);

        bool UpdateTextNote(ITextNote textNote);

        bool CreateAcousticTextNoteAndUpdateMeasurementGroup(ITextNote textNote);

        bool UpdateAcousticTextNoteAndUpdateMeasurementGroup(ITextNote textNote);

        IList<IPhotoNote> GetAcousticPhotoNotesByDetailId(string detailId);

        bool UpdateTextNoteAndUpdateMeasurementGroup(ITextNote textNote, string measurementDetailId, MeasurementTypeVariants measurementType = default(MeasurementTypeVariants));

        bool IsMeasurementTextNoteAvailable(string TextNoteId);

        /// <summary>
        /// Takes a whole List of notes for one detail and group together, instead of one note per
        /// call as in the create and update methods above.
        /// </summary>
        bool AddOrUpdateTextNotesForMeasurementGroup(List<ITextNote> textNotes, string measurementDetailId, string measurementGroupId, MeasurementTypeVariants measurementType = default(MeasurementTypeVariants));
        
        /// <summary>
        /// Voice notes are stored as an already serialized string, so the caller does the
        /// serializing and deserializing. The same holds for measurement tests and known tools
        /// below.
        /// </summary>
        bool CreateVoiceNote(string voiceNoteId,string groupId, string serializedObject);
        
        bool UpdateVoiceNote(string voiceNoteId, string groupId, string serializedObject);
        
        /// <summary>
        /// Returns both the serialized note and its group id through out parameters.
        /// </summary>
        bool RetriveVoiceNoteByVoiceNoteId(string voiceNoteId, out string serializedObject, out string measurementGroupId);

        bool RetriveAllVoiceNotesByGroupId(string groupId, out IList<string> serializedVoiceNotes);

        /// <summary>
        /// Has the same id, group id and serialized-string shape as CreateVoiceNote.
        /// </summary>
        bool CreateMeasurementTest(string measurementTestId,string groupId, string serializedObject);

        bool UpdateMeasurementTest(string measurementTestId, string groupId, string serializedObject);

        bool RetriveAllMeasurementTestsByGroupId(string groupId, out IList<string> serializedObjects);

        bool GetUserMoveRequested(string userId, out bool moveRequested);

        bool UpdateUserMoveRequested(string userId, bool moveRequested);

        /// <summary>
        /// Three CacheGet overloads exist. This one also reports the entry's last update time, the
        /// next one returns only the value, and the deployment-scoped one further down returns the
        /// string directly with no bool.
        /// </summary>
        bool CacheGet(string key, out string value, out DateTime lastUpdate);

        bool CacheGet(string key, out string value);

        /// <summary>
        /// Looks up several keys at once and pairs each key with a DateTime. The returned list is
        /// keyed by string, not an array aligned with the input keys.
        /// </summary>
        IList<KeyValuePair<string, DateTime>> GetCacheUpdatedDate(string[] keys);
        
        /// <summary>
        /// Has no deployment argument. The three-argument CacheSet further down is the
        /// deployment-scoped form.
        /// </summary>
        bool CacheSet(string key, string value);

        IList<IFeature> GetAllFeatureToggle();
        
        bool UpdateFeature(IFeature feature);

        bool ClearFeatureToggle();

        /// <summary>
        /// Settings are plain string keys and values. The value comes back through out, next to the
        /// bool result.
        /// </summary>
        bool ReadSetting(string key, out string value);

        bool WriteSetting(string key,string value);

        bool GetUserSettings(string userId, out string userSettings);

        bool UpdateUserSettings(string userId, string userSettings);

        /// <summary>
        /// The known tools come back as serialized strings that the caller must deserialize.
        /// </summary>
        bool GetKnownTools(string userId,out IList<string> serializedObjects);

        bool CreateKnownTool(string userId, string serializedObject);

        bool CreateUserIfNotExist(User user);

        bool CreateRefreshTokenIfNotExist(string userId, string refreshtoken);
        
        /// <summary>
        /// Takes eight positional strings with no typed wrapper, so swapping two arguments, such as
        /// the first and last names, still compiles. Named arguments at call sites avoid that.
        /// </summary>
        bool UpdateUser(string userAccountId, string username, string roleId, string firstName, string lastName, string phoneNumber, string countryId, string languageId);

        /// <summary>
        /// The deployment type is fully qualified with ZenmeRex.Utils. It identifies which
        /// UserDeployment the email and password are looked up against.
        /// </summary>
        IUser GetUserDetailsByEmail(string email, string password, ZenmeRex.Utils.UserDeployment deployment);

        bool GetUserMeasurementsFolder(string userId, out string measurementsFolder);
        
        /// <summary>
        /// The unit is a plain int here and in GetUserTemperatureUnit, while the report methods
        /// take a TemparatureUnit enum, so callers convert between the two.
        /// </summary>
        bool UpdateUserTemperature(string userId, int temperatureUnit);

        bool UpdateUserLengthUnit(string userId, int lengthUnit);

        bool GetUserTemperatureUnit(string userId, out int temperatureUnit);

        bool UpdateMeasurementDetailStatus(string detailId, LocalDataStatus dataStatus, string objectStatusId);

        bool UpdateMeasurementHeaderStatus(string headerId, LocalDataStatus dataStatus, string objectStatusId);

        /// <summary>
        /// Unlike the detail and header status updates above, the group update also takes a flag
        /// recording cloud synchronization.
        /// </summary>
        bool UpdateMeasurementGroupStatus(string groupId, LocalDataStatus dataStatus, string objectStatusId, bool isSyncronizedWithCloud);
       
        bool UpdateMeasurementDetailMetaDataById(string detailId, string metaData);

        /// <summary>
        /// Each result pairs a user with an unnamed string. The fromService flag selects which
        /// users are returned.
        /// </summary>
        IList<Tuple<IUser, string>> GetAllUsers(bool fromService);

        bool RetriveSyncStatus(string userId, out int status);

        bool UpdateSyncStatus(string userId, int syncStatus);

        bool UpdateServicePassword(string userID, string password);

        IList<string> RetrieveTemplateNames();

        byte[] RetrieveTemplateContent(string templateTitle);

        string GetDefaultReportTemplateIdByName(string templateTitle);

        IDictionary<string, List<IMeasurementDetailHashData>> RetriveMeasurementDetailHashDataByUserAndHashes(string userId, List<string> hashes);

        List<string> GetActiveMeasurementDetailIds(List<string> measurementDetialIds);

        IList<string> RetrieveMeasurementTypesByDetailIds(IList<string> detailIds);

        /// <summary>
        /// The preview bytes, a cloud flag, the modified date and the preview details are all given
        /// in one call.
        /// </summary>
        bool UpdateMeasurementDetailPreviewByIdAndDataStatus(string detailId, byte[] previewBytes, bool isCloudMeasurement, DateTime modifiedDate, IThermalImagePreviewDetails thermalImagePreviewDetails);

        /// <summary>
        /// Updates a detail's preview, severity and all thermal-image data in one call. photoNotes
        /// is a concrete List, as in CreateMeasurement.
        /// </summary>
        bool UpdateMeasurementDetailDataById(string detailId, byte[] previewBytes, bool isCloudMeasurement, DateTime modifiedDate, string severity
                                              , IThermalImageDetails thermalImageDetails, List<IThermalImagePhotoNotes> photoNotes, IList<IThermalImageIRPhotoNotes> iRPhotoNotes, IThermalImagePreviewDetails thermalImagePreviewDetails);

        /// <summary>
        /// Takes the same table name and column dictionary as InsertData, so the two can be swapped
        /// at a call site without reshaping the arguments.
        /// </summary>
        int InsertOrReplaceData(string tableName, Dictionary<string, object> sqlParams);

        bool GetServicePasswowrd(string userID, out string servicePWD);

        /// <summary>
        /// The value comes before the user id here, while GetSyncLoadDataStatus takes the user id
        /// first and returns an int through out.
        /// </summary>
        bool UpdateLoadDataForSync(int loadData, string userID);

        bool GetSyncLoadDataStatus(string userID,out int loadData);

        /// <summary>
        /// The value also comes first here. Both the value and the id are simple types, so reversed
        /// arguments would not compile only because one is an int and one a string.
        /// </summary>
        bool UpdateSyncInProgress(int syncInProgress, string userID);

        bool GetSyncProgressStatus(string userID, out int syncInProgress);

        /// <summary>
        /// Each pair carries a detail id and its MeasurementCategory, so one call can assign the
        /// asset to measurements of mixed categories. The single-measurement overload takes the
        /// category separately.
        /// </summary>
        bool AssignAssetToMeasurementList(IList<KeyValuePair<string, MeasurementCategory>> measurementDetailIds, string assetId, string assetDescription, string containerPath, DateTime modifiedDateTime);

        bool AssignAssetToMeasurement(string measurementDetailId, string assetId, string assetDescription, string containerPath, DateTime modifiedDate, MeasurementCategory measurementCategory);

        bool UnAssignAssetToMeasurement(string measurementDetailId, DateTime modifiedDateTime, MeasurementCategory measurementCategory);

        string GetCurrentLoggedUserPassword(string userId);

        string GetCurrentLoggedRefreshToken(string userId);

        string GetUserNameByUserId(string userId);

        int GetAssetLicenseStatus(string userId);

        /// <summary>
        /// The MeasurementTables value picks which table the id is looked up in.
        /// GetModifiedDateTimeFromTables uses the same selector.
        /// </summary>
        LocalDataStatus GetLocalDataStatusById(string id, MeasurementTables tableName);

        LocalDataStatus GetTextNoteLocalDataStatusById(string id);

        /// <summary>
        /// The status is a plain int, with the group, header and detail ids given together.
        /// </summary>
        bool UpdateLocalDataStatus(int status, string groupId, string headerId, string detailId);

        /// <summary>
        /// The flag comes before the id, the reverse of most setters here.
        /// </summary>
        bool UpdateIsS3UploadRequired(bool isS3UploadRequired, string id);

        bool UpdateTextNoteLocalDataStatus(int status, string id);

        bool DeleteTextNoteFromDb(string id);

        DateTime GetModifiedDateTimeFromTables(string id, MeasurementTables tableName);

        DateTime GetTextNoteModifiedDateById(string id);

        bool UpdateUserTokenProperties(string userId, string token, DateTime tokenTime);

        /// <summary>
        /// Each group holds headers, and each header holds one EeVee detail type, so the nested
        /// generics carry the whole group-header-detail tree in one argument. The next method takes
        /// a single group of the same shape.
        /// </summary>
        bool CreateEeVeeMeasurements(IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> measurements);

        bool CreateEeVeeMeasurement(IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> measurement);

        /// <summary>
        /// Returns the same nested group-header-detail shape, paged by startElement and pageSize
        /// and filtered by LocalDataStatus.
        /// </summary>
        IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveModifiedCnxMeasurementGroupsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize);

        IList<IMeasurementHeader<IEeVeeMeasurementDetail>> RetrieveCnxMeasurementHeadersByGroupIdAndStatus(string measurementGroupId);

        IEeVeeMeasurementDetail RetrieveCnxMeasurementDetailsByHeaderIdAndStatus(string measurementHeaderId);

        IList<ISeriesReadingComplexData> RetrieveCnxMeasurementDetailsSeriesReading(string insulationMeasurementDetailId);

        bool UpdateCnxMeasurement(IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> measurement);

        bool IsCnxMeasurementDetailAvailable(string userid, string detailID);

        LocalDataStatus RetrieveCnxLocalDataStatusByGroupIdHeaderIdDetailId(string groupid, string headerId, string detailId);

        /// <summary>
        /// Sets one LocalDataStatus for a group, a header and a detail together, identified by
        /// three separate ids.
        /// </summary>
        bool UpdateCnxGroupHeaderDetailLocalDatastatus(LocalDataStatus localDataStatus, string groupId, string headerId, string detailId);

        IList<string> RetrieveMeasurementHeaderIdsWhoseAssetIdIsNull(string userID);

        string GetAssetIdFromMeasurementDetail(string id);

        bool UpdateMappedAssetDetails(IMappedAssetDetail mappedAssetDetail);

        bool CreateFenlaZaPatchTableEntry(IFenlaZaAssetMappingPatchModel patchModel);

        IList<IFenlaZaAssetMappingPatchModel> ReadFenlaZaPatchTableEntries(string userID, FenlaZaPatchType patchType);

        bool DeleteFenlaZaPatchTableEntry(int id);

        bool CheckIfUserExists(string userId);

        bool CheckIfUserExistsinRefreshTokenTable(string userId);

        bool UpdateUserTable(User user);

        bool UpdateRefreshTokenTable(string userId, string refreshtoken);

        /// <summary>
        /// The SyncStatusInfoDataType argument is passed through unchanged to select what kind of
        /// data is checked. The modified-measurements check below takes the same pair of arguments.
        /// </summary>
        bool IsNewMeasurementsAvailableToUpload(string userId, SyncStatusInfoDataType syncStatusInfoDataType);

        bool IsModifiedMeasurementsAvailableToUpload(string userId, SyncStatusInfoDataType syncStatusInfoDataType);
        
        bool IsGivenCnxSeriesReadingAvailable(string measurementDetailId);

        bool CreateCnxLiveDataMeasurementDetail(ISeriesReadingComplexData seriesReading, string cnxMeasurementDetailId);

        int GetTotalCnxSeriesReadingCount(string measurementHeaderId);

        int GetCnxReadingDownloadedCount(string measurementHeaderId);

        string GetCnxMeasurementDetailId(string GetCnxMeasurementDetailId);

        bool UpdateTotalMeasurementDetailCount(string measurementHeaderId, int totalMeasurementDetailCount);

        ICnxInfoMeasurementData GetCnxInfoMeasurementData(string cnxMeasurementDetailId);

        IEnumerable<ISeriesReadingComplexData> GetSeriesReadingFromCnxMeasurementDetailId(string cnxMeasurementDetailId);

        List<string> GetHeaderIdListFromUserId(string userId);

        int GetDownloadedSeriesReadingCount(string cnxMeasurementDetailId);

        int GetTemplateTypeBasedOnId(string templateId);

        IList<IEeveeTestResultsTableReportData> GetTestResultsReportDataForEeeve(List<string> detailIds);

        List<IResistanceGraphModel> GetResistanceGraphModel(List<string> detailIds);

        bool CheckIfDefaultInsulationPresent();

        bool UpdateTemperatureCompensation(double temperatureCompensation, string id, DateTime modifiedDate, LocalDataStatus localDataStatus);

        bool UpdateHumidityInfo(double humidity, string id, DateTime modifiedDate, LocalDataStatus localDataStatus);

        bool DeleteEeVeeMeasurement(string groupId, string headerId, string detailId);

        bool UpdateUserLogged(string userIds);

        string GetContainerIdForAsset(string assetId);

        string GetDeviceTypeByMeasurementDetailId(string measurementDetailId);

        string GetAssetDescriptionByAssetId(string assetId);

        string GetContainerNameBasedOnId(string containerId);

        string PrepareContainerPath(string containerId, string currentNodeName);

        string PrepareParentAssetPath(string assetId, string currentNodeName);

        bool InsertIntoMeasurementsRelatedAssetTable(string id, MeasurementTypeVariants measurementVariant, string orgId);

        IList<ILanguage> GetLanguages();

        string GetUserLanguageId(string userId);

        /// <summary>
        /// searchText comes before userAccountId, the reverse of the retrieval methods, so argument
        /// order must be checked at each call.
        /// </summary>
        int RetrieveAvailableMeasurementCount(string searchText, string userAccountId, List<string> measurementTypes);

        bool UpdateCoachmarkDetailsForActionPerformed(string userId, Coachmarks coachmarkType, bool isActionPerformed);

        bool InsertCoachmarkDetailsForActionPerformed(string userId, Coachmarks coachmarkType, bool isActionPerformed);

        Dictionary<Coachmarks, bool> GetCoachmarkDetails(string userId);

        IUser GetCoachMarkCount(string userId);

        bool UpdateUserCoachMarkCount(string userId);

        bool UpdateUserAssetCoachMarkCount(string userId);

        /// <summary>
        /// Paged like the other retrievals. supportedMeasurementTypes restricts results to the
        /// given type strings. RetrieveNewMeasurementsByUserIdAndStatus below takes the same
        /// arguments.
        /// </summary>
        IList<IMeasurement> RetrieveModifiedMeasurementsByUserIdAndStatus(string userAccountId
                                                                         , SortType sortOrder, LocalDataStatus status
                                                                         , int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes);

        IList<IMeasurement> RetrieveNewMeasurementsByUserIdAndStatus(string userAccountId
                                                                    , SortType sortOrder, LocalDataStatus status
                                                                    , int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes);

        /// <summary>
        /// The retry count is set to the caller's value. Cnx and acoustic measurements have their
        /// own retry-count setters further down.
        /// </summary>
        bool UpdateUploadRetryCount(string measurementDetailId, int count);

        IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveNewCnxMeasurementsByUserIdAndStatus(string userAccountId
                                                                                                                         , SortType sortOrder, LocalDataStatus status
                                                                                                                            , int startElement, int pageSize);

        bool UpdateCnxMeasurementUploadRetryCount(string measurementDetailId, int count);

        Dictionary<Coachmarks, int> GetCoachmarkDetailsCount(string userId);

        int GetAssetsLicenseNotificationCount(string userId);

        bool UpdateAssetsLicenseNotificationCount(string userId,int count);

        /// <summary>
        /// The deployment-scoped CacheSet takes the same key and value plus a deployment string, so
        /// entries written here are read back with the two-argument CacheGet below.
        /// </summary>
        bool CacheSet(string key, string value, string deployment);

        /// <summary>
        /// Returns the cached value directly, with no bool or out parameter.
        /// </summary>
        string CacheGet(string key, string deployment);

        int UpdateUserAuthorizationStatus(string userId, bool isUserAuthorized);

        IMeasurementDetail RetriveMeasurementDetailByFilePath(string measurementFilePath);

        bool CreateThermalImageDetails(IThermalImageDetails thermalImageDetails, IThermalImageInfoDetails thermalImageInfoDetails, List<IThermalImagePhotoNotes> photoNotes, IList<IThermalImageIRPhotoNotes> iRPhotoNotes, IThermalImagePreviewDetails thermalImagePreviewDetails);

        bool CheckThermalImageDetailsExits(string measurementDetailId);

        IUser GetUserDetailsByUserId(string userId);

        /// <summary>
        /// Takes both old and new paths and both original names. isFcCloudEntry selects which kind
        /// of entry is renamed.
        /// </summary>
        bool RenameMeasurement(string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName, string oldOriginalName);

        bool DeleteMeasurementsBasedOnPath(List<string> pathList, bool isFcCloudEntry, List<string> supportedMeasurementTypes);

        /// <summary>
        /// Moves an entry from the old path to the new one. Alongside the paths and original file
        /// names, the caller states whether the entry is a cloud entry and whether it is marked for
        /// deletion.
        /// </summary>
        bool UpdateMovedPath(string oldPath, string newPath, string oldOriginalFileName, string newOriginalFileName, bool isFcCloudEntry, bool isMarkedForDelete);

        List<IMeasurementHeirarchyId> RetrieveMeasurementHeirarchyIdsListBasedOnPath(List<string> filePaths);

        /// <summary>
        /// Looked up by file path rather than id, with the temperature unit passed alongside.
        /// </summary>
        IMeasurementRequiredOnly GetMeasurementData(string path, TemparatureUnit temparatureUnit);

        /// <summary>
        /// This single-path overload returns tile data. The overload taking a list of ids and units
        /// returns full acoustic measurement data.
        /// </summary>
        IAcousticMeasurementTileData GetAcousticMeasurementData(string path);

        IList<string> RetrieveMeasurementIdsByFilePaths(IList<string> detailIds);

        bool InsertIntoFswSkipTable(List<IFswSkipTable> fswSkipLists);

        bool DeleteFromFswSkipTable(List<IFswSkipTable> fswSkipLists);

        List<IFswSkipTable> FetchFswSkipTable();

        bool UpdateMeasurementDetails(string sourceFilePath, string targetFilePath, bool isImageFile);

        string GetOriginalName(string detailId);

        bool CheckIfPathIsMovedFromFcToNonFc(string filePath);

        bool CheckIfGivenPathWithGivenIdAvailable(string measDetailId, string filePath);

        bool UpdateDeleteStatus(string detailId);

        bool CheckIfGIivenMeasFileFilePathAndOrignalNameIsPresent(string filePath, string originalName);

        bool CreateAcousticMeasurement(IAcousticMeasurementGroup acousticMeasurementGroup);

        bool UpdateAcousticMeasurementMovedPath(string oldPath, string newPath, bool isFcCloudEntry);

        bool RenameAcousticMeasurement(string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName);

        bool DeleteAcousticMeasurementByDetailId(string measurementDetailId);

        string RetrieveMeasurementPathByDetailId(string detailId);

        IList<string> RetrieveAcousticMeasurementDetailIdsByPath(string path);

        bool IsAnyMeasurementInNonCloud(IEnumerable<string> measurementIds);

        Dictionary<string, MeasurementCategory> RetreiveMeasurementCategoryForMeasurements(IList<string> measurements);

        bool DeleteAcousticTextNote(string textNoteId);

        bool DeleteAcousticPhotoNote(string photoNoteId);

        bool CreatePhotoNoteAndUpdateMeasurementGroup(IPhotoNote photoNote);

        IAcousticImageInfo GetAcousticImageInfo(string detailId);

        /// <summary>
        /// isComparisonReport defaults to false, so ordinary report callers can omit it.
        /// </summary>
        IList<IThermalMeasurementData> GetThermalMeasurementData(IList<string> detailIds, TemparatureUnit temparatureUnit, bool isComparisonReport = false);

        IList<INonThermalMeasurementData> GetNonThermalMeasurementData(IList<string> detailIds);

        /// <summary>
        /// Overloads the path-based GetAcousticMeasurementData above, and is chosen when a list of
        /// ids and both units are passed.
        /// </summary>
        IList<IAcousticMeasurementData> GetAcousticMeasurementData(IList<string> detailIds, TemparatureUnit temparatureUnit, LengthUnit lengthUnit);

        IList<IInsulationMeasurementData> GetInsulationMeasurementData(IList<string> detailIds);

        IList<IDevExpressTemplateReportCommonData> RetrieveActiveReportsForUser(string userId, string userEmail);

        IList<IDevExpressTemplateReportCommonData> RetrieveDevExpressTemplates(string userId, string email);

        IDevExpressReportData GetReportData(string reportId);

        string GetReportUnitSystem(string reportId);

        bool GetReportCoverPageVisibility(string reportId);

        IDevExpressTemplateData GetTemplateData(string templateId);

        string GetAcousticMeasurementGroupIdByDetailId(string detailId);

        bool CheckIfDefaultAcousticTemplatePresent();

        IList<string> RetrieveReportMeasurementIdsByFilePaths(IList<string> measurementPaths);

        /// <summary>
        /// Overloads IsMeasurementDetailAvailable and looks up by file path alone, whereas the
        /// other overload takes a user id and a detail id.
        /// </summary>
        bool IsMeasurementDetailAvailable(string measurementFilePath);

        bool CreateNonThermalImageDownLoadDetails(string modelName, string imagePath, DateTime captureDate);

        DateTime? GetNonThermalImageDownLoadDetails(string imagePath);

        int GetDbVersion();

        byte[] GetReportContent(string reportId);

        SlimUpdateStatus GetSlimUpdateStatusDetails(string slimVersion);

        bool CreateSlimUpdateStatus(string slimVersion, SlimUpdateStatus updateStatus, string requiredAppVersion);

        bool UpdateSlimUpdateStatus(string slimVersion, SlimUpdateStatus updateStatus);

        bool DeleteAllFromSlimUpdateStatus();

        bool GetUserLengthUnit(string userId, out int lengthUnit);

        IAssetPathContainer PrepareAssetPathContiner(string measId);

        bool IsReportEditMeasurementExist(string id);
        /// <summary>
        /// Acoustic groups are paged and filtered with the same arguments as the thermal
        /// retrievals, including the supported types.
        /// </summary>
        IList<IAcousticMeasurementGroup> GetNewAcousticMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes);

        IList<IAcousticMeasurementGroup> GetModifiedAcousticMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes);

        bool UpdateAcousticMeasurementUploadRetryCount(string measurementDetailId, int count);

        bool UpdateIsAcousticMeasurementS3UploadRequired(bool isS3UploadRequired, string id);

        bool UpdateLocalDataStatusForAcoustic(int status, string groupId);

        byte[] GetAcousticMeasurementDetailPreviewByDetailId(string measurementDetailId);

        bool IsAcousticMeasurementGroupAvailable(string userId, string groupId);

        bool IsAcousticMeasurementDetailAvailable(string userId, string detailId);

        /// <summary>
        /// The fileRenamed flag tells the update whether the group's file was renamed.
        /// </summary>
        bool UpdateMeasurementGroupForAcoustic(IAcousticMeasurementGroup measurementGroup, bool fileRenamed);

        bool UpdateMeasurementDetailPreviewByIdForAcoustic(string detailId, byte[] previewBytes);

        bool DeleteAcousticMeasurementFromDb(string groupId, string measurementDetailId);

        bool UpdateDeleteStatusInDbForAcoustic(string groupId);

        IList<ITextNote> GetAcousticTextNotes(string detailId);

        bool DeleteAcousticTextNoteFromDb(string id);

        DateTime GetAcousticTextNoteModifiedDateById(string id);

        bool UpdateAcousticTextNoteLocalDataStatus(int status, string id);

        ITextNote GetAcousticTextNoteById(string textNoteId);

        bool UpdateAcousticMeasurementGroupWithDeletedStatus(string measurementDetailId, LocalDataStatus dataStatus);

        List<IMeasurementHeirarchyId> GetAcousticMeasurementHeirarchyIdsListBasedOnPath(List<string> filePaths);

        bool DeleteMeasurementsBasedOnPathForAcoustic(List<string> pathList, bool isFcCloudEntry);

        bool UpdateAcousticPhotoNoteAndUpdateMeasurementGroup(IPhotoNote photoNote);

        IPhotoNote GetAcousticPhotoNoteById(string photoNoteId);

        DateTime GetAcousticPhotoNoteModifiedDateById(string id);

        bool UpdateAcousticPhotoNoteLocalDataStatus(int status, string id);

        string GetAcousticMeasurementOriginalName(string detailId);

        bool CheckIfGivenAcousticMeasFileFilePathAndOrignalNameIsPresent(string filePath);

        /// <summary>
        /// Returns nothing, so callers get no success flag.
        /// </summary>
        void SaveAsTemplate(IDevExpressTemplateData templateData);

        /// <summary>
        /// Unlike the overload above, this one takes no container path and no MeasurementCategory.
        /// </summary>
        bool AssignAssetToMeasurement(string measurementDetailId, string assetId, string assetDescription, DateTime modifiedDateTime);

        /// <summary>
        /// The overload without a MeasurementCategory. The other overload takes the category as its
        /// last argument.
        /// </summary>
        bool UnAssignAssetToMeasurement(string measurementDetailId, DateTime modifiedDateTime);

        IList<string> RetrieveAcousticMeasurementIdsByFilePaths(IList<string> detailIds);

        bool IsAnyAcousticMeasurementInNonCloud(IEnumerable<string> measurementIds);
        /// <summary>
        /// Returns the measurements selected for one asset, with the temperature unit passed
        /// alongside the asset id.
        /// </summary>
        IList<ISelectedMeasurement> GetSelectedMeasurementsForAsset(string assetId, TemparatureUnit temparatureUnit);

        /// <summary>
        /// Returns nothing, and takes a bool. GetApplicationIdleStatus reads the status back as an
        /// int through out.
        /// </summary>
        void UpdateApplicationIdleStatus(string userId, bool isAppIdle);

        bool GetApplicationIdleStatus(string userId, out int status);

        /// <summary>
        /// Token validity is an Int64, and the serial number, token, PIN and user account are
        /// stored together.
        /// </summary>
        bool CreateToolAuthenticationData(string serialNumber, string token, Int64 tokenValidity, string pin, string userAccountId);

        /// <summary>
        /// Lookup needs both the serial number and the user account id, and can return several
        /// entries.
        /// </summary>
        IList<IToolAuthentication> GetToolAuthenticationData(string serialNumber, string userAccountId);
    }
}
