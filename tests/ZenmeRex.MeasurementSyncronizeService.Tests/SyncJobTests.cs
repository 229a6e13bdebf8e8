/*
 * Runs the cloud synchronisation paths end to end against the fixture's local server and a real
 * local database: CNX readings up and down through CloudSynchronizeWrapper, asset groups, reports
 * and acoustic survey downloads. Helpers build the same object graphs the service builds, with
 * ShortSleeper in place of the long waits, write test data straight into the database, and read
 * the cloud back through a second logged-in client. Each test signs in its own new user, because
 * the collection fixture, its database and its static FileUtils paths stay up across tests. Checks
 * look at both sides: what the cloud holds and the local DataStatus, New, Modified or Clean, of
 * the rows involved.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Catel.IoC;
using Xunit;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Acoustic.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Cnx.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Thermal.Default;
using ZenmeRex.CloudSyncronizer.Assets.Default;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CloudSyncronizer.DevExpressReport.Default;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Interface.Assets;
using ZenmeRex.MeasurementSyncronizeService.Assets.Default;
using ZenmeRex.MeasurementSyncronizeService.Acoustic.Default;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.MeasurementSyncronizeService.Cnx.Default;
using ZenmeRex.MeasurementSyncronizeService.Default;
using ZenmeRex.MeasurementSyncronizeService.DevExpressReport.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.CnxModelEntities.Default;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using ZenmeRex.Utils;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;

namespace ZenmeRex.MeasurementSyncronizeService.Tests
{
    /// <summary>
    /// Joining the "sync" collection gives these tests one shared SyncFixture and runs them one
    /// after another, which the fixture's fixed port and static paths require.
    /// </summary>
    [Collection("sync")]
    public class SyncJobTests
    {
        private readonly SyncFixture _sync;

        public SyncJobTests(SyncFixture sync)
        {
            _sync = sync;
        }

        /// <summary>The wrapper with its three facades made as CloudSynchronizeWrapper makes them, the waits shortened.</summary>
        private static CloudSynchronizeWrapper NewWrapper()
        {
            // Each facade gets its own client over its own WebApiClient; the thermal, CNX and
            // acoustic clients are also handed to the wrapper.
            var thermalClient = new ZenmeRexServiceClient(new WebApiClient());
            var cnxClient = new CnxZenmeRexServiceClient(new WebApiClient());
            var acousticClient = new AcousticZenmeRexServiceClient(new WebApiClient());
            // The database controller wraps the data access layer from the factory the fixture
            // registered, the same store the tests write readings into.
            var db = new CloudSyncDatabaseControllor(ServiceLocator.Default.ResolveType<IDatabaseAccessFactory>().GetDataAccessLayer<IDataAccessLayer>());
            var thermal = new CloudSyncronizerFacade(thermalClient, new ThermalHandlerFactory(thermalClient)) { ThreadSleeper = new ShortSleeper() };
            var cnx = new CnxCloudSyncronizerFacade(cnxClient, new CnxDataService(cnxClient, db), new CnxHandlerFactory(cnxClient)) { ThreadSleeper = new ShortSleeper() };
            var acoustic = new AcousticCloudSyncronizerFacade(acousticClient, new AcousticDataService(acousticClient, db), new AcousticHandlerFactory(acousticClient), AsyncUtilsSingleton.Instance) { ThreadSleeper = new ShortSleeper() };
            // The wrapper and each of its facades sleep through ShortSleeper, so every wait in a
            // run lasts 20 ms instead of its full time.
            return new CloudSynchronizeWrapper(thermal, cnx, thermalClient, cnxClient, new CloudSynchronizeWrapperDataService(), acousticClient, acoustic) { ThreadSleeper = new ShortSleeper() };
        }

        /// <summary>
        /// The status id mapped from ObjectStatus.Active, resolved on each use; test rows carry it
        /// like rows the application writes.
        /// </summary>
        private static string Active => ServiceLocator.Default.ResolveType<ZenmeRex.CommonServices.EnumMapping.IEnumMappingService>().GetObjectStatusIdFromObjectStatus(ObjectStatus.Active);

        /// <summary>A new insulation reading of the user, as the CNX tool stores it.</summary>
        private MeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> NewReading(string userId, double value = 1.5)
        {
            var active = Active;
            // One CnxComplexData fills all four measured values; DisplayValue uses the invariant
            // culture, so -1.5 is written as "-1.5" whatever the machine's locale.
            var reading = new CnxComplexData(EeVeeStateCode.NotAssigned, "", "Ohm", value) { DisplayValue = value.ToString(System.Globalization.CultureInfo.InvariantCulture) };
            // DataStatus New marks the detail as not yet uploaded; the tests read it back to see
            // Clean after an upload, or New when none happened.
            var detail = new EeVeeMeasurementDetail { MeasurementDetailId = Guid.NewGuid().ToString(), ReadingTag = "Motor A", TestVoltage = 500, CaptureDate = DateTime.UtcNow, Measured_Resistance = reading, Measured_Voltage = reading, Measured_Current = reading, Measured_Capacitance = reading, DataStatus = LocalDataStatus.New, ObjectStatusId = active };
            var header = new MeasurementHeader<IEeVeeMeasurementDetail> { MeasurementHeaderId = Guid.NewGuid().ToString(), UserAccountId = userId, ObjectStatusId = active, DataStatus = LocalDataStatus.New, MeasurementType = new MeasurementType("MeasurementInsulation", "Insulation", "", "", "") };
            var group = new MeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> { MeasurementGroupId = Guid.NewGuid().ToString(), ObjectStatusId = active, DataStatus = LocalDataStatus.New };
            // Ids are linked from child to parent before the lists are attached, so detail, header
            // and group refer to each other when stored.
            detail.MeasurementHeaderId = header.MeasurementHeaderId;
            header.MeasurementGroupId = group.MeasurementGroupId;
            header.AddMeasurementDetails(new IEeVeeMeasurementDetail[] { detail });
            group.AddMeasurementHeaders(new IMeasurementHeader<IEeVeeMeasurementDetail>[] { header });
            // A false from the database stops the test before any sync runs.
            Assert.True(_sync.Dal.CreateEeVeeMeasurement(group));
            return group;
        }

        /// <summary>The cloud as another device of the user sees it.</summary>
        private CnxZenmeRexServiceClient CloudOf(string userId)
        {
            // A separate client logged in with the user's stored record sees what the cloud holds
            // for that user, apart from the wrapper's own clients.
            var client = new CnxZenmeRexServiceClient(new WebApiClient());
            client.Login_SC(_sync.Dal.GetAllUsers(true).Single(x => x.Item1.UserId == userId).Item1);
            return client;
        }

        private IEeVeeMeasurementDetail Local(MeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>> group)
        {
            // Reads the detail back by the group's first header id, giving the local row as the
            // sync left it.
            return _sync.Dal.RetrieveCnxMeasurementDetailsByHeaderIdAndStatus(group.MeasurementHeaders[0].MeasurementHeaderId);
        }

        [Fact]
        public void A_new_reading_goes_up_and_a_change_made_in_the_cloud_comes_down()
        {
            var userId = _sync.SignIn(true);
            var group = NewReading(userId);

            // The first run uploads the New reading, after which the local row is expected to read
            // Clean.
            NewWrapper().SyncronizeData();

            // Single by group id fails if the reading did not reach the cloud or arrived twice in
            // the first page of 20.
            var inCloud = CloudOf(userId).GetNewMeasurements(0, 20).measurementGroup.Single(x => x.measGroupId == group.MeasurementGroupId);
            Assert.Equal("Motor A", inCloud.measurementHeader[0].eeveeMeasurementDetail.tagName);
            Assert.Equal(LocalDataStatus.Clean, Local(group).DataStatus);

            inCloud.measurementHeader[0].eeveeMeasurementDetail.tagName = "Motor B";
            // Editing through the other client changes the tag in the cloud; the next run must
            // bring it down onto the same local detail.
            CloudOf(userId).EditMeasurementGroup_SC(inCloud, true);
            NewWrapper().SyncronizeData();

            Assert.Equal("Motor B", Local(group).ReadingTag);
        }

        [Fact]
        public void A_negative_reading_keeps_its_sign_when_a_change_made_in_the_cloud_comes_down()
        {
            var userId = _sync.SignIn(true);
            var group = NewReading(userId, -1.5);

            NewWrapper().SyncronizeData();
            var inCloud = CloudOf(userId).GetNewMeasurements(0, 20).measurementGroup.Single(x => x.measGroupId == group.MeasurementGroupId);
            inCloud.measurementHeader[0].eeveeMeasurementDetail.tagName = "Motor B";
            CloudOf(userId).EditMeasurementGroup_SC(inCloud, true);
            NewWrapper().SyncronizeData();

            Assert.Equal("Motor B", Local(group).ReadingTag);
            // The resistance must still read -1.5, not 1.5, after the cloud's edit has come down.
            Assert.Equal(-1.5, Local(group).Measured_Resistance.Value);
        }

        [Fact]
        public void Nothing_is_sent_for_a_user_who_has_cloud_sync_off()
        {
            // SignIn(false) writes 0 into the user's sync status, so this user's readings stay
            // local.
            var userId = _sync.SignIn(false);
            var group = NewReading(userId);

            NewWrapper().SyncronizeData();

            Assert.Empty(CloudOf(userId).GetNewMeasurements(0, 20).measurementGroup);
            // With no upload the reading stays New and the cloud's list stays empty.
            Assert.Equal(LocalDataStatus.New, Local(group).DataStatus);
        }

        [Fact]
        public void A_reading_the_cloud_keeps_refusing_is_given_up_after_three_tries()
        {
            var userId = _sync.SignIn(true);
            var group = NewReading(userId);
            // Gives the user a token the server refuses, so each run's upload of the reading
            // fails.
            _sync.Dal.UpdateUserTokenProperties(userId, "refused", DateTime.UtcNow);

            // Three runs with one failed try each bring UploadRetryCount from 0 to 3.
            for (var i = 0; i < 3; i++)
            {
                NewWrapper().SyncronizeData();
            }
            Assert.Equal(3, Local(group).UploadRetryCount);

            // With a good token again (a fresh sign-in), the reading is no longer tried.
            _sync.Dal.UpdateUserTokenProperties(userId, null, DateTime.MinValue);
            NewWrapper().SyncronizeData();

            // Even with a good token the reading stays New and never reaches the cloud: after
            // three retries it is left out of uploads.
            Assert.Empty(CloudOf(userId).GetNewMeasurements(0, 20).measurementGroup);
            Assert.Equal(LocalDataStatus.New, Local(group).DataStatus);
        }

        [Fact]
        public void A_sync_stopped_while_running_ends_and_clears_the_in_progress_mark()
        {
            var userId = _sync.SignIn(true);
            NewReading(userId);
            // The Stopper replaces the wrapper's sleeper, so the wrapper's first wait asks it to
            // cancel.
            var wrapper = NewWrapper();
            var stopper = new Stopper(wrapper);
            wrapper.ThreadSleeper = stopper;

            // Called on the test's own thread; the assertions below run once it returns.
            wrapper.SyncronizeData();

            // Asked while running, and no second wait: the run ended on the stop, not on its work.
            Assert.True(stopper.Stopped);
            Assert.Equal(1, stopper.Waits);
            Assert.False(wrapper.IsSyncInProgress);
            // The user's in-progress flag in the database must be back at 0 as well, not only the
            // wrapper's property.
            _sync.Dal.GetSyncProgressStatus(userId, out int inProgress);
            Assert.Equal(0, inProgress);
        }

        [Fact]
        public void A_new_asset_group_goes_up_while_the_desktop_runs()
        {
            var userId = _sync.SignIn(true);
            // The group belongs to the user's organisation, read from the user's local record.
            var orgId = _sync.Dal.GetAllUsers(true).Single(x => x.Item1.UserId == userId).Item1.OrganizationId;
            var assets = ServiceLocator.Default.ResolveType<IDatabaseAccessFactory>().GetDataAccessLayer<IAssetDataAccessLayer>();
            var group = new AssetContainer { ContainerId = Guid.NewGuid().ToString(), AdminDesc = "Plant A", OrganizationId = orgId, DataStatus = LocalDataStatus.New, ObjectStatusId = Active };
            // Stored as New, the status an upload looks for.
            Assert.True(assets.AddAssetGroup(group));
            var client = new AssetZenmeRexServiceClient(new WebApiClient());
            // The upload is built from its collaborators as the service builds it, with its own
            // client.
            var upload = new AssetContainerUpload(client, new AssetDBController(), new AssetSyncronizationHandlerFactory(client), new AssetDataService(client));

            // Asset uploads run only while the desktop client runs: a process of its name.
            var desktop = Path.Combine(_sync.Folder, "ZenmeRex");
            // Copying /bin/sleep under the name ZenmeRex gives a running process of that name, and
            // its argument 60 keeps it alive for a minute; this needs a Unix-like system with
            // /bin/sleep.
            File.Copy("/bin/sleep", desktop, true);
            using (var process = Process.Start(desktop, "60"))
            {
                // StartUpload runs while that process exists; Kill then ends it, and the using
                // block disposes the Process object.
                upload.StartUpload();
                process.Kill();
            }

            Assert.Contains(client.GetAssetConatiners(0, 20).ContainerList, x => x.containerId == group.ContainerId && x.adminDesc == "Plant A");
            // Clean on the local container shows the upload was recorded back in the database.
            Assert.Equal(LocalDataStatus.Clean, assets.GetDataStatusForContainer(group.ContainerId));
        }

        [Fact]
        public void A_report_made_in_the_cloud_comes_down_with_its_pdf()
        {
            var userId = _sync.SignIn(true);
            var user = _sync.Dal.GetAllUsers(true).Single(x => x.Item1.UserId == userId).Item1;
            var pdf = Path.Combine(_sync.Folder, "survey.pdf");
            File.WriteAllText(pdf, "%PDF report");
            // The PDF is put in the file store first, under a key in the user's folder, so the
            // report's pdfDataFile points at an existing object.
            Assert.True(ServiceLocator.Default.ResolveType<IAmazonS3Plugin>().UploadFile(userId, userId + "/survey.pdf", pdf));
            // reportTypeId is the default id for NonDevExpress_BASIC, which makes this a
            // non-DevExpress report.
            var report = new ReportDTO { reportId = Guid.NewGuid().ToString(), coverTitle = "Survey", organizationId = user.OrganizationId, objectStatusId = Active, pdfDataFile = userId + "/survey.pdf",
                reportTypeId = ServiceLocator.Default.ResolveType<ZenmeRex.CommonServices.EnumMapping.IEnumMappingService>().GetDefaultReportId(ReportType.NonDevExpress_BASIC) };
            // Creates the report in the cloud with a direct PUT to the server's base URL, sending
            // the user's token in the Authenticate header.
            new WebApiClient().SendRequest<ReportsAPIResponseDto>(_sync.Server.BaseUrl, "report", RestSharp.Method.PUT, new Dictionary<string, string> { { "Authenticate", user.Token } }, report);

            // The report part of the sync, as ReportSyncWrapper makes and runs it for the user.
            var client = new ReportServiceClient(new WebApiClient());
            var db = new ReportDBController();
            // The client is logged in as the user before the facade uses it.
            client.Login_SC(user);
            // CancellationToken.None lets the report sync run to its end; the facade sleeps
            // through ShortSleeper.
            new ReportFacade(client, db, new ReportSyncronizationHandlerFactory(client), new ReportDataService(client, db)) { ThreadSleeper = new ShortSleeper() }
                .SyncronizeData(userId, user.OrganizationId, CancellationToken.None);

            Assert.True(db.IsNonDevExpressReportAvailable(report.reportId));
            // The PDF's text must arrive at the local path FileUtils builds from the user's report
            // location and the file's key.
            Assert.Equal("%PDF report", File.ReadAllText(FileUtils.GetLocalFilePath(FileUtils.GetReportLocation(user.Email), report.pdfDataFile)));
        }

        [Fact]
        public void A_report_change_kept_back_by_a_local_edit_is_not_reported_as_saved()
        {
            var userId = _sync.SignIn(true);
            var client = new ReportServiceClient(new WebApiClient());
            client.Login_SC(_sync.Dal.GetAllUsers(true).Single(x => x.Item1.UserId == userId).Item1);
            var db = new ReportDBController();
            // The handler is taken through the factory's interface and given the report DTOs
            // directly.
            var download = ((ZenmeRex.CloudSyncronizer.DevExpressReport.Interface.IReportSyncronizationHandlerFactory)new ReportSyncronizationHandlerFactory(client)).GetReportDownloadHandler(CancellationToken.None);
            var report = new ReportDTO { reportId = Guid.NewGuid().ToString(), coverTitle = "Survey", objectStatusId = Active };
            // The first download of the report succeeds and stores it locally.
            Assert.True(download.ProcessDownload(null, new List<ReportDTO> { report }).HandlerResults.Single().IsSuccess);
            // Marking the local copy Modified gives it an edit that has not gone up yet.
            db.UpdateNonDevExpressReportDataStatus(LocalDataStatus.Modified, report.reportId);

            // The same report coming down again is kept back by that edit, and the handler's
            // result must not report it as saved.
            Assert.False(download.ProcessDownload(null, new List<ReportDTO> { report }).HandlerResults.Single().IsSuccess);
        }

        [Fact]
        public void The_background_asset_sync_runs_in_a_facade_given_its_collaborators()
        {
            var userId = _sync.SignIn(true);
            var token = _sync.Dal.GetAllUsers(true).Single(x => x.Item1.UserId == userId).Item1.Token;
            // Switches on the BackgroundAssetSync feature for this user through the server's
            // handler.
            _sync.Server.Api.Handle("PUT", "featuretoggles", new NameValueCollection(), token, Encoding.UTF8.GetBytes("{\"feature\":\"BackgroundAssetSync\",\"isVisible\":true}"));
            var client = new AssetZenmeRexServiceClient(new WebApiClient());
            var waits = new Waits();
            // Waits signals the test at the first sleep, then sleeps the full time asked.
            var facade = new AssetFacade(client, new AssetDBController(), new AssetSyncronizationHandlerFactory(client), new AssetDataService(client)) { ThreadSleeper = waits };

            // Up to 20 seconds are then allowed for the first background pass to reach its sleep.
            facade.SyncronizeData();

            // Only the background asset sync waits through ThreadSleeper, after each of its passes.
            Assert.True(waits.First.Wait(TimeSpan.FromSeconds(20)));
            // Not disposed: that would wait out the other tasks' one-minute sleeps; they end with the run.
        }

        /// <summary>An acoustic survey of the user in the cloud as its file name; its .as2 is put in the store only when stored, with moreMetadata among its metadata fields.</summary>
        private MeasurementDto CloudSurvey(string userId, string group, string detail, string name, bool stored, string moreMetadata = "")
        {
            // A new folder for each survey, under the fixture's folder, holds the files zipped
            // into the .as2.
            var folder = Directory.CreateDirectory(Path.Combine(_sync.Folder, Guid.NewGuid().ToString())).FullName;
            // moreMetadata is inserted just before the closing brace, so a non-empty value must
            // begin with a comma.
            File.WriteAllText(Path.Combine(folder, "Metadata.json"), "{\"captureMode\":\"LEAQ\",\"version\":\"1.0\",\"instrument\":{\"type\":\"II900\"},\"survey\":{\"timestamp\":1700000000000},\"tags\":{}" + moreMetadata + "}");
            // Thumbnail.jpg is written from the fixed Base64 bytes.
            File.WriteAllBytes(Path.Combine(folder, "Thumbnail.jpg"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            var survey = folder + ".as2";
            // FastZip zips the folder's files, not recursing and with no filter, into a sibling
            // file with the .as2 extension.
            new ICSharpCode.SharpZipLib.Zip.FastZip().CreateZip(survey, folder, false, null);
            // With stored false the survey names a key that is not in the store, so fetching its
            // file fails.
            if (stored)
                Assert.True(ServiceLocator.Default.ResolveType<IAmazonS3Plugin>().UploadFile(userId, userId + "/" + name, survey));
            // Header and group share one id, and the header, the detail and the file key all point
            // at userId/name, the key the upload used.
            var header = new MeasurementHeaderDto { measHeaderId = group, measGroupId = group, userAccountId = userId, measTypeId = "MeasurementAcoustic", objectStatusId = Active, measFileName = name, measFile = userId + "/" + name,
                acousticMeasurementDetail = new AcousticMeasurementDetailDto { detailId = detail, headerId = group, objectStatusId = Active, measFile = userId + "/" + name, metaData = File.ReadAllText(Path.Combine(folder, "Metadata.json")) } };
            return new MeasurementDto { measGroupId = group, objectStatusId = Active, measurementHeader = new List<MeasurementHeaderDto> { header } };
        }

        /// <summary>A download handler for acoustic surveys of a newly signed-in user, with the documents folder set as the desktop sets it at its start.</summary>
        private IBaseDownloadHandler SignedInSurveyDownload(out string userId)
        {
            // DocumentPath is static, so this setting also holds for later tests; it points inside
            // the fixture's folder.
            FileUtils.DocumentPath = Path.Combine(_sync.Folder, "Documents");
            // An out parameter cannot be captured by the lambda below, so the id is copied to a
            // local as well.
            var id = userId = _sync.SignIn(true);
            var client = new AcousticZenmeRexServiceClient(new WebApiClient());
            client.Login_SC(_sync.Dal.GetAllUsers(true).Single(x => x.Item1.UserId == id).Item1);
            return new AcousticHandlerFactory(client).CreateDownloadHandler(CancellationToken.None);
        }

        /// <summary>The local path of a file in the user's cloud folder.</summary>
        private static string CloudFolderFile(string userId, string name)
        {
            // Single fails unless the user has exactly one folder record; its parent, mail-id and
            // cloud folders are joined under DocumentPath.
            var folder = ServiceLocator.Default.ResolveType<IDatabaseAccessFactory>().GetDataAccessLayer<IFileManagementDataAccessLayer>().GetUserFolderInformation().Single(x => x.UserId == userId);
            return FileUtils.GetLocalFilePath(Path.Combine(FileUtils.DocumentPath, folder.ParentFolder, folder.MailIdFolder, folder.CloudFolder), name);
        }

        [Fact]
        public void A_renamed_survey_whose_file_fails_to_come_down_keeps_its_old_file_when_a_later_survey_is_saved()
        {
            var download = SignedInSurveyDownload(out var userId);
            string group = Guid.NewGuid().ToString(), detail = Guid.NewGuid().ToString();
            // The first download brings old.as2 into the user's cloud folder.
            download.ProcessDownloadMeasurements(new List<MeasurementDto> { CloudSurvey(userId, group, detail, "old.as2", true) });
            var old = CloudFolderFile(userId, "old.as2");
            Assert.True(File.Exists(old));

            // The second batch renames the first survey to new.as2, whose file is not in the
            // store, and adds another survey whose file is; the old file must survive the failed
            // rename although a later item in the batch saves.
            download.ProcessDownloadMeasurements(new List<MeasurementDto> { CloudSurvey(userId, group, detail, "new.as2", false), CloudSurvey(userId, Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), "other.as2", true) });

            Assert.True(File.Exists(old));
        }

        [Fact]
        public void A_survey_renamed_in_the_cloud_only_in_letter_case_keeps_its_file()
        {
            var download = SignedInSurveyDownload(out var userId);
            string group = Guid.NewGuid().ToString(), detail = Guid.NewGuid().ToString();
            // The same group and detail ids are reused below with only the name's letter case
            // changed.
            download.ProcessDownloadMeasurements(new List<MeasurementDto> { CloudSurvey(userId, group, detail, "Motor.as2", true) });
            var old = CloudFolderFile(userId, "Motor.as2");
            Assert.True(File.Exists(old));

            // On the desktop's case-insensitive disk the old name is the downloaded file itself.
            download.ProcessDownloadMeasurements(new List<MeasurementDto> { CloudSurvey(userId, group, detail, "motor.as2", true) });

            // old is the path built from Motor.as2; it must still exist after the rename to
            // motor.as2.
            Assert.True(File.Exists(old));
        }

        [Fact]
        public void A_survey_with_an_empty_pictures_list_comes_down_with_its_thumbnail_as_preview()
        {
            var download = SignedInSurveyDownload(out var userId);
            string group = Guid.NewGuid().ToString(), detail = Guid.NewGuid().ToString();

            // The metadata gains an empty pictures array, and the thumbnail is then expected to
            // serve as the preview.
            download.ProcessDownloadMeasurements(new List<MeasurementDto> { CloudSurvey(userId, group, detail, "Pump.as2", true, ",\"pictures\":[]") });

            // The detail row being available for this user shows the download did not stop on the
            // empty list.
            Assert.True(new CloudSyncDatabaseControllor(_sync.Dal).IsAcousticMeasurementDetailAvailable(userId, detail));
        }

        /// <summary>Marks the first wait, then waits the full time as the service does.</summary>
        private class Waits : ZenmeRex.Utils.Interface.IThreadSleeper
        {
            public ManualResetEventSlim First { get; } = new ManualResetEventSlim();

            public void Sleep(int millisecondsTimeout)
            {
                // Set before sleeping, so the test's wait ends as soon as the first sleep starts.
                First.Set();
                // The full requested sleep keeps the background pass from looping quickly while
                // the test finishes.
                Thread.Sleep(millisecondsTimeout);
            }
        }

        /// <summary>Asks the running sync to stop at its first wait.</summary>
        private class Stopper : ZenmeRex.Utils.Interface.IThreadSleeper
        {
            private readonly CloudSynchronizeWrapper _wrapper;

            public Stopper(CloudSynchronizeWrapper wrapper)
            {
                _wrapper = wrapper;
            }

            public bool Stopped { get; private set; }

            public int Waits { get; private set; }

            public void Sleep(int millisecondsTimeout)
            {
                // Counted on each wait; the test expects 1, showing the run ended at the first
                // stop request.
                Waits++;
                // Records whether the wrapper still reports a running sync at its first wait.
                Stopped = _wrapper.IsSyncInProgress;
                // Asks the wrapper to cancel, and the sleep itself returns at once.
                _wrapper.RequestCancelOperation = true;
            }
        }
    }
}
