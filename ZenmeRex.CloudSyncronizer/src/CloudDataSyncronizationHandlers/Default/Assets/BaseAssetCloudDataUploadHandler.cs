/*
 * Abstract base for asset upload handlers that upload a list of data items under a parent object
 * or save one item at a time. It keeps the cancellation token, client, converter, database
 * controller and S3 plugin that the derived class passes in. It also resolves the enum mapping
 * service from the service locator during construction. Derived handlers use its helpers to log
 * failures and to classify server responses.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.OpenAccessWrapper;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.CommonServices.EnumMapping;
using Catel.IoC;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.Assets
{
    internal abstract class BaseAssetCloudDataUploadHandler<TParentObject, TData> : ICloudDataUploadHandler<TParentObject, TData> where TParentObject : class where TData : class
    {
        protected CancellationToken _cancellationToken;
        protected readonly IAssetZenmeRexServiceClient _zenmeRexClient;
        protected readonly IDataConverter _dataconverter;
        protected readonly CloudSyncDatabaseControllor _dbcontroller;
        protected readonly IAmazonS3Plugin _amazonS3Plugin;
        protected readonly IEnumMappingService _enumMappingService;

        public abstract ISyncronizeHandlerResponseWrapper<TData> ProcessUploadAsync(TParentObject parentObject, IList<TData> data, bool cascadeToChildren);
        public abstract ISyncronizeHandlerResponse<TData> SaveDataAsync(TParentObject parentObject, TData data);

        protected void LogFailure(string message, string objectID)
        {
            // For message "upload" and ID "7", this gives "FAILED: upload ID : 7 " with a trailing
            // space.
            string dberrorMessage = $"FAILED: {message} ID : {objectID} ";
            ZenmeRexLogger.Logger.LogWarning(dberrorMessage);
        }

        /// <summary>
        /// A null response counts as not OK, so only a non-null response whose HTTP code is 200
        /// passes.
        /// </summary>
        protected bool IsReponseOk(ResponseDto status) => (status != null) && status.httpStatusCode == HttpStatusCode.OK;

        /// <summary>
        /// This checks the status field rather than the HTTP code, so it can be true even when the
        /// HTTP code is 200.
        /// </summary>
        protected bool IsTokenExpired(ResponseDto status) => (status != null) && status.status == StatusCode.TokenExpired;

        protected BaseAssetCloudDataUploadHandler(CancellationToken cancellationToken, IAssetZenmeRexServiceClient zenmeRexClient, CloudSyncDatabaseControllor dbcontroller, IDataConverter dataconverter, IAmazonS3Plugin amazonS3Plugin)
        {
            _cancellationToken = cancellationToken;
            _zenmeRexClient = zenmeRexClient;
            _dbcontroller = dbcontroller;
            _dataconverter = dataconverter;
            _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
            _amazonS3Plugin = amazonS3Plugin;
        }
    }
}
