/*
 * Writes to a SQLite store: coach-mark counters and flags, upload retry counts, a key-value cache,
 * default seed rows, measurement paths and delete status, a file-sync skip list and slim update
 * records. Each public method passes QueryDatabase a callback, which adds parameters to the query
 * it is given, sets the command text and returns what ExecuteNonQuery reports; that bool becomes
 * the method's result. The multi-table methods reuse one query object for a chain of statements,
 * so parameters added for the first statement are still bound for the later ones. They run the
 * MeasurementDetails statement first, then the headers and groups statements, and stop at the
 * first false. IN lists come from AppendIds, and the skip-table statements are built by inlining
 * quoted text.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using ZenmeRex.DAL.Default;
using ZenmeRex.ModelEntities;
using System.Runtime.InteropServices;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Measurements;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataManager : IDataManager
    {
        /// <summary>
        ///     Updates the view marks count for ConnectTool.
        /// </summary>
        /// <param name="cmd">The SQLiteCommand to execute the SQL statements.</param>
        /// <param name="userId">Identity of the User.</param>
        /// <param name="coachMarkType">The Coach Mark Type.</param>
        /// <param name="isActionPerformed">CoachMark Action Performed</param>
        /// <returns>true if updated successfully else false</returns>
        public bool UpdateCoachmarkDetailsForActionPerformed(SQLiteCommand cmd, string userId, Coachmarks coachMarkType, bool isActionPerformed)
        {
            // Every branch adds one to that coach mark's counter and overwrites its Action column
            // with isActionPerformed. A later call with false therefore clears an earlier true
            // rather than keeping it.
            switch (coachMarkType)
            {
                case Coachmarks.ConnectTool:
                    return QueryDatabase(cmd, query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userId));
                        query.Parameters.Add(new SQLiteParameter("@isActionPerformed", isActionPerformed));
                        // Rows are matched on CoachMarkDetails.UserId, while the Users-table
                        // methods below match on UserAccountId.
                        query.CommandText = "UPDATE CoachMarkDetails SET ConnectTool = ConnectTool + 1, ConnectToolAction=@isActionPerformed WHERE UserId=@userId";
                        return ExecuteNonQuery(query);
                    });
                case Coachmarks.ExplorerView:
                    return QueryDatabase(cmd, query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userId));
                        query.Parameters.Add(new SQLiteParameter("@isActionPerformed", isActionPerformed));
                        query.CommandText = "UPDATE CoachMarkDetails SET ExplorerView = ExplorerView + 1, ExplorerViewAction=@isActionPerformed WHERE UserId=@userId";
                        return ExecuteNonQuery(query);
                    });
                case Coachmarks.GroupActions:
                    return QueryDatabase(cmd, query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userId));
                        query.Parameters.Add(new SQLiteParameter("@isActionPerformed", isActionPerformed));
                        query.CommandText = "UPDATE CoachMarkDetails SET GroupActions = GroupActions + 1, GroupActionsAction=@isActionPerformed WHERE UserId=@userId";
                        return ExecuteNonQuery(query);
                    });
                case Coachmarks.DownloadMeasurementFromTool:
                    return QueryDatabase(cmd, query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userId));
                        query.Parameters.Add(new SQLiteParameter("@isActionPerformed", isActionPerformed));
                        // The enum member DownloadMeasurementFromTool maps to the columns
                        // DownloadMeasurement and DownloadMeasurementAction, not to names that
                        // match the enum.
                        query.CommandText = "UPDATE CoachMarkDetails SET DownloadMeasurement = DownloadMeasurement + 1, DownloadMeasurementAction=@isActionPerformed WHERE UserId=@userId";
                        return ExecuteNonQuery(query);
                    });
                case Coachmarks.CreateReport:
                    return QueryDatabase(cmd, query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userId));
                        query.Parameters.Add(new SQLiteParameter("@isActionPerformed", isActionPerformed));
                        query.CommandText = "UPDATE CoachMarkDetails SET CreateReport = CreateReport + 1, CreateReportAction=@isActionPerformed WHERE UserId=@userId";
                        return ExecuteNonQuery(query);
                    });
                // ResetAll adds one to all five counters in a single statement. No
                // isActionPerformed parameter is bound, so every Action column keeps its current
                // value.
                case Coachmarks.ResetAll:
                    return QueryDatabase(cmd, query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@userId", userId));
                        query.CommandText = "UPDATE CoachMarkDetails SET CreateReport = CreateReport + 1, DownloadMeasurement = DownloadMeasurement + 1, GroupActions = GroupActions + 1, ExplorerView = ExplorerView + 1, ConnectTool = ConnectTool + 1 WHERE UserId=@userId";
                        return ExecuteNonQuery(query);
                    });
                // Any other Coachmarks value returns true without touching the database.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Updates the View Marks Count.
        /// </summary>
        /// <param name="cmd">The SQLiteCommand to execute the SQL statements.</param>
        /// <param name="userId">Identity of the Update.</param>
        /// <returns>true if updated successfully else false</returns>
        public bool UpdateUserCoachMarkCount(SQLiteCommand cmd, string userId)
        {
            // Adds one to the user's CoachMarkCount. Nothing is bound but the id, so the new value
            // is always the stored value plus one.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = "UPDATE Users SET CoachMarkCount = CoachMarkCount + 1 WHERE UserAccountId=@userId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Updates the Asset CoachMark Count.
        /// </summary>
        /// <param name="cmd">The SQLiteCommand to execute the SQL statements.</param>
        /// <param name="userId">Identity of the Update.</param>
        /// <returns>true if updated successfully else false</returns>
        public bool UpdateUserAssetCoachMarkCount(SQLiteCommand cmd, string userId)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                // Same pattern as UpdateUserCoachMarkCount, but it acts on the separate
                // AssetCoachMarkCount column of the same Users row.
                query.CommandText = "UPDATE Users SET AssetCoachMarkCount=AssetCoachMarkCount+1 WHERE UserAccountId=@userId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        ///     Updates the upload retry count.
        /// </summary>
        /// <param name="cmd">The SQLiteCommand to execute queries.</param>
        /// <param name="measurementDetailId">The id of the measurement.</param>
        /// <param name="count">The value to which the upload retry count to incremented.</param>
        /// <returns>True if the upload retry count is incremented correctly else false.</returns>
        public bool UpdateUploadRetryCount(SQLiteCommand cmd, string measurementDetailId, int count)
        {
            // The stored UploadRetryCount is replaced by count, not added to it. With a stored 2
            // and count 5 the result is 5, so the caller must pass the already incremented value.
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@UploadRetryCount", count));
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measurementDetailId));
                query.CommandText =
                   "UPDATE MeasurementDetails SET UploadRetryCount=@UploadRetryCount WHERE MeasurementDetailId=@MeasurementDetailId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        ///     Updates the upload retry Insulation count.
        /// </summary>
        /// <param name="cmd">The SQLiteCommand to execute queries.</param>
        /// <param name="measurementDetailId">The id of the measurement.</param>
        /// <param name="count">The value to which the upload retry count to incremented.</param>
        /// <returns>True if the upload retry count is incremented correctly else false.</returns>
        public bool UpdateCnxMeasurementUploadRetryCount(SQLiteCommand cmd, string measurementDetailId, int count)
        {
            // Same replace-not-add rule as UpdateUploadRetryCount, but for
            // InsulationMeasurementDetail, whose key column is Id. The measurementDetailId
            // argument is bound to that column.
            return QueryDatabase(cmd, query =>
           {
               query.Parameters.Add(new SQLiteParameter("@UploadRetryCount", count));
               query.Parameters.Add(new SQLiteParameter("@Id", measurementDetailId));
               query.CommandText =
                  "UPDATE InsulationMeasurementDetail SET UploadRetryCount=@UploadRetryCount WHERE Id=@Id";
               return ExecuteNonQuery(query);
           });
        }

        /// <summary>
        /// <para>Adds or updates the key-value pair to Cache table.</para>
        /// </summary>
        /// <param name="cmd">The cmd.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="deployment">The deployment.</param>
        /// <returns></returns>
        public bool CacheSet(SQLiteCommand cmd, string key, string value, string deployment)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@key", key));
                query.Parameters.Add(new SQLiteParameter("@value", value));
                query.Parameters.Add(new SQLiteParameter("@deployment", deployment));
                // INSERT OR REPLACE makes SQLite delete any existing row that the new one
                // conflicts with on a unique or primary key, then insert it. Calling this again
                // with the same key therefore overwrites the row instead of failing.
                query.CommandText = "INSERT OR REPLACE INTO Cache (Key, Value, Deployment) VALUES (@key, @value, @deployment)";
                return ExecuteNonQuery(query);
            });
        }

        public bool InsertDefaultFeatureToggles(SQLiteCommand cmd, DataSeedManager dataSeedManagerInstance)
        {
            // The seed manager receives cmd itself, not the query the callback is given. Once that
            // call returns, the callback reports true, so only QueryDatabase can change the
            // result.
            return QueryDatabase(cmd, query =>
            {
                dataSeedManagerInstance.InsertDefaultFeatureToggles(cmd);
                return true;
            });
        }
        /// <summary>
        /// Same shape as InsertDefaultFeatureToggles. The callback returns true after the seed
        /// call, and the seed manager works on cmd directly.
        /// </summary>
        public bool InsertDefaultMeasurementTypes(SQLiteCommand cmd, DataSeedManager dataSeedManagerInstance)
        {
            return QueryDatabase(cmd, query =>
            {
                dataSeedManagerInstance.InsertDefaultMeasurementTypes(cmd);
                return true;
            });
        }

        /// <summary>
        /// Rename measurements path .
        /// </summary>
        /// <param name="cmd">The SQLiteCommand to execute queries.</param>
        /// <param name="oldPath">measurement old path</param>
        /// <param name="newPath">measurement new path</param>
        /// <returns>True if renamed else false.</returns>
        public bool RenameMeasurement(SQLiteCommand cmd,string oldPath, string newPath, bool isFcCloudEntry, string newOriginalName, string oldOriginalName)
        {
            // The UPDATE is assembled in pieces: the common fragment for measurement details, then
            // the upload-flag assignment and a comma, then the OriginalName and
            // MeasurementFilePath assignments with the WHERE clause.
            StringBuilder idsBuilder = new StringBuilder();
            return QueryDatabase(cmd, query =>
            {
                idsBuilder.Append(FswCommonQueryStringForUpdatingMeasDetails(isFcCloudEntry, query));
                idsBuilder.Append(ConstructIsS3UploadRerquiredQuery());
                idsBuilder.Append(",");
                // OriginalName is changed with replace(), so every occurrence of oldOriginalName
                // inside a matched row's name is swapped. For example, "Test" to "Run" turns
                // "Test_Test.csv" into "Run_Run.csv".
                query.Parameters.Add(new SQLiteParameter("@RenameOldOriginalName", oldOriginalName));
                query.Parameters.Add(new SQLiteParameter("@RenameNewOriginalName", newOriginalName));
                query.Parameters.Add(new SQLiteParameter("@RenameOldPath", oldPath));
                query.Parameters.Add(new SQLiteParameter("@RenameNewPath", newPath));
                // The pattern is oldPath plus the platform separator plus "%". On Windows, "C:\A"
                // becomes "C:\A\%", which matches entries inside the folder but not a sibling such
                // as "C:\AB".
                query.Parameters.Add(new SQLiteParameter("@RenameOldPathPattern", oldPath + System.IO.Path.DirectorySeparatorChar + "%"));
                // Every row whose MeasurementFilePath equals oldPath or lies below it is selected, so a folder
                // rename also moves everything inside it. Because LIKE is used, a '%' or '_' in
                // oldPath works as a wildcard, and SQLite's LIKE ignores ASCII case. replace()
                // swaps every occurrence of the old text in the path, not just the leading one.
                // For example, with oldPath "C:\A" and newPath "C:\B", the path "C:\A\x.csv"
                // becomes "C:\B\x.csv".
                idsBuilder.Append(" OriginalName=replace(OriginalName,@RenameOldOriginalName,@RenameNewOriginalName),MeasurementFilePath = replace(MeasurementFilePath,@RenameOldPath,@RenameNewPath) WHERE (MeasurementFilePath = @RenameOldPath OR MeasurementFilePath LIKE @RenameOldPathPattern)");
                query.CommandText = idsBuilder.ToString();
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Updates the object status id to deleted for the details and the measurements db table for the selected measurements.
        /// </summary>
        /// <param name="cmd">The cmd.</param>
        /// <param name="pathList">The path list.</param>
        /// <returns></returns>
        public bool UpdateDeleteStatusInBulk(SQLiteCommand cmd, List<IMeasurementHeirarchyId> pathList, bool isFcCloudEntry)
        {
            // The three id lists are taken from the same entries in the same order. When several
            // details share a header or group, that id appears more than once, which an IN list
            // accepts.
            StringBuilder idsBuilder = new StringBuilder();
            List<string> MeasurementDetailIds = pathList.Select(x => x.MeasurementDetailId).ToList();
            List<string> MeasurementGroupIds = pathList.Select(x => x.MeasurementGroupId).ToList();
            List<string> MeasurementHeaderIds = pathList.Select(x => x.MeasurementHeaderId).ToList();

            return QueryDatabase(cmd, query =>
            {
                // @ObjectStatusId is added once and stays on the query, so the header and group
                // statements later set the same status as the details.
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", this.vm));
                query.Parameters.Add(new SQLiteParameter("@IsS3UploadRequired", false));
                idsBuilder.Append(FswCommonQueryStringForUpdatingMeasDetails(isFcCloudEntry, query));
                idsBuilder.Append(" IsS3UploadRequired=@IsS3UploadRequired,");
                // The details are both marked with the new status and have IsS3UploadRequired
                // forced to false, so they are no longer queued for upload.
                idsBuilder.Append(" ObjectStatusId=@ObjectStatusId WHERE MeasurementDetailId IN (");
                AppendIds(MeasurementDetailIds, idsBuilder);

                query.CommandText = idsBuilder.ToString();
                bool result = ExecuteNonQuery(query);

                // Headers are only touched when the details update reported success. A false at
                // any step skips the later steps and becomes the return value.
                if (result)
                {
                    idsBuilder.Clear();
                    // The CASE keeps DataStatusId at 2 and sets every other value, including 0, to
                    // 1. For example, 0 becomes 1, 1 stays 1 and 2 stays 2.
                    idsBuilder.Append("UPDATE MeasurementHeaders SET ModifiedDate=@ModifiedDate, ObjectStatusId=@ObjectStatusId, " +
                                      " DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END" + 
                                      " WHERE MeasurementHeaderId IN (");
                    AppendIds(MeasurementHeaderIds, idsBuilder);
                    query.CommandText = idsBuilder.ToString();
                    result = ExecuteNonQuery(query);
                }

                // Groups get the same status and DataStatusId rule as headers, and only after both
                // earlier statements succeeded.
                if (result)
                {
                    idsBuilder.Clear();
                    idsBuilder.Append("UPDATE MeasurementGroups \r\n" +
                        "                      SET ModifiedDate = @ModifiedDate,\r\n" +
                        "                          ObjectStatusId = @ObjectStatusId,\r\n" +
                        "                           DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END \r\n" +
                        "                      WHERE MeasurementGroupId IN ("
                        );
                    AppendIds(MeasurementGroupIds, idsBuilder);
                    query.CommandText = idsBuilder.ToString();
                    result = ExecuteNonQuery(query);
                }

                return result;
            });
        }

        /// <summary>
        /// Rename/Move the Measurement details path.
        /// </summary>
        /// <param name="cmd">The SQLiteCommand to execute queries.</param>
        /// <param name="oldPath">measurement old path</param>
        /// <param name="newPath">measurement new path</param>
        /// <param name="oldOriginalFileName">original file name of report OldFileName</param>
        /// <param name="newOriginalFileName">original file name of report NewFileName</param>
        /// <param name="isFcCloudEntry">is FC cloud entry</param>
        /// <param name="isMarkedForDelete">is to be marked for clean up</param>
        /// <param name="idList">id list corresponding to the measurements given.</param>
        /// <returns>True if renamed else false.</returns>
        public bool UpdateMovedPath(SQLiteCommand cmd, string oldPath, string newPath, string oldOriginalFileName, string newOriginalFileName, bool isFcCloudEntry, bool isMarkedForDelete, List<IMeasurementHeirarchyId> idList)
        {
            // Every detail in idList gets the same MeasurementFilePath, newPath. This fits moving
            // one file whose records share that path, not a folder of separate files.
            StringBuilder idsBuilder = new StringBuilder();
            List<string> MeasurementDetailIds = idList.Select(x => x.MeasurementDetailId).ToList();
            List<string> MeasurementGroupIds = idList.Select(x => x.MeasurementGroupId).ToList();
            List<string> MeasurementHeaderIds = idList.Select(x => x.MeasurementHeaderId).ToList();

            return QueryDatabase(cmd, query =>
            {
                // The parameters are bound before the statement text exists, so the conditional
                // parts below can refer to them.
                query.Parameters.Add(new SQLiteParameter("@MeasurementFilePath", newPath));
                query.Parameters.Add(new SQLiteParameter("@OldPath", oldPath));
                query.Parameters.Add(new SQLiteParameter("@DeletedObjectStatusId", vm));
                query.Parameters.Add(new SQLiteParameter("@ActiveObjectStatusId", _activeObjectStatusId));
                query.Parameters.Add(new SQLiteParameter("@OriginalName", newOriginalFileName));

                // The fragment order matters: the upload-flag CASE must come before the comma, and
                // each later SET item ends with a comma except OriginalName, which comes last
                // before WHERE.
                idsBuilder.Append(FswCommonQueryStringForUpdatingMeasDetails(isFcCloudEntry, query));
                idsBuilder.Append(ConstructIsS3UploadRerquiredQuery());
                idsBuilder.Append(",");
                idsBuilder.Append(" MeasurementFilePath = @MeasurementFilePath,");
                // When isMarkedForDelete is true, the moved details also take the status bound as
                // @DeletedObjectStatusId in the same statement.
                if (isMarkedForDelete)
                {
                    idsBuilder.Append(" ObjectStatusId=@DeletedObjectStatusId,");
                }

                // For report updated OriginalFileName according the new file name
                if (string.IsNullOrEmpty(oldOriginalFileName))
                {
                    // With no old name given, OriginalName is overwritten outright with
                    // newOriginalFileName for every selected detail.
                    idsBuilder.Append(" OriginalName=@OriginalName");
                }
                else
                {
                    // With an old name given, only that substring is swapped. For example, old
                    // "Report1" and new "Summary" turn "Report1.pdf" into "Summary.pdf", and the
                    // rest of the name is kept.
                    query.Parameters.Add(new SQLiteParameter("@OldOriginalName", oldOriginalFileName));
                    idsBuilder.Append(" OriginalName=replace(OriginalName,@OldOriginalName,@OriginalName)");
                }

                idsBuilder.Append(" WHERE" +
                                  " MeasurementDetailId IN (");
                AppendIds(MeasurementDetailIds, idsBuilder);

                query.CommandText = idsBuilder.ToString();

                bool result = ExecuteNonQuery(query);
                // Headers and then groups are updated only while the previous statement reported
                // success. Both get the DataStatusId rule (2 stays 2, else 1) and the ModifiedDate
                // bound on this query.
                if (result)
                {
                    idsBuilder.Clear();
                    idsBuilder.Append("UPDATE MeasurementHeaders SET ");
                    // The trailing comma here and the missing one after ModifiedDate keep the SET
                    // list valid as the pieces are joined.
                    idsBuilder.Append(" DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END,");
                    idsBuilder.Append(" ModifiedDate=@ModifiedDate ");
                    idsBuilder.Append(" WHERE MeasurementHeaderId IN (");
                    AppendIds(MeasurementHeaderIds, idsBuilder);
                    query.CommandText = idsBuilder.ToString();
                    result = ExecuteNonQuery(query);
                }

                if (result)
                {
                    idsBuilder.Clear();
                    idsBuilder.Append("UPDATE MeasurementGroups SET ");
                    idsBuilder.Append(" DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END,");
                    idsBuilder.Append(" ModifiedDate=@ModifiedDate ");
                    idsBuilder.Append(" WHERE MeasurementGroupId IN (");
                    AppendIds(MeasurementGroupIds, idsBuilder);
                    query.CommandText = idsBuilder.ToString();
                    result = ExecuteNonQuery(query);
                }

                return result;
            });
        }

        /// <summary>
        /// Removes whole measurement rows by id across details, headers, text notes and groups, in
        /// that order, rather than only marking them.
        /// </summary>
        public bool DeleteBulkMeasurementsHeirarchy(SQLiteCommand cmd, List<IMeasurementHeirarchyId> list)
        {
            StringBuilder idsBuilder = new StringBuilder();
            List<string> MeasurementDetailIds = list.Select(x => x.MeasurementDetailId).ToList();
            List<string> MeasurementGroupIds = list.Select(x => x.MeasurementGroupId).ToList();
            List<string> MeasurementHeaderIds = list.Select(x => x.MeasurementHeaderId).ToList();

            return QueryDatabase(cmd, query =>
            {
                // Detail rows go first, then headers and then text notes. Each of those runs only
                // if the statement before it reported success.
                idsBuilder.Append("DELETE FROM MeasurementDetails\r\n" +
                    "                    WHERE MeasurementDetailId IN (");
                AppendIds(MeasurementDetailIds, idsBuilder);

                query.CommandText = idsBuilder.ToString();
                bool result = ExecuteNonQuery(query);

                if (result)
                {
                    idsBuilder.Clear();
                    idsBuilder.Append("DELETE FROM MeasurementHeaders WHERE MeasurementHeaderId IN (");
                    AppendIds(MeasurementHeaderIds, idsBuilder);
                    query.CommandText = idsBuilder.ToString();
                    result = ExecuteNonQuery(query);
                }

                if (result)
                {
                    idsBuilder.Clear();
                    // Text notes are matched by MeasurementGroupId, so every note of a listed
                    // group is removed, not only notes tied to the listed details.
                    idsBuilder.Append("DELETE FROM TextNotes \r\n" +
                        "                        WHERE MeasurementGroupId In (");
                    AppendIds(MeasurementGroupIds, idsBuilder);
                    query.CommandText = idsBuilder.ToString();
                    result = ExecuteNonQuery(query);
                }

                idsBuilder.Clear();
                idsBuilder.Append("DELETE FROM MeasurementGroups \r\n" +
                    "                        WHERE MeasurementGroupId In (");
                AppendIds(MeasurementGroupIds, idsBuilder);
                query.CommandText = idsBuilder.ToString();
                // The result of the group delete is what the method returns.
                result = ExecuteNonQuery(query);

                return result;
            });
        }


        /// <summary>
        /// Adds one row per entry in a single multi-row INSERT. The list needs at least one entry,
        /// because the VALUES clause is built only from its items.
        /// </summary>
        public bool InsertIntoFswSkipTable(SQLiteCommand cmd, List<IFswSkipTable> fswSkipLists)
        {
            StringBuilder idsBuilder = new StringBuilder();
            return QueryDatabase(cmd, query =>
            {
                idsBuilder.Append("INSERT INTO FswSkipTable(FilePath, SyncFilesListType) VALUES ");
                // The path and type are written into the SQL text as literals rather than bound as
                // parameters; the builder doubles single quotes to keep each path a valid string
                // literal.
                ConsturctMultipleRowInsertCmdForFswSkipTable(fswSkipLists, idsBuilder);
                query.CommandText = idsBuilder.ToString();
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Removes each row whose FilePath and SyncFilesListType both match an entry; the
        /// conditions are joined with OR. With an empty list, nothing follows WHERE.
        /// </summary>
        public bool DeleteFromFswSkipTable(SQLiteCommand cmd, List<IFswSkipTable> fswSkipLists)
        {
            StringBuilder idsBuilder = new StringBuilder();
            return QueryDatabase(cmd, query =>
            {
                idsBuilder.Append("DELETE FROM FswSkipTable WHERE ");
                ConsturctMultipleRowDeleteCmdForFswSkipTable(fswSkipLists, idsBuilder);
                query.CommandText = idsBuilder.ToString();
                return ExecuteNonQuery(query);
            });
        }        

        private void ConsturctMultipleRowDeleteCmdForFswSkipTable(List<IFswSkipTable> fswSkipLists, StringBuilder idsBuilder)
        {
            // For two entries ("a", 1) and ("b", 2), this yields "(FilePath='a' AND
            // SyncFilesListType=1) OR(FilePath='b' AND SyncFilesListType=2)". " OR" goes after
            // every entry but the last.
            for (int position = 0; position <= fswSkipLists.Count - 1; position++)
            {
                // A path such as O'Neil is written as 'O''Neil'. A null FilePath makes ?. yield
                // null, which AppendFormat writes as nothing, so the test becomes FilePath=''.
                idsBuilder.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}", "(","FilePath=", "'", fswSkipLists[position].FilePath?.Replace("'", "''"), "'"
                    ," AND ","SyncFilesListType=",(int)fswSkipLists[position].SyncFilesListType,")");

                // The separator check compares against the last index, so exactly one fewer " OR"
                // than entries is written.
                if (position != fswSkipLists.Count - 1)
                {
                    idsBuilder.Append(" OR");
                }
            }
        }        

        private void ConsturctMultipleRowInsertCmdForFswSkipTable(List<IFswSkipTable> fswSkipLists, StringBuilder idsBuilder)
        {
            for (int position = 0; position <= fswSkipLists.Count - 1; position++)
            {
                // Each entry opens a tuple of quoted path and enum value as an integer. Quote
                // doubling and the null-to-empty rule are the same as in the delete builder.
                idsBuilder.AppendFormat("{0}{1}{2}{3}{4}{5}", "(","'", fswSkipLists[position].FilePath?.Replace("'", "''"),"'" ,"," ,(int)fswSkipLists[position].SyncFilesListType);
                
                // For two entries ("a", 1) and ("b", 2), the result is "('a',1 ),('b',2);". Every
                // tuple but the last closes with " ),", and the last closes the statement with
                // ");".
                if (position != fswSkipLists.Count - 1)
                {
                    idsBuilder.Append(" ),");
                }
                else
                {
                    idsBuilder.Append(");");
                }
            }
        }

        private string ConstructIsS3UploadRerquiredQuery()
        {
            // Within an UPDATE, SQLite evaluates this CASE against the row's values before the
            // update. A row with DataStatusId 0 gets IsS3UploadRequired 0, and any other row keeps
            // its flag. The fragment has no leading or trailing comma, so callers add the
            // separators.
            return " IsS3UploadRequired=CASE WHEN DataStatusId = 0 THEN 0 ELSE IsS3UploadRequired END";
        }

        public bool UpdateMeasurementDetails(SQLiteCommand cmd, string sourceFilePath, string targetFilePath, bool isImageFile)
        {
            StringBuilder idsBuilder = new StringBuilder();
            // Name, creation time and last-write time are read from the file at targetFilePath
            // before the callback runs, so that file should already be in place.
            var fileName = FileUtils.GetFileName(targetFilePath);
            var createdDate = FileUtils.GetCreationTime(targetFilePath);
            var modifiedDate = FileUtils.GetLastWriteTime(targetFilePath);
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@OriginalName", fileName));
                query.Parameters.Add(new SQLiteParameter("@CreatedDate", createdDate));
                query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDate));
                query.Parameters.Add(new SQLiteParameter("@SourceFilePath", sourceFilePath));
                query.Parameters.Add(new SQLiteParameter("@TargetFilePath", targetFilePath));
                idsBuilder.Append("UPDATE MeasurementDetails SET OriginalName=@OriginalName, CreatedDate=@CreatedDate, ModifiedDate=@ModifiedDate, MeasurementFilePath=@TargetFilePath");
                if (isImageFile)
                {
                    // Both CASEs see the old DataStatusId. A row with 0 becomes DataStatusId 1
                    // with IsS3UploadRequired 0, and any other row keeps both values.
                    idsBuilder.Append(", DataStatusId=CASE WHEN DataStatusId = 0 THEN 1 ELSE DataStatusId END, IsS3UploadRequired=CASE WHEN DataStatusId = 0 THEN 0 ELSE IsS3UploadRequired END");
                }
                // Rows are selected by exact equality with sourceFilePath, so unlike
                // RenameMeasurement, entries below a folder are not affected.
                idsBuilder.Append(" WHERE MeasurementFilePath=@SourceFilePath");
                query.CommandText = idsBuilder.ToString();
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Updates the deteleted status for selected measurement.
        /// </summary>
        /// <param name="cmd">The cmd.</param>
        /// <param name="detailId">The detail identifier.</param>
        /// <returns></returns>
        public bool UpdateDeleteStatus(SQLiteCommand cmd, string detailId)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detailId));
                // Only the MeasurementDetails row changes. Its header and group keep their status,
                // unlike in UpdateDeleteStatusInBulk.
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", this.vm));
                query.CommandText = "UPDATE MeasurementDetails SET ObjectStatusId=@ObjectStatusId WHERE MeasurementDetailId=@MeasurementDetailId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary> 
        /// Updates the Slim updation status
        /// </summary>
        /// <param name="cmd">The SQLite command</param>
        /// <param name="slimVersion">The Slim version</param>
        /// <param name="updateStatus">The Status of Slim</param>
        /// <returns></returns>
        public bool UpdateSlimUpdateStatus(SQLiteCommand cmd, string slimVersion, SlimUpdateStatus updateStatus)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@SlimUpdateVersion", slimVersion));
                query.Parameters.Add(new SQLiteParameter("@UpdateStatus", updateStatus));
                // Only rows whose SlimUpdateVersion equals slimVersion change, so a version not
                // yet added through CreateSlimUpdateStatus is left without a row.
                query.CommandText = "UPDATE SlimUpdateDetails SET UpdateStatus=@UpdateStatus WHERE SlimUpdateVersion = @SlimUpdateVersion";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Inserts slim update status
        /// </summary>
        /// <param name="cmd">The SQLite command</param>
        /// <param name="slimVersion">Current slim version</param>
        /// <param name="updateStatus">Status of the slim update</param>
        /// <param name="appVersion">The app version required for the update</param>
        /// <returns></returns>
        public bool CreateSlimUpdateStatus(SQLiteCommand cmd, string slimVersion, SlimUpdateStatus updateStatus, string appVersion)
        {
            return QueryDatabase(cmd, query =>
            {
                query.Parameters.Add(new SQLiteParameter("@SlimUpdateVersion", slimVersion));
                query.Parameters.Add(new SQLiteParameter("@UpdateStatus", updateStatus));
                query.Parameters.Add(new SQLiteParameter("@RequiredAppVersion", appVersion));
                // INSERT OR REPLACE lets a repeated call for the same version overwrite the
                // earlier row when SlimUpdateVersion is under a unique or primary key constraint.
                query.CommandText = @"INSERT OR REPLACE INTO SlimUpdateDetails (SlimUpdateVersion,UpdateStatus,RequiredAppVersion) 
                                                             VALUES (@SlimUpdateVersion,@UpdateStatus,@RequiredAppVersion)";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Deletes all data from slim update table
        /// </summary>
        /// <param name="cmd">The SQLite command</param>
        /// <returns></returns>
        public bool DeleteAllFromSlimUpdateStatus(SQLiteCommand cmd)
        {
            return QueryDatabase(cmd, query =>
            {
                // There is no WHERE clause, so every row in SlimUpdateDetails is removed.
                query.CommandText = @"DELETE FROM SlimUpdateDetails";
                return ExecuteNonQuery(query);
            });
        }
    }
}
