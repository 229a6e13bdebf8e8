/*
 * Pushes locally changed asset containers to the cloud service and marks them clean in the local
 * database once the service accepts them. Each container in a batch goes through SaveDataAsync,
 * which skips clean rows and hands the rest to ProcessAssetContainerData. That method picks
 * insert, delete or edit from the local data status and the object status. An edit is sent only
 * when the cloud copy is not newer, judged by comparing modified dates fetched through
 * GetDataFromColud. Work runs synchronously despite the method names, and a cancellation request
 * stops the batch with an exception.
 */
using ZenmeRex.CloudSyncronizer.Assets.Default;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.Assets
{
    internal class AssetContainerUploadHandler : BaseAssetCloudDataUploadHandler<object, IAssetContainer>, ICloudDataUploadChildHandler<IAssetContainer, object>
    {
        private const int ZERO = 0;
        /// <summary>
        /// The constructor's database controller viewed as AssetDBController through an as cast; it
        /// is null when another controller type is passed in.
        /// </summary>
        private readonly AssetDBController dbController;
        public AssetContainerUploadHandler(CancellationToken cancellationToken, IAssetZenmeRexServiceClient zenmeRexClient, CloudSyncDatabaseControllor dbcontroller, IDataConverter dataconverter, IAmazonS3Plugin amazonS3Plugin) : base(cancellationToken, zenmeRexClient, dbcontroller, dataconverter, amazonS3Plugin)
        {
            dbController = dbcontroller as AssetDBController;
        }

        /// <summary>
        /// Sends each container in order, and only successful responses are added to the returned
        /// wrapper, so failed containers are left out rather than reported. A cancellation thrown
        /// by SaveDataAsync ends the loop and leaves this method.
        /// </summary>
        public override ISyncronizeHandlerResponseWrapper<IAssetContainer> ProcessUploadAsync(object parentObject, IList<IAssetContainer> data, bool cascadeToChildren)
        {
            ISyncronizeHandlerResponseWrapper<IAssetContainer> handlers = new SyncronizeHandlerResponseWrapper<IAssetContainer>();
            foreach (IAssetContainer container in data)
            {
                ISyncronizeHandlerResponse<IAssetContainer> response = this.SaveDataAsync(parentObject, container);
                if (response.IsSuccess)
                {
                    handlers.AddHandlerResponse(response);
                }
            }
            return handlers;
        }

        public override ISyncronizeHandlerResponse<IAssetContainer> SaveDataAsync(object parentObject, IAssetContainer data)
        {
            ISyncronizeHandlerResponse<IAssetContainer> handler = new SyncronizeHandlerResponse<IAssetContainer>(data);
            // The check sits outside the try block, so the OperationCanceledException escapes to
            // the caller instead of being turned into a plain failure below.
            if (_cancellationToken.IsCancellationRequested)
            {
                LogFailure("Upload Asset Container Cancellation Requested", data.ContainerId);
                handler.SetSucess(false);
                _cancellationToken.ThrowIfCancellationRequested();
            }
            try
            {
                // A clean container has nothing to upload and counts as a success without any
                // network call.
                if (data.DataStatus == LocalDataStatus.Clean)
                {
                    return handler.SetSucess(true);
                }
                return ProcessAssetContainerData(handler, data);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Detail Upload ProcessSaveData", e);
                return handler.SetSucess(false);
            }
        }

        protected ISyncronizeHandlerResponse<IAssetContainer> ProcessAssetContainerData(ISyncronizeHandlerResponse<IAssetContainer> obj, IAssetContainer data)
        {
            // Without a signed-in session nothing is sent and the container's data status is left
            // unchanged for a later pass.
            if (_zenmeRexClient.IsLoggedIn == false)
            {
                return obj.SetSucess(false);
            }
            var status = data.DataStatus;
            ContainerDto container = _dataconverter.ConvertToContainerDto(data);
            ResponseDto response = null;

            if (LocalDataStatus.New == status)
            {
                response = _zenmeRexClient.InsertAssetContainer_SC(container);
            }
            else if (LocalDataStatus.Modified == status)
            {
                // A deletion is sent only for containers that have a parent; a deleted container
                // with a null ParentContainerId falls through to the edit path.
                if (_enumMappingService.GuessObjectStatusFromId(data.ObjectStatusId) == ObjectStatus.Deleted && data.ParentContainerId != null)
                {
                    response = _zenmeRexClient.DeleteAssetContainer_SC(data.ContainerId);
                }
                else
                {
                    if (IsUploadRequired(data))
                    {
                        response = _zenmeRexClient.EditAssetContainer_SC(container);
                    }
                    else
                    {
                        ZenmeRexLogger.Logger.LogDebug("Cloud copy is latest. hence skipping the upload");
                        // The cloud already holds a newer copy, so the local row is marked clean
                        // to stop it being offered again; the result of this update is not
                        // checked.
                        dbController.UpdateAssetContainerDataStatus(LocalDataStatus.Clean, data.ContainerId);
                        return obj.SetSucess(true);
                    }
                }
            }
            // The && means the local status is changed only after the service accepted the call;
            // when no branch above set a response, the outcome rests on what IsReponseOk returns
            // for null.
            if (IsReponseOk(response) && dbController.UpdateAssetContainerDataStatus(LocalDataStatus.Clean, data.ContainerId))
            {
                return obj.SetSucess(true);
            }
            return obj.SetSucess(false);
        }

        /// <summary>
        /// Returns true when the local copy is at least as new as the cloud one. For example, cloud
        /// 10:00 and local 10:05 make Compare negative and give an upload, while cloud 10:10 gives
        /// false. A missing cloud copy or any exception also returns true, so errors lean towards
        /// sending.
        /// </summary>
        private bool IsUploadRequired(IAssetContainer container)
        {
            try
            {
                var asset = GetDataFromColud(container.ContainerId);
                if (asset == null)
                {
                    return true;
                }
                System.DateTime cloudTime = asset.ModifiedDate;
                System.DateTime localTime = container.ModifiedDate;

                if (DateTime.Compare(cloudTime, localTime) <= 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Exception in IsUploadRequired", e);
            }
            return true;
        }

        /// <summary>
        /// Fetches the cloud copy by id and converts it to the local model; a null service response
        /// yields null.
        /// </summary>
        private IAssetContainer GetDataFromColud(string containerId)
        {
            ContainerAPIResponse response = _zenmeRexClient.GetContainerByContainerId(containerId);
            if (response != null)
            {
                return _dataconverter.ConvertFromDto(response.container);
            }
            return null;
        }
        /// <summary>
        /// Accepts and ignores the handler; containers have no child handler to cascade to.
        /// </summary>
        public void SetChildHandler(ICloudDataUploadHandler<IAssetContainer, object> childHandler)
        {
        }
    }
}
