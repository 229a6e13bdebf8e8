/*
 * Builds the built-in DevExpress report templates for seven report types. Each template is a fresh
 * IDevExpressTemplateData holding a serialized report layout, serialized default parameter
 * metadata and fixed audit fields. Every per-type builder follows the same steps:
 * FillTemplateContents sets the id, version and audit data; a report instance is created and
 * serialized; default checked parameters come from the parser reached through this class's own
 * GetService; and the report is then disposed. The enum mapping service is resolved in the
 * constructor, while the parser is created on first request and reused after that.
 */
namespace ZenmeRex.DevExpressTemplates.Data
{
    using CommonServices.EnumMapping;
    using DefaultTemplates;
    using ModelEntities;
    using ModelEntities.DevExpressReports;
    using ModelEntities.DevExpressReports.Interface;
    using ModelEntities.ReportGeneration;
    using ParameterParser.Interface;
    using SerializationHelper;
    using System;
    using System.Collections.Generic;
    using Catel.IoC;
    using DevExpress.Data.Utils;
    using DevExpress.XtraReports.UI;

    /// <summary>
    /// Class DevExpressSystemDefaultTemplates.
    ///     Provide XML system default report templates of DevExpress report (mostly for initialization)
    /// </summary>
    public class DevExpressSystemDefaultTemplates : IDisposable, IServiceProvider
    {
        /// <summary>
        /// Version stamped on each built template, for example 0.0.29 for BASIC_THERMAL. Every
        /// report type built here needs an entry, because FillTemplateContents and
        /// GetSystemDefaultReportVersion use the indexer, which throws KeyNotFoundException for a
        /// missing key.
        /// </summary>
        private readonly IDictionary<ReportType, Version> _reportVersions = new Dictionary<ReportType, Version>
        {
            { ReportType.DevExpress_BASIC_THERMAL, new Version("0.0.29") },
            { ReportType.DevExpress_BASIC_NON_THERMAL, new Version("0.0.12") },
            { ReportType.DevExpress_BASIC_ACOUSTIC, new Version("0.0.30") },
            { ReportType.DevExpress_BASIC_INSULATION, new Version("0.0.13") },
            { ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC, new Version("0.0.15") },
            { ReportType.DevExpress_BASIC_ELECTROMECHANICAL, new Version("0.0.12") },
            { ReportType.DevExpress_COMPARISON_REPORT, new Version("0.0.14") }
        };

        /// <summary>
        /// This initializer can refer to the constants declared below because const values are
        /// fixed at compile time, unlike instance field initializers, which run in textual order.
        /// </summary>
        private readonly Dictionary<ReportType, string> _devExpressTemplateNames = new Dictionary<ReportType, string>
        {
            {ReportType.DevExpress_BASIC_THERMAL, BasicThermalImaging },
            {ReportType.DevExpress_BASIC_NON_THERMAL, BasicNonThermalImaging },
            {ReportType.DevExpress_BASIC_ACOUSTIC, BasicAcoustic },
            {ReportType.DevExpress_BASIC_INSULATION, BasicInsulation },
            {ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC, BasicBuildingDiagnostic },
            {ReportType.DevExpress_BASIC_ELECTROMECHANICAL, BasicElectromechanical },
            {ReportType.DevExpress_COMPARISON_REPORT, ComparisonReport }
        };

        /// <summary>
        /// These strings serve both as the values in DevExpressTemplateNames and as the Name given
        /// to each report before it is serialized.
        /// </summary>
        private const string BasicThermalImaging = "BasicThermalImaging";

        private const string BasicAcoustic = "BasicAcoustic";

        private const string BasicNonThermalImaging = "BasicNonThermalImaging";

        private const string BasicInsulation = "BasicInsulation";

        private const string BasicBuildingDiagnostic = "BasicBuildingDiagnostic";

        private const string BasicElectromechanical = "BasicElectromechanical";

        private const string ComparisonReport = "ComparisonReport";

        /// <summary>
        /// Resolved once in the constructor and used by FillTemplateContents to set each template's
        /// Id.
        /// </summary>
        private IEnumMappingService _enumMappingService;

        /// <summary>
        /// Null until GetService is first asked for the parser; after that the same instance is
        /// kept for the life of this object.
        /// </summary>
        private ITemplateParametersParser _templateParametersParser;

        #region Methods

        /// <summary>
        /// Get the template of BasicThermalImagingReport of DevExpress.
        /// </summary>
        /// <returns>DevExpress Instance of ThermalImagingReport System Default</returns>
        private IDevExpressTemplateData GetBasicThermalImagingTemplate()
        {
            IDevExpressTemplateData template = new DevExpressTemplateData();
            // FillTemplateContents runs first, so a report type missing from the version table
            // fails before any report object is created.
            FillTemplateContents(template, ReportType.DevExpress_BASIC_THERMAL);

            // Name is set before serialization so the stored layout carries it, and template.Name
            // is then read back from the report so the two stay equal.
            XtraReport xtraReport = new BasicThermalImaging {Name = BasicThermalImaging};
            template.TemplateContent = ReportSerializationHelper.SerializeTemplateContent(xtraReport);
            template.Name = xtraReport.Name;

            // Resolved through this object's own IServiceProvider implementation, which builds the
            // parser the first time it is requested.
            IDictionary<string, string[]> paramList = this.GetService<ITemplateParametersParser>().GetDefaultCheckedParameters(ReportType.DevExpress_BASIC_THERMAL);
            template.MetaData = ReportSerializationHelper.SerializeMetaData(paramList);

            // The report object is needed only to produce the serialized content, so it is
            // disposed once both Name and content have been read from it.
            xtraReport.Dispose();
            return template;
        }

        /// <summary>
        /// Gets the basic non thermal imaging template.
        /// </summary>
        /// <returns>BasicNonThermalImaging Report Template</returns>
        private IDevExpressTemplateData GetBasicNonThermalImagingTemplate()
        {
            IDevExpressTemplateData template = new DevExpressTemplateData();
            FillTemplateContents(template, ReportType.DevExpress_BASIC_NON_THERMAL);

            XtraReport xtraReport = new BasicNonThermalImaging { Name = BasicNonThermalImaging };
            template.TemplateContent = ReportSerializationHelper.SerializeTemplateContent(xtraReport);
            template.Name = xtraReport.Name;

            IDictionary<string, string[]> paramList = this.GetService<ITemplateParametersParser>().GetDefaultCheckedParameters(ReportType.DevExpress_BASIC_NON_THERMAL);
            template.MetaData = ReportSerializationHelper.SerializeMetaData(paramList);

            xtraReport.Dispose();
            return template;
        }

        /// <summary>
        /// Gets the acoustic template.
        /// </summary>
        /// <returns>BasicAcousticReport Template</returns>
        private IDevExpressTemplateData GetAcousticTemplate()
        {
            IDevExpressTemplateData template = new DevExpressTemplateData();
            FillTemplateContents(template, ReportType.DevExpress_BASIC_ACOUSTIC);

            XtraReport xtraReport = new BasicAcoustic { Name = BasicAcoustic };
            template.TemplateContent = ReportSerializationHelper.SerializeTemplateContent(xtraReport);
            template.Name = xtraReport.Name;

            IDictionary<string, string[]> paramList = this.GetService<ITemplateParametersParser>().GetDefaultCheckedParameters(ReportType.DevExpress_BASIC_ACOUSTIC);
            template.MetaData = ReportSerializationHelper.SerializeMetaData(paramList);

            xtraReport.Dispose();
            return template;
        }

        /// <summary>
        /// Gets the insulation template.
        /// </summary>
        /// <returns>BasicInsulationReport Template</returns>
        private IDevExpressTemplateData GetInsulationTemplate()
        {
            IDevExpressTemplateData template = new DevExpressTemplateData();
            FillTemplateContents(template, ReportType.DevExpress_BASIC_INSULATION);

            XtraReport xtraReport = new BasicInsulation { Name = BasicInsulation };
            template.TemplateContent = ReportSerializationHelper.SerializeTemplateContent(xtraReport);
            template.Name = xtraReport.Name;

            IDictionary<string, string[]> paramList = this.GetService<ITemplateParametersParser>().GetDefaultCheckedParameters(ReportType.DevExpress_BASIC_INSULATION);
            template.MetaData = ReportSerializationHelper.SerializeMetaData(paramList);

            xtraReport.Dispose();
            return template;
        }

        /// <summary>
        /// Gets the building diagnostic template.
        /// </summary>
        /// <returns>BasicBuildingDiagnosticReport Template</returns>
        private IDevExpressTemplateData GetBuildingDiagnosticTemplate()
        {
            IDevExpressTemplateData template = new DevExpressTemplateData();
            FillTemplateContents(template, ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC);

            XtraReport xtraReport = new BasicBuildingDiagnostic { Name = BasicBuildingDiagnostic };
            template.TemplateContent = ReportSerializationHelper.SerializeTemplateContent(xtraReport);
            template.Name = xtraReport.Name;

            IDictionary<string, string[]> paramList = this.GetService<ITemplateParametersParser>().GetDefaultCheckedParameters(ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC);
            template.MetaData = ReportSerializationHelper.SerializeMetaData(paramList);

            xtraReport.Dispose();
            return template;
        }

        /// <summary>
        /// Gets the electromechanical template.
        /// </summary>
        /// <returns>BasicElectromechanicalReport Template</returns>
        private IDevExpressTemplateData GetElectromechanicalTemplate()
        {
            IDevExpressTemplateData template = new DevExpressTemplateData();
            FillTemplateContents(template, ReportType.DevExpress_BASIC_ELECTROMECHANICAL);

            XtraReport xtraReport = new BasicElectromechanical { Name = BasicElectromechanical };
            template.TemplateContent = ReportSerializationHelper.SerializeTemplateContent(xtraReport);
            template.Name = xtraReport.Name;

            IDictionary<string, string[]> paramList = this.GetService<ITemplateParametersParser>().GetDefaultCheckedParameters(ReportType.DevExpress_BASIC_ELECTROMECHANICAL);
            template.MetaData = ReportSerializationHelper.SerializeMetaData(paramList);

            xtraReport.Dispose();
            return template;
        }

        /// <summary>
        /// Gets the comparison report template.
        /// </summary>
        /// <returns>ComparisonReport Template</returns>
        private IDevExpressTemplateData GetComparisonReportTemplate()
        {
            IDevExpressTemplateData template = new DevExpressTemplateData();
            FillTemplateContents(template, ReportType.DevExpress_COMPARISON_REPORT);

            // The report class differs from the stored name here: a NewComparisonReport instance
            // is saved under the name ComparisonReport, which is the value DevExpressTemplateNames
            // lists for this type.
            XtraReport xtraReport = new NewComparisonReport { Name = ComparisonReport };
            template.TemplateContent = ReportSerializationHelper.SerializeTemplateContent(xtraReport);
            template.Name = xtraReport.Name;

            IDictionary<string, string[]> paramList = this.GetService<ITemplateParametersParser>().GetDefaultCheckedParameters(ReportType.DevExpress_COMPARISON_REPORT);
            template.MetaData = ReportSerializationHelper.SerializeMetaData(paramList);

            xtraReport.Dispose();
            return template;
        }

        /// <summary>
        /// Fills the template contents.
        /// </summary>
        /// <param name="tempalte">The tempalte.</param>
        /// <param name="reportType">Type of the report.</param>
        private void FillTemplateContents(IDevExpressTemplateData tempalte, ReportType reportType)
        {
            // A single UTC timestamp is used for both creation and modification, so the two values
            // are equal on a freshly built template.
            var now = DateTime.UtcNow;
            // The Id comes from the enum mapping service for this report type rather than being
            // generated here.
            tempalte.Id = _enumMappingService.GetDefaultReportId(reportType);
            tempalte.IsSystemDefault = true;
            // The same fixed identifier string is written to both LastModifiedBy and CreatedBy on
            // every system default template.
            tempalte.LastModifiedBy = "56E1E198-7E1D-4545-9A45-7BA7E024984A";
            tempalte.LastModifiedTime = now;
            tempalte.CreatedBy = "56E1E198-7E1D-4545-9A45-7BA7E024984A";
            tempalte.CreationTime = now;
            tempalte.ObjectStatus = ObjectStatus.Active;
            tempalte.ReportType = reportType;
            // Throws KeyNotFoundException if reportType has no entry in _reportVersions.
            tempalte.Version = _reportVersions[reportType];
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the DevExpress template names, use in generate report for filter dataset in Layout Editor Window
        /// </summary>
        /// <value>DevExpress template names.</value>
        public Dictionary<ReportType, string> DevExpressTemplateNames => this._devExpressTemplateNames;

        #endregion Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="DevExpressSystemDefaultTemplates" /> class.
        /// </summary>
        public DevExpressSystemDefaultTemplates()
        {
            // Resolved from Catel's default service locator; FillTemplateContents relies on it for
            // every template, so it must be registered there before this class is constructed.
            _enumMappingService = ServiceLocator.Default.ResolveType<IEnumMappingService>();
        }

        /// <summary>
        /// Gets all system default templates.
        /// </summary>
        /// <returns>System Default DevExpress Reports Templates</returns>
        public IList<IDevExpressTemplateData> GetAllSystemDefaultTemplates()
        {
            // Every call rebuilds all seven templates from scratch, so each one gets a new
            // timestamp. The list order is fixed: thermal, non-thermal, acoustic, insulation,
            // building diagnostic, electromechanical, comparison.
            List<IDevExpressTemplateData> templateList = new List<IDevExpressTemplateData>();

            templateList.Add(this.GetBasicThermalImagingTemplate());
            templateList.Add(this.GetBasicNonThermalImagingTemplate());
            templateList.Add(this.GetAcousticTemplate());
            templateList.Add(this.GetInsulationTemplate());
            templateList.Add(this.GetBuildingDiagnosticTemplate());
            templateList.Add(this.GetElectromechanicalTemplate());
            templateList.Add(this.GetComparisonReportTemplate());
            return templateList;
        }

        /// <summary>
        /// Get DevExpress Template Data from reportType
        /// </summary>
        /// <param name="reportType"></param>
        /// <returns></returns>
        public IDevExpressTemplateData GetSystemDefaultTemplate(ReportType reportType)
        {
            // Stays null for any report type not listed, because the default branch assigns
            // nothing; callers get null rather than an exception for such types.
            IDevExpressTemplateData template = null;
            switch (reportType)
            {
                case ReportType.DevExpress_BASIC_THERMAL:
                    template = GetBasicThermalImagingTemplate();
                    break;
                case ReportType.DevExpress_BASIC_NON_THERMAL:
                    template = GetBasicNonThermalImagingTemplate();
                    break;
                case ReportType.DevExpress_BASIC_ACOUSTIC:
                    template = GetAcousticTemplate();
                    break;
                case ReportType.DevExpress_BASIC_INSULATION:
                    template = GetInsulationTemplate();
                    break;
                case ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC:
                    template = GetBuildingDiagnosticTemplate();
                    break;
                case ReportType.DevExpress_BASIC_ELECTROMECHANICAL:
                    template = GetElectromechanicalTemplate();
                    break;
                case ReportType.DevExpress_COMPARISON_REPORT:
                    template = GetComparisonReportTemplate();
                    break;
                default:
                    break;
            }

            return template;
        }

        public Version GetSystemDefaultReportVersion(ReportType reportType)
        {
            // Throws KeyNotFoundException for report types missing from the version table, unlike
            // GetSystemDefaultTemplate, which returns null for types it does not handle.
            return this._reportVersions[reportType];
        }

        public IDictionary<ReportType, Version> GetSystemDefaultTemplateVersions()
        {
            // Returns the same dictionary instance that the builders read, not a copy, so changes
            // made through it also change the Version that later templates receive.
            return this._reportVersions;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
        }


        #region Implementation of IServiceProvider

        /// <summary>
        /// Only ITemplateParametersParser is supplied; any other service type returns null. The
        /// parser is built by TemplateParametersParserCreator on the first request, and the same
        /// instance is returned afterwards.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(ITemplateParametersParser))
            {
                return _templateParametersParser ?? (_templateParametersParser = (new TemplateParametersParserCreator()).CreateTemplateParametersParser());
            }

            return null;
        }

        #endregion Implementation of IServiceProvider
    }
}
