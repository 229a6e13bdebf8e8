/*
 * Reads DevExpress report templates from the DevExpressTemplates table joined with Users, running
 * each query on a background task. Each public query builds a filter of non-deleted status and the
 * current user's account id. It passes the table names, join expression, column list and ordering
 * to the data access layer, with OnDataAvialable as the callback that walks the reader.
 * OnDataAvialable calls ReadData for each row, which builds a ReportTemplate, unprotects the user
 * name, translates the stored report type into a TemplateType and marks system defaults. A row
 * that throws while being read is logged and left out of the list, and the remaining rows are
 * still read.
 */
using DevExpress.XtraReports.UI;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.Services.Utils;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;

namespace ZenmeRex.Services.DataAccess.Default
{
    /// <summary>
    /// DevExpressTemplateAccessController handles reading of
    /// DevExpress template info in database.
    /// </summary>
    public class DevExpressTemplateAccessController : IDevExpressTemplateAccessController<ITemplate>
    {
        /// <summary>
        /// Columns selected across the join; the trailing numbers give each column's position in
        /// this list.
        /// </summary>
        private static readonly string[] TEMPLATE_COLUMNS = new string[] {
                "DevExpressTemplates.ID",                       // 0
                "DevExpressTemplates.Name" ,                    // 1
                "DevExpressTemplates.ReportType",               // 2
                "DevExpressTemplates.LastModifiedTime",         // 3
                "DevExpressTemplates.LastModifiedBy",           // 4
                "Users.UserName",                               // 5
                "DevExpressTemplates.IsSystemDefault",          // 6
            };

        /// <summary>
        /// Obtained from the database access factory in both constructors rather than passed in.
        /// </summary>
        private readonly IDataAccessLayer _dataAccessLayer;
        private readonly IEnumMappingService _enumMappingService;
        /// <summary>
        /// Supplies the current user id used in both query filters.
        /// </summary>
        protected readonly IApplicationAuthenticationProvider _applicationAuthenticationProvider;
        /// <summary>
        /// Runs the query bodies as tasks; the two-argument constructor uses the shared
        /// AsyncUtilsSingleton.Instance, while the three-argument one accepts a supplied instance.
        /// </summary>
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;

        protected string[] Columns => TEMPLATE_COLUMNS;
        protected string TableName => "DevExpressTemplates";

        /// <summary>
        /// Builds one template from the reader's current row. It returns null when the reader is
        /// null or any read throws, logging a warning in the latter case, so OnDataAvialable skips
        /// that row.
        /// </summary>
        protected ITemplate ReadData(DbDataReader reader)
        {
            try
            {
                if (reader != null)
                {
                    // LastModifiedTime holds a tick count as text; if parsing fails the value
                    // stays 0 and LastModified becomes DateTime.MinValue.
                    long.TryParse(reader.GetString(reader.GetOrdinal("LastModifiedTime")), out var lastModifiedTime);

                    var template = new ReportTemplate
                    {
                        Id = reader.SafelyGetString("Id"),
                        Title = reader.SafelyGetString("Name"),                      
                        LastModifierId = reader.SafelyGetString("LastModifiedBy"),
                        LastModified = new DateTime(lastModifiedTime)
                    };

                    // The joined user name is stored protected and is unprotected only when the
                    // row also has a modifier id.
                    int lastModifiedBryyOrdinal = reader.GetOrdinal("UserName");

                    if (lastModifiedBryyOrdinal != -1 && template.LastModifierId != null)
                    {
                        template.LastModifiedBy = SecurityUtils.Instance.Unprotect(reader.GetString(lastModifiedBryyOrdinal), "", false);
                    }

                    template.Content = reader.SafelyGetByteArray("TemplateContent");
                    // The stored integer is cast to ReportType and then translated, so Type holds
                    // a TemplateType rather than the stored report type.
                    template.Type = GetReportTypeBasedTemplateSelected((ReportType)reader.SafelyGetInt("ReportType"));
                    template.IsDefaultTemplate = reader.SafelyGetBoolean("IsSystemDefault", false);
                    // System default templates show "ZenmeRex" as modifier, replacing any user
                    // name set above.
                    if (template.IsDefaultTemplate )
                        template.LastModifiedBy = "ZenmeRex";
                     
                    // Marks the template as coming from the DevExpress table.
                    template.IsDevExpressTemplate = true;
                    return template;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogWarning("Templates: Problem in reading DataReader", ex);
            }

            return null;
        }
       
        /// <summary>
        /// Maps a stored report type to a template kind. The three documentation types in the first
        /// cases, and any value not listed, yield SpecificRowsAndObjectsTemplate; each of the other
        /// four cases yields the single type shown. For example, PowerQualityReport yields
        /// NetraterTemplate.
        /// </summary>
        private TemplateType GetReportTypeBasedTemplateSelected(ReportType reportType)
        {

            switch (reportType)
            {
                case ReportType.DrmlDocumentation:
                    return TemplateType.SpecificRowsAndObjectsTemplate;
                case ReportType.NetraterDocumentation:
                    return TemplateType.SpecificRowsAndObjectsTemplate;
                case ReportType.PowerQualityDocumentation:
                    return TemplateType.SpecificRowsAndObjectsTemplate;
                case ReportType.OhmCalculationDocumentation:
                    return TemplateType.DrmlTemplate;
                case ReportType.BacTestingDocumentation:
                    return TemplateType.OhmTemplate;
                case ReportType.PowerQualityReport:
                    return TemplateType.NetraterTemplate;
                case ReportType.IRAreaReportDocReport:
                    return TemplateType.IrTemplate;
                default:
                    return TemplateType.SpecificRowsAndObjectsTemplate;
            }
        }

        /// <summary>
        /// Collects every row that ReadData could build into a list. When the reader is null or has
        /// no rows it returns null rather than an empty list, so callers must handle null.
        /// </summary>
        protected IEnumerable<ITemplate> OnDataAvialable(DbDataReader reader)
        {
            if (reader != null && reader.HasRows)
            {
                var workOrders = new List<ITemplate>();

                // Read records till available
                while (reader.Read())
                {
                    var entity = ReadData(reader);
                    if (entity != null)
                    {
                        workOrders.Add(entity);
                    }
                }

                return workOrders;
            }


            return null;
        }

        /// <summary>
        /// Resolves the database access factory through the Catel service locator, so an
        /// IDatabaseAccessFactory must be registered before this is constructed.
        /// </summary>
        public DevExpressTemplateAccessController(IApplicationAuthenticationProvider authenticationProvider, IEnumMappingService mapService)
        {
            _applicationAuthenticationProvider = authenticationProvider;
            _enumMappingService = mapService;

            // use IDatabaseAccessFactory to get it instead of create new one
            IDatabaseAccessFactory factory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = factory.GetDataAccessLayer<IDataAccessLayer>();
            _asyncUtilsSingleton = AsyncUtilsSingleton.Instance;
        }

        public DevExpressTemplateAccessController(IApplicationAuthenticationProvider authenticationProvider, IEnumMappingService mapService, IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            _applicationAuthenticationProvider = authenticationProvider;
            _enumMappingService = mapService;

            // use IDatabaseAccessFactory to get it instead of create new one
            IDatabaseAccessFactory factory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = factory.GetDataAccessLayer<IDataAccessLayer>();
            _asyncUtilsSingleton = asyncUtilsSingleton;
        }

        /// <summary>
        /// Returns the current user's non-deleted templates, newest LastModifiedTime first; the
        /// join expression also matches rows where IsSystemDefault is 1. The task's result is null
        /// when nothing matches.
        /// </summary>
        public Task<IEnumerable<ITemplate>> GetRecordsWithObjScope()
        {
            return _asyncUtilsSingleton.ExecuteAsync<IEnumerable<ITemplate>>(() =>
            {
                IEnumerable<ITemplate> list = null;

                // Conditions are keyed by comparison operator, so each operator can appear only
                // once; adding a second " = " entry would throw ArgumentException when the
                // dictionary is initialized.
                var condition = new Dictionary<string, KeyValuePair<string, object>>
                {
                    {" <> ", new KeyValuePair<string, object>("ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Deleted))},
                    {" = ", new KeyValuePair<string, object>("UserAccountId", _applicationAuthenticationProvider.CurrentUser.UserId)}
                };

                string[] cols = Columns;

                list = _dataAccessLayer.RetriveDataFromMultipleTables
                    (TableName, "Users", 
                    "DevExpressTemplates.LastModifiedBy = Users.UserAccountId OR DevExpressTemplates.IsSystemDefault=1", 
                    cols, 
                    condition, 
                    OnDataAvialable,
                    " ORDER BY LastModifiedTime DESC ");


                return list;
            });
        }

        /// <summary>
        /// Runs the same query as GetRecordsWithObjScope, but the join expression is only
        /// IsSystemDefault=1, so it targets system default templates under the same status and user
        /// filter.
        /// </summary>
        public Task<IEnumerable<ITemplate>> GetDefaultRecordsWithObjScope()
        {
            return _asyncUtilsSingleton.ExecuteAsync<IEnumerable<ITemplate>>(() =>
            {
                IEnumerable<ITemplate> list = null;

                var condition = new Dictionary<string, KeyValuePair<string, object>>
                {
                    {" <> ", new KeyValuePair<string, object>("ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Deleted))},
                    {" = ", new KeyValuePair<string, object>("UserAccountId", _applicationAuthenticationProvider.CurrentUser.UserId)}
                };

                string[] cols = Columns;

                list = _dataAccessLayer.RetriveDataFromMultipleTables
                    (TableName, "Users",
                    "DevExpressTemplates.IsSystemDefault=1" ,
                    cols,
                    condition,
                    OnDataAvialable,
                    " ORDER BY LastModifiedTime DESC ");


                return list;
            });
        }
    }
}
