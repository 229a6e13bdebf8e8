namespace AssetWcfService
{
	/// <summary>
	/// Contract of AssetDataService, which holds the cloud client for asset calls and exposes no
	/// members of its own.
	/// </summary>
	public interface IAssetDataService
	{
	}
}
