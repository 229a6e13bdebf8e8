using Catel.IoC;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.DevExpressReport;
using ZenmeRex.CloudSyncronizer.DevExpressReport.Interface;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Settings;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using System.Threading;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;


namespace ZenmeRex.CloudSyncronizer.DevExpressReport.Default
{
    /// <summary>
    /// ReportSyncronizationHandlerFactory contain all handlers for report sync
    /// </summary>
    public class ReportSyncronizationHandlerFactory : IReportSyncronizationHandlerFactory
    {
        private readonly IReportServiceClient _reportServiceClient;

        /// <summary>
        /// Gets database controllor instance.
        /// </summary>
        /// <returns>Database controllor instance</returns>
        private ReportDBController GetDatabaseControllor()
        {
            // A new controller is created for every handler, so the upload and download handlers
            // never share controller state.
            return new ReportDBController();
        }

        /// <summary>
        /// Gets the amazon s3 plugin.
        /// </summary>
        /// <returns>Amazon S3 Plugin instance</returns>
        private IAmazonS3Plugin GetAmazonS3Plugin()
        {
            return this.ResolveType<IAmazonS3Plugin>();
        }

        /// <summary>
        /// Gets the data converter.
        /// </summary>
        /// <returns>data converter instance</returns>
        private IDataConverter GetDataConverter()
        {
            // A new converter is built for each handler, taking the current user email at that
            // moment. A user change after the handler is built is not seen by that handler.
            return new DataConverters(
                this.ResolveType<ISettingsManager>(),
                this.ResolveType<IEnumMappingService>(),
                this.ResolveType<IMeasurementService>(),
                _reportServiceClient.CurrentUserEmail);
        }

        /// <summary>
        /// initialize ReportSyncronizationHandlerFactory
        /// </summary>
        public ReportSyncronizationHandlerFactory(IReportServiceClient zenmeRexClient)
        {
            _reportServiceClient = zenmeRexClient;
        }

        /// <summary>
        /// gets report download handler
        /// </summary>
        /// <param name="cancellationToken">cancellation token</param>
        /// <returns>report download handler</returns>
        ICloudDataDownloadHandler<object, ReportDTO, INonDevExpressReportData> IReportSyncronizationHandlerFactory.GetReportDownloadHandler(CancellationToken cancellationToken)
        {
            // This method is implemented explicitly, so it can be called only through the factory
            // interface and not on the class directly.
            var databaseControllor = GetDatabaseControllor();
            return new ReportDownloadHandler(cancellationToken, _reportServiceClient, databaseControllor, GetDataConverter(), GetAmazonS3Plugin());
        }

        /// <summary>
        /// gets report upload handler
        /// </summary>
        /// <param name="cancellationToken">cancellation token</param>
        /// <returns>report upload handler</returns>
        public ICloudDataUploadHandler<object, INonDevExpressReportData> GetReportUploadHandler(CancellationToken cancellationToken)
        {
            var databaseControllor = GetDatabaseControllor();
            // Unlike the download handler, uploads receive no data converter, only the client, the
            // database and the S3 plugin.
            return new ReportUploadHandler(cancellationToken, _reportServiceClient, databaseControllor, GetAmazonS3Plugin());
        }
    }
}
