/*
 * Downloads every container linked to one asset from the cloud client, page by page, and hands
 * each page to a container download handler from the synchronization factory. The client can be
 * replaced through ZenmeRexClient, so a caller can set it before each run. The returned flag only
 * reports whether an exception occurred, not whether all pages arrived.
 */
using System.Threading;
using AssetWcfService.AssetContainer.Base.Interface;
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.WebApiClients;

namespace AssetWcfService.AssetContainer.Base.Default
{
	public class AssetContainerDownload : IAssetContainerDownload
	{
		protected readonly IAssetSyncronizationHandlerFactory _syncronizationHandlerFactory;
		protected IAssetZenmeRexServiceClient _zenmeRexClient;
		protected ICloudSyncDatabaseControllor _cloudSyncDatabaseControllor;
		
		public AssetContainerDownload(IAssetSyncronizationHandlerFactory syncronizationHandlerFactory,
			IAssetZenmeRexServiceClient zenmeRexClient, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor)
		{
			_syncronizationHandlerFactory = syncronizationHandlerFactory;
			_zenmeRexClient = zenmeRexClient;
			_cloudSyncDatabaseControllor = cloudSyncDatabaseControllor;
		}
		
		public IAssetZenmeRexServiceClient ZenmeRexClient
		{
			get => _zenmeRexClient;
			set => _zenmeRexClient = value;
		}
		
		public bool ProcessAssetContainerDownload(string assetId, CancellationToken cancellationToken)
		{
			try
			{
				// page is an offset that advances by the number of containers actually received,
				// not by PageSize; for a count of 250 it goes 0, 100, 200, 250, and the loop then
				// stops.
				int page = 0;
				// If the response Count is null, page < totalCount is false, so the loop ends
				// after the first page.
				int? totalCount = 0;
				const int PageSize = 100; // Maximum page size limit for containers
				var assetContainerDownloadHandler = _syncronizationHandlerFactory.GetAssetConatinerDownloadHandler(cancellationToken);
				do
				{
					// Fetches the Total Container Count to re-iterate again
					var responseDto = _zenmeRexClient.GetContainersRelatedToAsset(_zenmeRexClient.CurrentUserOrganizationId, new System.Collections.Generic.List<string> { assetId}, page, PageSize);
					if (responseDto != null)
					{
						totalCount = responseDto.Count;
						if (responseDto.status == StatusCode.InvalidToken)
						{
							// An invalid-token status clears the stored token for the current
							// user, but the page is still passed to the handler below.
							_cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(_zenmeRexClient.CurrentUserId, null, default(System.DateTime));
						}
						var response = assetContainerDownloadHandler?.ProcessDownload(null, responseDto.ContainerList, false);

						// If the handler fails or is absent, the download stops at this page.
						// Otherwise the loop ends on cancellation or once the count is reached.
						if (response != null && !response.HasError)
						{
							page += responseDto.ContainerList.Count;
						}
						else
						{
							break;
						}
					}
					else
					{
						break;
					}
				} while (page < totalCount && !cancellationToken.IsCancellationRequested);
				// Early breaks also return true; false comes only from an exception, for example a
				// null ContainerList when page is advanced.
				return true;
			}
			catch (System.Exception exception)
			{
				ZenmeRex.Logger.ZenmeRexLogger.Logger.LogException("Exception in AssetContainerDownload:DownloadAllContainersHeirarchy", exception);
				return false;
			}
		}

		public void Dispose()
		{
			//no need to dispose anything
		}
	}
}
