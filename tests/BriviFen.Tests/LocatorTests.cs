using System;
using System.Linq;
using BriviFen.Configuration;
using BriviFen.FileSystems;
using BriviFen.Locator;
using BriviFen.Models;
using BriviFen.Scanner;
using BriviFen.Model.DeviceSpecific;
using BriviFen.Utils;
using BriviFen.Utils.Default;
using Unity;
using Unity.Resolution;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BriviFen.Tests
{
    public class LocatorTests
    {
        [Fact]
        public void DefaultLocator_ResolvesRegisteredTypes_AndRejectsUnknownOnes()
        {
            var locator = new DefaultServiceLocator();
            Assert.IsType<FileOperations>(locator.Get<IFileOperations>());
            var devices = locator.Get<ISelmetraConfigurationManager>();
            Assert.Equal("Gemini", devices.GetConfigByIp("https://172.31.32.33").Family);
            Assert.Equal("Rover", devices.GetConfigByIp("http://127.0.0.1:18765").Family); // address from App.config
            Assert.Same(locator.Get<IZenmeRexedDeviceManager>(), locator.Get<IZenmeRexedDeviceManager>());
            Assert.Throws<ResolutionFailedException>(() => locator.Get<IFileCrud>("Gemini", new ParameterOverride("address", "http://x")));
            Assert.Throws<ResolutionFailedException>(() => locator.Get<IFileCrud>("Rover", new ParameterOverride("address", "")));
        }

        /// <summary>
        /// PriraTorScanner itself is not built here: its USB watcher needs WMI, which Mono lacks. The
        /// scan bookkeeping it hands each scan's devices to is checked instead.
        /// </summary>
        [Fact]
        public void DeviceManager_ReportsNewAndLeavingDevices_AndForgetsAllOnDispose()
        {
            var manager = new DefaultServiceLocator().Get<IZenmeRexedDeviceManager>();
            Func<string, IPriraTor> device = id => new RoverPriraTor { DeviceId = id };
            IPriraTor[] connected = null, gone = null;
            Action<IPriraTor[]> scan = devices => manager.GetConnectedAndDisConnectedDevices(devices, c => connected = c.ToArray(), d => gone = d.ToArray());

            var a = device("a");
            scan(new[] { a, device("b") });
            Assert.Equal(new[] { "a", "b" }, connected.Select(d => d.DeviceId));
            scan(new[] { device("a"), device("c") });
            Assert.Equal("c", connected.Single().DeviceId);
            Assert.Equal("b", gone.Single().DeviceId);
            manager.Dispose();
            scan(new[] { device("a") });
            Assert.Equal("a", connected.Single().DeviceId);
            Assert.Empty(gone);
        }
    }
}
