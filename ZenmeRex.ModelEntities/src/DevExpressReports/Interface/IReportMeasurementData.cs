/*
 * Links a report to a measurement group, with a status id, a nullable sort order, and creation and
 * modification dates.
 */
using System;

namespace ZenmeRex.ModelEntities.DevExpressReports.Interface
{
    public interface IReportMeasurementData
    {
        string ReportMeasurementId { get; set; }

        string ReportId { get; set; }

        string MeasurementGroupId { get; set; }

        string ObjectStatusId { get; set; }

        int? SortOrder { get; set; }

        DateTime CreatedDate { get; set; }

        DateTime ModifiedDate { get; set; }
    }
}
