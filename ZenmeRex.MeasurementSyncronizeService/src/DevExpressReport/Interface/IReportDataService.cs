/*
 * Declares report sync contracts. These fetch new reports by organization with offset and count,
 * and modified ones by count only. An internal wrapper adds a cancel flag and a user-change check
 * to the base wrapper.
 */
#region Using Directives

using ZenmeRex.MeasurementSyncronizeService.Base.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients;

#endregion

namespace ZenmeRex.MeasurementSyncronizeService.DevExpressReport.Interface
{
    public interface IReportDataService
    {
        NewReportListAPIResponse GetNewReportsFromService(string orgId, int offset, int count);
        NewReportListAPIResponse GetModifiedReportsFromService(string orgId, int count);
    }

    internal interface IReportSyncWrapper : IBaseCloudSynchronizeWrapper
    {
        bool RequestCancelOperation { get; set; }
        bool IsCurrentUserChanged();
    }
}
