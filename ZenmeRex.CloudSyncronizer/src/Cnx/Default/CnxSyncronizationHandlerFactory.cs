/*
 * Factory that builds CNX-specific sync handlers on top of the shared handler factory. It keeps
 * the CNX service client it was given and builds the series-reading download handler from it. That
 * handler also gets a fresh database controller and the converter and S3 plugin supplied by the
 * base factory.
 */
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.CloudSyncronizer.Base.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.Cnx;
using ZenmeRex.CloudSyncronizer.Cnx.Default;
using ZenmeRex.CloudSyncronizer.Cnx.Interface;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.Cnx.Default
{
    public class CnxSyncronizationHandlerFactory : BaseSyncronizationHandlerFactory, ICnxSyncronizationHandlerFactory
    {
        /// <summary>
        /// Kept separately from the base so the client stays typed as ICnxZenmeRexServiceClient
        /// when it is passed to the CNX handler.
        /// </summary>
        private readonly ICnxZenmeRexServiceClient _cnxZenmeRexServiceClient;

        private CnxSeriesReadingDBController GetCnxSeriesReadingDbControllor() {
            // Returns a new controller on each call, so each handler gets its own instance and its
            // own data access layer.
            return new CnxSeriesReadingDBController();
        }

        public CnxSyncronizationHandlerFactory(ICnxZenmeRexServiceClient cnxZenmeRexServiceClient):base(cnxZenmeRexServiceClient) {
            _cnxZenmeRexServiceClient = cnxZenmeRexServiceClient;
        }

        public ICloudDataDownloadHandler<object, MeasurementDetailDto, ISeriesReadingComplexData> GetCnxSeriesReadingDownloadHandler(CancellationToken cancellationToken) {
            // Every call builds a new handler bound to the given cancellation token; handlers are
            // not cached or shared.
            return new CnxSeriesReadingDownloadHandler(cancellationToken, _cnxZenmeRexServiceClient, GetCnxSeriesReadingDbControllor(), GetDataConverter(), GetAmazonS3Plugin());
        }
    }

   
}
