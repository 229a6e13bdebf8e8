using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;
using ZenmeRex.Services.WebApiClients;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using Catel.IoC;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Default
{
    /// <summary>
    /// The base upload handler.
    /// </summary>
    public class BaseUploadHandler<T1> : IBaseUploadHandler<T1> where T1 : class 
    {
        protected CancellationToken _cancellationToken;
        protected readonly IDataConverter _dataconverter;
        protected readonly ICloudSyncDatabaseControllor _cloudSyncDatabaseControllor;
        protected IInternetConnectivityService _internetConnectivityService;

        /// <summary>
        /// Concrete class is responsible for it
        /// </summary>
        protected virtual void OnDispose()
        {
        }

        /// <summary>
        /// A null response counts as failure, as does any HTTP status other than 200.
        /// </summary>
        protected bool IsReponseOk(ResponseDto status)
        {
            return status != null && status.httpStatusCode == HttpStatusCode.OK;

        }

        /// <summary>
        /// Checks the service status code, not the HTTP code, so a token error is detected even
        /// when the HTTP status is not OK. Null counts as not expired.
        /// </summary>
        protected bool IsTokenExpired(ResponseDto status)
        {
            return status != null && status.status == StatusCode.InvalidToken;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseUploadHandler{T1}"/> class.
        /// </summary>
        /// <param name="cancellationToken">
        /// The cancellation token.
        /// </param>
        /// <param name="cloudSyncDatabaseControllor">
        /// The cloud sync database controllor.
        /// </param>
        public BaseUploadHandler(CancellationToken cancellationToken, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor, IDataConverter dataconverter)
        {
            _cancellationToken = cancellationToken;
            _cloudSyncDatabaseControllor = cloudSyncDatabaseControllor;
            _dataconverter = dataconverter;
            // The connectivity service comes from the Catel service locator, so the services
            // factory must be registered before any upload handler is built.
            var fcServiceFactory = this.GetServiceLocator().ResolveType<IFcServicesFactory>();
            _internetConnectivityService = fcServiceFactory.GetFcService<IInternetConnectivityService>();
        }

        /// <summary>
        /// The process upload measurements.
        /// </summary>
        /// <param name="measurements">
        /// The measurements.
        /// </param>
        /// <returns>The number of measurements that have been processed.</returns>
        public virtual int ProcessUploadMeasurements(IList<T1> measurements)
        {
            // Returns zero by default, so nothing is uploaded unless a derived handler overrides
            // this.
            return 0;
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            OnDispose();
        }
    }
}
