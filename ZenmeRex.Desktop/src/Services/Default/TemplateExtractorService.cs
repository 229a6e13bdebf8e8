/*
 * Builds a report template from a set of page view models. Each view model supplies its page
 * entity, and the page is placed into one AdvanceReportBasic according to its concrete type. The
 * result is either returned as is or serialized to a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.ModelEntities.ReportGeneration;


namespace ZenmeRex.Desktop.Services.Default
{
    /* Interpret page canvases viewmodels and convert to template entities */
    public class TemplateExtractorService : ITemplateExtractorService
    {
        #region Instance Methods

        //Get Existing Template
        private AdvanceReportBasic GetExistingTemplate(IEnumerable<IWidgetStyleInfo<ReportPageBase>> viewModels)
        {
            // Null or empty input throws ArgumentException before any object is built.
            if (viewModels == null || !viewModels.Any())
                throw new ArgumentException("Invalid Arguments");

            var reportBasic = new AdvanceReportBasic();
            reportBasic.Version = "1.0";
            // A new GUID on every call gives each generated template its own id.
            reportBasic.Id = Guid.NewGuid().ToString();
            // The appendix list must exist before the loop, because appendix pages are appended
            // rather than assigned.
            reportBasic.AppendixPages = new List<ReportPageBase>();
            foreach (var viewModel in viewModels)
            {
                var page = viewModel.GetWidgetInfo();
                AssignCorrospondingValue(reportBasic, page);
            }

            return reportBasic;
        }

        //Assign Corresponding Values
        private void AssignCorrospondingValue(AdvanceReportBasic reportBasic, ReportPageBase page)
        {
            if (page != null && reportBasic != null)
            {
                // The single-page slots are overwritten, so the last page of each type wins; null
                // pages and pages of any other type are dropped.
                if (page is AdvanceReportCoverPage)
                    reportBasic.CoverPage = page as AdvanceReportCoverPage;
                else if (page is AdvanceReportSummary)
                    reportBasic.Summary = page as AdvanceReportSummary;
                else if (page is AdvanceReportTOC)
                    reportBasic.TableOfContents = page as AdvanceReportTOC;
                else if (page is AdvanceReportMeasurement)
                    reportBasic.Measurments = page as AdvanceReportMeasurement;
                else if (page is AdvancedReportAppendix)
                    reportBasic.AppendixPages.Add(page);
            }
        }

        public string GenerateTemplate(IEnumerable<IWidgetStyleInfo<ReportPageBase>> viewModels)
        {
            var reportBasic = GetExistingTemplate(viewModels);

            return Serialize(reportBasic);
        }

        public AdvanceReportBasic GenerateCompositeTemplate(IEnumerable<IWidgetStyleInfo<ReportPageBase>> viewModels)
        {
            return GetExistingTemplate(viewModels);
        }

        public string Serialize<T>(T data) where T : new()
        {
            // typeof(T) is the static type the caller supplied, not the runtime type of data.
            return new SerializationHelper().SaveAsString(typeof(T), data);
        }
        #endregion
    }
}
