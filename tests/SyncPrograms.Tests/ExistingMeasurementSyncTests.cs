/*
 * Drives the measurement sync Windows service through its non-public lifecycle members, reached by
 * reflection, against the shared fixture's cloud API and SQLite database. Each sync test signs a
 * user in and seeds the data: measurement rows written straight into SQLite, an asset-mapping
 * patch row naming their header ids, and the matching asset link posted to the cloud. It then
 * starts the service, fires one timer tick by hand and stops it. The checks read the local
 * database afterwards: the asset id copied into the detail row and how many patch rows remain.
 * Classes in the "programs" collection share one fixture, so users and rows of earlier tests stay
 * in the database.
 */
using System;
using System.Collections.Specialized;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Threading;
using Catel.IoC;
using ExistingMeasurementSyncService;
using Newtonsoft.Json;
using Xunit;
using ZenmeRex.DAL.Factory;
using ZenmeRex.MeasurementSyncronizeService.ExistingMeasurentSync.Default;
using ZenmeRex.ModelEntities.FenlaZaPatchModels;
using ZenmeRex.ModelEntities.FenlaZaPatchModels.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Utils;
using static SyncPrograms.Tests.ProgramFixture;

namespace SyncPrograms.Tests
{
    /// <summary>003: the Windows service as mono-service runs it (OnStart, its timer's tick, OnStop).</summary>
    [Collection("programs")]
    public class ExistingMeasurementSyncTests
    {
        /// <summary>
        /// Shared by every test of the collection; its Dal and Server keep their data from one test
        /// to the next.
        /// </summary>
        private readonly ProgramFixture _machine;

        public ExistingMeasurementSyncTests(ProgramFixture machine)
        {
            _machine = machine;
        }

        /// <summary>Started, it waits for the database, registers its services and builds its wrapper.</summary>
        private static ExistingMeasurementSync Start()
        {
            var service = new ExistingMeasurementSync();
            // Call passes the argument array as OnStart's single string[] parameter. WaitFor then
            // polls for up to 30 s, failing the test if _wrapper is still null.
            Call(service, "OnStart", new object[] { new string[0] });
            WaitFor(() => Field<ExistingMeasurementSyncWrapper>(service, "_wrapper") != null);
            return service;
        }

        /// <summary>
        /// A measurement taken before its asset was mapped (rows written directly: the measurement
        /// classes hold WPF previews), its patch row, and the cloud's asset link. Returns the header id.
        /// </summary>
        private string MeasurementWaitingForAsset(IUser user)
        {
            // The header id is reused as the detail id, so
            // GetAssetIdFromMeasurementDetail(headerId) finds the detail row inserted below.
            var headerId = Guid.NewGuid().ToString();
            using (var connection = new SQLiteConnection("Data Source=" + FileUtils.DataBasePath))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // Only the id columns are given; the insert succeeds only while every other column
                // of both tables accepts a null or default.
                command.CommandText = "INSERT INTO MeasurementHeaders (MeasurementHeaderId, UserAccountId) VALUES (@h, @u);" +
                                      "INSERT INTO MeasurementDetails (MeasurementDetailId, MeasurementHeaderId) VALUES (@h, @h)";
                command.Parameters.AddWithValue("@h", headerId);
                command.Parameters.AddWithValue("@u", user.UserId);
                command.ExecuteNonQuery();
            }
            // The patch content is a JSON array of one header id, stored as UTF-32 bytes, unlike
            // the UTF-8 body posted to the cloud below.
            var ids = JsonConvert.SerializeObject(new[] { new MeasurementHeaderIdJsonModel { MeasurementHeaderId = headerId } });
            _machine.Dal.CreateFenlaZaPatchTableEntry(new FenlaZaAssetMappingPatchModel { PatchType = FenlaZaPatchType.AssetMapping, UserId = user.UserId, OrganizationId = user.OrganizationId, Content = Encoding.UTF32.GetBytes(ids) });
            // The asset id is derived from the header id so asserts can predict it: header "abc"
            // links to "asset-abc".
            var link = JsonConvert.SerializeObject(new { measHeaderId = headerId, assetId = "asset-" + headerId, assetHierarchyDesc = "Pump 1", containerHierarchyDesc = "Plant A" });
            // Handled in process by the API object with the user's token; no HTTP request is made.
            _machine.Server.Api.Handle("POST", "/measurementheader", new NameValueCollection(), user.Token, Encoding.UTF8.GetBytes(link));
            return headerId;
        }

        /// <summary>
        /// Counts only this user's AssetMapping rows, so patch rows left by other tests' users do
        /// not change the result.
        /// </summary>
        private int PatchRows(IUser user) => _machine.Dal.ReadFenlaZaPatchTableEntries(user.UserId, FenlaZaPatchType.AssetMapping).Count;

        [Fact]
        public void A_tick_brings_the_clouds_asset_link_into_an_earlier_measurement()
        {
            var user = _machine.SignIn(true);
            var headerId = MeasurementWaitingForAsset(user);
            var service = Start();

            // The two nulls become the handler's sender and event arguments.
            Call(service, "SyncTimer_Elapsed", null, null);
            Call(service, "OnStop");

            Assert.Equal("asset-" + headerId, _machine.Dal.GetAssetIdFromMeasurementDetail(headerId));
            // No rows left means the tick deleted the patch row after applying its mapping.
            Assert.Equal(0, PatchRows(user));
        }

        [Fact]
        public void A_patch_row_with_no_measurements_does_not_stop_the_later_rows()
        {
            var user = _machine.SignIn(true);
            // An empty header list is written before the real row, so the tick meets a row with
            // nothing to map ahead of one that has work.
            _machine.Dal.CreateFenlaZaPatchTableEntry(new FenlaZaAssetMappingPatchModel { PatchType = FenlaZaPatchType.AssetMapping, UserId = user.UserId, OrganizationId = user.OrganizationId, Content = Encoding.UTF32.GetBytes("[]") });
            var headerId = MeasurementWaitingForAsset(user);
            var service = Start();

            Call(service, "SyncTimer_Elapsed", null, null);
            Call(service, "OnStop");

            Assert.Equal("asset-" + headerId, _machine.Dal.GetAssetIdFromMeasurementDetail(headerId));
        }

        [Fact]
        public void Starting_during_an_update_returns_at_once_and_syncs_once_the_update_is_done()
        {
            // While this marker file exists, OnStart is expected to return without starting the
            // sync.
            var marker = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "Selmetra", "ZenmeRex", "slimupdate.dat");
            Directory.CreateDirectory(Path.GetDirectoryName(marker));
            File.WriteAllText(marker, "");
            var service = new ExistingMeasurementSync();
            // OnStart runs on its own thread so Join(5000) can tell whether it came back within 5
            // s while the marker was present.
            var start = new Thread(() => Call(service, "OnStart", new object[] { new string[0] }));
            start.Start();
            var returned = start.Join(5000);
            // Removing the marker lets the deferred start go on; the wrapper then has up to 60 s
            // to appear.
            File.Delete(marker);

            Assert.True(returned);
            Assert.True(SpinWait.SpinUntil(() => Field<ExistingMeasurementSyncWrapper>(service, "_wrapper") != null, 60000));
            Call(service, "OnStop");
        }

        [Fact]
        public void Stopping_during_a_sync_waits_for_it_to_end_early_and_removes_the_services()
        {
            var user = _machine.SignIn(true);
            // 150 measurements, each with its own patch row, make one tick long enough to be
            // stopped partway.
            for (var i = 0; i < 150; i++)
            {
                MeasurementWaitingForAsset(user);
            }
            var service = Start();
            var wrapper = Field<ExistingMeasurementSyncWrapper>(service, "_wrapper");
            var tick = new Thread(() => Call(service, "SyncTimer_Elapsed", null, null));
            tick.Start();
            // Seeing fewer than 150 rows proves at least one row was processed before OnStop is
            // called.
            WaitFor(() => PatchRows(user) < 150);

            // OnStop is expected to block until the running tick has ended.
            Call(service, "OnStop");

            Assert.False(wrapper.IsSyncInProgress);
            // OnStop unregisters the database factory, which is why the fixture's SignIn registers
            // the types again.
            Assert.False(ServiceLocator.Default.IsTypeRegistered<IDatabaseAccessFactory>());
            var left = PatchRows(user);
            // Between 1 and 149 rows left shows the sync ended early instead of finishing or never
            // starting.
            Assert.InRange(left, 1, 149);
            tick.Join();
            // The same count after the tick thread ends shows no row was processed after OnStop
            // returned.
            Assert.Equal(left, PatchRows(user));
        }
    }
}
