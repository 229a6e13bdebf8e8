/*
 * Applies asset-mapping patches to measurements for one user. Each patch row read from the cloud
 * sync database holds a JSON list of measurement header ids. The ids are joined into one query
 * string, the mapped asset details are fetched for the row's organization, and those with an asset
 * id go to the download handler. A row is deleted only when the handler reports no failed result,
 * so other rows stay for the next sync. Any exception is logged and the task returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.CloudSyncronizer.ExistingMeasurementSync.Interface;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Default;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Interface;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.MeasurementSyncronizeService.ExistingMeasurentSync.Interface;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using Newtonsoft.Json;
using System.Threading;

namespace ZenmeRex.MeasurementSyncronizeService.ExistingMeasurentSync.Default
{
    public class ExistingMeasurementCloudSyncronizerFacade : BaseCloudSyncronizerFacade
    {
        private readonly IExistingMeasurementSyncDataService _dataService;
        private readonly IExistingMeasurementSyncronizationHandlerFactory _syncronizationHandlerFactory;

        public ExistingMeasurementCloudSyncronizerFacade(IExistingMeasurementSyncZenmeRexServiceClient baseZenmeRexServiceClient, IExistingMeasurementSyncronizationHandlerFactory syncronizationHandlerFactory, IExistingMeasurementSyncDataService dataService) 
            : base(baseZenmeRexServiceClient, syncronizationHandlerFactory)
        {
            _dataService = dataService;
            _syncronizationHandlerFactory = syncronizationHandlerFactory;
        }


        #region CloudSyncronizerFacade methods

        public override System.Threading.Tasks.Task<bool> Download(CancellationToken token, string userId)
        {
            return AsyncUtils.ExecuteAsync(() =>
            {
                try
                {
                    // One handler, bound to the token, serves every patch row of this run.
                    ICloudDataDownloadHandler<object, AssetMeasurementHeaderDTO, IMappedAssetDetail> downloadHandler = _syncronizationHandlerFactory.GetDownloadHandler(token);

                    foreach (IFenlaZaAssetMappingPatchModel fenlaZaPatchModel in _cloudSyncDatabaseControllor.ReadFenlaZaPatchTableContent(userId, FenlaZaPatchType.AssetMapping))
                    {
                        // Cancellation is checked before each row. Rows already handled stay
                        // deleted, and the task returns false.
                        if (token.IsCancellationRequested)
                            return false;

                        StringBuilder measHeadIdsString = new StringBuilder();

                        // Content is decoded as UTF-32 text before parsing, so the bytes must have
                        // been written in that encoding.
                        IList<MeasurementHeaderIdJsonModel> measHeaderIds =
                            JsonConvert.DeserializeObject<IList<MeasurementHeaderIdJsonModel>>(Encoding.UTF32.GetString(fenlaZaPatchModel.Content));

                        if (measHeaderIds != null && measHeaderIds.Count > 0)
                        {
                            // For ids 11 and 12 the builder holds "11&mhIds=12&mhIds=", and the
                            // cut at the last "&mhIds" leaves "11&mhIds=12".
                            measHeaderIds.ToList().ForEach(x =>
                                                            {
                                                                measHeadIdsString.Append(x.MeasurementHeaderId + "&mhIds=");
                                                            });

                            // The id list is not empty here, so LastIndexOf always finds the
                            // trailing separator.
                            var lastPosIndex = measHeadIdsString.ToString().LastIndexOf("&mhIds", StringComparison.InvariantCulture);

                            string ids = measHeadIdsString.ToString().Substring(0, lastPosIndex);

                            var assetmeaurementDetail = _dataService.GetMappedAssetsForMeasurementIds(fenlaZaPatchModel.OrganizationId, ids);

                            // When no asset details come back, the row is neither processed nor
                            // deleted.
                            if (assetmeaurementDetail != null && assetmeaurementDetail.assetMeasurement != null && assetmeaurementDetail.assetMeasurement.Count > 0)
                            {
                                // Measurements without an asset id are dropped before the handler
                                // sees them.
                                List<AssetMeasurementHeaderDTO> patchedAssetMeasurementSet = assetmeaurementDetail.assetMeasurement.Where(x => !string.IsNullOrEmpty(x.assetId)).ToList();
                            
                                if (!downloadHandler.ProcessDownload(null, patchedAssetMeasurementSet).HandlerResults.Any(x => x.IsSuccess == false))
                                    _cloudSyncDatabaseControllor.DeleteFenlaZaPatchTableContent(fenlaZaPatchModel.Id);
                            }
                        }
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CnxCloudSyncronizerFacade Download()", ex);
                    return false;
                }
            });
        }

        /// <summary>
        /// Blocks the calling thread until the download finishes; the bool result is ignored.
        /// </summary>
        public override void SyncronizeData(string userId, CancellationToken cancellationToken)
        {
            Download(cancellationToken, userId).Wait();
        }

        #endregion CloudSyncronizerFacade methods
    }
}
