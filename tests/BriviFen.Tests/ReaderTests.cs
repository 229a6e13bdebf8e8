using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using BriviFen.FileSystems;
using BriviFen.Locator;
using BriviFen.Models;
using BriviFen.Models.Default;
using Unity.Resolution;
using Xunit;

namespace BriviFen.Tests
{
    public class ReaderTests
    {
        [Fact]
        public void DeviceTable_ReadsModelsGivenAsObjectsOrNames()
        {
            var configs = SelmetraDeviceConfiguration.FromJson(
                "[{\"family\":\"Rover\",\"models\":[{\"name\":\"DS703FC\",\"liveViewAvailable\":1},\"DS701FC\"],\"resourcePaths\":{\"power\":\"/p\"}}]");
            Assert.Equal("DS703FC", configs[0].Models[0].CameraModel.Name);
            Assert.Equal("DS701FC", configs[0].Models[1].String);
            Assert.Equal("/p", configs[0].ResourcePaths["power"]);
            // A model given as a number must throw InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => SelmetraDeviceConfiguration.FromJson("[{\"models\":[1]}]"));
        }

        [Fact]
        public void GeminiStream_DecodesFrames_BlendsOverlay_AndAllowsOneStreamAtATime()
        {
            // 640 × 480 pixels at 2 bytes each is 614400 bytes.
            var frame = new byte[640 * 480 * 2];
            // Each pixel is little-endian: low byte 0, high byte 0xF8, giving 0xF800, which is all
            // five red bits set.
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
                    // Frames can keep arriving until the cancellation takes effect, so only the
                    // first one is kept.
                    if (image != null) return;
                    image = b;
                    // A second start while this stream runs must throw, and the exception is kept
                    // to be checked below.
                    try { crud.StartStreaming(_ => { }, "/live", cts.Token, CoreLibrary_DeviceType.GeminiCamera, version); }
                    catch (Exception ex) { second = ex; }
                    cts.Cancel();
                }, "/live", cts.Token, CoreLibrary_DeviceType.GeminiCamera, version);
                // Once cancelled, the task ends in a way that makes Wait throw. Waiting is capped
                // at 10 s so a hung stream fails the test.
                Assert.ThrowsAny<AggregateException>(() => task.Wait(10000));
                // Pixel (0,0) is covered by the opaque overlay pixel; (1,0) keeps the frame's red.
                Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(1, 0).ToArgb());
                Assert.IsType<BriviFen.CustomException.AlreadyRunningException>(second);
            }
        }
    }
}
