using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Catel.IoC;
using Catel.Services;
using Xunit;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.ModelEntities;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.Desktop.Tests
{
    public partial class JobTests
    {
        /// <summary>
        /// The crash-report and feedback screens send through the calls below, made here as their send
        /// handlers make them: the handlers name App (a WPF Application), which Mono cannot load, and the
        /// crash screen reads the Windows system drive when it is made.
        /// </summary>
        [Fact]
        public void The_crash_logs_are_uploaded_and_feedback_reaches_the_cloud_with_its_details()
        {
            var user = _desktop.SignIn();
            var plugin = ServiceLocator.Default.ResolveType<IAmazonS3Plugin>();
            var logs = Path.GetTempFileName();
            File.WriteAllText(logs, "log lines");
            // The crash report is mailed with the upload's link, which needs signing credentials the sign-in
            // stand-in does not give (anonymous): here the upload is checked, and the mail is the feedback's.
            plugin.UploadFileWithURLReturn(user.UserId, user.UserId + "/crash.zip", logs);
            Assert.Equal("log lines", Encoding.UTF8.GetString(_desktop.Server.Api.GetObject("crashreports", user.UserId + "/crash.zip")));

            var client = ServiceLocator.Default.ResolveType<IZenmeRexClient>();
            client.SendFeedbackEmailAsync(new FeedbackDetailsDTO { emailAddr = user.Email, issueType = "Idea", detailInfo = "Dark theme" }).Wait();

            var sent = Encoding.UTF8.GetString(_desktop.Server.Api.Handle("GET", "feedback", new NameValueCollection(), user.Token, new byte[0]).Body);
            Assert.Contains("Dark theme", sent);
        }

        [Fact]
        public void Settings_and_profile_changes_are_saved_for_the_user_but_not_an_empty_name()
        {
            _desktop.SignIn();
            var settings = new SettingsViewModel();
            Assert.False(settings.SaveSettings.CanExecute(null));
            var unit = settings.SelectedtemperatureUnit == TemparatureUnit.CELSIUS ? TemparatureUnit.FAHRENHEIT : TemparatureUnit.CELSIUS;
            settings.SelectedtemperatureUnit = unit;
            settings.EditProfileViewModelInstance.FirstName = " ";
            Assert.False(settings.EditProfileViewModelInstance.OnSaveExecute().Result);

            settings.EditProfileViewModelInstance.FirstName = "Grace";
            settings.EditProfileViewModelInstance.FirstNameLostFocus.Execute(null);
            settings.SaveSettings.Execute(null);
            Ui.Until(() => !settings.EditProfileViewModelInstance.HasPendingChangesExists);

            var reopened = new SettingsViewModel();
            Assert.Equal(unit, reopened.SelectedtemperatureUnit);
            Assert.Equal("Grace", reopened.EditProfileViewModelInstance.FirstName);

            // After a restart the user comes back from the saved settings: the names as saved, and a
            // language change is saved with the profile.
            var membership = ServiceLocator.Default.ResolveType<IMembershipService>();
            Assert.True(membership.IsUserLoggedIn().Result);
            var restarted = new SettingsViewModel();
            var profile = restarted.EditProfileViewModelInstance;
            Assert.Equal("Grace Lovelace", profile.FirstName + " " + profile.LastName);
            profile.SelectedLanguage = profile.Languages.Single(l => l.LanguageId == "de");
            profile.LastNameLostFocus.Execute(null);
            restarted.SaveSettings.Execute(null);
            Ui.Until(() => !profile.HasPendingChangesExists);
            Assert.True(membership.IsUserLoggedIn().Result);
            Assert.Equal("de", new SettingsViewModel().EditProfileViewModelInstance.SelectedLanguage.LanguageId);
        }

        /// <summary>The folder picker is a Windows dialog: it answers with the folder the user picked.</summary>
        private class FolderPicker : ISelectDirectoryService
        {
            public string InitialDirectory { get; set; }
            public string DirectoryName { get; set; }
            public bool DetermineDirectory() => true;
        }

        [Fact]
        public void A_measurements_folder_picked_in_the_settings_is_saved_for_the_user()
        {
            _desktop.SignIn();
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            ServiceLocator.Default.RegisterInstance<ISelectDirectoryService>(new FolderPicker { DirectoryName = folder });
            var settings = new SettingsViewModel();
            settings.ChangeMeasurementsFolder.Execute(null);
            Assert.True(settings.SaveSettings.CanExecute(null));
            settings.SaveSettings.Execute(null);

            Assert.Equal(folder, new SettingsViewModel().MeasurementsFolder);
        }

        /// <summary>The slim update's download: it saves the bytes given and waits to be told it is done.</summary>
        private class SlimDownload : IBasicWebClient
        {
            public AsyncCompletedEventHandler Completed { get; private set; }
            public byte[] DownloadData(string url) => Encoding.UTF8.GetBytes("<ZenmeRexRelease/>");
            public void DownloadFileAsync(string url, string path, AsyncCompletedEventHandler onDownloadFileCompleted, DownloadProgressChangedEventHandler onDownloadProgressChanged)
            {
                // Under Mono the program-data folder is relative, which the view model does not create.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, "not a zip");
                Completed = onDownloadFileCompleted;
            }
            public void CancelAsync() { }
            public void Dispose() { }
        }

        [Fact]
        public void A_downloaded_slim_update_that_does_not_extract_is_not_offered_for_install()
        {
            var web = ServiceLocator.Default.ResolveType<IBasicWebClient>();
            var updates = ServiceLocator.Default.ResolveType<ISoftwareUpdateManager>();
            var release = new XmlDocument();
            release.LoadXml("<ZenmeRexRelease><SLIM><Version>1.0.1</Version><UpdateFile>slim.zip</UpdateFile><Size>9</Size></SLIM></ZenmeRexRelease>");
            updates.GetType().GetProperty("SlimUpdateReleaseXml").SetValue(updates, release);
            var download = new SlimDownload();
            ServiceLocator.Default.RegisterInstance<IBasicWebClient>(download);
            try
            {
                var slim = new SlimUpdateViewModel(null);
                slim.Download.Execute(null);
                download.Completed(download, new AsyncCompletedEventArgs(null, false, null));
                Assert.Equal(SoftwareUpdateStatus.ErrorRetrievevingUpdate, slim.UpdateStatus);
            }
            finally
            {
                ServiceLocator.Default.RegisterInstance(web);
                updates.GetType().GetProperty("SlimUpdateReleaseXml").SetValue(updates, null);
            }
        }

        private class NoSleep : IThreadSleeper
        {
            public void Sleep(int millisecondsTimeout) { }
        }

        /// <summary>
        /// The asset-tag server is woken (its semaphore is there) but never answers. The downloaded list is
        /// set as a tool download sets it: downloading from a tool names WPF's Mouse, which Mono cannot load.
        /// </summary>
        [Fact]
        public void Assigning_downloaded_measurements_to_assets_ends_when_the_asset_tag_server_never_answers()
        {
            _desktop.SignIn();
            using (new Semaphore(0, 1, "Global\\AssetTagServerSemaphore"))
            {
                var import = new ImportService { ThreadSleeper = new NoSleep() };
                typeof(ImportService).GetField("_lstDownloadedImageAssetInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(import,
                    new List<IImageAssetInfo> { new ImageAssetInfo { SerialNumber = Guid.NewGuid().ToString("N"), ModelName = "II900", MeasurementId = "m1" } });

                Assert.True(Task.Run(() => import.AssignDownloadedMesurementToAssets()).Wait(10000));
                Assert.Equal(1, import.NewAssetsCount);
            }
        }
    }
}
