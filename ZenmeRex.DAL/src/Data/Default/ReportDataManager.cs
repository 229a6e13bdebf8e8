/*
 * Writes report sync-progress rows and report rows to a local SQLite database through a command
 * the caller supplies. Each method passes that SQLiteCommand to the inherited QueryDatabase with a
 * delegate that adds named parameters, sets the SQL text and runs it. The delegate's bool feeds
 * the method's result. Enum values are stored as their int values, except object status, which the
 * enum mapping service given to the constructor turns into an id. Only the two sync-status methods
 * that take a whole record catch and log exceptions; the rest leave exceptions to QueryDatabase
 * and their callers.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.DAL.Data.Default
{
	/// <summary>
	/// Keeps no state of its own; each method works only on the command it is handed plus the
	/// mapping service held by the base class.
	/// </summary>
	public class ReportDataManager : DataManager, IReportDataManager
	{
        #region Constructor
        /// <summary>
        /// The service is handed to DataManager, and the report methods read it back as
        /// _enumMappingService when they store ObjectStatusId.
        /// </summary>
        public ReportDataManager(IEnumMappingService enumMappingService) : base(enumMappingService)
		{
		}
		#endregion

		#region Report Sync Status Information
		/// <summary>
		/// Errors are logged and give false, but the result of the insert itself is not passed on;
		/// true only means no exception was thrown.
		/// </summary>
		public bool AddReportSyncStatusInformation(SQLiteCommand cmd, ModelEntities.CloudSyncronization.IReportSyncStatusInformation data)
		{
			try
			{
				// The bool that QueryDatabase returns is dropped here, so the method still returns
				// true even when the helper reports that the insert did not succeed.
				QueryDatabase(cmd, delegate(DbCommand query)
				{
					// Parameters bind by name, so their order need not follow the column list in
					// the SQL text.
					query.Parameters.Add(new SQLiteParameter("@OrgId", data.OrganizationId));
					query.Parameters.Add(new SQLiteParameter("@TotalDataCount", data.TotalDataCount));
					query.Parameters.Add(new SQLiteParameter("@DownloadedDataCount", data.DownloadedDataCount));
					query.Parameters.Add(new SQLiteParameter("@CreatedTime", data.CreatedTime));
					query.Parameters.Add(new SQLiteParameter("@ModifiedTime", data.ModifiedTime));
					// TaskType and DataStatusType are stored as ints, so renumbering either enum
					// changes what existing rows mean and which rows
					// UpdateReportSyncStatusInformation matches.
					query.Parameters.Add(new SQLiteParameter("@TaskType", (int)data.TaskType));
					query.Parameters.Add(new SQLiteParameter("@DataStatusType", (int)data.DataStatusType));

					// ID is not supplied, so the table gives the new row its key.
					query.CommandText = @"INSERT INTO ReportSyncStatusInformation (OrganizationId, TotalDataCount, DownloadedDataCount,
                                        CreatedTime, ModifiedTime, TaskType, DataStatusType)
                                        VALUES (@OrgId, @TotalDataCount, @DownloadedDataCount, @CreatedTime, @ModifiedTime,
                                        @TaskType, @DataStatusType)";

					return ExecuteNonQuery(query);
				});
				return true;
			}
			catch (Exception ex)
			{
				// The method name serves as the log tag, which separates this failure from the
				// update's in the log.
				ZenmeRexLogger.Logger.LogException("AddReportSyncStatusInformation", ex);
				return false;
			}
		}

		/// <summary>
		/// Matches on ID, organization, task type and status type together; a row whose TaskType or
		/// DataStatusType differs is left unchanged.
		/// </summary>
		public bool UpdateReportSyncStatusInformation(SQLiteCommand cmd, ModelEntities.CloudSyncronization.IReportSyncStatusInformation data)
		{
			try
			{
				QueryDatabase(cmd, delegate(DbCommand query)
				{
					// Id must be the key the table gave the row on insert, since the insert leaves
					// that key to the table.
					query.Parameters.Add(new SQLiteParameter("@ID", data.Id));
					query.Parameters.Add(new SQLiteParameter("@orgId", data.OrganizationId));
					query.Parameters.Add(new SQLiteParameter("@TotalDataCount", data.TotalDataCount));
					query.Parameters.Add(new SQLiteParameter("@ModifiedTime", data.ModifiedTime));
					query.Parameters.Add(new SQLiteParameter("@DownloadedDataCount", data.DownloadedDataCount));
					query.Parameters.Add(new SQLiteParameter("@TaskType", (int)data.TaskType));
					query.Parameters.Add(new SQLiteParameter("@DataStatusType", (int)data.DataStatusType));

					// CreatedTime is never rewritten. A record whose TaskType has changed matches
					// no row, so nothing is updated, yet the method still returns true because
					// QueryDatabase's result is dropped.
					query.CommandText = @"UPDATE ReportSyncStatusInformation SET TotalDataCount =  @TotalDataCount, 
                        ModifiedTime = @ModifiedTime, DownloadedDataCount = @DownloadedDataCount WHERE ID=@ID AND OrganizationId=@orgId
                        and TaskType=@TaskType and DataStatusType=@DataStatusType ";

					return ExecuteNonQuery(query);
				});
				return true;
			}
			catch (Exception ex)
			{
				ZenmeRexLogger.Logger.LogException("UpdateReportSyncStatusInformation", ex);
				return false;
			}
		}

		/// <summary>
		/// Sets the offset on every sync row of the organization, not on one task.
		/// </summary>
		public bool UpdateSyncReportUpdatedStatus(SQLiteCommand cmd, int offset, string orgId)
		{
			// Unlike the two methods above, exceptions are not caught here, and the helper's
			// result is returned as it is.
			return QueryDatabase(cmd, delegate (DbCommand query)
			{
				query.Parameters.Add(new SQLiteParameter("@UpdatedDataOffset", offset));
				query.Parameters.Add(new SQLiteParameter("@orgId", orgId));
				// A null orgId updates nothing, because in SQL OrganizationId = NULL is never
				// true.
				query.CommandText =
					"UPDATE ReportSyncStatusInformation SET UpdatedDataOffset=@UpdatedDataOffset WHERE OrganizationId=@orgId";
				return ExecuteNonQuery(query);
			});
		}

		/// <summary>
		/// Writes ModifiedTime on all sync rows of the organization and returns true only when at
		/// least one row changed.
		/// </summary>
		public bool SetIfModifiedSinceInReportSyncStatusInformation(SQLiteCommand cmd, string orgID, DateTime time)
		{
			return QueryDatabase(cmd, delegate(DbCommand query)
			{
				query.Parameters.Add(new SQLiteParameter("@OrganizationId", orgID));
				query.Parameters.Add(new SQLiteParameter("@ModifiedTime", time));
				query.CommandText =
					"UPDATE ReportSyncStatusInformation SET ModifiedTime=@ModifiedTime WHERE OrganizationId=@OrganizationId";
				// Counts affected rows directly instead of using the base helper. For example, an
				// organization with three sync rows gives 3 > 0, which is true, while an unknown
				// organization gives 0, which is false.
				return query.ExecuteNonQuery() > 0;
			});
		}
		#endregion

		#region Report
		/// <summary>
		/// Inserts a report that carries a PDF path; the object status goes through the enum
		/// mapping service and the data status is stored as its int value.
		/// </summary>
		public bool CreateNonDevExpressReport(SQLiteCommand cmd, ModelEntities.DevExpressReports.Interface.INonDevExpressReportData reportData)
		{
			return QueryDatabase(cmd, delegate(DbCommand query)
			{
				query.Parameters.Add(new SQLiteParameter("@ReportId", reportData.Id));
				query.Parameters.Add(new SQLiteParameter("@ReportTypeId", reportData.ReportTypeId));
				query.Parameters.Add(new SQLiteParameter("@OrganizationId", reportData.OrganizationId));
				// ObjectStatusId is whatever the mapping service returns for the enum, not the
				// enum's own int value, unlike DataStatusId, which is a plain cast.
				query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GuessObjectStatusIdFromEnum(reportData.ObjectStatus)));
				query.Parameters.Add(new SQLiteParameter("@AdminDesc", reportData.Name));
				query.Parameters.Add(new SQLiteParameter("@PdfDataFilePath", reportData.PdfDataFile));
				query.Parameters.Add(new SQLiteParameter("@CreatedBy", reportData.CreatedBy));
				query.Parameters.Add(new SQLiteParameter("@CreatedDate", reportData.CreationTime));
				query.Parameters.Add(new SQLiteParameter("@ModifiedBy", reportData.LastModifiedBy));
				query.Parameters.Add(new SQLiteParameter("@ModifiedDate", reportData.LastModifiedTime));
				query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)reportData.DataStatus));

				// All eleven columns are written, with the report's Name stored in AdminDesc and
				// both the created and modified fields taken from the caller's object.
				query.CommandText = @"INSERT INTO Report (
                                        ReportId,ReportTypeId,OrganizationId,ObjectStatusId,AdminDesc,PdfDataFilePath,CreatedBy,CreatedDate,ModifiedBy,ModifiedDate,DataStatusId)
                                     VALUES (@ReportId,@ReportTypeId,@OrganizationId,@ObjectStatusId,@AdminDesc,@PdfDataFilePath,@CreatedBy,@CreatedDate,@ModifiedBy,@ModifiedDate,@DataStatusId)";

				return ExecuteNonQuery(query);
			});
		}

		/// <summary>
		/// Updates every editable column by ReportId; OrganizationId and the created fields are
		/// kept as they are.
		/// </summary>
		public bool UpdateNonDevExpressReport(SQLiteCommand cmd, ModelEntities.DevExpressReports.Interface.INonDevExpressReportData reportData)
		{
			return QueryDatabase(cmd, delegate(DbCommand query)
			{
				query.Parameters.Add(new SQLiteParameter("@ReportId", reportData.Id));
				query.Parameters.Add(new SQLiteParameter("@ReportTypeId", reportData.ReportTypeId));
				query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _enumMappingService.GuessObjectStatusIdFromEnum(reportData.ObjectStatus)));
				query.Parameters.Add(new SQLiteParameter("@AdminDesc", reportData.Name));
				query.Parameters.Add(new SQLiteParameter("@PdfDataFilePath", reportData.PdfDataFile));
				query.Parameters.Add(new SQLiteParameter("@ModifiedBy", reportData.LastModifiedBy));
				query.Parameters.Add(new SQLiteParameter("@ModifiedDate", reportData.LastModifiedTime));
				query.Parameters.Add(new SQLiteParameter("@DataStatusId", (int)reportData.DataStatus));

				// The WHERE clause matches on ReportId alone, so the update is not limited to one
				// organization.
				query.CommandText = @"UPDATE Report SET
                        ReportTypeId=@ReportTypeId, ObjectStatusId=@ObjectStatusId, AdminDesc=@AdminDesc,
                        PdfDataFilePath=@PdfDataFilePath, ModifiedBy=@ModifiedBy, ModifiedDate=@ModifiedDate,
                        DataStatusId=@DataStatusId WHERE ReportId= @ReportId";

				return ExecuteNonQuery(query);
			});
		}

		/// <summary>
		/// Only the status and modified fields change, so the row stays with its PDF path and name
		/// and is marked through ObjectStatusId and DataStatusId.
		/// </summary>
		public bool UpdateNonDevExpressReportToDeleteState(SQLiteCommand cmd, ModelEntities.DevExpressReports.Interface.IDevExpressTemplateReportCommonData reportData)
		{
			return QueryDatabase(cmd, delegate(DbCommand query)
			{
				// The caller must already have set ObjectStatus and DataStatus to the deleted
				// values; this method writes whatever statuses it receives.
				var dataStatusInt = (int)reportData.DataStatus;
				var objectStatusInt = _enumMappingService.GuessObjectStatusIdFromEnum(reportData.ObjectStatus);

				query.Parameters.Add(new SQLiteParameter("@reportId", reportData.Id));
				query.Parameters.Add(new SQLiteParameter("@modifiedDate", reportData.LastModifiedTime));
				query.Parameters.Add(new SQLiteParameter("@modifiedBy", reportData.LastModifiedBy));
				query.Parameters.Add(new SQLiteParameter("@objectStatusId", objectStatusInt));
				query.Parameters.Add(new SQLiteParameter("@dataStatusId", dataStatusInt));
				query.CommandText = @"UPDATE Report SET ModifiedDate=@modifiedDate, ModifiedBy=@modifiedBy,
                                                ObjectStatusId=@objectStatusId, DataStatusId=@dataStatusId
                                                            WHERE ReportId = @reportId";

				return ExecuteNonQuery(query);
			});
		}

		/// <summary>
		/// Returns true only when a row with that ReportId exists.
		/// </summary>
		public bool UpdateNonDevExpressReportDataStatus(SQLiteCommand cmd, LocalDataStatus dataStatus, string reportId)
		{
			// Unlike the other Report updates, this one leaves ModifiedDate and ModifiedBy
			// untouched and changes only DataStatusId.
			return QueryDatabase(cmd, delegate (DbCommand query)
			{
				query.Parameters.Add(new SQLiteParameter("@dataStatusId", (int) dataStatus));
				query.Parameters.Add(new SQLiteParameter("@ReportId", reportId));
				query.CommandText = @"UPDATE Report SET DataStatusId = @dataStatusId WHERE ReportId = @ReportId";
				// Counts affected rows directly, so an unknown reportId gives 0 rows and false
				// rather than an exception.
				return query.ExecuteNonQuery() > 0;
			});
		}
		#endregion
	}
}
