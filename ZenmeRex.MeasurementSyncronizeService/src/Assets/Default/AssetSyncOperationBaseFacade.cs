/*
 * Holds the four collaborators that asset synchronization facades share: the service client, the
 * asset DB controller, the handler factory and the data service. They are either injected or, with
 * the parameterless constructor, built as default implementations around a new WebApiClient. The
 * virtual methods here are empty hooks for derived facades. CreateInstances rebuilds all four
 * collaborators and only then calls CreateSyncInstance, so a subclass building its own objects
 * there sees the fresh ones.
 */
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.Assets.Default;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using System;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    public class AssetSyncOperationBaseFacade : IDisposable
    {
        protected IAssetZenmeRexServiceClient serviceClient;
        protected IAssetDBController assetDbController;
        protected IAssetSyncronizationHandlerFactory syncFactory;
        protected IAssetDataService dataService;

        public AssetSyncOperationBaseFacade(IAssetZenmeRexServiceClient client,
                                             IAssetDBController controller,
                                             IAssetSyncronizationHandlerFactory assetSyncronizationHandlerFactory,
                                             IAssetDataService assetDataService)
        {
            serviceClient = client;
            assetDbController = controller;
            syncFactory = assetSyncronizationHandlerFactory;
            dataService = assetDataService;
        }

        public AssetSyncOperationBaseFacade()
        {
            IWebApiClient webApiClient = new WebApiClient();
            // The factory and data service below get this same client, so all of them talk through
            // one WebApiClient.
            serviceClient = new AssetZenmeRexServiceClient(webApiClient);
            assetDbController = new AssetDBController();
            syncFactory = new AssetSyncronizationHandlerFactory(serviceClient);
            dataService = new AssetDataService(serviceClient);

        }

        /// <summary>
        /// Empty default; Dispose, CancelTask, DisposeInstance and SyncronizeData do nothing unless
        /// a subclass overrides them.
        /// </summary>
        public virtual void Dispose()
        {

        }

        public virtual void CancelTask()
        {

        }

        public virtual void DisposeInstance()
        {

        }

        public virtual void SyncronizeData()
        {

        }


        protected virtual void CreateSyncInstance()
        {

        }
        /// <summary>
        /// Replaces every collaborator with a new instance instead of reusing the old ones, then
        /// lets the subclass recreate its own objects.
        /// </summary>
        public virtual void CreateInstances()
        {
            IWebApiClient webApiClient = new WebApiClient();
            serviceClient = new AssetZenmeRexServiceClient(webApiClient);
            assetDbController = new AssetDBController();
            syncFactory = new AssetSyncronizationHandlerFactory(serviceClient);
            dataService = new AssetDataService(serviceClient);
            // Must come last: CreateSyncInstance relies on the collaborators assigned just above.
            CreateSyncInstance();
        }
    }
}
