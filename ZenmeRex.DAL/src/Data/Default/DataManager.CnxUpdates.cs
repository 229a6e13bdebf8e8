/*
 * Writes insulation-test measurement records to a SQLite database through a single DbCommand that
 * the caller passes to every method. Each method fills the command's parameter collection, sets
 * CommandText and runs it through ExecuteNonQuery. Parameter state therefore carries from one call
 * to the next unless something clears it. The insert helpers and the reading updates inside
 * UpdateCnxMeasurementDetail clear the collection themselves. The status, group and header helpers
 * leave their parameters in place, and that is what lets the header and group status updates reuse
 * the values the detail status update added. Table and key-column names are spliced into the SQL
 * text, while caller values are bound as parameters.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.CommonServices;


namespace ZenmeRex.DAL.Data.Default
{ 
         public partial class DataManager : IDataManager
     {

        /// <summary>
        /// Inserts one InsulationMeasurementDetail row from the model plus three asset strings
        /// supplied separately by the caller. The ExecuteNonQuery result is not returned, so
        /// callers cannot tell from this method whether the insert succeeded.
        /// </summary>
        private void CreateInsulationMeasurementDetail(DbCommand query, IEeVeeMeasurementDetail eeVeeModelData, 
           string assetId, string assetDescription, string assetContainerDescription)
        {

            // The detail's own id becomes the row's Id column, and MeasurementHeaderId links it to
            // its header row.
            query.Parameters.Add(new SQLiteParameter("@Id", eeVeeModelData.MeasurementDetailId));
            query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", eeVeeModelData.MeasurementHeaderId));

            // CaptureDate is bound from CreatedDate, not from a separate capture field, so both
            // columns get the same value.
            query.Parameters.Add(new SQLiteParameter("@CaptureDate", eeVeeModelData.CreatedDate));
            query.Parameters.Add(new SQLiteParameter("@CreatedDate", eeVeeModelData.CreatedDate));
            query.Parameters.Add(new SQLiteParameter("@ModifiedDate", eeVeeModelData.ModifiedDate));
            query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", eeVeeModelData.ObjectStatusId));
            // The DataStatus enum is cast to its integer value, since the column stores a number.
            query.Parameters.Add(new SQLiteParameter("@DataStatusId", (Int32)eeVeeModelData.DataStatus));
            query.Parameters.Add(new SQLiteParameter("@Comments", eeVeeModelData.Comments));
            query.Parameters.Add(new SQLiteParameter("@ReadingNumber", eeVeeModelData.ReadingNumber));
            query.Parameters.Add(new SQLiteParameter("@ReadingTag", eeVeeModelData.ReadingTag));
            query.Parameters.Add(new SQLiteParameter("@TimeLimit", eeVeeModelData.TimeLimit));
            query.Parameters.Add(new SQLiteParameter("@TestDuration", eeVeeModelData.TestDuration));
            query.Parameters.Add(new SQLiteParameter("@TestVoltage", eeVeeModelData.TestVoltage));
            query.Parameters.Add(new SQLiteParameter("@ReasonForTestEnd", eeVeeModelData.ReasonForTestEnd));
            query.Parameters.Add(new SQLiteParameter("@RampOn", eeVeeModelData.RampOn));
            query.Parameters.Add(new SQLiteParameter("@MeasuredPI", eeVeeModelData.Measured_PI));
            query.Parameters.Add(new SQLiteParameter("@MeasuredDAR", eeVeeModelData.Measured_DAR));
            query.Parameters.Add(new SQLiteParameter("@ModelName", eeVeeModelData.DeviceModelName));

            // These names are lower-camel to match the placeholders in the INSERT below; the
            // column names themselves are AssetId, AssetDescription and AssetContainerDescription.
            query.Parameters.Add(new SQLiteParameter("@assetId", assetId));
            query.Parameters.Add(new SQLiteParameter("@assetDescription", assetDescription));
            query.Parameters.Add(new SQLiteParameter("@assetContainerDescription", assetContainerDescription));

            query.Parameters.Add(new SQLiteParameter("@TemperatureCompensation", eeVeeModelData.TemperatureCompensation));
            query.Parameters.Add(new SQLiteParameter("@Humidity", eeVeeModelData.Humidity));
           
            // The VALUES list is positional, so every placeholder must sit in the same slot as its
            // column in the column list; reordering one side alone would write values into the
            // wrong columns.
            query.CommandText = "INSERT INTO InsulationMeasurementDetail \r\n                        (Id, MeasurementHeaderId, CreatedDate, CaptureDate, ModifiedDate, ObjectStatusId, DataStatusId, Comments,\r\n                        ReadingNumber,ReadingTag,TimeLimit,TestDuration,TestVoltage,ReasonForTestEnd,RampOn,\r\n                        MeasuredPI,MeasuredDAR,ModelName,AssetId,AssetDescription,AssetContainerDescription,TemperatureCompensation,Humidity) \r\n                    VALUES \r\n                        (@Id, @MeasurementHeaderId, @CreatedDate, @CaptureDate, @ModifiedDate, @ObjectStatusId, @DataStatusId, @Comments, \r\n                        @ReadingNumber,@ReadingTag,@TimeLimit,@TestDuration,@TestVoltage,@ReasonForTestEnd,@RampOn,\r\n                        @MeasuredPI,@MeasuredDAR,@ModelName,@assetId,@assetDescription,@assetContainerDescription,@TemperatureCompensation,@Humidity)";
            ExecuteNonQuery(query);
            // Clearing after execution lets the same command be reused by the next helper without
            // its parameter names colliding with these.
            query.Parameters.Clear();
        }


        /// <summary>
        /// Inserts one complex reading into whichever table the caller names and returns
        /// ExecuteNonQuery's result. The table name goes into the SQL text because parameters can
        /// bind values but not table names.
        /// </summary>
        private bool CreateCnxComplexReading(DbCommand query, ICnxComplexData cnxComplexData, string cnxMeasurementDetailId, string tableName)
        {
            // Adds seven parameters, and all seven are used by this INSERT. cnxMeasurementDetailId
            // fills CnxMeasurementDetailId, which ties the reading to its parent detail.
            PrepareEeVeeComplexReadingParams(query, cnxComplexData, cnxMeasurementDetailId);
            query.CommandText = "INSERT INTO " + tableName +
                                "(MeasurementDetailId, CnxMeasurementDetailId, Magnitude, Unit, Value, DisplayValue, State) \r\n                " +
                                "VALUES \r\n                    (@MeasurementDetailId, @CnxMeasurementDetailId, @Magnitude, @Unit, @Value, @DisplayValue, @State)";
            var result = ExecuteNonQuery(query);
            // The result is kept before clearing so the command comes back empty, whether the
            // insert succeeded or not.
            query.Parameters.Clear();
            return result;
        }

        /// <summary>
        /// Same as CreateCnxComplexReading but for series readings, which carry an extra
        /// CaptureDate column. Being public, it can be called on a command from outside this class,
        /// and it clears that command's parameters afterwards.
        /// </summary>
        public bool CreateSeriesReadingComplexReading(DbCommand query, ISeriesReadingComplexData cnxComplexData, string cnxMeasurementDetailId, string tableName)
        {
            // Adds the same seven parameters as the complex-reading helper, plus @CaptureDate.
            PrepareEeVeeSeriesReadingParams(query, cnxComplexData, cnxMeasurementDetailId);
            query.CommandText = "INSERT INTO " + tableName +
                                "(MeasurementDetailId, CnxMeasurementDetailId, Magnitude, Unit, Value, DisplayValue, State, CaptureDate) \r\n                " +
                                "VALUES \r\n                    (@MeasurementDetailId, @CnxMeasurementDetailId, @Magnitude, @Unit, @Value, @DisplayValue, @State, @CaptureDate)";
            var result = ExecuteNonQuery(query);
            query.Parameters.Clear();
            return result;
        }

        //Delete Header and Group Table
        private bool UpdateGroupAndHeaderTableWithDeletedStatus(bool updated, DbCommand query, string measurementDetailTable, string measurementDetailId)
        {
            // This step reuses the four parameters already on the command (@MeasurementDetailId,
            // @ModifiedDate, @ObjectStatusId, @DataStatusId), so it has to follow the detail
            // update that adds them and must run before anything clears the collection. A false
            // value passed in skips both statements and is returned unchanged.
            if (updated)
            {
                query.CommandText = "UPDATE MeasurementHeaders SET ModifiedDate=@ModifiedDate, ObjectStatusId=@ObjectStatusId, DataStatusId=@DataStatusId " +
                " WHERE MeasurementHeaderId in(select MeasurementHeaderId from " + measurementDetailTable +
                " where " + measurementDetailId + " = @MeasurementDetailId)";
                // updated takes whatever ExecuteNonQuery returns, and a false result stops the
                // group update from running.
                updated = ExecuteNonQuery(query);
            }

            // This branch is reached only when the header update ran and returned true, or when
            // the caller passed true and the header update returned true.
            if (updated)
            {

                // The group is found by walking from the detail row to its header and from the
                // header to the group. This only matches once the detail row holds the given id
                // under the column named by measurementDetailId.
                query.CommandText = @"UPDATE MeasurementGroups 
                      SET ModifiedDate = @ModifiedDate,
                          ObjectStatusId = @ObjectStatusId,
                          DataStatusId = @DataStatusId
                        WHERE MeasurementGroupId in (select MeasurementGroupId from MeasurementHeaders 
                        where MeasurementHeaderId in(select MeasurementHeaderId from " + measurementDetailTable +
                        " where " + measurementDetailId + " = @MeasurementDetailId))";
                updated = ExecuteNonQuery(query);
            }
            // Returns false at the first failing step; if both steps run, it returns the group
            // update's result.
            return updated;
        }


        //Delete Header and Group Table
        private bool ConditionalUpdateGroupAndHeaderTableWithDeletedStatus(bool updated, DbCommand query, string measurementDetailTable, string measurementDetailId)
        {
            // Follows the same order and the same reliance on parameters already on the command as
            // UpdateGroupAndHeaderTableWithDeletedStatus. The difference is how the status is set.
            if (updated)
            {
                // The new DataStatusId depends on the row's current one, not on @DataStatusId. For
                // example, a header at 2 becomes 0, while a header at 1 or 3 becomes 1.
                query.CommandText = "UPDATE MeasurementHeaders SET ModifiedDate=@ModifiedDate, ObjectStatusId=@ObjectStatusId, DataStatusId = CASE WHEN DataStatusId = 2 THEN (0) ELSE 1 END " +
                " WHERE MeasurementHeaderId in(select MeasurementHeaderId from " + measurementDetailTable +
                " where " + measurementDetailId + " = @MeasurementDetailId)";
                updated = ExecuteNonQuery(query);
            }

            if (updated)
            {

                // The same CASE rule is applied to the group, so a group at 2 becomes 0 and any
                // other value becomes 1.
                query.CommandText = @"UPDATE MeasurementGroups 
                      SET ModifiedDate = @ModifiedDate,
                          ObjectStatusId = @ObjectStatusId,
                          DataStatusId = CASE WHEN DataStatusId = 2 THEN (0) ELSE 1 END
                        WHERE MeasurementGroupId in (select MeasurementGroupId from MeasurementHeaders 
                        where MeasurementHeaderId in(select MeasurementHeaderId from " + measurementDetailTable +
                        " where " + measurementDetailId + " = @MeasurementDetailId))";
                updated = ExecuteNonQuery(query);
            }
            return updated;
        }
        //Delete Detail
        private bool UpdateDetailTableWithDeletedStatus(string measurementId, LocalDataStatus dataStatus, DbCommand query, string statusId, string measurementDetailTable, string measurementDetailId)
        {
            query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measurementId));
            // ModifiedDate is stamped with the current UTC time here, not taken from the model,
            // and the header and group updates inherit this same timestamp.
            query.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));
            query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", statusId));
            query.Parameters.Add(new SQLiteParameter("@DataStatusId", (Int32)dataStatus));


            StringBuilder queryString = new StringBuilder();
            // {0} is the detail table and {1} is its key column, both inserted into the text as
            // given. For example, table InsulationMeasurementDetail and column Id produce "UPDATE
            // InsulationMeasurementDetail ... WHERE Id = @MeasurementDetailId".
            queryString.AppendFormat(" UPDATE {0} SET ModifiedDate=@ModifiedDate, ObjectStatusId=@ObjectStatusId, DataStatusId=@DataStatusId, UploadRetryCount=0  \r\n" +
                     " WHERE {1} = @MeasurementDetailId", measurementDetailTable, measurementDetailId);
            query.CommandText = queryString.ToString();
            return ExecuteNonQuery(query);
        }

        //Conditional Update Delete Detail
        private bool ConditionalUpdateInsulationTableWithDeletedStatus(string measurementId, LocalDataStatus dataStatus, DbCommand query, string statusId, string measurementDetailTable, string measurementDetailId)
        {
            query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measurementId));
            query.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));
            query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", statusId));
            // @DataStatusId is bound even though this method's own statement never reads it. The
            // CASE below ignores the dataStatus argument, so the detail's new status comes only
            // from its current one.
            query.Parameters.Add(new SQLiteParameter("@DataStatusId", (Int32)dataStatus));

            StringBuilder queryString = new StringBuilder();
            // A detail at DataStatusId 2 becomes 0 and any other value becomes 1. UploadRetryCount
            // is reset to 0 in both cases.
            queryString.AppendFormat(" UPDATE {0} SET ModifiedDate = @ModifiedDate, ObjectStatusId = @ObjectStatusId, UploadRetryCount=0, DataStatusId = CASE WHEN DataStatusId = 2 THEN (0) ELSE 1 END\r\n" +
                                "WHERE {1} = @MeasurementDetailId", measurementDetailTable, measurementDetailId);
            query.CommandText = queryString.ToString();
            return ExecuteNonQuery(query);
        }


        private bool UpdateCnxMeasurementGroup(IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> measurement, DbCommand query)
        {
            query.Parameters.Add(new SQLiteParameter("@groupId", measurement.MeasurementGroupId));
            query.Parameters.Add(new SQLiteParameter("@CreatedDate", measurement.CreatedDate));
            query.Parameters.Add(new SQLiteParameter("@ModifiedDate", measurement.ModifiedDate));
            query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderCount", measurement.MeasurementHeaderCount));
            query.Parameters.Add(new SQLiteParameter("@TextNotesCount", measurement.TextNotesCount));
            query.Parameters.Add(new SQLiteParameter("@EquipmentId", measurement.EquipmentId));
            query.Parameters.Add(new SQLiteParameter("@OrganizationId", measurement.OrganizationId));
            query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", measurement.ObjectStatusId));
            query.Parameters.Add(new SQLiteParameter("@DataStatusId", (Int32)measurement.DataStatus));
            // The property IsSyncronizedWithCloud is bound to the ISSyncedWithCloud column.
            query.Parameters.Add(new SQLiteParameter("@ISSyncedWithCloud", measurement.IsSyncronizedWithCloud));


            query.CommandText = @"UPDATE MeasurementGroups 
                      SET CreatedDate = @CreatedDate,
                          ModifiedDate = @ModifiedDate,
                          MeasurementHeaderCount = @MeasurementHeaderCount,
                          TextNotesCount= @TextNotesCount,
                          EquipmentId = @EquipmentId,
                          OrganizationId = @OrganizationId,
                          ObjectStatusId = @ObjectStatusId,
                          DataStatusId = @DataStatusId,
                          ISSyncedWithCloud = @ISSyncedWithCloud
                      WHERE MeasurementGroupId=@groupId";

            return ExecuteNonQuery(query);
        }

        /// <summary>
        /// Overwrites one MeasurementHeaders row from the header model, matched by its id. Like the
        /// group update, it leaves its parameters on the command.
        /// </summary>
        private bool UpdateCnxMeasurementHeader(DbCommand query, IMeasurementHeader<IEeVeeMeasurementDetail> header)
        {
            query.Parameters.Add(new SQLiteParameter("@headerId", header.MeasurementHeaderId));
            query.Parameters.Add(new SQLiteParameter("@typeId", header.MeasTypeId));
            query.Parameters.Add(new SQLiteParameter("@userId", header.UserAccountId));
            query.Parameters.Add(new SQLiteParameter("@captureModeId", header.CaptureModeId));
            query.Parameters.Add(new SQLiteParameter("@testId", header.MeasTestId));
            query.Parameters.Add(new SQLiteParameter("@workOrderId", header.WorkOrderId));
            query.Parameters.Add(new SQLiteParameter("@testPointId", header.TestPointId));
            query.Parameters.Add(new SQLiteParameter("@deviceId", header.DeviceId));
            query.Parameters.Add(new SQLiteParameter("@groupId", header.MeasurementGroupId));
            query.Parameters.Add(new SQLiteParameter("@phaseNum", header.PhaseNum));
            query.Parameters.Add(new SQLiteParameter("@createdDate", header.CreatedDate));
            query.Parameters.Add(new SQLiteParameter("@modifiedDate", header.ModifiedDate));
            // The object status id is not read from a stored field. It is worked out from the
            // header's ObjectStatus enum by the enum mapping service.
            query.Parameters.Add(new SQLiteParameter("@objectStatusId", _enumMappingService.GuessObjectStatusIdFromEnum(header.ObjectStatus)));
            // DataStatus is passed as the enum value itself, with no cast to Int32, unlike the
            // other helpers here.
            query.Parameters.Add(new SQLiteParameter("@dataStatusId", header.DataStatus));

            // The SET list includes MeasurementHeaderId=@headerId, which matches the WHERE clause,
            // so the key value is written back unchanged.
            query.CommandText = "UPDATE MeasurementHeaders SET MeasurementHeaderId=@headerId, MeasurementTypeId=@typeId, UserAccountId=@userId, CaptureModeId=@captureModeId, MeasurementTestId=@testId, WorkOrderId=@workOrderId, TestPointId=@testPointId, DeviceId=@deviceId, MeasurementGroupId=@groupId, PhaseNum=@phaseNum, CreatedDate=@createdDate, ModifiedDate=@modifiedDate, ObjectStatusId=@objectStatusId, DataStatusId=@dataStatusId WHERE MeasurementHeaderId=@headerId";
            return ExecuteNonQuery(query);
        }

        /// <summary>
        /// Updates the detail row first, then each reading table whose reading is present on the
        /// model, and stops at the first reading update that returns false. For example, with
        /// resistance present, voltage null and current failing, the method returns false and never
        /// attempts capacitance.
        /// </summary>
        private bool UpdateCnxMeasurementDetail(DbCommand query, IEeVeeMeasurementDetail eeVeeMeasurementDetail,
                string assetId, string assetDescription, string assetContainerDescription)
        {
            var detailId = eeVeeMeasurementDetail.MeasurementDetailId;
            // Starts as true so that a detail with no readings at all returns true.
            bool updated = true;

            // The result of the detail update is not checked, so the reading updates run whatever
            // happened to the detail row.
            UpdateEeVeeMeasurementDetail(query, eeVeeMeasurementDetail, assetId, assetDescription, assetContainerDescription);

            if (eeVeeMeasurementDetail.Measured_Resistance != null)
            {
                // Binds seven parameters, but the UPDATE below reads only @Magnitude, @Unit,
                // @Value and @CnxMeasurementDetailId. The reading row is matched by the parent
                // detail id, not by the reading's own MeasurementDetailId.
                PrepareEeVeeComplexReadingParams(query, eeVeeMeasurementDetail.Measured_Resistance, detailId);
                query.CommandText = "UPDATE CnxPrimaryMeasurement SET\r\n                Magnitude=@Magnitude, \r\n                Unit=@Unit, Value=@Value where CnxMeasurementDetailId=@CnxMeasurementDetailId";
                updated = ExecuteNonQuery(query);

                // Clearing here, before the early return, leaves the command empty whichever way
                // this branch ends, so the next reading can add the same names again.
                query.Parameters.Clear();
                if (updated == false)
                {
                    return updated;
                }
            }
            // Voltage goes to CnxSecondaryMeasurement, following the same bind, update, clear and
            // stop-on-false pattern as resistance.
            if (eeVeeMeasurementDetail.Measured_Voltage != null)
            {
                PrepareEeVeeComplexReadingParams(query, eeVeeMeasurementDetail.Measured_Voltage, detailId);
                query.CommandText = "UPDATE CnxSecondaryMeasurement SET\r\n                Magnitude=@Magnitude, \r\n                Unit=@Unit, Value=@Value where CnxMeasurementDetailId=@CnxMeasurementDetailId";
                updated = ExecuteNonQuery(query);

                query.Parameters.Clear();
                if (updated == false)
                {
                    return updated;
                }
            }
            // Current goes to CnxTertiaryMeasurement in the same way.
            if (eeVeeMeasurementDetail.Measured_Current != null)
            {
                PrepareEeVeeComplexReadingParams(query, eeVeeMeasurementDetail.Measured_Current, detailId);
                query.CommandText = "UPDATE CnxTertiaryMeasurement SET\r\n                Magnitude=@Magnitude, \r\n                Unit=@Unit, Value=@Value where CnxMeasurementDetailId=@CnxMeasurementDetailId";
                updated = ExecuteNonQuery(query);

                query.Parameters.Clear();
                if (updated == false)
                {
                    return updated;
                }
            }
            // Capacitance is the last reading, so its result is returned directly. Unlike the
            // three branches above, its parameters are not cleared here.
            if (eeVeeMeasurementDetail.Measured_Capacitance != null)
            {
                PrepareEeVeeComplexReadingParams(query, eeVeeMeasurementDetail.Measured_Capacitance, detailId);
                query.CommandText = "UPDATE CnxCapacitanceMeasurement SET\r\n                Magnitude=@Magnitude, \r\n                Unit=@Unit, Value=@Value where CnxMeasurementDetailId=@CnxMeasurementDetailId";
                return ExecuteNonQuery(query);

            }

            // Reached only when every reading that was present updated successfully and
            // capacitance was null.
            return true;
        }

        /// <summary>
        /// Rewrites the InsulationMeasurementDetail row with the given Id. Parameters come from
        /// PrepareEeVeeMeasurementParams, and the collection is cleared afterwards so the reading
        /// updates start with an empty one.
        /// </summary>
        private void UpdateEeVeeMeasurementDetail(DbCommand query, IEeVeeMeasurementDetail eeVeeMeasurementDetail,
                                            string assetId, string assetDescription, string assetContainerDescription)
        {

            PrepareEeVeeMeasurementParams(query, eeVeeMeasurementDetail, assetId, assetDescription, assetContainerDescription);
            // MeasurementHeaderId and Comments are not in this SET list, so an update leaves them
            // as they were when the row was inserted.
            query.CommandText = @"UPDATE InsulationMeasurementDetail SET
                        CreatedDate=@CreatedDate, CaptureDate=@CaptureDate, ModifiedDate=@ModifiedDate,
                        ObjectStatusId=@ObjectStatusId, DataStatusId=@DataStatusId,ReadingNumber=@ReadingNumber,ReadingTag=@ReadingTag,TimeLimit=@TimeLimit,
                        TestDuration=@TestDuration,TestVoltage=@TestVoltage,ReasonForTestEnd=@ReasonForTestEnd,RampOn=@RampOn,
                        MeasuredPI=@MeasuredPI,MeasuredDAR=@MeasuredDAR, ModelName=@ModelName, 
                        AssetId=@assetId,AssetDescription=@assetDescription,AssetContainerDescription=@assetContainerDescription,
                        TemperatureCompensation=@TemperatureCompensation,Humidity=@Humidity  
                        where Id=@Id ";
            ExecuteNonQuery(query);
            query.Parameters.Clear();
        }
        /// <summary>
        /// Binds the seven values shared by the complex-reading inserts and updates. StateCode is
        /// cast to Int32 for storage.
        /// </summary>
        private void PrepareEeVeeComplexReadingParams(DbCommand query, ICnxComplexData cnxComplexData, string cnxMeasurementDetailId)
        {
            query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", cnxComplexData.MeasurementDetailId));
            query.Parameters.Add(new SQLiteParameter("@CnxMeasurementDetailId", cnxMeasurementDetailId));
            query.Parameters.Add(new SQLiteParameter("@Magnitude", cnxComplexData.Magnitude));
            query.Parameters.Add(new SQLiteParameter("@Unit", cnxComplexData.Unit));
            query.Parameters.Add(new SQLiteParameter("@Value", cnxComplexData.Value));
            query.Parameters.Add(new SQLiteParameter("@DisplayValue", cnxComplexData.DisplayValue));
            query.Parameters.Add(new SQLiteParameter("@State", (Int32)cnxComplexData.StateCode));
        }

        private void PrepareEeVeeSeriesReadingParams(DbCommand query, ISeriesReadingComplexData cnxComplexData, string cnxMeasurementDetailId)
        {
            query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", cnxComplexData.MeasurementDetailId));
            query.Parameters.Add(new SQLiteParameter("@CnxMeasurementDetailId", cnxMeasurementDetailId));
            query.Parameters.Add(new SQLiteParameter("@Magnitude", cnxComplexData.Magnitude));
            query.Parameters.Add(new SQLiteParameter("@Unit", cnxComplexData.Unit));
            query.Parameters.Add(new SQLiteParameter("@Value", cnxComplexData.Value));
            query.Parameters.Add(new SQLiteParameter("@DisplayValue", cnxComplexData.DisplayValue));
            query.Parameters.Add(new SQLiteParameter("@State", (Int32)cnxComplexData.StateCode));
            query.Parameters.Add(new SQLiteParameter("@CaptureDate", cnxComplexData.CaptureDate));
        }       
    }
}
