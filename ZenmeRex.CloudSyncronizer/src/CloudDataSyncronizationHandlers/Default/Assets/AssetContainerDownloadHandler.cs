/*
 * Downloads asset containers from the cloud and writes them into the local database, one container
 * per DTO. ProcessDownload asks the database controller whether each container id already exists
 * to choose insert or update. It then passes each DTO to ProcessSaveData, which converts it and
 * calls ProcessAssetContainer to do the save. Every saved container is marked Clean first, and an
 * update is written only when the local copy has no pending changes. Per-item results are
 * collected into a response wrapper; a cancellation request escapes as an exception and stops the
 * loop.
 */
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.Assets.Default;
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
    /// <summary>
    /// Handles download of assets container from cloud to local database
    /// </summary>
    internal class AssetContainerDownloadHandler : BaseCloudDataDownloadHandler<object, ContainerDto, IAssetContainer>
    {
        #region Fields
        /// <summary>
        /// Same controller given to the base class, kept here with its concrete type so the
        /// asset-specific queries and saves can be called.
        /// </summary>
        private readonly AssetDBController dbController;
        #endregion
        #region Constructor
        public AssetContainerDownloadHandler(CancellationToken cancellationToken, IAssetZenmeRexServiceClient zenmeRexClient, AssetDBController dbcontroller, IDataConverter dataconverter, IAmazonS3Plugin amazonS3Plugin)
            : base(cancellationToken, zenmeRexClient, dbcontroller, dataconverter, amazonS3Plugin)
        {
            dbController = dbcontroller;
        }
        #endregion

        #region Public Methods
        public override ISyncronizeHandlerResponseWrapper<IAssetContainer> ProcessDownload(object parentObject, IList<ContainerDto> dto, bool cascadeToChildren)
        {
            ISyncronizeHandlerResponseWrapper<IAssetContainer> handlerWrapper = new SyncronizeHandlerResponseWrapper<IAssetContainer>();
            // A null list is reported as an error on an empty wrapper, not as zero items.
            if (dto == null)
            {
                LogFailureWarning("ProcessDownload ContainerDTO is Null", string.Empty);
                return handlerWrapper.SetHasError(true);
            }
            // Records how many containers the cloud sent, so it can be compared with the responses
            // added below.
            handlerWrapper.DataCountCloud = dto.Count;
            SaveCommandType cmdtype;
            foreach (ContainerDto containerDto in dto)
            {
                // A known id goes down the update path, where ProcessAssetContainer may still skip
                // the write; an unknown id is inserted.
                if (dbController.IsAssetContainerAvailable(containerDto.containerId))
                {
                    cmdtype = SaveCommandType.Update;
                }
                else
                {
                    cmdtype = SaveCommandType.Insert;
                }
                ISyncronizeHandlerResponse<IAssetContainer> response = ProcessSaveData(cmdtype, parentObject, containerDto);
                handlerWrapper.AddHandlerResponse(response);
            }
            return handlerWrapper;
        }

        public override ISyncronizeHandlerResponse<IAssetContainer> ProcessSaveData(SaveCommandType cmdType, object parentObject, ContainerDto dto)
        {
            if (dto == null)
            {
                LogFailureWarning("ProcessSaveData ContainerDTO is NULL",string.Empty);
                return null;
            }
            
            IAssetContainer data = _dataconverter.ConvertFromDto(dto);
            ISyncronizeHandlerResponse<IAssetContainer> cloudHandlerResponse = new SyncronizeHandlerResponse<IAssetContainer>(data);
            // The check sits before the try block, so the OperationCanceledException thrown here
            // is not turned into a failure response; it leaves ProcessDownload and the remaining
            // containers are not processed.
            if (_cancellationToken.IsCancellationRequested)
            {
                LogFailureWarning("Cancellation Requested", data.ContainerId);
                cloudHandlerResponse.SetSucess(false);
                _cancellationToken.ThrowIfCancellationRequested();
            }
            try
            {
                // A null result covers both a failed write and an update skipped because the local
                // copy has changes, so both are reported as failure.
                object processResult = ProcessAssetContainer(data, cmdType);
                if (processResult != null)
                {
                    return cloudHandlerResponse.SetSucess(true);
                }
                else
                {
                    LogFailureWarning("ProcessAssetContainer", data.ContainerId);
                    return cloudHandlerResponse.SetSucess(false);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("AssetDownloadHandler:ProcessSaveData ", ex);
                return cloudHandlerResponse.SetSucess(false);
            }
        }
        #endregion
        #region Private Methods
        private bool CheckIfUpdateRequired(IAssetContainer data)
        {
            try
            {
                // True only when the local container is Clean, so cloud data never overwrites
                // unsynchronised local edits; a container marked Modified locally is left as it
                // is.
                if (dbController.GetDataStatusForContainer(data.ContainerId) == LocalDataStatus.Clean)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CheckUpdateDataStatusRequired", ex);
                // If the status lookup throws, the update is allowed to go ahead.
                return true;
            }
        }
        private object ProcessAssetContainer(IAssetContainer data, SaveCommandType cmdType)
        {
            if (data == null)
            {
                LogFailureWarning("ProcessAssetContainer ", "*AssetContainer Is Null*");
                return null;
            }
            // Set before saving so the stored copy does not look like a local change waiting to be
            // uploaded.
            data.DataStatus = LocalDataStatus.Clean;
            bool isSuccess = false;
            // A container without an id gets a fresh GUID so it can still be stored.
            if (string.IsNullOrEmpty(data.ContainerId))
            {
                data.ContainerId = Guid.NewGuid().ToString();
            }
            if (SaveCommandType.Insert == cmdType)
            {
                isSuccess = dbController.CreateAssetContainer(data);
            }
            else if (SaveCommandType.Update == cmdType && CheckIfUpdateRequired(data))
            {
                isSuccess = dbController.UpdateAssetContainer(data);
            }
            if (isSuccess)
            {
                return data;
            }
            return null;
        }
        #endregion
    }
}
