/*
 * Callback contract for the asset service; its one operation is one-way, so the service does not
 * wait for a reply.
 */
using System;
using System.ServiceModel;
using AssetWcfService.CallBack.Default;

namespace AssetWcfService.CallBack
{
	public interface IAssetServiceCallBack : IDisposable
	{
		[OperationContract(IsOneWay = true)]
		void TestAssetTag(AssetCallBackEntity entity);
	}
}
