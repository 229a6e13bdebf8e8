/*
 * Contract for downloading one asset under a cancellation token, returning a success flag.
 */
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Threading;

namespace AssetWcfService.Assets.Base.Interface
{
	public interface IAssetDownload: IDisposable
	{
		bool ProcessAssetDownload(AssetDto asset, CancellationToken cancellationToken);
	}
}
