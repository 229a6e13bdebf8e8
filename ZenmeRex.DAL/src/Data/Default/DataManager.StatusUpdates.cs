/*
 * Writes to the local SQLite database on behalf of DataManager: measurement groups and headers,
 * feature toggles, sync flags, service passwords, asset assignments and data-status values. Most
 * public methods take a caller's SQLiteCommand and pass QueryDatabase a callback that adds named
 * parameters, sets CommandText and returns the result of ExecuteNonQuery. Private helpers either
 * fill a command's parameters or build the text of an IN or LIKE list, doubling single quotes in
 * each id. Several updates use a CASE that keeps a DataStatusId of 2 and sets every other value to
 * 1. The MeasurementCategory argument picks the detail table: InsulationMeasurementDetail keyed by
 * Id for Cnx, otherwise MeasurementDetails keyed by MeasurementDetailId.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;
using ZenmeRex.DAL.Default;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.FeatureToggle;
using ZenmeRex.Services.Utils;
using ZenmeRex.Utils;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataManager : IDataManager
    {
        #region Cnx Helper Methods

        /// <summary>
        /// Only adds parameters and sets no CommandText, so the caller must supply SQL that uses
        /// these exact names. The parameters are appended to whatever the command already holds,
        /// and nothing here clears them first.
        /// </summary>
        private void PrepareEeVeeMeasurementParams(DbCommand query, IEeVeeMeasurementDetail eeVeeMeasurementDetail, string assetId, string assetDescription, string assetContainerDescription)
        {
            query.Parameters.Add(new SQLiteParameter("@Id", eeVeeMeasurementDetail.MeasurementDetailId));
            // @CaptureDate and @CreatedDate both take CreatedDate, so a new detail row gets the
            // same value in both columns.
            query.Parameters.Add(new SQLiteParameter("@CaptureDate", eeVeeMeasurementDetail.CreatedDate));
            query.Parameters.Add(new SQLiteParameter("@CreatedDate", eeVeeMeasurementDetail.CreatedDate));
            query.Parameters.Add(new SQLiteParameter("@ModifiedDate", eeVeeMeasurementDetail.ModifiedDate));
            query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", eeVeeMeasurementDetail.ObjectStatusId));

            // The enum is cast to int because the DataStatusId column holds the numeric status,
            // which the CASE expressions further down compare against 0 and 2.
            query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)eeVeeMeasurementDetail.DataStatus));

            query.Parameters.Add(new SQLiteParameter("@Comments", eeVeeMeasurementDetail.Comments));

            query.Parameters.Add(new SQLiteParameter("@ModelName", eeVeeMeasurementDetail.DeviceModelName));

            query.Parameters.Add(new SQLiteParameter("@ReadingNumber", eeVeeMeasurementDetail.ReadingNumber));
            query.Parameters.Add(new SQLiteParameter("@ReadingTag", eeVeeMeasurementDetail.ReadingTag));
            query.Parameters.Add(new SQLiteParameter("@TimeLimit", eeVeeMeasurementDetail.TimeLimit));
            query.Parameters.Add(new SQLiteParameter("@TestDuration", eeVeeMeasurementDetail.TestDuration));
            query.Parameters.Add(new SQLiteParameter("@TestVoltage", eeVeeMeasurementDetail.TestVoltage));
            query.Parameters.Add(new SQLiteParameter("@ReasonForTestEnd", eeVeeMeasurementDetail.ReasonForTestEnd));
            query.Parameters.Add(new SQLiteParameter("@RampOn", eeVeeMeasurementDetail.RampOn));
            query.Parameters.Add(new SQLiteParameter("@MeasuredPI", eeVeeMeasurementDetail.Measured_PI));
            query.Parameters.Add(new SQLiteParameter("@MeasuredDAR", eeVeeMeasurementDetail.Measured_DAR));

            // The asset values come from the method arguments rather than the detail object, so
            // the caller decides which asset the row is linked to.
            query.Parameters.Add(new SQLiteParameter("@assetId", assetId));
            query.Parameters.Add(new SQLiteParameter("@assetDescription", assetDescription));
            query.Parameters.Add(new SQLiteParameter("@assetContainerDescription", assetContainerDescription));

            query.Parameters.Add(new SQLiteParameter("@TemperatureCompensation", eeVeeMeasurementDetail.TemperatureCompensation));
            query.Parameters.Add(new SQLiteParameter("@Humidity", eeVeeMeasurementDetail.Humidity));
        }

        /// <summary>
        /// Adds the header's values as parameters and inserts one MeasurementHeaders row. It
        /// returns false only when ExecuteNonQuery reports failure. The parameters are appended to
        /// the passed command, so a command that already holds parameters from an earlier call
        /// keeps them as well.
        /// </summary>
        private bool CreateCnxMeasurementHeader(DbCommand query, IMeasurementHeader<IEeVeeMeasurementDetail> header)
        {
            query.Parameters.Add(new SQLiteParameter("@MeasurementGroupId", header.MeasurementGroupId));
            query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", header.MeasurementHeaderId));
            query.Parameters.Add(new SQLiteParameter("@CreatedDate", header.CreatedDate));
            // CaptureDate is filled from CreatedDate, the same rule that
            // PrepareEeVeeMeasurementParams uses for detail rows.
            query.Parameters.Add(new SQLiteParameter("@CaptureDate", header.CreatedDate));
            query.Parameters.Add(new SQLiteParameter("@ModifiedDate", header.ModifiedDate));
            query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", header.ObjectStatusId));
            // MeasurementType is dereferenced, so a header without a MeasurementType throws here
            // before any SQL runs.
            query.Parameters.Add(new SQLiteParameter("@MeasurementTypeId", header.MeasurementType.MeasurementTypeId));
            query.Parameters.Add(new SQLiteParameter("@UserAccountId", header.UserAccountId));
            query.Parameters.Add(new SQLiteParameter("@DeviceId", header.DeviceId));
            query.Parameters.Add(new SQLiteParameter("@MeasurementDetailCount", header.MeasurementDetailCount));
            query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)header.DataStatus));

            query.CommandText = @"INSERT INTO MeasurementHeaders (MeasurementGroupId, MeasurementHeaderId, CreatedDate, ModifiedDate, ObjectStatusId, MeasurementTypeId, UserAccountId, DeviceId, DataStatusId, CaptureDate, MeasurementDetailCount) VALUES (@MeasurementGroupId, @MeasurementHeaderId, @CreatedDate, @ModifiedDate, @ObjectStatusId, @MeasurementTypeId, @UserAccountId, @DeviceId, @DataStatusId, @CaptureDate, @MeasurementDetailCount)";

            if (!ExecuteNonQuery(query))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts the parent MeasurementGroups row. A header row carries the same
        /// MeasurementGroupId, so callers that write both would normally create the group first.
        /// The boolean result mirrors ExecuteNonQuery.
        /// </summary>
        private bool CreateCnxMeasurementGroup(IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> measurementGroup, DbCommand query)
        {
            query.Parameters.Add(new SQLiteParameter("@MeasurementGroupId", measurementGroup.MeasurementGroupId));
            query.Parameters.Add(new SQLiteParameter("@CreatedDate", measurementGroup.CreatedDate));
            query.Parameters.Add(new SQLiteParameter("@ModifiedDate", measurementGroup.ModifiedDate));
            query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", measurementGroup.ObjectStatusId));
            query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)measurementGroup.DataStatus));
            query.Parameters.Add(new SQLiteParameter("@OrganizationId", measurementGroup.OrganizationId));
            query.CommandText = @"INSERT INTO MeasurementGroups (MeasurementGroupId, CreatedDate, ModifiedDate, ObjectStatusId, DataStatusId, OrganizationId)
                      VALUES (@MeasurementGroupId, @CreatedDate, @ModifiedDate, @ObjectStatusId, @DataStatusId, @OrganizationId)";

            if (!ExecuteNonQuery(query))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Retrieving data
        private string BuildCommandText(IList<string> ids, MeasurementTables tableName)
        {
            string queryText = string.Empty;
            var str = new StringBuilder();
            switch (tableName)
            {
                case MeasurementTables.MeasurementHeaders:
                    // For ids ["g1","g2"] this yields "... WHERE MeasurementGroupId
                    // in('g1','g2')", because AppendIds adds the closing bracket.
                    str.Append("UPDATE MeasurementHeaders SET DataStatusId=@DataStatusId WHERE MeasurementGroupId in(");
                    AppendIds(ids, str);
                    queryText = str.ToString();
                    break;
                case MeasurementTables.MeasurementGroups:
                    str.Append("UPDATE MeasurementGroups SET DataStatusId=@DataStatusId WHERE MeasurementGroupId in(");
                    AppendIds(ids, str);
                    queryText = str.ToString();
                    break;
                case MeasurementTables.MeasurementDetails:
                    str.Append("UPDATE MeasurementDetails SET DataStatusId=@DataStatusId WHERE MeasurementHeaderId in(");
                    AppendIds(ids, str);
                    queryText = str.ToString();
                    break;
            }
            return queryText;
        }

        /// <summary>
        /// Writes each id as a quoted literal with a comma after it, removes the final comma, then
        /// closes the bracket. For ["a","b'c"] it appends 'a','b''c'). An empty list appends only
        /// ")", which leaves the IN list empty. A null id becomes ''.
        /// </summary>
        private void AppendIds(IList<string> ids, StringBuilder idsBuilder)
        {
            foreach (var id in ids)
            {
                idsBuilder.Append("'");
                // Doubling each single quote keeps an id such as O'Neil inside its literal,
                // because the ids are written into the SQL text rather than bound as parameters.
                idsBuilder.Append(id?.Replace("'", "''"));
                idsBuilder.Append("'");
                idsBuilder.Append(",");
            }

            if (ids.Count > 0)
            {
                // The count check matters, because with no ids the last character would be the
                // opening bracket written by the caller.
                idsBuilder.Remove(idsBuilder.Length - 1, 1); //Remove unwanted last ","
            }

            idsBuilder.Append(")");
        }

        /// <summary>
        /// Builds OR-joined prefix matches on MeasurementFilePath. For ["x","y"] it appends
        /// (MeasurementFilePath like 'x%') OR(MeasurementFilePath like 'y%'). The trailing % makes
        /// each entry match paths that start with that value. An empty list appends nothing, and
        /// there is no surrounding bracket, so the caller has to wrap the text where it is combined
        /// with other conditions.
        /// </summary>
        private void AppendLike(IList<string> ids, StringBuilder idsBuilder)
        {
            for (int i = 0; i <= ids.Count - 1; i++)
            {
                idsBuilder.Append("(");
                idsBuilder.Append("MeasurementFilePath like ");
                idsBuilder.Append("'");
                idsBuilder.Append(ids[i]?.Replace("'", "''"));
                idsBuilder.Append("%'");
                idsBuilder.Append(")");
                // " OR" is added after every entry except the last, so the text never ends with a
                // dangling OR.
                if (i != ids.Count - 1)
                {
                    idsBuilder.Append(" OR");
                }
            }
        }

        /// <summary>
        /// Opens its own read-only connection, runs the callback on a fresh command and returns the
        /// callback's result. The using block disposes the connection on both success and failure.
        /// Exceptions are logged and then rethrown, so callers still see them and the false default
        /// is never returned on error.
        /// </summary>
        protected bool QueryDatabaseWithNewConnection(Func<DbCommand, bool> queryFunction)
        {
            bool returnValue = false;
            using (SqlLiteDbReadOnlyConnection connection = new SqlLiteDbReadOnlyConnection())
            {
                try
                {
                    SQLiteCommand cmd = connection.OpenConnection().CreateCommand();
                    returnValue = queryFunction.Invoke(cmd);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("QueryDatabaseWithNewConnection", ex);
                    throw;
                }
            }

            return returnValue;
        }
        #endregion

        #region Update data
        /// <summary>
        /// Runs the enabled flag, version and description through SecurityUtils.Instance.Protect,
        /// using the same second argument for all three, before the callback runs. The table
        /// therefore stores the values Protect returns, and readers must apply the matching reverse
        /// step.
        /// </summary>
        public bool UpdateFeature(SQLiteCommand cmd, IFeature feature)
        {
            var activeFlag = SecurityUtils.Instance.Protect(feature.IsEnable.ToString(), "<feature-toggle-entropy>", true);
            var version = SecurityUtils.Instance.Protect(feature.FeatureVersion, "<feature-toggle-entropy>", true);
            var desc = SecurityUtils.Instance.Protect(feature.FeatureDescription, "<feature-toggle-entropy>", true);

            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@FeatureActiveFlag", activeFlag));
                query.Parameters.Add(new SQLiteParameter("@Version", version));
                query.Parameters.Add(new SQLiteParameter("@FeatureDesc", desc));

                // INSERT OR REPLACE either adds a row or replaces the row that clashes on one of
                // the table's unique keys. Which rows count as clashing depends on the
                // FeatureToggle schema.
                query.CommandText = @"INSERT OR REPLACE INTO FeatureToggle(
                        Version,FeatureDesc,FeatureActiveFlag)
                        VALUES (@Version,@FeatureDesc,@FeatureActiveFlag)";

                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Empties FeatureToggle and removes its entry from sqlite_sequence, which SQLite uses to
        /// track AUTOINCREMENT values. The next inserted row then takes the first id again.
        /// </summary>
        public bool ClearFeatureToggle(SQLiteCommand cmd)
        {
            return QueryDatabase(cmd, query =>
            {
                //Delete all existing features 
                query.CommandText = @"DELETE FROM FeatureToggle   
                      ";
                // The result of this delete is ignored, so the method's return value reflects only
                // the sqlite_sequence delete.
                ExecuteNonQuery(query);

                //Reset the feature table to start with default value zero
                query.Parameters.Add(new SQLiteParameter("@TableName", "FeatureToggle"));
                // The table name is passed as a parameter because here it is compared as a value
                // in the NAME column, not used as an identifier.
                query.CommandText = @"DELETE FROM sqlite_sequence WHERE NAME=@TableName";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Stores the offset in the SyncStatusInformation row for this user, and touches only rows
        /// whose UserID matches.
        /// </summary>
        public bool UpdateSyncMeasurementsUpdatedStatus(SQLiteCommand cmd, int offset, string userID)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@UpdatedMeasurementsOffset", offset));
                query.Parameters.Add(new SQLiteParameter("@userID", userID));
                query.CommandText = "UPDATE SyncStatusInformation SET UpdatedMeasurementsOffset=@UpdatedMeasurementsOffset WHERE UserID=@userID";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Sets LoadDataToUI for this user's sync row. The value is passed as an int rather than a
        /// bool.
        /// </summary>
        public bool UpdateLoadDataForSync(SQLiteCommand cmd, int loadData, string userID)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@loadDataToUI", loadData));
                query.Parameters.Add(new SQLiteParameter("@userID", userID));
                query.CommandText = "UPDATE SyncStatusInformation SET LoadDataToUI=@loadDataToUI WHERE UserID=@userID";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Sets the SyncInProgress flag on the Users row, matching userID against UserAccountId
        /// rather than a UserID column.
        /// </summary>
        public bool UpdateSyncInProgress(SQLiteCommand cmd, int syncInProgress, string userID)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@syncInProgress", syncInProgress));
                query.Parameters.Add(new SQLiteParameter("@userID", userID));
                query.CommandText = "UPDATE Users SET SyncInProgress=@syncInProgress WHERE UserAccountId=@userID";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// The password goes through SecurityUtils.Instance.Protect before it is bound, so
        /// ServicePassword holds Protect's output and not the argument as given.
        /// </summary>
        public bool UpdateServicePassword(SQLiteCommand cmd, string userId, string password)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@servicePassword", SecurityUtils.Instance.Protect(password, string.Empty, true)));
                query.Parameters.Add(new SQLiteParameter("@userID", userId));
                query.CommandText = "UPDATE Users SET ServicePassword=@servicePassword WHERE UserAccountId=@userID";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Links one detail row to an asset by writing the asset id, description and container
        /// path, and refreshes ModifiedDate. UploadRetryCount is reset to 0.
        /// </summary>
        public bool AssignAssetToMeasurement(SQLiteCommand cmd, string measurementDetailId, string assetId, string assetDescription, string containerPath, DateTime modifiedDate, MeasurementCategory measurementCategory)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDate));
                query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@assetId", assetId));
                query.Parameters.Add(new SQLiteParameter("@assetDescription", assetDescription));
                query.Parameters.Add(new SQLiteParameter("@containerPath", containerPath));
                string tableName;
                string MeasurementDetailTableSaveColum;
                // The table and key column come only from these fixed literals, which is why they
                // can be joined into the SQL while the values stay as parameters.
                if (measurementCategory == MeasurementCategory.Cnx)
                {
                    tableName = "InsulationMeasurementDetail";
                    MeasurementDetailTableSaveColum = "Id";
                }
                else
                {
                    tableName = "MeasurementDetails";
                    MeasurementDetailTableSaveColum = "MeasurementDetailId";
                }
                // The CASE keeps status 2 and sets all other values to 1. For example 0 becomes 1,
                // 1 stays 1, 2 stays 2 and 3 becomes 1.
                query.CommandText = @"UPDATE " + tableName + " SET AssetId = @assetId, AssetDescription= @assetDescription, AssetContainerDescription=@containerPath,ModifiedDate=@ModifiedDate, UploadRetryCount=0, DataStatusId= case when DataStatusId = 0 then 1  when DataStatusId = 2 then 2 else 1  end WHERE " + MeasurementDetailTableSaveColum + "=@measurementDetailId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// The list version of AssignAssetToMeasurement. It writes the same asset columns and
        /// status CASE to every listed row in a single UPDATE, but it does not reset
        /// UploadRetryCount.
        /// </summary>
        public bool AssignAssetToMeasurementList(SQLiteCommand cmd, IList<string> measurementDetailId, string assetId, string assetDescription, string containerPath, DateTime modifiedDateTime, MeasurementCategory measurementCategory)
        {
            return QueryDatabase(cmd, query =>
            {
                string tableName;
                string MeasurementDetailTableSaveColum;
                if (measurementCategory == MeasurementCategory.Cnx)
                {
                    tableName = "InsulationMeasurementDetail";
                    MeasurementDetailTableSaveColum = "Id";
                }
                else
                {
                    tableName = "MeasurementDetails";
                    MeasurementDetailTableSaveColum = "MeasurementDetailId";
                }
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDateTime));
                // The statement text below matches rows through the inline IN list, not through
                // this parameter.
                query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@assetId", assetId));
                query.Parameters.Add(new SQLiteParameter("@assetDescription", assetDescription));
                query.Parameters.Add(new SQLiteParameter("@containerPath", containerPath));
                StringBuilder inStrBuilder = new StringBuilder();
                inStrBuilder.Append("UPDATE "+tableName+" SET AssetId = @assetId,ModifiedDate=@ModifiedDate, AssetDescription= @assetDescription, AssetContainerDescription=@containerPath,DataStatusId= case when DataStatusId = 0 then 1  when DataStatusId = 2 then 2 else 1  end WHERE "+ MeasurementDetailTableSaveColum + " in (");
                // Ids are inlined with doubled quotes, the same way AppendIds writes them. For
                // ["d1","d2"] the clause ends with in ('d1','d2').
                foreach (var el in measurementDetailId)
                {
                    inStrBuilder.Append("'");
                    inStrBuilder.Append(el?.Replace("'", "''"));
                    inStrBuilder.Append("'");
                    inStrBuilder.Append(",");
                }
                // With an empty list the final character is the opening bracket, so it must not be
                // removed. The statement then ends in "in ()".
                if (measurementDetailId.Count > 0)
                {
                    inStrBuilder.Remove(inStrBuilder.Length - 1, 1); //Remove unwanted last ","
                }
                inStrBuilder.Append(")");
                query.CommandText = inStrBuilder.ToString();
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Clears the asset link by setting the three asset columns to NULL. It applies the same
        /// ModifiedDate, retry reset and status CASE as an assignment, so an unassignment is marked
        /// the same way as an assignment.
        /// </summary>
        public bool UnAssignAssetToMeasurement(SQLiteCommand cmd, string measurementDetailId, DateTime modifiedDateTime, MeasurementCategory measurementCategory)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDateTime));
                string tableName;
                string MeasurementDetailTableSaveColum;
                if (measurementCategory == MeasurementCategory.Cnx)
                {
                    tableName = "InsulationMeasurementDetail";
                    MeasurementDetailTableSaveColum = "Id";
                }
                else
                {
                    tableName = "MeasurementDetails";
                    MeasurementDetailTableSaveColum = "MeasurementDetailId";
                }
                query.CommandText = "UPDATE "+tableName+" SET AssetId = null, AssetDescription= null, AssetContainerDescription=null,ModifiedDate=@ModifiedDate, UploadRetryCount=0, DataStatusId= case when DataStatusId = 0 then 1  when DataStatusId = 2 then 2 else 1  end WHERE " + MeasurementDetailTableSaveColum + "=@measurementDetailId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Updates the header row that owns the given detail. The subquery reads
        /// MeasurementHeaderId from the chosen detail table, and the outer UPDATE applies
        /// ModifiedDate and the status CASE to that header. If no detail row matches, no header is
        /// changed.
        /// </summary>
        public bool UpdateMeasurementHeaderDataStatus(SQLiteCommand cmd ,string measurementDetailId, DateTime modifiedDateTime, MeasurementCategory measurementCategory)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDateTime));
                string tableName;
                string MeasurementDetailTableSaveColum;
                if (measurementCategory == MeasurementCategory.Cnx)
                {
                    tableName = "InsulationMeasurementDetail";
                    MeasurementDetailTableSaveColum = "Id";
                }
                else
                {
                    tableName = "MeasurementDetails";
                    MeasurementDetailTableSaveColum = "MeasurementDetailId";
                }
                query.CommandText = "UPDATE MeasurementHeaders SET ModifiedDate=@ModifiedDate, DataStatusId= case when DataStatusId = 0 then 1  when DataStatusId = 2 then 2 else 1  end WHERE MeasurementHeaderId in(select MeasurementHeaderId from " + tableName + " where " + MeasurementDetailTableSaveColum + "= @measurementDetailId)";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// The list form of UpdateMeasurementHeaderDataStatus. Every header that owns at least one
        /// of the listed details is updated once, even if it owns several of them.
        /// </summary>
        public bool UpdateMeasurementHeaderListDataStatus(SQLiteCommand cmd, IList<string> measurementDetailId, DateTime modifiedDateTime, MeasurementCategory measurementCategory)
        {
            return QueryDatabase(cmd, query =>
            {
                string tableName;
                string MeasurementDetailTableSaveColum;
                if (measurementCategory == MeasurementCategory.Cnx)
                {
                    tableName = "InsulationMeasurementDetail";
                    MeasurementDetailTableSaveColum = "Id";
                }
                else
                {
                    tableName = "MeasurementDetails";
                    MeasurementDetailTableSaveColum = "MeasurementDetailId";
                }
                query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementDetailId));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDateTime));
                StringBuilder inStrBuilder = new StringBuilder();
                inStrBuilder.Append("UPDATE MeasurementHeaders SET ModifiedDate=@ModifiedDate, DataStatusId= case when DataStatusId = 0 then 1  when DataStatusId = 2 then 2 else 1  end WHERE MeasurementHeaderId in(select MeasurementHeaderId from "+tableName+" where "+ MeasurementDetailTableSaveColum + " in (");
                foreach (var el in measurementDetailId)
                {
                    inStrBuilder.Append("'");
                    inStrBuilder.Append(el?.Replace("'", "''"));
                    inStrBuilder.Append("'");
                    inStrBuilder.Append(",");
                }
                if (measurementDetailId.Count > 0)
                {
                    inStrBuilder.Remove(inStrBuilder.Length - 1, 1); //Remove unwanted last ","
                }
                // Two brackets are needed, one closing the inline id list and one closing the
                // subquery.
                inStrBuilder.Append("))");
                query.CommandText = inStrBuilder.ToString();
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Sets the same status on one header, one group and one detail, in that order, and returns
        /// false at the first statement that fails. Statements that already ran are not undone by
        /// this method.
        /// </summary>
        public bool UpdateLocalDataStatus(SQLiteCommand cmd, int status, string groupId, string headerId, string detailId)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", status));
                query.Parameters.Add(new SQLiteParameter("@MeasurementGroupId", groupId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", headerId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detailId));
                // All three statements reuse the parameters added above. Each statement refers
                // only to its own key parameter plus @DataStatusId.
                query.CommandText = $"UPDATE MeasurementHeaders SET DataStatusId=@DataStatusId WHERE MeasurementHeaderId=@MeasurementHeaderId";
                if (!ExecuteNonQuery(query))
                    return false;
                query.CommandText = $"UPDATE MeasurementGroups SET DataStatusId=@DataStatusId WHERE MeasurementGroupId=@MeasurementGroupId";
                if (!ExecuteNonQuery(query))
                    return false;
                query.CommandText = $"UPDATE MeasurementDetails SET DataStatusId=@DataStatusId WHERE MeasurementDetailId=@MeasurementDetailId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Overwrites the text note's status with the given value directly, without the CASE used
        /// for measurements.
        /// </summary>
        public bool UpdateTextNoteLocalDataStatus(SQLiteCommand cmd, int status, string id)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", status));
                query.Parameters.Add(new SQLiteParameter("@Id", id));
                query.CommandText = $"UPDATE TextNotes SET DataStatusId=@DataStatusId WHERE TextNoteId=@Id";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// The bool is bound directly as the parameter value for IsS3UploadRequired on the matching
        /// MeasurementDetails row.
        /// </summary>
        public bool UpdateIsS3UploadRequired(SQLiteCommand cmd, bool status, string id)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@IsS3UploadRequired", status));
                query.Parameters.Add(new SQLiteParameter("@Id", id));
                query.CommandText = $"UPDATE MeasurementDetails SET IsS3UploadRequired=@IsS3UploadRequired WHERE MeasurementDetailId=@Id";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Deletes the text note row whose TextNoteId matches the given id.
        /// </summary>
        public bool DeleteTextNoteFromDb(SQLiteCommand cmd, string id)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", id));
                query.CommandText = $"DELETE FROM TextNotes where TextNoteId =@Id";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Stamps the group with the current UTC time, taken when the callback runs rather than
        /// from an argument. The CASE keeps 2 and sets any other status to 1, so 0 becomes 1 and 2
        /// stays 2.
        /// </summary>
        public bool UpdateMeasurementGroupLocalDataStatusAndModifiedDate(SQLiteCommand cmd, string id)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ModifiedTime", DateTime.UtcNow));
                query.Parameters.Add(new SQLiteParameter("@Id", id));
                query.CommandText = $"UPDATE MeasurementGroups SET ModifiedDate=@ModifiedTime" +
                                    $" ,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE MeasurementGroupId=@Id";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Uses the same rule as the measurement group update, applied to AcousticMeasurementGroup
        /// and keyed on AcousticMeasurementGroupId.
        /// </summary>
        public bool UpdateAcousticMeasurementGroupDataStatusAndModifiedDate(SQLiteCommand cmd, string groupid)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));
                query.Parameters.Add(new SQLiteParameter("@Id", groupid));
                query.CommandText = $"UPDATE AcousticMeasurementGroup SET ModifiedDate=@ModifiedDate" +
                                    $" ,DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END WHERE AcousticMeasurementGroupId=@Id";
                return ExecuteNonQuery(query);
            });
        }
        #endregion
    }
}
