/*
 * Duplex client for the asset service. Its methods pass calls straight to the channel, and
 * callbacks arrive on the InstanceContext the caller supplies.
 */
using System.ServiceModel;
using AssetWcfService;

namespace WCFClient
{
    public class AssetClient : DuplexClientBase<IAssetService>
    {
        public AssetClient(InstanceContext context) : base(context)
        {
        }

        public void AssetTag()
        {
            Channel.PerformAssetTagOnDemand(string.Empty, string.Empty);
        }

        public void NotifyUserChange(bool isUserChanged)
        {
            Channel.NotifyLoggedInUserChange(isUserChanged);
        }
    }
}
