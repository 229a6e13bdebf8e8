/*
 * Writes thermal preview rows and acoustic measurement records to a SQLite database as part of the
 * DataManager data-access class. It covers inserts and updates for previews and sync-status rows,
 * field updates on acoustic groups, details and notes, soft-delete flags, and hard deletes for one
 * or many measurements. Every method hands a caller-supplied SQLiteCommand to QueryDatabase with a
 * callback that binds any named parameters, sets CommandText and runs ExecuteNonQuery, so the
 * connection and any transaction come from the caller. Multi-step methods reuse that one command
 * for several statements in turn, and the outcome of the detail-table statement decides whether
 * note rows are touched. Bulk methods write their ids into IN lists through AppendIds instead of
 * binding each id.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.Linq;
using Newtonsoft.Json;
using System.Text;
using ZenmeRex.Logger;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataManager : IDataManager
    {
        #region ThermalDetailPreview

        #region ThermalPreviewDetails

        /// <summary>
        /// Inserts one ThermalImagePreviewDetails row holding the three unit previews, their
        /// with-scale variants and the visible-light image, keyed by both the preview id and the
        /// owning measurement detail id; the method returns QueryDatabase's bool, which the
        /// callback feeds with ExecuteNonQuery's result.
        /// </summary>
        public bool CreateThermalImagePreviewDetails(SQLiteCommand cmd, IThermalImagePreviewDetails thermalImagePreviewDetails)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@PreviewDetailId", thermalImagePreviewDetails.PreviewDetailId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", thermalImagePreviewDetails.MeasurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@CelsiusPreview", thermalImagePreviewDetails.CelsiusPreview));
                query.Parameters.Add(new SQLiteParameter("@FahrenheitPreview", thermalImagePreviewDetails.FahrenheitPreview));
                query.Parameters.Add(new SQLiteParameter("@KelvinPreview", thermalImagePreviewDetails.KelvinPreview));
                query.Parameters.Add(new SQLiteParameter("@CelsiusPreviewWithScale", thermalImagePreviewDetails.CelsiusPreviewWithScale));
                query.Parameters.Add(new SQLiteParameter("@KelvinPreviewWithScale", thermalImagePreviewDetails.KelvinPreviewWithScale));
                query.Parameters.Add(new SQLiteParameter("@FahrenheitPreviewWithScale", thermalImagePreviewDetails.FahrenheitPreviewWithScale));
                query.Parameters.Add(new SQLiteParameter("@VisibleLightImage", thermalImagePreviewDetails.VisibleLightImage));

                // The column list and the VALUES list must stay in the same order, column for
                // column; the \r\n sequences only break the SQL text across lines and do not
                // change the statement.
                query.CommandText = "INSERT INTO ThermalImagePreviewDetails (PreviewDetailId, MeasurementDetailId, CelsiusPreview,FahrenheitPreview,KelvinPreview,CelsiusPreviewWithScale,KelvinPreviewWithScale,\r\n                                     FahrenheitPreviewWithScale,VisibleLightImage) \r\n                                    VALUES (@PreviewDetailId, @MeasurementDetailId, @CelsiusPreview,@FahrenheitPreview,@KelvinPreview,@CelsiusPreviewWithScale,@KelvinPreviewWithScale,@FahrenheitPreviewWithScale,\r\n                                    @VisibleLightImage)";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Rewrites all seven image columns of the preview row that belongs to the given
        /// measurement detail; PreviewDetailId is neither bound nor changed, so the row is found by
        /// MeasurementDetailId alone and any row sharing that id is overwritten.
        /// </summary>
        public bool UpdateThermalImagePreviewDetails(SQLiteCommand cmd, IThermalImagePreviewDetails thermalImagePreviewDetails)
        {
            return QueryDatabase(cmd, query =>
            {

                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", thermalImagePreviewDetails.MeasurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@CelsiusPreview", thermalImagePreviewDetails.CelsiusPreview));
                query.Parameters.Add(new SQLiteParameter("@FahrenheitPreview", thermalImagePreviewDetails.FahrenheitPreview));
                query.Parameters.Add(new SQLiteParameter("@KelvinPreview", thermalImagePreviewDetails.KelvinPreview));
                query.Parameters.Add(new SQLiteParameter("@CelsiusPreviewWithScale", thermalImagePreviewDetails.CelsiusPreviewWithScale));
                query.Parameters.Add(new SQLiteParameter("@FahrenheitPreviewWithScale", thermalImagePreviewDetails.FahrenheitPreviewWithScale));
                query.Parameters.Add(new SQLiteParameter("@KelvinPreviewWithScale", thermalImagePreviewDetails.KelvinPreviewWithScale));
                query.Parameters.Add(new SQLiteParameter("@VisibleLightImage", thermalImagePreviewDetails.VisibleLightImage));

                // The parameter order above differs from the SET list, which does not matter
                // because the named parameters are matched by name.
                query.CommandText = "UPDATE ThermalImagePreviewDetails SET CelsiusPreview=@CelsiusPreview, FahrenheitPreview=@FahrenheitPreview, KelvinPreview=@KelvinPreview, \r\n                CelsiusPreviewWithScale=@CelsiusPreviewWithScale,FahrenheitPreviewWithScale=@FahrenheitPreviewWithScale,KelvinPreviewWithScale=@KelvinPreviewWithScale,VisibleLightImage=@VisibleLightImage WHERE MeasurementDetailId =@MeasurementDetailId";
                return ExecuteNonQuery(query);
            });
        }

        #endregion ThermalPreviewDetails

        #endregion ThermalDetailPreview

        #region Indvidual Methods for Acoustic


        /// <summary>
        /// Inserts a sync-status row for one user, data type, task type and data-status type; the
        /// enum values are cast to int so they are stored as numbers. Both timestamps come from the
        /// passed object, and any exception thrown while building or running the insert is logged
        /// under the method name and turned into false.
        /// </summary>
        public bool AddAcousticSyncStatusInformation(SQLiteCommand cmd, ISyncStatusInformation data)
        {
            try
            {
                QueryDatabase(cmd, query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@UserID", data.UserId));
                    query.Parameters.Add(new SQLiteParameter("@TotalDataCount", data.TotalDataCount));
                    query.Parameters.Add(new SQLiteParameter("@DownloadedDataCount", data.DownloadedDataCount));
                    query.Parameters.Add(new SQLiteParameter("@DataType", (int)data.DataType));
                    query.Parameters.Add(new SQLiteParameter("@CreatedTime", data.CreatedTime));
                    query.Parameters.Add(new SQLiteParameter("@ModifiedTime", data.ModifiedTime));
                    query.Parameters.Add(new SQLiteParameter("@taskType", (int)data.TaskType));
                    query.Parameters.Add(new SQLiteParameter("@dataStatusType", (int)data.DataStatusType));

                    query.CommandText = "INSERT INTO SyncStatusInformation (UserID, TotalDataCount, DownloadedDataCount, DataType, \r\n                                        CreatedTime, ModifiedTime, taskType, dataStatusType)\r\n                                        VALUES (@UserID, @TotalDataCount, @DownloadedDataCount, @DataType, @CreatedTime, @ModifiedTime,\r\n                                        @taskType, @dataStatusType)";

                    return ExecuteNonQuery(query);
                });
                return true;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("AddAcousticSyncStatusInformation", ex);
                return false;
            }
        }

        /// <summary>
        /// Refreshes the two counts and the modified time of an existing sync-status row; the other
        /// columns are only used to find it. The data type filter is pinned to Acoustic instead of
        /// being read from data, so a row whose stored DataType differs is left alone even when its
        /// ID matches. An exception is logged under the method name and mapped to false.
        /// </summary>
        public bool UpdateAcousticSyncStatusInformation(SQLiteCommand cmd, ISyncStatusInformation data)
        {
            try
            {
                bool updated = QueryDatabase(cmd, query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@ID", data.Id));
                    query.Parameters.Add(new SQLiteParameter("@UserID", data.UserId));
                    query.Parameters.Add(new SQLiteParameter("@TotalDataCount", data.TotalDataCount));
                    query.Parameters.Add(new SQLiteParameter("@ModifiedTime", data.ModifiedTime));
                    query.Parameters.Add(new SQLiteParameter("@DownloadedDataCount", data.DownloadedDataCount));
                    query.Parameters.Add(new SQLiteParameter("@DataType", (int)SyncStatusInfoDataType.Acoustic));
                    query.Parameters.Add(new SQLiteParameter("@taskType", (int)data.TaskType));
                    query.Parameters.Add(new SQLiteParameter("@dataStatusType", (int)data.DataStatusType));

                    // If any filter value differs from the stored row, the update affects zero
                    // rows and false is returned.
                    query.CommandText = "UPDATE SyncStatusInformation SET TotalDataCount =  @TotalDataCount, \r\n                        ModifiedTime = @ModifiedTime, DownloadedDataCount = @DownloadedDataCount WHERE ID=@ID AND UserID=@UserID\r\n                        and DataType=@DataType and taskType=@taskType and dataStatusType=@dataStatusType ";
                    return ExecuteNonQuery(query);
                });
                return updated;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("UpdateAcousticSyncStatusInformation", ex);
                return false;
            }
        }

        /// <summary>
        /// Sets the upload retry counter of one acoustic detail row to the given count; the value
        /// is stored as passed, so any increment has to be computed by the caller.
        /// </summary>
        public bool UpdateAcousticMeasurementUploadRetryCount(SQLiteCommand cmd, string measurementDetailId, int count)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@UploadRetryCount", count));
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measurementDetailId));

                query.CommandText = "UPDATE AcousticMeasurementDetail SET UploadRetryCount=@UploadRetryCount WHERE AcousticMeasurementDetailId=@MeasurementDetailId";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Stores whether the acoustic detail row still needs an S3 upload; the bool is bound as
        /// given and id is matched against AcousticMeasurementDetailId.
        /// </summary>
        public bool UpdateIsAcousticMeasurementS3UploadRequired(SQLiteCommand cmd, bool status, string id)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@IsS3UploadRequired", status));
                query.Parameters.Add(new SQLiteParameter("@Id", id));

                query.CommandText = "UPDATE AcousticMeasurementDetail SET IsS3UploadRequired=@IsS3UploadRequired WHERE AcousticMeasurementDetailId=@Id";

                return ExecuteNonQuery(query);
            });
        }


        /// <summary>
        /// Writes a raw integer into DataStatusId of one acoustic group; no mapping from
        /// LocalDataStatus happens here, so the caller supplies the numeric value.
        /// </summary>
        public bool UpdateLocalDataStatusForAcoustic(SQLiteCommand cmd, int status, string groupId)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", status));
                query.Parameters.Add(new SQLiteParameter("@MeasurementGroupId", groupId));

                query.CommandText = "UPDATE AcousticMeasurementGroup SET DataStatusId=@DataStatusId WHERE AcousticMeasurementGroupId=@MeasurementGroupId";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Overwrites every non-key column of the acoustic group row, CreatedDate included, from
        /// the passed group; DataStatus is cast to int while ObjectStatusId is bound as the object
        /// holds it. The row is located by MeasurementGroupId, which the SQL calls
        /// AcousticMeasurementGroupId.
        /// </summary>
        public bool UpdateMeasurementGroupForAcoustic(SQLiteCommand cmd, IAcousticMeasurementGroup acousticMeasurementGroup)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementGroupId", acousticMeasurementGroup.MeasurementGroupId));
                query.Parameters.Add(new SQLiteParameter("@CreatedDate", acousticMeasurementGroup.CreatedDate));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", acousticMeasurementGroup.ModifiedDate));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", acousticMeasurementGroup.ObjectStatusId));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)acousticMeasurementGroup.DataStatus));
                query.Parameters.Add(new SQLiteParameter("@MeasurementTypeId", acousticMeasurementGroup.MeasTypeId));
                query.Parameters.Add(new SQLiteParameter("@UserAccountId", acousticMeasurementGroup.UserAccountId));
                query.Parameters.Add(new SQLiteParameter("@DeviceId", acousticMeasurementGroup.DeviceId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", acousticMeasurementGroup.MeasurementHeaderId));
                query.Parameters.Add(new SQLiteParameter("@AssetId", acousticMeasurementGroup.AssetId));
                query.Parameters.Add(new SQLiteParameter("@AssetDescription", acousticMeasurementGroup.AssetDescription));

                query.CommandText = "UPDATE AcousticMeasurementGroup \r\n                      SET CreatedDate = @CreatedDate,\r\n                          ModifiedDate = @ModifiedDate,\r\n                          ObjectStatusId = @ObjectStatusId,\r\n                          DataStatusId = @DataStatusId,\r\n                          MeasurementTypeId = @MeasurementTypeId,\r\n                          UserAccountId = @UserAccountId,\r\n                          DeviceId = @DeviceId,\r\n                          MeasurementHeaderId = @MeasurementHeaderId,\r\n                            AssetId=@AssetId,AssetDescription=@AssetDescription \r\n                      WHERE AcousticMeasurementGroupId=@AcousticMeasurementGroupId";

                return ExecuteNonQuery(query);
            });
        }


        /// <summary>
        /// Updates the model, file, capture and version fields of one acoustic detail row and
        /// stores FcCloudMeasurement as an int; Preview, UploadRetryCount and IsS3UploadRequired
        /// are not touched here and are set by their own methods in this class.
        /// </summary>
        public bool UpdateMeasurementDetailForAcoustic(SQLiteCommand cmd, IAcousticMeasurementDetail acousticMeasurementDetail)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", acousticMeasurementDetail.MeasurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@ModelName", acousticMeasurementDetail.ModelName));
                query.Parameters.Add(new SQLiteParameter("@ServerFilePath", acousticMeasurementDetail.ServerFilePath));
                query.Parameters.Add(new SQLiteParameter("@FileHash", acousticMeasurementDetail.FileHash));
                query.Parameters.Add(new SQLiteParameter("@captureMode", acousticMeasurementDetail.CaptureMode));
                query.Parameters.Add(new SQLiteParameter("@ImageOrVideoPath", acousticMeasurementDetail.ImageOrVideoPath));
                query.Parameters.Add(new SQLiteParameter("@version", acousticMeasurementDetail.Version));
                query.Parameters.Add(new SQLiteParameter("@LocalFilePath", acousticMeasurementDetail.LocalFilePath));
                query.Parameters.Add(new SQLiteParameter("@FcCloudMeasurement", (int)acousticMeasurementDetail.FcCloudMeasurement));

                query.CommandText = "UPDATE AcousticMeasurementDetail SET \r\n                        ModelName=@ModelName, ServerFilePath=@ServerFilePath,\r\n                        FileHash=@FileHash, captureMode=@captureMode, ImageOrVideoPath=@ImageOrVideoPath, \r\n                        version=@version, LocalFilePath=@LocalFilePath, FcCloudMeasurement=@FcCloudMeasurement\r\n                    WHERE AcousticMeasurementDetailId=@AcousticMeasurementDetailId";

                return ExecuteNonQuery(query);
            });
        }
        /// <summary>
        /// Replaces only the Preview column of one acoustic detail with the given bytes, leaving
        /// the fields written by UpdateMeasurementDetailForAcoustic as they are.
        /// </summary>
        public bool UpdateMeasurementDetailPreviewByIdForAcoustic(SQLiteCommand cmd, string detailId, byte[] previewBytes)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                query.Parameters.Add(new SQLiteParameter("@preview", previewBytes));

                query.CommandText = "UPDATE AcousticMeasurementDetail SET Preview=@preview WHERE AcousticMeasurementDetailId =@detailId";

                return ExecuteNonQuery(query);
            });
        }
        /// <summary>
        /// Hard-deletes one acoustic measurement: the detail row first, then its text notes only
        /// when the detail delete reports success, then the group row in every case. The returned
        /// bool reflects only the group delete. All three statements run on the same command, so
        /// parameters added for an earlier statement stay in its collection for the later ones.
        /// </summary>
        public bool DeleteAcousticMeasurementFromDb(SQLiteCommand cmd, string groupId, string detailId)
        {
            return QueryDatabase(cmd, query =>
            {
                string deletedObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", deletedObjectStatusId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detailId));

                query.CommandText = "DELETE FROM AcousticMeasurementDetail\r\n                    WHERE AcousticMeasurementDetailId=@MeasurementDetailId";

                if ((ExecuteNonQuery(query)))
                {
                    // Binds the same detail id a second time under a new name; the earlier
                    // @MeasurementDetailId also remains in the collection.
                    query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", detailId));

                    query.CommandText = "DELETE FROM AcousticMeasurementTextNotes \r\n                        WHERE AcousticMeasurementDetailId=@AcousticMeasurementDetailId";

                    ExecuteNonQuery(query);
                }

                // Runs whether or not the detail delete succeeded, so the group row is removed
                // even if its detail row was already gone.
                query.Parameters.Add(new SQLiteParameter("@groupId", groupId));

                query.CommandText = "DELETE FROM AcousticMeasurementGroup \r\n                        WHERE AcousticMeasurementGroupId=@groupId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Soft-deletes an acoustic group: instead of removing the row, it sets the object status
        /// id that the enum mapping service returns for ObjectStatus.Deleted. It also stamps
        /// ModifiedDate with the current UTC time and sets DataStatusId to LocalDataStatus.Modified
        /// as an int.
        /// </summary>
        public bool UpdateDeleteStatusInLocalDbForAcoustic(SQLiteCommand cmd, string groupId)
        {
            return QueryDatabase(cmd, query =>
            {
                string deletedObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
                int dataStatus = (int)LocalDataStatus.Modified;
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", deletedObjectStatusId));
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementGroupId", groupId));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", dataStatus));

                query.CommandText = "UPDATE AcousticMeasurementGroup SET ObjectStatusId=@ObjectStatusId,ModifiedDate=@ModifiedDate, DataStatusId = @DataStatusId\r\n                    WHERE AcousticMeasurementGroupId=@AcousticMeasurementGroupId";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Removes a single text note by its TextNoteId, whereas DeleteAcousticTextNotes removes
        /// all notes of one detail.
        /// </summary>
        public bool DeleteAcousticTextNoteFromDb(SQLiteCommand cmd, string id)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", id));

                query.CommandText = "DELETE FROM AcousticMeasurementTextNotes where TextNoteId =@Id";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Sets the numeric DataStatusId of one text note matched on TextNoteId; the value is
        /// stored as passed.
        /// </summary>
        public bool UpdateAcousticTextNoteLocalDataStatus(SQLiteCommand cmd, int status, string id)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", status));
                query.Parameters.Add(new SQLiteParameter("@Id", id));

                query.CommandText = "UPDATE AcousticMeasurementTextNotes SET DataStatusId=@DataStatusId WHERE TextNoteId=@Id";

                return ExecuteNonQuery(query);
            });
        }


        /// <summary>
        /// Sets a new ObjectStatusId on one acoustic group and adjusts its DataStatusId in SQL
        /// rather than from a bound value.
        /// </summary>
        public bool UpdateAcousticMeasurementGroupWithDeletedStatus(SQLiteCommand cmd, string groupId, LocalDataStatus dataStatus)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementGroupId", groupId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", vm));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", dataStatus));

                // The CASE keeps a stored 2 and turns any other value into 1: for example, a row
                // at 0 ends at 1 and a row at 2 stays at 2.
                query.CommandText = "UPDATE AcousticMeasurementGroup SET ObjectStatusId=@ObjectStatusId, DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END \r\n                                        WHERE AcousticMeasurementGroupId=@AcousticMeasurementGroupId";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Soft-deletes many acoustic measurements in two statements on one command. The first
        /// updates the listed detail rows and clears IsS3UploadRequired. Only if that succeeds does
        /// the second update their group rows with a new ModifiedDate, the object status and the
        /// same rule that keeps 2 and turns any other value into 1. Ids are taken from pathList up
        /// front, one detail id and one group id per entry, so a group shared by several entries
        /// appears more than once in its IN list, which SQL treats as a single match.
        /// </summary>
        public bool UpdateDeleteStatusInBulkForAcoustic(SQLiteCommand cmd, List<IMeasurementHeirarchyId> pathList, bool isFcCloudEntry)
        {
            // One builder serves both statements and is cleared before the group statement is
            // built.
            StringBuilder idsBuilder = new StringBuilder();

            List<string> MeasurementDetailIds = pathList.Select(x => x.MeasurementDetailId).ToList();
            List<string> MeasurementGroupIds = pathList.Select(x => x.MeasurementGroupId).ToList();

            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", vm));
                query.Parameters.Add(new SQLiteParameter("@IsS3UploadRequired", false));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));

                // The opening of the detail UPDATE comes from this helper, chosen by
                // isFcCloudEntry and given the command as well; the assignment appended next is
                // placed directly after its text, so that text has to end where another SET item
                // can follow.
                idsBuilder.Append(FswCommonQueryStringForUpdatingAcousticMeasDetails(isFcCloudEntry, query));
                idsBuilder.Append(" IsS3UploadRequired=@IsS3UploadRequired");
                idsBuilder.Append(" WHERE AcousticMeasurementDetailId IN (");
                // AppendIds writes the detail ids after the open parenthesis; the statement text
                // is only complete once it returns.
                AppendIds(MeasurementDetailIds, idsBuilder);
                query.CommandText = idsBuilder.ToString();

                // res holds the detail result; when it is false, the group statement is skipped
                // and false is returned.
                var res = ExecuteNonQuery(query);

                if (res)
                {
                    idsBuilder.Clear();
                    idsBuilder.Append("UPDATE AcousticMeasurementGroup \r\n                      SET ModifiedDate = @ModifiedDate,\r\n                          ObjectStatusId = @ObjectStatusId,\r\n                           DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END \r\n                      WHERE AcousticMeasurementGroupId IN (");
                    AppendIds(MeasurementGroupIds, idsBuilder);
                    query.CommandText = idsBuilder.ToString();

                    // The ModifiedDate and ObjectStatusId parameters bound before the first
                    // statement are reused here, so the group rows get the same timestamp value.
                    res = ExecuteNonQuery(query);
                }

                return res;
            });
        }

        /// <summary>
        /// Hard-deletes many acoustic measurements: detail rows by id, then their text notes only
        /// if the detail delete succeeded, then the group rows in every case; only the last
        /// statement's result is returned. No parameters are bound, because every id is written
        /// into the SQL through AppendIds.
        /// </summary>
        public bool DeleteBulkMeasurementsHeirarchyForAcoustic(SQLiteCommand cmd, List<IMeasurementHeirarchyId> list)
        {
            StringBuilder idsBuilder = new StringBuilder();

            List<string> MeasurementDetailIds = list.Select(x => x.MeasurementDetailId).ToList();
            List<string> MeasurementGroupIds = list.Select(x => x.MeasurementGroupId).ToList();

            return QueryDatabase(cmd, query =>
            {

                idsBuilder.Append("DELETE FROM AcousticMeasurementDetail\r\n                    WHERE AcousticMeasurementDetailId IN (");
                AppendIds(MeasurementDetailIds, idsBuilder);
                query.CommandText = idsBuilder.ToString();

                // Only the detail delete's bool decides whether the notes statement runs; the
                // notes statement's own result is discarded.
                if ((ExecuteNonQuery(query)))
                {
                    idsBuilder.Clear();
                    idsBuilder.Append("DELETE FROM AcousticMeasurementTextNotes \r\n                        WHERE AcousticMeasurementDetailId In (");
                    AppendIds(MeasurementDetailIds, idsBuilder);
                    query.CommandText = idsBuilder.ToString();

                    ExecuteNonQuery(query);
                }

                // The builder is cleared here as well, because the notes branch may not have run
                // and the detail text would otherwise remain.
                idsBuilder.Clear();
                idsBuilder.Append("DELETE FROM AcousticMeasurementGroup \r\n                        WHERE AcousticMeasurementGroupId In (");
                AppendIds(MeasurementGroupIds, idsBuilder);
                query.CommandText = idsBuilder.ToString();

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Updates only the modified date, object status and data status of one acoustic photo
        /// note; DataStatus is cast to int before binding.
        /// </summary>
        public bool UpdateAcousticPhotoNote(SQLiteCommand cmd, IPhotoNote photoNote)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@PhotoNoteId", photoNote.PhotoNoteId));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", photoNote.ModifiedDate));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", photoNote.ObjectStatusId));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)photoNote.DataStatus));
                query.CommandText = "UPDATE AcousticMeasurementPhotoNotes SET\r\n                   ModifiedDate=@ModifiedDate, \r\n                   ObjectStatusId=@ObjectStatusId, DataStatusId=@DataStatusId\r\n                    WHERE PhotoNoteId= @PhotoNoteId";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Sets the numeric DataStatusId of one photo note matched on PhotoNoteId; the value is
        /// stored as passed.
        /// </summary>
        public bool UpdateAcousticPhotoNoteLocalDataStatus(SQLiteCommand cmd, int status, string id)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", status));
                query.Parameters.Add(new SQLiteParameter("@Id", id));

                query.CommandText = "UPDATE AcousticMeasurementPhotoNotes SET DataStatusId=@DataStatusId WHERE PhotoNoteId=@Id";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Removes every text note attached to the given acoustic detail id; the outcome, including
        /// the case where no note matches, is reported through ExecuteNonQuery's bool.
        /// </summary>
        public bool DeleteAcousticTextNotes(SQLiteCommand cmd, string measurementDetailId)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measurementDetailId));
                query.CommandText = "DELETE FROM AcousticMeasurementTextNotes WHERE AcousticMeasurementDetailId=@MeasurementDetailId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Removes every photo note attached to the given acoustic detail id, the photo-note
        /// counterpart of DeleteAcousticTextNotes.
        /// </summary>
        public bool DeleteAcousticPhotoNotes(SQLiteCommand cmd, string measurementDetailId)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measurementDetailId));
                query.CommandText = "DELETE FROM AcousticMeasurementPhotoNotes WHERE AcousticMeasurementDetailId=@MeasurementDetailId";
                return ExecuteNonQuery(query);
            });
        }


        #endregion
    }
}
