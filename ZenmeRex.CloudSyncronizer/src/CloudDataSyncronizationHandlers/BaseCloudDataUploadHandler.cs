/*
 * Abstract base for handlers that push local data up to the cloud service. Like the download base,
 * its constructor null-checks and stores the service client, data converter, database controller
 * and S3 plugin, then resolves the enum mapping service. Subclasses implement ProcessUploadAsync
 * for a batch of items and SaveDataAsync for a single item. They use the helpers here to judge a
 * ResponseDto as success or token expiry, to log failures, and to compute an MD5 hash of a local
 * file before it is sent.
 */
using Catel;
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using ZenmeRex.Utils;
using ZenmeRex.Logger;
using System.IO;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers
{
    abstract class BaseCloudDataUploadHandler<TParentObject,TData> 
        :ICloudDataUploadHandler<TParentObject,TData> 
        where TParentObject:class
        where TData:class
    {
        protected CancellationToken _cancellationToken;
        /// <summary>
        /// Unlike the download base, this takes IZenmeRexServiceClient rather than
        /// IBaseZenmeRexServiceClient.
        /// </summary>
        protected readonly IZenmeRexServiceClient _zenmeRexClient;
        protected readonly IDataConverter _dataconverter;
        protected readonly CloudSyncDatabaseControllor _dbcontroller;
        protected readonly IAmazonS3Plugin _amazonS3Plugin;
        protected readonly IEnumMappingService _enumMappingService;
        protected BaseCloudDataUploadHandler(CancellationToken cancellationToken, IZenmeRexServiceClient zenmeRexClient, CloudSyncDatabaseControllor dbcontroller, IDataConverter dataconverter, IAmazonS3Plugin amazonS3Plugin)
        {
            _cancellationToken = cancellationToken;
            Argument.IsNotNull(() => dataconverter);
            Argument.IsNotNull(() => zenmeRexClient);
            Argument.IsNotNull(() => dbcontroller);
            Argument.IsNotNull(() => amazonS3Plugin);
            _zenmeRexClient = zenmeRexClient;
            _dbcontroller = dbcontroller;
            _dataconverter = dataconverter;
            _amazonS3Plugin = amazonS3Plugin;
            // Resolved through Catel's GetServiceLocator extension instead of
            // ServiceLocator.Default, so the mapping service must be registered wherever that
            // locator looks.
            _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
        }
        public abstract ISyncronizeHandlerResponseWrapper<TData> ProcessUploadAsync(TParentObject parentObject, IList<TData> data, bool cascadeToChildren);
        public abstract ISyncronizeHandlerResponse<TData> SaveDataAsync(TParentObject parentObject, TData data);
        protected void LogFailure(string message, string objectID) {
            string logMessage = string.Format("FAILED: {0} ID : {1} ", message, objectID);
            ZenmeRexLogger.Logger.LogWarning(logMessage);
        }
        protected bool IsReponseOk(ResponseDto status) {
            // Only HTTP 200 counts as success; other 2xx codes such as 201 Created, and a null
            // response, return false.
            return (status != null && status.httpStatusCode== HttpStatusCode.OK);
        }
        protected bool IsTokenExpired(ResponseDto status) {
            // A null response returns false here, so a caller cannot tell a missing response from
            // one that merely did not expire.
            return (status != null && status.status == StatusCode.TokenExpired);
        }
        protected string GenerateFileHash(string fullFilePath) {
            string fileHash = string.Empty;
            try
            {
                // A missing file is not an error: the method returns an empty string, and callers
                // must treat that as "no hash".
                if (File.Exists(fullFilePath))
                {
                    fileHash = FileUtils.ComputeMD5Hash(fullFilePath);
                }
            }
            catch (Exception ex) {
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                // The bare throw rethrows after logging and keeps the original stack trace, so the
                // caller still gets the failure.
                throw;
            }
            return fileHash;
        }
    }
}
