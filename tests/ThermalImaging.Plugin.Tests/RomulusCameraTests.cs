/*
 * Exercises the thermal imager tool type against a fake USB engine manager whose device reads
 * files from a temp folder that serves as the SD card. Camera implements the engine-manager
 * wrapper: Plug sets the device info and an engine over the folder, setting Manager.Engine to null
 * unplugs it, and FailedStateReads makes the first State reads throw. NoUiThread runs background
 * work on the thread pool and drops UI-thread work. The tool type scans in the background and
 * reports through OnToolsConnect and OnToolsDisconnect, whose results the tests poll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Raylib.IO.USB.Romulus;
using Selmetra.Thermography.SmartView.RomulusPlugIn;
using ThermalImaging.Plugin;
using Xunit;
using ZenmeRex.ModelEntities;
using ZenmeRex.OpenAccessWrapper.Romulus.Default;
using ZenmeRex.OpenAccessWrapper.Romulus.Interface;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils.Interface;

namespace ThermalImaging.Plugin.Tests
{
    /// <summary>A USB thermal imager (the Raylib stand-in) whose SD card is a local folder.</summary>
    sealed class Camera : IRomulusEngineManagerWrapper
    {
        /// <summary>
        /// Public so tests can unplug the device by setting Engine to null.
        /// </summary>
        public readonly EngineManager Manager = new EngineManager();
        public Camera() { DeviceInformation = new RomDeviceInfoWrapper(Manager); RomDeviceEngineWrapper = new RomulusEngineWrapper(Manager); }
        public IRomDeviceInfoWrapper DeviceInformation { get; }
        public IRomulusEngineWrapper RomDeviceEngineWrapper { get; }
        public string UpdateLocationFile => "";
        /// <summary>Reads of the state that fail, as on a USB read error.</summary>
        public int FailedStateReads;
        /// <summary>
        /// Interlocked.Decrement keeps the count correct when the scan thread reads State. With
        /// FailedStateReads = 1 the first read decrements it to 0 and throws, the second gets -1
        /// and returns Manager.State; the default 0 goes straight to -1, so no read fails.
        /// </summary>
        public EngineState State => Interlocked.Decrement(ref FailedStateReads) >= 0 ? throw new IOException("USB read failed") : Manager.State;
        public void Plug(string sdCard)
        {
            // The tests expect serial "12345", model "TI125" and firmware "1.2.3" to be derived
            // from these values.
            DeviceInformation.DeviceInfo = new Rom_DeviceInfo { DeviceName = "Ti125", SerialNo = "TI125-12345", FirmwareRev = new VersionInfo(1, 2, 3) };
            Manager.Engine = new RomDevice(DeviceInformation.DeviceInfo, sdCard);
        }
        /// <summary>
        /// Firmware updates do nothing here.
        /// </summary>
        public void UpdateFirmware(string a, string s, string r, byte[][] l, VersionInfo av, VersionInfo cv) { }
        public void Dispose() { }
    }

    /// <summary>No user interface thread here: its work is skipped.</summary>
    sealed class NoUiThread : IAsyncUtilsSingleton
    {
        /// <summary>
        /// Background work runs on the thread pool. The UI-thread members do nothing, and the
        /// value-returning one gives default(T), which is null for reference types.
        /// </summary>
        public Task ExecuteAsync(Action a) => Task.Run(a);
        public Task<T> ExecuteAsync<T>(Func<T> f) => Task.Run(f);
        public void ExecuteOnUIThread(Action a) { }
        public T ExecuteOnUIThread<T>(Func<T> f, bool v) => default(T);
        public void ExecuteAsyncOnUIThread(Action a) { }
        public void ExecuteAsyncOnUIThread(Action a, DispatcherPriority p) { }
        public void HandleMouseWait(bool b) { }
        public void ExecuteOnAsyncUIThreadOnContextIdle(Action a) { }
    }

    public class RomulusCameraTests
    {
        static string SdCard()
        {
            // A unique root per call keeps the tests' cards apart.
            var root = Path.Combine(Path.GetTempPath(), "ti-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "DCIM", "100"));
            // Two matching files under DCIM (one in a subfolder), a .txt file and a file outside
            // DCIM; only the first two are expected in the listing.
            File.WriteAllText(Path.Combine(root, "DCIM", "IR_0001.IS2"), "image");
            File.WriteAllText(Path.Combine(root, "DCIM", "100", "MOV_0002.IS3"), "movie");
            File.WriteAllText(Path.Combine(root, "DCIM", "notes.txt"), "text");
            File.WriteAllText(Path.Combine(root, "OUTSIDE.IS2"), "not in DCIM");
            return root;
        }

        /// <summary>
        /// Polls up to 100 times, 50 ms apart (about 5 s), then returns the last result, which may
        /// still be null for the assert to report.
        /// </summary>
        static T Wait<T>(Func<T> probe) where T : class
        {
            for (int i = 0; i < 100 && probe() == null; i++) Thread.Sleep(50);
            return probe();
        }

        [Fact]
        public void Imager_is_found_its_images_and_videos_listed_and_imported_and_its_leaving_reported()
        {
            var camera = new Camera();
            var toolType = new RomulusToolType(camera, new NoUiThread(), 20);
            ITool found = null; IEnumerable<string> left = null;
            // Single() throws if a scan reports more than one tool.
            toolType.OnToolsConnect += (tools, devices) => found = tools.Single();
            toolType.OnToolsDisconnect += serials => left = serials;
            camera.Plug(SdCard());
            toolType.StartToolScanAndNotify();

            Assert.NotNull(Wait(() => found));
            Assert.Equal("12345", found.SerialNumber);
            Assert.Equal("TI125", found.Model);
            Assert.Equal("1.2.3", found.FirmwareVersion);

            // Names are backslash paths from the card root; sorting puts "\DCIM\100\..." before
            // "\DCIM\IR..." because '1' sorts before 'I'.
            var files = toolType.GetDirectoryContents(found).Select(f => f.FileName).OrderBy(f => f).ToList();
            Assert.Equal(new[] { "\\DCIM\\100\\MOV_0002.IS3", "\\DCIM\\IR_0001.IS2" }, files);

            // The DownloadFailed key must exist beforehand, since failed names are added to its
            // list.
            var failures = new Dictionary<AddMeasurementFailureReason, List<string>> { { AddMeasurementFailureReason.DownloadFailed, new List<string>() } };
            var progress = new List<int>();
            var folder = Guid.NewGuid().ToString("N");
            // GONE.IS2 is not on the card. Only the two copied files are returned, in request
            // order, and progress is reported once per copied file, giving 1 then 2.
            var imported = toolType.DownloadFile_Ex(found, files.Concat(new[] { "\\DCIM\\GONE.IS2" }).ToList(), folder, failures,
                new CancellationTokenSource(), (done, total, text) => progress.Add(done));
            Assert.Equal(new[] { "movie", "image" }, imported.Select(File.ReadAllText));
            Assert.Equal(new[] { 1, 2 }, progress);
            Assert.Equal(new[] { "\\DCIM\\GONE.IS2" }, failures[AddMeasurementFailureReason.DownloadFailed]);

            // Nulling the engine unplugs the camera; the next scan should report serial "12345" as
            // gone and leave its listing empty.
            camera.Manager.Engine = null;
            Assert.Equal(new[] { "12345" }, Wait(() => left));
            Assert.Empty(toolType.GetDirectoryContents(found));
            // Unload stops the background scan so it does not outlive the test.
            toolType.Unload();
        }

        [Fact]
        public void Imager_is_still_found_after_one_scan_failed()
        {
            // The first State read throws; the scan must retry and still find the camera.
            var camera = new Camera { FailedStateReads = 1 };
            var toolType = new RomulusToolType(camera, new NoUiThread(), 20);
            ITool found = null;
            toolType.OnToolsConnect += (tools, devices) => found = tools.Single();
            camera.Plug(SdCard());
            toolType.StartToolScanAndNotify();

            Assert.NotNull(Wait(() => found));
            toolType.Unload();
        }

        [Fact]
        public void Each_language_of_the_imager_gets_its_own_language_file()
        {
            var toolType = new RomulusToolType(new Camera(), new NoUiThread(), 20);
            // The codes are boxed bytes in an ArrayList; code 0 gives English.lng, and 15, 16 and
            // 17 give the three following names in the same order.
            Assert.Equal(new[] { "English.lng", "SimplifiedChinese.lng", "TraditionalChinese.lng", "Spanish.lng" },
                toolType.GetLanguageFilenames(new ArrayList { (byte)0, (byte)15, (byte)16, (byte)17 }));
        }
    }
}
