/*
 * Contract for the per-asset container download, with a settable client that callers can replace
 * before calling it.
 */
using System;
using System.Threading;
using ZenmeRex.Services.WebApiClients;

namespace AssetWcfService.AssetContainer.Base.Interface
{
	public interface IAssetContainerDownload : IDisposable
	{
		bool ProcessAssetContainerDownload(string assetId, CancellationToken cancellationToken);

		IAssetZenmeRexServiceClient ZenmeRexClient { get; set; }
	}
}
