/*
 * Carries out an on-demand asset request read from the client service channel for the current
 * user's organization. It hands the request to an AssetListDownload or AssetsFeedDownload that is
 * created on first use. The channel's operation type picks the path: Refresh raises
 * GetContainersOnRequest and runs the refresh check, AssetListDownload starts a list download, and
 * AssetFeed starts a feed download, each using the channel's OperationId.
 * StartBackgroundAssetsDownload reuses the same list downloader, so on-demand and background
 * downloads share its onDemandFlag. CancelAllTasks cancels both helpers and drops them, so the
 * next call builds fresh instances.
 */
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CommonServices;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Logger;
using System;
using System.Collections.Generic;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.WebApiClients.Default;
using ZenmeRex.CloudSyncronizer.Assets.Default;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    public class AssetOnDemandFacade : AssetSynchronizerBase
    {
        /// <summary>
        /// Static, so subscribers hear it from every facade instance; it is raised with null event
        /// args before a refresh check.
        /// </summary>
        public static event EventHandler GetContainersOnRequest;
        AssetListDownload _assetListDownload;
        AssetsFeedDownload _assetFeedDownload;

        public int ResponeseNotification { get; set; }

        public AssetOnDemandFacade(IAssetZenmeRexServiceClient serviceClient, IAssetDBController dbController, IAssetSyncronizationHandlerFactory syncFactory, IAssetDataService dataservice) : base(serviceClient, dbController, syncFactory, dataservice)
        {
        }

        /// <summary>
        /// False until a list downloader exists, and again after CancelAllTasks.
        /// </summary>
        public bool IsDownloadInProgress
        {
            get
            {
                if (_assetListDownload == null)
                {
                    return false;
                }
                else
                {
                    return _assetListDownload.IsDownloadInProgress;
                }
            }
        }
        public void StartOnDemandThreads()
        {
            var currentUserDetails = GetCurrentLoggedUser();
            var clientServiceProvider = _assetDBController.GetClientServiceChanelValue(currentUserDetails?.Item1?.OrganizationId);
            // Copied into both helpers below on every call, so a value changed on the channel
            // takes effect.
            ResponeseNotification = clientServiceProvider.IsResponseToBeNotifiedFromService;
            AssetOperationType assetOperationType;
            // The parse result is ignored; on failure the out value is the enum's default (zero)
            // value, and that is what the switch receives.
            Enum.TryParse(clientServiceProvider.OperationType, out assetOperationType);

            // Each helper gets its own service client, database controller, handler factory and
            // data service.
            if (_assetListDownload == null)
            {
                IAssetZenmeRexServiceClient serviceClient = new ZenmeRex.Services.WebApiClients.Default.AssetZenmeRexServiceClient(new WebApiClient());
                var dbcontroller = new AssetDBController();
                var synFactory = new AssetSyncronizationHandlerFactory(serviceClient);
                IAssetDataService dataservice = new AssetDataService(serviceClient);
                _assetListDownload = new AssetListDownload(serviceClient, dbcontroller, synFactory, dataservice);
            }
            if (_assetFeedDownload == null)
            {
                IAssetZenmeRexServiceClient serviceClient = new ZenmeRex.Services.WebApiClients.Default.AssetZenmeRexServiceClient(new WebApiClient());
                var dbcontroller = new AssetDBController();
                var synFactory = new AssetSyncronizationHandlerFactory(serviceClient);
                IAssetDataService dataservice = new AssetDataService(serviceClient);
                _assetFeedDownload = new AssetsFeedDownload(serviceClient, dbcontroller, synFactory, dataservice);
            }

            _assetListDownload.ResponeseNotification = ResponeseNotification;
            _assetFeedDownload.ResponseToBeNotified = ResponeseNotification;

            switch (assetOperationType)
            {
                case AssetOperationType.Refresh:
                    {
                        GetContainersOnRequest?.Invoke(this, null);
                        // OperationId is used as the container id, and the current user's id feeds
                        // the idle check.
                        _assetListDownload.IsRefreshRequired(clientServiceProvider.OperationId, currentUserDetails?.Item1?.UserId);
                        break;
                    }
                case AssetOperationType.AssetListDownload:
                    {
                        _assetListDownload.StartOnDemandAssetListTask(clientServiceProvider.OperationId);
                        break;
                    }
                case AssetOperationType.AssetFeed:
                    {
                        _assetFeedDownload.StartOnDemandAssetFeed(clientServiceProvider.OperationId);
                        break;
                    }
            }
        }

        /// <summary>
        /// Uses the same list downloader as the on-demand paths so that onDemandFlag coordinates
        /// the two.
        /// </summary>
        public void StartBackgroundAssetsDownload()
        {
            if (_assetListDownload == null)
            {
                var serviceClient = new ZenmeRex.Services.WebApiClients.Default.AssetZenmeRexServiceClient(new WebApiClient());
                var dbcontroller = new AssetDBController();
                var synFactory = new AssetSyncronizationHandlerFactory(serviceClient);
                IAssetDataService dataService = new AssetDataService(serviceClient);
                _assetListDownload = new AssetListDownload(serviceClient, dbcontroller, synFactory, dataService);
            }
            _assetListDownload.BackgroundAssetsDownload();
        }
        /// <summary>
        /// The helpers are dropped after cancelling because the list downloader's background token
        /// source is readonly; a new instance is the only way to get an uncancelled sweep.
        /// </summary>
        public void CancelAllTasks()
        {
            _assetListDownload?.CancelAllTask();
            _assetFeedDownload?.CancelAllTask();
            _assetListDownload = null;
            _assetFeedDownload = null;
        }
    }
}
