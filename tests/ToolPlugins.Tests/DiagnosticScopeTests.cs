/*
 * Checks that the diagnostic scope helper holds back connect announcements while paused and makes
 * them once on resume. The fake scanner captures the handler the helper attaches to
 * OnDeviceConnected, so the test can raise a connection itself. The fake device answers ROVER as
 * its type and "DS-7" as both id and serial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriviFen.Models;
using BriviFen.Scanner;
using DiagnosticScope.Plugin.Default;
using Xunit;
using ZenmeRex.Services.Tools;

namespace ToolPlugins.Tests
{
    public class DiagnosticScopeTests
    {
        [Fact]
        public void Scope_found_while_paused_is_announced_once_on_resume()
        {
            EventHandler<IEnumerable<ISelmetraDevice>> connect = null;
            // Subscribing to the event calls its add accessor, whose single argument is the
            // handler.
            var scanner = Fake<IScanner<ISelmetraDevice>>.Of((m, a) => { if (m == "add_OnDeviceConnected") connect = (EventHandler<IEnumerable<ISelmetraDevice>>)a[0]; return null; });
            var scope = Fake<ISelmetraDevice>.Of((m, a) => m == "get_Type" ? DeviceType.ROVER : m == "get_DeviceId" || m == "get_SerialNumber" ? (object)"DS-7" : null);
            var helper = new DiagnosticScopeToolHelper(Fake<IToolType>.Of(), scanner);
            var announced = new List<string>();
            helper.OnToolsConnect += (tools, devices) => announced.AddRange(tools.Select(t => t.SerialNumber));

            helper.PauseNotifyToolScan();
            // Raised while paused, so nothing may be announced yet.
            connect(scanner, new[] { scope });
            Assert.Empty(announced);
            helper.StartToolScanAndNotify();
            // Exactly one "DS-7" shows that resuming announces the held device once.
            Assert.Equal(new[] { "DS-7" }, announced);
        }
    }
}
