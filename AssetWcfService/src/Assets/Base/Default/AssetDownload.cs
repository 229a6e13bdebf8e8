/*
 * Downloads a single asset by wrapping it in a one-item list and passing that list to the asset
 * download handler from the synchronization factory, under the given cancellation token.
 * Exceptions are logged and reported as false.
 */
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Collections.Generic;
using System.Threading;
using static ZenmeRex.Logger.ZenmeRexLogger;
using AssetWcfService.Assets.Base.Interface;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.ModelEntities.Assets;

namespace AssetWcfService.Assets.Base.Default
{
	public class AssetDownload : IAssetDownload
	{

		protected readonly IAssetSyncronizationHandlerFactory _syncronizationHandlerFactory;

		public AssetDownload(IAssetSyncronizationHandlerFactory syncronizationHandlerFactory)
		{
			_syncronizationHandlerFactory = syncronizationHandlerFactory;
		}

		/// <summary>
		/// Method to process asset download with respect to ImageAssetInfo received in image processing
		/// </summary>
		/// <param name="asset"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		public bool ProcessAssetDownload(AssetDto asset, CancellationToken cancellationToken)
		{
			try
			{
				var assetDownloadHandler = _syncronizationHandlerFactory.GetAssetDownloadHandler(cancellationToken);
				// If the factory returns no handler, nothing is downloaded but true is still
				// returned; the handler's own result is not checked.
				assetDownloadHandler?.ProcessDownload(null, new List<AssetDto> { asset }, false);
				return true;
			}
			catch (Exception exception)
			{
				Logger.LogException($"Exception in AssetDownload:ProcessAssetDownload", exception);
				return false;
			}
		}


		public void Dispose()
		{
			//no need to dispose anything
		}

	}
}
