/*
 * Duplex WCF client for the asset service whose two methods pass their arguments straight to the
 * channel; callbacks arrive through the InstanceContext given to the constructor.
 */
using AssetWcfService;
using System.ServiceModel;

namespace MeasurementImportWcfService.AssetClient
{
    public class AssetClient:DuplexClientBase<IAssetService>
    {
        public AssetClient(InstanceContext context): base(context) { }
        /// <summary>
        /// Blocks until the service replies and returns its string unchanged.
        /// </summary>
        public string PerformAssetTagOnDemand(string assetSerialNumber, string modelName)
        {
            return Channel.PerformAssetTagOnDemand(assetSerialNumber, modelName);
        }
        public void NotifyUserChange(bool isUserChanged)
        {
            Channel.NotifyLoggedInUserChange(isUserChanged);
        }
    }
}
