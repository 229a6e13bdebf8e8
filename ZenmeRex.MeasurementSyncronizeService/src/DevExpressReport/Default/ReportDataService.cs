/*
 * Fetches report lists from the report service client for the sync code. New reports are paged
 * with the caller's offset and count. Modified reports take their offset and last-modified time
 * from the sync database, and that time is converted to Unix time before the request.
 */
using System;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.MeasurementSyncronizeService.DevExpressReport.Interface;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;

namespace ZenmeRex.MeasurementSyncronizeService.DevExpressReport.Default
{
    public class ReportDataService : IReportDataService
    {
        private readonly IReportServiceClient _reportServiceClient;
        protected readonly IReportSyncDBController _reportSyncDBController;

        public ReportDataService(IReportServiceClient reportServiceclient, IReportSyncDBController reportSyncDBController)
        {
            _reportServiceClient = reportServiceclient;
            _reportSyncDBController = reportSyncDBController;
        }

        public NewReportListAPIResponse GetNewReportsFromService(string orgId, int offset, int count)
        {
            return _reportServiceClient.GetNewReportsFromService(orgId, offset, count);            
        }

        public NewReportListAPIResponse GetModifiedReportsFromService(string orgId, int count)
        {
            int offset = 0;
            // offset starts at 0 and stays 0 unless the controller sets it through the out
            // parameter.
            _reportSyncDBController.GetUpdateModifiedReportOffset(_reportServiceClient.CurrentUserOrganizationId, out offset);
            // Both database lookups are keyed by the client's CurrentUserOrganizationId, not by
            // the orgId argument, which goes only to the service request.
            DateTime lastModifiedDateTime = _reportSyncDBController.GetServiceLastModifiedTime(_reportServiceClient.CurrentUserOrganizationId);
            return _reportServiceClient.GetModifiedReportsFromService(orgId, lastModifiedDateTime.ConvertToUnixUniversalTime(), offset, count);
        }
    }
}
