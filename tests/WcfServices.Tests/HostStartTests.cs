using System;
using System.IO;
using Xunit;
using ZenmeRex.DAL.Factory.Default;
using ZenmeRex.Services.Utils.ServiceLoactor;
using ZenmeRex.Utils;

namespace WcfServices.Tests
{
    /// <summary>
    /// FCServiceHost's start (App.InitialiseServiceHosts, in a WPF Application Mono cannot load) opens
    /// the hosts once FileUtilInstance finds the database for the user. Here the program's code starts
    /// afresh in its own domain, with AppData in a new folder, as on a machine the desktop first runs on.
    /// </summary>
    [Collection("wcf")]
    public class HostStartTests
    {
        [Fact]
        public void The_hosts_wait_ends_on_the_database_the_desktop_makes()
        {
            var appData = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "zenmerex-appdata-" + Guid.NewGuid().ToString("N")));
            var start = AppDomain.CreateDomain("FCServiceHost", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                start.DoCallBack(MakeTheDatabaseAndLookForIt);
                Assert.True((bool)start.GetData("found"));
            }
            finally
            {
                AppDomain.Unload(start);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            }
        }

        private static void MakeTheDatabaseAndLookForIt()
        {
            ServiceLocatorUtil.RegisterTypes();
            new DatabaseAccessFactory();
            AppDomain.CurrentDomain.SetData("found", FileUtilInstance.Instance.CheckIfSqliteFileCreatedForTheCurrentWindowsLoggedInuser());
        }
    }
}
