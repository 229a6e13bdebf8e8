/*
 * Runs the hosted data migration service end to end through a duplex client. Each test lays out a
 * user folder under its own Documents folder, triggers a rerun, and collects the progress reports
 * the service pushes back through the callback. Migrate wires up the callback, runs the
 * preparation and then blocks until an Idle report arrives, so the assertions run only after the
 * migration has finished. xUnit makes a new instance per test, so each test gets its own Documents
 * folder and report list while sharing the fixture's open hosts.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.ServiceModel;
using DataMigrationWCFService.CallBack;
using DataMigrationWCFService.CallBack.Interface;
using WCFClient;
using Xunit;
using ZenmeRex.Utils;

namespace WcfServices.Tests
{
    [Collection("wcf")]
    public class DataMigrationTests
    {
        private readonly WcfFixture _fixture;
        /// <summary>
        /// Filled by the callback on a service thread while the test thread polls it, so every
        /// access locks the list itself.
        /// </summary>
        private readonly List<DataMigrationCallBackEntity> _reports = new List<DataMigrationCallBackEntity>();

        public DataMigrationTests(WcfFixture fixture)
        {
            _fixture = fixture;
            // The fixture's migration service reads Documents through its proxy on each call, so
            // pointing it at a new folder here keeps this test's user folders apart from other
            // tests.
            fixture.Documents = Path.Combine(fixture.Folder, "documents-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(fixture.Documents);
        }

        [Fact]
        public void The_migration_moves_a_users_assets_drops_unknown_files_and_reports_progress_to_the_client()
        {
            var user = Path.Combine(_fixture.Documents, "ada@example.com");
            var job = Path.Combine(user, Guid.NewGuid().ToString());

            // The layout is built inside Migrate, after the client exists but before the rerun, so
            // it is in place when the migration starts.
            Migrate(() =>
            {
                Directory.CreateDirectory(Path.Combine(user, "Assets"));
                Directory.CreateDirectory(job);
                File.WriteAllText(Path.Combine(user, "Assets", "pump.png"), "asset image");
                File.WriteAllText(Path.Combine(job, "orphan.jpg"), "no measurement record");
            });

            Assert.Equal(OperationStatus.InProgress, _reports.First().OperationStatus);
            // The two files written above, the asset image and the orphan in the job folder, make
            // up the expected total of 2.
            Assert.Equal(2, _reports.First().TotalCount);
            Assert.Equal(2, _reports.Last().CurrentCount);
            Assert.True(File.Exists(Path.Combine(FileUtils.GetAssetLocation("ada@example.com"), "pump.png")));
            // The job folder held only a file with no measurement record, so the migration is
            // expected to remove it, and the user's cloud folder is expected to exist afterwards.
            Assert.False(Directory.Exists(job));
            Assert.True(Directory.Exists(Path.Combine(user, "FC Cloud")));
        }

        [Fact]
        public void A_measurement_that_cannot_be_moved_is_reported_as_failed_through_the_callback()
        {
            var user = Path.Combine(_fixture.Documents, "bo@example.com");
            var job = Path.Combine(user, Guid.NewGuid().ToString());
            var measurement = Path.Combine(job, "survey.jpg");

            Migrate(() =>
            {
                Directory.CreateDirectory(job);
                File.WriteAllText(measurement, "measurement");
                // A file where the user's cloud folder should be, so the move has nowhere to go.
                File.WriteAllText(Path.Combine(user, "FC Cloud"), string.Empty);
                // Recording the survey in MeasurementDetails makes it a known measurement to move,
                // unlike the orphan in the first test.
                using (var connection = new SQLiteConnection("Data Source=" + FileUtils.DataBasePath))
                using (var command = new SQLiteCommand("INSERT INTO MeasurementDetails (MeasurementDetailId, MeasurementFilePath) VALUES (@id, @path)", connection))
                {
                    connection.Open();
                    command.Parameters.AddWithValue("@id", Guid.NewGuid().ToString());
                    command.Parameters.AddWithValue("@path", measurement);
                    command.ExecuteNonQuery();
                }
            });

            // Because the move fails, the measurement file must still be in its job folder.
            Assert.Contains(_reports, r => r.OperationStatus == OperationStatus.Failed);
            Assert.True(File.Exists(measurement));
        }

        /// <summary>
        /// Registers 011's client with the hosted migration service, lays out the Documents folder
        /// and has the client run the migration; waits for its closing report.
        /// </summary>
        private void Migrate(Action prepare)
        {
            // Each call gets its own callback and client id, so reports from one test's client
            // cannot reach another test's list.
            var callback = new DataMigrationServiceCallBack();
            ((IDataMigrationServiceCallBack)callback).DataMigrationProgressEvent += (sender, e) => { lock (_reports) _reports.Add(e); };
            var client = new DataMigrationClient(new InstanceContext(callback), Guid.NewGuid().ToString());
            prepare();
            client.ReRunDataMigration();
            // An Idle report marks the end of the run; WaitFor polls for up to 30 s, and the
            // assertion fails if it never comes.
            Assert.True(WcfFixture.WaitFor(() => { lock (_reports) return _reports.Any(r => r.OperationStatus == OperationStatus.Idle); }));
            // Abort drops the channel without a closing exchange with the host.
            client.Abort();
        }
    }
}
