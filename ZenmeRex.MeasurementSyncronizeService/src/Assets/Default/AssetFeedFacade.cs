/*
 * Holds no state or behaviour; its only member is an empty constructor.
 */
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.Services.WebApiClients;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    public class AssetFeedFacade
    {
        public AssetFeedFacade()
        {
        }
    }
}
