/*
 * Extends the base service client with paged fetches of new or modified reports for an
 * organization id, plus deleting a report by id.
 */
using ZenmeRex.ModelEntities.Membership;

namespace ZenmeRex.Services.WebApiClients
{
    public interface IReportServiceClient : IBaseZenmeRexServiceClient
    {
        NewReportListAPIResponse GetNewReportsFromService(string orgId, int offset, int count);
        NewReportListAPIResponse GetModifiedReportsFromService(string orgId, long isModifiedSinceTime, int offset, int count);
        DeleteDto DeleteReportInService(string reportId);
    }
}
