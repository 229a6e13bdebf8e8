/*
 * Abstract base for handlers that download cloud data and save it locally. The constructor checks
 * and stores the collaborators every subclass shares: the web service client, the data converter,
 * the sync database controller and the S3 plugin. It also resolves the enum mapping service from
 * Catel's default service locator. Subclasses implement ProcessDownload for a list of DTOs under a
 * parent object and ProcessSaveData for a single DTO. The base adds warning-log helpers and a
 * GUID-based id generator.
 */
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Logger;
using Catel.IoC;
using Catel;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers
{
    abstract class BaseCloudDataDownloadHandler<TParentObject,TDtoObject,TData> : ICloudDataDownloadHandler<TParentObject,TDtoObject,TData> 
        where TParentObject : class
        where TDtoObject : class
        where TData : class
    {
        /// <summary>
        /// Not readonly, so a subclass can replace the token after construction; it is stored
        /// before the null checks and is not validated.
        /// </summary>
        protected CancellationToken _cancellationToken;
        protected readonly IBaseZenmeRexServiceClient _zenmeRexClient;
        protected readonly IDataConverter _dataconverter;
        protected readonly CloudSyncDatabaseControllor _dbcontroller;
        protected readonly IAmazonS3Plugin _amazonS3Plugin;
        protected readonly IEnumMappingService _enumMappingService;

        /// <summary>
        /// Each handler instance gets its own helper object, created during field initialization
        /// before the constructor body runs.
        /// </summary>
        protected readonly ServiceHelperUtils _helperUtils = new ServiceHelperUtils();
        /// <summary>
        /// Each Argument.IsNotNull call throws if its argument is null, so a handler is never built
        /// with a missing collaborator.
        /// </summary>
        protected BaseCloudDataDownloadHandler(CancellationToken cancellationToken, IBaseZenmeRexServiceClient zenmeRexClient, CloudSyncDatabaseControllor dbcontroller, IDataConverter dataconverter, IAmazonS3Plugin amazonS3Plugin) {
            _cancellationToken = cancellationToken;
            Argument.IsNotNull(() => dataconverter);
            Argument.IsNotNull(() => zenmeRexClient);
            Argument.IsNotNull(() => dbcontroller);
            Argument.IsNotNull(() => amazonS3Plugin);
            _zenmeRexClient = zenmeRexClient;
            _dbcontroller = dbcontroller;
            _dataconverter = dataconverter;
            _amazonS3Plugin = amazonS3Plugin;
            // IEnumMappingService must already be registered with ServiceLocator.Default when any
            // subclass is constructed, because it is resolved here.
            _enumMappingService = ServiceLocator.Default.ResolveType<IEnumMappingService>();
        }
        public abstract ISyncronizeHandlerResponseWrapper<TData> ProcessDownload(TParentObject parentObject, IList<TDtoObject> dto, bool cascadeToChildren);


        public abstract ISyncronizeHandlerResponse<TData> ProcessSaveData(SaveCommandType cmdType, TParentObject parentObject, TDtoObject dto);
        protected void LogFailureWarning(string message, string objectID) {
            string logMessage = string.Format("FAILED: {0} ID : {1} ", message, objectID);
            ZenmeRexLogger.Logger.LogWarning(logMessage);
        }
        protected void LogResponseFailureWarning(ResponseDto data, string statusMessage, string objectID) {
            // The placeholders are not in argument order: the status message and object id come
            // first in the text, then the HTTP code and status, for example "FAILED: Save For ID:
            // 42 With  HTTP Status Code: NotFound ...". data must be non-null because its fields
            // are read directly.
            string logMessage = string.Format("FAILED: {2} For ID: {3} With  HTTP Status Code: {0}  Status : {1} ", data.httpStatusCode, data.status, statusMessage, objectID);
            ZenmeRexLogger.Logger.LogWarning(logMessage);
        }

        protected string GetNewId() {
            // Returns the GUID in its default 36-character hyphenated form, so each call yields a
            // new id for a locally created record.
            return Guid.NewGuid().ToString();
        }
    }
}
