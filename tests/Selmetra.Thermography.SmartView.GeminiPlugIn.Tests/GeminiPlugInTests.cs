using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BriviFen.Models.Default;
using BriviFen.Utils;
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using Xunit;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn.Tests
{
    /// <summary>
    /// These tests share the camera's configured address, so a test that starts a camera stub must
    /// be the only one listening on it at that time.
    /// </summary>
    public class GeminiPlugInTests
    {
        [Fact]
        public void CameraUsbAddress_ComesFromSettingWithCodeDefault()
        {
            // The test's App.config sets 127.0.0.1.
            Assert.Equal("127.0.0.1", ClassGetIPCS.GeminiCameraAddress);
            // The configured address counts as the camera's own DHCP server address, and an
            // unrelated address does not.
            Assert.True(ClassGetIPCS.isSelmetraCameraDHCPServerAddress("127.0.0.1", false));
            Assert.False(ClassGetIPCS.isSelmetraCameraDHCPServerAddress("172.31.32.34", false));
        }

        [Fact]
        public void SsdpAnswers_BecomeOneAvailableCameraPerSerial()
        {
            // The host of LOCATION becomes the device's Location without scheme, port or path. The
            // text between "uuid:" and "::" in USN becomes the serial.
            string answer = "HTTP/1.1 200 OK\r\nLOCATION: https://10.1.2.3:443/desc.xml\r\nUSN: uuid:T-TEST-42::urn:camera\r\n\r\n";
            SsdpDevice device = SSDPListener.ParseResponse(answer);
            Assert.Equal("10.1.2.3", device.Location);
            Assert.Equal("T-TEST-42", device.CameraSerial);
            // An answer without a LOCATION line gives no device at all, not a device with an empty
            // location.
            Assert.Null(SSDPListener.ParseResponse("HTTP/1.1 200 OK\r\nUSN: uuid:x\r\n"));

            AvailableWifiCameras.Add(device);
            // A second answer for the same serial must not add a second entry.
            AvailableWifiCameras.Add(SSDPListener.ParseResponse(answer));
            // The filter by serial keeps the check independent of other cameras already in the
            // shared list.
            Assert.Single(AvailableWifiCameras.getAvailableWifiCameras().Where(d => d.CameraSerial == "T-TEST-42"));
            // The list is static, so the entry is taken out again to keep it from reaching other
            // tests.
            AvailableWifiCameras.Remove(device);
        }

        [Fact]
        public void EndianReader_ReadsBigEndian_CompressedRows_AndReportsShortRow()
        {
            var data = new byte[] { 0x12, 0x34, 0x00, 0x00, 0x01, 0x02, 0x00, 0x41, 0x00, 0x00,
                                    0xF2, 0x05, 0xFE, 0xA1, 0x01, 0x00, 0x34, 0x12 };
            // Each read consumes bytes from the current position, so every assertion depends on
            // the reads before it.
            using (var reader = new EndianBinaryReader(data))
            {
                Assert.Equal(0x1234, reader.ReadUInt16());
                Assert.Equal(0x102, reader.ReadInt32());
                Assert.Equal("A", reader.ReadCString());
                Assert.Equal(new[] { 5, 3, 259 }, reader.ReadCompressedIntRow(3, true));
                // The byte order can change mid-stream and affects only later reads. The last two
                // bytes, 0x34 then 0x12, read as 0x1234 only in little-endian order.
                reader.LittleEndian = true;
                Assert.Equal(0x1234, reader.ReadUInt16());
            }
            using (var reader = new EndianBinaryReader(new byte[] { 0xF1, 0x07 }))
            {
                // Two bytes cannot fill a 1 by 2 array. The exception reports which row ran short
                // instead of returning partial data.
                var ex = Assert.Throws<EndOfStreamException>(() => reader.ReadCompressedInt32Array(new Size(1, 2), false));
                Assert.Contains("row 1", ex.Message);
            }
        }

        [Fact]
        public void FirmwareUpdate_FlashesThisCamerasModules_SocLast()
        {
            var zip = new MemoryStream();
            // The archive is opened with leaveOpen so the MemoryStream is still usable after
            // disposal writes the zip directory.
            using (var z = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                // The package has three modules. SOC has no HWConfig, so it applies to any
                // GeminiCamera. NIOS applies to HW1 engines, and Splash only to HW2 cameras.
                foreach (var entry in new[] { new[] { "versions.xml", "<FirmwarePackage>" +
                    "<Module><ID>SOC</ID><Filename>soc.bin</Filename><RelevantDevice>GeminiCamera</RelevantDevice></Module>" +
                    "<Module><ID>ENGINE NIOS</ID><Filename>nios.bin</Filename><RelevantDevice HWConfig=\"HW1\">Mir320Engine</RelevantDevice></Module>" +
                    "<Module><ID>Splash</ID><Filename>s.png</Filename><RelevantDevice HWConfig=\"HW2\">GeminiCamera</RelevantDevice></Module></FirmwarePackage>" },
                    new[] { "soc.bin", "soc-image" }, new[] { "nios.bin", "nios-image" }, new[] { "s.png", "splash" } })
                    using (var w = new StreamWriter(z.CreateEntry(entry[0]).Open())) w.Write(entry[1]);
            }
            // The updater must read the zip from its start, not from where writing ended.
            zip.Position = 0;
            var seen = new List<string>();
            // The stub reports an engine platform and HW1, so the HW2 splash module must be left
            // out. Any request not listed here is answered with an empty body.
            using (Camera(seen, "GET /engine/:get platform", "Mir320 Engine", "GET /engine/:get hwconfig", "HW1", "GET /camera/mode", "{\"mode\":\"local\"}",
                "PUT /camera/mode", "Success", "GET /camera/hash_salt", "{\"salt\":\"s\"}", "POST /engine/:flash prog", "{\"returnString\":\"ACK\"}"))
            {
                var camera = new GeminiCamera();
                camera.Open(new SsdpDevice { Location = ClassGetIPCS.GeminiCameraAddress });
                var progress = new FirmwareUploader();
                Assert.True(new FirmwareUpdater(camera.DeviceType, camera.GetHWConfigFullString(), zip).UpdateCamera_Rev3(camera, true, progress));
                var writes = seen.Where(r => r.StartsWith("POST")).ToList();
                // The two writes are the engine module and the SOC image. The splash module is
                // never sent.
                Assert.Equal(2, writes.Count);
                // The engine is flashed before the SOC image.
                Assert.StartsWith("POST /engine/:flash prog", writes[0]);
                Assert.Contains("nios-image", writes[0]);
                Assert.StartsWith("POST /camera/firmware", writes[1]);
                Assert.Contains("soc-image", writes[1]);
                // Progress must reach exactly 100 once all modules have been written.
                Assert.Equal(100, progress.ProgressPercent);
            }
        }

        [Fact]
        public void FirmwarePackage_CameraWithoutHwConfigStillGetsItsModules()
        {
            var zip = new MemoryStream();
            using (var z = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                using (var w = new StreamWriter(z.CreateEntry("versions.xml").Open()))
                    w.Write("<FirmwarePackage><Module><ID>SOC</ID><Filename>soc.bin</Filename><RelevantDevice>GeminiCamera</RelevantDevice></Module></FirmwarePackage>");
                using (var w = new StreamWriter(z.CreateEntry("soc.bin").Open())) w.Write("soc-image");
            }
            zip.Position = 0;
            // An empty hardware config string still selects the modules that declare no HWConfig.
            var updater = new FirmwareUpdater(GeminiCamera.CoreLibrary_DeviceType.GeminiCamera, "", zip);
            Assert.Equal("soc-image", Encoding.ASCII.GetString(updater.FirmwareComponents["SOC"]));
        }

        [Fact]
        public void VideoDialog_TakesAnOverlayFrameAfterGraphicsWereTurnedOff()
        {
            using (var dialog = new USBVideoDialog_Gemini(null))
            {
                dialog.OsdText = null; // what unchecking "Display Graphics" does
                var overlay = new Bitmap(240, 320);
                dialog._listener_ImageReceived(null, 1, 1, overlay);
                // The frame's overlay is stored as the same bitmap instance, not a copy.
                Assert.Same(overlay, dialog.OsdText);
            }
        }

        [Fact]
        public void FirmwareDialog_ShowsTheCamerasAndTheAvailableVersionNumbers()
        {
            using (var form = new FirmwareUpdateForm { CameraFirmwareVersion = VersionInfo.New(2, 49, 3), AvailableFirmwareVersion = VersionInfo.New("7.1.12") })
            {
                // Showing the form and pumping messages lets its load-time code fill the label
                // before it is read.
                form.Show();
                Application.DoEvents();
                // Single makes the test fail if the form gains a second top-level label.
                var text = form.Controls.OfType<Label>().Single().Text;
                Assert.Contains("2.49.3", text);
                Assert.Contains("7.1.12", text);
            }
        }

        [Fact]
        public void VersionCompare_TextVersionsUseTheNumericSignConvention()
        {
            // -1 means v1 is newer, 1 means v1 is older.
            Assert.Equal(1, VersionInfo.Compare(VersionInfo.New("1.0.2,PLT"), VersionInfo.New("1.0.3,PLT")));
            Assert.Equal(-1, VersionInfo.Compare(VersionInfo.New("1.0.3,PLT"), VersionInfo.New("1.0.2,PLT")));
        }

        /// <summary>A camera on port 80 of the configured address: answers each "METHOD path" with its given text.</summary>
        static HttpListener Camera(List<string> seen, params string[] answers)
        {
            var listener = new HttpListener();
            // The prefix must match the address the camera code connects to, on port 80.
            listener.Prefixes.Add("http://" + ClassGetIPCS.GeminiCameraAddress + ":80/");
            listener.Start();
            new Thread(() =>
            {
                // GetContext throws once the listener is disposed. Next then returns null, which
                // ends this loop and the thread. Every response is closed after its request.
                for (HttpListenerContext ctx; (ctx = Next(listener)) != null; ctx.Response.Close())
                {
                    // The path is unescaped so that keys containing spaces, such as ":get
                    // platform", match the request.
                    string key = ctx.Request.HttpMethod + " " + Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
                    // The request body is recorded after the key so tests can check uploaded
                    // content. The list is locked because the test thread reads it too.
                    lock (seen) seen.Add(key + " " + new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    // The answers array alternates key and answer, so i + 1 holds the answer for
                    // the key at i.
                    int i = Array.IndexOf(answers, key);
                    var body = Encoding.ASCII.GetBytes(i >= 0 ? answers[i + 1] : "");
                    // Setting the content length lets the client know where the body ends.
                    ctx.Response.ContentLength64 = body.Length;
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                }
            }) { IsBackground = true }.Start();
            // The caller disposes the listener, and that is what stops the serving thread.
            return listener;
        }

        static HttpListenerContext Next(HttpListener listener)
        {
            try { return listener.GetContext(); } catch { return null; }
        }
    }
}
