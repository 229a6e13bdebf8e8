/*
 * Empty implementation of the asset service callback: the test notification and Dispose do
 * nothing.
 */
using System;
using AssetWcfService.CallBack.Default;

namespace AssetWcfService.CallBack.Default
{
	public class AssetServiceCallBack: IAssetServiceCallBack, IDisposable
	{
		public AssetServiceCallBack()
		{
		}

		public void TestAssetTag(AssetCallBackEntity entity)
		{
		}

		public void Dispose()
		{
		}
	}
}
