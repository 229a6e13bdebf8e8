using System.Collections.Generic;
using System.IO;
using System.Linq;
using Catel.IoC;
using Catel.Services;
using Xunit;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Default;
using ZenmeRex.Services.DevExpressReports.Interface;
using ZenmeRex.Services.Factory.Interface;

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
            var template = service.FetchDevExpressTemplates().Single(t => t.Name == "BasicThermalImaging");
            Assert.True(service.SaveReport(service.CreateDevExpressReport(new List<string>(), template.Id)));

            var tab = new ReportsSubTabViewModel();
            var report = tab.ReportsCollection.Single();
            Assert.Equal("BasicThermalImaging", report.Name);
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            Ui.Current.OnDialog = vm =>
            {
                var download = (ThermalReportPreviewDownloadViewModel)vm;
                download.DestinationPath = folder;
                download.FileName = "Plant report";
                download.ContinueCommand.Execute(null);
                return true;
            };
            tab.DownloadReport.Execute(report);
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(folder, "Plant report.pdf")));

            Ui.Current.Answer = MessageResult.No;
            tab.DeleteReport.Execute(report);
            Assert.Single(service.FetchActiveReportsForCurrentUser());
            Ui.Current.Answer = MessageResult.Yes;
            tab.DeleteReport.Execute(report);
            Assert.Empty(tab.ReportsCollection);
            Assert.Empty(service.FetchActiveReportsForCurrentUser());
        }
    }
}
