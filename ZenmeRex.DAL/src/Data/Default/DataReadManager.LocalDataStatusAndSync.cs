/*
 * Reads a local SQLite store to answer questions that drive syncing and uploading: the local data
 * status and modified date of measurement records, the IDs of records in a given status, saved
 * sync progress, patch entries and whether a user row exists. Each public method passes a lambda
 * to QueryDatabaseWithNewConnection. The lambda binds SQLiteParameter values, sets the SQL and
 * runs ExecuteScalar or ExecuteReader, then writes into a local variable that the method returns
 * afterwards. Status columns come back as integers and become LocalDataStatus, with UnKnown when
 * no row matches. PrepareEeVeeMeasurementDetail fills one detail object from the reader's current
 * row and makes extra lookups to build asset and container paths.
 */
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CnxModelEntities;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.FenlaZaPatchModels;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        #region General Measurments

        /// <summary>
        /// Copies the reader's current row into the given detail object, so the caller must have
        /// advanced the reader with Read first. Most columns go through the Safely helpers with a
        /// fallback: dates fall back to DateTime.MinValue, durations to "00:00:00" and numbers to
        /// 0. MeasurementHeaderId, Id and RampOn are read directly and have no fallback, so those
        /// columns must be present and hold values.
        /// </summary>
        private void PrepareEeVeeMeasurementDetail(DbDataReader reader, IEeVeeMeasurementDetail eeVeeMeasurementDetail)
        {
            eeVeeMeasurementDetail.MeasurementHeaderId = reader.GetString(reader.GetOrdinal("MeasurementHeaderId"));
            eeVeeMeasurementDetail.MeasurementDetailId = reader.GetString(reader.GetOrdinal("Id"));
            eeVeeMeasurementDetail.CaptureDate = SafelyGetDateTime(reader, "CaptureDate", DateTime.MinValue);
            eeVeeMeasurementDetail.CreatedDate = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue);
            eeVeeMeasurementDetail.ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
            eeVeeMeasurementDetail.ObjectStatusId = (SafelyGetString(reader, "ObjectStatusId"));
            // ObjectStatus is derived from the ObjectStatusId that was just assigned, so this line
            // has to stay after the assignment above it.
            eeVeeMeasurementDetail.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(eeVeeMeasurementDetail.ObjectStatusId);
            // The stored integer is cast to the enum without a range check; a missing value falls
            // back to UnKnown. For example, a stored 3 becomes (LocalDataStatus)3.
            eeVeeMeasurementDetail.DataStatus = (LocalDataStatus)(SafelyGetInt(reader, "DataStatusId", (int)LocalDataStatus.UnKnown));
            eeVeeMeasurementDetail.ReadingNumber = SafelyGetInt(reader, "ReadingNumber");
            eeVeeMeasurementDetail.ReadingTag = SafelyGetString(reader, "ReadingTag", string.Empty);
            eeVeeMeasurementDetail.TimeLimit = SafelyGetString(reader, "TimeLimit", "00:00:00");
            eeVeeMeasurementDetail.TestDuration = SafelyGetString(reader, "TestDuration", "00:00:00");
            eeVeeMeasurementDetail.TestVoltage = SafelyGetInt(reader, "TestVoltage", 0);
            eeVeeMeasurementDetail.ReasonForTestEnd = SafelyGetString(reader, "ReasonForTestEnd", string.Empty);
            eeVeeMeasurementDetail.RampOn = reader.GetBoolean(reader.GetOrdinal("RampOn"));
            eeVeeMeasurementDetail.DeviceModelName = SafelyGetString(reader, "ModelName", "");
            // The property is read with the helper's own default, while the local copy below uses
            // an explicit empty fallback so the emptiness check has a non-null string to test.
            eeVeeMeasurementDetail.AssetId = SafelyGetString(reader, "AssetId");
            string assetId = SafelyGetString(reader, "AssetId", "");

            // When there is no asset, the path lookups are skipped and AssetDescription and
            // AssetContainerDescription keep whatever values the object already had.
            if (!string.IsNullOrEmpty(assetId))
            {
                // The container is looked up from the asset, and each description is then turned
                // into a path by the matching Prepare helper, so an asset costs several extra
                // queries per row.
                string containerId = GetContainerIdForAsset(assetId);
                eeVeeMeasurementDetail.AssetDescription = PrepareParentAssetPath(assetId, GetAssetDescriptionByAssetId(assetId));
                eeVeeMeasurementDetail.AssetContainerDescription = PrepareContainerPath(containerId, GetContainerNameBasedOnId(containerId));
            }
            eeVeeMeasurementDetail.TemperatureCompensation = SafelyGetDouble(reader, "TemperatureCompensation", 0);
            eeVeeMeasurementDetail.Humidity = SafelyGetDouble(reader, "Humidity", 0);
            eeVeeMeasurementDetail.UploadRetryCount = SafelyGetInt(reader, "UploadRetryCount", 0);
        }
                              
        #endregion General Measurments

        #region Local Data Handling
        public LocalDataStatus GetLocalDataStatusById(string id, MeasurementTables tableName)
        {
            int status = (int)LocalDataStatus.UnKnown;
            QueryDatabaseWithNewConnection(query =>
            {
                switch (tableName)
                {
                    case MeasurementTables.MeasurementHeaders:
                        query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", id));
                        query.CommandText = "SELECT DataStatusId FROM MeasurementHeaders WHERE MeasurementHeaderId=@MeasurementHeaderId";
                        break;
                    case MeasurementTables.MeasurementGroups:
                        query.Parameters.Add(new SQLiteParameter("@MeasurementGroupId", id));
                        query.CommandText = "SELECT DataStatusId FROM MeasurementGroups WHERE MeasurementGroupId=@MeasurementGroupId";
                        break;
                    case MeasurementTables.MeasurementDetails:
                        query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", id));
                        query.CommandText = "SELECT DataStatusId FROM MeasurementDetails WHERE MeasurementDetailId=@MeasurementDetailId";
                        break;
                    case MeasurementTables.InsulationMeasurementDetail:
                        query.Parameters.Add(new SQLiteParameter("@Id", id));
                        query.CommandText = "SELECT DataStatusId FROM InsulationMeasurementDetail WHERE Id=@Id";
                        break;
                    case MeasurementTables.AcousticMeasurementGroup:
                        query.Parameters.Add(new SQLiteParameter("@Id", id));
                        query.CommandText = "SELECT DataStatusId FROM AcousticMeasurementGroup WHERE AcousticMeasurementGroupId=@Id";
                        break;
                    default:
                        break;
                }

                // A null result means no matching row, so status keeps its UnKnown starting value.
                object dataStatusId = ExecuteScalar(query);
                if (dataStatusId != null)
                {
                    status = Convert.ToInt32(dataStatusId);
                }
                // The outcome is carried out through the captured status variable rather than
                // through the lambda's return value.
                return false;
            });

            // Enum.TryParse accepts any numeric string, even one that matches no named member, so
            // this behaves like a direct cast of status. For example, 2 parses to
            // (LocalDataStatus)2.
            Enum.TryParse(status.ToString(), out LocalDataStatus dataStatus);
            return dataStatus;
        }

        /// <summary>
        /// Same lookup as GetLocalDataStatusById, but fixed to TextNotes keyed by TextNoteId; a
        /// missing note yields UnKnown.
        /// </summary>
        public LocalDataStatus GetTextNoteLocalDataStatusById(string id)
        {
            int status = (int)LocalDataStatus.UnKnown;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", id));
                query.CommandText = "SELECT DataStatusId FROM TextNotes WHERE TextNoteId =@Id";
                object dataStatusId = ExecuteScalar(query);

                if (dataStatusId != null)
                {
                    status = Convert.ToInt32(dataStatusId);
                }

                return false;
            });

            Enum.TryParse(status.ToString(), out LocalDataStatus dataStatus);

            return dataStatus;
        }

        public IList<string> GetIdsBasedOnLocalDataStatus(LocalDataStatus dataStatus, MeasurementTables tableName)
        {
            IList<string> Ids = new List<string>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                BuildCommandText(tableName, query);
                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    InsertIntoIdsList(tableName, Ids, reader);
                }
                return true;
            });

            return Ids;
        }

        /// <summary>
        /// Returns the group IDs of headers that have reached dataStatus while their group has not.
        /// A group appears once for each such header, so duplicates are possible: a Modified group
        /// with two New headers yields its ID twice when asked for New.
        /// </summary>
        public IList<string> GetMeasurementGroupIdsFromHeaderBasedOnLocalDataStatus(LocalDataStatus dataStatus)
        {
            IList<string> Ids = new List<string>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                query.CommandText = "SELECT MH.MeasurementGroupId FROM MeasurementHeaders MH" +
                                      " JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId" +
                                      " WHERE MH.DataStatusId=@DataStatusId and MG.DataStatusId!=@DataStatusId";
                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    Ids.Add(SafelyGetString(reader, "MeasurementGroupId", string.Empty));
                }
                return true;
            });

            return Ids;
        }

        /// <summary>
        /// The argument is matched against MeasurementHeaderId, not a detail ID, so when a header
        /// has several detail rows, the value returned is the first one ExecuteScalar yields. A
        /// null result leaves the empty-string default.
        /// </summary>
        public string GetAssetIdFromMeasurementDetail(string id)
        {
            string assetId = string.Empty;

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", (id)));
                query.CommandText = "SELECT AssetId FROM MeasurementDetails WHERE MeasurementHeaderId=@MeasurementHeaderId";
                object assetID = ExecuteScalar(query);
                if (assetID != null)
                {
                    assetId = assetID.ToString();
                }
                return false;
            });

            return assetId;
        }

        /// <summary>
        /// Returns the ModifiedDate of the row picked by tableName and id. The three possible
        /// results are easy to confuse: no matching row returns the current local time from the
        /// initializer, a row with an empty date returns DateTime.MinValue, and if several rows
        /// match, the last row read wins.
        /// </summary>
        public DateTime GetModifiedDateById(string id, MeasurementTables tableName)
        {
            DateTime modifiedDateTime = DateTime.Now;

            QueryDatabaseWithNewConnection(query =>
            {
                // Every branch below reuses this single @Id parameter, which is why it is bound
                // before the switch.
                query.Parameters.Add(new SQLiteParameter("@Id", id));
                switch (tableName)
                {
                    case MeasurementTables.MeasurementHeaders:
                        query.CommandText = "SELECT ModifiedDate FROM MeasurementHeaders WHERE MeasurementHeaderId=@Id";
                        break;
                    case MeasurementTables.MeasurementGroups:
                        query.CommandText = "SELECT ModifiedDate FROM MeasurementGroups WHERE MeasurementGroupId=@Id";
                        break;
                    case MeasurementTables.MeasurementDetails:
                        query.CommandText = "SELECT ModifiedDate FROM MeasurementDetails WHERE MeasurementDetailId=@Id";
                        break;
                    case MeasurementTables.AcousticMeasurementGroup:
                        query.CommandText = "SELECT ModifiedDate FROM AcousticMeasurementGroup WHERE AcousticMeasurementGroupId=@Id";
                        break;
                    default:
                        break;
                }

                DbDataReader reader = ExecuteReader(query);

                while (reader.Read())
                {
                    modifiedDateTime = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
                }
                return false;
            });

            return modifiedDateTime;
        }
        /// <summary>
        /// Same as GetModifiedDateById but for TextNotes. A missing note gives DateTime.Now and a
        /// null date gives DateTime.MinValue.
        /// </summary>
        public DateTime GetTextNoteModifiedDateById(string id)
        {
            DateTime modifiedDateTime = DateTime.Now;

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", id));
                query.CommandText = "SELECT ModifiedDate FROM TextNotes WHERE TextNoteId=@Id";

                DbDataReader reader = ExecuteReader(query);

                while (reader.Read())
                {
                    modifiedDateTime = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
                }
                return false;
            });

            return modifiedDateTime;
        }

        /// <summary>
        /// True when an InsulationMeasurementDetail row with this Id exists. The method returns
        /// what QueryDatabaseWithNewConnection gives back for the lambda's result. The userid
        /// argument takes no part in the query.
        /// </summary>
        public bool IsCnxMeasurementDetailAvailable(string userid, string detailId)
        {  
            return QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detailId));
                query.CommandText = "select count(1) from InsulationMeasurementDetail IMD where IMD.Id = @MeasurementDetailId ";

                object dataStatusId = ExecuteScalar(query);

                // SQLite count values come back as 64-bit integers, so the boxed result is unboxed
                // as long. For example, a count of 1 gives true and a count of 0 gives false.
                return dataStatusId != null && (long)dataStatusId != 0;
            });
        }

        /// <summary>
        /// Finds the SyncStatusInformation row for this user, data type, task type and status type.
        /// ReadCnxSyncStatusInformation maps each row, and the last row read overwrites earlier
        /// ones. The result is null when no row matches.
        /// </summary>
        public ISyncStatusInformation RetrieveCnxSyncStatusInformation(string userID, SyncStatusInfoDataType dataType, TaskType taskType, DataStatusType dataStatusType)
        {
            ISyncStatusInformation _syncInfoEnity = null;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@UserID", userID));
                query.Parameters.Add(new SQLiteParameter("@DataType", (int)dataType));
                query.Parameters.Add(new SQLiteParameter("@taskType", (int)taskType));
                query.Parameters.Add(new SQLiteParameter("@DataStatusType", (int)dataStatusType));
                query.CommandText = "SELECT * FROM SyncStatusInformation WHERE UserID=@UserID and DataType=@DataType and " +
                                        "taskType=@taskType and DataStatusType=@DataStatusType ";
                DbDataReader reader = ExecuteReader(query);

                while (reader.Read())
                {
                    _syncInfoEnity = ReadCnxSyncStatusInformation(reader);
                }
                return true;
            });

            return _syncInfoEnity;
        }

        /// <summary>
        /// Returns the saved UpdatedMeasurementsOffset for this sync combination, and through the
        /// out parameter the ModifiedTime stored with it. Both fall back to 0 when no row exists or
        /// the column is NULL. Only the first matching row is read.
        /// </summary>
        public int RetrieveUpdateModifiedMeasurementOffset(string userId, SyncStatusInfoDataType syncStatusInfoDataType, TaskType taskType, DataStatusType dataStatusType, out long isModifiedSinceTime)
        {
            long? localModifiedSinceTime = 0;
            int offset = 0;

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userID", userId));
                query.Parameters.Add(new SQLiteParameter("@DataType", (int)syncStatusInfoDataType));
                query.Parameters.Add(new SQLiteParameter("@taskType", (int)taskType));
                query.Parameters.Add(new SQLiteParameter("@DataStatusType", (int)dataStatusType));

                query.CommandText = 
                    "SELECT UpdatedMeasurementsOffset, ModifiedTime FROM SYNCSTATUSINFORMATION WHERE UserID=@userID and " +
                                    "DataType=@DataType and taskType=@taskType and DataStatusType=@DataStatusType";

                DbDataReader reader = ExecuteReader(query);

                if (reader.HasRows)
                {
                    reader.Read();
                    if (reader["ModifiedTime"] != null && reader["ModifiedTime"] != DBNull.Value)
                    {
                        // The column value is unboxed straight to long?, so this relies on
                        // ModifiedTime being stored as an integer; a stored value of another type
                        // would fail the cast.
                        localModifiedSinceTime = (long?)reader["ModifiedTime"];
                    }
                    offset = SafelyGetInt(reader, "UpdatedMeasurementsOffset", 0);
                    return true;
                }
                return false;
            });

            // HasValue and the null comparison test the same thing. When either fails, the out
            // value is 0, which callers receive as "no modified-since time".
            if (localModifiedSinceTime.HasValue && localModifiedSinceTime != null)
            {
                isModifiedSinceTime = localModifiedSinceTime.Value;
            }
            else
            {
                isModifiedSinceTime = 0;
            }
            return offset;
        }

        /// <summary>
        /// Returns the DataStatusId of an InsulationMeasurementDetail only when the detail, its
        /// header and its group match all three given IDs along the join chain. If the detail
        /// belongs to a different header or group, nothing matches and UnKnown is returned.
        /// </summary>
        public LocalDataStatus RetrieveCnxLocalDataStatusByGroupIdHeaderIdDetailId(string groupid, string headerId, string detailId)
        {
            int status = (int)LocalDataStatus.UnKnown;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementGroupId", groupid));
                query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", headerId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detailId));
                query.CommandText = "SELECT IMD.DataStatusId FROM InsulationMeasurementDetail IMD" +
                                    " JOIN MeasurementHeaders MH ON (MH.MeasurementHeaderId = IMD.MeasurementHeaderId)" +
                                    " JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId " +
                                    " WHERE MG.MeasurementGroupId=@MeasurementGroupId " + 
                                    "and MH.MeasurementHeaderId=@MeasurementHeaderId and IMD.Id=@MeasurementDetailId";

                object dataStatusId = ExecuteScalar(query);

                if (dataStatusId != null)
                {
                    status = Convert.ToInt32(dataStatusId);
                }

                return false;
            });

            // As in GetLocalDataStatusById, a numeric TryParse succeeds for any integer, so this
            // acts as a cast.
            Enum.TryParse(status.ToString(), out LocalDataStatus dataStatus);
            return dataStatus;

        }

        /// <summary>
        /// Lists the header IDs of this user's MeasurementDetails rows whose AssetId is SQL NULL.
        /// An empty-string AssetId does not match IS NULL. A header with several such details is
        /// listed once per detail row.
        /// </summary>
        public IList<string> RetrieveMeasurementHeaderIdsWhoseAssetIdIsNull(string userId)
        {
            IList<string> _measHeaderIds = new List<string>();

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@UserAccountId", (userId)));

                query.CommandText = "SELECT MD.MeasurementHeaderId FROM MeasurementDetails MD" +
                                    " JOIN MeasurementHeaders MH ON (MH.MeasurementHeaderId = MD.MeasurementHeaderId)" +
                                    " WHERE MD.AssetId is NULL and MH.UserAccountId=@UserAccountId";

                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    _measHeaderIds.Add(SafelyGetString(reader, "MeasurementHeaderId", string.Empty));

                }
                return true;

            });

            return _measHeaderIds;
        }

        /// <summary>
        /// Returns the Type column of the template with this Id, or 0 when no template matches. If
        /// several rows matched, the last one read would win.
        /// </summary>
        public int GetTemplateTypeBasedOnId(string templateId)
        {
            int _templateType = 0;

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", (templateId)));

                query.CommandText = "SELECT Type FROM Templates" +
                                    " WHERE Id=@Id";

                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    _templateType = SafelyGetInt(reader, "Type");

                }
                return true;

            });

            return _templateType;
        }

        /// <summary>
        /// Loads every FenlaZaPatchTable row for this user and patch type, in the order the reader
        /// returns them. The enum is converted to its integer value to match the stored PatchType,
        /// and each row is mapped by ReadFenlaZaPatchRow. An empty list means there are no entries.
        /// </summary>
        public IList<IFenlaZaAssetMappingPatchModel> ReadFenlaZaPatchTableEntries(string userId, FenlaZaPatchType patchType)
        {
            IList<IFenlaZaAssetMappingPatchModel> _patchEntries = new List<IFenlaZaAssetMappingPatchModel>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@UserId", userId));
                query.Parameters.Add(new SQLiteParameter("@PatchType", Convert.ToInt32(patchType)));
                query.CommandText = "SELECT * FROM FenlaZaPatchTable WHERE UserId=@UserId AND PatchType=@PatchType";

                DbDataReader reader = ExecuteReader(query);

                while (reader.Read())
                {
                    IFenlaZaAssetMappingPatchModel _fenlaZaPatchModel = ReadFenlaZaPatchRow(reader);
                    _patchEntries.Add(_fenlaZaPatchModel);
                }
                return true;
            });
            return _patchEntries;
        }

        /// <summary>
        /// True when at least one Users row has this UserAccountId; the count is unboxed as long,
        /// like the other count(1) checks.
        /// </summary>
        public bool CheckIfUserExists(string userId)
        {         
            return QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@UserAccountId", userId));
                query.CommandText = "select count(1) from Users where UserAccountId = @UserAccountId";

                object dataStatusId = ExecuteScalar(query);

                return dataStatusId != null && (long)dataStatusId != 0;
            });
        }

        /// <summary>
        /// Same existence check as CheckIfUserExists, but against RefreshTokenData.
        /// </summary>
        public bool CheckIfUserExistsinRefreshTokenTable(string userId)
        {
       
            return QueryDatabaseWithNewConnection(query =>
            {
            query.Parameters.Add(new SQLiteParameter("@UserAccountId", userId));
            query.CommandText = "select count(1) from RefreshTokenData where UserAccountId = @UserAccountId";

            object dataStatusId = ExecuteScalar(query);

            return dataStatusId != null && (long)dataStatusId != 0;
        });
        }
        #endregion Local Data Handling

        #region Sync handling

        /// <summary>
        /// True when the user has at least one active measurement in the New state for the given
        /// data type. Thermal-image and Cnx data are counted per detail row, joined through the
        /// header to the group, and a row counts if any of the three levels is New while all three
        /// are active. Acoustic data is counted per detail row joined to its group, and only the
        /// group's status and the group's object status are tested.
        /// </summary>
        public bool IsNewMeasurementsAvailableToUpload(string userAccountId, SyncStatusInfoDataType syncStatusInfoDataType)
        {
            int result = 0;

            QueryDatabaseWithNewConnection(query =>
            {
                // The active ObjectStatusId is mapped once here and shared by every table checked
                // below, so all levels must use the same status ID scheme.
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", LocalDataStatus.New));
                query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                StringBuilder measurementsCountSql = new StringBuilder();

                string detailsTableName;
                string groupTableName =  "MeasurementGroups";
                // Table names are spliced into the SQL text because parameters cannot name tables,
                // so only the fixed names chosen in these branches ever reach the query.
                if (syncStatusInfoDataType == SyncStatusInfoDataType.ThermalImage)
                {
                    detailsTableName = "MeasurementDetails";
                } else if (syncStatusInfoDataType == SyncStatusInfoDataType.Cnx)
                {
                    detailsTableName = "InsulationMeasurementDetail";
                } else if (syncStatusInfoDataType == SyncStatusInfoDataType.Acoustic)
                {
                    detailsTableName = "AcousticMeasurementDetail";
                    groupTableName = "AcousticMeasurementGroup";
                } else
                {
                    // An unsupported data type leaves the lambda before any SQL runs, so result
                    // stays 0 and the method returns false.
                    return false;
                }
                if (syncStatusInfoDataType == SyncStatusInfoDataType.ThermalImage || syncStatusInfoDataType == SyncStatusInfoDataType.Cnx)
                {
                    // Example: a header marked Modified, its group marked New and a detail marked
                    // Modified still count as one New measurement, provided all three are active.
                    measurementsCountSql.Append("SELECT count(*) FROM " + detailsTableName + " MD JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId " +
                                        "JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId " +
                                        "WHERE MH.UserAccountId=@userId and (MH.DataStatusId=@DataStatusId or MG.DataStatusId=@DataStatusId or MD.DataStatusId =@DataStatusId)");
                    measurementsCountSql.Append(" AND (MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId)");
                }
                else if (syncStatusInfoDataType == SyncStatusInfoDataType.Acoustic)
                {
                    measurementsCountSql.Append("SELECT count(*) FROM " + detailsTableName + " MD JOIN " + groupTableName + " MG ON MG.AcousticMeasurementGroupId = MD.AcousticMeasurementGroupId " +
                    "WHERE MG.UserAccountId=@userId and MG.DataStatusId=@DataStatusId");
                    measurementsCountSql.Append(" AND MG.ObjectStatusId=@ObjectStatusId");
                }

                query.CommandText = measurementsCountSql.ToString();
                // count(*) always returns exactly one row, so the scalar is a boxed long; it is
                // unboxed first and then narrowed to int.
                result = (int)(long)(ExecuteScalar(query));
                return true;
            });
            return result > 0;
        }

        /// <summary>
        /// Mirror of IsNewMeasurementsAvailableToUpload with Modified in place of New. A thermal or
        /// Cnx detail counts when any of its header, group or detail row is Modified and all three
        /// are active. Acoustic data counts only on the group's status.
        /// </summary>
        public bool IsModifiedMeasurementsAvailableToUpload(string userAccountId, SyncStatusInfoDataType syncStatusInfoDataType)
        {
            int result = 0;

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", LocalDataStatus.Modified));
                query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                StringBuilder measurementSql = new StringBuilder();

                string detailsTableName;
                string groupTableName = "MeasurementGroups";
                if (syncStatusInfoDataType == SyncStatusInfoDataType.ThermalImage)
                {
                    detailsTableName = "MeasurementDetails";
                }
                else if (syncStatusInfoDataType == SyncStatusInfoDataType.Cnx)
                {
                    detailsTableName = "InsulationMeasurementDetail";
                }
                else if (syncStatusInfoDataType == SyncStatusInfoDataType.Acoustic)
                {
                    detailsTableName = "AcousticMeasurementDetail";
                    groupTableName = "AcousticMeasurementGroup";
                }
                else
                {
                    // An unsupported data type returns false here without a query, leaving the
                    // count at 0.
                    return false;
                }

                if (syncStatusInfoDataType == SyncStatusInfoDataType.ThermalImage || syncStatusInfoDataType == SyncStatusInfoDataType.Cnx)
                {
                    measurementSql.Append("SELECT count(*) FROM " + detailsTableName + " MD JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId " +
                                        "JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId " +
                                        "WHERE MH.UserAccountId=@userId and (MH.DataStatusId=@DataStatusId or MG.DataStatusId=@DataStatusId or MD.DataStatusId =@DataStatusId)");
                    measurementSql.Append(" AND (MH.ObjectStatusId=@ObjectStatusId AND MD.ObjectStatusId=@ObjectStatusId AND MG.ObjectStatusId=@ObjectStatusId)");
                }
                else if (syncStatusInfoDataType == SyncStatusInfoDataType.Acoustic)
                {
                    measurementSql.Append("SELECT count(*) FROM " + detailsTableName + " MD JOIN " + groupTableName + " MG ON MG.AcousticMeasurementGroupId = MD.AcousticMeasurementGroupId " +
                    "WHERE MG.UserAccountId=@userId and MG.DataStatusId=@DataStatusId");
                    measurementSql.Append(" AND MG.ObjectStatusId=@ObjectStatusId");
                }

                query.CommandText = measurementSql.ToString();
                // The count comes back as a 64-bit value, so it is unboxed as long before being
                // narrowed to int for the comparison with zero.
                result = (int)(long)(ExecuteScalar(query));
                return true;
            });
            return result > 0;
        }

        /// <summary>
        /// Counts active acoustic details whose group is New for this user. The table names are
        /// fixed to the acoustic pair, so this method always runs the acoustic query, whatever
        /// syncStatusInfoDataType is passed.
        /// </summary>
        public bool IsNewAcousticMeasurementsAvailableToUpload(string userAccountId, SyncStatusInfoDataType syncStatusInfoDataType)
        {
            int result = 0;

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", LocalDataStatus.New));
                query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                StringBuilder measurementsCountSql = new StringBuilder();

                string detailsTableName;
                string groupTableName = "MeasurementGroups";
                  
                detailsTableName = "AcousticMeasurementDetail";
                groupTableName = "AcousticMeasurementGroup";
                
                // Only the group's DataStatusId and ObjectStatusId are tested; the status fields
                // of individual acoustic detail rows do not affect the count.
                measurementsCountSql.Append("SELECT count(*) FROM " + detailsTableName + " MD JOIN " + groupTableName + " MG ON MG.AcousticMeasurementGroupId = MD.AcousticMeasurementGroupId " +
                    "WHERE MG.UserAccountId=@userId and MG.DataStatusId=@DataStatusId");
                measurementsCountSql.Append(" AND MG.ObjectStatusId=@ObjectStatusId");
       

                query.CommandText = measurementsCountSql.ToString();
                // A positive count becomes true on return. For example, 3 New acoustic details
                // under active groups give result 3 and a true return.
                result = (int)(long)(ExecuteScalar(query));
                return true;
            });
            return result > 0;
        }

        #endregion
    }
}
