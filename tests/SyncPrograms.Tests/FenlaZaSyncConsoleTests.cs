/*
 * Runs the thermal sync that the console program's Main runs, against the shared ProgramFixture's
 * cloud server and database. CloudSyncServiceDebug is built and started through reflection. With
 * cloud sync on, StartSyncronize keeps running until the wrapper's RequestCancelOperation is set;
 * with it off, it returns without uploading.
 */
using System;
using System.Linq;
using System.Threading;
using FenlaZaSyncConsole;
using ZenmeRex.MeasurementSyncronizeService.Base.Interface;
using Xunit;
using static SyncPrograms.Tests.ProgramFixture;

namespace SyncPrograms.Tests
{
    /// <summary>030: Main's run, CloudSyncServiceDebug (internal) made and started as Main does.</summary>
    [Collection("programs")]
    public class FenlaZaSyncConsoleTests
    {
        private readonly ProgramFixture _machine;

        public FenlaZaSyncConsoleTests(ProgramFixture machine)
        {
            _machine = machine;
        }

        /// <summary>
        /// The type is internal, so it is looked up by name in the assembly holding SynchronizeType
        /// and built with its parameterless constructor.
        /// </summary>
        private static object NewConsole() => Activator.CreateInstance(typeof(SynchronizeType).Assembly.GetType("FenlaZaSyncConsole.CloudSyncServiceDebug"));

        [Fact]
        public void The_thermal_run_sends_the_new_readings_up_and_its_stop_ends_it()
        {
            var user = _machine.SignIn(true);
            var readings = new[] { _machine.NewReading(user), _machine.NewReading(user) };
            var console = NewConsole();
            // StartSyncronize does not return while it is syncing, so it gets its own thread and
            // the test polls for results.
            var run = new Thread(() => Call(console, "StartSyncronize", SynchronizeType.Thermal));
            run.Start();

            WaitFor(() => readings.All(reading => _machine.IsSynced(user, reading)));
            // Stopped as its _syncTimer_Elapsed stops it; the run ends at its poll's next wake (a minute).
            var sync = Field<ICloudSynchronizeWrapper>(console, "cloudSynchronizeWrapper");
            sync.RequestCancelOperation = true;

            // Join returns false if the run outlives 90 s, so a run that never stops fails the
            // test rather than hanging it.
            Assert.True(run.Join(90000));
            Assert.False(sync.IsSyncInProgress);
        }

        [Fact]
        public void With_nothing_to_sync_the_thermal_run_ends_at_once()
        {
            var user = _machine.SignIn(false);
            var reading = _machine.NewReading(user);

            // This runs on the test thread, so it must return for the assertion to be reached.
            Call(NewConsole(), "StartSyncronize", SynchronizeType.Thermal);

            Assert.False(_machine.IsSynced(user, reading));
        }
    }
}
