/*
 * Drives report and template jobs through their view models as a signed-in user would. A dialog
 * shown by a command is answered at once by the Ui.Current.OnDialog handler, and a confirmation by
 * Ui.Current.Answer, so both must be set before the command that shows them runs. The first test
 * saves a report through the report service, then lists, exports and deletes it from the reports
 * tab. The second saves and deletes a designer template. The third asks for an archived report as
 * Word, with WaitUi as the message service so it can watch the please-wait overlay, and registers
 * Ui.Current again in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Catel.IoC;
using Catel.Services;
using Xunit;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DevExpressTemplates.DefaultTemplates;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Default;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.DataAccess;
using ZenmeRex.Services.DevExpressReports.Interface;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.Tests
{
    public partial class JobTests
    {
        /// <summary>
        /// The report window (it sets WPF's wait cursor) makes and saves the report through the report service;
        /// the reports tab lists, exports and deletes it.
        /// </summary>
        [Fact]
        public void A_report_made_from_a_template_is_saved_listed_exported_as_pdf_and_deleted_on_confirmation()
        {
            _desktop.SignIn();
            var service = ServiceLocator.Default.ResolveType<IFcServicesFactory>().GetFcService<IDevExpressReportService>();
            // Single fails unless exactly one template carries this name.
            var template = service.FetchDevExpressTemplates().Single(t => t.Name == "BasicThermalImaging");
            // SaveReport's boolean result must be true; at this point the report exists only in
            // the service, and the tab made next is expected to load it.
            Assert.True(service.SaveReport(service.CreateDevExpressReport(new List<string>(), template.Id)));

            // The tab is made after the save so that it loads the report when built; Single
            // requires exactly one report listed for this user.
            var tab = new ReportsSubTabViewModel();
            var report = tab.ReportsCollection.Single();
            Assert.Equal("BasicThermalImaging", report.Name);
            // A fresh random folder under the temp path starts empty, so the export is the only
            // file there and its name cannot clash.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // Called when the tab shows its download dialog: it fills in folder and file name,
            // runs Continue as the user's click would, and returns true as the dialog's result.
            Ui.Current.OnDialog = vm =>
            {
                var download = (ThermalReportPreviewDownloadViewModel)vm;
                download.DestinationPath = folder;
                download.FileName = "Plant report";
                download.ContinueCommand.Execute(null);
                return true;
            };
            tab.DownloadReport.Execute(report);
            // A PDF starts with the %PDF header, so the start of the exported file's text tells
            // its format; the .pdf extension is added to the chosen name.
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(folder, "Plant report.pdf")));

            // With No as the answer the delete is refused and the service still holds the report;
            // the same command with Yes then removes it from both tab and service.
            Ui.Current.Answer = MessageResult.No;
            tab.DeleteReport.Execute(report);
            Assert.Single(service.FetchActiveReportsForCurrentUser());
            Ui.Current.Answer = MessageResult.Yes;
            tab.DeleteReport.Execute(report);
            Assert.Empty(tab.ReportsCollection);
            Assert.Empty(service.FetchActiveReportsForCurrentUser());
        }

        [Fact]
        public void A_template_from_the_designer_is_saved_under_a_name_and_deleted_on_confirmation()
        {
            _desktop.SignIn();
            var templates = new TemplatesSubTabViewModel();
            // The designer starts with a BasicThermalImaging report and the matching report type,
            // which the saved template is later checked to keep.
            var designer = new DevExpressTemplateDesignerViewModel { Report = new BasicThermalImaging(), TemplateReportType = ReportType.DevExpress_BASIC_THERMAL };
            Ui.Current.OnDialog = vm =>
            {
                var save = (ThermalReportPreviewSaveViewModel)vm;
                // Save stays disabled until a name is entered.
                Assert.False(save.SaveCommand.CanExecute(null));
                save.ReportName = "Plant template";
                save.SaveCommand.Execute(null);
                return true;
            };
            designer.SaveCustomTemplate.Execute(null);

            // The templates tab was made before the save, so finding the template here shows that
            // the tab picks up a template saved from the designer.
            var saved = templates.TemplatesCollection.Single(t => t.Name == "Plant template");
            Assert.Equal(ReportType.DevExpress_BASIC_THERMAL, saved.ReportType);
            Ui.Current.Answer = MessageResult.Yes;
            templates.DeleteTemplate.Execute(saved);
            Assert.DoesNotContain(templates.TemplatesCollection, t => t.Name == "Plant template");
        }

        /// <summary>The message service, with the please-wait overlay that blocks the window while it is shown.</summary>
        private sealed class WaitUi : Ui, IApplicationMessageService
        {
            /// <summary>
            /// Listing IApplicationMessageService again maps the interface to these new methods, so
            /// calls through the service set and clear Waiting instead of reaching Ui's empty ones.
            /// </summary>
            public bool Waiting { get; private set; }
            public new void ShowPleaseWaitHelper(string message = "") => Waiting = true;
            public new void HidePleaseWaitHelper() => Waiting = false;
        }

        [Fact]
        public void An_archived_report_without_word_content_asked_for_as_word_is_refused_and_the_wait_ends()
        {
            _desktop.SignIn();
            var id = System.Guid.NewGuid().ToString();
            // The row is written straight through the access controller, and its content is only a
            // PDF header.
            ServiceLocator.Default.ResolveType<IReportAccessController<IReport>>().Insert(new Report
            {
                Id = id, Title = "Plant survey", LastModified = System.DateTime.Now, Content = Encoding.ASCII.GetBytes("%PDF-1.4"),
                TemplateId = _desktop.Database.GetDefaultReportTemplateIdByName("Basic Thermal imaging"),
                ObjectStatusId = ServiceLocator.Default.ResolveType<IEnumMappingService>().GetObjectStatusIdFromObjectStatus(ObjectStatus.Active)
            });
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var ui = new WaitUi();
            // From here messages reach ui, whose Messages and Waiting the assertions read; the
            // finally block registers Ui.Current again even when an assertion fails.
            ServiceLocator.Default.RegisterInstance<IApplicationMessageService>(ui);
            try
            {
                var tab = new ArchivedReportsSubTabViewModel();
                // The archived list is filled in after construction; Until polls for it for up to
                // about ten seconds.
                Ui.Until(() => tab.ReportsCollection != null);
                Ui.Current.OnDialog = vm =>
                {
                    var download = (ThermalReportPreviewDownloadViewModel)vm;
                    download.DestinationPath = folder;
                    download.FileName = "Plant survey";
                    download.SelectedFileFormat = ReportExportOptions.DOCX;
                    download.ContinueCommand.Execute(null);
                    return true;
                };
                // Single requires the inserted report to be the only archived one.
                tab.DownloadReport.Execute(tab.ReportsCollection.Single());
                // Both the error message and the hidden overlay are awaited, as they may come in
                // either order.
                Ui.Until(() => ui.Messages.Count > 0 && !ui.Waiting);

                Assert.Equal(LanguageLookup.GetString("ERROR_DOWNLOAD_DOCX"), ui.Messages.Single());
                Assert.False(ui.Waiting);
                // Nothing is written for the refused export.
                Assert.Empty(Directory.GetFiles(folder));
            }
            finally
            {
                ServiceLocator.Default.RegisterInstance<IApplicationMessageService>(Ui.Current);
            }
        }
    }
}
