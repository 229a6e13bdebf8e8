/*
 * Reads the Report table and the ReportSyncStatusInformation table from SQLite and turns rows into
 * report status values, sync status objects, offsets and file paths. Every public method passes a
 * lambda to the inherited QueryDatabaseWithNewConnection and binds the organization, report or
 * status values as parameters. It then copies what it reads into a local captured from the method
 * and returns it once the call finishes. Enum arguments are bound as ints, and the private
 * ReadReportSyncStatusInformation helper maps one sync status row for
 * GetReportSyncStatusInformation. Where nothing matches, results fall back to 0, null,
 * DateTime.MinValue, an empty string or the enum default.
 */
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CloudSyncronization.Default;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using ZenmeRex.Utils;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.DevExpressReports;

namespace ZenmeRex.DAL.Data.Default
{
    public class ReportDataReadManager : DataReadManager, IReportReadDataManager
    {
        /// <summary>
        /// Maps the reader's current row, so the caller must have called Read first. Missing task
        /// and status ints default to 0 before the enum casts, dates default to DateTime.MinValue
        /// and counts to 0. ID and OrganizationId are read with no explicit default.
        /// </summary>
        IReportSyncStatusInformation ReadReportSyncStatusInformation(DbDataReader reader)
        {
            IReportSyncStatusInformation reportSyncStatusInformation = new ReportSyncStatusInformation(
                 SafelyGetInt(reader, ReportSyncStatusInformationTableAttributes.ID),
                 SafelyGetString(reader, ReportSyncStatusInformationTableAttributes.OrganizationId),
                 (TaskType)SafelyGetInt(reader, ReportSyncStatusInformationTableAttributes.TaskType, 0),
                 (DataStatusType)SafelyGetInt(reader, ReportSyncStatusInformationTableAttributes.DataStatusType, 0)
                 );
            reportSyncStatusInformation.CreatedTime = SafelyGetDateTime(reader, ReportSyncStatusInformationTableAttributes.CreatedTime, DateTime.MinValue);
            reportSyncStatusInformation.ModifiedTime = SafelyGetDateTime(reader, ReportSyncStatusInformationTableAttributes.ModifiedTime, DateTime.MinValue);
            reportSyncStatusInformation.TotalDataCount = SafelyGetInt(reader, ReportSyncStatusInformationTableAttributes.TotalDataCount, 0);
            reportSyncStatusInformation.DownloadedDataCount = SafelyGetInt(reader, ReportSyncStatusInformationTableAttributes.DownloadedDataCount, 0);
            return reportSyncStatusInformation;
        }

        public ReportDataReadManager(IEnumMappingService enumMappingService)
            : base(enumMappingService)
        {
        }
        public LocalDataStatus GetDataStatusForNonDevExpressReport(string reportId)
        {
            // default(LocalDataStatus) is the enum value 0, returned when the report is missing or
            // the stored value does not parse.
            LocalDataStatus dataStatus = default(LocalDataStatus);
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@id", reportId));
                query.CommandText = $"SELECT DataStatusId FROM Report WHERE ReportId=@id";
                object readObject = ExecuteScalar(query);
                if (readObject != null)
                {
                    // The scalar is turned into text and parsed. A stored 2 becomes "2", which
                    // Enum.TryParse accepts as (LocalDataStatus)2 even if no member has that
                    // value. A failed parse sets dataStatus back to the default.
                    Enum.TryParse(readObject.ToString(), out dataStatus);
                }
                return true;
            });
            return dataStatus;
        }
        public bool IsNonDevExpressReportAvailable(string reportId)
        {
            return QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@id", reportId));
                query.CommandText =
                @"select count(1) from Report where ReportId = @id ";
                object readObject = ExecuteScalar(query);
                // count(1) is a boxed long; any non-zero count for the id means the report exists.
                return readObject != null && (long)readObject != 0;
            });
        }
        public IReportSyncStatusInformation GetReportSyncStatusInformation(string orgId, TaskType taskType, DataStatusType dataStatusType)
        {
            IReportSyncStatusInformation reportSyncStatusInformation = null;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@OrgId", orgId));
                // Both enums are bound as their underlying int values.
                query.Parameters.Add(new SQLiteParameter("@taskType", (int)taskType));
                query.Parameters.Add(new SQLiteParameter("@DataStatusType", (int)dataStatusType));
                query.CommandText = @"SELECT * FROM ReportSyncStatusInformation WHERE OrganizationId =@OrgId and 
                                        taskType=@taskType and DataStatusType=@DataStatusType ";
                var reader = ExecuteReader(query);
                // Every matching row overwrites the previous result, so with several rows the last
                // one read wins; no match returns null.
                while (reader.Read())
                {
                    reportSyncStatusInformation = ReadReportSyncStatusInformation(reader);
                }
                return true;
            });
            return reportSyncStatusInformation;
        }

        public int GetReportSyncStatusInformationId(string orgId)
        {
            int id = 0;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", orgId));
                query.CommandText = $"SELECT ID FROM {ReportSyncStatusInformationTableAttributes.TableName}" +
                                    $" WHERE {ReportSyncStatusInformationTableAttributes.OrganizationId}=@OrganizationId";
                // ExecuteScalar yields only the ID of the first matching row, and with no row id
                // stays 0. Convert.ToInt32 narrows the long that SQLite returns for integers.
                object readObject = ExecuteScalar(query);
                if (readObject == null)
                    return false;
                id = Convert.ToInt32(readObject);
                return true;
            });
            return id;
        }
        public DateTime GetIfModifiedSinceFromReportSyncInfo(string orgId)
        {
            DateTime ifModifiedSince = DateTime.MinValue;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@orgId", orgId));
                query.CommandText = "SELECT ModifiedTime FROM ReportSyncStatusInformation WHERE  OrganizationId=@orgId";
                var reader = ExecuteReader(query);
                // If the organization has several rows, the last ModifiedTime read is kept; no row
                // or a null time gives DateTime.MinValue.
                while (reader.Read())
                {
                    ifModifiedSince = SafelyGetDateTime(reader, ReportSyncStatusInformationTableAttributes.ModifiedTime, DateTime.MinValue);
                }
                return true;
            });
            return ifModifiedSince;
        }
        public bool GetUpdateModifiedReportOffset(string orgId, out int _offset)
        {
            int offset = 0;
            // An out parameter cannot be used inside a lambda, so the value passes through the
            // local offset and is copied to _offset after the call.
            bool ret = QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@orgId", orgId));
                query.CommandText = "SELECT UpdatedDataOffset FROM ReportSyncStatusInformation WHERE OrganizationId=@orgId";
                DbDataReader fileManagementReader = ExecuteReader(query);
                // Only the first row is read. If the row exists but UpdatedDataOffset is NULL,
                // offset stays 0 and the lambda still returns true. With no row at all the lambda
                // returns false, and ret takes whatever QueryDatabaseWithNewConnection returns.
                if (fileManagementReader.HasRows)
                {
                    fileManagementReader.Read();
                    if (fileManagementReader["UpdatedDataOffset"] != null && fileManagementReader["UpdatedDataOffset"] != DBNull.Value)
                    {
                        offset = Convert.ToInt32(fileManagementReader["UpdatedDataOffset"]);
                    }
                    return true;
                }
                return false;
            });
            _offset = offset;
            return ret;
        }
        public IList<INonDevExpressReportData> FetchNonDevExpressReportsOnDataStatus(LocalDataStatus dataStatus, string orgId)
        {
            IList<INonDevExpressReportData> reportList = new List<INonDevExpressReportData>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)dataStatus));
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", orgId));
                query.CommandText = "SELECT * FROM Report WHERE DataStatusId=@DataStatusId and OrganizationId=@OrganizationId";
                var reader = ExecuteReader(query);
                while (reader.Read())
                {
                    // Only Id, DataStatus and ObjectStatus are filled; ObjectStatus is derived
                    // from the stored status id string by the enum mapping service.
                    INonDevExpressReportData reportData = new NonDevExpressReportData();

                    reportData.Id = SafelyGetString(reader, ReportTableAttributes.ReportId);
                    reportData.DataStatus = (LocalDataStatus)SafelyGetInt(reader, ReportTableAttributes.DataStatusId);
                    reportData.ObjectStatus = _enumMappingService.GuessObjectStatusFromId(SafelyGetString(reader, ReportTableAttributes.ObjectStatusId));
                    reportList.Add(reportData);
                }
                return true;
            });
            return reportList;
        }
        public bool IsModifiedReportsAvailableToUpload(string orgId)
        {
            return QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@organizationId", orgId));
                // A report counts as modified for upload when its DataStatusId equals
                // LocalDataStatus.New, and one such report in the organization is enough for true.
                query.Parameters.Add(new SQLiteParameter("@dataStatusId", (int)LocalDataStatus.New));
                query.CommandText =
                @"select count(1) from Report where OrganizationId = @organizationId and DataStatusId =@dataStatusId";
                object readObject = ExecuteScalar(query);
                return readObject != null && (long)readObject != 0;
            });
        }

        public string GetPdfFilePathFromReportId(string reportId)
        {
            string result = string.Empty;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@reportId", reportId));
                query.CommandText = $"SELECT PdfDataFilePath FROM {ReportTableAttributes.TableName}" +
                                    $" WHERE {ReportTableAttributes.ReportId}=@reportId";
                // ExecuteScalar returns null when no report matches, which leaves result empty. A
                // NULL column comes back as DBNull, whose ToString is also an empty string.
                object readObject = ExecuteScalar(query);
                if (readObject == null)
                    return false;
                result = readObject.ToString();
                return true;
            });
            return result;
        }
    }
}
