/*
 * Creates asset groups and assets through the services and then edits them through the basic-info
 * edit view model. Each refused or offline save adds a message to Ui.Current.Messages, and the
 * asset service is read back to see what was stored. AddAsset writes an active motor asset
 * together with a Good severity row and wraps it in AssetViewModel. EditAsset sets the name and
 * serial number and runs SaveCommand. A second test builds an inspection round's selected-assets
 * view model and removes one asset from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Catel.IoC;
using Xunit;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.Services.InspectionRounds.Default;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Desktop.ViewModels.Assets.Helper;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.InspectionRounds.Default;
using ZenmeRex.Services.Assets;

namespace ZenmeRex.Desktop.Tests
{
    public partial class JobTests
    {
        /// <summary>
        /// Stores a new asset with its status as the asset-add screen does on save (that screen cannot
        /// load under Mono: its status picker names a WPF window).
        /// </summary>
        private static AssetViewModel AddAsset(string organizationId, string groupId, string name, string serialNumber)
        {
            // Status, type and severity ids all come from the enum mapping service rather than
            // fixed values.
            var mapping = ServiceLocator.Default.ResolveType<IEnumMappingService>();
            var active = mapping.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
            // Every asset is an active motor in the given group, and a null serialNumber leaves
            // the asset without one, as with "Spare".
            var asset = new Asset { AssetId = Guid.NewGuid().ToString(), OrganizationId = organizationId, ContainerId = groupId, AssetTypeId = mapping.GetAssetTypeIdFromAssetTypeStatus(AssetType.Motor), ObjectStatusId = active, AdminDesc = name, SerialNumber = serialNumber, DataStatus = LocalDataStatus.New };
            // The severity row shares the asset's id and organization, so the two rows belong
            // together.
            var status = new AssetSeverity { AssetId = asset.AssetId, AssetSeverityId = Guid.NewGuid().ToString(), SeverityId = mapping.GetAssetSeverityIdFromAssetSeverityStatus(AssetSeverityStatus.Good), ObjectStatusId = active, OrganizationId = organizationId };
            // Asserting the store's result makes a failed insert stop the test here instead of in
            // a later step.
            Assert.True(ServiceLocator.Default.ResolveType<IAssetService>().UpdateDbOnNewAssetCreation(asset, status));
            return new AssetViewModel(asset);
        }

        private static EditAssetBasicInfoUserControlViewModel EditAsset(AssetViewModel asset, string name, string serialNumber)
        {
            // Returns the view model so callers can read IsSavePerformed and the name it kept.
            var edit = new EditAssetBasicInfoUserControlViewModel(asset, new AssetHelper()) { AssetName = name, AssetSerialNumber = serialNumber };
            edit.SaveCommand.Execute(null);
            return edit;
        }

        [Fact]
        public void An_asset_is_edited_but_not_to_an_empty_name_a_used_serial_number_or_one_unchecked_offline()
        {
            var organizationId = _desktop.SignIn().OrganizationId;
            // Saved with no parent arguments, and NewNodeId is then used as the container id for
            // the assets.
            var group = new AssetContainerAddGroupViewModel(null, null) { NewName = "Site" };
            group.SaveCommand.Execute(null);
            var pump = AddAsset(organizationId, group.NewNodeId, "Pump", "SN-1");
            var spare = AddAsset(organizationId, group.NewNodeId, "Spare", null);

            // A name of only whitespace is refused.
            Assert.False(EditAsset(spare, " ", null).IsSavePerformed);
            // "SN-1" already belongs to pump, so this save is refused.
            var taken = EditAsset(spare, "Spare pump", "SN-1");
            Assert.False(taken.IsSavePerformed);
            // The refused save also reverts the name, so "Spare pump" is not kept.
            Assert.Equal("Spare", taken.AssetName);
            Assert.True(EditAsset(spare, "Spare pump", "SN-2").IsSavePerformed);
            // Without the cloud a new serial number cannot be checked: on OK the rest is saved without it.
            _desktop.Offline(() => Assert.True(EditAsset(spare, "Spare pump 2", "SN-3").IsSavePerformed));

            // One message for each refused or offline save, in this order: the empty name, the
            // used serial number, then no connection.
            Assert.Equal(new[] { "ASSET_NAME_CANNOT_BE_EMPTY", "ASSET_ALREADY_EXISTS", "INTERNET_CONNECTIVITY_NOT_AVAILABLE" }.Select(LanguageLookup.GetString), Ui.Current.Messages);
            var service = ServiceLocator.Default.ResolveType<IAssetService>();
            // Pump keeps its name, and spare carries the name from the last save, the offline one.
            Assert.Equal(new[] { "Pump", "Spare pump 2" }, new[] { service.GetAssetDescriptionByAssetId(pump.AssetId), service.GetAssetDescriptionByAssetId(spare.AssetId) });
            // The offline save did not store the unchecked "SN-3".
            Assert.Null(service.GetAssetDetailsBasedOnSerialNumber(organizationId, "SN-3"));
        }

        [Fact]
        public void The_assets_left_in_a_round_keep_their_test_points_after_another_is_taken_out()
        {
            var organizationId = _desktop.SignIn().OrganizationId;
            var group = new AssetContainerAddGroupViewModel(null, null) { NewName = "Round" };
            group.SaveCommand.Execute(null);
            // The ids keep the order Fan, Pump, so ids[0] is the fan and ids[1] the pump.
            var ids = new[] { "Fan", "Pump" }.Select(name => AddAsset(organizationId, group.NewNodeId, name, null).AssetId).ToList();
            // Only the fan gets a test point ("Bearing"), and the pump is added with none.
            var fan = new IRAsset(ids[0], true) { SelectedTestPoints = new List<IIRTestPoint> { new IRTestPoint("Bearing", "Bearing", true) } };
            var chosen = InspectionRoundViewModelCreator.Instance.CreateInspectionRoundSelectedAssetsViewModel(new[] { fan, new IRAsset(ids[1], true) }, ids);

            // Removes the pump, leaving the fan as the single selected asset.
            chosen.DeleteSelectedAssets(new List<string> { ids[1] });

            // Single throws unless exactly one asset is left, and that asset must still report its
            // test point.
            Assert.True(((IInspectionRoundSelectedAssetViewModel)chosen.SelectedAssetsViewModelData.Single()).IsTestPointAvailable);
        }
    }
}
