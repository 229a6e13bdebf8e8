/*
 * Writes measurement, status, sync and settings data to a local SQLite database. Each public
 * method here that writes passes a SQLiteCommand and a delegate to QueryDatabase. The delegate
 * binds SQLiteParameter values, sets the SQL text and returns the bool from ExecuteNonQuery, which
 * forwards to DatabaseActions. The constructor resolves the Deleted and Active object status ids
 * once through the enum mapping service and keeps them in protected fields for derived classes.
 * Private helpers build the opening of UPDATE statements that set FcCloudMeasurement, and a fixed
 * map pairs each database version number with its script. The sync-status methods log and swallow
 * exceptions, returning false or null; the other methods add no handling of their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Text;
using Catel;
using Catel.Data;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.Measurements;

namespace ZenmeRex.DAL.Data.Default
{
    /// <summary>
    /// This is the main API for database based data management
    /// </summary>
    public partial class DataManager : IDataManager
    {

        /// <summary>
        /// Backing field for the public Command property; the setter stores any value, including
        /// null, with no check.
        /// </summary>
        private SQLiteCommand _command;

        #region NonQuery class execution. These methods are used for adding, updating and deleting data within the DB. Methods add in the description that are final to allow derived classes to call base version.

        /// <summary>
        /// Execute the given query against the local database.
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        protected int ExecuteNonQueryWithRecordInfo(DbCommand query)
        {
            // Hands back the integer from DatabaseActions unchanged. It differs from
            // ExecuteNonQuery only in returning an int rather than a bool, and what that int holds
            // is decided by DatabaseActions.
            return DatabaseActions.ExecuteNonQueryWithRecordInfo(query);
        }

        /// <summary>
        /// Every write method below ends its delegate with this call, so the bool from
        /// DatabaseActions is what each delegate returns to QueryDatabase.
        /// </summary>
        protected bool ExecuteNonQuery(DbCommand query)
        {
            return DatabaseActions.ExecuteNonQuery(query);
        }

        /// <summary>
        /// Build up a string containing the common portions of the query for setting the varying sent and
        /// received flags found in the Measurement Detail and Measurement Header tables in
        /// the local database.
        /// </summary>
        /// <returns></returns>
        private string FswCommonQueryStringForUpdatingMeasDetails(bool isFcCloud, DbCommand query)
        {
            StringBuilder sb = new StringBuilder();

            // Binding @ModifiedDate here changes the caller's command as a side effect, so the
            // fragment's ModifiedDate=@ModifiedDate always has a value. The timestamp is UTC at
            // the moment the fragment is built, not when the statement later runs.
            query.Parameters.Add(new SQLiteParameter("@ModifiedDate", DateTime.UtcNow));

            // With isFcCloud false the pieces join into "UPDATE MeasurementDetails SET
            // FcCloudMeasurement=0, DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END,
            // ModifiedDate=@ModifiedDate,". The trailing comma means more SET assignments and a
            // WHERE clause must follow before it is valid SQL. The CASE keeps a stored 2 at 2 and
            // turns any other value, such as 0 or 3, into 1. AppendFormat gets no format
            // arguments, so the pieces must contain no braces.
            return sb.AppendFormat(
                string.Concat(
                    "UPDATE MeasurementDetails ",
                    ConstructDataStatusIdQueryBasedOnFcCloud(isFcCloud, query),
                    " DataStatusId = CASE WHEN DataStatusId = 2 THEN 2 ELSE 1 END,",
                    " ModifiedDate=@ModifiedDate,")
                ).ToString();
        }

        private string FswCommonQueryStringForUpdatingAcousticMeasDetails(bool isFcCloud, DbCommand query)
        {
            StringBuilder sb = new StringBuilder();

            // With isFcCloud true this yields "UPDATE AcousticMeasurementDetail SET
            // FcCloudMeasurement=1,". No parameter is bound and no DataStatusId or ModifiedDate
            // assignment is added, so everything after the trailing comma must be appended by the
            // code using the fragment.
            return sb.AppendFormat(
                string.Concat(
                    "UPDATE AcousticMeasurementDetail ",
                    ConstructDataStatusIdQueryBasedOnFcCloud(isFcCloud, query))
                ).ToString();
        }

        #endregion

        #region IDataLayer Service implementation

        /// <summary>
        /// Plain get and set over _command. The write methods below take their command as an
        /// argument and do not read this property.
        /// </summary>
        public SQLiteCommand Command
        {
            get { return _command; }
            set
            {
                _command = value;
            }
        }

        /// <summary>
        /// Holds the string id the mapping service returns for ObjectStatus.Deleted. It is filled
        /// once in the constructor and is visible to derived classes.
        /// </summary>
        protected string vm;
        
        /// <summary>
        /// Sets only ObjectStatusId and DataStatusId on the MeasurementDetails row with the given
        /// MeasurementDetailId. ModifiedDate, FcCloudMeasurement and every other column keep their
        /// stored values, and the result is whatever QueryDatabase returns.
        /// </summary>
        public bool UpdateMeasurementDetailStatus(SQLiteCommand cmd, string detailId, LocalDataStatus dataStatus, string objectStatusId)
        {
            return QueryDatabase(cmd, delegate(DbCommand
                                   query)
                                   {
                                       query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detailId));
                                       query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", objectStatusId));
                                       // The enum is bound as its integer value, so DataStatusId
                                       // holds numbers rather than enum names. Any reordering of
                                       // LocalDataStatus members would change the stored numbers.
                                       query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                                       query.CommandText =
                                           "UPDATE MeasurementDetails SET " +
                                           "                        ObjectStatusId=@ObjectStatusId, DataStatusId=@DataStatusId" +
                                           "                                        WHERE MeasurementDetailId=@MeasurementDetailId";
                                       return ExecuteNonQuery(query);
                                   });
        }
        /// <summary>
        /// Set once by the constructor from a non-null argument. It turns ObjectStatus enum values
        /// into the string ids written to ObjectStatusId columns.
        /// </summary>
        protected readonly IEnumMappingService _enumMappingService;
        /// <summary>
        /// Stays null until Initialize is called; Initialize is its only writer here.
        /// </summary>
        private IQuery _query;

        /// <summary>
        /// Follows the same pattern as the detail update, but targets MeasurementGroups keyed by
        /// MeasurementGroupId. It also writes the cloud sync flag, so a group's status and its sync
        /// state change in one statement.
        /// </summary>
        public bool UpdateMeasurementGroupStatus(SQLiteCommand cmd, string groupId, LocalDataStatus dataStatus, string objectStatusId, bool isSyncronizedWithCloud)
        {
            return QueryDatabase(cmd, delegate(DbCommand query)
            {
                query.Parameters.Add(new SQLiteParameter("@groupId", groupId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", objectStatusId));
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                query.Parameters.Add(new SQLiteParameter("@ISSyncedWithCloud", isSyncronizedWithCloud));
                query.CommandText =
                    @"UPDATE MeasurementGroups 
                      SET ObjectStatusId = @ObjectStatusId,
                          DataStatusId = @DataStatusId,
                          ISSyncedWithCloud = @ISSyncedWithCloud
                      WHERE MeasurementGroupId=@groupId";
                return ExecuteNonQuery(query);
            });
        }

        /// <summary>
        /// Header counterpart of the detail status update. Its parameter names are lowercase, and
        /// each name must match its placeholder in the SQL text exactly.
        /// </summary>
        public bool UpdateMeasurementHeaderStatus(SQLiteCommand cmd, string headerId, LocalDataStatus dataStatus, string objectStatusId)
        {
            return QueryDatabase(cmd, delegate(DbCommand
                                   query)
                                   {
                                       query.Parameters.Add(new SQLiteParameter("@headerId", headerId));
                                       query.Parameters.Add(new SQLiteParameter("@objectStatusId", objectStatusId));
                                       query.Parameters.Add(new SQLiteParameter("@dataStatusId", (int)dataStatus));
                                       query.CommandText =
                                           "UPDATE MeasurementHeaders SET ObjectStatusId=@objectStatusId, DataStatusId=@dataStatusId WHERE MeasurementHeaderId=@headerId";
                                       return ExecuteNonQuery(query);
                                   });
        }

        /// <summary>
        /// Add Syncronization status information of a user.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool AddSyncStatusInformation(SQLiteCommand cmd, ISyncStatusInformation data)
        {
            // Any exception reaching this method is logged and becomes false, whether it comes
            // from reading data or from running the insert. Callers therefore cannot tell a thrown
            // error from a write that reported failure.
            try
            {
                return QueryDatabase(cmd, delegate(DbCommand
                                   query)
                {
                    query.Parameters.Add(new SQLiteParameter("@UserID", data.UserId));
                    query.Parameters.Add(new SQLiteParameter("@TotalDataCount", data.TotalDataCount));
                    query.Parameters.Add(new SQLiteParameter("@DownloadedDataCount", data.DownloadedDataCount));
                    // The DataType enum is stored as its integer value.
                    query.Parameters.Add(new SQLiteParameter("@DataType", (int)data.DataType));
                    query.Parameters.Add(new SQLiteParameter("@CreatedTime", data.CreatedTime));
                    query.Parameters.Add(new SQLiteParameter("@ModifiedTime", data.ModifiedTime));
                    // ID is not supplied by this insert. The two update methods below locate rows
                    // by that ID, so callers need it from elsewhere before updating.
                    query.CommandText =
                        @"INSERT INTO SyncStatusInformation (UserID, TotalDataCount, DownloadedDataCount, DataType, CreatedTime, ModifiedTime)
                                                                  VALUES (@UserID, @TotalDataCount, @DownloadedDataCount, @DataType, @CreatedTime, @ModifiedTime)";
                    return ExecuteNonQuery(query);
                });
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Update the total data count in Synchronization information table.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="ID">ID is primary key in database and it also unique for identify. </param>
        /// <param name="totalDataCount"></param>
        /// <returns></returns>
        public DateTime? UpdateSyncStatusInformationTotalDataCount(SQLiteCommand cmd, int ID, int totalDataCount)
        {
            try
            {
                // The time is read once, before the query. The same instant is written to
                // ModifiedTime and returned on success, so a caller can match the returned value
                // against the stored row exactly.
                var time = DateTime.UtcNow;
                if (QueryDatabase(cmd, delegate(DbCommand query)
                {
                    query.Parameters.Add(new SQLiteParameter("@ID", ID));
                    query.Parameters.Add(new SQLiteParameter("@TotalDataCount", totalDataCount));
                    query.Parameters.Add(new SQLiteParameter("@ModifiedTime", time));
                    query.CommandText =
                        @"UPDATE SyncStatusInformation SET TotalDataCount =  @TotalDataCount, ModifiedTime = @ModifiedTime
                                            WHERE ID=@ID";
                    return ExecuteNonQuery(query);
                }))
                {
                    return time;
                }
                // A false result from the query also yields null, the same value returned after an
                // exception. Null alone therefore does not say which of the two happened.
                return null;

            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Update synchronizations information.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="id"></param>
        /// <param name="userId"></param>
        /// <param name="totalDataCount"></param>
        /// <param name="downloadedDataCount"></param>
        /// <returns></returns>
        public DateTime? UpdateSyncStatusInformation(SQLiteCommand cmd, int id, string userId, int totalDataCount, int downloadedDataCount)
        {
            try
            {
                // As in the total-count update, the time is captured once so the returned DateTime
                // equals the stored ModifiedTime.
                var time = DateTime.UtcNow;
                if (QueryDatabase(cmd, delegate(DbCommand
                                   query)
                {
                    query.Parameters.Add(new SQLiteParameter("@ID", id));
                    query.Parameters.Add(new SQLiteParameter("@UserID", userId));
                    query.Parameters.Add(new SQLiteParameter("@TotalDataCount", totalDataCount));
                    query.Parameters.Add(new SQLiteParameter("@ModifiedTime", time));
                    query.Parameters.Add(new SQLiteParameter("@DownloadedDataCount", downloadedDataCount));
                    // The row must match on both ID and UserID. An ID that belongs to another user
                    // updates no row, and whether that counts as false depends on what
                    // ExecuteNonQuery reports for zero affected rows. CreatedTime is left
                    // unchanged.
                    query.CommandText =
                        @"UPDATE SyncStatusInformation SET TotalDataCount =  @TotalDataCount, 
                                                            ModifiedTime = @ModifiedTime, 
                                                                DownloadedDataCount = @DownloadedDataCount  WHERE ID=@ID AND UserID=@UserID";
                    return ExecuteNonQuery(query);
                }))
                {
                    return time;
                }
                return null;

            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                return null;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Holds the string id mapped from ObjectStatus.Active. It is set once in the constructor
        /// and is available to derived classes.
        /// </summary>
        protected string _activeObjectStatusId;
        
        //Method Check if FCCloud flag is set true then add FcCloudMeasurement=1 else add FcCloudMeasurement=0 to query
        private string ConstructDataStatusIdQueryBasedOnFcCloud(bool isFcCloud, DbCommand query)
        {
            // The result starts with SET and ends with a comma. It must therefore go straight
            // after the table name and be followed by further assignments, and only the bool
            // decides which of the two strings is returned.
            string str = string.Empty;

            if (!isFcCloud)
            {
                str = "SET FcCloudMeasurement=0,";
            }
            else
            {
                str = "SET FcCloudMeasurement=1,";
            }
            return str;
        }

        #endregion

        /// <summary>
        /// Stores the given IQuery with no null check; calling it again replaces the earlier value.
        /// </summary>
        public void Initialize(IQuery query)
        {
            _query = query;
        }
        /// <summary>
        /// Pairs each database version number from 1 to 136 with its script in Scripts. The keys
        /// run without gaps, so a new version is added under the next integer key. The map is built
        /// per instance when the DataManager is constructed.
        /// </summary>
        private readonly IDictionary<int, string> _dbVersionToScript =
            new Dictionary<int, string>()
                {
                    { 1, Scripts.Version1 },
                    { 2, Scripts.Version2 },
                    { 3, Scripts.Version3 },
                    { 4, Scripts.Version4 },
                    { 5, Scripts.Version5 },
                    { 6, Scripts.Version6 },
                    { 7, Scripts.Version7 },
                    { 8, Scripts.Version8 },
                    { 9, Scripts.Version9 },
                    { 10, Scripts.Version10 },
                    { 11, Scripts.Version11 },
                    { 12, Scripts.Version12 },
                    { 13, Scripts.Version13 },
                    { 14, Scripts.Version14 },
                    { 15, Scripts.Version15 },
                    { 16, Scripts.Version16 },
                    { 17, Scripts.Version17 },
                    { 18, Scripts.Version18 },
                    { 19, Scripts.Version19 },
                    { 20, Scripts.Version20 },
                    { 21, Scripts.Version21 },
                    { 22, Scripts.Version22 },
                    { 23, Scripts.Version23 },
                    { 24, Scripts.Version24 },
                    { 25, Scripts.Version25 },
                    { 26, Scripts.Version26 },
                    { 27, Scripts.Version27 },
                    { 28, Scripts.Version28 },
                    { 29, Scripts.Version29 },
                    { 30, Scripts.Version30 },
                    { 31, Scripts.Version31 },
                    { 32, Scripts.Version32 },
                    { 33, Scripts.Version33 },
                    { 34, Scripts.Version34 },
                    { 35, Scripts.Version35 },
                    { 36, Scripts.Version36 },
                    { 37, Scripts.Version37 },
                    { 38, Scripts.Version38 },
                    { 39, Scripts.Version39 },
                    { 40, Scripts.Version40 },
                    { 41, Scripts.Version41 },
                    { 42, Scripts.Version42 },
                    { 43, Scripts.Version43 },
                    { 44, Scripts.Version44 },
                    { 45, Scripts.Version45 },
                    { 46, Scripts.Version46 },
                    { 47, Scripts.Version47 },
                    { 48, Scripts.Version48 },
                    { 49, Scripts.Version49 },
                    { 50, Scripts.Version50 },
                    { 51, Scripts.Version51 },
                    { 52, Scripts.Version52 },
                    { 53, Scripts.Version53 },
                    { 54, Scripts.Version54 },
                    { 55, Scripts.Version55 },
                    { 56, Scripts.Version56 },
                    { 57, Scripts.Version57 },
                    { 58, Scripts.Version58 },
                    { 59, Scripts.Version59 },
                    { 60, Scripts.Version60 },
                    { 61, Scripts.Version61 },
                    { 62, Scripts.Version62 },
                    { 63, Scripts.Version63 },
                    { 64, Scripts.Version64 },
                    { 65, Scripts.Version65 },
                    { 66, Scripts.Version66 },
                    { 67, Scripts.Version67 },
                    { 68, Scripts.Version68 },
                    { 69, Scripts.Version69 },
                    { 70, Scripts.Version70 },
                    { 71, Scripts.Version71 },
                    { 72, Scripts.Version72 },
                    { 73, Scripts.Version73 },
                    { 74, Scripts.Version74 },
                    { 75, Scripts.Version75 },
                    { 76, Scripts.Version76 },
                    { 77, Scripts.Version77 },
                    { 78, Scripts.Version78 },
                    { 79, Scripts.Version79 },
                    { 80, Scripts.Version80 },
                    { 81, Scripts.Version81 },
                    { 82, Scripts.Version82 },
                    { 83, Scripts.Version83 },
                    { 84, Scripts.Version84 },
                    { 85, Scripts.Version85 },
                    { 86, Scripts.Version86 },
                    { 87, Scripts.Version87 },
                    { 88, Scripts.Version88 },
                    { 89, Scripts.Version89 },
                    { 90, Scripts.Version90 },
                    { 91, Scripts.Version91 },
                    { 92, Scripts.Version92 },
                    { 93, Scripts.Version93 },
                    { 94, Scripts.Version94 },
                    { 95, Scripts.Version95 },
                    { 96, Scripts.Version96 },
                    { 97, Scripts.Version97 },
                    { 98, Scripts.Version98 },
                    { 99, Scripts.Version99 },
                    { 100, Scripts.Version100 },
                    { 101, Scripts.Version101 },
                    { 102, Scripts.Version102 },
                    { 103, Scripts.Version103 },
                    { 104, Scripts.Version104 },
                    { 105, Scripts.Version105 },
                    { 106, Scripts.Version106 },
                    { 107, Scripts.Version107 },
                    { 108, Scripts.Version108 },
                    { 109, Scripts.Version109 },
                    { 110, Scripts.Version110 },
                    { 111, Scripts.Version111 },
                    { 112, Scripts.Version112 },
                    { 113, Scripts.Version113 },
                    { 114, Scripts.Version114 },
                    { 115, Scripts.Version115 },
                    { 116, Scripts.Version116 },
                    { 117, Scripts.Version117 },
                    { 118, Scripts.Version118 },
                    { 119, Scripts.Version119 },
                    { 120, Scripts.Version120 },
                    { 121, Scripts.Version121 },
                    { 122, Scripts.Version122 },
                    { 123, Scripts.Version123 },
                    { 124, Scripts.Version124 },
                    { 125, Scripts.Version125 },
                    { 126, Scripts.Version126 },
                    { 127, Scripts.Version127 },
                    { 128, Scripts.Version128 },
                    { 129, Scripts.Version129 },
                    { 130, Scripts.Version130 },
                    { 131, Scripts.Version131 },
                    { 132, Scripts.Version132 },
                    { 133, Scripts.Version133 },
                    { 134, Scripts.Version134 },
                    { 135, Scripts.Version135 },
                    { 136, Scripts.Version136 },
                };

        /// <summary>
        /// Both status ids are resolved once here. If the mapping service would later return a
        /// different id for the same enum, vm and _activeObjectStatusId keep the values read now.
        /// </summary>
        public DataManager(IEnumMappingService  enumMappingService)
        {
            // Catel's Argument.IsNotNull throws ArgumentNullException for a null service. No
            // instance exists without one, so later calls on _enumMappingService need no null
            // check.
            Argument.IsNotNull(() => enumMappingService);

            _enumMappingService = enumMappingService;
            vm = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
            _activeObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
        }




        #region Database write methods

        /// <summary>
        /// INSERT OR REPLACE acts as an upsert when Key has a unique or primary-key constraint. A
        /// new key adds a row, while an existing key has its row deleted and a new one inserted
        /// with the new value.
        /// </summary>
        public bool WriteSetting(SQLiteCommand cmd, string key, string value)
        {
            return QueryDatabase(cmd, delegate(DbCommand
                                   query)
                                   {
                                       query.Parameters.Add(new SQLiteParameter("@key", key));
                                       query.Parameters.Add(new SQLiteParameter("@value", value));
                                       query.CommandText = "INSERT OR REPLACE INTO Settings (Key, Value) VALUES (@key, @value)";
                                       return ExecuteNonQuery(query);
                                   });
        }

        /// <summary>
        /// Same upsert as WriteSetting but on the Cache table, so a cache entry and a setting with
        /// equal keys stay in separate rows.
        /// </summary>
        public bool CacheSet(SQLiteCommand cmd, String key, String value)
        {
            return QueryDatabase(cmd, delegate(DbCommand
                                   query)
                                   {
                                       query.Parameters.Add(new SQLiteParameter("@key", key));
                                       query.Parameters.Add(new SQLiteParameter("@value", value));
                                       query.CommandText = "INSERT OR REPLACE INTO Cache (Key, Value) VALUES (@key, @value)";
                                       return ExecuteNonQuery(query);
                                   });
        }

        

        /// <summary>
        /// Overwrites the stored count for the matching user with the given number instead of
        /// adding to it. For example, passing 3 leaves 3 regardless of the earlier value.
        /// </summary>
        public bool UpdateAssetsLicenseNotificationCount(SQLiteCommand cmd, string userId, int count)
        {
            return QueryDatabase(cmd, delegate(DbCommand
                                   query)
             {
                 query.Parameters.Add(new SQLiteParameter("@assetsLicenseNotificationCount", count));
                 query.Parameters.Add(new SQLiteParameter("@userAccountId", userId));
                 query.CommandText =
                     @"UPDATE Users SET AssetsLicenseNotificationCount = @assetsLicenseNotificationCount                                                            
                                                            WHERE UserAccountId = @userAccountId";
                 return ExecuteNonQuery(query);
             });
        }

        /// <summary>
        /// Inserts one MeasurementHeaders row of 15 columns taken straight from the header.
        /// ObjectStatusId is used as already set on the object, while DataStatus is converted to
        /// its integer value. The column list and the VALUES list must keep the same order.
        /// </summary>
        public bool CreateMeasurementHeader(SQLiteCommand cmd, IMeasurementHeader header)
        {
            return QueryDatabase(cmd, delegate(DbCommand
                                   query)
             {
                 query.Parameters.Add(new SQLiteParameter("@headerId", header.MeasHeaderId));
                 query.Parameters.Add(new SQLiteParameter("@typeId", header.MeasTypeId));
                 query.Parameters.Add(new SQLiteParameter("@userId", header.UserAccountId));
                 query.Parameters.Add(new SQLiteParameter("@captureDate", header.CaptureDate));
                 query.Parameters.Add(new SQLiteParameter("@captureModeId", header.CaptureModeId));
                 query.Parameters.Add(new SQLiteParameter("@testId", header.MeasTestId));
                 query.Parameters.Add(new SQLiteParameter("@workOrderId", header.WorkOrderId));
                 query.Parameters.Add(new SQLiteParameter("@testPointId", header.TestPointId));
                 query.Parameters.Add(new SQLiteParameter("@deviceId", header.DeviceId));
                 query.Parameters.Add(new SQLiteParameter("@groupId", header.MeasGroupId));
                 query.Parameters.Add(new SQLiteParameter("@phaseNum", header.PhaseNum));

                 query.Parameters.Add(new SQLiteParameter("@createdDate", header.CreatedDate));
                 query.Parameters.Add(new SQLiteParameter("@modifiedDate", header.ModifiedDate));
                 query.Parameters.Add(new SQLiteParameter("@objectStatusId", header.ObjectStatusId));
                 query.Parameters.Add(new SQLiteParameter("@dataStatusId", (int)header.DataStatus));

                 query.CommandText =
                     "INSERT INTO MeasurementHeaders (MeasurementHeaderId, MeasurementTypeId, UserAccountId, CaptureDate, CaptureModeId, MeasurementTestId," +
                     "                                WorkOrderId, TestPointId, DeviceId, MeasurementGroupId, PhaseNum, CreatedDate, ModifiedDate, ObjectStatusId, DataStatusId)" +
                     "                           VALUES (@headerId, @typeId, @userId, @captureDate, @captureModeId, @testId, @workOrderId, @testPointId, @deviceId" +
                     "                                    , @groupId, @phaseNum, @createdDate, @modifiedDate, @objectStatusId, @dataStatusId)";
                 return ExecuteNonQuery(query);
             });
        }

        /// <summary>
        /// Rewrites every column except CaptureDate, which keeps its stored value.
        /// MeasurementHeaderId is set to the same value used in the WHERE clause, so the row's key
        /// does not change.
        /// </summary>
        public bool UpdateMeasurementHeader(SQLiteCommand cmd, IMeasurementHeader header)
        {
            return QueryDatabase(cmd, delegate(DbCommand
                                   query)
              {
                  query.Parameters.Add(new SQLiteParameter("@headerId", header.MeasHeaderId));
                  query.Parameters.Add(new SQLiteParameter("@typeId", header.MeasTypeId));
                  query.Parameters.Add(new SQLiteParameter("@userId", header.UserAccountId));
                  query.Parameters.Add(new SQLiteParameter("@captureModeId", header.CaptureModeId));
                  query.Parameters.Add(new SQLiteParameter("@testId", header.MeasTestId));
                  query.Parameters.Add(new SQLiteParameter("@workOrderId", header.WorkOrderId));
                  query.Parameters.Add(new SQLiteParameter("@testPointId", header.TestPointId));
                  query.Parameters.Add(new SQLiteParameter("@deviceId", header.DeviceId));
                  query.Parameters.Add(new SQLiteParameter("@groupId", header.MeasGroupId));
                  query.Parameters.Add(new SQLiteParameter("@phaseNum", header.PhaseNum));

                  query.Parameters.Add(new SQLiteParameter("@createdDate", header.CreatedDate));
                  query.Parameters.Add(new SQLiteParameter("@modifiedDate", header.ModifiedDate));
                  // Unlike the create path, the status id is derived from the ObjectStatus enum
                  // through the mapping service. The header's ObjectStatusId property is not read
                  // here.
                  query.Parameters.Add(new SQLiteParameter("@objectStatusId", _enumMappingService.GuessObjectStatusIdFromEnum(header.ObjectStatus)));
                  query.Parameters.Add(new SQLiteParameter("@dataStatusId", header.DataStatus));

                  query.CommandText =
                      "UPDATE MeasurementHeaders SET " +
                      "MeasurementHeaderId=@headerId, MeasurementTypeId=@typeId, UserAccountId=@userId, CaptureModeId=@captureModeId," +
                      "MeasurementTestId=@testId, WorkOrderId=@workOrderId, TestPointId=@testPointId, DeviceId=@deviceId,MeasurementGroupId=@groupId, PhaseNum=@phaseNum, " +
                      "CreatedDate=@createdDate, ModifiedDate=@modifiedDate, ObjectStatusId=@objectStatusId, DataStatusId=@dataStatusId WHERE MeasurementHeaderId=@headerId";
                  return ExecuteNonQuery(query);
              });
        }

        /// <summary>
        /// Inserts one MeasurementDetails row of 28 columns, matching the 28 bound parameters one
        /// for one. Adding a column means adding it in three places: the parameter list, the column
        /// list and the VALUES list, all in matching positions.
        /// </summary>
        public bool CreateMeasurementDetail(SQLiteCommand cmd, IMeasurementDetail detail)
        {
            return QueryDatabase(cmd, delegate(DbCommand
                                   query)
                                   {
                                       query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detail.MeasDetailId));
                                       query.Parameters.Add(new SQLiteParameter("@MeasurementHeaderId", detail.MeasHeaderId));
                                       query.Parameters.Add(new SQLiteParameter("@MeasurementFilePath", detail.MeasFilePath));
                                       query.Parameters.Add(new SQLiteParameter("@MeasurementMagnitudeId", detail.MeasurementMagnitudeId));
                                       query.Parameters.Add(new SQLiteParameter("@CaptureDate", detail.CaptureDate));
                                       query.Parameters.Add(new SQLiteParameter("@AggregationTypeId", detail.AggregationTypeId));
                                       query.Parameters.Add(new SQLiteParameter("@MeasurementValue", detail.MeasValue));
                                       query.Parameters.Add(new SQLiteParameter("@MeasurementDisplayValue", detail.MeasDisplayValue));
                                       query.Parameters.Add(new SQLiteParameter("@MetaData", detail.MetaData));

                                       query.Parameters.Add(new SQLiteParameter("@MeasurementFile", detail.MeasFile));
                                       query.Parameters.Add(new SQLiteParameter("@MeasFileHash", detail.MeasFileHash));
                                       query.Parameters.Add(new SQLiteParameter("@OriginalFileHash", detail.OriginalFileHash));
                                       query.Parameters.Add(new SQLiteParameter("@AnnotationMeasurementFile", detail.AnnotMeasFile));

                                       query.Parameters.Add(new SQLiteParameter("@CreatedDate", detail.CreatedDate));
                                       query.Parameters.Add(new SQLiteParameter("@ModifiedDate", detail.ModifiedDate));
                                       query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", detail.ObjectStatusId));
                                       query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)detail.DataStatus));


                                       query.Parameters.Add(new SQLiteParameter("@OriginalName", detail.OriginalFileName));
                                       query.Parameters.Add(new SQLiteParameter("@Severity", detail.Severity));
                                       query.Parameters.Add(new SQLiteParameter("@Comments", detail.Comments));
                                       query.Parameters.Add(new SQLiteParameter("@assetId", detail.AssetId));
                                       query.Parameters.Add(new SQLiteParameter("@assetDescription", detail.AssetDescription));
                                       query.Parameters.Add(new SQLiteParameter("@assetContainerDescription", detail.AssetContainerDescription));
                                       query.Parameters.Add(new SQLiteParameter("@MaxMeasValue", detail.MaxMeasValue));
                                       query.Parameters.Add(new SQLiteParameter("@MinMeasValue", detail.MinMeasValue));
                                       query.Parameters.Add(new SQLiteParameter("@ModelName", detail.ModelName));
                                       query.Parameters.Add(new SQLiteParameter("@DeviceType", detail.DeviceType));
                                       // The FcCloudMeasurement value is stored as an integer, the
                                       // same column the UPDATE fragments set to 0 or 1.
                                       query.Parameters.Add(new SQLiteParameter("@FcCloudMeasurement", (int)detail.FcCloudMeasurement));
                                       query.CommandText =
                                           "INSERT INTO MeasurementDetails " +
                                           "                        (MeasurementDetailId, MeasurementHeaderId, MeasurementFilePath, MeasurementMagnitudeId, CaptureDate, AggregationTypeId, MeasurementValue," +
                                           "                        MeasurementDisplayValue, MetaData, MeasurementFile, MeasFileHash, OriginalFileHash, AnnotationMeasurementFile," +
                                           "                        CreatedDate, ModifiedDate, ObjectStatusId, DataStatusId,OriginalName,Severity,Comments,AssetId,AssetDescription,AssetContainerDescription," +
                                           "                        MaxMeasValue,MinMeasValue,ModelName,DeviceType,FcCloudMeasurement) " +
                                           "                    VALUES " +
                                           "                        (@MeasurementDetailId, @MeasurementHeaderId, @MeasurementFilePath, @MeasurementMagnitudeId, @CaptureDate, @AggregationTypeId, @MeasurementValue, " +
                                           "                        @MeasurementDisplayValue, @MetaData, @MeasurementFile, @MeasFileHash, @OriginalFileHash, @AnnotationMeasurementFile, " +
                                           "                        @CreatedDate, @ModifiedDate, @ObjectStatusId, @DataStatusId,@OriginalName,@Severity,@Comments,@assetId,@assetDescription,@assetContainerDescription," +
                                           "                        @MaxMeasValue,@MinMeasValue,@ModelName,@DeviceType,@FcCloudMeasurement)";

                                       return ExecuteNonQuery(query);
                                   });
        }

        /// <summary>
        /// The first helper marks the measurement deleted in the table its category uses. A second
        /// helper then acts on the group and header tables, receiving the first helper's result.
        /// The method returns the second helper's result.
        /// </summary>
        public bool UpdateMeasurementWithDeletedStatus(SQLiteCommand cmd, string measurementId, LocalDataStatus dataStatus, MeasurementCategory measurementCategory)
        {
            return QueryDatabase(cmd, delegate(DbCommand
                                   query)
             {
                 // The Deleted status id is looked up again on each call through the mapping
                 // service, with the same input the constructor used for vm.
                 var objectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
                 string tableName;
                 string measurementDetailIdCoumn;
                 var result = false;
                 // Insulation and Consolidated measurements are handled against
                 // InsulationMeasurementDetail keyed by Id through the Conditional helpers. Every
                 // other category uses MeasurementDetails keyed by MeasurementDetailId.
                 if (measurementCategory == MeasurementCategory.Insulation || measurementCategory == MeasurementCategory.Consolidated)
                 {
                     tableName = "InsulationMeasurementDetail";
                     measurementDetailIdCoumn = "Id";
                     result = ConditionalUpdateInsulationTableWithDeletedStatus(measurementId, dataStatus, query, objectStatusId, tableName, measurementDetailIdCoumn);
                     // The first result is overwritten by the second, and both helpers receive the
                     // same command object along with the chosen table and id column names.
                     result = ConditionalUpdateGroupAndHeaderTableWithDeletedStatus(result, query, tableName, measurementDetailIdCoumn);
                 }
                 else
                 {
                     tableName = "MeasurementDetails";
                     measurementDetailIdCoumn = "MeasurementDetailId";
                     result = UpdateDetailTableWithDeletedStatus(measurementId, dataStatus, query, objectStatusId, tableName, measurementDetailIdCoumn);
                     result = UpdateGroupAndHeaderTableWithDeletedStatus(result, query, tableName, measurementDetailIdCoumn);
                 }
                 return result;
             });
        }

 





        #endregion

    }
}
