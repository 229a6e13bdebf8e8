/*
 * Extends the base report-data service with an update for one measurement. The update takes that
 * measurement's id and the same string-keyed dictionary of report view models.
 */
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Utils;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.Services.Base.Interface
{
    public interface IImageMeasurementReportDataGenerationService : IBaseReportDataGenerationService
    {
        void UpdateCurrentPageDataBasedonMeasurementOptions(string measurementId, Dictionary<string, ReportTemplateUtilizationViewModelBase> measurementsData);
    }
}
