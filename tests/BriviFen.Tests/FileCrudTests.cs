/*
 * Exercises the file-access services of several camera families against local fake devices that
 * answer fixed request lines with canned text. Each test resolves an IFileCrud or
 * IStreamableFileCrud from the shared static service locator, passing the fake device's address as
 * the "address" constructor override. It then checks listings, downloads, deletes, version data or
 * streaming restarts. The firmware test swaps the static locator for one whose network manager
 * records urls, and restores it in finally so later tests see the default one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BriviFen.Base;
using BriviFen.Configuration;
using BriviFen.CustomException;
using BriviFen.FileSystems;
using BriviFen.Locator;
using BriviFen.Model.DeviceSpecific;
using BriviFen.Model.Files;
using BriviFen.Model.Response;
using BriviFen.Models;
using BriviFen.Services;
using BriviFen.Services.Default;
using Unity.Resolution;
using Xunit;

namespace BriviFen.Tests
{
    public class FileCrudTests
    {
        /// <summary>
        /// Resolves the family's implementation by name; the address override points the service at
        /// the test's own fake device.
        /// </summary>
        static IFileCrud Crud(string family, string address) =>
            AppServiceLocator.ServiceLocator.Get<IFileCrud>(family, new ParameterOverride("address", address));

        static string TempFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "brivifen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void Rover_ListsOnlyImagesVideosAndThumbnails()
        {
            // Four entries of types 1 to 4. The type 2 wav entry is expected to drop out, leaving
            // the image, the video and its thumbnail in listing order. Size arrives as the text
            // "12" and must come back as the unsigned number 12.
            using (var dev = new FakeDevice().On("GET /fs", "{\"filesystem\":[" +
                "{\"filename\":\"a.jpg\",\"type\":1,\"size\":\"12\",\"moddate\":\"d\",\"modtime\":\"t\"},{\"filename\":\"b.wav\",\"type\":2,\"size\":\"5\"}," +
                "{\"filename\":\"c.mp4\",\"type\":3,\"size\":\"7\",\"moddate\":\"d\",\"modtime\":\"t\"},{\"filename\":\"c_thumb\",\"type\":4,\"size\":\"1\",\"moddate\":\"d\",\"modtime\":\"t\"}]}"))
            {
                var files = Crud("Rover", dev.Address).GetDirectoryContents("/fs").Item1;
                Assert.Equal(new[] { "a.jpg", "c.mp4", "c_thumb" }, files.Keys.ToArray());
                Assert.Equal(12u, ((CameraDirEntry)files["a.jpg"]).size);
            }
        }

        [Fact]
        public void Download_WritesFileIntoFolder_AndFailsOnWrongSize()
        {
            var folder = TempFolder();
            using (var dev = new FakeDevice().On("GET /fs/a.jpg", "abc"))
            {
                var crud = Crud("Rover", dev.Address);
                // The entry size is what the download is checked against: "abc" is 3 bytes, so
                // size 3 passes, while the same body against size 4 returns false.
                Assert.True(crud.Download("/fs/a.jpg", folder, "a.jpg", new CameraDirEntry { size = 3 }));
                Assert.Equal("abc", File.ReadAllText(Path.Combine(folder, "a.jpg")));
                Assert.False(crud.Download("/fs/a.jpg", folder, "b.jpg", new CameraDirEntry { size = 4 }));
            }
        }

        [Fact]
        public void UpdateDeleteAndLocalCopy_ReachTheDeviceOrDrive()
        {
            var folder = TempFolder();
            var source = Path.Combine(folder, "fw.tar");
            File.WriteAllText(source, "fw");
            using (var dev = new FakeDevice().On("POST /update", "{\"result\":\"ok\"}").On("DELETE /fs/a.jpg", "deleted"))
            {
                var crud = Crud("Rover", dev.Address);
                Assert.Equal("{\"result\":\"ok\"}", crud.Update("/update", "{\"file\":\"fw.tar\"}"));
                Assert.Equal("deleted", crud.Delete("/fs/a.jpg"));
                // An empty path must throw InvalidDataException rather than return text.
                Assert.Throws<InvalidDataException>(() => crud.Delete(""));
                // Copying to the local drive returns true for an existing source and false, not an
                // exception, for a missing one.
                Assert.True(crud.WriteToLocaloDevice(source, Path.Combine(folder, "drive.tar")));
                Assert.False(crud.WriteToLocaloDevice(Path.Combine(folder, "missing"), Path.Combine(folder, "x")));
            }
        }

        /// <summary>Keeps the urls asked for; lists one firmware release and fails its download.</summary>
        sealed class UrlRecorder : SelvevoNetworkManager, INetworkManager
        {
            public readonly List<string> Urls = new List<string>();
            /// <summary>
            /// Both methods are hidden with new, but because the class names INetworkManager again,
            /// calls made through the interface reach these versions rather than the base ones. The
            /// listing names one release, v2.0, and every download fails.
            /// </summary>
            public new string Get(string url, Dictionary<string, string> headers = null) { Urls.Add(url); return "<list><version>v2.0</version></list>"; }
            public new bool DownloadLargeFileToTempFile(string url, int offset, int byteCount, string tempFilename, CancellationToken cancelToken,
                Action<long, long> downloadProgressDelegate, string accept = "") { Urls.Add(url); return false; }
        }

        /// <summary>The default locator, but with the recorder as network manager.</summary>
        sealed class RecorderLocator : IServiceLocator
        {
            private readonly IServiceLocator _inner = new DefaultServiceLocator();
            public readonly UrlRecorder Recorder = new UrlRecorder();
            /// <summary>
            /// Only the parameterless lookup of INetworkManager is redirected; every other request,
            /// including lookups with overrides, goes to the default locator.
            /// </summary>
            public T Get<T>() where T : IBaseLocator => typeof(T) == typeof(INetworkManager) ? (T)(object)Recorder : _inner.Get<T>();
            public T Get<T>(ParameterOverride parameterOverride) => _inner.Get<T>(parameterOverride);
            public T Get<T>(ResolverOverride[] resolverOverride) => _inner.Get<T>(resolverOverride);
            public T Get<T>(string id, ParameterOverride parameterOverride) => _inner.Get<T>(id, parameterOverride);
        }

        [Fact]
        public void Rover_FirmwareListAndFilesAreFetchedOverHttps()
        {
            var previous = AppServiceLocator.ServiceLocator;
            var locator = new RecorderLocator();
            // The locator is static and shared, so it is put back in finally even when an
            // assertion fails.
            AppServiceLocator.ServiceLocator = locator;
            try
            {
                var rover = new RoverDevice
                {
                    Model = "DS701", FirmwareVersion = "1.0", Address = "http://127.0.0.1:18765", LocalDrivePath = TempFolder(),
                    Config = locator.Get<ISelmetraConfigurationManager>().GetConfigByIp("http://127.0.0.1:18765")
                };
                // Firmware 1.0 against the listed v2.0 is expected to report an update.
                Assert.True(rover.CheckForFirmwareUpdates().Result);
                // The recorder's download returns false, so the update task faults and Wait wraps
                // that in AggregateException. The attempt still records its url, which ends in
                // "/2.0.tar", the version without its "v".
                Assert.Throws<AggregateException>(() => rover.UpdateFirmware(CancellationToken.None, (done, total, files) => { }).Wait());
                Assert.EndsWith("/2.0.tar", locator.Recorder.Urls.Last());
                // The device address is http, yet every recorded url must be https.
                Assert.All(locator.Recorder.Urls, url => Assert.StartsWith("https://", url));
            }
            finally
            {
                AppServiceLocator.ServiceLocator = previous;
            }
        }

        [Fact]
        public void Romulus_WalksFlashAirFolders_ForImagesOnly()
        {
            // Root holds a folder (attribute 16, the FAT directory bit) and a text file (attribute
            // 32), and the walk descends into DCIM. Of the two pictures there, only IMG_1.JPG is
            // expected back, keyed by its full path.
            using (var dev = new FakeDevice()
                .On("GET /list?DIR=/", "WLANSD_FILELIST\r\n,DCIM,0,16,19489,0\r\n,notes.txt,5,32,19489,0\r\n")
                .On("GET /list?DIR=/DCIM", "WLANSD_FILELIST\r\n/DCIM,IMG_1.JPG,2048,32,19489,0\r\n/DCIM,FA000001.JPG,1,32,19489,0\r\n"))
            {
                var entry = (CameraDirEntry)Assert.Single(Crud("Romulus", dev.Address).GetDirectoryContents("/list?DIR=").Item1).Value;
                Assert.Equal("/DCIM/IMG_1.JPG", entry.Filename);
                Assert.Equal(2048u, entry.size);
                // The date field 19489 is a packed FAT date: 19489 >> 9 = 38, so the year is 1980
                // + 38 = 2018; (19489 >> 5) & 15 = 1 is the month; 19489 & 31 = 1 is the day.
                Assert.Equal("1/1/2018", entry.ModDate);
            }
        }

        [Fact]
        public void Romulus_ListsEachFlashAirCardAgainAtItsOwnAddress()
        {
            using (var first = new FakeDevice().On("GET /list?DIR=/", "WLANSD_FILELIST\r\n/,IMG_1.JPG,2048,32,19489,0\r\n"))
            using (var second = new FakeDevice().On("GET /list?DIR=/", "WLANSD_FILELIST\r\n/,IMG_2.JPG,2048,32,19489,0\r\n"))
            {
                // Listing the first card twice must give one entry both times, and the second card
                // must then give its own picture, so no listing is reused across addresses.
                Assert.Single(Crud("Romulus", first.Address).GetDirectoryContents("/list?DIR=").Item1);
                Assert.Single(Crud("Romulus", first.Address).GetDirectoryContents("/list?DIR=").Item1);
                Assert.Equal("/IMG_2.JPG", Assert.Single(Crud("Romulus", second.Address).GetDirectoryContents("/list?DIR=").Item1).Key);
            }
        }

        [Fact]
        public void Romulus_KeepsTheTimeOfDayOfAFlashAirFile()
        {
            using (var dev = new FakeDevice().On("GET /list?DIR=/", "WLANSD_FILELIST\r\n/,IMG_1.JPG,2048,32,19489,26658\r\n"))
            {
                var creator = new FlashAirResponseCreator(dev.Address, AppServiceLocator.ServiceLocator.Get<INetworkManager>());
                var entry = (CameraDirEntry)Assert.Single(creator.GetAllFileEntries("/list?DIR=")).Value;
                // The time field 26658 is a packed FAT time: 26658 >> 11 = 13 hours, (26658 >> 5)
                // & 63 = 1 minute, (26658 & 31) * 2 = 4 seconds. That gives 13:01:04 on the
                // 1/1/2018 date.
                Assert.Equal(new DateTime(2018, 1, 1, 13, 1, 4), entry.ModifiedTimestamp);
            }
        }

        [Fact]
        public void Rex_ReadsHexSizes_AndPassesOnDeviceErrorCode()
        {
            using (var dev = new FakeDevice()
                .On("GET /img", "{\"filesystem\":[{\"filename\":\"p.jpg\",\"size\":\"1A\",\"type\":1,\"moddate\":\"d\",\"modtime\":\"t\"}]}")
                .On("GET /bad", "{\"error\":\"locked\",\"statusCode\":401}"))
            {
                var crud = Crud("Rex", dev.Address);
                var entry = (CameraDirEntry)crud.GetDirectoryContents("/img").Item1["p.jpg"];
                // Rex sizes are hexadecimal text: "1A" is 26. The entry also keeps the folder it
                // was listed from as ImageLocation.
                Assert.Equal(26u, entry.size);
                Assert.Equal("/img", entry.ImageLocation);
                // An error reply yields the device's statusCode, 401 here, as the second item of
                // the result.
                Assert.Equal(401, crud.GetDirectoryContents("/bad").Item2);
            }
        }

        [Fact]
        public void Gemini_Version_FillsMissingOrUnknownSoc()
        {
            using (var dev = new FakeDevice().On("GET /v1", "{\"SOC\":\"N/A\"}").On("GET /v2", "{\"VLCM\":\"2.2.0\"}"))
            {
                var crud = AppServiceLocator.ServiceLocator.Get<IStreamableFileCrud>(new ParameterOverride("address", dev.Address));
                // Both an "N/A" SOC and a reply without one are filled in with a version rather
                // than left empty. The test checks one part of each: Mid 54 and Minor 16.
                Assert.Equal(54, crud.GetVersion("/v1").SOCVersion.Mid);
                Assert.Equal(16, crud.GetVersion("/v2").SOCVersion.Minor);
            }
        }

        [Fact]
        public void Gemini_StreamCancelledBeforeItRuns_CanBeStartedAgain()
        {
            using (var dev = new FakeDevice())
            {
                var crud = AppServiceLocator.ServiceLocator.Get<IStreamableFileCrud>(new ParameterOverride("address", dev.Address));
                var cancelled = new CancellationToken(true);
                crud.StartStreaming(frame => { }, "/live", cancelled, CoreLibrary_DeviceType.Unknown, null);
                // Right after the first start, a second one may still hit AlreadyRunningException.
                // The loop retries for up to 2 seconds and passes once a start is accepted, which
                // shows that the cancelled run frees the stream.
                Assert.True(SpinWait.SpinUntil(() =>
                {
                    try { crud.StartStreaming(frame => { }, "/live", cancelled, CoreLibrary_DeviceType.Unknown, null); return true; }
                    catch (AlreadyRunningException) { return false; }
                }, 2000));
            }
        }
    }
}
