/*
 * A report component linked by report id, with a component type id, status id, enable flag,
 * settings string, and creation and modification dates.
 */
using System;

namespace ZenmeRex.ModelEntities.DevExpressReports.Interface
{
    public interface IReportComponentData
    {
        string ReportComponentId { get; set; }

        string ReportId { get; set; }

        string ReportCompTypeId { get; set; }

        string ObjectStatusId { get; set; }

        bool EnableReportComp { get; set; }

        string ReportCompSettings { get; set; }

        DateTime CreatedDate { get; set; }

        DateTime ModifiedDate { get; set; }
    }
}
