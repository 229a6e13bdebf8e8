/*
 * Reads one user's measurement and sync data from a local SQLite database. Each public method
 * builds a parameterized command inside a callback passed to QueryDatabaseWithNewConnection, and
 * copies what it reads into a local variable that it returns after the call. Sync state comes from
 * SYNCSTATUSINFORMATION and Users, stored credentials and tokens from Users and RefreshTokenData,
 * and measurement groups, headers and details from joined measurement tables. Private Prepare
 * methods map reader rows to model objects through the SafelyGet helpers with explicit fallbacks,
 * and expect the reader to already be positioned on a row by Read.
 */
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CnxModelEntities.Default;
using System;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using System.Collections.Generic;
using ZenmeRex.Utils;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using ZenmeRex.Services.Utils;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        #region BaseDataReadManager         

        /// <summary>
        /// Narrows the given ids to those whose MeasurementDetails row carries the Active status
        /// id, returning them in the order the reader yields them; ids with no row or another
        /// status are left out.
        /// </summary>
        public List<string> GetActiveMeasurementDetailIds(List<string> measurementDetialIds)
        {
            var measurementDetailIds = new List<string>();
            QueryDatabaseWithNewConnection(query =>
            {
                var str = ", ";
                // Builds one placeholder per input id, so ["a","b"] becomes
                // "@measurementDetailId0, @measurementDetailId1" and then "(@measurementDetailId0,
                // @measurementDetailId1)" after wrapping.
                var tempList = measurementDetialIds.Select((h, i) => $"@measurementDetailId{i}");
                var result = string.Join(str, tempList);
                result = $"({result})";
                // Parameter names reuse the same index i as the placeholders above, so each id
                // binds to its own slot; the two loops must stay in step.
                for (var i = 0; i < measurementDetialIds.Count; i++)
                {
                    query.Parameters.Add(new SQLiteParameter($"@measurementDetailId{i}", measurementDetialIds[i]));
                }
                // The status is compared as the id produced by the mapping service, not as the
                // enum value, so the SQL matches what is stored in ObjectStatusId.
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                // With an empty input list the clause reads "IN ()", which SQLite accepts and
                // which matches no rows, so the method returns an empty list.
                query.CommandText = "SELECT MeasurementDetailId FROM MeasurementDetails WHERE " +
                                    $"MeasurementDetailId IN {result}" +
                                    " AND ObjectStatusId=@ObjectStatusId";

                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        measurementDetailIds.Add(reader.GetString(reader.GetOrdinal("MeasurementDetailId")));
                    }
                }

                return true;
            });
            return measurementDetailIds;
        }

        /// <summary>
        /// Gets Sync Updated Offset
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="syncStatusInfoDataType"></param>
        /// <param name="_offset"></param>
        /// <returns></returns>
        public bool GetSyncMeasurementsUpdatedOffset(string userId, SyncStatusInfoDataType syncStatusInfoDataType, out int _offset)
        {
            // Out parameters cannot be captured by a lambda, so the value is collected in this
            // local and copied to _offset after the query runs.
            var offset = 0;
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userID", userId));
                query.Parameters.Add(new SQLiteParameter("@DataType", (Int32)syncStatusInfoDataType));
                query.CommandText = @"SELECT UpdatedMeasurementsOffset FROM SYNCSTATUSINFORMATION WHERE UserID=@userID 
                                    and DataType=@DataType";

                // Only the first row for the user and data type is read.
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    reader.Read();
                    // The indexer returns DBNull rather than null for a SQL NULL, so this check
                    // tests for DBNull and leaves the offset at 0 for a NULL column.
                    if (!Convert.IsDBNull(reader["UpdatedMeasurementsOffset"]))
                    {
                        offset = Convert.ToInt32(reader["UpdatedMeasurementsOffset"]);
                    }
                    // A row whose column is NULL still counts as found: the method returns true
                    // with an offset of 0, while a missing row yields false with 0.
                    return true;
                }
                return false;
            });
            // The callback returns true when a row exists and false otherwise; whatever
            // QueryDatabaseWithNewConnection gives back becomes this method's result.
            _offset = offset;
            return result;
        }

        /// <summary>
        /// To get sync load data status
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="_loadData"></param>
        /// <returns></returns>
        public bool GetSyncLoadDataStatus(string userId, out int _loadData)
        {
            int loadData = 0;
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                // Unlike the offset lookup, no DataType filter is applied, so only the first row
                // returned for the user is read.
                query.CommandText = @"SELECT LoadDataToUI FROM SYNCSTATUSINFORMATION WHERE UserID=@userId";

                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    reader.Read();
                    if (!Convert.IsDBNull(reader["LoadDataToUI"]))
                    {
                        loadData = Convert.ToInt32(reader["LoadDataToUI"]);
                    }
                    // Found-but-NULL returns true with 0; no matching row returns false with 0.
                    return true;
                }
                return false;
            });
            _loadData = loadData;
            return result;
        }

        /// <summary>
        /// Gets Sync status
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="syncInProgress"></param>
        /// <returns></returns>
        public bool GetSyncProgressStatus(string userId, out int syncInProgress)
        {
            int _syncInProgress = 0;
            var result = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                // This flag is read from the Users table, keyed by UserAccountId rather than
                // UserID.
                query.CommandText = @"SELECT SyncInProgress FROM Users WHERE UserAccountId=@userId";

                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    reader.Read();
                    if (!Convert.IsDBNull(reader["SyncInProgress"]))
                    {
                        _syncInProgress = Convert.ToInt32(reader["SyncInProgress"]);
                    }
                    // As with the other status readers, a NULL column gives true with 0 and a
                    // missing user gives false with 0.
                    return true;
                }
                return false;
            });
            syncInProgress = _syncInProgress;
            return result;
        }

        /// <summary>
        /// Get Last Sync Offset for Service.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int GetServiceLastSyncOffSet(string userId)
        {
            // Returned as 0 when the user has no row or the column holds no value.
            var offset = 0;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = @"SELECT SYNCDATAOFFSET FROM Users WHERE UserAccountId=@userId";
                // ExecuteScalar yields DBNull, not null, for a NULL column, so DBNull is skipped
                // as well.
                var scalar = ExecuteScalar(query);
                if (scalar != null && !Convert.IsDBNull(scalar))
                {
                    offset = Convert.ToInt32(scalar);
                }
                // The callback's return value is not used here; the result is taken only from the
                // captured offset.
                return false;
            });
            return offset;
        }

        /// <summary>
        /// Get Service Logged Pwd 
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="servicePWD"></param>
        /// <returns></returns>
        public bool GetServicePwd(string userID, out string servicePWD)
        {
            // Starts empty so that a missing user or NULL column leaves servicePWD as an empty
            // string.
            var pwd = string.Empty;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userID));
                query.CommandText = @"SELECT ServicePassword FROM Users WHERE UserAccountId=@userId";
                // The same command runs twice: the scalar decides whether a value exists, and the
                // reader then supplies the string itself.
                var scalar = ExecuteScalar(query);
                var reader = ExecuteReader(query);
                // If the column is NULL, the scalar is DBNull (not null) and the reader is not
                // consulted.
                if (scalar != null && !Convert.IsDBNull(scalar) && reader.Read())
                {
                    pwd = reader.GetString(reader.GetOrdinal("ServicePassword"));
                }
                return false;
            });
            servicePWD = pwd;
            // The result is true in every case, so callers tell "no password" apart only by the
            // out value.
            return true;
        }

        /// <summary>
        /// Returns the stored FullName after passing it through SecurityUtils.Instance.Unprotect,
        /// or an empty string when no user row exists.
        /// </summary>
        public string GetUserFullNameByUserId(string userId)
        {
            var userName = string.Empty;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = @"SELECT FullName FROM Users WHERE UserAccountId=@userId";
                var scalar = ExecuteScalar(query);
                if (scalar != null)
                {
                    // The column is stored in protected form, so it must be unprotected before it
                    // is shown or compared.
                    userName = SecurityUtils.Instance.Unprotect(scalar.ToString(), "", false);
                }
                return false;
            });

            return userName;
        }

        /// <summary>
        /// Reads the user's stored Password and returns it unprotected, in the same way as the full
        /// name above; a missing user gives an empty string.
        /// </summary>
        public string GetCurrentLoggedInUserPassword(string userId)
        {
            var pwd = string.Empty;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = @"SELECT Password FROM Users WHERE UserAccountId=@userId";
                var scalar = ExecuteScalar(query);
                if (scalar != null)
                {
                    pwd = SecurityUtils.Instance.Unprotect(scalar.ToString(), "", false);
                }
                return false;
            });

            return pwd;
        }

        /// <summary>
        /// The refresh token is returned exactly as stored, with no Unprotect step, and as an empty
        /// string when the user has no RefreshTokenData row.
        /// </summary>
        public string GetCurrentRefreshToken(string userId)
        {
            var refreshToken = string.Empty;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = @"SELECT RefreshToken FROM RefreshTokenData WHERE UserAccountId=@userId";
                var scalar = ExecuteScalar(query);
                if (scalar != null)
                {
                    refreshToken = scalar.ToString();
                }
                return false;
            });

            return refreshToken;
        }

        /// <summary>
        ///Gets the asset license status
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int GetAssetLicenseStatus(string userId)
        {
            // Defaults to 0 when the user has no row in Users.
            var licenseStatus = 0;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.CommandText = @"SELECT AssetLicensed FROM Users WHERE UserAccountId=@userId";
                var scalar = ExecuteScalar(query);
                if (scalar != null)
                {
                    licenseStatus = Convert.ToInt32(scalar);
                }
                return false;
            });
            return licenseStatus;
        }

        /// <summary>
        /// Returns one page of groups that have Cnx insulation details in the given local data
        /// status for the user, sorted by detail creation date.
        /// </summary>
        public IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveModifiedCnxMeasurementGroupsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize)
        {
            var result = new List<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>>();
            QueryDatabaseWithNewConnection(query =>
            {
                // The status matches if any one of the header, group or detail rows carries it, so
                // a change at any level brings the group back.
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", status));
                query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                // Both paging values are typed Int16, so startElement and pageSize must fit in
                // that range.
                query.Parameters.Add(new SQLiteParameter("@fromRecord") { DbType = System.Data.DbType.Int16, Value = startElement });
                query.Parameters.Add(new SQLiteParameter("@toRecord") { DbType = System.Data.DbType.Int16, Value = pageSize });

                var sb = new StringBuilder();

                // The inner join to CnxPrimaryMeasurement keeps only details that have a primary
                // reading. A group is returned once per matching detail row, since no DISTINCT is
                // applied.
                sb.Append(@"SELECT MG.* FROM InsulationMeasurementDetail MD
                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId
                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId
                      JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = MD.ID
                      WHERE 
                        MH.UserAccountId=@userId and (MH.DataStatusId=@DataStatusId or MG.DataStatusId=@DataStatusId or MD.DataStatusId =@DataStatusId) 
                        AND MD.UploadRetryCount <3 ");

                switch (sortOrder)
                {
                    case SortType.NewestToOldest:
                        sb.Append(" ORDER BY MD.CreatedDate desc");
                        break;

                    case SortType.OldestToNewest:
                        sb.Append(" ORDER BY MD.CreatedDate");
                        break;

                    // Any other sort value falls back to the same newest-first order as
                    // NewestToOldest.
                    default:
                        sb.Append(" ORDER BY MD.CreatedDate desc");
                        break;
                }

                // In SQLite, "LIMIT a,b" skips a rows and returns at most b, so startElement 20
                // with pageSize 10 yields rows 21 to 30.
                sb.Append(" LIMIT @fromRecord,@toRecord");

                query.CommandText = sb.ToString();

                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        result.Add(PrepareCnxMeasurementGroup(reader));
                    }
                }

                return true;
            });
            return result;
        }

        /// <summary>
        /// Maps the current row's MG.* columns to a group; no headers are attached here.
        /// </summary>
        private IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> PrepareCnxMeasurementGroup(DbDataReader reader)
        {
            IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> lGroup = new MeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>();
            // Read with GetString directly, so this column must be non-NULL for the row to map;
            // the remaining columns go through the SafelyGet helpers with the fallbacks shown.
            lGroup.MeasurementGroupId = reader.GetString(reader.GetOrdinal("MeasurementGroupId"));
            lGroup.CreatedDate = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue);

            lGroup.ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);

            lGroup.EquipmentId = SafelyGetString(reader, "EquipmentId");
            lGroup.OrganizationId = SafelyGetString(reader, "OrganizationId");
            lGroup.ObjectStatusId = SafelyGetString(reader, "ObjectStatusId");
            // The status enum is derived from the id string just read, so ObjectStatusId must be
            // assigned first.
            lGroup.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(lGroup.ObjectStatusId);
            // A fallback of 0 is cast to LocalDataStatus when the column gives no value.
            lGroup.DataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId", 0);
            return lGroup;
        }

        /// <summary>
        /// Appends the id column that belongs to the given table to Ids; any other table value adds
        /// nothing.
        /// </summary>
        private void InsertIntoIdsList(MeasurementTables tableName, IList<string> Ids, DbDataReader reader)
        {
            switch (tableName)
            {
                case MeasurementTables.MeasurementGroups:
                    Ids.Add(SafelyGetString(reader, "MeasurementGroupId", string.Empty));
                    break;
                case MeasurementTables.MeasurementHeaders:
                    Ids.Add(SafelyGetString(reader, "MeasurementHeaderId", string.Empty));
                    break;
                case MeasurementTables.MeasurementDetails:
                    Ids.Add(SafelyGetString(reader, "MeasurementDetailId", string.Empty));
                    break;
            }
        }

        private void BuildCommandText(MeasurementTables tableName, DbCommand query)
        {
            switch (tableName)
            {
                case MeasurementTables.MeasurementGroups:
                    // The join gives one row per header whose status differs, so a group id can
                    // appear more than once.
                    query.CommandText = @"SELECT MG.MeasurementGroupId FROM MeasurementGroups MG 
                                        JOIN MeasurementHeaders MH ON MH.MeasurementGroupId = MG.MeasurementGroupId  
                        WHERE MG.DataStatusId=@DataStatusId and MH.DataStatusId!=@DataStatusId ";
                    break;
                case MeasurementTables.MeasurementHeaders:
                    query.CommandText = @"SELECT MH.MeasurementHeaderId FROM MeasurementHeaders MH
                                          JOIN MeasurementDetails MD ON MD.MeasurementHeaderId = MH.MeasurementHeaderId 
                                          WHERE MH.DataStatusId=@DataStatusId and MD.DataStatusId!=@DataStatusId";
                    break;
            }
        }

        /// <summary>
        /// Maps a MeasurementHeaders row; the id, type and user columns are read with GetString and
        /// must be non-NULL, while the rest fall back through the SafelyGet helpers.
        /// </summary>
        private IMeasurementHeader<IEeVeeMeasurementDetail> PrepareCnxMeasurementHeader(DbDataReader reader)
        {
            IMeasurementHeader<IEeVeeMeasurementDetail> measHeader = new MeasurementHeader<IEeVeeMeasurementDetail>();
            measHeader.MeasurementHeaderId = reader.GetString(reader.GetOrdinal("MeasurementHeaderId"));
            measHeader.MeasTypeId = reader.GetString(reader.GetOrdinal("MeasurementTypeId"));
            measHeader.UserAccountId = reader.GetString(reader.GetOrdinal("UserAccountId"));
            measHeader.CaptureDate = SafelyGetDateTime(reader, "CaptureDate", DateTime.MinValue);
            measHeader.CreatedDate = SafelyGetDateTime(reader, "CreatedDate", DateTime.MinValue);
            measHeader.ModifiedDate = SafelyGetDateTime(reader, "ModifiedDate", DateTime.MinValue);
            measHeader.CaptureModeId = SafelyGetString(reader, "CaptureModeId");
            measHeader.MeasTestId = SafelyGetString(reader, "MeasurementTestId");
            measHeader.WorkOrderId = SafelyGetString(reader, "WorkOrderId");
            measHeader.TestPointId = SafelyGetString(reader, "TestPointId");
            measHeader.DeviceId = SafelyGetString(reader, "DeviceId");
            measHeader.MeasurementGroupId = SafelyGetString(reader, "MeasurementGroupId");
            measHeader.ObjectStatusId = SafelyGetString(reader, "ObjectStatusId");
            measHeader.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(measHeader.ObjectStatusId);
            // Read with no fallback and cast to short?, so an absent value is passed on as null.
            measHeader.PhaseNum = (short?)SafelyGetInt(reader, "PhaseNum");
            measHeader.DataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId", 0);
            return measHeader;
        }

        /// <summary>
        /// Returns every header in the group that has at least one insulation detail; only the
        /// group id filters the rows.
        /// </summary>
        public IList<IMeasurementHeader<IEeVeeMeasurementDetail>> RetrieveCnxMeasurementHeadersByGroupIdAndStatus(string measurementGroupId)
        {
            var headers = new List<IMeasurementHeader<IEeVeeMeasurementDetail>>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@measGroupId", measurementGroupId));
                // DISTINCT collapses the repeated header rows that the join to details produces
                // when a header has several details.
                query.CommandText = @"Select distinct MH.* from MeasurementHeaders MH JOIN InsulationMeasurementDetail MD ON MH.MeasurementHeaderId = MD.MeasurementHeaderId WHERE MH.MeasurementGroupId = @measGroupId ";

                var reader = ExecuteReader(query);

                while (reader.Read())
                {
                    headers.Add(PrepareCnxMeasurementHeader(reader));
                }

                return true;
            });
            return headers;
        }

        /// <summary>
        /// Returns the Cnx detail for a header with its four readings. When no row matches, the
        /// empty EeVeeMeasurementDetail created below is returned.
        /// </summary>
        public IEeVeeMeasurementDetail RetrieveCnxMeasurementDetailsByHeaderIdAndStatus(string measurementHeaderId)
        {
            IEeVeeMeasurementDetail cnxMd = new EeVeeMeasurementDetail();

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@headerId", measurementHeaderId));
                // The reading columns are aliased with CPR_, CSR_, CTR_ and CCR_ prefixes so the
                // four tables' same-named columns don't collide; the Prepare reading methods read
                // exactly these aliases.
                query.CommandText = @"SELECT IMD.*, CPR.Value as CPR_Value, CPR.Magnitude as CPR_Magnitude, CPR.Unit as CPR_Unit, CPR.State as CPR_State,
                                    CSR.Value as CSR_Value, CSR.Magnitude as CSR_Magnitude, CSR.Unit as CSR_Unit, CSR.State as CSR_State,
                                    CTR.Value as CTR_Value, CTR.Magnitude as CTR_Magnitude, CTR.Unit as CTR_Unit, CTR.State as CTR_State,
                                    CCR.Value as CCR_Value, CCR.Magnitude as CCR_Magnitude, CCR.Unit as CCR_Unit, CCR.State as CCR_State
                                    FROM InsulationMeasurementDetail IMD 
                                    LEFT JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = IMD.ID
                                    LEFT JOIN CnxSecondaryMeasurement CSR ON CSR.CnxMeasurementDetailId = IMD.ID
                                    LEFT JOIN CnxTertiaryMeasurement CTR ON CTR.CnxMeasurementDetailId = IMD.ID 
                                    LEFT JOIN CnxCapacitanceMeasurement CCR ON CCR.CnxMeasurementDetailId = IMD.ID 
                                    WHERE IMD.MeasurementHeaderId=@headerId ";

                var reader = ExecuteReader(query);

                // Each row replaces the previous result, so if several details share the header
                // the last row read wins.
                while (reader.Read())
                {
                    cnxMd = PrepareCnxMeasurementDetail(reader);
                }

                return true;
            });

            return cnxMd;
        }

        /// <summary>
        /// Builds a detail from one joined row: the shared fields are filled by
        /// PrepareEeVeeMeasurementDetail on the object passed in, then the readings and PI/DAR
        /// strings are added from the same row.
        /// </summary>
        private IEeVeeMeasurementDetail PrepareCnxMeasurementDetail(DbDataReader reader)
        {
            IEeVeeMeasurementDetail cnxMeasurementDetail = new EeVeeMeasurementDetail();

            PrepareEeVeeMeasurementDetail(reader, cnxMeasurementDetail);

            // Primary maps to resistance, secondary to voltage, tertiary to current and
            // capacitance to capacitance, following the table aliases in the detail query.
            cnxMeasurementDetail.Measured_Resistance = PrepareCnxPrimaryReading(reader);

            cnxMeasurementDetail.Measured_Voltage = PrepareCnxSecondaryReading(reader);

            cnxMeasurementDetail.Measured_Current = PrepareCnxTertiaryReading(reader);

            cnxMeasurementDetail.Measured_Capacitance = PrepareCnxCapacitanceReading(reader);

            cnxMeasurementDetail.Measured_PI = SafelyGetString(reader, "MeasuredPI", "");

            cnxMeasurementDetail.Measured_DAR = SafelyGetString(reader, "MeasuredDAR", "");

            return cnxMeasurementDetail;
        }

        /// <summary>
        /// Returns null when state, unit, magnitude and value all equal the fallbacks given here
        /// (0, null, null, about 0), so a reading stored with exactly those values is also reported
        /// as missing.
        /// </summary>
        private ICnxComplexData PrepareCnxCapacitanceReading(DbDataReader reader)
        {
            var evCodeData = SafelyGetInt(reader, "CCR_State", 0);
            var unit = SafelyGetString(reader, "CCR_Unit", null);
            var magnitude = SafelyGetString(reader, "CCR_Magnitude", null);
            var value = SafelyGetDouble(reader, "CCR_Value", 0);

            if (evCodeData == 0 && unit == null && magnitude == null && CommonUtils.NearlyEqual(value, 0))
            {
                return null;
            }

            // The constructor takes magnitude before unit, the reverse of the order they are read
            // in above.
            return new CnxComplexData((EeVeeStateCode)evCodeData, magnitude, unit, value);
        }

        /// <summary>
        /// Same rule as the capacitance reading, applied to the CTR_ aliased columns.
        /// </summary>
        private ICnxComplexData PrepareCnxTertiaryReading(DbDataReader reader)
        {
            var evCodeData = SafelyGetInt(reader, "CTR_State", 0);
            var unit = SafelyGetString(reader, "CTR_Unit", null);
            var magnitude = SafelyGetString(reader, "CTR_Magnitude", null);
            var value = SafelyGetDouble(reader, "CTR_Value", 0);

            if (evCodeData == 0 && unit == null && magnitude == null && CommonUtils.NearlyEqual(value, 0))
            {
                return null;
            }

            return new CnxComplexData((EeVeeStateCode)evCodeData, magnitude, unit, value);
        }

        /// <summary>
        /// Same rule as the capacitance reading, applied to the CSR_ aliased columns.
        /// </summary>
        private ICnxComplexData PrepareCnxSecondaryReading(DbDataReader reader)
        {
            var evCodeData = SafelyGetInt(reader, "CSR_State", 0);
            var unit = SafelyGetString(reader, "CSR_Unit", null);
            var magnitude = SafelyGetString(reader, "CSR_Magnitude", null);
            var value = SafelyGetDouble(reader, "CSR_Value", 0);

            if (evCodeData == 0 && unit == null && magnitude == null && CommonUtils.NearlyEqual(value, 0))
            {
                return null;
            }

            return new CnxComplexData((EeVeeStateCode)evCodeData, magnitude, unit, value);
        }

        /// <summary>
        /// Same rule as the capacitance reading, applied to the CPR_ aliased columns; the value is
        /// compared with CommonUtils.NearlyEqual rather than ==.
        /// </summary>
        private ICnxComplexData PrepareCnxPrimaryReading(DbDataReader reader)
        {
            var evCodeData = SafelyGetInt(reader, "CPR_State", 0);
            var unit = SafelyGetString(reader, "CPR_Unit", null);
            var magnitude = SafelyGetString(reader, "CPR_Magnitude", null);
            var value = SafelyGetDouble(reader, "CPR_Value", 0);

            if (evCodeData == 0 && unit == null && magnitude == null && CommonUtils.NearlyEqual(value, 0))
            {
                return null;
            }

            return new CnxComplexData((EeVeeStateCode)evCodeData, magnitude, unit, value);
        }
        #endregion
    }
}
