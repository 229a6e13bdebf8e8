/*
 * Contract for an on-demand asset tag sync by serial number and model, returning a string result.
 */
using System.Threading;

namespace AssetWcfService
{
	public interface IAssetOnDemandFacade
	{
		string PerformAssetTagOnDemandSync(string assetSerialNumber, string modelName, CancellationToken cancellationToken);
	}
}
