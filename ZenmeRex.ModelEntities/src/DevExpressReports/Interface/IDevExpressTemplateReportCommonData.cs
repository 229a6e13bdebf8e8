/*
 * Fields shared by templates and reports: id, name, report type, creation and modification times
 * and users, object status, local data status, and the default and non-DevExpress flags.
 */
using ZenmeRex.ModelEntities.ReportGeneration;

using System;

namespace ZenmeRex.ModelEntities.DevExpressReports.Interface
{
    public interface IDevExpressTemplateReportCommonData
    {
        string Id { get; set; }

        string Name { get; set; }

        ReportType ReportType { get; set; }

        DateTime CreationTime { get; set; }

        string CreatedBy { get; set; }

        DateTime LastModifiedTime { get; set; }

        string LastModifiedBy { get; set; }

        string LastModifiedByEmail { get; set; }

        ObjectStatus ObjectStatus { get; set; }

        bool IsSystemDefault { get; set; }

        /// <summary>
        /// Local sync state, kept apart from ObjectStatus.
        /// </summary>
        LocalDataStatus DataStatus { get; set; }

        bool IsNonDevExpressReport { get; set; }
    }
}
