using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using BriviFen.FileSystems;
using BriviFen.Firmware;
using BriviFen.Locator;
using BriviFen.Models;
using BriviFen.Models.CameraEngines;
using BriviFen.Models.Default;
using BriviFen.Utils;
using Ionic.Zip;
using Unity.Resolution;
using Xunit;

namespace BriviFen.Tests
{
    public class ReaderTests
    {
        [Fact]
        public void DeviceTable_ReadsModelsGivenAsObjectsOrNames()
        {
            var configs = PriraTorConfiguration.FromJson(
                "[{\"family\":\"Rover\",\"models\":[{\"name\":\"DS703FC\",\"liveViewAvailable\":1},\"DS701FC\"],\"resourcePaths\":{\"power\":\"/p\"}}]");
            Assert.Equal("DS703FC", configs[0].Models[0].CameraModel.Name);
            Assert.Equal("DS701FC", configs[0].Models[1].String);
            Assert.Equal("/p", configs[0].ResourcePaths["power"]);
            Assert.Throws<InvalidOperationException>(() => PriraTorConfiguration.FromJson("[{\"models\":[1]}]"));
        }

        [Fact]
        public void EndianReader_ReadsBigEndian_CompressedRows_AndReportsShortRow()
        {
            var data = new byte[] { 0x12, 0x34, 0x00, 0x00, 0x01, 0x02, 0x00, 0x41, 0x00, 0x00,
                                    0xF2, 0x05, 0xFE, 0xA1, 0x01, 0x00, 0x34, 0x12 };
            using (var reader = new EndianBinaryReader(data))
            {
                Assert.Equal(0x1234, reader.ReadUInt16());
                Assert.Equal(0x102, reader.ReadInt32());
                Assert.Equal("A", reader.ReadCString());
                Assert.Equal(new[] { 5, 3, 259 }, reader.ReadCompressedIntRow(3, true));
                reader.LittleEndian = true;
                Assert.Equal(0x1234, reader.ReadUInt16());
            }
            using (var reader = new EndianBinaryReader(new byte[] { 0xF1, 0x07 }))
            {
                var ex = Assert.Throws<EndOfStreamException>(() => reader.ReadCompressedInt32Array(new Size(1, 2), false));
                Assert.Contains("row 1", ex.Message);
            }
        }

        [Fact]
        public void GeminiStream_DecodesFrames_BlendsOverlay_AndAllowsOneStreamAtATime()
        {
            var frame = new byte[640 * 480 * 2];
            for (int i = 0; i < frame.Length; i += 2) frame[i + 1] = 0xF8; // RGB565 red
            var overlay = new byte[] { 0, 0, 0, 0, 0xFF, 0, 0, 0xFF, 1 };   // one opaque blue pixel
            using (var dev = new FakeDevice().On("GET /live", frame).On("GET /ovl", overlay))
            {
                var crud = AppServiceLocator.ServiceLocator.Get<IStreamableFileCrud>(new ParameterOverride("address", dev.Address));
                crud.SetOverLay("/ovl");
                var cts = new CancellationTokenSource();
                Bitmap image = null;
                Exception second = null;
                var version = CameraVersionInfo.New(new System.Collections.Generic.Dictionary<string, string> { { "SOC", "3.8.12" } });
                var task = crud.StartStreaming(b =>
                {
                    if (image != null) return;
                    image = b;
                    try { crud.StartStreaming(_ => { }, "/live", cts.Token, CoreLibrary_DeviceType.GeminiCamera, version); }
                    catch (Exception ex) { second = ex; }
                    cts.Cancel();
                }, "/live", cts.Token, CoreLibrary_DeviceType.GeminiCamera, version);
                Assert.ThrowsAny<AggregateException>(() => task.Wait(10000));
                Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(1, 0).ToArgb());
                Assert.IsType<BriviFen.CustomException.AlreadyRunningException>(second);
            }
        }

        [Fact]
        public void FirmwareUpdater_FlashesThisDevicesModules_SocLast()
        {
            var stream = new MemoryStream();
            using (var zip = new ZipFile())
            {
                zip.AddEntry("versions.xml", "<FirmwarePackage>" +
                    "<Module><ID>SOC</ID><Filename>soc.bin</Filename></Module>" +
                    "<Module><ID>ENGINE NIOS</ID><Filename>nios.bin</Filename><RelevantDevice>GeminiCamera</RelevantDevice></Module>" +
                    "<Module><ID>VLCM VERSION</ID><Filename>vlcm.bin</Filename><RelevantDevice>CinderCamera</RelevantDevice></Module>" +
                    "</FirmwarePackage>");
                zip.AddEntry("soc.bin", new byte[] { 1 });
                zip.AddEntry("nios.bin", new byte[] { 2, 2 });
                zip.AddEntry("vlcm.bin", new byte[] { 3 });
                zip.Save(stream);
            }
            stream.Position = 0;
            var camera = new GeminiCamera();
            Assert.True(new FirmwareUpdater(CoreLibrary_DeviceType.GeminiCamera, stream).UpdateCamera_Rev3(camera, true, "127.0.0.1"));
            Assert.Equal(new[] { "Serial", "OS" }, camera.Writes.ConvertAll(w => w.Item1));
            Assert.Equal(new byte[] { 2, 2 }, camera.Writes[0].Item3);

            var empty = new MemoryStream();
            using (var zip = new ZipFile()) zip.Save(empty);
            empty.Position = 0;
            Assert.False(new FirmwareUpdater(CoreLibrary_DeviceType.GeminiCamera, empty).UpdateCamera_Rev3(camera, true, "127.0.0.1"));
        }
    }
}
