using System;
using System.Linq;
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using Xunit;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn.Tests
{
    public class GeminiPlugInTests
    {
        [Fact]
        public void CameraUsbAddress_ComesFromSettingWithCodeDefault()
        {
            // The test's App.config sets 127.0.0.1.
            Assert.Equal("127.0.0.1", ClassGetIPCS.GeminiCameraAddress);
            Assert.True(ClassGetIPCS.isSelmetraCameraDHCPServerAddress("127.0.0.1", false));
            Assert.False(ClassGetIPCS.isSelmetraCameraDHCPServerAddress("172.31.32.34", false));
        }

        [Fact]
        public void SsdpAnswers_BecomeOneAvailableCameraPerSerial()
        {
            string answer = "HTTP/1.1 200 OK\r\nLOCATION: https://10.1.2.3:443/desc.xml\r\nUSN: uuid:T-TEST-42::urn:camera\r\n\r\n";
            SsdpDevice device = SSDPListener.ParseResponse(answer);
            Assert.Equal("10.1.2.3", device.Location);
            Assert.Equal("T-TEST-42", device.CameraSerial);
            Assert.Null(SSDPListener.ParseResponse("HTTP/1.1 200 OK\r\nUSN: uuid:x\r\n"));

            AvailableWifiCameras.Add(device);
            AvailableWifiCameras.Add(SSDPListener.ParseResponse(answer));
            Assert.Single(AvailableWifiCameras.getAvailableWifiCameras().Where(d => d.CameraSerial == "T-TEST-42"));
            AvailableWifiCameras.Remove(device);
        }
    }
}
