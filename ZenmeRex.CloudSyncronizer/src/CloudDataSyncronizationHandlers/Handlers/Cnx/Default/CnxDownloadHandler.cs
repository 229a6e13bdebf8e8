using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Cnx.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Cnx.Default
{
    /// <summary>
    /// Cnx download handler class
    /// </summary>
    public class CnxDownloadHandler : BaseDownloadHandler, ICnxDownloadHandler
    {
        /// <summary>
        /// Stores cloud-downloaded Cnx measurements and their text notes in the local database.
        /// </summary>
        private readonly ICnxZenmeRexServiceClient _cnxZenmeRexServiceClient;

        /// <summary>
        /// Called on dispose
        /// </summary>
        protected override void OnDispose()
        {

        }

        private void ProcessMeasurementTextNote(ITextNote textNote)
        {
            if (textNote == null)
            {
                return;
            }

            // Check entry already available in db or not
            SaveCommandType saveCommandType;
            // A note without an ID is given a new one here and is then always inserted.
            if (IsMeasurementTextNoteAvailable(textNote))
            {
                saveCommandType = SaveCommandType.Update;
            }
            else
            {
                saveCommandType = SaveCommandType.Insert;
            }
            // Download handler can update status to true
            textNote.DataStatus = LocalDataStatus.Clean;

            bool retval = false;
            if (SaveCommandType.Insert == saveCommandType)
            {
                // Save data in local database
                retval = _cloudSyncDatabaseControllor.CreateMeasurementTextNote(textNote);
            }
            else if (CheckUpdateDataStatusRequired(textNote.TextNoteId))
            {
                retval = _cloudSyncDatabaseControllor.UpdateMeasurementTextNote(textNote);
            }
            if (retval)
            {
                ZenmeRexLogger.Logger.LogDebug("Create TextNote Done");
            }
        }

        private bool CheckUpdateDataStatusRequired(string textNoteId)
        {
            try
            {
                // need to check the local datastatus
                // If the local datastatus is "NOT REQUIRED" then only we can update the same data. Else we should not update data as this needs to be uploaded.
                if (_cloudSyncDatabaseControllor.GetTextNoteLocalDataStatusById(textNoteId) == LocalDataStatus.Clean)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CheckUpdateDataStatusRequired", ex);
                // If the status lookup fails, this returns true and the downloaded copy overwrites
                // the local one.
                return true;
            }
        }

        private bool IsMeasurementTextNoteAvailable(ITextNote textNote)
        {
            if (string.IsNullOrEmpty(textNote.TextNoteId))
            {
                // Create new ID
                textNote.TextNoteId = GetNewId();
                return false;
            }
            return _cloudSyncDatabaseControllor.IsMeasurementTextNoteAvailable(textNote.TextNoteId);
        }

        private bool CheckUpdateDataStatusRequired(IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> data)
        {
            try
            {
                string measurementHeaderId = string.Empty, measurementDetailId = string.Empty;
                var measurementHeaders = data.MeasurementHeaders;

                // Empty header or detail lists leave the IDs as empty strings for the status
                // lookup instead of throwing.
                if (measurementHeaders.Count > 0)
                {
                    measurementHeaderId = measurementHeaders[0].MeasurementHeaderId;
                    var measurementDetails = measurementHeaders[0].MeasurementDetails;

                    if (measurementDetails.Count > 0)
                    {
                        measurementDetailId = measurementDetails[0].MeasurementDetailId;
                    }
                }

                // need to check the local datastatus
                // If the local datastatus is "NOT REQUIRED" then only we can update the same data. Else we should not update data as this needs to be uploaded.
                if (_cloudSyncDatabaseControllor.RetrieveCnxLocalDataStatusByGroupIdHeaderIdDetailId(data.MeasurementGroupId, measurementHeaderId, measurementDetailId) == LocalDataStatus.Clean)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CheckUpdateDataStatusRequired", ex);
                // As with notes, a failed lookup allows the overwrite.
                return true;
            }
        }

        /// <summary>
        /// Download associated assets for measurements
        /// </summary>
        /// <param name="assetId"></param>
        private void DownloadAssociatedAssetsForMeasurements(string assetId)
        {
            _cloudSyncDatabaseControllor.InsertIntoMeasurementsRelatedAssetTable(assetId, MeasurementTypeVariants.Cnx, _cnxZenmeRexServiceClient.CurrentUserOrganizationId);
        }

        /// <summary>
        /// Check whether the measurementGroup is available
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        private bool IsMeasurementGroupAvailable(string userId, IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> group)
        {
            if (string.IsNullOrEmpty(group.MeasurementGroupId))
            {
                // Create new ID
                group.MeasurementGroupId = GetNewId();
                return false;
            }
            return _cloudSyncDatabaseControllor.IsMeasurementGroupAvailable(userId, group.MeasurementGroupId);
        }

        /// <summary>
        /// Handler constructor
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="cloudSyncDatabaseControllor"></param>
        /// <param name="dataconverter"></param>
        /// <param name="cnxZenmeRexServiceClient"></param>
        public CnxDownloadHandler(CancellationToken cancellationToken, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor, IDataConverter dataconverter,
            ICnxZenmeRexServiceClient cnxZenmeRexServiceClient) : base(cancellationToken, cloudSyncDatabaseControllor, dataconverter)
        {
            _cancellationToken = cancellationToken;
            _cnxZenmeRexServiceClient = cnxZenmeRexServiceClient;
        }

        /// <summary>
        /// Process Measurements handler to save to local database
        /// </summary>
        /// <param name="measurementDtos"></param>
        public override void ProcessDownloadMeasurements(IList<MeasurementDto> measurementDtos)
        {
            // Null DTOs and failed conversions are skipped. An exception affects only the current
            // measurement and is logged, then the loop continues.
            foreach (MeasurementDto measurementDto in measurementDtos)
            {
                if (measurementDto != null)
                {
                    var measurement = _dataconverter.ConvertFromDtoGeneric(measurementDto);
                    if (measurement != null)
                    {
                        try
                        {
                            // Assumes at least one header and one detail; otherwise the index
                            // throws and is caught below.
                            var measurementHeader = measurement.MeasurementHeaders[0];
                            var measurementDetail = measurementHeader.MeasurementDetails[0];
                            // download handler can update status to true
                            measurement.DataStatus = LocalDataStatus.Clean;
                            measurementHeader.DataStatus = LocalDataStatus.Clean;
                            measurementDetail.DataStatus = LocalDataStatus.Clean;

                            // Check whether existing used or creating new one
                            bool isAvaialble = IsMeasurementGroupAvailable(_cnxZenmeRexServiceClient.CurrentUserId, measurement);

                            // Check entry already available in db or not
                            SaveCommandType saveCommandType;
                            if (isAvaialble)
                            {
                                saveCommandType = SaveCommandType.Update;
                            }
                            else
                            {
                                saveCommandType = SaveCommandType.Insert;
                            }

                            // The asset link is recorded before the delete check, so it is
                            // recorded even for deleted or skipped groups.
                            if (!string.IsNullOrEmpty(measurementHeader.AssetId))
                            {
                                DownloadAssociatedAssetsForMeasurements(measurementHeader.AssetId);
                            }

                            bool retVal = false;
                            // Check whether measurement is in deleted mode
                            if (measurement.ObjectStatus == ObjectStatus.Deleted)
                            {
                                // A cloud delete for a group that was never stored locally is
                                // ignored. For a stored group, the rows are deleted without
                                // checking for pending local changes.
                                if (!isAvaialble)
                                {
                                    // the measurement group is not availbale in local db, so no need to process this further. Need to shift to next group
                                    continue;
                                }
                                else
                                {
                                    _cloudSyncDatabaseControllor.DeleteEeVeeMeasurement(measurement.MeasurementGroupId, measurementHeader.MeasurementHeaderId, measurementDetail.MeasurementDetailId);
                                    // next measurement group
                                    continue;
                                }
                            }

                            if (SaveCommandType.Insert == saveCommandType)
                            {
                                // Save data in local database
                                retVal = _cloudSyncDatabaseControllor.CreateCnxMeasurementGroup(measurement);
                            }
                            else if (CheckUpdateDataStatusRequired(measurement))
                            {
                                retVal = _cloudSyncDatabaseControllor.UpdateCnxMeasurementGroup(measurement);
                            }

                            // Notes are saved only when the group itself was saved. A group
                            // skipped because of pending local changes keeps its local notes
                            // untouched.
                            if (retVal)
                            {
                                if (measurement.TextNotes.Any())
                                {
                                    foreach (ITextNote data in measurement.TextNotes)
                                    {
                                        ProcessMeasurementTextNote(data);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ZenmeRexLogger.Logger.LogException(String.Empty, ex);
                        }
                    }
                }
            }
        }
    }
}
