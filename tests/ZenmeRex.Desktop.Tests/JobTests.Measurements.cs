/*
 * Covers the measurement work: importing picked files into the measurements folder through
 * IImportService, and listing measurements through MeasurementFrameworkModel over rows inserted
 * straight into the database. It also covers deletion through IMeasurementDeletionService, where
 * Ui.Current.Answer gives the user's confirmation, along with CNX resistance compensation and the
 * rename rules. Tool classes derived from BaseCnxToolType either feed queued live readings or
 * throw while listing files, which drives the live-data and tool screens. Tests that change a
 * shared setting restore it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Catel.IoC;
using Catel.Services;
using CnxTool.Plugin.ToolTypes.Default;
using Xunit;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
using VirtualizationFramework.Default;
using ZenmeRex.Utils;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;

namespace ZenmeRex.Desktop.Tests
{
    public partial class JobTests
    {
        /// <summary>
        /// Import takes the files the user picked (from a tool's card or a folder) into a new folder of the
        /// user's measurements; importing from a connected tool itself names WPF's Mouse, which Mono cannot load.
        /// </summary>
        [Fact]
        public void Picked_measurement_files_are_imported_into_the_measurements_folder()
        {
            _desktop.SignIn();
            // A fresh temporary folder holds the picked file, so runs never share files.
            var card = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            File.WriteAllText(Path.Combine(card, "IR_0001.IS2"), "image");
            var import = ServiceLocator.Default.ResolveType<IImportService>();
            var done = false;
            import.DownloadCompleted += (sender, failures) => done = true;

            import.ImportFiles(new[] { Path.Combine(card, "IR_0001.IS2") });
            // Import runs in the background, so the test waits for DownloadCompleted.
            Ui.Until(() => done);

            Assert.True(import.DownloadSuccess);
            var folder = ServiceLocator.Default.ResolveType<ISettingsManager>().MeasurementsFolder;
            // The search includes subfolders because import creates a new folder, and Single
            // demands exactly one copy.
            Assert.Equal("image", File.ReadAllText(Directory.GetFiles(folder, "IR_0001.IS2", SearchOption.AllDirectories).Single()));
            // The message starts with the file count, here "1 ", followed by the localized text.
            Assert.Equal("1 " + LanguageLookup.GetString("FILES_IMPORTED"), Ui.Current.Messages.Single());
        }

        [Fact]
        public void Picked_files_of_the_same_name_from_two_folders_are_both_imported()
        {
            _desktop.SignIn();
            // A unique name means the recursive search below finds only the two files picked here.
            var name = "IR_" + Guid.NewGuid().ToString("N") + ".IS2";
            // Two folders each get a file of the same name but with different content.
            var picked = new[] { "first", "second" }.Select(text =>
            {
                var card = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
                File.WriteAllText(Path.Combine(card, name), text);
                return Path.Combine(card, name);
            }).ToArray();
            var import = ServiceLocator.Default.ResolveType<IImportService>();
            var done = false;
            import.DownloadCompleted += (sender, failures) => done = true;

            import.ImportFiles(picked);
            Ui.Until(() => done);

            Assert.True(import.DownloadSuccess);
            var folder = ServiceLocator.Default.ResolveType<ISettingsManager>().MeasurementsFolder;
            // Sorting makes the check ignore import order, and both contents present means neither
            // file overwrote the other.
            Assert.Equal(new[] { "first", "second" }, Directory.GetFiles(folder, name, SearchOption.AllDirectories).Select(File.ReadAllText).OrderBy(text => text));
        }

        /// <summary>
        /// Inserts a header that ties the measurement to a user and a type, then a detail that
        /// carries the file name, and returns the detail id, which is the value Listed reports.
        /// </summary>
        private string AddMeasurement(string userId, string type, string name)
        {
            var active = ServiceLocator.Default.ResolveType<IEnumMappingService>().GetObjectStatusIdFromObjectStatus(ObjectStatus.Active);
            var header = Guid.NewGuid().ToString();
            _desktop.Database.InsertData("MeasurementHeaders", new Dictionary<string, object> { { "MeasurementHeaderId", header }, { "UserAccountId", userId }, { "MeasurementTypeId", type }, { "ObjectStatusId", active }, { "CreatedDate", DateTime.UtcNow } });
            var detail = Guid.NewGuid().ToString();
            _desktop.Database.InsertData("MeasurementDetails", new Dictionary<string, object> { { "MeasurementDetailId", detail }, { "MeasurementHeaderId", header }, { "OriginalName", name }, { "ObjectStatusId", active }, { "DetailType", "MeasurementDetailOverall" } });
            return detail;
        }

        /// <summary>
        /// Ids are sorted so comparisons ignore the newest-to-oldest order the model applies.
        /// </summary>
        private static string[] Listed(string userId, string search, params string[] types) => new MeasurementFrameworkModel(30, 6, DALEnum.MeasurementsOrReport)
            .RetrieveData(new MeasurementReportVirtualizationFrameworkModelEntity(userId, search, SortType.NewestToOldest, types.ToList(), TemparatureUnit.CELSIUS), DataSelection.Current)
            .Select(m => m.MeasurementDetailId).OrderBy(id => id).ToArray();

        /// <summary>The measurements tab (its view model names WPF's Visibility) lists through the framework model it makes.</summary>
        [Fact]
        public void The_measurement_list_holds_the_users_measurements_of_the_chosen_types_that_match_the_search()
        {
            var userId = _desktop.SignIn().UserId;
            var pump = AddMeasurement(userId, "MeasurementThermal", "pump_IR_0001.is2");
            var fan = AddMeasurement(userId, "MeasurementThermal", "fan_IR_0002.is2");
            var insulation = AddMeasurement(userId, "MeasurementInsulation", "pump_IT_0003.csv");
            // This measurement belongs to another user and must never be listed.
            AddMeasurement(Guid.NewGuid().ToString(), "MeasurementThermal", "pump_IR_0004.is2");

            Assert.Equal(new[] { pump, fan, insulation }.OrderBy(id => id), Listed(userId, "", "MeasurementThermal", "MeasurementInsulation"));
            Assert.Equal(new[] { pump, fan }.OrderBy(id => id), Listed(userId, "", "MeasurementThermal"));
            // Searching for "pump" keeps pump_IR_0001 and pump_IT_0003 but drops fan_IR_0002, and
            // the other user's pump_IR_0004 is excluded by user.
            Assert.Equal(new[] { pump, insulation }.OrderBy(id => id), Listed(userId, "pump", "MeasurementThermal", "MeasurementInsulation"));
        }

        [Fact]
        public void A_measurement_is_deleted_only_when_the_user_confirms()
        {
            var userId = _desktop.SignIn().UserId;
            var pump = AddMeasurement(userId, "MeasurementThermal", "pump_IR_0001.is2");
            var deletion = ServiceLocator.Default.ResolveType<IMeasurementDeletionService>();
            IEnumerable<string> deleted = null;
            deletion.OnMeasurementsDeleted += (sender, ids) => deleted = ids;

            // Answering No to the confirmation must leave the measurement listed.
            Ui.Current.Answer = MessageResult.No;
            deletion.DeleteMeasurements(true, pump, "Delete?", MeasurementCategory.ThermalImage).Wait();
            Assert.Equal(new[] { pump }, Listed(userId, "", "MeasurementThermal"));

            Ui.Current.Answer = MessageResult.Yes;
            deletion.DeleteMeasurements(true, pump, "Delete?", MeasurementCategory.ThermalImage).Wait();
            // After Yes, the deleted event carries exactly the one id that was asked for.
            Assert.Equal(new[] { pump }, deleted);
            Assert.Empty(Listed(userId, "", "MeasurementThermal"));
        }

        [Fact]
        public void An_acoustic_measurement_is_deleted_when_the_user_confirms()
        {
            var userId = _desktop.SignIn().UserId;
            var group = Guid.NewGuid().ToString();
            var detail = Guid.NewGuid().ToString();
            var file = Path.Combine(Path.GetTempPath(), detail + ".sv2");
            File.WriteAllText(file, "sound");
            // The folder named after the detail id sits under the acoustic measurements path, next
            // to the sound file.
            Directory.CreateDirectory(Path.Combine(FileUtilInstance.Instance.GetAcousticMeasurementsPath(), detail));
            var active = ServiceLocator.Default.ResolveType<IEnumMappingService>().GetObjectStatusIdFromObjectStatus(ObjectStatus.Active);
            _desktop.Database.InsertData("AcousticMeasurementGroup", new Dictionary<string, object> { { "AcousticMeasurementGroupId", group }, { "UserAccountId", userId }, { "ObjectStatusId", active }, { "DataStatusId", 1 } });
            _desktop.Database.InsertData("AcousticMeasurementDetail", new Dictionary<string, object> { { "AcousticMeasurementDetailId", detail }, { "AcousticMeasurementGroupId", group }, { "LocalFilePath", file } });
            // The service is built here with Ui.Current, so the confirmation answer set below
            // applies to it.
            var deletion = new MeasurementDeletionService(Ui.Current, ServiceLocator.Default.ResolveType<IMeasurementService>());
            IEnumerable<string> deleted = null;
            deletion.OnMeasurementsDeleted += (sender, ids) => deleted = ids;

            Ui.Current.Answer = MessageResult.Yes;
            deletion.DeleteMeasurements(true, detail, "Delete?", MeasurementCategory.AcousticMeasurement).Wait();

            Assert.Equal(new[] { detail }, deleted);
            // Deletion also removes the file named in LocalFilePath.
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void A_cnx_resistance_is_compensated_for_a_temperature_typed_in_fahrenheit()
        {
            var settings = ServiceLocator.Default.ResolveType<ISettingsManager>();
            // The user's unit is saved so the finally block can restore it for the other tests.
            var unit = settings.SpecifiedTemparatureUnit;
            try
            {
                settings.SpecifiedTemparatureUnit = TemparatureUnit.Fahrenheit;
                var info = new ZenmeRex.Desktop.ViewModels.Cnx.CnxInfoMeasurementViewModel { MeasuredResistance = "1000", MeasuredResistanceValue = 1000, CompensatedResistanceUnit = "Ω" };

                // 86 °F is 30 °C, 10 °C below the 40 °C reference: the resistance halves.
                info.TemperatureCompensation = "86.0";
                info.PrepareCompensatedResistance();

                // The compensated value is read from the tooltip, as the number followed by the
                // unit.
                Assert.Equal("500 Ω", info.CompensatedResistanceToolTip);
            }
            finally
            {
                settings.SpecifiedTemparatureUnit = unit;
            }
        }

        /// <summary>Renaming the file itself sets WPF's wait cursor (Mouse), which Mono cannot load: the name rules are tested.</summary>
        [Fact]
        public void A_measurement_is_not_renamed_to_an_empty_name_or_one_a_file_cannot_have()
        {
            var rename = new MeasurementRenameViewModel(Path.Combine(Path.GetTempPath(), "pump_IR_0001.is2"), new BaseMeasurementViewModel(), FileUtilInstance.Instance);
            // The name is the file name without its extension.
            Assert.Equal("pump_IR_0001", rename.MeasurementName);

            // Whitespace, a slash and a colon each make the name invalid.
            foreach (var name in new[] { " ", "pump/1", "pump:1" })
            {
                rename.MeasurementName = name;
                Assert.True(rename.IsMeasurementNameInvalid);
            }
            // None of the invalid names is kept, and the name goes back to the one from the file.
            Assert.Equal("pump_IR_0001", rename.MeasurementName);
            rename.MeasurementName = "main pump";
            Assert.False(rename.IsMeasurementNameInvalid);
            Assert.True(rename.RenameCommand.CanExecute(null));
        }

        /// <summary>An insulation tester that hands out the live readings queued for it.</summary>
        private sealed class LiveTester : BaseCnxToolType
        {
            /// <summary>
            /// Each live read takes the next queued reading, and Dequeue throws once the queue is
            /// empty, so the test queues one reading per PrepareCnxLiveData call.
            /// </summary>
            public Queue<string> Readings { get; } = new Queue<string>();
            public override string GetCnxLiveDataFromTool(ITool tool, CancellationTokenSource cancellationToken) => Readings.Dequeue();
        }

        /// <summary>A timed insulation test read live ends with the question whether to keep its result; Yes hands
        /// the readings to the store, whose progress dialog opens.</summary>
        [Fact]
        public void A_timed_insulation_test_read_live_is_handed_to_the_store_when_the_user_says_yes()
        {
            _desktop.SignIn();
            var tester = new LiveTester();
            // 11 characters of frame, the test mode (03, PI), a separator, the reading, 2 closing characters.
            tester.Readings.Enqueue("#LIVEDATA0003,1,T1,3C,1E,1F4,NotAvailable,0,0,500V,0,2nA,0,250MO,0,1nF,0,0,0,0\r\n");
            tester.Readings.Enqueue("#LIVEDATA0003,2,T1,3C,3C,1F4,TimeLimited,0,0,500V,0,2nA,0,260MO,0,1nF,0,0,0,0\r\n");
            var storing = false;
            // Records whether the store's progress dialog was shown among the dialogs opened.
            Ui.Current.OnDialog = vm => storing |= vm is CnxDownloadProgressViewModel;
            Ui.Current.Answer = MessageResult.Yes;

            var screen = new EeVeeLiveDataViewModel(new Tool(tester, "1587 FC", "1587", "123", CommunicationChannel.USB, "COM3", true), AsyncUtilsSingleton.Instance);
            // The first call takes the first reading, and the second takes the time-limited one
            // that ends the test and asks the question answered Yes.
            screen.PrepareCnxLiveData();
            screen.PrepareCnxLiveData();
            Ui.Until(() => storing);
            screen.Dispose();

            // The only message shown is the question whether to keep the result.
            Assert.Single(Ui.Current.Messages);
            Assert.True(storing);
        }

        /// <summary>A pocket imager updates its firmware only over WiFi, so not through a device of another kind.</summary>
        [Fact]
        public void A_pocket_imager_reached_through_another_kind_of_device_cannot_update_its_firmware()
        {
            _desktop.SignIn();
            // The tool is reached over USB, and the using block disposes the screen.
            using (var screen = new ToolViewModel(new Tool(new LiveTester(), "PTi120", "123", CommunicationChannel.USB, new object(), "PTi120"), null, null))
            {
                Assert.False(screen.UpdateFirmwareCommand.CanExecute(null));
            }
        }

        /// <summary>A tool that is unplugged while its files are listed.</summary>
        private sealed class UnpluggedTester : BaseCnxToolType
        {
            /// <summary>
            /// Listing fails with an IOException, as when the tool is unplugged.
            /// </summary>
            public override IEnumerable<IToolFile> GetDirectoryContents(ITool tool, string path = null) => throw new IOException("The tool was unplugged.");
        }

        [Fact]
        public void A_download_from_a_tool_unplugged_while_its_files_are_listed_ends_and_frees_the_menu()
        {
            _desktop.SignIn();
            using (var screen = new ToolViewModel(new Tool(new UnpluggedTester(), "Ti480", "123", CommunicationChannel.USB, new object(), "Ti480"), null, null))
            {
                screen.DownloadFromTool();
                // Waits until the menu is free again, which shows that the failed download ended.
                Ui.Until(() => screen.CanPerformMenuOperation);

                Assert.True(screen.CanPerformMenuOperation);
            }
        }

        /// <summary>An assignment with no download before it fails: the screen shows it ended, and not as assigned.</summary>
        [Fact]
        public void A_failed_asset_assignment_is_shown_as_not_assigned()
        {
            // A new ImportService has downloaded nothing, so the assignment that follows has
            // nothing to work on.
            var progress = new DownloadAndAssetAssignProgressViewModel(new CancellationTokenSource(), new ImportService(), null, null, "", true, false);

            progress.ConnectivityContinueCommand.Execute(null);
            // ShowAssetAssignMessage shows the assignment has ended, and IsAssetsAssigned must
            // then stay false.
            Ui.Until(() => progress.ShowAssetAssignMessage);

            Assert.True(progress.ShowAssetAssignMessage);
            Assert.False(progress.IsAssetsAssigned);
        }
    }
}
