/*
 * Exercises the wrappers that give three kinds of camera engine a common face: a pocket imager
 * reached as a media device, a USB camera whose device info and SD card come through an engine
 * manager, and streaming cameras held by one shared engine instance. The tests build engines on
 * temporary folders. They check the empty answers given while no camera is attached and the values
 * seen once one is. Several wrappers read the same manager, so the order of assigning the engine
 * and refreshing device info matters.
 */
using System;
using System.IO;
using System.Linq;
using MediaDevices;
using Raylib.IO.USB.Romulus;
using Selmetra.Thermography.SmartView.PTIToolPlugin;
using Xunit;
using ZenmeRex.OpenAccessWrapper.Default;
using ZenmeRex.OpenAccessWrapper.PocketThermalImager.Default;
using ZenmeRex.OpenAccessWrapper.Romulus.Default;
using RomulusEngineManager = Selmetra.Thermography.SmartView.RomulusPlugIn.EngineManager;

namespace ZenmeRex.OpenAccessWrapper.Tests
{
    public class DeviceWrapperTests
    {
        /// <summary>
        /// Creates a fresh temporary root and writes each relative path beneath it, making parent
        /// folders first; each file holds three bytes, the last being the length of its relative
        /// path, so a test can tell which file came back.
        /// </summary>
        private static string NewFolder(params string[] files)
        {
            var root = Path.Combine(Path.GetTempPath(), "oa-" + Guid.NewGuid().ToString("N"));
            foreach (var file in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file)));
                File.WriteAllBytes(Path.Combine(root, file), new byte[] { 1, 2, (byte)file.Length });
            }
            return root;
        }

        [Fact]
        public void Imager_files_are_read_only_from_dcim_folders()
        {
            var root = NewFolder(@"Storage/100DCIM/IR_0001.is2", "Storage/Other/IR_0002.is2");
            var manager = new EngineManager { Engine = new PTIToolEngine(new MediaDevice(root), "SN1", "1.2") };
            var engine = new PocketThermalImagerEngineWrapper(manager);
            engine.PTITool_MediaDevice.Connect();

            // "Storage/100DCIM/IR_0001.is2" is 27 characters long, hence the final byte 27; the
            // file under Storage/Other is not found.
            Assert.Equal(new byte[] { 1, 2, 27 }, engine.PTITool_MediaDevice.GetMediaDeviceFile("IR_0001.is2"));
            Assert.Null(engine.PTITool_MediaDevice.GetMediaDeviceFile("IR_0002.is2"));
            // Deletion reports success for this name, and the listing afterwards holds only the
            // DCIM file.
            Assert.True(engine.RemoteCommand_DELETE_FILE("IR_0002.is2"));
            Assert.Equal(new[] { "IR_0001.is2" }, engine.RemoteCommand_GetFileHierarchy());
            Assert.Equal("SN1", engine.DeviceSerialNumber);
        }

        [Fact]
        public void Imager_calls_without_a_camera_give_empty_results()
        {
            // An engine manager with no engine set yields an empty serial, an empty hierarchy and
            // a failed delete instead of throwing.
            var engine = new PocketThermalImagerEngineWrapper(new EngineManager());
            Assert.Equal(string.Empty, engine.DeviceSerialNumber);
            Assert.Empty(engine.RemoteCommand_GetFileHierarchy());
            Assert.False(engine.RemoteCommand_DELETE_FILE("x"));
        }

        [Fact]
        public void Usb_camera_info_is_taken_when_the_camera_connects()
        {
            var manager = new RomulusEngineManager();
            var info = new RomDeviceInfoWrapper(manager);
            var engine = new RomulusEngineWrapper(manager);
            // Both wrappers share the manager; before an engine is set the serial is empty, the
            // firmware is null and downloads fail.
            Assert.Equal(string.Empty, info.SerialNo);
            Assert.Null(engine.GetFirmwareVersioninfo());
            Assert.False(engine.SDcardDownloadFile("a", "b"));

            var sdCard = NewFolder("DCIM/IR1.is2");
            manager.Engine = new RomDevice(new Rom_DeviceInfo { SerialNo = "R1", FirmwareRev = new VersionInfo(1, 2, 3) }, sdCard);
            // The info wrapper's device info is assigned from the manager after the engine is set,
            // and only then are serial and firmware read; VersionInfo(1, 2, 3) comes back as
            // "1.2.3".
            info.DeviceInfo = manager.GetDeviceInfo();
            Assert.Equal("R1", info.SerialNo);
            Assert.Equal("1.2.3", engine.GetFirmwareVersioninfo());
            Assert.Equal(new[] { "IR1.is2" }, engine.SDcardGetDirEntries("DCIM").Select(e => e.FileName));
        }

        [Theory]
        [InlineData(1, 1, false)]
        [InlineData(1, 0, true)]
        [InlineData(2, 0, false)]
        public void Camera_family_follows_firmware_1_0_and_1_1_and_keeps_it_otherwise(int major, int mid, bool expected)
        {
            var manager = new RomulusEngineManager();
            // Traced: with firmware 1.1.0 and no engine the family flag is true, and setting the
            // engine makes it false. After that, 1.0 gives true, 1.1 gives false, and 2.0 leaves
            // the false already there.
            var info = new RomDeviceInfoWrapper(manager) { DeviceInfo = new Rom_DeviceInfo { FirmwareRev = new VersionInfo(1, 1, 0) } };
            Assert.True(info.RomulusCameraFamily);
            manager.Engine = new RomDevice(info.DeviceInfo, Path.GetTempPath());
            Assert.False(info.RomulusCameraFamily);
            info.DeviceInfo = new Rom_DeviceInfo { FirmwareRev = new VersionInfo(major, mid, 0) };
            Assert.Equal(expected, info.RomulusCameraFamily);
        }

        [Fact]
        public void Streaming_wrappers_share_one_engine_and_list_its_cameras()
        {
            var rse = new RseEngineManagerWrapper();
            var phantom = new PhantomEngineManagerWrapper();
            // Both wrappers see the one StreamingCameraEngine.Instance, which starts
            // uninitialized; a camera added to its discovered list is what GetAvailableTools
            // returns.
            Assert.Equal(Selmetra.Thermography.IRAccess.Streaming.EngineState.UNINITIALIZED, rse.EngineState);
            Selmetra.Thermography.IRAccess.Streaming.StreamingCameraEngine.Instance.DiscoveredCameras.Add(
                new Selmetra.Thermography.IRAccess.Streaming.GEVCamera { CameraSerial = "G1" });

            var tool = phantom.GetAvailableTools().Single();
            Assert.Equal("G1", tool.CameraSerial);
            rse.OpenCameraConnection(tool);
            // A connection opened through one wrapper is reported as connected through the other.
            Assert.True(phantom.IsEngineConnected());
            Assert.False(rse.HasWebUI());
            rse.CloseCameraConnection();
            phantom.StopScanning();
            // After the connection is closed and scanning stops, the shared instance is gone, so
            // no engine is left behind for later tests.
            Assert.Null(Selmetra.Thermography.IRAccess.Streaming.StreamingCameraEngine.Instance);
        }
    }
}
