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
            // Depends on an App.config entry for exactly this address and port.
            Assert.Equal("Rover", devices.GetConfigByIp("http://127.0.0.1:18765").Family); // address from App.config
            // IConnectedDeviceManager must resolve to one shared instance.
            Assert.Same(locator.Get<IConnectedDeviceManager>(), locator.Get<IConnectedDeviceManager>());
            // No IFileCrud may resolve for the Gemini name, and Rover must refuse an empty
            // address.
            Assert.Throws<ResolutionFailedException>(() => locator.Get<IFileCrud>("Gemini", new ParameterOverride("address", "http://x")));
            Assert.Throws<ResolutionFailedException>(() => locator.Get<IFileCrud>("Rover", new ParameterOverride("address", "")));
        }
    }
}
