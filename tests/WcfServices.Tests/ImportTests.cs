/*
 * Tests the measurement import side: the hosted import service reached through the wrapper client,
 * the file system watcher service on a folder of its own, the import of broken or missing files,
 * and the data service's mapping of paths to the signed-in user's folders. The hosted test lets a
 * data migration reach Idle before it writes any survey. Each later change on disk is checked by
 * polling the measurement detail table, since the service picks changes up asynchronously. Surveys
 * come from the fixture's WriteSurvey, a zip holding a Metadata.json entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataMigrationWCFService.CallBack;
using MeasurementImportWcfService;
using MeasurementImportWcfService.CallBack.Default;
using MeasurementImportWcfService.FileSystemMonitor.Default;
using WcfServiceHelpers.MeasurementImport.DataService.Default;
using WCFClient;
using Xunit;
using ZenmeRex.MeasurementImport;
using ZenmeRex.ModelEntities;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper;
using ZenmeRex.Utils;

namespace WcfServices.Tests
{
    [Collection("wcf")]
    public class ImportTests
    {
        private readonly WcfFixture _fixture;

        public ImportTests(WcfFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void The_hosted_import_service_follows_a_survey_added_renamed_and_deleted_in_the_users_folder()
        {
            // The client 040 uses, against the hosts the fixture opened as FCServiceHost does.
            var progress = new List<MeasurementImportCallBackEntity>();
            var migration = new List<DataMigrationCallBackEntity>();
            // A new id per run keeps this client's callbacks apart from others on the same hosts.
            var client = new WcfClientWrapper(Guid.NewGuid().ToString());
            client.ImportProgressEvent += (sender, e) => { lock (progress) progress.Add(e); };
            client.DataMigrationProgressEvent += (sender, e) => { lock (migration) migration.Add(e); };
            // A plain round trip that shows the channel to the host works before anything else is
            // sent.
            Assert.Equal(3, client.Add(1, 2));
            client.ReRunDataMigration();
            // The survey is written only after the migration's Idle report, so migration and
            // import do not overlap in this test.
            Assert.True(WcfFixture.WaitFor(() => { lock (migration) return migration.Any(e => e.OperationStatus == OperationStatus.Idle); }));

            var data = new MeasurementImportDataService();
            var survey = Path.Combine(_fixture.MailFolder, "survey.as2");
            var renamed = Path.Combine(_fixture.MailFolder, "pump.as2");
            WcfFixture.WriteSurvey(survey);
            // The import is seen through the database: poll until the survey's path is in the
            // measurement detail table.
            Assert.True(WcfFixture.WaitFor(() => data.IsGivenPathAvailableInMeasurementDetailTable(survey)));
            File.Move(survey, renamed);
            // A rename must both add the new path and drop the old one; checking both in one
            // condition waits until the whole update is applied.
            Assert.True(WcfFixture.WaitFor(() => data.IsGivenPathAvailableInMeasurementDetailTable(renamed) && !data.IsGivenPathAvailableInMeasurementDetailTable(survey)));
            File.Delete(renamed);
            // Deleting the file must in turn remove its path from the table.
            Assert.True(WcfFixture.WaitFor(() => !data.IsGivenPathAvailableInMeasurementDetailTable(renamed)));
            lock (progress)
            {
                // At least one in-progress report with a positive total must have come through the
                // wrapper's import event.
                Assert.Contains(progress, e => e.ImportStatus == ImportOperationStatus.InProgress && e.TotalCount > 0);
            }
        }

        [Fact]
        public void The_watcher_queues_measurement_files_and_leaves_other_types()
        {
            var folder = Path.Combine(_fixture.MailFolder, "watched");
            Directory.CreateDirectory(folder);
            // Built directly on the "watched" subfolder rather than through the host, so its
            // add/rename and delete queues can be read.
            var watcher = new FileSystemWatcherService(new MeasurementImportDataService(), new FileSystemWatcherWrapper(folder, FileUtilInstance.Instance), FileUtilInstance.Instance);
            var notes = Path.Combine(folder, "notes.txt");
            var survey = Path.Combine(folder, "survey.as2");
            File.WriteAllText(notes, "no measurement");
            WcfFixture.WriteSurvey(survey);

            Assert.True(WcfFixture.WaitFor(() => watcher.FswAddRenameList.Any()));
            File.Delete(notes);
            Assert.True(WcfFixture.WaitFor(() => watcher.FswDeleteList.Any()));
            // Distinct lets the same path be queued more than once; only the survey may appear, so
            // notes.txt was never queued as an addition.
            Assert.Equal(new[] { survey }, watcher.FswAddRenameList.Select(e => e.FullPath).Distinct());
            // Deletes are queued by path even for the text file that the add queue left out.
            Assert.Equal(new[] { notes }, watcher.FswDeleteList.Select(e => e.FullPath));
        }

        [Fact]
        public void A_file_that_is_no_survey_or_is_gone_is_filed_under_its_failure()
        {
            var import = new MeasurementImport(FileUtilInstance.Instance, IsiImageWrapper.Instance, new ThreadSleeper());
            // Holds a list for each reason the import is expected to use; the import adds the
            // file's original name to the list of its reason.
            var failures = new Dictionary<AddMeasurementFailureReason, List<string>>
            {
                { AddMeasurementFailureReason.ImportFailed, new List<string>() },
                { AddMeasurementFailureReason.ImportFailedFileDoesNotExist, new List<string>() },
            };
            var broken = Path.Combine(_fixture.Folder, "broken.as2");
            File.WriteAllText(broken, "not a zip");

            // An existing file that is not a zip and a path that does not exist both give
            // CannotImportData; only the failure map tells them apart.
            Assert.Equal(ImportFileResult.CannotImportData, import.ImportMeasurement_Ex("u1", broken, "broken.as2", failures, FcCloudMeasurement.No));
            Assert.Equal(ImportFileResult.CannotImportData, import.ImportMeasurement_Ex("u1", Path.Combine(_fixture.Folder, "gone.as2"), "gone.as2", failures, FcCloudMeasurement.No));
            Assert.Equal(new[] { "broken.as2" }, failures[AddMeasurementFailureReason.ImportFailed]);
            Assert.Equal(new[] { "gone.as2" }, failures[AddMeasurementFailureReason.ImportFailedFileDoesNotExist]);
        }

        [Fact]
        public void Paths_map_to_the_signed_in_users_mail_and_cloud_folders()
        {
            var data = new MeasurementImportDataService();
            // Folder information is filled before the current user, and both before any path
            // query.
            data.FillCurrentUserFolderInformation();
            data.FillCurrentUser();
            var inMail = Path.Combine(_fixture.MailFolder, "a.as2");
            var inCloud = Path.Combine(data.SelmetraCloudFolderPath, "site", "a.as2");

            Assert.Equal(_fixture.MailFolder, data.MailIdFolderPath);
            Assert.Equal(data.CurrentUserId, data.GetUserIdOnPath(inMail));
            // A path outside the user's mail and cloud folders maps to no user id.
            Assert.Null(data.GetUserIdOnPath(Path.Combine(_fixture.Folder, "a.as2")));
            Assert.True(data.CheckIfPathBelongsToCurrentUser(inCloud));
            // For a cloud path the original name keeps the subfolder under the cloud folder
            // ("site" here); for the mail folder it is only the file name.
            Assert.Equal(Path.Combine("site", "a.as2"), data.PrepareOriginalFileName(inCloud));
            Assert.Equal("a.as2", data.PrepareOriginalFileName(inMail));
            // A move from the cloud folder into the mail folder is to be marked as a delete; the
            // opposite move is not, and counts as a move into the cloud folder.
            Assert.True(data.IsMovedPathTobeMarkedAsDelete(inCloud, inMail));
            Assert.False(data.IsMovedPathTobeMarkedAsDelete(inMail, inCloud));
            Assert.True(data.IsOldPathMovedFromNonFcToFcCloudFolder(inMail, inCloud));
        }

        [Fact]
        public void A_folder_whose_name_only_begins_with_the_users_mail_folder_is_not_the_users()
        {
            var data = new MeasurementImportDataService();
            data.FillCurrentUserFolderInformation();
            data.FillCurrentUser();
            // Appending "2" gives a sibling folder whose path starts with the mail folder's text,
            // so a plain prefix match would wrongly claim it for the user.
            var inSibling = Path.Combine(_fixture.MailFolder + "2", "a.as2");

            Assert.Null(data.GetUserIdOnPath(inSibling));
            Assert.False(data.CheckIfPathBelongsToCurrentUser(inSibling));
        }
    }
}
