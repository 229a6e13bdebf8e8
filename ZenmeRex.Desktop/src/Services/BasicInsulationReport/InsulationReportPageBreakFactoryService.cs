/*
 * Builds preview pages for the insulation report. PrepareReportPages puts every report view model
 * on one page that cannot be selected. AddToReportPages registers each extra table under a new
 * GUID key, then makes one page per entry in the child-page dictionary and puts a bold signature
 * line on the last page. Child pages need no separate preparation here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ZenmeRex.Desktop.Services.Base;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.Report_Generation;

namespace ZenmeRex.Desktop.Services.BasicInsulationReport
{
    public class InsulationReportPageBreakFactoryService : BaseReportPageBreakFactoryService
    {
        #region Overrides
        protected override void PrepareReportPages()
        {
            ThermalReportPreviewMeasurementDataViewModel reportPage = new ThermalReportPreviewMeasurementDataViewModel(string.Empty)
            {
                ViewModels = new ObservableCollection<ReportTemplateUtilizationViewModelBase>(_reportData?.Values.ToList()),
                Id = _id,
                IsAllowToSelect = false
            };

            _reportPages.Add(reportPage);
        }

        protected override void PrepareReportChildPages()
        {
        }
        #endregion

        #region Public Methods
        public void AddToReportPages(List<EeveeReportTestResusltsTableViewModel> list)
        {
            // Each entry gets a fresh GUID key, so a table object passed twice gets two entries
            // and two pages.
            foreach (var item in list)
            {
                _thermalReportChildCurrentPageMeasurementViewModelData.Add(Guid.NewGuid().ToString(), item);
            }

            //Add the data to the each page.
            for (int page = 0; page < _thermalReportChildCurrentPageMeasurementViewModelData.Count; page++)
            {
                ThermalReportPreviewMeasurementDataViewModel reportPage = new ThermalReportPreviewMeasurementDataViewModel(string.Empty)
                {
                    IsAllowToSelect = false,
                    ViewModels = new ObservableCollection<ReportTemplateUtilizationViewModelBase>()
                };

                // Example: three entries give pages 0 to 2, and only page 2 gets the signature
                // text, which is added ahead of its table.
                if (page == _thermalReportChildCurrentPageMeasurementViewModelData.Count - 1)
                {
                    var signatureText = new ReportTextViewModel
                    {
                        DisplatText = "Signature...............................................................",
                        Height = 28,
                        Width = 500,
                        X = 20,
                        Y = 760,
                        TextFontSize = 12,
                        TextFontWeight = FontWeights.Bold
                    };
                    reportPage.ViewModels.Add(signatureText);
                }

                reportPage.ViewModels.Add(
                        _thermalReportChildCurrentPageMeasurementViewModelData.ElementAt(
                            page).Value);

                _reportPages.Add(reportPage);
            }
        }
        #endregion
    }
}
