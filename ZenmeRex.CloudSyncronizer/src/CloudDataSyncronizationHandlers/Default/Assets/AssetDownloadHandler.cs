/*
 * Stores assets received from the cloud service in the local database and fetches their composite
 * view images from Amazon S3 into a per-user folder. ProcessDownload decides per asset whether it
 * is an insert or an update by checking whether the asset already exists locally. ProcessSaveData
 * then converts the transfer object, and ProcessAssetDetails writes it. Updates overwrite only
 * rows whose local status is clean, so pending local edits are kept. Image downloads follow a
 * successful write and never change the reported result.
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
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.Assets
{
    internal class AssetDownloadHandler : BaseCloudDataDownloadHandler<object, AssetDto, IAsset>
    {
        public const string ZENMEREX = "ZenmeRex";
        /// <summary>
        /// Database controller obtained with an as cast; it is null when the supplied controller is
        /// not an AssetDBController.
        /// </summary>
        private readonly AssetDBController dbController;

        public AssetDownloadHandler(CancellationToken cancellationToken, IAssetZenmeRexServiceClient zenmeRexClient, CloudSyncDatabaseControllor dbcontroller, IDataConverter dataconverter, IAmazonS3Plugin amazonS3Plugin) : base(cancellationToken, zenmeRexClient, dbcontroller, dataconverter, amazonS3Plugin)
        {
            this.dbController = dbcontroller as AssetDBController;
        }
        /// <summary>
        /// A null list marks the wrapper as errored. Otherwise DataCountCloud records how many
        /// assets arrived, and every item's response, failed or not, is added to the wrapper.
        /// </summary>
        public override ISyncronizeHandlerResponseWrapper<IAsset> ProcessDownload(object parentObject, IList<AssetDto> dto, bool cascadeToChildren)
        {
            ISyncronizeHandlerResponseWrapper<IAsset> handlers = new SyncronizeHandlerResponseWrapper<IAsset>();

            if (dto == null)
            {
                LogFailureWarning("ProcessDownload AssetDTO is Null", string.Empty);
                return handlers.SetHasError(true);
            }

            handlers.DataCountCloud = dto.Count;
            SaveCommandType cmdType;

            foreach (AssetDto item in dto)
            {
                // Existence in the local database picks the command: an asset id already stored
                // becomes an Update, and any other becomes an Insert.
                if (dbController.IsAssetAvailable(item.assetId))
                {
                    cmdType = SaveCommandType.Update;
                }
                else { cmdType = SaveCommandType.Insert; }

                var handler = ProcessSaveData(cmdType, parentObject, item);
                handlers.AddHandlerResponse(handler);
                if (handler.IsSuccess)
                {
                    ZenmeRexLogger.Logger.LogDebug("ProcessDownload: Asset download is success");
                }
            }
            return handlers;
        }

        /// <summary>
        /// Returns null for a null transfer object. Success here means the asset converted and
        /// ProcessAssetDetails returned it without throwing; the boolean from the database write is
        /// not passed back.
        /// </summary>
        public override ISyncronizeHandlerResponse<IAsset> ProcessSaveData(SaveCommandType cmdType, object parentObject, AssetDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            IAsset data = _dataconverter.ConvertFromDto(dto);

            ISyncronizeHandlerResponse<IAsset> handler = new SyncronizeHandlerResponse<IAsset>(data);
            // Checked before the try block so cancellation propagates as an
            // OperationCanceledException rather than becoming a failed response.
            if (_cancellationToken.IsCancellationRequested)
            {
                LogFailureWarning("Cancellation Requested", data.ContainerId);
                handler.SetSucess(false);
                _cancellationToken.ThrowIfCancellationRequested();
            }

            try
            {
                object response = ProcessAssetDetails(data, cmdType);
                if (response != null)
                {
                    return handler.SetSucess(true);
                }
                LogFailureWarning("ProcessSaveData", data.AssetId);
                return handler.SetSucess(false);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("AssetDownloadHandler:ProcessSaveData ", e);
                return handler.SetSucess(false);
            }
        }

        /// <summary>
        /// Returns the asset itself whenever it is non-null, and null only for a null asset.
        /// </summary>
        private object ProcessAssetDetails(IAsset data, SaveCommandType cmdType)
        {
            if (data == null)
            {
                LogFailureWarning("ProcessAssetDetails ", "*Asset Is Null*");
                return null;
            }
            bool result = false;

            // An asset with no id gets a new GUID string before it is stored, so the database call
            // below receives a key.
            if (string.IsNullOrEmpty(data.AssetId))
            {
                data.AssetId = Guid.NewGuid().ToString();
            }

            if (SaveCommandType.Insert == cmdType)
            {
                result = dbController.CreateAsset(data);
            }
            else if (SaveCommandType.Update == cmdType)
            {
                // Cloud data replaces the local row only when that row is clean. A row with local
                // changes waiting to upload is left as is, and result stays false, so no images
                // are fetched for it.
                if (CheckIfUpdateRequired(data))
                {
                    HandleDefaultCompositeViewIdForAssets(data);
                    result = dbController.UpdateAssetTable(data);
                }
            }
            // Images are fetched only after a successful database write and only for assets with
            // at least one composite view.
            if ((result == true) && data.CompositeViews != null
                && data.CompositeViews.Count > 0)
            {
                foreach (ICompositeView compositeViewDto in data.CompositeViews)
                {
                    // Each view is reloaded from the local database by id, so the download uses
                    // the stored record; a null lookup is handled by the null checks in the
                    // download method.
                    ICompositeView compositeView = dbController.GetAssetCompositeObject(compositeViewDto.CompositeViewId);
                    if (DownloadImageFileFromAmazon(compositeView))
                    {
                        ZenmeRexLogger.Logger.LogDebug($"Asset image successfully downloaded:{compositeViewDto.ImageFile}");
                    }
                }
                ZenmeRexLogger.Logger.LogDebug("Create asset Done");
                return data;
            }
            return data;
        }

        private bool DownloadImageFileFromAmazon(ICompositeView imageDetail)
        {
            // Skips views with no image path or marked deleted; the null-conditional operators
            // make a null view return false as well.
            if (!string.IsNullOrWhiteSpace(imageDetail?.ImageFile) && imageDetail?.ObjectStatus != ObjectStatus.Deleted)
            {
                try
                {
                    string imageLocalPath = ConstructAssetImageLocalPath(imageDetail.ImageFile);
                    var imageDownloadResponse = _amazonS3Plugin.DownloadFile(imageDetail.ImageFile, imageLocalPath);
                    // Item2 of the tuple returned by DownloadFile is taken as the success flag.
                    if (imageDownloadResponse.Item2)
                    {
                        return true;
                    }
                    return false;
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("DownloadImageFileFromAmazon", e);
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the default composite view id when the incoming data marks that view as deleted;
        /// an id that matches no view is kept.
        /// </summary>
        private void HandleDefaultCompositeViewIdForAssets(IAsset data)
        {
            var defaultCompId = data.DefaultCompositeViewId;
            if (string.IsNullOrEmpty(defaultCompId)) { return; }
            var compViews = data.CompositeViews;
            if (compViews != null && compViews.Count > 0)
            {
                var compView = compViews.FirstOrDefault(x => x.CompositeViewId == defaultCompId);
                if (compView != null && compView.ObjectStatusId == _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted))
                {
                    data.DefaultCompositeViewId = null;
                }
            }
        }

        /// <summary>
        /// Exceptions return true, so an unreadable local status lets the cloud copy win.
        /// </summary>
        private bool CheckIfUpdateRequired(IAsset asset)
        {
            try
            {
                var localDataStatus = dbController.GetDataStatusForAsset(asset.AssetId);
                if (LocalDataStatus.Clean == localDataStatus)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CheckIfUpdateRequired", e);
                return true;
            }
        }

        /// <summary>
        /// Builds the local target path under the current user's asset folder, creating the folder
        /// first if it is missing.
        /// </summary>
        private string ConstructAssetImageLocalPath(string s3FilePath)
        {
            string assetLocation = FileUtils.GetAssetLocation(_zenmeRexClient.CurrentUserEmail);
            if (!Directory.Exists(assetLocation))
            {
                Directory.CreateDirectory(assetLocation);
            }
            return FileUtils.GetLocalFilePath(assetLocation, s3FilePath);
        }
    }
}
