/*
 * Duplex WCF service contract: clients call the two request-reply operations and receive
 * notifications through IAssetServiceCallBack.
 */
using System.ServiceModel;
using AssetWcfService.CallBack;
using ZenmeRex.ModelEntities;

namespace AssetWcfService
{
	[ServiceContract(CallbackContract = typeof(IAssetServiceCallBack))]
	public interface IAssetService
	{
		[OperationContract]
		string PerformAssetTagOnDemand(string assetSerialNumber, string modelName);

		[OperationContract] void NotifyLoggedInUserChange(bool isUserChanged);
	}
}
