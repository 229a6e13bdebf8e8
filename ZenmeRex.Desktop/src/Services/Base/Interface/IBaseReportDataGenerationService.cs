/*
 * Declares a disposable report-data service. Its one method takes a list of measurement detail ids
 * and a dictionary of report view models keyed by string, and returns nothing.
 */
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.Services.Base.Interface
{
    public interface IBaseReportDataGenerationService : IDisposable
    {
        void GetReportData(IList<string> measurementDetailIds, Dictionary<string, ReportTemplateUtilizationViewModelBase> measurementsData);
    }
}
