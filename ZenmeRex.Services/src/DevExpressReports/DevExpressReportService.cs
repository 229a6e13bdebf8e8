/*
 * Manages DevExpress reports and templates for the current user. It builds reports from
 * measurement ids and a stored template, reopens saved reports, exports stored report documents to
 * DOCX or PDF, saves reports and templates, and marks them deleted. Collaborators come from
 * Catel's default service locator in the constructor. Rows are written through IDataAccessLayer as
 * column-name dictionaries aimed at tables such as DevExpressReports. Saving a report writes the
 * main row, raises an addition or update event on success, then writes a side row: a serialized
 * unit system for Leakq reports or a cover-page flag for basic insulation reports. Opening a
 * report reads that side row back.
 */
#region Using Directives

using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Interface.DevExpressReport;
using ZenmeRex.DevExpressTemplates.Data;
using ZenmeRex.DevExpressTemplates.ParameterParser;
using ZenmeRex.DevExpressTemplates.ParameterParser.Interface;
using ZenmeRex.DevExpressTemplates.SerializationHelper;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.DevExpressReports;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.DevExpressReports.LeakQ;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.DevExpressReports.Interface;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.IO;

#endregion Using Directives

namespace ZenmeRex.Services.DevExpressReports
{
    public class DevExpressReportService : IDevExpressReportService
    {
        private readonly ISettingsManager _settingsManager;
        /// <summary>
        /// Id of the stored template that OpenReport loads for comparison reports; other report
        /// types reopen with no template.
        /// </summary>
        private const string COMPARISON_REPORT_TEMPLATE_ID = "aa59d272-608f-41cb-b53a-bca4d8b456e3";

        #region Interface Implementations

        /// <summary>
        /// Raised with this as sender after a new report row is inserted, but only when the insert
        /// affected at least one row; the argument carries only the shared metadata from
        /// GetCommonDataFromReport.
        /// </summary>
        public event EventHandler<IDevExpressTemplateReportCommonData> OnDevExpressReportAddition;

        /// <summary>
        /// Raised like OnDevExpressReportAddition, but after an existing report row is updated and
        /// at least one row changed.
        /// </summary>
        public event EventHandler<IDevExpressTemplateReportCommonData> OnDevExpressReportUpdation;

        /// <summary>
        /// Raised after SaveAsTemplate or SaveCustomTemplate stores a template, with a null sender
        /// and null arguments, so handlers learn only that some template was added.
        /// </summary>
        public event EventHandler OnDevExpressTemplateAddition;

        #endregion Interface Implementations

        #region Private Fields

        private IApplicationAuthenticationProvider _authProvider;
        private IEnumMappingService _enumMappingService;

        private IDataAccessLayer _dataAccessLayer;
        private IReportDataAccessLayer _reportDataAccessLayer;

        #endregion Private Fields

        #region Public Constructor

        /// <summary>
        /// Every dependency is resolved from ServiceLocator.Default here, so the authentication,
        /// enum mapping, database factory and settings services must be registered before the first
        /// instance is created. Both data access layers come from the same factory.
        /// </summary>
        public DevExpressReportService()
        {
            _authProvider = Catel.IoC.ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>();
            _enumMappingService = Catel.IoC.ServiceLocator.Default.ResolveType<IEnumMappingService>();

            var dbFactory = Catel.IoC.ServiceLocator.Default.ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = dbFactory.GetDataAccessLayer<IDataAccessLayer>();
            _reportDataAccessLayer = dbFactory.GetDataAccessLayer<IReportDataAccessLayer>();

            _settingsManager = Catel.IoC.ServiceLocator.Default.ResolveType<ISettingsManager>();
        }

        #endregion Public Constructor

        #region Interface Implementations

        /// <summary>
        /// DevExpress reports are soft-deleted: the DevExpressReports row keyed by Id gets a
        /// Deleted status id plus the current time and user, and the method returns true when at
        /// least one row changed. Other reports have those fields stamped on the passed object
        /// itself, with DataStatus set to Modified, and the report data access layer decides the
        /// result. On both paths the caller's object ends up with ObjectStatus Deleted.
        /// </summary>
        public bool DeleteReport(IDevExpressTemplateReportCommonData reportData)
        {
            if (!reportData.IsNonDevExpressReport)
            {
                var reportDictData = PrepareDeleteReportData(reportData);
                var rows = _dataAccessLayer.UpdateData("DevExpressReports", reportDictData, "Id", reportData.Id);
                return rows > 0;
            }
            else
            {
                reportData.LastModifiedTime = DateTime.UtcNow;
                reportData.LastModifiedBy = _authProvider.CurrentUser.UserId;
                reportData.ObjectStatus = ObjectStatus.Deleted;
                reportData.DataStatus = LocalDataStatus.Modified;
                return _reportDataAccessLayer.UpdateNonDevExpressReportToDeleteState(reportData);
            }
        }

        /// <summary>
        /// Passes both the user id and the email of the current user; which reports count as active
        /// for that user is decided by the data access layer.
        /// </summary>
        public IEnumerable<IDevExpressTemplateReportCommonData> FetchActiveReportsForCurrentUser()
        {
            var user = _authProvider.CurrentUser;
            return _dataAccessLayer.RetrieveActiveReportsForUser(user.UserId, user.Email);
        }

        /// <summary>
        /// Uses the same user id and email pair as FetchActiveReportsForCurrentUser, but asks for
        /// templates.
        /// </summary>
        public IEnumerable<IDevExpressTemplateReportCommonData> FetchDevExpressTemplates()
        {
            var user = _authProvider.CurrentUser;
            return _dataAccessLayer.RetrieveDevExpressTemplates(user.UserId, user.Email);
        }

        /// <summary>
        /// The template is loaded first because its ReportType picks the extra settings. Leakq
        /// reports get a unit system matching the configured length unit; if that unit is neither
        /// Metric nor Imperial, LeakqUnitSystem is left unset. Basic insulation reports start with
        /// the cover page on. Temperature and length units are copied from settings before
        /// GenerateReport runs.
        /// </summary>
        public IDevExpressReport CreateDevExpressReport(IList<string> measureementIds, string templateId)
        {
            var devExpressReport = new DevExpressReport();
            var devExpressTemplate = _dataAccessLayer.GetTemplateData(templateId);
            if (devExpressTemplate.ReportType == ReportType.Leakq)
            {
                if (_settingsManager.SpecifiedLengthUnit == LengthUnit.Metric)
                {
                    devExpressReport.LeakqUnitSystem = new UnitSystem(UnitSystemType.Metric);
                }
                else if (_settingsManager.SpecifiedLengthUnit == LengthUnit.Imperial)
                {
                    devExpressReport.LeakqUnitSystem = new UnitSystem(UnitSystemType.Imperial);
                }
            }

            if (devExpressTemplate.ReportType == ReportType.DevExpress_BASIC_INSULATION)
            {
                devExpressReport.CoverPage = true;
            }
            devExpressReport.TemperatureUnit = (int)_settingsManager.SpecifiedTemparatureUnit;
            devExpressReport.LengthUnit = _settingsManager.SpecifiedLengthUnit;
            devExpressReport.GenerateReport(measureementIds, devExpressTemplate);

            return devExpressReport;
        }

        /// <summary>
        /// A null or empty Id means the report has never been saved, so it is inserted and given a
        /// new GUID; any other Id updates the existing row.
        /// </summary>
        public bool SaveReport(IDevExpressReport report)
        {
            if (string.IsNullOrEmpty(report.Id))
            {
                return OnSaveNewReport(report);
            }
            else
            {
                return OnSaveExistingReport(report);
            }
        }

        /// <summary>
        /// Rebuilds a saved report from its stored row. For comparison reports templateData is the
        /// fixed template; for all other types it stays null when passed to GenerateReport.
        /// </summary>
        public IDevExpressReport OpenReport(string reportId)
        {
            var reportData = _dataAccessLayer.GetReportData(reportId);

            IDevExpressTemplateData templateData = null;
            if (reportData.ReportType==ReportType.DevExpress_COMPARISON_REPORT)
            {
                templateData = _dataAccessLayer.GetTemplateData(COMPARISON_REPORT_TEMPLATE_ID);
            }
          
            var devExpressReport = new DevExpressReport();
            if (reportData.ReportType == ReportType.Leakq)
            {
                // A Leakq report with no stored unit system JSON, for example one saved without a
                // side row, falls back to Metric.
                string unitSystemJson = _dataAccessLayer.GetReportUnitSystem(reportId);
                UnitSystem uSystem;
                if (string.IsNullOrEmpty(unitSystemJson))
                {
                    uSystem = new UnitSystem(UnitSystemType.Metric);
                }
                else
                {
                    uSystem = ReportSerializationHelper.DeSerializeUnitSystems(unitSystemJson);
                }
                devExpressReport.LeakqUnitSystem = uSystem;
            }
            else if (reportData.ReportType == ReportType.DevExpress_BASIC_INSULATION)
            {
                // The cover-page flag comes from its own table instead of the main report row.
                devExpressReport.CoverPage = _dataAccessLayer.GetReportCoverPageVisibility(reportId);
            }
            // Units and creation time are restored from the stored row before GenerateReport, so
            // the report is rebuilt with the settings it was saved with, not the current ones.
            devExpressReport.TemperatureUnit = reportData.TemperatureUnit;
            devExpressReport.LengthUnit = reportData.LengthUnit;
            devExpressReport.CreationTime = reportData.CreationTime;
            devExpressReport.GenerateReport(reportData, templateData);
            return devExpressReport;
        }

        /// <summary>
        /// Loads the stored report content bytes into a PrintingSystemBase and exports them to
        /// path. LoadDocument reads the stream inside the using block, so the stream is disposed
        /// once loading returns. An exportFormat other than DOCX or PDF writes nothing.
        /// </summary>
        public void DownloadReport(string reportId, string path, ReportExportOptions exportFormat)
        {
            var reportContent = _dataAccessLayer.GetReportContent(reportId);

            var printingSystem = new PrintingSystemBase();
            using (var memStream = new MemoryStream(reportContent))
            {
                printingSystem.LoadDocument(memStream);
            }
            if(exportFormat == ReportExportOptions.DOCX)
            {
                DocxExportOptions options = new DocxExportOptions();
                // The DOCX export is written as a single file page by page, with table layout
                // turned off.
                options.ExportMode = DocxExportMode.SingleFilePageByPage;
                options.TableLayout = false;
                try
                {
                    printingSystem.ExportToDocx(path, options);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            if (exportFormat == ReportExportOptions.PDF)
            {
                try
                {
                    printingSystem.ExportToPdf(path);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Delegates the lookup to the report data access layer.
        /// </summary>
        public string GetPdfFilePathFromReportId(string reportId)
        {
            return _reportDataAccessLayer.GetPdfFilePathFromReportId(reportId);
        }

        /// <summary>
        /// Turns an open report into a new user template. Its layout is serialized from
        /// report.Report, and its metadata comes from the report's field-list metadata. Creation
        /// and modification share one UTC timestamp, and IsSystemDefault is always false.
        /// </summary>
        public void SaveAsTemplate(IDevExpressReport report, string name)
        {
            var systemDefaultDataProvider = new DevExpressSystemDefaultTemplates();
            var templateData = new DevExpressTemplateData();
            var tempDate = DateTime.UtcNow;
            templateData.Id = Guid.NewGuid().ToString();
            templateData.Name = name;
            templateData.TemplateContent = ReportSerializationHelper.SerializeTemplateContent(report.Report);
            templateData.ReportType = report.ReportType;
            templateData.CreationTime = tempDate;
            templateData.CreatedBy = _authProvider.CurrentUser.UserId;
            templateData.LastModifiedTime = tempDate;
            templateData.LastModifiedBy = _authProvider.CurrentUser.UserId;
            templateData.IsSystemDefault = false;
            templateData.ObjectStatus = ObjectStatus.Active;
            // The version stored is the system default version for the report type, not anything
            // read from the report.
            templateData.Version = systemDefaultDataProvider.GetSystemDefaultReportVersion(report.ReportType);
            templateData.MetaData = ReportSerializationHelper.SerializeMetaData(report.FieldListMetadata);
            _dataAccessLayer.SaveAsTemplate(templateData);
            OnDevExpressTemplateAddition?.Invoke(null, null);
        }

        /// <summary>
        /// Soft delete: the DevExpressTemplates row keyed by Id is updated to Deleted, and the
        /// method returns true only if at least one row changed.
        /// </summary>
        public bool DeleteTemplate(IDevExpressTemplateReportCommonData templateData)
        {
            var reportDictData = PrepareDeleteTemplateData(templateData);
            var rows = _dataAccessLayer.UpdateData("DevExpressTemplates", reportDictData, "Id", templateData.Id);
            return rows > 0;
        }

        /// <summary>
        /// Works like SaveAsTemplate, but takes a bare XtraReport and an explicit report type.
        /// Because there is no report field list, the metadata is the parser's default checked
        /// parameters for that type.
        /// </summary>
        public void SaveCustomTemplate(XtraReport report, ReportType reportType, string name)
        {
            var systemDefaultDataProvider = new DevExpressSystemDefaultTemplates();
            var templateData = new DevExpressTemplateData();
            var tempDate = DateTime.UtcNow;
            templateData.Id = Guid.NewGuid().ToString();
            templateData.Name = name;
            templateData.TemplateContent = ReportSerializationHelper.SerializeTemplateContent(report);
            templateData.ReportType = reportType;
            templateData.CreationTime = tempDate;
            templateData.CreatedBy = _authProvider.CurrentUser.UserId;
            templateData.LastModifiedTime = tempDate;
            templateData.LastModifiedBy = _authProvider.CurrentUser.UserId;
            templateData.IsSystemDefault = false;
            templateData.ObjectStatus = ObjectStatus.Active;
            templateData.Version = systemDefaultDataProvider.GetSystemDefaultReportVersion(reportType);

            ITemplateParametersParser parser = new TemplateParametersParserCreator().CreateTemplateParametersParser();

            IDictionary<string, string[]> parameters = parser.GetDefaultCheckedParameters(reportType);
            templateData.MetaData = ReportSerializationHelper.SerializeMetaData(parameters);

            _dataAccessLayer.SaveAsTemplate(templateData);
            OnDevExpressTemplateAddition?.Invoke(null, null);
        }

        /// <summary>
        /// Copies only the shared metadata fields into a new common data object for event handlers.
        /// Content fields such as ReportContent and MeasurementData are left behind.
        /// </summary>
        private IDevExpressTemplateReportCommonData GetCommonDataFromReport(IDevExpressReportData reportData)
        {
            IDevExpressTemplateReportCommonData commonData = new DevExpressTemplateReportCommonData();
            commonData.Id = reportData.Id;
            commonData.Name = reportData.Name;
            commonData.IsSystemDefault = reportData.IsSystemDefault;
            commonData.LastModifiedBy = reportData.LastModifiedBy;
            commonData.LastModifiedByEmail = reportData.LastModifiedByEmail;
            commonData.LastModifiedTime = reportData.LastModifiedTime;
            commonData.ObjectStatus = reportData.ObjectStatus;
            commonData.ReportType = reportData.ReportType;
            commonData.CreatedBy = reportData.CreatedBy;
            commonData.CreationTime = reportData.CreationTime;

            return commonData;
        }

        #endregion Interface Implementations

        #region Private Methods

        /// <summary>
        /// Order matters here. The event is raised only if the main row update succeeded, and it
        /// uses reportData before reportData is disposed. The side row for the unit system or cover
        /// page is updated afterwards whatever the main result was. Its result does not affect the
        /// return value.
        /// </summary>
        private bool OnSaveExistingReport(IDevExpressReport report)
        {
            var reportData = GetReportData(report);
            bool returnValue = UpdateReport(reportData);
            if (returnValue)
            {
                OnDevExpressReportUpdation?.Invoke(this, GetCommonDataFromReport(reportData));
            }
            reportData.Dispose();
            reportData = null;
            // UpdateReport writes only the PrepareData columns, so CreationTime, CreatedBy and the
            // stored units keep the values written at insert.
            if (report.ReportType == ReportType.Leakq)
            {
                UpdateUnitSystemForReport(report.LeakqUnitSystem, report.Id);
            }
            else if (report.ReportType == ReportType.DevExpress_BASIC_INSULATION)
            {
                UpdateCoverPageVisibilityForReport(report.Id, report.CoverPage);
            }
            return returnValue;
        }

        /// <summary>
        /// The new GUID is assigned to the report itself before GetReportData copies it, so the
        /// caller's report, the main row and the side row all share one id.
        /// </summary>
        private bool OnSaveNewReport(IDevExpressReport report)
        {
            report.Id = Guid.NewGuid().ToString();
            var currentUser = _authProvider.CurrentUser;
            var reportData = GetReportData(report);
            reportData.CreatedBy = currentUser.UserId;
            // For a first save, CreationTime is set equal to the LastModifiedTime that
            // GetReportData just stamped.
            reportData.CreationTime = reportData.LastModifiedTime;

            // Units are written only on insert. Later saves through UpdateReport do not change
            // them.
            reportData.TemperatureUnit = report.TemperatureUnit;
            reportData.LengthUnit = report.LengthUnit;
            
            var returnValue = InsertReport(reportData);
            if (returnValue)
            {
                OnDevExpressReportAddition?.Invoke(this, GetCommonDataFromReport(reportData));
            }
            reportData.Dispose();
            reportData = null;
            // The side row is inserted after the main row using report.Id, which now holds the new
            // GUID; its success does not affect the return value.
            if (report.ReportType == ReportType.Leakq)
            {
                InsertUnitSystemForReport(report.LeakqUnitSystem, report.Id);
            }
            else if (report.ReportType == ReportType.DevExpress_BASIC_INSULATION)
            {
                InsertCoverPageVisibilityForReport(report.Id, report.CoverPage);
            }
            return returnValue;
        }

        /// <summary>
        /// Adds the insert-only columns to the PrepareData set. The temperature unit goes into the
        /// column named TempUnit.
        /// </summary>
        private bool InsertReport(IDevExpressReportData reportData)
        {
            var reportDictData = PrepareData(reportData);
            reportDictData["CreationTime"] = reportData.CreationTime;
            reportDictData["CreatedBy"] = reportData.CreatedBy;
            reportDictData["TempUnit"] = reportData.TemperatureUnit;
            reportDictData["LengthUnit"] = reportData.LengthUnit;

            var rows = _dataAccessLayer.InsertData("DevExpressReports", reportDictData);
            reportDictData = null;
            return rows > 0;
        }

        /// <summary>
        /// The side row gets its own GUID Id and links to the report through ReportId. The unit
        /// system is stored as the serialized text that OpenReport later deserializes.
        /// </summary>
        private bool InsertUnitSystemForReport(UnitSystem unitSystem, string reportId)
        {
            var reportDictData = new Dictionary<string, object>();
            reportDictData["Id"] = Guid.NewGuid().ToString();
            reportDictData["ReportId"] = reportId;
            reportDictData["Content"] = ReportSerializationHelper.SerializeUnitSystems(unitSystem);
            var rows = _dataAccessLayer.InsertData("AcousticReportUnitSystem", reportDictData);
            return rows > 0;
        }

        /// <summary>
        /// Same shape as the unit system row, but it stores the cover-page flag that OpenReport
        /// reads back for basic insulation reports.
        /// </summary>
        private bool InsertCoverPageVisibilityForReport(string reportId ,bool coverPage)
        {
            var reportDictData = new Dictionary<string, object>();
            reportDictData["Id"] = Guid.NewGuid().ToString();
            reportDictData["ReportId"] = reportId;
            reportDictData["CoverPage"] = coverPage;
            var rows = _dataAccessLayer.InsertData("InsulationReportCoverPage", reportDictData);
            return rows > 0;
        }

        /// <summary>
        /// Updates the DevExpressReports row whose Id matches; returns false when no row changed.
        /// </summary>
        private bool UpdateReport(IDevExpressReportData reportData)
        {
            var reportDictData = PrepareData(reportData);
            var rows = _dataAccessLayer.UpdateData("DevExpressReports", reportDictData, "Id", reportData.Id);
            reportDictData = null;
            return rows > 0;
        }

        /// <summary>
        /// Matches rows by ReportId instead of Id, and rewrites only ReportId and Content. If no
        /// side row exists for the report, nothing is changed and the method returns false.
        /// </summary>
        private bool UpdateUnitSystemForReport(UnitSystem unitSystem , string reportId)
        {
            var reportDictData = new Dictionary<string, object>();
            reportDictData["ReportId"] = reportId;
            reportDictData["Content"] = ReportSerializationHelper.SerializeUnitSystems(unitSystem);
            var rows = _dataAccessLayer.UpdateData("AcousticReportUnitSystem", reportDictData,"ReportId" ,reportId);
            return rows > 0;
        }

        /// <summary>
        /// Matches rows by ReportId like UpdateUnitSystemForReport; returns false when no
        /// cover-page row exists for the report.
        /// </summary>
        private bool UpdateCoverPageVisibilityForReport(string reportId, bool coverPage)
        {
            var reportDictData = new Dictionary<string, object>();
            reportDictData["ReportId"] = reportId;
            reportDictData["CoverPage"] = coverPage;
            var rows = _dataAccessLayer.UpdateData("InsulationReportCoverPage", reportDictData, "ReportId" ,reportId);
            return rows > 0;
        }

        /// <summary>
        /// Builds the columns shared by insert and update. ReportType is stored as its integer
        /// value, and ObjectStatus is translated to a status id by the enum mapping service.
        /// </summary>
        private Dictionary<string, object> PrepareData(IDevExpressReportData reportData)
        {
            var dictData = new Dictionary<string, object>();
            dictData["Id"] = reportData.Id;
            dictData["Name"] = reportData.Name;
            dictData["ReportType"] = (int)reportData.ReportType;
            dictData["LastModifiedBy"] = reportData.LastModifiedBy;
            dictData["LastModifiedTime"] = reportData.LastModifiedTime;
            dictData["IsSystemDefault"] = reportData.IsSystemDefault;
            dictData["ObjectStatusId"] = _enumMappingService.GetObjectStatusIdFromObjectStatus(reportData.ObjectStatus);
            dictData["TemplateContent"] = reportData.TemplateContent;
            dictData["MeasurementData"] = reportData.MeasurementData;
            dictData["MetaData"] = reportData.MetaData;
            dictData["ReportContent"] = reportData.ReportContent;
            return dictData;
        }

        /// <summary>
        /// Sets Deleted on the caller's object before mapping it to a status id. The passed object
        /// therefore reads Deleted afterwards, even if the update changes no row.
        /// </summary>
        private Dictionary<string, object> PrepareDeleteReportData(IDevExpressTemplateReportCommonData reportData)
        {
            var dictData = new Dictionary<string, object>();
            reportData.ObjectStatus = ObjectStatus.Deleted;
            dictData["LastModifiedTime"] = DateTime.UtcNow;
            dictData["LastModifiedBy"] = _authProvider.CurrentUser.UserId;
            dictData["ObjectStatusId"] = _enumMappingService.GetObjectStatusIdFromObjectStatus(reportData.ObjectStatus);
            return dictData;
        }

        /// <summary>
        /// Same as PrepareDeleteReportData, but used for template rows. It also marks the passed
        /// template object Deleted.
        /// </summary>
        private Dictionary<string, object> PrepareDeleteTemplateData(IDevExpressTemplateReportCommonData templateData)
        {
            var dictData = new Dictionary<string, object>();
            templateData.ObjectStatus = ObjectStatus.Deleted;
            dictData["LastModifiedTime"] = DateTime.UtcNow;
            dictData["LastModifiedBy"] = _authProvider.CurrentUser.UserId;
            dictData["ObjectStatusId"] = _enumMappingService.GetObjectStatusIdFromObjectStatus(templateData.ObjectStatus);
            return dictData;
        }

        /// <summary>
        /// Stamps the current user and the current UTC time as last modifier and always sets
        /// ObjectStatus to Active. report.Report is serialized twice, once as report content and
        /// once as template content, together with the measurements and field-list metadata.
        /// Callers dispose the returned object once they are finished with it.
        /// </summary>
        private IDevExpressReportData GetReportData(IDevExpressReport report)
        {
            var currentUser = _authProvider.CurrentUser;
            var reportData = new DevExpressReportData();
            var tempDate = DateTime.UtcNow;
            reportData.Id = report.Id;
            reportData.Name = report.Name;
            reportData.IsSystemDefault = report.IsSystemDefault;
            reportData.LastModifiedBy = currentUser.UserId;
            reportData.LastModifiedByEmail = currentUser.Email;
            reportData.LastModifiedTime = tempDate;
            reportData.ReportType = report.ReportType;
            reportData.ObjectStatus = ObjectStatus.Active;

            reportData.ReportContent = ReportSerializationHelper.SerializeReportContent(report.Report);
            reportData.TemplateContent = ReportSerializationHelper.SerializeTemplateContent(report.Report);
            reportData.MeasurementData = ReportSerializationHelper.SerializeMeasurementsData(report.Measurements);
            reportData.MetaData = ReportSerializationHelper.SerializeMetaData(report.FieldListMetadata);

            return reportData;
        }

        #endregion Private Methods
    }
}
