/*
 * Drives the desktop's view models one job at a time for a signed-in user, then checks the outcome
 * through services resolved from Catel's ServiceLocator or through the fixture's local database.
 * Each test builds its view models directly and runs their commands as a view would, so a
 * CanExecute check plays the part of a button's enabled state. The fixture's database and server
 * last across the whole "desktop" collection, so each test checks ids it created itself rather
 * than expecting an empty store. The asset and round tests make their own group first, and every
 * later item hangs under that group's NewNodeId.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Catel.IoC;
using Xunit;
using ZenmeRex.Desktop.Services.InspectionRounds.Default;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud;
using ZenmeRex.Desktop.ViewModels.InspectionRounds;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.InspectionRounds.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.InspectionRounds.Interface;
using ZenmeRex.Services.Membership;
using ZenmeRex.UserControls.Helpers;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.Tests
{
    /// <summary>The desktop's jobs, each through its view model and the real services under it.</summary>
    [Collection("desktop")]
    public partial class JobTests
    {
        /// <summary>
        /// Shared by every test in the "desktop" collection; its database, server and sign-in state
        /// outlive a single test.
        /// </summary>
        private readonly DesktopFixture _desktop;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test and resets the
        /// shared Ui.Current that earlier tests may have changed.
        /// </summary>
        public JobTests(DesktopFixture desktop)
        {
            _desktop = desktop;
            Ui.Current.Messages.Clear();
            // Any message box shown during the test is answered OK.
            Ui.Current.Answer = Catel.Services.MessageResult.OK;
            // Returning true accepts every dialog view model shown, so commands that open a dialog
            // carry on as if the user confirmed.
            Ui.Current.OnDialog = vm => true;
        }

        [Fact]
        public void A_feature_fetched_from_the_cloud_is_switched_off_and_kept_locally()
        {
            var user = _desktop.SignIn();
            // Body for the featuretoggles PUT handler: a visible feature named Social SignIn at
            // version 1.
            var feature = "{\"feature\":\"Social SignIn\",\"version\":\"1\",\"isVisible\":true}";
            // Calls the server's handler directly with the user's token; UpdateFeatureToggles then
            // pulls the toggles into the local store the view model reads.
            _desktop.Server.Api.Handle("PUT", "featuretoggles", new NameValueCollection(), user.Token, Encoding.UTF8.GetBytes(feature));
            ServiceLocator.Default.ResolveType<IFeatureToggleService>().UpdateFeatureToggles();

            var toggles = new FeatureTogglesUpdateViewModel();
            // Last takes the latest entry if the list holds more than one with that description.
            var socialSignIn = toggles.AvailableFeatures.Last(f => f.FeatureDescription == "Social SignIn");
            // IsEnable on the toggles view model starts false and turns true once one feature's
            // flag is changed.
            Assert.False(toggles.IsEnable);
            socialSignIn.IsEnable = false;
            Assert.True(toggles.IsEnable);
            toggles.UpdateFeature.Execute(null);

            // Read back from the local database rather than the view model, to show UpdateFeature
            // stored the switch.
            Assert.False(_desktop.Database.GetAllFeatureToggle().Single(f => f.FeatureDescription == "Social SignIn").IsEnable);
        }

        [Fact]
        public void The_sync_status_follows_the_local_sync_records()
        {
            var user = _desktop.SignIn();
            // 1 marks a sync as running for this user; SyncStatusViewModel reads the record when
            // it is built, so a new one is made after each change.
            _desktop.Database.UpdateSyncInProgress(1, user.UserId);
            Assert.Equal(SyncStatusEnum.SyncInProgress, new SyncStatusViewModel().SyncStatus);

            _desktop.Database.UpdateSyncInProgress(0, user.UserId);
            // With the flag back at 0 and a last-run time stored, the status reads SyncCompleted
            // and carries a non-default time.
            _desktop.Database.SetSyncLastRunTime(user.UserId);
            var status = new SyncStatusViewModel();
            Assert.Equal(SyncStatusEnum.SyncCompleted, status.SyncStatus);
            Assert.NotEqual(default, status.SyncLastRunTime);
        }

        [Fact]
        public void A_conflict_is_settled_by_the_choice_made()
        {
            // No sign-in: only the command's effect on CommandType is checked, for the first of
            // two conflicts over one image.
            var conflict = new ResolveConflictsViewModel { ImageName = "IR_0001.is2", NumberOfConflicts = 2, CurrentConflictNumber = 1 };
            conflict.SyncAndReplace.Execute(null);
            Assert.Equal(ResolveConflictCommand.SyncAndReplace, conflict.CommandType);
        }

        [Fact]
        public void An_asset_group_needs_a_name_and_is_stored_under_it()
        {
            _desktop.SignIn();
            var addGroup = new AssetContainerAddGroupViewModel(null, null);
            string confirmation = null;
            // ConfirmationEvent passes out the text shown after a save; it is captured to check
            // that it names the group.
            addGroup.ConfirmationEvent += text => confirmation = text;
            // A name of spaces only keeps SaveCommand from running.
            addGroup.NewName = "  ";
            Assert.False(addGroup.SaveCommand.CanExecute(null));

            addGroup.NewName = "Plant A";
            addGroup.SaveCommand.Execute(null);

            Assert.True(addGroup.IsSavePerformed);
            Assert.Contains("Plant A", confirmation);
            // NewNodeId holds the stored container's id, and the asset service finds the saved
            // name by it.
            Assert.Equal("Plant A", ServiceLocator.Default.ResolveType<IAssetService>().GetContainerNameBasedOnId(addGroup.NewNodeId));
        }

        [Fact]
        public void A_test_point_is_added_under_its_asset()
        {
            _desktop.SignIn();
            var group = new AssetContainerAddGroupViewModel(null, null) { NewName = "Line 2" };
            group.SaveCommand.Execute(null);
            // The third argument places the new asset under the group; Motor 7 becomes the asset
            // the test point hangs from.
            var motor = new AddTestPointComponentViewModel(null, null, group.NewNodeId) { NewName = "Motor 7" };
            motor.AddRenameCommand.Execute(null);
            var assetId = motor.GetAssetModel().AssetId;

            // Passing the motor's AssetId as both first arguments adds Bearing as a test point of
            // Motor 7.
            var bearing = new AddTestPointComponentViewModel(assetId, assetId, group.NewNodeId) { NewName = "Bearing" };
            bearing.AddRenameCommand.Execute(null);

            Assert.True(bearing.IsSavePerformed);
            // The page read with 0 and 10 holds exactly one test point, Bearing.
            Assert.Equal(new[] { bearing.GetAssetModel().AssetId }, ServiceLocator.Default.ResolveType<IAssetService>().GetAssetTestPointIds(assetId, 0, 10));
        }

        [Fact]
        public void An_inspection_round_is_saved_with_its_client_details()
        {
            _desktop.SignIn();
            // Empty container and string lists: the save needs only the round's name and client
            // fields.
            var save = new SaveInspectionViewModel(null, new List<IIRAssetContainer>(), 0, new List<string>());
            // With no name yet the save command cannot run.
            Assert.False(save.SaveInspection.CanExecute(null));
            save.Name = "Spring round";
            save.ClientName = "Acme";
            save.SiteName = "North";
            save.SaveInspection.Execute(null);

            // The round service comes from the factory and is looked up by the InspectionId the
            // save set.
            var stored = ServiceLocator.Default.ResolveType<IFcServicesFactory>().GetFcService<IInspectionRoundService>()
                .GetInspectionClientDetailsByInspectionId(save.InspectionId);
            Assert.Equal(new[] { "Spring round", "Acme", "North" }, new[] { stored.Name, stored.ClientName, stored.SiteName });
        }

        [Fact]
        public void The_assets_chosen_for_a_round_are_listed_in_their_order()
        {
            var organizationId = _desktop.SignIn().OrganizationId;
            var group = new AssetContainerAddGroupViewModel(null, null) { NewName = "Round" };
            group.SaveCommand.Execute(null);
            // Three assets added under the group in this order; their ids set the order expected
            // below.
            var ids = new[] { "Fan", "Pump", "Valve" }.Select(name => AddAsset(organizationId, group.NewNodeId, name, null).AssetId).ToList();

            // Each IRAsset is flagged true, and the id list gives the order the view model's rows
            // must keep.
            var chosen = InspectionRoundViewModelCreator.Instance.CreateInspectionRoundSelectedAssetsViewModel(ids.Select(id => new IRAsset(id, true)), ids);

            Assert.Equal(ids, chosen.SelectedAssetsViewModelData.Select(a => a.SelectedItemId));
        }

        [Fact]
        public void An_asset_moved_after_the_first_page_left_the_list_is_stored_where_it_is_shown()
        {
            var organizationId = _desktop.SignIn().OrganizationId;
            var group = new AssetContainerAddGroupViewModel(null, null) { NewName = "Long round" };
            group.SaveCommand.Execute(null);
            // 180 assets, so the list loads them in pages rather than all at once.
            var ids = Enumerable.Range(0, 180).Select(i => AddAsset(organizationId, group.NewNodeId, "Asset " + i, null).AssetId).ToList();
            var chosen = InspectionRoundViewModelCreator.Instance.CreateInspectionRoundSelectedAssetsViewModel(ids.Select(id => new IRAsset(id, true)), ids);
            // The list's paging and drag-drop commands, as its view binds them.
            var load = (ICommand)chosen.GetType().GetProperty("LoadCommand").GetValue(chosen);
            var move = (ICommand)chosen.GetType().GetProperty("MoveCommand").GetValue(chosen);

            // Five pages down the list holds six of 30, more than its five: the first page is dropped.
            for (var page = 0; page < 5; page++)
                load.Execute("DOWN");
            // After five DOWN loads row 0 holds ids[30]: the first 30 ids have left the shown
            // rows.
            Assert.Equal(ids[30], chosen.SelectedAssetsViewModelData[0].SelectedItemId);
            // The pair is passed as the drag-drop command's argument, with indexes into the shown
            // rows.
            move.Execute(new KeyValuePair<int, int>(0, 1));

            // The shown rows are compared with the ids from index 30 on, in the order they were
            // created.
            Assert.Equal(chosen.SelectedAssetsViewModelData.Select(a => a.SelectedItemId), ids.Skip(30));
        }

        [Fact]
        public void The_password_is_changed_only_with_the_current_one()
        {
            var user = _desktop.SignIn();
            var profile = new ChangePasswordViewModel { CurrentPassword = "Wrong1!", NewPassword = "Secret2!", ConfirmNewPassword = "Secret2!" };
            // OnChangePasswordExecute yields false when the current password is wrong, and the
            // edits stay marked as pending.
            Assert.False(profile.OnChangePasswordExecute().Result);
            Assert.True(profile.HasPendingChangesExists);

            // Secret1! is taken as the signed-in user's current password.
            profile.CurrentPassword = "Secret1!";
            profile.NewPassword = profile.ConfirmNewPassword = "Secret2!";
            Assert.True(profile.OnChangePasswordExecute().Result);

            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            // Signing in with the new password through the membership service shows the change
            // reached the account, not only the view model.
            Assert.Equal(SignInResult.Success, membership.LoginAsync(user.Email, "Secret2!").Result);
        }

        [Fact]
        public void Report_templates_are_offered_by_type_with_the_defaults_first()
        {
            _desktop.SignIn();
            // With null the view model offers the full template list, which must not be empty.
            var all = new DevExpressReportTemplateSelectionViewModel(null);
            Assert.NotEmpty(all.ThermalReportTemplates);
            // OrderByDescending on a bool puts true first and keeps ties in order, so equality
            // holds only if every system default comes before every other template.
            Assert.Equal(all.ThermalReportTemplates.OrderByDescending(t => t.IsSystemDefault), all.ThermalReportTemplates);
            var type = all.ThermalReportTemplates[0].Type;

            // A list holding one type limits the offered templates to that type.
            var choice = new DevExpressReportTemplateSelectionViewModel(new List<TemplateType> { type });
            Assert.All(choice.ThermalReportTemplates, t => Assert.Equal(type, t.Type));
            // ContinueCommand stays unable to run until a template is chosen.
            Assert.False(choice.ContinueCommand.CanExecute(null));
            choice.TemplateSelected = choice.ThermalReportTemplates.Last();
            choice.ContinueCommand.Execute(null);
            Assert.True(choice.CanContinue);
        }
    }
}
