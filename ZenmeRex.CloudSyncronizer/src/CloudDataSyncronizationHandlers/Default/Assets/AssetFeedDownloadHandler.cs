/*
 * Cloud activity-log entries for assets are written into the local database. ProcessDownload skips
 * null items and passes each remaining dto to ProcessSaveData with a fixed Insert command.
 * ProcessSaveData converts the dto, checks for cancellation, and hands the entry and the dto's
 * change list to ProcessAssetFeedDetails. ProcessAssetFeedDetails writes the entry row first and
 * then one row per field change. Exceptions while saving are logged and turned into a failed
 * response, while cancellation throws out of the whole loop.
 */
using ZenmeRex.CloudSyncronizer.Assets.Default;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.Assets
{
    /// <summary>
    /// Stores cloud activity-log entries and their field changes; every entry is treated as an
    /// insert.
    /// </summary>
    internal class AssetFeedDownloadHandler : BaseCloudDataDownloadHandler<object, AssetFeedDto, IAssetFeed>
    {
        private readonly AssetDBController dbController;

        /// <summary>
        /// The constructor takes AssetDBController directly, so unlike the other handlers no cast
        /// can leave the field null.
        /// </summary>
        public AssetFeedDownloadHandler(CancellationToken cancellationToken, IAssetZenmeRexServiceClient zenmeRexClient, AssetDBController dbcontroller, IDataConverter dataconverter, IAmazonS3Plugin amazonS3Plugin) : base(cancellationToken, zenmeRexClient, dbcontroller, dataconverter, amazonS3Plugin)
        {
            this.dbController = dbcontroller;
        }

        public override ISyncronizeHandlerResponseWrapper<IAssetFeed> ProcessDownload(object parentObject, IList<AssetFeedDto> dto, bool cascadeToChildren)
        {
            ISyncronizeHandlerResponseWrapper<IAssetFeed> handlers = new SyncronizeHandlerResponseWrapper<IAssetFeed>();
            SaveCommandType cmdType = SaveCommandType.Insert;
            // A null list throws here, before any entry is processed.
            handlers.DataCountCloud = dto.Count;

            foreach (AssetFeedDto item in dto)
            {
                if (item != null)
                {
                    var handler = this.ProcessSaveData(cmdType, parentObject, item);
                    // Failed responses are added as well; null items add nothing, so five cloud
                    // entries with one null give DataCountCloud 5 but only four responses.
                    handlers.AddHandlerResponse(handler);
                }
            }
            return handlers;
        }

        public override ISyncronizeHandlerResponse<IAssetFeed> ProcessSaveData(SaveCommandType cmdType, object parentObject, AssetFeedDto dto)
        {
            // The conversion runs before the null check, so ConvertFromDto must handle whatever
            // dto it receives.
            IAssetFeed feed = _dataconverter.ConvertFromDto(dto);
            ISyncronizeHandlerResponse<IAssetFeed> handler = new SyncronizeHandlerResponse<IAssetFeed>(feed);

            if (_cancellationToken.IsCancellationRequested)
            {
                LogFailureWarning("Cancellation Requested", feed.AssetActivityLogId);
                handler.SetSucess(false);
                // The throw happens outside the try below, so cancellation is not turned into a
                // failed response and the remaining entries are not processed.
                _cancellationToken.ThrowIfCancellationRequested();
            }
            try
            {

                if (feed != null)
                {
                    // If the entry row is saved and the change list is null, the foreach throws
                    // and the catch below reports this entry as failed.
                    if (ProcessAssetFeedDetails(feed, dto.AssetModifiedDetails, cmdType))
                    {
                        return handler.SetSucess(true);
                    }
                    return handler.SetSucess(false);
                }
                return handler.SetSucess(false);
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("AssetFeedDownloadHandler:ProcessSaveData ", e);
                return handler.SetSucess(false);
            }
        }

        /// <summary>
        /// The result reflects only the last change row saved; an entry with no change rows reports
        /// failure even if the entry itself was saved.
        /// </summary>
        private bool ProcessAssetFeedDetails(IAssetFeed data, IList<AssetFeedChangeDto> modifiedDetails, SaveCommandType cmdType)
        {
            bool assetFeedSaved = false;
            bool assetChangesPresent = false;
            // Any other command type leaves assetFeedSaved false, so nothing is written and false
            // is returned.
            if (SaveCommandType.Insert == cmdType)
            {
                assetFeedSaved = dbController.CreateAssetFeed(data);
            }

            // Change rows are written only after their entry row was saved, so no change is stored
            // without its parent entry.
            if (assetFeedSaved == true)
            {
                foreach (AssetFeedChangeDto modifiedDetail in modifiedDetails)
                {
                    IAssetFeedChange modifiedDetailLocal = _dataconverter.ConvertFromDto(modifiedDetail);
                    // The asset id and log id come from the parent entry, which links each change
                    // to it whatever ids the change dto carried.
                    modifiedDetailLocal.AssetId = data.AssetId;
                    modifiedDetailLocal.AssetActivityLogId = data.AssetActivityLogId;
                    // Each call overwrites the flag: if three changes save, save, then fail, the
                    // result is false although two rows were written.
                    assetChangesPresent = dbController.CreateAssetFeedChange(modifiedDetailLocal);
                }
            }
            return assetChangesPresent;
        }
    }
}
