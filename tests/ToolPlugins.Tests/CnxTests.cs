/*
 * Drives CnxToolType from detection to unplug with one meter stored in CnxMeterPorts under COM3.
 * The detect helper finds the meter and the connect event carries its tool. The meter's stored
 * readings are downloaded, and clearing IsPlugged raises the disconnect event with the meter's
 * serial.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CnxMeter;
using CnxTool.Plugin.Default;
using CnxTool.Plugin.ToolTypes.Default;
using Xunit;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;

namespace ToolPlugins.Tests
{
    public class CnxTests
    {
        /// <summary>
        /// Touching Env runs its static constructor, registering the services the plug-ins resolve
        /// before any tool type is built.
        /// </summary>
        public CnxTests() => Env.Ready();

        [Fact]
        public void Meter_IsDetected_AndItsReadingsDownloaded_ThenReportedGoneBySerial()
        {
            var meter = new CnxMeterPort("SELMETRA 3540", "3540B", "1.05", "1234567890");
            meter.StoredReadings.Add("001,230.4,VAC");
            meter.StoredReadings.Add("002,231.0,VAC");
            var ports = new CnxMeterPorts();
            ports.Meters["COM3"] = meter;
            var toolType = new CnxToolType(new CnxToolDetectHelper(null, ports, AsyncUtilsSingleton.Instance, new TimerWrapper(3000), new ThreadSleeper()));
            ITool tool = null;
            var gone = new List<string>();
            // The handlers are attached before the scan starts, so the first announcement is not
            // missed.
            toolType.OnToolsConnect += (tools, devices) => tool = tools.Single();
            toolType.OnToolsDisconnect += tools => gone.AddRange(tools);
            toolType.StartToolScanAndNotify();

            Assert.True(Env.Wait(() => tool != null));
            // The port name is the key the meter was stored under.
            Assert.Equal(new[] { "SELMETRA 3540B", "3540B", "1234567890", "COM3" }, new[] { tool.Name, tool.Model, tool.SerialNumber, tool.ComPortName });
            var data = toolType.DownloadFile_Ex(tool, new List<string>(), "", null, new CancellationTokenSource(), null);
            // The first element is the model, followed by the readings in stored order, joined by
            // carriage returns.
            Assert.Equal(new[] { "3540B", "001,230.4,VAC\r002,231.0,VAC" }, data);

            meter.IsPlugged = false;
            // Env.Wait polls for up to ten seconds for the scan to notice the unplug.
            Assert.True(Env.Wait(() => gone.Any()));
            Assert.Equal(new[] { "1234567890" }, gone);
            toolType.Unload();
        }
    }
}
