/*
 * Declares a disposable factory for the DevExpress report view models. It builds the reports,
 * templates and archived-reports sub-tabs, and the data, field, measurement and band-order dialogs
 * for a given IDevExpressReport. It also builds a measurement edit view model, a thermal image
 * selection view model, an image selection manager, and an editing handler bound to an XtraReport.
 */
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.DevExpressReports.Interface;
using System;
using System.Collections.Generic;
using DevExpress.XtraReports.UI;

namespace ZenmeRex.Desktop.Services.DevExpressReports.Interface
{
    public interface IDevExpressReportsViewModelCreator:IDisposable
    {
        IReportsSubTabViewModel CreateReportsSubTabViewModel();
        ITemplatesSubTabViewModel CreateTemplatesSubTabViewModel();
        IArchivedReportsSubTabViewModel CreateArchivedReportsSubTabViewModel();
        IReportDataSelectionViewModel CreateReportDataSelectionViewModel(IDevExpressReport devExpressReport);
        IReportFieldsSelectionViewModel CreateReportFieldsSelectionViewModel(IDevExpressReport devExpressReport);
        IReportMeasurementSelectionViewModel CreateReportMeasurementSelectionViewModel(IDevExpressReport devExpressReport);
        IMeasurementEditViewModel CreateReportMeasurementEditViewModel();
        IReportBandReorderViewModel CreateBandReorderViewModel(IDevExpressReport devExpressReport);
        /// <summary>
        /// Returns the concrete ThermalImageSelectionViewModel class rather than an interface. It
        /// is built from thermal and non-thermal measurement id lists plus a ReportType.
        /// </summary>
        ThermalImageSelectionViewModel CreateThermalImageSelectionViewModel(IList<string> selectedThermalMeasurements,IList<string> selectedNonThermalMeasurements, ReportType reportType);
        IImageSelectionManger CreateImageSelectionManger();
        IDevExpressReportEditingHandler CreateDevExpressReportEditingHandler(XtraReport report);
    }
}
