/*
 * Reads acoustic-measurement data from the local SQLite store for reports, cloud synchronization
 * and tool sign-in, as one part of DataReadManager. Every public method hands a callback to
 * QueryDatabaseWithNewConnection. The callback binds parameters, sets the SQL, runs it through
 * ExecuteScalar or ExecuteReader, and either copies the results into captured local variables that
 * the method returns afterwards or yields a value that the method passes on directly. Existence
 * checks reduce a count scalar to a boolean. The sync queries page through measurement groups with
 * LIMIT and map each row through ReadAcousticMeasurementGroupForSync. Status filters come from
 * _enumMappingService or _activeObjectStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Data.SQLite;
using System.Data.Common;
using System.Data;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CloudSyncronization.Default;

using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.ModelEntities.Measurements.Default;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;
using ZenmeRex.Logger;
using ZenmeRex.DAL.Data;
using ZenmeRex.Base;
using ZenmeRex.ModelEntities.AcousticMeasurements;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Services;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
using ZenmeRex.Services.Utils;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        #region Measurement Methods


        #region Report Measurement methods

        /// <summary>
        /// Determines whether the measurement with given id is present in database.
        /// </summary>
        /// <param name="id">The id of the measurement detail.</param>
        /// <returns>Return true measurement is present false if not.</returns>
        public bool IsReportEditMeasurementExist(string id)
        {
            // The method returns whatever QueryDatabaseWithNewConnection returns for the callback
            // below, which counts matches for the id across three detail tables joined with UNION
            // ALL.
            bool isMeasurementExist = false;
            return QueryDatabaseWithNewConnection(
                query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@Id", id));
                    query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", this._enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Deleted)));
                    // MeasurementDetails and InsulationMeasurementDetail rows with the deleted
                    // status are left out, while AcousticMeasurementDetail rows are counted
                    // whatever their status. UNION ALL keeps duplicates, so an id found in two
                    // tables counts twice.
                    query.CommandText = @"select Count(*) from (
                                             select MeasurementDetailId as Id from MeasurementDetails  where ObjectStatusId !=@ObjectStatusId
                                             union all
                                             select AcousticMeasurementDetailId as Id from AcousticMeasurementDetail
                                             union all
                                             select Id as Id from InsulationMeasurementDetail  where ObjectStatusId !=@ObjectStatusId
                                        )
                                        where Id = @Id";

                    object count = this.ExecuteScalar(query);

                    if (count != null)
                    {
                        // Only a count of exactly one gives true. Zero matches gives false. An id
                        // present in two tables also gives false: one MeasurementDetails row plus
                        // one AcousticMeasurementDetail row gives a count of 2.
                        isMeasurementExist = ((long)count == 1) ? true : false;
                        return isMeasurementExist;
                    }
                    // A null scalar is treated as not found.
                    return false;
                }
            );
        }

        /// <summary>
        /// Prepares the assets path.(Equipment, Group, Site, [Account] ), Excluding DataSeries
        /// </summary>
        /// <param name="measId">The measurement detail id.</param>
        /// <returns>The Asset Path Container.</returns>
        public IAssetPathContainer PrepareAssetPathContiner(string measId)
        {
            // Stays empty when the lookup finds no asset, which makes the private overload return
            // a container with nothing set.
            string assetId = String.Empty;

            QueryDatabaseWithNewConnection(
                query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measId));
                    // Only MeasurementDetails is consulted, so an id that exists only in the
                    // acoustic or insulation tables yields no asset id.
                    query.CommandText = @"SELECT AssetId FROM MeasurementDetails WHERE MeasurementDetailId=@MeasurementDetailId";

                    var storedAssetId = this.ExecuteScalar(query);
                    // A null scalar, as when no row matches, leaves assetId empty.
                    if (storedAssetId != null)
                    {
                        assetId = storedAssetId.ToString();
                    }

                    // The callback's return value is not used here; the asset id leaves the
                    // callback through the captured variable.
                    return false;
                }
            );

            // Path assembly runs after the asset lookup query has finished, using the id it
            // captured.
            return this.PrepareAssetPathContainer(assetId);
        }

        /// <summary>
        /// Prepares the assets path.(Equipment, Group, Site, [Account] ), Excluding DataSeries
        /// </summary>
        /// <param name="assetId">The asset id.</param>
        /// <returns>The Asset Path Container.</returns>
        private IAssetPathContainer PrepareAssetPathContainer(string assetId)
        {
            // Returned with default values for a null or empty id, so callers always receive a
            // container, never null.
            IAssetPathContainer assetPathContainer = new AssetPathContainer();

            if (string.IsNullOrEmpty(assetId))
            {
                return assetPathContainer;
            }

            // Collects path segments from the equipment outward; they are joined at the end into
            // CompeltePath.
            IList<string> pathList = new List<string>();

            //Get Equipment
            string equipmentName = GetAssetDescriptionByAssetId(assetId);
            // The equipment's own description is always the first segment, and it is also recorded
            // as the assigned asset.
            pathList.Add(equipmentName);
            assetPathContainer.AssignedAssetId = assetId;
            assetPathContainer.AssignedAssetName = equipmentName;

            //Get the Equipment path dictionary
            Dictionary<string, string> assetIDsDictionary = GetParentAssetIdsWithAdminDesc(assetId);

            // Parent asset descriptions are appended after the equipment name, in the dictionary's
            // enumeration order.
            foreach (var assetIDDesc in assetIDsDictionary)
            {
                pathList.Add(assetIDDesc.Value);
            }

            //Add only the immediate asset id, if there is no parent.
            if (assetIDsDictionary.Count == 0)
            {
                // With no parents, the asset itself acts as the immediate asset, so AssetId equals
                // AssignedAssetId.
                assetPathContainer.AssetId = assetId;
                assetPathContainer.AssetName = equipmentName;
            }
            else
            {
                // Add only the immediate asset id, if there is no Loop.
                var immediateAssetID = assetIDsDictionary.Last();

                assetPathContainer.AssetId = immediateAssetID.Key;
                assetPathContainer.AssetName = immediateAssetID.Value;
            }

            //Get the Group path
            string containerId = GetContainerIdForAsset(assetId);
            // The group name and its ancestry are looked up from the container id of the asset
            // itself, not from the container ids of its parents.
            string containerName = GetContainerNameBasedOnId(containerId);
            Dictionary<string, string> containerIdsDictionary = GetParentContainerIdsWithAdminDesc(containerId);

            // The number of entries in the container ancestry selects one of three ways to add the
            // group segment; all three set GroupId and GroupName.
            if (containerIdsDictionary.Count == 0)
            {
                // Means not mapped to "MyGroups",
                pathList.Add("Ungrouped Assets");
                // Even when the path says ungrouped, GroupId and GroupName still take the asset's
                // container id and name.
                assetPathContainer.GroupId = containerId;
                assetPathContainer.GroupName = containerName;
            }
            else if (containerIdsDictionary.Count == 1)
            {
                // A single ancestry entry adds only the container's own name to the path.
                pathList.Add(containerName);
                assetPathContainer.GroupId = containerId;
                assetPathContainer.GroupName = containerName;
            }
            else
            {
                // With two or more entries, the container's name is added first, followed by every
                // ancestry entry except the last one enumerated.
                pathList.Add(containerName);
                var immediateGroupId = containerIdsDictionary.Last();

                foreach (var item in containerIdsDictionary)
                {
                    // KeyValuePair equality compares both key and value, so only an entry
                    // identical to the last one is skipped.
                    if (!immediateGroupId.Equals(item))
                    {
                        pathList.Add(item.Value);
                        // Each pass overwrites GroupId and GroupName, so they end at the entry
                        // just before the skipped last one. For example, {G1: "Plant", G2: "Area",
                        // G3: "Root"} adds "Plant" and "Area" and leaves GroupId as G2.
                        assetPathContainer.GroupId = item.Key;
                        assetPathContainer.GroupName = item.Value;
                    }
                }
            }

            assetPathContainer.CompeltePath = string.Join(" > ", pathList);

            return assetPathContainer;
        }



        #endregion

        #region Sync IDataReadManager Members

        /// <summary>
        /// Method to Get sync status information.
        /// </summary>
        /// <param name="userID">The user id.</param>
        /// <param name="dataType">The Sync Information Data Type.</param>
        /// <param name="taskType">The Sync Information Task Type.</param>
        /// <param name="dataStatusType">The Sync Information Data Status Type for Data[Modified,New].</param>
        /// <returns></returns>
        public ISyncStatusInformation GetAcousticSyncStatusInformation(string userID, SyncStatusInfoDataType dataType, TaskType taskType, DataStatusType dataStatusType)
        {
            // Stays null when no row matches all four filters, so callers must handle a null
            // result.
            ISyncStatusInformation syncStatusInfomration = null;
            QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@UserID", userID));
                        // The three enums are stored as integer values, so each is cast before
                        // binding.
                        query.Parameters.Add(new SQLiteParameter("@DataType", (int)dataType));
                        query.Parameters.Add(new SQLiteParameter("@taskType", (int)taskType));
                        query.Parameters.Add(new SQLiteParameter("@DataStatusType", (int)dataStatusType));
                        query.CommandText = @"SELECT * FROM SyncStatusInformation WHERE UserID=@UserID and DataType=@DataType and 
                                        taskType=@taskType and DataStatusType=@DataStatusType ";

                        var reader = this.ExecuteReader(query);
                        // If several rows match, each read overwrites the previous result and the
                        // last row returned wins.
                        while (reader.Read())
                        {
                            syncStatusInfomration = this.ReadAcousticSyncStatusInformation(reader);
                        }

                        return true;
                    }
                 );
            return syncStatusInfomration;
        }

        /// <summary>
        /// Gets the acoustic measurement group list by user id and status.
        /// This is to fetch only CloudMeasurements.
        /// </summary>
        /// <param name="userAccountId">The user account id.</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="status">The status. Since DataStatusId is similar to LocalDataStatus, always pass: LocalDataStatus.</param>
        /// <returns>The list of Acoustic measurement group.</returns>
        public IList<IAcousticMeasurementGroup> GetNewAcousticMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder,
            LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {
            // An empty list is returned when nothing matches; the result is never null.
            IList<IAcousticMeasurementGroup> result = new List<IAcousticMeasurementGroup>();
            QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)status));
                        // Limits results to details flagged as cloud measurements; the
                        // modified-measurements query below has no such filter.
                        query.Parameters.Add(new SQLiteParameter("@FcCloudMeasurement", 1)); // 1= true
                        query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                        // These fill SQLite's LIMIT offset,count form: startElement rows are
                        // skipped and at most pageSize rows follow. For example, 20 and 10 give
                        // rows 21 to 30 of the ordered result.
                        query.Parameters.Add(new SQLiteParameter("@fromRecord", DbType.Int16) { Value = startElement });
                        query.Parameters.Add(new SQLiteParameter("@toRecord", DbType.Int16) { Value = pageSize });

                        StringBuilder strBuilder = new StringBuilder();

                        // The MG_ aliases give the group's CreatedDate, ModifiedDate,
                        // ObjectStatusId and DataStatusId names distinct from same-named columns
                        // that MD.* may bring. SurveyDate is exposed as CaptureDate and the user's
                        // organization as OrgId. The inner joins drop any detail without a survey
                        // row and any group whose user is missing from Users. They produce one
                        // row, and so one group object, per matching detail. Details with
                        // UploadRetryCount of 3 or more are excluded.
                        strBuilder.Append(@"SELECT MG.*, MD.*, MG.CreatedDate as MG_CreatedDate, MG.ModifiedDate as MG_ModifiedDate, MG.ObjectStatusId as MG_ObjectStatusId, MG.DataStatusId as MG_DataStatusId, AMS.SurveyDate as CaptureDate, Users.OrganizationID as OrgId 
                        FROM AcousticMeasurementDetail MD JOIN AcousticMeasurementGroup MG ON MD.AcousticMeasurementGroupId = MG.AcousticMeasurementGroupId
                             JOIN AcousticMeasurementSurvey AMS ON MD.AcousticMeasurementDetailId = AMS.AcousticMeasurementDetailId 
                             JOIN Users ON MG.UserAccountId = Users.UserAccountId
                      WHERE 
                        MG.UserAccountId=@userId and (MG.DataStatusId=@DataStatusId and MD.FcCloudMeasurement=@FcCloudMeasurement)
                        AND MD.UploadRetryCount <3 ");

                        switch (sortOrder)
                        {
                            case SortType.OldestToNewest:
                                strBuilder.Append(@" ORDER BY MG.CreatedDate desc");
                                break;
                            case SortType.NewestToOldest:
                                strBuilder.Append(@" ORDER BY MG.CreatedDate");
                                break;
                            default:
                                strBuilder.Append(@" ORDER BY MG.CreatedDate desc");
                                break;
                        }

                        // Appended last, because SQLite requires LIMIT to follow the ORDER BY
                        // clause.
                        strBuilder.Append(@" LIMIT @fromRecord,@toRecord");

                        query.CommandText = strBuilder.ToString();

                        var reader = ExecuteReader(query);
                        // Each row is handed to ReadAcousticMeasurementGroupForSync while the
                        // reader is positioned on it, and the resulting group is added in query
                        // order.
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                IAcousticMeasurementGroup measurementGroup = ReadAcousticMeasurementGroupForSync(reader);
                                result.Add(measurementGroup);
                            }
                        }
                        return true;
                    });
            return result;
        }

        /// <summary>
        /// Gets the modified acoustic measurements by user id and status.
        /// </summary>
        /// <param name="userAccountId">The user account id.</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="status">The status.  Since DataStatusId is similar to LocalDataStatus, always pass: LocalDataStatus.</param>
        /// <returns></returns>
        public IList<IAcousticMeasurementGroup> GetModifiedAcousticMeasurementsByUserIdAndStatus(string userAccountId,
            SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {
            // Uses the same query shape, paging and row mapping as the new-measurements query, but
            // without the cloud flag, so local and cloud details with the given status are both
            // returned.
            IList<IAcousticMeasurementGroup> result = new List<IAcousticMeasurementGroup>();
            QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)status));
                        query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                        // Paging works as in the method above: skip startElement rows, then return
                        // at most pageSize rows.
                        query.Parameters.Add(new SQLiteParameter("@fromRecord", DbType.Int16) { Value = startElement });
                        query.Parameters.Add(new SQLiteParameter("@toRecord", DbType.Int16) { Value = pageSize });

                        StringBuilder strBuilder = new StringBuilder();
                        // The joins, aliases and retry-count filter match the new-measurements
                        // query, so ReadAcousticMeasurementGroupForSync sees the same set of
                        // columns.
                        strBuilder.Append(@"SELECT MG.*, MD.*, MG.CreatedDate as MG_CreatedDate, MG.ModifiedDate as MG_ModifiedDate, MG.ObjectStatusId as MG_ObjectStatusId, MG.DataStatusId as MG_DataStatusId, AMS.SurveyDate as CaptureDate, Users.OrganizationID as OrgId 
                        FROM AcousticMeasurementDetail MD JOIN AcousticMeasurementGroup MG ON MD.AcousticMeasurementGroupId = MG.AcousticMeasurementGroupId 
                             JOIN AcousticMeasurementSurvey AMS ON MD.AcousticMeasurementDetailId = AMS.AcousticMeasurementDetailId 
                             JOIN Users ON MG.UserAccountId = Users.UserAccountId 
                        WHERE MG.UserAccountId=@userId and MG.DataStatusId=@DataStatusId AND MD.UploadRetryCount <3 ");

                        switch (sortOrder)
                        {
                            case SortType.OldestToNewest:
                                strBuilder.Append(@" ORDER BY MG.CreatedDate desc");
                                break;
                            case SortType.NewestToOldest:
                                strBuilder.Append(@" ORDER BY MG.CreatedDate");
                                break;
                            default:
                                strBuilder.Append(@" ORDER BY MG.CreatedDate desc");
                                break;
                        }
                        // LIMIT offset,count again comes after the ORDER BY.
                        strBuilder.Append(@" LIMIT @fromRecord,@toRecord");

                        query.CommandText = strBuilder.ToString();
                        var reader = ExecuteReader(query);
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                IAcousticMeasurementGroup measurementGroup = ReadAcousticMeasurementGroupForSync(reader);
                                result.Add(measurementGroup);
                            }
                        }
                        return true;
                    });
            return result;
        }

        /// <summary>
        /// Gets the acoustic measurement detail preview by detail id.
        /// </summary>
        /// <param name="detailId">The detail id.</param>
        /// <param name="previewBytes">The preview bytes.</param>
        /// <returns></returns>
        public bool GetAcousticMeasurementDetailPreviewByDetailId(string detailId, out byte[] previewBytes)
        {
            // Stays null when no detail row exists or when SafelyGetByteArray yields null for the
            // Preview column.
            byte[] acousticMeasPreviewBytes = null;
            bool result = QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                        query.CommandText = @"SELECT MD.Preview FROM AcousticMeasurementDetail MD WHERE MD.AcousticMeasurementDetailId=@detailId";

                        var reader = ExecuteReader(query);
                        // True is returned whenever a detail row exists, even if its Preview holds
                        // nothing. The boolean therefore reports whether the detail exists, not
                        // whether a preview is stored.
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                // If more than one row came back, the last row's bytes would be
                                // kept.
                                acousticMeasPreviewBytes = DataManagerUtils.SafelyGetByteArray(reader, "Preview");
                            }
                            return true;
                        }
                        return false;
                    });

            // The out parameter is assigned after the query on every normal return path, including
            // a false result with null bytes.
            previewBytes = acousticMeasPreviewBytes;
            return result;
        }

        /// <summary>
        /// Determines whether [is acoustic measurement group available] [the specified group id].
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <returns>True if available, else false</returns>
        public bool IsAcousticMeasurementGroupAvailable(string userId, string groupId)
        {
            // Counts every row with the given group id, whatever its ObjectStatusId or
            // DataStatusId.
            return QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@MeasurementGroupId", groupId));
                        query.CommandText = @"select count(1) from AcousticMeasurementGroup MG where MG.AcousticMeasurementGroupId = @MeasurementGroupId ";
                        object count = ExecuteScalar(query);
                        if (count != null)
                        {
                            // count(1) comes back as a long, hence the cast; any non-zero count
                            // means the group is present.
                            return (long)count != 0;
                        }
                        return false;
                    });
        }

        /// <summary>
        /// Determines whether [is acoustic measurement detail available] [the specified detail id].
        /// </summary>
        /// <param name="detailId">The detail id.</param>
        /// <returns>True if available, else false</returns>
        public bool IsAcousticMeasurementDetailAvailable(string userId, string detailId)
        {
            // Same pattern as the group check, applied to AcousticMeasurementDetail and again
            // regardless of status.
            return QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detailId));
                        query.CommandText = @"select count(1) from AcousticMeasurementDetail MD where MD.AcousticMeasurementDetailId = @MeasurementDetailId ";
                        object count = ExecuteScalar(query);
                        if (count != null)
                        {
                            return (long)count != 0;
                        }
                        return false;
                    });
        }

        /// <summary>
        /// Gets the acoustic text notes.
        /// </summary>
        /// <param name="detailId">The detail id.</param>
        /// <returns></returns>
        public IList<ITextNote> GetAcousticTextNotes(string detailId)
        {
            // Returned empty, not null, when the detail has no text notes.
            IList<ITextNote> textNoteList = new List<ITextNote>();

            QueryDatabaseWithNewConnection(query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@detailId", detailId));
                    // There is no ORDER BY, so notes arrive in whatever order SQLite returns them.
                    query.CommandText = @"SELECT * FROM AcousticMeasurementTextNotes WHERE AcousticMeasurementDetailId=@detailId";

                    var reader = ExecuteReader(query);
                    while (reader.Read())
                    {
                        textNoteList.Add(ReadAcousticTextNote(reader));
                    }
                    return true;
                }
            );
            return textNoteList;
        }

        /// <summary>
        /// Gets the acoustic text note modified date by id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public DateTime GetAcousticTextNoteModifiedDateById(string id)
        {
            // The caller gets DateTime.Now when no note has this id. For a found row,
            // DateTime.MinValue is passed as SafelyGetDateTime's fallback for the ModifiedDate
            // column.
            DateTime modifiedDateTime = DateTime.Now;
            QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@Id", id));
                        query.CommandText = @"SELECT ModifiedDate FROM AcousticMeasurementTextNotes WHERE TextNoteId=@Id";
                        var reader = ExecuteReader(query);
                        while (reader.Read())
                        {
                            modifiedDateTime = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
                        }

                        // The callback's false is not used; the date leaves the callback through
                        // the captured variable.
                        return false;
                    }
            );
            return modifiedDateTime;
        }


        /// <summary>
        /// Gets the acoustic text note by id.
        /// </summary>
        /// <param name="textNoteId">The text note id.</param>
        /// <returns></returns>
        public ITextNote GetAcousticTextNoteById(string textNoteId)
        {
            // A new empty TextNote is returned when the id is not found, so callers receive an
            // object rather than null and must check its content.
            ITextNote textNote = new TextNote();
            QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@TextNoteId", textNoteId));
                        query.CommandText = @"SELECT * FROM AcousticMeasurementTextNotes WHERE TextNoteId = @TextNoteId";
                        var reader = ExecuteReader(query);
                        while (reader.Read())
                        {
                            // With duplicate ids, the last row read wins.
                            textNote = ReadAcousticTextNote(reader);
                        }
                        return true;
                    }
            );
            return textNote;
        }

        /// <summary>
        /// Gets the Acoustic measurement group list based on the list of detailed measurement file path.
        /// </summary>
        /// <param name="filePaths">The list of file paths having full path.</param>
        /// <returns>List of measurement hierarchy.</returns>
        public List<IMeasurementHeirarchyId> GetAcousticMeasurementHeirarchyIdsListBasedOnPath(List<string> filePaths)
        {
            // Returned empty when no detail matches the given paths.
            List<IMeasurementHeirarchyId> measurementHeirarchyIdsLst = new List<IMeasurementHeirarchyId>();
            QueryDatabaseWithNewConnection(
                query =>
                {
                    StringBuilder strBuilder = new StringBuilder();
                    strBuilder.Append(@"SELECT MG.MeasurementHeaderId,MG.AcousticMeasurementGroupId,MD.AcousticMeasurementDetailId,MG.ObjectStatusId,MG.DataStatusId,MG.MeasurementTypeId 
                                    FROM AcousticMeasurementDetail MD JOIN 
                                    AcousticMeasurementGroup MG ON MG.AcousticMeasurementGroupId = MD.AcousticMeasurementGroupId
                                    WHERE (");

                    // AppendLikeForAcoustic writes the path conditions into the WHERE clause,
                    // between the opening bracket above and the closing one below. It receives
                    // only the builder, not the command, so the conditions become part of the SQL
                    // text rather than bound parameters.
                    this.AppendLikeForAcoustic(filePaths, strBuilder);

                    // Closes the bracket so the built conditions form a single WHERE expression.
                    strBuilder.Append(" )");

                    query.CommandText = strBuilder.ToString();
                    var reader = ExecuteReader(query);
                    while (reader.Read())
                    {
                        IMeasurementHeirarchyId measurementhierarchyIds = new MeasurementHeirarchyIds();
                        // The generic MeasurementDetailId field carries the acoustic detail id for
                        // these rows.
                        measurementhierarchyIds.MeasurementDetailId = SafelyGetString(reader, "AcousticMeasurementDetailId");
                        measurementhierarchyIds.MeasurementHeaderId = SafelyGetString(reader, "MeasurementHeaderId");
                        measurementhierarchyIds.MeasurementGroupId = SafelyGetString(reader, "AcousticMeasurementGroupId");
                        measurementhierarchyIds.ObjectStatusId = SafelyGetString(reader, "ObjectStatusId");
                        measurementhierarchyIds.MeasurementTypeId = SafelyGetString(reader, "MeasurementTypeId");
                  
                        // DataStatusId is read as an int, with 0 passed as SafelyGetInt's
                        // fallback, and cast directly to LocalDataStatus.
                        measurementhierarchyIds.LocalDataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId", 0);
                       
                        measurementHeirarchyIdsLst.Add(measurementhierarchyIds);
                    }
                    return true;
                }
            );
            return measurementHeirarchyIdsLst;
        }

        /// <summary>
        /// Gets the acoustic photo note by id.
        /// </summary>
        /// <param name="photoNoteId">The photo note id.</param>
        /// <returns></returns>
        public IPhotoNote GetAcousticPhotoNoteById(string photoNoteId)
        {
            // Like the text-note lookup: an empty PhotoNote is returned when the id is absent, and
            // with duplicate ids the last row wins.
            IPhotoNote photoNote = new PhotoNote();
            QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@PhotoNoteId", photoNoteId));
                        query.CommandText = @"SELECT * FROM AcousticMeasurementPhotoNotes WHERE PhotoNoteId = @PhotoNoteId";
                        var reader = ExecuteReader(query);
                        while (reader.Read())
                        {
                            photoNote = ReadAcousticPhotoNote(reader);
                        }
                        return true;
                    }
            );
            return photoNote;
        }

        /// <summary>
        /// Gets the acoustic photo note modified date by id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public DateTime GetAcousticPhotoNoteModifiedDateById(string id)
        {
            // As with text notes: DateTime.Now is returned when no row matches, and
            // DateTime.MinValue is the fallback passed for a found row's ModifiedDate.
            DateTime modifiedDateTime = DateTime.Now;
            QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@Id", id));
                        query.CommandText = @"SELECT ModifiedDate FROM AcousticMeasurementPhotoNotes WHERE PhotoNoteId=@Id";
                        var reader = ExecuteReader(query);
                        while (reader.Read())
                        {
                            modifiedDateTime = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
                        }

                        return false;
                    }
            );
            return modifiedDateTime;
        }

        /// <summary>
        /// Gets the acoustic measurement original name.
        /// </summary>
        /// <param name="detailId">The detail id.</param>
        /// <returns></returns>
        public string GetAcousticMeasurementOriginalName(string detailId)
        {
            // Returned as an empty string when no survey row exists for the detail.
            string originalName = string.Empty;
            QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detailId));
                        query.CommandText = @"SELECT MeasurementName FROM AcousticMeasurementSurvey WHERE AcousticMeasurementDetailId = @MeasurementDetailId";

                        var reader = ExecuteReader(query);
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                // The as-cast yields null for a database NULL, so the method can
                                // return null as well as a name or an empty string.
                                originalName = reader["MeasurementName"] as string;
                                // Returning inside the loop stops after the first row, so only the
                                // first survey row's name is used.
                                return true;
                            }
                        }
                        return false;
                    }
            );
            return originalName;
        }

        /// <summary>
        /// Checks if given acoustic meas file file path and orignal name is present.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>True if file path with orignal name is already present else return False.</returns>
        public bool CheckIfGivenAcousticMeasFileFilePathAndOrignalNameIsPresent(string filePath)
        {
            // Counts details stored at exactly this path whose group has the status held in
            // _activeObjectStatus; details in groups with any other status do not count.
            return QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@MeasurementFilePath", filePath));
                        query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _activeObjectStatus));
                        // The = comparison on LocalFilePath uses SQLite's default binary
                        // collation, which is case-sensitive, so a path that differs only in
                        // letter case is not found.
                        query.CommandText =
                        "SELECT count(1) FROM AcousticMeasurementDetail AMD JOIN AcousticMeasurementGroup AMG " +
                            "ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId WHERE LocalFilePath = @MeasurementFilePath " +
                            " AND AMG.ObjectStatusId = @ObjectStatusId";
                        object count = ExecuteScalar(query);
                        if (count != null)
                        {
                            // A non-zero count means at least one matching detail is present.
                            return (long)count != 0;
                        }
                        return false;
                    }
                );
        }

        /// <summary>
        /// Retrieves the ids of the acoustic measurements stored at the given file paths.
        /// </summary>
        /// <param name="detailIds">List of file paths.</param>
        /// <returns>The ids of the matching measurements.</returns>
        public IList<string> RetrieveAcousticMeasurementIdsByFilePaths(IList<string> detailIds)
        {
            // Collects the matching detail ids and is returned empty when no path matches; the
            // detailIds argument holds the file paths compared against LocalFilePath.
            List<string> measurementDetailIds = new List<string>();
            QueryDatabaseWithNewConnection(
                    query =>
                    {
                        // Both status ids come from the enum mapping service rather than fixed
                        // numbers.
                        query.Parameters.Add(new SQLiteParameter("@ActiveStatusId", this._enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                        query.Parameters.Add(new SQLiteParameter("@DeleteStatusId", this._enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Deleted)));
                        StringBuilder sqlQuery = new StringBuilder();
                        // A local measurement matches when its group is active or deleted, and a
                        // cloud measurement matches only when its group is active. AND binds
                        // tighter than OR, so the two status checks of the first group are
                        // bracketed together.
                        sqlQuery.Append(@"Select AMD.AcousticMeasurementDetailId from AcousticMeasurementDetail AMD Join AcousticMeasurementGroup AMG
                    on AMD.AcousticMeasurementGroupId == AMG.AcousticMeasurementGroupId where 
                    ((AMD.FcCloudMeasurement=0 AND (AMG.ObjectStatusId=@ActiveStatusId OR AMG.ObjectStatusId=@DeleteStatusId)) 
                    OR (AMD.FcCloudMeasurement=1 AND AMG.ObjectStatusId=@ActiveStatusId)) 
                    AND AMD.LocalFilePath In (");

                        // The paths are written into the SQL text as literals rather than bound as
                        // parameters, each one quoted and followed by a comma.
                        foreach (var detailId in detailIds)
                        {
                            //Append to check with case sensitivity..like operator is case insensitive, 
                            // this is required in case of android, because on android file paths are case sensitive.
                            sqlQuery.Append("'");
                            // Single quotes are doubled, as SQL string literals require, and a
                            // null path becomes an empty literal. For example, rec's/a.wav is
                            // written as 'rec''s/a.wav'.
                            sqlQuery.Append((detailId ?? string.Empty).Replace("'", "''"));
                            sqlQuery.Append("'");
                            sqlQuery.Append(",");
                        }

                        // Removes the trailing comma. With no paths nothing is removed, the
                        // brackets stay empty, and SQLite accepts IN () as matching no row.
                        if (detailIds.Count > 0)
                        {
                            sqlQuery.Remove(sqlQuery.Length - 1, 1);
                        }

                        sqlQuery.Append(")");
                        query.CommandText = sqlQuery.ToString();

                        var reader = ExecuteReader(query);
                        while (reader.Read())
                        {
                            // Each id is read with GetString, so the column is taken as text.
                            measurementDetailIds.Add(reader.GetString(reader.GetOrdinal("AcousticMeasurementDetailId")));
                        }

                        return true;
                    });
            return measurementDetailIds;
        }

        /// <summary>
        /// Method to get check if the Acoustic Measurements are present and in non cloud group.
        /// </summary>
        /// <param name="measurementIds">List of detail id.</param>
        /// <returns>true when measurement present non cloud.</returns>
        public bool IsAnyAcousticMeasurementInNonCloud(IEnumerable<string> measurementIds)
        {
            // Stays false unless at least one of the given ids belongs to a local measurement.
            var isAvailable = false;
            this.QueryDatabaseWithNewConnection(
                    query =>
                    {
                        // CommonUtils.FormatValues produces the text placed inside IN (...), which
                        // goes straight into the SQL because no parameters are bound.
                        // measurementIds must not be null, since ToList is called on it.
                        var value = CommonUtils.FormatValues(measurementIds.ToList());
                        StringBuilder strBuilder = new StringBuilder();
                        // FcCloudMeasurement=0 restricts the count to local, non-cloud details.
                        strBuilder.Append("select count(1) from AcousticMeasurementDetail where FcCloudMeasurement=0 ");
                        strBuilder.AppendFormat(" AND AcousticMeasurementDetailId IN ({0}) ", value);

                        query.CommandText = strBuilder.ToString();
                        var count = ExecuteScalar(query);
                        if (count != null)
                        {
                            // Any non-zero count means at least one of the ids is a local
                            // measurement.
                            isAvailable = (long)count != 0;
                        }

                        return true;
                    });
            return isAvailable;
        }

        /// <summary>
        /// Method to query if the tags are available or not for the given Measurement Detail Id
        /// </summary>
        /// <param name="measurementDetailId">The measurement detail id.</param>
        /// <returns>True if tags are available for the corroesponding Measurement Id else false.</returns>
        public bool IsAcousticTagsAvailable(string measurementDetailId)
        {
            // Stays false unless at least one tag row references the detail.
            var isAvailable = false;
            this.QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementDetailId));

                        // Every tag of the detail is counted, but only whether the count is
                        // non-zero matters.
                        query.CommandText = "select count(1) from AcousticMeasurementTags where AcousticMeasurementDetailId=@measurementDetailId ";
                        var count = ExecuteScalar(query);
                        if (count != null)
                        {
                            isAvailable = (long)count != 0;
                        }

                        return true;
                    });
            return isAvailable;
        }
        #endregion // IDataReadManager Members

        #endregion // Measurement Methods

        #region Tool Authentication

        /// <summary>
        /// Gets the stored authentication data of a tool for the given user.
        /// </summary>
        /// <param name="serialNumber">The serial number of the tool.</param>
        /// <param name="userAccountId">The user account id.</param>
        /// <returns>The list of tool authentication entries.</returns>
        public IList<IToolAuthentication> GetToolAuthenticationData(string serialNumber, string userAccountId)
        {
            // Holds one entry per stored row for this serial number and user, and is returned
            // empty when there are none.
            List<IToolAuthentication> toolAuthentications = new List<IToolAuthentication>();
            QueryDatabaseWithNewConnection(
                    query =>
                    {
                        query.Parameters.Add(new SQLiteParameter("@serialNumber", serialNumber));
                        query.Parameters.Add(new SQLiteParameter("@userAccountId", userAccountId));
                        // Only the five columns the entity needs are selected; the three secret
                        // columns are read below with GetString and unprotected.
                        query.CommandText = @"
            SELECT SerialNumber, Token, TokenValidity, PIN, UserAccountId 
            FROM ToolAuthentication 
            WHERE SerialNumber = @serialNumber AND UserAccountId = @userAccountId";

                        // The reader is taken straight from the command, and the using block
                        // disposes of it once all rows are read.
                        using (var reader = query.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Token, TokenValidity and PIN are stored protected and pass
                                // through SecurityUtils.Instance.Unprotect. The unprotected
                                // TokenValidity text must parse as a long, or long.Parse throws.
                                // These three columns are read with GetString, which throws on a
                                // NULL value, whereas SerialNumber and UserAccountId go through
                                // SafelyGetString.
                                var toolAuthentication = new ToolAuthentication
                                {
                                    SerialNumber = SafelyGetString(reader, "SerialNumber"),
                                    Token = SecurityUtils.Instance.Unprotect(reader.GetString(reader.GetOrdinal("Token")), "", false),
                                    TokenValidity = long.Parse(SecurityUtils.Instance.Unprotect(reader.GetString(reader.GetOrdinal("TokenValidity")), "", false)),
                                    PIN = SecurityUtils.Instance.Unprotect(reader.GetString(reader.GetOrdinal("PIN")), "", false),
                                    UserAccountId = SafelyGetString(reader, "UserAccountId")
                                };
                                toolAuthentications.Add(toolAuthentication);
                            }
                        }

                        return true;
                    });
            return toolAuthentications;
        }

        #endregion
    }
}
