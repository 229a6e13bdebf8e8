/*
 * Reads measurement, file-path, report, template and settings rows for the partial DataReadManager
 * class, using SQLite parameters and SQL text. Most public methods follow one pattern. They create
 * a result variable, then pass a lambda to QueryDatabaseWithNewConnection. The lambda binds
 * SQLiteParameter values, sets CommandText, runs ExecuteReader or ExecuteScalar and copies columns
 * into the captured variable, which the method returns after the call. Methods that filter on a
 * list of ids or paths share AddInListParameters, which binds one numbered parameter per value and
 * returns the placeholder text for an IN clause. A few methods wrap the call in try/catch, log
 * through ZenmeRexLogger and return a default value instead of throwing.
 */
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.FileManagement.Default;
using ZenmeRex.ModelEntities.FileManagement.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;
using MeasurementCategory = ZenmeRex.ModelEntities.MeasurementCategory;
using ZenmeRex.Utils;
using System;
using System.IO;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using ZenmeRex.Logger;
using System.Data;
using System.Collections;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.DevExpressReports;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataReadManager : BaseDataReadManager, IDataReadManager
    {
        /// <summary>
        /// Returns one id set per MeasurementDetails row that matches the condition AppendLike
        /// writes for filePaths; each detail is joined to its header so that header, group and type
        /// ids arrive with it.
        /// </summary>
        public List<IMeasurementHeirarchyId> RetrieveMeasurementHeirarchyIdsListBasedOnPath(List<string> filePaths)
        {
            List<IMeasurementHeirarchyId> entityHeirarchyIdList = new List<IMeasurementHeirarchyId>();
            QueryDatabaseWithNewConnection(query =>
            {
                StringBuilder queryBuilder = new StringBuilder();
                // The text ends with an opening parenthesis so that whatever AppendLike adds is
                // grouped as a single condition, closed by the append that follows.
                queryBuilder.Append("SELECT MH.MeasurementHeaderId,MH.MeasurementGroupId,MD.MeasurementDetailId,MD.ObjectStatusId,MD.DataStatusId,MH.MeasurementTypeId FROM MeasurementDetails MD JOIN \r\n                                    MeasurementHeaders MH ON MH.MeasurementHeaderId = MD.MeasurementHeaderId\r\n                                    WHERE (");
                AppendLike(filePaths, queryBuilder);
                queryBuilder.Append(" )");
                query.CommandText = queryBuilder.ToString();
                DbDataReader reader = ExecuteReader(query);
                while (reader.Read())
                {
                    IMeasurementHeirarchyId ids = new MeasurementHeirarchyIds();
                    ids.MeasurementDetailId = SafelyGetString(reader, "MeasurementDetailId");
                    ids.MeasurementHeaderId = SafelyGetString(reader, "MeasurementHeaderId");
                    ids.MeasurementGroupId = SafelyGetString(reader, "MeasurementGroupId");
                    ids.ObjectStatusId = SafelyGetString(reader, "ObjectStatusId");
                    ids.MeasurementTypeId = SafelyGetString(reader, "MeasurementTypeId");
                    // 0 is passed as the fallback for DataStatusId, and the integer read is cast
                    // straight to LocalDataStatus.
                    ids.LocalDataStatus = (LocalDataStatus)SafelyGetInt(reader, "DataStatusId", 0);
                    entityHeirarchyIdList.Add(ids);
                }
                return true;
            });

            // Empty list when no row matches; rows are added in reader order.
            return entityHeirarchyIdList;
        }

        /// <summary>
        /// FetchFswSkipTable
        /// </summary>
        /// <returns></returns>
        public List<IFswSkipTable> FetchFswSkipTable()
        {
            List<IFswSkipTable> skipTableList = new List<IFswSkipTable>();
            QueryDatabaseWithNewConnection(query =>
            {
                // Reads the whole table with no filter, so every stored path comes back together
                // with its list type.
                query.CommandText = " SELECT * FROM FswSkipTable";
                DbDataReader reader = ExecuteReader(query);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        IFswSkipTable skipTable = new FswSkipTable();
                        skipTable.FilePath = SafelyGetString(reader, "FilePath");
                        // The stored integer is cast directly to SyncFilesListType, with no check
                        // that it names a defined member.
                        skipTable.SyncFilesListType = (SyncFilesListType)SafelyGetInt(reader, "SyncFilesListType");
                        skipTableList.Add(skipTable);
                    }
                }
                return true;
            });

            return skipTableList;
        }

        /// <summary>
        /// GetOriginalName
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        public string GetOriginalName(string detailId)
        {
            // Stays empty when no row has this detail id.
            string originalName = string.Empty;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", detailId));
                query.CommandText = "SELECT OriginalName FROM MeasurementDetails WHERE MeasurementDetailId = @MeasurementDetailId";
                DbDataReader reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // "as string" yields null for a DBNull value, so a row whose OriginalName
                        // is NULL returns null rather than the empty string.
                        originalName = reader["OriginalName"] as string;
                        // Only the first matching row is used; the loop exits as soon as one value
                        // is read.
                        return true;
                    }
                }

                return false;
            });
            return originalName;
        }

        /// <summary>
        /// Checks whether the given file path belongs to a deleted, non-cloud measurement
        /// </summary>
        /// <param name="filePath">filePath</param>
        /// <returns>boolean value</returns>
        public bool CheckIfPathIsMovedFromFcToNonFc(string filePath)
        {
            return QueryDatabaseWithNewConnection(query =>
            {
                // The deleted status id comes from the enum mapping service, so the query compares
                // against whatever id that service maps ObjectStatus.Deleted to.
                string deletedStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
                // 0 in FcCloudMeasurement marks a non-cloud row, so only deleted non-cloud entries
                // are counted.
                int fcCloudMeasurement = 0;
                query.Parameters.Add(new SQLiteParameter("@MeasurementFilePath", filePath));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", deletedStatusId));
                query.Parameters.Add(new SQLiteParameter("@FcCloudMeasurement", fcCloudMeasurement));
                // The extension compare ignores case, so "site.as2" and "site.AS2" both take the
                // acoustic branch; every other extension is looked up in MeasurementDetails.
                if (Path.GetExtension(filePath).Equals(".AS2", StringComparison.InvariantCultureIgnoreCase))
                {
                    // For acoustic files, the path and the cloud flag are read from the detail
                    // row, but the deleted status is read from the group joined through
                    // AcousticMeasurementGroupId.
                    query.CommandText = "SELECT count(1) FROM AcousticMeasurementDetail AMD JOIN AcousticMeasurementGroup AMG ON AMG.AcousticMeasurementGroupId = AMD.AcousticMeasurementGroupId WHERE AMD.LocalFilePath = @MeasurementFilePath and AMG.ObjectStatusId=@ObjectStatusId and AMD.FcCloudMeasurement=@FcCloudMeasurement";
                }
                else
                {
                    query.CommandText = "SELECT count(1) FROM MeasurementDetails WHERE MeasurementFilePath = @MeasurementFilePath and ObjectStatusId=@ObjectStatusId and FcCloudMeasurement=@FcCloudMeasurement";
                }
                object count = ExecuteScalar(query);
                // count(1) always produces one row, which SQLite returns as Int64, hence the
                // unboxing to long; any count above zero means a match.
                if (count != null && (long)count != 0)
                {
                    return true;
                }
                return false;
            });
        }



        public bool CheckIfGivenPathWithGivenIdAvailable(string measDetailId, string filePath)
        {
            // The flag is captured and set inside the lambda, and the method returns it rather
            // than the value QueryDatabaseWithNewConnection reports.
            bool isAvailable = false;

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measDetailId));
                query.Parameters.Add(new SQLiteParameter("@MeasurementFilePath", filePath));
                // Both the id and the path must sit on the same row; a right path stored under
                // another id gives false.
                query.CommandText = "SELECT count(1) FROM MeasurementDetails WHERE MeasurementDetailId = @MeasurementDetailId and MeasurementFilePath=@MeasurementFilePath";
                object count = ExecuteScalar(query);
                if (count != null && (long)count != 0)
                {
                    isAvailable = true;
                    return isAvailable;
                }
                return false;
            });
            return isAvailable;
        }

        public bool CheckIfGIivenMeasFileFilePathAndOrignalNameIsPresent(string filePath, string originalName)
        {
            return QueryDatabaseWithNewConnection(query =>
            {
                _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
                query.Parameters.Add(new SQLiteParameter("@MeasurementFilePath", filePath));
                query.Parameters.Add(new SQLiteParameter("@OriginalName", originalName));
                // The status is compared with _activeObjectStatus, so path and name matches with
                // any other status do not count.
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _activeObjectStatus));
                // Path, original name and status must all match on one MeasurementDetails row.
                query.CommandText = "SELECT count(1) FROM MeasurementDetails WHERE MeasurementFilePath = @MeasurementFilePath and OriginalName=@OriginalName and ObjectStatusId=@ObjectStatusId";
                object count = ExecuteScalar(query);
                if (count != null && (long)count != 0)
                {
                    return true;
                }
                return false;
            });
        }
        public string RetrieveAcousticMeasurementIdByPath(string filePath)
        {
            string acousticId = string.Empty;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@LocalFilePath", filePath));
                // Appending '%' turns the path into a prefix. "C:\Data\Site" matches both
                // "C:\Data\Site\a.as2" and "C:\Data\Site2\b.as2", and any '%' or '_' inside
                // filePath also acts as a wildcard. ExecuteScalar returns the id of only the first
                // matching row, and the query sets no order.
                query.CommandText = "SELECT AcousticMeasurementDetailId FROM AcousticMeasurementDetail WHERE LocalFilePath like @LocalFilePath || '%'";
                var result = ExecuteScalar(query);
                if (result != null)
                {
                    // Empty string when no acoustic path starts with filePath.
                    acousticId = (string)result;
                }

                return true;
            });

            return acousticId;
        }

        public IList<string> RetrieveAcousticMeasurementDetailIdsByPath(string filePath)
        {
            IList<string> acousticIds = new List<string>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@LocalFilePath", filePath));
                // Same prefix match as the single-id lookup, but every matching row is read; "" is
                // passed as the fallback value for each id.
                query.CommandText = "SELECT AcousticMeasurementDetailId FROM AcousticMeasurementDetail WHERE LocalFilePath like @LocalFilePath || '%'";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    acousticIds.Add(SafelyGetString(reader, "AcousticMeasurementDetailId", ""));
                }
                return true;
            });

            return acousticIds;
        }

        public string RetrieveAcousticMeasurementGroupId(string detailId)
        {
            string acousticId = string.Empty;

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", detailId));
                // Empty string when the detail id is not in AcousticMeasurementDetail.
                query.CommandText = "SELECT AcousticMeasurementGroupId FROM AcousticMeasurementDetail WHERE AcousticMeasurementDetailId = @AcousticMeasurementDetailId";
                var result = ExecuteScalar(query);
                if (result != null)
                {
                    acousticId = (string)result;
                }

                return true;
            });

            return acousticId;
        }

        public string RetrieveMeasurementPathByDetailId(string detailId)
        {
            string measurementPath = string.Empty;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", detailId));
                // Only the AcousticMeasurementDetail table is searched, so an id that exists only
                // in MeasurementDetails returns the empty string.
                query.CommandText = "SELECT LocalFilePath FROM AcousticMeasurementDetail WHERE AcousticMeasurementDetailId = @AcousticMeasurementDetailId ";
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    if (reader.Read())
                    {
                        measurementPath = SafelyGetString(reader, "LocalFilePath", "");
                    }
                }
                return true;
            });

            return measurementPath;
        }

        /// <summary>
        /// IsAnyMeasurementInNonCloud
        /// </summary>
        /// <param name="measurementIds"></param>
        /// <returns></returns>
        public bool IsAnyMeasurementInNonCloud(IEnumerable<string> measurementIds)
        {
            bool isAvailable = false;
            QueryDatabaseWithNewConnection(query =>
            {
                // Binds @MeasurementId0, @MeasurementId1 and so on, and returns their names joined
                // by commas for the IN clause below.
                string lstMeasurementIds = AddInListParameters(query, measurementIds, "MeasurementId");
                StringBuilder sb = new StringBuilder();
                // FcCloudMeasurement=0 keeps non-cloud rows only; listed ids with no
                // MeasurementDetails row add nothing to the count.
                sb.Append("select count(1) from MeasurementDetails where FcCloudMeasurement=0 ");
                sb.AppendFormat(" AND MeasurementDetailId IN ({0}) ", lstMeasurementIds);
                query.CommandText = sb.ToString();
                var result = ExecuteScalar(query);
                if (result != null)
                {
                    // True when at least one listed id is a non-cloud row. An empty id list
                    // produces "IN ()", which SQLite treats as matching nothing, so the result is
                    // false.
                    isAvailable = (long)result != 0;
                }
                return true;
            });
            return isAvailable;
        }
        public IEnumerable<IDevExpressTemplateReportCommonData> RetrieveActiveReportsForUser(string userId, string userEmail)
        {
            IList<IDevExpressTemplateReportCommonData> result = new List<IDevExpressTemplateReportCommonData>();

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.Parameters.Add(new SQLiteParameter("@objectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                // Only reports created by userId and carrying the active status id are read; rows
                // come back in no set order.
                string sqlCommandText = @"SELECT Id, Name, ReportType, LastModifiedTime, LastModifiedBy FROM DevExpressReports
                                            WHERE CreatedBy = @userId AND ObjectStatusId = @objectStatusId";
                query.CommandText = sqlCommandText;
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // ReadReportData maps the row, given userEmail; rows for which it returns
                        // null are skipped rather than added.
                        var report = ReadReportData(reader, userEmail);
                        if (report != null)
                        {
                            result.Add(report);
                        }
                    }
                }
                return true;
            });

            return result;
        }
        public IList<IDevExpressTemplateReportCommonData> RetrieveDevExpressTemplates(string userId, string userEmail)
        {
            IList<IDevExpressTemplateReportCommonData> result = new List<IDevExpressTemplateReportCommonData>();

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.Parameters.Add(new SQLiteParameter("@objectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                // Returns the active templates this user last modified together with every system
                // default template, newest LastModifiedTime first; the list keeps that order.
                string sqlCommandText = $@"SELECT ID,Name, ReportType, LastModifiedTime, LastModifiedBy,IsSystemDefault FROM DevExpressTemplates
                                          WHERE (LastModifiedBy=@userId OR IsSystemDefault=1) AND (ObjectStatusId=@objectStatusId)  ORDER BY LastModifiedTime DESC";
                query.CommandText = sqlCommandText;
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Rows for which ReadTemplateData returns null are left out.
                        var report = ReadTemplateData(reader, userEmail);
                        if (report != null)
                        {
                            result.Add(report);
                        }
                    }
                }
                return true;
            });

            return result;
        }


        public IEnumerable<IDevExpressTemplateReportCommonData> RetrieveActiveNonDevExpressReportsForUser(string userId, string userEmail)
        {
            IList<IDevExpressTemplateReportCommonData> result = new List<IDevExpressTemplateReportCommonData>();

            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@userId", userId));
                query.Parameters.Add(new SQLiteParameter("@objectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                // The Report table has its own column set (ReportId, AdminDesc, ReportTypeId,
                // ModifiedDate, ModifiedBy), which ReadNonDevExpressReportData maps into the same
                // interface type the DevExpress lists use.
                string sqlCommandText = @"SELECT ReportId, AdminDesc, ReportTypeId, ModifiedDate, ModifiedBy FROM Report
                                            WHERE CreatedBy = @userId AND ObjectStatusId = @objectStatusId";
                query.CommandText = sqlCommandText;
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        var report = ReadNonDevExpressReportData(reader, userEmail);
                        if (report != null)
                        {
                            result.Add(report);
                        }
                    }
                }
                return true;
            });

            return result;
        }

        public IDevExpressReportData GetReportData(string reportId)
        {
            // Fields are filled only when a row matches; otherwise the object is returned as its
            // constructor left it, with Id not assigned here.
            IDevExpressReportData reportData = new DevExpressReportData();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", reportId));
                // ReportContent is not selected here; GetReportContent reads that byte array on
                // its own.
                query.CommandText = "SELECT Name, ReportType, IsSystemDefault, TemplateContent, MeasurementData, MetaData,TempUnit,LengthUnit, CreationTime FROM DevExpressReports WHERE Id = @Id ";
                var reader = ExecuteReader(query);

                if (reader.HasRows && reader.Read())
                {
                    reportData.Id = reportId;
                    reportData.Name = SafelyGetString(reader, "Name");
                    reportData.ReportType = (ReportType)SafelyGetInt(reader, "ReportType");
                    reportData.IsSystemDefault = SafelyGetBoolean(reader, "IsSystemDefault");
                    reportData.TemplateContent = DataManagerUtils.SafelyGetByteArray(reader, "TemplateContent");
                    reportData.MeasurementData = SafelyGetString(reader, "MeasurementData");
                    reportData.MetaData = SafelyGetString(reader, "MetaData");
                    reportData.TemperatureUnit = SafelyGetInt(reader, "TempUnit");
                    reportData.LengthUnit = (LengthUnit)SafelyGetInt(reader, "LengthUnit");
                    // DateTime.MinValue is passed as the fallback value for CreationTime.
                    reportData.CreationTime = SafelyGetDateTime(reader, "CreationTime", DateTime.MinValue);
                }
                return true;

            });

            return reportData;
        }

        public string GetReportUnitSystem(string reportId)
        {
            string unitSystem = string.Empty;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ReportId", reportId));
                // Returns the stored Content text for the report, or the empty string when the
                // report has no AcousticReportUnitSystem row.
                query.CommandText = "SELECT Content FROM AcousticReportUnitSystem WHERE ReportId = @ReportId";
                var reader = ExecuteReader(query);

                if (reader.HasRows && reader.Read())
                {
                    unitSystem = SafelyGetString(reader, "Content");
                }
                return true;
            });

            return unitSystem;
        }

        public IDevExpressTemplateData GetTemplateData(string templateId)
        {
            // As with report data, the fields and Id are set only when a template row matches;
            // otherwise the new object is returned unchanged.
            IDevExpressTemplateData templateData = new DevExpressTemplateData();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", templateId));
                query.CommandText = "SELECT Name, ReportType, IsSystemDefault, TemplateContent,MetaData FROM DevExpressTemplates WHERE Id = @Id ";
                var reader = ExecuteReader(query);

                if (reader.HasRows && reader.Read())
                {
                    templateData.Id = templateId;
                    templateData.Name = SafelyGetString(reader, "Name");
                    templateData.ReportType = (ReportType)SafelyGetInt(reader, "ReportType");
                    templateData.IsSystemDefault = SafelyGetBoolean(reader, "IsSystemDefault");
                    templateData.TemplateContent = DataManagerUtils.SafelyGetByteArray(reader, "TemplateContent");
                    templateData.MetaData = SafelyGetString(reader, "MetaData");
                }
                return true;

            });

            return templateData;
        }

        public bool GetReportCoverPageVisibility(string reportId)
        {
            bool coverPage = false;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ReportId", reportId));
                // False when the report has no InsulationReportCoverPage row.
                query.CommandText = "SELECT CoverPage FROM InsulationReportCoverPage WHERE ReportId = @ReportId";
                var reader = ExecuteReader(query);

                if (reader.HasRows && reader.Read())
                {
                    coverPage = SafelyGetBoolean(reader, "CoverPage");
                }
                return true;
            });

            return coverPage;
        }

        public byte[] GetReportContent(string reportId)
        {
            // Stays null when no report row matches, which callers can tell apart from an empty
            // byte array.
            byte[] reportContent = null;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", reportId));
                query.CommandText = "SELECT ReportContent FROM DevExpressReports WHERE Id = @Id ";
                var reader = ExecuteReader(query);

                if (reader.HasRows && reader.Read())
                {
                    reportContent = DataManagerUtils.SafelyGetByteArray(reader, "ReportContent");
                }
                return true;

            });

            return reportContent;
        }

        /// <summary>
        /// Tags each listed id with the table it is found in: MeasurementDetails gives
        /// DiscreteMeasurement, AcousticMeasurementDetail gives AcousticMeasurement. Ids found in
        /// neither table are absent from the result.
        /// </summary>
        public Dictionary<string, MeasurementCategory> RetreiveMeasurementCategoryForMeasurements(IList<string> measurements)
        {
            var mesurementInfo = new Dictionary<string, MeasurementCategory>();
            QueryDatabaseWithNewConnection(query =>
            {
                // The parameters are bound once and remain on the command, so the second query
                // reuses the same placeholder string without binding again.
                string measurementIds = AddInListParameters(query, measurements, "MeasurementId");
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT MeasurementDetailId FROM MeasurementDetails WHERE ");
                sb.AppendFormat(" MeasurementDetailId IN ({0}) ", measurementIds);
                query.CommandText = sb.ToString();
                DbDataReader dataReader = ExecuteReader(query);
                while (dataReader.Read())
                {
                    // Dictionary.Add throws ArgumentException on a repeated key, so an id present
                    // in both tables makes the call fail. So do two NULL ids, since each falls
                    // back to "".
                    mesurementInfo.Add(SafelyGetString(dataReader, "MeasurementDetailId", ""), MeasurementCategory.DiscreteMeasurement);
                }
                // The first reader is closed before the same command runs the second query.
                dataReader.Close();

                sb.Clear();
                sb.Append("SELECT AcousticMeasurementDetailId FROM AcousticMeasurementDetail WHERE ");
                sb.AppendFormat(" AcousticMeasurementDetailId IN ({0}) ", measurementIds);
                query.CommandText = sb.ToString();
                dataReader = ExecuteReader(query);

                while (dataReader.Read())
                {
                    mesurementInfo.Add(SafelyGetString(dataReader, "AcousticMeasurementDetailId", ""), MeasurementCategory.AcousticMeasurement);
                }

                // The method returns the dictionary and does not use the value
                // QueryDatabaseWithNewConnection reports for this lambda.
                return false;
            });

            return mesurementInfo;
        }

        public IList<string> RetrieveReportMeasurementIdsByFilePaths(IList<string> measurementPaths)
        {
            List<string> measurementDetailIds = new List<string>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@ActiveStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)));
                query.Parameters.Add(new SQLiteParameter("@DeleteStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Deleted)));
                var queryBuilder = new StringBuilder();
                // Non-cloud rows match when active or deleted; cloud rows only when active.
                queryBuilder.Append(@"Select MeasurementDetailId from MeasurementDetails where 
                    ((FcCloudMeasurement=0 AND (ObjectStatusId=@ActiveStatusId OR ObjectStatusId=@DeleteStatusId)) 
                    OR (FcCloudMeasurement=1 AND ObjectStatusId=@ActiveStatusId)) 
                    AND MeasurementFilePath ");
                // The path list is bound once, and the same text (for two paths,
                // "@FilePath0,@FilePath1") is used in both IN clauses of the UNION.
                var filePathsInString = AddInListParameters(query, measurementPaths, "FilePath");
                queryBuilder.AppendFormat(" IN ({0}) ", filePathsInString);
                // UNION removes duplicate ids across both halves; the acoustic half applies no
                // status or cloud filter, so any acoustic row whose LocalFilePath is listed is
                // returned.
                queryBuilder.Append(" UNION ");
                queryBuilder.Append(@" SELECT AMD.AcousticMeasurementDetailId as MeasurementDetailId 
                        FROM AcousticMeasurementDetail AMD ");
                queryBuilder.AppendFormat(" where AMD.LocalFilePath IN ({0}) ", filePathsInString);
                query.CommandText = queryBuilder.ToString();
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    measurementDetailIds.Add(reader.GetString(reader.GetOrdinal("MeasurementDetailId")));
                }
                return true;
            });
            return measurementDetailIds;
        }

        public bool IsMeasurementDetailAvailable(string measurementFilePath)
        {
            return QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementFilePath", measurementFilePath));
                // Counts rows with this path whatever their status or cloud flag, so a deleted row
                // still gives true.
                query.CommandText = "select count(1) from MeasurementDetails where MeasurementFilePath = @MeasurementFilePath ";
                object count = ExecuteScalar(query);
                if (count != null && (long)count != 0)
                {
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Retrieve non thermal image download details
        /// </summary>
        /// <param name="imagePath"></param>
        public DateTime? GetNonThermalImageDownLoadDetails(string imagePath)
        {
            // Stays null when no row exists for the path or when the call throws.
            DateTime? downloadDate = null;
            try
            {
                QueryDatabaseWithNewConnection(query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@ImagePath", imagePath));
                    query.CommandText = "SELECT CaptureDate FROM NonThermalImageDownloadDetails WHERE ImagePath=@ImagePath";
                    var queryResult = ExecuteScalar(query);
                    if (queryResult != null)
                    {
                        // An unboxing cast, so the scalar must already be a DateTime.
                        downloadDate = (DateTime)queryResult;
                    }

                    return true;
                });
            }
            catch (Exception e)
            {
                // Any exception that reaches here is logged, not rethrown, and the method returns
                // the null or the date already set.
                ZenmeRexLogger.Logger.LogException("GetNonThermalImageDownLoadDetails failed", e);
            }

            return downloadDate;
        }

        public SlimUpdateStatus GetSlimUpdateStatusDetails(string slimVersion)
        {
            // Starts as the integer value of None and keeps it when no SlimUpdateDetails row has
            // this version.
            Int32 status = (int)SlimUpdateStatus.None;
            SlimUpdateStatus slimStatus = SlimUpdateStatus.None;
            try
            {
                status = (int)SlimUpdateStatus.None;
                QueryDatabaseWithNewConnection(query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@SlimUpdateVersion", slimVersion));
                    query.CommandText = "SELECT UpdateStatus FROM SlimUpdateDetails WHERE SlimUpdateVersion = @SlimUpdateVersion";
                    var result = ExecuteScalar(query);
                    if (result != null)
                    {
                        // Convert.ToInt32 accepts the Int64 that SQLite returns for integer
                        // columns.
                        status = Convert.ToInt32(result);
                    }

                    return true;
                });

                // Enum.TryParse accepts any numeric string, even one no member defines: a stored 7
                // with no member 7 becomes (SlimUpdateStatus)7. When parsing fails, slimStatus is
                // set to the enum's default value.
                Enum.TryParse(status.ToString(), out slimStatus);
               return slimStatus;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GetSlimUpdateStatusDetails", e);

            }

            // Reached only after an exception; slimStatus then holds None unless it was already
            // parsed.
            return slimStatus;
        }

        public bool CheckThermalImagePhotoNotesExits(string measuremnetDetailId)
        {
            bool isAvailable = false;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measuremnetDetailId));
                // Existence only: HasRows is checked and no row is read, so one or many notes both
                // give true.
                query.CommandText = "SELECT PhotoNoteId FROM ThermalImagePhotoNotes WHERE MeasurementDetailId = @MeasurementDetailId";
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    isAvailable = true;
                    return isAvailable;
                }
                return false;
            });
            return isAvailable;
        }

        public bool CheckThermalImageIRPhotoNotesExits(string measuremnetDetailId)
        {
            bool isAvailable = false;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@MeasurementDetailId", measuremnetDetailId));
                // The same existence check as for photo notes, run against the IR photo notes
                // table.
                query.CommandText = "SELECT PhotoNoteId FROM ThermalImageIRPhotoNotes WHERE MeasurementDetailId = @MeasurementDetailId";
                var reader = ExecuteReader(query);
                if (reader.HasRows)
                {
                    isAvailable = true;
                    return isAvailable;
                }
                return false;
            });
            return isAvailable;
        }

        /// <summary>
        /// Returns the value QueryDatabaseWithNewConnection reports for the lambda, which itself
        /// returns true only when a Users row was found; the unit goes to the out parameter.
        /// </summary>
        public bool GetUserLengthUnit(string userId,out int lengthUnit)
        {
            int length = 0;
            try
            {
                length = 0;
                var result = QueryDatabaseWithNewConnection(query =>
                {
                    query.Parameters.Add(new SQLiteParameter("@userId", userId));
                    query.CommandText = "SELECT LengthUnit FROM Users WHERE UserAccountId=@userId";
                    var queryResult = ExecuteScalar(query);
                    if (queryResult != null)
                    {
                        // Convert.ToInt32 handles the Int64 that SQLite returns for the LengthUnit
                        // column.
                        length = Convert.ToInt32 (queryResult);
                        return true;
                    }
                    return false;
                });
                // 0 when no user row exists, because length was reset before the query.
                lengthUnit = length;
                return result;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GetUserLengthUnit", e);
                // An out parameter must be assigned on every path, so the catch sets 0 before
                // returning false.
                lengthUnit = 0;
                return false;
            }
        }

        private static string AddInListParameters(DbCommand query, IEnumerable<string> values, string prefix)
        {
            List<string> parameterNames = new List<string>();
            // Null or empty values add no parameters and return "", which turns the caller's
            // clause into "IN ()".
            if (values != null)
            {
                int index = 0;
                foreach (string value in values)
                {
                    // The index restarts at 0 on each call, so two lists bound on one command need
                    // different prefixes to keep parameter names distinct.
                    string parameterName = "@" + prefix + index++;
                    query.Parameters.Add(new SQLiteParameter(parameterName, value));
                    parameterNames.Add(parameterName);
                }
            }
            return string.Join(",", parameterNames);
        }
    }
}
