/*
 * Pushes locally changed assets to the cloud service, together with their composite view images,
 * severity and deleted views, and marks each part clean in the local database once it is accepted.
 * ProcessUploadAsync sends every asset through SaveDataAsync, which skips clean ones and hands the
 * rest to ProcessAssetData. There, new assets upload their images to Amazon S3 before the insert,
 * and deleted assets are removed. Modified assets send images, severity and view deletions before
 * an edit, which is skipped when the cloud copy is newer. S3 uploads run through the async utility
 * and are waited on with Result, so each call blocks until it is done.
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
using ZenmeRex.Utils.Interface;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.Assets
{
    internal class AssetListUploadHandler : BaseAssetCloudDataUploadHandler<object, IAsset>, ICloudDataUploadChildHandler<IAsset, object>
    {
        private const int ZERO = 0;
        private readonly AssetDBController dbController;
        /// <summary>
        /// Runs the S3 upload tasks; UploadImage blocks on their results.
        /// </summary>
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        public AssetListUploadHandler(CancellationToken cancellationToken, IAssetZenmeRexServiceClient zenmeRexClient, CloudSyncDatabaseControllor dbcontroller, IDataConverter dataconverter, IAmazonS3Plugin amazonS3Plugin, IAsyncUtilsSingleton asyncUtilsSingleton) : base(cancellationToken, zenmeRexClient, dbcontroller, dataconverter, amazonS3Plugin)
        {
            dbController = dbcontroller as AssetDBController;
            _asyncUtilsSingleton = asyncUtilsSingleton;
        }


        /// <summary>
        /// Success requires both the service call and the local clean-marking to succeed. Anything
        /// else returns false and leaves the asset's data status as it was, so the asset is offered
        /// again on a later pass.
        /// </summary>
        private ISyncronizeHandlerResponse<IAsset> ProcessAssetData(ISyncronizeHandlerResponse<IAsset> obj, IAsset data)
        {
            if (_zenmeRexClient.IsLoggedIn == false)
            {
                return obj.SetSucess(false);
            }
            var status = data.DataStatus;
            AssetDto asset = _dataconverter.ConvertToAssetDto(data);
            bool isImageUploadSucess = true;
            ResponseDto response = null;

            if (LocalDataStatus.New == status)
            {
                // The insert is sent only when every pending image reached S3; otherwise response
                // stays null and isImageUploadSucess fails the final check.
                isImageUploadSucess = UploadImagesToAmazon(data.CompositeViews);
                if (isImageUploadSucess)
                {
                    response = _zenmeRexClient.InsertAsset(asset);
                }
            }
            else if (LocalDataStatus.Modified == status)
            {
                // Images are uploaded before the delete test, so a deleted asset whose image
                // upload failed still reports failure through isImageUploadSucess in the final
                // check.
                isImageUploadSucess = UploadImagesToAmazon(data.CompositeViews);
                if (_enumMappingService.GuessObjectStatusFromId(data.ObjectStatusId) == ObjectStatus.Deleted)
                {
                    response = _zenmeRexClient.DeleteAsset(data.AssetId);
                }
                else
                {
                    // All three side steps run before the test, so severity and view deletions are
                    // sent even when the edit itself is skipped.
                    bool isUploadRequired = IsUploadRequired(data);
                    bool isAssetSeverityUploaded = UploadAssetSeverity(data.AssetSeverity);
                    bool isCompositeViewDeleted = UpdateDeletedImageStatusToCloud(data.CompositeViews, data.AssetId);
                    if (isUploadRequired && isImageUploadSucess && isAssetSeverityUploaded && isCompositeViewDeleted)
                    {
                        response = _zenmeRexClient.EditAsset(asset);
                    }
                    else
                    {
                        // A failed image, severity or deletion step reports failure so the asset
                        // is sent again later.
                        if (!(isImageUploadSucess && isAssetSeverityUploaded && isCompositeViewDeleted))
                        {
                            return obj.SetSucess(false);
                        }
                        ZenmeRexLogger.Logger.LogDebug("Cloud copy is latest. hence skipping the upload");
                        dbController.UpdateAssetDataStatus(LocalDataStatus.Clean, data.AssetId);
                        return obj.SetSucess(true);
                    }
                }
            }
            // Short-circuiting means the local clean update is reached only after the service call
            // and the image uploads have both succeeded.
            if (IsReponseOk(response) && isImageUploadSucess && dbController.UpdateAssetDataStatus(LocalDataStatus.Clean, data.AssetId))
            {
                return obj.SetSucess(true);
            }
            return obj.SetSucess(false);
        }

        /// <summary>
        /// Stops at the first failure and returns false; an empty list, or one with no deleted
        /// views, returns true.
        /// </summary>
        private bool UpdateDeletedImageStatusToCloud(List<ICompositeView> compositeViewDtos, string assetId)
        {
            bool isUpdateSucceesful = true;
            ResponseDto response = null;

            foreach (ICompositeView compositeViewDto in compositeViewDtos)
            {
                // Reset for each view so that an accepted response from an earlier view is not
                // reused for this one.
                response = null;
                if (compositeViewDto.ObjectStatusId == _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted))
                {
                    response = _zenmeRexClient.DeleteAssetImage(assetId, compositeViewDto.CompositeViewId);
                    isUpdateSucceesful = IsReponseOk(response);
                }
                // Only a view whose deletion was accepted in this pass is marked synced.
                if (IsReponseOk(response))
                {
                    isUpdateSucceesful = dbController.UpdateAssetCompositeViewDataStatus(LocalDataStatus.Clean, compositeViewDto.CompositeViewId);
                }
                if (isUpdateSucceesful == false)
                {
                    break;
                }
            }
            return isUpdateSucceesful;
        }

        /// <summary>
        /// Uploads each view that is neither clean nor deleted, stopping at the first failed
        /// upload; an empty list returns true.
        /// </summary>
        private bool UploadImagesToAmazon(List<ICompositeView> compositeViewDtos)
        {
            bool isUploadSuccessful = true;
            foreach (ICompositeView compositeViewDto in compositeViewDtos)
            {
                if (compositeViewDto.LocalDataStatus != LocalDataStatus.Clean && compositeViewDto.ObjectStatusId != _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted))
                {
                    if (!UploadImage(string.Empty, compositeViewDto.ImageFile, compositeViewDto.LocalImagePath, compositeViewDto.CompositeViewId))
                    {
                        isUploadSuccessful = false;
                    }
                }
                if (isUploadSuccessful == false)
                {
                    break;
                }
            }
            return isUploadSuccessful;
        }

        /// <summary>
        /// A missing or clean severity needs no call and counts as success. Otherwise it is
        /// inserted and, only after the service accepts it, marked clean in the local database
        /// under the asset id.
        /// </summary>
        public bool UploadAssetSeverity(IAssetSeverity severity)
        {
            if (severity == null)
            {
                return true;
            }
            if (severity.LocalDataStatus == LocalDataStatus.Clean)
            {
                return true;
            }
            AssetSeverityDto assetSeverityDto = _dataconverter.ConvertToAssetSeverityDto(severity);
            ResponseDto response = _zenmeRexClient.InsertAssetSeverity(assetSeverityDto);

            return IsReponseOk(response) && dbController.UpdateAssetSeverityDataStatus(LocalDataStatus.Clean, assetSeverityDto.assetId);
        }

        /// <summary>
        /// The same local file is uploaded twice, to s3Path and to s3Path plus ".thumb". The second
        /// upload runs only if the first succeeded, and the view is marked clean only after both
        /// succeed. A blank local path returns true with no upload and no status change. Any
        /// exception, including one raised through a failed task's Result, returns false.
        /// </summary>
        private bool UploadImage(string userId, string s3Path, string localPath, string compositeViewId)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(localPath))
                {
                    if (_asyncUtilsSingleton.ExecuteAsync<bool>(() => _amazonS3Plugin.UploadFile(userId, s3Path, localPath)).Result
                        && _asyncUtilsSingleton.ExecuteAsync<bool>(() => _amazonS3Plugin.UploadFile(userId, s3Path + ".thumb", localPath)).Result)
                    {
                        return dbController.UpdateAssetCompositeViewDataStatus(LocalDataStatus.Clean, compositeViewId);
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Exception in UploadImagesToAmazon", e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when no cloud copy was found, signalled by DateTime.MinValue, or when the
        /// local copy is at least as new as the cloud one. For example, cloud 09:00 with local
        /// 09:30 uploads, and cloud 10:00 with local 09:30 skips. Exceptions also return true.
        /// </summary>
        private bool IsUploadRequired(IAsset asset)
        {
            try
            {
                var cloudTime = GetModifiedTimeForAssetFromColud(asset.AssetId);
                if (cloudTime == DateTime.MinValue)
                {
                    return true;
                }
                System.DateTime localTime = asset.ModifiedDate;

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
        /// Reads the cloud asset's modifiedDate as Unix time and converts it to DateTime. A null
        /// response gives DateTime.MinValue as the not-found marker. A null modifiedDate makes
        /// .Value throw, which IsUploadRequired turns into true.
        /// </summary>
        private DateTime GetModifiedTimeForAssetFromColud(string assetId)
        {
            AssetAPIResponse response = _zenmeRexClient.GetAssetByAssetId(assetId);
            if (response != null)
            {
                return ApplicationUtils.ConvertFromUnixTime(response.asset.modifiedDate.Value);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Accepts and ignores the handler; assets have no child handler here.
        /// </summary>
        public void SetChildHandler(ICloudDataUploadHandler<IAsset, object> childHandler)
        {
        }

        /// <summary>
        /// Only successful responses go into the wrapper, so failed assets are missing from it; a
        /// cancellation exception from SaveDataAsync ends the loop.
        /// </summary>
        public override ISyncronizeHandlerResponseWrapper<IAsset> ProcessUploadAsync(object parentObject, IList<IAsset> data, bool cascadeToChildren)
        {
            ISyncronizeHandlerResponseWrapper<IAsset> handlers = new SyncronizeHandlerResponseWrapper<IAsset>();
            foreach (IAsset asset in data)
            {
                ISyncronizeHandlerResponse<IAsset> response = this.SaveDataAsync(parentObject, asset);
                if (response.IsSuccess)
                {
                    handlers.AddHandlerResponse(response);
                }
            }
            return handlers;
        }

        public override ISyncronizeHandlerResponse<IAsset> SaveDataAsync(object parentObject, IAsset data)
        {
            ISyncronizeHandlerResponse<IAsset> handler = new SyncronizeHandlerResponse<IAsset>(data);
            // Checked outside the try so that the OperationCanceledException reaches the caller
            // instead of being logged as a failed upload.
            if (_cancellationToken.IsCancellationRequested)
            {
                LogFailure("Upload Asset Cancellation Requested", data.ContainerId);
                handler.SetSucess(false);
                _cancellationToken.ThrowIfCancellationRequested();
            }

            try
            {
                // A clean asset is treated as already synced and nothing is sent for it.
                if (data.DataStatus == LocalDataStatus.Clean)
                {
                    return handler.SetSucess(true);
                }
                return ProcessAssetData(handler, data);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Asset Upload ProcessSaveData", e);
                return handler.SetSucess(false);
            }
        }
    }
}
