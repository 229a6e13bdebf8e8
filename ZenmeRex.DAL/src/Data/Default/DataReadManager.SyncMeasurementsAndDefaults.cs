/*
 * Provides read-only queries against the local SQLite store: coachmark flags and counts, cache
 * entries, default-data checks, user details, measurement lookups by file path, and pages of
 * measurements awaiting cloud sync. Every public method hands a delegate to
 * QueryDatabaseWithNewConnection, so each call runs its statements on a fresh connection rather
 * than sharing one across calls. Most methods copy rows into a local captured by the delegate and
 * return that local; the Check methods instead return the delegate's bool as it comes back through
 * QueryDatabaseWithNewConnection. Status filters come from _enumMappingService, which maps
 * ObjectStatus values to stored ids, and the row-mapping helpers turn reader rows into model
 * entities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        /// <summary>
        /// Reads the five boolean coachmark columns for one user into a dictionary keyed by
        /// Coachmarks. If the user has no row, the dictionary comes back empty rather than holding
        /// five false entries. The code expects at most one row per user, because a second row
        /// would repeat the same keys and Dictionary.Add throws on a duplicate key.
        /// </summary>
        public Dictionary<Coachmarks, bool> GetCoachmarkDetails(string userId)
        {
            Dictionary<Coachmarks, bool> coachmarkDetails = new Dictionary<Coachmarks, bool>();
            // The delegate returns true whether or not a row was found, and the method ignores
            // QueryDatabaseWithNewConnection's result; callers tell "no row" apart only by the
            // empty dictionary.
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@UserId", userId));
                query.CommandText = " SELECT ConnectToolAction, CreateReportAction, DownloadMeasurementAction, GroupActionsAction, ExplorerViewAction FROM CoachmarkDetails WHERE UserId = @UserId";
                DbDataReader dbDataReader = ExecuteReader(query);
                if (dbDataReader.HasRows)
                {
                    while (dbDataReader.Read())
                    {
                        coachmarkDetails.Add(Coachmarks.ConnectTool, SafelyGetBoolean(dbDataReader, "ConnectToolAction"));
                        coachmarkDetails.Add(Coachmarks.CreateReport, SafelyGetBoolean(dbDataReader, "CreateReportAction"));
                        coachmarkDetails.Add(Coachmarks.DownloadMeasurementFromTool, SafelyGetBoolean(dbDataReader, "DownloadMeasurementAction"));
                        coachmarkDetails.Add(Coachmarks.GroupActions, SafelyGetBoolean(dbDataReader, "GroupActionsAction"));
                        coachmarkDetails.Add(Coachmarks.ExplorerView, SafelyGetBoolean(dbDataReader, "ExplorerViewAction"));
                    }
                }
                return true;
            });
            return coachmarkDetails;
        }

        /// <summary>
        /// Returns one page of locally stored cloud measurements in which the group, header and
        /// detail rows all carry the given status. Only rows with FcCloudMeasurement = 1 and fewer
        /// than three upload retries are included.
        /// </summary>
        public IList<IMeasurement> RetrieveNewMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {
            IList<IMeasurement> measurementItems = new List<IMeasurement>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)status));
                query.Parameters.Add(new SQLiteParameter("@FcCloudMeasurement", 1));
                query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                // SQLite reads LIMIT a,b as offset a and count b, so startElement is a row offset
                // and pageSize a row count, not an end index; for example, startElement 20 and
                // pageSize 10 return the 21st to 30th matching rows.
                query.Parameters.Add(new SQLiteParameter("@fromRecord")
                {
                    DbType = DbType.Int16,
                    Value = startElement
                });
                query.Parameters.Add(new SQLiteParameter("@toRecord")
                {
                    DbType = DbType.Int16,
                    Value = pageSize
                });
                StringBuilder stringBuilder = new StringBuilder();
                // MG.*, MH.* and MD.* all share column names such as CreatedDate and DataStatusId,
                // so the aliased copies give each table's value its own column name for the row
                // readers to use.
                stringBuilder.Append("SELECT MG.*, MH.*, MD.*, MG.CreatedDate as MG_CreatedDate, MG.ModifiedDate as MG_ModifiedDate, MG.ObjectStatusId as MG_ObjectStatusId, MG.DataStatusId as MG_DataStatusId,\r\n                        MH.CaptureDate as MH_CaptureDate, MH.CreatedDate as MH_CreatedDate, MH.ModifiedDate as MH_ModifiedDate, MH.ObjectStatusId as MH_ObjectStatusId, MH.DataStatusId as MH_DataStatusId,\r\n                        MD.CaptureDate as MD_CaptureDate, MD.CreatedDate as MD_CreatedDate, MD.ModifiedDate as MD_ModifiedDate, MD.ObjectStatusId as MD_ObjectStatusId, MD.DataStatusId as MD_DataStatusId \r\n                        FROM MeasurementDetails MD JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId\r\n                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId \r\n                      WHERE \r\n                        MH.UserAccountId=@userId and (MH.DataStatusId=@DataStatusId and MG.DataStatusId=@DataStatusId and MD.DataStatusId =@DataStatusId and MD.FcCloudMeasurement=@FcCloudMeasurement)\r\n                        AND MD.UploadRetryCount <3 ");
                // The measurement-type filter is appended after the WHERE conditions and before
                // ORDER BY, so any text it adds becomes part of the WHERE clause.
                FormatMeasurementTypes(supportedMeasurementTypes, stringBuilder);
                // Any sort value other than OldestToNewest falls back to newest first by detail
                // creation date.
                switch (sortOrder)
                {
                    case SortType.NewestToOldest:
                        stringBuilder.Append(" ORDER BY MD.CreatedDate desc");
                        break;
                    case SortType.OldestToNewest:
                        stringBuilder.Append(" ORDER BY MD.CreatedDate");
                        break;
                    default:
                        stringBuilder.Append(" ORDER BY MD.CreatedDate desc");
                        break;
                }
                stringBuilder.Append(" LIMIT @fromRecord,@toRecord");
                query.CommandText = stringBuilder.ToString();
                DbDataReader dbDataReader = ExecuteReader(query);
                if (dbDataReader.HasRows)
                {
                    // Each joined row becomes its own list entry holding exactly one header with
                    // one detail, so a group with three matching details appears as three entries.
                    while (dbDataReader.Read())
                    {
                        IMeasurementDetail detail = ReadMeasurementDetailForSync(dbDataReader);
                        IMeasurementHeader header = ReadMeasurementHeaderForSync(dbDataReader);
                        IMeasurement measurement = ReadMeasurementForSync(dbDataReader);
                        header.MeasurementDetails.Add(detail);
                        measurement.MeasurementHeaders.Add(header);
                        measurementItems.Add(measurement);
                    }
                }
                return true;
            });
            return measurementItems;
        }

        /// <summary>
        /// Same shape as RetrieveNewMeasurementsByUserIdAndStatus, but the status match is an OR
        /// across the three tables, so a row qualifies when any one of group, header or detail
        /// carries the status. There is no FcCloudMeasurement condition here, so local and cloud
        /// measurements are both returned. The retry limit still applies.
        /// </summary>
        public IList<IMeasurement> RetrieveModifiedMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {
            IList<IMeasurement> measurementItems = new List<IMeasurement>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)status));
                query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                query.Parameters.Add(new SQLiteParameter("@fromRecord")
                {
                    DbType = DbType.Int16,
                    Value = startElement
                });
                query.Parameters.Add(new SQLiteParameter("@toRecord")
                {
                    DbType = DbType.Int16,
                    Value = pageSize
                });
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("SELECT MG.*, MH.*, MD.*, MG.CreatedDate as MG_CreatedDate, MG.ModifiedDate as MG_ModifiedDate, MG.ObjectStatusId as MG_ObjectStatusId, MG.DataStatusId as MG_DataStatusId,\r\n                        MH.CaptureDate as MH_CaptureDate, MH.CreatedDate as MH_CreatedDate, MH.ModifiedDate as MH_ModifiedDate, MH.ObjectStatusId as MH_ObjectStatusId, MH.DataStatusId as MH_DataStatusId,\r\n                        MD.CaptureDate as MD_CaptureDate, MD.CreatedDate as MD_CreatedDate, MD.ModifiedDate as MD_ModifiedDate, MD.ObjectStatusId as MD_ObjectStatusId, MD.DataStatusId as MD_DataStatusId \r\n                        FROM MeasurementDetails MD JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId\r\n                        JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId \r\n                        WHERE MH.UserAccountId=@userId and (MH.DataStatusId=@DataStatusId or MG.DataStatusId=@DataStatusId or MD.DataStatusId =@DataStatusId) \r\n                        AND MD.UploadRetryCount <3 ");
                FormatMeasurementTypes(supportedMeasurementTypes, stringBuilder);
                switch (sortOrder)
                {
                    case SortType.NewestToOldest:
                        stringBuilder.Append(" ORDER BY MD.CreatedDate desc");
                        break;
                    case SortType.OldestToNewest:
                        stringBuilder.Append(" ORDER BY MD.CreatedDate");
                        break;
                    default:
                        stringBuilder.Append(" ORDER BY MD.CreatedDate desc");
                        break;
                }
                stringBuilder.Append(" LIMIT @fromRecord,@toRecord");
                query.CommandText = stringBuilder.ToString();
                DbDataReader dbDataReader = ExecuteReader(query);
                if (dbDataReader.HasRows)
                {
                    while (dbDataReader.Read())
                    {
                        IMeasurementDetail detail = ReadMeasurementDetailForSync(dbDataReader);
                        IMeasurementHeader header = ReadMeasurementHeaderForSync(dbDataReader);
                        IMeasurement measurement = ReadMeasurementForSync(dbDataReader);
                        header.MeasurementDetails.Add(detail);
                        measurement.MeasurementHeaders.Add(header);
                        measurementItems.Add(measurement);
                    }
                }
                return true;
            });
            return measurementItems;
        }

        /// <summary>
        /// Pages through measurement groups for the user whose InsulationMeasurementDetail rows
        /// match the status in all three tables. The inner join to CnxPrimaryMeasurement keeps only
        /// details that have a primary-measurement row.
        /// </summary>
        public IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveNewCnxMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize)
        {
            IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> measurementItems = new List<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                // The status enum is passed as is here, without the (int) conversion that the
                // other paging queries apply.
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", status));
                query.Parameters.Add(new SQLiteParameter("@userId", userAccountId));
                query.Parameters.Add(new SQLiteParameter("@fromRecord")
                {
                    DbType = DbType.Int16,
                    Value = startElement
                });
                query.Parameters.Add(new SQLiteParameter("@toRecord")
                {
                    DbType = DbType.Int16,
                    Value = pageSize
                });
                StringBuilder stringBuilder = new StringBuilder();
                // Only group columns are selected, so PrepareCnxMeasurementGroup has just MG.* to
                // work with. No measurement-type filter is appended, and there is one group per
                // matching detail row.
                stringBuilder.Append("SELECT MG.* FROM InsulationMeasurementDetail MD\r\n                      JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId\r\n                      JOIN MeasurementGroups MG ON MG.MeasurementGroupId = MH.MeasurementGroupId\r\n                      JOIN CnxPrimaryMeasurement CPR ON CPR.CnxMeasurementDetailId = MD.ID\r\n                      WHERE \r\n                        MH.UserAccountId=@userId and (MH.DataStatusId=@DataStatusId AND MG.DataStatusId=@DataStatusId AND MD.DataStatusId =@DataStatusId) \r\n                        AND MD.UploadRetryCount <3 ");
                switch (sortOrder)
                {
                    case SortType.NewestToOldest:
                        stringBuilder.Append(" ORDER BY MD.CreatedDate desc");
                        break;
                    case SortType.OldestToNewest:
                        stringBuilder.Append(" ORDER BY MD.CreatedDate");
                        break;
                    default:
                        stringBuilder.Append(" ORDER BY MD.CreatedDate desc");
                        break;
                }
                stringBuilder.Append(" LIMIT @fromRecord,@toRecord");
                query.CommandText = stringBuilder.ToString();
                DbDataReader dbDataReader = ExecuteReader(query);
                if (dbDataReader.HasRows)
                {
                    while (dbDataReader.Read())
                    {
                        measurementItems.Add(PrepareCnxMeasurementGroup(dbDataReader));
                    }
                }
                return true;
            });
            return measurementItems;
        }

        /// <summary>
        /// Reports whether at least one Templates row has the BASIC_NON_THERMAL type, returning the
        /// delegate's bool through QueryDatabaseWithNewConnection.
        /// </summary>
        public bool CheckIfDefaultNonThermalTemplatePresent()
        {
            return QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@Type", (int)TemplateType.BASIC_NON_THERMAL));
                query.CommandText = "SELECT count(1) FROM Templates WHERE Type=@Type";
                object count = ExecuteScalar(query);
                // SQLite returns count(1) as a 64-bit integer, which is why the boxed scalar is
                // unboxed as long; a null scalar counts as "not present".
                return count != null && (long)count != 0L;
            });
        }

        /// <summary>
        /// Reads the counter columns of CoachmarkDetails, the names without the Action suffix, for
        /// the same five coachmarks that GetCoachmarkDetails reads as flags. The same rules apply:
        /// the dictionary is empty when there is no row, and a second row would throw on a
        /// duplicate key.
        /// </summary>
        public Dictionary<Coachmarks, int> GetCoachmarkDetailsCount(string userId)
        {
            Dictionary<Coachmarks, int> coachmarkDetailsCount = new Dictionary<Coachmarks, int>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@UserId", userId));
                query.CommandText = " SELECT ConnectTool, CreateReport, DownloadMeasurement, GroupActions, ExplorerView FROM CoachmarkDetails WHERE UserId = @UserId";
                DbDataReader dbDataReader = ExecuteReader(query);
                if (dbDataReader.HasRows)
                {
                    while (dbDataReader.Read())
                    {
                        coachmarkDetailsCount.Add(Coachmarks.ConnectTool, SafelyGetInt(dbDataReader, "ConnectTool"));
                        coachmarkDetailsCount.Add(Coachmarks.CreateReport, SafelyGetInt(dbDataReader, "CreateReport"));
                        coachmarkDetailsCount.Add(Coachmarks.DownloadMeasurementFromTool, SafelyGetInt(dbDataReader, "DownloadMeasurement"));
                        coachmarkDetailsCount.Add(Coachmarks.GroupActions, SafelyGetInt(dbDataReader, "GroupActions"));
                        coachmarkDetailsCount.Add(Coachmarks.ExplorerView, SafelyGetInt(dbDataReader, "ExplorerView"));
                    }
                }
                return true;
            });
            return coachmarkDetailsCount;
        }

        /// <summary>
        /// Looks up a cached value by both key and deployment and returns an empty string when no
        /// row matches.
        /// </summary>
        public string CacheGet(string key, string deployment)
        {
            string str = string.Empty;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@key", key));
                query.Parameters.Add(new SQLiteParameter("@deployment", deployment));
                query.CommandText = "SELECT * FROM Cache WHERE Key = @key and Deployment = @deployment";
                DbDataReader dbDataReader = ExecuteReader(query);
                if (dbDataReader.HasRows)
                {
                    while (dbDataReader.Read())
                    {
                        // Only the first matching row is used. The as-cast yields null rather than
                        // throwing when Value is not a string, for example a database NULL, so
                        // callers can receive null as well as empty.
                        str = dbDataReader["Value"] as string;
                        return true;
                    }
                }
                return false;
            });
            return str;
        }

        /// <summary>
        /// Checks for the defaultFeatureToggles cache key under any deployment, unlike CacheGet,
        /// which also filters on deployment.
        /// </summary>
        public bool CheckIfDefaultFeatureTogglesPresent()
        {
            return QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@Key", "defaultFeatureToggles"));
                query.CommandText = "SELECT count(1) FROM Cache WHERE Key=@Key";
                object count = ExecuteScalar(query);
                return count != null && (long)count != 0L;
            });
        }

        /// <summary>
        /// Returns the user's AssetsLicenseNotificationCount from the first matching Users row, or
        /// 0 when the user has no row.
        /// </summary>
        public int GetAssetsLicenseNotificationCount(string userId)
        {
            int valueToBeReturned = 0;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@UserAccountId", userId));
                query.CommandText = "SELECT AssetsLicenseNotificationCount FROM Users WHERE UserAccountId = @UserAccountId";
                DbDataReader dbDataReader = ExecuteReader(query);
                if (dbDataReader.HasRows)
                {
                    while (dbDataReader.Read())
                    {
                        valueToBeReturned = SafelyGetInt(dbDataReader, "AssetsLicenseNotificationCount");
                        return true;
                    }
                }
                return false;
            });
            return valueToBeReturned;
        }

        /// <summary>
        /// Answers whether any ThermalImageDetails row references the detail id, using HasRows
        /// alone without reading a row.
        /// </summary>
        public bool CheckThermalImageDetailsExits(string measuremnetDetailId)
        {
            bool valueToBeReturned = false;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measuremnetDetailId));
                query.CommandText = "SELECT ImageDetailId FROM ThermalImageDetails WHERE MeasurementDetailId = @MeasurementDetailId";
                DbDataReader dbDataReader = ExecuteReader(query);
                if (dbDataReader.HasRows)
                {
                    valueToBeReturned = true;
                    return valueToBeReturned;
                }
                return false;
            });
            return valueToBeReturned;
        }

        /// <summary>
        /// Same count check as CheckIfDefaultFeatureTogglesPresent, for the measurementtype cache
        /// key under any deployment.
        /// </summary>
        public bool CheckIfDefaultMeasurementTypesPresent()
        {
            return QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@Key", "measurementtype"));
                query.CommandText = "SELECT count(1) FROM Cache WHERE Key=@Key";
                object count = ExecuteScalar(query);
                return count != null && (long)count != 0L;
            });
        }

        /// <summary>
        /// Returns the user built by ReadUsers from the first matching Users row. Any exception is
        /// logged under this method's name and turned into a null return.
        /// </summary>
        public IUser GetUserDetailsByUserId(string userId)
        {
            try
            {
                Tuple<IUser, string> userTuple = null;
                QueryDatabaseWithNewConnection(delegate (DbCommand query)
                {
                    query.Parameters.Add(new SQLiteParameter("@UserAccountId", userId));
                    query.CommandText = "SELECT * FROM Users WHERE UserAccountId=@UserAccountId";
                    DbDataReader dbDataReader = ExecuteReader(query);
                    while (dbDataReader.Read())
                    {
                        userTuple = ReadUsers(dbDataReader, false);
                        return true;
                    }
                    return false;
                });
                // When no row matched, userTuple is still null, so this dereference throws, and
                // the catch below logs it and returns null; an unknown user therefore yields null
                // by way of the exception path.
                return userTuple.Item1;
            }
            catch (Exception exception)
            {
                ZenmeRexLogger.Logger.LogException("GetUserDetailsByUserId", exception);
                return null;
            }
        }

        /// <summary>
        /// Finds the one measurement detail stored at the given file path and maps it with the
        /// requested temperature unit into the preview-bearing shape that ReadMeasurementData
        /// produces.
        /// </summary>
        public IMeasurementRequiredOnly GetMeasurementData(string path, TemparatureUnit temparatureUnit)
        {
            IMeasurementRequiredOnly measurement = null;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@path", path));
                query.Parameters.Add(new SQLiteParameter("@ActiveStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                query.Parameters.Add(new SQLiteParameter("@DeleteStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Inactive)));
                // Local rows match when active or deleted; cloud rows match only while active.
                query.CommandText = "SELECT MH.MeasurementGroupId, MH.MeasurementTypeId, MD.CaptureDate, MD.ModifiedDate, MD.Preview,\r\n                 MD.MeasurementDetailId, MD.OriginalName, MD.ModelName, MD.AssetId, MD.FcCloudMeasurement, \r\n                 TP.CelsiusPreview as CelsiusPreview,TP.FahrenheitPreview as FahrenheitPreview,TP.KelvinPreview as KelvinPreview,MD.MeasurementFilePath\r\n                FROM MeasurementDetails MD LEFT JOIN ThermalImagePreviewDetails TP ON TP.MeasurementDetailId = MD.MeasurementDetailId\r\n                JOIN MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId\r\n                where MD.MeasurementFilePath=@path AND\r\n                ((MD.FcCloudMeasurement=0 AND (MD.ObjectStatusId=@ActiveStatusId OR MD.ObjectStatusId=@DeleteStatusId))\r\n                OR(MD.FcCloudMeasurement=1 AND MD.ObjectStatusId = @ActiveStatusId))";
                // The LEFT JOIN to ThermalImagePreviewDetails keeps details that have no preview
                // row, with the three unit-specific preview columns null. Only the first returned
                // row is read even if several details share the path.
                DbDataReader dbDataReader = ExecuteReader(query);
                if (dbDataReader.HasRows && dbDataReader.Read())
                {
                    // The as-cast leaves measurement null if ReadMeasurementData's result does not
                    // implement IMeasurementRequiredOnly; it is also null when nothing matched.
                    measurement = ReadMeasurementData(dbDataReader, temparatureUnit) as IMeasurementRequiredOnly;
                }
                return true;
            });
            return measurement;
        }

        /// <summary>
        /// Acoustic counterpart of GetMeasurementData: it matches on LocalFilePath and applies the
        /// local and cloud status rule to the group's ObjectStatusId, not the detail's.
        /// </summary>
        public IAcousticMeasurementTileData GetAcousticMeasurementData(string path)
        {
            IAcousticMeasurementTileData measurement = null;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@LocalFilePath", path));
                query.Parameters.Add(new SQLiteParameter("@ActiveStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                query.Parameters.Add(new SQLiteParameter("@DeleteStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Inactive)));
                // The inner join to AcousticMeasurementSurvey means a detail with no survey row is
                // not found, and the method returns null.
                query.CommandText = "SELECT AMG.AcousticMeasurementGroupId, AMG.MeasurementTypeId,AMD.Preview, AMD.AcousticMeasurementDetailId,AMD.ModelName,AMS.MeasurementName,AMS.SurveyDate FROM AcousticMeasurementDetail AMD JOIN AcousticMeasurementGroup AMG ON AMD.AcousticMeasurementGroupId = AMG.AcousticMeasurementGroupId  JOIN AcousticMeasurementSurvey AMS ON AMS.AcousticMeasurementDetailId=AMD.AcousticMeasurementDetailId where AMD.LocalFilePath=@LocalFilePath AND((AMD.FcCloudMeasurement=0 AND (AMG.ObjectStatusId=@ActiveStatusId OR AMG.ObjectStatusId=@DeleteStatusId)) OR(AMD.FcCloudMeasurement=1 AND AMG.ObjectStatusId = @ActiveStatusId))";
                DbDataReader dbDataReader = ExecuteReader(query);
                if (dbDataReader.HasRows && dbDataReader.Read())
                {
                    measurement = PrepareAcousticMeasurementData(dbDataReader);
                }
                return true;
            });
            return measurement;
        }

        /// <summary>
        /// Builds the full acoustic info for one detail in two steps on separate connections.
        /// First, one wide query with LEFT JOINs gathers the optional sub-records. Then, if the
        /// detail's group links to an asset, a second query fills that asset's serial number and
        /// type.
        /// </summary>
        public IAcousticImageInfo GetAcousticImageInfo(string detailId)
        {
            IAcousticImageInfo acousticImageInfo = null;
            string assetId = string.Empty;
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detailId));
                // Every table is LEFT JOINed, so a detail missing any sub-record still returns a
                // row with nulls in those columns. A.AssetId is aliased to aid because AMT.AssetId
                // is already selected under that name.
                query.CommandText = "SELECT AMD.captureMode,AML.SoundPressurelevelAtSensor,AML.DistanceToSource,AML.SoundPressurelevelAtSource,AML.SoundPressureLevelUnit,AML.DistanceUnit,AMS.SurveyName,\r\n                        AMI.serialNumber,AMI.FirmwareVersion,AMI.sensorHeadVersion,AMI.sensorHeadSerialNumber,AMD.ModelName,AMPDS.MinDB,AMPDS.MaxDB,AMPDS.AutoMinDB,AMPDS.AutoMaxDB,AMT.GasType,\r\n                        AMT.LeakType,AMT.Location, AMPD.SoundPressurelevelAtSensor as AMPD_SoundPressurelevelAtSensor, AMPD.DistanceToSource as AMPD_DistanceToSource,\r\n                        AMPD.DistanceUnit as AMPD_DistanceUnit, AMPD.SoundPressurelevelAtSource as AMPD_SoundPressurelevelAtSource, \r\n                        AMPD.SoundPressureLevelUnit as AMPD_SoundPressureLevelUnit, AMPD.DischargePulsesPerMinute as AMPD_DischargePulsesPerMinute,\r\n                        AMET.AmbientTemperature, AMET.DischargeType, AMET.RelativeHumidity, AMET.Voltage, AMET.WeatherNote, AMET.TemperatureUnit,\r\n                        AMT.AssetId, AMT.AssetName, AMT.AssetType, AMI.InterposerVersion, A.AssetId as aid from \r\n                        AcousticMeasurementDetail AMD LEFT JOIN AcousticMeasurementLeaQ AML ON AML.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId\r\n                        LEFT JOIN AcousticMeasurementSurvey AMS ON AMS.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId\r\n                        LEFT JOIN AcousticMeasurementInstrument AMI ON AMI.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId\r\n                        LEFT JOIN AcousticMeasurementProfile AMP ON AMD.AcousticMeasurementDetailId = AMP.AcousticMeasurementDetailId\r\n                        LEFT JOIN AcousticMeasurementTags AMT ON AMT.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId\r\n                        LEFT JOIN AcousticMeasurementProfileSettings AMPS ON AMPS.ProfileId = AMP.ProfileId\r\n                        LEFT JOIN AcousticMeasurementProfileDbSettings AMPDS ON AMPS.ProfileSettingsId = AMPDS.ProfileSettingsId\r\n                        LEFT JOIN AcousticMeasurementPdQ AMPD ON AMPD.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId\r\n                        LEFT JOIN AcousticMeasurementElectricalTags AMET ON AMET.AcousticMeasurementDetailId = AMD.AcousticMeasurementDetailId \r\n                        LEFT JOIN AcousticMeasurementGroup AMG ON AMD.AcousticMeasurementGroupId = AMG.AcousticMeasurementGroupId \r\n                        LEFT JOIN Assets A ON AMG.AssetId = A.AssetId \r\n                        where AMD.AcousticMeasurementDetailId =@MeasurementDetailId";
                DbDataReader dbDataReader = ExecuteReader(query);
                if (dbDataReader.HasRows && dbDataReader.Read())
                {
                    acousticImageInfo = PrepareAcousticMeasurementInfoData(dbDataReader);
                    assetId = SafelyGetString(dbDataReader, "aid", "");
                }
                return true;
            });
            // assetId is set only in the same block that assigns acousticImageInfo, so a non-empty
            // id implies a row was read and acousticImageInfo is non-null here.
            if (!string.IsNullOrEmpty(assetId))
            {
                acousticImageInfo.AssetPathContainer = PrepareAssetPathContainer(assetId);
                QueryDatabaseWithNewConnection(delegate (DbCommand query)
                {
                    // The asset id comes from the container built by PrepareAssetPathContainer,
                    // not directly from assetId, so the second query follows whatever id that
                    // helper stores.
                    query.Parameters.Add(new SQLiteParameter("@AssetId", acousticImageInfo.AssetPathContainer.AssetId));
                    query.CommandText = "SELECT SerialNumber, AssetTypeId from Assets where AssetId=@AssetId";
                    DbDataReader dbDataReader = ExecuteReader(query);
                    if (dbDataReader.HasRows && dbDataReader.Read())
                    {
                        acousticImageInfo.AssetPathContainer.SerialNumber = SafelyGetString(dbDataReader, "SerialNumber", "");
                        // The stored AssetTypeId string goes through _enumMappingService, and the
                        // resulting value's ToString is kept as the type text.
                        acousticImageInfo.AssetPathContainer.AssetType = _enumMappingService.GetAssetTypeFromId(SafelyGetString(dbDataReader, "AssetTypeId", "")).ToString();
                    }
                    return true;
                });
            }
            return acousticImageInfo;
        }

        /// <summary>
        /// Returns the MeasurementDetailId of every detail whose MeasurementFilePath equals one of
        /// the given strings, using the same local and cloud status rule as GetMeasurementData.
        /// Results are in database order, not input order, and a path matching several details
        /// yields several ids.
        /// </summary>
        public IList<string> RetrieveMeasurementIdsByFilePaths(IList<string> detailIds)
        {
            List<string> measurementHeaders = new List<string>();
            QueryDatabaseWithNewConnection(delegate (DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@ActiveStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                query.Parameters.Add(new SQLiteParameter("@DeleteStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Inactive)));
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append("Select MeasurementDetailId from MeasurementDetails where \r\n                    ((FcCloudMeasurement=0 AND (ObjectStatusId=@ActiveStatusId OR ObjectStatusId=@DeleteStatusId)) \r\n                    OR (FcCloudMeasurement=1 AND ObjectStatusId=@ActiveStatusId)) \r\n                    AND MeasurementFilePath In (");
                int index = 0;
                // Each value gets its own numbered parameter rather than being placed in the SQL
                // text. For example, two entries produce "In (@filePath0,@filePath1)" bound to the
                // two strings.
                foreach (string detailId in detailIds)
                {
                    string parameterName = "@filePath" + index++;
                    query.Parameters.Add(new SQLiteParameter(parameterName, detailId));
                    stringBuilder.Append(parameterName);
                    stringBuilder.Append(",");
                }
                // Drops the trailing comma left by the loop. With an empty list nothing is
                // removed, and the statement ends in an empty "In ()" list.
                if (detailIds.Count > 0)
                {
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                }
                stringBuilder.Append(")");
                query.CommandText = stringBuilder.ToString();
                DbDataReader dbDataReader = ExecuteReader(query);
                while (dbDataReader.Read())
                {
                    measurementHeaders.Add(dbDataReader.GetString(dbDataReader.GetOrdinal("MeasurementDetailId")));
                }
                return true;
            });
            return measurementHeaders;
        }

        /// <summary>
        /// Appends one parenthesised prefix match on MeasurementFilePath per entry, joined by OR.
        /// For example, ["a", "b"] yields (MeasurementFilePath like "a%") OR(MeasurementFilePath
        /// like "b%"). The caller must supply the surrounding clause and any leading AND.
        /// </summary>
        private void AppendLike(IList<string> ids, StringBuilder idsBuilder)
        {
            for (int i = 0; i <= ids.Count - 1; i++)
            {
                idsBuilder.Append("(");
                idsBuilder.Append("MeasurementFilePath like ");
                idsBuilder.Append("\"");
                // Each value is wrapped in double quotes inside the SQL text, so embedded double
                // quotes are doubled to keep the literal intact. A null entry appends nothing,
                // leaving "%", which matches any path.
                idsBuilder.Append(ids[i]?.Replace("\"", "\"\""));
                idsBuilder.Append("%\"");
                idsBuilder.Append(")");
                // The separator " OR" goes between entries only, so the last entry is not followed
                // by a dangling OR.
                if (i != ids.Count - 1)
                {
                    idsBuilder.Append(" OR");
                }
            }
        }
    }
}
