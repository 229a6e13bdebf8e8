/*
 * Shared base for handlers that push report data to the cloud report service. It holds the
 * cancellation token, report service client, database controller and S3 plugin passed in by the
 * subclass constructor. It also resolves the enum mapping service from the Catel service locator
 * during construction. Subclasses implement the list-level ProcessUploadAsync and the per-item
 * SaveDataAsync, and use the helpers to log failures and classify service responses.
 */
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using System.Collections.Generic;
using System.Net;
using System.Threading;
namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.DevExpressReport
{
    /// <summary>
    /// This class serves as a base class of the report upload in synchronise framework
    /// </summary>
    internal abstract class BaseReportUploadHandler<TParentObject, TData> : ICloudDataUploadHandler<TParentObject, TData> where TParentObject : class where TData : class
    {
        #region Fields
        protected CancellationToken _cancellationToken;
        protected readonly IReportServiceClient _reportServiceClient;
        protected readonly CloudSyncDatabaseControllor _dbcontroller;
        protected readonly IAmazonS3Plugin _amazonS3Plugin;
        protected readonly IEnumMappingService _enumMappingService;
        #endregion

        #region Public Methods
        public abstract ISyncronizeHandlerResponseWrapper<TData> ProcessUploadAsync(TParentObject parentObject, IList<TData> data, bool cascadeToChildren);
        public abstract ISyncronizeHandlerResponse<TData> SaveDataAsync(TParentObject parentObject, TData data);
        #endregion

        #region Protected Method
        protected void LogFailure(string message, string objectID)
        {
            // For message "Upload" and id "r1" this logs "FAILED: Upload ID : r1 " as a warning,
            // not an error.
            string errorMessage = string.Format("FAILED: {0} ID : {1} ", message, objectID);
            ZenmeRexLogger.Logger.LogWarning(errorMessage);
        }
        protected bool IsReponseOk(ResponseDto status)
        {
            // Null counts as not OK, so a service call that was never made reads as failure; only
            // HTTP 200 passes, not other 2xx codes.
            return (status != null) && status.httpStatusCode == HttpStatusCode.OK;
        }
        protected bool IsTokenExpired(ResponseDto status)
        {
            // Checks the service's own status field for InvalidToken, whatever the HTTP code is.
            return (status != null) && status.status == StatusCode.InvalidToken;
        }
        #endregion

        #region Protected Constructor
        protected BaseReportUploadHandler(CancellationToken cancellationToken, IReportServiceClient zenmeRexClient, CloudSyncDatabaseControllor dbcontroller, IAmazonS3Plugin amazonS3Plugin)
        {
            _cancellationToken = cancellationToken;
            _reportServiceClient = zenmeRexClient;
            _dbcontroller = dbcontroller;
            // Resolved from the service locator instead of being passed in, so an
            // IEnumMappingService must be registered before any handler is built.
            _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
            _amazonS3Plugin = amazonS3Plugin;
        }
        #endregion
    }
}
