using ZenmeRex.ModelEntities.Membership;
using System;
using System.Collections.Generic;
using Catel.Collections;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.Utils;
using ZenmeRex.Logger;
using ZenmeRex.DAL.Interface;

namespace ZenmeRex.CloudSyncronizer.DBController
{
    /// <summary>
    /// Thin facade over the data access layer used by cloud sync. Most members forward straight to
    /// the layer; the rest add a guard, attach child records after a fetch, or copy a stored id or
    /// time back onto the passed object.
    /// </summary>
    public class CloudSyncDatabaseControllor : ISyncStatusInformationDBControllor, ICloudSyncDatabaseControllor
    {
        /// <summary>
        /// Holds the dataaccesslayer.
        /// </summary>
        private readonly IDataAccessLayer _dataAccessLayer;
        /// <summary>
        /// Holds the Syncstatusinfodal instance.
        /// </summary>
        private readonly ISyncStatusInfoDAL _syncStatusInfoDal;

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSyncDatabaseControllor"/> class.
        /// </summary>
        /// <param name="dataAccessLayer">Instance of IDataAccessLayer</param>
        public CloudSyncDatabaseControllor(IDataAccessLayer dataAccessLayer)
        {
            // A null layer is accepted here, which leaves both fields null. Every member except
            // GetAllUserDetails dereferences a field without a check, so a null layer only shows
            // up later as a NullReferenceException.
            if (dataAccessLayer != null)
            {
                this._dataAccessLayer = dataAccessLayer;
                // The sync status members use this second view of the same object. If the layer
                // does not also implement ISyncStatusInfoDAL, the cast gives null and only those
                // members fail, while measurement and note calls keep working.
                _syncStatusInfoDal = _dataAccessLayer as ISyncStatusInfoDAL;
            }
        }

        /// <summary>
        /// Gets the Measurement detail Preview by Id
        /// </summary>
        /// <param name="measDetailId">Measurement detail Id</param>
        /// <param name="temparatureUnit">TemparatureUnit Celsius or Fahrenheit</param>
        /// <returns>Preview Image in byte array Format</returns>
        public byte[] GetMeasurementDetailPreviewById(string measDetailId, TemparatureUnit temparatureUnit)
        {
            return _dataAccessLayer.RetriveMeasurementDetailPreviewByDetailId(measDetailId, temparatureUnit);
        }

        /// <summary>
        /// Deletes the IR, VIS, USB Measurement by detailid from database.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <param name="headerId">The header id.</param>
        /// <param name="measuremenDetailId">The measuremen detail id.</param>
        /// <returns>The boolean result.</returns>
        public bool DeleteMeasurementFromDbByGroupId(string groupId, string headerId, string measuremenDetailId)
        {
            return _dataAccessLayer.DeleteMeasurementFromDb(groupId, headerId, measuremenDetailId);
        }

        /// <summary>
        /// <see cref="ICloudSyncDatabaseControllor"/>
        /// </summary>
        /// <returns></returns>
        public IList<Tuple<IUser, string>> GetAllUserDetails()
        {
            // This is the only call guarded against a missing layer; it returns null rather than
            // throwing. The true argument is passed on to GetAllUsers unchanged.
            return _dataAccessLayer?.GetAllUsers(true);
        }
        /// <summary>
        /// To retrieve the sync status
        /// </summary>
        /// <param name="userID">The user ID.</param>
        /// <param name="status">out - Not Synced/Synced/Exception date.</param>
        public void RetrieveSyncStatus(string userID, out int status)
        {
            _dataAccessLayer.RetriveSyncStatus(userID, out status);
        }


        /// <summary>
        /// To retrieve the application idle state
        /// </summary>
        /// <param name="userId">The userId.</param>
        /// <returns>return sync and cnx service process application idel or not</returns>
        public bool GetApplicationIdleStatus(string userId)
        {
            int status;
            // The out value is the sole input to the result, and the bool the layer returns is
            // ignored.
            _dataAccessLayer.GetApplicationIdleStatus(userId, out status);
            // Only a stored value of exactly 1 counts as idle. Any other value, including 0 or a
            // negative, gives false.
            if (status != 1)
            {

                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the text note.
        /// </summary>
        /// <param name="textNote">The data.</param>
        /// <returns>boolean result</returns>
        public bool CreateMeasurementTextNote(ITextNote textNote)
        {
            return _dataAccessLayer.CreateTextNote(textNote);
        }

        /// <summary>
        /// Updates the text note.
        /// </summary>
        /// <param name="textNote">The data.</param>
        /// <returns>boolean result</returns>
        public bool UpdateMeasurementTextNote(ITextNote textNote)
        {
            return _dataAccessLayer.UpdateTextNote(textNote);
        }

        /// <summary>
        /// Updates the measurement group.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="lstThermalImageDetails">The lst thermal image details.</param>
        /// <param name="lstPhotoNotes">The lst photo notes.</param>
        /// <param name="iRPhotoNotes">The i r photo notes.</param>
        /// <param name="thermalImagePreviewDetails">The thermal image preview details.</param>
        /// <returns>boolean result</returns>
        public bool UpdateMeasurementGroup(IMeasurement data, 
            List<IThermalImageDetails> lstThermalImageDetails,
            List<IThermalImagePhotoNotes> lstPhotoNotes,
            IList<IThermalImageIRPhotoNotes> iRPhotoNotes,
            IList<IThermalImagePreviewDetails> thermalImagePreviewDetails)
        {
            // Only the first header's details are passed as the detail list, so data must carry at
            // least one header. An empty header collection throws ArgumentOutOfRangeException
            // here, before anything is written. Details under any further header are not passed on
            // separately.
            var updateResult = _dataAccessLayer.UpdateMeasurement(
                data,
                data.MeasurementHeaders,
                data.MeasurementHeaders[0].MeasurementDetails,
                lstThermalImageDetails, lstPhotoNotes, iRPhotoNotes, thermalImagePreviewDetails);

            // This just passes through the layer's result; the branch adds no behaviour of its
            // own.
            if (updateResult)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the delete status in local db by group id.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <param name="headerId">The header id.</param>
        /// <param name="measurementDetaiId">The measurement detai id.</param>
        /// <returns>boolean result</returns>
        public bool UpdateDeleteStatusInLocalDbByGroupId(string groupId, string headerId, string measurementDetaiId)
        {
            // This passes through the layer's bool unchanged.
            if (_dataAccessLayer.UpdateDeleteStatusInDb(groupId, headerId, measurementDetaiId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the cnx measurement group.
        /// </summary>
        /// <param name="measurementGroup">The measurement group.</param>
        /// <returns>boolean result</returns>
        public bool CreateCnxMeasurementGroup(
            IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>
                measurementGroup)
        {
            return _dataAccessLayer.CreateEeVeeMeasurement(measurementGroup);
        }

        /// <summary>
        /// Updates the cnx measurement group.
        /// </summary>
        /// <param name="measurementGroup">The measurement group.</param>
        /// <returns>boolean result</returns>
        public bool UpdateCnxMeasurementGroup(
            IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>
                measurementGroup)
        {
            return _dataAccessLayer.UpdateCnxMeasurement(measurementGroup);
        }

        /// <summary>
        /// Creates a measurement group with its measurement headers & details.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="lstThermalImageDetails">The lst thermal image details.</param>
        /// <param name="lstPhotoNotes">The lst photo notes.</param>
        /// <param name="iRPhotoNotes">The i r photo notes.</param>
        /// <param name="thermalImagePreviewDetails">The thermal image preview details.</param>
        /// <returns>boolean result</returns>
        public bool CreateMeasurementGroup(IMeasurement data,
        List<IThermalImageDetails> lstThermalImageDetails,
        List<IThermalImagePhotoNotes> lstPhotoNotes,
        IList<IThermalImageIRPhotoNotes> iRPhotoNotes,
        IList<IThermalImagePreviewDetails> thermalImagePreviewDetails)
        {
            // As with the update, this needs at least one header, and only the details of header
            // zero are sent as the detail list. An empty header collection throws before any
            // insert.
            var createResult = _dataAccessLayer.CreateMeasurement(
                data,
                data.MeasurementHeaders,
                data.MeasurementHeaders[0].MeasurementDetails,
                lstThermalImageDetails, lstPhotoNotes, iRPhotoNotes, thermalImagePreviewDetails);

            // This passes through the layer's result unchanged.
            if (createResult)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Retrieves all voice notes associated to the measurement group Id.
        /// </summary>
        /// <param name="measGroupId">The meas group identifier.</param>
        /// <returns>
        /// A collection of voice notes.
        /// </returns>
        private IList<IVoiceNote> GetAllVoiceNotesByGroup(string measGroupId)
        {
            // voiceNotes comes back through an out parameter and is used without a null check. If
            // the layer returns null, Count throws, and the caller's catch logs the error and
            // drops the remaining notes.
            _dataAccessLayer.RetriveAllVoiceNotesByGroupId(measGroupId, out var voiceNotes);

            // The list is sized from the raw count because each raw entry is turned into exactly
            // one model.
            var voiceNoteList = new List<IVoiceNote>(voiceNotes.Count);

            voiceNotes.ForEach(vn =>
            {
                // Each stored entry is deserialized into a concrete VoiceNote through
                // SerializationUtils. A single entry that fails to deserialize aborts the whole
                // group's voice notes, because the caller catches it.
                var voiceNote = SerializationUtils.LoadModel<VoiceNote>(vn);
                voiceNoteList.Add(voiceNote);
            });

            return voiceNoteList;
        }

        /// <summary>
        /// Retrieves all text notes associated to the measurement group Id.
        /// </summary>
        /// <param name="measGroupId">The meas group identifier.</param>
        /// <returns>
        /// A collection of text notes.
        /// </returns>
        private IList<ITextNote> GetAllTextNotesByGroup(string measGroupId)
        {
            return _dataAccessLayer.RetriveAllTextNotesByGroupId(measGroupId);
        }

        /// <summary>
        /// Retrieves all measurement tests associated to the measurement group Id.
        /// </summary>
        /// <param name="measGroupId">The meas group identifier.</param>
        /// <returns>
        /// A collection of measurement tests.
        /// </returns>
        private IList<IMeasurementTest> GetAllMeasurementTestsByGroup(string measGroupId)
        {
            // Same pattern as the voice notes: the out list is iterated without a null check.
            _dataAccessLayer.RetriveAllMeasurementTestsByGroupId(measGroupId, out var measurementTests);

            IList<IMeasurementTest> measurementTestList = new List<IMeasurementTest>();

            measurementTests.ForEach(mt =>
            {
                // Each raw entry is deserialized into a concrete MeasurementTest.
                var measT = SerializationUtils.LoadModel<MeasurementTest>(mt);
                measurementTestList.Add(measT);
            });

            return measurementTestList;
        }

        /// <summary>
        /// Loads the voice notes, text notes and measurement tests.
        /// </summary>
        /// <param name="measurement">The measurement.</param>
        private void LoadMeasurementGroupMiscInfosAsync(IMeasurement measurement)
        {
            try
            {
                // All three fetches finish before anything is added. A failure in any fetch
                // therefore leaves the measurement untouched rather than partly filled.
                var vn = GetAllVoiceNotesByGroup(measurement.MeasGroupId);

                var tn = GetAllTextNotesByGroup(measurement.MeasGroupId);

                var mtc = GetAllMeasurementTestsByGroup(measurement.MeasGroupId);

                // Voice notes go in first, then text notes, then tests. If an Add fails partway,
                // the earlier items stay attached while the rest are skipped.
                foreach (var voiceNote in vn)
                {
                    measurement.VoiceNotes.Add(voiceNote);
                }

                foreach (var textNote in tn)
                {
                    measurement.TextNotes.Add(textNote);
                }

                foreach (var measurementTest in mtc)
                {
                    measurement.MeasurementTests.Add(measurementTest);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed. The measurement goes on to the caller with
                // empty or partial notes and no sign of failure.
                ZenmeRexLogger.Logger.LogException("Exception in LoadMeasurementGroupMiscInfosAsync", ex);
            }
        }

        /// <summary>
        /// Loads the text notes for cnx
        /// </summary>
        /// <param name="measurement">The measurement.</param>
        private void LoadCnxMeasurementGroupTextNotesInfo(IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> measurement)
        {
            try
            {

                var textNotes = GetAllTextNotesByGroup(measurement.MeasurementGroupId);

                foreach (var textNote in textNotes)
                {
                    measurement.TextNotes.Add(textNote);
                }
            }
            catch (Exception ex)
            {
                // The logged label names a different method than this one. Searching the logs by
                // this method's name will not find these entries.
                ZenmeRexLogger.Logger.LogException("Exception in LoadCnxMeasurementGroupMiscInfosAsync", ex);
            }
        }
        /// <summary>
        /// Acoustic notes are looked up by the single AcousticMeasurementDetail id, not by the
        /// group id. A null AcousticMeasurementDetail throws here and is only logged by the catch
        /// below.
        /// </summary>
        private void LoadAcousticMeasurementGroupMiscInfoAsync(IAcousticMeasurementGroup measurementGroup)
        {
            try
            {
                // Both lookups run before either collection is changed, so a failed fetch leaves
                // the group as it was.
                IList<ITextNote> tn = GetAcousticTextNotes(measurementGroup.AcousticMeasurementDetail.MeasurementDetailId);
                IList<IPhotoNote> pn = GetAcousticPhotoNotes(measurementGroup.AcousticMeasurementDetail.MeasurementDetailId);
                
                foreach (var textNote in tn)
                {
                    measurementGroup.TextNotes.Add(textNote);
                }

                foreach (var photoNote in pn)
                {
                    measurementGroup.PhotoNotes.Add(photoNote);
                }
            }
            catch (Exception ex)
            {
                // The error is swallowed; the group is still returned to the caller without its
                // notes.
                ZenmeRexLogger.Logger.LogException("Exception in LoadAcousticMeasurementGroupMiscInfoAsync", ex);
            }
        }
        /// <summary>
        /// Get Acoustic text notes associaed with the group.
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        private IList<ITextNote> GetAcousticTextNotes(string detailId)
        {
            return _dataAccessLayer.GetAcousticTextNotes(detailId);
        }

        /// <summary>
        /// Gets the acoustic photo notes associated with the group.
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        private IList<IPhotoNote> GetAcousticPhotoNotes(string detailId)
        {
            return _dataAccessLayer.GetAcousticPhotoNotesByDetailId(detailId);
        }

        /// <summary>
        /// To RetrieveService last modified time
        /// </summary>
        /// <returns>Date time ticks</returns>
        public long GetServiceLastModifiedTime(string userid)
        {
            // Starts at 0 and is passed as out. If the layer does not write it, the caller
            // receives 0 ticks.
            var lastModified = default(long);
            // The bool result is discarded, so a failed read cannot be told apart from a stored
            // value of 0.
            _dataAccessLayer.RetriveServiceLastModifiedTime(userid, out lastModified);
            return lastModified;
        }

        /// <summary>
        /// to find the measurement group is available or not
        /// </summary>
        /// <param name="userid">user id</param>
        /// <param name="groupID">groupId</param>
        /// <returns>return true or false</returns>
        public bool IsMeasurementGroupAvailable(string userid, string groupID)
        {
            return _dataAccessLayer.IsMeasurementGroupAvailable(userid, groupID);
        }

        /// <summary>
        /// Determines whether [is measurement text note available] [the specified text note identifier].
        /// </summary>
        /// <param name="TextNoteId">The text note identifier.</param>
        /// <returns>bool result</returns>
        public bool IsMeasurementTextNoteAvailable(string TextNoteId)
        {
            return _dataAccessLayer.IsMeasurementTextNoteAvailable(TextNoteId);
        }

        /// <summary>
        /// To Set service last modified time
        /// </summary>
        /// <param name="userid">The user identifier.</param>
        /// <param name="lastModified">To time in ticks</param>
        /// <returns>
        /// <c>true</c> if the time was stored, <c>false</c> otherwise
        /// </returns>
        public bool SetServiceLastModifiedTime(string userid, long? lastModified)
        {
            // A null time short-circuits to false without touching the database. Only a non-null
            // value is written.
            return lastModified != null && _dataAccessLayer.SetServiceLastModifiedTime(userid, lastModified.Value);
        }

        /// <summary>
        /// Updates the measurement detail preview by identifier.
        /// </summary>
        /// <param name="detailId">The detail identifier.</param>
        /// <param name="previewBytes">The preview bytes.</param>
        /// <returns>bool result</returns>
        public bool UpdateMeasurementDetailPreviewById(string detailId, byte[] previewBytes)
        {
            // A null or zero-length preview returns false and is never written. This keeps an
            // existing preview from being overwritten with nothing.
            return (previewBytes != null && previewBytes.Length != 0) &&
                   _dataAccessLayer.UpdateMeasurementDetailPreviewById(detailId, previewBytes);
        }
        /// <summary>
        /// Gets the current logged in user email.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The email id of the user.</returns>
        public string GetCurrentLoggedUser(string key)
        {
            // Starts as an empty string and is passed as out. If the setting is absent and the
            // layer leaves it unchanged, an empty string comes back rather than null.
            var id = string.Empty;
            _dataAccessLayer.ReadSetting(key, out id);
            return id;
        }
        /// <summary>
        /// <see cref="ISyncStatusInformationDBControllor"/>
        /// </summary>
        /// <returns></returns>
        ISyncStatusInformation ISyncStatusInformationDBControllor.GetSyncStatusInformation(string userID, SyncStatusInfoDataType dataType)
        {
            return _syncStatusInfoDal.GetSyncStatusInformation(userID, dataType);
        }

        /// <summary>
        /// Update Sync Status
        /// </summary>
        /// <param name="data">ISyncStatusInformation</param>
        /// <returns>The result</returns>
        bool ISyncStatusInformationDBControllor.UpdateSyncStatusInformation(ISyncStatusInformation data)
        {
            // The layer returns the stored modification time, or null on failure. Only counts and
            // identity are sent; other changed fields of data are not written by this call.
            var modifiedTime = _syncStatusInfoDal.UpdateSyncStatusInformation(data.Id, data.UserId,
            data.TotalDataCount, data.DownloadedDataCount);
            // The in-memory object is updated only on success, so it stays in step with the row.
            if (modifiedTime != null)
                data.ModifiedTime = modifiedTime.Value;
            return modifiedTime != null;
        }

        /// <summary>
        /// Add the new sync status record
        /// </summary>
        /// <param name="data">ISyncstatus information</param>
        /// <returns>Result</returns>
        bool ISyncStatusInformationDBControllor.AddSyncStatusInformation(ISyncStatusInformation data)
        {
            // Both stamps use UTC and are set before the insert so the stored row carries them.
            // The two calls to UtcNow can differ by a few ticks.
            data.CreatedTime = DateTime.UtcNow;
            data.ModifiedTime = DateTime.UtcNow;
            var result = _syncStatusInfoDal.AddSyncStatusInformation(data);

            if (result)
            {
                // The new id is read back by user id and data type rather than returned from the
                // insert. If more than one row shares that pair, which one comes back is decided
                // by the layer.
                data.Id = GetSyncStatusInformationID(data);
            }

            return result;
        }

        /// <summary>
        /// To update the modified measurement offset
        /// </summary>
        /// <param name="offset">offset</param>
        /// <param name="userID">user id</param>
        /// <returns>true or false</returns>
        public bool UpdateModifiedMeasurementOffset(int offset, string userID)
        {
            return _syncStatusInfoDal.UpdateModifiedMeasurementOffset(offset, userID);
        }

        /// <summary>
        /// To get the modifird measurement offset
        /// </summary>
        /// <param name="userID">user id</param>
        /// <param name="syncStatusInfoDataType">data type</param>
        /// <param name="offset">modifird measurement offset</param>
        /// <returns>true is success or</returns>
        public bool GetUpdateModifiedMeasurementOffset(string userID, SyncStatusInfoDataType syncStatusInfoDataType, out int offset)
        {
            return _syncStatusInfoDal.GetUpdateModifiedMeasurementOffset(userID, syncStatusInfoDataType, out offset);
        }

        /// <summary>
        /// To update the load data progress status
        /// </summary>
        /// <param name="loadDataStatus">status</param>
        /// <param name="userID">user id</param>
        /// <returns>true is a sucess</returns>
        public bool UpdateLoadDataStatus(int loadDataStatus, string userID)
        {
            return _dataAccessLayer.UpdateLoadDataForSync(loadDataStatus, userID);
        }
        /// <summary>
        /// To update when any sync is in progess
        /// </summary>
        /// <param name="userID">user id</param>
        /// <param name="syncStatus">sync progress status</param>
        /// <returns>true id success</returns>
        public bool UpdateSyncInProgress(string userID, int syncStatus)
        {
            // The parameter order is swapped when calling the layer: status first, then user id.
            return _dataAccessLayer.UpdateSyncInProgress(syncStatus, userID);
        }

        /// <summary>
        /// Gets the local data status for header and detail.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>The local data status</returns>
        public LocalDataStatus GetLocalDataStatusId(string id, MeasurementTables tableName)
        {
            return _dataAccessLayer.GetLocalDataStatusById(id, tableName);
        }

        /// <summary>
        /// Gets the text note localdatastatus.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>
        /// local data status
        /// </returns>
        public LocalDataStatus GetTextNoteLocalDataStatusById(string id)
        {
            return _dataAccessLayer.GetTextNoteLocalDataStatusById(id);
        }
        /// <summary>
        /// Updates the local data status for header and detail.
        /// </summary>
        /// <param name="localDataStatus">local datastatus</param>
        /// <param name="groupId">groupId</param>
        /// <param name="headerId">headerId</param>
        /// <param name="detailId">detailId</param>
        /// <returns>boolean result</returns>
        public bool UpdateLocalDataStatus(int localDataStatus, string groupId, string headerId, string detailId)
        {
            return _dataAccessLayer.UpdateLocalDataStatus(localDataStatus, groupId, headerId, detailId);
        }

        /// <summary>
        /// Updates local data status for attached thermal image.
        /// </summary>
        /// <param name="isS3UploadRequired">is S3 upload required</param>
        /// <param name="id">The id of the measurement</param>
        /// <returns>boolean result</returns>
        public bool UpdateIsS3UploadRequired(bool isS3UploadRequired, string id)
        {
            return _dataAccessLayer.UpdateIsS3UploadRequired(isS3UploadRequired, id);
        }
        /// <summary>
        /// Updates the TextNote local data status.
        /// </summary>
        /// <param name="localDataStatus">local datastatus</param>
        /// <param name="id">textNote ID</param>
        /// <returns>boolean result</returns>
        public bool UpdateTextNoteLocalDataStatus(int localDataStatus, string id)
        {
            return _dataAccessLayer.UpdateTextNoteLocalDataStatus(localDataStatus, id);
        }
        /// <summary>
        /// Deletes the text note from database.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>boolean result</returns>
        public bool DeleteTextNoteFromDb(string id)
        {
            return _dataAccessLayer.DeleteTextNoteFromDb(id);
        }
        /// <summary>
        /// Gets the local date time.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>The measurement data modified date.</returns>
        public DateTime GetLocalDateTime(string id, MeasurementTables tableName)
        {
            return _dataAccessLayer.GetModifiedDateTimeFromTables(id, tableName);
        }

        /// <summary>
        /// Gets the textnote modified date by the identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>The textnote modified date.</returns>
        public DateTime GetTextNoteModifiedDateById(string id)
        {
            return _dataAccessLayer.GetTextNoteModifiedDateById(id);
        }

        /// <summary>
        /// This method gets the sync status information from DB.
        /// </summary>
        /// <param name="userID">The user identity</param>
        /// <param name="dataType">sync status info data type</param>
        /// <param name="taskType">cnx sync task type</param>
        /// <param name="dataStatusType">cnx data status type</param>
        /// <returns>Returns the Sync status information</returns>
        public ISyncStatusInformation RetrieveCnxSyncStatusInformation(string userID, SyncStatusInfoDataType dataType, TaskType taskType, DataStatusType dataStatusType)
        {
            return _syncStatusInfoDal.RetrieveCnxSyncStatusInformation(userID, dataType, taskType, dataStatusType);
        }

        /// <summary>
        /// This method addes the sync status information to the database.
        /// </summary>
        /// <param name="data">Sync Status information</param>
        /// <returns>Task done or not</returns>
        public bool AddCnxSyncStatusInformation(ISyncStatusInformation data)
        {
            // Unlike AddSyncStatusInformation, only CreatedTime is set here; ModifiedTime is left
            // as the caller supplied it.
            data.CreatedTime = DateTime.UtcNow;
            var result = _syncStatusInfoDal.AddCnxSyncStatusInformation(data);

            if (result)
            {
                // This uses the same user-and-data-type lookup for the id as the other add
                // methods.
                data.Id = GetSyncStatusInformationID(data);
            }

            return result;
        }

        /// <summary>
        /// Looks up a row id from UserId and DataType alone; task type and data status are not part
        /// of the key.
        /// </summary>
        private int GetSyncStatusInformationID(ISyncStatusInformation data)
        {
            return _syncStatusInfoDal.GetSyncStatusInformationID(data.UserId, data.DataType);
        }

        /// <summary>
        /// This method update the cnx sync info to the database.
        /// </summary>
        /// <param name="data">Cnx Sync info Object</param>
        /// <returns>Whetherthe task is done sucessfull or not</returns>
        public bool UpdateCnxSyncStatusInformation(ISyncStatusInformation data)
        {
            return _syncStatusInfoDal.UpdateCnxSyncStatusInformation(data);
        }

        /// <summary>
        /// Gets the local data status for cnx group headerand detail.
        /// </summary>
        /// <param name="groupid">groupId</param>
        /// <param name="headerId">headerId</param> 
        /// <param name="detailId">detailId</param>
        /// <returns>Local data  status</returns>
        public LocalDataStatus RetrieveCnxLocalDataStatusByGroupIdHeaderIdDetailId(string groupid, string headerId, string detailId)
        {
            return _dataAccessLayer.RetrieveCnxLocalDataStatusByGroupIdHeaderIdDetailId(groupid, headerId, detailId);
        }

        /// <summary>
        /// Updates local data status of cnx  Group, Header and Detail.
        /// </summary>
        /// <param name="localDataStatus">localDataStatus</param>
        /// <param name="groupId">groupId</param>
        /// <param name="headerId">headerId</param>
        /// <param name="detailId">detailId</param>
        /// <returns>true if update successfully updated</returns>
        public bool UpdateCnxGroupHeaderDetailLocalDatastatus(LocalDataStatus localDataStatus, string groupId, string headerId, string detailId)
        {
            return _dataAccessLayer.UpdateCnxGroupHeaderDetailLocalDatastatus(localDataStatus, groupId, headerId, detailId);
        }

        /// <summary>
        /// Update User token Related Properties
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="token">token</param>
        /// <param name="tokenTime">token validity time</param>
        /// <returns></returns>
        public bool UpdateUserTokenRelatedProperties(string userId, string token, DateTime tokenTime)
        {
            return _dataAccessLayer.UpdateUserTokenProperties(userId, token, tokenTime);
        }

        /// <summary>
        /// Gets asset id associated to the measurement
        /// </summary>
        /// <param name="id">measurementDetailId</param>
        /// <returns>
        /// associated asset Id
        /// </returns>
        public string GetAssetIdFromMeasurementDetail(string id)
        {
            return _dataAccessLayer.GetAssetIdFromMeasurementDetail(id);
        }

        /// <summary>
        /// Update Mapped Asset details in mesurement related Tables
        /// </summary>
        /// <param name="mappedAssetDetail">Mapped Asset Detail conatianing assetId and HierarchyAssetId</param>
        /// <returns></returns>
        public bool UpdateMappedAssetDetails(IMappedAssetDetail mappedAssetDetail)
        {
            return _dataAccessLayer.UpdateMappedAssetDetails(mappedAssetDetail);
        }

        /// <summary>
        /// This method reads the FenlaZa Patch table content
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="patchType">Patch Type</param>
        /// <returns>FenlaZa Patch table Entries</returns>
        public IList<IFenlaZaAssetMappingPatchModel> ReadFenlaZaPatchTableContent(string userId, FenlaZaPatchType patchType)
        {
            return _dataAccessLayer.ReadFenlaZaPatchTableEntries(userId, patchType);
        }

        /// <summary>
        /// This method deletes the FenlaZa Patch table content
        /// </summary>
        /// <param name="id">Table Entry Id</param>
        /// <returns>is deleted or not</returns>
        public bool DeleteFenlaZaPatchTableContent(int id)
        {
            return _dataAccessLayer.DeleteFenlaZaPatchTableEntry(id);
        }

        /// <summary>
        /// finds whether new measurements with valid acoustic and thermal data are available to upload
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="syncStatusInfoDataType">Represents the data type to upload</param>
        /// <returns>true if available else false</returns>
        public bool IsNewMeasurementsAvailableToUpload(string userId, SyncStatusInfoDataType syncStatusInfoDataType)
        {
            try
            {
                // Any exception is logged and reported as false, meaning nothing to upload. A
                // broken query therefore looks the same as an empty queue.
                return _dataAccessLayer.IsNewMeasurementsAvailableToUpload(userId, syncStatusInfoDataType);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in IsNewMeasurementsAvailableToUpload", ex);
                return false;
            }
        }

        /// <summary>
        /// finds whether new modified measurements with valid acoustic and thermal data are available to upload
        /// </summary>
        /// <param name="userId">User Id</param>
        /// <param name="syncStatusInfoDataType">Represents the data type to upload</param>
        /// <returns>true if available else false</returns>
        public bool IsModifiedMeasurementsAvailableToUpload(string userId, SyncStatusInfoDataType syncStatusInfoDataType)
        {
            try
            {
                // As with new measurements, an exception becomes false, so a failing check just
                // skips the upload pass.
                return _dataAccessLayer.IsModifiedMeasurementsAvailableToUpload(userId, syncStatusInfoDataType);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in IsModifiedMeasurementsAvailableToUpload", ex);
                return false;
            }
        }

        /// <summary>
        /// Gets whether EeVee measurement can be deleted
        /// </summary>
        /// <param name="groupId">GroupId of the measurement</param>
        /// <param name="headerId">headerId of the measurement</param>
        /// <param name="detailId">detailId of the measurement</param>
        /// <returns>is deleted or not</returns>
        public bool DeleteEeVeeMeasurement(string groupId, string headerId, string detailId)
        {
            return _dataAccessLayer.DeleteEeVeeMeasurement(groupId, headerId, detailId);
        }

        /// <summary>
        /// Ables to insert a measurements to related measurement's asset details table
        /// </summary>
        /// <param name="id">Measurement Id</param>
        /// <param name="measurementVariant">Measurement Variant</param>
        /// <param name="orgId">Organization Id</param>
        /// <returns>is inserted properly</returns>
        public bool InsertIntoMeasurementsRelatedAssetTable(string id, MeasurementTypeVariants measurementVariant, string orgId)
        {
            return _dataAccessLayer.InsertIntoMeasurementsRelatedAssetTable(id, measurementVariant, orgId);
        }

        /// <summary>
        /// Gets the Cnx Temperature Unit.
        /// </summary>
        public TemparatureUnit GetTempUnit(string userId)
        {
            // Defaults to 0 so the cast below still has a value if the lookup fails. The layer's
            // bool result is ignored.
            int tempUnit = 0;

            _dataAccessLayer.GetUserTemperatureUnit(userId, out tempUnit);

            // The int is cast with no range check. A stored value that is not defined in the enum
            // passes through as an undefined TemparatureUnit.
            return (TemparatureUnit)tempUnit;
        }

        /// <summary>
        /// Gets the thermal measurements with the local statuses.
        /// </summary>
        /// <param name="userAccountId">The user account identifier.</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="status">The status.</param>
        /// <param name="startElement">The start element.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="supportedMeasurementTypes">The supported Measurement types.</param>
        /// <returns>A List of measurements.</returns>
        public IList<IMeasurement> RetrieveModifiedMeasurementsByUserIdAndStatus(string userAccountId,
            SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {
            IList<IMeasurement> measurements;

            measurements = _dataAccessLayer.RetrieveModifiedMeasurementsByUserIdAndStatus(userAccountId, sortOrder, status,
            startElement, pageSize, supportedMeasurementTypes);

            // Null entries inside the page are skipped but stay in the returned list. A null list
            // from the layer would throw at the foreach.
            foreach (var measurement in measurements)
            {
                if (measurement != null)
                {
                    // Each measurement costs three further queries, so a page of 50 issues 150
                    // extra reads.
                    LoadMeasurementGroupMiscInfosAsync(measurement);
                }
            }

            return measurements;
        }

        /// <summary>
        /// Gets the thermal measurements with the local statuses.
        /// </summary>
        /// <param name="userAccountId">The user account identifier.</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="status">The status.</param>
        /// <param name="startElement">The start element.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="supportedMeasurementTypes">The supported Measurement types.</param>
        /// <returns>A List of measurements.</returns>
        public IList<IMeasurement> RetrieveNewMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder,
               LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {
            IList<IMeasurement> measurements;

            measurements = _dataAccessLayer.RetrieveNewMeasurementsByUserIdAndStatus(userAccountId, sortOrder, status, startElement,
                pageSize, supportedMeasurementTypes);

            foreach (var measurement in measurements)
            {
                if (measurement != null)
                {
                    LoadMeasurementGroupMiscInfosAsync(measurement);
                }
            }
            return measurements;
        }

        /// <summary>
        /// To update the retry count
        /// </summary>
        /// <param name="measurementDetailId">Measurement Detail Id</param>
        /// <param name="count">Retry Count</param>
        /// <returns>is updated or not</returns>
        public bool UpdateUploadRetryCount(string measurementDetailId, int count)
        {
            return _dataAccessLayer.UpdateUploadRetryCount(measurementDetailId, count);
        }

        /// <summary>
        /// Gets the cnx measurements with the local statuses.
        /// </summary>
        /// <param name="userAccountId">The user account identifier.</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="status">The status.</param>
        /// <param name="startElement">The start element.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>A list of cnx measurements </returns>
        public IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>>
            RetrieveModifiedCnxMeasurementsByUserIdAndStatus(
                string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement,
                int pageSize)
        {
            IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> measurements;

            measurements =
                _dataAccessLayer.RetrieveModifiedCnxMeasurementGroupsByUserIdAndStatus(userAccountId,
                    sortOrder, status, startElement, pageSize);

            // Cnx entries are not null-checked here, unlike the thermal and acoustic paths. A null
            // group throws and aborts the whole page.
            foreach (var measurement in measurements)
            {
                IList<IMeasurementHeader<IEeVeeMeasurementDetail>> meaHeaders =
                    _dataAccessLayer.RetrieveCnxMeasurementHeadersByGroupIdAndStatus(
                        measurement.MeasurementGroupId);


                // Text notes are loaded before the headers, but neither depends on the other.
                LoadCnxMeasurementGroupTextNotesInfo(measurement);

                // Headers are appended to any already on the group, and the loop below then visits
                // all of them, including any that were present before.
                foreach (var meaHeader in meaHeaders)
                {
                    measurement.MeasurementHeaders.Add(meaHeader);
                }

                foreach (var header in measurement.MeasurementHeaders)
                {
                    var mds = _dataAccessLayer.RetrieveCnxMeasurementDetailsByHeaderIdAndStatus(
                            header.MeasurementHeaderId);
                    // Each header gets exactly one detail, matching the count set next. A null
                    // detail would throw on the series reading access below.
                    header.MeasurementDetails.Add(mds);
                    // This is hard-set to 1 because exactly one detail is added per header. The
                    // value is assigned, so it does not accumulate over repeated calls.
                    header.MeasurementDetailCount = 1;
                    // The series reading is attached after the detail is added to the header, so
                    // it mutates the same object the header now holds.
                    mds.Measured_SeriesReading =
                        _dataAccessLayer.RetrieveCnxMeasurementDetailsSeriesReading(
                            mds.MeasurementDetailId);
                }
            }

            return measurements;
        }

        /// <summary>
        /// Gets the cnx measurements with the local statuses.
        /// </summary>
        /// <param name="userAccountId">The user account identifier.</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="status">The status.</param>
        /// <param name="startElement">The start element.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>A list of cnx measurements </returns>
        public IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveNewCnxMeasurementsByUserIdAndStatus
            (string userAccountId, 
            SortType sortOrder,
            LocalDataStatus status, int startElement, int pageSize)
        {
            IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> measurements;

            measurements = _dataAccessLayer.RetrieveNewCnxMeasurementsByUserIdAndStatus(userAccountId,
                    sortOrder, status, startElement, pageSize);
            
            // Same assembly as the modified cnx path: per group, one header query plus two queries
            // per header, and no null check on entries.
            foreach (var measurement in measurements)
            {
                IList<IMeasurementHeader<IEeVeeMeasurementDetail>> meaHeaders = _dataAccessLayer.RetrieveCnxMeasurementHeadersByGroupIdAndStatus(measurement.MeasurementGroupId);

                LoadCnxMeasurementGroupTextNotesInfo(measurement);

                foreach (var meaHeader in meaHeaders)
                {
                    measurement.MeasurementHeaders.Add(meaHeader);
                }

                foreach (var header in measurement.MeasurementHeaders)
                {
                    var mds = _dataAccessLayer.RetrieveCnxMeasurementDetailsByHeaderIdAndStatus(
                            header.MeasurementHeaderId);
                    // One detail per header; MeasurementDetailCount below is kept consistent with
                    // it.
                    header.MeasurementDetails.Add(mds);
                    header.MeasurementDetailCount = 1;
                    mds.Measured_SeriesReading = _dataAccessLayer.RetrieveCnxMeasurementDetailsSeriesReading(
                            mds.MeasurementDetailId);
                }
            }

            return measurements;
        }

        /// <summary>
        /// To update the Cxn measurements retry count
        /// </summary>
        /// <param name="measurementDetailId">Measurement Detail Id</param>
        /// <param name="count">Retry Count</param>
        /// <returns>is updated or not</returns>
        public bool UpdateCnxMeasurementUploadRetryCount(string measurementDetailId, int count)
        {
            return _dataAccessLayer.UpdateCnxMeasurementUploadRetryCount(measurementDetailId, count);
        }

        /// <summary>
        /// This method inserts into FSW skip list
        /// </summary>
        /// <param name="fswSkipLists">fswSkipLists list object</param>
        /// <returns>Whether insert command is passed or not</returns>
        public bool InsertIntoFswSkipTable(List<IFswSkipTable> fswSkipLists)
        {
            return _dataAccessLayer.InsertIntoFswSkipTable(fswSkipLists);
        }

        /// <summary>
        /// Deletes the from FSW skip table.
        /// </summary>
        /// <param name="fswSkipLists">fswSkipLists list object</param>
        /// <returns>Whether delete command is passed or not</returns>
        public bool DeleteFromFswSkipTable(List<IFswSkipTable> fswSkipLists)
        {
            return _dataAccessLayer.DeleteFromFswSkipTable(fswSkipLists);
        }

        /// <summary>
        /// Gets the name of the original.
        /// </summary>
        /// <param name="detailId">The detail identifier.</param>
        public string GetOriginalName(string detailId)
        {
            return _dataAccessLayer.GetOriginalName(detailId);
        }

        /// <summary>
        /// Determines whether [is given path with given identifier available] [the specified meas detail identifier].
        /// </summary>
        /// <param name="measDetailId">The meas detail identifier.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns><c>true</c> if [is given path with given identifier available] [the specified meas detail identifier]; otherwise, <c>false</c>.</returns>
        public bool CheckIfGivenPathWithGivenIdAvailable(string measDetailId, string filePath)
        {
            return _dataAccessLayer.CheckIfGivenPathWithGivenIdAvailable(measDetailId, filePath);
        }

        public bool IsMeasurementDetailAvailable(string userId, string detailId)
        {
            return _dataAccessLayer.IsMeasurementDetailAvailable(userId, detailId);
        }
        /// <summary>
        /// Determines whether [is gived meas file path with orignal name is present or not] [the specified file path].
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="originalName">The original name.</param>
        /// <returns><c>true</c> if [is gived meas file path with orignal name is present or not] [the specified file path]; otherwise, <c>false</c>.</returns>
        public bool CheckIfGIivenMeasFileFilePathAndOrignalNameIsPresent(string filePath, string originalName)
        {
            return _dataAccessLayer.CheckIfGIivenMeasFileFilePathAndOrignalNameIsPresent(filePath, originalName);
        }

        /// <summary>
        /// This method gets the userTemperature.
        /// </summary>
        /// <param name="userId">The user ID</param>
        public bool GetUserTemperature(string userId, out int temperature)
        {
            return _dataAccessLayer.GetUserTemperatureUnit(userId, out temperature);
        }

        /// <summary>
        /// This method gets the acoustic sync status information from DB.
        /// </summary>
        /// <param name="userID">The user identity</param>
        /// <param name="dataType">sync status info data type</param>
        /// <param name="taskType">acoustic sync task type</param>
        /// <param name="dataStatusType">acoustic data status type</param>
        /// <returns>Returns the Sync status information</returns>
        public ISyncStatusInformation GetAcousticSyncStatusInformation(string userID, SyncStatusInfoDataType dataType, TaskType taskType, DataStatusType dataStatusType)
        {
            return _syncStatusInfoDal.GetAcousticSyncStatusInformation(userID, dataType, taskType, dataStatusType);
        }

        /// <summary>
        /// This method addes the sync status information to the database.
        /// </summary>
        /// <param name="data">The sync status information</param>
        /// <returns>The task is done or not</returns>
        public bool AddAcousticSyncStatusInformation(ISyncStatusInformation data)
        {
            // As in the cnx add, only CreatedTime is stamped here.
            data.CreatedTime = DateTime.UtcNow;
            var result = _syncStatusInfoDal.AddAcousticSyncStatusInformation(data);

            if (result)
            {
                // The id is read back by user id and data type after a successful insert.
                data.Id = GetSyncStatusInformationID(data);
            }

            return result;
        }

        /// <summary>
        /// This method update the acoustic sync info to the database.
        /// </summary>
        /// <param name="data">The acoustic sync info object</param>
        /// <returns>Whetherthe task is done sucessfull or not</returns>
        public bool UpdateAcousticSyncStatusInformation(ISyncStatusInformation data)
        {
            return _syncStatusInfoDal.UpdateAcousticSyncStatusInformation(data);
        }

        /// <summary>
        /// Gets the new acoustic measurements by user identifier and status.
        /// </summary>
        /// <param name="userAccountId">The user account identifier.</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="status">The status.</param>
        /// <param name="startElement">The start element.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="supportedMeasurementTypes">The supported measurement types.</param>
        /// <returns>A list of new acoustic measurements.</returns>
        public IList<IAcousticMeasurementGroup> GetNewAcousticMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {
            var measurements = _dataAccessLayer.GetNewAcousticMeasurementsByUserIdAndStatus(userAccountId, sortOrder,
                status, startElement, pageSize, supportedMeasurementTypes);

            // Null entries are skipped but remain in the list. Each group costs two extra note
            // queries.
            foreach (var measurement in measurements)
            {
                if (measurement != null)
                {
                    LoadAcousticMeasurementGroupMiscInfoAsync(measurement);
                }
            }
            return measurements;
        }

        /// <summary>
        /// Gets the modified acoustic measurements by user identifier and status.
        /// </summary>
        /// <param name="userAccountId">The user account identifier.</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="status">The status.</param>
        /// <param name="startElement">The start element.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="supportedMeasurementTypes">The supported measurement types.</param>
        /// <returns>A list of modified acoustic measurements.</returns>
        public IList<IAcousticMeasurementGroup> GetModifiedAcousticMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {
            IList<IAcousticMeasurementGroup> measurements;

            measurements = _dataAccessLayer.GetModifiedAcousticMeasurementsByUserIdAndStatus(userAccountId, sortOrder, status,
            startElement, pageSize, supportedMeasurementTypes);

            // Same enrichment as the new acoustic path: errors are logged per group and do not
            // stop the page.
            foreach (var measurement in measurements)
            {
                if (measurement != null)
                {
                    LoadAcousticMeasurementGroupMiscInfoAsync(measurement);
                }
            }

            return measurements;
        }

        /// <summary>
        /// To update the Acoustic measurements retry count
        /// </summary>
        /// <param name="measurementDetailId">The measurement detail id.</param>
        /// <param name="count">Retry Count</param>
        /// <returns>is updated or not</returns>
        public bool UpdateAcousticMeasurementUploadRetryCount(string measurementDetailId, int count)
        {
            return _dataAccessLayer.UpdateAcousticMeasurementUploadRetryCount(measurementDetailId, count);
        }

        /// <summary>
        /// This method updates the is uplaod required status for the acoustic image
        /// </summary>
        /// <param name="isS3UploadRequired">is s3 upload required</param>
        /// <param name="id">measurement detail id</param>
        /// <returns>true if updated or false</returns>
        public bool UpdateIsAcousticMeasurementS3UploadRequired(bool isS3UploadRequired, string id)
        {
            return _dataAccessLayer.UpdateIsAcousticMeasurementS3UploadRequired(isS3UploadRequired, id);
        }

        /// <summary>
        /// Updates the local data status.
        /// </summary>
        /// <param name="localDataStatus">The local data status.</param>
        /// <param name="groupId">The group identifier.</param>
        /// <returns>true if update is success else false</returns>
        public bool UpdateLocalDataStatusForAcoustic(int localDataStatus, string groupId)
        {
            return _dataAccessLayer.UpdateLocalDataStatusForAcoustic(localDataStatus, groupId);
        }

        /// <summary>
        /// Gets the acoustic measurement detail preview by identifier.
        /// </summary>
        /// <param name="measDetailId">The meas detail identifier.</param>
        /// <returns>Measurement preview as byte array.</returns>
        public byte[] GetAcousticMeasurementDetailPreviewById(string measDetailId)
        {
            return _dataAccessLayer.GetAcousticMeasurementDetailPreviewByDetailId(measDetailId);
        }

        /// <summary>
        /// Determines whether [is acoustic measurement group available] [the specified user identifier].
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="groupId">The group identifier.</param>
        /// <returns>true if group is available else false</returns>
        public bool IsAcousticMeasurementGroupAvailable(string userId, string groupId)
        {
            return _dataAccessLayer.IsAcousticMeasurementGroupAvailable(userId, groupId);
        }

        /// <summary>
        /// Determines whether [is acoustic measurement detail available] [the specified user identifier].
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="detailId">The detail identifier.</param>
        /// <returns>true if detail is available else false</returns>
        public bool IsAcousticMeasurementDetailAvailable(string userId, string detailId)
        {
            return _dataAccessLayer.IsAcousticMeasurementDetailAvailable(userId, detailId);
        }

        /// <summary>
        /// Creates the measurement group for acoustic.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>true if creates a measurement group of acoustic variant else false</returns>
        public bool CreateMeasurementGroupForAcoustic(IAcousticMeasurementGroup data)
        {
            return _dataAccessLayer.CreateAcousticMeasurement(data);
        }

        /// <summary>
        /// Updates the measurement group for acoustic.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="fileRenamed">if set to <c>true</c> [file renamed].</param>
        /// <returns>true if updates the measurement group of acoustic variant else false</returns>
        public bool UpdateMeasurementGroupForAcoustic(IAcousticMeasurementGroup data, bool fileRenamed)
        {
            return _dataAccessLayer.UpdateMeasurementGroupForAcoustic(data, fileRenamed);
        }

        /// <summary>
        /// Updates the measurement detail preview by identifier for acoustic.
        /// </summary>
        /// <param name="detailId">The detail identifier.</param>
        /// <param name="previewBytes">The preview bytes.</param>
        /// <returns>true if the preview image updation for acoustic var is successful else false</returns>
        public bool UpdateMeasurementDetailPreviewByIdForAcoustic(string detailId, byte[] previewBytes)
        {
            // An empty or null preview returns false without a database call, the same guard as
            // the thermal preview update.
            return (previewBytes != null && previewBytes.Length != 0) && _dataAccessLayer.UpdateMeasurementDetailPreviewByIdForAcoustic(detailId, previewBytes);
        }

        /// <summary>
        /// Deletes the acoustic measurement from db by group identifier.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="measuremenDetailId">The measuremen detail identifier.</param>
        /// <returns>boolean value</returns>
        public bool DeleteAcousticMeasurementFromDbByGroupId(string groupId, string measuremenDetailId)
        {
            return _dataAccessLayer.DeleteAcousticMeasurementFromDb(groupId, measuremenDetailId);
        }

        /// <summary>
        /// Updates the delete status in local database by group id for acoustic.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <returns>true if delete status updation is successful else false</returns>
        public bool UpdateDeleteStatusInLocalDbByGroupIdForAcoustic(string groupId)
        {
            return _dataAccessLayer.UpdateDeleteStatusInDbForAcoustic(groupId);
        }

        /// <summary>
        /// Deletes the text note for acoustic from database.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>true if deletion is success else false</returns>
        public bool DeleteAcousticTextNoteFromDb(string id)
        {
            return _dataAccessLayer.DeleteAcousticTextNoteFromDb(id);
        }

        /// <summary>
        /// Gets the acoustic text note modified date by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Modified date time</returns>
        public DateTime GetAcousticTextNoteModifiedDateById(string id)
        {
            return _dataAccessLayer.GetAcousticTextNoteModifiedDateById(id);
        }

        /// <summary>
        /// Updates the Acoustic TextNote local data status.
        /// </summary>
        /// <param name="localDataStatus">local data status</param>
        /// <param name="id">measurement text note ID</param>
        /// <returns>true if update is success else false</returns>
        public bool UpdateAcousticTextNoteLocalDataStatus(int localDataStatus, string id)
        {
            return _dataAccessLayer.UpdateAcousticTextNoteLocalDataStatus(localDataStatus, id);
        }

        /// <summary>
        /// Deletes the acoustic photo note from database.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>True if deletion success else false</returns>
        public bool DeleteAcousticPhotoNoteFromDb(string id)
        {
            return _dataAccessLayer.DeleteAcousticPhotoNote(id);
        }

        /// <summary>
        /// Gets the acoustic photo note modified date by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Modified date of tphotonote</returns>
        public DateTime GetAcousticPhotoNoteModifiedDateById(string id)
        {
            return _dataAccessLayer.GetAcousticPhotoNoteModifiedDateById(id);
        }

        /// <summary>
        /// Updates the photo note local data status.
        /// </summary>
        /// <param name="localDataStatus">The local data status.</param>
        /// <param name="id">The identifier.</param>
        /// <returns>true if update is successful else false</returns>
        public bool UpdateAcousticPhotoNoteLocalDataStatus(int localDataStatus, string id)
        {
            return _dataAccessLayer.UpdateAcousticPhotoNoteLocalDataStatus(localDataStatus, id);
        }

        /// <summary>
        /// Gets the name of the orignal name for acoustic measuremnts.
        /// </summary>
        /// <param name="detailId">The detail identifier.</param>
        /// <returns>acoustic meas orignal name</returns>
        public string GetAcousticMeasurementOriginalName(string detailId)
        {
            return _dataAccessLayer.GetAcousticMeasurementOriginalName(detailId);
        }

        /// <summary>
        /// Determines whether [is gived acoustic meas file file path and orignal name is present] [the specified file path].
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>
        ///   <c>true</c> if [is gived acoustic meas file file path and orignal name is present] [the specified file path]; otherwise, <c>false</c>.
        /// </returns>
        public bool CheckIfGivenAcousticMeasFileFilePathAndOrignalNameIsPresent(string filePath)
        {
            return _dataAccessLayer.CheckIfGivenAcousticMeasFileFilePathAndOrignalNameIsPresent(filePath);
        }
    }
}
