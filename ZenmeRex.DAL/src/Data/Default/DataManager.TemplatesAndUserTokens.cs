/*
 * Writes sync bookkeeping, user and token rows, measurement edits, deletions, template seeding and
 * coach-mark flags to the local SQLite store. Most public methods hand the caller's SQLiteCommand
 * to QueryDatabase and pass it a lambda. The lambda binds named parameters, sets CommandText and
 * runs ExecuteNonQuery, so one command can carry several statements in turn. Where statements are
 * chained, parameters bound for an earlier statement stay on the command and are reused by later
 * ones by name. UpdateUserLogged and InsertIntoMeasurementsRelatedAssetTable work on a DbCommand
 * the caller already holds, without QueryDatabase. The template methods only forward the command
 * to a DataSeedManager.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using ZenmeRex.Logger;
using System.Linq;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.Services.Utils;
using ZenmeRex.Utils;
using ZenmeRex.DAL.Default;

namespace ZenmeRex.DAL.Data.Default
{
    /// <summary>
    /// DataManager 
    /// </summary>
    /// <seealso cref="IDataManager" />
    public partial class DataManager : IDataManager
    {
       /// <summary>
       /// Stamps the current UTC time as ModifiedDate on one measurement detail row. The
       /// measurement type chooses the table and its key column: Cnx goes to
       /// InsulationMeasurementDetail keyed by Id, and every other variant, including the default
       /// Thermal, goes to MeasurementDetails keyed by MeasurementDetailId.
       /// </summary>
       public bool UpdateModifiedDateForMeasurementDetails(SQLiteCommand cmd, string id, MeasurementTypeVariants measurementType = MeasurementTypeVariants.Thermal)
        {
            return QueryDatabase(cmd, query =>
            {
                // The timestamp is taken here, inside the lambda, so it records when the statement
                // is built rather than any time supplied by the caller.
                query.Parameters.Add(new SQLiteParameter("@ModifiedTime", DateTime.UtcNow));
                query.Parameters.Add(new SQLiteParameter("@Id", id));
                // Both statements use the same @ModifiedTime and @Id names, so the parameters can
                // be bound once before the branch picks the text.
                if (measurementType == MeasurementTypeVariants.Cnx)
                {
                    query.CommandText = "UPDATE InsulationMeasurementDetail SET ModifiedDate=@ModifiedTime WHERE Id=@Id";
                }
                else
                {
                    query.CommandText = "UPDATE MeasurementDetails SET ModifiedDate=@ModifiedTime WHERE MeasurementDetailId=@Id";
                }
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Sets the data status on a set of rows in the table named by tableName. The SQL text is
        /// not fixed here; it comes from BuildCommandText, which receives the same id list and
        /// table enum.
        /// </summary>
        public bool UpdateLocalDataStatus(SQLiteCommand cmd, int status, IList<string> ids, MeasurementTables tableName)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", status));
                query.Parameters.Add(new SQLiteParameter("@Ids", ids));
                // The text must be assigned after the parameters are bound, because
                // ExecuteNonQuery runs whatever CommandText holds at that moment.
                query.CommandText = BuildCommandText(ids, tableName);
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Adds the CNX syns status info to sqllite.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="data">The data.</param>
        public bool AddCnxSyncStatusInformation(SQLiteCommand cmd, ISyncStatusInformation data)
        {
            // Inserts one SyncStatusInformation row from the supplied object. DataType is stored
            // as the caller gives it and is not forced to Cnx, unlike the matching update below.
            try
            {
                // The value returned by QueryDatabase is discarded, so a statement that reports
                // failure without throwing still leads to a true result.
                QueryDatabase(cmd, query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@UserID", data.UserId));
                    query.Parameters.Add(new SQLiteParameter("@TotalDataCount", data.TotalDataCount));
                    query.Parameters.Add(new SQLiteParameter("@DownloadedDataCount", data.DownloadedDataCount));
                    // The DataType, TaskType and DataStatusType enums are stored as their integer
                    // values. Lookups elsewhere in this file match on those same integers.
                    query.Parameters.Add(new SQLiteParameter("@DataType", (int)data.DataType));
                    query.Parameters.Add(new SQLiteParameter("@CreatedTime", data.CreatedTime));
                    query.Parameters.Add(new SQLiteParameter("@ModifiedTime", data.ModifiedTime));
                    query.Parameters.Add(new SQLiteParameter("@taskType", (int)data.TaskType));
                    query.Parameters.Add(new SQLiteParameter("@dataStatusType", (int)data.DataStatusType));
                    query.CommandText = @"INSERT INTO SyncStatusInformation (UserID, TotalDataCount, DownloadedDataCount, DataType, 
                                        CreatedTime, ModifiedTime, taskType, dataStatusType)
                                        VALUES (@UserID, @TotalDataCount, @DownloadedDataCount, @DataType, @CreatedTime, @ModifiedTime,
                                        @taskType, @dataStatusType)";
                    return ExecuteNonQuery(query);
                });

                // False is returned only when an exception escapes QueryDatabase and reaches the
                // catch block below, which logs it under the method name.
                return true;
            }
            catch (Exception ex)
            {

                ZenmeRexLogger.Logger.LogException("AddCnxSyncStatusInformation", ex);
                return false;
            }
        }

        /// <summary>
        /// Updates the CNX synnc status info to sqllite.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="data">The data.</param>
        public bool UpdateCnxSyncStatusInformation(SQLiteCommand cmd, ISyncStatusInformation data)
        {
            // Updates the counters and modified time of an existing SyncStatusInformation row. The
            // result is whatever QueryDatabase reports, or false after a logged exception.
            try
            {
                bool updated = QueryDatabase(cmd, query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@ID", data.Id));
                    query.Parameters.Add(new SQLiteParameter("@UserID", data.UserId));
                    query.Parameters.Add(new SQLiteParameter("@TotalDataCount", data.TotalDataCount));
                    query.Parameters.Add(new SQLiteParameter("@ModifiedTime", data.ModifiedTime));
                    query.Parameters.Add(new SQLiteParameter("@DownloadedDataCount", data.DownloadedDataCount));
                    // DataType is always bound as SyncStatusInfoDataType.Cnx, whatever
                    // data.DataType holds. A row stored with another data type therefore never
                    // matches this update.
                    query.Parameters.Add(new SQLiteParameter("@DataType", (int)SyncStatusInfoDataType.Cnx));
                    query.Parameters.Add(new SQLiteParameter("@taskType", (int)data.TaskType));
                    query.Parameters.Add(new SQLiteParameter("@dataStatusType", (int)data.DataStatusType));
                    // The row must match on all five keys: ID, UserID, DataType, taskType and
                    // dataStatusType. Only TotalDataCount, ModifiedTime and DownloadedDataCount
                    // change. UserID, taskType and dataStatusType stay fixed, so changing any of
                    // them in data makes the WHERE match nothing.
                    query.CommandText = @"UPDATE SyncStatusInformation SET TotalDataCount =  @TotalDataCount, 
                        ModifiedTime = @ModifiedTime, DownloadedDataCount = @DownloadedDataCount WHERE ID=@ID AND UserID=@UserID
                        and DataType=@DataType and taskType=@taskType and dataStatusType=@dataStatusType ";
                    return ExecuteNonQuery(query);
                });

                // Unlike the insert above, this passes through the QueryDatabase result instead of
                // assuming success.
                return updated;
            }
            catch (Exception ex)
            {

                ZenmeRexLogger.Logger.LogException("UpdateCnxSyncStatusInformation", ex);
                return false;
            }
        }

        /// <summary>
        /// Updates the modified measurement offset to sqllite.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="count">The count.</param>
        public bool UpdateModifiedMeasurementOffsetAndModifiedTime(SQLiteCommand cmd, string userId, int count, long modifiedTime
            , SyncStatusInfoDataType syncStatusInfoDataType, TaskType taskType, DataStatusType dataStatusType)
        {
            // Sets the UpdatedMeasurementsOffset for every SyncStatusInformation row of this user,
            // data type, task type and status. No row ID is used, so all rows sharing that
            // combination change together. The method returns true unless an exception escapes
            // QueryDatabase, in which case it logs the exception and returns false.
            try
            {
                QueryDatabase(cmd, query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@UserID", userId));
                    query.Parameters.Add(new SQLiteParameter("@UpdatedMeasurementsOffset", count));
                    query.Parameters.Add(new SQLiteParameter("@ModifiedTime", modifiedTime));
                    query.Parameters.Add(new SQLiteParameter("@DataType", (int)syncStatusInfoDataType));
                    query.Parameters.Add(new SQLiteParameter("@taskType", (int)taskType));
                    query.Parameters.Add(new SQLiteParameter("@dataStatusType", (int)dataStatusType));
                    // The statement is assembled piece by piece because the ModifiedTime
                    // assignment is optional.
                    var commandTextBuilder = new System.Text.StringBuilder();
                    commandTextBuilder.Append("UPDATE SyncStatusInformation SET UpdatedMeasurementsOffset =  @UpdatedMeasurementsOffset ");
                    // ModifiedTime is written only for a positive value. For example, with
                    // modifiedTime 0 the text becomes "UPDATE SyncStatusInformation SET
                    // UpdatedMeasurementsOffset = @UpdatedMeasurementsOffset WHERE ...", and the
                    // stored ModifiedTime is left as it was. @ModifiedTime is still bound but is
                    // not referenced.
                    if (modifiedTime > 0)
                    {
                        commandTextBuilder.Append(", ModifiedTime = @ModifiedTime ");
                    }
                    // Each appended fragment ends in a space, so the pieces join into valid SQL.
                    commandTextBuilder.Append(@"WHERE UserID=@UserID
                        and DataType=@DataType and taskType=@taskType and dataStatusType=@dataStatusType ");
                    query.CommandText = commandTextBuilder.ToString();
                    return ExecuteNonQuery(query);
                });

                return true;
            }
            catch (Exception ex)
            {

                ZenmeRexLogger.Logger.LogException("UpdateModifiedMeasurementOffsetAndModifiedTime", ex);
                return false;
            }
        }

        /// <summary>
        /// Overwrites the token and token time of the Users row whose UserAccountId equals userId.
        /// No exception handling is done here, so anything QueryDatabase lets through reaches the
        /// caller.
        /// </summary>
        public bool UpdateUserTokenProperties(SQLiteCommand cmd, string userId, string token, DateTime tokenTime)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Token", token));
                query.Parameters.Add(new SQLiteParameter("@TokenTime", tokenTime));
                query.Parameters.Add(new SQLiteParameter("@userID", userId));
                query.CommandText = "UPDATE Users SET Token=@Token,TokenTime=@TokenTime WHERE UserAccountId=@userID";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Updates the user table.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="user">The user.</param>
        /// <returns>System.Boolean.</returns>
        public bool UpdateUserTable(SQLiteCommand cmd, User user)
        {
            // Rewrites every editable column of the Users row for user.UserId in a single UPDATE.
            // Any exception escaping QueryDatabase is logged and turned into false.
            try
            {

                return QueryDatabase(cmd, query =>
                {
                    // Email, Password, FullName, PhoneNumber, CountryId, FirstName and LastName
                    // pass through SecurityUtils.Instance.Protect before storage. The other values
                    // are written as they are, with enums cast to int.
                    query.Parameters.Add(new SQLiteParameter("@UserAccountId", user.UserId));
                    // The user's email is what gets stored in the Username column.
                    query.Parameters.Add(new SQLiteParameter("@Username", SecurityUtils.Instance.Protect(user.Email, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@RoleId", user.RoleId));
                    query.Parameters.Add(new SQLiteParameter("@JobRoleId", user.JobRoleId));
                    query.Parameters.Add(new SQLiteParameter("@MeasurementsFolder", user.MeasurementsFolder));
                    query.Parameters.Add(new SQLiteParameter("@Pwd", SecurityUtils.Instance.Protect(user.Password, string.Empty, true)));
                    // Password and ServicePassword are both filled from the protected form of
                    // user.Password.
                    query.Parameters.Add(new SQLiteParameter("@ServicePassword", SecurityUtils.Instance.Protect(user.Password, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@FullName", SecurityUtils.Instance.Protect(user.FullName, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@PhoneNumber", SecurityUtils.Instance.Protect(user.PhoneNumber, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@CountryId", SecurityUtils.Instance.Protect(user.CountryId, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@Deployment", (int)user.Deployment));
                    query.Parameters.Add(new SQLiteParameter("@OrganizationID", user.OrganizationId));
                    query.Parameters.Add(new SQLiteParameter("@Token", user.Token));
                    query.Parameters.Add(new SQLiteParameter("@TokenTime", user.TokenTime));
                    query.Parameters.Add(new SQLiteParameter("@AssetLicensed", (int)user.AssetLicensed));
                    query.Parameters.Add(new SQLiteParameter("@AssetFreeTrailExp", user.AssetFreeTrailExp));
                    query.Parameters.Add(new SQLiteParameter("@IsAuthorized", user.IsAuthorized));
                    query.Parameters.Add(new SQLiteParameter("@UserType", user.UserType));
                    query.Parameters.Add(new SQLiteParameter("@FirstName", SecurityUtils.Instance.Protect(user.FirstName, string.Empty, true)));
                    query.Parameters.Add(new SQLiteParameter("@LastName", SecurityUtils.Instance.Protect(user.LastName, string.Empty, true)));

                    // Columns and parameter names do not match one to one: Password takes @Pwd,
                    // and Username takes the protected email. UserAccountId appears only in the
                    // WHERE clause, so the key itself is never changed.
                    query.CommandText =
                        @"UPDATE Users SET Username = @Username,
                                                            RoleId = @RoleId,
                                                            JobRoleId = @JobRoleId,
                                                            MeasurementsFolder= @MeasurementsFolder,
                                                            Password = @Pwd,
                                                            ServicePassword = @ServicePassword,
                                                            FullName = @FullName,
                                                            PhoneNumber = @PhoneNumber,
                                                            CountryId = @CountryId,
                                                            Deployment = @Deployment,
                                                            OrganizationID = @OrganizationID,
                                                            Token = @Token,
                                                            TokenTime = @TokenTime,
                                                            AssetFreeTrailExp = @AssetFreeTrailExp,
                                                            IsAuthorized = @IsAuthorized,
                                                            AssetLicensed = @AssetLicensed,
                                                            UserType=@UserType,
                                                            FirstName=@FirstName, LastName=@LastName WHERE UserAccountId=@UserAccountId";
                    return ExecuteNonQuery(query);
                });
            }
            catch (Exception ex3)
            {

                ZenmeRexLogger.Logger.LogException("UpdateUserTable", ex3);
                return false;
            }
        }

        /// <summary>
        /// Updates the refresh token table.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="refreshtoken">The refreshtoken.</param>
        /// <returns>System.Boolean.</returns>
        public bool UpdateRefreshTokenTable(SQLiteCommand cmd, string userId, string refreshtoken)
        {
            // Replaces the refresh token stored for a user. This is an UPDATE only, so when
            // RefreshTokenData has no row for that UserAccountId nothing is inserted. Exceptions
            // escaping QueryDatabase are logged and yield false.
            try
            {

                return QueryDatabase(cmd, query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@userAccountId", userId));
                    query.Parameters.Add(new SQLiteParameter("@RefreshToken", refreshtoken));
                    query.CommandText = "UPDATE RefreshTokenData SET RefreshToken=@RefreshToken WHERE UserAccountId=@userAccountId";
                    return ExecuteNonQuery(query);
                });
            }
            catch (Exception e)
            {

                ZenmeRexLogger.Logger.LogException("UpdateRefreshTokenTable", e);
                return false;
            }
        }

        /// <summary>
        /// Updates the temperature information.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="temperatureCompensation">The temperature.</param>
        /// <param name="id">The identifier.</param>
        /// <returns>System.Boolean.</returns>
        public bool UpdateTemperatureCompensation(SQLiteCommand cmd, double temperatureCompensation, string id, DateTime modifiedDate, LocalDataStatus localDataStatus)
        {
            // Sets TemperatureCompensation, ModifiedDate and DataStatusId on one
            // InsulationMeasurementDetail row. The same modified date and status then spread to
            // its header and group through the shared helper.
            try
            {
                return QueryDatabase(cmd, query =>
                {
                    // @id, @ModifiedDate and @DataStatusId must keep exactly these names, because
                    // the helper's follow-up statements refer to them on this same command.
                    query.Parameters.Add(new SQLiteParameter("@temperatureCompensation", temperatureCompensation));
                    query.Parameters.Add(new SQLiteParameter("@id", id));
                    query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDate));
                    query.Parameters.Add(new SQLiteParameter("@DataStatusId", localDataStatus));
                    query.CommandText = @"UPDATE InsulationMeasurementDetail SET TemperatureCompensation = @temperatureCompensation,  ModifiedDate=@ModifiedDate, DataStatusId=@DataStatusId
                                                            WHERE Id=@id";
                    // The helper runs this detail update first, then the header and group updates,
                    // and stops at the first one that reports failure.
                    return UpdateMeasurementHeaderAndGroupWithModifiedAndDatastatus(query);

                });
            }
            catch (Exception ex3)
            {

                ZenmeRexLogger.Logger.LogException("UpdateTemperatureCompensation", ex3);
                return false;
            }
        }

        /// <summary>
        /// Update the Total Measurementdetail Count.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="measurementHeaderId">The measurement header id.</param>
        /// <param name="totalMeasurementDetailCount">The total measurement detail count.</param>
        /// <returns>System.Boolean.</returns>
        public bool UpdateTotalMeasurementDetailCount(SQLiteCommand cmd, string measurementHeaderId, int totalMeasurementDetailCount)
        {
            // Stores a new MeasurementDetailCount on one measurementHeaders row. The count is
            // taken as given and is not recomputed from the detail rows here.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measurementHeaderId", measurementHeaderId));
                query.Parameters.Add(new SQLiteParameter("@measurementDetailCount", totalMeasurementDetailCount));
                query.CommandText = "UPDATE measurementHeaders SET MeasurementDetailCount=@measurementDetailCount WHERE MeasurementHeaderId =@measurementHeaderId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Inserts the default template.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <returns>System.Boolean.</returns>
        public bool InsertDefaultNonThermalTemplate(SQLiteCommand cmd, DataSeedManager dataSeedManagerInstance)
        {
            // The seeding is done by DataSeedManager using the original cmd, not the query passed
            // to the lambda. The lambda always returns true, so the method's result depends only
            // on how QueryDatabase reports the call.
            return QueryDatabase(cmd, query =>
            {
                dataSeedManagerInstance.InsertDefaultNonThermalTemplate(cmd);
                return true;
            });
        }

        /// <summary>
        /// Inserts the dev express templates.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="dataSeedManagerInstance">The data seed manager instance.</param>
        /// <param name="templateData">The template data.</param>
        /// <returns>System.Boolean.</returns>
        public bool InsertDevExpressTemplates(SQLiteCommand cmd, DataSeedManager dataSeedManagerInstance, IDevExpressTemplateData templateData)
        {
            // Same forwarding pattern as the other template methods: the DevExpress template data
            // and cmd go straight to the seed manager, and the lambda always reports success.
            return QueryDatabase(cmd, query =>
            {
                dataSeedManagerInstance.InsertDevExpressTemplates(cmd, templateData);
                return true;
            });
        }
        
        /// <summary>
        /// Updates the dev express templates.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="dataSeedManagerInstance">The data seed manager instance.</param>
        /// <param name="templateData">The template data.</param>
        /// <returns>System.Boolean.</returns>
        public bool UpdateDevExpressTemplates(SQLiteCommand cmd, DataSeedManager dataSeedManagerInstance, IDevExpressTemplateData templateData)
        {
            // Update counterpart of the insert above, forwarding to
            // DataSeedManager.UpdateDevExpressTemplates with the same command and template data.
            return QueryDatabase(cmd, query =>
            {
                dataSeedManagerInstance.UpdateDevExpressTemplates(cmd, templateData);
                return true;
            });
        }

        /// <summary>
        /// Inserts the default insulation template.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <returns>System.Boolean.</returns>
        public bool InsertDefaultInsulationTemplate(SQLiteCommand cmd, DataSeedManager dataSeedManagerInstance)
        {
            // Forwards the insulation template seeding to the seed manager on cmd. The lambda's
            // own result is always true.
            return QueryDatabase(cmd, query =>
            {
                dataSeedManagerInstance.InsertDefaultInsulationTemplate(cmd);
                return true;
            });
        }

        /// <summary>
        /// Inserts the default acoustic template.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="dataSeedManagerInstance">The data seed manager instance.</param>
        /// <returns>System.Boolean.</returns>
        public bool InsertDefaultAcousticTemplate(SQLiteCommand cmd, DataSeedManager dataSeedManagerInstance)
        {
            // Forwards the acoustic template seeding to the seed manager on cmd. The lambda's own
            // result is always true.
            return QueryDatabase(cmd, query =>
            {
                dataSeedManagerInstance.InsertDefaultAcousticTemplate(cmd);
                return true;
            });
        }

        /// <summary>
        /// Updates the humidity information.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="humidity">The humidity.</param>
        /// <param name="id">The identifier.</param>
        /// <returns>System.Boolean.</returns>
        public bool UpdateHumidityInfo(SQLiteCommand cmd, double humidity, string id, DateTime modifiedDate, LocalDataStatus localDataStatus)
        {
            // Mirrors UpdateTemperatureCompensation but sets Humidity. It binds the same three
            // shared parameter names so the helper can spread ModifiedDate and DataStatusId to the
            // owning header and group.
            try
            {
                return QueryDatabase(cmd, query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@humidity", humidity));
                    query.Parameters.Add(new SQLiteParameter("@id", id));
                    query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDate));
                    // Together with @id and @ModifiedDate, this parameter is read again by both
                    // helper statements. Renaming any of the three breaks the header and group
                    // updates.
                    query.Parameters.Add(new SQLiteParameter("@DataStatusId", localDataStatus));
                    query.CommandText = @"UPDATE InsulationMeasurementDetail SET Humidity = @humidity,  ModifiedDate=@ModifiedDate, DataStatusId=@DataStatusId
                                                            WHERE Id=@id";
                    return UpdateMeasurementHeaderAndGroupWithModifiedAndDatastatus(query);
                });
            }
            catch (Exception ex3)
            {

                ZenmeRexLogger.Logger.LogException("UpdateHumidityInfo", ex3);
                return false;
            }
        }

        /// <summary>
        /// Updates the measurement header and group with modified andd atastatus.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>System.Boolean.</returns>
        private bool UpdateMeasurementHeaderAndGroupWithModifiedAndDatastatus(DbCommand query)
        {
            // Runs whatever statement the caller left in CommandText, then reuses the same command
            // for two more updates. The caller must already have bound @id, @ModifiedDate and
            // @DataStatusId. Each step returns false at its first failure, so later tables are
            // untouched when an earlier one fails.
            if (!ExecuteNonQuery(query))
            {
                return false;
            }

            // The header is found through the detail row, since only the detail Id is bound. For
            // example, a detail Id whose MeasurementHeaderId is H updates header H alone.
            query.CommandText = @"UPDATE MeasurementHeaders SET ModifiedDate=@ModifiedDate, DataStatusId=@DataStatusId 
                                            WHERE MeasurementHeaderId in(select MeasurementHeaderId from 
                                            InsulationMeasurementDetail where Id = @id)";
            if (!ExecuteNonQuery(query))
            {
                return false;
            }

            // The group is reached through two nested lookups, detail to header to group. This
            // gives the group the same modified date and status as its header.
            query.CommandText = @"UPDATE MeasurementGroups SET ModifiedDate = @ModifiedDate, DataStatusId=@DataStatusId 
                            WHERE MeasurementGroupId in (select MeasurementGroupId from MeasurementHeaders 
                            where MeasurementHeaderId in(select MeasurementHeaderId from 
                            InsulationMeasurementDetail where Id = @id))";

            return ExecuteNonQuery(query);
        }

        /// <summary>
        /// Deletes the eevee measurement.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="groupId">The group identifier.</param>
        /// <param name="headerId">The header identifier.</param>
        /// <param name="detailId">The detail identifier.</param>
        /// <returns>System.Boolean.</returns>
        public bool DeleteEeVeeMeasurement(SQLiteCommand cmd, string groupId, string headerId, string detailId)
        {
            // Deletes one CNX-style measurement by working from the leaves inward. It removes the
            // capacitance, tertiary, secondary and primary rows keyed by CnxMeasurementDetailId,
            // then the detail row, then its header, and finally the group's text notes. The first
            // statement that reports failure ends the sequence with false.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                // Child rows that point at the detail through CnxMeasurementDetailId are removed
                // before the detail itself. Deleting the detail first would leave them pointing at
                // a missing row.
                query.CommandText = @"DELETE FROM CnxCapacitanceMeasurement
                    WHERE CnxMeasurementDetailId=@detailId";
                if (!ExecuteNonQuery(query))
                {
                    return false;
                }

                query.CommandText = @"DELETE FROM CnxTertiaryMeasurement
                    WHERE CnxMeasurementDetailId=@detailId";
                if (!ExecuteNonQuery(query))
                {
                    return false;
                }

                query.CommandText = @"DELETE FROM CnxSecondaryMeasurement 
                        WHERE CnxMeasurementDetailId=@detailId";
                if (!ExecuteNonQuery(query))
                {
                    return false;
                }

                query.CommandText = @"DELETE FROM CnxPrimaryMeasurement 
                        WHERE CnxMeasurementDetailId=@detailId";
                if (!ExecuteNonQuery(query))
                {
                    return false;
                }

                query.CommandText = @"DELETE FROM InsulationMeasurementDetail 
                        WHERE Id=@detailId";
                if (!ExecuteNonQuery(query))
                {
                    return false;
                }

                // Each parameter is added only when a statement first needs it. Earlier ones stay
                // bound, because the same command object is reused for every statement.
                query.Parameters.Add(new SQLiteParameter("@headerId", headerId));
                query.CommandText = @"DELETE FROM MeasurementHeaders 
                        WHERE MeasurementHeaderId=@headerId";
                if (!ExecuteNonQuery(query))
                {
                    return false;
                }

                // Only the TextNotes rows of the group are removed here; no statement in this
                // method deletes the MeasurementGroups row.
                query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
                query.CommandText = @"DELETE FROM TextNotes 
                        WHERE MeasurementGroupId=@groupId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Updates the user logged to sqllite.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="userIds">The user ids.</param>
        /// <returns>System.Boolean.</returns>
        public bool UpdateUserLogged(DbCommand query, string userIds)
        {
            // Stores the logged-in user list as the Settings entry under the fixed key
            // "UsersLogged". It works directly on the caller's command, so that command must not
            // already carry @key or @value parameters.
            query.Parameters.Add(new SQLiteParameter("@key", "UsersLogged"));
            query.Parameters.Add(new SQLiteParameter("@value", userIds));
            // INSERT OR REPLACE overwrites an earlier value only when Key has a UNIQUE or PRIMARY
            // KEY constraint. Without one, each call adds another row.
            query.CommandText = "INSERT OR REPLACE INTO Settings (Key, Value) VALUES (@key, @value)";
            return ExecuteNonQuery(query);
        }

        /// <summary>
        /// Inserts the into measurements related asset table.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="measurementVariant">The measurement variant.</param>
        /// <returns>System.Boolean.</returns>
        public bool InsertIntoMeasurementsRelatedAssetTable(DbCommand query, string id, MeasurementTypeVariants measurementVariant, string orgId)
        {
            // Records that an asset has measurements of a given type for an organisation. The
            // measurement variant is stored as its integer value, and the caller's command gains
            // three parameters that stay bound after the call.
            query.Parameters.Add(new SQLiteParameter("@AssetId", id));
            query.Parameters.Add(new SQLiteParameter("@MeasurementType", (int)measurementVariant));
            query.Parameters.Add(new SQLiteParameter("@OrganizationId", orgId));
            // OR REPLACE lets a repeat of the same asset, type and organisation replace the
            // existing row when the table's constraints flag a conflict, instead of making the
            // insert fail.
            query.CommandText = "INSERT OR REPLACE INTO AssetsRelatedToMeasurements (AssetId, MeasurementType,OrganizationId) VALUES (@AssetId, @MeasurementType,@OrganizationId)";
            return ExecuteNonQuery(query);
        }

        /// <summary>
        /// Inserts the coachmark details for action performed.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="coachMarkType">Type of the coach mark.</param>
        /// <param name="isActionPerformed">if set to <c>true</c> [is action performed].</param>
        /// <returns>System.Boolean.</returns>
        public bool InsertCoachmarkDetailsForActionPerformed(SQLiteCommand cmd, string userId, Coachmarks coachMarkType, bool isActionPerformed)
        {
            // Every flag column written below receives this constant, 1.
            int coachMarkValue = 1;
            // Each coach-mark type writes to its own pair of columns: a flag column and an Action
            // column. Enum values without a case skip the database and fall through to the final
            // return true. Every branch is a plain INSERT, so repeated calls add rows unless a
            // table constraint rejects them.
            switch (coachMarkType)
            {
                case Coachmarks.ConnectTool:
                    return QueryDatabase(cmd, query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userId));
                        query.Parameters.Add(new SQLiteParameter("@coachMarkType", coachMarkValue));
                        query.Parameters.Add(new SQLiteParameter("@isActionPerformed", isActionPerformed));
                        // For example, ConnectTool with isActionPerformed true inserts (userId,
                        // ConnectTool = 1, ConnectToolAction = true).
                        query.CommandText = "INSERT INTO CoachMarkDetails(UserId, ConnectTool, ConnectToolAction) VALUES (@userId, @coachMarkType, @isActionPerformed)";
                        return ExecuteNonQuery(query);
                    });

                case Coachmarks.ExplorerView:
                    return QueryDatabase(cmd, query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userId));
                        query.Parameters.Add(new SQLiteParameter("@coachMarkType", coachMarkValue));
                        query.Parameters.Add(new SQLiteParameter("@isActionPerformed", isActionPerformed));
                        query.CommandText = "INSERT INTO CoachMarkDetails(UserId, ExplorerView, ExplorerViewAction) VALUES (@userId, @coachMarkType, @isActionPerformed)";
                        return ExecuteNonQuery(query);
                    });

                case Coachmarks.GroupActions:
                    return QueryDatabase(cmd, query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userId));
                        query.Parameters.Add(new SQLiteParameter("@coachMarkType", coachMarkValue));
                        query.Parameters.Add(new SQLiteParameter("@isActionPerformed", isActionPerformed));
                        query.CommandText = "INSERT INTO CoachMarkDetails(UserId, GroupActions, GroupActionsAction) VALUES (@userId, @coachMarkType, @isActionPerformed)";
                        return ExecuteNonQuery(query);
                    });

                case Coachmarks.DownloadMeasurementFromTool:
                    return QueryDatabase(cmd, query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userId));
                        query.Parameters.Add(new SQLiteParameter("@coachMarkType", coachMarkValue));
                        query.Parameters.Add(new SQLiteParameter("@isActionPerformed", isActionPerformed));
                        query.CommandText = "INSERT INTO CoachMarkDetails(UserId, DownloadMeasurement, DownloadMeasurementAction) VALUES (@userId, @coachMarkType, @isActionPerformed)";
                        return ExecuteNonQuery(query);
                    });

                case Coachmarks.CreateReport:
                    return QueryDatabase(cmd, query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userId));
                        query.Parameters.Add(new SQLiteParameter("@coachMarkType", coachMarkValue));
                        query.Parameters.Add(new SQLiteParameter("@isActionPerformed", isActionPerformed));
                        query.CommandText = "INSERT INTO CoachMarkDetails(UserId, CreateReport, CreateReportAction) VALUES (@userId, @coachMarkType, @isActionPerformed)";
                        return ExecuteNonQuery(query);
                    });

                case Coachmarks.StartCoachmarks:
                    return QueryDatabase(cmd, query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userId));
                        query.Parameters.Add(new SQLiteParameter("@coachMarkType", coachMarkValue));
                        // StartCoachmarks sets all five flag columns to 1 in one row by reusing
                        // @coachMarkType five times. It writes no Action columns, so
                        // isActionPerformed is ignored for this type.
                        query.CommandText = "INSERT INTO CoachMarkDetails(UserId, ConnectTool, ExplorerView, GroupActions, DownloadMeasurement, CreateReport) VALUES (@userId, @coachMarkType, @coachMarkType, @coachMarkType, @coachMarkType, @coachMarkType)";
                        return ExecuteNonQuery(query);
                    });
            }

            // Reached only for coach-mark values with no case above. These report success even
            // though nothing was written.
            return true;
        }

    }
}
