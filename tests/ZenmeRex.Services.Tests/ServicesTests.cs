/*
 * Exercises the services end to end: each test gets the shared fixture, whose local cloud server
 * and temporary database outlive single tests, and resolves services from the process-wide Catel
 * service locator. Most tests register a fresh account through the membership service and sign in
 * first, because container, report and settings calls act for the signed-in user. Other tests
 * build single service classes directly with hand-made input and check their outputs or the files
 * they write in the fixture's folder. Tests that touch the locator or global time zone state
 * depend on running one at a time.
 */
using System;
using System.IO;
using Catel.IoC;
using Xunit;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Interface.Assets;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.DataAccess;
using ZenmeRex.Services.DataAccess.Default;
using ZenmeRex.Services.Emails;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Utils.ServiceLoactor;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using ZenmeRex.Utils;

namespace ZenmeRex.Services.Tests
{
    /// <summary>
    /// Joining the "cloud" collection makes xUnit hand every test the same CloudFixture and run
    /// these tests one after another, which matters because they all share ServiceLocator.Default
    /// and one local database.
    /// </summary>
    [Collection("cloud")]
    public class ServicesTests
    {
        private readonly CloudFixture _cloud;

        public ServicesTests(CloudFixture cloud)
        {
            _cloud = cloud;
            // xUnit builds a new instance for every test, so registration runs before each one;
            // this restores whatever an earlier test unregistered, as the first test does.
            ServiceLocatorUtil.RegisterTypes();
        }

        [Fact]
        public void Every_service_the_programs_join_resolves_and_unregistering_removes_it()
        {
            // Each entry must resolve to an object assignable to it, so a missing registration or
            // wrong mapping fails at that type.
            var types = new[]
            {
                typeof(IZenmeRexClient), typeof(IApplicationAuthenticationProvider), typeof(IMembershipService), typeof(IToolManager),
                typeof(IEnumMappingService), typeof(IMeasurementService), typeof(IAmazonS3Plugin), typeof(IEmailService),
                typeof(ISoftwareUpdateManager), typeof(IWirelessConnectionManager), typeof(IDatabaseAccessFactory), typeof(ISettingsManager),
                typeof(IReportAccessController<IReport>), typeof(ITemplateAccessController<ITemplate>), typeof(IDataFilter<IReport>),
                typeof(IFeatureToggleService), typeof(IMixPanelAnalytics), typeof(IAnalyticsSync), typeof(INetworkInterface),
                typeof(IAnalyticIdentify), typeof(IAnalyticsTypeResolver), typeof(IFcServicesFactory), typeof(IAssetService),
                typeof(IInternetConnectivityService), typeof(IAssetDataAccessLayer), typeof(IDataAccessLayer)
            };
            foreach (var type in types)
            {
                Assert.IsAssignableFrom(type, ServiceLocator.Default.ResolveType(type));
            }

            // Only two of the types are checked after unregistering; the constructor registers
            // them again for the next test.
            ServiceLocatorUtil.UnRegisterTypes();
            Assert.False(ServiceLocator.Default.IsTypeRegistered<IMembershipService>());
            Assert.False(ServiceLocator.Default.IsTypeRegistered<IDataAccessLayer>());
        }

        [Fact]
        public void The_default_convention_refuses_an_interface_without_a_default_class()
        {
            // The message is the class name the convention looked for: the interface's namespace,
            // then "Default.", then the name without its leading I, so IFormattable in System
            // gives System.Default.Formattable.
            var failure = Assert.Throws<Exception>(() => ServiceLocator.Default.RegisterDefaultFor_New<IFormattable>());
            Assert.Equal("System.Default.Formattable", failure.Message);
        }

        [Fact]
        public void A_user_registers_and_signs_in_through_the_cloud()
        {
            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            var email = CloudFixture.NewEmail();

            // Signing in with a new address fails before registration, so the later success comes
            // from the account the next line creates.
            Assert.Equal(SignInResult.Unsuccessful, membership.LoginAsync(email, "Secret1!").Result);
            membership.RegisterAsync(email, "Secret1!", "Ada", "Lovelace", null, false).Wait();
            var result = membership.LoginAsync(email, "Secret1!").Result;

            Assert.Equal(SignInResult.Success, result);
            // A successful login also sets the current user held by the authentication provider.
            Assert.Equal(email, ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>().CurrentUser.Email);
        }

        [Fact]
        public void Containers_the_sync_client_puts_come_back_for_the_organization_until_deleted()
        {
            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            var email = CloudFixture.NewEmail();
            membership.RegisterAsync(email, "Secret1!", "Ada", "Lovelace", null, false).Wait();
            Assert.Equal(SignInResult.Success, membership.LoginAsync(email, "Secret1!").Result);
            var client = new AssetZenmeRexServiceClient(new WebApiClient());
            var user = ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>().CurrentUser;
            // The sync client takes its session from the signed-in user, so the calls below act
            // for that user's organization.
            client.Login_SC(user);

            var added = client.InsertAssetContainer_SC(new ContainerDto { organizationId = user.OrganizationId, adminDesc = "Plant A" });
            var listed = client.GetAssetConatiners(0, 10);
            // A new user has a new organization, so the list holds exactly the one container just
            // added.
            Assert.Equal(added.container.containerId, Assert.Single(listed.ContainerList).containerId);
            Assert.Equal("Plant A", listed.ContainerList[0].adminDesc);

            Assert.Equal(StatusCode.Ok, client.DeleteAssetContainer_SC(added.container.containerId).status);
            Assert.Empty(client.GetAssetConatiners(0, 10).ContainerList);
        }

        [Fact]
        public void A_token_is_refreshed_from_the_cloud_only_when_missing_or_expired()
        {
            var email = CloudFixture.NewEmail();
            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            membership.RegisterAsync(email, "Secret1!", "Ada", "Lovelace", null, false).Wait();
            var client = new AssetZenmeRexServiceClient(new WebApiClient());
            var login = new LoginDto { email = email, password = "Secret1!" };
            var user = new User { UserId = "u1", Email = email, IsAuthorized = true, UserType = SocialProviderOptions.ZENMEREX_SIGN_IN };

            // With no token yet, the call reports that an update was needed and fetches a token
            // into the user.
            Assert.True(client.IsTokenUpdateRequired(login, user));
            Assert.False(string.IsNullOrEmpty(user.Token));

            var token = user.Token;
            // Once a token is present and still valid, no new request is made and the token stays
            // the same.
            Assert.False(client.IsTokenUpdateRequired(login, user));
            Assert.Equal(token, user.Token);

            user.IsAuthorized = false;
            // For a user that is not authorized, the call asks for no update and clears the token
            // instead.
            Assert.False(client.IsTokenUpdateRequired(login, user));
            Assert.Null(user.Token);
        }

        [Fact]
        public void Files_go_to_the_configured_s3_endpoint_and_come_back()
        {
            var s3 = ServiceLocator.Default.ResolveType<IAmazonS3Plugin>();
            var local = Path.Combine(_cloud.Folder, "upload.txt");
            File.WriteAllText(local, "measurement data");

            Assert.True(s3.UploadFile("u1", "u1/upload.txt", local));
            // The uploaded bytes are read straight from the server's "measurements" bucket, which
            // shows where the plugin puts them.
            Assert.Equal("measurement data", System.Text.Encoding.UTF8.GetString(_cloud.Server.Api.GetObject("measurements", "u1/upload.txt")));
            var copy = Path.Combine(_cloud.Folder, "download.txt");
            // Item2 of the returned tuple is the success flag.
            Assert.True(s3.DownloadFile("u1/upload.txt", copy).Item2);
            Assert.Equal("measurement data", File.ReadAllText(copy));

            // A key that isn't in the bucket and a local file that doesn't exist both give false
            // rather than an exception.
            Assert.False(s3.DownloadFile("u1/missing.txt", copy).Item2);
            Assert.False(s3.UploadFile("u1", "u1/none.txt", Path.Combine(_cloud.Folder, "none.txt")));
        }

        [Fact]
        public void A_saved_report_comes_back_in_the_report_list_and_by_id()
        {
            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            var email = CloudFixture.NewEmail();
            membership.RegisterAsync(email, "Secret1!", "Ada", "Lovelace", null, false).Wait();
            Assert.Equal(SignInResult.Success, membership.LoginAsync(email, "Secret1!").Result);
            var reports = ServiceLocator.Default.ResolveType<IReportAccessController<IReport>>();
            var report = new Report { Id = Guid.NewGuid().ToString(), Title = "Boiler room", LastModified = DateTime.Now, Content = new byte[] { 1, 2, 3 } };

            // Insert returns 1 for the single report stored.
            Assert.Equal(1, reports.Insert(report));

            Assert.Contains(reports.GetAll().Result, item => item.Id == report.Id && item.Title == "Boiler room");
            // The content bytes come back unchanged when the report is read by its id.
            Assert.Equal(new byte[] { 1, 2, 3 }, reports.GetPerticular(report.Id).Result.Content);
        }

        [Fact]
        public void Each_user_reads_back_the_settings_stored_for_that_user()
        {
            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            var ids = new string[2];
            for (var i = 0; i < 2; i++)
            {
                var email = CloudFixture.NewEmail();
                membership.RegisterAsync(email, "Secret1!", "Ada", "Lovelace", null, false).Wait();
                Assert.Equal(SignInResult.Success, membership.LoginAsync(email, "Secret1!").Result);
                ids[i] = ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>().CurrentUser.UserId;
            }
            var settings = ServiceLocator.Default.ResolveType<ISettingsManager>();

            // Writing the second user's settings first, then the first user's, shows that a later
            // write for one user leaves another user's stored value in place.
            settings.WriteUserSettings(ids[1], "{\"unit\":\"F\"}");
            settings.WriteUserSettings(ids[0], "{\"unit\":\"C\"}");

            Assert.Equal("{\"unit\":\"F\"}", settings.ReadUserSettings(ids[1]));
        }

        [Fact]
        public void A_cnx_resistance_halves_per_18_fahrenheit_below_104()
        {
            var cnx = new ZenmeRex.Services.CnxMeasurementService.Default.CnxMeasurementService(null) { UnchangedTemparatureUnit = TemparatureUnit.Fahrenheit };

            // Worked example: 104 - 86 = 18 degrees Fahrenheit below the reference, one halving,
            // so 100 becomes 50.
            Assert.Equal(50.0, cnx.PrepareCompensatedResistance(100.0, 86.0, 4, true));
        }

        [Fact]
        public void A_data_table_export_without_a_table_writes_nothing_and_is_no_success()
        {
            var path = Path.Combine(_cloud.Folder, "table.csv");
            // A null table gives the NullTable result and the check below shows that no file is
            // created.
            var result = new ZenmeRex.Services.ExportMeasurement.Default.ExportMeasurement().ExportDataTable(path, null, GraphType.Line);
            Assert.Equal(ExportDataTableResult.NullTable, result);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void Rows_appended_to_a_csv_file_come_without_the_metadata_again()
        {
            var path = Path.Combine(_cloud.Folder, "append.csv");
            var metadata = new System.Collections.Generic.Dictionary<string, object> { { "Site", "Plant A" } };
            // The first export writes the metadata and its row; the second passes true as the
            // append argument, so only its row should be added.
            new ZenmeRex.Services.Export.Default.CsvExporter<Tuple<string>>(new[] { Tuple.Create("one") }, metadata, ",").ExportToFile(path, false, true);
            new ZenmeRex.Services.Export.Default.CsvExporter<Tuple<string>>(new[] { Tuple.Create("two") }, metadata, ",").ExportToFile(path, true, true);

            // The file is decoded as UTF-16 (Encoding.Unicode), the encoding the exporter is
            // expected to write, and blank lines are dropped before counting.
            var lines = System.Text.Encoding.Unicode.GetString(File.ReadAllBytes(path)).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // Exactly one metadata line and four non-empty lines in total mean the appended export
            // repeated no metadata.
            Assert.Single(lines, line => line.StartsWith("Site,"));
            Assert.Equal(4, lines.Length);
        }

        [Fact]
        public void An_acoustic_survey_timestamp_is_stored_as_its_utc_time_in_any_time_zone()
        {
            var zone = Environment.GetEnvironmentVariable("TZ");
            // On runtimes that read TZ, this changes the local time zone to one nine hours ahead
            // of UTC; ClearCachedData makes TimeZoneInfo.Local read it again.
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            try
            {
                var json = new ZenmeRex.ModelEntities.AcousticMeasurements.Default.AcousticMeasurementJsonData { CaptureMode = "Image", Survey = new ZenmeRex.ModelEntities.AcousticMeasurements.Default.Survey { Timestamp = 1600000000 } };
                var detail = new ZenmeRex.Services.AcousticMeasurements.Default.AcousticMeasurementJsonToModelConverter(FileUtilInstance.Instance)
                    .ConvertJsonObjectToDetailModel(new ZenmeRex.ModelEntities.AcousticMeasurements.Default.AcousticMeasurementDetail(), json, _cloud.Folder);

                // The expected value is the UTC reading of the timestamp, so converting to Tokyo
                // local time would be nine hours off and fail here.
                Assert.Equal(new DateTime(2020, 9, 13, 12, 26, 40), detail.AcousticMeasurementSurvey.SurveyDate);
            }
            finally
            {
                // The old TZ value and cached zone data are restored even on failure, so later
                // tests see the usual local zone.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void A_video_survey_with_an_empty_pictures_list_converts_with_its_thumbnail_as_preview()
        {
            // The video capture mode with an empty Pictures array leaves no picture to use, so the
            // preview has to come from the thumbnail argument.
            var json = new ZenmeRex.ModelEntities.AcousticMeasurements.Default.AcousticMeasurementJsonData { CaptureMode = "Video", Pictures = new string[0], Videos = new[] { "Video.mp4" }, Survey = new ZenmeRex.ModelEntities.AcousticMeasurements.Default.Survey { Timestamp = 1600000000 } };
            var thumbnail = Path.Combine(_cloud.Folder, "Thumbnail.jpg");
            // The thumbnail file must exist on disk before conversion, as the converter is given
            // only its path.
            File.WriteAllBytes(thumbnail, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));

            var group = new ZenmeRex.Services.AcousticMeasurements.Default.AcousticMeasurementJsonToModelConverter(FileUtilInstance.Instance)
                .ConvertJsonObjectToModel(json, _cloud.Folder, Guid.NewGuid().ToString(), "MeasurementAcoustic", thumbnail, FcCloudMeasurement.No, "user");

            // A non-empty preview shows the thumbnail was used instead of a picture.
            Assert.NotEmpty(group.AcousticMeasurementDetail.Preview);
        }
    }
}
