using System;

namespace AssetWcfService.AssetTag.Interface
{
	/// <summary>
	/// Contract of the shared asset tag logic; the facades build on it.
	/// </summary>
	public interface IAssetTagBase : IDisposable
	{
	}
}
