/*
 * Reads and writes report rows in the Reports table through a data access layer taken from the
 * service locator, joining Users to get the name of whoever last modified each report. Query
 * results reach OnDataAvialable, which turns each row into a report through ReadReports. Writes
 * send column dictionaries built by GetDictinaryOf or GetColumnsForUpdate. The in-memory list
 * _allReports is replaced by GetAll and kept in step by Insert, UpdateReport, Delete and
 * UpdateObjectStatus. Add and update events are raised through the async utility's UI-thread call,
 * while the deleted event is raised on the calling thread.
 */
namespace ZenmeRex.Services.DataAccess.Default
{
    #region Namespaces
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel.IoC;
    using DAL.Data.Default;
    using DAL.Interface;
    using DAL.Factory;
    using ModelEntities;
    using ModelEntities.Membership;
    using Logger;
    using ZenmeRex.Utils;
    using ZenmeRex.Services.Utils;
    using CommonServices.EnumMapping;
    using ZenmeRex.ModelEntities.ReportGeneration;
    using ZenmeRex.Services.FeatureToggle;
    using ZenmeRex.Utils.Interface;
    #endregion


    /// <summary>
    /// Report access controller
    /// </summary>
    /// <seealso cref="ZenmeRex.Services.DataAccess.Default.IReportAccessController&lt;ZenmeRex.ModelEntities.ReportGeneration.IReport&gt;" />
    public class ReportAccessController : IReportAccessController<IReport>, IDataAccessController<IReport>, IDisposable
    {
        #region constant
        /// <summary>
        /// The primary column
        /// </summary>
        private const string PRIMARY_COLUMN = "Id";

        /// <summary>
        /// The table
        /// </summary>
        private const string TABLE = "Reports";

        /// <summary>
        /// The columns
        /// </summary>
        private static string[] COLUMNS = new string[]
        {
            "Reports.Id",
            "Reports.Title",
            "Reports.Type",
            "Reports.LastModifiedTime",
            "Reports.LastModifiedBy",
            "Reports.LastModifiedBy",
            "Reports.SyncStatus",
            "Reports.Details",
            "Users.UserName",
            "Reports.SubTitle",
            "Reports.TemplateId",
            "Reports.MeasurementDetailIds"
        };
        #endregion

        #region Private Field 

        /// <summary>
        /// The application authentication provider
        /// </summary>
        private readonly IApplicationAuthenticationProvider _applicationAuthenticationProvider;

        /// <summary>
        /// The data access layer
        /// </summary>
        private readonly IDataAccessLayer _dataAccessLayer;
       
        /// <summary>
        /// Cached reports, newest first. GetAll replaces the list, successful Insert and
        /// UpdateReport put a report at index 0, Delete and UpdateObjectStatus remove from it, and
        /// Dispose and ClearAllReports empty it.
        /// </summary>
        private List<IReport> _allReports;

        /// <summary>
        /// The enum mapping service
        /// </summary>
        private readonly IEnumMappingService _enumMappingService;

        /// <summary>
        /// The asynchronous utils
        /// </summary>
        private readonly IAsyncUtilsSingleton _asynUtil;
        /// <summary>
        /// When "DevExpressReports" is toggled, GetRecordsWithObjScope drops its template filter.
        /// </summary>
        private readonly IFeatureToggleService _featureToggle;
        #endregion

        #region private methods

        /// <summary>
        /// Load the reports
        /// </summary>
        /// <param name="reader">Db data reader object</param>
        /// <returns>List of reports</returns>
        private IEnumerable<IReport> OnDataAvialable(DbDataReader reader)
        {
            // A null reader or one with no rows yields null rather than an empty list. GetAll
            // relies on this to return null without replacing _allReports.
            if (reader != null && reader.HasRows)
            {
                List<IReport> dataItems = new List<IReport>();
                while (reader.Read())
                {
                    // ReadReports reads the row the reader is currently on, so it must be called
                    // once per successful Read.
                    IReport item = ReadReports(reader);
                    dataItems.Add(item);
                }
                return dataItems;
            }

            return null;
        }

        /// <summary>
        /// Get dictinary of reports
        /// </summary>
        /// <param name="data">Report object</param>
        /// <returns>Dictinary of reports</returns>
        private Dictionary<string, object> GetDictinaryOf(IReport data, bool shouldAddId = true)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (shouldAddId)
            {
                // Insert keeps the Id column. UpdateReport passes false, so the key goes to the
                // data layer only as the match value and is not written as a column.
                values[PRIMARY_COLUMN] = data.Id;
            }

            values["Title"] = data.Title;
            values["SubTitle"] = data.SubTitle;
            values["Type"] = data.Type;
            // CreationTime takes the same ticks as LastModifiedTime. Because UpdateReport reuses
            // this dictionary, an update also rewrites CreationTime and CreatedBy.
            values["CreationTime"] = data.LastModified.Ticks;
            // Both user columns come from the signed-in user rather than from the report, so
            // CurrentUser must be set before any write.
            values["CreatedBy"] = _applicationAuthenticationProvider.CurrentUser.UserId;
            values["LastModifiedTime"] = data.LastModified.Ticks;
            values["LastModifiedBy"] = _applicationAuthenticationProvider.CurrentUser.UserId;
            values["SyncStatus"] = data.SyncStatus;
            values["FilePath"] = data.FilePath;
            values["FileContent"] = data.Content;
            values["Details"] = data.Details;
            values["ObjectStatusId"] = data.ObjectStatusId;
            values["TemplateId"] = data.TemplateId;
            values["MeasurementDetailIds"] = data.MeasurementDetailIds;
            values["DocxContent"] = data.DocxContent;
            values["DocxFilePath"] = data.DocxFilePath;
            return values;
        }

        /// <summary>
        /// Column for update
        /// </summary>
        /// <param name="data">Report object</param>
        /// <returns>Dictinary of report columns</returns>
        private Dictionary<string, object> GetColumnsForUpdate(IReport data)
        {
            // Only four columns are sent, and cache and events are left untouched. SyncStatus is
            // always written as 1, whatever the report holds.
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["LastModifiedTime"] = data.LastModified.Ticks;
            values["LastModifiedBy"] = _applicationAuthenticationProvider.CurrentUser.UserId;
            values["SyncStatus"] = 1;
            values["Details"] = data.Details;
            return values;
        }

        /// <summary>
        /// Read the report from data base
        /// </summary>
        /// <param name="reader">Db data reader object</param>
        /// <returns>Report object</returns>
        private IReport ReadReports(DbDataReader reader)
        {
            long value;
            // LastModifiedTime is stored as DateTime ticks in text form. If parsing fails, value
            // stays 0 and LastModified becomes DateTime.MinValue. For example, "0" gives
            // DateTime.MinValue, and "864000000000" gives one day after it.
            long.TryParse(reader.GetString(reader.GetOrdinal("LastModifiedTime")), out value);

            Report report = new Report
            {
                Id = DataManagerUtils.SafelyGetString(reader, PRIMARY_COLUMN),
                Title = DataManagerUtils.SafelyGetString(reader, "Title"),
                SubTitle = DataManagerUtils.SafelyGetString(reader, "SubTitle"),
                LastModifierId = DataManagerUtils.SafelyGetString(reader, "LastModifiedBy"),
                TemplateId = DataManagerUtils.SafelyGetString(reader, "TemplateId"),
                MeasurementDetailIds= DataManagerUtils.SafelyGetString(reader, "MeasurementDetailIds"),
                LastModified = new DateTime(value)
            };
            // UserName holds a protected value. It is passed through
            // SecurityUtils.Instance.Unprotect before becoming the display name LastModifiedBy,
            // while the raw user id goes to LastModifierId, which GetUserRecords compares against.
            int userNameColumn = reader.GetOrdinal("UserName");
            if (userNameColumn != -1)
            {
                report.LastModifiedBy = SecurityUtils.Instance.Unprotect(reader.GetString(userNameColumn), string.Empty, false);
            }

            // The integer is cast straight to ReportType without a range check. A number with no
            // matching member still yields a ReportType value.
            int typeValue = DataManagerUtils.SafelyGetInt(reader, "Type");
            report.Type = (ReportType)typeValue;
            // FileContent is read without a null check. DocxContent is checked first and left null
            // when the column is DB null.
            report.Content = GetBytes(reader, "FileContent");
            report.DocxContent = reader.IsDBNull(reader.GetOrdinal("DocxContent")) ? null : GetBytes(reader, "DocxContent");
            report.SyncStatus = reader.GetInt32(reader.GetOrdinal("SyncStatus"));
            // A failure reading Details, such as a DB null, is logged and Details is left unset,
            // but the report is still returned.
            try
            {
                report.Details = reader.GetString(reader.GetOrdinal("Details"));
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ReadReports", ex);
            }

            return report;
        }

        /// <summary>
        /// Get bytes
        /// </summary>
        /// <param name="reader">Db data reader object</param>
        /// <param name="name">Name of the column</param>
        /// <returns>Bytes array</returns>
        private static byte[] GetBytes(DbDataReader reader, string name)
        {
            if (reader != null)
            {
                // The column is copied in 2048-byte chunks, each GetBytes call starting at
                // dataIndex. For example, a 5000-byte value reads 2048, 2048 and 904 bytes, then 0
                // ends the loop with 5000 bytes in the stream.
                const int CHUNK_SIZE = 2 * 1024;
                byte[] buffer = new byte[CHUNK_SIZE];
                long bytesRead;
                long dataIndex = 0;
                var columnToSearch = reader.GetOrdinal(name);
                if (columnToSearch != -1)
                {
                    using (var stream = new MemoryStream())
                    {
                        while ((bytesRead = reader.GetBytes(columnToSearch, dataIndex, buffer, 0, buffer.Length)) > 0)
                        {
                            stream.Write(buffer, 0, (int)bytesRead);
                            dataIndex += bytesRead;
                        }
                        // An empty column gives an empty array. Null comes back only when the
                        // reader is null or the ordinal is -1.
                        return stream.ToArray();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Replaceing existing data
        /// </summary>
        /// <param name="data"></param>
        private void ReplaceExisting(IReport data)
        {
            if (data != null)
            {
                // The match is by Id. If no cached report matches, foundData is null, nothing is
                // removed, and data is simply added at the front. Putting it at index 0 keeps the
                // list in the newest-first order that GetAll loads.
                var foundData = _allReports.Where(item => item.Id.Equals(data.Id)).FirstOrDefault();
                _allReports?.Remove(foundData);
                _allReports?.Insert(0, data);
            }
        }

        #endregion
        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportAccessController"/> class.
        /// </summary>
        /// <param name="authenticationProvider">Provide Membership service.</param>
        /// <param name="mapService">The map service.</param>
        public ReportAccessController(IApplicationAuthenticationProvider authenticationProvider, IEnumMappingService mapService)
        {
            // The data layer factory and feature toggle are resolved from the service locator, so
            // both must be registered before construction. This constructor uses the shared
            // AsyncUtilsSingleton.Instance for UI-thread and background work.
            _applicationAuthenticationProvider = authenticationProvider;

            IDatabaseAccessFactory facory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = facory.GetDataAccessLayer<IDataAccessLayer>();
            _allReports = new List<IReport>();
            _enumMappingService = mapService;
            _featureToggle = ServiceLocator.Default.ResolveType<IFeatureToggleService>();
            _asynUtil = AsyncUtilsSingleton.Instance;
        }

        /// <summary>
        /// Overload Ctor that receives mock service for testing
        /// </summary>
        /// <param name="authenticationProvider"></param>
        /// <param name="mapService"></param>
        /// <param name="asynUtil"></param>
        public ReportAccessController(IApplicationAuthenticationProvider authenticationProvider,
                                      IEnumMappingService mapService,
                                      IAsyncUtilsSingleton asynUtil)
        {
            // Matches the other constructor, except that UpdateReport, Insert and
            // GetArchivedUserReports use the injected async utility. GetAll and
            // GetRecordsWithObjScope still call the static AsyncUtils.
            _applicationAuthenticationProvider = authenticationProvider;
            IDatabaseAccessFactory facory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = facory.GetDataAccessLayer<IDataAccessLayer>();
            _featureToggle = ServiceLocator.Default.ResolveType<IFeatureToggleService>();
            _allReports = new List<IReport>();
            _enumMappingService = mapService;
            _asynUtil = asynUtil;
        }
        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when [on report added event].
        /// </summary>
        public event EventHandler<IReport> OnReportAddedEvent;
        /// <summary>
        /// Raised by UpdateObjectStatus synchronously, before its database update runs, so handlers
        /// see the report even if that update affects no row.
        /// </summary>
        public event EventHandler<IReport> OnReportDeledEvent;
        /// <summary>
        /// Raised by UpdateReport through ExecuteOnUIThread, only after the database reports a
        /// positive result.
        /// </summary>
        public event EventHandler<IReport> OnReportUpdatedEvent;
        #endregion
        #region Public methods  

        /// <summary>
        /// Update the data in database
        /// </summary>
        /// <param name="data">Report model</param>
        /// <returns>Status int</returns>
        public int Update(IReport data)
        {
            // A null report returns 0 without touching the database. Otherwise the data layer's
            // result is returned unchanged.
            if (data != null)
            {
                var dic = GetColumnsForUpdate(data);
                return _dataAccessLayer.UpdateData(TABLE, dic, PRIMARY_COLUMN, data.Id);
            }

            return 0;
        }

        /// <summary>
        /// Writes every column except Id, including file and docx content, unlike Update, which
        /// writes only timestamp, user, sync status and details.
        /// </summary>
        public int UpdateReport(IReport data)
        {
            if (data != null)
            {
                var dic = GetDictinaryOf(data, false);
                var result = _dataAccessLayer.UpdateData(TABLE, dic, PRIMARY_COLUMN, data.Id);

                // Only a positive result moves the report to the front of the cache and raises the
                // updated event. A result of 0 leaves both alone.
                if (result > 0)
                {
                    ReplaceExisting(data);
                    _asynUtil.ExecuteOnUIThread(() => {
                        OnReportUpdatedEvent?.Invoke(this, data);

                    });
                }

                
                return result;
            }

            return 0;
        }
        /// <summary>
        /// Insert report data in database
        /// </summary>
        /// <param name="data">Report model</param>
        /// <returns>Status int</returns>
        public int Insert(IReport data)
        {
            if (data != null)
            {
                var dic = GetDictinaryOf(data);
                var result = _dataAccessLayer.InsertData(TABLE, dic);
                if (result > 0)
                {
                   // The cache is only changed after the insert returns a positive result, so a
                   // failed insert leaves _allReports as it was.
                   _allReports?.Insert(0, data);
                    _asynUtil.ExecuteOnUIThread(() => {
                        OnReportAddedEvent?.Invoke(this, data);
                    });
                }
                return result;
            }

            return 0;
        }

        /// <summary>
        /// Delete the data from database
        /// </summary>
        /// <param name="data">Report model</param>
        /// <returns>Status as int</returns>
        public int Delete(IReport data)
        {
            // The report is removed from the cache before the delete runs, whatever the delete
            // returns, and no event is raised. A report with a null or empty Id returns 0.
            if (data != null && !string.IsNullOrEmpty(data.Id))
            {
                _allReports.Remove(data);
                return _dataAccessLayer.DeleteData(TABLE, PRIMARY_COLUMN, data.Id);
            }

            return 0;
        }

        /// <summary>
        /// Update Objectstatus
        /// </summary>
        /// <param name="data">IReport data object</param>
        /// <returns>Success or fails</returns>
        public int UpdateObjectStatus(IReport data)
        {
            // Soft delete: the row stays, with its status id set to the mapped Deleted value. The
            // passed report object is itself changed to ObjectStatus.Deleted.
            if (data != null && !string.IsNullOrEmpty(data.Id))
            {
                
                _allReports.Remove(data);
                data.ObjectStatus = ObjectStatus.Deleted;
                data.ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(data.ObjectStatus);
                // Only the timestamp, modifier and status columns are sent, so the rest of the row
                // keeps its stored values.
                Dictionary<string, object> dic = new Dictionary<string, object>()
                {
                    ["LastModifiedTime"] = data.LastModified.Ticks,
                    ["LastModifiedBy"] = _applicationAuthenticationProvider.CurrentUser.UserId,
                    ["ObjectStatusId"] = data.ObjectStatusId
                };
                // The event fires before the UpdateData call, so handlers run even when that call
                // returns 0.
                OnReportDeledEvent?.Invoke(this, data);
                return _dataAccessLayer.UpdateData(TABLE, dic, PRIMARY_COLUMN, data.Id);
            }

            return 0;
        }

        /// <summary>
        /// Get all the reports
        /// </summary>
        /// <returns>Collection of report</returns>
        public Task<IEnumerable<IReport>> GetAll()
        {
            // Joins Reports to Users on the modifier id, with no where filter, so reports of every
            // status and user come back newest first. A non-null result replaces the whole cache.
            return AsyncUtils.ExecuteAsync<IEnumerable<IReport>>(()=> {
              
                IEnumerable<IReport> loadData = null;
                loadData = _dataAccessLayer.RetriveDataFromMultipleTables(TABLE, "Users", "Reports.LastModifiedBy = Users.UserAccountId", COLUMNS, null, this.OnDataAvialable, " ORDER BY LastModifiedTime DESC ");

                if (loadData == null)
                {
                    return null;
                }

                _allReports = loadData.ToList();
                
                return loadData;
            });
        }

        /// <summary>
        /// Filters to the current user's non-deleted reports built from the six named default
        /// templates. The cache is not updated. The where dictionary is keyed by operator, so each
        /// operator can carry only one condition.
        /// </summary>
        public Task<IEnumerable<IReport>> GetArchivedUserReports()
        {
            return _asynUtil.ExecuteAsync(()=> {
                IEnumerable<IReport> loadData = null;
                Dictionary<string, KeyValuePair<string, object>> whereColuments = new Dictionary<string, KeyValuePair<string, object>>()
                {
                    [" <> "] = new KeyValuePair<string, object>("ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Deleted)),
                    [" = "] = new KeyValuePair<string, object>("UserAccountId", _applicationAuthenticationProvider.CurrentUser.UserId)
                };
                string templateCondition = string.Empty;
                // Each template id is looked up by its name through the data layer on every call.
                var basicCondition = _dataAccessLayer.GetDefaultReportTemplateIdByName("Basic Thermal imaging");
                var basicNonThermalCondition = _dataAccessLayer.GetDefaultReportTemplateIdByName("Basic Non Thermal");
                var basicAccoustic = _dataAccessLayer.GetDefaultReportTemplateIdByName("Basic Acoustic");
                var basicInsulation = _dataAccessLayer.GetDefaultReportTemplateIdByName("Basic Insulation Report");
                var basicBuilding = _dataAccessLayer.GetDefaultReportTemplateIdByName("Basic Building Diagnostic");
                var basicElectromechanical = _dataAccessLayer.GetDefaultReportTemplateIdByName("Basic Electromechanical");
                var strValues = new List<string> { basicCondition, basicNonThermalCondition, basicAccoustic, basicInsulation, basicBuilding, basicElectromechanical };
                // CommonUtils.FormatValues turns the ids into the text placed inside IN (...),
                // which is appended after the where conditions.
                var ids = CommonUtils.FormatValues(strValues);
                templateCondition = string.Format("and TemplateId IN ({0})", ids);
                loadData = _dataAccessLayer.RetriveDataFromMultipleTables(TABLE, "Users", "Reports.LastModifiedBy = Users.UserAccountId", COLUMNS, whereColuments, this.OnDataAvialable, templateCondition + " ORDER BY LastModifiedTime DESC ");

                return loadData;
            });
        }
        /// <summary>
        /// Same user and status filter as GetArchivedUserReports, but with the default templates
        /// excluded through NOT IN. When "DevExpressReports" is toggled, no template condition is
        /// added and every template is included.
        /// </summary>
        public Task<IEnumerable<IReport>> GetRecordsWithObjScope()
        {
            return AsyncUtils.ExecuteAsync<IEnumerable<IReport>>(()=> {
                IEnumerable<IReport> loadData = null;
                Dictionary<string, KeyValuePair<string, object>> whereColuments = new Dictionary<string, KeyValuePair<string, object>>()
                {
                    [" <> "] = new KeyValuePair<string, object>("ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Deleted)),
                    [" = "] = new KeyValuePair<string, object>("UserAccountId", _applicationAuthenticationProvider.CurrentUser.UserId)
                };
                string templateCondition = string.Empty;
                if (!_featureToggle.IsFeatureToBeToggled("DevExpressReports"))
                {
                    var basicCondition = _dataAccessLayer.GetDefaultReportTemplateIdByName("Basic Thermal imaging");
                    var basicNonThermalCondition = _dataAccessLayer.GetDefaultReportTemplateIdByName("Basic Non Thermal");
                    var basicAccoustic = _dataAccessLayer.GetDefaultReportTemplateIdByName("Basic Acoustic");
                    var basicInsulation = _dataAccessLayer.GetDefaultReportTemplateIdByName("Basic Insulation Report");
                    var basicBuilding = _dataAccessLayer.GetDefaultReportTemplateIdByName("Basic Building Diagnostic");
                    var basicElectromechanical = _dataAccessLayer.GetDefaultReportTemplateIdByName("Basic Electromechanical");
                    var strValues = new List<string> { basicCondition, basicNonThermalCondition, basicAccoustic, basicInsulation, basicBuilding, basicElectromechanical };
                    var ids = CommonUtils.FormatValues(strValues);
                    templateCondition = string.Format("and TemplateId NOT IN ({0})", ids);
                }
                loadData = _dataAccessLayer.RetriveDataFromMultipleTables(TABLE, "Users", "Reports.LastModifiedBy = Users.UserAccountId", COLUMNS, whereColuments, this.OnDataAvialable, templateCondition + " ORDER BY LastModifiedTime DESC ");
                return loadData;
            });
        }

        /// <summary>
        /// Narrows GetRecordsWithObjScope further to reports whose LastModifierId equals the
        /// current user id. It returns null when the query found no rows.
        /// </summary>
        public async Task<IEnumerable<IReport>> GetUserRecords()
        {
            var data = await GetRecordsWithObjScope();
            return data?.Where(item => item.LastModifierId.Equals(_applicationAuthenticationProvider.CurrentUser.UserId))?.ToList();
        }

        /// <summary>
        /// Only the cache is cleared. The data access layer and event subscriptions are left as
        /// they are.
        /// </summary>
        public void Dispose()
        {
            _allReports.Clear();
        }
        
        /// <summary>
        /// Empties the cache without touching the database. The next GetAll refills it.
        /// </summary>
        public void ClearAllReports()
        {
            _allReports.Clear();
        }

        /// <summary>
        /// The callback reads at most the first row of the result. The method returns null when the
        /// id has no row, and the cache is not consulted or changed.
        /// </summary>
        public async Task<IReport> GetPerticular(string id)
        {
            IReport report = null;
            await _dataAccessLayer.RetriveSpecificDataById(TABLE, id, (db) =>
            {
                if (db.Read()) 
                {
                    report = ReadReports(db);
                }

            });
            return report;
        }
        /// <summary>
        /// Passes straight through to the data layer, which fills measurementsFolder for the given
        /// user.
        /// </summary>
        public void RetrieveUserMeasurementsFolder(string userId, out string measurementsFolder)
        {
            _dataAccessLayer.GetUserMeasurementsFolder(userId, out measurementsFolder);
        }

        /// <summary>
        /// Passes the detail ids to the data layer and returns its id-to-name dictionary unchanged,
        /// with no caching.
        /// </summary>
        public IDictionary<string, string> RetrieveMeasurementNamesByMeasdurementDetailIds(IList<string> detailIds)
        {
            return _dataAccessLayer.RetrieveMeasurementNamesByMeasdurementDetailIds(detailIds);
        }

        /// <summary>
        /// Template names come directly from the data layer on every call.
        /// </summary>
        public IList<string> RetrieveTemplateNames()
        {
            return _dataAccessLayer.RetrieveTemplateNames();
        }

        /// <summary>
        /// Returns the template's stored bytes as given by the data layer, looked up by title.
        /// </summary>
        public byte[] RetrieveTemplateContent(string templateTitle)
        {
            return _dataAccessLayer.RetrieveTemplateContent(templateTitle);
        }

        /// <summary>
        /// Passes the list to the data layer and returns its result unchanged.
        /// </summary>
        public List<string> GetActiveMeasurementDetailIds(List<string> measurementDetialIds)
        {
            return _dataAccessLayer.GetActiveMeasurementDetailIds(measurementDetialIds);
        }

        #endregion Public methods 
    }
}
