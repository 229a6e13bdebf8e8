/*
 * Writes measurement and note records to a local SQLite database: groups, headers and details of
 * measurements, plus voice notes, text notes and acoustic text notes. Each method passes a lambda
 * to QueryDatabase, or in one overload QueryDatabaseWithNewConnection. The lambda fills one
 * command with named parameters and SQL text and runs it through ExecuteNonQuery. The multi-step
 * delete and status methods reuse that one command for several statements, adding parameters as
 * they go so later statements can use values bound earlier. Most of their steps run only after the
 * previous step reported success, working from details up to headers and groups. ObjectStatus
 * enums are turned into stored ids through the enum mapping service, while data statuses are bound
 * as their enum values.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;

using Catel.Data;

using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.CommonServices.EnumMapping;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataManager:IDataManager
    {     
        /// <summary>
        /// Soft-deletes a measurement by giving its detail, header and group rows the Deleted
        /// object status, the detail's ModifiedDate and the detail's DataStatus, rather than
        /// removing rows. The header is updated only if the detail update succeeds, and the group
        /// only if the header update succeeds. The result is false as soon as one step fails, and
        /// the higher levels stay unchanged. The header id comes from detail.MeasHeaderId, while
        /// the group id must be passed in separately.
        /// </summary>
        public bool DeleteMeasurementByDetail(SQLiteCommand cmd, string groupID, IMeasurementDetail detail)
        {
            //Set modifiedDate and MeasurementDetails.ObjectsStatusId
            return QueryDatabase(cmd, query =>
            {
                // The Deleted enum is translated to its stored status id through the mapping
                // service, and that one value is then written to all three tables.
                string value = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detail.MeasDetailId));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", detail.ModifiedDate));

                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", value));
                // DataStatusId is the integer value of the detail's own DataStatus, so the caller
                // decides which data status all three deleted rows carry.
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)detail.DataStatus));

                query.CommandText = 
                    @"UPDATE MeasurementDetails SET ModifiedDate=@ModifiedDate, ObjectStatusId=@ObjectStatusId, DataStatusId=@DataStatusId
                    WHERE MeasurementDetailId=@MeasurementDetailId";

                // Parent rows are changed only when the detail update reports success, so a failed
                // detail update leaves header and group as they were.
                bool updated = ExecuteNonQuery(query);
                if(updated)
                {
                    // Parameters accumulate on the same command, so this header update reuses
                    // @ModifiedDate, @ObjectStatusId and @DataStatusId bound above and adds only
                    // the header key.
                    query.Parameters.Add(new SQLiteParameter("@headerId", detail.MeasHeaderId));
                    query.CommandText = @"UPDATE MeasurementHeaders SET ModifiedDate=@ModifiedDate, ObjectStatusId=@ObjectStatusId, DataStatusId=@DataStatusId WHERE MeasurementHeaderId=@headerId";
                    updated = ExecuteNonQuery(query);
                }
                if(updated)
                {
                    // The group update likewise relies on the three shared values already bound
                    // and adds only the group key.
                    query.Parameters.Add(new SQLiteParameter("@groupId", groupID));
                    query.CommandText = @"UPDATE MeasurementGroups 
                      SET ModifiedDate = @ModifiedDate,
                          ObjectStatusId = @ObjectStatusId,
                          DataStatusId = @DataStatusId
                      WHERE MeasurementGroupId=@groupId";
                    updated = ExecuteNonQuery(query);
                }
                // Holds the outcome of the last statement that ran. For example, a failed header
                // update leaves false here and the group statement is skipped.
                return updated;
            });
        }

        /// <summary>
        /// Physically removes a measurement: first the detail row, then its header row, then the
        /// group's text notes, then the group row itself. The header and text-note deletes each run
        /// only when the step before them succeeded.
        /// </summary>
        public bool DeleteMeasurementFromDb(SQLiteCommand cmd, string groupId, string headerId, string measurementDetailId)
        {
            //Delete MeasurementDetails
            //then MeasurementHeaders and the TextNotes of the group
            //then delete MeasurementGroups
            return QueryDatabase(cmd, query =>
            {
                string value = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", value));
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measurementDetailId));
                query.CommandText =
                    @"DELETE FROM MeasurementDetails
                    WHERE MeasurementDetailId=@MeasurementDetailId";
                bool updated = ExecuteNonQuery(query);
                if(updated)
                {
                    query.Parameters.Add(new SQLiteParameter("@headerId", headerId));
                    // Deleting from child to parent means the header is removed only after its
                    // detail row is gone.
                    query.CommandText = @"DELETE FROM MeasurementHeaders WHERE MeasurementHeaderId=@headerId";
                    updated = ExecuteNonQuery(query);
                }
                if(updated)
                {
                    query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
                    // Text notes are removed by group, so every note attached to the group is
                    // deleted, not only notes tied to this detail.
                    query.CommandText = @"DELETE FROM TextNotes 
                        WHERE MeasurementGroupId=@groupId";
                    updated = ExecuteNonQuery(query);
                }
                
               // The group delete sits outside the success chain and runs whatever the earlier
               // steps returned. The method's result comes from this statement alone, so true
               // reports only that the group delete succeeded.
               query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
               query.CommandText = @"DELETE FROM MeasurementGroups 
                        WHERE MeasurementGroupId=@groupId";
               updated = ExecuteNonQuery(query);

                return updated;
            });
        }
            
        /// <summary>
        /// Marks a measurement as deleted using plain ids instead of a detail entity. It follows
        /// the same detail, header, group chain as DeleteMeasurementByDetail, but uses a fixed data
        /// status and the current UTC time.
        /// </summary>
        public bool UpdateDeleteStatusInLocalDb(SQLiteCommand cmd, string groupId, string headerId, string measurementDetailId)
        {
            //Set modifiedDate and MeasurementDetails.ObjectsStatusId
            return QueryDatabase(cmd, query =>
            {
                string value = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
                // A fixed 0 is written as DataStatusId at all three levels, whatever status the
                // rows had before.
                int dataStatus = 0;
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", value));
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measurementDetailId));
                // The UTC time is bound once, but only the detail statement sets ModifiedDate; the
                // header and group statements leave their ModifiedDate columns as stored.
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", dataStatus));

                query.CommandText = @"UPDATE MeasurementDetails SET ObjectStatusId=@ObjectStatusId,ModifiedDate=@ModifiedDate, DataStatusId = @DataStatusId
                    WHERE MeasurementDetailId=@MeasurementDetailId";
                bool updated = ExecuteNonQuery(query);
                if(updated)
                {
                    // Only the header key is added here; the header reuses the object status and
                    // data status bound for the detail.
                    query.Parameters.Add(new SQLiteParameter("@headerId", headerId));   
                    query.CommandText = @"UPDATE  MeasurementHeaders SET ObjectStatusId=@ObjectStatusId, DataStatusId = @DataStatusId
                         WHERE MeasurementHeaderId=@headerId";
                    updated = ExecuteNonQuery(query);
                }
                if(updated)
                {
                    query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
                    query.CommandText = @"UPDATE  MeasurementGroups SET ObjectStatusId=@ObjectStatusId ,DataStatusId = @DataStatusId
                        WHERE MeasurementGroupId=@groupId";
                    updated = ExecuteNonQuery(query);
                }
                return updated;
            });
        }

        /// <summary>
        /// Changes only the detail's ModifiedDate, leaving every other column and the header and
        /// group rows unchanged.
        /// </summary>
        public bool UpdateMeasurementModifiedDateByDetailId(SQLiteCommand cmd, string detailId, DateTime modifiedDate)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detailId));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDate));
              
                query.CommandText = 
                    @"UPDATE MeasurementDetails SET ModifiedDate=@ModifiedDate
                    WHERE MeasurementDetailId=@MeasurementDetailId";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Overwrites every listed column of one detail row from the entity, matched by
        /// MeasDetailId; the id itself is not changed. Columns not named, such as Preview,
        /// Severity, IsS3UploadRequired and UploadRetryCount, keep their stored values.
        /// </summary>
        public bool UpdateMeasurementDetail(SQLiteCommand cmd, IMeasurementDetail detail)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detail.MeasDetailId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", detail.MeasHeaderId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementFilePath", detail.MeasFilePath));
                query.Parameters.Add(new SQLiteParameter("@MeasurementMagnitudeId", detail.MeasurementMagnitudeId));
                query.Parameters.Add(new SQLiteParameter("@AggregationTypeId", detail.AggregationTypeId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementValue", detail.MeasValue));
                query.Parameters.Add(new SQLiteParameter("@MeasurementDisplayValue", detail.MeasDisplayValue));
                query.Parameters.Add(new SQLiteParameter("@MetaData", detail.MetaData));
                query.Parameters.Add(new SQLiteParameter("@MeasurementFile", detail.MeasFile));
                query.Parameters.Add(new SQLiteParameter("@MeasFileHash", detail.MeasFileHash));
                query.Parameters.Add(new SQLiteParameter("@AnnotationMeasurementFile", detail.AnnotMeasFile));
                query.Parameters.Add(new SQLiteParameter("@CreatedDate", detail.CreatedDate));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", detail.ModifiedDate));
                // The entity's ObjectStatus enum goes through the mapping service, while
                // DataStatus is stored as its integer value. This matches how the delete methods
                // write these two columns.
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GuessObjectStatusIdFromEnum(detail.ObjectStatus)));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)detail.DataStatus));
                query.Parameters.Add(new SQLiteParameter("@OriginalName", detail.OriginalFileName));
                query.Parameters.Add(new SQLiteParameter("@Comments", detail.Comments));
                query.Parameters.Add(new SQLiteParameter("@assetId", detail.AssetId));
                query.Parameters.Add(new SQLiteParameter("@assetDescription", detail.AssetDescription));
                query.Parameters.Add(new SQLiteParameter("@assetContainerDescription", detail.AssetContainerDescription));
                query.Parameters.Add(new SQLiteParameter("@ModelName", detail.ModelName));
                query.Parameters.Add(new SQLiteParameter("@DeviceType", detail.DeviceType));

                query.CommandText = 
                    @"UPDATE MeasurementDetails SET 
                        MeasurementHeaderId=@MeasurementHeaderId, MeasurementFilePath=@MeasurementFilePath, MeasurementMagnitudeId=@MeasurementMagnitudeId,
                        AggregationTypeId=@AggregationTypeId, MeasurementValue=@MeasurementValue, MeasurementDisplayValue=@MeasurementDisplayValue, MetaData=@MetaData,
                        MeasurementFile=@MeasurementFile, MeasFileHash=@MeasFileHash, AnnotationMeasurementFile=@AnnotationMeasurementFile,
                        CreatedDate=@CreatedDate, ModifiedDate=@ModifiedDate, ObjectStatusId=@ObjectStatusId, DataStatusId=@DataStatusId,OriginalName=@OriginalName, Comments=@Comments,
                        AssetId=@assetId,AssetDescription=@assetDescription,AssetContainerDescription=@assetContainerDescription, ModelName=@ModelName, DeviceType=@DeviceType
                    WHERE MeasurementDetailId=@MeasurementDetailId";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Replaces only the preview blob of one detail, using the caller's command; no dates or
        /// statuses change.
        /// </summary>
        public bool UpdateMeasurementDetailPreviewById(SQLiteCommand cmd, string detailId, byte[] previewBytes)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                query.Parameters.Add(new SQLiteParameter("@preview", previewBytes));
                query.CommandText = "UPDATE MeasurementDetails SET Preview=@preview WHERE MeasurementDetailId =@detailId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Sets the detail's original name, file path, modified date, data status and
        /// IsS3UploadRequired flag, and resets UploadRetryCount to 0; the Preview column is not
        /// written. When that succeeds, the header's DataStatusId is set to the same data status,
        /// and the group row is not touched.
        /// </summary>
        public bool UpdateMeasurementDetailPreviewByName(SQLiteCommand cmd, string detailId, string headerId, string name, string measFilePath, DateTime modfiedDate, LocalDataStatus dataStatusId, bool isS3UploadRequired)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                query.Parameters.Add(new SQLiteParameter("@originalName", name));
                query.Parameters.Add(new SQLiteParameter("@measurementFilePath", measFilePath));
                query.Parameters.Add(new SQLiteParameter("@modfiedDate", modfiedDate));
                query.Parameters.Add(new SQLiteParameter("@dataStatusId", dataStatusId));
                query.Parameters.Add(new SQLiteParameter("@isS3UploadRequired", isS3UploadRequired));
                query.CommandText = "UPDATE MeasurementDetails SET OriginalName=@originalName, MeasurementFilePath=@measurementFilePath, ModifiedDate=@modfiedDate, DataStatusId=@dataStatusId, IsS3UploadRequired=@isS3UploadRequired, UploadRetryCount=0 WHERE MeasurementDetailId =@detailId";
                bool updated = ExecuteNonQuery(query);
                if (updated)
                {
                    // Only the header key is new at this point; the header receives the same data
                    // status as the detail.
                    query.Parameters.Add(new SQLiteParameter("@headerId", headerId));
                    query.Parameters.Add(new SQLiteParameter("@dataStatusId", dataStatusId));
                    query.CommandText = @"UPDATE  MeasurementHeaders SET DataStatusId = @dataStatusId
                         WHERE MeasurementHeaderId=@headerId";
                    updated = ExecuteNonQuery(query);
                }
                return updated;
            });
        }

        /// <summary>
        /// Stores a new preview and modified date and resets UploadRetryCount to 0. For cloud
        /// measurements, a CASE clause moves a DataStatusId of 0 to 1 and leaves any other value as
        /// it is, so a row at 2 stays at 2. For other measurements, DataStatusId is not written at
        /// all.
        /// </summary>
        public bool UpdateMeasurementDetailPreviewByIdAndDataStaus(SQLiteCommand cmd, string detailId, byte[] previewBytes, bool isCloudMeasurement, DateTime modifiedDate)
        {
            // The statement is built as text because the DataStatusId clause is optional. Only
            // fixed SQL fragments are appended, and all caller values travel as parameters.
            var idsBuilder = new StringBuilder();
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                query.Parameters.Add(new SQLiteParameter("@preview", previewBytes));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDate));
                idsBuilder.Append("UPDATE MeasurementDetails SET Preview=@preview,  ModifiedDate=@ModifiedDate, UploadRetryCount=0");
                if (isCloudMeasurement)
                {
                    // The leading comma joins this clause to the SET list before it, and it must
                    // be appended before the WHERE fragment that follows.
                    idsBuilder.Append(", DataStatusId=CASE WHEN DataStatusId = 0 THEN 1 ELSE DataStatusId END");
                }
                idsBuilder.Append(" WHERE MeasurementDetailId =@detailId");
                query.CommandText = idsBuilder.ToString();
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Follows the same flow as UpdateMeasurementDetailPreviewByIdAndDataStaus and also writes
        /// Severity from the caller. With isCloudMeasurement false, DataStatusId keeps its stored
        /// value; with it true, a 0 becomes 1.
        /// </summary>
        public bool UpdateMeasurementDetailDataById(SQLiteCommand cmd, string detailId, byte[] previewBytes,
                                                            bool isCloudMeasurement, DateTime modifiedDate, string severity)
        {
            var idsBuilder = new StringBuilder();
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                query.Parameters.Add(new SQLiteParameter("@preview", previewBytes));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDate));
                query.Parameters.Add(new SQLiteParameter("@Severity", severity));
                idsBuilder.Append("UPDATE MeasurementDetails SET Preview=@preview, ModifiedDate=@ModifiedDate, Severity=@Severity, UploadRetryCount=0");
                if (isCloudMeasurement)
                {
                    idsBuilder.Append(", DataStatusId=CASE WHEN DataStatusId = 0 THEN 1 ELSE DataStatusId END");
                }
                idsBuilder.Append(" WHERE MeasurementDetailId =@detailId");
                query.CommandText = idsBuilder.ToString();

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// This overload takes no command from the caller and runs through
        /// QueryDatabaseWithNewConnection instead. It writes only the preview blob of the matching
        /// detail.
        /// </summary>
        public bool UpdateMeasurementDetailPreviewById(string detailId, byte[] previewBytes)
        {
            return QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                query.Parameters.Add(new SQLiteParameter("@preview", previewBytes));
                query.CommandText = "UPDATE MeasurementDetails SET Preview=@preview WHERE MeasurementDetailId =@detailId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Replaces only the MetaData text of one detail, leaving ModifiedDate and DataStatusId as
        /// stored. Callers that need those changed must change them separately.
        /// </summary>
        public bool UpdateMeasurementDetailMetaDataById(SQLiteCommand cmd, string detailId, string metaData)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                query.Parameters.Add(new SQLiteParameter("@MetaData", metaData));
                query.CommandText = "UPDATE MeasurementDetails SET MetaData=@MetaData WHERE MeasurementDetailId =@detailId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Inserts one group row whose header, voice note and text note counts are copied from the
        /// entity, not computed from the child tables. ObjectStatusId is taken directly from
        /// measurement.ObjectStatusId with no enum mapping, unlike the detail methods.
        /// </summary>
        public bool CreateMeasurementGroup(SQLiteCommand cmd, IMeasurement measurement)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@groupId", measurement.MeasGroupId));
                query.Parameters.Add(new SQLiteParameter("@CreatedDate", measurement.DateCreated));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", measurement.DateModified));
                query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderCount", measurement.MeasurementHeaderCount));
                query.Parameters.Add(new SQLiteParameter("@VoiceNotesCount", measurement.VoiceNotesCount));
                query.Parameters.Add(new SQLiteParameter("@TextNotesCount", measurement.TextNotesCount));
                query.Parameters.Add(new SQLiteParameter("@EquipmentId", measurement.EquipmentId));
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", measurement.OrganizationId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", measurement.ObjectStatusId));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)measurement.DataStatus));
                query.Parameters.Add(new SQLiteParameter("@ISSyncedWithCloud", measurement.IsSyncronizedWithCloud));

                query.CommandText = @"INSERT INTO MeasurementGroups 
                        (MeasurementGroupId, CreatedDate, ModifiedDate, MeasurementHeaderCount, VoiceNotesCount, TextNotesCount, 
                            EquipmentId, OrganizationId, ObjectStatusId, DataStatusId, ISSyncedWithCloud) 
                      VALUES (@groupId, @CreatedDate, @ModifiedDate, @MeasurementHeaderCount, @VoiceNotesCount, @TextNotesCount, 
                                @EquipmentId, @OrganizationId, @ObjectStatusId, @DataStatusId, @ISSyncedWithCloud)";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Rewrites every stored column of the group matched by MeasGroupId with the entity's
        /// values, including CreatedDate and the three counts. An id with no matching row changes
        /// nothing, because an UPDATE creates no row.
        /// </summary>
        public bool UpdateMeasurementGroup(SQLiteCommand cmd, IMeasurement measurement)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@groupId", measurement.MeasGroupId));
                query.Parameters.Add(new SQLiteParameter("@CreatedDate", measurement.DateCreated));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", measurement.DateModified));
                query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderCount", measurement.MeasurementHeaderCount));
                query.Parameters.Add(new SQLiteParameter("@VoiceNotesCount", measurement.VoiceNotesCount));
                query.Parameters.Add(new SQLiteParameter("@TextNotesCount", measurement.TextNotesCount));
                query.Parameters.Add(new SQLiteParameter("@EquipmentId", measurement.EquipmentId));
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", measurement.OrganizationId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", measurement.ObjectStatusId));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)measurement.DataStatus));
                query.Parameters.Add(new SQLiteParameter("@ISSyncedWithCloud", measurement.IsSyncronizedWithCloud));

                query.CommandText = @"UPDATE MeasurementGroups 
                      SET CreatedDate = @CreatedDate,
                          ModifiedDate = @ModifiedDate,
                          MeasurementHeaderCount = @MeasurementHeaderCount,
                          VoiceNotesCount = @VoiceNotesCount,
                          TextNotesCount = @TextNotesCount,
                          EquipmentId = @EquipmentId,
                          OrganizationId = @OrganizationId,
                          ObjectStatusId = @ObjectStatusId,
                          DataStatusId = @DataStatusId,
                          ISSyncedWithCloud = @ISSyncedWithCloud
                      WHERE MeasurementGroupId=@groupId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Stores a voice note as one serialized string linked to a group; no dates or statuses are
        /// written for it.
        /// </summary>
        public bool CreateVoiceNote(SQLiteCommand cmd, string voiceNoteId, string groupId, string serializedObject)
        {
            return QueryDatabase(cmd, query =>
            {                
                query.Parameters.Add(new SQLiteParameter("@voiceNoteId", voiceNoteId));
                query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
                query.Parameters.Add(new SQLiteParameter("@serializedObject", serializedObject));

                query.CommandText = "INSERT INTO VoiceNotes (VoiceNoteId, MeasurementGroupId, SerializedObject) VALUES (@voiceNoteId, @groupId, @serializedObject)";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Rewrites MeasurementGroupId together with the serialized content, so this call can also
        /// move a voice note to another group.
        /// </summary>
        public bool UpdateVoiceNote(SQLiteCommand cmd, string voiceNoteId, string groupId, string serializedObject)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@voiceNoteId", voiceNoteId));
                query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
                query.Parameters.Add(new SQLiteParameter("@serializedObject", serializedObject));

                query.CommandText = "UPDATE VoiceNotes SET MeasurementGroupId=@groupId, SerializedObject=@serializedObject WHERE VoiceNoteId=@voiceNoteId";
                
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Inserts a group-level text note. These are the rows that DeleteMeasurementFromDb removes
        /// by MeasurementGroupId.
        /// </summary>
        public bool CreateTextNote(SQLiteCommand cmd, ITextNote textNote)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@textNoteId", textNote.TextNoteId));
                // textNote.ObjectId is bound twice, as @groupId and as @objectId, so the
                // MeasurementGroupId and ObjectId columns receive the same value.
                query.Parameters.Add(new SQLiteParameter("@groupId", textNote.ObjectId));
                query.Parameters.Add(new SQLiteParameter("@textTitle", textNote.TextTitle));
                query.Parameters.Add(new SQLiteParameter("@note", textNote.Note));
                query.Parameters.Add(new SQLiteParameter("@objectId", textNote.ObjectId));
                query.Parameters.Add(new SQLiteParameter("@objectType", textNote.ObjectType));
                query.Parameters.Add(new SQLiteParameter("@createdDate", textNote.CreatedDate));
                query.Parameters.Add(new SQLiteParameter("@createdBy", textNote.CreatedBy));
                query.Parameters.Add(new SQLiteParameter("@modifiedDate", textNote.ModifiedDate));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", textNote.ObjectStatusId));
                query.Parameters.Add(new SQLiteParameter("@dataStatusId", (int)textNote.DataStatus));

                query.CommandText = @"INSERT INTO TextNotes (TextNoteId, MeasurementGroupId, TextTitle, Note, ObjectId, ObjectType,
                                        CreatedDate, CreatedBy, ModifiedDate, ObjectStatusId, DataStatusId)
                                     VALUES (@textNoteId, @groupId, @textTitle, @note, @objectId, @objectType,
                                        @createdDate, @createdBy, @modifiedDate, @ObjectStatusId, @dataStatusId)";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Updates only the title, note text, modified date and status fields of the note matched
        /// by TextNoteId. Its group, object link, creator and creation date are not written.
        /// </summary>
        public bool UpdateTextNote(SQLiteCommand cmd, ITextNote textNote)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@textNoteId", textNote.TextNoteId));
                query.Parameters.Add(new SQLiteParameter("@textTitle", textNote.TextTitle));
                query.Parameters.Add(new SQLiteParameter("@note", textNote.Note));
                query.Parameters.Add(new SQLiteParameter("@modifiedDate", textNote.ModifiedDate));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", textNote.ObjectStatusId));
                query.Parameters.Add(new SQLiteParameter("@dataStatusId", (int)textNote.DataStatus));

                query.CommandText = @"UPDATE TextNotes SET
                   TextTitle=@textTitle, Note=@note,
                   ModifiedDate=@modifiedDate, 
                   ObjectStatusId=@ObjectStatusId, DataStatusId=@dataStatusId
                    WHERE TextNoteId= @textNoteId";

                return ExecuteNonQuery(query);
            });
        }
        /// <summary>
        /// Writes a note for an acoustic measurement detail into its own table, linked by
        /// textNote.MeasurementDetailId; the title, group and object fields are not stored there.
        /// </summary>
        public bool CreateAcousticTextNote(SQLiteCommand cmd, ITextNote textNote)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@TextNoteId", textNote.TextNoteId));
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", textNote.MeasurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@TextNote", textNote.Note));
                query.Parameters.Add(new SQLiteParameter("@CreatedDate", textNote.CreatedDate));
                query.Parameters.Add(new SQLiteParameter("@CreatedBy", textNote.CreatedBy));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", textNote.ModifiedDate));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", textNote.ObjectStatusId));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)textNote.DataStatus));
                

                // INSERT OR REPLACE turns the call into an upsert. In SQLite, a row that would
                // break a uniqueness constraint is deleted and the new row is inserted, so a
                // conflicting call overwrites the stored note instead of failing.
                query.CommandText = @"INSERT or REPLACE INTO AcousticMeasurementTextNotes (TextNoteId, AcousticMeasurementDetailId, TextNote,
                                        CreatedDate, CreatedBy, ModifiedDate, ObjectStatusId, DataStatusId)
                                     VALUES (@TextNoteId, @AcousticMeasurementDetailId,@TextNote,
                                        @CreatedDate, @CreatedBy, @ModifiedDate, @ObjectStatusId, @DataStatusId)";

                return ExecuteNonQuery(query);
            });
        }
    }
}
