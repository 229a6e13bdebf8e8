/*
 * Base metadata shared by templates and report entries: id, name, report type, creation and
 * modification stamps, object status, system-default flag and local data status.
 * IsNonDevExpressReport is a plain flag set by callers; nothing here ties it to the runtime type.
 */
using System;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.ReportGeneration;

namespace ZenmeRex.ModelEntities.DevExpressReports
{
    public class DevExpressTemplateReportCommonData: IDevExpressTemplateReportCommonData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public ReportType ReportType { get; set; }
        public DateTime CreationTime { get; set; }
        public string CreatedBy { get; set; }
        public DateTime LastModifiedTime { get; set; }
        public string LastModifiedBy { get; set; }
        public string LastModifiedByEmail { get; set; }
        public ObjectStatus ObjectStatus { get; set; }
        public bool IsSystemDefault { get; set; }
        public LocalDataStatus DataStatus { get; set; }
        public bool IsNonDevExpressReport { get; set; }
    }
}
