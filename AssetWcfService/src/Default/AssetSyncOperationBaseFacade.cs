/*
 * Base for the asset facades: empty virtual dispose and sync methods that subclasses override,
 * plus protected collaborator fields for subclasses to set.
 */
using System;
using System.Threading;

namespace AssetWcfService.Default
{
    public class AssetSyncOperationBaseFacade : IDisposable
    { 
        protected ZenmeRex.Services.WebApiClients.IAssetZenmeRexServiceClient serviceClient;

        protected ZenmeRex.CloudSyncronizer.Assets.IAssetDBController assetDbController;

        protected ZenmeRex.CloudSyncronizer.Assets.IAssetSyncronizationHandlerFactory syncFactory;

        protected IAssetDataService dataService;

        public virtual void DisposeInstance() { }

        public virtual void SyncronizeData(CancellationToken cancellationToken) { }

        public virtual void Dispose() { }
    }
}
