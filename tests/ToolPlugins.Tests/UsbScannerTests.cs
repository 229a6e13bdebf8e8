/*
 * Tests the USB plug-ins by moving device folders into MediaDevice.DevicesFolder and starting the
 * shared scanner from Env.Plugins, which hands each device to a tool type. An acoustic imager
 * carries User Data\version.conf, whose serial, type and firmware come back as the tool's serial,
 * model and firmware. Each test unloads its tool types and deletes its device folders, because the
 * devices folder is shared by all tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DiagnosticScope.Plugin.ToolTypes.Default;
using MediaDevices;
using Xunit;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Tools;
using ZenmeRex.UsbScanner.Plugin.Default;

namespace ToolPlugins.Tests
{
    public class UsbScannerTests
    {
        public UsbScannerTests() => Env.Ready();

        /// <summary>Plugs a device in at once: its files are written first, then its folder appears.</summary>
        static string Plug(string name, params string[] files)
        {
            var device = Path.Combine(MediaDevice.DevicesFolder, name);
            // The device's files are complete before its folder appears, so the scanner never
            // lists a half-written device.
            Directory.Move(Env.Write(Env.NewFolder(), files), device);
            return device;
        }

        /// <summary>
        /// The serial is used both as the folder name and inside version.conf, and the recording
        /// pair sits under Storage\S1.
        /// </summary>
        static string PlugAcousticImager(string serial) => Plug(serial,
            @"User Data\version.conf", "{\"instrument\":{\"serialNumber\":\"" + serial + "\",\"type\":\"ii900\",\"firmwareVersion\":\"3.1.0\"}}",
            @"User Data\Storage\S1\rec01.as2", "as2", @"User Data\Storage\S1\rec01.jpg", "jpg");

        static ITool Connect(BaseUsbToolType toolType)
        {
            ITool tool = null;
            toolType.OnToolsConnect += (tools, devices) => tool = tools.Single();
            // The handler is attached before the scan starts; the shared scanner is what gets
            // started, not the tool type.
            Env.Plugins.GetUsbToolScanner().StartToolScanAndNotify();
            Assert.True(Env.Wait(() => tool != null));
            return tool;
        }

        /// <summary>
        /// Starts with the DownloadFailed key holding an empty list, and the download adds failed
        /// names to it.
        /// </summary>
        static Dictionary<AddMeasurementFailureReason, List<string>> Failures() =>
            new Dictionary<AddMeasurementFailureReason, List<string>> { { AddMeasurementFailureReason.DownloadFailed, new List<string>() } };

        [Fact]
        public void AcousticImager_IsAnnounced_ListedAndDownloadedIntoTheMeasurementFolder()
        {
            var toolType = new AcousticImagerToolType();
            var device = PlugAcousticImager("SN-A1");
            var tool = Connect(toolType);
            Assert.Equal(new[] { "ii900", "SN-A1", "3.1.0" }, new[] { tool.Model, tool.SerialNumber, tool.FirmwareVersion });

            var files = toolType.GetDirectoryContents(tool, null).Select(f => f.FileName).ToList();
            // Full paths come back, so only the file names are compared.
            Assert.Equal(new[] { "rec01.as2", "rec01.jpg" }, files.Select(Path.GetFileName));
            var saved = toolType.DownloadFile_Ex(tool, files, Env.NewFolder(), Failures(), new CancellationTokenSource(), null);
            // Each saved file holds the text of its source, in the requested order.
            Assert.Equal(new[] { "as2", "jpg" }, saved.Select(File.ReadAllText));

            toolType.Unload();
            Directory.Delete(device, true);
        }

        [Fact]
        public void Scanner_GivesEachDeviceToItsToolType_IgnoresOthers_AndReportsUnplugBySerial()
        {
            var acoustic = new AcousticImagerToolType();
            var scope = new DiagnosticScopeUsbToolType();
            var seen = new List<string>();
            var gone = new List<string>();
            acoustic.OnToolsConnect += (tools, devices) => seen.Add("acoustic " + tools[0].SerialNumber);
            ITool scopeTool = null;
            // The scope handler also keeps the tool so its listing can be read afterwards.
            scope.OnToolsConnect += (tools, devices) => seen.Add("scope " + (scopeTool = tools[0]).SerialNumber);
            scope.OnToolsDisconnect += tools => gone.AddRange(tools);
            var camera = Plug("camera", @"DCIM\a.jpg", "jpg");
            var rover = Plug("rover", @"DCIM\100SELMETRA\.version", "v12.03.24\nDS-42\n\nDS703FC",
                @"DCIM\100SELMETRA\a.jpg", "jpg", @"DCIM\100SELMETRA\a.thumb", "thumb");
            var imager = PlugAcousticImager("SN-A2");
            Env.Plugins.GetUsbToolScanner().StartToolScanAndNotify();
            // Two announcements are expected, not three, because the camera's bare DCIM folder is
            // claimed by neither tool type. Sorting makes the comparison independent of which tool
            // type is told first.
            Assert.True(Env.Wait(() => seen.Count == 2));
            Assert.Equal(new[] { "acoustic SN-A2", "scope DS-42" }, seen.OrderBy(x => x));
            // Only a.jpg is listed; the .thumb and .version beside it are not.
            Assert.Equal(new[] { "a.jpg" }, scope.GetDirectoryContents(scopeTool).Select(f => Path.GetFileName(f.FileName)));

            // Deleting the folder is the unplug, and the disconnect carries the serial the connect
            // reported.
            Directory.Delete(rover, true);
            Assert.True(Env.Wait(() => gone.Contains("DS-42")));
            Assert.False(scope.IsConnected());

            acoustic.Unload();
            scope.Unload();
            Directory.Delete(camera, true);
            Directory.Delete(imager, true);
        }

        [Fact]
        public void Download_RecordsUnknownFiles_AndTheFilesOfAToolPulledOut_AsFailures()
        {
            var toolType = new AcousticImagerToolType();
            var device = PlugAcousticImager("SN-A3");
            var tool = Connect(toolType);
            var files = toolType.GetDirectoryContents(tool, null).Select(f => f.FileName).ToList();
            // The name has the same folder and extension as a real file, but the device has no
            // such file.
            var unknown = files[0].Replace("rec01", "rec99");
            var failures = Failures();

            // The unknown file comes first, so the test shows that its failure does not stop the
            // next file from saving.
            var saved = toolType.DownloadFile_Ex(tool, new List<string> { unknown, files[0] }, Env.NewFolder(), failures, new CancellationTokenSource(), null);
            Assert.Equal(new[] { "as2" }, saved.Select(File.ReadAllText));
            Assert.Equal(new[] { unknown }, failures[AddMeasurementFailureReason.DownloadFailed]);

            Directory.Delete(device, true);
            // With the device folder gone, every requested file fails and is added after the
            // earlier failure in the same dictionary.
            saved = toolType.DownloadFile_Ex(tool, files, Env.NewFolder(), failures, new CancellationTokenSource(), null);
            Assert.Empty(saved);
            Assert.Equal(new[] { unknown }.Concat(files), failures[AddMeasurementFailureReason.DownloadFailed]);
            toolType.Unload();
        }
    }
}
