/*
 * Factory for the view models and helpers used by the DevExpress report screens. Every method
 * constructs and returns a new instance, so callers never share one. Methods that take an
 * IDevExpressReport pass it straight to the constructor, which ties the created view model to that
 * report. The creator holds no state, which is why Dispose is empty.
 */
using ZenmeRex.Desktop.Services.DevExpressReports.Interface;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.DevExpressReports;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Default;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;
using ZenmeRex.Desktop.ViewModels.Report_Generation.ReportMeasurementSelection;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.Services.DevExpressReports.Interface;
using System.Collections.Generic;
using CustomReportsTemplates = ZenmeRex.Desktop.ViewModels.DevExpressReports.Default;

namespace ZenmeRex.Desktop.Services.DevExpressReports.Default
{
    public class DevExpressReportsViewModelCreator : IDevExpressReportsViewModelCreator
    {
        public IReportsSubTabViewModel CreateReportsSubTabViewModel()
        {
            return new CustomReportsTemplates.ReportsSubTabViewModel();
        }

        public ITemplatesSubTabViewModel CreateTemplatesSubTabViewModel()
        {
            return new CustomReportsTemplates.TemplatesSubTabViewModel();
        }

        public IReportDataSelectionViewModel CreateReportDataSelectionViewModel(IDevExpressReport devExpressReport)
        {
            return new CustomReportsTemplates.ReportDataSelectionViewModel(devExpressReport);
        }

        public IArchivedReportsSubTabViewModel CreateArchivedReportsSubTabViewModel()
        {
            return new CustomReportsTemplates.ArchivedReportsSubTabViewModel();
        }
        
        public IReportFieldsSelectionViewModel CreateReportFieldsSelectionViewModel(IDevExpressReport devExpressReport)
        {
            return new CustomReportsTemplates.ReportFieldsSelectionViewModel(devExpressReport);
        }

        public IReportMeasurementSelectionViewModel CreateReportMeasurementSelectionViewModel(IDevExpressReport devExpressReport)
        {
            return new CustomReportsTemplates.ReportMeasurementSelectionViewModel(devExpressReport);
        }

        public IMeasurementEditViewModel CreateReportMeasurementEditViewModel()
        {
            return new CustomReportsTemplates.MeasurementEditViewModel();
        }

        public IReportBandReorderViewModel CreateBandReorderViewModel(IDevExpressReport devExpressReport)
        {
            return new CustomReportsTemplates.ReportBandReorderViewModel(devExpressReport);
        }

        /// <summary>
        /// Both measurement lists and the report type are passed unchanged to the new selection
        /// view model.
        /// </summary>
        public ThermalImageSelectionViewModel CreateThermalImageSelectionViewModel(IList<string> selectedThermalMeasurements, IList<string> selectedNonThermalMeasurements, ReportType reportType)
        {
            return new ThermalImageSelectionViewModel(selectedThermalMeasurements, selectedNonThermalMeasurements, reportType);
        }

        /// <summary>
        /// Each call returns a separate manager, so selection state is not shared between callers.
        /// </summary>
        public IImageSelectionManger CreateImageSelectionManger()
        {
            return new ImageSelectionManger();
        }

        /// <summary>
        /// The handler is bound to the given XtraReport instance passed in by the caller.
        /// </summary>
        public IDevExpressReportEditingHandler CreateDevExpressReportEditingHandler(DevExpress.XtraReports.UI.XtraReport report)
        {
            return new DevExpressReportEditingHandler(report);
        }

        /// <summary>
        /// Nothing to release, because the factory keeps no fields.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
