using System;
using AssetWcfService;
using AssetWcfService.Default;
using Catel.IoC;
using Xunit;
using ZenmeRex.DAL.Interface.Assets;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default;

namespace WcfServices.Tests
{
    [Collection("wcf")]
    public class AssetTests
    {
        private readonly WcfFixture _fixture;

        public AssetTests(WcfFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void An_asset_tag_on_demand_finds_the_cloud_asset_by_serial_number_and_stores_it()
        {
            // A fresh serial number per run keeps the lookup from matching an asset that another
            // test posted to the same fixture server.
            var serialNumber = "SN-" + Guid.NewGuid().ToString("N");
            var assetId = _fixture.PostCloudAsset(serialNumber, "II900", "Compressor 4");

            Assert.Equal(assetId, new AssetService().PerformAssetTagOnDemand(serialNumber, "II900"));
            Assert.Equal("Compressor 4", ServiceLocator.Default.ResolveType<IAssetDataAccessLayer>().GetAssetDescriptionByAssetId(assetId));
        }

        [Fact]
        public void A_serial_number_without_an_asset_gives_no_asset_id_and_asks_for_a_retry()
        {
            var serialNumber = "SN-" + Guid.NewGuid().ToString("N");

            // With no cloud asset the service returns an empty string, not null.
            Assert.Equal(string.Empty, new AssetService().PerformAssetTagOnDemand(serialNumber, "II900"));
            // AssetTagProcess returns true for a filled-in info even with no asset behind it, and
            // false for null.
            Assert.True(new AssetDbService().AssetTagProcess(new ImageAssetInfo { SerialNumber = serialNumber, ModelName = "II900", MeasurementId = "m1" }));
            Assert.False(new AssetDbService().AssetTagProcess(null));
        }
    }
}
