using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Timers;
using Catel.IoC;
using DesktopSyncService;
using Newtonsoft.Json.Linq;
using Xunit;
using ZenmeRex.DAL.Factory;
using ZenmeRex.MeasurementSyncronizeService.Assets.Default;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Utils.Interface;
using static SyncPrograms.Tests.ProgramFixture;

namespace SyncPrograms.Tests
{
    /// <summary>039: the Windows service as mono-service runs it (its start, its timer's tick, OnStop).</summary>
    [Collection("programs")]
    public class DesktopSyncServiceTests
    {
        private readonly ProgramFixture _machine;

        public DesktopSyncServiceTests(ProgramFixture machine)
        {
            _machine = machine;
        }

        /// <summary>
        /// Started as OnStart and DoWork start it (the slim-update step needs an entry assembly, which
        /// a test's domain lacks), with its asset tasks made but not run: their loops sleep a minute
        /// before they see a stop.
        /// </summary>
        private static SyncService Start()
        {
            // The service is built without OnStart, so these private steps are run by hand.
            var service = new SyncService();
            Call(service, "RegisterType");
            Call(service, "SetUserProperties");
            // The asset wrapper is replaced by one whose facades are set but whose tasks are never
            // started.
            var assets = new AssetSynchronizeWrapper();
            Set(assets, "_containerFacade", new ContainerFacade());
            Set(assets, "_assetFacade", new AssetFacade());
            Set(service, "_assetSyncWrapper", assets);
            // The asset wrapper is left out here because its tasks never run.
            foreach (var wrapper in new[] { "_cloudSynchronizeWrapper", "_seriesReadingWrapper", "_reportSyncWrapper" })
                ShortenWaits(Field<object>(service, wrapper), new HashSet<object>());
            return service;
        }

        /// <summary>
        /// GetField without a hierarchy flag finds only private fields declared on the item's own
        /// type, not on its base types.
        /// </summary>
        private static void Set(object item, string field, object value) => item.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(item, value);

        /// <summary>The minute-long waits between polls, shortened in every sync object the service holds.</summary>
        private static void ShortenWaits(object item, HashSet<object> seen)
        {
            // The walk goes from the object's type through its base types while they come from
            // ZenmeRex assemblies. The seen set stops cycles and repeat visits. A null item gives
            // no type, so nothing is walked.
            for (var type = item != null && seen.Add(item) ? item.GetType() : null; type != null && type.Assembly.GetName().Name.StartsWith("ZenmeRex"); type = type.BaseType)
            {
                // DeclaredOnly is used because each base type is visited in turn. Without it,
                // inherited fields would be handled more than once.
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only fields declared exactly as IThreadSleeper are swapped. Fields of other
                    // reference types are searched recursively.
                    if (field.FieldType == typeof(IThreadSleeper))
                        field.SetValue(item, new ShortSleeper());
                    else if (!field.FieldType.IsValueType)
                        ShortenWaits(field.GetValue(item), seen);
                }
            }
        }

        /// <summary>
        /// The handler gets non-null event arguments, built without running a constructor.
        /// </summary>
        private static void Tick(SyncService service) => Call(service, "SyncTimer_Elapsed", null, FormatterServices.GetUninitializedObject(typeof(ElapsedEventArgs)));

        [Fact]
        public void While_the_desktop_runs_a_tick_sends_a_new_reading_up_until_the_stop_ends_it()
        {
            var user = _machine.SignIn(true);
            var reading = _machine.NewReading(user);
            var service = Start();
            using (var desktop = StartDesktop())
            {
                // The tick's series-reading sync runs on until the service stops.
                var tick = new Thread(() => Tick(service));
                tick.Start();
                WaitFor(() => _machine.IsSynced(user, reading));

                // The service is stopped before the desktop is killed.
                Call(service, "OnStop");
                desktop.Kill();
                desktop.WaitForExit();

                // The tick must end within five seconds of OnStop.
                Assert.True(tick.Join(5000));
                // OnStop removes the database factory registration.
                Assert.False(ServiceLocator.Default.IsTypeRegistered<IDatabaseAccessFactory>());
            }
        }

        /// <summary>An insulation reading of the user that the cloud holds from another computer; gives its header id.</summary>
        private string CloudReading(IUser user)
        {
            string group = Guid.NewGuid().ToString(), header = Guid.NewGuid().ToString();
            var reading = new JObject { ["measGroupId"] = group, ["objectStatusId"] = "StatusActive", ["measurementHeader"] = new JArray(new JObject
            {
                ["measHeaderId"] = header, ["measGroupId"] = group, ["measTypeId"] = "MeasurementInsulation", ["userAccountId"] = user.UserId, ["objectStatusId"] = "StatusActive",
                ["eeveeMeasurementDetail"] = new JObject { ["eeveeMeasDetailId"] = Guid.NewGuid().ToString(), ["tagName"] = "Motor B", ["eeveeTestRange"] = 500, ["seriesReading"] = new JArray() },
            }) };
            // The reading is put straight into the cloud's API, so the service can only get it by
            // downloading.
            _machine.Server.Api.Handle("POST", "measurementgroup", new NameValueCollection(), user.Token, Encoding.UTF8.GetBytes(reading.ToString()));
            return header;
        }

        [Fact]
        public void A_tick_brings_down_more_cloud_readings_than_a_page_and_its_download_ends()
        {
            var user = _machine.SignIn(true);
            // Twenty-one readings are used so the download has to go past its first page.
            var headers = Enumerable.Range(0, 21).Select(i => CloudReading(user)).ToList();
            var service = Start();
            using (var desktop = StartDesktop())
            {
                var tick = new Thread(() => Tick(service));
                tick.Start();
                try
                {
                    WaitFor(() => headers.All(header => _machine.Dal.RetrieveCnxMeasurementDetailsByHeaderIdAndStatus(header) != null));
                    // The cloud sync of the tick ends once its download has paged to the end.
                    WaitFor(() => !Field<ICloudSynchronizeWrapper>(service, "_cloudSynchronizeWrapper").IsSyncInProgress);
                }
                finally
                {
                    Call(service, "OnStop");
                    desktop.Kill();
                    desktop.WaitForExit();
                }
                Assert.True(tick.Join(5000));
            }
        }

        [Fact]
        public void Without_the_desktop_a_tick_leaves_the_reading_local()
        {
            var user = _machine.SignIn(true);
            var reading = _machine.NewReading(user);
            var service = Start();

            // Without the desktop, the tick returns on this thread on its own.
            Tick(service);
            Call(service, "OnStop");

            Assert.False(_machine.IsSynced(user, reading));
        }
    }

    public class ShortSleeper : IThreadSleeper
    {
        /// <summary>
        /// The requested timeout is ignored, so each poll wait is 20 ms.
        /// </summary>
        public void Sleep(int millisecondsTimeout) => Thread.Sleep(20);
    }
}
