/*
 * Uploads locally changed EeVee measurement groups to the Cnx service and then reconciles local
 * sync state. ProcessUploadMeasurements walks the list, stopping on cancellation or lost
 * connectivity, converts each group to a MeasurementDto and collects its non-clean text notes.
 * ProcessMeasurement takes the first header and first detail, and ProcessInsertOrUpdate picks
 * insert, edit or delete from their statuses. After an OK response, text notes are reconciled and
 * the group, header and detail are marked Clean or Modified by comparing timestamps. A failure
 * either clears the stored user token or increments the detail's upload retry count, while success
 * resets that count to zero.
 */
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Cnx.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.ModelEntities.BaseMeasurementData;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Cnx.Default
{
    /// <summary>
    /// The Cnx upload handler.
    /// </summary>
    public class CnxUploadHandler : BaseUploadHandler<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>>, ICnxUploadHandler<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>>
    {
        #region Private members
        /// <summary>
        /// Used for every server call here; its CurrentUserId identifies whose token is cleared
        /// when the server reports an invalid token.
        /// </summary>
        private readonly ICnxZenmeRexServiceClient _cnxZenmeRexServiceClient;
        #endregion

        #region construct
        /// <summary>
        /// Initializes a new instance of the <see cref="CnxUploadHandler"/> class.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        /// <param name="cloudSyncDatabaseControllor">
        /// _cloudSyncDatabaseControllor.
        /// </param>
        public CnxUploadHandler(CancellationToken cancellationToken, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor, IDataConverter dataconverter, ICnxZenmeRexServiceClient cnxZenmeRexServiceClient)
            : base(cancellationToken, cloudSyncDatabaseControllor, dataconverter)
        {
            _cnxZenmeRexServiceClient = cnxZenmeRexServiceClient;
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// The on dispose.
        /// </summary>
        protected override void OnDispose()
        {
        }
        #endregion

        #region Private methods/validations  

        /// <summary>
        /// Returns true only when the server accepted the change and the local state update also
        /// succeeded. Only element 0 of the headers and of the details is used, so a group with
        /// several headers or details is handled through its first pair.
        /// </summary>
        private bool ProcessMeasurement(IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> data, MeasurementDto dto, IList<ITextNote> changedTextNoteList)
        {
            MeasurementGroupResponseDto result = null;
            IMeasurementHeader<IEeVeeMeasurementDetail> header = null;
            IEeVeeMeasurementDetail eeVeeMeasurementDetail = null;

            // An empty headers or details list throws here; it is logged and reported as failure
            // without touching the retry count, because no detail is available to update.
            try
            {
                header = data.MeasurementHeaders[0];
                eeVeeMeasurementDetail = header.MeasurementDetails[0];
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ProcessMeasurement ", ex);
                return false;
            }
            // result is passed by ref so the server response, which stays null on the delete path
            // or when nothing was sent, is available below to detect token expiry.
            var isSucceeded = ProcessInsertOrUpdate(data, dto, changedTextNoteList, ref result, header, eeVeeMeasurementDetail);

            //check token expired   
            if (!isSucceeded)
            {
                // An invalid token clears the user's token fields (null token, DateTime.MinValue)
                // and leaves the retry count unchanged, so this failure is not counted against the
                // measurement.
                if (IsTokenExpired(result))
                {
                    /*Reset Token*/
                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(_cnxZenmeRexServiceClient.CurrentUserId, null, DateTime.MinValue);
                    return isSucceeded;
                }
                // Any other failure, including a detail whose status matches neither branch,
                // increments the retry count, e.g. a count of 2 becomes 3.
                _cloudSyncDatabaseControllor.UpdateCnxMeasurementUploadRetryCount(eeVeeMeasurementDetail.MeasurementDetailId, eeVeeMeasurementDetail.UploadRetryCount + 1);
                return isSucceeded;
            }
            // Success resets the retry count to 0.
            _cloudSyncDatabaseControllor.UpdateCnxMeasurementUploadRetryCount(eeVeeMeasurementDetail.MeasurementDetailId, 0);
            return isSucceeded;
        }

        /// <summary>
        /// A detail with status New is always inserted, even if the group is marked Deleted.
        /// Otherwise, if any of group, header or detail is Modified, a Deleted group is removed on
        /// the server and locally, and any other group is edited. In every remaining case nothing
        /// is sent and false is returned.
        /// </summary>
        private bool ProcessInsertOrUpdate(IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> data, MeasurementDto dto, IList<ITextNote> changedTextNoteList, ref MeasurementGroupResponseDto result, IMeasurementHeader<IEeVeeMeasurementDetail> header, IEeVeeMeasurementDetail eeVeeMeasurementDetail)
        {
            var isSucceded = false;
            if (eeVeeMeasurementDetail.DataStatus == LocalDataStatus.New)
            {
                result = _cnxZenmeRexServiceClient.InsertMeasurementGroup_SC(dto, true);
                isSucceded = CheckMeasurementProcessResult(data.MeasurementGroupId, header.MeasurementHeaderId, eeVeeMeasurementDetail.MeasurementDetailId,
                    header.ModifiedDate, changedTextNoteList, result);
            }
            else if (data.DataStatus == LocalDataStatus.Modified || header.DataStatus == LocalDataStatus.Modified || eeVeeMeasurementDetail.DataStatus == LocalDataStatus.Modified)
            {
                // The delete path leaves result null, so the caller treats any delete failure as a
                // retry rather than a token reset.
                if (data.ObjectStatus == ObjectStatus.Deleted)
                {
                    isSucceded = ProcessDeleteMeasurements(data.MeasurementGroupId, header.MeasurementHeaderId, eeVeeMeasurementDetail.MeasurementDetailId);
                }
                else
                {
                    result = _cnxZenmeRexServiceClient.EditMeasurementGroup_SC(dto, true);
                    isSucceded = CheckMeasurementProcessResult(data.MeasurementGroupId, header.MeasurementHeaderId, eeVeeMeasurementDetail.MeasurementDetailId,
                        header.ModifiedDate, changedTextNoteList, result);
                }
            }
            return isSucceded;
        }

        /// <summary>
        /// Text notes are handled and local status updated only when the HTTP status is OK;
        /// otherwise false. The text-note outcome does not affect the returned value.
        /// </summary>
        private bool CheckMeasurementProcessResult(string groupId, string headerId, string detailId, DateTime modifiedDate, IList<ITextNote> changedTextNoteList,
            MeasurementGroupResponseDto result)
        {
            var isSucceded = false;
            if (IsReponseOk(result))
            {
                if (changedTextNoteList != null && changedTextNoteList.Count > 0)
                {
                    HandleTextNoteData(changedTextNoteList);
                }
                isSucceded = UpdateLocalDataStatus(groupId, headerId, detailId, modifiedDate);
            }
            return isSucceded;
        }

        /// <summary>
        /// Compares the header's stored modified date with the date the upload was built from. If
        /// the stored date is earlier or equal, all three rows become Clean. If it is later, e.g.
        /// stored 10:05 against uploaded 10:00, they are set to Modified and so stay pending.
        /// Exceptions are logged and give false.
        /// </summary>
        private bool UpdateLocalDataStatus(string groupId, string headerId, string detailId, DateTime modifiedDate)
        {
            try
            {
                var localmodifieddate = _cloudSyncDatabaseControllor.GetLocalDateTime(headerId, MeasurementTables.MeasurementHeaders);
                var remotemodifieddate = modifiedDate;

                if (DateTime.Compare(localmodifieddate, remotemodifieddate) <= 0)
                {
                    return _cloudSyncDatabaseControllor.UpdateCnxGroupHeaderDetailLocalDatastatus(LocalDataStatus.Clean, groupId, headerId, detailId);
                }
                return _cloudSyncDatabaseControllor.UpdateCnxGroupHeaderDetailLocalDatastatus(LocalDataStatus.Modified, groupId, headerId, detailId);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Exception in UpdateLocalDataStatus", e);
            }

            return false;
        }

        /// <summary>
        /// Deleted notes go first: each is deleted on the server and removed from the db only if
        /// the server responds OK, so a failed deletion leaves the note in the db.
        /// </summary>
        private void HandleTextNoteData(IList<ITextNote> changedTextNoteList)
        {
            //Process delete first. Because edit can include delete data for that group/header/detail
            var deletedStatusTextNotes = changedTextNoteList.Where(x => x.ObjectStatus == ObjectStatus.Deleted).ToList();
            foreach (var data in deletedStatusTextNotes)
            {
                var deleteResultDto = _cnxZenmeRexServiceClient.DeleteTextNote(data.TextNoteId);
                if (IsReponseOk(deleteResultDto))
                {
                    _cloudSyncDatabaseControllor.DeleteTextNoteFromDb(data.TextNoteId);
                }
            }
            // Notes are excluded by id when they were marked Deleted, whether or not their server
            // delete succeeded, so only the non-deleted notes are reconciled here.
            var rest = changedTextNoteList.Where(x => !deletedStatusTextNotes.Any(y => y.TextNoteId == x.TextNoteId)).ToList();
            foreach (var note in rest)
            {
                UpdateTextNoteLocalDataStatus(note);
            }
        }

        /// <summary>
        /// Applies the same timestamp rule as UpdateLocalDataStatus to one note. A db date earlier
        /// than or equal to the note's in-memory ModifiedDate gives Clean, and a later one gives
        /// Modified. Exceptions are logged and swallowed, leaving the status as it was.
        /// </summary>
        private void UpdateTextNoteLocalDataStatus(ITextNote data)
        {
            try
            {
                var localmodifieddate = _cloudSyncDatabaseControllor.GetTextNoteModifiedDateById(data.TextNoteId);
                var remotemodifieddate = data.ModifiedDate;

                if (DateTime.Compare(localmodifieddate, remotemodifieddate) <= 0)
                {
                    _cloudSyncDatabaseControllor.UpdateTextNoteLocalDataStatus((int)LocalDataStatus.Clean, data.TextNoteId);
                }
                else
                {
                    _cloudSyncDatabaseControllor.UpdateTextNoteLocalDataStatus((int)LocalDataStatus.Modified, data.TextNoteId);
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Exception in UpdateLocalDataStatus", e);
            }
        }

        /// <summary>
        /// The server delete takes the group id only. The local group, header and detail rows are
        /// removed only after an OK response, and the db call's result is returned.
        /// </summary>
        private bool ProcessDeleteMeasurements(string groupId, string headerId, string detailId)
        {
            var response = _cnxZenmeRexServiceClient.DeleteMeasurementGroup_SC(groupId);
            if (!IsReponseOk(response))
            {
                return false;
            }
            return _cloudSyncDatabaseControllor.DeleteEeVeeMeasurement(groupId, headerId, detailId);
        }

        #endregion

        #region Public methods/functions

        /// <summary>
        /// The process upload measurements.
        /// </summary>
        /// <param name="measurements">
        /// The measurements.
        /// EeVee Measurement Group collection which needs to be uploaded to the server.
        /// </param>
        /// <returns>The number of Cnx measurements that have been processed=succeeded in updating to the server.</returns>
        public override int ProcessUploadMeasurements(IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> measurements)
        {
            // Counts only groups for which ProcessMeasurement returned true; null entries are
            // skipped without being counted.
            int processedItemCount = 0;
            foreach (var item in measurements)
            {
                if (item == null)
                {
                    continue;
                }

                // Cancellation and loss of connectivity both end the loop, so the returned count
                // covers only items handled before stopping, and the remaining items are not
                // attempted.
                if (_cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                if (!_internetConnectivityService.IsInternetConnected)
                {
                    break;
                }

                var dto = _dataconverter.ConvertCnxMeasurementToMeasurementDtoWithHeaderAndDetails(item, true);

                // Only notes whose status is not Clean are passed on. They are collected before
                // the upload, so reconciliation works on the note set as it was at upload time.
                var changedTextNoteList = item.TextNotes.Where(x => x.DataStatus != LocalDataStatus.Clean).ToList();

                if (ProcessMeasurement(item, dto, changedTextNoteList))
                {
                    processedItemCount++;
                }
            }
            return processedItemCount;
        }
        #endregion Public methods/functions
    }
}
