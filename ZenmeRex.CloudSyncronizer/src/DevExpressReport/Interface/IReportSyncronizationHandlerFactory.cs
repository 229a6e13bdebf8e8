using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.Services.WebApiClients;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.DevExpressReport.Interface
{
    /// <summary>
    /// This Interface will Abstract the Creation of Report Synchronization Handlers
    /// </summary>
    public interface IReportSyncronizationHandlerFactory
    {
        /// <summary>
        /// This Method will Return the Report upload Handler
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token</param>
        /// <returns>Returns an Instance of Report upload Handler</returns>
        ICloudDataUploadHandler<object, INonDevExpressReportData> GetReportUploadHandler(CancellationToken cancellationToken);

        /// <summary>
        /// This Method will Return the Report download Handler
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token</param>
        /// <returns>Returns an Instance of Report download Handler</returns>
        ICloudDataDownloadHandler<object, ReportDTO, INonDevExpressReportData> GetReportDownloadHandler(CancellationToken cancellationToken);
    }
}
