/*
 * Creates the Cnx download and upload handlers. Each new handler gets the caller's cancellation
 * token, the database controller and data converter from the base factory, and the Cnx service
 * client this factory was built with. The same client is also given to the base constructor, so
 * the factory and its handlers use one service client.
 */
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Cnx.Interface;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.Services.WebApiClients;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Cnx.Default
{
    /// <summary>
    /// Cnx Handler Factory class
    /// </summary>
    public class CnxHandlerFactory : BaseHandlerFactory, ICnxHandlerFactory
    {
        /// <summary>
        /// Set once in the constructor and passed unchanged to every handler this factory creates.
        /// </summary>
        private ICnxZenmeRexServiceClient _cnxZenmeRexServiceClient;

        /// <summary>
        /// Called on dispose
        /// </summary>
        protected override void OnDispose()
        {

        }

        /// <summary>
        /// Create download handler
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        protected override IBaseDownloadHandler OnCreateDownloadHandler(CancellationToken cancellationToken)
        {
            // Download and upload handlers are built with the same four arguments and differ only
            // in handler type, so a change to those arguments has to be made in both places.
            return new CnxDownloadHandler(cancellationToken, GetDatabaseControllor(), GetDataConverter(), _cnxZenmeRexServiceClient);
        }

        /// <summary>
        /// Constructor of Cnx handler factory
        /// </summary>
        /// <param name="cnxZenmeRexServiceClient"></param>
        public CnxHandlerFactory(ICnxZenmeRexServiceClient cnxZenmeRexServiceClient) : base(cnxZenmeRexServiceClient)
        {
            _cnxZenmeRexServiceClient = cnxZenmeRexServiceClient;
        }

        /// <summary>
        /// create upload handler
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ICnxUploadHandler<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> CreateUploadHandler(CancellationToken cancellationToken)
        {
            return new CnxUploadHandler(cancellationToken, GetDatabaseControllor(), GetDataConverter(), _cnxZenmeRexServiceClient);
        }
    }
}
